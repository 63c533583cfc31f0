// The host's part of the engine: the scene "game" built in code, one object per public field that the
// scripts fill in the scene, named after its field. Art is a blank placeholder: renderers without
// textures, audio sources without clips, a girl model that is only the named parts Girl looks up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class GameScene {

	// Fields that the scripts treat as one button share one object.
	static readonly Dictionary<string, string> same_object = new Dictionary<string, string> {
		["Info.Info_base"] = "Info_click", ["Info.Info_col"] = "Info_click",
		["PoseBtn.Btn"] = "Click", ["PoseBtn.Col"] = "Click",
		["PlayGuide.Btn"] = "Click", ["PlayGuide.Col"] = "Click",
		["Result.ResultBtnR"] = "ResultBtn", ["Result.ResultBtnC"] = "ResultBtn",
		["UI.SyukkaR"] = "SyukkaBtn", ["UI.SyukkaC"] = "SyukkaBtn",
		["UI.NormaBack"] = "NormaBackBtn", ["UI.NormaBackC"] = "NormaBackBtn",
		["UI.MesBtnCol"] = "MesBtn", ["UI.GuideGirlCol"] = "GuideGirlBtn",
		["UI.BaseSkillBtn"] = "BaseSkill", ["UI.MilkBoxBackC"] = "MilkBoxBack",
	};

	static readonly string[] girl_parts = {
		"body", "face", "horn", "skirt", "bell", "head01", "head02", "head03", "head04", "head05", "head06",
		"head07", "head08", "head09", "head10", "head11"
	};

	static readonly string[] girl_bones = {
		"Hips/Spine/Chest/Chest_branch/mune_top/mune_top2",
		"Hips/Spine/Chest/Chest_branch/RightShoulder/RightUpperArm",
		"Hips/Spine/Chest/Chest_branch/LeftShoulder/LeftUpperArm",
		"Hips/Spine/Chest/Chest_branch/Chest1_branch/Head/Face_branch/MouthUpperTop",
		"Hips/Spine/Chest/Chest_branch/Chest1_branch/Head/Face_branch/MouthUnderTop",
		"Hips/RightUpperLeg/RightLowerLeg/RightFoot",
		"Hips/LeftUpperLeg/LeftLowerLeg/LeftFoot"
	};

	// The board lies below the counters that its orbs fly to; the menu and the buttons stand apart.
	static int buttons, points;
	static readonly List<GameObject> prefabs = new List<GameObject> ();

	// Sets the save folder, registers the scene and loads it; the first frame runs the scripts' Start.
	public static void Start (string save_folder, int seed) {
		Directory.CreateDirectory (save_folder);
		// Save joins the path and its file names with no separator: the folder's own ends the path.
		Application.persistentDataPath = Path.GetFullPath (save_folder) + Path.DirectorySeparatorChar;
		Application.version = typeof (GameScene).Assembly.GetName ().Version.ToString (3);
		PlayerLoop.quit = false;
		UnityEngine.Random.InitState (seed);
		PlayerLoop.AddScene ("game", Build);
		PlayerLoop.LoadScene ("game");
		PlayerLoop.Frame ();
	}

	// GirlsPack and Girl start before GameMain, whose Start calls into them.
	static IEnumerable<GameObject> Build () {
		buttons = points = 0;
		prefabs.Clear ();
		var camera = new GameObject ("UI Camera");
		camera.AddComponent<Camera> ();
		camera.transform.localPosition = new Vector3 (0, 0, -100);
		var roots = new List<GameObject> { camera };
		var made = new Dictionary<Type, Component> ();
		foreach (Type t in new [] { typeof (Save), typeof (Time), typeof (SE), typeof (Bgm), typeof (UI), typeof (GirlsPack), typeof (GameMain) }) {
			var g = new GameObject (t.Name);
			made [t] = g.AddComponent (t);
			Fill (made [t], made);
			roots.Add (g);
		}
		made [typeof (GameMain)].gameObject.AddComponent<TextLoad> ();
		roots.ForEach (Hide);
		prefabs.ForEach (Hide);
		return roots;
	}

	// Everything starts hidden; the scripts show what a screen needs.
	static void Hide (GameObject g) {
		if (g.GetComponent<Renderer> () is Renderer r)
			r.enabled = false;
		if (g.GetComponent<Collider> () is Collider c)
			c.enabled = false;
		for (int i = 0; i < g.transform.childCount; i++)
			Hide (g.transform.GetChild (i).gameObject);
	}

	static void Fill (Component c, Dictionary<Type, Component> made) {
		if (c is ClickCheck)
			return;
		foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			if (f.GetValue (c) is null)
				f.SetValue (c, Make (c, f, made));
	}

	static object Make (Component owner, FieldInfo f, Dictionary<Type, Component> made) {
		if (made.TryGetValue (f.FieldType, out Component found))
			return found;
		string key = owner.GetType ().Name + "." + f.Name;
		GameObject g;
		switch (key) {
		case "UI.PfabPannel":
			g = Prefab (f.Name, typeof (Renderer), typeof (Collider), typeof (ClickCheck));
			g.transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
			foreach (string part in new [] { "Front", "plus", "mapchip_effect" })
				Part (g.transform, part).gameObject.AddComponent<Renderer> ();
			return g;
		case "UI.PfabOrb":
			return Prefab (f.Name, typeof (Renderer));
		case "Milk.PfbMilk":
			g = Prefab (f.Name, typeof (Renderer));
			Part (g.transform, "milk_main").gameObject.AddComponent<Renderer> ();
			return g.GetComponent<Renderer> ();
		case "MenuBase.PfbMenuPannel":
			g = Prefab (f.Name, typeof (Menu));
			Fill (g.GetComponent<Menu> (), made);
			return g;
		case "MenuBase.ScrollBase":
			// Beside the list's collider, so that the rows keep their own scale.
			g = Part (owner.transform.parent, f.Name).gameObject;
			g.transform.localPosition = new Vector3 (-200, 0, 0);
			return g;
		}
		g = Part (owner.transform, same_object.TryGetValue (key, out string name) ? name : f.Name).gameObject;
		if (f.FieldType == typeof (GameObject) || f.FieldType == typeof (Transform)) {
			if (key == "UI.Btn") {
				Button (g);
				g.AddComponent<ClickCheck> ();
			}
			if (key == "UI.PannelBase")
				g.transform.localPosition = new Vector3 (0, -3, 0);
			if (key == "GirlsPack.WorldCamera")
				g.AddComponent<Camera> ();
			if (key == "Girl.GirlBase") {
				g.AddComponent<Animator> ();
				foreach (string part in girl_parts)
					Part (g.transform, part).gameObject.AddComponent<Renderer> ();
				foreach (string bone in girl_bones)
					Part (g.transform, bone);
			}
			return f.FieldType == typeof (Transform) ? g.transform : g;
		}
		if (f.FieldType == typeof (ClickCheck) || f.FieldType == typeof (Collider))
			Button (g);
		Component c = g.GetComponent (f.FieldType) ?? g.AddComponent (f.FieldType);
		if (c is PointBase)
			g.transform.localPosition = new Vector3 (points++ - 3, 6, 0);
		if (c is MenuBase) {
			// The list's box covers the rows wherever they scroll.
			g.AddComponent<ClickCheck> ();
			g.AddComponent<Collider> ();
			g.transform.localPosition = new Vector3 (-183, 0, 0);
			g.transform.localScale = new Vector3 (50, 400, 1);
		}
		Fill (c, made);
		return c;
	}

	// A button gets its collider and a place of its own, apart from the others.
	static void Button (GameObject g) {
		if (g.GetComponent<Collider> () != null)
			return;
		g.AddComponent<Collider> ();
		g.transform.localPosition = new Vector3 (300 + 10 * buttons++, 0, 0);
	}

	static GameObject Prefab (string name, params Type[] types) {
		var g = new GameObject (name);
		foreach (Type t in types)
			g.AddComponent (t);
		prefabs.Add (g);
		return g;
	}

	// The child at a '/'-separated path, made where it is missing.
	static Transform Part (Transform t, string path) {
		foreach (string n in path.Split ('/')) {
			Transform child = t.FindChild (n);
			if (child == null) {
				child = new GameObject (n).transform;
				child.parent = t;
			}
			t = child;
		}
		return t;
	}
}
