// Stand-in for the Unity engine: the application, input, resources and the player loop that the host drives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public enum RuntimePlatform { Android }

	public enum KeyCode { Home, Escape, Menu }

	public static class Application {
		public static string persistentDataPath = "";
		public static string version = "";
		public static int targetFrameRate;
		public static RuntimePlatform platform = RuntimePlatform.Android;

		public static void Quit () => PlayerLoop.quit = true;

		// The named scene is built anew at the end of the frame.
		public static void LoadLevel (string name) => PlayerLoop.next_scene = name;

		// There is no browser here: the address is printed.
		public static void OpenURL (string url) => Console.WriteLine ("OpenURL " + url);
	}

	// The host sets the pointer and keys between frames.
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouse_held;
		static bool mouse_held_before;
		public static readonly HashSet<KeyCode> keys_held = new HashSet<KeyCode> ();

		public static bool GetMouseButtonDown (int button) => button == 0 && mouse_held && !mouse_held_before;
		public static bool GetMouseButtonUp (int button) => button == 0 && !mouse_held && mouse_held_before;
		public static bool GetKey (KeyCode key) => keys_held.Contains (key);

		internal static void EndFrame () => mouse_held_before = mouse_held;
	}

	public class TextAsset : Object {
		public string text = "";
	}

	public static class Resources {
		// path + ".txt" in the Resources folder beside the build.
		public static Object Load (string path) {
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists (file) ? new TextAsset { name = Path.GetFileName (path), text = File.ReadAllText (file) } : null;
		}
	}

	// A scene is a list of root objects. On load every component gets Awake, then each script gets
	// Start once before its first Update, and every frame each enabled script that has Update gets it.
	public static class PlayerLoop {
		static readonly Dictionary<string, Func<IEnumerable<GameObject>>> scenes = new Dictionary<string, Func<IEnumerable<GameObject>>> ();
		internal static readonly List<GameObject> roots = new List<GameObject> ();
		static readonly HashSet<Component> started = new HashSet<Component> ();
		internal static string next_scene;
		public static bool quit;

		public static void AddScene (string name, Func<IEnumerable<GameObject>> build) => scenes [name] = build;

		public static void LoadScene (string name) {
			foreach (GameObject g in Objects ().ToList ()) {
				g.destroyed = true;
				g.components.ForEach (c => c.destroyed = true);
			}
			roots.Clear ();
			started.Clear ();
			roots.AddRange (scenes [name] ());
			Call (Scripts ().ToList (), "Awake");
		}

		public static void Frame () {
			for (List<MonoBehaviour> todo; (todo = Scripts ().Where (s => !started.Contains (s)).ToList ()).Count > 0;) {
				started.UnionWith (todo);
				Call (todo, "Start");
			}
			Call (Scripts ().Where (s => s.enabled).ToList (), "Update");
			Input.EndFrame ();
			if (next_scene != null) {
				string name = next_scene;
				next_scene = null;
				LoadScene (name);
			}
		}

		public static IEnumerable<GameObject> Objects () => roots.ToList ().SelectMany (Tree);

		static IEnumerable<GameObject> Tree (GameObject g) => new [] { g }.Concat (g.transform.children.ToList ().SelectMany (c => Tree (c.gameObject)));

		static IEnumerable<MonoBehaviour> Scripts () => Objects ().SelectMany (g => g.components.OfType<MonoBehaviour> ());

		internal static void Spawn (GameObject clone) {
			roots.Add (clone);
			Call (Tree (clone).SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList (), "Awake");
		}

		static void Call (List<MonoBehaviour> scripts, string method) {
			foreach (MonoBehaviour s in scripts) {
				if (quit)
					return;
				s.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke (s, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}
	}
}
