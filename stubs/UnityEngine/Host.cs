// Stand-in host entry (no Unity counterpart): the frame loop that plays Unity's part. Keeps the scene
// list, runs the lifecycle (Start, FixedUpdate, Update, LateUpdate), the coroutine scheduler, Invoke
// timers and deferred destroys, holds the inactive prefab holder, and resets the stand-in for a fresh
// scene. Frame order: Start of new behaviours, FixedUpdate, physics, WaitForFixedUpdate, Update,
// coroutines (null, WaitForSeconds, WWW, finished nested Coroutine), Invoke, LateUpdate, deferred
// Destroy, WaitForEndOfFrame; then time advances by one fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Host
	{
		const int WaitFrame = 0, WaitSeconds = 1, WaitFixed = 2, WaitEndOfFrame = 3, WaitNested = 4, WaitPoll = 5;
		const double Epsilon = 1e-5;

		sealed class Timer
		{
			public MonoBehaviour target;
			public string method;
			public Object victim;
			public double at;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timer> invokes = new List<Timer>();
		static readonly List<Timer> destroys = new List<Timer>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static readonly Dictionary<Type, PropertyInfo> isDoneProperties = new Dictionary<Type, PropertyInfo>();
		static long tick;
		static GameObject prefabHolder;

		/// <summary>Set by the physics stand-in: one physics step (trigger/collision messages).</summary>
		internal static Action PhysicsStep;

		/// <summary>Raised by Clear, for stand-ins with statics of their own to reset.</summary>
		internal static event Action Cleared;

		/// <summary>Every line logged through Debug/print (the Debug stand-in raises it).</summary>
		public static event Action<string> LogWritten;

		internal static void RaiseLogWritten(string line)
		{
			Action<string> handler = LogWritten;
			if (handler != null) handler(line);
		}

		static Host()
		{
			Type physics = typeof(Host).Assembly.GetType("UnityEngine.Physics");
			if (physics == null) return;
			RuntimeHelpers.RunClassConstructor(physics.TypeHandle);
			MethodInfo simulate = physics.GetMethod("Simulate", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (PhysicsStep == null && simulate != null) PhysicsStep = (Action)Delegate.CreateDelegate(typeof(Action), simulate);
		}

		/// <summary>An inactive root: prefabs are kept under it, never live and never found.</summary>
		public static GameObject PrefabHolder {
			get {
				if (ReferenceEquals(prefabHolder, null) || prefabHolder.destroyed) {
					prefabHolder = new GameObject("PrefabHolder");
					prefabHolder.SetActive(false);
				}
				return prefabHolder;
			}
		}

		/// <summary>Scene objects that are active in the hierarchy (a snapshot).</summary>
		internal static IEnumerable<GameObject> LiveObjects {
			get {
				List<GameObject> live = new List<GameObject>();
				foreach (GameObject go in objects) if (go.activeInHierarchy) live.Add(go);
				return live;
			}
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void Unregister(GameObject go)
		{
			objects.Remove(go);
		}

		internal static void AddBehaviour(MonoBehaviour mb)
		{
			behaviours.Add(mb);
		}

		internal static void QueueStart(MonoBehaviour mb)
		{
			pendingStart.Add(mb);
		}

		internal static void Forget(MonoBehaviour mb)
		{
			behaviours.Remove(mb);
			invokes.RemoveAll(t => ReferenceEquals(t.target, mb));
		}

		// ---- frame loop ----

		/// <summary>Runs one frame of one fixed step.</summary>
		public static void Step()
		{
			Time.frameCount++;
			Input.BeginFrame();
			RunStarts();
			// Each frame runs exactly one FixedUpdate and one physics step while time runs, and
			// Step then advances time by Time.deltaTime. Unity instead runs zero or several fixed
			// steps per frame, depending on the elapsed time.
			if (Time.timeScale > 0f) {
				CallAll("FixedUpdate");
				if (PhysicsStep != null) PhysicsStep();
				Resume(c => c.kind == WaitFixed);
			}
			RunStarts();
			CallAll("Update");
			Resume(ReadyInCoroutinePhase);
			RunInvokes();
			CallAll("LateUpdate");
			RunDestroys();
			Resume(c => c.kind == WaitEndOfFrame);
			Time.now += Time.deltaTime;
		}

		/// <summary>Runs frames for the given seconds (ceil(seconds / fixedDeltaTime) steps).</summary>
		public static void Run(float seconds)
		{
			int steps = (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-4);
			for (int i = 0; i < steps; i++) Step();
		}

		/// <summary>Destroys every scene object now and resets time, input and the stand-in's statics.</summary>
		public static void Clear()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && ReferenceEquals(go.transform.m_Parent, null)) Object.DestroyImmediate(go);
			objects.Clear();
			behaviours.Clear();
			pendingStart.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			prefabHolder = null;
			tick = 0;
			Time.Reset();
			Input.Reset();
			Action cleared = Cleared;
			if (cleared != null) cleared();
		}

		static void RunStarts()
		{
			for (int guard = 0; pendingStart.Count > 0 && guard < 100; guard++) {
				MonoBehaviour[] batch = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour mb in batch) {
					if (mb.started || !mb.onEnabled || mb.destroyed) continue;
					mb.started = true;
					Call(mb, "Start", null, false);
				}
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.onEnabled && !mb.destroyed) Call(mb, message, null, false);
		}

		static void RunInvokes()
		{
			foreach (Timer t in invokes.ToArray()) {
				if (t.at > Time.now + Epsilon || !invokes.Remove(t) || t.target.destroyed) continue;
				MethodInfo m = FindMethod(t.target.GetType(), t.method, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + t.target.GetType().Name + "." + t.method + " couldn't be called.");
				else Call(t.target, t.method, null, false);
			}
		}

		static void RunDestroys()
		{
			foreach (Timer t in destroys.ToArray()) {
				if (t.at > Time.now + Epsilon || !destroys.Remove(t)) continue;
				Object.DestroyImmediate(t.victim);
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			invokes.Add(new Timer { target = target, method = method, at = Time.now + time });
		}

		internal static void QueueDestroy(Object victim, float delay)
		{
			destroys.Add(new Timer { victim = victim, at = Time.now + delay });
		}

		// ---- messages ----

		/// <summary>Calls a message method by name (most derived declaration, any access); false if none.</summary>
		internal static bool Call(MonoBehaviour mb, string message, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, hasArg);
			if (m == null) return false;
			try {
				object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { arg } : null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine);
			} catch (TargetInvocationException e) {
				LogException(mb, message, e.InnerException ?? e);
			}
			return true;
		}

		static void LogException(MonoBehaviour mb, string where, Exception e)
		{
			Debug.LogError("Exception in " + mb.GetType().Name + "." + where + ": " + e);
		}

		static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			var key = (type, name, hasArg);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethod) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && found == null) found = m;
					else if (n == 1 && hasArg) found = m;
				}
			}
			methods[key] = found;
			return found;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, owner) && (routine == null || ReferenceEquals(c.routine, routine))) c.done = true;
		}

		static void Advance(Coroutine c)
		{
			object yielded;
			try {
				if (!c.routine.MoveNext()) { Finish(c); return; }
				yielded = c.routine.Current;
			} catch (Exception e) {
				LogException(c.owner, "coroutine", e);
				c.done = true;
				return;
			}
			if (c.done) return;
			c.frame = Time.frameCount;
			c.tick = tick;
			c.waitOn = null;
			c.kind = WaitFrame;
			if (yielded is WaitForSeconds) {
				c.kind = WaitSeconds;
				c.until = Time.now + ((WaitForSeconds)yielded).seconds;
			} else if (yielded is WaitForFixedUpdate) {
				c.kind = WaitFixed;
			} else if (yielded is WaitForEndOfFrame) {
				c.kind = WaitEndOfFrame;
			} else if (yielded is IEnumerator || yielded is Coroutine) {
				Coroutine inner = yielded as Coroutine ?? StartCoroutine(c.owner, (IEnumerator)yielded);
				if (inner != null && !inner.done) { c.kind = WaitNested; c.waitOn = inner; }
			} else if (yielded is IHostYield || (yielded != null && IsDoneProperty(yielded.GetType()) != null)) {
				c.kind = WaitPoll;
				c.waitOn = yielded;
			}
		}

		// A coroutine that ends resumes those that yielded it, at once.
		static void Finish(Coroutine c)
		{
			c.done = true;
			foreach (Coroutine waiter in coroutines.ToArray())
				if (!waiter.done && waiter.kind == WaitNested && ReferenceEquals(waiter.waitOn, c)) {
					if (waiter.owner.destroyed || !waiter.owner.gameObject.activeInHierarchy) waiter.done = true;
					else Advance(waiter);
				}
		}

		static bool ReadyInCoroutinePhase(Coroutine c)
		{
			if (c.frame >= Time.frameCount) return false;
			switch (c.kind) {
				case WaitFrame: return true;
				case WaitSeconds: return Time.now + Epsilon >= c.until;
				case WaitPoll: return !StillWaiting(c.waitOn);
				case WaitNested: return ((Coroutine)c.waitOn).done;
				default: return false;
			}
		}

		static bool StillWaiting(object yielded)
		{
			IHostYield hostYield = yielded as IHostYield;
			if (hostYield != null) return hostYield.keepWaiting;
			return !(bool)IsDoneProperty(yielded.GetType()).GetValue(yielded);
		}

		static PropertyInfo IsDoneProperty(Type type)
		{
			PropertyInfo p;
			if (!isDoneProperties.TryGetValue(type, out p)) {
				p = type.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
				if (p != null && p.PropertyType != typeof(bool)) p = null;
				isDoneProperties[type] = p;
			}
			return p;
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			long phase = ++tick;
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || c.tick >= phase || !ready(c)) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
