/*
 * Base of the glider's flight control in the glider game (not the desert walk, DesertPlayerMovement).
 * It reports the glider leaving (false) and re-entering (true) the "BorderZone" trigger that marks
 * the flight area, and lands when the land button is pressed: the glider stops flying, sinks for
 * landingDuration seconds, and then EndLandingEvent ends the glider game. Subclasses do the flying
 * and stop it in StopFlying.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerMovement : MonoBehaviour {

	public static event EventHandler<BoolEventArgs> BorderZoneEvent;
	public static event Action EndLandingEvent;

	public float landingDuration = 1.5f;
	public float landingDepth = 10.0f;

	protected bool isLanding;

	//-------------------------------------------------------------------------------------------------------
	public virtual void OnEnable () {
		GliderUIScreen.LandButtonEvent += StartLanding;
	}

	//-------------------------------------------------------------------------------------------------------
	public virtual void OnDisable () {
		GliderUIScreen.LandButtonEvent -= StartLanding;
	}

	//-------------------------------------------------------------------------------------------------------
	public void OnTriggerEnter (Collider other) {
		if (other.tag == "BorderZone" && BorderZoneEvent != null)
			BorderZoneEvent (this, new BoolEventArgs (true));
	}

	//-------------------------------------------------------------------------------------------------------
	public void OnTriggerExit (Collider other) {
		if (other.tag == "BorderZone" && BorderZoneEvent != null)
			BorderZoneEvent (this, new BoolEventArgs (false));
	}

	//-------------------------------------------------------------------------------------------------------
	protected virtual void StopFlying () {
	}

	//-------------------------------------------------------------------------------------------------------
	private void StartLanding () {
		if (isLanding)
			return;

		isLanding = true;
		StopFlying ();
		StartCoroutine (Land ());
	}

	//-------------------------------------------------------------------------------------------------------
	private IEnumerator Land () {
		Vector3 start = transform.position;
		float time = 0f;

		while (time < landingDuration) {
			time += Time.deltaTime;
			transform.position = start + Vector3.down * landingDepth * Mathf.Min (1f, time / landingDuration);
			yield return null;
		}

		if (EndLandingEvent != null)
			EndLandingEvent ();
	}
}
