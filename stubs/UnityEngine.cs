// Stand-in for the Unity engine: only the members that the game's scripts call, plus Engine, the few
// hooks the host (Player.cs) needs to run frames, press keys, register prefabs and empty the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		public static T Instantiate<T>(T original) where T : Object {
			// Only a GameObject can be copied here, whereas Unity also accepts a component and
			// returns that component on a copy of its object.
			GameObject copy = (original as GameObject).Copy(null);
			GameObject.Sync(copy);
			return copy as T;
		}

		public static void Destroy(Object o) { Engine.pending.Add(o); }

		public static void DestroyImmediate(Object o) {
			if (o is Component c) {
				// A removed component gets no OnDisable or OnDestroy call here, unlike in Unity.
				c.gameObject.components.Remove(c);
			} else if (o is GameObject go) {
				go.transform.parent = null;
				foreach (GameObject g in go.Subtree()) g.destroyed = true;
				GameObject.Sync(go);
				foreach (GameObject g in go.Subtree()) Engine.scene.Remove(g);
			}
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene = true;
		bool active = true;

		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			active = value;
			Sync(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			Sync(this);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>
		/// Components on inactive objects are included here, whereas Unity's default leaves
		/// inactive children out.
		/// </summary>
		public T[] GetComponentsInChildren<T>() { return Subtree().SelectMany(g => g.components).OfType<T>().ToArray(); }

		public void SendMessage(string methodName) {
			// A method that no behaviour has is skipped silently, while Unity's default
			// SendMessage logs an error when nothing receives it. Only methods without parameters
			// are found.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName);
		}

		public static GameObject Find(string name) { return Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

		public static GameObject FindGameObjectWithTag(string tag) { return Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }

		internal IEnumerable<GameObject> Subtree() { return new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Subtree())); }

		internal GameObject Copy(Transform parent) {
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, active = active };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components) copy.components.Add(c.CopyTo(copy));
			foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
			return copy;
		}

		// Runs Awake, OnEnable and OnDisable for the behaviours under go whose state has changed.
		internal static void Sync(GameObject go) {
			foreach (GameObject g in go.Subtree().ToList()) {
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) {
					// Here Awake also waits for the behaviour to be enabled, whereas Unity runs
					// Awake for a disabled script as soon as its object is active.
					bool on = g.inScene && !g.destroyed && g.activeInHierarchy && b.enabled;
					if (on == b.on) continue;
					b.on = on;
					if (on && !b.awoken) {
						b.awoken = true;
						b.Call("Awake");
					}
					b.Call(on ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		internal virtual Component CopyTo(GameObject go) {
			Component copy = (Component) MemberwiseClone();
			copy.gameObject = go;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				_enabled = value;
				GameObject.Sync(gameObject);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, on;

		public void StartCoroutine(IEnumerator routine) {
			Engine.Coroutine coroutine = new Engine.Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(coroutine);
			Engine.Step(coroutine);
		}

		internal void Call(string method) {
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
		}

		internal override Component CopyTo(GameObject go) {
			MonoBehaviour copy = (MonoBehaviour) base.CopyTo(go);
			copy.awoken = copy.started = copy.on = false;
			return copy;
		}
	}

	public class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Like Unity, a new parent keeps the world position.
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 world = position;
				_parent?.children.Remove(this);
				_parent = value;
				_parent?.children.Add(this);
				position = world;
				GameObject.Sync(gameObject);
			}
		}

		public Vector3 position {
			// Parent rotation and scale are ignored, and the world position is the plain sum of
			// local positions, unlike in Unity.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public Transform FindChild(string name) { return children.FirstOrDefault(t => t.gameObject.name == name); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public static Color green { get { return new Color { g = 1, a = 1 }; } }
		public static Color white { get { return new Color { r = 1, g = 1, b = 1, a = 1 }; } }
	}

	public struct Bounds
	{
		public Vector3 center, extents;

		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public abstract class Collider : Component
	{
		public abstract Bounds bounds { get; }
	}

	// World-space bounds with no rotation or scale.
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return new Bounds { center = transform.position + center, extents = size * 0.5f }; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public float time;
		public bool isPlaying;

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		// A prefab that the host registered, else the text file Resources/<path> beside the program.
		public static Object Load(string path) {
			if (prefabs.TryGetValue(path, out Object prefab)) return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	// In memory only: Save keeps nothing.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int value) ? value : defaultValue; }

		public static void SetInt(string key, int value) { ints[key] = value; }

		public static void Save() { }

		public static void DeleteAll() { ints.Clear(); }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool tapped;

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		public static bool GetMouseButtonDown(int button) { return button == 0 && tapped; }
	}

	public static class Time
	{
		/// <summary>
		/// This is a settable field fixed at 1/30 s, whereas Unity's deltaTime is a read-only
		/// property measured each frame.
		/// </summary>
		public static float deltaTime = 1f / 30;
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;

		public static float Floor(float f) { return MathF.Floor(f); }

		public static float Ceil(float f) { return MathF.Ceiling(f); }

		public static float Pow(float f, float p) { return MathF.Pow(f, p); }

		public static float Max(float a, float b) { return MathF.Max(a, b); }

		public static float Sin(float f) { return MathF.Sin(f); }

		public static float Sign(float f) { return f >= 0 ? 1 : -1; }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0, 1); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogError(object message) { Console.WriteLine("Error: " + message); }

		/// <summary>
		/// This draws nothing, whereas Unity draws the ray in the scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public static class Application
	{
		public static event Action quitting;

		/// <summary>
		/// This prints the address instead of opening it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }

		public static void Quit() { quitting?.Invoke(); }
	}

	public class WaitForEndOfFrame { }

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A local sign-in that always succeeds.
	public static class Social
	{
		public class LocalUser
		{
			public bool authenticated;

			public void Authenticate(Action<bool> callback) {
				authenticated = true;
				callback(true);
			}
		}

		public static LocalUser localUser = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback) {
			Console.WriteLine("Report score " + score + " to " + board);
			callback(true);
		}

		public static void ShowLeaderboardUI() { Console.WriteLine("Show leaderboard"); }
	}

	// Android's Java bridge: prints each call with its arguments.
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string method, params object[] args) {
			Console.WriteLine(className + "." + method + "(" + string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : a)) + ")");
		}

		public T Call<T>(string method, params object[] args) {
			Call(method, args);
			// This always gives default(T), whereas a real Java call returns the method's result.
			return default(T);
		}

		public T GetStatic<T>(string field) {
			return (T) (typeof(T) == typeof(string) ? (object) (className + "." + field) : new AndroidJavaObject(field));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	// The host's hooks: run one frame, press a key or tap for the next frame, register a prefab, empty the scene.
	public static class Engine
	{
		internal class Coroutine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public float wait;
		}

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> pending = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		public static void Press(KeyCode key) { Input.keys.Add(key); }

		public static void Tap() { Input.tapped = true; }

		// The prefab leaves the scene: Find, FindGameObjectWithTag and the frame loop no longer see it.
		public static void Register(GameObject prefab) {
			foreach (GameObject g in prefab.Subtree()) {
				g.inScene = false;
				scene.Remove(g);
			}
			Resources.prefabs[prefab.name] = prefab;
		}

		public static void Clear() {
			foreach (GameObject g in scene) g.inScene = false;
			scene.Clear();
			pending.Clear();
			coroutines.Clear();
			Resources.prefabs.Clear();
		}

		public static void Frame() {
			List<MonoBehaviour> live = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.on).ToList();
			foreach (MonoBehaviour b in live.Where(b => b.on && !b.started)) {
				b.started = true;
				b.Call("Start");
			}
			foreach (MonoBehaviour b in live.Where(b => b.on)) b.Call("Update");
			foreach (Coroutine c in coroutines.ToList()) {
				c.wait -= Time.deltaTime;
				if (c.wait > 0) continue;
				if (c.owner.on) Step(c);
				else coroutines.Remove(c);
			}
			foreach (Object o in pending.ToList()) Object.DestroyImmediate(o);
			pending.Clear();
			Input.keys.Clear();
			Input.tapped = false;
		}

		internal static void Step(Coroutine c) {
			// Any yielded value except WaitForSeconds, WaitForEndOfFrame included, resumes on the
			// next frame, whereas Unity resumes WaitForEndOfFrame at the end of the same frame.
			if (!c.routine.MoveNext()) coroutines.Remove(c);
			else if (c.routine.Current is WaitForSeconds w) c.wait = w.seconds;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Color color;
	}

	public class Button : Behaviour
	{
		public Image image = new Image();
	}
}
