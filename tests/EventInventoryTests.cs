// Quest events (answers, effects, rewards, conditions) and the inventory screen (equipment, consumables, glider parts, tooltip, drops).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test reaches the map with ToMap, then meets a quest through MeetQuest or opens the
/// inventory through OpenInventory; the quest and item IDs come from the game's data.
/// </summary>
public class EventInventoryTests
{
	const string Buttons = "Canvas/EventScreen/Container/Buttons/";
	const string Inv = "Canvas/InventoryScreen/";
	/// <summary>
	/// Item objects in these panels are named Item_ followed by the item ID, e.g. Item_17.
	/// </summary>
	const string Main = Inv + "MainPanel/MainInventory";

	static void ToMap(Scene s)
	{
		s.NewGame();
		s.Play("wait 1");
		// No cloud may drift into the party and start a glider flight on the way.
		foreach (CloudMovement cloud in (CloudMovement[])UnityEngine.Object.FindObjectsOfType(typeof(CloudMovement)))
			cloud.gameObject.SetActive(false);
	}

	/// <summary>Gives the nearest site the quest, turns the others off (one by the way may start first), walks in.</summary>
	static void MeetQuest(Scene s, int questID)
	{
		Vector3 player = ScriptPlayer.Find("Desert(Clone)/Player").transform.position;
		DesertEventTrigger nearest = null;
		foreach (DesertEventTrigger t in (DesertEventTrigger[])UnityEngine.Object.FindObjectsOfType(typeof(DesertEventTrigger)))
		{
			// The nearest site is switched off too; the assertion at the end shows that once
			// SetQuest has run it still starts the event.
			t.SetActive(false);
			if (nearest == null || Vector3.Distance(t.transform.position, player) < Vector3.Distance(nearest.transform.position, player))
				nearest = t;
		}
		nearest.SetQuest(questID);
		Vector3 at = nearest.transform.position;
		// The invariant culture keeps a dot as the decimal separator in the tap command on any
		// machine locale; the tap takes x and z, the ground plane.
		s.Play(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", at.x, at.z));
		// Polls every 0.5 s for at most 60 rounds, 30 s of game time, and stops as soon as the
		// event starts; the assertion after it fails if the walk took longer.
		for (int i = 0; i < 60 && s.Model.GameState != GameMasterModel.GameStates.EVENT; i++)
			s.Play("wait 0.5");
		Assert.Equal(GameMasterModel.GameStates.EVENT, s.Model.GameState);
	}

	static string Text(string path) { return ScriptPlayer.Find(path).GetComponentInChildren<Text>().text; }
	/// <summary>
	/// Relies on ScriptPlayer.Find throwing ArgumentException when the path leads to nothing, so
	/// any other exception still fails the test.
	/// </summary>
	static bool Active(string path) { try { ScriptPlayer.Find(path); return true; } catch (ArgumentException) { return false; } }
	static StatsManager Stats(Scene s) { return s.Model.StatsManager; }

	/// <summary>
	/// The IDs are added before the screen opens, so they appear on it; with no IDs the screen
	/// shows only what the party already holds.
	/// </summary>
	static void OpenInventory(Scene s, params int[] mainItems)
	{
		foreach (int id in mainItems)
			Stats(s).InventoryManager.MainInventory.addItemToInventory(id);
		s.Play("click Canvas/DesertUI Inventory", "wait 2");
		Assert.Equal(GameMasterModel.GameStates.INVENTORY, s.Model.GameState);
	}

	[Fact]
	public void AnswerAppliesEffectsLogsItAndOffersItsRewards()
	{
		using (var s = new Scene())
		{
			ToMap(s);
			MeetQuest(s, 20);
			// Quest 20's texts are compared as plain English, so these checks depend on the
			// language of the test data.
			Assert.Equal("An old well.", Text("Canvas/EventScreen/Container/Scroll/Text"));
			Assert.Equal("Lower the bucket", Text(Buttons + "Option"));
			Assert.Equal("Climb down", Text(Buttons + "Option(Clone)"));

			float water = Stats(s).WaterManager.CurrentWater, amelia = Stats(s).HealthAmelia.CurrentHealth;
			// Option(Clone) is the copy of the first option button, which makes it the second
			// answer.
			s.Play("click Canvas/EventScreen PlayerAnswer " + Buttons + "Option(Clone)", "wait 0.1");
			Assert.Equal("Amelia finds a canteen, scrapes her knee.", Text("Canvas/EventScreen/Container/Scroll/Text"));
			// Water is compared to one decimal because it keeps draining during the 0.1 s wait,
			// while health must match exactly.
			Assert.Equal(water - 5, Stats(s).WaterManager.CurrentWater, 1);
			Assert.Equal(amelia - 1, Stats(s).HealthAmelia.CurrentHealth);
			// Decision 201 is the outcome picked here, logged with its quest 20.
			Assert.True(s.Model.QuestLog.ContainsQuest(20) && s.Model.QuestLog.ContainsDecision(201));
			// The answer also queues quest 26 as a sequel.
			Assert.Contains(26, s.Model.QuestDatabase.PendingSequels);
			// The reward, item 12, shows in the event's own inventory until it is taken.
			Assert.True(Active("Canvas/EventScreen/Container/EventInventory/Item_12"));
			Assert.Equal("Take items", Text(Buttons + "TakeItems"));
		}
	}

	[Fact]
	public void TakingItemsMovesThemToMainAndACarriedContainerRaisesMaxWater()
	{
		using (var s = new Scene())
		{
			ToMap(s);
			MeetQuest(s, 20);
			s.Play("click Canvas/EventScreen PlayerAnswer " + Buttons + "Option(Clone)");
			float maxWater = Stats(s).WaterManager.MaxWater;
			// Taking the items also closes the event and returns to the map.
			s.Play("click Canvas/EventScreen ButtonTakeItems", "wait 2");
			Assert.Equal(GameMasterModel.GameStates.MAP, s.Model.GameState);
			Assert.True(Stats(s).InventoryManager.HasItem(12));
			// Carrying item 12 in main raises MaxWater by 20.
			Assert.Equal(maxWater + 20, Stats(s).WaterManager.MaxWater);
		}
	}

	[Fact]
	public void FullMainInventoryLeavesNoPlaceForRewards()
	{
		using (var s = new Scene())
		{
			ToMap(s);
			Inventory main = Stats(s).InventoryManager.MainInventory;
			// Main is filled with knives (32) until HasFreeSpace is false; the count checked later
			// shows that is 8 items.
			while (main.HasFreeSpace())
				main.addItemToInventory(32);
			MeetQuest(s, 21);
			Inventory loot = ScriptPlayer.Find("Canvas/EventScreen").GetComponent<EventScreen>().eventInventory;
			s.Play("click Canvas/EventScreen PlayerAnswer " + Buttons + "Option"); // two items
			// Both rewards go into the event inventory even though they cannot be taken.
			Assert.Equal(2, loot.ItemsInInventory.Count);
			Assert.False(ScriptPlayer.Find(Buttons + "TakeItems").GetComponent<Button>().interactable);
			Assert.Equal("No space", Text(Buttons + "TakeItems"));
			// Leaving without taking them discards the rewards: the event inventory is emptied and
			// main keeps its 8 items.
			s.Play("click Canvas/EventScreen HideEvent", "wait 2");
			Assert.Equal(GameMasterModel.GameStates.MAP, s.Model.GameState);
			Assert.Empty(loot.ItemsInInventory);
			Assert.Equal(8, main.ItemsInInventory.Count);
		}
	}

	[Fact]
	public void OnlyOutcomesWhoseConditionIsMetGetAButtonAndSpecialOnesTheSpecialButton()
	{
		using (var s = new Scene())
		{
			ToMap(s);
			// Decision 110 is logged before the event, so outcome 142's condition holds when the
			// buttons are built.
			s.Model.QuestLog.AddQuest(true, true, 11, 110);
			MeetQuest(s, 14); // 141 needs coins (absent), 142 decision 110 (made)
			Assert.Equal("Sneak around it", Text(Buttons + "Option"));
			Assert.Equal("Say Tomas sent you", Text(Buttons + "Special(Clone)"));
			Transform buttons = ScriptPlayer.Find(Buttons + "Special(Clone)").transform.parent;
			int specials = 0;
			// Counts the Special(Clone) buttons among the siblings, so a second special button
			// would fail the test.
			for (int i = 0; i < buttons.childCount; i++)
				if (buttons.GetChild(i).name == "Special(Clone)")
					specials++;
			Assert.Equal(1, specials);
		}
	}

	[Fact]
	public void RequirementCheckerRules()
	{
		using (var s = new Scene())
		{
			ToMap(s);
			StatsManager st = Stats(s);
			// Builds a one-condition EventRequirement and checks it against the current model; the
			// kinds other than WATER and HEALTH are passed MAX and 0 here.
			Func<BaseOutcome.EventState, int, StatsManager.MainCharacters, StatsManager.StatOperator, float, bool> met = (kind, id, who, op, v) =>
				RequirementChecker.IsConditionMet(new EventRequirement { eventCondition = kind, id = id, character = who, statOperator = op, value = v }, s.Model);
			var F = StatsManager.MainCharacters.FRANCISCO; var A = StatsManager.MainCharacters.AMELIA; var G = StatsManager.MainCharacters.GLIDER;
			var MAX = StatsManager.StatOperator.MAX;

			Assert.True(met(BaseOutcome.EventState.NONE, 0, F, MAX, 0));
			// Decision and quest conditions hold only once AddQuest has logged quest 11 with
			// decision 110.
			Assert.False(met(BaseOutcome.EventState.DECISION, 110, F, MAX, 0));
			Assert.False(met(BaseOutcome.EventState.QUEST, 11, F, MAX, 0));
			s.Model.QuestLog.AddQuest(true, true, 11, 110);
			Assert.True(met(BaseOutcome.EventState.DECISION, 110, F, MAX, 0));
			Assert.True(met(BaseOutcome.EventState.QUEST, 11, F, MAX, 0));

			// Item 33 is not held at first and only counts once it is added to main.
			Assert.False(met(BaseOutcome.EventState.ITEM, 33, F, MAX, 0));
			Assert.True(met(BaseOutcome.EventState.ITEM, 21, F, MAX, 0)); // the starter wing, in the glider's inventory
			st.InventoryManager.MainInventory.addItemToInventory(33);
			Assert.True(met(BaseOutcome.EventState.ITEM, 33, F, MAX, 0));

			float water = st.WaterManager.CurrentWater;
			// BIGGER and SMALLER compare the current water with the value: water above water - 1
			// holds, water below it does not.
			Assert.True(met(BaseOutcome.EventState.WATER, 0, F, StatsManager.StatOperator.BIGGER, water - 1));
			Assert.False(met(BaseOutcome.EventState.WATER, 0, F, StatsManager.StatOperator.SMALLER, water - 1));
			// MAX on water holds exactly when the water is at its maximum, so the expected result
			// is computed rather than fixed.
			Assert.Equal(water >= st.WaterManager.MaxWater, met(BaseOutcome.EventState.WATER, 0, F, MAX, 0));
			Assert.True(met(BaseOutcome.EventState.HEALTH, 0, A, MAX, 0));
			// Losing 2 puts Amelia below her maximum, so MAX fails and SMALLER than MaxHealth
			// holds.
			st.HealthAmelia.ChangeCurrentHealth(-2);
			Assert.False(met(BaseOutcome.EventState.HEALTH, 0, A, MAX, 0));
			Assert.True(met(BaseOutcome.EventState.HEALTH, 0, A, StatsManager.StatOperator.SMALLER, st.HealthAmelia.MaxHealth));
			Assert.True(met(BaseOutcome.EventState.HEALTH, 0, F, MAX, 0));
			st.HealthAmelia.SetSickness(true);
			st.HealthFrancisco.SetFracture(true);
			Assert.True(met(BaseOutcome.EventState.SICK, 0, A, MAX, 0));
			Assert.False(met(BaseOutcome.EventState.SICK, 0, F, MAX, 0));
			Assert.True(met(BaseOutcome.EventState.SICK, 0, G, MAX, 0)); // glider: either traveller
			Assert.True(met(BaseOutcome.EventState.FRACTURE, 0, F, MAX, 0));
			Assert.False(met(BaseOutcome.EventState.FRACTURE, 0, A, MAX, 0));
			Assert.True(met(BaseOutcome.EventState.ESCORT, 0, F, MAX, 0)); // nobody escorts yet
			// With nobody escorted, ESCORT naming a person (DIEGO) fails, while the plain check
			// above holds.
			Assert.False(RequirementChecker.IsConditionMet(new EventRequirement { eventCondition = BaseOutcome.EventState.ESCORT, person = StatsManager.Persons.DIEGO }, s.Model));
		}
	}

	[Fact]
	public void EquipmentChangesMaxHealthAndRows()
	{
		using (var s = new Scene())
		{
			ToMap(s);
			WaterManagerModel water = Stats(s).WaterManager;
			// Measures the water used during one second on the map; plain is the baseline before
			// any equipment.
			Func<float> standing = () => { float before = water.CurrentWater; s.Play("wait 1"); return before - water.CurrentWater; };
			float plain = standing();
			OpenInventory(s, 17, 14);
			Inventory main = Stats(s).InventoryManager.MainInventory;
			Assert.True(main.HasSpaceFor(10)); // a backpack adds a row of four
			// Four rows at most: of three backpacks, two keep all four when one is dropped.
			main.addItemToInventory(14);
			main.addItemToInventory(14);
			Stats(s).InventoryManager.DeleteItem(14);
			// HasSpaceFor(16 - count) checks that the free places fill up to 16 places, four rows
			// of four.
			Assert.True(main.HasSpaceFor(16 - main.ItemsInInventory.Count));
			float max = Stats(s).HealthAmelia.MaxHealth;
			// Dragging item 17 onto Amelia's inventory equips it and adds 3 to her maximum health;
			// dragging it back to main takes the 3 away.
			s.Play("drag " + Main + "/Item_17 " + Inv + "HealthPanel/AmeliaInventory");
			Assert.Equal(max + 3, Stats(s).HealthAmelia.MaxHealth);
			Assert.True(Active(Inv + "HealthPanel/AmeliaInventory/Item_17"));
			s.Play("drag " + Inv + "HealthPanel/AmeliaInventory/Item_17 " + Main);
			Assert.Equal(max, Stats(s).HealthAmelia.MaxHealth);
			// Sandals moved to Amelia and back, then taken off: the water use is as before.
			main.addItemToInventory(15);
			s.Play("drag " + Main + "/Item_15 " + Inv + "HealthPanel/AmeliaInventory", "drag " + Inv + "HealthPanel/AmeliaInventory/Item_15 " + Main);
			Stats(s).InventoryManager.DeleteItem(15);
			s.Play("click Canvas/InventoryScreen Close", "wait 2");
			Assert.Equal(GameMasterModel.GameStates.MAP, s.Model.GameState);
			// Compared to four decimals so that small timing differences between the two waits do
			// not matter.
			Assert.Equal(plain, standing(), 4);
		}
	}

	[Fact]
	public void ConsumableOnFranciscosSlotIsUsedUpOnHim()
	{
		using (var s = new Scene())
		{
			ToMap(s);
			HealthManagerModel francisco = Stats(s).HealthFrancisco;
			// Francisco is hurt and sick first, so both item 2's healing and item 6's cure have
			// something to show.
			francisco.ChangeCurrentHealth(-5);
			francisco.SetSickness(true);
			OpenInventory(s, 2, 6, 32);
			float health = francisco.CurrentHealth;
			s.Play("drag " + Main + "/Item_2 " + Inv + "HealthPanel/FranciscoSlot");
			// Item 2 heals 2.
			Assert.Equal(health + 2, francisco.CurrentHealth);
			s.Play("drag " + Main + "/Item_6 " + Inv + "HealthPanel/FranciscoSlot");
			Assert.False(francisco.IsSick);
			s.Play("drag " + Main + "/Item_32 " + Inv + "HealthPanel/FranciscoSlot", "wait 0.1");
			// Both used items are gone from every inventory.
			Assert.False(Stats(s).InventoryManager.HasItem(2) || Stats(s).InventoryManager.HasItem(6));
			Assert.True(Active(Main + "/Item_32")); // a knife does nothing and stays
		}
	}

	[Fact]
	public void GliderPartsSetMeshHealthAndFlight()
	{
		using (var s = new Scene())
		{
			ToMap(s);
			GliderManager glider = Stats(s).GliderManager;
			// The starting glider already holds its parts and can fly.
			Assert.True(glider.CheckIfCanFly());
			Assert.Equal(0.2f, glider.SpeedBoost, 3); // starter wing 0.1 + engine 0.1
			Assert.Equal(1f, glider.NetRange);
			float max = glider.GliderHealth.MaxHealth;
			OpenInventory(s, 22);
			s.Play("drag " + Main + "/Item_22 " + Inv + "GliderPanel/GliderWingInventory"); // full: refused
			Assert.True(Active(Main + "/Item_22"));
			// Taking out the starter wing grounds the glider and costs 10 maximum health; item 22
			// then ends 10 above the start, so it gives 20 where the starter wing gave 10.
			s.Play("drag " + Inv + "GliderPanel/GliderWingInventory/Item_21 " + Main);
			Assert.False(glider.CheckIfCanFly());
			Assert.Equal(max - 10, glider.GliderHealth.MaxHealth);
			s.Play("drag " + Main + "/Item_22 " + Inv + "GliderPanel/GliderWingInventory", "wait 0.1");
			Assert.Equal(max + 10, glider.GliderHealth.MaxHealth);
			// Leaving the inventory through the model makes the desert's glider show Wing_2 and
			// hide Wing_1.
			s.Play("model StopInventory", "wait 2");
			Assert.Equal(GameMasterModel.GameStates.MAP, s.Model.GameState);
			Assert.True(Active("Desert(Clone)/Glider/Wing_2"));
			Assert.False(Active("Desert(Clone)/Glider/Wing_1"));
		}
	}

	[Fact]
	public void TooltipShowsLocalizedNameAndDescription()
	{
		using (var s = new Scene())
		{
			ToMap(s);
			OpenInventory(s);
			// A first click opens the tooltip on the item; a second click on the same item closes
			// it.
			s.Play("click " + Inv + "GliderPanel/GliderWingInventory/Item_21 OnPointerClick");
			Assert.Equal("Canvas wing", Text("Canvas/Tooltip/Name"));
			Assert.Equal("A simple glider wing.", Text("Canvas/Tooltip/Description"));
			// The tooltip is placed at the clicked item's position.
			Assert.Equal(ScriptPlayer.Find(Inv + "GliderPanel/GliderWingInventory/Item_21").transform.position, ScriptPlayer.Find("Canvas/Tooltip").transform.position);
			s.Play("click " + Inv + "GliderPanel/GliderWingInventory/Item_21 OnPointerClick");
			Assert.False(Active("Canvas/Tooltip/Name"));
		}
	}

	[Fact]
	public void DropsOnlyMoveItemsWhereTheyFitAndHaveRoom()
	{
		using (var s = new Scene())
		{
			ToMap(s);
			OpenInventory(s, 17, 18, 19, 20, 32);
			string amelia = Inv + "HealthPanel/AmeliaInventory", francisco = Inv + "HealthPanel/FranciscoInventory";
			int changes = 0;
			// Counts the change events of Amelia's inventory to tell accepted drops from refused
			// ones.
			Stats(s).InventoryManager.AmeliaInventory.InventoryChanged += () => changes++;
			// Four drops that must be refused: 18 on Amelia, 17 on Francisco, and the knife on
			// Amelia and on the glider body; none fires the event.
			s.Play("drag " + Main + "/Item_18 " + amelia, "drag " + Main + "/Item_17 " + francisco, "drag " + Main + "/Item_32 " + amelia,
				"drag " + Main + "/Item_32 " + Inv + "GliderPanel/GliderBodyInventory");
			Assert.Equal(0, changes);
			// 17 and 19 fit Amelia and fill her two places, so 20 is refused and two changes are
			// counted.
			s.Play("drag " + Main + "/Item_17 " + amelia, "drag " + Main + "/Item_19 " + amelia, "drag " + Main + "/Item_20 " + amelia);
			Assert.Equal(2, changes);
			Assert.True(Active(Main + "/Item_20")); // Amelia's two places are taken
			s.Play("drag " + Main + "/Item_18 " + francisco);
			Assert.True(Active(francisco + "/Item_18"));
			// Of the five items added, 17, 19 and 18 have moved out, leaving 20 and the knife.
			Assert.Equal(2, Stats(s).InventoryManager.MainInventory.ItemsInInventory.Count);
		}
	}
}
