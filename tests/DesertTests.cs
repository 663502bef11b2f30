// The desert map: generation, walking and water, clouds, the map harvester, the scout bird and
// hidden items, and the per-game hash. Positions are random per game, so they are read from the scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs each scenario in a fresh Scene: a new game, scripted input through Play (taps, clicks,
/// keys, waits) or single Host.Step frames, then assertions on the model and on objects under the
/// generated Desert(Clone). Helpers select that desert's direct children by name prefix and reach
/// its GenerateDesertView, whose player transform and obstacle check the tests use. Before waiting,
/// tests that must not be disturbed destroy clouds or the patrol, or disable the player's
/// controller.
/// </summary>
public class DesertTests
{
	/// <summary>
	/// Only direct children of the desert are looked at, matched by the start of their names, so a
	/// clone such as SandPlate(Clone) matches its base name; a Desert(Clone) must exist in the
	/// scene.
	/// </summary>
	static List<Transform> Children(string prefix)
	{
		Transform desert = GameObject.Find("Desert(Clone)").transform;
		var result = new List<Transform>();
		for (int i = 0; i < desert.childCount; i++)
			if (desert.GetChild(i).name.StartsWith(prefix))
				result.Add(desert.GetChild(i));
		return result;
	}

	/// <summary>
	/// Looked up again on each access, so it follows whichever desert the current game has
	/// generated.
	/// </summary>
	static GenerateDesertView View { get { return GameObject.Find("Desert(Clone)").GetComponent<GenerateDesertView>(); } }

	static Transform Player { get { return View.playerTransform; } }

	/// <summary>Keeps drifting clouds from meeting the party in tests about something else.</summary>
	static void RemoveClouds()
	{
		foreach (GameObject cloud in GameObject.FindGameObjectsWithTag("Cloud"))
			Object.DestroyImmediate(cloud);
	}

	static bool Free(Transform t)
	{
		// The height is dropped to y = 0 before the view's obstacle check, and the assertions
		// below read true as a free spot.
		return View.CheckObstacles(new Vector3(t.position.x, 0f, t.position.z));
	}

	[Fact]
	public void SecondDesertIsLaidOutBetweenStartAndEndWithNothingOnObstacles()
	{
		using (var scene = new Scene())
		{
			scene.NewGame();
			// A new game starts in desert 1; the cheat key and desert exit then lead to desert 2.
			Assert.Equal(1, scene.Model.GenerationManager.CurrentDesertNumber);
			Assert.Empty(Children("MapHarvester"));
			// Rocks as wide as a plate and 30 deep: every spot that ignored them would land on one.
			GenerateDesertView template = GetScripts.GetGameMasterView().desertPrefab.GetComponent<GenerateDesertView>();
			// This enlarges the rock collider on every plate prefab of all three kinds before
			// desert 2 is generated from them.
			foreach (GameObject plate in template.desertPrefabs.Concat(template.savannaPrefabs).Concat(template.mountainsPrefabs))
				plate.transform.Find("Rock").GetComponent<BoxCollider>().size = new Vector3(150f, 2f, 30f);
			scene.Play("key C", "wait 1", "click Canvas/CityView ButtonCityExits", "wait 1", "click Canvas/CityView ButtonDesert 1");
			// Steps single frames, at most 200, until the harvester has been spawned.
			for (int i = 0; i < 200 && GameObject.Find("MapHarvester(Clone)") == null; i++)
				Host.Step();

			// Placed out of the camera's view, which does not cover the map (so the placing loop ends).
			Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
			Transform harvester = Children("MapHarvester").Single();
			Transform patrol = Children("BorderPatrol").Single();
			Assert.False(GeometryUtility.TestPlanesAABB(planes, harvester.GetComponentInChildren<Collider>().bounds));
			Assert.False(GeometryUtility.TestPlanesAABB(planes, patrol.GetComponentInChildren<Collider>().bounds));
			// The Vector2 of the far border corner is used as world x and z.
			Vector2 far = View.Model.MapBorders.Value;
			Assert.False(GeometryUtility.TestPlanesAABB(planes, new Bounds(new Vector3(far.x, 0f, far.y), Vector3.one)));

			Assert.Equal(2, scene.Model.GenerationManager.CurrentDesertNumber);
			// Desert 2 has four plates 150 wide, centred at 75, 225, 375 and 525. The start plate
			// sits half a plate before 0, at -75, and the end plate follows the last one, at 675.
			int plates = 4;
			var tiles = Children("SavannaPlate").Concat(Children("SandPlate")).Concat(Children("MountainPlate"))
				.Select(t => t.position.x).OrderBy(x => x);
			Assert.Equal(Enumerable.Range(0, plates).Select(i => 150f * i + 75f), tiles);
			Assert.Equal(-75f, Children("StartPlate").Single().position.x);
			Assert.Equal(150f * plates + 75f, Children("EndPlate").Single().position.x);

			List<Transform> sites = Children("EventSite");
			// One site more than two per plate gives 9 for four plates, and at least one of them
			// carries a quest of desert 2.
			Assert.Equal(1 + 2 * plates, sites.Count);
			Assert.Contains(sites, s => s.GetComponentInChildren<DesertEventTrigger>().myQuest.storyDesert == 2);
			Assert.Equal(plates, Children("HiddenItem").Count);
			Assert.Equal(plates, Children("DesertCloud").Count);
			// Each placed object, the harvester and patrol included, must stand on a free spot.
			foreach (Transform t in sites.Concat(Children("HiddenItem")).Concat(Children("DesertCloud")).Append(harvester).Append(patrol))
				Assert.True(Free(t), t.name + " on an obstacle at " + t.position);
			scene.Play("wait 2");
			Assert.Equal(GameMasterModel.GameStates.MAP, scene.Model.GameState);
		}
	}

