/*
 * Plays the shared click sound through SoundManager whenever the Button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour {

    static UnityEngine.Events.UnityAction si;
	void Start () {
        this.GetComponent<Button>().onClick.AddListener(delegate {
            SoundManager.obj.PlaySource3Clip(0, 0, " no char sound");
        });
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
