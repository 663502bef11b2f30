/*
 * Base of the plain classes that follow the game master's state. SetupGameStatusListener keeps the
 * model in gameMasterModel and subscribes to its events: a state change calls HandleGameStateAll
 * and then the hook of that state (INTRO, GLIDER), and the reset, prepare, new game and load events
 * call the matching virtual. All hooks do nothing here. The current state is not replayed.
 * TearDownGameStatusListener is safe at any time, also from a finalizer. GameStatusListenerMono is
 * the same contract for MonoBehaviours and shares Dispatch.
 */
using System;

public abstract class GameStatusListener {

	protected IGameMasterModel gameMasterModel;
	private IGameMasterModel subscribedModel;

	//-------------------------------------------------------------------------------------------------------
	public void SetupGameStatusListener(IGameMasterModel model) {
		TearDownGameStatusListener();
		gameMasterModel = model;

		if (model == null)
			return;

		subscribedModel = model;
		model.GameStateChangedEvent += OnGameStateChanged;
		model.ResetGameEvent += Reset;
		model.PrepareGameEvent += PrepareForGame;
		model.StartNewGameEvent += SetupNewGame;
		model.LoadGameEvent += LoadGame;
	}

	//-------------------------------------------------------------------------------------------------------
	public void TearDownGameStatusListener() {
		IGameMasterModel model = subscribedModel;

		if (model == null)
			return;

		subscribedModel = null;
		model.GameStateChangedEvent -= OnGameStateChanged;
		model.ResetGameEvent -= Reset;
		model.PrepareGameEvent -= PrepareForGame;
		model.StartNewGameEvent -= SetupNewGame;
		model.LoadGameEvent -= LoadGame;
	}

	//-------------------------------------------------------------------------------------------------------
	private void OnGameStateChanged(object sender, GameStateEventArgs e) {
		Dispatch(e.NewState, HandleGameStateAll, HandleGameStateIntro, HandleGameStateGlider);
	}

	/// <summary>
	/// Calls the hook for every state, then the hook of the new state if it has one.
	/// </summary>
	internal static void Dispatch(GameMasterModel.GameStates newState, Action<GameMasterModel.GameStates> all, Action intro, Action glider) {
		all(newState);

		if (newState == GameMasterModel.GameStates.INTRO) {
			intro();
		} else if (newState == GameMasterModel.GameStates.GLIDER) {
			glider();
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public virtual void HandleGameStateAll(GameMasterModel.GameStates newState) {
	}

	public virtual void HandleGameStateIntro() {
	}

	public virtual void HandleGameStateGlider() {
	}

	public virtual void Reset() {
	}

	public virtual void PrepareForGame() {
	}

	public virtual void SetupNewGame() {
	}

	public virtual void LoadGame() {
	}
}
