// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy (parent, ordered children) and
// local position, rotation and scale, from which world position and rotation, TransformPoint and its
// inverse, directions, LookAt, Rotate and Translate are computed. Re-parenting keeps the world pose
// by default and updates the lifecycle when the object's active state in the hierarchy changes.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the hierarchy as parent links plus ordered child lists, and works out the world pose
	/// on each read by walking up the parents, so nothing is cached and every local setter takes
	/// effect at once. SetParent records the world pose and the active state before relinking. It
	/// restores that pose under the new parent when asked, and calls Propagate only when
	/// activeInHierarchy changed.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform[] ChildrenSnapshot()
		{
			return m_Children.ToArray();
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position {
			get { return ReferenceEquals(m_Parent, null) ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = ReferenceEquals(m_Parent, null) ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return ReferenceEquals(m_Parent, null) ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = ReferenceEquals(m_Parent, null) ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>World scale, ignoring the skew that rotated parents would give.</summary>
		public Vector3 lossyScale {
			get { return ReferenceEquals(m_Parent, null) ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return ReferenceEquals(m_Parent, null) ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 TransformPoint(float x, float y, float z)
		{
			return TransformPoint(new Vector3(x, y, z));
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = ReferenceEquals(m_Parent, null) ? position : m_Parent.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		static Vector3 Divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude < 1e-10f) return;
			rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		/// <summary>Euler degrees about the local axes (Space.Self).</summary>
		public void Rotate(Vector3 eulerAngles)
		{
			m_LocalRotation = Quaternion.Normalize(m_LocalRotation * Quaternion.Euler(eulerAngles));
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		/// <summary>Moves along the object's own axes (Space.Self).</summary>
		public void Translate(Vector3 translation)
		{
			position = position + TransformDirection(translation);
		}

		// ---- hierarchy ----

		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root {
			get {
				Transform t = this;
				while (!ReferenceEquals(t.m_Parent, null)) t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		/// <summary>A child by name, or a path of names joined by '/'; null if none.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform child in t.m_Children) if (child.gameObject.name == part) { next = child; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; !ReferenceEquals(t, null); t = t.m_Parent) if (ReferenceEquals(t, parent)) return true;
			return false;
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_Parent) || (!ReferenceEquals(parent, null) && parent.IsChildOf(this))) return;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (!ReferenceEquals(m_Parent, null)) m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if (!ReferenceEquals(parent, null)) parent.m_Children.Add(this);
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = ReferenceEquals(parent, null) ? worldScale : Divide(worldScale, parent.lossyScale);
			}
			if (wasActive != gameObject.activeInHierarchy) gameObject.Propagate();
		}

		public IEnumerator GetEnumerator()
		{
			// This enumerates a copy of the child list, so re-parenting children inside a foreach
			// does not disturb the loop, unlike Unity, whose enumerator reads children by index as
			// it goes.
			return ChildrenSnapshot().GetEnumerator();
		}
	}

	/// <summary>A UI object's transform: a size (sizeDelta) around its pivot, taken as the centre.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }

		public Rect rect {
			get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
		}
	}
}
