/*
 * Builds an endless road by moving a fixed set of track pieces ahead of the bike instead of
 * creating new ones. The theme is an array of pairs, each holding two copies, A and B, of one
 * 500-unit piece. Start places one piece at z 0. Each time the bike passes the current piece's z,
 * Update picks a random set, moves one copy of it to 500 times trackLoop and counts trackLoop up.
 * Along the way it speeds up TrainsCreator, bends the road through GameManager.targetVector every
 * third piece and lets subway and bridge pieces lay coins.
 */
using UnityEngine;

public class TrackCreator : MonoBehaviour
{
    /// <summary>
    ///each track will have pair of roads, each loop used one 
    /// </summary>
    [SerializeField]
    public Themes themsList;

    public static TrackCreator Instance;
    /// <summary>
    /// The active theme, one Pair per track set; Start indexes it, so it must be filled by
    /// SetCurrentTheme or in the inspector before Start runs.
    /// </summary>
    public Pair[] _currentTheme;

    public int currentSet = 0;

    /// <summary>
    /// Indices of the hill sets, the last two entries of the theme, as set by SetCurrentTheme.
    /// </summary>
    public int hill1 = 0;
    public int hill2 = 0;
    public Transform currentTrack;
    [SerializeField]
    public Transform bike;

    [SerializeField]
    public Transform stationTrain;

    /// <summary>
    /// While this is true, a hill pick chooses the side (hillRight for hill1, hillLeft for hill2),
    /// and two non-hill picks in a row clear it.
    /// </summary>
    public bool IsHillStation = false;
    public bool hillLeft = false;
    public bool hillRight = false;
    
    public int trainPlaced = 0;
    private int tempCount = 0;
    private int lastSet = 0;
    private int hillsationLoop = 0;
    private int randomCurve = 0;
    private bool changeCurve = false;
    float trackLength = 500.0f;
    /// <summary>
    /// Picks copy A at 0 and copy B at 1. It starts at 1 because Start used A. Alternating means
    /// that if the same set comes up twice in a row, the copy the bike is still on is not the one
    /// moved.
    /// </summary>
    int _index = 1;
    public int trackLoop = 1;

    int[] trackIndexes = new int[] { 0, -4, 4 };

    [HideInInspector]
    public int stationTracksFrom = 7;
    [HideInInspector]
    public int subwaySet = 5;
    [HideInInspector]
    public int bridgeSet = 6;
    [HideInInspector]
    public int roadSet1 = 10;
    [HideInInspector]
    public int roadSet2 = 11;
    [HideInInspector]
    public int roadSet3 = 12;

    int stationFrequency = 8;

    //Vector2 holds left-right offset,down-up offset
    Vector2[] curvesList = new Vector2[16] { new Vector2(3, 3), new Vector2(4, 4), new Vector3(6, 6), new Vector3(9, 8), new Vector3(-3, -3), new Vector2(-10, 10), new Vector2(-9, 10), new Vector2(-8, 8), new Vector2(-6, 6), new Vector2(-5, 5), new Vector2(-3, 3), new Vector3(3, -3), new Vector3(6, -3), new Vector3(8, -3), new Vector3(10, -3), new Vector3(10, -1) };
    float[] playerMaxSpeeds = new float[] { 60.0f, 70.0f, 80.0f, 28.0f};
    float[] playerSpeedIncrement = new float[] { 1.0f, 1.1f, 1.2f, 1.3f};
  
	void Awake () 
    {
        Instance = this;
	}
    [SerializeField]
    private Color[] colors;
	// Use this for initialization
	void Start () 
    {

        if (GameManager._mode != GameMode.help)
        {
            // Random.Range with ints excludes the maximum, so the first piece can be any set
            // except the two hill sets; help mode starts on set 0 or 1.
            currentSet = Random.Range(0, _currentTheme.Length - 2);
        }
        else
        {
            currentSet = Random.Range(0, 2);
            Debug.Log(" help start Set " + currentSet);
        }
        Debug.Log("init  currentSet" + currentSet + " created?? " + trackLoop);
        _currentTheme[currentSet].A.position = Vector3.zero;
        currentTrack = _currentTheme[currentSet].A;
        bike = GameManager.Instance._bikeControl.transform;
	}
    
    /// <summary>
    /// Every branch picks roadTheme, so the hill indices become the last two entries and the train
    /// interval becomes 1.1.
    /// </summary>
    public void SetCurrentTheme()
    {
        if (GameManager._mode == GameMode.challenge)
        {
            _currentTheme = themsList.roadTheme;
        }
        else if (GameManager._mode == GameMode.help)
        {
            _currentTheme = themsList.roadTheme;
        }
        else
        {
            _currentTheme = themsList.roadTheme;
        }
        if (_currentTheme == themsList.roadTheme)
        {
            hill1 = _currentTheme.Length - 2;
            hill2 = _currentTheme.Length - 1;
        }
        if (_currentTheme == themsList.roadTheme)
        {
            TrainsCreator.Instance.SetInterval(1.1f);
        }
        else
        {
            TrainsCreator.Instance.SetInterval(1.1f);
        }
    }

