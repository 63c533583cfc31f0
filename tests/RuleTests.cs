/*
 * Checks the game's rules by calling its components in the running scene or by driving them with
 * taps, then reading back saved values, texture offsets, text and the board list. xUnit makes a
 * new RuleTests for each test, so each test gets its own Play, which restarts the scene in a fresh
 * temporary save folder. Board() returns the UI's private tile list, which holds six entries per
 * tile: colour at slot 2 and item count at slot 3.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;

// The rules that the jobs rest on, through the game's own parts in the running scene.
public class RuleTests {
	readonly Play play = new Play ();

	static T Part<T> (string name) where T : Component => Commands.Find (name).GetComponent<T> ();

	[Fact]
	public void TextLoadKeepsIntsAndStringsSkipsSlashCellsAndTakesTheLastWidth () {
		string folder = Path.Combine (AppContext.BaseDirectory, "Resources", "Text");
		// Traced: "1" stays an int, "a|b" becomes "a\nb", "/note" is dropped, the blank line adds
		// nothing, and "-2,3" gives two ints; that last line is two cells wide, so LoadWide
		// returns 2.
		File.WriteAllText (Path.Combine (folder, "Cells.txt"), "1,a|b,/note\n\n-2,3\n");
		// An empty cell between two commas is kept as "" rather than skipped.
		File.WriteAllText (Path.Combine (folder, "Empty.txt"), "1,,2\n");
		var load = new GameObject ("load").AddComponent<TextLoad> ();
		Assert.Equal (new ArrayList { 1, "a\nb", -2, 3 }, load.Load ("Cells"));
		Assert.Equal (2, load.LoadWide ());
		Assert.Equal (new ArrayList { 1, "", 2 }, load.Load ("Empty"));
	}

	[Fact]
	public void SaveWritesTheOtherCopyAndFallsBackToIt () {
		Save.data.menu_top [24] = 2;
		Save.data.SaveMenuData ();
		Save.data.money = 77;
		Save.data.SavePlayerData ();
		Save.data.SaveSystemData ();
		// After one save each, menu data is at version 2 and player data at version 1.
		Assert.Equal ((2, 1), (Save.data.MenuDataVer, Save.data.PlayerDataVer));
		File.Delete (play.folder + "/MenuData2.dat");
		File.Delete (play.folder + "/SystemData1.dat");
		Save.data.menu_top [24] = 0;
		Save.data.SaveMenuData ();
		// With MenuData2 deleted, the load must use copy 1. That copy was just written with slot
		// 24 set to 0, so the menu version reads 1.
		Save.data.LoadData (play.folder + "/");
		Assert.Equal ((0, 1, 77), ((int)Save.data.menu_top [24], Save.data.MenuDataVer, Save.data.money));
		File.Delete (play.folder + "/MenuData1.dat");
		File.Delete (play.folder + "/PlayerData1.dat");
		Save.data.LoadData (play.folder + "/");
		// With both menu and player copies gone, the load yields slot 42 as 1 and money as 500.
		Assert.Equal ((1, 500), ((int)Save.data.menu_top [42], Save.data.money));
	}

	[Fact]
	public void MenuShowsRowsByStatusAndCodesTheirNumbers () {
		Menu ();
		Pick (1);
		// Row(13) is 13 % 61 * -30 = -390 pixels. The offset is scaled by the 2048-pixel texture
		// and compared to two decimal places.
		Assert.Equal (Row (13), Cell ("MenuTittle", 2).y * 2048, 2);
		Save.data.menu_top [44] = 1;
		Part<UI> ("UI").ForceSetMenu (2);
		Assert.Equal (Row (12), Cell ("MenuTittle", 2).y * 2048, 2);
		var row = Part<Menu> ("PfbMenuPannel(Clone)");
		// Each SetData call below pairs the values passed with the exact number text it must show,
		// including "" when the third argument is -1.
		row.SetData (101, 0, 0, -200, 50, -1);
		Assert.Equal ("25++", Text ("MenuNum"));
		Save.data.star = 1;
		row.SetData (101, 0, 0, -10003, 0, -1);
		Assert.Equal ("2", Text ("MenuNum"));
		row.SetData (101, 0, 0, -40001, 4, -1);
		Assert.Equal ("4", Text ("MenuNum"));
		row.SetData (101, 0, 0, 5, 0, 3);
		Assert.Equal ("3++", Text ("MenuNum"));
		row.SetData (24, 1180, -1, 0, 0, -1);
		Assert.Equal ("1180", Text ("MenuNum"));
		row.SetData (101, 0, -1, -200, 50, -1);
		Assert.Equal ("", Text ("MenuNum"));
	}

	static void Colour (int tile, int colour, int items = 0) {
		// Board() is read again on each call, so both writes go to the live list.
		Board () [tile * 6 + 2] = colour;
		Board () [tile * 6 + 3] = items;
	}

	[Fact]
	public void BoardGroupsDoNotWrapAcrossRowsAndTilesDropAndRise () {
		UI ui = Part<UI> ("UI");
		ui.PannelClear ();
		// Tiles 4 and 5 both have colour 3 but sit at the end of row 0 and the start of row 1.
		// With five tiles a row they are not neighbours, so the largest group is 1.
		Colour (4, 3, 1);
		Colour (5, 3, 1);
		ui.MatchPannel ();
		Assert.Equal (1, ui.MostMatch ());
		typeof (UI).GetMethod ("PannelGroup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke (ui, new object [] { 4, 3, "clear" });
		Assert.Equal ((0, 3), ((int)Board () [4 * 6 + 2], (int)Board () [5 * 6 + 2]));
		Assert.Equal (1, ui.GetClearNum ());
		Colour (11, 2);
		// Each drop moves tile 11's colour one row, five indices, to 6 and then to 1. The third
		// call finds nothing to move and returns false.
		Assert.True (ui.PannelDrop ());
		Assert.Equal ((0, 2), ((int)Board () [11 * 6 + 2], (int)Board () [6 * 6 + 2]));
		Assert.True (ui.PannelDrop ());
		Assert.False (ui.PannelDrop ());
		Assert.Equal (2, (int)Board () [1 * 6 + 2]);
		ui.PannelUp (1, 9, 0, new ArrayList { 100, 0, 0, -1, 0, 0, 100, 0, -1, 1000 });
		Assert.Equal ((3, 1, 2), ((int)Board () [1 * 6 + 2], (int)Board () [1 * 6 + 3], (int)Board () [6 * 6 + 2]));
		Assert.Equal ((3, 0), ((int)Board () [5 * 6 + 2], (int)Board () [10 * 6 + 2]));
	}

	[Fact]
	public void GageGivesAStarForEachTargetPassedAndTheThirdOnlyWithTheGirl () {
		var gage = Part<Gage> ("Gage");
		foreach (var (num, ok, stars) in new [] { (20, true, 0), (21, true, 1), (41, true, 2), (61, false, 2), (60, true, 2), (61, true, 3) }) {
			// Stars come only when num is above 20, 40 and 60. The third star also needs ok: 61
			// gives 2 stars without it, and 60 gives 2 even with it.
			gage.SetMeter (num, 20, ok);
			Assert.Equal (stars, gage.GetStar ());
		}
	}

	[Fact]
	public void NumberShowsEachDigitAndHidesLeadingZeros () {
		Part<Number> ("Number").SetNumber (1180);
		Assert.Equal ((1, 0), Digit ("Number1"));
		Assert.Equal ((3, -1), Digit ("Number2"));
		Assert.Equal ((2, 0), Digit ("Number4"));
		Assert.Equal ((0, 0), Digit ("Number5"));
	}

	/// <summary>
	/// Turns an offset into a column 80 pixels wide and a row 96 pixels high on the 2048-pixel
	/// texture. For example, x = 160/2048 gives column 2.
	/// </summary>
	static (int, int) Digit (string name) => ((int)Math.Round (Cell (name).x * 2048 / 80), (int)Math.Round (Cell (name).y * 2048 / 96));

	[Fact]
	public void MilkFillsTowardItsVolumeAndCountsFullBottles () {
		var milk = Part<Milk> ("Milk");
		milk.View (true);
		for (int i = 0; i < 100; i++)
			milk.volume (500);
		Assert.True (milk.CheckAnime ());
		Assert.Equal (5, milk.GetMilk ());
		int calls = 1;
		// The check runs before each further call, so the animation must stay unfinished until
		// volume(1500) returns true.
		for (; !milk.volume (1500); calls++)
			Assert.False (milk.CheckAnime ());
		Assert.InRange (calls, 2, 20);
		for (int i = 0; i < 100; i++)
			milk.volume (500);
		Assert.Equal (15, milk.GetMilk ());
	}

	[Fact]
	public void StageCountsOnlyStarGainsAndTheGirlReachesHerLastStage () {
		Stage ();
		ClearBoard ();
		Tap ("MesBtn");
		Wait (10);
		// ResultName must show the sixth 240-pixel column.
		Assert.Equal (240 / 2048f * 6, Cell ("ResultName").x, 3);
		Assert.True (R ("head05").enabled);
		Ship ();
		play.Restart ();
		Menu ();
		Pick (1);
		Pick (1);
		Wait (60);
		Assert.Equal ("2", Text ("PointText", 2));
		Tap ("NormaBackBtn");
		ClearBoard ();
		// Clearing the stage twice leaves only 3 stars in total, so the replay adds only stars
		// beyond those already earned.
		Assert.Equal ((5, 2, 3), ((int)Save.data.menu_top [42], (int)Save.data.menu_top [43], Save.data.star));
	}

	// Stage 22 tapped tile by tile misses its quota; the largest group each time meets it and opens 23.
	[Fact]
	public void StageOpensTheNextOnlyWithItsQuotaMet () {
		// Each tuple gives the tap strategy and then stage 22's expected status, slot 45, star
		// total and stage 23's status.
		foreach (var (largest, status, stars, next) in new [] { (false, 1, 0, 0), (true, 5, 3, 1) }) {
			Save.data.menu_top [44] = 1;
			Menu ();
			Pick (1);
			Pick (2);
			Wait (60);
			Assert.Equal ("0/1", Text ("PointText", 5));
			Tap ("NormaBackBtn");
			ClearBoard (largest);
			Assert.Equal ((status, 1, stars, next), ((int)Save.data.menu_top [44], (int)Save.data.menu_top [45], Save.data.star, (int)Save.data.menu_top [46]));
			play.Restart ();
		}
	}
}
