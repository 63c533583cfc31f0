using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

// Plays the host's scene "game" from taps, in a save folder of the test's own.
public class Play {
	public readonly string folder = Path.Combine (Path.GetTempPath (), "game-test-" + Guid.NewGuid ().ToString ("N"));

	public Play () => Restart ();

	public void Restart () {
		GameScene.Start (folder, 1);
		Wait (3);
	}

	public static void Tap (string name, int k = 1) => Commands.Tap (name, k);
	public static void Wait (int frames) => Commands.Wait (frames);
	public static Renderer R (string name, int k = 1) => Commands.Find (name, k).GetComponent<Renderer> ();
	public static Vector2 Cell (string name, int k = 1) => R (name, k).material.GetTextureOffset ("_MainTex");
	public static string Text (string name, int k = 1) => Commands.Find (name, k).GetComponent<TextMesh> ().text;
	public static int Row (int cell) => cell % 61 * -30;

	// The opening conversation, then the title.
	public static void Opening () {
		for (int i = 0; i < 5; i++)
			Tap ("MesBtn");
		Wait (5);
	}

	public static void Menu () {
		Opening ();
		Tap ("Btn");
		Wait (40);
	}

	// Taps the row, lets it reach the selection line, then presses the button.
	public static void Pick (int k) {
		Tap ("PfbMenuPannel(Clone)", k);
		Wait (30);
		Tap ("Btn");
		Wait (30);
	}

	public static GameObject[] TilesLeft => PlayerLoop.Objects ().Where (g => g.name == "PfabPannel(Clone)" && g.transform.FindChild ("Front").GetComponent<Renderer> ().enabled).ToArray ();

	// From the title: the first stage, its start scene, and the quota banner tapped away.
	public static void Stage () {
		Menu ();
		Pick (1);
		Pick (1);
		Tap ("MesBtn");
		Tap ("MesBtn");
		Wait (80);
		Tap ("NormaBackBtn");
		Wait (20);
	}

	public static void Until (Func<bool> seen) {
		for (int i = 0; i < 400 && !seen (); i++)
			Wait (1);
	}

	public static void TapTile (GameObject tile) {
		Commands.Tap (tile);
		Wait (39);
	}

	// From the menu's first page: the shop, item 12, and its buy row.
	public static void BuyItem () {
		Pick (2);
		Pick (1);
		Pick (1);
	}

	// Presses on the result screen until the mark shows; returns the presses that filled the milk.
	public static int Milk () {
		int presses = 0;
		for (; presses < 20 && !R ("ResultMark").enabled; presses++) {
			Tap ("Btn");
			Wait (40);
		}
		return presses;
	}

	// Milks, shows the price and ships it.
	public static void Ship () {
		Milk ();
		Wait (30);
		Tap ("Btn");
		Tap ("SyukkaBtn");
		Wait (100);
	}

	public static ArrayList Board () => (ArrayList)typeof (UI).GetField ("PannelSet", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (Commands.Find ("UI").GetComponent<UI> ());

	// The size of the same-coloured group that holds the tile, on the board of five tiles a row.
	static int Group (GameObject tile) {
		ArrayList board = Board ();
		int start = board.IndexOf (tile) / 6;
		var group = new HashSet<int> { start };
		var open = new Stack<int> (group);
		while (open.Count > 0) {
			int t = open.Pop ();
			foreach (int u in new [] { t - 5, t + 5, t % 5 > 0 ? t - 1 : -1, t % 5 < 4 ? t + 1 : -1 })
				if (u >= 0 && u < board.Count / 6 && (int)board [u * 6 + 2] == (int)board [start * 6 + 2] && group.Add (u))
					open.Push (u);
		}
		return group.Count;
	}

	// Taps the first tile left, or the largest group as a player would, until the board is clear.
	public static void ClearBoard (bool largest = false) {
		for (int i = 0; i < 60 && TilesLeft.Length > 0; i++)
			TapTile (largest ? TilesLeft.OrderByDescending (Group).First () : TilesLeft [0]);
		Wait (60);
	}
}
