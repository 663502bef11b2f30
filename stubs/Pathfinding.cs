// Stand-in for the A* Pathfinding Project 3.x (Aron Granberg) as the game uses it: AstarPath (the
// scene's pathfinder, holding the graph bytes it is given), Seeker (answers path requests a frame
// later with a straight line from start to end, ignoring graphs), Path, AstarData, the global
// OnPathDelegate, and the RVO controller (moves its object by the velocity it is given, on the
// ground plane). Pathfinding.Util only needs to exist.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>A path answer: the world points from start to end, or error with a reason.</summary>
	public class Path
	{
		public bool error;
		public List<Vector3> vectorPath = new List<Vector3>();
		public Vector3 startPoint;
		public Vector3 endPoint;
	}

	/// <summary>Holds the serialized graphs last given to it.</summary>
	public class AstarData
	{
		public byte[] data;

		public void DeserializeGraphs(byte[] bytes)
		{
			data = bytes;
		}
	}
}

namespace Pathfinding.Util
{
	// A namespace without a type does not reach the compiled library, so it holds one that is not public.
	static class NamespaceMarker
	{
	}
}

namespace Pathfinding.RVO
{
	/// <summary>
	/// Moves its object each fixed step by the last velocity given to Move (units per second),
	/// leaving the height unchanged, until Move is called again (Move(Vector3.zero) stops it).
	/// </summary>
	public class RVOController : MonoBehaviour
	{
		public Vector3 center;
		public float radius = 5f;
		public float height = 1f;

		Vector3 desiredVelocity;

		public Vector3 velocity { get { return desiredVelocity; } }

		public void Move(Vector3 vel)
		{
			desiredVelocity = vel;
		}

		void FixedUpdate()
		{
			Vector3 step = new Vector3(desiredVelocity.x, 0f, desiredVelocity.z) * Time.deltaTime;
			if (step != Vector3.zero) transform.position += step;
		}
	}
}

/// <summary>Called with a finished path.</summary>
public delegate void OnPathDelegate(Pathfinding.Path p);

/// <summary>The scene's pathfinder. AstarPath.active is the one in the scene, made on first use if there is none.</summary>
public class AstarPath : MonoBehaviour
{
	static AstarPath s_Active;

	public Pathfinding.AstarData astarData = new Pathfinding.AstarData();

	public static AstarPath active {
		get {
			if (s_Active == null) {
				new GameObject("AstarPath").AddComponent<AstarPath>();
			}
			return s_Active;
		}
	}

	void Awake()
	{
		s_Active = this;
	}

	void OnDestroy()
	{
		if (s_Active == this) s_Active = null;
	}

	/// <summary>Nothing to compute: the seekers here answer with straight lines.</summary>
	public void Scan()
	{
	}
}

/// <summary>
/// Asks for paths for its object. The answer comes in a later frame: a straight line from start to
/// end. A new request replaces one still pending, whose callback then never runs. An inactive
/// object's seeker answers nothing, as its coroutines do not run.
/// </summary>
public class Seeker : MonoBehaviour
{
	int requestNumber;

	public Pathfinding.Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
	{
		return StartPath(start, end, callback, -1);
	}

	/// <summary>graphMask selects graphs; a straight line needs none, so it is not used.</summary>
	public Pathfinding.Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback, int graphMask)
	{
		Pathfinding.Path p = new Pathfinding.Path();
		p.startPoint = start;
		p.endPoint = end;
		requestNumber++;
		if (gameObject.activeInHierarchy) {
			StartCoroutine(Answer(p, callback, requestNumber));
		}
		return p;
	}

	IEnumerator Answer(Pathfinding.Path p, OnPathDelegate callback, int request)
	{
		yield return null;
		if (request != requestNumber) yield break;
		p.vectorPath = new List<Vector3> { p.startPoint, p.endPoint };
		p.error = false;
		if (callback != null) callback(p);
	}

	/// <summary>A* path pooling housekeeping; nothing is pooled here.</summary>
	public void ReleaseClaimedPath()
	{
	}
}
