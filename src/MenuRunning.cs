using System.Collections.Generic;
using UnityEngine;

//Class responsible for the running tracks in the menu
public class MenuRunning : MonoBehaviour
{
    //Material vector represents the offset of the image in the 4 channels to create the animation effect of bridges
    public Vector4 targetVector = new Vector4(0, 0, 0, 0);
    //materials list and meshrenders to fill at the beginning of game
    List<Material> allMaterials;
    MeshRenderer[] allRenderers;
    //all the maps
    [SerializeField]
    GameObject allSets;
    //all tracks available
    public Transform[] alltracks;
    public Transform trackMoving1, trackMoving2;
    //speed of the tracks in menu
    [SerializeField]
    float speed = 0.1f;

    void Start()
    {
        //System for changing material animation which is in the menu for the bridges effect
        allRenderers = allSets.GetComponentsInChildren<MeshRenderer>();
        // Gathers the per-renderer material instances from every renderer under allSets.
        allMaterials = new List<Material>();
        for (int i = 0; i < allRenderers.Length; i++)
            for (int j = 0; j < allRenderers[i].materials.Length; j++)
            {
                allMaterials.Add(allRenderers[i].materials[j]);
            }
        // Every gathered material gets the same _QOffset of (0,6,0,0).
        targetVector = new Vector4(0, 6, 0, 0);
        //Set qoffset
        foreach (Material mat in allMaterials)
        {
            mat.SetVector("_QOffset", targetVector);
        }
        //Starts with the first two tracks
        //Upon dissapering one reappears behind the other
        //so you always see two tracks.
        trackMoving1 = alltracks[0];
        // Needs at least two entries in alltracks. The second track starts 336 units behind the
        // first, and tracks stay 336 apart along z.
        trackMoving2 = alltracks[1];
        trackMoving2.gameObject.SetActive(true);
        trackMoving2.position = Vector3.forward * -336;

    }

    /// <summary>
    /// Movement is per frame, not per second, so the track speed follows the frame rate.
    /// </summary>
    void Update()
    {
        //Moves the tracks and recycles them
        trackMoving1.position += Vector3.forward * speed;
        trackMoving2.position += Vector3.forward * speed;

        // A track past z=150 is replaced by a random different track placed 336 units behind its
        // partner. With fewer than two tracks the retry loop never ends.
        if (trackMoving1.position.z > 150)
        {
            trackMoving1 = alltracks[Random.Range(0, alltracks.Length)];
            while (trackMoving1 == trackMoving2)
            {
                trackMoving1 = alltracks[Random.Range(0, alltracks.Length)];
            }

            //move it behind the other track.
            trackMoving1.position = trackMoving2.position + Vector3.forward * -336;

        }
        if (trackMoving2.position.z > 150)
        {
            trackMoving2 = alltracks[Random.Range(0, alltracks.Length)];
            while (trackMoving2 == trackMoving1)
            {
                trackMoving2 = alltracks[Random.Range(0, alltracks.Length)];
            }
            //move it behind the other track.
            trackMoving2.position = trackMoving1.position + Vector3.forward * -336;
        }
    }
}
