/*
 * Shows the deportation scene while the game is in the DEPORTATION state, hiding map cinematics
 * and turning on the border control, sky box and the background for the current desert type. Its
 * button fades out, clears those objects and then starts the city.
 */
using UnityEngine;

public class DeportationScreen : Interface {
	public GameObject[] backgrounds;
	public GameObject borderControl;
	public GameObject skyBox;

	public void ButtonDeportation()
	{
		// The callbacks run in array order, so the scene objects are hidden before the city
		// starts.
		SetVoidDelegate(new FadeDelegateVoid[] {HideAllBackgrounds, gameMasterModel.StartCity});
		FadeAndChangeState(false);
	}

	public override void HandleGameStateAll(GameMasterModel.GameStates newState)
	{
		if(newState == GameMasterModel.GameStates.DEPORTATION)
			Show();
		else Hide();
	}
	
    public override void Show()
    {
		gameMasterModel.HideMapsCinematics();
		ShowBackground();
        base.Show();
    }

	private void ShowBackground()
	{
		HideAllBackgrounds();
		borderControl.SetActive(true);
		skyBox.SetActive(true);
		// The desert type enum indexes backgrounds directly, so the array needs one entry per type
		// in enum order.
		backgrounds[(int)gameMasterModel.GenerationManager.CurrentDesertType].SetActive(true);

	}

	private void HideAllBackgrounds()
	{
		skyBox.SetActive(false);
		borderControl.SetActive(false);
		foreach (GameObject background in backgrounds)
		{
			background.SetActive(false);
		}
	}
}
