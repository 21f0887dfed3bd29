/*
 * Moves the camera in LateUpdate toward the player's position plus offset, at up to distance units
 * per second, and does nothing while no player is set. SetOffsetZ changes only the offset's depth.
 */
using UnityEngine;

public class CamFollowSimple : MonoBehaviour
{
    Camera thisCam;
    public Transform player;
    [SerializeField]
    float distance;
    [SerializeField]
    public Vector3 offset;
    public bool isLost;


    void Start()
    {
       
        thisCam = GetComponent<Camera>();
       
    }

    void LateUpdate()
    {

        if (player == null)
        {
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, player.position + offset, Time.deltaTime * distance);
    }

    public void SetOffsetZ(float val)
    {
        offset.z = val;
    }
}
