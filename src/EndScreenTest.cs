/*
 * Shows a two-step end screen: an achievement panel first, then an end text panel, then the main
 * menu. On END it shows and resets to the achievement panel; in any other state it hides. Each
 * achievement image is drawn at full alpha if a matching PlayerPrefs key exists and at 0.25
 * otherwise. SetColor applies that alpha to the image and to the Text found on it or under it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndScreenTest : Interface {

	//-------------------------------------------------------------------------------------------------------
	public Image[] eventList;
	public Image jerry;
	public Image flashlight;
	public Image plankFire;
	public Image gunFight;

	public GameObject achievementScreen;
	public GameObject endText;

	//-------------------------------------------------------------------------------------------------------
	public override void HandleGameStateAll(GameMasterModel.GameStates newState){
		if(newState == GameMasterModel.GameStates.END){
			Show();
		}else{
			Hide();
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public override void Show(){
		base.Show ();

		achievementScreen.SetActive(true);
		endText.SetActive(false);

		CheckAchievements ();
	}
	//-------------------------------------------------------------------------------------------------------
	private void CheckAchievements(){
		for (int i = 0; i < eventList.Length; i++) {
			// Only the presence of the key matters here; its stored value is never read.
			if(PlayerPrefs.HasKey((i+1).ToString())){
				SetColor(eventList[i], 1f);
			}else{
				SetColor(eventList[i], 0.25f);
			}
		}

		if(PlayerPrefs.HasKey("jerry")){
			SetColor(jerry, 1f);
		}else{
			SetColor(jerry, 0.25f);
		}

		if(PlayerPrefs.HasKey("flashlight")){
			SetColor(flashlight, 1f);
		}else{
			SetColor(flashlight, 0.25f);
		}

		if(PlayerPrefs.HasKey("plankFire")){
			SetColor(plankFire, 1f);
		}else{
			SetColor(plankFire, 0.25f);
		}

		if(PlayerPrefs.HasKey("gunFight")){
			SetColor(gunFight, 1f);
		}else{
			SetColor(gunFight, 0.25f);
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public void NextButton(){
		// The first press swaps the achievement panel for the end text. A later press goes to the
		// main menu.
		if (achievementScreen.activeSelf) {
			achievementScreen.SetActive(false);
			endText.SetActive(true);
		} else {
			GoToMainMenu ();		
		}
	}
	//-------------------------------------------------------------------------------------------------------
	private void GoToMainMenu(){
		// The main menu starts at once here, with no fade delegate.
		Hide ();
		gameMasterModel.StartMainMenu ();
	}
	//-------------------------------------------------------------------------------------------------------
	private void SetColor(Image myImage, float alphaFloat){
		Color tempCol = myImage.color;
		tempCol.a = alphaFloat;
		myImage.color = tempCol;

		// GetComponentInChildren also searches the image's own object, so a Text must exist there
		// or below it.
		Text tempText = myImage.gameObject.GetComponentInChildren<Text> ();
		Color tempCol2 = tempText.color;
		tempCol2.a = alphaFloat;
		tempText.color = tempCol2;
	}
}
