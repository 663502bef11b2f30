/*
 * The saved game, written by SaveLoad with the BinaryFormatter, so it holds no Unity types.
 * RecordCurrentState takes a snapshot of the running game: play time, quest log, the six player
 * inventories, health, fractures and sickness, water, the world generation seed, desert number
 * and type, the used and pending quests, and the desert map (quest sites, clouds, harvesters,
 * patrols, hidden items, player pose). RecordCity keeps the stock of the shop the player left.
 * Inventories are lists of (itemValue, itemID) pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveFile {

	public static SaveFile current = new SaveFile();

	public bool canLoad;
	public float CurrentPlayTime;
	public List<StorySave> QuestLog = new List<StorySave>();

	public List<KeyValuePair<int, int>> MainInventory = new List<KeyValuePair<int, int>>();
	public List<KeyValuePair<int, int>> AmeliaInventory = new List<KeyValuePair<int, int>>();
	public List<KeyValuePair<int, int>> FranciscoInventory = new List<KeyValuePair<int, int>>();
	public List<KeyValuePair<int, int>> GliderWingInventory = new List<KeyValuePair<int, int>>();
	public List<KeyValuePair<int, int>> GliderBodyInventory = new List<KeyValuePair<int, int>>();
	public List<KeyValuePair<int, int>> GliderNetInventory = new List<KeyValuePair<int, int>>();
	public List<KeyValuePair<int, int>> CityShop = new List<KeyValuePair<int, int>>();

	public float HealthFrancisco;
	public float HealthAmelia;
	public float HealthGlider;
	public float CurrentWater;
	/// <summary>
	/// Key = fracture, Value = sick.
	/// </summary>
	public KeyValuePair<bool, bool> FractureSickFrancisco;
	public KeyValuePair<bool, bool> FractureSickAmelia;

	public int Seed;
	public int DesertNumber;
	public int DesertType;
	public List<int> UsedQuests = new List<int>();
	public List<int> PendingSequels = new List<int>();

	/// <summary>
	/// Quest ID and position of every quest site still on the map.
	/// </summary>
	public List<KeyValuePair<int, SerializedVector3>> QuestList = new List<KeyValuePair<int, SerializedVector3>>();
	/// <summary>
	/// Cloud prefab index and position of every cloud.
	/// </summary>
	public List<KeyValuePair<int, SerializedVector3>> CloudList = new List<KeyValuePair<int, SerializedVector3>>();
	public List<SerializedVector3> MapHarvesters = new List<SerializedVector3>();
	public List<SerializedVector3> PatrolList = new List<SerializedVector3>();
	/// <summary>
	/// Item IDs and position of every hidden item cache.
	/// </summary>
	public List<KeyValuePair<int[], SerializedVector3>> HiddenItemsList = new List<KeyValuePair<int[], SerializedVector3>>();
	/// <summary>
	/// Key = position, Value = euler angles.
	/// </summary>
	public KeyValuePair<SerializedVector3, SerializedVector3> playerPosRot;

	//-------------------------------------------------------------------------------------------------------
	public void RecordCurrentState(GameMasterModel gmm) {
		CurrentPlayTime = gmm.PlaythroughTime;
		QuestLog = new List<StorySave>(gmm.QuestLog.QuestList);

		StatsManager stats = gmm.StatsManager;
		InventoryManager inventories = stats.InventoryManager;
		MainInventory = RecordInventory(inventories.MainInventory);
		AmeliaInventory = RecordInventory(inventories.AmeliaInventory);
		FranciscoInventory = RecordInventory(inventories.FranciscoInventory);
		GliderWingInventory = RecordInventory(inventories.GliderWingInventory);
		GliderBodyInventory = RecordInventory(inventories.GliderBodyInventory);
		GliderNetInventory = RecordInventory(inventories.GliderNetInventory);

		HealthFrancisco = stats.HealthFrancisco.CurrentHealth;
		HealthAmelia = stats.HealthAmelia.CurrentHealth;
		HealthGlider = stats.HealthGlider.CurrentHealth;
		CurrentWater = stats.WaterManager.CurrentWater;
		FractureSickFrancisco = new KeyValuePair<bool, bool>(stats.HealthFrancisco.HasFracture, stats.HealthFrancisco.IsSick);
		FractureSickAmelia = new KeyValuePair<bool, bool>(stats.HealthAmelia.HasFracture, stats.HealthAmelia.IsSick);

		Seed = gmm.GenerationManager.Seed;
		DesertNumber = gmm.GenerationManager.CurrentDesertNumber;
		DesertType = (int)gmm.GenerationManager.CurrentDesertType;
		UsedQuests = new List<int>(gmm.QuestDatabase.UsedQuests);
		PendingSequels = new List<int>(gmm.QuestDatabase.PendingSequels);

		RecordDesert();
	}

	//-------------------------------------------------------------------------------------------------------
	public void RecordCity(Inventory shopInventory) {
		CityShop = RecordInventory(shopInventory);
	}

	//-------------------------------------------------------------------------------------------------------
	private List<KeyValuePair<int, int>> RecordInventory(Inventory inventory) {
		List<KeyValuePair<int, int>> items = new List<KeyValuePair<int, int>>();

		foreach (Item item in inventory.ItemsInInventory) {
			items.Add(new KeyValuePair<int, int>(item.itemValue, item.itemID));
		}
		return items;
	}

	//-------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Everything placed on the map is a child of the desert's GenerateDesertView; positions are
	/// those of the placed objects, as the view instantiates them again on load.
	/// </summary>
	private void RecordDesert() {
		QuestList = new List<KeyValuePair<int, SerializedVector3>>();
		CloudList = new List<KeyValuePair<int, SerializedVector3>>();
		MapHarvesters = new List<SerializedVector3>();
		PatrolList = new List<SerializedVector3>();
		HiddenItemsList = new List<KeyValuePair<int[], SerializedVector3>>();

		GenerateDesertView[] deserts = UnityEngine.Object.FindObjectsOfType(typeof(GenerateDesertView)) as GenerateDesertView[];
		if (deserts == null || deserts.Length == 0)
			return;

		Transform desert = deserts[0].transform;

		foreach (DesertEventTrigger trigger in desert.GetComponentsInChildren<DesertEventTrigger>()) {
			if (trigger.myQuest != null) {
				QuestList.Add(new KeyValuePair<int, SerializedVector3>(trigger.myQuest.questID, PlacedPosition(desert, trigger.transform)));
			}
		}

		foreach (CloudMovement cloud in desert.GetComponentsInChildren<CloudMovement>()) {
			CloudList.Add(new KeyValuePair<int, SerializedVector3>(cloud.CloudType, PlacedPosition(desert, cloud.transform)));
		}

		foreach (MapHarverserDrone harvester in desert.GetComponentsInChildren<MapHarverserDrone>()) {
			MapHarvesters.Add(PlacedPosition(desert, harvester.transform));
		}

		foreach (BorderPatrolView patrol in desert.GetComponentsInChildren<BorderPatrolView>()) {
			PatrolList.Add(PlacedPosition(desert, patrol.transform));
		}

		foreach (HiddenItem hiddenItem in desert.GetComponentsInChildren<HiddenItem>()) {
			HiddenItemsList.Add(new KeyValuePair<int[], SerializedVector3>(hiddenItem.items, PlacedPosition(desert, hiddenItem.transform)));
		}

		Transform player = deserts[0].playerTransform;
		playerPosRot = new KeyValuePair<SerializedVector3, SerializedVector3>(new SerializedVector3(player.position), new SerializedVector3(player.rotation.eulerAngles));
	}

	/// <summary>
	/// The position of the object directly under the desert that holds t.
	/// </summary>
	private SerializedVector3 PlacedPosition(Transform desert, Transform t) {
		while (t.parent != null && t.parent != desert) {
			t = t.parent;
		}
		return new SerializedVector3(t.position);
	}
}
