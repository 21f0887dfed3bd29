using UnityEngine;

public class Collectable : MonoBehaviour {
    /// <summary>
    /// Public index identifying this collectable.
    /// </summary>
    public int _myIndex;

	// Use this for initialization
	void Start () {
		
	}
}
