// Does the engine's part for the game's scripts: builds scene 0 (the menu) and scene 1 (the race)
// in code and feeds them a player's commands, one a line, on frames of 0.02 s (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using EVP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Waits are whole frames: wait 1.02 gives 1.02 / 0.02 = 51 frames of Engine.Frame.
/// </summary>
public static class Program {
	const float frame = 0.02f;
	/// <summary>
	/// The race camera's SmoothLookAt, made in Build before any script is placed so that Place can
	/// hand it to script fields of that type.
	/// </summary>
	static SmoothLookAt smooth;

	public static void Main() {
		Start();
		Run(Console.In);
	}

	public static void Start() {
		// Invariant culture makes double.Parse in wait and the F formatting use a dot as the
		// decimal mark on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// buildScene must be set before Load, which calls it; quit is cleared so the program can
		// start again after Application.Quit ended an earlier run.
		Engine.buildScene = Build;
		Engine.quit = false;
		Engine.Load(0);
	}

	public static void Run(TextReader input) {
		string line;
		while (!Engine.quit && (line = input.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			string name = words.Length > 1 ? words[1] : "";
			if (words[0] == "click") {
				Click(name, words.Length > 2 ? words[2] : null);
			} else if (words[0] == "key") {
				// Enum.Parse throws on a name that is not in KeyCode. The key is pressed on one
				// frame and released on the next, so a key command takes 0.04 s.
				KeyCode key = Enum.Parse<KeyCode>(name);
				Engine.Frame(frame, key, null);
				Engine.Frame(frame, null, key);
			} else if (words[0] == "enter") {
				// The car is the first object, active or not, that has a myCar script, while Find
				// sees only active objects.
				GameObject car = Engine.objects.FirstOrDefault(o => o.components.Any(c => c is myCar));
				GameObject other = GameObject.Find(name);
				if (car == null || other == null)
					Console.WriteLine("nothing to enter: " + name);
				else
					Engine.Trigger(car, other);
			} else if (words[0] == "wait") {
				// The loop also stops early once a script quits.
				for (int i = (int)Math.Round(double.Parse(name) / frame); i > 0 && !Engine.quit; i--)
					Engine.Frame(frame);
			} else if (words[0] == "show") {
				Show();
			} else {
				Console.WriteLine("unknown command: " + line);
			}
		}
	}

	/// <summary>A UI button: the public method of the scene's script that has it.</summary>
	static void Click(string method, string number) {
		// A level counts as locked while an active lockButtonN object exists, N being the clicked
		// number; the script's method is then never called.
		if (method == "LoadSelectedLevel" && GameObject.Find("lockButton" + number) != null) {
			Console.WriteLine("locked: level " + number);
			return;
		}
		// Copied to an array because the called method may add objects. The first component in
		// object order that declares a public instance method of that name gets the click, so
		// inherited ones such as MonoBehaviour.Invoke never match; int.Parse throws on a
		// non-number.
		foreach (Component c in Engine.objects.SelectMany(o => o.components).ToArray()) {
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (m != null) {
				m.Invoke(c, number == null ? null : new object[] { int.Parse(number) });
				return;
			}
		}
		Console.WriteLine("no such button: " + method);
	}

	static void Build(int level) {
		if (level == 0) {
			Place<menuController>("menu");
			// Fields set right after Place are seen by Start, which Load runs only after Build
			// returns.
			Place<rotation>("rotation").upward = true;
			Place<StartAppBackPlugin>("StartAppBackPlugin");
			return;
		}
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		smooth = camera.AddComponent<SmoothLookAt>();
		// Named objects with no script, there to be found by name, as the enter command does with
		// restricted.
		new GameObject("followCam");
		new GameObject("warning");
		new GameObject("restricted");
		// myCar starts first: myPlayController copies the levelTime that myCar sets.
		myCar car = Place<myCar>("car");
		car.playControllerComponent = Place<myPlayController>("playController");
		// The pause dialog is placed hidden: only pausing shows it.
		car.playControllerComponent.pauseDg.SetActive(false);
	}

	/// <summary>Adds script T on its own object and an active object for each field that a scene fills.</summary>
	static T Place<T>(string name) where T : MonoBehaviour, new() {
		// The script's object enters Engine.objects ahead of its field objects. GameObject fields
		// get a new active object named after the field, Text and Image fields a new object
		// holding that component, SmoothLookAt fields the shared camera script; other fields keep
		// their defaults.
		T script = new GameObject(name).AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
			if (field.FieldType == typeof(GameObject))
				field.SetValue(script, new GameObject(field.Name));
			else if (field.FieldType == typeof(Text) || field.FieldType == typeof(Image))
				field.SetValue(script, new GameObject(field.Name).AddComponent(field.FieldType));
			else if (field.FieldType == typeof(SmoothLookAt))
				field.SetValue(script, smooth);
		}
		return script;
	}

	static void Show() {
		Console.WriteLine("scene " + Application.loadedLevel + ", timeScale " + F(Time.timeScale) + ", volume " + F(AudioListener.volume));
		// Only active objects are listed, each with only what differs from a fresh Transform, then
		// its disabled behaviours; the texts and images below come from every object, active or
		// not.
		foreach (GameObject o in Engine.objects.Where(o => o.activeSelf)) {
			Transform t = o.transform;
			string line = "  " + o.name;
			if (!t.position.Equals(default(Vector3)))
				line += " position " + F(t.position);
			if (!t.rotation.eulerAngles.Equals(default(Vector3)))
				line += " rotation " + F(t.rotation.eulerAngles);
			if (!t.localScale.Equals(new Vector3(1, 1, 1)))
				line += " scale " + F(t.localScale);
			foreach (Behaviour b in o.components.OfType<Behaviour>().Where(b => !b.enabled))
				line += ", " + b.GetType().Name + " off";
			Console.WriteLine(line);
		}
		foreach (Component c in Engine.objects.SelectMany(o => o.components)) {
			if (c is Text)
				Console.WriteLine("text " + c.gameObject.name + ": " + ((Text)c).text);
			if (c is Image)
				Console.WriteLine("image " + c.gameObject.name + ": fill " + F(((Image)c).fillAmount));
		}
		foreach (var pref in Engine.prefs)
			Console.WriteLine("pref " + pref.Key + " = " + pref.Value);
		Console.WriteLine("steerInput " + F(VehicleStandardInput.steerInput) + "; race " + myPlayController.isRaceBtn
			+ ", brake " + myPlayController.isBrakeBtn + ", reverse " + myPlayController.isReverseBtn
			+ ", left " + myPlayController.isLeftBtn + ", right " + myPlayController.isRightBtn);
	}

	static string F(float value) {
		// At most four decimals with trailing zeros dropped: 0.25 prints as 0.25, 1 as 1 and
		// 0.123456 as 0.1235.
		return value.ToString("0.####");
	}

	static string F(Vector3 v) {
		return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
	}
}
