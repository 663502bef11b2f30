// The endings: game over (its cause, quest 88's outcome, the story), the final stage's panels and
// EndGameModel's rules, no game over in the tutorial.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using States = GameMasterModel.GameStates;

/// <summary>
/// Each test builds its own Scene in a using block and disposes it at the end; the helpers below
/// read the model through s.Model and the UI through ScriptPlayer.Find and GameObject.Find.
/// </summary>
public class EndingTests
{
	static StatsManager Stats(Scene s) { return s.Model.StatsManager; }
	static Quest Quest88(Scene s) { return s.Model.QuestDatabase.QuestByID(88); }
	/// <summary>
	/// Reads the first Text component on the object at the path or under it, so the path may name a
	/// panel whose label is a child.
	/// </summary>
	static string Text(string path) { return ScriptPlayer.Find(path).GetComponentInChildren<Text>().text; }
	/// <summary>
	/// GameObject.Find returns only active objects, so false means the object is inactive or
	/// absent, and the two cases are not told apart.
	/// </summary>
	static bool Active(string path) { return GameObject.Find(path) != null; }

	/// <summary>
	/// Builds the expected story: each log entry followed by a blank line, e.g. Story("a", "b")
	/// gives "a\n\nb\n\n".
	/// </summary>
	static string Story(params string[] lines) { return string.Concat(lines.Select(l => l + "\n\n")); }

	/// <summary>The game over screen shows the cause's text; its button leads to the story, whose button to the menu.</summary>
	static void GameOverToMainMenu(Scene s, string textKey, string story)
	{
		Assert.Equal(States.GAMEOVER, s.Model.GameState);
		Assert.Equal(LocalizationManager.GetText(textKey), Text("Canvas/GameOverScreen/Text"));
		// The background is picked by desert type: its name ends with the enum's integer value.
		Assert.True(Active("Backgrounds/GameOverBackground" + (int)s.Model.GenerationManager.CurrentDesertType));
		// The wait gives the transition time, so StoryToMainMenu only checks once the state has
		// become END.
		s.Play("click Canvas/GameOverScreen ButtonGoToMainMenu", "wait 2");
		StoryToMainMenu(s, story);
	}

	/// <summary>END shows the story; its button leads to the menu.</summary>
	static void StoryToMainMenu(Scene s, string story)
	{
		Assert.Equal(States.END, s.Model.GameState);
		// The screen text and a fresh WriteStory call are both compared with the same expected
		// string, so the end screen must show exactly what the log writes.
		Assert.Equal(story, Text("Canvas/EndScreen/Container/Scroll/Text"));
		Assert.Equal(story, s.Model.QuestLog.WriteStory()); // written anew, not appended
		s.Play("click Canvas/EndScreen ButtonEndTheEnd", "wait 2");
		Assert.Equal(States.MAINMENU, s.Model.GameState);
	}

	[Fact]
	public void HealthAtZeroOrTheHarvesterEndTheGameWithTheirCauseAndAFreshStoryEachGame()
	{
		using (var s = new Scene())
		{
			s.NewGame();
			// Health is driven down by 100 so it reaches zero; the wait lets the model react and
			// switch to GAMEOVER.
			Stats(s).HealthFrancisco.ChangeCurrentHealth(-100f);
			s.Play("wait 2");
			Assert.Equal(GameMasterModel.GameOverReason.FRANCISCO, s.Model.GameOverCause);
			// The expected story is quest 88's text plus its outcome at index 2, the entry for
			// Francisco's game over; the cause picks the outcome by its index in outcomes.
			GameOverToMainMenu(s, "S_GAMEOVER_FRANCIS", Story(Quest88(s).questLogText, Quest88(s).outcomes[2].questLogText));

			// The next game's story starts empty; in desert 2 the map harvester reaching the party ends it by Amelia.
			s.Play("model StartGame", "wait 1");
			// Three presses of the intro's next button reach the map of desert 1.
			for (int i = 0; i < 3; i++)
				s.Play("click Canvas/IntroScreen NextButton", "wait 1");
			// The C key puts the party in the city (as in FlowTests' cheat test); leaving through
			// the first desert button loads the next desert, here desert 2.
			s.Play("key C", "wait 1", "click Canvas/CityView ButtonCityExits", "click Canvas/CityView ButtonDesert 1", "wait 2");
			// FindObjectOfType returns a single drone; if desert 2 had none, .transform would fail
			// here.
			Transform harvester = ((MapHarverserDrone)UnityEngine.Object.FindObjectOfType(typeof(MapHarverserDrone))).transform;
			Assert.Equal(States.MAP, s.Model.GameState);
			// Disabling the drone's script keeps it from moving itself, so the harvester stays
			// where the next line puts it.
			harvester.GetComponent<MapHarverserDrone>().enabled = false;
			// Placed 5 units above the player, so only the height separates them; the wait then
			// lets the game register the meeting.
			harvester.position = ScriptPlayer.Find("Desert(Clone)/Player").transform.position + new Vector3(0f, 5f, 0f);
			s.Play("wait 2");
			Assert.Equal(GameMasterModel.GameOverReason.AMELIA, s.Model.GameOverCause);
			GameOverToMainMenu(s, "S_GAMEOVER_AMELIA", Story(Quest88(s).questLogText, Quest88(s).outcomes[1].questLogText));
		}
	}

