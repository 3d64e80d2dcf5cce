// Stand-in for Unity 3.x's UnityEngine.Component, Behaviour, MonoBehaviour and Coroutine.
using System;
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// Setting enabled here only stores the flag, unlike Unity, which also calls OnEnable or
		/// OnDisable on a script.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	// Something a coroutine can yield that holds it until KeepWaiting turns false (WWW, Coroutine).
	internal interface IYieldWait {
		bool KeepWaiting { get; }
	}

	public sealed class Coroutine : IYieldWait {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int startFrame;
		bool IYieldWait.KeepWaiting { get { return !done; } }
	}
}
