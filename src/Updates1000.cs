/*
 * Creates a thousand empty game objects at start and moves each one two units along x every frame
 * from this single Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class Updates1000 : MonoBehaviour
{

    List<GameObject> gos = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < 1000; ++i)
        {
            GameObject go = new GameObject();
            gos.Add(go);
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < gos.Count; ++i)
        {
            // The step is per frame and not scaled by time, so at 60 frames a second each object
            // moves 120 units a second.
            gos[i].transform.position = gos[i].transform.position + (Vector3.right * 2f);
        }
    }
}