	[Fact]
	public void WaterRunningOutInAnEventEndsTheGameOnlyWhenTheEventIsLeft()
	{
		using (var s = new Scene())
		{
			s.NewGame();
			// Clouds are put away so the walk to the site is not interrupted.
			Scene.PutAway(typeof(CloudMovement));
			Transform player = ScriptPlayer.Find("Desert(Clone)/Player").transform;
			DesertEventTrigger[] sites = UnityEngine.Object.FindObjectsOfType(typeof(DesertEventTrigger)).Cast<DesertEventTrigger>().ToArray();
			// Every site is switched off so none fires on the way; the nearest is then given quest
			// 31, and walking into it starts the event.
			foreach (DesertEventTrigger site in sites)
				site.SetActive(false);
			// Sorting by distance and taking First picks the closest site; First throws if the
			// desert has no sites.
			DesertEventTrigger nearest = sites.OrderBy(t => Vector3.Distance(t.transform.position, player.position)).First();
			nearest.SetQuest(31);
			s.WalkTo(nearest.transform, States.EVENT);

			// Water is set to 5 before answering, and the first option uses it up, so the answer
			// raises GameOverFlag while the state stays EVENT.
			s.SetWater(5f);
			s.Play("click Canvas/EventScreen PlayerAnswer Canvas/EventScreen/Container/Buttons/Option", "wait 2");
			Assert.Equal(States.EVENT, s.Model.GameState);
			Assert.True(s.Model.GameOverFlag);
			// The flag is set, but the game over screen is held back while the event screen is
			// still open.
			Assert.False(Active("Canvas/GameOverScreen"));

			// Hiding the event is the point where the flag turns into the WATER game over.
			s.Play("click Canvas/EventScreen HideEvent", "wait 2");
			Assert.Equal(GameMasterModel.GameOverReason.WATER, s.Model.GameOverCause);
			Quest traveller = s.Model.QuestDatabase.QuestByID(31);
			// The story keeps log order: quest 31 with its first outcome, then quest 88 with its
			// outcome at index 0 for water.
			GameOverToMainMenu(s, "S_GAMEOVER_WATER", Story(traveller.questLogText, traveller.outcomes[0].questLogText,
				Quest88(s).questLogText, Quest88(s).outcomes[0].questLogText));
		}
	}

