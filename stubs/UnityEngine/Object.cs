// Stand-in for Unity 3.x's UnityEngine.Object: name, destroyed-is-null comparison, Instantiate (hierarchy clone), Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		internal string objName = "";

		public string name {
			get { Component c = this as Component; return c != null && c.go != null ? c.go.objName : objName; }
			set { Component c = this as Component; if (c != null && c.go != null) c.go.objName = value; else objName = value; }
		}

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object x, Object y) {
			if (!Alive(x) || !Alive(y)) return !Alive(x) && !Alive(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return Alive(exists); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (obj != null) Host.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) { DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.keep = true;
		}

		internal static void DestroyNow(Object obj) {
			if (!Alive(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				go.transform.SetParentRaw(null);
				MarkDestroyed(go);
			} else {
				Component c = obj as Component;
				if ((object)c != null && c.go != null) c.go.components.Remove(c);
				obj.destroyed = true;
			}
		}
		static void MarkDestroyed(GameObject go) {
			go.destroyed = true;
			GameObject.all.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform ch in go.transform.children.ToArray()) MarkDestroyed(ch.gameObject);
		}

		// Clones the whole hierarchy of a GameObject (or of a component's GameObject) and returns the matching clone.
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<Component[]>();
			GameObject root = CloneObject(src, map, pairs);
			root.objName = src.objName + "(Clone)";
			Transform st = src.transform, rt = root.transform;
			rt.localPosition = place ? position : st.position;
			rt.localRotation = place ? rotation : st.rotation;
			rt.localScale = st.localScale;
			foreach (Component[] p in pairs) CopyFields(p[0], p[1], map);
			foreach (Component[] p in pairs) if (p[1] is MonoBehaviour) Host.pendingAwake.Add(p[1]);
			if (!Host.building) Host.FlushAwake();
			return (Object)map[original];
		}
		static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<Component[]> pairs) {
			GameObject go = new GameObject(src.objName);
			go.tag = src.tag; go.layer = src.layer; go.active = src.active;
			map[src] = go;
			Transform t = go.transform;
			map[src.transform] = t;
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.components.Add(n);
				map[c] = n;
				pairs.Add(new Component[] { c, n });
			}
			foreach (Transform ch in src.transform.children) CloneObject(ch.gameObject, map, pairs).transform.SetParentRaw(t);
			return go;
		}
		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			// Every instance field without [NonSerialized] is copied, private ones included;
			// Unity's Instantiate copies only the fields its serializer handles, which are public
			// fields or fields marked [SerializeField].
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(to, Remap(f.GetValue(from), map));
		}
		// References into the original hierarchy point at the clone; arrays and lists are copied; [Serializable] classes deep-copied as Unity does.
		static object Remap(object v, Dictionary<object, object> map) {
			if (v == null) return null;
			object m;
			if (map.TryGetValue(v, out m)) return m;
			if (v is Object || v is string || v.GetType().IsValueType) return v;
			Array a = v as Array;
			if (a != null) {
				Array n = (Array)a.Clone();
				if (a.Rank == 1) for (int i = 0; i < n.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) n.Add(Remap(e, map));
				return n;
			}
			// Only serializable classes outside any namespace are deep-copied; instances of other
			// classes stay shared between original and clone, whereas Unity copies [Serializable]
			// classes by value whatever their namespace.
			if ((type.Attributes & TypeAttributes.Serializable) != 0 && !(v is Delegate) && type.Namespace == null) {
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
