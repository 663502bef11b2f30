/*
 * Drives the in-flight HUD. On entering the glider state, it binds the two health sliders and the
 * water slider to the model's managers and shows itself. Any other state hides it and unbinds the
 * sliders. The land button raises a static event for other code to handle. When landing ends or
 * the glider dies, it fades and then calls StopGliderGame. A border event toggles the warning.
 */
using UnityEngine;


public class GliderUIScreen : Interface {

	public HealthSlider sliderGlider;
	public HealthSlider sliderAmelia;
	public WaterSlider sliderWater;

	public GameObject borderWarning;

	/// <summary>
	/// Raised by ButtonHide only when at least one handler is subscribed.
	/// </summary>
	public static event System.Action LandButtonEvent;

	//-------------------------------------------------------------------------------------------------------
	public override void OnEnable() {
		base.OnEnable ();

		PlayerMovement.BorderZoneEvent += BorderZone;
		PlayerMovement.EndLandingEvent += HideAfterLand;
		GameMasterModel.OnGliderDied += HideAfterLand;
	}
	//-------------------------------------------------------------------------------------------------------
	public void OnDisable(){
		PlayerMovement.BorderZoneEvent -= BorderZone;
		PlayerMovement.EndLandingEvent -= HideAfterLand;
		GameMasterModel.OnGliderDied -= HideAfterLand;
	}
	//-------------------------------------------------------------------------------------------------------
	public override void HandleGameStateGlider() {
		// Each SetupListener subscribes and draws once at once, so the bars are correct before any
		// change event.
		sliderGlider.SetupListener(gameMasterModel.StatsManager.HealthGlider);
		sliderAmelia.SetupListener(gameMasterModel.StatsManager.HealthAmelia);
		sliderWater.SetupListener (gameMasterModel.StatsManager.WaterManager);

		this.Show();
	}
	//-------------------------------------------------------------------------------------------------------
	public override void HandleGameStateAll(GameMasterModel.GameStates newState){
		if(newState != GameMasterModel.GameStates.GLIDER){
			Hide();
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public void Pause(){
		// base.Hide is used so the sliders stay subscribed and the warning stays as it is while
		// paused.
		base.Hide ();
		gameMasterModel.StartPause ();
	}
	//-------------------------------------------------------------------------------------------------------
	public void ButtonHide(){
		if (LandButtonEvent != null) {
			LandButtonEvent ();
		}
	}

	//-------------------------------------------------------------------------------------------------------
	private void HideAfterLand(){
		SetVoidDelegate(new FadeDelegateVoid[]{gameMasterModel.StopGliderGame});
		// fadeBack false registers a state change; StopGliderGame runs after the fade-in.
		FadeAndChangeState (false);
	}
	//-------------------------------------------------------------------------------------------------------
	public override void Hide(){
		base.Hide ();
		borderWarning.SetActive (false);
		// Unbinding here prevents the sliders from updating from managers of a finished flight.
		sliderGlider.TeardownListener();
		sliderAmelia.TeardownListener();
		sliderWater.TeardownListener();
	}
	//-------------------------------------------------------------------------------------------------------
	public void BorderZone(object sender, BoolEventArgs boolEventArgs){
		// The warning is shown when the event carries false and hidden when it carries true.
		borderWarning.SetActive (!boolEventArgs.myBool);
	}
}
