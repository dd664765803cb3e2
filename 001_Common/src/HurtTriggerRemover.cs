/*
 * Clears the Hurt and Crit triggers on entering its state, dropping any still set.
 */
using UnityEngine;

public class HurtTriggerRemover : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.ResetTrigger("Hurt");
        animator.ResetTrigger("Crit");
    }
}
