using UnityEngine;

public class JumpEndedEvent : StateMachineBehaviour
{
    //Restores the bike's original speed when the jump state exits
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The BikeControl singleton must exist whenever the animator leaves this state.
        BikeControl.Instance.SetToOriginalSpeed();
    }
}
