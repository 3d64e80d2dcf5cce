// Stand-in for Unity 3.x's UnityEngine.GameObject: components, tag, layer, active, Find, FindWithTag, AddComponent.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		static Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		internal List<Component> components = new List<Component>();
		internal bool isPrefab, keep;
		bool isActive = true;
		Transform t;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			objName = name;
			t = new Transform();
			t.go = this;
			components.Add(t);
			all.Add(this);
		}

		// Unity 3: active is this object's own flag; children keep their own.
		public bool active {
			get { return isActive; }
			set {
				if (isActive == value) return;
				isActive = value;
				if (value && Host.inFrame && !Host.building) Host.FlushAwake();
			}
		}
		internal bool activeInHierarchy { get { return isActive; } }

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) if (c is T) return (T)c;
			return null;
		}
		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component {
			var r = new List<T>();
			foreach (Component c in components) if (c is T) r.Add((T)c);
			return r.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) {
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			// Here the new script is put on Host's pending list, and FlushAwake is called only
			// while a frame runs and no level is being built; Unity runs Awake inside AddComponent
			// itself.
			if (c is MonoBehaviour) {
				Host.pendingAwake.Add(c);
				if (Host.inFrame && !Host.building) Host.FlushAwake();
			}
			return c;
		}
		public Component AddComponent(string className) {
			Type type;
			if (!typesByName.TryGetValue(className, out type)) {
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					Type[] ts;
					try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types; }
					foreach (Type x in ts)
						if (x != null && x.Name == className && typeof(Component).IsAssignableFrom(x) && (type == null || x.Namespace == null)) type = x;
				}
				typesByName[className] = type;
			}
			if (type == null) { Host.Print("AddComponent: no class named " + className); return null; }
			return AddComponent(type);
		}

		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject g in all)
					if (g.active && g.objName == parts[0] && g.t.parent == null) {
						Transform f = parts.Length > 1 ? g.t.Find(parts[1]) : g.t;
						if (f != null && f.gameObject.active) return f.gameObject;
					}
				return null;
			}
			foreach (GameObject g in all) if (g.active && g.objName == name) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag) {
			foreach (GameObject g in all) if (g.active && g.tag == tag) return g;
			return null;
		}
	}
}
