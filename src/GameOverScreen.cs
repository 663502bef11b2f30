/*
 * Runs the game-over screen. When the state becomes GAMEOVER, the object is activated and Show is
 * queued behind a fade, so the content appears at the fade's midpoint. Show looks up the ending
 * quest and writes one of its outcomes to the quest log based on the game-over cause. It then sets
 * the matching text, plays the sound, and shows the backdrop for the current desert type. Any
 * other state hides all backdrops and the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverScreen : Interface {

	public Text textField;
	/// <summary>
	/// Indexed by the desert type's integer value, so the order must match that enum.
	/// </summary>
	public GameObject[] backgrounds;
	public GameObject skyBox;

	public AudioClip myAudio;

	//-------------------------------------------------------------------------------------------------------
	public override void HandleGameStateAll(GameMasterModel.GameStates newState){
		if(newState == GameMasterModel.GameStates.GAMEOVER){
			// The object is activated first because StartCoroutine in FadeAndChangeState needs an
			// active object.
			this.gameObject.SetActive (true);
			SetVoidDelegate (new FadeDelegateVoid[]{Show});
			FadeAndChangeState (true);
		}else{
			HideAllBackgrounds ();
			Hide();
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public override void Show(){
		gameMasterModel.HideMapsCinematics ();
		base.Show ();

		IGameMasterModel masterModel = GetScripts.GetGameMasterView ().Model;
		// The ending quest is expected to have at least three outcomes, one for each named cause
		// below.
		Quest gameOverQuest = masterModel.QuestDatabase.QuestByID (QuestDatabase.ENDING_QUEST);

		switch (masterModel.GameOverCause) {
		// With no cause, only an error is logged; the log and the text stay unchanged.
		case GameMasterModel.GameOverReason.NONE:
			Debug.LogError("Game Over occured, but without cause!");
			break;
		case GameMasterModel.GameOverReason.AMELIA:
			// This cause records ending outcome 1, the next records outcome 2, and WATER records
			// outcome 0.
			masterModel.QuestLog.AddQuest (gameOverQuest.appearsInLog, gameOverQuest.outcomes [1].appearsInLog, 
			                                   gameOverQuest.questID, gameOverQuest.outcomes [1].outcomeID);
			textField.text = LocalizationManager.GetText("S_GAMEOVER_AMELIA");
			break;
		case GameMasterModel.GameOverReason.FRANCISCO:
			masterModel.QuestLog.AddQuest (gameOverQuest.appearsInLog, gameOverQuest.outcomes [2].appearsInLog, 
			                                   gameOverQuest.questID, gameOverQuest.outcomes [2].outcomeID);
			textField.text = LocalizationManager.GetText("S_GAMEOVER_FRANCIS");
			break;
		case GameMasterModel.GameOverReason.WATER:
			masterModel.QuestLog.AddQuest (gameOverQuest.appearsInLog, gameOverQuest.outcomes [0].appearsInLog, 
			                                   gameOverQuest.questID, gameOverQuest.outcomes [0].outcomeID);
			textField.text = LocalizationManager.GetText("S_GAMEOVER_WATER");
			break;
		}

		PrototypeSound.Current.FadeBack(1f,1f);
		AudioManagerModel.Current.Play (myAudio, Vector3.zero, AudioManagerModel.AudioType.SFX2D);
		ShowBackground ();
	}
	//-------------------------------------------------------------------------------------------------------
	private void ShowBackground(){
		HideAllBackgrounds ();

		skyBox.SetActive (true);
		// HideAllBackgrounds runs first, so exactly one backdrop and the sky box stay visible.
		backgrounds [(int)gameMasterModel.GenerationManager.CurrentDesertType].SetActive (true);
	}
	//-------------------------------------------------------------------------------------------------------
	private void HideAllBackgrounds(){
		skyBox.SetActive (false);
		foreach (GameObject background in backgrounds) {
			background.SetActive(false);
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public void ButtonGoToMainMenu(){
		// The button queues the model's StartEnd, which runs after the fade.
		SetVoidDelegate (new FadeDelegateVoid[]{gameMasterModel.StartEnd});
		FadeAndChangeState (false);
	}
}
