// Plays the walk clip's footstep events, which in the game are animation events on the player's
// walk animation: while the Animator's "isWalking" is set, it calls FootstepGenerator.placeFootStep
// every stepTime seconds, left foot and right foot in turn.
using UnityEngine;

public class WalkCycle : MonoBehaviour
{
	public float stepTime = 0.4f;

	Animator animator;
	FootstepGenerator generator;
	float sinceStep;
	int foot;

	public void Awake()
	{
		animator = GetComponent<Animator>();
		generator = GetComponent<FootstepGenerator>();
	}

	public void Update()
	{
		if (!animator.GetBool("isWalking"))
		{
			sinceStep = 0f;
			return;
		}

		sinceStep += Time.deltaTime;
		if (sinceStep >= stepTime)
		{
			sinceStep -= stepTime;
			generator.placeFootStep(foot);
			foot = 1 - foot;
		}
	}
}
