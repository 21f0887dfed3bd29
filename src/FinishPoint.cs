/*
 * When a collider on layer 8 enters the trigger, the collider is disabled so this fires only once,
 * and finishEffect is shown.
 */
using UnityEngine;

public class FinishPoint : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

    [SerializeField]
    GameObject finishEffect;
	private void OnTriggerEnter(Collider other)
	{
        if (other.gameObject.layer == 8)
        {
            GetComponent<Collider>().enabled = false;
            Debug.Log("Finish multi race");

            finishEffect.SetActive(true);
        }
	}
}
