// Typed commands turned into taps and frames through the engine stand-in's Input, Camera and Physics.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Each line parses into a command that drives the scene through Input and PlayerLoop frames; a
/// word that int.Parse or float.Parse cannot read throws out of here.
/// </summary>
public static class Commands {

	public static void Run (string line) {
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		// && binds before ||, so K is the third word for "tap NAME K" and for a drag of five or
		// more words; "drag Btn 0.5 1" has four, so K is 1, and DX and DY are always the last two
		// words.
		int k = w.Length > 2 && w [0] == "tap" || w.Length > 4 ? int.Parse (w [2]) : 1;
		switch (w [0]) {
		case "tap": Tap (w [1], k); break;
		case "drag": Drag (w [1], k, float.Parse (w [^2]), float.Parse (w [^1])); break;
		case "wait": Wait (int.Parse (w [1])); break;
		case "back": Back (); break;
		case "show": Console.Write (Show (w.Length > 1 ? w [1] : null)); break;
		default: Console.WriteLine ("unknown command: " + line); break;
		}
	}

	/// <summary>
	/// Counts matches in scene order from 1, so k = 2 skips the first object of that name; fewer
	/// than k matches throws instead of giving null.
	/// </summary>
	public static GameObject Find (string name, int k = 1) =>
		PlayerLoop.Objects ().Where (g => g.name == name).Skip (k - 1).FirstOrDefault ()
		?? throw new ArgumentException ($"no object {name} {k} in the scene");

	// Press on the object, release there the next frame; a button takes a new press a frame later.
	public static void Tap (string name, int k = 1) => Tap (Find (name, k));

	public static void Tap (GameObject g) {
		Input.mousePosition = g.transform.position;
		Press (true);
		Press (false);
		PlayerLoop.Frame ();
	}

	/// <summary>
	/// The button stays held through five equal steps of a frame each: dx 1 moves 0.2 a frame, and
	/// the release comes where the drag ends.
	/// </summary>
	public static void Drag (string name, int k, float dx, float dy) {
		Input.mousePosition = Find (name, k).transform.position;
		Press (true);
		for (int i = 0; i < 5; i++) {
			Input.mousePosition += new Vector3 (dx / 5, dy / 5, 0);
			PlayerLoop.Frame ();
		}
		Press (false);
		PlayerLoop.Frame ();
	}

	/// <summary>
	/// Escape is held for exactly one frame, then a frame runs with it released.
	/// </summary>
	public static void Back () {
		Input.keys_held.Add (KeyCode.Escape);
		PlayerLoop.Frame ();
		Input.keys_held.Remove (KeyCode.Escape);
		PlayerLoop.Frame ();
	}

	public static void Wait (int frames) {
		for (int i = 0; i < frames && !PlayerLoop.quit; i++)
			PlayerLoop.Frame ();
	}

	/// <summary>
	/// Input.EndFrame copies the flag after this frame, so the change reads as a press or release
	/// for this one frame only.
	/// </summary>
	static void Press (bool held) {
		Input.mouse_held = held;
		PlayerLoop.Frame ();
	}

	// What is on screen, or under the objects named name.
	public static string Show (string name) {
		var text = new StringBuilder ();
		var shown = PlayerLoop.Objects ().Where (g => name == null || Under (g, name));
		foreach (GameObject g in shown) {
			var r = g.GetComponent<Renderer> ();
			if (r != null && r.enabled)
				text.AppendLine ($"{g.name} renderer offset {r.material.GetTextureOffset ("_MainTex")} color {r.material.color}");
			var t = g.GetComponent<TextMesh> ();
			if (t != null && t.text != "")
				text.AppendLine ($"{g.name} text \"{t.text}\"");
			var c = g.GetComponent<Collider> ();
			if (c != null && c.enabled)
				text.AppendLine ($"{g.name} collider at {g.transform.position}");
		}
		return text.ToString ();
	}

	/// <summary>
	/// Starts at the object itself, so name matches it and everything beneath it.
	/// </summary>
	static bool Under (GameObject g, string name) {
		for (Transform t = g.transform; t != null; t = t.parent)
			if (t.gameObject.name == name)
				return true;
		return false;
	}
}
