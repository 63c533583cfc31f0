using System;
using System.IO;
using System.Linq;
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

	public static void ClearBoard () {
		for (int i = 0; i < 60 && TilesLeft.Length > 0; i++)
			TapTile (TilesLeft [0]);
		Wait (60);
	}
}
