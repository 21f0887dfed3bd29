/*
 * Uses DOTween to make obj1 jump to world position (0,0,3) after two seconds, with power 5, one
 * jump, one second and a bouncing ease.
 */
using UnityEngine;
using DG;
using DG.Tweening;

public class TestScript : MonoBehaviour
{
    [SerializeField]
    Transform obj1;
    [SerializeField]
    Transform obj2;

    void Start ()
    {
        obj1.DOJump(Vector3.forward * 3f, 5, 1, 1f, false).SetDelay(2).SetEase(Ease.InOutBounce);
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
