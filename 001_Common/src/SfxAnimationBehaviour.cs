/*
 * Plays _sfx through SoundManager each time the animator enters its attached state.
 */
using UnityEngine;

public class SfxAnimationBehaviour : StateMachineBehaviour {

	[SerializeField]
	private AudioClip _sfx;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		SoundManager.PlaySfx(_sfx);
	}
}
