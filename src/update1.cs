using UnityEngine;

public class update1 : MonoBehaviour {

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Moves 3 units right every frame, regardless of frame time.
        transform.position = transform.position + Vector3.right * 3f;
    }
}
