// Stand-in for the Unity 3.x player loop: levels, the frame (messages, coroutines, deferred Destroy, LoadLevel), printing.
// Host is the face the example host and the tests drive; other parts of it live in Gui.cs, Input.cs, Network.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static partial class Host {
		public static Action<string> Output;
		public static List<string> Messages = new List<string>();
		public static int ExceptionCount;
		public static bool QuitRequested;
		public static List<string> OpenedUrls = new List<string>();

		internal static List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		internal static List<Component> pendingAwake = new List<Component>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool inFrame, building;
		internal static int pendingLevel = -1;
		static bool flushing;

		static partial void StepPhysics();
		static partial void BeginGui();
		static partial void EndGui();
		static partial void EndInputFrame();
		static partial void ResetGui();
		static partial void ResetInput();
		static partial void ResetPhysics();
		static partial void ResetNetwork();
		static partial void ResetWww();

		public static void Print(string line) {
			Messages.Add(line);
			if (Output != null) Output(line);
		}
		public static List<string> TakeMessages() {
			List<string> m = Messages;
			Messages = new List<string>();
			return m;
		}

		public static void RegisterLevel(string name, Action build) { levels.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void Start() { LoadLevelNow(0, false); }

		public static GameObject MakePrefab(GameObject go) {
			go.isPrefab = true;
			GameObject.all.Remove(go);
			foreach (Transform c in go.transform) MakePrefab(c.gameObject);
			return go;
		}

		public static void SendMessage(string objectName, string method, object arg) {
			GameObject go = GameObject.Find(objectName);
			if (go == null) Print("SendMessage: no object named " + objectName);
			else UnityEngine.Messages.SendAll(go, method, arg);
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Frame() {
			inFrame = true;
			try {
				FlushAwake();
				bool any = true;
				while (any) {
					any = false;
					foreach (MonoBehaviour b in Behaviours(false))
						if (b && !b.started && b.awoken && b.enabled) {
							b.started = any = true;
							UnityEngine.Messages.Send(b, "Start");
						}
				}
				// FixedUpdate and the physics step run exactly once in each frame here whenever
				// timeScale is above zero. Unity instead runs them on a fixed time step, which can
				// mean none, one or several times in a single frame.
				if (Time.timeScale > 0) {
					Tick("FixedUpdate");
					StepPhysics();
				}
				Tick("Update");
				RunCoroutines();
				Tick("LateUpdate");
				BeginGui();
				// OnGUI is sent once per frame here. Unity calls it several times a frame, once
				// for each GUI event (layout, repaint and input events).
				Tick("OnGUI");
				EndGui();
				for (int i = 0; i < destroyQueue.Count; i++)
					if (destroyQueue[i].Value <= Time.time) { Object o = destroyQueue[i].Key; destroyQueue.RemoveAt(i--); Object.DestroyNow(o); }
				if (pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; LoadLevelNow(l, true); }
				EndInputFrame();
			} finally { inFrame = false; }
			Time.frameCount++;
			Time.time += Time.deltaTime;
		}

		public static void Reset() {
			foreach (GameObject g in GameObject.all.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			GameObject.all.Clear();
			levels.Clear(); pendingAwake.Clear(); destroyQueue.Clear(); coroutines.Clear();
			pendingLevel = -1; inFrame = building = false;
			Messages = new List<string>(); ExceptionCount = 0; QuitRequested = false; OpenedUrls = new List<string>();
			Time.time = 0; Time.timeScale = 1; Time.frameCount = 0;
			Application.loadedLevel = -1; Application.loadedLevelName = ""; Application.targetFrameRate = -1;
			QualitySettings.currentLevel = QualityLevel.Good;
			PlayerPrefs.prefs = null;
			ResetGui(); ResetInput(); ResetPhysics(); ResetNetwork(); ResetWww();
		}

		// Live scene MonoBehaviours on active objects; started: only those whose Start has run.
		static List<MonoBehaviour> Behaviours(bool started) {
			var r = new List<MonoBehaviour>();
			foreach (GameObject g in GameObject.all.ToArray())
				if (g.active)
					foreach (Component c in g.components)
						if (c is MonoBehaviour && (!started || ((MonoBehaviour)c).started)) r.Add((MonoBehaviour)c);
			return r;
		}
		static void Tick(string method) {
			foreach (MonoBehaviour b in Behaviours(true))
				if (b && b.enabled && b.go.active) UnityEngine.Messages.Send(b, method);
		}

		internal static void FlushAwake() {
			if (flushing) return;
			flushing = true;
			try {
				for (int i = 0; i < pendingAwake.Count;) {
					Component c = pendingAwake[i];
					if (c && !c.go.isPrefab && !c.go.active) { i++; continue; }
					pendingAwake.RemoveAt(i);
					if (c && !c.go.isPrefab) { ((MonoBehaviour)c).awoken = true; UnityEngine.Messages.Send(c, "Awake"); }
				}
			} finally { flushing = false; }
		}

		internal static void LoadLevel(int index) {
			if (index < 0 || index >= levels.Count) Print("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
			else pendingLevel = index;
		}
		static void LoadLevelNow(int index, bool notify) {
			foreach (GameObject g in GameObject.all.ToArray())
				if (g.transform.parent == null && !g.keep) Object.DestroyNow(g);
			Application.loadedLevel = index;
			Application.loadedLevelName = levels[index].Key;
			Print("Loaded level " + index + " \"" + levels[index].Key + "\"");
			building = true;
			try { levels[index].Value(); } finally { building = false; }
			bool was = inFrame;
			inFrame = true;
			FlushAwake();
			if (notify) UnityEngine.Messages.Broadcast("OnLevelWasLoaded", index);
			inFrame = was;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine co = new Coroutine { owner = owner, routine = routine, startFrame = inFrame ? Time.frameCount : -1 };
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}
		static void Step(Coroutine co) {
			try {
				if (!co.routine.MoveNext()) co.done = true;
			} catch (Exception e) {
				co.done = true;
				string n = co.routine.GetType().Name;
				Report(co.owner.GetType().Name, n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n, e);
			}
		}
		static void RunCoroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (!co.owner) co.done = true;
				if (co.done || co.startFrame == Time.frameCount) continue;
				IYieldWait w = co.routine.Current as IYieldWait;
				if (w == null || !w.KeepWaiting) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Report(string type, string method, Exception e) {
			ExceptionCount++;
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Print("Exception in " + type + "." + method + ": " + e.GetType().Name + ": " + e.Message + (at == "" ? "" : " (" + at + ")"));
		}
	}

	// Calls message methods by name on the most-derived class that declares one (private included), as Unity does.
	internal static class Messages {
		static Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		static MethodInfo Find(Type type, string method, int argc) {
			var key = (type, method, argc);
			MethodInfo found;
			if (cache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == method) {
						int n = m.GetParameters().Length;
						if (n == argc) { found = m; break; }
						if (n == 0) found = m;
					}
			cache[key] = found;
			return found;
		}

		public static object Send(Component c, string method, params object[] args) {
			MethodInfo m = Find(c.GetType(), method, args.Length);
			if (m == null) return null;
			object r;
			try {
				r = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
			} catch (Exception e) {
				Host.Report(c.GetType().Name, method, e is TargetInvocationException ? e.InnerException : e);
				return null;
			}
			if (r is IEnumerator && c is MonoBehaviour) Host.StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
			return r;
		}
		public static void SendAll(GameObject go, string method, params object[] args) {
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && c) Send(c, method, args);
		}
		public static void Broadcast(string method, params object[] args) {
			foreach (GameObject g in GameObject.all.ToArray()) if (g.active) SendAll(g, method, args);
		}
	}
}
