/*
 * Builds a chain of totalShells shell objects at its own position when it starts, links each shell
 * to the one before it and keeps them all as its children. Later it either destroys or hides
 * itself, or moves itself and its children to layer 10.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnakeControler : MonoBehaviour
{
    [SerializeField]
    private GameObject[] snakeShell;
    [SerializeField]
    public int totalShells;
    private List<GameObject> shells = new List<GameObject>();
    [SerializeField]
    private bool Destroyable = true;
	void Start () 
    {
        GameObject prevShell = null;
        shells.Clear();
        int j = 0;
        for (int i = 0; i < totalShells; i++)
        {
            // The first half of the chain uses snakeShell[0] and the rest uses the last prefab;
            // with totalShells 5, 5/2 is 2, so shells 0 and 1 use the first prefab and shells 2 to
            // 4 use the last.
            if (i < totalShells / 2)
            {
                j = 0;
            }
            else
            {
                j = snakeShell.Length-1;
            }

            GameObject shell = Instantiate(snakeShell[j], transform.position, Quaternion.identity);
            if (i == 0)
            {
                // The first shell follows the controller itself and every later one follows the
                // shell made just before it; all of them share the controller as _root.
                shell.GetComponent<SnakeShell>().parent = transform;
            }
            else
            {
                shell.GetComponent<SnakeShell>().parent = prevShell.transform;
            }
            prevShell = shell;
            shell.GetComponent<SnakeShell>()._root = transform;
           
            shells.Add(shell);
            shell.transform.SetParent(transform);
        }
	}

    public void DestroyMe()
    {
        // Destroyable chooses between destroying the object and only deactivating it.
        if (Destroyable)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void SetToIgnoreLayer()
    {
        gameObject.layer = 10;
        // GetComponentsInChildren includes this transform itself and, by default, only active
        // children.
        Transform[] trans = transform.GetComponentsInChildren<Transform>();
        foreach (Transform tran in trans)
        {
            tran.gameObject.layer = 10;
        }
    }
}
