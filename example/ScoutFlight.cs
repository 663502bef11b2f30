// Plays the scout bird's scan animation, which in the game is an animation clip: when the bird's
// scan starts it circles the party for flightTime seconds (so its trigger passes over hidden items
// nearby), then the clip's closing event calls ScoutBirdView.EndAnimation.
using System;
using UnityEngine;

public class ScoutFlight : MonoBehaviour
{
	public Transform party;
	public float radius = 20f;
	public float flightTime = 4f;
	public float fadeTime = 0.5f;

	ScoutBirdView bird;
	Transform body;
	float flown = -1f;

	public void Awake()
	{
		bird = GetComponent<ScoutBirdView>();
		body = transform.GetChild(0);
	}

	public void OnEnable()
	{
		ScoutBirdView.OnCanStartScan += OnScan;
	}

	public void OnDisable()
	{
		ScoutBirdView.OnCanStartScan -= OnScan;
	}

	void OnScan(object sender, BoolEventArgs args)
	{
		if (sender == (object)bird && !args.myBool)
			flown = 0f;
	}

	public void Update()
	{
		if (flown < 0f || party == null)
			return;
		IGameMasterModel model = GetScripts.GetGameMasterModel();
		if (model == null || (model.GameState != GameMasterModel.GameStates.MAP && model.GameState != GameMasterModel.GameStates.TUTORIAL))
			return;

		flown += Time.deltaTime;
		float angle = flown / flightTime * 2f * Mathf.PI;
		transform.position = party.position;
		body.position = party.position + new Vector3(Mathf.Cos(angle) * radius, 1f, Mathf.Sin(angle) * radius);
		if (flown >= flightTime)
		{
			flown = -1f;
			body.localPosition = Vector3.zero;
			bird.EndAnimation(fadeTime);
		}
	}
}
