/*
 * Lays out coins on a track piece when CreateCoins is called, as TrackCreator does when it places
 * a subway or bridge set. The coins form three rows of eight, each coin 1.5 units above
 * startPoint, with coins 6 units apart along world z.
 */
using UnityEngine;

public class SpecialTrack : MonoBehaviour
{

    private Transform _player;

    [SerializeField]
    private GameObject _coin;

    [SerializeField]
    private GameObject _fuel;

    [SerializeField]
    private Transform startPoint;
    // Use this for initialization
    void Start()
    {
        _player = BikeControl.Instance.transform;  
    }

    public void CreateCoins()
    {
        Debug.Log("create Subway coins");
        for(int a =0 ; a < 8 ; a ++)
        {
            GameObject g = Instantiate(_coin, startPoint.position, Quaternion.identity);
            g.transform.position+= Vector3.up*1.5f;
            g.transform.position += Vector3.forward*(6.0f*a);
            g.transform.position += Vector3.right * 0;
        }
        // The loop start and the +5 set the z offsets: a from 12 to 19 gives 17 to 24 times 6,
        // that is 102 to 144, at x -4. The next row runs from 174 to 216 at x +4, following the
        // centre row from 0 to 42.
        for (int a = 12; a < 20; a++)
        {
            GameObject g = Instantiate(_coin, startPoint.position, Quaternion.identity);
            g.transform.position += Vector3.up * 1.5f;
            g.transform.position += Vector3.forward * ((a +5) * 6.0f);
            g.transform.position += Vector3.right * -4.0f;
        }
        for (int a = 24; a < 32; a++)
        {
            GameObject g = Instantiate(_coin, startPoint.position, Quaternion.identity);
            g.transform.position += Vector3.up * 1.5f;
            g.transform.position += Vector3.forward * ((a + 5) * 6.0f);
            g.transform.position += Vector3.right *4.0f;
        }
    }
}
