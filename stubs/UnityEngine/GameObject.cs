// Stand-in for UnityEngine.GameObject: a named object in the scene with components (always a Transform
// first), active flags, tag and layer, component look-up in itself, its children and its parents,
// and scene-wide Find by name or tag. Activation drives the lifecycle of its MonoBehaviours.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[ThreadStatic] internal static GameObject constructing;

		readonly List<Component> components = new List<Component>();
		Transform m_Transform;
		bool m_ActiveSelf = true;
		internal bool dying;

		string m_Tag = "Untagged";

		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the tag manager.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		/// <summary>
		/// The layer is stored unchecked here, while Unity reports an error for a layer outside the
		/// range 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = false;
			foreach (Type t in components) if (typeof(RectTransform).IsAssignableFrom(t)) rect = true;
			m_Transform = (Transform)Create(rect ? typeof(RectTransform) : typeof(Transform));
			m_Transform.m_GameObject = this;
			this.components.Add(m_Transform);
			Host.Register(this);
			foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		// A clone made by Instantiate: components are attached by the caller, registered when complete.
		internal GameObject(GameObject source, Transform parent)
		{
			name = source.name;
			m_Tag = source.m_Tag;
			layer = source.layer;
			m_ActiveSelf = source.m_ActiveSelf;
		}

		internal void AttachClone(Component copy)
		{
			copy.m_GameObject = this;
			components.Add(copy);
			Transform t = copy as Transform;
			if (t != null) { m_Transform = t; t.m_Parent = null; t.m_Children = new List<Transform>(); }
		}

		internal void AttachCloneTo(Transform parent)
		{
			m_Transform.m_Parent = parent;
			parent.m_Children.Add(m_Transform);
		}

		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy {
			get {
				if (!m_ActiveSelf || dying || destroyed) return false;
				Transform p = m_Transform.m_Parent;
				return ReferenceEquals(p, null) || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			// A destroyed object silently ignores SetActive in this stub, where Unity throws a
			// MissingReferenceException.
			if (m_ActiveSelf == value || destroyed) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			if (before != activeInHierarchy) Propagate();
		}

		/// <summary>Brings every MonoBehaviour in this hierarchy in line with its active state.</summary>
		internal void Propagate()
		{
			foreach (Component c in ComponentsSnapshot()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && ReferenceEquals(mb.m_GameObject, this)) mb.Sync();
			}
			foreach (Transform child in m_Transform.ChildrenSnapshot())
				if (ReferenceEquals(child.m_Parent, m_Transform) && child.gameObject.m_ActiveSelf) child.gameObject.Propagate();
		}

		internal Component[] ComponentsSnapshot()
		{
			return components.ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// ---- adding and removing components ----

		static Component Create(Type type)
		{
			return (Component)Activator.CreateInstance(type, true);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			// AddComponent on a destroyed object returns null in this stub, unlike Unity, which
			// throws a MissingReferenceException.
			if (destroyed) return null;
			if (typeof(Transform).IsAssignableFrom(componentType)) {
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) MakeRectTransform();
				return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
			}
			foreach (Type required in RequiredTypes(componentType))
				if (GetComponent(required) == null) AddComponent(required);
			GameObject previous = constructing;
			constructing = this;
			Component c;
			try { c = Create(componentType); }
			finally { constructing = previous; }
			c.m_GameObject = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) mb.Sync();
			return c;
		}

		// Types named by [RequireComponent] (found by name, so it does not matter who declares it).
		static IEnumerable<Type> RequiredTypes(Type type)
		{
			foreach (object attribute in type.GetCustomAttributes(true)) {
				Type at = attribute.GetType();
				if (at.Name != "RequireComponent") continue;
				foreach (System.Reflection.FieldInfo f in at.GetFields())
					if (f.FieldType == typeof(Type) && f.GetValue(attribute) != null) yield return (Type)f.GetValue(attribute);
				foreach (System.Reflection.PropertyInfo p in at.GetProperties())
					if (p.PropertyType == typeof(Type) && p.GetValue(attribute) != null) yield return (Type)p.GetValue(attribute);
			}
		}

		// Unity turns the Transform into a RectTransform when a UI object needs one.
		void MakeRectTransform()
		{
			Transform old = m_Transform;
			RectTransform rt = (RectTransform)Create(typeof(RectTransform));
			rt.m_GameObject = this;
			rt.localPosition = old.localPosition;
			rt.localRotation = old.localRotation;
			rt.localScale = old.localScale;
			rt.m_Parent = old.m_Parent;
			if (!ReferenceEquals(old.m_Parent, null)) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			rt.m_Children = old.m_Children;
			foreach (Transform child in rt.m_Children) child.m_Parent = rt;
			old.m_Children = new List<Transform>();
			components[components.IndexOf(old)] = rt;
			m_Transform = rt;
			old.destroyed = true;
		}

		internal void DestroyComponent(Component c)
		{
			// Destroying the Transform is silently ignored here; Unity also refuses it, but logs
			// an error.
			if (c is Transform || !components.Contains(c)) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) { mb.Teardown(true); mb.Teardown(false); }
			c.destroyed = true;
			components.Remove(c);
		}

		internal void DestroyHierarchy()
		{
			if (destroyed || dying) return;
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(all);
			foreach (GameObject go in all) go.dying = true;
			foreach (GameObject go in all)
				foreach (Component c in go.ComponentsSnapshot()) if (c is MonoBehaviour) ((MonoBehaviour)c).Teardown(true);
			foreach (GameObject go in all)
				foreach (Component c in go.ComponentsSnapshot()) if (c is MonoBehaviour) ((MonoBehaviour)c).Teardown(false);
			Transform parent = m_Transform.m_Parent;
			if (!ReferenceEquals(parent, null)) parent.m_Children.Remove(m_Transform);
			foreach (GameObject go in all) {
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
				Host.Unregister(go);
			}
		}

		void CollectHierarchy(List<GameObject> into)
		{
			into.Add(this);
			foreach (Transform child in m_Transform.ChildrenSnapshot()) child.gameObject.CollectHierarchy(into);
		}

		/// <summary>For the physics stand-in: sends a message to every enabled MonoBehaviour on this object.</summary>
		internal void SendMessageToComponents(string method, object arg)
		{
			foreach (Component c in ComponentsSnapshot()) {
				MonoBehaviour mb = c as MonoBehaviour;
				// Only enabled behaviours get the message in this stub, whereas Unity also sends
				// collision and trigger messages to disabled MonoBehaviours.
				if (mb != null && mb.onEnabled && !mb.destroyed) Host.Call(mb, method, arg, true);
			}
		}

		// ---- component look-up ----

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (!c.destroyed && c is T) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T) found.Add((T)(object)c);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive, false);
			return found.ToArray();
		}

		// Self first, then children depth-first; stops at the first hit when firstOnly.
		bool Collect<T>(List<T> into, bool includeInactive, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy) return false;
			foreach (Component c in components) {
				if (c.destroyed || !(c is T)) continue;
				into.Add((T)(object)c);
				if (firstOnly) return true;
			}
			foreach (Transform child in m_Transform.m_Children)
				if (child.gameObject.Collect(into, includeInactive, firstOnly) && firstOnly) return true;
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		// ---- scene search ----

		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (GameObject go in Host.LiveObjects)
				if (MatchesPath(go, path)) return go;
			return null;
		}

		static bool MatchesPath(GameObject go, string[] path)
		{
			Transform t = go.transform;
			for (int i = path.Length - 1; i >= 0; i--) {
				if (i == 0 && path[0].Length == 0) return ReferenceEquals(t, null);
				if (ReferenceEquals(t, null) || t.gameObject.name != path[i]) return false;
				t = t.m_Parent;
			}
			return true;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An undefined tag simply finds nothing here, unlike Unity, which throws for a tag
			// that is not defined.
			foreach (GameObject go in Host.LiveObjects) if (go.tag == tag) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Host.LiveObjects) if (go.tag == tag) found.Add(go);
			return found.ToArray();
		}
	}
}
