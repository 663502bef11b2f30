// Stand-in for UnityEngine's small services: Debug (console log), Application (platform, language,
// data folders), Screen, SleepTimeout, PlayerPrefs (a JSON file in persistentDataPath), Resources,
// TextEditor/GUIContent (clipboard), RequireComponent, and the plain assets Sprite, Material,
// AudioClip and Mesh, plus the enums RuntimePlatform, SystemLanguage and ForceMode.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true here. Unity returns true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(message, false); }
		public static void Log(object message, Object context) { Write(message, false); }
		/// <summary>
		/// Warnings go to standard output just like Log, so they can't be told apart from plain
		/// messages, and every overload ignores the context object. Unity records a separate log
		/// type and uses the context to point at that object.
		/// </summary>
		public static void LogWarning(object message) { Write(message, false); }
		public static void LogWarning(object message, Object context) { Write(message, false); }
		public static void LogError(object message) { Write(message, true); }
		public static void LogError(object message, Object context) { Write(message, true); }

		/// <summary>
		/// Every DrawLine and DrawRay overload does nothing here, whereas Unity draws the line in
		/// the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		private static void Write(object message, bool error)
		{
			string s = message == null ? "Null" : message.ToString();
			if (error)
				Console.Error.WriteLine(s);
			else
				Console.Out.WriteLine(s);
			Host.RaiseLogWritten(s);
		}
	}

	// Resets this stand-in's statics with Host.Clear (a fresh scene for tests).
	internal static class StandInStatics
	{
		[ModuleInitializer]
		internal static void Hook() { Host.Cleared += Reset; }

		private static void Reset()
		{
			Physics.Reset();
			Random.seed = 0;
			Screen.width = 1280;
			Screen.height = 720;
			Screen.dpi = 0f;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			PlayerPrefs.Reload();
			TextEditor.clipboard = "";
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
		Android = 11, LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public enum ForceMode
	{
		Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5
	}

	public static class Application
	{
		private static string s_PersistentDataPath;

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		/// <summary>The language of the user's culture (CultureInfo.CurrentUICulture, from LANG), else Unknown.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				string name = new CultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).EnglishName.Split(' ')[0];
				return Enum.TryParse(name, out language) ? language : SystemLanguage.Unknown;
			}
		}

		/// <summary>A writable folder (created on first use). Default: env PERSISTENT_DATA_PATH, else a folder in the temp dir.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null) {
					string env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
					s_PersistentDataPath = Path.GetFullPath(!string.IsNullOrEmpty(env) ? env
						: Path.Combine(Path.GetTempPath(), "unity-standin-persistent"));
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value == null ? null : Path.GetFullPath(value); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		/// <summary>
		/// Only logs a message and returns, so the process keeps running. In a Unity player, Quit
		/// shuts the application down.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280x720 and settable here. Unity reports the real window or screen size and
		/// gives these properties no public setter.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// <summary>Key/value store kept in PlayerPrefs.json in persistentDataPath, written on every change,
	/// reloaded when persistentDataPath changes.</summary>
	public static class PlayerPrefs
	{
		private sealed class Store
		{
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
		}

		private static Store s_Store;
		private static string s_File;

		private static Store Current
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_Store == null || file != s_File) {
					s_File = file;
					s_Store = null;
					if (File.Exists(file)) {
						try {
							s_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(file));
						} catch (Exception e) {
							Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message);
						}
					}
					if (s_Store == null)
						s_Store = new Store();
				}
				return s_Store;
			}
		}

		/// <summary>
		/// Writes the whole store to disk after each Set call. Unity keeps changes in memory and
		/// writes them on PlayerPrefs.Save or on quit.
		/// </summary>
		private static void Changed()
		{
			File.WriteAllText(s_File, JsonSerializer.Serialize(s_Store, new JsonSerializerOptions { WriteIndented = true }));
		}

		public static bool HasKey(string key)
		{
			Store s = Current;
			return s.strings.ContainsKey(key) || s.ints.ContainsKey(key);
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Current.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Store s = Current;
			s.ints.Remove(key);
			s.strings[key] = value;
			Changed();
		}

		public static void SetInt(string key, int value)
		{
			Store s = Current;
			s.strings.Remove(key);
			s.ints[key] = value;
			Changed();
		}

		internal static void Reload() { s_Store = null; }
	}

	public static class Resources
	{
		/// <summary>No assets are bundled here: always an empty array of the requested type.</summary>
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
	}

	public class GUIContent
	{
		public string text;

		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
	}

	/// <summary>Copy puts the selected text in a process-wide clipboard (no system clipboard here).</summary>
	public class TextEditor
	{
		internal static string clipboard = "";

		public GUIContent content = new GUIContent();
		private int m_SelectStart, m_SelectEnd;

		public void SelectAll()
		{
			m_SelectStart = 0;
			m_SelectEnd = content == null || content.text == null ? 0 : content.text.Length;
		}

		public void Copy()
		{
			string t = content == null || content.text == null ? "" : content.text;
			int a = Math.Min(Math.Min(m_SelectStart, m_SelectEnd), t.Length);
			int b = Math.Min(Math.Max(m_SelectStart, m_SelectEnd), t.Length);
			if (b > a)
				clipboard = t.Substring(a, b - a);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public Material() { }

		public Material(Material source)
		{
			if (source != null) {
				color = source.color;
				name = source.name;
			}
		}
	}

	public class AudioClip : Object
	{
		/// <summary>Seconds; set by whoever makes the clip.</summary>
		public float length { get; set; }
	}

	public class Mesh : Object
	{
	}
}
