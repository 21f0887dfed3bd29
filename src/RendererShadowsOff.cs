/*
 * Turns off both casting and receiving shadows on the MeshRenderers that GetComponentsInChildren
 * finds under tracksSet when it starts, in the editor as well as in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RendererShadowsOff : MonoBehaviour
{

    [SerializeField]
    private Transform tracksSet;

    void  Start()
    {
        MeshRenderer [] childRenderers = tracksSet.GetComponentsInChildren<MeshRenderer>();
        for(int a = 0 ; a < childRenderers.Length ; a ++)
        {
            childRenderers[a].receiveShadows = false;
            childRenderers[a].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
    }
    

}
