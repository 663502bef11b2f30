/*
 * Fades a light between a resting and a raised intensity. Entering its trigger starts a one-second
 * ramp up to maxLight, and leaving starts a ramp back down to the resting level. Each trigger
 * event restarts the ramp from the light's current intensity, so reversing midway continues
 * smoothly without a jump.
 */
using UnityEngine;

public class LightControllerEnding : MonoBehaviour
{
	float lerpTime = 1f;
	float currentLerpTime;
	bool lerpOK = false;
	float maxLight = 0.7f;
	float minLight = 0.3f;
	float currentLight;

	bool lerpUp = false;
	bool lerpDown = false;

	public void Start()
	{
		// The resting level is whatever intensity the light has at Start, so the 0.3 default is
		// always replaced.
		minLight = light.intensity;
	}

	public void OnTriggerEnter(Collider other)
	{
		print("enter Trigger");
		currentLight = light.intensity;
		currentLerpTime = 0;

		lerpUp = true;
		lerpDown = false;
	}

	public void OnTriggerExit(Collider other)
	{
		currentLight = light.intensity;
		currentLerpTime = 0;
		print("exit Trigger");

		lerpUp = false;
		lerpDown = true;
	}


	private void Update()
	{
		if (lerpUp) {
			currentLerpTime += Time.deltaTime;

			if (currentLerpTime > lerpTime) {
				currentLerpTime = lerpTime;
			}

			float ratio = currentLerpTime / lerpTime;
			print ("Percent: " + ratio);

			light.intensity = Mathf.Lerp(currentLight, maxLight, ratio);

			print ("Intensity Up: " + light.intensity);

			if (light.intensity >= maxLight) {
				lerpUp = false;	
			}

		} else if (lerpDown) {

			currentLerpTime += Time.deltaTime;
			
			if (currentLerpTime > lerpTime)
			{
				currentLerpTime = lerpTime;
			}
			
			float ratio = currentLerpTime / lerpTime;
			
			light.intensity = Mathf.Lerp(currentLight, minLight, ratio);
			
			print ("Intensity Down: " + light.intensity);

			if (light.intensity <= minLight) {
				lerpDown = false;
			}
		}
	}
}
