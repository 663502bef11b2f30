// Stand-in for UnityEngine.Component: something attached to a GameObject. Forwards name, tag,
// transform and the component look-ups to its GameObject, and gives the Unity-4 shortcut
// properties (collider, rigidbody, light, renderer).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public Component()
		{
			m_GameObject = GameObject.constructing;
		}

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.transform; } }

		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

		public Collider collider { get { return GetComponent<Collider>(); } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public Light light { get { return GetComponent<Light>(); } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Component GetComponent(System.Type type) { return m_GameObject.GetComponent(type); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		// Clears the engine bookkeeping a memberwise clone copied from its original.
		internal virtual void ResetAfterClone()
		{
			destroyed = false;
		}
	}
}
