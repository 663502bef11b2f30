/*
 * The inventory screen of the INVENTORY state: the main backpack, Amelia's and Francisco's equipment
 * with their consumable slots (health panel) and the glider parts with its slot (glider panel). The
 * close button fades back to the state the inventory was opened from. Other screens show single
 * panels of it on top of themselves ("Extern"): the backpack in the shop and beside event loot, the
 * health panel at the healer. The close button is hidden then, since there is no INVENTORY state to
 * leave.
 */
using UnityEngine;

public class InventoryScreen : Interface {

	public GameObject mainInventoryPanel;
	public GameObject healthInventoryPanel;
	public GameObject gliderInventoryPanel;
	public GameObject closeButton;

	//-------------------------------------------------------------------------------------------------------
	public override void HandleGameStateAll (GameMasterModel.GameStates newState) {
		if (newState == GameMasterModel.GameStates.INVENTORY) {
			ShowPanels (true, true, true);
			closeButton.SetActive (true);
			Show ();
		} else {
			Hide ();
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public void Close () {
		SetVoidDelegate (new FadeDelegateVoid[] { gameMasterModel.StopInventory });
		FadeAndChangeState (false);
	}

	//-------------------------------------------------------------------------------------------------------
	public void ShowMainInventoryExtern (bool show) {
		ShowExtern ();
		ShowPanels (show, false, false);
	}

	//-------------------------------------------------------------------------------------------------------
	public void ShowHealthInventoryExtern (bool show) {
		ShowExtern ();
		ShowPanels (false, show, false);
	}

	//-------------------------------------------------------------------------------------------------------
	public void ShowInventoryFromEvent () {
		ShowExtern ();
		ShowPanels (true, false, false);
	}

	//-------------------------------------------------------------------------------------------------------
	public void HideFromExtern () {
		// The event and city screens hide on every state change, also on the way into INVENTORY,
		// where this screen has just been shown for its own state.
		if (gameMasterModel.GameState != GameMasterModel.GameStates.INVENTORY)
			Hide ();
	}

	//-------------------------------------------------------------------------------------------------------
	private void ShowExtern () {
		gameObject.SetActive (true);
		rectTransform.localPosition = Vector3.zero;
		closeButton.SetActive (false);
	}

	//-------------------------------------------------------------------------------------------------------
	private void ShowPanels (bool main, bool health, bool glider) {
		mainInventoryPanel.SetActive (main);
		healthInventoryPanel.SetActive (health);
		gliderInventoryPanel.SetActive (glider);
	}
}
