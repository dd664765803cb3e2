using UnityEngine;

// ReSharper disable once CheckNamespace
namespace CalvaVan.Utils
{
	public static class AnimatorExtensions
	{
		/// <summary>
		/// True once the base layer's state of that full path hash has played to its end.
		/// </summary>
		public static bool HasStateEnded(this Animator animator, int fullPathHash)
		{
			var state = animator.GetCurrentAnimatorStateInfo(0);
			return state.fullPathHash == fullPathHash && state.normalizedTime >= 1f;
		}
	}
}
