/*
 * Runs a Unity scene as a per-frame state machine over the string modes "Tittle", "Menu", "Pazzle"
 * and "Result", plus a conversation mode that is active whenever mes_id is not -1. At start it
 * loads tables through TextLoad into flat ArrayLists read as row*width+column, then builds the
 * views and loads the save. Update performs at most one pending save per frame; otherwise it
 * routes input for the current mode. Code asks for a mode change by writing game_mode, and
 * ModeCahnge applies it once the UI animations are idle. In a puzzle round, PazzleStart resets the
 * counters, SeedCounter and EvoCheck advance the character every frame, and the round ends with a
 * milk payout shown in Result. Lasting progress lives in Save.data.menu_top, where each entry has
 * menu_top_wide columns: column 0 is a status and column 1 is a counter.
 */
using System.Collections;
using UnityEngine;

public class GameMain : MonoBehaviour {

	public UI UI;
	public GirlsPack GirlsPack;

	public UnityAdsScript VideoAds;

	/// <summary>
	/// Set in Start and passed to Save.data.LoadData by SaveData, so it must be assigned before
	/// DataMake runs.
	/// </summary>
	private string path;

	private string bundleVersion;

	/// <summary>
	/// Update handles these flags in the order menu, player, system, one per frame, and the menu
	/// and player saves both set system_save. Raising menu_save and player_save together therefore
	/// writes three files over three frames.
	/// </summary>
	private bool system_save = false;
	private bool player_save = false;
	private bool menu_save = false;

	/// <summary>
	/// Rolled in the range 0..99 at startup and again at the end of each round; SetStageSkill
	/// reduces it modulo the number of available skills, so a round's skill is fixed before the
	/// round begins.
	/// </summary>
	private int skill_random = 0;

	//スコア
	private int score = 0;
	private int hi_score = 0;

	//タイミング用
	private int wait = 0;
	/// <summary>
	/// wait counts ticks down between drop steps; wait2 counts frames before a new row rises, so a
	/// row rises on every sixth qualifying frame.
	/// </summary>
	private int wait2 = 0;

	/// <summary>
	/// Running total of panels cleared in the round. It is divided by pannel_max_x*4 to size each
	/// rising row: with a width of 5, 45 cleared gives 45/20 = 2.
	/// </summary>
	private int delete_counter = 0;
	/// <summary>
	/// Rebuilt on every SeedCounter call as the sum of column 0 over all rows of delete_c_counter.
	/// </summary>
	private int delete_seed_counter = 0;

	/// <summary>
	/// Rows raised so far this round; rows stop rising once this equals play_num_max.
	/// </summary>
	private int play_num = 0;

	//タップしていいか
	private bool tap_check = false;

	//リザルト計算用
	private int tap_counter = 0;

	//ステージオープン用
	private bool stage_open = false;
	private bool area_open = false;
	private ArrayList NowMesData;

	//マウス用
	private int next_demo = -1;
	/// <summary>
	/// Frames left before the guide face returns to 0. It is set to 100, which is about 1.7 seconds
	/// at the 60 fps target.
	/// </summary>
	private int girl_timer = 0;

	/// <summary>
	/// mes_id is the running conversation, or -1 for none; mes_id_num is the index of the current
	/// row within NowMesData.
	/// </summary>
	private int mes_id = -1;
	private int mes_id_num = -1;

	//リザルト用
	private int milk_size = 0;
	/// <summary>
	/// milk_size is the milk still to be pressed out; milk_size_max is its starting value, which is
	/// split into equal presses.
	/// </summary>
	private int milk_size_max = 0;
	private int milk_add = 0;
	/// <summary>
	/// Payout multiplier, never below 1. It raises the money paid per 1000 milk units and is shown
	/// rounded up.
	/// </summary>
	private float milk_value = 1f;

	private int milk_bust = 0;

	/// <summary>
	/// Presses left in Result; each press moves milk_add from milk_size into milk_volume.
	/// </summary>
	private int milk_push_num = 0;
	private int milk_push_max = 0;

	private int milk_volume = 0;
	/// <summary>
	/// milk_volume is milk not yet converted; money_milk is money already converted from it.
	/// Shipping pays both.
	/// </summary>
	private int money_milk = 0;

	/// <summary>
	/// Set to 1 on entering Result and raised by each press, which moves the camera through
	/// successive set-ups.
	/// </summary>
	private int camera_id = 0;

	private bool result_check = false;

