/*
 * Moves one traffic vehicle each physics step along its own negative forward axis and, when it is
 * flagged as turnable, makes one lane change once it comes within 40 units ahead of the player.
 * The direction of that change is stored in _turn, chosen from the vehicle's x position and yaw,
 * and it drives both the sideways drift and which indicator blinks. While the vehicle drifts, a
 * side raycast can cancel the change for good through sideAvailable. Trigger contacts record turn
 * zones and add one overtake per vehicle to GameManager.
 */
using UnityEngine;
using DG.Tweening;

public class TrainMovement : MonoBehaviour
{
    /// <summary>
    /// Taken from GameManager in Start. Only its z position is read, as the reference point for the
    /// 40-unit turn trigger.
    /// </summary>
    private BikeControl _player;

    /// <summary>
    /// Set on the first overtake trigger, so each vehicle adds to the overtake count at most once.
    /// </summary>
    private bool overtaken;
    private bool rightTurn;
    private bool straight;
    private Quaternion turn;
    private float val;

    /// <summary>
    /// Set when the vehicle is spawned. FixedUpdate clears it after choosing a direction, so the
    /// lane change is decided only once per vehicle.
    /// </summary>
    public bool isTurnable;

    /// <summary>
    /// 0 means no lane change. 1 drifts along -transform.right and lights the right indicator. 2
    /// drifts along +transform.right and lights the left indicator.
    /// </summary>
    private int _turn;
    
    [SerializeField]
    private GameObject leftIndicator;
    
    [SerializeField]
    private GameObject rightIndicator;

    [SerializeField] private Material _lightMaterial;
    
   
    /// <summary>
    /// Units per second along -forward. ConfigureTrain in TrainsCreator overwrites it with its
    /// current trainsSpeed.
    /// </summary>
    [SerializeField] public float _speed = 0.2f;

    /// <summary>
    /// Only the first and last entries are read, as the x clamp for lane drift.
    /// </summary>
    private float[] XLimits = {-7.5f, 0f, 7.5f};
    /// <summary>
    /// Cleared when the side raycast hits another object. Nothing shown sets it back, so a blocked
    /// vehicle keeps its current x from then on.
    /// </summary>
    private bool sideAvailable =true;

    private void Start()
    {

        _player = GameManager.Instance._bikeControl;
        

        if (isTurnable)
        {
        }
        
        // Replaces the serialized value with the shared material of the left indicator's renderer,
        // which is the asset itself and not a copy made for that renderer.
        _lightMaterial = leftIndicator.GetComponent<MeshRenderer>().sharedMaterial;
        
        // At night both indicators show as steady lights, because their Animators are off and they
        // don't blink. The turn logic can later re-enable one Animator.
        if (GameManager._worldMode == WorldMode.night)
        {
            rightIndicator.SetActive(true);
            leftIndicator.SetActive(true);
            leftIndicator.GetComponent<Animator>().enabled = false;
            rightIndicator.GetComponent<Animator>().enabled = false;
        }
    } 

