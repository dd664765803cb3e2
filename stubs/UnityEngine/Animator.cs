// Stand-in for Unity's Animator: parameters and triggers are kept (a trigger stays set until ResetTrigger, so
// GetBool reports it); the current state is what the host's part sets with Host.SetAnimatorState, a finished
// state by default. Animation events are host calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
		internal AnimatorStateInfo State = new AnimatorStateInfo(0, 1f);

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool applyRootMotion { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public bool isInitialized => true;

		/// <summary>A stable hash of a name (FNV-1a), the same in every run.</summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return (int)h;
			}
		}

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { _parameters[id] = true; }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { _parameters[id] = false; }
		public void SetBool(string name, bool value) { _parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { _parameters[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return _parameters.TryGetValue(id, out var v) && v is bool b && b; }
		public void SetInteger(string name, int value) { _parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { _parameters[id] = value; }
		public int GetInteger(string name) { return _parameters.TryGetValue(StringToHash(name), out var v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { _parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { _parameters[id] = value; }
		public float GetFloat(string name) { return _parameters.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0f; }

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { Play(StringToHash(stateName), layer, normalizedTime); }
		/// <summary>
		/// The layer and normalizedTime arguments are ignored. The new state reads as already
		/// finished (normalizedTime 1), whereas Unity starts it at the given time and advances it
		/// every frame.
		/// </summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { State = new AnimatorStateInfo(stateNameHash, 1f); }
		public void Rebind() { _parameters.Clear(); }
		/// <summary>
		/// Empty in this stub; Unity evaluates the animator forward by deltaTime.
		/// </summary>
		public void Update(float deltaTime) { }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return State; }
	}

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		private readonly int _hash;

		internal AnimatorStateInfo(int hash, float normalizedTime)
		{
			_hash = hash;
			this.normalizedTime = normalizedTime;
		}

		public float normalizedTime { get; }
		public int shortNameHash => _hash;
		/// <summary>
		/// In this stub, fullPathHash is the same as the short-name hash; in Unity it hashes the
		/// layer-qualified path, such as Base Layer.Idle.
		/// </summary>
		public int fullPathHash => _hash;
		/// <summary>
		/// These are fixed values in this stub; Unity reports the playing clip's length, speed and
		/// loop setting.
		/// </summary>
		public float length => 1f;
		public float speed => 1f;
		public bool loop => false;
		public bool IsName(string name) { return Animator.StringToHash(name) == _hash; }
	}

	/// <summary>A script on an animator state; the host's part calls its callbacks when it plays a state.</summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
	}

	/// <summary>A curve through its keys, evaluated linearly between them.</summary>
	[System.Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public int length => keys.Length;

		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
		}

		/// <summary>
		/// Gives a straight line in this stub; Unity's version has flat end tangents, so it eases
		/// in and out.
		/// </summary>
		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) { return Linear(t0, v0, t1, v1); }

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					var a = keys[i - 1];
					var b = keys[i];
					// Key tangents are ignored in this stub. Unity interpolates a cubic curve
					// through the tangents, so values between keys differ unless the tangents make
					// the segment linear.
					return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
				}
			return keys[keys.Length - 1].value;
		}
	}
}
