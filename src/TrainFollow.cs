using UnityEngine;

/// <summary>
/// Both methods are empty, so attaching this component changes nothing.
/// </summary>
public class TrainFollow : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
