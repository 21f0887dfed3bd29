/*
 * Applies a constant motor torque to each wheel collider every physics step and copies each
 * collider's world pose onto its visual transform.
 */
using UnityEngine;

public class TrainTest : MonoBehaviour {
    
    [SerializeField]
    Transform[] wheelVisuals;
    [SerializeField]
    WheelCollider[] _wheels;
    [SerializeField]
    float motorVal = 10;

    /// <summary>
    /// Reused by SetWheelVisual as out targets for the pose.
    /// </summary>
    Vector3 position;
    Quaternion rotation;
	// Use this for initialization
	void Start () {
	
	}
	
    void FixedUpdate()
    {
        for (int a = 0; a < _wheels.Length; a++)
        {
            _wheels[a].motorTorque = motorVal;
            // wheelVisuals is read at the same index, so it needs at least as many entries as
            // _wheels.
            SetWheelVisual(wheelVisuals[a], _wheels[a]);
        }
    }


    void SetWheelVisual(Transform obj, WheelCollider wheel)
    {
        wheel.GetWorldPose(out position, out rotation);
        obj.transform.position = position;
        obj.transform.rotation = rotation;

    }
}
