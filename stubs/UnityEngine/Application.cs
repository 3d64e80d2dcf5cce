// Stand-in for Unity 3.x's UnityEngine Application, Time, Debug, PlayerPrefs, Resources, QualitySettings and the RPC/HideInInspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Application {
		public static bool isWebPlayer { get { return false; } }
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static int levelCount { get { return Host.levels.Count; } }
		public static int targetFrameRate = -1;

		public static void LoadLevel(int index) { Host.LoadLevel(index); }
		public static void LoadLevel(string name) {
			int i = Host.levels.FindIndex(l => l.Key == name);
			if (i < 0) Host.Print("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else Host.LoadLevel(i);
		}
		/// <summary>
		/// Every level counts as fully streamed here (true, with progress 1), unlike a Unity web
		/// player, which reports levels that are still downloading.
		/// </summary>
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return true; }
		public static float GetStreamProgressForLevel(int levelIndex) { return 1; }
		public static void OpenURL(string url) {
			Host.OpenedUrls.Add(url);
			Host.Print("OpenURL: " + url);
		}
		public static void Quit() {
			Host.QuitRequested = true;
			Host.Print("Quit");
		}
		public static void ExternalEval(string script) { Host.Print("ExternalEval: " + script); }
		public static void ExternalCall(string functionName, params object[] args) {
			Host.Print("ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float timeScale = 1;
		/// <summary>
		/// Every frame counts as 0.02 seconds scaled by timeScale, unlike Unity, where deltaTime is
		/// the measured length of the last frame; at timeScale 0 it is 0, so HeadLookController's
		/// LateUpdate returns at once.
		/// </summary>
		public static float deltaTime { get { return 0.02f * timeScale; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static int frameCount { get; internal set; }
	}

	public static class Debug {
		public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
	}

	// Kept in a plain text file (UNITY_PLAYERPREFS, default PlayerPrefs.txt): one "type<TAB>key<TAB>value" a line, escaped.
	public static class PlayerPrefs {
		internal static Dictionary<string, object> prefs;

		static string FilePath { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.txt"; } }
		static Dictionary<string, object> Prefs {
			get {
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath)) {
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? (object)int.Parse(v) : p[0] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
					}
				return prefs;
			}
		}
		static void Set(string key, object value) {
			Prefs[key] = value;
			var lines = new List<string>();
			foreach (var kv in prefs) {
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				lines.Add(type + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(v));
			}
			File.WriteAllLines(FilePath, lines);
		}

		public static int GetInt(string key) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static string GetString(string key) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
	}

	public static class Resources {
		// Loads Resources/<path>.wav next to the program as an AudioClip; null if absent.
		public static Object Load(string path) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
			if (!File.Exists(file)) return null;
			byte[] b = File.ReadAllBytes(file);
			int byteRate = 0, data = 0;
			for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4)) {
				string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
				if (id == "fmt ") byteRate = BitConverter.ToInt32(b, i + 16);
				if (id == "data") { data = BitConverter.ToInt32(b, i + 4); break; }
			}
			return new AudioClip { name = path, length = byteRate > 0 ? (float)data / byteRate : 0 };
		}
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings {
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