	[Fact]
	public void TheCityOfDesertFiveStartsTheFinalStageWhosePanelsLeadToTheStory()
	{
		using (var s = new Scene())
		{
			s.NewGame();
			// Four trips through the city from desert 1 reach desert 5.
			for (int i = 0; i < 4; i++)
				s.Play("key C", "wait 1", "click Canvas/CityView ButtonCityExits", "click Canvas/CityView ButtonDesert 1", "wait 2");
			Assert.Equal(5, s.Model.GenerationManager.CurrentDesertNumber);
			// Tomas was taken along; Francisco has a passport and a visa.
			s.Model.QuestLog.AddQuest(true, true, 11, 110);
			Stats(s).InventoryManager.MainInventory.addItemToInventory(48);
			Stats(s).InventoryManager.MainInventory.addItemToInventory(50);
			// Clouds, event sites, harvester drones and border patrols are put away, so only the
			// city trigger can change the state during the walk.
			Scene.PutAway(typeof(CloudMovement), typeof(DesertEventTrigger), typeof(MapHarverserDrone), typeof(BorderPatrolView));
			// In desert 5 the city trigger leads to END_GAME instead of CITY.
			s.WalkTo(((CityTrigger)UnityEngine.Object.FindObjectOfType(typeof(CityTrigger))).transform, States.END_GAME);

			// A story taller than the screen: the end screen's scroll text then takes the scroll's width.
			RectTransform container = (RectTransform)GameObject.Find("Canvas").transform.Find("EndScreen/Container");
			// The container is set to 800 by 800 so the story overflows it.
			container.sizeDelta = new Vector2(800f, 800f);
			EndGameView view = ScriptPlayer.Find("Canvas/EndGameView").GetComponent<EndGameView>();
			// The expected panels in order: each names the UI index that must be the only one
			// active and the influence icons shown with it; the last panel, 8, shows none.
			var panels = new[] {
				new { ui = 1, icons = new[] { "GLIDERSPEED", "GLIDERHEALTH" } },
				new { ui = 9, icons = new[] { "QUEST" } },
				new { ui = 3, icons = new[] { "HEALTH", "QUEST" } },
				new { ui = 11, icons = new[] { "ITEMS" } },
				new { ui = 8, icons = new string[0] } };
			foreach (var panel in panels)
			{
				for (int press = 0; press < 4; press++)
				{
					// Lists the indices of all active UIs and expects exactly one, the panel's
					// own.
					Assert.Equal(new[] { panel.ui }, Enumerable.Range(0, view.UIs.Length).Where(i => view.UIs[i].activeSelf));
					Assert.True(view.dioramas[panel.ui].activeSelf);
					// Each panel's text is the localized string S_END_ followed by its index, e.g.
					// S_END_9 for panel 9.
					Assert.Equal(LocalizationManager.GetText("S_END_" + panel.ui), Text("Canvas/EndGameView/End" + panel.ui));
					// Icons are compared by name after sorting, so their order in influenceIcons
					// does not matter.
					Assert.Equal(panel.icons.OrderBy(n => n), view.influenceIcons.Where(o => o.activeSelf).Select(o => o.name).OrderBy(n => n));
					// Three presses scroll the text down, the fourth moves on.
					Assert.Equal(1f - 0.3f * press, view.scrollRect.verticalNormalizedPosition, 3);
					// Press 0 expects position 1, press 1 0.7, press 2 0.4, press 3 0.1; the click
					// after the fourth check opens the next panel, and after panel 8 it leads to
					// the story.
					s.Play("click Canvas/EndGameView ButtonNextPanel");
				}
			}
			s.Play("wait 2");
			// Once the last panel is left and the wait is over, the story text is 760 wide.
			Assert.Equal(760f, ((RectTransform)container.Find("Scroll/Text")).sizeDelta.x);
			Quest tomas = s.Model.QuestDatabase.QuestByID(11);
			// The final stage's story ends with quest 88's outcome at index 3, after Tomas' quest.
			StoryToMainMenu(s, Story(tomas.questLogText, tomas.outcomes[0].questLogText, Quest88(s).questLogText, Quest88(s).outcomes[3].questLogText));
		}
	}

