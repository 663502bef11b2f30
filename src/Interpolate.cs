/*
 * Easing functions after Robert Penner: each takes the start value, the distance to travel, the
 * elapsed time and the duration, and returns the value at that time.
 */
using UnityEngine;

public static class Interpolate {

	public static float EaseOutSine(float start, float distance, float elapsedTime, float duration) {
		float t = elapsedTime / duration;
		return start + distance * Mathf.Sin(t * Mathf.PI / 2);
	}

	public static float EaseInSine(float start, float distance, float elapsedTime, float duration) {
		float t = elapsedTime / duration;
		return start + distance - distance * Mathf.Cos(t * Mathf.PI / 2);
	}

	public static float EaseOutQuad(float start, float distance, float elapsedTime, float duration) {
		float t = elapsedTime / duration;
		return start - distance * t * (t - 2);
	}
}