	// Update is called once per frame
	void Update () 
    {
        //bike is about to reach the object
        if (bike.transform.position.z > currentTrack.position.z)
        {
            // For the first two pieces placed here, while trackLoop is 1 or 2, the pick leaves out
            // the hill sets; from the third piece on, any set can come up.
            currentSet = trackLoop > 2 ? Random.Range(0, _currentTheme.Length) : Random.Range(0, _currentTheme.Length - 2) ;
         
            if (!IsHillStation)
            {
                if (currentSet == hill1 || currentSet == hill2)
                {
                    //set Hill theme need building
                    TrainsCreator.Instance.SetInterval(1.5f);
                }
                hillsationLoop = 0;
            }
            else
            {
                if (currentSet == hill1 || currentSet == hill2)
                {
                    if (currentSet == hill1)
                    {
                        hillRight = true;
                        hillLeft = false;
                    }
                    if (currentSet == hill2)
                    {
                        hillRight = false;
                        hillLeft = true;
                    }
                    hillsationLoop = 0;
                }
                else
                {
                    // Counts non-hill picks in a row; for example, the sequence hill, road, road
                    // clears IsHillStation on the second road piece.
                    hillsationLoop ++;
                    if (hillsationLoop > 1)
                    {
                        IsHillStation = false;
                    }
                    if (_currentTheme == themsList.roadTheme)
                    {
                        TrainsCreator.Instance.SetInterval(1.1f);
                    }
                    else
                    {
                        TrainsCreator.Instance.SetInterval(1.1f);
                    }
                }
            }
            if (_index == 0)
            {
                // With trackLoop 1, the first piece placed here goes to z 500, ahead of the start
                // piece at 0, and becomes currentTrack, so the next placement waits until the bike
                // passes z 500.
                _currentTheme[currentSet].A.position = Vector3.forward * (trackLength * trackLoop);
                currentTrack = _currentTheme[currentSet].A;
            }
            else
            {
                _currentTheme[currentSet].B.position = Vector3.forward * (trackLength * trackLoop);
                currentTrack = _currentTheme[currentSet].B;
            }
            trackLoop++;
            _index++;
            TrainsCreator.Instance.InCreaseTrainsSpeed();
            // Wraps 2 back to 0, so successive placements use B, A, B and so on.
            if (_index > 1)
            {
                _index = 0;
            }

            // trackLoop has already been incremented, so a new curve is chosen at each multiple of
            // 3.
            if (trackLoop % 3 == 0)
            {
                changeCurve = true;
                int _ind = Random.Range(0,curvesList.Length);
                // x is scaled by 1.5 and rounded while y is kept, so (4, 4) becomes (6, 4) and
                // (-10, 10) becomes (-15, 10).
                randomCurve = Mathf.RoundToInt(curvesList[_ind].x * 1.5f);
                GameManager.Instance.targetVector = new Vector4(randomCurve, curvesList[_ind].y, 0, 0);
            }

            // The piece has just been moved to its new z, so the coins are created at its new
            // startPoint; sets without a SpecialTrack get no coins.
            if (currentSet == subwaySet || currentSet == bridgeSet)
            {
                 if (currentTrack.GetComponent<SpecialTrack>())
                 {
                     currentTrack.GetComponent<SpecialTrack>().CreateCoins();
                 }
            }
            lastSet = currentSet;
        }
	}

    void RemoveStaticTrainIfHillTheme()
    {
        // Destroys any StaticTrafficObject more than 100 units ahead of the bike along z and logs
        // each one it finds.
        StaticTrafficObject[] staticObjects = FindObjectsOfType<StaticTrafficObject>();
        foreach (StaticTrafficObject obj in staticObjects)
        {
            Debug.Log(" Found Static Trains in hill theme " + GameManager.Instance._bikeControl.transform.position.z + " " + obj.transform.position.z);
            if (obj.transform.position.z > GameManager.Instance._bikeControl.transform.position.z + 100)
            {
                Destroy(obj.gameObject);
                Debug.Log(" Remove Static Trains in hill theme ");
            }
        }
    }

    public float GetPlayerInitSpeed()
    {
        if (_currentTheme == themsList.roadTheme)
        {
            return 10.0f;
        }
        else
        {
            return 50.0f;
        }
    }


    public int GetThemeIndex()
    {
        if (_currentTheme == themsList.roadTheme)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
    public Color GetColor()
    {
        // Colours are indexed by set, so colors needs at least as many entries as the theme.
        return colors[currentSet];
    }
}
/// <summary>
/// Inspector container for the three lists of track sets; SetCurrentTheme assigns roadTheme in
/// every mode.
/// </summary>
[System.Serializable]
public class Themes
{
    [Header("Road Themes")]
    public Pair[] roadTheme;

    [Header("Bridge Themes")]
    public Pair[] bridgeTheme;

    [Header("Sky Themes")]
    public Pair[] skyTheme;
}
/// <summary>
/// The two interchangeable copies of one track set, which Update alternates between.
/// </summary>
[System.Serializable]
public class Pair
{
    public Transform A;
    public Transform B;
}
