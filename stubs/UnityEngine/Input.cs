// Stand-in for Unity 3.x's UnityEngine.Input, Screen and Resolution: axes, buttons and the mouse position come from
// the host (Host.Press/Hold/Release/SetAxis/MousePosition); the screen is a fixed 1024x768 with one resolution.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Input {
		internal enum State { Down, Held, Up }
		internal static Dictionary<string, State> buttons = new Dictionary<string, State>();
		internal static HashSet<string> pressOnly = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector3 mouse = new Vector3(512, 384, 0);

		static bool Is(string name, State s) {
			State v;
			return buttons.TryGetValue(name, out v) && v == s;
		}
		public static float GetAxis(string axisName) {
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0;
		}
		public static bool GetButtonDown(string buttonName) { return Is(buttonName, State.Down); }
		public static bool GetButtonUp(string buttonName) { return Is(buttonName, State.Up); }
		public static Vector3 mousePosition { get { return mouse; } }

		// End of a frame: a new press is held (or let go, for Host.Press), a release is over.
		internal static void EndFrame() {
			foreach (string b in new List<string>(buttons.Keys)) {
				if (buttons[b] == State.Up) buttons.Remove(b);
				else if (buttons[b] == State.Down) buttons[b] = pressOnly.Remove(b) ? State.Up : State.Held;
			}
		}
	}

	public struct Resolution {
		public int width, height;
	}

	public sealed class Screen {
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static Resolution[] resolutions { get { return new Resolution[] { new Resolution { width = 1024, height = 768 } }; } }
		public static bool fullScreen;
		public static bool showCursor = true;
		public static void SetResolution(int width, int height, bool fullscreen) { fullScreen = fullscreen; }
	}

	public static partial class Host {
		static partial void EndInputFrame() { Input.EndFrame(); }
		static partial void ResetInput() {
			Input.buttons.Clear(); Input.pressOnly.Clear(); Input.axes.Clear();
			Input.mouse = new Vector3(512, 384, 0);
			UnityEngine.Screen.fullScreen = false; UnityEngine.Screen.showCursor = true;
			Random.rng = new System.Random(1);
		}

		// A key press: down in the next frame, up in the one after; runs those two frames.
		public static void Press(string button) {
			Input.buttons[button] = Input.State.Down;
			Input.pressOnly.Add(button);
			Frames(2);
		}
		// Held down from the next frame until Release; runs that frame.
		public static void Hold(string button) {
			if (!ButtonHeld(button)) Input.buttons[button] = Input.State.Down;
			Input.pressOnly.Remove(button);
			Frame();
		}
		// Let go: up in the next frame; runs that frame.
		public static void Release(string button) {
			if (ButtonHeld(button)) Input.buttons[button] = Input.State.Up;
			Input.pressOnly.Remove(button);
			Frame();
		}
		static bool ButtonHeld(string button) { return Input.buttons.ContainsKey(button) && Input.buttons[button] != Input.State.Up; }
		public static void SetAxis(string axis, float v) { Input.axes[axis] = v; }
		public static Vector3 MousePosition { get { return Input.mouse; } set { Input.mouse = value; } }
	}
}
