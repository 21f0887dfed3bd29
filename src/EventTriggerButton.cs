/*
 * Touch control for the bike; each instance is set up as a right, left, accelerate or brake
 * button. _OnPointerDown latches flags from that setup, and FixedUpdate applies them to
 * BikeControl.Instance every physics step until releasing mouse button 0 anywhere clears them. In
 * help mode, the first accelerate and brake press on each instance advances PlayerHelp once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventTriggerButton : MonoBehaviour
{
    bool rightPressed, leftPressed, accelerated, brakeApplied;

    [SerializeField]
    public bool isRight, isLeft, isAccelerate, isBrake;
    
    
    private void Start()
    {
    }

    public void _OnPointerDown()
    {
        
        // Flags copy the setup, so each instance only ever sets its own control.
        rightPressed = isRight;
        leftPressed = isLeft;
        accelerated = isAccelerate;
        brakeApplied = isBrake;

        if(isAccelerate && GameManager._mode == GameMode.help && !accelerateHelpDone)
        {
            PlayerHelp.Instance.NextHelp();
            accelerateHelpDone = true;
        }
        if (isBrake && GameManager._mode == GameMode.help && !brakeHelpDone)
        {
            PlayerHelp.Instance.NextHelp();
            brakeHelpDone = true;
        }
    }
    bool accelerateHelpDone, brakeHelpDone;
    void FixedUpdate()
    {
        if (rightPressed)
        {
            BikeControl.Instance.RightTurn(2);
        }

        if (leftPressed)
        {
            BikeControl.Instance.LeftTurn(2);
        }
       
        // The accelerate instance brakes whenever it is not held, so releasing it slows the bike.
        if (isAccelerate)
        {
            if (accelerated)
            {
                BikeControl.Instance.Accelerate();
            }
            else
            {
                BikeControl.Instance.ApplyBrake();
            }
        }
        if (brakeApplied)
        {
            BikeControl.Instance.ApplyBrake();
        }

        // Release is read globally rather than per button, so lifting any touch clears every
        // instance's flags.
        if (Input.GetMouseButtonUp(0))
        {
            rightPressed = false;
            leftPressed = false;

            if(isAccelerate)
                accelerated = false;
            if (isBrake)
                brakeApplied = false;
        }
    }
}
