/*
 * Scene-wide input for the desert map: a tap or left click while the map or the tutorial is shown
 * raises OnDesertClick. Subscribers read the pointer themselves and drop clicks that hit the UI.
 */
using UnityEngine;
using System;

public class InputManager : MonoBehaviour {

	public static event Action OnDesertClick;

	private IGameMasterModel gameMasterModel;

	public void Update() {
		if (!Input.GetMouseButtonDown(0)) {
			return;
		}

		if (gameMasterModel == null) {
			gameMasterModel = GetScripts.GetGameMasterModel();
		}

		if (gameMasterModel.GameState == GameMasterModel.GameStates.MAP || gameMasterModel.GameState == GameMasterModel.GameStates.TUTORIAL) {
			if (OnDesertClick != null) {
				OnDesertClick();
			}
		}
	}
}
