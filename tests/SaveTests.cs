// Save and continue: the save file holds the running game, a new program continues it where it was,
// the shop left behind comes back at a deportation, and CanLoad follows the save and DeleteSave.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using States = GameMasterModel.GameStates;

public class SaveTests
{
	const string Buttons = "Canvas/EventScreen/Container/Buttons/";

	/// <summary>Stops the program and starts a new one on the same data folder. SaveFile.current is
	/// a static, so it is set back to what a new program starts with.</summary>
	static void Restart(Scene s)
	{
		string folder = Application.persistentDataPath;
		GameHost.Stop();
		SaveFile.current = new SaveFile();
		GameHost.Start(folder);
		s.Play("model StartMainMenu", "wait 1");
	}

	static Transform Desert { get { return GameObject.Find("Desert(Clone)").transform; } }

	static string At(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, " ({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z); }

	/// <summary>Everything on the map with what it holds: plates, quest sites, hidden items, clouds, harvesters, patrols.</summary>
	static List<string> Map()
	{
		var map = new List<string>();
		for (int i = 0; i < Desert.childCount; i++)
			if (Desert.GetChild(i).name.Contains("Plate"))
				map.Add(Desert.GetChild(i).name + At(Desert.GetChild(i).position));
		map.AddRange(Desert.GetComponentsInChildren<DesertEventTrigger>().Select(t => "quest " + t.myQuest.questID + At(t.transform.position)));
		map.AddRange(Desert.GetComponentsInChildren<HiddenItem>().Select(h => "items " + string.Join(",", h.items) + At(h.transform.position)));
		map.AddRange(Desert.GetComponentsInChildren<CloudMovement>().Select(c => "cloud " + c.CloudType + At(c.transform.position)));
		map.AddRange(Desert.GetComponentsInChildren<MapHarverserDrone>().Select(h => "harvester" + At(h.transform.position)));
		map.AddRange(Desert.GetComponentsInChildren<BorderPatrolView>().Select(p => "patrol" + At(p.transform.position)));
		map.Sort();
		return map;
	}

	/// <summary>The party, the six inventories, stats, the quest log and the world seed.</summary>
	static List<string> Party(Scene s)
	{
		StatsManager stats = s.Model.StatsManager;
		InventoryManager inv = stats.InventoryManager;
		Transform player = Desert.Find("Player");
		var party = new List<string> { At(player.position), "turned " + player.eulerAngles.y.ToString("F2", CultureInfo.InvariantCulture), "water " + stats.WaterManager.CurrentWater + "/" + stats.WaterManager.MaxWater };
		foreach (HealthManagerModel h in new[] { stats.HealthFrancisco, stats.HealthAmelia, stats.HealthGlider })
			party.Add("health " + h.CurrentHealth + "/" + h.MaxHealth + " fracture " + h.HasFracture + " sick " + h.IsSick);
		foreach (Inventory i in new[] { inv.MainInventory, inv.AmeliaInventory, inv.FranciscoInventory, inv.GliderWingInventory, inv.GliderBodyInventory, inv.GliderNetInventory })
			party.Add(i.inventoryType + ": " + string.Join(",", i.ItemsInInventory.Select(item => item.itemID)));
		party.Add("log " + string.Join(",", s.Model.QuestLog.QuestList.Select(q => q.QuestID + "/" + q.DecisionID)));
		GenerationManager generation = s.Model.GenerationManager;
		party.Add(generation.CurrentDesertType + " " + generation.CurrentDesertNumber + " " + generation.ReturnHash(1));
		return party;
	}

	[Fact]
	public void ANewProgramContinuesTheSavedGameWhereItWas()
	{
		using (var s = new Scene())
		{
			s.NewGame();
			// Only the farthest cloud stays, so that none drifts into the party and starts a flight.
			Transform player = Desert.Find("Player");
			foreach (CloudMovement cloud in Desert.GetComponentsInChildren<CloudMovement>().OrderBy(c => -Vector3.Distance(c.transform.position, player.position)).Skip(1))
				cloud.gameObject.SetActive(false);
			int sites = Desert.GetComponentsInChildren<DesertEventTrigger>().Length;

			// The nearest site gets quest 20 (its second answer gives a canteen, +20 max water); the others wait.
			DesertEventTrigger site = Desert.GetComponentsInChildren<DesertEventTrigger>().OrderBy(t => Vector3.Distance(t.transform.position, player.position)).First();
			foreach (DesertEventTrigger t in Desert.GetComponentsInChildren<DesertEventTrigger>())
				t.SetActive(t == site);
			site.SetQuest(20);
			string answered = At(site.transform.position);
			s.Play(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", site.transform.position.x, site.transform.position.z));
			for (int i = 0; i < 60 && s.Model.GameState != States.EVENT; i++)
				s.Play("wait 0.5");
			s.Play("click Canvas/EventScreen PlayerAnswer " + Buttons + "Option(Clone)", "click Canvas/EventScreen ButtonTakeItems", "wait 2", "tap 120 70", "wait 3");
			Assert.Equal(States.MAP, s.Model.GameState);

			// Water above the base maximum and Amelia's worn equipment come back only if the items load first.
			StatsManager stats = s.Model.StatsManager;
			stats.WaterManager.CurrentWater = 115f;
			stats.InventoryManager.AmeliaInventory.addItemToInventory(s.Model.ItemDataBase.ItemList.First(i => i.itemType == ItemType.EQUIPMENT_AMELIA && i.maxHealth > 0).itemID);
			stats.HealthFrancisco.SetFracture(true);
			stats.HealthAmelia.SetSickness(true);
			stats.HealthGlider.ChangeCurrentHealth(-3f);
			s.Model.SaveGame(true);
			List<string> map = Map(), party = Party(s);
			float time = ((GameMasterModel)s.Model).PlaythroughTime;
			Assert.Equal(sites - 1, map.Count(m => m.StartsWith("quest")));
			Assert.Contains("log 20/201", party);

			Restart(s);
			s.Play("model ContinueGame");
			Assert.Equal(States.MAP, s.Model.GameState);
			Assert.Equal(map, Map());
			Assert.DoesNotContain(map, m => m.StartsWith("quest") && m.EndsWith(answered));
			Assert.Equal(party, Party(s));
			Assert.Equal(time, ((GameMasterModel)s.Model).PlaythroughTime);

			// Back to the menu and on again in the same program: nothing is doubled.
			s.Play("wait 1", "click Canvas/DesertUI Pause", "wait 1", "model StartMainMenu", "wait 1");
			Assert.Equal(0, s.Model.GenerationManager.CurrentDesertNumber);
			s.Play("model ContinueGame");
			Assert.Equal(map, Map());
			Assert.Equal(party, Party(s));
		}
	}

	[Fact]
	public void TheSecondDesertContinuesWithItsHarvesterAndPatrolAndADeportationFindsTheSavedShop()
	{
		using (var s = new Scene())
		{
			s.NewGame();
			s.Play("key C", "wait 1");
			CityView city = ScriptPlayer.Find("Canvas/CityView").GetComponent<CityView>();
			List<int> shop = city.shopInventory.ItemsInInventory.Select(i => i.itemID).ToList();
			s.Play("click Canvas/CityView ButtonCityExits", "click Canvas/CityView ButtonDesert 1");
			// The map as saved: in the frame the desert is made, before anything on it moves.
			for (int i = 0; i < 200 && s.Model.GameState != States.MAP; i++)
				s.Play("wait 0.02");
			List<string> map = Map();
			Assert.Contains(map, m => m.StartsWith("harvester"));
			Assert.Contains(map, m => m.StartsWith("patrol"));

			Restart(s);
			s.Play("model ContinueGame");
			Assert.Equal(map, Map());
			Assert.Equal(2, s.Model.GenerationManager.CurrentDesertNumber);

			s.Play("wait 1", "model StartDeportation", "wait 1", "click Canvas/DeportationScreen ButtonDeportation", "wait 2");
			Assert.Equal(States.CITY, s.Model.GameState);
			Assert.Equal(shop, ScriptPlayer.Find("Canvas/CityView").GetComponent<CityView>().shopInventory.ItemsInInventory.Select(i => i.itemID));

			// Back in the same desert the old clouds are gone and the save holds only the new ones.
			s.Play("click Canvas/CityView ButtonCityExits", "click Canvas/CityView ButtonDesert 0", "wait 1");
			Assert.Equal(States.MAP, s.Model.GameState);
			Assert.Equal(GameObject.FindGameObjectsWithTag("Cloud").Length, SaveFile.current.CloudList.Count);
		}
	}

	[Fact]
	public void CanLoadOnlyWhileALoadableSaveExists()
	{
		using (var s = new Scene())
		{
			SaveFile.current = new SaveFile();
			s.Play("model CanLoad");
			s.NewGame();
			s.Play("model CanLoad", "model DeleteSave", "model CanLoad", "model SaveGame true", "model CanLoad");
			// A lost game is saved as one that cannot be continued.
			s.Play("model StartGameOver WATER", "model CanLoad");
			Assert.Equal(new[] { "False", "True", "False", "True", "False" },
				s.Output.ToString().Split('\n').Where(l => l.StartsWith("= ")).Select(l => l.Substring(2).Trim()));
		}
	}
}
