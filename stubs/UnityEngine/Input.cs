// Stands in for Unity's Input (keys pressed by Engine.PressKey for one frame, the pointer at Engine.PointerPosition,
// no touches), Touch and KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> _down = new HashSet<KeyCode>();

		internal static void NextFrame()
		{
			_down = new HashSet<KeyCode>(Pressed);
			Pressed.Clear();
		}

		public static bool GetKey(KeyCode key)
		{
			return _down.Contains(key);
		}

		// a key is held for one frame only, so the frame it is held is the frame it went down
		public static bool GetKeyDown(KeyCode key)
		{
			return _down.Contains(key);
		}

		public static Vector3 mousePosition
		{
			get { return Engine.PointerPosition; }
		}

		public static int touchCount
		{
			// Always 0 here; on a touch device Unity counts the fingers down.
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}
	}
}
