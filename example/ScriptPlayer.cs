// Plays an input script against the running scene, one command a line ('#' starts a comment):
//   wait S | click PATH METHOD [ARG] | model METHOD [ARG] | tap X Z (or tap PATH) | touch X Y [S] |
//   drag PATH PATH | key K [S] | show [PATH] | language [KEY]
// PATH is names joined by '/' from a scene root, through active objects only. Each command is
// echoed as "> line"; a failing command prints "error: ..." and the script goes on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class ScriptPlayer
{
	/// <summary>Where the echo, results and errors go; null means Console.Out at the time of writing.</summary>
	public static TextWriter Output;

	static TextWriter output { get { return Output ?? Console.Out; } }

	public static void Run(TextReader input)
	{
		string line;
		while ((line = input.ReadLine()) != null)
			Execute(line);
	}

	/// <summary>Runs one script line; returns false if it failed.</summary>
	public static bool Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
			return true;
		output.WriteLine("> " + line);
		try
		{
			Dispatch(line);
			return true;
		}
		catch (Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e.StackTrace);
			return false;
		}
	}

	static void Dispatch(string line)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string command = words[0].ToLowerInvariant();
		switch (command)
		{
			case "wait":
				Need(words, 2);
				Host.Run(Float(words[1]));
				break;
			case "click":
				Need(words, 3);
				Click(words[1], words[2], Rest(line, 3));
				break;
			case "model":
				Need(words, 2);
				CallModel(words[1], Rest(line, 2));
				break;
			case "tap":
				Need(words, 2);
				if (words.Length == 2)
				{
					Vector3 at = Find(words[1]).transform.position;
					Tap(at.x, at.z);
				}
				else
					Tap(Float(words[1]), Float(words[2]));
				break;
			case "touch":
				Need(words, 3);
				Touch(new Vector3(Float(words[1]), Float(words[2]), 0f), words.Length > 3 ? Float(words[3]) : 0f);
				break;
			case "drag":
				Need(words, 3);
				Drag(Find(words[1]), Find(words[2]));
				break;
			case "key":
				Need(words, 2);
				Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), words.Length > 2 ? Float(words[2]) : 0f);
				break;
			case "show":
				Show(words.Length > 1 ? words[1] : null);
				break;
			case "language":
				// The language menu (not in the code): chooses KEY among the local ones, prints the language and them.
				if (words.Length > 1 && !JsonGetter.CurrentLanguageContainer.Exists(lc => lc.key == words[1]))
					throw new ArgumentException("no local language '" + words[1] + "'");
				if (words.Length > 1)
					JsonGetter.SetLocalization(words[1]);
				output.WriteLine("= " + JsonGetter.GetLocalization() + ", local: " + string.Join(" ", JsonGetter.CurrentLanguageContainer.ConvertAll(lc => lc.key)));
				break;
			default:
				throw new ArgumentException("unknown command '" + words[0] + "'");
		}
	}

	static void Need(string[] words, int count)
	{
		if (words.Length < count)
			throw new ArgumentException("'" + words[0] + "' needs " + (count - 1) + " argument(s)");
	}

	/// <summary>The rest of the line after the first 'skip' words, or null.</summary>
	static string Rest(string line, int skip)
	{
		string rest = line;
		for (int i = 0; i < skip; i++)
		{
			rest = rest.TrimStart();
			int space = rest.IndexOfAny(new[] { ' ', '\t' });
			if (space < 0)
				return null;
			rest = rest.Substring(space);
		}
		rest = rest.Trim();
		return rest.Length == 0 ? null : rest;
	}

	static float Float(string s)
	{
		return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	// ---------------------------------------------------------------------------------- commands

	static void Click(string path, string method, string arg)
	{
		GameObject target = Find(path);
		foreach (Component c in target.GetComponents<Component>())
		{
			if (c == null)
				continue;
			object result;
			if (TryInvoke(c, method, arg, out result))
				return;
		}
		throw new MissingMethodException("no component of " + path + " has a public " + method + (arg == null ? "()" : "(arg)"));
	}

	static void CallModel(string method, string arg)
	{
		object model = GameHost.Model;
		if (model == null)
			throw new InvalidOperationException("no model");
		object result;
		if (TryInvoke(model, method, arg, out result))
		{
			if (result != null)
				output.WriteLine("= " + Format(result));
			return;
		}
		PropertyInfo property = arg == null ? model.GetType().GetProperty(method, BindingFlags.Public | BindingFlags.Instance) : null;
		if (property != null)
		{
			output.WriteLine("= " + Format(property.GetValue(model, null)));
			return;
		}
		throw new MissingMethodException("the model has no public " + method + (arg == null ? "()" : "(arg)"));
	}

	/// <summary>
	/// Calls the public instance method of that name whose single parameter ARG converts to (or
	/// which takes none when there is no ARG; a pointer handler gets a fresh PointerEventData).
	/// result is null for void methods.
	/// </summary>
	static bool TryInvoke(object target, string method, string arg, out object result)
	{
		result = null;
		int count = arg == null ? 0 : 1;
		foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
		{
			ParameterInfo[] parameters = m.GetParameters();
			if (m.Name != method)
				continue;
			object[] values;
			if (arg == null && parameters.Length == 1 && parameters[0].ParameterType == typeof(PointerEventData))
			{
				// A pointer handler (OnPointerClick...): the press is on the component's own object.
				PointerEventData data = new PointerEventData(EventSystem.current);
				data.pointerPress = target is Component ? ((Component)target).gameObject : null;
				values = new object[] { data };
			}
			else if (parameters.Length != count)
				continue;
			else
			{
				values = new object[count];
				if (count == 1 && !TryConvert(arg, parameters[0].ParameterType, out values[0]))
					continue;
			}
			result = m.Invoke(target, values);
			if (m.ReturnType == typeof(void))
				result = null;
			return true;
		}
		return false;
	}

	static bool TryConvert(string arg, Type type, out object value)
	{
		value = null;
		try
		{
			if (type == typeof(string))
				value = arg;
			else if (type == typeof(int))
				value = int.Parse(arg, CultureInfo.InvariantCulture);
			else if (type == typeof(float))
				value = Float(arg);
			else if (type == typeof(bool))
				value = bool.Parse(arg);
			else if (type.IsEnum)
				value = Enum.Parse(type, arg, true);
			else if (type == typeof(GameObject))
				value = Find(arg);
			else if (typeof(Component).IsAssignableFrom(type))
			{
				Component c = Find(arg).GetComponent(type);
				if (c == null)
					return false;
				value = c;
			}
			else
				return false;
			return true;
		}
		catch (FormatException)
		{
			return false;
		}
		catch (ArgumentException)
		{
			return false;
		}
	}

	static void Tap(float x, float z)
	{
		Camera camera = Camera.main;
		if (camera == null)
			throw new InvalidOperationException("no main camera");
		Vector3 screen = camera.WorldToScreenPoint(new Vector3(x, 0f, z));
		screen.z = 0f;
		Touch(screen, 0f);
	}

	/// <summary>Holds the pointer at a screen point for the time given (at least one frame).</summary>
	static void Touch(Vector3 screen, float seconds)
	{
		Input.SetPointer(true, screen);
		Hold(seconds, () => Input.SetPointer(false, screen));
	}

	static void Key(KeyCode key, float seconds)
	{
		Input.SetKey(key, true);
		Hold(seconds, () => Input.SetKey(key, false));
	}

	/// <summary>Runs the frames of a press held for the time given (at least one frame), then releases it.</summary>
	static void Hold(float seconds, Action release)
	{
		try
		{
			if (seconds > 0f)
				Host.Run(seconds);
			else
				Host.Step();
		}
		finally
		{
			release();
		}
	}

	/// <summary>
	/// As the EventSystem does for a drag: begin and drag on the object that handles dragging (the
	/// first one or a parent), then drop on the target or its parents, then end the drag.
	/// </summary>
	static void Drag(GameObject from, GameObject onto)
	{
		GameObject dragged = ExecuteEvents.GetEventHandler<IBeginDragHandler>(from) ?? ExecuteEvents.GetEventHandler<IDragHandler>(from) ?? from;
		PointerEventData data = new PointerEventData(EventSystem.current);
		data.pointerPress = from;
		data.pointerDrag = dragged;
		data.pointerEnter = onto;
		data.dragging = true;
		ExecuteEvents.Execute(dragged, data, ExecuteEvents.beginDragHandler);
		ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
		ExecuteEvents.ExecuteHierarchy(onto, data, ExecuteEvents.dropHandler);
		data.dragging = false;
		ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
	}

	static void Show(string path)
	{
		if (path == null)
		{
			foreach (GameObject root in Roots())
				Show(root, 0);
		}
		else
			Show(Find(path), 0);
	}

	static void Show(GameObject go, int depth)
	{
		if (!go.activeInHierarchy)
			return;
		output.WriteLine(new string(' ', 2 * depth) + go.name + Describe(go));
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			Show(t.GetChild(i).gameObject, depth + 1);
	}

	/// <summary>What a person sees of one object: where it is in the world, its text, the item an icon shows, slider value and button state.</summary>
	static string Describe(GameObject go)
	{
		string s = "";
		if (!(go.transform is RectTransform))
		{
			Vector3 p = go.transform.position;
			s += string.Format(CultureInfo.InvariantCulture, " at ({0:0.#}, {1:0.#}, {2:0.#})", p.x, p.y, p.z);
		}
		Text text = go.GetComponent<Text>();
		if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
			s += " \"" + text.text.Replace("\r", "").Replace("\n", "\\n") + "\"";
		ItemOnObject icon = go.GetComponent<ItemOnObject>();
		if (icon != null && icon.item != null)
			s += " item=\"" + icon.item.itemName + "\"";
		Slider slider = go.GetComponent<Slider>();
		if (slider != null)
			s += " slider=" + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
		Button button = go.GetComponent<Button>();
		if (button != null)
			s += button.interactable ? " [button]" : " [button disabled]";
		return s;
	}

	static string Format(object value)
	{
		if (value == null)
			return "null";
		if (value is float)
			return ((float)value).ToString("0.###", CultureInfo.InvariantCulture);
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	// ---------------------------------------------------------------------------------- paths

	/// <summary>The active scene roots, in creation order.</summary>
	public static List<GameObject> Roots()
	{
		List<GameObject> roots = new List<GameObject>();
		foreach (Transform t in (Transform[])UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			if (t.parent == null && t.gameObject.activeInHierarchy)
				roots.Add(t.gameObject);
		}
		return roots;
	}

	/// <summary>The active object at PATH (names joined by '/' from a scene root); throws if none.</summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Trim('/').Split('/');
		GameObject current = null;
		foreach (GameObject root in Roots())
		{
			if (root.name == names[0])
			{
				current = root;
				break;
			}
		}
		for (int i = 1; current != null && i < names.Length; i++)
		{
			Transform t = current.transform;
			current = null;
			for (int c = 0; c < t.childCount; c++)
			{
				GameObject child = t.GetChild(c).gameObject;
				if (child.name == names[i] && child.activeInHierarchy)
				{
					current = child;
					break;
				}
			}
		}
		if (current == null)
			throw new ArgumentException("no active object at " + path);
		return current;
	}
}
