// Stand-in for UnityEngine.Behaviour, MonoBehaviour, Coroutine and the yield instructions
// (WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate). A MonoBehaviour's message methods
// (Awake, OnEnable, Start, Update, ...) are called by name by the Host; the coroutine scheduler,
// Invoke timers and lifecycle bookkeeping live in Host.cs.
using System.Collections;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				EnabledChanged();
			}
		}

		internal virtual void EnabledChanged()
		{
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;     // Awake was called
		internal bool onEnabled;  // OnEnable was called and OnDisable not yet
		internal bool started;    // Start was called

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Host.StopCoroutines(this, routine);
		}

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(this, null);
		}

		/// <summary>Calls the method of that name (any access, no parameters) after time seconds.</summary>
		public void Invoke(string methodName, float time)
		{
			Host.AddInvoke(this, methodName, time);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		internal override void EnabledChanged()
		{
			if (!ReferenceEquals(m_GameObject, null) && !destroyed) Sync();
		}

		/// <summary>Sends Awake, OnEnable or OnDisable as the object's state now requires.</summary>
		internal void Sync()
		{
			if (destroyed) return;
			bool active = m_GameObject.activeInHierarchy;
			if (active && !awoken) {
				awoken = true;
				Host.AddBehaviour(this);
				Host.Call(this, "Awake", null, false);
				if (destroyed) return;
				active = m_GameObject.activeInHierarchy;
			}
			bool live = active && enabled;
			if (live && !onEnabled) {
				onEnabled = true;
				if (!started) Host.QueueStart(this);
				Host.Call(this, "OnEnable", null, false);
			} else if (!live && onEnabled) {
				onEnabled = false;
				Host.Call(this, "OnDisable", null, false);
			}
			if (!active) Host.StopCoroutines(this, null);
		}

		/// <summary>Destruction in two passes: OnDisable first, then OnDestroy and cleanup.</summary>
		internal void Teardown(bool disablePass)
		{
			if (destroyed) return;
			if (disablePass) {
				if (onEnabled) { onEnabled = false; Host.Call(this, "OnDisable", null, false); }
				return;
			}
			if (awoken) Host.Call(this, "OnDestroy", null, false);
			Host.StopCoroutines(this, null);
			Host.Forget(this);
		}

		internal override void ResetAfterClone()
		{
			base.ResetAfterClone();
			awoken = false;
			onEnabled = false;
			started = false;
		}
	}

	public class YieldInstruction
	{
	}

	/// <summary>What StartCoroutine returns; yielding it waits until that coroutine has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal int kind;           // one of Host's wait kinds
		internal int frame;          // Time.frameCount when it last yielded
		internal long tick;          // Host phase counter when it last yielded
		internal double until;       // WaitForSeconds: resume at this time
		internal object waitOn;      // nested Coroutine or polled object

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>
	/// Stand-in hook: a yielded object implementing this (WWW) holds its coroutine while keepWaiting
	/// is true. Any other yielded object with a public bool isDone property is polled the same way.
	/// </summary>
	public interface IHostYield
	{
		bool keepWaiting { get; }
	}
}
