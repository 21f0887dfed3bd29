/*
 * Moves and turns the camera it sits on to follow target, a transform carrying a BikeControl, on
 * each physics step, and widens the field of view while that bike's booster is on. The public view
 * methods only change shared settings (the offset damp, the target angles and the follow and
 * rotation speeds), which FixedUpdate then eases toward. SwitchViews cycles between the close
 * original view and the farther back view, and these two views also tell the bike to show the hand
 * or the body.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    const float SMOOTH_TIME = 0.01f;
    public bool LockX;
    public bool LockY;
    public bool LockZ;
    public bool useSmoothing;
    /**the target we are following */
    public Transform target;
    /// <summary>
    /// Euler angles in degrees that FixedUpdate rotates the camera toward; the view methods replace
    /// it, and the non-smoothing branch rewrites its z on each step.
    /// </summary>
    Vector3 targetAngles = Vector3.zero;

    Vector3 originalAngles = new Vector3(20, 0, 0);
    //second angle of view
    Vector3 backViewAngles = new Vector3(25, 0, 0);
   
    Transform thisTransform;
    Vector3 velocity;
    public static SmoothFollow Instance;
    float _followSpeed = 20;
    float _rotationSpeed = 5;
    private BikeControl _playerControl;
    private Camera _thisCam;
    [SerializeField]
    public Vector3 damp;
    private int viewIndex = 0;
    int maxViews = 2;

    void Awake()
    {
        thisTransform = transform;
        // Starting velocities passed by reference to SmoothDamp, which updates them on each call.
        velocity = new Vector3(0.5f,0.5f,0.5f);
        Instance = this;
        targetAngles = originalAngles;
        // target must be assigned in the inspector and the same object must have a Camera, because
        // both are looked up here only once.
        _playerControl = target.GetComponent<BikeControl>();
        _thisCam = GetComponent<Camera>();
    }

    void Start()
    {
        EnableOriginalView();
    }
    
    void FixedUpdate()
    {
        if(!target)
        {
            return;
        }
        Vector3 wantedPos = Vector3.zero;
        if(useSmoothing)
        {
            wantedPos.x = Mathf.SmoothDamp(thisTransform.position.x, target.position.x,ref velocity.x,SMOOTH_TIME);
            wantedPos.y = Mathf.SmoothDamp(thisTransform.position.y, target.position.y + 5,ref velocity.y,SMOOTH_TIME);
            wantedPos.z = Mathf.SmoothDamp(thisTransform.position.z, target.position.z,ref velocity.z,SMOOTH_TIME);
        }
        else
        {
            wantedPos.x = target.position.x + damp.x;
            // x and z follow the target exactly at the damp offset while y is smoothed. The roll
            // comes from the z component of the target's rotation quaternion, not from an Euler
            // angle, scaled by -10 in the back view and by -50 in the original one.
            wantedPos.y = Mathf.SmoothDamp(thisTransform.position.y, target.position.y + damp.y, ref velocity.y, Time.deltaTime * SMOOTH_TIME);
            wantedPos.z = target.position.z + damp.z;
            targetAngles.z = target.transform.rotation.z * -(viewIndex == 1 ? 10 : 50);
        }
        if(LockX)
        {
            wantedPos.x = thisTransform.position.x;
        }
        if(LockY)
        {
            wantedPos.y = thisTransform.position.y;

        }
        if(LockZ)
        {
            wantedPos.z = thisTransform.position.z;
        }
        if (GameManager._mode != GameMode.help)
        {
            // In FixedUpdate, Time.deltaTime is the fixed step. At a step of 0.02 s, a follow
            // speed of 50 gives a factor of 1, so the camera jumps straight to wantedPos, while a
            // speed of 20 moves it 40 percent of the way on each step.
            transform.position = Vector3.Lerp(transform.position, wantedPos, Time.deltaTime * _followSpeed);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, wantedPos, Time.deltaTime * _followSpeed);
        }
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(targetAngles), Time.deltaTime * _rotationSpeed);
        if (_playerControl.boosterOn)
        {
            // Eases the field of view toward 75 degrees while boosting and back toward 60
            // otherwise.
            _thisCam.fieldOfView = Mathf.Lerp(_thisCam.fieldOfView, 75, Time.deltaTime * 3);
        }
        else
        {
            _thisCam.fieldOfView = Mathf.Lerp(_thisCam.fieldOfView, 60, Time.deltaTime * 3);
        }
    }

    /// <summary>
    /// Changes only the offset, leaving the angles and speeds as they were, and writes through the
    /// static Instance rather than through this object's own fields.
    /// </summary>
    public void EnableStationView()
    {
        //set the values for Y and Z which determine the view
        //when player at station
        Instance.damp.y = 2.7f;
        Instance.damp.z = -3.5f;
    }

    public void EnableFlyingView()
    {
        damp.y = 30f;
        damp.z = -2.5f;
        targetAngles = new Vector3(45,0,0);
        _followSpeed = 5f;
        _rotationSpeed = 2.5f;
    }

    public void EnableOriginalView()
    {
        damp.y = 1.62f;
        damp.z = -1.05f;
        targetAngles = originalAngles;
        _followSpeed = 50f;
        _rotationSpeed = 5f;
        // Resets viewIndex to 0, so SwitchViews continues from the original view whichever path
        // called this method.
        _playerControl.ShowHand();
        _playerControl.maxRotationAngle = 10f;
        viewIndex = 0;
    }

    /// <summary>
    /// The back view; it does not touch viewIndex, which SwitchViews sets to 1 before calling it.
    /// </summary>
    private void View2()
    {
        damp.y = 4.08f;
        damp.z = -5.48f;
        targetAngles = backViewAngles;
        _followSpeed = 30f;
        _rotationSpeed = 5f;
        _playerControl.ShowBody();
        _playerControl.maxRotationAngle = 15f;
    }

    public void SwitchViews()
    {
        // Cycles 0 to 1 and back: from 1 the index becomes 2, equals maxViews and wraps to 0,
        // which selects the original view.
        viewIndex++;
        if (viewIndex == maxViews)
        {
            viewIndex = 0;
        }
        if (viewIndex == 1)
        {
            View2();
        }
        if (viewIndex == 0)
        {
            EnableOriginalView();
        }
    }

    /// <summary>
    /// Lowers the camera for one second, then returns to the original view, even if the back view
    /// was active.
    /// </summary>
    public void EnableSlideView()
    {
        damp.y = 1.5f;
        // Invoke finds the method by its name string, so renaming EnableOriginalView breaks this
        // call without any compile-time error.
        Invoke("EnableOriginalView", 1f);
    }
}
