// Stand-in for Unity's Input, Time and Debug. The Player sets the input before a frame (the Set and
// Press members are not Unity's); the engine clears it after the frame, but for the mouse position.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		private static bool[] down = new bool[3], held = new bool[3], up = new bool[3];
		private static List<string> buttons = new List<string>();
		private static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }

		public static void SetMouseButton(int button, bool isDown, bool isHeld, bool isUp) {
			down[button] = isDown;
			held[button] = isHeld;
			up[button] = isUp;
		}

		public static void PressButton(string buttonName) {
			buttons.Add(buttonName);
		}

		public static void SetAxis(string axisName, float value) {
			axes[axisName] = value;
		}

		internal static void Clear() {
			down = new bool[3];
			held = new bool[3];
			up = new bool[3];
			buttons.Clear();
			axes.Clear();
		}

		public static bool GetMouseButtonDown(int button) {
			return down[button];
		}

		public static bool GetMouseButton(int button) {
			return held[button];
		}

		public static bool GetMouseButtonUp(int button) {
			return up[button];
		}

		public static bool GetButtonDown(string buttonName) {
			return buttons.Contains(buttonName);
		}

		public static float GetAxis(string axisName) {
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}
	}

	public static class Time {
		public static int frameCount;

		/// <summary>
		/// A fixed step of 50 frames a second.
		/// </summary>
		public static float deltaTime {
			get { return 0.02f; }
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.Out.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine(message);
		}
	}
}

namespace UnityEngine.Assertions {
	public static class Assert {
		public static void IsNotNull(object value) {
			if (value == null) throw new Exception("Assertion failed: value is null");
		}
	}
}
