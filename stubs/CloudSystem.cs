// Stand-in for the Edelweiss Cloud System asset: a CS_Cloud component holding its cloud's particles
// (local position and size; nothing is drawn). The scene builder gives a cloud its particles with
// AddParticle. The namespaces CloudSystem, Edelweiss.DecoupledUpdate, PixelPlacement and
// SampleClassLibrary are only named in using lines of the game's code, so they are empty here.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.CloudSystem
{
	/// <summary>One particle of a cloud, in the cloud's local space. A size of zero hides it.</summary>
	public class CloudParticle
	{
		public Vector3 position;
		public Vector2 size;
		public Color color = Color.white;

		public CloudParticle()
		{
		}

		public CloudParticle(CloudParticle other)
		{
			position = other.position;
			size = other.size;
			color = other.color;
		}
	}
}

/// <summary>A cloud: its particles, indexed from 0.</summary>
public class CS_Cloud : MonoBehaviour
{
	List<Edelweiss.CloudSystem.CloudParticle> particles = new List<Edelweiss.CloudSystem.CloudParticle>();

	/// <summary>
	/// A cloud made by Instantiate gets copies of its template's particles, so harvesting one
	/// cloud never shrinks another.
	/// </summary>
	void Awake()
	{
		List<Edelweiss.CloudSystem.CloudParticle> own = new List<Edelweiss.CloudSystem.CloudParticle>();
		foreach (Edelweiss.CloudSystem.CloudParticle p in particles) own.Add(new Edelweiss.CloudSystem.CloudParticle(p));
		particles = own;
	}

	public int ParticleCount { get { return particles.Count; } }

	public Edelweiss.CloudSystem.CloudParticle ParticleAt(int index)
	{
		return particles[index];
	}

	/// <summary>Host side: adds a particle at a local position with a size.</summary>
	public Edelweiss.CloudSystem.CloudParticle AddParticle(Vector3 localPosition, Vector2 size)
	{
		Edelweiss.CloudSystem.CloudParticle p = new Edelweiss.CloudSystem.CloudParticle();
		p.position = localPosition;
		p.size = size;
		List<Edelweiss.CloudSystem.CloudParticle> result = new List<Edelweiss.CloudSystem.CloudParticle>(particles);
		result.Add(p);
		particles = result;
		return p;
	}
}

namespace CloudSystem
{
	// A namespace without a type does not reach the compiled library, so it holds one that is not public.
	static class NamespaceMarker
	{
	}
}

namespace Edelweiss.DecoupledUpdate
{
	// A namespace without a type does not reach the compiled library, so it holds one that is not public.
	static class NamespaceMarker
	{
	}
}

namespace PixelPlacement
{
	// A namespace without a type does not reach the compiled library, so it holds one that is not public.
	static class NamespaceMarker
	{
	}
}

namespace SampleClassLibrary
{
	// A namespace without a type does not reach the compiled library, so it holds one that is not public.
	static class NamespaceMarker
	{
	}
}
