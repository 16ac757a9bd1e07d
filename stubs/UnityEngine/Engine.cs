// Stand-in for the Unity player loop: lifecycle calls by name, a simulated clock, coroutines,
// scenes loaded at the end of a frame, immediate-mode GUI clicks. Host is the one class the
// start (example/) and the tests drive it through; it is not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	internal static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static readonly List<Component> awakeQueue = new List<Component>();
		internal static readonly List<string> labels = new List<string>(), buttons = new List<string>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static bool building, clicked, quit;
		internal static double clock;
		internal static int frame, pendingLoad = -1;
		internal static string click;

		internal static IEnumerable<GameObject> Active() {
			return objects.ToList().Where(go => go.inScene && go.activeInHierarchy);
		}

		/// <summary>The method of that name on the type or its bases, whatever its access.</summary>
		internal static MethodInfo Method(Type type, string name) {
			string key = type.FullName + "." + name;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			}
			return methods[key] = found;
		}

		/// <summary>Calls a callback by name; an exception is printed and the frame goes on.</summary>
		internal static void Call(Component target, string name, params object[] args) {
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) return;
			try {
				m.Invoke(target, m.GetParameters().Length == 0 ? null : args.Length > 0 ? args : new object[] { null });
			} catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException);
			}
		}

		internal static void Added(Component c) {
			if (!c.gameObject.inScene) return;
			if (building) awakeQueue.Add(c);
			else if (c.gameObject.activeInHierarchy) Awake(c);
		}

		internal static void Wake(GameObject go) {
			if (building || !go.inScene || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToList()) {
				if (!c.awoken) Awake(c);
			}
			foreach (Transform child in go.transform.children.ToList()) Wake(child.gameObject);
		}

		static void Awake(Component c) {
			c.awoken = true;
			Call(c, "Awake");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method) {
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Console.WriteLine(e);
				more = false;
			}
			if (!more) {
				c.done = true;
				return;
			}
			var wait = c.routine.Current as WaitForSeconds;
			c.wakeAt = wait != null ? clock + wait.seconds : clock;
			c.frame = frame;
		}

		static IEnumerable<MonoBehaviour> Behaviours() {
			return Active().SelectMany(go => go.components.OfType<MonoBehaviour>().ToList()).Where(b => !b.destroyed);
		}

		internal static void Frame() {
			frame++;
			clock += Time.deltaTime;
			StartNew();
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Call(b, "FixedUpdate");
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToList()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (c.frame < frame && clock >= c.wakeAt - 1e-6) Resume(c);
			}
			coroutines.RemoveAll(c => c.done);
			labels.Clear();
			buttons.Clear();
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Call(b, "OnGUI");
			click = null;
			if (pendingLoad >= 0) Load(pendingLoad);
		}

		/// <summary>Starts every woken behaviour not yet started, those that Start creates too.</summary>
		static void StartNew() {
			List<MonoBehaviour> fresh;
			while ((fresh = Behaviours().Where(b => b.awoken && !b.started).ToList()).Count > 0) {
				foreach (MonoBehaviour b in fresh) {
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		/// <summary>Replaces the scene: the old objects are destroyed, the new ones built, woken and started.</summary>
		internal static void Load(int index) {
			pendingLoad = -1;
			foreach (GameObject go in objects.ToList()) {
				if (go.transform.parent == null && !go.prefab && !go.keep) Object.Destroy(go);
			}
			Application.loadedLevel = index;
			building = true;
			try {
				scenes[index].Value();
			} catch (Exception e) {
				Console.WriteLine(e);
			}
			building = false;
			List<Component> queued = awakeQueue.ToList();
			awakeQueue.Clear();
			foreach (Component c in queued) {
				if (!c.awoken && !c.destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy) Awake(c);
			}
			StartNew();
		}
	}

	public static class Host {
		/// <summary>Destroys every object and clears the clock, scenes, prefs and GUI state.</summary>
		public static void Reset() {
			while (Engine.objects.Count > 0) Object.Destroy(Engine.objects[0]);
			Engine.coroutines.Clear();
			Engine.scenes.Clear();
			Engine.awakeQueue.Clear();
			Engine.clock = 0;
			Engine.frame = 0;
			Engine.pendingLoad = -1;
			Engine.quit = false;
			Engine.click = null;
			PlayerPrefs.values.Clear();
			PlayerPrefs.file = null;
			Application.platform = RuntimePlatform.LinuxPlayer;
		}

		public static void AddScene(string name, Action build) {
			Engine.scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static IEnumerable<string> Scenes { get { return Engine.scenes.Select(s => s.Key); } }

		/// <summary>Loads a scene at once, as the player does with the first one.</summary>
		public static void LoadScene(string name) {
			int index = Engine.scenes.FindIndex(s => s.Key == name);
			if (index < 0) throw new ArgumentException("no scene " + name);
			Engine.Load(index);
		}

		public static void Frame() {
			Engine.Frame();
		}

		public static void Run(float seconds) {
			for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Engine.Frame();
		}

		/// <summary>Clicks the OnGUI button with that text during one frame; false when none was drawn.</summary>
		public static bool Click(string text) {
			Engine.click = text;
			Engine.clicked = false;
			Engine.Frame();
			return Engine.clicked;
		}

		public static IEnumerable<string> Labels { get { return Engine.labels; } }
		public static IEnumerable<string> Buttons { get { return Engine.buttons; } }

		/// <summary>An object outside the scene: Find never sees it, Instantiate copies it.</summary>
		public static GameObject Prefab(string name) {
			var go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		public static IEnumerable<GameObject> SceneObjects { get { return Engine.objects.Where(go => go.inScene).ToList(); } }

		public static RuntimePlatform Platform { set { Application.platform = value; } }

		public static bool Quit { get { return Engine.quit; } }

		public static string PrefsFile {
			set {
				PlayerPrefs.file = value;
				if (!File.Exists(value)) return;
				foreach (string line in File.ReadAllLines(value)) {
					int eq = line.LastIndexOf('=');
					if (eq > 0) PlayerPrefs.values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
				}
			}
		}

		public static IEnumerable<KeyValuePair<string, int>> Prefs { get { return PlayerPrefs.values.OrderBy(p => p.Key); } }
	}
}
