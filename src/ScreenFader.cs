/*
 * A full-screen Image on the canvas that covers the screen while the UI changes state: it fades in
 * over 0.5 s on Interface.UiFadeInEvent and out again on UiFadeOutEvent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Subscribes to the Interface fade events only while enabled. Each event goes through StartFade,
/// which stops a running fade before it starts the next, so only one coroutine writes the image's
/// alpha at a time. Fade starts from the alpha the image has at that moment, so a fade reversed
/// mid-way continues from there instead of jumping, and it still takes the full FADE_TIME.
/// </summary>
public class ScreenFader : MonoBehaviour {

	public Image image;

	private const float FADE_TIME = 0.5f;
	/// <summary>
	/// Handle of the running fade, or null once it has finished; StartFade needs it to stop the old
	/// coroutine.
	/// </summary>
	private IEnumerator fade;

	//-------------------------------------------------------------------------------------------------------
	public void OnEnable() {
		Interface.UiFadeInEvent += FadeIn;
		Interface.UiFadeOutEvent += FadeOut;
	}

	public void OnDisable() {
		Interface.UiFadeInEvent -= FadeIn;
		Interface.UiFadeOutEvent -= FadeOut;
	}

	//-------------------------------------------------------------------------------------------------------
	private void FadeIn() {
		StartFade(1f);
	}

	private void FadeOut() {
		StartFade(0f);
	}

	private void StartFade(float targetAlpha) {
		if (fade != null) {
			StopCoroutine(fade);
		}
		fade = Fade(targetAlpha);
		StartCoroutine(fade);
	}

	//-------------------------------------------------------------------------------------------------------
	private IEnumerator Fade(float targetAlpha) {
		Color color = image.color;
		float startAlpha = color.a;
		float elapsed = 0f;

		while (elapsed < FADE_TIME) {
			elapsed += Time.deltaTime;
			// Elapsed can pass FADE_TIME in the last frame, for example 0.52 / 0.5 gives 1.04;
			// Lerp clamps that to 1, and the lines after the loop set the exact target.
			color.a = Mathf.Lerp(startAlpha, targetAlpha, elapsed / FADE_TIME);
			image.color = color;
			yield return null;
		}

		color.a = targetAlpha;
		image.color = color;
		fade = null;
	}
}
