/*
 * Contract with the same shape as Unity's coroutine start and stop methods, so callers can run
 * coroutines through any implementer.
 */
using UnityEngine;
using System.Collections;

namespace Common
{
	public interface ICoroutineProvider
	{
		Coroutine StartCoroutine (IEnumerator routine);
		void StopCoroutine (Coroutine routine);
	}
}
