using UnityEngine;

//Class for the characters on the main menu
//the motionval cycles from 0 to 4.
public class UpgradeCharecter : MonoBehaviour
{
    [SerializeField]
    private int myIndex;
    private float motionVal;

    // Use this for initialization
    void Start()
    {
        motionVal = myIndex;
        // An index above 4 starts at a random whole value from 0 to 3, since integer Range
        // excludes its maximum.
        if (myIndex > 4)
            motionVal = Random.Range(0, 4);
    }

    void OnEnable()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        AnimationTransition();
    }

    private void AnimationTransition()
    {

        // Adding 0.01 per frame makes a full 0 to 4 cycle take about 400 frames.
        if (motionVal < 4)
            motionVal += .01f;
        else if (motionVal >= 4)
            motionVal = 0;
    }

}
