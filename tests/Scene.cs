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

	public void Dispose()
	{
		GameHost.Stop();
		Directory.Delete(folder, true);
	}
}
