/*
 * Each time the object is enabled, it resets every child LoopScale and starts a pulse on just one
 * of them, picked at random.
 */
using UnityEngine;


public class RandomStoreTween : MonoBehaviour
{
    private LoopScale[] items;


    private void Awake()
    {
        items = transform.GetComponentsInChildren<LoopScale>();
    }

    private void OnEnable()
    {
        foreach (var old in items)
        {
            old.ResetTween();
        }
        // Integer Range excludes the upper bound, so with three items the index is 0, 1 or 2.
        var randomStoreIndex = UnityEngine.Random.Range(0,items.Length);
        items[randomStoreIndex].time = 0.7f;
        items[randomStoreIndex].scale = new Vector3(0.2f,0.2f,1);
        items[randomStoreIndex].StartTween();
    }

    private void Update()
    {

    }
}
