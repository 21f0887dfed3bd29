/*
 * Spawns traffic ahead of the player on a timer and places coin rows and powerups between
 * vehicles, all along the z axis at distanceToAdd. On each Update tick, once _delay passes
 * _interval, distanceToAdd is set to the last spawned vehicle's z plus a shrinking gap, and the
 * tick is dropped if that point is too far ahead. The game mode decides the layout: either
 * vehicles on both sides facing opposite ways, or vehicles on any of four lanes facing one way.
 * Every spawned vehicle gets the current trainsSpeed and a compartment count from ConfigureTrain.
 * Powerups and coins are keyed to GameManager.trafficDestroyed, and two public methods halt or
 * blast away all vehicles ahead.
 */
using UnityEngine;

public class TrainsCreator : MonoBehaviour
{
    [SerializeField] private GameObject trainObject;
    [SerializeField] private GameObject _coin;
    [SerializeField] private GameObject _coinHelp;

    [SerializeField] private GameObject _ramp;
    [SerializeField] private GameObject _fuel;
    [SerializeField] private GameObject _booster;
    [SerializeField] private GameObject _magnet;
    [SerializeField] private GameObject _2x;
    [SerializeField] private GameObject _subwayCarBooster;
    [SerializeField] private GameObject _challengeBooster;
    [SerializeField] private GameObject _checkPoint;

    [SerializeField] private GameObject[] trainObjects;
    [SerializeField] private GameObject[] _trainsStatic;
    [SerializeField] private GameObject[] vehicles;
    [SerializeField] private GameObject[] vehiclesStatic;
    [SerializeField] private GameObject[] sharks;

    [SerializeField] public Transform _player;
    /// <summary>
    /// Set in Awake for global access. With more than one instance, the last one to run Awake is
    /// kept.
    /// </summary>
    public static TrainsCreator Instance;
    public GameManager _gameManager;

    private bool fuelAdded;
    private bool rampAdded;
    private bool coinsAdded;
    private float _delay;
    private int trafficCreated;
    /// <summary>
    /// Holds the trafficCreated value at which the +10 gap bonus was last given, so the bonus isn't
    /// repeated while the count stays on a multiple of 70.
    /// </summary>
    private int gapBonusAt = -1;
    [HideInInspector]public int trafficCreatedBeforeBooster;
    /// <summary>
    /// The most recent vehicles on the right and left sides. Update measures the next spawn
    /// position from their z.
    /// </summary>
    private Transform lastCreatedRight;
    private Transform lastCreatedLeft;

    [SerializeField]private bool needPowerups;

    public GameObject[] AllCollectables;

    public float _interval = 1;

    private enum TrafficWay
    {
        along,
        opposite
    }

    /// <summary>
    /// Exclusive upper bound of the roll that decides whether a new vehicle changes lanes. See
    /// AddVehicle.
    /// </summary>
    int turnRandomFrequency = 8;


    private int[] stoppageDifficultFrequencyRoad = new[] {3, 3, 2, 2, 1};
    private int[] stoppageDifficultFrequencySubway = new[] {3, 3, 2, 2, 1};
    /// <summary>
    /// A coin row appears when trafficDestroyed is a multiple of this. GetBooster sets it to 15 or
    /// 5.
    /// </summary>
    private int coinFrequency = 15;
    private int _index;
    private int randomRow;
    private int lastRow;
    private int lastRow2;

    private int powerupFrequency = 30;
    private TracksAvailable _tracksAvailable;
    private int compartmentCount;
    private int powerUpIndex;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Halved in Update while TrackCreator's trackLoop is below 4.
    /// </summary>
    private float trackLength = 336;
    private float realLength = 336;
    private int trackIndex = 2;

    /// <summary>
    /// Lane x positions. rightPaths and leftPaths hold the positive and negative halves.
    /// </summary>
    float[] allPaths = new float[] {-6.5f, -2f, 2, 6.5f};
    float[] rightPaths = new float[] {2, 6.5f};
    float[] leftPaths = new float[] {-2f, -6.5f};

