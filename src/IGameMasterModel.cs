/*
 * What the game's scripts see of GameMasterModel: the state, the game-wide models and databases,
 * the state change events, and every public menu and state method. GameMasterModel implements it.
 */
using System;

/// <summary>
/// Hands scripts one shared handle on the game master, which GetScripts.GetGameMasterModel returns.
/// GameStatusListener subscribes to all five events: a state change reaches HandleGameStateAll and
/// then the INTRO or GLIDER hook, while reset, prepare, new game and load reach Reset,
/// PrepareForGame, SetupNewGame and LoadGame.
/// </summary>
public interface IGameMasterModel {

	event EventHandler<GameStateEventArgs> GameStateChangedEvent;
	event Action ResetGameEvent;
	event Action PrepareGameEvent;
	event Action StartNewGameEvent;
	event Action LoadGameEvent;

	/// <summary>
	/// InputManager raises OnDesertClick only while this is MAP or TUTORIAL.
	/// </summary>
	GameMasterModel.GameStates GameState { get; }
	bool CanSwitchState { get; }
	/// <summary>
	/// Every world choice comes from its ReturnHash, and CurrentDesertNumber sets the plate count
	/// (desert 2 has 4 plates).
	/// </summary>
	GenerationManager GenerationManager { get; }
	StatsManager StatsManager { get; }
	ItemDatabase ItemDataBase { get; }
	/// <summary>
	/// GenerateDesertModel places each of PendingSequels on the map and then clears that list.
	/// </summary>
	QuestDatabase QuestDatabase { get; }
	Questlog QuestLog { get; }
	CityManagerModel CityManager { get; }
	bool IsTutorial { get; }
	bool IsDeportation { get; }
	bool IsGliderComplete { get; }
	bool IsGliderDead { get; }
	bool GameOverFlag { get; }
	float PlaythroughTime { get; }
	GameMasterModel.GameOverReason GameOverCause { get; }

	void SetUpGame();
	void CreateItemDataBase();
	void CreateQuestDatabase();
	CityManagerModel CreateCityManager(CityView cv);
	void RegisterForStateChange();

	void StartSplash();
	void StartMainMenu();
	void StartTutorial(bool isNewGame);
	void StopTutorial();
	void ContinueAfterTutorial();
	void StartGame();
	void ContinueGame();
	bool CanLoad();
	void DeleteSave();
	void SaveGame(bool canLoad);

	void StartDesert(GenerationManager.DesertType desertType);
	void StartDesertEvent();
	void StopDesertBreak();
	void StartPreGlider();
	void StartGliderGame();
	void StopGliderGame();
	void OnGliderStopped();
	void HideSecondaryMap();
	void StartPause();
	void StopPause();
	void StartInventory();
	void StopInventory();
	void StartCity();
	void StartDeportation();
	void StartFinalStage();
	void StartEnd();
	void StartGameOver(GameMasterModel.GameOverReason cause);
	void HideMapsCinematics();

	void GliderDied();
	void GliderHealed();

	void SetMockState(GameMasterModel.GameStates newState);
}
