using UnityEngine;

// This script drives a light's intensity along a customizeable curve.

public class ExplosionsLightCurves : MonoBehaviour
{
    //refers to the curve animator for the light
    public AnimationCurve LightCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    //Time controller
    public float GraphTimeMultiplier = 1;

    //Intensity control
    public float GraphIntensityMultiplier = 1;

    private float startTime;

    private Light lightSource;

    private bool canUpdate;

    void Awake()
    {
        //Gets the light
        lightSource = GetComponent<Light>();
        //Light starts with the curve's first value
        lightSource.intensity = LightCurve.Evaluate(0);
    }
    /// <summary>
    /// Restarts the curve each time the object is enabled, so a re-enabled light plays it again
    /// from the start.
    /// </summary>
    void OnEnable()
    {
        startTime = Time.time;
        canUpdate = true;
    }


    void Update()
    {
        // The curve is sampled at elapsed / GraphTimeMultiplier, so GraphTimeMultiplier is the
        // duration in seconds. A value of 2 plays the 0..1 curve over two seconds.
        float elapsedTime = Time.time - startTime;

        if(canUpdate)
        {
            //Curve evaluation
            float curveValue = GraphIntensityMultiplier * LightCurve.Evaluate(elapsedTime / GraphTimeMultiplier);
            lightSource.intensity = curveValue;
        }

        //Check if graph is done evaluating
        if (elapsedTime >= GraphTimeMultiplier)
        {
           // The frame that reaches the end still evaluates first, leaving intensity near the
           // curve's final value.
           canUpdate = false;
        }
    }
}
