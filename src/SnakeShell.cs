/*
 * Places its object gap units along world forward from parent when it starts, so parent must
 * already be set, as SnakeControler does right after instantiating it.
 */
using UnityEngine;

public class SnakeShell : MonoBehaviour
{

    [SerializeField]
    public Transform parent;
    [SerializeField]
    public Transform _root;
    [SerializeField]
    private float gap;
    [SerializeField]
    private float smooth;
    [SerializeField]
    private bool needSmooth;
    private Vector3 direction;
	
    void Start()
    {

        transform.position = parent.position;
        transform.position = parent.position + Vector3.forward*gap;
   }

}
