using UnityEngine;

public class JumpEndedEvent : StateMachineBehaviour
{
    //Restores the bike's original speed when the jump state exits
    private void OnStateExit()
    {
        // The BikeControl singleton must exist whenever the animator leaves this state.
        BikeControl.Instance.SetToOriginalSpeed();
    }
}
