using UnityEngine;

public class TrainBehaviour2 : MonoBehaviour {

    [SerializeField]
    Rigidbody _body;
    [SerializeField]
    float speed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Velocity grows by speed every rendered frame, so acceleration depends on frame rate.
        _body.velocity +=  transform.forward*speed;
	}
}
