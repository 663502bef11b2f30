/*
 * The glider's stats: its health, the speed boost and the net range that glider parts add (the
 * StatsManager passes each part's gliderSpeed and gliderNet in and out as it is equipped), and
 * whether it is complete enough to fly. A new game starts with the first wing, body and net (item
 * names ending "_1") equipped. Not the GliderManagerView, which only swaps the meshes.
 */
using UnityEngine;

public class GliderManager {

	private const float BASE_HEALTH = 10.0f;
	private const float MAX_HEALTH = 30.0f;

	private IGameMasterModel gameMasterModel;

	public GliderManager (IGameMasterModel gameMasterModel) {
		this.gameMasterModel = gameMasterModel;
	}

	public HealthManagerModel GliderHealth { get; private set; }

	/// <summary>Fraction added to the base flight speed: 0.5 flies at 150 %.</summary>
	public float SpeedBoost { get; private set; }

	/// <summary>Fraction added to the size of the glider's net.</summary>
	public float NetRange { get; private set; }

	//-------------------------------------------------------------------------------------------------------
	public void PrepareGame () {
		GliderHealth = new HealthManagerModel (gameMasterModel.StatsManager, BASE_HEALTH, MAX_HEALTH, false);
	}

	//-------------------------------------------------------------------------------------------------------
	public void SetupNewGame () {
		InventoryManager inventories = gameMasterModel.StatsManager.InventoryManager;

		EquipStarterPart (inventories.GliderWingInventory, ItemType.GLIDER_WING);
		EquipStarterPart (inventories.GliderBodyInventory, ItemType.GLIDER_BODY);
		EquipStarterPart (inventories.GliderNetInventory, ItemType.GLIDER_NET);
	}

	//-------------------------------------------------------------------------------------------------------
	public void Reset () {
		GliderHealth.Reset ();
	}

	//-------------------------------------------------------------------------------------------------------
	public bool CheckIfCanFly () {
		InventoryManager inventories = gameMasterModel.StatsManager.InventoryManager;

		return inventories.GliderWingInventory.ItemsInInventory.Count > 0
			&& inventories.GliderBodyInventory.ItemsInInventory.Count > 0
			&& inventories.GliderNetInventory.ItemsInInventory.Count > 0;
	}

	//-------------------------------------------------------------------------------------------------------
	public void ChangeNetRange (float amount) {
		NetRange += amount;
	}

	//-------------------------------------------------------------------------------------------------------
	public void ChangeSpeedBoost (float amount) {
		SpeedBoost += amount;
	}

	//-------------------------------------------------------------------------------------------------------
	private void EquipStarterPart (Inventory inventory, ItemType partType) {
		foreach (Item item in gameMasterModel.ItemDataBase.ItemList) {
			if (item.itemType == partType && item.itemName.EndsWith ("_1")) {
				inventory.addItemToInventory (item.itemID);
				return;
			}
		}

		Debug.LogWarning ("No starter part of type " + partType);
	}
}
