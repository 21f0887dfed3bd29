/*
 * Drives one bike, player or AI, along a track that runs forward without end. FixedUpdate moves
 * the transform forward by _speed, turns steering input into a lean value and a target rotation
 * that the bike slerps toward, and keeps the bike between the lane limits. Collisions and triggers
 * handle ramps, pickups, stations and checkpoints. A Danger hit calls PlayerFailed, which stores
 * the crash point and sets speed to zero. ResetBike later respawns the bike at that point and
 * restores the start speed that Start saved in _orgSpeed. Booster, shield, magnet and 2x are timed
 * states, each switched off by an Invoke callback that a repeat pickup cancels and schedules
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
public class BikeControl : MonoBehaviour
{
    /// <summary>
    /// Static handle to the most recently awakened bike. AI bikes also assign it in Awake, so with
    /// several bikes it points at whichever one woke last.
    /// </summary>
    public static BikeControl Instance;
    [SerializeField]
    private AudioSource _soundSource;
    [SerializeField]
    private bool IsAI;
    public GameObject[] bodySet;
    private Transform _hand;
    private Transform _body;
    /// <summary>
    /// Per-bike rider height that ShowHand reads, indexed by UpgradeHandler.selectedBike. Awake
    /// replaces this starting table with one entry per bodySet element.
    /// </summary>
    float[] handYPositions = new float[] { 0.02f, 0.02f, 0.03f , 0.02f
			,0.03f,0.02f,0.02f,0.02f,0.02f,0.02f,
            0.02f,0.02f,0.02f,0.02f,0.02f};
    /// <summary>
    /// Per-bike rider height that ShowBody reads, indexed by UpgradeHandler.selectedBike, so the
    /// selected index must stay below the 13 entries.
    /// </summary>
    float[] bodyYPositions = new float[] {  -0.02f, -0.01f, -0.01f, -0.01f
			,-0.01f,-0.01f,-0.01f,-0.01f,-0.01f,0f,0f,0f,0f};
    [SerializeField]
    public float _currentSpeed;
    [SerializeField]
    public float _speed = 0.2f;
    [SerializeField]
    public float _orgSpeed = 30f;
    [SerializeField]
    private Rigidbody _rigidBody;
    [SerializeField]
    private ParticleSystem.EmissionModule _emission;
    [SerializeField]
    private ParticleSystem.MainModule _mainMod;
    [SerializeField]
    private ParticleSystem _particles;
    [HideInInspector]
    public bool isTurning = false;
    public bool turningAllowed = true;
    [HideInInspector]
    public bool isSliding = false;
    [HideInInspector]
    public bool isJumping = false;
    Quaternion targRotation2;
    Quaternion targRotation = Quaternion.identity;
    public float maxRotationAngle = 10f;
    float bikeDrift = 0.5f;
    /// <summary>
    /// Signed lean angle in degrees, where positive leans left and negative leans right. Turns add
    /// to it, FixedUpdate and NormalizeTurn pull it back toward zero, and it scales the Euler
    /// vector that becomes targRotation.
    /// </summary>
    float lean;

    [SerializeField]
    private bool KeyboardEnabled = true;

    [SerializeField]
    public Animator _playerAnimator;

    [HideInInspector]
    public bool LeftPressed;
    [HideInInspector]
    public bool rightPressed;
    bool playerStopped = false;
    Vector3 slide = Vector3.zero;
    Vector3 startSlide = Vector3.zero;
    int xx;
    Vector3 lastPosition;
    public float bikeSpeed;
    [SerializeField]
    public bool isGrounded;
    float gravityVal = 20f;
    float gravityMultiplier = 100f;
    float maxGravity = -80f;
    float minGravity = -20f;
    float tiltVal;
    RigidbodyConstraints lastConstraints;
    GameObject lastTrain;
    /// <summary>
    /// Lane limits. Only the two outer values are read, to keep x between -8 and 8.
    /// </summary>
    int[] playerXLimits = new int[] { -8, 0, 8 };
    public int minSpeeed = 15;
    public int maxSpeed = 40;
    /// <summary>
    /// Top speed for each bike index, read by SetMaxSpeed. Valid indices are 0 to 10.
    /// </summary>
    int[] maxSpeeds = new int[] {40,45,50,55,60,60,65,70,75,80,85 };
    [HideInInspector]
    public bool boosterOn = false;
    [HideInInspector]
    public bool magnetOn;
    [HideInInspector]
    public bool X2on;
    [SerializeField]
    private Transform bikeBody;
    [SerializeField]
    private Transform body2;
    bool isSliderSafe;
    [SerializeField]
    private bool NeedCollision = true;
    private Vector3 lastCrashedPos = Vector3.zero;
    [SerializeField]
    private GameObject bikeLight;
    [SerializeField]
    private GameObject sheildEffect;
    void Awake()
    {
        Instance = this;

        // The module structs are cached once here so that SetParticleColor can later write the
        // start colour through them.
        _emission = _particles.emission;
        _mainMod = _particles.main;

        // Layers 8 and 9 collide only when NeedCollision is set, and the booster and shield switch
        // the same pair later. Layers 8 and 10 never collide.
        if (NeedCollision == false)
        {
            Physics.IgnoreLayerCollision(8, 9);
           
        }
        else
        {
            Physics.IgnoreLayerCollision(8, 9,false);
        }
        Physics.IgnoreLayerCollision(8,10);
        if (!IsAI)
        {
            turningAllowed = true;
        }
        sheildEffect.SetActive(false);
        // Every body model is hidden first, then exactly one is shown: the upgraded bike for the
        // player, or one of indices 0 to 7 for an AI, because the integer Random.Range excludes
        // its upper bound.
        foreach (GameObject go in bodySet)
        {
            go.SetActive(false);
        }
        if (!IsAI)
        {
            bodySet[UpgradeHandler.selectedBike].SetActive(true);
        }
        else
        {
            bodySet[Random.Range(0, 8)].SetActive(true);
        }
        _hand = bodySet[UpgradeHandler.selectedBike].transform.FindChild("HandleBars");
        _body = bodySet[UpgradeHandler.selectedBike].transform.FindChild("biker@T-Pose");
        _playerAnimator = bodySet[UpgradeHandler.selectedBike].GetComponent<Animator>();
        SetMaxSpeed();
        if(IsAI)
            ShowBody();
        handYPositions = new float[bodySet.Length];
        for(int i=0;i< bodySet.Length;i++)
        {
            handYPositions[i] = bodySet[UpgradeHandler.selectedBike].transform.localPosition.y;
        }
    }
    /// <summary>
    /// Shows the handlebars and hides the rider body, then sets the animator object's height to the
    /// selected bike's entry in handYPositions and keeps its z.
    /// </summary>
    public void ShowHand()
    {
        _hand.gameObject.SetActive(true);
        _body.gameObject.SetActive(false);
        _playerAnimator.transform.localPosition = new Vector3(0, handYPositions[UpgradeHandler.selectedBike], _playerAnimator.transform.localPosition.z);
    }
    /// <summary>
    /// Reverse of ShowHand: it shows the rider body, hides the handlebars and takes the height from
    /// bodyYPositions.
    /// </summary>
    public void ShowBody()
    {
        Debug.Log("ShowBody");
        _hand.gameObject.SetActive(false);
        _body.gameObject.SetActive(true);
        _playerAnimator.transform.localPosition = new Vector3(0, bodyYPositions[UpgradeHandler.selectedBike], _playerAnimator.transform.localPosition.z);
    }

    /// <summary>
    /// AssignSpeed must run before _orgSpeed is copied. That way SetToOriginalSpeed later restores
    /// the mode's starting speed and not the serialized default of 30.
    /// </summary>
    void Start()
    {
        AssignSpeed();
        _orgSpeed = _speed;
    }

    /// <summary>
    /// Picks the starting speed by game mode. The three track modes ask TrackCreator, multiplayer
    /// uses 10 (plus the AI's speedChange for AI bikes), and any other mode uses 15.
    /// </summary>
    void AssignSpeed()
    {
        if (GameManager._mode == GameMode.challenge)
        {
            _speed = TrackCreator.Instance.GetPlayerInitSpeed();
        }
        else if (GameManager._mode == GameMode.carRandom)
        {
            _speed = TrackCreator.Instance.GetPlayerInitSpeed();
        }
        else if (GameManager._mode == GameMode.twoWayLoop)
        {
            _speed = TrackCreator.Instance.GetPlayerInitSpeed();
        }
        else if (GameManager._mode == GameMode.multiplay)
        {
            _speed = 10;
            if (IsAI)
                _speed = 10 + GetComponentInChildren<AiController>().speedChange;
            // In multiplayer, bikes on the same layer pass through each other.
            Physics.IgnoreLayerCollision(gameObject.layer, gameObject.layer);
        }
        else
        {
             _speed = 15;
            Debug.Log("@@@@@@@@ 15");
        }
        Debug.Log("AssignSpeed " + _speed+" mode "+TrackCreator.Instance._currentTheme[TrackCreator.Instance.currentSet].A.name);
    }
    void FixedUpdate()
    {
        // While paused or stopped, the engine sound is cut and the rest of the step is skipped.
        // The bike keeps rolling forward only if the game is not yet ready.
        if (GameManager.isPause || playerStopped)
        {
            _soundSource.enabled = false;
            if (!GameManager.gameReady)
                _rigidBody.transform.position += _rigidBody.transform.forward * (_speed * Time.deltaTime);
            return;
        }

        // Forward motion moves the transform and does not use rigidbody velocity. At _speed 30 and
        // a 0.02 s step, the bike advances 0.6 units.
        if (_rigidBody)
            _rigidBody.transform.position += _rigidBody.transform.forward * (_speed * Time.deltaTime);
        else
            transform.position += Vector3.forward * _speed;




        // Steering input is read only for the player, and only while turning is allowed, which a
        // station collision switches off.
        if (turningAllowed && IsAI == false)
        {



            // A dead zone of 0.04 ignores small device tilt. The reading is negated, so tilting
            // the device right gives a negative lean and moves the bike right.
            if (Input.acceleration.x > 0.04f || Input.acceleration.x < -.04f)
            {
                Tilt(-Input.acceleration.x * GameManager.Instance.tiltMultiple);

            }

            // Releasing the touch ends any button turn so that the lean can start returning to
            // zero below.
            if (Input.GetMouseButtonUp(0))
            {
                rightPressed = false;
                LeftPressed = false;
                isTurning = false;
            }

            // Each step moves lean one degree toward zero, and the clamp stops it crossing zero.
            // Lean 0.5 becomes -0.5 and is clamped to 0; lean 0 takes the else branch, becomes 1
            // and is clamped back to 0.
            if (!isTurning)
            {
                if (lean > 0)
                {
                    lean -= 1;
                    lean = Mathf.Clamp(lean, 0, 90);
                }
                else
                {
                    lean += 1;
                    lean = Mathf.Clamp(lean, -90, 0);
                }

                // The lean is applied as Euler angles scaled by lean. With lean 10, that gives
                // roughly (x*10, -5, 10) degrees.
                targRotation = Quaternion.Euler((new Vector3(transform.rotation.x, -bikeDrift, 1)) * lean);
            }




        }
        // The help mode repeats the same return toward zero while no turn, slide or jump is
        // active, and also resets the animator's Turn value.
        if (GameManager._mode == GameMode.help)
        {
            if (!rightPressed && !LeftPressed && !isTurning && !isSliding && !isJumping)
            {
                _playerAnimator.SetInteger("Turn", 0);
                if (!isTurning)
                {
                    if (lean > 0)
                    {
                        lean -= 1;
                        lean = Mathf.Clamp(lean, 0, 90);
                    }
                    else
                    {
                        lean += 1;
                        lean = Mathf.Clamp(lean, -90, 0);
                    }

                    targRotation = Quaternion.Euler((new Vector3(transform.rotation.x, -bikeDrift, 1)) * lean);
                }

            }
        }




        // Rotation eases toward targRotation. At a 0.02 s step the factor is 0.4, so each step
        // closes 40 percent of the remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, targRotation, Time.deltaTime * 20);


        targRotation2 = new Quaternion(targRotation.x, targRotation.y, targRotation.z / 2, targRotation.w);


        // Keeps the bike between x -8 and x 8. Reaching an edge ends the current turn and clears
        // both button flags.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, playerXLimits[0], playerXLimits[2]), transform.position.y, transform.position.z);
        if ((isTurning && transform.position.x >= playerXLimits[2]) || transform.position.x <= playerXLimits[0])
        {
            isTurning = false;
            LeftPressed = false;
            rightPressed = false;
        }

        // Caps rigidbody velocity at 20 units per second. Forward speed is not affected, because
        // it comes from moving the transform.
        _rigidBody.velocity = Vector3.ClampMagnitude(_rigidBody.velocity, 20f);
        // Speed measured from the actual displacement and rounded: moving 0.6 units in a 0.02 s
        // step gives 30.
        bikeSpeed = Mathf.Round((transform.position - lastPosition).magnitude / Time.deltaTime);
        lastPosition = transform.position;
    }

    /// <summary>
    /// Starts a slide. If the bike is airborne, it first raises gravityMultiplier to 1000 and
    /// maxGravity to -500. It then sets isSliding, notifies the help tutorial when one exists,
    /// switches the camera to its slide view and plays a sound. SlideFinished clears the flags and
    /// restores the camera view.
    /// </summary>
    public void SlidePlayer()
    {
        if (!isGrounded)
        {
            gravityMultiplier = 1000f;
            maxGravity = -500f;
        }

        isSliding = true;
        if (PlayerHelp.Instance) PlayerHelp.Instance.checkJumpAndSlide();
        SmoothFollow.Instance.EnableSlideView();
        SoundManager.obj.PlaySource1Clip(1, 0);
    }

    /// <summary>
    /// Takes the particle start colour from the current track.
    /// </summary>
    public void SetParticleColor()
    {
        _mainMod.startColor = TrackCreator.Instance.GetColor();
    }

    public void SlideFinished()
    {
        isSliding = false;
        isJumping = false;
        SmoothFollow.Instance.EnableOriginalView();
        _playerAnimator.SetInteger("Turn", 0);
    }
    /// <summary>
    /// Each call shifts the bike 0.2 units left and adds _turn to lean, clamped to
    /// 0..maxRotationAngle. With the default limit of 10, lean 9 plus 2 gives 10. A right lean of
    /// -6 plus 2 gives -4, which is clamped to 0, so a left press cancels a right lean at once.
    /// </summary>
    public void LeftTurn(float _turn = 2f)
    {
        transform.position -= Vector3.right * 0.2f;
        lean += _turn;
        lean = Mathf.Clamp(lean, 0, maxRotationAngle);


        targRotation = Quaternion.Euler((new Vector3(0, -bikeDrift, 1)) * lean);

        isTurning = true;
    }

    /// <summary>
    /// AI variant of LeftTurn: half the sideways step, and a fixed lean limit of 30 instead of
    /// maxRotationAngle.
    /// </summary>
    public void LeftTurnAI(float _turn = 2f)
    {
        transform.position -= Vector3.right * 0.1f;
        lean += _turn;
        lean = Mathf.Clamp(lean, 0, 30f);


        targRotation = Quaternion.Euler((new Vector3(0, -bikeDrift, 1)) * lean);
        isTurning = true;
    }

    /// <summary>
    /// Same return toward zero as in FixedUpdate, but four degrees per call, so lean 3 becomes 0
    /// and not -1.
    /// </summary>
    public void NormalizeTurn()
    {
        if (!isTurning)
        {
            if (lean > 0)
            {
                lean -= 4;
                lean = Mathf.Clamp(lean, 0, 90);
            }
            else
            {
                lean += 4;
                lean = Mathf.Clamp(lean, -90, 0);
            }

            targRotation = Quaternion.Euler((new Vector3(transform.rotation.x, -bikeDrift, 1)) * lean);
        }

    }

    /// <summary>
    /// tiltVal builds up by 0.02 per call within -1..1 and is passed to Tilt each time. Holding a
    /// tilt button therefore moves the bike sideways faster with each call, up to 0.1 units per
    /// call.
    /// </summary>
    public void TiltLeft()
    {
        tiltVal += 0.02f;
        tiltVal = Mathf.Clamp(tiltVal, -1, 1);
        Tilt(tiltVal);
    }

    public void TiltRight()
    {
        tiltVal -= 0.02f;
        tiltVal = Mathf.Clamp(tiltVal, -1, 1);
        Tilt(tiltVal);
    }

    /// <summary>
    /// Shared by device tilt and the tilt buttons. A positive _turn moves the bike left by a tenth
    /// of its value and leans it left, with lean clamped to plus or minus maxRotationAngle.
    /// </summary>
    public void Tilt(float _turn)
    {
        transform.position += Vector3.right * ((-_turn) * 0.1f);
        lean += _turn;
        lean = Mathf.Clamp(lean, -maxRotationAngle, maxRotationAngle);

        targRotation = Quaternion.Euler((new Vector3(0, -bikeDrift, 1)) * lean);

        isTurning = true;
    }
    /// <summary>
    /// Mirror of LeftTurn. Lean is clamped to -maxRotationAngle..0, so a right press drops an
    /// existing left lean straight to zero.
    /// </summary>
    public void RightTurn(float _turn = 2f)
    {
        transform.position += Vector3.right * 0.2f;
        lean -= _turn;
        lean = Mathf.Clamp(lean, -maxRotationAngle, 0);

        targRotation = Quaternion.Euler((new Vector3(0, -bikeDrift, 1)) * lean);

        isTurning = true;
    }

    /// <summary>
    /// The AI right turn subtracts a fixed 4 from lean, with a limit of -30.
    /// </summary>
    public void RightTurnAI()
    {
        transform.position += Vector3.right * 0.1f;
        lean -= 4;
        lean = Mathf.Clamp(lean, -30f, 0);
        targRotation = Quaternion.Euler((new Vector3(0, -bikeDrift, 1)) * lean);

        isTurning = true;
    }

    /// <summary>
    /// Speed changes by 0.2 per call and stays within minSpeeed..maxSpeed: from 39.9, one call
    /// gives 40.1, clamped to 40. Accelerate switches the engine sound on and ApplyBrake switches
    /// it off.
    /// </summary>
    public void Accelerate()
    {
        _speed += 0.2f;
        _speed = Mathf.Clamp(_speed, minSpeeed, maxSpeed);
        _soundSource.enabled = true;
    }

    public void ApplyBrake()
    {
        _speed -= 0.2f;
        _speed = Mathf.Clamp(_speed, minSpeeed, maxSpeed);
        _soundSource.enabled = false;
    }

    /// <summary>
    /// Any contact first zeroes the rigidbody's motion, so the ramp pushes below start from rest.
    /// ForceMode.Acceleration ignores mass, and the force acts along the bike's own up axis. The
    /// tags are checked independently, not as alternatives.
    /// </summary>
    void OnCollisionEnter(Collision cols)
    {
        if (GameManager.isPause)
            return;

        _rigidBody.velocity = Vector3.zero;
        _rigidBody.angularVelocity = Vector3.zero;
        if (cols.collider.CompareTag("Ramp"))
        {
            _rigidBody.AddRelativeForce(Vector3.up * 5000, ForceMode.Acceleration);
            Debug.Log("Ramp Jump");
        }
        if (cols.collider.CompareTag("RampBig"))
        {
            _rigidBody.AddRelativeForce(Vector3.up * 10000, ForceMode.Acceleration);
            Debug.Log("Ramp Jump Big");
        }
        if (cols.collider.CompareTag("Danger"))
        {
            PlayerFailed(cols.collider);
        }
        // Entering a station centres the bike on the station's x, levels it and blocks steering
        // until a StationTriggerExit trigger allows it again.
        if (cols.collider.CompareTag("StationTrigger"))
        {
            SmoothFollow.Instance.EnableStationView();
            transform.position = new Vector3(cols.transform.position.x, transform.position.y, transform.position.z);
            turningAllowed = false;
            transform.rotation = Quaternion.identity;
            targRotation = Quaternion.identity;
            _playerAnimator.SetInteger("Turn", 0);
        }
    }

    public void StopBounce()
    {
    }

    /// <summary>
    /// Freezes the bike: playerStopped makes FixedUpdate skip movement until ResetBike clears it.
    /// </summary>
    public void StopBike()
    {
        _rigidBody.velocity = Vector3.zero;
        _rigidBody.angularVelocity = Vector3.zero;
        playerStopped = true;
        Debug.Log("Stop bike" + transform.name);
    }

    /// <summary>
    /// Respawns the bike after a failure. For the player, it first removes all trains and points
    /// the camera back at the bike. The bike is then placed one unit above the last crash or
    /// checkpoint, its motion and rotation are cleared, and the start speed is restored.
    /// </summary>
    public void ResetBike()
    {
        if (IsAI == false)
        {
            TrainMovement[] trains = GameObject.FindObjectsOfType<TrainMovement>();
            foreach (TrainMovement tt in trains)
            {
                Destroy(tt.gameObject);
            }
        }

        Debug.Log("Reset Bike "+IsAI);
        if (IsAI == false)
            SmoothFollow.Instance.target = transform;       
        _rigidBody.velocity = Vector3.zero;
        transform.eulerAngles = Vector3.zero;
        _rigidBody.angularVelocity = Vector3.zero;
        if (TrackCreator.Instance.IsHillStation == false)
        {
            if (lastCrashedPos.y > 0)
            {
                transform.position = new Vector3(lastCrashedPos.x, lastCrashedPos.y + 1, lastCrashedPos.z);
            }
            else
            {
                transform.position = new Vector3(lastCrashedPos.x, lastCrashedPos.y + 1, lastCrashedPos.z);
            }
        }
        else
        {
            // On a hill station, the hill flags choose the lane at height 5. If both flags are set
            // the right side wins, because it is applied last; if neither is set, the position
            // stays as it was.
            if(TrackCreator.Instance.hillLeft)
            {
                transform.position = new Vector3(-4, 5f, lastCrashedPos.z);
            }
            if (TrackCreator.Instance.hillRight)
            {
                transform.position = new Vector3(4, 5f, lastCrashedPos.z);
            }
        }
        body2.localPosition = Vector3.zero;
        if (IsAI == false)
        {
            turningAllowed = true;
        }
            
        _playerAnimator.SetInteger("Turn", 0);
        playerStopped = false;
        SetToOriginalSpeed();
        Invoke("DisableSliderSafe", 5);
        if (NeedCollision == true)
        {
                Physics.IgnoreLayerCollision(8, 9, false);
        }
        // Starts a short protection period after respawn: a 4 s shield in multiplayer, otherwise
        // the booster without the pickup effect. Any pending StopBooster is cancelled first.
        CancelInvoke("StopBooster");

        if (GameManager._mode == GameMode.multiplay)
        {
            EnableShield();
        }
        else
        {
            EnableBooster(false);
        }
        // FindWithTag returns a single object, so only one Booster pickup is removed here.
        Destroy(GameObject.FindWithTag("Booster"));
        
    }

    void OnTriggerEnter(Collider cols)
    {
       
        if (cols.CompareTag("Coin") && IsAI==false)
        {
            // Coins count only for the player bike.
            Destroy(cols.gameObject);
            GameManager.Instance.AddCoin();
            SoundManager.obj.PlaySource3Clip(4, 0," no char sound");
        }
        if (cols.CompareTag("Fuel"))
        {
            // The collider is disabled before Destroy because destruction waits until the end of
            // the frame. For the same reason, the Collectable component can still be read on the
            // next line.
            cols.enabled = false;
            Destroy(cols.gameObject);
            GameManager.Instance.AddFuel(50, cols.gameObject.GetComponent<Collectable>()._myIndex);
            SoundManager.obj.PlaySource3Clip(2, 0," no char sound");
        }
      
        
        if (cols.CompareTag("StationTrigger"))
        {
            transform.position = new Vector3(cols.transform.position.x, transform.position.y, transform.position.z);
            transform.rotation = Quaternion.identity;
            targRotation = Quaternion.identity;
            _playerAnimator.SetInteger("Turn", 0);
        }
        if (cols.GetComponent<Collider>().CompareTag("StationTriggerExit"))
        {
           
            SmoothFollow.Instance.EnableOriginalView();
            if (IsAI == false)
            {
                turningAllowed = true;
            }
        }      
        if (cols.CompareTag("Booster"))
        {
            Destroy(cols.gameObject);
            EnableBooster();
        }
        if (cols.CompareTag("magnet"))
        {
            Destroy(cols.gameObject);
            EnableMagnet();
        }
        if (cols.CompareTag("2x"))
        {
            Destroy(cols.gameObject);
            Enable2X();
        }
        if (cols.CompareTag("Danger"))
        {
            PlayerFailed(cols);
        }
        if (cols.CompareTag("NightTrigger"))
        {
            GameManager.Instance.SetNightMode();
        }
        // A StopPoint acts as a checkpoint. It adds challenge time only once, because its collider
        // is then disabled, and it stores the position that ResetBike respawns at.
        if (cols.CompareTag("StopPoint"))
        {
           
            ChallengesHandler.Instance.AddTargetTime();
            cols.enabled = false;
            lastConstraints = _rigidBody.constraints;
            lastCrashedPos = transform.position;
        }
    }

    /// <summary>
    /// Does nothing while boosterOn is set, which both the booster and the shield set. Otherwise it
    /// reports the failure and disables the hit collider so it cannot fire again. It also stores
    /// the crash position for ResetBike and sets _speed to 0, which halts forward motion until
    /// ResetBike calls SetToOriginalSpeed.
    /// </summary>
    void PlayerFailed(Collider cols)
    {
        if (boosterOn)
            return;
        GameManager.Instance.Fail(transform.GetComponent<BikeControl>(),"TRY AGAIN");
        cols.enabled = false;
        lastConstraints = _rigidBody.constraints;
        lastCrashedPos = transform.position;
        lastTrain = cols.gameObject;
        _rigidBody.velocity = Vector3.zero;
        _rigidBody.angularVelocity = Vector3.zero;
        SoundManager.obj.PlaySource3Clip(1, 0," no char sound");
        PlayerAnimationHandler.Instance.SetToFallAnim();
        _speed = 0;
       
      
    }
    void EnableSliderSafe()
    {
        isSliderSafe = true;
    }
    void DisableSliderSafe()
    {
        isSliderSafe = false;
    }
    public void SwitchOnLight(bool action)
    {
        bikeLight.SetActive(action);
    }

    /// <summary>
    /// Makes the bike immune for 7 s: layers 8 and 9 stop colliding, boosterOn blocks PlayerFailed,
    /// and speed becomes 1.2 times maxSpeed (48 for a top speed of 40). Any earlier StopBooster
    /// timer is replaced, and TrainsCreator removes every train.
    /// </summary>
    public void EnableBooster(bool needEffect=true)
    {
        boosterOn = true;
        Physics.IgnoreLayerCollision(8, 9);
        _speed = maxSpeed*1.2f;
        CancelInvoke("StopBooster");
        Invoke("StopBooster", 7f);
        StartCoroutine(safemodeBike());
        Debug.Log("booster activated");
        if (needEffect == true)
            GameManager.Instance.CollectEffect();
        sheildEffect.SetActive(true);
        GameManager.Instance.boosterEffect.gameObject.SetActive(true);
        Debug.Log("EnableBooster Soundmanager Obj=" +SoundManager.obj);
        if (SoundManager.obj != null)
        {
            SoundManager.obj.PlaySource3Clip(0, 0, " no char sound");
        }
        else
        {
            Debug.Log("Enable Booster Soundmanager Obj is null");
        }
        TrainsCreator.Instance.StopAndDestroyAllTrains();
    }

    /// <summary>
    /// Blinks the rider near the end of the boost. After 4 s it runs two rounds of 1.05 s of hiding
    /// and showing, so the blinking ends at 6.1 s, before StopBooster runs at 7 s.
    /// </summary>
    IEnumerator safemodeBike()
    {
        yield return new WaitForSeconds(4f);
        int count = 0;

        while (count < 2)
        {
            count++;
            yield return new WaitForSeconds(0.2f);
            _playerAnimator.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            _playerAnimator.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.25f);
            _playerAnimator.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            _playerAnimator.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Lifts the bike: the rigidbody becomes kinematic, DOTween moves the bike to y 30 over 2 s,
    /// and DisableFly is scheduled after 20 s.
    /// </summary>
    public void EnableFly()
    {
        _speed = 20;
        _rigidBody.isKinematic = true;
        transform.DOMoveY(30,2f);
        Invoke("DisableFly", 20f);
    }

    void DestroyAllSliders()
    {
        GameObject[] all = GameObject.FindGameObjectsWithTag("SlideObstacle");
        foreach (GameObject g in all)
        {
            Destroy(g);
        }
    }

    /// <summary>
    /// Multiplayer respawn protection for 4 s. It uses the same boosterOn flag and layer switch as
    /// the booster but does not change speed.
    /// </summary>
    void EnableShield()
    {
        boosterOn = true;
        Physics.IgnoreLayerCollision(8, 9);
        sheildEffect.SetActive(true);
        Invoke("DisableShield",4);
    }
    void DisableShield()
    {
       
        boosterOn = false;
        Physics.IgnoreLayerCollision(8, 9,false);
        sheildEffect.SetActive(false);
    }
    /// <summary>
    /// Ends the booster. Collisions return only when NeedCollision is set, and train creation
    /// resumes with its counter reset.
    /// </summary>
    void StopBooster()
    {
        DisableBooster();
        if (NeedCollision == true)
        {
                Physics.IgnoreLayerCollision(8, 9, false);
        }
        sheildEffect.SetActive(false);
        GameManager.Instance.boosterEffect.gameObject.SetActive(false);
        TrainsCreator.Instance.trainsCreationEnabled = true;
        TrainsCreator.Instance.trafficCreatedBeforeBooster = 0;
    }

    void DisableBooster()
    {
        boosterOn = false;
    }

    /// <summary>
    /// Magnet and 2x each last 10 s. A repeat pickup cancels the pending switch-off and starts the
    /// 10 s again, and the matching UI bar is refilled.
    /// </summary>
    public void EnableMagnet()
    {
        magnetOn = true;
        Debug.LogError("MagnetEnabled");
        CancelInvoke("DisableMagnet");
        Invoke("DisableMagnet", 10f);
        UIHandler.Instance.magnetProgress.fillAmount = 1;
        if (!IsAI)
            GameManager.Instance.PowerEffect();
    }

    void DisableMagnet()
    {
        magnetOn = false;
    }

    void Enable2X()
    {
        X2on = true;
        CancelInvoke("Disable2X");
        Invoke("Disable2X", 10f);
        UIHandler.Instance.x2Progress.fillAmount = 1;
        if (!IsAI)
            GameManager.Instance.PowerEffect();
    }

    void Disable2X()
    {
        X2on = false;
    }

    public void SetToOriginalSpeed()
    {
         _speed = _orgSpeed;
    }

    public void SaveLastPosition()
    {
        lastCrashedPos = transform.position;
    }

    /// <summary>
    /// Sets the top speed for the selected bike, so bike 3 gives 55. The index must be below 11.
    /// </summary>
    void SetMaxSpeed()
    {
        maxSpeed = maxSpeeds[UpgradeHandler.selectedBike];
        Debug.Log("maxSpeed "+ maxSpeed);
    }
}
