// Stand-in for the Unity engine: renderers, text, sound, animation, cameras and ray casts.
// Nothing is drawn or heard; each part keeps its state so that what is on screen can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Material {
		public Color color = new Color (1, 1, 1, 1);
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2> ();
		Dictionary<string, Color> colors = new Dictionary<string, Color> ();

		public void SetTextureOffset (string name, Vector2 offset) => offsets [name] = offset;
		public Vector2 GetTextureOffset (string name) => offsets.TryGetValue (name, out Vector2 o) ? o : new Vector2 (0, 0);
		public void SetColor (string name, Color c) => colors [name] = c;

		internal Material Copy () => new Material {
			color = color,
			offsets = new Dictionary<string, Vector2> (offsets),
			colors = new Dictionary<string, Color> (colors)
		};
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material ();
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color = new Color (1, 1, 1, 1);
	}

	// No clips: a sound plays from Play until Stop.
	public class AudioSource : Component {
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play () => isPlaying = true;
		public void Stop () => isPlaying = false;
	}

	public struct AnimatorStateInfo {
		public int fullPathHash;
	}

	// A blank controller: the state stays the entry state; the triggers set are kept.
	public class Animator : Component {
		public bool enabled = true;
		public float speed = 1;
		public HashSet<string> triggers = new HashSet<string> ();

		public void SetTrigger (string name) => triggers.Add (name);
		public void ResetTrigger (string name) => triggers.Remove (name);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layer) => new AnimatorStateInfo { fullPathHash = StringToHash ("Base.Entry") };

		public static int StringToHash (string name) {
			int hash = 17;
			foreach (char c in name)
				hash = hash * 31 + c;
			return hash;
		}
	}

	// An axis-aligned box around the world position, sized by the world scale.
	public class Collider : Component {
		public bool enabled = true;

		internal bool Hit (Ray ray, out float distance) {
			Vector3 p = transform.position, s = transform.lossyScale;
			float hx = Math.Abs (s.x) / 2, hy = Math.Abs (s.y) / 2, hz = Math.Abs (s.z) / 2;
			distance = p.z - hz - ray.origin.z;
			return Math.Abs (ray.origin.x - p.x) <= hx && Math.Abs (ray.origin.y - p.y) <= hy && p.z + hz >= ray.origin.z;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Transform transform;
	}

	// Screen x and y are world x and y; a ray runs along +z.
	public class Camera : Component {
		public float depth;
		public float orthographicSize = 5;

		public Vector3 ScreenToWorldPoint (Vector3 p) => new Vector3 (p.x, p.y, p.z);
		public Ray ScreenPointToRay (Vector3 p) => new Ray (new Vector3 (p.x, p.y, transform.position.z), new Vector3 (0, 0, 1));
	}

	public static class Physics {
		// The nearest enabled collider of the running scene that the ray passes through.
		public static bool Raycast (Ray ray, out RaycastHit hit) {
			hit = new RaycastHit ();
			float best = float.MaxValue;
			foreach (GameObject g in PlayerLoop.Objects ()) {
				Collider c = g.GetComponent<Collider> ();
				if (c != null && c.enabled && c.Hit (ray, out float d) && d < best) {
					best = d;
					hit.transform = g.transform;
				}
			}
			return hit.transform != null;
		}
	}
}
