using UnityEngine;

//Receives animation events of the bike charecter
//and forwards them to its bike control
public class BikeCharecter : MonoBehaviour
{
    [SerializeField]
    private BikeControl _player;
    // Use this for initialization
    void Start()
    {

    }

    //Animation events
    //Slide finished is an animation ending 
    public void SlideFinished()
    {
        // Called by an animation event at the end of the slide clip. It forwards to the
        // BikeControl assigned in the inspector.
        _player.SlideFinished();
        Debug.Log("Slide Finished");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
