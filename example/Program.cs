// The start: plays Unity's part for the game's scripts. GameHost sets the data paths, starts the
// replacement of the game data server, builds the scene and runs its first frame; Main then plays
// the input script from standard input (see ScriptPlayer).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class GameHost
{
	static DataServer server;

	/// <summary>The running game's model (null before Start).</summary>
	public static IGameMasterModel Model { get { return GetScripts.GetGameMasterModel(); } }

	/// <summary>
	/// persistentDataPath: the writable folder for the save game and PlayerPrefs; null takes
	/// PERSISTENT_DATA_PATH, else a folder under the temp directory. DATA_SERVER=stopped stops the data
	/// server before the scene starts, so the game finds nobody at its address.
	/// </summary>
	public static void Start(string persistentDataPath)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string path = persistentDataPath;
		if (string.IsNullOrEmpty(path))
			path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
		if (string.IsNullOrEmpty(path))
			path = Path.Combine(Path.GetTempPath(), "desert-glider");
		Directory.CreateDirectory(path);
		Application.persistentDataPath = path;

		server = new DataServer(Path.Combine(AppContext.BaseDirectory, "DataServer"));
		JsonGetter.jsonUrl = server.BaseUrl + "initial.";
		JsonGetter.languageUrl = server.BaseUrl + "initial-languages.json";
		if (Environment.GetEnvironmentVariable("DATA_SERVER") == "stopped")
			server.Dispose();

		SceneBuilder.Build();
		Host.Step();
	}

	public static void Stop()
	{
		if (server != null)
		{
			server.Dispose();
			server = null;
		}
		Host.Clear();
	}
}

public static class Program
{
	public static int Main(string[] args)
	{
		GameHost.Start(args.Length > 0 ? args[0] : null);
		Console.WriteLine("Loaded " + GameHost.Model.ItemDataBase.ItemList.Count + " items and "
			+ JsonGetter.JsonContainer.quests.Length + " quests (" + JsonGetter.GetLocalization() + ")");
		try
		{
			ScriptPlayer.Run(Console.In);
		}
		finally
		{
			GameHost.Stop();
		}
		return 0;
	}
}