    float[] xPosesLeftRight = new float[] {-4, 4};
    float[] xPosesMiddleAndRight = new float[] {0, 4};
    float[] xPosesMiddleAndLeft = new float[] {0, -4};

    [HideInInspector] public bool trainsCreationEnabled = true;


    /// <summary>
    /// The z of the next spawn. It starts 200 ahead (300 in help mode). Update resets it from the
    /// last vehicle, and fuel, boosters and coins each push it 30 further.
    /// </summary>
    private float distanceToAdd = 200;

    /// <summary>
    /// Copied into each newly configured vehicle and raised by InCreaseTrainsSpeed, so vehicles
    /// already on the road keep the speed they were given.
    /// </summary>
    private int trainsSpeed = 10;
    /// <summary>
    /// Gap in z between consecutive vehicles on one side, kept within [25, 50].
    /// </summary>
    public float gapToCreate = 50;

    private void Start()
    {
        if (GameManager._mode == GameMode.help)
        {
            distanceToAdd = 300;
        }
    }

    public void SetInterval(float _val)
    {
        _interval = _val;
    }

    [SerializeField] private bool needTrains;

    /// <summary>
    /// Per-difficulty base values for CreateDifficulty's random interval, one table for road and
    /// one for other themes.
    /// </summary>
    private float[] trafficIntevals = {1.2f, 1.2f, 1.2f, .7f};
    private float[] trainsIntevals = {3, 2.8f, 2.6f, 2.3f};

