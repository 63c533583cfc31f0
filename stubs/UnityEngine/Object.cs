// Stand-in for the Unity engine: objects, components, the transform hierarchy and cloning.
// A world position follows the parents' positions and scales; rotation is kept but left out of it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name = "";
		internal bool destroyed;

		// As in the engine, a destroyed object equals null.
		public static bool operator == (Object a, Object b) {
			bool a_null = a is null || a.destroyed, b_null = b is null || b.destroyed;
			return a_null || b_null ? a_null && b_null : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object other) => ReferenceEquals (this, other);
		public override int GetHashCode () => base.GetHashCode ();

		public static T Instantiate<T> (T original) where T : Object {
			if (original is TextAsset text)
				return (T)(Object)new TextAsset { name = text.name + "(Clone)", text = text.text };
			if (original is null)
				throw new ArgumentException ("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object> ();
			GameObject copy = Mirror (source, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform))
					CopyFields (from, (Component)pair.Value, map);
			PlayerLoop.Spawn (copy);
			return (T)map [original];
		}

		static GameObject Mirror (GameObject source, Dictionary<Object, Object> map) {
			var copy = new GameObject (source.name);
			map [source] = copy;
			map [source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			foreach (Component c in source.components.Skip (1))
				map [c] = copy.AddComponent (c.GetType ());
			foreach (Transform child in source.transform.children)
				Mirror (child.gameObject, map).transform.parent = copy.transform;
			return copy;
		}

		// A script's public fields are copied; an engine component's whole state is.
		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map) {
			bool script = from is MonoBehaviour;
			for (Type t = from.GetType (); t != typeof (Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Private fields marked SerializeField are skipped here, unlike Unity, which
					// copies them.
					if (script && !f.IsPublic)
						continue;
					object v = f.GetValue (from);
					f.SetValue (to, v is Object o && map.TryGetValue (o, out Object o2) ? o2 : v is Material m ? m.Copy () : v);
				}
			}
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		public Transform transform { get; }

		public GameObject (string name) {
			this.name = name;
			transform = (Transform)AddComponent (typeof (Transform));
		}

		public GameObject () : this ("New Game Object") {
		}

		public Component AddComponent (Type type) {
			var c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			// The name is copied once, unlike Unity, where a component's name is always its
			// GameObject's; renaming the object later, as Instantiate does with "(Clone)", leaves
			// its components with the old name.
			c.name = name;
			components.Add (c);
			return c;
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();
		public Component GetComponent (Type type) => components.FirstOrDefault (type.IsInstanceOfType);

		public static GameObject Find (string name) => PlayerLoop.Objects ().FirstOrDefault (g => g.name == name);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform> ();
		Transform parent_now;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Vector3 localEulerAngles;

		public Transform parent {
			get => parent_now;
			// Keeps localPosition, so the world position moves with the new parent, unlike Unity,
			// where assigning parent keeps the world position.
			set {
				if (parent_now is null)
					PlayerLoop.roots.Remove (gameObject);
				else
					parent_now.children.Remove (this);
				parent_now = value;
				value?.children.Add (this);
			}
		}

		internal Vector3 lossyScale => parent_now is null ? localScale : Vector3.Scale (parent_now.lossyScale, localScale);

		public Vector3 position {
			get => parent_now is null ? localPosition : parent_now.position + Vector3.Scale (parent_now.lossyScale, localPosition);
			set {
				if (parent_now is null) {
					localPosition = value;
				} else {
					Vector3 s = parent_now.lossyScale, d = value - parent_now.position;
					localPosition = new Vector3 (d.x / s.x, d.y / s.y, d.z / s.z);
				}
			}
		}

		public int childCount => children.Count;
		public Transform GetChild (int index) => children [index];

		public Transform FindChild (string path) {
			Transform t = this;
			foreach (string n in path.Split ('/')) {
				t = t.children.FirstOrDefault (c => c.gameObject.name == n);
				if (t is null)
					return null;
			}
			return t;
		}
	}
}
