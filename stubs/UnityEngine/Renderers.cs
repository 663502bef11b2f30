// Stand-in for Unity 4.6's renderers and the other "presentation" components: Renderer and its
// kinds (MeshRenderer, SkinnedMeshRenderer, LineRenderer), Animator, legacy Animation, AudioSource,
// AudioListener, Light and ParticleSystem. Nothing is drawn, animated or played: each keeps the
// values the code sets (materials, positions, parameters, weights, intensity, play state) and gives
// them back. Time-bound state (an AudioSource playing its clip) follows Time.time.
// Runtime state held in arrays or dictionaries is replaced, never changed in place, so a clone made
// by Instantiate never shares it with its original.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Which renderer made each material instance: .material copies a shared material once
		// per renderer, as Unity does, and clones of the renderer make their own copies.
		static readonly ConditionalWeakTable<Material, Renderer> instanceOwner = new ConditionalWeakTable<Material, Renderer>();

		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material[] sharedMaterials {
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>This renderer's own instance of its first material (a new one if it has none).</summary>
		public Material material {
			get {
				if (m_Materials.Length == 0) SetSlot(Own(new Material()));
				return materials[0];
			}
			set { SetSlot(Own(value)); }
		}

		/// <summary>This renderer's own instances of all its materials.</summary>
		public Material[] materials {
			get {
				Material[] result = (Material[])m_Materials.Clone();
				bool changed = false;
				for (int i = 0; i < result.Length; i++) {
					Renderer owner;
					if (result[i] != null && !(instanceOwner.TryGetValue(result[i], out owner) && owner == (object)this)) {
						result[i] = Own(new Material(result[i]));
						changed = true;
					}
				}
				if (changed) m_Materials = result;
				return (Material[])result.Clone();
			}
			set {
				Material[] result = value == null ? new Material[0] : (Material[])value.Clone();
				foreach (Material m in result) Own(m);
				m_Materials = result;
			}
		}

		void SetSlot(Material m)
		{
			Material[] result = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
			result[0] = m;
			m_Materials = result;
		}

		Material Own(Material m)
		{
			if (m != null) instanceOwner.AddOrUpdate(m, this);
			return m;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	/// <summary>Keeps its points (two by default, as in Unity 4.6).</summary>
	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length) {
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			Vector3[] result = (Vector3[])m_Positions.Clone();
			result[index] = position;
			m_Positions = result;
		}
	}

	/// <summary>
	/// Holds the parameters (bools and triggers share one table, as in Unity) and layer
	/// weights the code sets, and whether it is in playback mode (paused).
	/// </summary>
	public class Animator : Behaviour
	{
		Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
		bool m_Playback;

		static Dictionary<K, V> With<K, V>(Dictionary<K, V> table, K key, V value)
		{
			Dictionary<K, V> result = new Dictionary<K, V>(table);
			result[key] = value;
			return result;
		}

		public bool GetBool(string name)
		{
			bool value;
			return m_Bools.TryGetValue(name, out value) && value;
		}

		public void SetBool(string name, bool value)
		{
			m_Bools = With(m_Bools, name, value);
		}

		public void SetTrigger(string name)
		{
			m_Bools = With(m_Bools, name, true);
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			m_LayerWeights = With(m_LayerWeights, layerIndex, weight);
		}

		public void StartPlayback()
		{
			m_Playback = true;
		}

		public void StopPlayback()
		{
			m_Playback = false;
		}
	}

	/// <summary>Legacy animation: playing from Play until Stop (no clips to run out).</summary>
	public class Animation : Behaviour
	{
		bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }

		public bool Play()
		{
			m_Playing = true;
			return true;
		}

		public void Rewind()
		{
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}

	/// <summary>
	/// Plays nothing, but is playing from Play until its clip's length (scaled by pitch) has passed
	/// in Time.time, or until Stop; a looping source plays until Stop. PlayOneShot counts too.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		bool m_Playing;
		float m_EndTime;
		float m_OneShotEndTime = float.NegativeInfinity;

		static float Length(AudioClip c, float pitch)
		{
			if (c == null) return 0f;
			float p = Mathf.Abs(pitch);
			return p > 0f ? c.length / p : float.PositiveInfinity;
		}

		public bool isPlaying {
			get {
				if (Time.time < m_OneShotEndTime) return true;
				if (!m_Playing) return false;
				if (loop) return true;
				if (Time.time >= m_EndTime) m_Playing = false;
				return m_Playing;
			}
		}

		public void Play()
		{
			if (clip == null) return;
			m_Playing = true;
			m_EndTime = Time.time + Length(clip, pitch);
		}

		public void Stop()
		{
			m_Playing = false;
			m_OneShotEndTime = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			m_OneShotEndTime = Mathf.Max(m_OneShotEndTime, Time.time + Length(clip, pitch));
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}

	/// <summary>Playing from Play until Stop.</summary>
	public class ParticleSystem : Component
	{
		bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }

		public void Play()
		{
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}
}
