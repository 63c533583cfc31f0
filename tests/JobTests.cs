/*
 * End-to-end checks of the game's jobs: xUnit makes a new JobTests for every test, so the play
 * field gives each test its own Play. Each test drives the host scene through the helpers imported
 * from Play and through Commands' Tap, Drag and Back, all of which run PlayerLoop frames. The
 * assertions then read what the play left behind: renderers shown or hidden, cell positions,
 * texts, AudioSource flags, Save.data and the files in play.folder. The small helpers below count
 * objects by name, read menu_top as status and level pairs, and look up sounds by object name.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;
using static Play;

// One test a job of JOBS.md, played from taps on the host's scene.
public class JobTests {
	readonly Play play = new Play ();

	/// <summary>
	/// Steps of -48/2048 per line, so Line(1) = -0.0234375 and Line(10) = -0.234375; it is compared
	/// with the y of MesText's cell to four decimals.
	/// </summary>
	static float Line (int cell) => -48 / 2048f * cell;
	static int Count (string name) => PlayerLoop.Objects ().Count (g => g.name == name);
	/// <summary>
	/// menu_top keeps two numbers per index, the status at 2 × save and the level at 2 × save + 1:
	/// Status(12) reads menu_top[24], and Level(200) reads menu_top[401].
	/// </summary>
	static int Status (int save) => (int)Save.data.menu_top [save * 2];
	static int Level (int save) => (int)Save.data.menu_top [save * 2 + 1];
	static float Title (int row) => Cell ("MenuTittle", row).y;
	/// <summary>
	/// Commands.Find takes the first object with that name and throws if there is none.
	/// </summary>
	static AudioSource Sound (string name) => Commands.Find (name).GetComponent<AudioSource> ();

	[Fact]
	public void J01_StartBuildsTheGameAndMakesANewSave () {
		// Instantiate names each copy after its source with "(Clone)" added, so these count the
		// copies that exist after start.
		Assert.Equal (45, Count ("PfabPannel(Clone)"));
		Assert.Equal (31, Count ("PfbMenuPannel(Clone)"));
		Assert.Equal (6, Count ("PfbMilk(Clone)"));
		Assert.Equal (135, Count ("PfabOrb(Clone)"));
		Assert.Equal (500, Save.data.money);
		Assert.True (File.Exists (play.folder + "/PlayerData2.dat") && File.Exists (play.folder + "/SystemData1.dat"));
		Assert.True (R ("MesText").enabled);
		Assert.Equal (Line (1), Cell ("MesText").y, 4);
	}

	[Fact]
	public void J02_EachTapShowsTheNextLineThenTheTitle () {
		Tap ("MesBtn");
		Assert.Equal (Line (2), Cell ("MesText").y, 4);
		Assert.True (R ("GuideCattleBody").enabled);
		Tap ("MesBtn");
		Assert.False (R ("GuideCattleBody").enabled || R ("GuideGirlBody").enabled);
		Tap ("MesBtn");
		Tap ("MesBtn");
		Assert.True (R ("MilkBoxR").enabled);
		Assert.False (R ("TittleR").enabled);
		Tap ("MesBtn");
		Wait (5);
		Assert.True (R ("TittleR").enabled);
		Assert.False (R ("MesText").enabled);
		Assert.Equal (1, Save.data.start_demo);
		Assert.Equal (1, Save.data.mousou_on);
		// After the restart the opening stays hidden and mousou_on is still 1, so both survive in
		// the save folder.
		play.Restart ();
		Assert.False (R ("MesText").enabled);
		Assert.Equal (1, Save.data.mousou_on);
	}

	[Fact]
	public void J03_TitleOpensTheMenuAndBackQuits () {
		Opening ();
		Assert.Equal ("1.0.0", Text ("VerText"));
		Tap ("Btn");
		Wait (40);
		Assert.True (R ("MenuTittle").enabled);
		Assert.Equal ("", Text ("VerText"));
		Commands.Back ();
		Wait (5);
		Assert.False (R ("MenuTittle").enabled);
		// The first Back only leaves the menu for the title; the second ends the loop through
		// Application.Quit, which sets PlayerLoop.quit.
		Assert.False (PlayerLoop.quit);
		Commands.Back ();
		Assert.True (PlayerLoop.quit);
	}

	[Fact]
	public void J04_MenuRowsAreSelectedDraggedAndOpened () {
		Menu ();
		// The third menu row in scene order, since Find counts from 1.
		Tap ("PfbMenuPannel(Clone)", 3);
		Wait (30);
		Assert.Equal (152 / 2048f * 3, Cell ("BtnText").x, 4);
		// DY 1.02 goes up in five steps of 0.204; afterwards BtnText's cell is at step 4 of
		// 152/2048 instead of step 3.
		Commands.Drag ("PfbMenuPannel(Clone)", 3, 0, 1.02f);
		Wait (60);
		Assert.Equal (152 / 2048f * 4, Cell ("BtnText").x, 4);
		Pick (1);
		// Title gives a cell's y as a fraction; times 2048 it is compared with Row(n) to two
		// decimals.
		Assert.Equal (Row (11), Title (1) * 2048, 2);
		Assert.Equal (Row (13), Title (2) * 2048, 2);
		Pick (2);
		Assert.Equal (Row (13), Title (2) * 2048, 2);
		Assert.Equal (Row (11), Title (1) * 2048, 2);
		Commands.Back ();
		Wait (5);
		Assert.True (R ("TittleR").enabled);
	}

	[Fact]
	public void J05_BuyPaysThePriceAndOwnsTheItem () {
		Menu ();
		BuyItem ();
		// J01 starts with 500 money, so the item costs 300; its status, at menu_top[24], becomes
		// 2.
		Assert.Equal (200, Save.data.money);
		Assert.Equal (2, Status (12));
		Assert.True (R ("ClearR").enabled);
		Assert.Equal (72 / 2048f * 6, Cell ("ClearR").y, 4);
		Assert.Equal (Row (31), Title (1) * 2048, 2);
		Wait (60);
		Pick (2);
		Pick (1);
		// Picking the row again costs nothing and leaves index 13 at 0.
		Assert.Equal (200, Save.data.money);
		Assert.Equal (0, Status (13));
	}

	[Fact]
	public void J06_LevelUpPaysAndRaisesTheLevel () {
		Menu ();
		Pick (3);
		Pick (1);
		Pick (1);
		// Money falls from 500 to 400 at the first level and to 290 at the second, so these
		// level-ups cost 100 and then 110.
		Assert.Equal (400, Save.data.money);
		Assert.Equal (1, Level (200));
		Wait (60);
		Pick (1);
		Pick (1);
		Assert.Equal (290, Save.data.money);
		Assert.Equal (2, Level (200));
		// Index 401 is Level(200): from 99, with ample money, one level-up reaches 100, where the
		// status turns 2 and later picks change neither level nor money.
		Save.data.menu_top [401] = 99;
		Save.data.money = 100000;
		Wait (60);
		Pick (1);
		Pick (1);
		Assert.Equal (100, Level (200));
		Assert.Equal (2, Status (200));
		int money = Save.data.money;
		Wait (60);
		Pick (1);
		Pick (1);
		Assert.Equal ((100, money), (Level (200), Save.data.money));
		// Index 403 is Level(201); from 999 one level-up gives 1000.
		Save.data.menu_top [403] = 999;
		Pick (2);
		Pick (2);
		Pick (1);
		Assert.Equal ((1000, 1), (Level (201), Status (201)));
		money = Save.data.money;
		// With money at 0 the next level-up leaves level and status as they were.
		Save.data.money = 0;
		Wait (60);
		Pick (2);
		Pick (1);
		Assert.Equal ((1000, 1), (Level (201), Status (201)));
		// The restart brings back the money from before it was set to 0, so that direct change to
		// the field is not kept.
		play.Restart ();
		Assert.Equal ((1000, money), (Level (201), Save.data.money));
	}

	[Fact]
	public void J07_SoundOffStopsMusicAndEffects () {
		Menu ();
		Assert.True (Sound ("BgmMenu").isPlaying);
		Pick (5);
		Pick (1);
		Pick (1);
		Assert.Equal (0, Save.data.sound_on);
		Assert.False (Sound ("BgmMenu").isPlaying);
		// The stub's AudioSource keeps isPlaying from Play until Stop, so both effects are stopped
		// first; any Play that the tap starts would then show.
		Sound ("SEtap").Stop ();
		Sound ("SEscroll").Stop ();
		Tap ("PfbMenuPannel(Clone)", 2);
		Wait (30);
		Assert.False (Sound ("SEtap").isPlaying || Sound ("SEscroll").isPlaying);
		Wait (5);
		play.Restart ();
		Assert.Equal (0, Save.data.sound_on);
		Menu ();
		Pick (5);
		Pick (1);
		Pick (1);
		Wait (60);
		Assert.Equal (1, Save.data.sound_on);
		Assert.True (Sound ("BgmMenu").isPlaying);
	}

	[Fact]
	public void J08_MousouShowsTheGirlOrTheCattle () {
		Menu ();
		Pick (5);
		Pick (2);
		Pick (1);
		Assert.Equal (0, Save.data.mousou_on);
		Assert.True (R ("GuideCattleBody").enabled);
		Assert.False (R ("GuideGirlBody").enabled);
		Pick (2);
		Pick (1);
		Assert.Equal (1, Save.data.mousou_on);
		Assert.True (R ("GuideGirlBody").enabled);
		Wait (5);
		play.Restart ();
		Assert.Equal (1, Save.data.mousou_on);
	}

	[Fact]
	public void J09_DemosPlayTheirSceneAndReturn () {
		Menu ();
		Pick (4);
		Pick (1);
		Pick (1);
		Assert.True (R ("MesText").enabled);
		Assert.Equal (Line (10), Cell ("MesText").y, 4);
		Tap ("MesBtn");
		Tap ("MesBtn");
		Wait (5);
		Assert.True (R ("MenuTittle").enabled);
		Pick (2);
		Pick (2);
		Assert.Equal (Line (12), Cell ("MesText").y, 4);
		Tap ("MesBtn");
		Wait (5);
		Assert.True (R ("MenuTittle").enabled);
	}

	[Fact]
	public void J10_AppRowsOpenTheirStoreAddress () {
		Menu ();
		Pick (6);
		// Output is caught in a StringWriter and put back in finally, so a failing assertion
		// cannot leave Console writing there; Pick(1) must print nothing, Pick(2) the line from
		// the stub's Application.OpenURL.
		var printed = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (printed);
		try {
			Pick (1);
			Assert.Equal ("", printed.ToString ());
			Pick (2);
		} finally {
			Console.SetOut (console);
		}
		Assert.Contains ("OpenURL https://play.google.com/store/apps/details?id=com.example.game002", printed.ToString ());
	}

	[Fact]
	public void J11_ResetDeletesTheSaveAndRestarts () {
		Menu ();
		BuyItem ();
		Wait (60);
		Assert.Equal (200, Save.data.money);
		Pick (3);
		Pick (5);
		Pick (3);
		Pick (1);
		// After the reset the game is as on first start: 500 money, item 12 not owned, the first
		// opening line, and no MenuData files.
		Wait (3);
		Assert.Equal (500, Save.data.money);
		Assert.Equal (0, Status (12));
		Assert.True (R ("MesText").enabled);
		Assert.Equal (Line (1), Cell ("MesText").y, 4);
		Assert.False (File.Exists (play.folder + "/MenuData1.dat") || File.Exists (play.folder + "/MenuData2.dat"));
	}

	[Fact]
	public void J12_StageStartsWithItsSceneQuotasAndSkill () {
		Menu ();
		Pick (1);
		Pick (1);
		Assert.Equal (Line (6), Cell ("MesText").y, 4);
		Tap ("MesBtn");
		Tap ("MesBtn");
		Wait (80);
		// 45 tiles, as many as J01's panel clones.
		Assert.Equal (45, TilesLeft.Length);
		Assert.Equal ("0/1", Text ("PointText", 4));
		Assert.Equal ("1", Text ("PointText", 2));
		Assert.Contains (Save.data.skill_id, new [] { 0, 1 });
		Assert.True (R ("NormaBackBtn").enabled);
		Tap ("NormaBackBtn");
		Assert.False (R ("NormaBackBtn").enabled);
	}

	[Fact]
	public void J13_TappedGroupsClearAndTheGirlGrows () {
		Stage ();
		// A drag of one unit across the third tile clears nothing, so the count stays 45.
		Commands.Drag ("PfabPannel(Clone)", 3, 1, 0);
		Wait (30);
		Assert.Equal (45, TilesLeft.Length);
		Assert.True (R ("head02").enabled);
		Assert.InRange (Commands.Find ("MouthUnderTop").transform.localEulerAngles.x, 270, 360);
		GirlsPack girls = Commands.Find ("GirlsPack").GetComponent<GirlsPack> ();
		// Hiding and showing the girl again leaves head02 shown.
		girls.ForceView (false);
		girls.ForceView (true);
		Assert.True (R ("head02").enabled);
		// Taps the first tile in scene order whose texture offset x is 0.
		TapTile (TilesLeft.First (t => t.GetComponent<Renderer> ().material.GetTextureOffset ("_MainTex").x == 0));
		Wait (60);
		// Between 1 and 40 tiles left means at least five were cleared and at least one remains.
		Assert.InRange (TilesLeft.Length, 1, 40);
		Assert.NotEqual ("0/1", Text ("PointText", 4));
		Assert.Contains ("Eat", Commands.Find ("GirlBase").GetComponent<Animator> ().triggers);
		Assert.False (R ("head02").enabled);
		Tap ("Click", 2);
		Assert.True (R ("BaseText").enabled);
		Tap ("Click", 1);
		Wait (60);
		Assert.True (R ("MenuTittle").enabled);
	}

	/// <summary>
	/// One entry per panel clone and per Front child, in scene order, holding the texture offset
	/// and the renderer flag, so any change on the board changes the string.
	/// </summary>
	static string Board () => string.Join (" ", PlayerLoop.Objects ().Where (g => g.name == "PfabPannel(Clone)" || g.name == "Front")
		.Select (g => g.GetComponent<Renderer> ().material.GetTextureOffset ("_MainTex") + "" + g.GetComponent<Renderer> ().enabled));

	[Fact]
	public void J14_SkillChangesOneTileOnce () {
		Stage ();
		string before = Board ();
		Assert.Equal ("1", Text ("PointText", 1));
		// The skill counter goes from 1 to 0 on the first use; the second use finds it at 0 and
		// leaves the board string as it was.
		Tap ("BaseSkill");
		Wait (5);
		Assert.NotEqual (before, Board ());
		Assert.Equal ("0", Text ("PointText", 1));
		before = Board ();
		Tap ("BaseSkill");
		Wait (5);
		Assert.Equal (before, Board ());
	}

	[Fact]
	public void J15_StageEndSavesStarsAndOpensTheNext () {
		Stage ();
		ClearBoard ();
		Assert.Equal (Line (8), Cell ("MesText").y, 4);
		Tap ("MesBtn");
		Wait (10);
		Assert.True (R ("ResultBase").enabled);
		// Status(21) and Level(21) read menu_top[42] and [43]; Level(100) and Level(1) both hold
		// the stage's 3 stars.
		Assert.Equal ((5, 1), (Status (21), Level (21)));
		Assert.Equal (3, Save.data.star);
		Assert.Equal ((3, 3), (Level (100), Level (1)));
		Assert.Equal ((1, 1), (Status (22), Status (101)));
	}

	[Fact]
	public void J16_MilkingFillsBottlesAndShippingPays () {
		Stage ();
		ClearBoard ();
		Tap ("MesBtn");
		Wait (10);
		Assert.Equal (5, Milk ());
		Assert.Equal ("1.1", Text ("ResultNum_Milk"));
		Wait (30);
		Tap ("Btn");
		Assert.True (R ("MilkBoxR").enabled && R ("SyukkaBtn").enabled);
		int money = Save.data.money;
		Tap ("SyukkaBtn");
		Wait (100);
		// Shipping adds 1180, and the sum survives the restart.
		Assert.Equal (money + 1180, Save.data.money);
		Assert.True (R ("MenuTittle").enabled);
		play.Restart ();
		Assert.Equal (money + 1180, Save.data.money);
	}

	[Fact]
	public void J17_VideoGrowsTheGirlAndTheMilk () {
		Stage ();
		// The stub's Advertisement.Show reports Finished at once, so UnityAdsScript reaches
		// "VideoFinish" without any video.
		Save.data.video_rate = 1;
		ClearBoard ();
		Tap ("MesBtn");
		Wait (10);
		Assert.True (R ("ResultBtn").enabled);
		// ResultMark moves from 3 × 88/2048 to 2 × 88/2048 after the video, and the bottles go
		// from 5, as in J16, to 7.
		Assert.Equal (88 / 2048f * 3, Cell ("ResultMark").x, 4);
		Tap ("ResultBtn");
		Wait (10);
		Assert.Contains ("Big", Commands.Find ("GirlBase").GetComponent<Animator> ().triggers);
		Assert.Equal (88 / 2048f * 2, Cell ("ResultMark").x, 4);
		Assert.Equal (7, Milk ());
	}

	[Fact]
	public void J18_StarsOpenRowsAndTheirPopups () {
		Stage ();
		ClearBoard ();
		Tap ("MesBtn");
		Wait (10);
		Assert.Equal ((2, 1), (Status (202), Status (203)));
		Assert.Equal ((2, 1), (Status (302), Status (303)));
		Milk ();
		Wait (30);
		Tap ("Btn");
		Tap ("SyukkaBtn");
		Until (() => R ("Info_click").enabled);
		Tap ("Info_click");
		Assert.Equal (Row (41), Title (1) * 2048, 2);
		Assert.Equal (Row (44), Title (4) * 2048, 2);
		Until (() => R ("Info_click", 2).enabled);
		Tap ("Info_click", 2);
		Assert.Equal (Row (24), Title (4) * 2048, 2);
	}

	[Fact]
	public void J19_SaveKeepsTwoCopiesAndRefusesForeignTypes () {
		Menu ();
		BuyItem ();
		Wait (5);
		Assert.True (File.Exists (play.folder + "/MenuData2.dat") && File.Exists (play.folder + "/PlayerData1.dat"));
		play.Restart ();
		Assert.Equal ((200, 2, 1), (Save.data.money, Status (12), Save.data.start_demo));
		// Overwrites the system save with a serialized Hashtable; the restart must throw
		// SerializationException instead of loading it.
		using (FileStream file = File.Create (play.folder + "/SystemData1.dat"))
			new BinaryFormatter ().Serialize (file, new System.Collections.Hashtable ());
		Assert.Throws<SerializationException> (play.Restart);
	}

	[Fact]
	public void J20_PlayDaysGrowWithItemTwelve () {
		Menu ();
		Assert.Equal ("1++", Text ("MenuNum", 7));
		Pick (7);
		Assert.Equal (Row (7), Title (7) * 2048, 2);
		BuyItem ();
		Wait (5);
		// Moving play_last_day back one and writing both files makes the next start count a new
		// play day.
		Save.data.play_last_day--;
		Save.data.SavePlayerData ();
		Save.data.SaveSystemData ();
		play.Restart ();
		Assert.Equal (1, Save.data.play_days);
		Menu ();
		Assert.Equal ("", Text ("MenuNum", 7));
		Pick (7);
		Assert.Equal (Row (74), Title (1) * 2048, 2);
	}

	[Fact]
	public void J21_GuideJumpsChangesFaceAndReturns () {
		Menu ();
		// Vector3 is a struct, so size keeps the scale from before the tap.
		Vector3 size = Commands.Find ("GuideGirl").transform.localScale;
		Tap ("GuideGirlBtn");
		Assert.True (Commands.Find ("GuideGirl").transform.localScale.x > size.x);
		Assert.NotEqual (0, Cell ("GuideGirlFace").y);
		Wait (100);
		Assert.Equal (0, Cell ("GuideGirlFace").y);
	}

	[Fact]
	public void J22_EachScreenPlaysItsTrack () {
		Menu ();
		Assert.True (Sound ("BgmMenu").isPlaying);
		// Volumes are floats, so they are compared to two or three decimals.
		Assert.Equal (0.4f, Sound ("BgmMenu").volume, 2);
		Pick (1);
		Assert.Equal (0.4f, Sound ("SEtap").volume, 3);
		Assert.Equal (0.2f, Sound ("SEscroll").volume, 3);
		Pick (1);
		Tap ("MesBtn");
		Tap ("MesBtn");
		Wait (60);
		Assert.True (Sound ("BgmPazzle").isPlaying);
		Assert.False (Sound ("BgmMenu").isPlaying);
		Tap ("NormaBackBtn");
		ClearBoard ();
		Tap ("MesBtn");
		Wait (60);
		Assert.True (Sound ("BgmResult").isPlaying);
		Assert.False (Sound ("BgmPazzle").isPlaying);
	}
}