    float _interval;
    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("LeftTurn"))
        {
        }

        if (col.CompareTag("RightTurn"))
        {
            rightTurn = true;
        }

        if (col.CompareTag("NoTurn"))
        {
            straight = true;
            rightTurn = false;
        }
        
        if (col.CompareTag("overtake") && !overtaken)
        {
            overtaken = true;
            UIHandler.Instance.ShowOvertakeTxt();
            GameManager.Instance.overtakes++;
            Debug.Log("overtakes " + GameManager.Instance.overtakes);
        }
    }

    private RaycastHit _hit;

    private void FixedUpdate()
    {
        if (GameManager.isPause)
            return;
        
        if(!GameManager.trainsMovable)
            return;
        
        // A vehicle spawned at yaw 180 faces -z, so this line moves it toward +z. A vehicle with
        // identity rotation moves toward -z.
        transform.position -= (transform.forward* (_speed * Time.deltaTime));

            // Sideways drift runs at 15% of forward speed. With _speed 10 that is 1.5 units per
            // second, and x is clamped to [-7.5, 7.5].
            if (_turn == 1 && sideAvailable)
        {
            transform.position -= transform.right * (_speed * 0.15f * Time.deltaTime);
            Vector3 pos = transform.position;
            pos.x = Mathf.Clamp(pos.x, XLimits[0], XLimits[2]);
            transform.position = pos;
        }
        else if (_turn == 2 && sideAvailable)
        {
            transform.position += ( transform.right * (_speed * 0.15f * Time.deltaTime));
            Vector3 pos = transform.position;
            pos.x = Mathf.Clamp(pos.x, XLimits[0], XLimits[2]);
            transform.position = pos;
        }

        if (isTurnable)
        {
            // Fires once the vehicle is less than 40 units ahead of the player in z. Traced
            // through the branches below, a vehicle with |x| > 2 drifts toward x 0 and one with
            // |x| <= 2 drifts outward, whatever its yaw. At yaw 180 transform.right points to -x,
            // so x = 6.5 picks _turn 2 and moves toward -x, while x = 1 picks _turn 1 and moves
            // toward +x.
            if (transform.position.z < _player.transform.position.z + 40)
            {
                if (transform.position.x > 0)
                {
                    if (transform.position.x > 2)
                    {
                        if (transform.eulerAngles.y == 180)
                        {
                            _turn = 2;
                            leftIndicator.SetActive(true);
                            leftIndicator.GetComponent<Animator>().enabled = true;
                        }
                        else
                        {
                            _turn = 1;
                            rightIndicator.SetActive(true);
                            rightIndicator.GetComponent<Animator>().enabled = true;
                        }
                    }
                    else
                    {
                        if (transform.eulerAngles.y == 180)
                        {
                            _turn = 1;
                            rightIndicator.SetActive(true);
                            rightIndicator.GetComponent<Animator>().enabled = true;
                        }
                        else
                        {
                            _turn = 2;
                            leftIndicator.SetActive(true);
                            leftIndicator.GetComponent<Animator>().enabled = true;
                        }
                    }
                }
                else if (transform.position.x < -2)
                {
                    if (transform.eulerAngles.y == 180)
                    {
                        _turn = 1;
                        rightIndicator.SetActive(true);
                        rightIndicator.GetComponent<Animator>().enabled = true;
                    }
                    else
                    {
                        _turn = 2;
                        leftIndicator.SetActive(true);
                        leftIndicator.GetComponent<Animator>().enabled = true;
                    }
                }
                else
                {
                    if (transform.eulerAngles.y == 180)
                    {
                        _turn = 2;
                        leftIndicator.SetActive(true);
                        leftIndicator.GetComponent<Animator>().enabled = true;
                    }
                    else
                    {
                        _turn = 1;
                        rightIndicator.SetActive(true);
                        rightIndicator.GetComponent<Animator>().enabled = true;
                    }
                }

                // Cleared so the direction is decided only on the first step that qualifies.
                isTurnable = false;
            }
        }

        // While a lane change is pending, a 5-unit ray is cast from 1.2 units below the pivot
        // toward the side of travel. A hit on any transform other than this vehicle's own stops
        // the drift and switches both indicators off. A yaw that is not exactly 0 or 180 matches
        // none of the branches, so no check is made.
        if (_turn != 0)
        {
            if (_turn == 1 && transform.eulerAngles.y == 180)
            {
                Debug.DrawRay(transform.position + (-Vector3.up) * 1.2f, -transform.right * 5, Color.red);
                if(Physics.Raycast(transform.position + (-Vector3.up) * 1.2f, -transform.right,out _hit,5))
                {
                    if (_hit.transform != transform)
                    {
                        sideAvailable = false;
                        rightIndicator.SetActive(false);
                        leftIndicator.SetActive(false);
                    }
                }
            }
            else if (_turn == 2 && transform.eulerAngles.y == 180)
            {
                Debug.DrawRay(transform.position + (-Vector3.up) * 1.2f, transform.right * 5, Color.red);
                if(Physics.Raycast(transform.position + (-Vector3.up) * 1.2f, transform.right ,out _hit,5))
                {
                    if (_hit.transform != transform)
                    {
                        sideAvailable = false;
                        rightIndicator.SetActive(false);
                        leftIndicator.SetActive(false);
                    }
                }
            }

            else if (_turn == 1 && transform.eulerAngles.y == 0)
            {
                Debug.DrawRay(transform.position + (-Vector3.up) * 1.2f, -transform.right * 5, Color.red);

                if (Physics.Raycast(transform.position + (-Vector3.up) * 1.2f, -transform.right, out _hit, 5))
                {
                    if (_hit.transform != transform)
                    {
                        sideAvailable = false;
                        rightIndicator.SetActive(false);
                        leftIndicator.SetActive(false);
                    }
                }
            }
            else if (_turn == 2 && transform.eulerAngles.y == 0)
            {
                Debug.DrawRay(transform.position + (-Vector3.up) * 1.2f, transform.right * 5, Color.red);

                if (Physics.Raycast(transform.position + (-Vector3.up) * 1.2f, transform.right, out _hit, 5))
                {
                    if (_hit.transform != transform)
                    {
                        sideAvailable = false;
                        rightIndicator.SetActive(false);
                        leftIndicator.SetActive(false);
                    }
                }
            }
        }
    }
}
