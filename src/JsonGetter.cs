/*
 * Loads the quest and string data for the current language, preferring a copy downloaded earlier
 * to persistent data over the bundled copy in streaming assets, and then refreshes it from the
 * server in the background. StartUp calls Load, which reads the local file, raises
 * OnJsonFromServer and starts CheckVersion with the stored version; CheckVersion writes the server
 * text to persistent data and, when asked, reloads it and raises the event again.
 * CheckServerLanguages separately downloads languages offered by the server that are not yet on
 * disk. PlayerPrefs keys "Language" and "JsonTimestamp" hold the chosen language and loaded
 * version for every method here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class JsonGetter {
    /// <summary>
    /// Replaced by LoadFromFile in Load and again after a CheckVersion download with loadAfter set.
    /// </summary>
    public static JsonGetterContainer JsonContainer { get; private set; }

    /// <summary>
    /// Languages that have a file on disk, rebuilt by SetLocalLanguages.
    /// </summary>
    public static List<LanguageContainer> CurrentLanguageContainer { get; private set; }

    /// <summary>
    /// The key of each entry names its file and its server request; when no language is stored,
    /// GetLocalization takes the first entry matching the system language.
    /// </summary>
    public static LanguageContainer[] languages = {
        new LanguageContainer(SystemLanguage.German, "de", "Deutsch"),
        new LanguageContainer(SystemLanguage.French, "fr", "Français"),
        new LanguageContainer(SystemLanguage.English, "en", "English"),
        new LanguageContainer(SystemLanguage.Spanish, "es", "Español"),
        new LanguageContainer(SystemLanguage.Italian, "it", "Italiano"),
        new LanguageContainer(SystemLanguage.Portuguese, "pt-br", "Português Brasileiro")
    };
    
    public static string jsonUrl = "http://game.gamedata.example/gamedata/initial.";
    public static string languageUrl = "http://game.gamedata.example/gamedata/initial-languages.json";
    
    /// <summary>
    /// Raised after every replacement of JsonContainer, so handlers can read the new data.
    /// </summary>
    public static event Action OnJsonFromServer;
	
	/// <summary>
	/// Starts up the JSON
	/// </summary>
    public static void StartUp()
    {
        Load();

        // Must run before CheckServerLanguages, which uses CurrentLanguageContainer to skip
        // languages already on disk.
        SetLocalLanguages();
        CoroutineRunner.current.ExecRoutine(CheckServerLanguages());
    }
	
	/// <summary>
	/// Load this instance.
	/// </summary>
    public static void Load()
    {
        JsonContainer = LoadFromFile();
        if (OnJsonFromServer != null) 
        {
            OnJsonFromServer();
        }

        // LoadFromFile has just written this key, so the server request carries the version of the
        // file just loaded.
        CheckForNewJson(uint.Parse(PlayerPrefs.GetString("JsonTimestamp", "0")));
		
		Debug.Log ("Timestamp in player prefs: " + PlayerPrefs.GetString ("JsonTimestamp", "0"));
    }

    public static LanguageContainer GetCurrentLC()
    {
        // Returns null when the stored key is not in the table, for example a key passed to
        // SetLocalization that no entry has.
        foreach (LanguageContainer lc in languages)
        {
            if (lc.key == GetLocalization())
            {
                return lc;
            }
        }
        return null;
    }

	/// <summary>
	/// Gets the localization based on the systemlanguage
	/// Defaults to english if there is no match based on your language settings
	/// </summary>
	/// <returns>The localization.</returns>
    public static string GetLocalization()
    {
        // A stored choice wins; otherwise the result is saved, so later calls take the branch
        // above. Example: system language Spanish and no stored key gives "es", which is then
        // stored.
        if (!string.IsNullOrEmpty(CheckLanguageSettings()))
        {
            return CheckLanguageSettings();
        }
        string result = "en";

        foreach (LanguageContainer lc in languages)
        {
            if (Application.systemLanguage == lc.systemLanguage)
            {
                result = lc.key;
                break;
            }
        }

        PlayerPrefs.SetString("Language", result);
        return result;
    }

    public static void SetLocalization(string newLanguage)
    {
        PlayerPrefs.SetString("Language", newLanguage);
        // Reloads the file for the new language and asks the server for its newer copy.
        Load();
    }

    public static string CheckLanguageSettings()
    {
        if (PlayerPrefs.HasKey("Language"))
        {
            return PlayerPrefs.GetString("Language");
        }
        return null;
    }

    public static void SetLocalLanguages()
    {
        CurrentLanguageContainer = new List<LanguageContainer>();

        foreach (LanguageContainer lc in languages)
        {
            if (File.Exists(Path.Combine(Application.persistentDataPath, "localize_" + lc.key + ".json")) ||
                File.Exists(Path.Combine(Application.streamingAssetsPath, "JSON/localize_" + lc.key + ".json")))
            {
                CurrentLanguageContainer.Add(lc);
            }
        }
    }

    public static IEnumerator CheckServerLanguages()
    {
        Debug.LogWarning("Executing CheckServerLanguages");

        var www = new WWW(languageUrl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("WWW error: " + www.error);
            yield break;
        }
        Debug.LogWarning("Got response from server: CheckServerLanguages");
        if (!string.IsNullOrEmpty(www.text))
        {
            JsonLanguageContainer newJSON = JsonConvert.DeserializeObject<JsonLanguageContainer>(www.text);
			
            List<JsonLanguage> serverLangs = new List<JsonLanguage>();
            serverLangs.AddRange(newJSON.languages);
            // Walks backwards so RemoveAt does not shift entries not yet checked; a language is
            // dropped if it is already local or fails IsServerLanguageViable.
            for (int i = serverLangs.Count - 1; i >= 0; --i)
            {
                bool isLocal = false;
                foreach (LanguageContainer lc in CurrentLanguageContainer)
                {
                    if (lc.key == serverLangs[i].key)
                    {
                        isLocal = true;
                        break;
                    }
                }
                if (!IsServerLanguageViable(serverLangs[i]) || isLocal)
                {
                    serverLangs.RemoveAt(i);
                }
            }
            foreach (JsonLanguage jl in serverLangs)
            {
				
                // Waits for each download before the next; version 0 and loadAfter false only
                // write the file, without touching JsonContainer.
                yield return CoroutineRunner.current.ExecRoutine(CheckVersion(0, jl.key, false));
                Debug.LogWarning("-----> Downloaded '" + jl.key + "' from the server");

            }
            // Rebuilds the local list so the new downloads appear in it.
            SetLocalLanguages();
        }
    }

    public static bool IsServerLanguageViable(JsonLanguage jl)
    {
        // Example: strings 0.95 and quests 100 pass, strings 0.94 fails whatever the quest count.
        if (jl.strings >= 0.95f && jl.quests >= 100)
        {
            return true;
        }
        return false;
    }

    public static void CheckForNewJson(uint timestamp)
    {
        Debug.LogWarning("Executing CheckForNewJson");
		
        CoroutineRunner.current.ExecRoutine(CheckVersion(timestamp, GetLocalization(), true));
    }

    public static IEnumerator CheckVersion(uint timestamp, string lang, bool loadAfter)
    {
        Debug.LogWarning("Executing CheckVersion");

        // Example: lang "fr" and timestamp 12 request the base address followed by "fr.json?v=12".
        string myUrl = jsonUrl + lang + ".json?v=" + timestamp.ToString();

        var www = new WWW(myUrl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("WWW error: " + www.error);
            yield break;
        }
        Debug.LogWarning("Got response from server: CheckVersion");
        // An empty reply leaves the file on disk as it was.
        if (!string.IsNullOrEmpty(www.text))
        {
            string serverString = www.text;
            string file = Path.Combine(Application.persistentDataPath, "localize_" + lang + ".json");
			
            if (!string.IsNullOrEmpty(serverString))
            {
                // Overwrites the persistent copy, which LoadFromFile prefers from now on.
                File.WriteAllText(file, serverString);
                Debug.Log("Saved JSON to persistentDataPath");
                if (loadAfter)
                {
                    JsonContainer = LoadFromFile();
                    // Stores the new version so the next Load sends it.
                    PlayerPrefs.SetString("JsonTimestamp", JsonContainer.version.ToString());
					
					Debug.Log ("Set Timestamp in player prefs: " + JsonContainer.version.ToString ());
                    
                    if (OnJsonFromServer != null)
                    {
                        OnJsonFromServer();
                    }
                }
            }
        }
    }

    static JsonGetterContainer LoadFromFile()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "JSON/localize_" + GetLocalization() + ".json");
        if (File.Exists(Path.Combine(Application.persistentDataPath, "localize_" + GetLocalization() + ".json")))
        {
            path = Path.Combine(Application.persistentDataPath, "localize_" + GetLocalization() + ".json");
            path = "file:///" + path;
            Debug.Log ("--------> Got localization from saved server file");
        }
        string dataAsJson = string.Empty;
        var www = new WWW(path);

        // Blocks the calling thread until the read finishes.
        while (!www.isDone)
        {
        }
		
        if (www.error != null)
        {
            Debug.LogError("Localization missing");
            // English, the default language, stands in until the selected one is there
            www = new WWW(Path.Combine(Application.streamingAssetsPath, "JSON/localize_en.json"));
            while (!www.isDone) { }
        }
        dataAsJson = www.text;
        Debug.Log("Loaded Quests on Android");


        JsonGetterContainer jgc = JsonConvert.DeserializeObject<JsonGetterContainer>(dataAsJson);
		
        // The strings go to LocalizationManager and the version to PlayerPrefs before the
        // container is returned.
        LocalizationManager.SetStrings(jgc.strings);

        PlayerPrefs.SetString("JsonTimestamp", jgc.version.ToString());
        return jgc;
    }
}


/// <summary>
/// Shape of a language file: its version, quests and localized strings by key.
/// </summary>
public class JsonGetterContainer
{
    public uint version;
    public string bundle;
    public Quest[] quests;
    public Dictionary<string, string> strings;
}

public class JsonLanguageContainer
{
    public JsonLanguage[] languages;
}

/// <summary>
/// One entry of the server language list; strings and quests are the values tested by
/// IsServerLanguageViable.
/// </summary>
public class JsonLanguage
{
    public string key;
    public string name;
    public float strings;
    public int quests;
    public string url;
    public uint version;
}

/// <summary>
/// Links a Unity system language to a file key and a display name.
/// </summary>
public class LanguageContainer
{
    public string key;
    public string name;
    public SystemLanguage systemLanguage;

    public LanguageContainer(SystemLanguage systemLanguage, string key, string name)
    {
        this.systemLanguage = systemLanguage;
        this.key = key;
        this.name = name;
    }
}
