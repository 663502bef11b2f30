/*
 * Sits on a cloud of the glider game beside its CS_Cloud (and a trigger collider). CloudParticles
 * lists the particles still in the cloud as (particle index, original size); drones sort and take
 * them through RemoveParticle, which shrinks the particle to nothing. While the glider (an object
 * tagged "Player", or a child of it such as its net) is inside the cloud, each physics step takes
 * every particle that its collider (the net: the bigger the net, the more it reaches) touches and
 * raises OnCloudCollision for each, which the water manager turns into water.
 */
using System;
using System.Collections.Generic;
using Edelweiss.CloudSystem;
using UnityEngine;

public class CloudHarvest : MonoBehaviour {

	public static event Action OnCloudCollision;

	private CS_Cloud cloud;
	private List<KeyValuePair<int, Vector2>> cloudParticles;

	//-------------------------------------------------------------------------------------------------------
	public void Start () {
		BuildParticleList ();
	}

	//-------------------------------------------------------------------------------------------------------
	public CS_Cloud GetCloud {
		get {
			if (cloud == null)
				cloud = GetComponent<CS_Cloud> ();
			return cloud;
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public List<KeyValuePair<int, Vector2>> CloudParticles {
		get {
			BuildParticleList ();
			return cloudParticles;
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public void RemoveParticle (KeyValuePair<int, Vector2> particle) {
		GetCloud.ParticleAt (particle.Key).size = Vector2.zero;

		List<KeyValuePair<int, Vector2>> particles = CloudParticles;
		for (int i = 0; i < particles.Count; i++) {
			if (particles[i].Key == particle.Key) {
				particles.RemoveAt (i);
				break;
			}
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public void OnTriggerStay (Collider other) {
		Transform parent = other.transform.parent;
		if (other.tag != "Player" && (parent == null || parent.tag != "Player"))
			return;

		// Every particle the glider's collider reaches is taken; a larger net reaches more.
		Bounds reach = other.bounds;
		List<KeyValuePair<int, Vector2>> particles = CloudParticles;
		for (int i = particles.Count - 1; i >= 0; i--) {
			CloudParticle particle = GetCloud.ParticleAt (particles[i].Key);
			Bounds bounds = new Bounds (transform.TransformPoint (particle.position), Vector3.one * particle.size.x);
			if (!reach.Intersects (bounds))
				continue;

			RemoveParticle (particles[i]);

			if (OnCloudCollision != null)
				OnCloudCollision ();
		}
	}

	//-------------------------------------------------------------------------------------------------------
	private void BuildParticleList () {
		if (cloudParticles != null)
			return;

		cloudParticles = new List<KeyValuePair<int, Vector2>> ();
		for (int i = 0; i < GetCloud.ParticleCount; i++) {
			cloudParticles.Add (new KeyValuePair<int, Vector2> (i, GetCloud.ParticleAt (i).size));
		}
	}
}
