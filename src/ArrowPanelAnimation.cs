/*
 * Scrolls the texture of one material on this renderer over time, vertically when front is set
 * (reversed by backward), and horizontally otherwise (reversed by ToLeft).
 */
using UnityEngine;

public class ArrowPanelAnimation : MonoBehaviour
{
    public bool StartAnimation = true;
    public float AnimationSpeed = 1.0f;
    public bool ToLeft = false;
    public bool backward = false;
    public bool front = false;


    public float offset;
    public int indexValue;


    private void Update()
    {
        // Offset comes from game time, not accumulated: with AnimationSpeed 1 at 3 seconds it is
        // 3, or -3 when reversed.
        offset = Time.time * AnimationSpeed;
        if (front)
        {
            if(backward)
                offset *= -1;

            // Only v changes; u is copied from the renderer's first material.
            GetComponent<Renderer>().materials[indexValue].mainTextureOffset = new Vector2(GetComponent<Renderer>().material.mainTextureOffset.x, offset);
            if (offset >= 10 || offset <= -10)
            {
                offset = 0;
            }

        }
        else
        {

            if (ToLeft)
                offset *= -1;

            GetComponent<Renderer>().materials[indexValue].mainTextureOffset = new Vector2(offset, GetComponent<Renderer>().material.mainTextureOffset.y);
            if (offset >= 10 || offset <= -10)
            {
                offset = 0;
            }
        }
    }
}
