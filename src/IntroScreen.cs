/*
 * Plays the intro as a sequence of panels. Each step shows one diorama, its matching UI, and the
 * sky box. The intro game state resets the index to 0. Each press of Next fades to the following
 * panel. After the last panel, it fades out, hides, and starts the sand desert.
 */
using UnityEngine;

public class IntroScreen : Interface {

	public GameObject[] dioramas;
	/// <summary>
	/// Indexed in parallel with dioramas, so it needs at least as many entries.
	/// </summary>
	public GameObject[] UIs;
	public GameObject skyBox;

	private int current = 0;

	//-------------------------------------------------------------------------------------------------------
	public override void HandleGameStateIntro(){
		Show ();
		current = 0;
		ShowIntro ();
	}
	//-------------------------------------------------------------------------------------------------------
	public void NextButton(){
		// Example with three dioramas: the first two presses show panels 1 and 2, and the third
		// makes current 3, which leads to Hide.
		current++;

		if (current < dioramas.Length) {
			SetVoidDelegate(new FadeDelegateVoid[]{ShowIntro});
			// fadeBack true means the screen fades back in on the next panel without a state
			// change.
			FadeAndChangeState (true);
		}else{
			SetVoidDelegate (new FadeDelegateVoid[]{Hide});
			FadeAndChangeState (false);
		}
	}

	//-------------------------------------------------------------------------------------------------------
	private void ShowIntro(){
		HideAllPanels ();

		dioramas [current].SetActive (true);
		UIs [current].SetActive (true);
		skyBox.SetActive (true);
	}
	//-------------------------------------------------------------------------------------------------------
	private void HideAllPanels(){
		foreach (GameObject diorama in dioramas) {
			diorama.SetActive (false);
		}

		foreach (GameObject myUI in UIs) {
			myUI.SetActive (false);
		}
		skyBox.SetActive (false);
	}
	//-------------------------------------------------------------------------------------------------------
	public override void Show(){
		base.Show ();
		gameMasterModel.HideMapsCinematics ();
	}
	//-------------------------------------------------------------------------------------------------------
	public override void Hide(){
		base.Hide ();
		HideAllPanels ();
		// Hiding also starts the desert, so this is the hand-off from the intro to the game.
		gameMasterModel.StartDesert (GenerationManager.DesertType.SANDDESERT);
	}
}
