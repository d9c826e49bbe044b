// Stand-in for the Unity engine, which can't be had here: only the members that src/ calls, doing
// what the scripts rely on, and Engine, the stand-in's own short frame loop that example/ runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class SpaceAttribute : Attribute {
		public SpaceAttribute(float height) {}
	}

	public class Sprite {}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }
	}

	/// <summary>Holds its Euler angles, which is all that the scripts set and turn.</summary>
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }
	}

	public class Transform {
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = new Vector3(1, 1, 1);
		/// <summary>
		/// Adds the angles onto the stored Euler angles with no wrap into 0 to 360 and no
		/// local-space turn, unlike Unity's Rotate, whose eulerAngles always come back within 0 to
		/// 360.
		/// </summary>
		public void Rotate(Vector3 eulers) {
			Vector3 e = rotation.eulerAngles;
			rotation = Quaternion.Euler(e.x + eulers.x, e.y + eulers.y, e.z + eulers.z);
		}
	}

	public class GameObject {
		public string name;
		public Transform transform = new Transform();
		public List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
		}
		public bool activeSelf { get { return active; } }
		/// <summary>
		/// Only sets the flag; no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		public static GameObject Find(string name) {
			return Engine.objects.Find(o => o.active && o.name == name);
		}
		public T AddComponent<T>() where T : Component, new() {
			return (T)AddComponent(typeof(T));
		}
		public Component AddComponent(Type type) {
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			Engine.starting.Add(component);
			return component;
		}
	}

	public class Component {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Schedule(this, methodName, time, repeatRate); }
	}

	public class Collider : Component {}

	public class Camera : Behaviour {
		/// <summary>The first camera on an active object.</summary>
		public static Camera main {
			// Ignores tags and the camera's enabled flag, unlike Unity's Camera.main, which needs
			// an enabled camera tagged MainCamera.
			get { return Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<Camera>().FirstOrDefault(); }
		}
	}

	public static class Mathf {
		public static float Clamp01(float value) { return value < 0 ? 0 : value > 1 ? 1 : value; }
	}

	public static class Time {
		public static float timeScale = 1;
		/// <summary>The frame's length times timeScale.</summary>
		public static float deltaTime;
	}

	public enum KeyCode { Escape, T }

	public static class Input {
		internal static KeyCode? down, up;
		public static bool GetKeyDown(KeyCode key) { return down == key; }
		public static bool GetKeyUp(KeyCode key) { return up == key; }
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public static class Application {
		public static int loadedLevel;
		public static void Quit() { Console.WriteLine("Application.Quit"); Engine.quit = true; }
		/// <summary>
		/// Only prints the address, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); }
		/// <summary>The scene is replaced at the start of the next frame, as the engine completes a load.</summary>
		public static void LoadLevel(int index) { Engine.loading = index; }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs {
		public static int GetInt(string key, int defaultValue = 0) {
			object value;
			return Engine.prefs.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}
		public static void SetInt(string key, int value) { Engine.prefs[key] = value; }
		public static string GetString(string key) {
			object value;
			return Engine.prefs.TryGetValue(key, out value) && value is string ? (string)value : "";
		}
		public static void SetString(string key, string value) { Engine.prefs[key] = value; }
	}

	/// <summary>
	/// The stand-in's loop. A scene is the objects that buildScene makes; each frame starts new
	/// components, runs FixedUpdate and Update on enabled components of active objects, then the
	/// Invoke'd methods that are due on the scaled clock.
	/// </summary>
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		public static SortedDictionary<string, object> prefs = new SortedDictionary<string, object>();
		public static Action<int> buildScene;
		public static bool quit;
		internal static int? loading;
		internal static List<Component> starting = new List<Component>();
		static List<Invocation> invokes = new List<Invocation>();
		static double clock;

		class Invocation {
			public MonoBehaviour target;
			public string method;
			public double due;
			public float rate;
		}

		internal static void Schedule(MonoBehaviour target, string method, float delay, float rate) {
			invokes.Add(new Invocation { target = target, method = method, due = clock + delay, rate = rate });
		}

		/// <summary>Replaces the scene's objects with scene level and starts its components.</summary>
		public static void Load(int level) {
			objects.Clear();
			starting.Clear();
			invokes.Clear();
			loading = null;
			Application.loadedLevel = level;
			buildScene(level);
			StartNew();
		}

		static void StartNew() {
			while (starting.Count > 0) {
				Component component = starting[0];
				starting.RemoveAt(0);
				// Start reaches every new component, even a disabled one or one on an inactive
				// object, unlike Unity, which waits until both are on.
				Send(component, "Start");
			}
		}

		public static void Frame(float length, KeyCode? down = null, KeyCode? up = null) {
			if (loading != null)
				Load(loading.Value);
			Input.down = down;
			Input.up = up;
			Time.deltaTime = length * Time.timeScale;
			clock += Time.deltaTime;
			StartNew();
			foreach (GameObject o in objects.ToArray())
				foreach (Component c in o.components.ToArray())
					if (o.activeSelf && (!(c is Behaviour) || ((Behaviour)c).enabled)) {
						// FixedUpdate runs once a frame just before the same component's Update,
						// unlike Unity, which runs it on its own fixed step and runs all
						// FixedUpdates before any Update.
						Send(c, "FixedUpdate");
						Send(c, "Update");
					}
			foreach (Invocation i in invokes.ToArray())
				if (i.due <= clock + 1e-4) {
					if (i.rate > 0)
						i.due += i.rate;
					else
						invokes.Remove(i);
					Send(i.target, i.method);
				}
			Input.down = Input.up = null;
		}

		/// <summary>Delivers OnTriggerEnter(other's collider) to target's scripts.</summary>
		public static void Trigger(GameObject target, GameObject other) {
			Collider collider = new Collider { gameObject = other };
			foreach (Component c in target.components.ToArray())
				Send(c, "OnTriggerEnter", collider);
		}

		static void Send(Component component, string method, params object[] args) {
			MethodInfo m = component.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m != null)
				m.Invoke(component, args);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public float fillAmount = 1;
	}
}