	[Fact]
	public void EndGameModelPicksPanelsFromGliderHealthItemsAndTomas()
	{
		using (var s = new Scene())
		{
			s.NewGame();
			StatsManager st = Stats(s);
			Inventory main = st.InventoryManager.MainInventory;
			List<StorySave> log = s.Model.QuestLog.QuestList;
			// A new EndGameModel is built on each call, so every check sees the current stats,
			// inventories and log.
			Func<KeyValuePair<int, int[]>[]> screens = () => new EndGameModel(s.Model).CalculateScreens();
			Func<int[]> keys = () => screens().Select(p => p.Key).ToArray();
			// Reads the ending from the log: the index in quest 88's outcomes of the outcome
			// matching the last logged decision, so CalculateScreens must have logged that
			// decision, which is why screens or keys is always called first.
			Func<int> ending = () => Array.FindIndex(Quest88(s).outcomes, o => o.outcomeID == log.Last().DecisionID);

			// Full water carries Francisco (15 + 100/10 >= 25); 90 does not.
			s.SetWater(100f);
			KeyValuePair<int, int[]>[] all = screens();
			Assert.Equal(new[] { 1, 3, 5, 8 }, all.Select(p => p.Key));
			Assert.Equal(3, ending());
			Assert.Equal(new[] { 0, 1 }, all[0].Value);
			Assert.Equal(new[] { 2, 5 }, all[2].Value);
			// At 90 the sum is 15 + 90/10 = 24, one short of 25, so panels 4 and 7 replace 5 and 8
			// and the ending moves from index 3 to 4.
			s.SetWater(90f);
			Assert.Equal(new[] { 1, 3, 4, 7 }, keys());
			Assert.Equal(4, ending());
			// Passport or visa card, each only with the visa.
			main.addItemToInventory(48);
			Assert.Equal(new[] { 1, 3, 4, 7 }, keys());
			// With passport 48 and visa 50 both held, panel 11 replaces 4 and the list ends at 8
			// again.
			main.addItemToInventory(50);
			Assert.Equal(new[] { 1, 3, 11, 8 }, keys());
			main.DeleteItemOfType(s.Model.ItemDataBase.getItemByID(48));
			// With the passport gone, item 26 with the visa still gives panel 11.
			main.addItemToInventory(26);
			Assert.Equal(new[] { 1, 3, 11, 8 }, keys());

			// A sick Amelia (10 - 5) fails; Tomas' bonus carries her, with his panel and the quest icon.
			st.HealthAmelia.SetSickness(true);
			st.HealthAmelia.CurrentHealth = 10f; // the sickness' first bite
			// Her failure cuts the list short at 1, 2, 6, and the ending moves to index 5.
			Assert.Equal(new[] { 1, 2, 6 }, keys());
			Assert.Equal(5, ending());
			// Logging Tomas' decision adds panel 9 after panel 1 and lets the list reach 8 again.
			s.Model.QuestLog.AddQuest(true, true, 11, 110);
			all = screens();
			Assert.Equal(new[] { 1, 9, 3, 11, 8 }, all.Select(p => p.Key));
			Assert.Equal(new[] { 2, 3, 8 }, all[2].Value);

			// The glider needs 40 from its health and speed (50 + boost * 50 - 30) and all three parts.
			st.GliderManager.GliderHealth.CurrentHealth = 19f - st.GliderManager.SpeedBoost * 50f;
			Assert.Equal(new[] { 0, 6 }, keys());
			// If the boost rises by 0.1, the speed term grows by 0.1 * 50 = 5, to 44, and the
			// glider passes again.
			st.GliderManager.ChangeSpeedBoost(0.1f);
			Assert.Equal(new[] { 1, 9, 3, 11, 8 }, keys());
			// Emptying the glider's net inventory removes one of the three parts, which fails the
			// glider even with enough points.
			st.InventoryManager.GliderNetInventory.deleteAllItems();
			Assert.Equal(new[] { 0, 6 }, keys());
			Assert.Equal(5, ending());
			// The glove gets the glider and Amelia through; Francisco's own outcome then ends it.
			main.addItemToInventory(47);
			Assert.Equal(new[] { 0, 10, 8 }, keys());
			// Deleting every main item removes the glove, and the failure returns.
			main.deleteAllItems();
			Assert.Equal(new[] { 0, 6 }, keys());
		}
	}

	[Fact]
	public void NothingEndsTheTutorial()
	{
		using (var s = new Scene())
		{
			// false makes the tutorial lead back to the main menu when it ends, as
			// TutorialEndsAtItsCityGate checks.
			s.Play("wait 1", "model StartMainMenu", "wait 1", "model StartTutorial false", "wait 2");
			Assert.Equal(States.TUTORIAL, s.Model.GameState);
			// Empty water and both travellers down by 100 would each end a normal game; in the
			// tutorial none of them does.
			s.SetWater(0f);
			Stats(s).HealthAmelia.ChangeCurrentHealth(-100f);
			Stats(s).HealthFrancisco.ChangeCurrentHealth(-100f);
			s.Play("wait 2");
			Assert.Equal(States.TUTORIAL, s.Model.GameState);
			Assert.False(s.Model.GameOverFlag);
			Assert.Equal(GameMasterModel.GameOverReason.NONE, s.Model.GameOverCause);
			Assert.False(Active("Canvas/GameOverScreen"));
		}
	}
}
