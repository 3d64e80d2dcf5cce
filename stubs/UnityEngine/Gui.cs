// Stand-in for Unity 3.x's immediate-mode GUI (GUI, GUILayout, GUIContent, GUISkin, GUIStyle, GUILayoutOption) in
// text mode: nothing is drawn; each control drawn in a frame's OnGUI is recorded for Host.Screen(), and the host's
// clicks, typed text and hovering come back through the controls by their text.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine {
	public class GUIContent {
		public string text, tooltip;
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}

	public class GUIStyle {
		public string name = "";
	}

	// Styles by name: the host may fill customStyles; GetStyle makes an unknown name on demand.
	public class GUISkin : Object {
		public List<GUIStyle> customStyles = new List<GUIStyle>();
		public GUIStyle GetStyle(string styleName) {
			foreach (GUIStyle s in customStyles)
				if (s.name == styleName) return s;
			GUIStyle n = new GUIStyle { name = styleName };
			customStyles.Add(n);
			return n;
		}
	}

	public sealed class GUILayoutOption {
	}

	public class GUI {
		public delegate void WindowFunction(int id);

		static GUISkin defaultSkin = new GUISkin { name = "GameSkin" };
		static GUISkin currentSkin = defaultSkin;
		static string tip = "";
		public static Color color = Color.white;
		public static GUISkin skin { get { return currentSkin; } set { currentSkin = value ?? defaultSkin; } }
		public static string tooltip { get { return tip; } }

		// A control drawn this frame: kind (with a text field's number), text, tooltip, and where a texture or label lies.
		internal class Drawn {
			public string kind, text, tip, place;
		}
		internal static List<Drawn> drawn = new List<Drawn>(), lastDrawn = new List<Drawn>();
		internal static string click, hover;
		internal static int clickNth;
		internal static Dictionary<int, string> typed = new Dictionary<int, string>();
		static int fields, seen;
		static float left, top;	// the open groups' offset
		static Stack<Rect> groups = new Stack<Rect>();

		internal static void Record(string kind, string text, string tooltip) {
			drawn.Add(new Drawn { kind = kind, text = text ?? "", tip = tooltip ?? "" });
		}
		static void Record(string kind, string text, Rect r) {
			Record(kind, text, null);
			drawn[drawn.Count - 1].place = string.Format("at {0:F0},{1:F0} size {2:F0}x{3:F0}", left + r.x, top + r.y, r.width, r.height);
		}
		// True once for the host's click on the clickNth control (from 1) drawn this frame with this text.
		internal static bool Clicked(string kind, string text, string tooltip) {
			Record(kind, text, tooltip);
			if (click == null || click != text || ++seen < clickNth) return false;
			click = null;
			return true;
		}
		internal static string Field(string kind, string text, int maxLength, char mask) {
			int n = fields++;
			string t;
			if (typed.TryGetValue(n, out t)) {
				typed.Remove(n);
				text = maxLength >= 0 && t.Length > maxLength ? t.Substring(0, maxLength) : t;
			}
			text = text ?? "";
			Record(kind + " " + n, mask == 0 ? text : new string(mask, text.Length), null);
			return text;
		}
		internal static void Begin() {
			fields = seen = 0;
			left = top = 0;
			groups.Clear();
			drawn = new List<Drawn>();
			currentSkin = defaultSkin;
			color = Color.white;
			tip = "";
			if (hover != null)
				foreach (Drawn d in lastDrawn)
					if (d.text == hover && d.tip != "") { tip = d.tip; break; }
		}
		internal static void End() { lastDrawn = drawn; }
		internal static void Reset() {
			drawn = new List<Drawn>(); lastDrawn = new List<Drawn>();
			click = hover = null; typed.Clear(); tip = "";
			currentSkin = defaultSkin = new GUISkin { name = "GameSkin" };
			color = Color.white;
		}
		static string TextureName(Texture t) { return t == null ? "(none)" : t.name; }

		public static void Label(Rect position, string text) { Record("Label", text, position); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", text, position); }
		public static void Label(Rect position, Texture image) { Record("Texture", TextureName(image), position); }
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", TextureName(image), position); }
		public static void Box(Rect position, string text) { Record("Box", text, null); }
		public static bool Button(Rect position, string text) { return Clicked("Button", text, null); }
		public static bool Button(Rect position, GUIContent content) { return Clicked("Button", content.text, content.tooltip); }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) {
			for (int i = 0; i < texts.Length; i++)
				if (Clicked(i == selected ? "Grid selected" : "Grid", texts[i], null)) selected = i;
			return selected;
		}
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
			Record("Window", text, null);
			func(id);
			return clientRect;
		}
		public static void BringWindowToFront(int windowID) { }
		public static void BeginGroup(Rect position) {
			groups.Push(position);
			left += position.x;
			top += position.y;
		}
		public static void EndGroup() {
			Rect g = groups.Pop();
			left -= g.x;
			top -= g.y;
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public class GUILayout {
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("Label", text, null); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked("Button", text, null); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Clicked("Button", content.text, content.tooltip); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field("TextField", text, -1, (char)0); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Field("TextArea", text, -1, (char)0); }
		public static string PasswordField(string password, char maskChar, int maxLength, params GUILayoutOption[] options) {
			return GUI.Field("PasswordField", password, maxLength, maskChar);
		}
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
	}

	public static partial class Host {
		static partial void BeginGui() { GUI.Begin(); }
		static partial void EndGui() { GUI.End(); }
		static partial void ResetGui() { GUI.Reset(); }

		// Clicks the nth Button (or selection grid entry) drawn with this text, from 1 in draw order; runs frames until it
		// is taken (at most 3).
		public static bool Click(string text, int nth = 1) {
			GUI.click = text;
			GUI.clickNth = nth;
			for (int i = 0; i < 3 && GUI.click != null; i++) Frame();
			bool found = GUI.click == null;
			GUI.click = null;
			return found;
		}
		// Types text into text field or area number field (draw order in a frame, from 0); runs frames until it is taken (at most 3).
		public static bool Type(int field, string text) {
			GUI.typed[field] = text;
			for (int i = 0; i < 3 && GUI.typed.ContainsKey(field); i++) Frame();
			return !GUI.typed.Remove(field);
		}
		// Puts the mouse over the control with this text (null: over none): GUI.tooltip becomes its tooltip (the first such
		// control with one). Runs two frames.
		public static void Hover(string text) {
			GUI.hover = text;
			Frames(2);
		}
		// The controls drawn in the last frame, one line each.
		public static List<string> Screen() {
			var r = new List<string>();
			foreach (GUI.Drawn d in GUI.lastDrawn) {
				string text = Regex.Replace(d.text.Trim(), @"\s*\n\s*", " / ");
				r.Add("[" + d.kind + "] " + text + (d.tip == "" ? "" : " (tooltip: " + d.tip + ")") + (d.place == null ? "" : " " + d.place));
			}
			return r;
		}
	}
}
