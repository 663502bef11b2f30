/*
 * Plays sound effects and music clips. Each Play puts the clip on an AudioSource of its own new
 * object: a 2D or positional sound sits at the given position, a sound for a transform becomes its
 * child and follows it. A looping sound plays until its object is destroyed; a one-shot destroys
 * its object when the clip has ended. A missing clip still gets its source, which plays nothing.
 */
using UnityEngine;

public class AudioManagerModel : MonoBehaviour {

	public enum AudioType {
		SFX2D,
		SFX3D,
		MUSIC
	}

	public static AudioManagerModel Current { get; private set; }

	//-------------------------------------------------------------------------------------------------------
	public void Awake() {
		Current = this;
	}

	//-------------------------------------------------------------------------------------------------------
	public AudioSource Play(AudioClip clip, Vector3 position, AudioType audioType) {
		return Play(clip, position, audioType, false);
	}

	public AudioSource Play(AudioClip clip, Vector3 position, AudioType audioType, bool loop) {
		AudioSource source = CreateSource(clip, audioType, loop);
		source.transform.position = position;
		return source;
	}

	public AudioSource Play(AudioClip clip, Transform parent, AudioType audioType) {
		return Play(clip, parent, audioType, false);
	}

	public AudioSource Play(AudioClip clip, Transform parent, AudioType audioType, bool loop) {
		AudioSource source = CreateSource(clip, audioType, loop);
		source.transform.position = parent.position;
		source.transform.SetParent(parent);
		return source;
	}

	//-------------------------------------------------------------------------------------------------------
	private AudioSource CreateSource(AudioClip clip, AudioType audioType, bool loop) {
		GameObject soundObject = new GameObject("Sound " + audioType);
		AudioSource source = soundObject.AddComponent<AudioSource>();

		source.clip = clip;
		source.loop = loop;
		source.Play();

		if (!loop) {
			Destroy(soundObject, clip != null ? clip.length : 0f);
		}
		return source;
	}
}
