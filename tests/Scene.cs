// Starts the game as the example does, in a fresh persistent folder, and plays script lines.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Scene : IDisposable
{
	readonly string folder = Path.Combine(Path.GetTempPath(), "glider-test-" + Guid.NewGuid().ToString("N"));
	public readonly StringWriter Output = new StringWriter();

	public Scene()
	{
		ScriptPlayer.Output = Output;
		GameHost.Start(folder);
	}

	/// <summary>
	/// The stand-in's system language follows the UI culture (LANG): every test's game starts with
	/// none of the six (so English), whatever the machine's locale.
	/// </summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void NoSystemLanguage() { CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture; }

	public IGameMasterModel Model { get { return GameHost.Model; } }

	/// <summary>Main menu, a new game and the intro's dioramas, to the first desert's map.</summary>
	public void NewGame()
	{
		Play("model StartMainMenu", "wait 1", "model StartGame", "wait 1");
		for (int i = 0; i < 3; i++)
			Play("click Canvas/IntroScreen NextButton", "wait 1");
		Assert.Equal(GameMasterModel.GameStates.MAP, Model.GameState);
	}

	public void Play(params string[] lines)
	{
		foreach (string line in lines)
			ScriptPlayer.Execute(line);
	}

	public void SetWater(float water)
	{
		WaterManagerModel manager = Model.StatsManager.WaterManager;
		manager.ChangeCurrentWater(water - manager.CurrentWater);
	}

	/// <summary>Puts away every object that has a component of one of these kinds.</summary>
	public static void PutAway(params Type[] kinds)
	{
		foreach (Type kind in kinds)
			foreach (Component c in UnityEngine.Object.FindObjectsOfType(kind))
				c.gameObject.SetActive(false);
	}

	/// <summary>Walks the party toward target with taps 100 units ahead (the tap's reach is 300 from the
	/// camera), water topped up, until the state is reached.</summary>
	public void WalkTo(Transform target, GameMasterModel.GameStates until)
	{
		for (int i = 0; i < 600 && Model.GameState != until; i++)
		{
			if (Model.GameState == GameMasterModel.GameStates.MAP)
			{
				if (Model.StatsManager.WaterManager.CurrentWater < 40f)
					SetWater(90f);
				Vector3 player = ScriptPlayer.Find("Desert(Clone)/Player").transform.position;
				Vector3 step = target.position - player;
				step.y = 0f;
				if (step.magnitude > 100f)
					step = step.normalized * 100f;
				Vector3 to = player + step;
				Play(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", to.x, to.z));
			}
			Play("wait 1");
		}
		Assert.Equal(until, Model.GameState);
	}

	public void Dispose()
	{
		GameHost.Stop();
		Directory.Delete(folder, true);
	}
}
