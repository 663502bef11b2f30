// Stand-in for UnityEngine.Camera and GeometryUtility: a camera looking along its transform's forward,
// with a perspective (vertical field of view) or orthographic projection onto a Screen.width x
// Screen.height screen (pixels, origin bottom left). Gives screen<->world mapping and frustum planes.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;

		public float aspect { get { return Screen.height > 0 ? Screen.width / (float)Screen.height : 1f; } }

		/// <summary>The first enabled camera on a live object tagged "MainCamera", else null.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.LiveObjects) {
					if (go == null || !go.activeInHierarchy || go.tag != "MainCamera")
						continue;
					foreach (Camera c in go.GetComponents<Camera>())
						if (c != null && c.enabled)
							return c;
				}
				return null;
			}
		}

		// half extents of the view at distance 1 (perspective) or of the view box (orthographic)
		private float HalfHeight { get { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0); } }

		/// <summary>Ray from the near plane through the screen point (pixels; z ignored).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			float nx = 2f * position.x / Screen.width - 1f, ny = 2f * position.y / Screen.height - 1f;
			float hh = HalfHeight, hw = hh * aspect;
			if (orthographic) {
				Vector3 local = new Vector3(nx * hw, ny * hh, nearClipPlane);
				return new Ray(t.position + t.rotation * local, t.rotation * Vector3.forward);
			}
			Vector3 dir = new Vector3(nx * hw, ny * hh, 1f);
			return new Ray(t.position + t.rotation * (dir * nearClipPlane), t.rotation * dir);
		}

		/// <summary>Screen pixels (x, y) and the distance in front of the camera (z).</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float hh = HalfHeight, hw = hh * aspect;
			float sx = orthographic ? hw : hw * local.z, sy = orthographic ? hh : hh * local.z;
			if (Math.Abs(sx) < 1e-12f || Math.Abs(sy) < 1e-12f)
				return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, local.z);
			return new Vector3((local.x / sx + 1f) * 0.5f * Screen.width, (local.y / sy + 1f) * 0.5f * Screen.height, local.z);
		}

		// inward-facing planes in camera space: left, right, bottom, top, near, far
		internal Plane[] FrustumPlanes()
		{
			Transform t = transform;
			Quaternion r = t.rotation;
			Vector3 p = t.position;
			float hh = HalfHeight, hw = hh * aspect;
			Vector3[] normals, points;
			if (orthographic) {
				normals = new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down };
				points = new[] { new Vector3(-hw, 0f, 0f), new Vector3(hw, 0f, 0f), new Vector3(0f, -hh, 0f), new Vector3(0f, hh, 0f) };
			} else {
				normals = new[] { new Vector3(1f, 0f, hw), new Vector3(-1f, 0f, hw), new Vector3(0f, 1f, hh), new Vector3(0f, -1f, hh) };
				points = new[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
			}
			Plane[] planes = new Plane[6];
			for (int i = 0; i < 4; i++)
				planes[i] = new Plane(r * normals[i], p + r * points[i]);
			planes[4] = new Plane(r * Vector3.forward, p + r * new Vector3(0f, 0f, nearClipPlane));
			planes[5] = new Plane(r * Vector3.back, p + r * new Vector3(0f, 0f, farClipPlane));
			return planes;
		}
	}

	public static class GeometryUtility
	{
		/// <summary>Six planes (left, right, bottom, top, near, far), normals pointing into the view.</summary>
		public static Plane[] CalculateFrustumPlanes(Camera camera) { return camera.FrustumPlanes(); }

		/// <summary>True unless the box lies wholly behind one of the planes.</summary>
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane pl in planes) {
				Vector3 n = pl.normal;
				float reach = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
				if (pl.GetDistanceToPoint(c) + reach < 0f)
					return false;
			}
			return true;
		}
	}
}
