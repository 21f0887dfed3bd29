/*
 * Spins a wheel every frame around the chosen local axis by 0.2 degrees per unit of the speed of
 * the bike held in BikeControl.Instance. Speed 40 gives 8 degrees per frame, and a crashed bike
 * with speed 0 leaves the wheel still.
 */
using UnityEngine;

public class BikeWheel : MonoBehaviour
{
    [SerializeField]
    private BikeControl _player;
    public RotationDirection _dir;
    public float _speed=30;


    void Start()
    {
        _player = BikeControl.Instance;
        
    }

    void Update()
    {
        if (GameManager.isPause)
            return;

        _speed = _player._speed;
        if (_dir == RotationDirection._forward)
            transform.Rotate(Vector3.forward * (_speed * 0.2f));
        if (_dir == RotationDirection.side)
            transform.Rotate(Vector3.right * (_speed * 0.2f));
        if (_dir == RotationDirection.up)
            transform.Rotate(Vector3.up * (_speed * 0.2f));
    }




    public enum RotationDirection {_forward,side,up}
}