    // Update is called once per frame
    private void Update()
    {
        if (GameManager.isPause)
            return;

        _delay += Time.deltaTime;

        // Spawning runs at most once per _interval seconds. Frames in between only handle
        // powerups, coins and the debug key.
        if (_delay > _interval)
        {
            if (TrackCreator.Instance.trackLoop < 4)
                trackLength = realLength / 2;
            else
                trackLength = realLength;
            _delay = 0;

            // The gap shrinks by 0.12 each tick and gets +10 whenever trafficCreated lands on a
            // multiple of 70, including 0. At 70 vehicles with a gap of 30 it becomes 29.88 + 10 =
            // 39.88. Without bonuses it falls from 50 to the floor of 25 in about 209 ticks.
            gapToCreate -= 0.12f;
            if (trafficCreated % 70 == 0 && trafficCreated != gapBonusAt)
            {
                gapToCreate += 10;
                gapBonusAt = trafficCreated;
            }

            gapToCreate = Mathf.Clamp(gapToCreate, 25, 50);

            if (GameManager._mode == GameMode.challenge)
            {
                if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._theme ==
                    themeType.oneway)
                {
                    // One-way layout, with the left side filled first. Its next vehicle goes
                    // gapToCreate beyond the last left one. If that point is over 200 units ahead
                    // of the player, the frame ends here, which skips the right side,
                    // CreateInGameElements and the Space check. _delay is already reset, so the
                    // next attempt waits a full interval.
                    if (lastCreatedLeft != null)
                        distanceToAdd = lastCreatedLeft.position.z + gapToCreate;


                    if (lastCreatedLeft)
                    {
                        if (distanceToAdd - _player.position.z > 200)
                            return;
                    }

                    AddVehicle(true, 1);

                    // The right side uses a tighter look-ahead of 150 units.
                    if (lastCreatedRight != null)
                        distanceToAdd = lastCreatedRight.position.z + gapToCreate;


                    if (lastCreatedRight)
                    {
                        if (distanceToAdd - _player.position.z > 150)
                            return;
                    }

                    AddVehicle(true, 0);
                }
                else if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._theme ==
                         themeType.twoway)
                {
                    // Two-way layout. Both vehicles share one z, and the lane reroll in AddVehicle
                    // keeps the second off the lane of the first.
                    if (lastCreatedRight != null)
                        distanceToAdd = lastCreatedRight.position.z + gapToCreate;


                    if (lastCreatedRight)
                    {
                        if (distanceToAdd - _player.position.z > 150)
                            return;
                    }

                    AddVehicle(false);
                    AddVehicle(false);
                }
            }
            else
            {
                if (GameManager._mode == GameMode.oneWayLoop)
                {
                    if (lastCreatedLeft != null)
                        distanceToAdd = lastCreatedLeft.position.z + gapToCreate;


                    if (lastCreatedLeft)
                    {
                        if (distanceToAdd - _player.position.z > 200)
                            return;
                    }

                    AddVehicle(true, 1);

                    if (lastCreatedRight != null)
                        distanceToAdd = lastCreatedRight.position.z + gapToCreate;


                    if (lastCreatedRight)
                    {
                        if (distanceToAdd - _player.position.z > 150)
                            return;
                    }

                    AddVehicle(true, 0);
                }
                else if (GameManager._mode == GameMode.twoWayLoop)
                {
                    if (lastCreatedRight != null)
                        distanceToAdd = lastCreatedRight.position.z + gapToCreate;


                    if (lastCreatedRight)
                    {
                        if (distanceToAdd - _player.position.z > 150)
                            return;
                    }

                    AddVehicle(false);
                    AddVehicle(false);
                }
                else
                {
                    // Any other mode uses the same four-lane layout as twoWayLoop.
                    if (lastCreatedRight != null)
                        distanceToAdd = lastCreatedRight.position.z + gapToCreate;


                    if (lastCreatedRight)
                    {
                        if (distanceToAdd - _player.position.z > 150)
                            return;
                    }

                    AddVehicle(false);
                    AddVehicle(false);
                }
            }
        }


        // Runs every frame, not only on spawn ticks, unless a return above has ended the frame.
        CreateInGameElements();

        // Debug key that blasts away every road vehicle ahead.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            StopAndDestroyAllTrains();
        }
    }

    private void CreateInGameElements()
    {
        CreatePowerupsAndCollectables();

        // Incrementing trafficDestroyed after spawning stops the same count from firing again next
        // frame. When the count is a multiple of both 30 and 15, the powerup's increment in the
        // call above moves it past this check, so no coins appear at that count.
        if (_gameManager.trafficDestroyed % coinFrequency == 0)
        {
            CreateCoins();
            _gameManager.trafficDestroyed++;
        }

        // Reset on every call, so these flags only hold between their setters and the end of this
        // call.
        fuelAdded = false;
        rampAdded = false;
        coinsAdded = false;
    }

    private int GetStopageFrequency()
    {
        // Road theme reads the per-difficulty table. Any other theme gets 10.
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            return stoppageDifficultFrequencyRoad[GameManager.Instance.GetDiffultIndex];
        return 10;
    }

    private int GetSliderFrequency()
    {
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            return GetStopageFrequency() + Random.Range(2, 3);
        return -1;
    }

    private void CreatePowerupsAndCollectables()
    {
        // No powerup spawns while any of the three effects is active, and the counter isn't
        // advanced. If the count is still on a multiple of 30 once the effect ends, the powerup
        // spawns then.
        if (_gameManager._bikeControl.boosterOn || _gameManager._bikeControl.magnetOn || _gameManager._bikeControl.X2on)
            return;


        if (_gameManager.trafficDestroyed % powerupFrequency == 0)
        {
            Debug.Log("trafficCreatedBeforeBooster "+trafficCreatedBeforeBooster);
            AddBooster(GetBooster());
            _gameManager.trafficDestroyed++;
        }

    }

    private int getCollectableFrequency()
    {
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            return 5;
        return 20;
    }

    private int getPowerupFrequency()
    {
        return 30;
    }


    public GameObject GetBooster()
    {
        // Random.Range(0, 3) gives 0, 1 or 2 with equal chance. Magnet and 2x also make coin rows
        // three times as frequent: every 5 destroyed vehicles instead of every 15.
        powerUpIndex = Random.Range(0,3);
        coinFrequency = 15;

        if (powerUpIndex == 0)
            return _booster;
        else if (powerUpIndex == 1)
        {
            coinFrequency = 5;
            return _magnet;
        }
        else if (powerUpIndex == 2)
        {
            coinFrequency = 5;
            return _2x;
        }

        return _booster;
    }

    public GameObject GetCollectable()
    {
        // currentCollectables holds indices into AllCollectables, and one is picked at random.
        // Other themes always get fuel.
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            return AllCollectables[
                ChallengesHandler.Instance.currentCollectables[
                    Random.Range(0, ChallengesHandler.Instance.currentCollectables.Count)]];
        return _fuel;
    }

    private enum TracksAvailable
    {
        all,
        leftAndRight,
        middleAndRight,
        middleAndLeft,
        onlyRight,
        onlyLeft,
        onlyMiddle
    }


    void AddVehicle(bool twoWays = false, int side = 0)
    {
        if (!trainsCreationEnabled)
            return;
        GameObject gob;
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            gob = Instantiate(vehicles[Random.Range(0, vehicles.Length)],
                Vector3.forward * distanceToAdd, Quaternion.identity);
        else
            gob = Instantiate(vehicles[Random.Range(0, vehicles.Length)],
                Vector3.forward * distanceToAdd, Quaternion.identity);

        // Vehicles sit 2 units above the spawn point.
        gob.transform.position += Vector3.up * 2;
        if (!twoWays)
        {
            // Four-lane layout. The lane is rerolled until it differs from lastRow, so a lane
            // index is never picked twice in a row.
            randomRow = Random.Range(0, allPaths.Length);
            while (randomRow == lastRow)
                randomRow = Random.Range(0, allPaths.Length);
            lastRow = randomRow;
            gob.transform.position += Vector3.right * allPaths[randomRow];

            // Yaw 180 turns the -forward motion of TrainMovement toward +z.
            gob.transform.rotation = Quaternion.Euler(0, 180, 0);

            lastCreatedRight = gob.transform;
        }
        else
        {
            if (twoWays)
            {
                // Side 0 uses the right lanes (x 2 or 6.5) at yaw 180. Side 1 uses the left lanes
                // (x -2 or -6.5) with identity rotation, so it travels toward -z. Any other side
                // value leaves the vehicle at x 0 and updates neither last-created reference.
                if (side == 0)
                {
                    randomRow = Random.Range(0, rightPaths.Length);
                    lastRow = randomRow;
                    gob.transform.position += Vector3.right * rightPaths[randomRow];
                    gob.transform.rotation = Quaternion.Euler(0, 180, 0);
                    lastCreatedRight = gob.transform;
                }
                else if (side == 1)
                {
                    randomRow = Random.Range(0, leftPaths.Length);
                    lastRow2 = randomRow;
                    gob.transform.position += Vector3.right * leftPaths[randomRow];
                    lastCreatedLeft = gob.transform;
                }
            }
        }

        // The StaticTrafficObject component converts to true when it is attached, which sends the
        // vehicle down the static path.
        ConfigureTrain(gob, gob.GetComponent<StaticTrafficObject>());
        trafficCreated++;
        trafficCreatedBeforeBooster++;
        // After 20 vehicles, Random.Range(5, 8) gives 5, 6 or 7, so each vehicle has a
        // one-in-three chance to change lanes. The decrement is clamped straight back to 8, so the
        // odds stay fixed.
        if (trafficCreated > 20 && Random.Range(5, turnRandomFrequency) == 6)
        {
            gob.GetComponent<TrainMovement>().isTurnable = true;
            turnRandomFrequency--;
            turnRandomFrequency = Mathf.Clamp(turnRandomFrequency, 8, 20);
        }
    }

    void CreateDifficulty()
    {
        // The float Random.Range includes both ends, so on road at difficulty index 3 the interval
        // is between 0.7 and 0.9 seconds.
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            _interval = Random.Range(trafficIntevals[GameManager.Instance.GetDiffultIndex],
                trafficIntevals[GameManager.Instance.GetDiffultIndex] + 0.2f);
        else
            _interval = Random.Range(trainsIntevals[GameManager.Instance.GetDiffultIndex],
                trainsIntevals[GameManager.Instance.GetDiffultIndex] + 0.2f);
    }


    private void GetDifficulty()
    {
    }

    private int[] compartMaxCounts = {8, 8, 10, 10};

    private int[] trainChangeInSpeed = {1, 1, 1, 2};
    private int[] trainMaxSpeeds = {30, 40, 50, 60};

    void ConfigureTrain(GameObject gob, bool IsStatic = false)
    {
        // Static vehicles get a fixed 4 shells and never receive trainsSpeed.
        if (IsStatic)
        {
            if (gob.GetComponent<SnakeControler>())
            {
                gob.GetComponent<SnakeControler>().totalShells = 4;
            }

            return;
        }

        // Every case assigns the same trainsSpeed, and only the compartment range differs. The int
        // Random.Range excludes its maximum: easy gives RoundToInt(8 / 1.5) = 5 up to 7, and hard
        // gives RoundToInt(10 / 1.5) = 7 up to 9. Levels not listed use the medium range.
        switch (_gameManager._difficutlyLevel)
        {
            case Difficulty.easy:
                gob.GetComponent<TrainMovement>()._speed = trainsSpeed;
                compartmentCount =
                    Random.Range(Mathf.RoundToInt(compartMaxCounts[0] / 1.5f), compartMaxCounts[0]);
                break;
            case Difficulty.medium:
                gob.GetComponent<TrainMovement>()._speed = trainsSpeed;
                compartmentCount =
                    Random.Range(Mathf.RoundToInt(compartMaxCounts[1] / 1.5f), compartMaxCounts[1]);
                break;
            case Difficulty.hard:
                gob.GetComponent<TrainMovement>()._speed = trainsSpeed;
                compartmentCount =
                    Random.Range(Mathf.RoundToInt(compartMaxCounts[2] / 1.5f), compartMaxCounts[2]);
                break;
            case Difficulty.extremeHard:
                gob.GetComponent<TrainMovement>()._speed = trainsSpeed;
                compartmentCount =
                    Random.Range(Mathf.RoundToInt(compartMaxCounts[3] / 1.5f), compartMaxCounts[3]);
                break;
            default:
                gob.GetComponent<TrainMovement>()._speed = trainsSpeed;
                compartmentCount =
                    Random.Range(Mathf.RoundToInt(compartMaxCounts[1] / 1.5f), compartMaxCounts[1]);
                break;
        }

        // Hill stations override the random count with 4.
        if (TrackCreator.Instance.IsHillStation)
        {
            compartmentCount = 4;
        }


        if (gob.GetComponent<SnakeControler>())
        {
            gob.GetComponent<SnakeControler>().totalShells = compartmentCount;
        }
    }

    /// <summary>
    /// Each call raises trainsSpeed by the level's step and caps it. On easy it climbs from 10 to
    /// its cap of 30 in 20 calls, and on extremeHard it rises by 2 per call up to 60. Levels not
    /// listed use the hard values.
    /// </summary>
    public void InCreaseTrainsSpeed()
    {
        switch (_gameManager._difficutlyLevel)
        {
            case Difficulty.easy:
                trainsSpeed += trainChangeInSpeed[0];
                trainsSpeed = Mathf.Clamp(trainsSpeed, 0, trainMaxSpeeds[0]);
                 break;
            case Difficulty.medium:
                trainsSpeed += trainChangeInSpeed[1];
                trainsSpeed = Mathf.Clamp(trainsSpeed, 0, trainMaxSpeeds[1]);
                break;
            case Difficulty.hard:
                trainsSpeed += trainChangeInSpeed[2];
                trainsSpeed = Mathf.Clamp(trainsSpeed, 0, trainMaxSpeeds[2]);
                break;
            case Difficulty.extremeHard:
                
                trainsSpeed += trainChangeInSpeed[3];
                trainsSpeed = Mathf.Clamp(trainsSpeed, 0, trainMaxSpeeds[3]);
                break;
            default:
                trainsSpeed += trainChangeInSpeed[2];
                trainsSpeed = Mathf.Clamp(trainsSpeed, 0, trainMaxSpeeds[2]);
                break;
        }
    }

    private void AddFuel()
    {
        if (!trainsCreationEnabled)
            return;
        // The spacing is added before the hill-station check, so distanceToAdd still grows when
        // the item is destroyed.
        distanceToAdd += 30;
        int indexPowerup;
        GameObject gob = Instantiate(_fuel,
            Vector3.forward * distanceToAdd, _fuel.transform.rotation);
        gob.transform.position += Vector3.up * 0.8f;

        if (!TrackCreator.Instance.IsHillStation)
        {
            indexPowerup = UnityEngine.Random.Range(0, allPaths.Length);
            gob.transform.position += Vector3.right * allPaths[indexPowerup];
        }
        else
        {
            Destroy(gob);
            return;
        }

        fuelAdded = true;
    }

    private void AddBooster(GameObject _gob)
    {
        if (!trainsCreationEnabled)
            return;
        distanceToAdd += 30;
        int indexPowerup;
        GameObject gob = Instantiate(_gob,
            Vector3.forward * distanceToAdd, _booster.transform.rotation);
        gob.transform.position += Vector3.up * 0.8f;
        // Unlike AddFuel, a booster in a hill station is kept and left at x 0.
        if (!TrackCreator.Instance.IsHillStation)
        {
            indexPowerup = UnityEngine.Random.Range(0, allPaths.Length);
            gob.transform.position += Vector3.right * allPaths[indexPowerup];
        }

        fuelAdded = true;
    } private void AddChBooster()
    {
        if (!trainsCreationEnabled)
            return;
        distanceToAdd += 30;
        int indexPowerup;
        GameObject gob = Instantiate(_challengeBooster,
            Vector3.forward * distanceToAdd, _challengeBooster.transform.rotation);
        gob.transform.position += Vector3.up * 0.8f;
        if (!TrackCreator.Instance.IsHillStation)
        {
            indexPowerup = UnityEngine.Random.Range(0, allPaths.Length);
            gob.transform.position += Vector3.right * allPaths[indexPowerup];
        }
        else
        {
            Destroy(gob);
            return;
        }

        fuelAdded = true;
    }

    private void CreateCoins()
    {
        // Coins are pushed 60 ahead instead of 30 while vehicle spawning is off.
        distanceToAdd += (trainsCreationEnabled) ? 30 : 60;

        if (!TrackCreator.Instance.IsHillStation)
        {
            int _index = Random.Range(0, allPaths.Length);

            // Five coins in one lane, 4 units apart, from distanceToAdd to distanceToAdd + 16.
            for (int i = 0; i < 5; i++)
            {
                GameObject _gob = Instantiate(_coin,
                    Vector3.forward * distanceToAdd, Quaternion.identity);
                _gob.transform.position += Vector3.up * 0.8f;

                _gob.transform.position += Vector3.forward * (i * 4);
                _gob.transform.position += Vector3.right * allPaths[_index];
            }
        }
        else
        {
            // Hill stations get no coins, though distanceToAdd has already been advanced.
            return;
        }

        coinsAdded = true;
    }

    /// <summary>
    /// Acts only on the road theme. Each vehicle whose z exceeds this object's z minus 10 loses its
    /// TrainMovement and has its Rigidbody freed. It is then thrown by an impulse explosion of
    /// force 20 to 59 centred on itself, with radius 20 and upward lift 1.5, spun, and destroyed
    /// after 3 seconds.
    /// </summary>
    public void StopAndDestroyAllTrains()
    {
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
        {
            TrainMovement[] trains = FindObjectsOfType<TrainMovement>();

            foreach (TrainMovement train in trains)
            {
                if (train.transform.position.z > this.transform.position.z - 10)
                {
                    Destroy(train.GetComponent<TrainMovement>());
                    train.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                    train.GetComponent<Rigidbody>().AddExplosionForce(Random.Range(20, 60),
                        train.transform.position,
                        20, 1.5f, ForceMode.Impulse);
                    train.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.forward * 10);
                    Destroy(train.gameObject, 3);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same filter as StopAndDestroyAllTrains, but vehicles are only halted and
    /// unconstrained, then left in the scene.
    /// </summary>
    public void StopAllTraffic()
    {
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
        {
            TrainMovement[] trains = FindObjectsOfType<TrainMovement>();

            foreach (TrainMovement train in trains)
            {
                if (train.transform.position.z > this.transform.position.z - 10)
                {
                    Destroy(train.GetComponent<TrainMovement>());
                    train.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                }
            }
        }
    }
}
