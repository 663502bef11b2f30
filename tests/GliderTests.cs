// The glider game: start from a cloud on the map, steering, harvesting, drones, landing, the glider's health.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using States = GameMasterModel.GameStates;

public class GliderTests
{
	const string Game = "GliderGame(Clone)";
	/// <summary>
	/// Path handed to ScriptPlayer.Find for the glider's player transform, built under the glider
	/// game's root object.
	/// </summary>
	const string PlayerPath = Game + "/GliderPlayer(Clone)/Player";

	/// <summary>A new game; a desert cloud drifts onto the party (PRE_GLIDER), then the glider game starts.</summary>
	static void StartGlider(Scene s)
	{
		s.NewGame();
		CloudMovement cloud = All<CloudMovement>().First();
		// Moves the first cloud found onto the desert party so that PRE_GLIDER is reached within
		// the 2-second wait that the next assert checks.
		cloud.transform.position = ScriptPlayer.Find("Desert(Clone)/Player").transform.position;
		s.Play("wait 2");
		Assert.Equal(States.PRE_GLIDER, s.Model.GameState);
		s.Play("model StartGliderGame", "wait 0.1");
		Assert.Equal(States.GLIDER, s.Model.GameState);
	}

	/// <summary>
	/// Cast turns the untyped result into T; the array is empty when nothing is found.
	/// </summary>
	static T[] All<T>() where T : Object { return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

	static Transform Player() { return ScriptPlayer.Find(PlayerPath).transform; }

	static HealthManagerModel Health(Scene s) { return s.Model.StatsManager.HealthGlider; }

	/// <summary>
	/// A name that GameObject.Find does not resolve counts as inactive rather than throwing.
	/// </summary>
	static bool Active(string name) { GameObject go = GameObject.Find(name); return go != null && go.activeInHierarchy; }

	[Fact]
	public void StartShowsGliderMapAndCameraAndSendsScoutsToClouds()
	{
		using (var s = new Scene())
		{
			StartGlider(s);
			Assert.True(Active("SecondCamera"));
			Assert.False(Active("MainCamera"));
			Assert.False(Active("Desert(Clone)"));
			Assert.NotNull(ScriptPlayer.Find(Game + "/Glider_1(Clone)/Cloud0"));
			ScoutDrone[] scouts = All<ScoutDrone>();
			Assert.Equal(2, scouts.Length);
			Vector3 start = scouts[0].transform.position;
			s.Play("wait 2");
			Vector3 goal = scouts[0].targetCloud.transform.position;
			// The first scout must get more than 10 units closer to its target cloud in 2 s; for
			// example, from 50 units away it must end under 40.
			Assert.True(Vector3.Distance(scouts[0].transform.position, goal) < Vector3.Distance(start, goal) - 10f);
		}
	}

	[Fact]
	public void HoldingAScreenHalfTurnsTheGliderThatWay()
	{
		using (var s = new Scene())
		{
			StartGlider(s);
			PlayerMovementPhysBoosts glider = Player().GetComponent<PlayerMovementPhysBoosts>();
			// A 0.5 s touch at x 100 must swing the nose toward negative x, with forward.x below
			// -0.5.
			s.Play("touch 100 300 0.5");
			Assert.True(Player().forward.x < -0.5f);
			s.Play("wait 0.1");
			Assert.False(glider.IsTurningLeft);
			// SetPointer keeps the press down while Host.Run advances 1 s, so IsTurningRight can
			// be read during the press.
			Input.SetPointer(true, new Vector3(1000f, 300f, 0f));
			Host.Run(1f);
			Assert.True(glider.IsTurningRight && !glider.IsTurningLeft);
			Input.SetPointer(false, new Vector3(1000f, 300f, 0f));
			Assert.True(Player().forward.x > 0.5f);
			// After the turn, the stored velocity must point along the new forward, giving a
			// positive dot product.
			Assert.True(Vector3.Dot(glider.storedVelocity, Player().forward) > 0f);
		}
	}

	[Fact]
	public void FlyingThroughACloudTakesItsParticlesAsWater()
	{
		using (var s = new Scene())
		{
			StartGlider(s);
			WaterManagerModel water = s.Model.StatsManager.WaterManager;
			// Passing the difference to ChangeCurrentWater sets water to exactly 50.
			water.ChangeCurrentWater(50f - water.CurrentWater);
			CloudHarvest cloud = ScriptPlayer.Find(Game + "/Glider_1(Clone)/Cloud0").GetComponent<CloudHarvest>();
			int particles = cloud.CloudParticles.Count;
			s.Play("wait 4");
			int taken = particles - cloud.CloudParticles.Count;
			Assert.Equal(100, taken);
			// Each particle is worth 0.02 water: 100 taken gives 50 + 2 = 52, compared to three
			// decimals.
			Assert.Equal(50f + taken * 0.02f, water.CurrentWater, 3);
			// Taken particles are shrunk to zero size in the particle system, so their count must
			// match the number taken.
			Assert.Equal(taken, Enumerable.Range(0, cloud.GetCloud.ParticleCount).Count(i => cloud.GetCloud.ParticleAt(i).size == Vector2.zero));
		}
	}

	[Fact]
	public void DroneHitCostsHealthAndCallsAGuardAndTheHarvesterComesAfterItsCountdown()
	{
		using (var s = new Scene())
		{
			StartGlider(s);
			// A 3 s countdown lets the harvester appear within this test's waits.
			All<GliderGameManagerView>()[0].harvesterCountdown = 3f;
			ScoutDrone scout = All<ScoutDrone>()[0];
			float health = Health(s).CurrentHealth;
			// Puts the scout 3 units ahead of the glider and 1 below it, so they meet during the
			// next 0.5 s.
			scout.transform.position = Player().position + Player().forward * 3f - Vector3.up;
			s.Play("wait 0.5");
			Assert.Equal(health - 1f, Health(s).CurrentHealth);
			// GuardTurret derives from GuardDrone, so turrets are left out of the single-guard
			// count.
			Assert.Single(All<GuardDrone>(), g => !(g is GuardTurret));
			Assert.Empty(All<HarvesterDrone>());
			// The hit spins the glider at most 7 rad/s, with the configured torque: it soon flies on.
			Assert.Equal(2f, Player().GetComponent<BumpingWithEnemy>().torqueForce);
			s.Play("wait 1.5");
			Vector3 at = Player().position;
			s.Play("wait 0.5");
			// Between 2 and 2.5 s after the hit, the glider must cover more than 5 units.
			Assert.True(Vector3.Distance(at, Player().position) > 5f);
			s.Play("wait 1");
			// After 0.5 + 1.5 + 0.5 + 1 = 3.5 s the 3 s countdown is over, so exactly one
			// harvester should exist.
			Assert.Single(All<HarvesterDrone>());
		}
	}

	[Fact]
	public void LandButtonLandsAndReturnsToTheSavedMap()
	{
		using (var s = new Scene())
		{
			StartGlider(s);
			string save = Path.Combine(Application.persistentDataPath, "saveGame.gd");
			// Deleting the save first means the File.Exists check below shows that landing wrote
			// it.
			File.Delete(save);
			float y = Player().position.y;
			s.Play("click Canvas/GliderUIScreen ButtonHide", "wait 1");
			// One second after the click the glider has lost height, but the state is still
			// GLIDER.
			Assert.True(Player().position.y < y);
			Assert.Equal(States.GLIDER, s.Model.GameState);
			s.Play("wait 3");
			Assert.Equal(States.MAP, s.Model.GameState);
			// Three seconds later the glider game's root object is gone and the map is back.
			Assert.Null(GameObject.Find(Game));
			Assert.True(Active("Desert(Clone)") && Active("MainCamera"));
			Assert.True(File.Exists(save));
			Assert.False(s.Model.IsGliderDead);
		}
	}

	[Fact]
	public void GliderAtZeroHealthLeavesTheFlightAndStaysDeadUntilRepaired()
	{
		using (var s = new Scene())
		{
			StartGlider(s);
			// A loss of 1000 drives health to zero whatever the starting value.
			Health(s).ChangeCurrentHealth(-1000f);
			s.Play("wait 3");
			Assert.Equal(States.MAP, s.Model.GameState);
			Assert.True(Active("Desert(Clone)") && Active("MainCamera"));
			Assert.True(s.Model.IsGliderDead);
			Health(s).ChangeCurrentHealth(-1f);
			Assert.True(s.Model.IsGliderDead);
			Health(s).ChangeCurrentHealth(3f);
			Assert.False(s.Model.IsGliderDead);
			// The further -1 keeps the glider dead, and +3 gives exactly 3, so health was held at
			// 0 rather than going negative.
			Assert.Equal(3f, Health(s).CurrentHealth);
		}
	}

	[Fact]
	public void LeavingTheBorderZoneShowsTheWarningAndReenteringHidesIt()
	{
		using (var s = new Scene())
		{
			StartGlider(s);
			GameObject warning = ScriptPlayer.Find("Canvas/GliderUIScreen").GetComponent<GliderUIScreen>().borderWarning;
			// The zone is the flight area: out over its edge (x 200) the warning shows, back inside it goes.
			Assert.False(warning.activeSelf);
			// 250 lies past the edge; a single 0.1 s wait is enough for the warning to switch.
			Player().position = new Vector3(250f, 10f, 0f);
			s.Play("wait 0.1");
			Assert.True(warning.activeSelf);
			Player().position = new Vector3(18f, 10f, 0f);
			s.Play("wait 0.1");
			Assert.False(warning.activeSelf);
		}
	}
}