	//キャラ用
	private int girl_type = 0;
	/// <summary>
	/// girl_evo is the current stage index, and -1 tells EvoCheck to initialise. girl_evo_2 is a
	/// column read from the stage table; -1 means no further stage, and GageCheck and
	/// CheckCattleKakka then receive false.
	/// </summary>
	private int girl_evo = 0;
	private int girl_evo_pre = 0;
	private int girl_evo_2 = 0;
	private int girl_bust_num = 0;
	private int girl_leg_num = 0;
	private int girl_body_num = 0;
	private int girl_cloth_num = 0;
	/// <summary>
	/// SetMes indexes these with the conversation column 2 value minus 2. With 11 entries, only
	/// values 2 to 12 map to a row.
	/// </summary>
	private int[] body_data = { 779, 847, 796, 677, 796, 898, 830, 864, 1000, 694, 779 };
	private int[] bust_data = { 430, 224, 486, 467, 430, 374, 448, 411, 392, 355, 187 };
	private int[] leg_data = { 780, 963, 871, 963, 963, 963, 963, 871, 963, 725, 780 };
	private int[] cloth_data = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0 };
	private int girl_hair_color_num = 0;
	private int girl_hair_style_num = 0;
	private int girl_face_num = 0;

	private int girl_name_id = 0;

	//養殖開始用
	private int seed_all_num_max = 0;

	//監視リスト
	private ArrayList EvoCheckdata;

	//能力解放
	private bool skill_open = false;
	/// <summary>
	/// Set by CheckStar and taken in Menu mode, where each one shows its own popup, one per frame.
	/// </summary>
	private bool episode_open = false;

	/// <summary>
	/// -1 when idle. It is set to 3 when an ad is shown and counts down only while the ad reports
	/// "VideoFinish"; the result bonus is applied when it reaches 0.
	/// </summary>
	private int video_wait = -1;

	private ArrayList Addseed;
	private int add_seed_num = 0;

	/// <summary>
	/// game_mode is the requested mode and game_mode_now the applied one. Because they differ at
	/// launch, the first eligible frame runs ModeCahnge for the title.
	/// </summary>
	private string game_mode = "Tittle";
	private string game_mode_now = "";

	//ゲーム進行用変数
	private int pannel_max_x = 5;                   //パネル最大横数
	private int pannel_max_y = 9;                   //パネル最大縦数
	/// <summary>
	/// Built in DataMake as 5 rows of 3 columns. Column 0 holds the count cleared and column 1 the
	/// target. Rows 1 to 4 drive display and clearing, while SeedCounter walks every row.
	/// </summary>
	private ArrayList delete_c_counter = new ArrayList();                    //消した数を記録する配列
	private int d_c_wide = 3;                       //記録する配列の横幅
	private int rock_rate = 30;                     //岩の出現率(0～100)
	/// <summary>
	/// Overwritten in PazzleStart from the stage settings and the stage's play count.
	/// </summary>
	private int play_num_max = 24;                  //でてくる数
	/// <summary>
	/// Five values for each PazzleData row whose first column matches the stage's puzzle type;
	/// passed to UI.PannelUp when rows rise.
	/// </summary>
	private ArrayList PazzleDataNow = new ArrayList();
	private int seed_lv = 100;

	//データ格納用
	private ArrayList MenuData = new ArrayList();
	private ArrayList PazzleData = new ArrayList();
	private ArrayList CharaData = new ArrayList();
	private ArrayList MesData = new ArrayList();
	private ArrayList SkillData = new ArrayList();
	private ArrayList StarOpenData = new ArrayList();
	private int MenuDataWide = 0;
	private int PazzleDataWide = 0;
	private int CharaDataWide = 0;
	private int MesDataWide = 0;
	private int SkillDataWide = 0;
	/// <summary>
	/// Pairs of (star threshold, MenuData row index) filled in DataMake and walked by CheckStar.
	/// </summary>
	private int StarOpenDataWide = 2;

	//乳量計算用
	private float bust_rate = 0.0535f;	//巨乳化率

	//汎用確認
	private bool quest_add;
	private bool girl_add;
	private bool item_add;

	/// <summary>
	/// Fixes the frame rate before DataMake, because every timer in this class counts frames rather
	/// than seconds.
	/// </summary>
	void Start () {
		path = Application.persistentDataPath;
		Application.targetFrameRate = 60;

		bundleVersion = Application.version;
		UI.SetVerId (bundleVersion);

		DataMake();
	}

	void Update () {
		//メニュー動作
		if (menu_save) {
			menu_save = false;
			Save.data.SaveMenuData ();
			system_save = true;
		} else if (player_save) {
			// DaysCheck sets player_save again, but the next line clears it, so the day check does
			// not cause a second player save.
			DaysCheck ();
			player_save = false;
			Save.data.SavePlayerData ();
			system_save = true;
		} else if (system_save) {
			system_save = false;
			Save.data.SaveSystemData ();
		} else if (VideoAds.GetState () == "VideoStart" ) {
			//ビデオに映っているときは何もしない
		}
		else {
			
			// Conversation is tested before mode switching, so a requested mode change waits until
			// the conversation ends; TapStoryCheck then applies it.
			if(mes_id != -1) {
				//会話モード

				//話しかけ（キャラタップ）時のキャラクター移動
				TapStoryCheck ();
				UI.GuideGirlSize (1);
				GuideGirl ();//ガイド用キャラボタン

				Bgm.data.Play(0);
			}else if(((game_mode_now != game_mode) && !UI.OrbAnimeOn() && !UI.ChangeBase() && UI.CheckClearOff())) {
				//画面の切り替え動作
				ModeCahnge ();
			} else if (game_mode_now == "Pazzle") {
				//ゲーム画面処理

				//パネル処理
				TapPazzleCheck();
				ScoreCheck();
				GageCheck();

				//キャラクターの処理
				GirlsPack.GirlsAnime();
				UI.GuideGirlSize (2);

				//アイテムの動作処理
				ItemCounter();

				//キャラクター描画設定
				SetGirls ();

				//獲物アニメ
				UI.ClearAnime();

				//BGM
				Bgm.data.Play(1);

				//ポーズメニュー
				if (UI.CheckPoseBtn ()) {
					// Only records the request; the pause menu appears on a later frame once
					// ModeCahnge runs.
					game_mode = "Menu";
				}

				//戻るボタンで戻る
				if (UI.BackBtnCheck ()) {
					game_mode = "Menu";
				}

				UI.CheckPlayGuideBtn ();
			} else if (game_mode_now == "Result") {
				//クリア後のリザルト画面処理
				TapResultCheck ();
				UI.CheckBtn ();

				//キャラクターの処理
				GirlsPack.GirlsAnime();			
				UI.GuideGirlSize (3);

				//アイテムの動作処理
				ItemCounter();
				ScoreCheck();

				//キャラクター描画設定
				SetGirls();

				//獲物アニメ
				UI.ClearAnime();

				//BGM
				Bgm.data.Play(2);
			} else if (game_mode_now == "Tittle") {
				//タイトル画面処理

				//パネル処理
				TapTittleCheck();
				UI.CheckBtn ();

				UI.GuideGirlSize (1);
				UI.ViewVer();
				GuideGirl ();//ガイド用キャラボタン

				Bgm.data.Play(0);

				//戻るボタンで戻る
				if (UI.BackBtnCheck ()) {
					Application.Quit ();
				}
			} else if (game_mode_now == "Menu") {
				// CheckMenu returns a negative action code. Every code is tested on its own, and
				// only matching branches take effect.
				int selectNum = UI.CheckMenu ();

				UI.CheckBtn ();
				ScoreCheck ();
				UI.GuideGirlSize (0);

				UI.ClearAnime();

				GuideGirl ();//ガイド用キャラボタン

				Bgm.data.Play(0);

				//戻るボタン
				if (selectNum == -2) {
					game_mode = "Pazzle";

					//試食会の会話から始めるから
					if (UI.GetStartDemo () != -1 && (int)Save.data.menu_top [UI.GetSaveId () * Save.data.menu_top_wide + 1] == 0 ) {
						// The stage intro runs only when the stage's play count in column 1 is
						// still 0. Because mes_id is now set, the switch to "Pazzle" waits until
						// that conversation ends.
						MesStart (UI.GetStartDemo ());
					}
				}
				if (selectNum == -3) {
					game_mode = "Tittle";
					UI.SetMenuTargetReset ();
				}

				// The price is taken only if money covers it. The item's status becomes 2, and a
				// follow-up conversation is queued in next_demo for the popup chain further down.
				if (selectNum == -4 && Save.data.money >= UI.GetPrice ()) {
					Save.data.money -= UI.GetPrice ();
					Save.data.menu_top [UI.GetTextSave() * Save.data.menu_top_wide] = 2;
					UI.MenuNext (UI.GetTextSave(), UI.GetBuyNext ());
					UI.SetClearData (6);
					SE.data.Play (6);

					UI.SetGirlFace (2);
					girl_timer = 100;

					next_demo = UI.GetNextDemoMap();
					UI.ResetDemoId();

					menu_save = true;
					player_save = true;
				}

				if(selectNum == -5){
					// -5 and -6 store opposite values: status 0 goes with sound_on 1, and status 1
					// goes with sound_on 0, which also stops the music at once.
					Save.data.menu_top [UI.GetTextSave() * Save.data.menu_top_wide] = 0;
					Save.data.sound_on = 1;
					UI.MenuNext (UI.GetTextSave(), UI.GetBuyNext ());
					menu_save = true;
				}
				if(selectNum == -6){
					Save.data.menu_top [UI.GetTextSave() * Save.data.menu_top_wide] = 1;
					Save.data.sound_on = 0;
					UI.MenuNext (UI.GetTextSave(), UI.GetBuyNext ());
					Bgm.data.Stop();
					menu_save = true;
				}
				if(selectNum == -7){
					// After wiping the save, the "game" scene is reloaded so every object starts
					// again from the reset data.
					Save.data.ResetData ();
					Application.LoadLevel ("game");
				}

				//各レベルアップ
				if (selectNum == -8) {
					// Level purchase capped at 100: column 1 rises only while it is below 100. The
					// purchase that reaches exactly 100 also bumps the status, so 99 becomes 100
					// and the status goes up by 1.
					int nowVal = (int)Save.data.menu_top [UI.GetTextSave () * Save.data.menu_top_wide + 1];
					if (Save.data.money >= UI.GetPrice() && nowVal < 100) {
						Save.data.money -= UI.GetPrice ();
						Save.data.menu_top [UI.GetTextSave () * Save.data.menu_top_wide + 1] = nowVal + 1;
						if (nowVal + 1 == 100) {
							Save.data.menu_top [UI.GetTextSave () * Save.data.menu_top_wide] = (int)Save.data.menu_top [UI.GetTextSave () * Save.data.menu_top_wide] + 1;
						}

						UI.MenuNext (UI.GetTextSave (), UI.GetBuyNext ());

						UI.SetClearData (7);
						SE.data.Play (6);

						UI.SetGirlFace (2);
						girl_timer = 100;

						menu_save = true;
						player_save = true;
					}
				}
				if (selectNum == -9) {
					// Unlike -8, this counter has no cap. Only the purchase that lands on 1000
					// bumps the status; later ones raise just the counter.
					int nowVal = (int)Save.data.menu_top [UI.GetTextSave () * Save.data.menu_top_wide + 1];

					if (Save.data.money >= UI.GetPrice()) {
						Save.data.money -= UI.GetPrice ();
						Save.data.menu_top [UI.GetTextSave () * Save.data.menu_top_wide + 1] = nowVal + 1;
						if (nowVal + 1 == 1000) {
							Save.data.menu_top [UI.GetTextSave () * Save.data.menu_top_wide] = (int)Save.data.menu_top [UI.GetTextSave () * Save.data.menu_top_wide] + 1;
						}

						UI.MenuNext (UI.GetTextSave (), UI.GetBuyNext ());

						UI.SetClearData (8);
						SE.data.Play (6);

						UI.SetGirlFace (2);
						girl_timer = 100;

						menu_save = true;
						player_save = true;
					}
				}

				if (selectNum == -10 && UI.GetGuideDemo() != -1) {
					MesStart (UI.GetGuideDemo ());
				}

				if (selectNum == -11 && UI.GetStoryDemo () != -1) {
					MesStart (UI.GetStoryDemo ());
				}

				if (selectNum == -12) {
					// -12 and -13 mirror the sound toggle for mousou_on and also switch the cattle
					// view straight away.
					Save.data.menu_top [UI.GetTextSave () * Save.data.menu_top_wide] = 0;
					Save.data.mousou_on = 1;
					UI.MenuNext (UI.GetTextSave (), UI.GetBuyNext ());
					menu_save = true;

					UI.CattleChange (true);
				}
				if (selectNum == -13) {
					Save.data.menu_top [UI.GetTextSave () * Save.data.menu_top_wide] = 1;
					Save.data.mousou_on = 0;
					UI.MenuNext (UI.GetTextSave (), UI.GetBuyNext ());
					menu_save = true;

					UI.CattleChange (false);
				}

				//おすすめアプリ
				if (selectNum == -14) {

				}
				// -14 does nothing; -15 to -19 each open an external app store page.
				if (selectNum == -15) {
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game002");
				}
				if (selectNum == -16) {
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game003");
				}
				if (selectNum == -17) {
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game004");
				}
				if (selectNum == -18) {
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game005");
				}
				if (selectNum == -19) {
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game006");
				}

				//クリアポップの消えるアニメ中だったら
				if (UI.CheckClearOff () == false) {
					//ここから何もしない
				} else if (stage_open) {//クリアポップの後にメッセージを入れるので
					// Popups run in a fixed order, at most one per frame, and only after the clear
					// popup has finished closing: stage or area unlock, then skill, then episode,
					// then the queued conversation. An area unlock uses message 5 instead of 4 and
					// forces menu page 2.
					UI.SetClearData(area_open ? 5 : 4 );
					if(area_open){
						UI.ForceSetMenu (2);
					}
					SE.data.Play (6);
					stage_open = false;
					area_open = false;
				} else if (skill_open) {
					skill_open = false;
					UI.SetClearData (9);
					UI.InfoSkillView (true);
					SE.data.Play (6);
				} else if (episode_open){
					episode_open = false;
					UI.SetClearData (10);
					UI.InfoEpisodeView (true);
					SE.data.Play (6);
				} else if (next_demo != -1) {
					MesStart (next_demo);
					next_demo = -1;
				}

				//各ポップアップを閉じる処理
				if (UI.CheckInfoSkill ()) {
					// Closing a skill or episode popup moves the menu to that popup's page, 9 or
					// 3.
					UI.ForceSetMenu (9);
					UI.InfoSkillView (false);
				}
				if (UI.CheckInfoEpisode()) {
					UI.ForceSetMenu (3);
					UI.InfoEpisodeView (false);
				}

				//戻るボタンで戻る
				if (UI.BackBtnCheck () ) {
					game_mode = "Tittle";
					UI.SetMenuTargetReset ();
					UI.ForceSetMenu (1);
				}
			}
		}
	}

	//画面の切り替え処理
	void ModeCahnge() {
		// While a conversation runs, the mode is left unapplied so the request is retried later;
		// TapStoryCheck clears mes_id before calling this method.
		if (mes_id == -1) {
			game_mode_now = game_mode;

			// SetStageSkill must run before PazzleStart, because PazzleStart reads
			// Save.data.skill_id to set up the skill and its uses.
			if (game_mode_now == "Pazzle") {
				UI.PannelView (true);
				UI.BaseView (true);
				UI.BasePazzleView (true);
				UI.GirlView (Save.data.mousou_on == 0, false);
				UI.MenuView (false);
				UI.BtnView (false);
				UI.MilkView (false);
				UI.ResultView (false);
				UI.GageView (true);
				UI.MesView (false, false);
				UI.SetMilkBoxView (false);
				UI.PoseView (true);
				// The guide variant argument is 1 only while the player has no stars.
				UI.PlayGuideView (true, Save.data.star != 0 ? 0 : 1);
				UI.ViewOffVer();

				GirlsPack.ForceView (true);
				GirlsPack.SetCameraForce (0);
				GirlsPack.SetAngle (0);
				GirlsPack.ResetAnime ();
				GirlsPack.Action ("Walk");

				ScoreCheck();
				SetStageSkill ();
				PazzleStart ();
			}
			if (game_mode_now == "Result") {
				UI.PannelView (false);
				UI.BaseView (true);
				UI.BasePazzleView (false);
				UI.GirlView (Save.data.mousou_on == 0, false);
				UI.BtnView (true);
				UI.MilkView (true);
				UI.ResultView (true);
				UI.GageView (false);
				UI.MesView (false, false);
				UI.SetMilkBoxView (false);
				UI.PoseView (false);
				UI.PlayGuideView (false, 0);
				UI.ViewOffVer();

				GirlsPack.ForceView (true);
				GirlsPack.SetCameraForce (1);
				GirlsPack.SetAngle (1);
				GirlsPack.ResetAnime ();
				GirlsPack.Action ("WalkEnd");

				ScoreCheck ();
				UI.SetBtnNum (0);
				UI.SetClearData (0);
				UI.SetResultData (Mathf.CeilToInt (milk_value), girl_name_id, girl_bust_num, girl_body_num, girl_leg_num, bust_rate);
				camera_id = 1;
				// The integer Random.Range returns a value from 0 up to but not including the
				// upper bound. The video offer therefore has a 1 in (video_rate - girl_evo)
				// chance: with 5 and 2, that is 1 in 3. A difference of 1 always shows it.
				if(Random.Range(0, Save.data.video_rate - girl_evo) == 0){
					UI.ResultVideoOn ();
				}
			}
			if (game_mode_now == "Tittle") {
				UI.PannelView (false);
				UI.BaseView (false);
				UI.BasePazzleView (false);
				UI.GirlView (true, true);
				UI.CattleView (true, Save.data.mousou_on == 1);
				UI.SetGirlFace (0);
				UI.MenuView (false);
				UI.BtnView (true);
				UI.SetBtnNum (0);
				UI.PoseView (false);
				UI.PlayGuideView (false, 0);
				UI.MilkView (false);
				UI.ResultView (false);
				UI.GageView (false);
				UI.ClearView (false);
				UI.MesView (false, false);
				UI.SetMilkBoxView (false);

				GirlsPack.ForceView (false);

				ScoreCheck ();
			}
			if (game_mode_now == "Menu") {
				UI.PannelView (false);
				UI.BaseView (true);
				UI.BasePazzleView (false);
				UI.GirlView (true, true);
				UI.SetGirlFace (0);
				UI.MenuView (true);
				UI.BtnView (true);
				UI.MilkView (false);
				UI.ResultView (false);
				UI.GageView (false);
				UI.MesView (false, false);
				UI.PoseView (false);
				UI.PlayGuideView (false, 0);
				UI.SetMilkBoxView (false);
				UI.ViewOffVer();

				GirlsPack.ForceView (false);

				ScoreCheck();
				UI.SetMenuReset ();
			}

		}
	}

	//スコアなどの確認
	void ScoreCheck() {
		// Refreshes the count and target of rows 1 to 4, the rows-risen counter, skill uses and
		// money each frame; PazzleStart makes the same call with true as the last argument.
		UI.SetBaseNumView ((int)delete_c_counter [ 1 * d_c_wide], (int)delete_c_counter [ 1 * d_c_wide+1],
			(int)delete_c_counter [ 2 * d_c_wide], (int)delete_c_counter [ 2 * d_c_wide+1],
			(int)delete_c_counter [ 3 * d_c_wide], (int)delete_c_counter [ 3 * d_c_wide+1],
			(int)delete_c_counter [ 4 * d_c_wide], (int)delete_c_counter [ 4 * d_c_wide+1],
			false);
		UI.PlayNumView (play_num, play_num_max, false);
		UI.SkillNumView (Save.data.skill_counter, false);
		UI.MoneyNumView (Save.data.money, false);
	}

	//ゲージ用処理
	void GageCheck() {
		// The gauge compares the total cleared across rows 1 to 4 with the stage target. The flag
		// is false once the character has no further stage.
		UI.GageNumView (
			(int)delete_c_counter [ 1 * d_c_wide] + (int)delete_c_counter [ 2 * d_c_wide] + (int)delete_c_counter [ 3 * d_c_wide]+ (int)delete_c_counter [ 4 * d_c_wide],
			UI.GetTargetNum (),
			!(girl_evo_2 == -1)
		);
	}

	//オープンしていない能力はランダムで発動しない
	void SetStageSkill() {
		// Collects the four stage skill slots, skipping -1, and picks one with skill_random modulo
		// the count. With 3 skills and a roll of 47, index 47 % 3 = 2 is chosen.
		ArrayList onlySkillData = new ArrayList ();

		if (UI.GetSkill_1 () != -1) {
			onlySkillData.Add (UI.GetSkill_1 ());
		}
		if (UI.GetSkill_2 () != -1) {
			onlySkillData.Add (UI.GetSkill_2 ());
		}
		if (UI.GetSkill_3 () != -1) {
			onlySkillData.Add (UI.GetSkill_3 ());
		}
		if (UI.GetSkill_4 () != -1) {
			onlySkillData.Add (UI.GetSkill_4 ());
		}

		int rand = skill_random % onlySkillData.Count;
		Save.data.skill_id = (int)onlySkillData [rand];

	}

	//パズルスタートの設定
	void PazzleStart() {
		// Column 1 of the stage entry is its play count. Extra rows equal the play count, up to
		// GetFieldMax: with field 20, max 5 and 3 plays, 20 + 3 = 23 rows.
		int save = (int)Save.data.menu_top [ UI.GetSaveId() * Save.data.menu_top_wide + 1];

		score = 0;
		play_num = 0;
		play_num_max = UI.GetFieldNum() + (UI.GetFieldMax() <= save ? UI.GetFieldMax () : save);

		// The counts are zeroed before the targets are written, and StartGirls below runs after
		// both, because EvoCheck reads these counts.
		SeedReset ();
		delete_c_counter [ 1 * d_c_wide+1] = UI.GetPannel_1();
		delete_c_counter [ 2 * d_c_wide+1] = UI.GetPannel_2();
		delete_c_counter [ 3 * d_c_wide+1] = UI.GetPannel_3();
		delete_c_counter [ 4 * d_c_wide+1] = UI.GetPannel_4();
		UI.SetBaseNumView ((int)delete_c_counter [ 1 * d_c_wide], (int)delete_c_counter [ 1 * d_c_wide+1],
			(int)delete_c_counter [ 2 * d_c_wide], (int)delete_c_counter [ 2 * d_c_wide+1],
			(int)delete_c_counter [ 3 * d_c_wide], (int)delete_c_counter [ 3 * d_c_wide+1],
			(int)delete_c_counter [ 4 * d_c_wide], (int)delete_c_counter [ 4 * d_c_wide+1],
			true);
		UI.PannelClear();
		UI.SetNorma ();

		//Field用設定

		int pazzleType = UI.GetPazzleType ();
		// A fixed width of 6 is used here: a type column followed by five values copied for each
		// matching row.
		int data_wide = 6;
		ArrayList tempPazzleData = new ArrayList ();
		int i;
		for(i = 0; i < PazzleData.Count/data_wide;i++){
			pazzleType = (int)PazzleData [i*data_wide];
			if (pazzleType == UI.GetPazzleType ()) {
				tempPazzleData.Add ((int)PazzleData [i * data_wide + 1]);
				tempPazzleData.Add ((int)PazzleData [i * data_wide + 2]);
				tempPazzleData.Add ((int)PazzleData [i * data_wide + 3]);
				tempPazzleData.Add ((int)PazzleData [i * data_wide + 4]);
				tempPazzleData.Add ((int)PazzleData [i * data_wide + 5]);
			}
		}
		PazzleDataNow = tempPazzleData;
		// The round starts in the drop/rise phase, so the board settles and rows rise before the
		// first tap is accepted.
		tap_check = true;
		tap_counter = 0;

		StartGirls();

		UI.SetClearData (3);

		SE.data.Play (7);
		UI.SetSkill (
			(int)SkillData [Save.data.skill_id * SkillDataWide + 1],
			(int)SkillData [Save.data.skill_id * SkillDataWide + 2],
			(int)SkillData [Save.data.skill_id * SkillDataWide + 3],
			(int)SkillData [Save.data.skill_id * SkillDataWide + 4],
			(int)SkillData [Save.data.skill_id * SkillDataWide + 5],
			(int)SkillData [Save.data.skill_id * SkillDataWide + 7]		//名前
		);

		// The skill level is read from column 1 of entry 200 + skill_id. Uses = 1 + per-level
		// bonus × (level - 1), so a bonus of 2 at level 4 gives 1 + 2×3 = 7, and level 0 or 1
		// gives 1.
		int lv = (int)Save.data.menu_top [(200 + Save.data.skill_id) * Save.data.menu_top_wide + 1];
		Save.data.skill_counter = 1 + (int)SkillData [Save.data.skill_id * SkillDataWide + 6] * (lv <= 1 ? 0 : lv - 1);
	}

	//パズル画面のタップ確認
	void TapPazzleCheck() {
		// In the input phase a tap or skill may start a move; once tap_check is true, the drop
		// phase runs until the board is still again.
		if (!tap_check) {
			//判定が無ければ終わる
			if (UI.MostMatch () <= 0) {
				// The round ends when no match remains. The game_mode check keeps the payout from
				// being computed again on later frames before ModeCahnge applies "Result".
				if (game_mode != "Result" && !UI.OrbAnimeOn() && !UI.ChangeBase ()) {

					skill_random = Random.Range (0, 100);

					game_mode = "Result";

					//積み木の数
					int delete_all = (int)delete_c_counter [ 1 * d_c_wide] + (int)delete_c_counter [ 2 * d_c_wide] + (int)delete_c_counter [ 3 * d_c_wide]+ (int)delete_c_counter [ 4 * d_c_wide];

					//乳量計算
					int girl_progress = (int)Save.data.menu_top [(300 + girl_name_id) * Save.data.menu_top_wide];//お気に入り度

					// Milk = ceil((1 + favour/100 + 0.015 × cleared / target + 0.1 for three
					// stars) × base / 10) × 10. With favour 50, 30 cleared, target 60, three stars
					// and base 1000: 1.6075 × 100 = 160.75, so 161 × 10 = 1610.
					milk_size = Mathf.CeilToInt((1f + girl_progress / 100f + 0.015f * delete_all / UI.GetTargetNum() + (UI.GetStar() != 3 ? 0f : 0.1f)) * UI.GetBaseMoney() / 10f) * 10;

					// Above 10000 the total is folded into a multiplier: 25000 gives a value of
					// 2.5, and the size becomes 25000 / 2 = 12500, dividing by the floor of the
					// value.
					milk_value = milk_size / 10000f > 1f ? milk_size / 10000f : 1f;
					milk_size = Mathf.CeilToInt(milk_size / Mathf.FloorToInt (milk_value));
					milk_size_max = milk_size;

					milk_bust = girl_bust_num;

					// Presses = 1 + ceil(bust / 200): a bust of 430 gives 4 presses, and 1610 / 4
					// = 402 per press in integer division; the last press takes the remainder.
					milk_push_num = 1 + Mathf.CeilToInt(milk_bust / 200f);
					milk_push_max = milk_push_num;
					milk_add = milk_size_max / milk_push_max;

					//クリアモーションとかのために変えないといけないから
					CheckClear ();
					UI.SetClearData (ClearOK ()? 2 : 1);

					//バイバイ姫のように一定ステージクリアしたら出てくるもの
					if (UI.GetFinishDemo () != -1 && (int)Save.data.menu_top [ UI.GetSaveId() * Save.data.menu_top_wide + 1] == 1) {
						MesStart (UI.GetFinishDemo());
					}

				}

			} else {
				//タップしていたら動き始める
				if (UI.PannelCheck () == 0) {
					// On a PannelCheck result of 0, the cleared count is banked and the drop phase
					// starts after a 3-tick wait.
					delete_counter += UI.GetClearNum();
					UI.ResetClearNum ();

					UI.ResetClearItemNum ();

					UI.MatchPannel();
					tap_check = true;
					wait = 3;
					wait2 = 0;
					tap_counter++;
				}

				//スキルボタン押し
				if(UI.SkillBtnCheck() && Save.data.skill_counter > 0 && UI.ChangeColor(UI.GetSkillP1(), UI.GetSkillP2(), UI.GetSkillP3(), UI.GetSkillP4(), UI.GetSkillPt())){
					UI.MatchPannel();
					Save.data.skill_counter--;
				}
			}
		} else {


			// Each drop step waits 3 ticks. While panels keep falling, dropping continues. When
			// the top row is full and rows remain, one row rises every sixth frame. Otherwise the
			// board is matched again and input resumes.
			if (wait == 0) {
				//落とす処理

				//消えるものがある場合はパネル消去
				if (UI.PannelDrop ()) {
					UI.PannelView ();
					wait = 3;
				}else if( UI.CheckTopColor () && play_num != play_num_max) {
					//タップして盤上がそろったら上がってくる
					if (wait2 < 5) {
						wait2++;
					} else {
						wait2 = 0;
						// Rising rows grow with clears: 20 panels per step on a 5-wide board, so
						// 45 cleared raises them with 2.
						int up_num = Mathf.FloorToInt (delete_counter / (pannel_max_x * 4));

						UI.PannelUp(1, up_num, up_num, PazzleDataNow);
						play_num++;
						UI.MatchPannel();
					}
				} else {
					UI.MatchPannel();
					tap_check = false;
				}
			} else {
				wait--;
			}
		}
	}

	//クリア時のデータの保存
	void CheckClear() {
		// Clears any queued conversation, so only an unlock in this call can queue a new one.
		next_demo = -1;
		int num;

		//クリアデータ
		int save = (int)Save.data.menu_top [ UI.GetSaveId() * Save.data.menu_top_wide];
		// The status encodes stars as 2 + stars, and save_val keeps the best. With a status of 3
		// and a new three-star clear, save_val is 5 and the gain is 2.
		int save_val = save < 2 + UI.GetStar() ? 2 + UI.GetStar() : save;
		// The play count is raised for every finished round, whether it was cleared or not.
		int plays = (int)Save.data.menu_top [ UI.GetSaveId() * Save.data.menu_top_wide + 1];

		//プレイ回数の保存
		Save.data.menu_top [ UI.GetSaveId() * Save.data.menu_top_wide + 1] = plays + 1;

		//クリアデータの保存のみ
		if (ClearOK ()) {
			//初回クリアだったら
			if (save < save_val) {
				Save.data.menu_top [ UI.GetSaveId() * Save.data.menu_top_wide] = save_val;
				// Only the star gain over the previous best is added, so replays never count stars
				// twice; an open stage (status 1) had no stars yet.
				Save.data.star += (save_val - (save < 2 ? 2 : save));

				CheckStar ();

				// The map entry and the overall entry gain the same star difference in column 1 as
				// the stage.
				num = (int)Save.data.menu_top [ UI.GetSaveMapId() * Save.data.menu_top_wide + 1];
				Save.data.menu_top [ UI.GetSaveMapId() * Save.data.menu_top_wide + 1] = num + (save_val - (save < 2 ? 2 : save));
				num = (int)Save.data.menu_top [ UI.GetSaveMapAll() * Save.data.menu_top_wide + 1];
				Save.data.menu_top [ UI.GetSaveMapAll() * Save.data.menu_top_wide + 1] = num + (save_val - (save < 2 ? 2 : save));
			}


			// The next stage opens only from status 0 and only with at least one star; its intro
			// conversation is queued for the menu popup chain.
			num = (int)Save.data.menu_top [ UI.GetOpenSaveId() * Save.data.menu_top_wide];
			if (num == 0 && UI.GetStar () > 0) {
				Save.data.menu_top [ UI.GetOpenSaveId() * Save.data.menu_top_wide] = 1;
				stage_open = true;
				next_demo = UI.GetNextDemo();
			}

			//エリア開放
			if (UI.GetOpen2SaveId () != -1) {
				// The area unlock follows the same rule and runs CheckStar again, because the area
				// opening can cross star-based unlocks.
				num = (int)Save.data.menu_top [ UI.GetOpen2SaveId() * Save.data.menu_top_wide];
				if (num == 0 && UI.GetStar () > 0) {
					Save.data.menu_top [ UI.GetOpen2SaveId() * Save.data.menu_top_wide] = 1;
					area_open = true;
					CheckStar ();
				}
			}
		}
	}

	//クリア条件の確認
	bool ClearOK() {
		// Every row from 1 to 4 must reach its target; a row with a target of 0 always passes.
		return ((int)delete_c_counter [1 * d_c_wide] >= (int)delete_c_counter [1 * d_c_wide + 1] &&
			(int)delete_c_counter [2 * d_c_wide] >= (int)delete_c_counter [2 * d_c_wide + 1] &&
			(int)delete_c_counter [3 * d_c_wide] >= (int)delete_c_counter [3 * d_c_wide + 1] &&
			(int)delete_c_counter [4 * d_c_wide] >= (int)delete_c_counter [4 * d_c_wide + 1])
		;
	}

	//タイトル画面ボタンの処理
	void TapTittleCheck() {
		// CheckStar runs on entering the menu, so any unlock thresholds already reached apply
		// before the menu is shown.
		if (UI.CheckBtnOn ()) {
			game_mode = "Menu";
			CheckStar ();
		}
	}

	//会話モード用画面タップ確認
	void TapStoryCheck () {
		// mes_id is reset before ModeCahnge so its guard passes and the mode requested during the
		// conversation is applied.
		if (MesEvent ()) {
			mes_id = -1;
			ModeCahnge ();

			//初回の story用
			if (Save.data.start_demo == 0) {
				Save.data.start_demo = 1;
				player_save = true;
				Save.data.mousou_on = 1;
			}
		}
		GirlsPack.GirlsAnime();//キャラクターの処理
		SetGirls ();//キャラクターが変わる場合があるから
	}

	//会話モードをスタート時の設定
	void MesStart(int id) {
		// Copies every MesData row whose first column equals id, in table order and at full width,
		// then shows the first row through SetMes.
		ArrayList tempNowMes = new ArrayList();
		mes_id_num = 0;
		mes_id = id;

		for (var i = 0; i < MesData.Count / MesDataWide; i++) {
			if ((int)MesData [i * MesDataWide] == mes_id) {
				for (var j = 0; j < MesDataWide; j++) {
					tempNowMes.Add ((int)MesData [i * MesDataWide + j]);
				}
			}
		}

		NowMesData = tempNowMes;

		UI.PannelView (false);
		UI.BaseView (false);
		UI.BasePazzleView (false);
		UI.GirlView (true, false);
		UI.SetGirlFace (0);
		UI.MenuView (false);
		UI.BtnView (false);
		UI.SetBtnNum (0);
		UI.MilkView (false);
		UI.ResultView (false);
		UI.GageView (false);
		UI.ClearView (false);
		UI.MesView (true, false);
		UI.PoseView (false);
		UI.PlayGuideView (false, 0);
		UI.ViewOffVer();

		GirlsPack.ForceView (false);

		ScoreCheck ();
		SetMes();
	}

	//会話を進める
	bool MesEvent() {
		// A tap moves to the next row, and the row is shown only if it exists. The method reports
		// the end when the index equals the row count, one tap after the last row.
		if (UI.CheckMesBtnOn ()) {
			SE.data.Play (3);

			mes_id_num++;
			if (mes_id_num < NowMesData.Count / MesDataWide) {
				SetMes ();
			}
		}
		return (mes_id_num == NowMesData.Count / MesDataWide);
	}

	//会話のセット
	void SetMes() {

		// Column 2 selects the speaker layout. When mousou_on is 0, values 0 to 20 collapse to 1:
		// a value of 5 then shows layout 1, while with mousou_on set it reaches the last branch
		// with index 3.
		int together = (int)NowMesData [mes_id_num * MesDataWide + 2];
		if(together == 0 && Save.data.mousou_on == 0){
			together = 1;
		}
		if (together >= 1 && together <= 20 && Save.data.mousou_on == 0) {
			together = 1;
		}

		if (together == 0) {
			UI.CattleView (true, true);
			GirlsPack.ForceView (false);
			UI.SetMilkBoxView (false);
			UI.SetGirlFace ((int)NowMesData [mes_id_num * MesDataWide + 3]);

			if ((int)NowMesData [mes_id_num * MesDataWide + 5] == 0) {
				UI.GirlJump ();
			}
		} else if (together == 1) {
			UI.CattleView (true, false);
			GirlsPack.ForceView (false);
			UI.SetMilkBoxView (false);
			UI.SetGirlFace ((int)NowMesData [mes_id_num * MesDataWide + 3]);

			if ((int)NowMesData [mes_id_num * MesDataWide + 5] == 0) {
				UI.GirlJump ();
			}
		} else if (together == -1) {
			UI.CattleView (false, false);
			GirlsPack.ForceView (false);
			UI.SetMilkBoxView (false);
		} else if (together >= 100) {
			//牛乳
			UI.CattleView (false, false);
			UI.SetMilkBoxView (true);
			// A value of 100 or more shows the milk box, with character value minus 102.
			UI.SetMilkBoxChara ((int)NowMesData [mes_id_num * MesDataWide + 2] - 102);
		} else {
			// Hair colour, hair style and face all take the same index as the shape arrays.
			girl_hair_color_num = (int)NowMesData [mes_id_num * MesDataWide + 2] - 2;
			girl_hair_style_num = (int)NowMesData [mes_id_num * MesDataWide + 2] - 2;
			girl_face_num = (int)NowMesData [mes_id_num * MesDataWide + 2] - 2;

			girl_cloth_num = cloth_data [(int)NowMesData [mes_id_num * MesDataWide + 2] - 2];
			girl_body_num = body_data [(int)NowMesData [mes_id_num * MesDataWide + 2] - 2];
			girl_bust_num = bust_data [(int)NowMesData [mes_id_num * MesDataWide + 2] - 2];
			girl_leg_num = leg_data [(int)NowMesData [mes_id_num * MesDataWide + 2] - 2];


			UI.CattleView (false, false);
			UI.SetMilkBoxView (false);
			GirlsPack.ForceView (true);
			GirlsPack.SetCamera (100);
			GirlsPack.SetAngle (100);
			GirlsPack.ResetAnime ();
			GirlsPack.Action ("Wait");
			GirlsPack.ForceAnime ();
		}

		// Column 4 is the message target, and target 0 selects talk mode 8 rather than 7; column 1
		// is the text id.
		int target = (int)NowMesData [mes_id_num * MesDataWide + 4];
		UI.SetMesTarget (target);
		if (target == 0) {
			GirlsPack.SetChangeTalkMode (0, 8);
		} else {
			GirlsPack.SetChangeTalkMode (0, 7);
		}

		//テキスト改行を作る
		UI.SetMesText((int)NowMesData [mes_id_num * MesDataWide + 1]);
	}

	//ガイドキャララのタップ確認
	void GuideGirl() {
		//ガイドキャラをタップした場合動かす
		if (UI.CheckGirlBtnOn () ) {
			// A tap restarts the 100-frame face timer; the countdown below returns the face to 0
			// when it reaches zero.
			UI.GirlTouch ();
			UI.GirlJump ();
			UI.SetGirlFace (1);

			girl_timer = 100;
		}


		if (girl_timer > 0) {
			girl_timer--;
			if (girl_timer == 0) {
				UI.SetGirlFace (0);
			}
		}
	}

	//リザルト画面処理
	void TapResultCheck() {
		// Shipping pays out the converted money plus the unconverted volume, clears both so they
		// cannot be paid twice, and returns to the menu.
		if (UI.CheckSyukkaBtn ()) {
			game_mode = "Menu";

			UI.ClearMoney (money_milk + milk_volume);


			Save.data.money += (money_milk + milk_volume);

			milk_volume = 0;
			money_milk = 0;

			UI.SetMenu (-1, -2);


			menu_save = true;
			player_save = true;
		} else {
			if (UI.CheckBtnOn ()) {

				//お乳アニメ画面中
				if (UI.CheckMilkAnime()) {

					// With no presses left, taps only open the shipping box, and only after the
					// mark animation has ended.
					if (milk_push_num == 0) {
						if (UI.CheckMarkAnimeEnd ()) {
							UI.SetMilkBoxView (true);
							UI.SetMilkBoxBackView (true);
							UI.SetMilkBoxChara (girl_name_id);
							UI.MilkPriceView ((milk_volume + money_milk));
							UI.SyukkaView (true);
						}
					} else {
						GirlsPack.Action ("Milk");
						UI.GirlJump ();

						milk_push_num--;
						result_check = true;

						// The last press takes all that remains, so the presses add up to
						// milk_size_max despite integer division.
						milk_add = milk_push_num == 0 ? milk_size : milk_add;

						milk_size -= milk_add;
						milk_volume += milk_add;

						camera_id++;
						GirlsPack.SetCamera (camera_id);
						GirlsPack.SetAngle (camera_id);
					}
				}

			}
		}

		//牛乳METを足す
		if(UI.MilkVolume(Mathf.FloorToInt (milk_volume))) {
			// Each time the UI reports a full unit, 1000 volume becomes money of ceil(value × 100)
			// × 10: 1000 at a value of 1, and 2500 at 2.5.
			milk_volume-=1000;
			money_milk += Mathf.CeilToInt (milk_value * 100f) * 10;
		}

		// Once the milk is drained, the mark is shown and the video offer is withdrawn;
		// result_check makes this happen once per set of presses.
		if (milk_size == 0 && result_check && UI.CheckMilkAnime()) {
			UI.SetMilkMark ();
			result_check = false;

			UI.ResultVideoOff();
		}

		UI.SetReseultMilk(UI.GetMilkVolume ());

		//アピールできるか確認
		if (UI.CheckResultVideo ()) {
			// The offer is cleared before the ad starts so it cannot trigger twice; video_wait
			// arms the bonus.
			UI.ResultVideoOff();
			VideoAds.View();
			video_wait = 3;
		}
		// The bonus is applied on the third frame that reports "VideoFinish". It is 374 bust
		// points, two more presses of milk_add each, and +1 to the payout multiplier.
		if (video_wait > 0 && VideoAds.GetState () == "VideoFinish") {
			video_wait --;
			if (video_wait == 0) {
				GirlsPack.Action ("Big");
				girl_bust_num = Mathf.RoundToInt(20f / bust_rate + girl_bust_num);
				milk_bust = Mathf.RoundToInt(20f / bust_rate + milk_bust);

				milk_size += milk_add * 2;
				milk_push_num += 2;
				milk_value += 1f;

				SetGirls ();

				Debug.Log ("big");
			}
		}
		UI.SetResultData (Mathf.CeilToInt (milk_value), girl_name_id, girl_bust_num, girl_body_num, girl_leg_num, bust_rate);
	}

	//キャラクターのセット
	void SetGirls() {
		// Every size is given against a fixed scale of 1000, which the table values are read
		// against.
		GirlsPack.SetBustSize (girl_bust_num, 1000);
		GirlsPack.SetLegSize (girl_leg_num, 1000);
		GirlsPack.SetBodySize (girl_body_num, 1000);
		GirlsPack.SetHead (girl_hair_style_num);
		GirlsPack.SetHair (girl_hair_color_num);
		GirlsPack.SetFace (girl_face_num);
		GirlsPack.SetCloth (girl_cloth_num);
	}

	//キャラクターのセット
	void SetGirlForce() {
		GirlsPack.SetBodySet ();
		GirlsPack.SetBustSet ();
		GirlsPack.SetLegSet ();
	}

	//パズル用キャラの決定
	void StartGirls() {
		// Resets girl_evo to -1 so EvoCheck takes its setup branch, loading this type's stage
		// table and base look.
		girl_type = UI.GetCawType ();
		girl_evo = -1;
		girl_evo_pre = -1;
		girl_evo_2 = -1;
		girl_bust_num = 0;
		girl_leg_num = 0;
		girl_cloth_num = 0;
		girl_body_num = 0;
		girl_hair_color_num = 0;
		girl_hair_style_num = 0;
		girl_face_num = 0;

		seed_all_num_max = 0;

		EvoCheck ();
		SetGirls ();
		GirlsPack.ForceAnime ();
		GirlsPack.ForceField ();
	}

	//血統をチェック
	void EvoCheck() {

		// The first call for a type builds the stage lists; later calls advance at most one stage
		// each, once the counts meet the next stage's thresholds.
		int type = -1;
		int evo = -1;
		int pm_num_now = -1;


		int m_num = 0;
		int num_1 = 0;
		int num_2 = 0;
		int num_3 = 0;
		int num_4 = 0;
		int equi = 0;
		int d_wide = CharaDataWide;

		pm_num_now = (int)delete_c_counter [1 * d_c_wide] + (int)delete_c_counter [2 * d_c_wide] + (int)delete_c_counter [3 * d_c_wide]+ (int)delete_c_counter [4 * d_c_wide];

		if (girl_evo == -1) {

			ArrayList evo0_data = new ArrayList ();
			ArrayList evo1_data = new ArrayList ();
			ArrayList evo2_data = new ArrayList ();
			ArrayList evo3_data = new ArrayList ();
			ArrayList evo4_data = new ArrayList ();
			ArrayList evo5_data = new ArrayList ();
			ArrayList evo6_data = new ArrayList ();

			//test 分岐を出して一気に読み込む
			for(int i = 0; i < CharaData.Count / d_wide;i++){
				type = (int)CharaData[i*d_wide];
				evo = (int)CharaData[i*d_wide+1];
				if(type == girl_type){
					for(int j = 0; j < d_wide;j++){
						if(evo == 0){
							evo0_data.Add((int)CharaData[i*d_wide+j]);
						}
						if(evo == 1){
							evo1_data.Add((int)CharaData[i*d_wide+j]);
						}
						if(evo == 2){
							evo2_data.Add((int)CharaData[i*d_wide+j]);
						}
						if(evo == 3){
							evo3_data.Add((int)CharaData[i*d_wide+j]);
						}
						if(evo == 4){
							evo4_data.Add((int)CharaData[i*d_wide+j]);
						}
						if(evo == 5){
							evo5_data.Add((int)CharaData[i*d_wide+j]);
						}
						if(evo == 6){
							evo6_data.Add((int)CharaData[i*d_wide+j]);
						}
					}
					if(evo == 0){
						seed_all_num_max = (int)CharaData[i*d_wide+5];
					}
				}
			}
			// Position k holds the rows for stage k+1, so EvoCheckdata[girl_evo] always lists the
			// candidates for the next stage.
			ArrayList evo_data = new ArrayList ();
			evo_data.Add(evo1_data);
			evo_data.Add(evo2_data);
			evo_data.Add(evo3_data);
			evo_data.Add(evo4_data);
			evo_data.Add(evo5_data);
			evo_data.Add(evo6_data);

			EvoCheckdata = evo_data;

			//適当を当てる
			girl_evo = 0;
			girl_evo_2 = 1;
			// The look starts from the first stage 0 row, columns 11 to 18.
			girl_body_num = (int)evo0_data [0 * d_wide + 11];
			girl_bust_num = (int)evo0_data [0 * d_wide + 12];
			girl_leg_num = (int)evo0_data [0 * d_wide + 13];
			girl_face_num = (int)evo0_data [0 * d_wide + 14];
			girl_hair_style_num = (int)evo0_data [0 * d_wide + 15];
			girl_hair_color_num = (int)evo0_data [0 * d_wide + 16];
			girl_name_id = (int)evo0_data [0 * d_wide + 17];
			girl_cloth_num = (int)evo0_data [0 * d_wide + 18];
		} else if(girl_evo < EvoCheckdata.Count){
			ArrayList tempEvoCheckdata = (ArrayList)EvoCheckdata [girl_evo];
			bool check = false;
			for (int j = 0; j < tempEvoCheckdata.Count / d_wide; j++) {
				equi = (int)tempEvoCheckdata [j * d_wide + 2 + (girl_evo <= 2 ? girl_evo : 2)];
				if (!check) {
					m_num = (int)tempEvoCheckdata [j * d_wide + 5];
					num_1 = (int)tempEvoCheckdata [j * d_wide + 6];
					num_2 = (int)tempEvoCheckdata [j * d_wide + 7];
					num_3 = (int)tempEvoCheckdata [j * d_wide + 8];
					num_4 = (int)tempEvoCheckdata [j * d_wide + 9];
					seed_all_num_max = (int)tempEvoCheckdata [j * d_wide + 10];
					// && binds tighter than ||. A row passes when all four counts and the total
					// meet its thresholds with equi not -1, or when only the total meets m_num
					// with equi equal to -1. Only the first passing row applies.
					if ((int)delete_c_counter [1 * d_c_wide] >= num_1 &&
						(int)delete_c_counter [2 * d_c_wide] >= num_2 &&
						(int)delete_c_counter [3 * d_c_wide] >= num_3 &&
						(int)delete_c_counter [4 * d_c_wide] >= num_4 &&
						m_num <= pm_num_now && (equi != -1) ||
						m_num <= pm_num_now && (equi == -1)
					) {
						girl_evo++;
						girl_evo_2 = (int)tempEvoCheckdata [j * d_wide + 1 + girl_evo];
						girl_body_num = (int)tempEvoCheckdata [j * d_wide + 11];
						girl_bust_num = (int)tempEvoCheckdata [j * d_wide + 12];
						girl_leg_num = (int)tempEvoCheckdata [j * d_wide + 13];
						girl_face_num = (int)tempEvoCheckdata [j * d_wide + 14];
						girl_hair_style_num = (int)tempEvoCheckdata [j * d_wide + 15];
						girl_hair_color_num = (int)tempEvoCheckdata [j * d_wide + 16];
						girl_cloth_num = (int)tempEvoCheckdata [j * d_wide + 18];
						girl_name_id = (int)tempEvoCheckdata [j * d_wide + 17];
						check = true;
						GirlsPack.Action ("Eat");
						UI.GirlJump ();

						UI.CheckCattleKakka (!(girl_evo_2 == -1));
					}
				}
			}
		}
	}

	//スターによる特別オープンを確認
	void CheckStar() {
		// Each pair whose star threshold is reached unlocks the MenuData row's target entry. Only
		// entries at status 1 or less are touched, so a finished unlock is not repeated.
		for (int i = 0; i < StarOpenData.Count / StarOpenDataWide; i++) {
			if ((int)StarOpenData [i * StarOpenDataWide] <= Save.data.star) {
				int save = (int)StarOpenData [i * StarOpenDataWide + 1];
				int target = (int)MenuData [save * MenuDataWide + 1];
				int nextTarget = (int)MenuData [save * MenuDataWide + 3];
				if ((int)Save.data.menu_top [target * Save.data.menu_top_wide] <= 1) {
					Debug.Log(target + "/" +(int)Save.data.menu_top [target * Save.data.menu_top_wide]);

					//採用食材
					if (target >= 10 && target <= 19) {
						if ((int)Save.data.menu_top [target * Save.data.menu_top_wide] == 1) {
							Save.data.menu_top [target * Save.data.menu_top_wide] = 2;
							menu_save = true;
						}
					} else {
						Save.data.menu_top [target * Save.data.menu_top_wide] = 2;//これが解除情報
						Save.data.menu_top [target * Save.data.menu_top_wide + 1] = 1;
						menu_save = true;

						if (target <= 99) {
							//食材図鑑＝表示しない
						} else if (target <= 199) {
							//マップ＝表示しない
						} else if (target <= 299) {
							// Entries 200 to 299 raise the counter of entry 5 and queue a skill
							// popup; entries 300 to 399 raise entry 2 and queue an episode popup.
							skill_open = true;
							Save.data.menu_top [5 * Save.data.menu_top_wide + 1] = (int)Save.data.menu_top [5 * Save.data.menu_top_wide + 1] + 1;
							Debug.Log ("skill_open" + target);
						} else if (target <= 399) {
							episode_open = true;
							Save.data.menu_top[2 * Save.data.menu_top_wide + 1] = (int)Save.data.menu_top[2 * Save.data.menu_top_wide + 1] + 1;
						}
					}

					//次の要素も開放
					if (nextTarget >= 0) {
						if ((int)Save.data.menu_top[nextTarget * Save.data.menu_top_wide] == 0) {
							Save.data.menu_top[nextTarget * Save.data.menu_top_wide] = 1;
							menu_save = true;
						}
					}
				}
			}
		}
	}

	//シードに加算する処理
	void ItemCounter() {
		//原子力の軌道
		UI.OrbAnime ();

		//種の確認
		SeedCounter ();

		//お金の処理
		GetMoney ();
	}

	//種の確認
	void SeedCounter() {
		// Entry j of the added seeds feeds row j of delete_c_counter, so it must cover all five
		// rows; only positive amounts are added.
		Addseed = UI.GetAddSeed ();
		delete_seed_counter = 0;

		for (var j = 0; j < delete_c_counter.Count / d_c_wide; j++) {
			add_seed_num = (int)Addseed [j];

			if (add_seed_num > 0) {
				delete_c_counter [ j * d_c_wide] = (int)delete_c_counter [ j * d_c_wide] + add_seed_num;
			}
			delete_seed_counter += (int)delete_c_counter [ j * d_c_wide];
		}
		// The added seeds are cleared after use so they are not counted again next frame. EvoCheck
		// then runs every frame against the new totals.
		UI.ResetAddSeed ();

		EvoCheck ();
	}

	//種の消えた合計数を参照する処理
	void SeedReset() {
		// Only the counts in column 0 are zeroed; PazzleStart writes the targets in column 1
		// afterwards.
		for(int i = 0; i < delete_c_counter.Count / d_c_wide; i++){
			delete_c_counter [ i * d_c_wide] = 0;
		}
		UI.ResetAddSeed ();
		delete_seed_counter = 0;
		delete_counter = 0;
	}

	//お金を加える
	void GetMoney() {
		//餌を使った挙動↓
		Save.data.money += UI.GetMoney();
	}


	//データ作製
	void DataMake() {
		//データファイル読み込み
		MenuData = GetComponent<TextLoad> ().Load ("MenuData");
		// LoadWide gives the width of the table loaded last, so each Load must be followed at once
		// by its LoadWide.
		MenuDataWide = GetComponent<TextLoad> ().LoadWide ();

		PazzleData = GetComponent<TextLoad> ().Load ("PazzleData");
		PazzleDataWide = GetComponent<TextLoad> ().LoadWide ();

		CharaData = GetComponent<TextLoad> ().Load ("CharaData");
		CharaDataWide = GetComponent<TextLoad> ().LoadWide ();

		MesData = GetComponent<TextLoad> ().Load ("MesData");
		MesDataWide = GetComponent<TextLoad> ().LoadWide ();

		SkillData = GetComponent<TextLoad> ().Load ("SkillData");
		SkillDataWide = GetComponent<TextLoad> ().LoadWide ();

		//スター解放の準備
		for (var i = 0; i < MenuData.Count / MenuDataWide; i++) {
			// Column 5 values of -10000 or less carry a star threshold, found by negating the
			// value and subtracting the band base: -30015 gives 15 and -40015 also gives 15.
			if ((int)MenuData [i * MenuDataWide + 5] <= -40000) {
				int star = ((int)MenuData [i * MenuDataWide + 5] * -1) - 40000;
				StarOpenData.Add (star);
				StarOpenData.Add (i);
			} else if ((int)MenuData [i * MenuDataWide + 5] <= -30000) {
				int star = ((int)MenuData [i * MenuDataWide + 5] * -1) - 30000;
				StarOpenData.Add (star);
				StarOpenData.Add (i);
			} else if ((int)MenuData [i * MenuDataWide + 5] <= -20000) {
				int star = ((int)MenuData [i * MenuDataWide + 5] * -1) - 20000;
				StarOpenData.Add (star);
				StarOpenData.Add (i);
			} else if ((int)MenuData [i * MenuDataWide + 5] <= -10000) {
				int star = ((int)MenuData [i * MenuDataWide + 5] * -1) - 10000;
				StarOpenData.Add (star);
				StarOpenData.Add (i);
			}
		}

		UI.PannelMake (pannel_max_x, pannel_max_y);
		tap_check = true;

		//メニュー、お乳画面を作る
		UI.MenuMake (100);
		UI.MilkMake ();
		UI.OrbMake ();

		//パネルを調べておく
		UI.MatchPannel ();

		GirlsPack.SetBustSize (0, 0);

		UI.PlayNumView (play_num, play_num_max, true);

		// Fifteen zeros form the 5×3 counter table; these must exist before the later StartGirls
		// call reads them.
		for (int i = 0;i < 5 * d_c_wide; i++) {
			delete_c_counter.Add (0);
		}

		// The entry count is set before the save is loaded so menu_top can match the number of
		// MenuData rows.
		Save.data.SetDataMax (MenuData.Count / MenuDataWide);

		SaveData ();

		UI.SetMenuData (MenuData, MenuDataWide);
		UI.ForceSetMenu (1);

		StartGirls ();

		//初回起動の場合
		if (Save.data.start_demo == 0) {
			// A save with start_demo still 0 opens conversation 0, and TapStoryCheck marks it done
			// when it ends.
			MesStart (0);
		}

		DaysCheck ();

		skill_random = Random.Range (0, 100);

	}

	//今日の日付をチェックして、日数を足す
	void DaysCheck() {

		// play_days grows only when the day value has advanced and entry 12 has status 2. The last
		// day is refreshed and a player save requested in both cases.
		if (Time.data.DayTime () - Save.data.play_last_day > 0 && (int)Save.data.menu_top [12 * Save.data.menu_top_wide] == 2) {
			Save.data.play_days++;

			Save.data.play_last_day = Time.data.DayTime();
			player_save = true;
		} else {
			Save.data.play_last_day = Time.data.DayTime();
			player_save = true;
		}
	}

	//データ作成時に呼び出す
	void SaveData() {
		// Loads the save files from the persistent data path stored in Start.
		Save.data.LoadData(path);
	}

}
