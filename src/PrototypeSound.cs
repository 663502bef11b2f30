/*
 * The music player, an AudioSource on the same object. FadeBack fades its volume to a target over
 * a number of seconds; a new fade replaces one still running.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PrototypeSound : MonoBehaviour {

	public static PrototypeSound Current { get; private set; }

	private AudioSource music;
	private IEnumerator fade;

	//-------------------------------------------------------------------------------------------------------
	public void Awake() {
		Current = this;
		music = GetComponent<AudioSource>();
	}

	//-------------------------------------------------------------------------------------------------------
	public void FadeBack(float targetVolume, float seconds) {
		if (fade != null) {
			StopCoroutine(fade);
		}
		fade = Fade(targetVolume, seconds);
		StartCoroutine(fade);
	}

	//-------------------------------------------------------------------------------------------------------
	private IEnumerator Fade(float targetVolume, float seconds) {
		float startVolume = music.volume;
		float elapsed = 0f;

		while (elapsed < seconds) {
			elapsed += Time.deltaTime;
			music.volume = Mathf.Lerp(startVolume, targetVolume, elapsed / seconds);
			yield return null;
		}

		music.volume = targetVolume;
		fade = null;
	}
}
