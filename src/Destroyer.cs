/*
 * Removes spawned objects once they fall destroyDistance units behind the bike on z, letting
 * SnakeControler handle its own removal when present. Objects flagged isVehicle also add one to
 * GameManager.trafficDestroyed when they first get more than 10 units behind; crossed stops
 * repeats.
 */
using UnityEngine;


public class Destroyer : MonoBehaviour
{
    [SerializeField]
    BikeControl _player;
    bool crossed;
    [SerializeField]
    bool isVehicle;
    [SerializeField]
    int destroyDistance = 50;
    private void Start()
    {
        // Replaced from GameManager at Start, so any inspector value is not used.
        _player = GameManager.Instance._bikeControl;
    }

    // Destroys generated elements at certain point from player
    void Update()
    {

        if (transform.position.z < _player.transform.position.z - destroyDistance)
        {
            if (GetComponent<SnakeControler>())
            {
                GetComponent<SnakeControler>().DestroyMe();
            }
            else
            {
                 Destroy(gameObject);
            }
        }

        if (isVehicle && !crossed)
        {
            if (transform.position.z < _player.transform.position.z -10)
            {
                crossed = true ;
                if(ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetTrafficCross>0)
                {
                }
                GameManager.Instance.trafficDestroyed++;
            }
        }

    }
}