	[Fact]
	public void TapWalksThereAndWalkingUsesMoreWater()
	{
		using (var scene = new Scene())
		{
			scene.NewGame();
			RemoveClouds();
			WaterManagerModel water = scene.Model.StatsManager.WaterManager;
			float before = water.CurrentWater;
			scene.Play("wait 3");
			// This is the water used in 3 s of standing still; walking for the same 3 s must use
			// more than three times as much.
			float standing = before - water.CurrentWater;
			Assert.True(standing > 0f);

			Vector3 target = Player.position + new Vector3(20f, 0f, 0f);
			before = water.CurrentWater;
			scene.Play("tap " + target.x + " " + target.z, "wait 3");
			Assert.True(before - water.CurrentWater > 3f * standing);
			// While the party walks, the target marker is shown and footsteps are placed under
			// StepParent.
			Assert.True(GameObject.Find("TargetMarker").GetComponent<Renderer>().enabled);
			Assert.True(GameObject.Find("StepParent").transform.childCount > 0);

			scene.Play("wait 2");
			// After 5 s in all, the party is within 1.5 of the target. It then stays put, and the
			// camera matches its x to 3 decimal places.
			Assert.True((Player.position - target).magnitude < 1.5f);
			Vector3 stopped = Player.position;
			scene.Play("wait 1");
			Assert.Equal(stopped, Player.position);
			Assert.Equal(stopped.x, Camera.main.transform.position.x, 3);
		}
	}

	[Fact]
	public void EmptyWaterOnTheMapIsGameOverByWater()
	{
		using (var scene = new Scene())
		{
			scene.NewGame();
			RemoveClouds();
			// Since water drains even while standing, 3 water runs out within 30 s, which ends the
			// game with the water reason.
			scene.Model.StatsManager.WaterManager.CurrentWater = 3f;
			scene.Play("wait 30");
			Assert.Equal(GameMasterModel.GameStates.GAMEOVER, scene.Model.GameState);
			Assert.Equal(GameMasterModel.GameOverReason.WATER, scene.Model.GameOverCause);
		}
	}

	[Fact]
	public void CloudDriftingOntoThePartyStartsPreGliderAndMovesAway()
	{
		using (var scene = new Scene())
		{
			scene.NewGame();
			List<Transform> clouds = Children("DesertCloud");
			Transform cloud = clouds[0];
			foreach (Transform other in clouds.Skip(1))
				Object.DestroyImmediate(other.gameObject);
			// Off the borders (it wraps round them) and the party.
			Vector3 start = cloud.position = Player.position + new Vector3(60f, cloud.position.y, 0f);
			scene.Play("wait 1");
			Vector3 wind = (cloud.position - start).normalized;
			Assert.True(wind.sqrMagnitude > 0.5f);

			// The cloud is placed 10 units upwind, so the wind carries it onto the party. Within 8
			// s the state is PRE_GLIDER and the cloud has moved at least 35 away.
			cloud.position = Player.position - wind * 10f;
			scene.Play("wait 8");
			Assert.Equal(GameMasterModel.GameStates.PRE_GLIDER, scene.Model.GameState);
			Assert.True((cloud.position - Player.position).magnitude >= 35f);

			// Ending the break through the model returns the game to the map.
			scene.Play("model StopDesertBreak", "wait 1");
			Assert.Equal(GameMasterModel.GameStates.MAP, scene.Model.GameState);
		}
	}

