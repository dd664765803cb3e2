/*
 * Turns the animator's Show bool off each time its attached state is entered.
 */
using UnityEngine;

public class OnTauntBalloonPop : StateMachineBehaviour
{
    int showBoolHash = Animator.StringToHash("Show");

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(showBoolHash, false);
    }
}
