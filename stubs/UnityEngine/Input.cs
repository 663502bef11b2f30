// Stand-in for UnityEngine.Input and the KeyCode enum. The host sets the pointer (mouse or a single
// touch) and keys; presses and releases are turned into the per-frame "Down"/"Up" edges at the start
// of each Host.Step, so a press made and released between two frames is still seen once.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static bool pointerDown, pointerPressed, pointerReleased, pointerDownEdge;
		static Vector3 pointerPosition;
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> downEdges = new HashSet<KeyCode>();

		/// <summary>Host side: the mouse button 0 / single touch is down or up at this screen position.</summary>
		public static void SetPointer(bool down, Vector3 screenPosition)
		{
			pointerPosition = screenPosition;
			if (down && !pointerDown) pointerPressed = true;
			if (!down && pointerDown) pointerReleased = true;
			pointerDown = down;
		}

		/// <summary>Host side: the key is held (true) or released (false).</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key)) pressed.Add(key);
			if (!down && held.Remove(key)) released.Add(key);
		}

		internal static void BeginFrame()
		{
			pointerDownEdge = pointerPressed;
			pointerPressed = pointerReleased = false;
			downEdges.Clear();
			downEdges.UnionWith(pressed);
			pressed.Clear();
			released.Clear();
		}

		internal static void Reset()
		{
			pointerDown = pointerPressed = pointerReleased = pointerDownEdge = false;
			pointerPosition = Vector3.zero;
			held.Clear();
			pressed.Clear();
			released.Clear();
			downEdges.Clear();
		}

		public static Vector3 mousePosition { get { return pointerPosition; } }

		public static int touchCount { get { return pointerDown ? 1 : 0; } }

		public static bool GetMouseButton(int button)
		{
			return button == 0 && pointerDown;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && pointerDownEdge;
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return downEdges.Contains(key);
		}

	}

	/// <summary>Key codes (Unity's values) for the keys the game and the host use.</summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		LeftShift = 304, LeftControl = 306,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
