/*
 * While the bike's magnet is on and the bike is no more than 50 units behind the coin on z, or
 * past it, the coin moves one world unit toward the bike each frame.
 */
using UnityEngine;

public class CoinBehaviour : MonoBehaviour {

    Transform _player;
    BikeControl _playerControl;
    // Use this for initialization
    void Start () {
        _player = GameManager.Instance._bikeControl.transform;
        _playerControl = GameManager.Instance._bikeControl;

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (_playerControl.magnetOn)
        {
            if (_player.transform.position.z >= transform.position.z - 50)
            {
                Vector3 _direction = (_player.transform.position - transform.position).normalized;
                transform.position += _direction;
            }
        }
	}
}
