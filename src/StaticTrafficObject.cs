/*
 * Spawns pickups from TrainsCreator at one of its own random points when asked: a collectable
 * while the challenge list still holds some, or a booster unless the bike's booster is already on.
 */
using UnityEngine;

public class StaticTrafficObject : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; it counts AddCollectable calls.
    /// </summary>
    static int totalShowed = 0;
    [SerializeField]
    private Transform[] points;
    [SerializeField]
    private Transform[] powerupPoints;
	// Use this for initialization
	void Start () 
    {
	}
	
    void  OnDestroy()
    {
    }

    public void AddCollectable()
    {
        totalShowed ++;
        if (ChallengesHandler.Instance.currentCollectables.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // points, which needs at least one entry.
            Instantiate(TrainsCreator.Instance.GetCollectable(), points[Random.Range(0, points.Length)].position, Quaternion.identity);
        }
    }
    public void AddBooster()
    {
        if (BikeControl.Instance.boosterOn)
        {
            return;
        }
        Instantiate(TrainsCreator.Instance.GetBooster(), powerupPoints[Random.Range(0, powerupPoints.Length)].position, Quaternion.identity);
    }

}
