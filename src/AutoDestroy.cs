using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	[SerializeField]
	float duration = 5f;
	// Use this for initialization
	void Start () {
		// The countdown begins at Start, so an object that is never enabled is never destroyed.
		Destroy (gameObject, duration);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
