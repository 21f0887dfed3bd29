/*
 * Keeps six pools of inactive copies of the prefabs in poolObjects so other code can take and
 * return objects by a pool id from 1 to 6 instead of creating and destroying them. Awake publishes
 * the component through the static Instance. Start makes one empty container per pool and fills
 * its list with totalNeed deactivated copies. Spawn takes the first copy in the matching list,
 * places and activates it, and drops it from the list, growing the pool when the list is empty.
 * Despawn deactivates an object, appends it to the list and reparents it to the container, so a
 * returned object is handed out again only after the copies already waiting.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolsHandler : MonoBehaviour
{
    [SerializeField]
    public GameObject[] poolObjects;

    /// <summary>
    /// Empty scene objects made in Start to hold each pool's copies; pool N holds copies of
    /// poolObjects[N-1].
    /// </summary>
    private GameObject pool1, pool2, pool3, pool4, pool5, pool6;

    public static PoolsHandler Instance;

    /// <summary>
    /// Copies created per pool in Start, so with the default of 50 and six pools, 300 objects are
    /// instantiated up front.
    /// </summary>
    public int totalNeed = 50;
    // Pool Caching Code
    [SerializeField]
    private List<GameObject> poolList1 = new List<GameObject>();
    [SerializeField]
    private List<GameObject> poolList2 = new List<GameObject>();
    [SerializeField]
    private List<GameObject> poolList3 = new List<GameObject>();
    [SerializeField]
    private List<GameObject> poolList4 = new List<GameObject>();
    [SerializeField]
    private List<GameObject> poolList5 = new List<GameObject>();
    [SerializeField]
    private List<GameObject> poolList6 = new List<GameObject>();


    void Awake()
    {
        // Set in Awake so other components can reach the pools through Instance from their own
        // Start.
        Instance = this;
    }

	void Start () 
    {
        if (poolObjects[0])
        {
            pool1 = new GameObject();
        }
        if (poolObjects[1])
        {
            pool2 = new GameObject();
        }
        if (poolObjects[2])
        {
            pool3 = new GameObject();
        }
        if (poolObjects[3])
        {
            pool4 = new GameObject();
        }
        if (poolObjects[4])
        {
            pool5 = new GameObject();
        }
        if (poolObjects[5])
        {
            pool6 = new GameObject();
        }

        // Each copy is deactivated right after creation, so the pools stay invisible until Spawn
        // hands a copy out; poolObjects needs at least six entries because every index from 0 to 5
        // is read.
        for (int a = 0; a < totalNeed; a ++ )
        {
            GameObject ob = Instantiate(poolObjects[0],pool1.transform);
            poolList1.Add(ob);
            ob.SetActive(false);
        }
        for (int a = 0; a < totalNeed; a++)
        {
            GameObject ob = Instantiate(poolObjects[1], pool2.transform);
            poolList2.Add(ob);
            ob.SetActive(false);
        }
        for (int a = 0; a < totalNeed; a++)
        {
            GameObject ob = Instantiate(poolObjects[2], pool3.transform);
            poolList3.Add(ob);
            ob.SetActive(false);
        }
        for (int a = 0; a < totalNeed; a++)
        {
            GameObject ob = Instantiate(poolObjects[3], pool4.transform);
            poolList4.Add(ob);
            ob.SetActive(false);
        }
        for (int a = 0; a < totalNeed; a++)
        {
            GameObject ob = Instantiate(poolObjects[4], pool5.transform);
            poolList5.Add(ob);
            ob.SetActive(false);
        }
        for (int a = 0; a < totalNeed; a++)
        {
            GameObject ob = Instantiate(poolObjects[5], pool6.transform);
            poolList6.Add(ob);
            ob.SetActive(false);
        }

    }

    /// <summary>
    /// A poolId from 1 to 6 picks the list and the prefab poolObjects[poolId-1]. The returned
    /// object is already active and placed at world position pos with rotation _rotation, and it
    /// stays parented under its pool container.
    /// </summary>
    public GameObject Spawn(Vector3 pos, Quaternion _rotation, int poolId)
    {
        GameObject g = null;
        switch (poolId)
        {

            case 1:
                if (poolList1.Count > 0)
                {
                    g = poolList1[0];
                }
                else
                {
                    // When the list is empty, the pool grows by one new copy; adding it here and
                    // removing it below leaves the list unchanged, so a pool of 50 with all 50
                    // objects out simply creates a 51st.
                    g = GameObject.Instantiate(poolObjects[0], pool1.transform);
                    poolList1.Add(g);
                }
                g.transform.position = pos;
                g.transform.rotation = _rotation;
                g.SetActive(true);
                // Removing the object from the free list makes the next Spawn on this pool return
                // a different one.
                poolList1.Remove(g);
                break;

            case 2:
                if (poolList2.Count > 0)
                {
                    g = poolList2[0];
                }
                else
                {
                    g = GameObject.Instantiate(poolObjects[1], pool2.transform);
                    poolList2.Add(g);
                }
                g.transform.position = pos;
                g.transform.rotation = _rotation;
                g.SetActive(true);
                poolList2.Remove(g);
                break;
            case 3:
                if (poolList3.Count > 0)
                {
                    g = poolList3[0];
                }
                else
                {
                    g = GameObject.Instantiate(poolObjects[2], pool3.transform);
                    poolList3.Add(g);
                }
                g.transform.position = pos;
                g.transform.rotation = _rotation;
                g.SetActive(true);
                poolList3.Remove(g);
                break;
            case 4:
                if (poolList4.Count > 0)
                {
                    g = poolList4[0];
                }
                else
                {
                    g = GameObject.Instantiate(poolObjects[3], pool4.transform);
                    poolList4.Add(g);
                }
                g.transform.position = pos;
                g.transform.rotation = _rotation;
                g.SetActive(true);
                poolList4.Remove(g);
                break;
            case 5:
                if (poolList5.Count > 0)
                {
                    g = poolList5[0];
                }
                else
                {
                    g = GameObject.Instantiate(poolObjects[4], pool5.transform);
                    poolList5.Add(g);
                }
                g.transform.position = pos;
                g.transform.rotation = _rotation;
                g.SetActive(true);
                poolList5.Remove(g);
                break;
            case 6:
                if (poolList6.Count > 0)
                {
                    g = poolList6[0];
                }
                else
                {
                    g = GameObject.Instantiate(poolObjects[5], pool6.transform);
                    poolList6.Add(g);
                }
                g.transform.position = pos;
                g.transform.rotation = _rotation;
                g.SetActive(true);
                poolList6.Remove(g);
                break;

            default:
                // Any id outside 1 to 6 is logged and served from pool 1.
                Debug.Log("pool ID?? " + poolId);
                g = poolList1[0];
                g.transform.position = pos;
                g.transform.rotation = _rotation;
                g.SetActive(true);
                poolList1.Remove(g);
                break;


        }
        
        return g;
    }

    /// <summary>
    /// Adds gob to the free list of pool poolId, deactivates it and reparents it under that pool's
    /// container, undoing any reparenting done while it was out; ids outside 1 to 6 change nothing.
    /// Despawning the same object twice puts it in the list twice, so two later Spawn calls could
    /// both return it.
    /// </summary>
    public void Despawn(GameObject gob, int poolId)
    {
        switch (poolId)
        {
            case 1:
                poolList1.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool1.transform);
                break;
            case 2:
                poolList2.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool2.transform);
                break;
            case 3:
                poolList3.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool3.transform);
                break;
            case 4:
                poolList4.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool4.transform);
                break;
            case 5:
                poolList5.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool5.transform);
                break;
            case 6:
                poolList6.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool6.transform);
                break;
        }
    }

    void Update()
    {
    }
}
