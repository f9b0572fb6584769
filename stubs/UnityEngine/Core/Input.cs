// Stand-in for Unity's Input: the touches, keys and buttons that EngineHost sets for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal class State
		{
			public Touch[] touches = new Touch[0];
			public HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
			public HashSet<string> buttonsDown = new HashSet<string>();
		}

		internal static State current = new State();
		internal static State next = new State();

		internal static void NextFrame()
		{
			current = next;
			next = new State();
		}

		internal static void Reset()
		{
			current = new State();
			next = new State();
		}

		public static int touchCount
		{
			get { return current.touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return current.touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return current.keysDown.Contains(key);
		}

		public static bool GetButtonDown(string buttonName)
		{
			// A button name that is not set up gives false here, unlike Unity, which throws an
			// ArgumentException.
			return current.buttonsDown.Contains(buttonName);
		}
	}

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
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		LeftShift = 304,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
