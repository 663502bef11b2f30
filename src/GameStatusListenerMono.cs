/*
 * The GameStatusListener contract for MonoBehaviours: SetupGameStatusListener keeps the model in
 * gameMasterModel and subscribes to its events, state changes go through GameStatusListener.Dispatch
 * to HandleGameStateAll and the hook of that state, and the reset, prepare, new game and load events
 * call the matching virtual. All hooks do nothing here. Subclasses call setup and teardown from
 * their own Unity messages.
 */
using System;
using UnityEngine;

public class GameStatusListenerMono : MonoBehaviour {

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
		GameStatusListener.Dispatch(e.NewState, HandleGameStateAll, HandleGameStateIntro, HandleGameStateGlider);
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