	[Fact]
	public void MapHarvesterSucksTheNearestCloudAndSendsItAway()
	{
		using (var scene = new Scene())
		{
			scene.NewGame();
			// The harvester only appears from desert 2 on, so the game is moved there first.
			scene.Play("key C", "wait 1", "click Canvas/CityView ButtonCityExits", "wait 1", "click Canvas/CityView ButtonDesert 1", "wait 2");
			// Nothing may meet the waiting party (patrol, clouds, harvester).
			Object.DestroyImmediate(Children("BorderPatrol").Single().gameObject);
			Player.GetComponent<CharacterController>().enabled = false;
			GameObject sucking = Children("MapHarvester").Single().Find("HarvestParticles").gameObject;
			CloudMovement target = null;
			// A cloud is sucked in well under a second, so every frame is looked at.
			for (int i = 0; i < 3000 && target == null; i++)
			{
				Host.Step();
				// A cloud counts as taken once its OccupiedByHarvester flag is set, and the
				// harvest particles are then active.
				target = Children("DesertCloud").Select(c => c.GetComponent<CloudMovement>()).FirstOrDefault(c => c.OccupiedByHarvester);
			}
			Assert.NotNull(target);
			Assert.True(sucking.activeSelf);
			// Once released, the cloud must be more than 3 away from where it was held, with the
			// particles off.
			Vector3 sucked = target.transform.position;

			for (int i = 0; i < 500 && target.OccupiedByHarvester; i++)
				Host.Step();
			Assert.False(target.OccupiedByHarvester);
			Assert.False(sucking.activeSelf);
			Assert.True((target.transform.position - sucked).magnitude > 3f);
		}
	}

	[Fact]
	public void ScoutBirdRevealsHiddenItemWhichThenGivesAnEvent()
	{
		using (var scene = new Scene())
		{
			scene.NewGame();
			RemoveClouds();
			List<Transform> items = Children("HiddenItem");
			Vector3 spot = Player.position + new Vector3(20f, 0f, 0f);
			items[0].position = spot;
			// A second item 20 units on the other side is walked over unscouted and must stay in
			// place, with the state still MAP.
			items[1].position = Player.position + new Vector3(-20f, 0f, 0f);

			// Not scouted: walking over it finds nothing.
			scene.Play("tap " + items[1].position.x + " " + items[1].position.z, "wait 5");
			Assert.Equal(GameMasterModel.GameStates.MAP, scene.Model.GameState);
			Assert.False(items[1] == null);

			// The party walks to 20 units short of the first item, sends the bird, waits for it,
			// then walks onto the item; this time an event starts and the item is gone.
			scene.Play("tap " + (spot.x - 20f) + " " + spot.z, "wait 5", "click Canvas/DesertUI ButtonBird", "wait 6",
				"tap " + spot.x + " " + spot.z, "wait 5");
			Assert.Equal(GameMasterModel.GameStates.EVENT, scene.Model.GameState);
			Assert.True(items[0] == null);
			scene.Play("show Canvas/EventScreen/Container/EventInventory");
			// The show command writes the event inventory to the scene output, which must contain
			// an item= entry.
			Assert.Contains("item=", scene.Output.ToString());
		}
	}

	[Fact]
	public void HashIsFixedPerSeedAndANewGameTakesANewSeed()
	{
		using (var scene = new Scene())
		{
			scene.NewGame();
			GenerationManager generation = scene.Model.GenerationManager;
			// ReturnHash for indices 0 to 4 gives the same values when read again within one game.
			uint[] hashes = Enumerable.Range(0, 5).Select(generation.ReturnHash).ToArray();
			Assert.Equal(hashes, Enumerable.Range(0, 5).Select(generation.ReturnHash));

			// The game is left by pausing and calling StartMainMenu through the model; the new
			// game's seed gives five different hashes.
			scene.Play("click Canvas/DesertUI Pause", "wait 1", "model StartMainMenu");
			scene.NewGame();
			Assert.NotEqual(hashes, Enumerable.Range(0, 5).Select(generation.ReturnHash));
		}
	}
}
