using UnityEngine;

/// <summary>
/// Derived class from Interface
/// Use this to detect when the playing is idle for a specified amount of time
/// </summary>
public class IdleDetector : Interface {

	public float idleThreshold;
	
	// Holds the current amount of time that the player has idling
	private float currentIdleTime;
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update () {
		// Check if there are touches in the current screen
		if (Input.touchCount < 1) {
			currentIdleTime += Time.deltaTime;
		}
		else {
			// Reset the current time
			currentIdleTime = 0;
		}
		
		// Check if player has idle long enough and the game state is not the main menu
		if (currentIdleTime >= idleThreshold &&
		    gameMasterModel.GameState != GameMasterModel.GameStates.MAINMENU) {
			// Set the delegate to go to the main menu
			SetVoidDelegate (new FadeDelegateVoid[]{gameMasterModel.StartPause, gameMasterModel.StartMainMenu});
			
			// Fade and call the delegate above
			FadeAndChangeState (false);
			
			// Reset the IdleTime
			currentIdleTime = 0;
		}
	}
}
