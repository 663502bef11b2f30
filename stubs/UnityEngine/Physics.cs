// Stand-in for Unity's physics: Collider (BoxCollider, SphereCollider, CharacterController), Rigidbody,
// Collision, ContactPoint, ControllerColliderHit, RaycastHit and Physics. Plain and bounds-based:
// every collider is its world axis-aligned box; nothing is pushed apart. Once per fixed step
// (Host.PhysicsStep) rigidbodies integrate their forces, then overlapping collider pairs send
// OnTriggerEnter/Stay/Exit (either side a trigger) or OnCollisionEnter/Stay/Exit (neither a trigger,
// at least one side with a Rigidbody) to both sides. Raycasts test rays against collider boxes.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool m_Enabled = true;

		/// <summary>A disabled collider takes no part in events or raycasts.</summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger;

		/// <summary>World axis-aligned bounding box.</summary>
		public Bounds bounds { get { return WorldBounds(); } }

		/// <summary>The Rigidbody on this object or the nearest ancestor, else null.</summary>
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// A collider that takes part now: enabled, not destroyed, on an object active in the hierarchy.
		internal bool Live { get { return !destroyed && m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

		// Box of half-size 'half' around local point 'center', as a world AABB (rotation and scale included).
		internal Bounds LocalBoxToWorld(Vector3 center, Vector3 half)
		{
			Transform t = transform;
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++) {
				Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
				b.Encapsulate(t.TransformPoint(center + corner));
			}
			return b;
		}

		internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds() { return LocalBoxToWorld(center, size * 0.5f); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * MaxAbs(MaxAbs(s.x, s.y), s.z);
			return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
		}
	}

	[Flags]
	public enum CollisionFlags
	{
		None = 0, Sides = 1, Above = 2, Below = 4
	}

	/// <summary>Upright capsule (center, radius, height) moved by Move/SimpleMove; it passes through others
	/// and reports each non-trigger collider it overlaps after a move with OnControllerColliderHit.</summary>
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		public Vector3 velocity { get; private set; }

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * MaxAbs(s.x, s.z);
			float h = Math.Max(height * Math.Abs(s.y), 2f * r);
			return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, h, 2f * r));
		}

		/// <summary>Moves by speed (units/s, y ignored) times Time.deltaTime; no gravity here, so always grounded.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			Vector3 motion = new Vector3(speed.x, 0f, speed.z) * dt;
			Move(motion);
			velocity = new Vector3(speed.x, 0f, speed.z);
			return true;
		}

		public CollisionFlags Move(Vector3 motion)
		{
			Transform t = transform;
			t.position = t.position + motion;
			float dt = Time.deltaTime;
			velocity = dt > 0f ? motion / dt : Vector3.zero;
			if (!Live)
				return CollisionFlags.None;
			CollisionFlags flags = CollisionFlags.None;
			Bounds mine = WorldBounds();
			foreach (Collider other in Physics.LiveColliders()) {
				if (other == this || other.isTrigger || other.gameObject == gameObject)
					continue;
				Bounds ob = other.WorldBounds();
				if (!mine.Intersects(ob))
					continue;
				Vector3 normal;
				Vector3 point = Physics.Contact(mine, ob, out normal);
				flags |= normal.y > 0.7f ? CollisionFlags.Below : normal.y < -0.7f ? CollisionFlags.Above : CollisionFlags.Sides;
				ControllerColliderHit hit = new ControllerColliderHit(this, other, point, normal, motion);
				gameObject.SendMessageToComponents("OnControllerColliderHit", hit);
				if (!Live)
					break;
			}
			return flags;
		}
	}

	/// <summary>Point mass body. Forces are gathered and applied at the next fixed step (inertia taken as mass).</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		/// <summary>Radians a second; the angular velocity is capped at it, as in the engine.</summary>
		public float maxAngularVelocity = 7f;
		/// <summary>false by default in this stand-in.</summary>
		public bool useGravity;
		public bool isKinematic;

		private Vector3 m_DeltaV, m_DeltaW;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { m_DeltaV += Change(force, mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode) { m_DeltaW += Change(torque, mode); }

		// velocity change the force gives over one fixed step
		private Vector3 Change(Vector3 f, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			float dt = Time.fixedDeltaTime;
			switch (mode) {
			case ForceMode.Force: return f * (dt / m);
			case ForceMode.Acceleration: return f * dt;
			case ForceMode.Impulse: return f / m;
			default: return f;
			}
		}

		internal void Integrate(float dt)
		{
			Vector3 dv = m_DeltaV, dw = m_DeltaW;
			m_DeltaV = Vector3.zero;
			m_DeltaW = Vector3.zero;
			if (isKinematic)
				return;
			velocity += dv;
			if (useGravity)
				velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity += dw;
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity)
				angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			Transform t = transform;
			if (velocity != Vector3.zero)
				t.position = t.position + velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 1e-6f)
				t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * t.rotation;
		}
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;

		public Vector3 point { get { return m_Point; } }
		/// <summary>Points away from the other collider.</summary>
		public Vector3 normal { get { return m_Normal; } }
	}

	/// <summary>What a collider hit, seen from the receiving side.</summary>
	public class Collision
	{
		private readonly Collider m_Collider;
		private readonly ContactPoint[] m_Contacts;
		private readonly Vector3 m_RelativeVelocity;

		internal Collision(Collider other, ContactPoint[] contacts, Vector3 relativeVelocity)
		{
			m_Collider = other;
			m_Contacts = contacts;
			m_RelativeVelocity = relativeVelocity;
		}

		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider.attachedRigidbody; } }
		/// <summary>The other body's object (its Rigidbody's if it has one).</summary>
		public GameObject gameObject { get { Rigidbody rb = rigidbody; return rb != null ? rb.gameObject : m_Collider.gameObject; } }
		public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : m_Collider.transform; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
	}

	public class ControllerColliderHit
	{
		private readonly CharacterController m_Controller;
		private readonly Collider m_Collider;
		private readonly Vector3 m_Point, m_Normal;

		internal ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal, Vector3 motion)
		{
			m_Controller = controller;
			m_Collider = collider;
			m_Point = point;
			m_Normal = normal;
		}

		public CharacterController controller { get { return m_Controller; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider.attachedRigidbody; } }
		public GameObject gameObject { get { return m_Collider.gameObject; } }
		public Transform transform { get { return m_Collider.transform; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		/// <summary>The hit collider's Rigidbody transform if it has one, else the collider's transform.</summary>
		public Transform transform
		{
			get
			{
				if (m_Collider == null) return null;
				Rigidbody rb = m_Collider.attachedRigidbody;
				return rb != null ? rb.transform : m_Collider.transform;
			}
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		internal static void Reset() { s_Touching = new HashSet<Pair>(); }

		// ---- raycasts ----

		public static bool Raycast(Vector3 origin, Vector3 direction)
		{
			RaycastHit hit;
			return Cast(origin, direction, out hit, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return Cast(origin, direction, out hit, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Cast(origin, direction, out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Cast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Cast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(origin, direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		// Nearest collider box hit (triggers included, as Unity 4 does); a box holding the origin is not hit.
		private static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero)
				return false;
			bool found = false;
			foreach (Collider c in LiveColliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Bounds b = c.WorldBounds();
				if (b.Contains(origin))
					continue;
				float dist;
				int axis;
				if (!RayBox(origin, dir, b, out dist, out axis) || dist > maxDistance || (found && dist >= hitInfo.m_Distance))
					continue;
				Vector3 n = Vector3.zero;
				n[axis] = dir[axis] > 0f ? -1f : 1f;
				hitInfo.m_Collider = c;
				hitInfo.m_Distance = dist;
				hitInfo.m_Point = origin + dir * dist;
				hitInfo.m_Normal = n;
				found = true;
			}
			return found;
		}

		// Slab test from outside the box: entry distance and the axis of the entry face.
		internal static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float distance, out int axis)
		{
			distance = 0f;
			axis = 0;
			Vector3 lo = b.min, hi = b.max;
			double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-12f) {
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				double t1 = (lo[i] - o[i]) / (double)d[i];
				double t2 = (hi[i] - o[i]) / (double)d[i];
				if (t1 > t2) { double s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax || tmax < 0.0)
					return false;
			}
			if (tmin < 0.0)
				return false;
			distance = (float)tmin;
			return true;
		}

		// ---- simulation ----

		internal static IEnumerable<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Host.LiveObjects) {
				if (go == null || !go.activeInHierarchy)
					continue;
				foreach (Collider c in go.GetComponents<Collider>())
					if (c.Live)
						list.Add(c);
			}
			return list;
		}

		private struct Pair : IEquatable<Pair>
		{
			public Collider a, b;
			public bool trigger;

			// unordered: the collider order may change between steps
			public bool Equals(Pair o)
			{
				return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
			}
			public override bool Equals(object o) { return o is Pair p && Equals(p); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) + RuntimeHelpers.GetHashCode(b); }
		}

		private static HashSet<Pair> s_Touching = new HashSet<Pair>();

		/// <summary>One fixed step (Host finds it by name for Host.PhysicsStep): integrate rigidbodies, then send the trigger and collision messages.</summary>
		internal static void Simulate()
		{
			float dt = Time.fixedDeltaTime;
			foreach (GameObject go in Host.LiveObjects) {
				if (go == null || !go.activeInHierarchy)
					continue;
				foreach (Rigidbody rb in go.GetComponents<Rigidbody>())
					if (rb != null)
						rb.Integrate(dt);
			}

			List<Collider> all = new List<Collider>(LiveColliders());
			Bounds[] boxes = new Bounds[all.Count];
			Rigidbody[] bodies = new Rigidbody[all.Count];
			for (int i = 0; i < all.Count; i++) {
				boxes[i] = all[i].WorldBounds();
				bodies[i] = all[i].attachedRigidbody;
			}

			List<Pair> now = new List<Pair>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || (bodies[i] != null && bodies[i] == bodies[j]))
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && bodies[i] == null && bodies[j] == null)
						continue;
					if (boxes[i].Intersects(boxes[j]))
						now.Add(new Pair { a = a, b = b, trigger = trigger });
				}

			HashSet<Pair> previous = s_Touching;
			s_Touching = new HashSet<Pair>(now);
			foreach (Pair p in now) {
				Pair old;
				bool stay = previous.TryGetValue(p, out old) && old.trigger == p.trigger;
				if (!p.a.Live || !p.b.Live)
					continue;
				Send(p, stay ? "Stay" : "Enter");
			}
			foreach (Pair p in previous) {
				// a collider that was disabled or destroyed meanwhile sends no Exit (as in Unity 4)
				if (s_Touching.Contains(p) || !p.a.Live || !p.b.Live)
					continue;
				Send(p, "Exit");
			}
		}

		private static void Send(Pair p, string phase)
		{
			if (p.trigger) {
				Deliver(p.a, "OnTrigger" + phase, p.b);
				if (p.a.Live && p.b.Live)
					Deliver(p.b, "OnTrigger" + phase, p.a);
				return;
			}
			Deliver(p.a, "OnCollision" + phase, MakeCollision(p.a, p.b));
			if (p.a.Live && p.b.Live)
				Deliver(p.b, "OnCollision" + phase, MakeCollision(p.b, p.a));
		}

		// The message goes to the collider's object and, if different, to its Rigidbody's object.
		private static void Deliver(Collider receiver, string message, object arg)
		{
			GameObject go = receiver.gameObject;
			Rigidbody rb = receiver.attachedRigidbody;
			GameObject bodyObject = rb != null ? rb.gameObject : null;
			go.SendMessageToComponents(message, arg);
			if (bodyObject != null && bodyObject != go)
				bodyObject.SendMessageToComponents(message, arg);
		}

		private static Collision MakeCollision(Collider self, Collider other)
		{
			Vector3 normal;
			Vector3 point = Contact(self.WorldBounds(), other.WorldBounds(), out normal);
			ContactPoint cp = new ContactPoint { m_Point = point, m_Normal = normal };
			Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
			Vector3 rel = (mine != null ? mine.velocity : Vector3.zero) - (theirs != null ? theirs.velocity : Vector3.zero);
			return new Collision(other, new[] { cp }, rel);
		}

		/// <summary>Contact between two overlapping boxes: the middle of their overlap, and the normal along the
		/// axis of least penetration pointing away from 'other' toward 'self'.</summary>
		internal static Vector3 Contact(Bounds self, Bounds other, out Vector3 normal)
		{
			Vector3 lo = Vector3.Max(self.min, other.min), hi = Vector3.Min(self.max, other.max);
			Vector3 point = (lo + hi) * 0.5f;
			int axis = 0;
			float best = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float depth = hi[i] - lo[i];
				if (depth < best) { best = depth; axis = i; }
			}
			normal = Vector3.zero;
			normal[axis] = self.center[axis] >= other.center[axis] ? 1f : -1f;
			return point;
		}
	}
}
