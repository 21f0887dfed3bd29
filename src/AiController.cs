using UnityEngine;

//Ai controller class
//Responsible for activating player actions, for the ai and enemies
public class AiController : MonoBehaviour
{
    //the main player bike control
    private BikeControl mainPlayer;
    /// <summary>
    /// //this is the ai bike control
    /// </summary>
    [SerializeField]
    private BikeControl playerControl;
    //copied from main game manager, their names displayed
    [SerializeField]
    private TextMesh _myName;
    /// <summary>
    /// //the interval to check when to change speed "personality"
    /// </summary>
    float _interval;
    /// <summary>
    /// //change the speed how much faster or slower than the max speed
    /// </summary>
    public float speedChange = 5f;
    // Use this for initialization
    void Start()
    {
        mainPlayer = GameManager.Instance._bikeControl;
        _myName.text = UIHandler.multiplayerNames[UIHandler._randOppName];
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, the interval timer and steering both stop.
        if (GameManager.isPause)
            return;
        //every 5 seconds, pick a new speed offset from the max speed,
        //between 5 slower and 4 faster.
        playerControl._speed = playerControl.maxSpeed + speedChange;
        // Speed is reapplied every frame, so changes to maxSpeed take effect immediately.
        _interval += Time.deltaTime;
        if (_interval > 5)
        {
            _interval = 0;
            // Integer Range excludes its maximum, so offsets are whole numbers from -5 to 4. The
            // default of 5 only applies for the first five seconds.
            speedChange = Random.Range(-5, 5);
            Debug.Log("speedChange" + speedChange);
        }

        RaycastHit hit;
        Debug.DrawRay(transform.position + (Vector3.right * 2f), Vector3.forward * 15f, Color.red);
        Debug.DrawRay(transform.position + (Vector3.right * -2f), Vector3.forward * 15f, Color.red);
        //for avoiding obstacles
        //shoots out two rays farthertoward z dimension, and if they hit something,
        //navigates in the direction of one that is not hit with his control
        if (Physics.Raycast(transform.position + (Vector3.right * 2f), Vector3.forward, out hit, 15f))
        {
            if (hit.transform.tag.Contains("Danger"))
            {
                if (transform.position.x > 0)
                {
                    playerControl.LeftTurnAI(2f);
                }
                else
                {
                    playerControl.RightTurnAI();
                }

            }
            // Gates and rotating stoppers are slid under rather than steered around.
            if (hit.transform.name.Contains("GATE_Vehicle") || hit.transform.name.Contains("Stop_Rotate"))
            {
                playerControl.SlidePlayer();

            }
        }
        else
        {
            // A miss on either ray straightens steering, so the second ray can undo the first
            // ray's turn in the same frame.
            playerControl.NormalizeTurn();
        }
        // The left-side ray repeats the same checks.
        if (Physics.Raycast(transform.position + (Vector3.right * -2f), Vector3.forward, out hit, 15f))
        {
            if (hit.transform.tag.Contains("Danger"))
            {
                if (transform.position.x > 0)
                {
                    playerControl.LeftTurnAI(2f);
                }
                else
                {
                    
                    playerControl.RightTurnAI();
                }



            }

            if (hit.transform.name.Contains("GATE_Vehicle") || hit.transform.name.Contains("Stop_Rotate"))
            {
                
                playerControl.SlidePlayer();

            }
        }
        else
        {
            playerControl.NormalizeTurn();
        }
    }
}
