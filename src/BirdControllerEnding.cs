/*
 * Makes a bird take off: Start, or the Player entering its trigger, sets the StartToFly flag and
 * arms a blend that Update runs, raising animator layer 1's weight from 0 to 1 over lerpTime
 * seconds.
 */
using UnityEngine;

public class BirdControllerEnding : MonoBehaviour {

	Animator animator;

	float animatorBlend;
	float lerpTime = 1f;
	float currentLerpTime;
	bool lerpOK = false;

	GameMasterModel.GameStates myGameState;

	public void Start()
	{
		animator = GetComponent<Animator>();

		animator.SetBool("StartToFly", true);

		StartFlight();
	}

	public void Awake()
	{
	}


	public void OnTriggerEnter(Collider other)
	{
		print("enter Trigger");

		if(other.gameObject.tag == "Player")
		{
			animator.SetBool("StartToFly", true);
			Destroy(this.collider);
			StartFlight();
		}
	}


	private void Update()
	{
		if(lerpOK)
		{
			currentLerpTime += Time.deltaTime;
			
			// Clamping lets ratio reach exactly 1, so the check below can stop the blend.
			if (currentLerpTime > lerpTime)
			{
				currentLerpTime = lerpTime;
			}

			float ratio = currentLerpTime / lerpTime;

			animatorBlend = Mathf.Lerp(0f, 1f, ratio);
			animator.SetLayerWeight(1, animatorBlend);

			if(animatorBlend == 1f)
			{
				lerpOK = false;
			}
		}
	}
	
	public void StartFlight()
	{
		lerpOK = true;
	}
}
