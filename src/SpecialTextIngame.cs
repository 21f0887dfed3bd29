using UnityEngine;

/// <summary>
/// Hooks for animation events that hide the in-game text through UIHandler.
/// </summary>
public class SpecialTextIngame : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void HideTextAnim()
    {
        UIHandler.Instance.HideAnimText1();
    }

    public void HideTextAnim2()
    {
        UIHandler.Instance.HideAnimText2();
    }

}
