using UnityEngine;


public class Rotator : MonoBehaviour {
	public float rotationSpeed;

	// Rotator may be used in UI and not, so I offer an option to rotate it here in Update
	[SerializeField]
	public bool gameDepended;

	[SerializeField]
	private Vector3 Axis;

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(gameDepended)
		{
			return;
		}
		// With Axis (0,1,0) and rotationSpeed 2, this turns 100 degrees per second, independent of
		// frame rate.
		transform.Rotate (Axis * (rotationSpeed * 50 * Time.deltaTime));

	}
}
