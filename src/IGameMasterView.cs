/*
 * The scene side that GameMasterModel drives: it creates, shows, hides and removes the desert,
 * the glider game and the tutorial. GameMasterView implements it.
 */
public interface IGameMasterView {

	void CreateItemDatabase(ItemDatabase idb);
	void CreateDesert();
	void LoadDesert();
	void ResetOnDeportation();
	void ActivateDesert();
	void DeactivateDesert();
	void ActivateMainCamera();
	void CreateGliderGame();
	void DeactivateGlider();
	void DestroyGliderGame();
	void CreateTutorial();
	void DeactivateTutorial();
	void StopTutorial();
	void Reset();
}
