// The language follows PlayerPrefs, else the system language, else English; choosing one
// reloads strings and quests; at start the server's newer data is saved and used; viable server
// languages are downloaded; without the server the game starts on its local files.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests : IDisposable
{
	readonly CultureInfo systemCulture = CultureInfo.CurrentUICulture;

	public void Dispose()
	{
		CultureInfo.CurrentUICulture = systemCulture;
		Environment.SetEnvironmentVariable("DATA_SERVER", null);
	}

	/// <summary>Runs frames until the condition holds (the data server answers on its own thread).</summary>
	static void WaitFor(Scene scene, Func<bool> condition)
	{
		for (int i = 0; i < 100 && !condition(); i++)
			scene.Play("wait 0.1");
		Assert.True(condition());
	}

	static string Saved(string lang) { return Path.Combine(Application.persistentDataPath, "localize_" + lang + ".json"); }

	static string LocalKeys() { return string.Join(" ", JsonGetter.CurrentLanguageContainer.ConvertAll(lc => lc.key)); }

	/// <summary>Starts a scene with the system (UI) language of that culture.</summary>
	static Scene StartIn(string culture)
	{
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		return new Scene();
	}

	[Fact]
	public void ChoosingGermanReloadsLabelsStringsAndQuests()
	{
		using (var scene = StartIn("en-US"))
		{
			scene.NewGame();
			scene.Play("model StartGameOver WATER", "wait 2");
			Text label = ScriptPlayer.Find("Canvas/GameOverScreen/MainMenuButton/Text").GetComponent<Text>();
			Assert.Equal("Continue", label.text);
			Assert.StartsWith("Your glider has crashed", scene.Model.QuestDatabase.QuestByID(10).eventText);

			// The menu offers only the local languages: another key is refused and not stored.
			scene.Play("language xx");
			Assert.Equal("en", PlayerPrefs.GetString("Language"));
			scene.Play("language de");

			Assert.Equal("Weiter", label.text);
			Assert.Equal("Verlassen", LocalizationManager.GetText("S_EVENT_LEAVE"));
			Assert.StartsWith("Dein Gleiter", scene.Model.QuestDatabase.QuestByID(10).eventText);
			Assert.Equal("de", PlayerPrefs.GetString("Language"));
		}
	}

	[Fact]
	public void LanguageIsTheStoredOneElseTheSystemOneAmongTheSixElseEnglish()
	{
		using (var scene = StartIn("ja-JP"))
		{
			Assert.Equal("en", JsonGetter.GetLocalization());
			CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
			Assert.Equal("en", JsonGetter.GetLocalization());
			Assert.Equal("English", JsonGetter.GetCurrentLC().name);
		}

		// French has no local file before the server's copy arrives: the game starts on the English one.
		using (var scene = StartIn("fr-FR"))
		{
			Assert.Equal("fr", JsonGetter.GetLocalization());
			Assert.Equal(GameMasterModel.GameStates.SPLASH, scene.Model.GameState);
			Assert.Equal("Leave", LocalizationManager.GetText("S_EVENT_LEAVE"));
		}
	}

	[Fact]
	public void AtStartTheServersNewerGermanDataIsSavedUsedAndItsVersionKept()
	{
		using (var scene = StartIn("de-DE"))
		{
			Assert.Equal("de", JsonGetter.GetLocalization());
			WaitFor(scene, () => File.Exists(Saved("de")));
			WaitFor(scene, () => JsonGetter.JsonContainer.version == 2);
			Assert.Equal("2", PlayerPrefs.GetString("JsonTimestamp"));
			Assert.StartsWith("Dein Gleiter", scene.Model.QuestDatabase.QuestByID(10).eventText);

			// Choosing it again reads the saved copy, not the shipped version 1.
			scene.Play("language de");
			Assert.Equal(2u, JsonGetter.JsonContainer.version);
			Assert.Equal("2", PlayerPrefs.GetString("JsonTimestamp"));
		}
	}

	[Fact]
	public void OnlyTheViableServerLanguageIsDownloadedAndListed()
	{
		using (var log = new Log())
		using (var scene = StartIn("en-US"))
		{
			WaitFor(scene, () => log.ToString().Contains("Downloaded 'fr'"));
			Assert.Equal("de fr en", LocalKeys());
			Assert.True(File.Exists(Saved("fr")));
			Assert.DoesNotContain("Downloaded 'it'", log.ToString());
			// The English start stays on its shipped file (the server has no newer one).
			Assert.False(File.Exists(Saved("en")));
			Assert.Equal(1u, JsonGetter.JsonContainer.version);
		}

		Assert.True(JsonGetter.IsServerLanguageViable(new JsonLanguage { strings = 0.95f, quests = 100 }));
		Assert.False(JsonGetter.IsServerLanguageViable(new JsonLanguage { strings = 0.94f, quests = 500 }));
		Assert.False(JsonGetter.IsServerLanguageViable(new JsonLanguage { strings = 1f, quests = 99 }));
	}

	[Fact]
	public void WithTheServerStoppedTheGameStartsOnItsLocalFilesAndLogsTheError()
	{
		Environment.SetEnvironmentVariable("DATA_SERVER", "stopped");
		using (var log = new Log())
		using (var scene = StartIn("en-US"))
		{
			WaitFor(scene, () => log.ToString().Split("WWW error").Length == 3);
			Assert.Equal(GameMasterModel.GameStates.SPLASH, scene.Model.GameState);
			Assert.Equal(20, JsonGetter.JsonContainer.quests.Length);
			Assert.Equal("Leave", LocalizationManager.GetText("S_EVENT_LEAVE"));
			Assert.Equal("de en", LocalKeys());
		}
	}
}
