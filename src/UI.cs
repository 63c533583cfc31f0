/*
 * Runs the on-screen layer of a grid puzzle in Unity. PannelMake builds a grid of panel prefabs,
 * and OrbMake builds a pool of orb prefabs. The color and item count of every cell are kept in the
 * flat list PannelSet. Flood fills over four neighbours group cells for touching, clearing and
 * match counting, and PannelDrop and PannelUp move cells within their columns. Cleared cells
 * launch orbs that steer toward the meters each frame and add their value to get_money or to
 * AddSeedSet; callers drain these with GetMoney, GetAddSeed and ResetAddSeed. Other calls are
 * passed on to the menu, result, milk, guide character, message and button components, and TexSet
 * picks sprite-sheet cells for many renderers. PannelMake must run before OrbMake and the board
 * methods, because their loops use pannel_x, pannel_y and PannelSet.
 */
using UnityEngine;
using System.Collections;

public class UI : MonoBehaviour{

	public GameObject PfabPannel;
	public GameObject PfabOrb;

	public GameObject PannelBase;

	public ClickCheck BaseSkillBtn;

	/// <summary>
	/// Holds six entries per cell at index i = x + y*pannel_x, with row 0 at the bottom: the panel
	/// GameObject, its "Front" child, the color (0 means empty), the item count, the "plus" child
	/// and the "mapchip_effect" child.
	/// </summary>
	private ArrayList PannelSet = new ArrayList();
	/// <summary>
	/// Holds five entries per orb, in the order given by the note in OrbMake. A color of -1 marks a
	/// free slot that StartOrb may reuse.
	/// </summary>
	private ArrayList OrbSet = new ArrayList();
	/// <summary>
	/// OrbAnime adds arriving values here. Colors 1 and 2 go to indices 1 and 2, color 4 goes to
	/// index 3 and color 3 goes to index 4. Color 0 goes to get_money instead.
	/// </summary>
	private ArrayList AddSeedSet = new ArrayList();
	/// <summary>
	/// Holds one remembered target id per menu page, indexed by Menu.GetPage(). The default is 1,
	/// except that page 1 defaults to 0.
	/// </summary>
	private ArrayList MenuId = new ArrayList();
	/// <summary>
	/// Holds one flag per column, filled by PannelUp from the top row. A 1 means the top cell is
	/// occupied, and that column is then neither shifted nor refilled.
	/// </summary>
	private ArrayList top_lock = new ArrayList();

	public SkillBtn BaseSkill;

	public PointBase BaseSkillMeter;
	public PointBase BasePlayMeter;
	public PointBase BaseMoneyMeter;


	public PointBase BaseCounter1;
	public PointBase BaseCounter2;
	public PointBase BaseCounter3;
	public PointBase BaseCounter4;

	public Transform Norma;
	public Transform Norma2;
	public Transform Norma3;
	public Renderer NormaBack;
	public Renderer NormaBackText;
	public Renderer NormaBackText2;

	public Collider NormaBackC;
	public ClickCheck NormaBackBtn;


	public MenuBase Menu;
	public Milk Milk;

	public GameObject Btn;
	public Renderer BtnMain;
	public Renderer BtnText;

	public Transform Tittle;
	public Renderer TittleR;

	public Transform Clear;
	public Renderer ClearR;

	public Transform GuideGirl;
	public Collider GuideGirlCol;
	public ClickCheck GuideGirlBtn;
	public Renderer GuideGirlBody;
	public Renderer GuideGirlFace;

	public Transform GuideCattle;
	public Renderer GuideCattleBody;
	public Renderer GuideCattleHead;
	public Renderer GuideCattleEye;

	public ClickCheck MesBtn;
	public Transform MesPos;
	public Renderer MesText;
	public Renderer MesBase;
	public Collider MesBtnCol;


	public Gage Gage;
	public Transform OrbField;

	public Transform MilkBox;
	public Renderer MilkBoxR;
	public Renderer MilkBoxCharaR;
	public Renderer MilkBoxChara2R;
	public Renderer MilkBoxBack;
	public Collider MilkBoxBackC;

	public ClickCheck SyukkaBtn;
	public Collider SyukkaC;
	public Renderer SyukkaR;

	public Info InfoSkill;
	public Info InfoEpisode;

	public TextMesh VerText;
	public Result Result;
	public Number Number;

	public PoseBtn Pose;
	public PlayGuide PlayGuide;

	private GameObject Obj;
	private Transform Obj2;
	private Transform Obj3;
	private GameObject Obj4;
	private Transform Obj5;

	private ClickCheck CObj;
	private Renderer RObj;
	private Renderer RObj2;
	private Renderer RObj3;
	private Renderer RObj5;
	private Collider ClObj;

	private int NObj;

	private int pannel_x = 0;
	private int pannel_y = 0;

	private int clear_num = 0;
	private int clear_item_num = 0;
	private int get_money = 0;

	private Vector3 btn_scale;

	private ArrayList MenuData;
	private int MenuDataWide;

	/// <summary>
	/// Sets the distance between neighbouring panel centres in local units. It is used for both x
	/// and y.
	/// </summary>
	private float interval = 0.75f;

	/// <summary>
	/// Sets the stride of one PannelSet record. It must equal the six Adds per cell in PannelMake.
	/// </summary>
	private int pannel_data_wide = 6;
	/// <summary>
	/// Sets the item thresholds. Cells of color special_item_color use item_border_target, and
	/// every other color uses item_border1. Both are 10 here.
	/// </summary>
	private int item_border1 = 10;
	private int item_border2 = 10;
	private int item_border_target = 10;
	private int special_item_color = 2;

	private int target_id = -1;
	private int save_id = -1;
	private int page_data = -1;

	/// <summary>
	/// SetMenu with page input -1 saves the current selection into these pre_ copies. SetMenu with
	/// -2 or -3 restores it from them.
	/// </summary>
	private int pre_target_id = -1;
	private int pre_save_id = -1;
	private int pre_page_data = -1;
	private int pre_btn_name = -1;
	private int pre_demo_id = -1;
	private int pre2_demo_id = -1;
	private int pre_next_demo_id = -1;
	private int pre2_next_demo_id = -1;

	private bool clear_view = false;

	private int clear_anime = 0;
	/// <summary>
	/// SetNorma sets this to 300. NormaAnime keeps the norma view waiting while it is above zero,
	/// and the back button sets it to 0.
	/// </summary>
	private int wait = 0;
	private bool cattle_view = false;


	private int orb_wide = 5;
	private bool orb_anime_on = false;

	/// <summary>
	/// Holds the cell whose effect sprite blinks, or -1 when there is none.
	/// </summary>
	private int anime_target = -1;
	private int anime_target_counter = 0;
	private int target_color = -1;
	private int most_match = 0;

	/// <summary>
	/// Adds up the item-rate bonus for each new cell in PannelUp. When it reaches 1000, the next
	/// eligible cell is sure to get an item.
	/// </summary>
	private int seed_rate_counter = 0;

	private int skill_p1 = 0;
	private int skill_p2 = 0;
	private int skill_p3 = 0;
	private int skill_p4 = 0;
	private int skill_pt = 0;

	private int btn_text = 0;

	private string ver_name = "";

	/// <summary>
	/// Remembers a held back, home or menu key, so that BackBtnCheck reports the press once, on
	/// release.
	/// </summary>
	private bool BackKey = false;

	/// <summary>
	/// Gives the texture atlas edge in pixels. TexSet divides cell pixel sizes by it to get UV
	/// offsets.
	/// </summary>
	private float size = 2048;

	public void PannelMake (int num_x, int num_y){
		
		this.pannel_x=num_x;
		this.pannel_y=num_y;
		
		for(int j = 0; j < this.pannel_y; j++){
			for(int i = 0; i < this.pannel_x; i++){

			Obj = Object.Instantiate( PfabPannel ) as GameObject;

			Obj.transform.parent = PannelBase.transform;

			// Centres the row on x and lifts each row by interval. With pannel_x 6, i = 0 gives
			// (0-3)*0.75+0.375 = -1.875 and i = 5 gives 1.875. Each row also steps 0.1 in z.
			Obj.transform.localPosition = new Vector3( (i-this.pannel_x/2f)*interval+interval/2, j*interval, j*0.1f );
			Obj.transform.localEulerAngles = new Vector3( 0, 180, 0 );


			Obj2 = Obj.transform.FindChild("Front");

			Obj3 = Obj.transform.FindChild("plus");

			Obj5 = Obj.transform.FindChild("mapchip_effect");

			// The order of these six Adds sets the record layout that every later PannelSet index
			// relies on. A new cell starts empty, with color 0 and 0 items.
			PannelSet.Add(Obj);
			PannelSet.Add(Obj2);
			PannelSet.Add(0);
			PannelSet.Add(0);
			PannelSet.Add(Obj3);
			PannelSet.Add(Obj5);
			}
		}



		BasePlayMeter.View(true,0,true);
		BaseMoneyMeter.View(true,0,true);
		BaseSkillMeter.View(true,0,true);

		BaseCounter1.View(true,1,false);
		BaseCounter2.View(true,2,false);
		BaseCounter3.View(true,4,false);
		BaseCounter4.View(true,3,false);

		NormaBack.enabled = false;
		NormaBackC.enabled = false;
		NormaBackText.enabled = false;
		NormaBackText2.enabled = false;

		PannelBase.transform.localScale = new Vector3( 0.9f, 0.9f, 0.9f );

		btn_scale = Btn.transform.localScale;

		// Makes one lock flag per column, for PannelUp to overwrite.
		for (int i = 0; i < this.pannel_x; i++) {
			top_lock.Add (0);
		}


		InfoEpisode.Set(0);
		InfoSkill.Set(1);

	}

	/// <summary>
	/// Adds num page entries to MenuId, all 1, then sets page 1 to 0. num must therefore be at
	/// least 2.
	/// </summary>
	public void MenuMake (int num){
		Menu.MakePannel(31,6,2);

		for (int i = 0; i < num; i++) {
			MenuId.Add(1);
		}
		MenuId[1] = 0;
	}

	public void MilkMake(){
		Milk.MakeMilkStock();
	}

	/// <summary>
	/// Call this once per frame while the menu is open. The main button is accepted only after the
	/// clear graphic has finished (CheckClearOff). The method returns SetMenu's page_data, or 0
	/// when the button was not pressed. While a target is selected, it refreshes the button label
	/// from Menu.GetBtnId.
	/// </summary>
	public int CheckMenu(){
		Menu.CheckDrag();
		Menu.TapWave();
		CObj = Btn.GetComponent<ClickCheck>();

		int ret_id = 0;

		if( CObj.OnCheck() && CheckClearOff() )
		{
			ret_id = SetMenu( -1, -1 );
			SE.data.Play(2);
		}

		if( target_id >= 0 ){
			int btn_id = Menu.GetBtnId();
			SetBtnNum( btn_id );
		}

		return ret_id;

	}

	public void MenuNext(int save_id, int page_data){
		SetMenu(save_id,page_data);

	}

	/// <summary>
	/// Page input -1 reads the selection from Menu and records it as the pre_ values. Inputs -2 and
	/// -3 restore those values. Any other input uses the given ids as they are.
	/// </summary>
	public int SetMenu(int save_id_input,int page_data_input){

		if (page_data_input == -1) {
			target_id = Menu.GetTargetId ();
			save_id = Menu.GetSaveId (target_id);
			page_data = Menu.GetPageData (target_id, Menu.GetDataId(save_id));

			// Shifts the guide demo only when the save id changes. GetGuideDemo then returns the
			// demo of the previously chosen save, not the current one.
			if (pre_save_id != save_id) {
				pre2_demo_id = pre_demo_id;
				pre_demo_id = Menu.GetGuideDemo();
			}

			pre_target_id = target_id;
			pre_save_id = save_id;
			pre_page_data = Menu.GetModeData (target_id);
			pre_btn_name = Menu.GetBtnName ();

			if( GetNextDemo() != -1 ){
				pre2_next_demo_id = pre_next_demo_id;
				pre_next_demo_id = GetNextDemo ();
				Debug.Log (GetNextDemo());
			}

		} else if (page_data_input == -2) {
			target_id = pre_target_id;
			save_id = pre_save_id;
			page_data = pre_page_data;
			Menu.SetTargetId(target_id);

		} else if (page_data_input == -3) {
			target_id = pre_target_id;
			save_id = pre_save_id;
			page_data = pre_page_data;
			Menu.SetTargetId(target_id);
		} else {
			save_id = save_id_input;
			page_data = page_data_input;
		}


		// Adds to the base price the increment times the second menu_top field of this save
		// record. For example, base 100, increment 20 and a field of 3 give 160.
		int now_price = Menu.GetPriceData (target_id);
		if (save_id != -1) {
			now_price += Menu.GetPriceUpData (target_id) * (int)Save.data.menu_top[save_id*Save.data.menu_top_wide+1];
		}
		// page_data holds a page number in its tens and a mode in its units: 23 means page 2, mode
		// 3. FloorToInt gets an int that has already been divided by integer division.
		int ret_int = Mathf.FloorToInt( page_data / 10 );


		// With a nonzero mode, page 0 keeps target_id and later pages fall back to 1. So 5 stores
		// target_id, while 23 stores 1. A mode of zero, as in 20, always stores target_id.
		if (page_data % 10 != 0) {
			MenuId [Menu.GetPage ()] = ret_int <= 0 ? target_id : 1;
		} else {
			MenuId [Menu.GetPage ()] = target_id;
		}

		// A negative page_data is returned without redrawing the menu.
		if (page_data >= 0) {
			Menu.SetViewText (now_price,save_id);
			Menu.SetMenu ( ret_int, MenuData , MenuDataWide, pre_btn_name );
			Menu.ViewMenu ();
			
			target_id = (int)MenuId [ret_int];
			Menu.SetTargetId (target_id);
		} else if (page_data == -1) {
		}

		return page_data;
	}

	/// <summary>
	/// Restores the target saved in MenuId for the page Menu currently shows, then redraws it.
	/// </summary>
	public void SetMenuReset(){
		target_id = (int)MenuId [Menu.GetPage ()];
		Menu.SetTargetId (target_id);
		Menu.ViewMenu ();
	}

	/// <summary>
	/// Shows page id and keeps the target Menu already has, since Menu.SetMenu might change it.
	/// </summary>
	public void ForceSetMenu(int id){
		target_id = Menu.GetTargetId ();
		Menu.SetMenu ( id, MenuData , MenuDataWide, pre_btn_name);
		Menu.SetTargetId (target_id);
		Menu.ViewMenu ();
	}

	public void SetMenuData(ArrayList data, int wide){
		this.MenuData = data;
		this.MenuDataWide = wide;
	}

	public void SetMenuTargetReset(){
		for (int i = 0; i < MenuId.Count; i++) {
			MenuId [i] = 1;
		}
		MenuId [1] = 0;
	}


	/// <summary>
	/// The getters from here down pass straight through to Menu, except GetSaveId, GetNextDemoMap
	/// and GetGuideDemo, which return values this class stores.
	/// </summary>
	public int GetPrice(){
		return Menu.GetPrice ();
	}

	public int GetTextSave(){
		return Menu.GetTextSave ();
	}

	public int GetBuyNext(){
		return Menu.GetBuyNext ();
	}

	public int GetSaveId(){
		return save_id;
	}

	public int GetSaveMapId(){
		return Menu.GetSaveMap ();
	}

	public int GetSaveMapAll(){
		return Menu.GetSaveMapAll ();
	}

	public int GetOpenSaveId(){
		return Menu.GetopenSaveId();
	}

	public int GetOpen2SaveId(){
		return Menu.Getopen2SaveId();
	}

	public int GetTargetNum(){
		return Menu.GetTargetNum ();
	}

	public int GetFieldNum(){
		return Menu.GetfieldNum ();
	}

	public int GetFieldMax(){
		return Menu.GetfieldMax ();
	}

	public int GetPazzleType(){
		return Menu.GetPazzleType ();
	}

	public int GetPannel_1(){
		return Menu.GetPannel_1 ();
	}

	public int GetPannel_2(){
		return Menu.GetPannel_2 ();
	}

	public int GetPannel_3(){
		return Menu.GetPannel_3 ();
	}

	public int GetPannel_4(){
		return Menu.GetPannel_4 ();
	}

	public int GetCawType(){
		return Menu.GetCawType ();
	}

	public int GetCawLv(){
		return Menu.GetCawLv ();
	}

	public int GetStartDemo(){
		return Menu.GetStartDemo ();
	}

	public int GetFinishDemo(){
		return Menu.GetFinishDemo ();
	}

	public int GetNextDemo(){
		return Menu.GetNextDemo ();
	}

	/// <summary>
	/// Returns the next-demo id recorded before the latest one. ResetDemoId clears it to -1.
	/// </summary>
	public int GetNextDemoMap(){
		return pre2_next_demo_id;
	}

	public int GetGuideDemo(){
		return pre2_demo_id;
	}

	public int GetStoryDemo(){
		return Menu.GetGuideDemo ();
	}

	public int GetSkill_1(){
		return Menu.GetSkill_1 ();
	}

	public int GetSkill_2(){
		return Menu.GetSkill_2 ();
	}

	public int GetSkill_3(){
		return Menu.GetSkill_3 ();
	}

	public int GetSkill_4(){
		return Menu.GetSkill_4 ();
	}

	public int GetBaseMoney(){
		return Menu.GetBaseMoney ();
	}

	public void ResetDemoId(){
		pre_next_demo_id = -1;
		pre2_next_demo_id = -1;
	}


	public void GageView(bool view){
		Gage.View (view);
	}

	public void GageNumView(int num, int star, bool frag){
		Gage.SetMeter (num, star, frag);
	}

	public int GetStar(){
		return Gage.GetStar ();
	}

	/// <summary>
	/// Hides both info panels whether the menu is shown or hidden.
	/// </summary>
	public void MenuView(bool view){
		Menu.View (view);
		InfoSkill.View (false);
		InfoEpisode.View (false);
	}

	public void InfoSkillView(bool view){
		InfoSkill.View (view);
	}

	public bool CheckInfoSkill(){
		return InfoSkill.Check();
	}

	public void InfoEpisodeView(bool view){
		InfoEpisode.View (view);
	}

	public bool CheckInfoEpisode(){
		return InfoEpisode.Check();
	}

	public void MilkView(bool view){
		Milk.View (view);
	}

	public void ResultView(bool view){
		Result.View (view);
	}

	public bool MilkVolume(int num){
		return Milk.volume(num);
	}

	public bool CheckMilkAnime(){
		return Milk.CheckAnime();
	}

	public bool CheckMarkAnimeEnd(){
		return Result.MarkViewEnd ();
	}

	public int GetMilkVolume(){
		return Milk.GetMilk ();
	}

	public void SetMilkMark(){
		Result.MarkView ();
	}

	/// <summary>
	/// Advances the video button's animation on every call before it reports a click, so call it
	/// once per frame.
	/// </summary>
	public bool CheckResultVideo(){
		Result.VideoBtnAnime ();
		return Result.CheckBtn ();
	}

	public void ResultVideoOff(){
		Result.VideoBtnOff ();
	}

	public void ResultVideoOn(){
		Result.VideoBtnOn ();
	}

	/// <summary>
	/// Clamps mark to 4 and then reverses it. Mark 0 reaches Result as 4, and mark 4 or more
	/// reaches it as 0.
	/// </summary>
	public void SetResultData(int mark, int type, int p_b, int p_w, int p_h, float rate){
		mark = mark <= 4 ? mark : 4;

		Result.SetData ( 4 - mark, type, p_b, p_w, p_h, rate);
	}

	public void SetReseultMilk(int num){
		Result.SetMilk (num);
	}


	/// <summary>
	/// Does nothing while NormaAnime is still running. While clear_view is set, the scale eases
	/// halfway each call toward 11 times (1 + clear_anime/400); after 40 calls the growth ends.
	/// From call 51 on it eases a sixth of the way toward 1 each call, for example 11 to (1+55)/6 =
	/// 9.33, and it hides the graphic once x drops below 2.
	/// </summary>
	public void ClearAnime(){

		if (!NormaAnime ()) {

			if (ClearR.enabled) {
				clear_anime += 1;

				if (clear_view) {
					Clear.localScale = (new Vector3 (11, 11, 1) * (1f + clear_anime / 400f) + Clear.localScale)/2;

					if (clear_anime >= 40) {
						clear_view = false;
					}

				} else if (clear_anime > 50) {
					Clear.localScale = (new Vector3 (1, 1, 1) + Clear.localScale * 5) / 6;
					if (Clear.localScale.x < 2) {
						ClearR.enabled = false;
					}
				}
			}
		}

	}

	/// <summary>
	/// Becomes true only after the grow phase has ended and the shrink phase has hidden the
	/// graphic. CheckMenu uses it to ignore the button during the animation.
	/// </summary>
	public bool CheckClearOff(){
		return 	!ClearR.enabled && !clear_view ;
	}

	public void ClearView(bool view){
		clear_view = view;

		if (clear_view) {
			Clear.localScale = new Vector3 (1, 1, 1);
			ClearR.enabled = true;
			clear_anime = 0;
		} else {
			ClearR.enabled = false;
		}
	}

	/// <summary>
	/// Negates num before calling TexSet. Because right_turn is false, TexSet's wrap for negative
	/// indices is not applied.
	/// </summary>
	public void SetClearData(int num){
		TexSet(ClearR, -1 * num, false, 360, 72, 20 );

		ClearView (true);
	}

	/// <summary>
	/// Hiding the box also hides its backdrop, the price number and the Syukka button.
	/// </summary>
	public void SetMilkBoxView(bool view){
		MilkBoxR.enabled = view;
		MilkBoxCharaR.enabled = view;
		MilkBoxChara2R.enabled = view;

		if (!view) {
			SetMilkBoxBackView (false);
			Number.View (false);
			SyukkaView (false);
		}

	}

	public void SetMilkBoxBackView(bool view){
		MilkBoxBack.enabled = view;
		MilkBoxBackC.enabled = view;
	}

	public void MilkPriceView(int num){
		Number.View (true);
		Number.SetNumber(num);
	}

	public void SetMilkBoxChara(int id){
		TexSet(MilkBoxCharaR, id, true, 152, 232, 6);
		TexSet(MilkBoxChara2R, id, true, 152, 232, 6);
	}

	/// <summary>
	/// Spins the box 0.5 degrees about y on each call, but only while it is visible.
	/// </summary>
	public void TurnMilkBox(){
		if (MilkBoxR.enabled) {
			MilkBox.localEulerAngles += new Vector3 (0, 0.5f, 0);
		}
	}

	public bool CheckSyukkaBtn(){
		SyukkaBtn.BtnOn (5, -1);
		return SyukkaBtn.OnCheck ();
	}

	public void SyukkaView(bool view){
		SyukkaR.enabled = view;
		SyukkaC.enabled = view;
	}

	public bool CheckPoseBtn(){
		return Pose.Check();
	}

	public void PoseView(bool view){
		Pose.View (view);
	}

	public void CheckPlayGuideBtn(){
		PlayGuide.Check ();
	}

	public void PlayGuideView(bool view, int num){
		PlayGuide.View (view);
		PlayGuide.SetText (num);
	}

	/// <summary>
	/// Returns true while the norma display still needs frames. While wait is above zero, it only
	/// watches the back button, and a click sets wait to 0. After that, each of the three
	/// transforms moves four fifths of the way toward the origin per call and snaps to it below
	/// 0.1. Norma starts at a magnitude of about 1.93, so 1.93*0.8^n first drops under 0.1 at n =
	/// 14.
	/// </summary>
	public bool NormaAnime(){
		float wait_num = 4;
		bool ret = false;

		if (wait <= 0) {
			if (Norma.localPosition != new Vector3 (0, 0, 0)) {
				ret = true;
				// The backdrop and its texts are hidden on the first frame that Norma moves back.
				NormaBack.enabled = false;
				NormaBackC.enabled = false;
				NormaBackText.enabled = false;
				NormaBackText2.enabled = false;

				Norma.localPosition = (Norma.localPosition * wait_num + new Vector3 (0, 0, 0)) / (wait_num + 1);

				if (Norma.localPosition.magnitude < 0.1f) {
					Norma.localPosition = new Vector3 (0, 0, 0);
				}
			}

			if (Norma2.localPosition != new Vector3 (0, 0, 0)) {
				ret = true;
				Norma2.localPosition = (Norma2.localPosition * wait_num + new Vector3(0, 0, 0)) / (wait_num+ 1);

				if (Norma2.localPosition.magnitude < 0.1f) {
					Norma2.localPosition = new Vector3 (0, 0, 0);
				}
			}

			if (Norma3.localPosition != new Vector3 (0, 0, 0)) {
				ret = true;
				Norma3.localPosition = (Norma3.localPosition * wait_num + new Vector3(0, 0, 0)) / (wait_num+ 1);

				if (Norma3.localPosition.magnitude < 0.1f) {
					Norma3.localPosition = new Vector3 (0, 0, 0);
				}
			}
		} else {

			ret = true;

			NormaBackBtn.BtnOn (-2, -2);

			if (NormaBackBtn.OnCheck ()) {
				wait = 0;
			}

		}

		return ret;
	}

	/// <summary>
	/// Moves the three items off the origin so that NormaAnime can slide them back. It shows the
	/// backdrop, picks texture indices from the current skill_id, and starts the wait at 300.
	/// </summary>
	public void SetNorma(){
		Norma.localPosition = new Vector3(1.21f, -1.51f,0);
		Norma2.localPosition = new Vector3(-1.18f, -1.98f,0);
		Norma3.localPosition = new Vector3(1.68f, 2.92f,0);


		NormaBack.enabled = true;
		NormaBackC.enabled = true;
		NormaBackText.enabled = true;
		NormaBackText2.enabled = true;

		TexSet (NormaBackText, Save.data.skill_id + 265, false, 240, 30, 53);
		TexSet (NormaBackText2, Save.data.skill_id + 217, false, 240, 30, 53);

		wait = 300;
	}


	/// <summary>
	/// Each call moves scale and position halfway toward the layout for num, so calling it every
	/// frame eases the guide into place. Layout 0 places girl, title and cattle. Layouts 2 and 3
	/// move only the cattle and turn off the girl's collider. Any other value uses the default
	/// layout, whose title target depends on whether the girl is shown.
	/// </summary>
	public void GuideGirlSize(int num){

		if (GuideGirlBody.enabled || GuideCattleBody.enabled) {
			if (num == 0) {
				GuideGirl.localScale = (new Vector3 (5, 5, 1) + GuideGirl.localScale) / 2;
				GuideGirl.localPosition = (new Vector3 (-1.17f, -1.41f, -1)+ GuideGirl.localPosition)/2;
			

				Tittle.localScale = (new Vector3 (3, 3, 1) + Tittle.localScale) / 2;
				Tittle.localPosition = (new Vector3 (-1.6f, 4.56f, -1.69f)+ Tittle.localPosition)/2;


				GuideCattle.localScale = (new Vector3 (-8, 8, 1) + GuideCattle.localScale) /2;
				GuideCattle.localPosition = (new Vector3 (-1.51f, -2.25f, -0.95f)+ GuideCattle.localPosition)/2;

			} else if (num == 2) {
				GuideCattle.localScale = (new Vector3 (-8, 8, 1) + GuideCattle.localScale) /2;
				GuideCattle.localPosition = (new Vector3 (-1.82f, -1.45f, -0.95f)+ GuideCattle.localPosition)/2;

				GuideGirlCol.enabled = false;

			} else if (num == 3) {
				GuideCattle.localScale = (new Vector3 (-14.6f, 14.6f, 1) + GuideCattle.localScale) /2;
				GuideCattle.localPosition = (new Vector3 (-1.36f, -1.41f, -0.95f)+ GuideCattle.localPosition)/2;

				GuideGirlCol.enabled = false;

			} else {
				GuideGirl.localScale = (new Vector3 (11, 11, 1) + GuideGirl.localScale) / 2;
				GuideGirl.localPosition = (new Vector3 (0, 3.15f, -0.91f)+ GuideGirl.localPosition)/2;

				if (GuideGirlBody.enabled) {
					Tittle.localScale = (new Vector3 (5.6f, 5.6f, 1) + Tittle.localScale) / 2;
					Tittle.localPosition = (new Vector3 (0, 1.47f, -1.69f)+ Tittle.localPosition)/2;
				} else {
					Tittle.localScale = (new Vector3 (8.6f, 8.6f, 1) + Tittle.localScale) / 2;
					Tittle.localPosition = (new Vector3 (0, 3.47f, -1.69f)+ Tittle.localPosition)/2;
				}

				GuideCattle.localScale = (new Vector3 (19, 19, 1) + GuideCattle.localScale) /2;
				GuideCattle.localPosition = (new Vector3 (0.44f, -1.31f, -0.95f)+ GuideCattle.localPosition)/2;
			}
		}

	}

	/// <summary>
	/// Keeps the stored cattle_view choice and sets only overall visibility and the title.
	/// </summary>
	public void GirlView(bool view, bool view2){
		CattleView (view, cattle_view);
		TittleR.enabled = view2;
	}

	public void CattleChange(bool view_on){
		cattle_view = view_on;
		CattleView (true, cattle_view);
	}

	/// <summary>
	/// When view is true, exactly one character shows: the cattle when cattle is false, the girl
	/// when it is true. Either way the girl's collider follows view.
	/// </summary>
	public void CattleView(bool view, bool cattle){

		cattle_view = cattle;

		GuideCattleBody.enabled = view && !cattle_view;
		GuideCattleEye.enabled = view && !cattle_view;
		GuideCattleHead.enabled = view && !cattle_view;

		GuideGirlBody.enabled = view && cattle_view;
		GuideGirlFace.enabled = view && cattle_view;

		GuideGirlCol.enabled = view;
	}

	public void CheckCattleKakka(bool ok){
		if (ok) {
			SetGirlFace (0);
		} else {
			SetGirlFace (4);
		}
	}

	/// <summary>
	/// Uses the same index for the girl's face and the cattle's eye, so both characters show the
	/// same expression.
	/// </summary>
	public void SetGirlFace(int num){
		TexSet(GuideGirlFace, num, false, 136, 152, 6 );
		TexSet(GuideCattleEye, num, false, 73, 24, 6 );
	}

	/// <summary>
	/// These scale bumps build up on each call. Calling GuideGirlSize afterwards eases the figures
	/// back to their layout.
	/// </summary>
	public void GirlTouch(){
		GuideGirl.localScale = GuideGirl.localScale*1.05f;
		GuideCattle.localScale = GuideCattle.localScale*1.05f;
	}

	public void GirlJump(){
		GuideGirl.localScale = GuideGirl.localScale*1.08f;
		GuideGirl.localPosition = GuideGirl.localPosition + new Vector3(0,0.2f,0);

		GuideCattle.localScale = GuideCattle.localScale*1.01f;
		GuideCattle.localPosition = GuideCattle.localPosition + new Vector3(0,0.3f,0);
	}

	public bool CheckGirlBtnOn(){
		GuideGirlBtn.BtnOn( -2, -2 );
		return GuideGirlBtn.OnCheck();
	}


	/// <summary>
	/// Picks message base frame 2 when target_me is true and frame 1 otherwise, through
	/// SetMesTarget's +1.
	/// </summary>
	public void MesView(bool view, bool target_me){
		MesBtnCol.enabled = view;
		MesText.enabled = view;
		MesBase.enabled = view;

		SetMesTarget( !target_me ? 0: 1 );
	}

	public void SetMesTarget( int target_me ){
		TexSet(MesBase, target_me + 1 , true, 208, 192, 10 );
	}

	public void SetMesText(int num){
		TexSet(MesText, num, false, 136, 48, 42 );
	}

	public bool CheckMesBtnOn(){
		MesBtn.BtnOn( 1, -1 );
		return MesBtn.OnCheck();
	}


	public bool CheckBtnOn(){
		CObj = Btn.GetComponent<ClickCheck>();
		return CObj.OnCheck();
	}

	public void BtnView(bool view){
		BtnText.enabled = view;
		BtnMain.enabled = view;

		ClObj = Btn.GetComponent<Collider>();
		ClObj.enabled = view;
	}

	/// <summary>
	/// ClObj is assigned in BtnView, so BtnView must run before this method and CheckBtn. When the
	/// label changes, the button grows by 1 in x and y, and CheckBtn eases it back. The sound plays
	/// only if the menu is visible.
	/// </summary>
	public void SetBtnNum(int num)
	{
		if (btn_text != num) {
			ClObj.transform.localScale = btn_scale + new Vector3(1,1,0);
			btn_text = num;
			if (Menu.CheckView ()) {
				SE.data.Play (3);
			}
		}

		TexSet(BtnText, num, true, 152, 32, 13 );

	}

	/// <summary>
	/// Moves the button halfway back to its stored scale on each call.
	/// </summary>
	public void CheckBtn(){

		CObj = Btn.GetComponent<ClickCheck>();
		CObj.BtnOn( 5, 1 );

		ClObj.transform.localScale = (ClObj.transform.localScale + btn_scale)/2;

	}



	/// <summary>
	/// Shows or hides every cell. The blink effect is always hidden here, whatever view is.
	/// </summary>
	public void PannelView(bool view){

			for(int i = 0; i < this.pannel_x*this.pannel_y; i++){

				Obj = (GameObject)PannelSet[i*pannel_data_wide];

				Obj2 = (Transform)PannelSet[i*pannel_data_wide+1];

				Obj3 = (Transform)PannelSet[i*pannel_data_wide+4];

				Obj5 = (Transform)PannelSet[i*pannel_data_wide+5];

				Obj.GetComponent<Renderer>().enabled = view;
				Obj.GetComponent<Collider>().enabled = view;
				Obj2.GetComponent<Renderer>().enabled = view;
				Obj3.GetComponent<Renderer>().enabled = view;
				Obj5.GetComponent<Renderer>().enabled = false;
			}
	}

	/// <summary>
	/// The second argument to each counter equals the orb color that OrbAnime sends to it: Counter3
	/// takes color 4 and Counter4 takes color 3.
	/// </summary>
	public void BasePazzleView( bool view ){
		BaseCounter1.View(view,1,false);
		BaseCounter2.View(view,2,false);
		BaseCounter3.View(view,4,false);
		BaseCounter4.View(view,3,false);
		BasePlayMeter.View(view,0,true);
		BaseSkillMeter.View(view,0,true);
		BaseSkill.View ( view );
	}

	public void BaseView( bool view ){
		BaseMoneyMeter.View(view,0,true);
	}

	public bool ChangeBase( ){
		bool ret_bool = false;

		ret_bool = ret_bool && BaseCounter1.CheckChange ();
		ret_bool = ret_bool && BaseCounter2.CheckChange ();
		ret_bool = ret_bool && BaseCounter3.CheckChange ();
		ret_bool = ret_bool && BaseCounter4.CheckChange ();
		ret_bool = ret_bool && BasePlayMeter.CheckChange ();
		ret_bool = ret_bool && BaseMoneyMeter.CheckChange ();

		return ret_bool;
	}


	/// <summary>
	/// Makes three pooled orbs per cell, hidden and free (color -1), and five zeroed seed tallies.
	/// </summary>
	public void OrbMake(){
		for( int i = 0; i < this.pannel_x*this.pannel_y*3; i++ ){
			Obj = Object.Instantiate( PfabOrb ) as GameObject;

			Obj.transform.parent = OrbField.transform;

			Obj.GetComponent<Renderer>().enabled = false;

			//"O_object","O_color_num","O_up_point","O_direction","O_spead"

			OrbSet.Add(Obj);
			OrbSet.Add(-1);
			OrbSet.Add(0);
			OrbSet.Add(new Vector3(0,0,0));
			OrbSet.Add(1f);


		}


		AddSeedSet.Add (0);
		AddSeedSet.Add (0);
		AddSeedSet.Add (0);
		AddSeedSet.Add (0);
		AddSeedSet.Add (0);

	}

	/// <summary>
	/// Launches point orbs, each worth point_up, and gives each the first free slot found by a
	/// linear scan. When no slot is free, the orb is not launched. Spread angles are 180 +
	/// rad_plus*l - rad_plus/2 degrees, with rad_plus = 360/point. For point 4 that gives 135, 225,
	/// 315 and 405, and 180 degrees points straight down as (sin, cos). A point of 0 launches
	/// nothing.
	/// </summary>
	public void StartOrb(int id, int color_num, int point, int point_up ){

		int slot_color;

		float rad;

		bool continue_bool = true;

		int i = 0;

		int rad_plus = point==0? 0 : 360/point;


		for (int l = 0; l < point; l++) {
			i = 0;
			continue_bool = true;
			while( continue_bool && i < OrbSet.Count/orb_wide  ){
				slot_color = (int)OrbSet[i*orb_wide+1];

				if( slot_color == -1 ){
					OrbSet[i*orb_wide+1] = color_num;
					OrbSet[i*orb_wide+2] = point_up;

					rad = (180+rad_plus*l-rad_plus*0.5f) * Mathf.PI / 180;
					
					OrbSet[i*orb_wide+3] =new Vector3(Mathf.Sin(rad), Mathf.Cos(rad),0).normalized;
					OrbSet[i*orb_wide+4] =0.03f;

					Obj = (GameObject)OrbSet[i*orb_wide+0];
					// Orbs start at the cell's panel, or at the milk box when id is negative. z is
					// forced to -1 or -7 so they draw in front.
					if( id >= 0 ){
						Obj4 = (GameObject)PannelSet[id*pannel_data_wide+0];
						Obj.transform.position = Obj4.transform.position + new Vector3(0,0,-1-Obj4.transform.position.z);
					}else{
						Obj.transform.position = MilkBoxR.transform.position + new Vector3(0,0,-7-MilkBoxR.transform.position.z);
					}

					Obj.transform.localScale = new Vector3(40,40,40);

					Obj.GetComponent<Renderer>().enabled = true;

					TexSet(Obj.GetComponent<Renderer>(), color_num, true, 24, 24, 7);

					continue_bool = false;
				}

				i++;
			}
		}
		
	}

	/// <summary>
	/// Call once per frame. orb_anime_on is true only if some orb was in flight this frame. Each
	/// orb bends its heading one seventh of the way toward its meter. Speed grows 5% per frame from
	/// 0.03 and is capped at 0.2, which it reaches after about 39 frames. Within 0.5 of the target
	/// the step drops to 0.05. Closer than 0.1, the orb adds its value and frees its slot.
	/// </summary>
	public void OrbAnime(){
		int color_num;
		Vector3 target_point;
		Vector3 now_direction;
		Vector3 target_direction;

		float spead = 0f;

		orb_anime_on = false;

		for (int i = 0; i < this.pannel_x*this.pannel_y*3; i++) {
			color_num = (int)OrbSet[i*orb_wide+1];

			if( color_num != -1 ){
				orb_anime_on = true;
				target_point = (color_num==0 ? BaseMoneyMeter.transform.localPosition : color_num==1 ? BaseCounter1.transform.localPosition : color_num==2 ? BaseCounter2.transform.localPosition : color_num==4 ? BaseCounter3.transform.localPosition : BaseCounter4.transform.localPosition ) - new Vector3(0,0,1);

				Obj = (GameObject)OrbSet[i*orb_wide+0];
				now_direction =((Vector3)OrbSet[i*orb_wide+3]).normalized;
				spead = (float)OrbSet[i*orb_wide+4];

				target_direction = ( target_point - Obj.transform.localPosition ).normalized;

				now_direction = (now_direction*6 + target_direction)/7;

				OrbSet[i*orb_wide+3] = now_direction;
				OrbSet[i*orb_wide+4] = spead > 0.2f ? 0.2f: spead*1.05f;

				Obj.transform.localPosition += now_direction.normalized * ( (Obj.transform.localPosition-target_point).magnitude < 0.5f ? 0.05f : spead );

				Obj.transform.localScale = (Obj.transform.localScale*5 + new Vector3(20,20,20))/6;

				if( (Obj.transform.localPosition-target_point).magnitude < 0.1f ){
					Obj.GetComponent<Renderer>().enabled = false;

					if( color_num == 0 ){
						get_money += (int)OrbSet[i*orb_wide+2];

						SE.data.Play(0);
					}else if( color_num == 3 ){
						AddSeedSet[4] = (int)AddSeedSet[4] + (int)OrbSet[i*orb_wide+2];

						SE.data.PlayOne(1);
					}else if( color_num == 4 ){
						AddSeedSet[3] = (int)AddSeedSet[3] + (int)OrbSet[i*orb_wide+2];

						SE.data.PlayOne(1);
					}else{
						AddSeedSet[color_num] = (int)AddSeedSet[color_num] + (int)OrbSet[i*orb_wide+2];

						SE.data.PlayOne(1);
					}

					OrbSet[i*orb_wide+1] = -1;
					OrbSet[i*orb_wide+2] = 0;
				}
			}
		}
	}

	public bool OrbAnimeOn(){
		return orb_anime_on;
	}

	/// <summary>
	/// Returns the live list itself, so a later ResetAddSeed also zeroes what the caller holds.
	/// </summary>
	public ArrayList GetAddSeed(){
		return AddSeedSet;
	}

	public void ResetAddSeed(){
		AddSeedSet[0] = 0;
		AddSeedSet[1] = 0;
		AddSeedSet[2] = 0;
		AddSeedSet[3] = 0;
		AddSeedSet[4] = 0;
	}

	public bool SkillBtnCheck(){
		BaseSkillBtn.BtnOn (5, -1);
		return BaseSkillBtn.OnCheck ();
	}


	/// <summary>
	/// Returns -1 when no cell is interacted with, 0 on a release and 1 on a press. The last cell
	/// to match wins. Any interaction stops the blink. A release without drag clears the group,
	/// while a drag over 0.5 releases it as "leave". A held touch highlights the group until it is
	/// dragged.
	/// </summary>
	public int PannelCheck(){
		int BtnOns = -1;


		if( anime_target != -1 ){
			anime_target_counter += 10;
			Obj5 = (Transform) PannelSet[anime_target*pannel_data_wide+5];
			RObj5 = Obj5.GetComponent<Renderer>();


			// The counter grows by 10 per call, so the frame alternates between 0 and 1 every 10
			// calls. The blink stops once the counter passes 400.
			TexSet(RObj5, Mathf.FloorToInt(anime_target_counter/100)%2 , true, 136, 200, 2);

			if( anime_target_counter > 400 ){
				anime_target = -1;
				RObj5.enabled = false;
			}

		}


		for(int i = 0; i < this.pannel_x*this.pannel_y; i++){
			CObj= ((GameObject) PannelSet[i*pannel_data_wide]).GetComponent<ClickCheck>();
			CObj.BtnOn (-2, -2);
			NObj = (int) PannelSet[i*pannel_data_wide+2];

			if( CObj.OnCheck() ){
				BtnOns = 0;

				anime_target = -1;
				if( NObj != 0 ){
					if( CObj.GetDragLength() > 0.5f ){
						PannelGroup( i, NObj, "leave");
					}else{
						PannelGroup( i, NObj, "clear");
						SE.data.Play (4);
					}

				}
			}else if( CObj.OnCheckDown() ){
				anime_target = -1;
				BtnOns = 1;

				if( NObj != 0 ){
					PannelGroup( i, NObj, "touch");
				}
			}else if( CObj.OnCheckDownNow() ){
				anime_target = -1;
				if( CObj.GetDragLength() > 0.5f ) {
					if( NObj != 0 ){
						PannelGroup( i, NObj, "leave");
					}
				}else if( NObj != 0 ){
					PannelGroup( i, NObj, "touch");
				}
			}
		}

		return BtnOns;
	}

	/// <summary>
	/// Redraws every cell from its color and item count. Colored cells use base frame color-2. The
	/// front frame is 7 + (fill+4)*2/border, plus the color when full: fill 3 gives 8, and fill 10
	/// gives 9 + color. The front scales as 0.5 + 0.06*fill + 0.01*over, so fill 10 with over 15
	/// gives 1.25. Empty cells use frame 5 and hide their overlays.
	/// </summary>
	public void PannelView(){

		for(int i = 0; i < this.pannel_x*this.pannel_y; i++){
			
			int item_border = (int)PannelSet[i*pannel_data_wide+2]!=special_item_color ? item_border1 : item_border_target;
			
			RObj = ((GameObject)PannelSet[i*pannel_data_wide+0]).GetComponent<Renderer>();
			
			Obj2 = (Transform)PannelSet[i*pannel_data_wide+1];
			RObj2 = Obj2.GetComponent<Renderer>();

			Obj3 = (Transform)PannelSet[i*pannel_data_wide+4];
			RObj3 = Obj3.GetComponent<Renderer>();

			Obj5 = (Transform)PannelSet[i*pannel_data_wide+5];
			RObj5 = Obj5.GetComponent<Renderer>();
			
			int color_num = (int)PannelSet[i*pannel_data_wide+2];
			int item_num = (int)PannelSet[i*pannel_data_wide+3];
			// item_fill is the count up to the threshold and item_over the excess. With threshold
			// 10 and 25 items, they are 10 and 15.
			int item_fill = item_num<=item_border ? item_num : item_border;
			int item_over = item_num<=item_border ? 0 : item_num-item_border;

			if( color_num > 0 ){
                TexSet(RObj, color_num - 2, true, 128, 128, 16);

				TexSet(RObj2, 7+Mathf.FloorToInt((item_fill+4)*2/item_border) + (item_fill!=item_border ? 0 : color_num), true, 128, 128, 16 );
				TexSet(RObj3, Mathf.FloorToInt(item_over/item_border - 1), true, 40, 32, 16 );

				Obj2.localScale = new Vector3 ( 0.5f+item_fill*0.06f+item_over*0.01f, 0.5f+item_fill*0.06f+item_over*0.01f,1);

				RObj2.enabled = true;
				// The plus badge shows only when the excess passes 10.
				RObj3.enabled = item_over > 10;
				RObj.enabled = true;
				RObj5.enabled = false;

			}else{
                TexSet(RObj, 5, true, 128, 128, 16);
				
                RObj2.enabled = false;
				RObj3.enabled = false;
                RObj5.enabled = false;
			}
		}

	}

	/// <summary>
	/// Starts the blink on cell id. PannelCheck advances it, and MatchPannel shows it again after a
	/// redraw.
	/// </summary>
	public void ChangePannel( int id ){
		anime_target = id;
		anime_target_counter = 0;
	}

	/// <summary>
	/// Returns true when every cell in the top row is empty.
	/// </summary>
	public bool CheckTopColor(){
		int color;
		int j = 0;
		for (int i = pannel_x * (pannel_y - 1); i < pannel_x * pannel_y; i++) {
			color = (int)PannelSet [i * pannel_data_wide + 2];
			if (color == 0) {
				j++;
			}
		}

		return j==pannel_x;
	}

	/// <summary>
	/// Walks the connected group of cells that share the touched cell's color, breadth first.
	/// lock_list marks queued cells with -1 and visited cells with the color. In "clear" mode each
	/// cell is emptied and its item count becomes an orb count. Other modes only set the button
	/// view: 0 for "touch" and -1 for "leave".
	/// </summary>
	private void PannelGroup( int id, int color, string mode ){

		ArrayList list = new ArrayList ();
		ArrayList lock_list = new ArrayList ();
		ArrayList clear_list = new ArrayList ();

		for (int d = 0; d < PannelSet.Count / pannel_data_wide; d++) {
			lock_list.Add (0);
		}

		int now_id = 0;
		int recieve_id = 0;
		int count = 0;
		int clear_item_best = 0;
		int clear_item_num_vol = 0;
		int color_min_count = 0;

		target_color = color;

		list.Add(id);

		// Lists the neighbour steps: one row up, right, one row down, left.
		int[] move_section = new int[]{pannel_x, 1, -1*pannel_x, -1};

		while (list.Count > 0) {
			now_id = (int)list[0];

			lock_list [now_id] = color;

			for (int i = 0; i < 4; i++) {
				recieve_id = now_id + move_section [i];
				// The modulo test rejects steps that wrap across a row edge. With pannel_x 6, cell
				// 5 stepping +1 gives 5+1 = 6, which is not 6%6 = 0. Cell 6 stepping -1 gives 0-1
				// = -1, which is not 5. Row steps have move%pannel_x = 0 and always pass.
				if (recieve_id >= 0 && recieve_id < pannel_x * pannel_y && now_id % pannel_x + (move_section [i]) % pannel_x == recieve_id % pannel_x && (int)PannelSet [recieve_id * pannel_data_wide + 2] == target_color && (int)lock_list [recieve_id] == 0) {
					list.Add (recieve_id);
					lock_list [recieve_id] = -1;
				}
			}

			int item_border = (int)lock_list [now_id] != special_item_color ? item_border1 : item_border_target;

			if( list.Count + count != 0 ){
				if( mode == "clear" ){
					list.RemoveAt(0);

					count++;
					int clear_item_volume = (int)PannelSet [now_id * pannel_data_wide + 3];
					// Turns the items into an orb count. With a border of 10: 0 gives 0, 5 gives
					// 1, 10 gives 1, 25 gives 2 and 30 gives 3. color_min_count keeps the largest
					// count of any cell.
					clear_item_num_vol = clear_item_volume <= 0 ? 0 : clear_item_volume < item_border ? 1 : Mathf.FloorToInt( (clear_item_volume-item_border)/item_border ) + 1;
					clear_item_best += clear_item_num_vol;
					color_min_count = ( color_min_count < clear_item_num_vol ?  clear_item_num_vol : color_min_count );

					if( clear_item_volume > 0 ){
						clear_list.Add(now_id);
					}

					PannelSet[now_id*pannel_data_wide+2] = 0;
					PannelSet[now_id*pannel_data_wide+3] = 0;
					

					CObj = ((GameObject) PannelSet[now_id*pannel_data_wide+0]).GetComponent<ClickCheck>();
					CObj.BtnOnView( -1);

				}else{
					list.RemoveAt(0);

					count++;

					CObj = ((GameObject) PannelSet[now_id*pannel_data_wide+0]).GetComponent<ClickCheck>();

					CObj.BtnOnView( mode == "leave" ? -1 : 0 );
				}
			}else{
				list.RemoveAt(0);
				CObj = ((GameObject) PannelSet[now_id*pannel_data_wide+0]).GetComponent<ClickCheck>();

				if( mode == "clear" ){
					CObj.BtnOnView( -1);
				}else{
					CObj.BtnOnView( 0);
				}
			}

		}

		// clear_num is set before the loop because GetClearItemColor reads it. A group of color 6
		// sends count money orbs from the touched cell. Otherwise each cleared cell that had items
		// sends color_min_count orbs of color-1. If the group is smaller than the border, it sends
		// three times as many money orbs instead.
		if( mode=="clear" ){

			clear_num = count;
			clear_item_num = clear_item_best;

			if (color == 6) {
				StartOrb (id, 0, count, 1);
			} else {
				for(int k = 0; k < clear_list.Count; k++ ){
					now_id = (int)clear_list[k];
					StartOrb (now_id, GetClearItemColor (color), color_min_count * (GetClearItemColor (color) == 0 ? 3 : 1), 1);
				}
			}

		}
	}

	/// <summary>
	/// Integer division runs before CeilToInt, so 1200 gives 2 orbs, each worth 0.
	/// </summary>
	public void ClearMoney( int num ){
		StartOrb (-1, 0, Mathf.CeilToInt( num / 500 ), 0);
	}

	/// <summary>
	/// Labels every connected same-color group. Each cell in a group that has a nonzero item count
	/// gets the group size as its new count: a group of 4 with two item cells sets both to 4.
	/// most_match keeps the largest group size. After the redraw, which hides all effect sprites,
	/// the blinking cell's effect is shown again.
	/// </summary>
	public void MatchPannel(){

		int color;

		ArrayList list = new ArrayList ();
		ArrayList OK_list = new ArrayList ();
		ArrayList lock_list = new ArrayList ();

		for (int d = 0; d < PannelSet.Count / pannel_data_wide; d++) {
			lock_list.Add (0);
		}

		int now_id = 0;
		int recieve_id = 0;
		int match_group = 0;
		int match_num_now = 0;

		int[] move_section = new int[]{pannel_x, 1, -1*pannel_x, -1};

		most_match = 0;

		for( int i = 0; i < lock_list.Count; i++ ){
			color = (int)PannelSet[i*pannel_data_wide+2];
			if( color != 0 && (int)lock_list[i] == 0 ){

				match_group++;
				list.Add(i);
				lock_list[i] = match_group;
				match_num_now = 0;
				OK_list = new ArrayList();
				
				while( list.Count > 0 ){
					now_id = (int)list[0];
					
					list.RemoveAt(0);
					lock_list[now_id] = match_group;
					match_num_now ++;
					
					if( (int)PannelSet[now_id*pannel_data_wide+3] != 0 ){
						OK_list.Add(now_id);
					}

					for( int j = 0; j < 4; j ++ ){
						recieve_id = now_id + move_section[j];
						if( recieve_id >= 0 && recieve_id < pannel_x*pannel_y && now_id%pannel_x + move_section[j]%pannel_x == recieve_id%pannel_x && (int)PannelSet[recieve_id*pannel_data_wide+2] == color && (int)lock_list[recieve_id] == 0){
							
							list.Add( recieve_id );
							lock_list[recieve_id] = -1;
						}
					}
				}

				if( OK_list.Count > 0 ){
					int id_num = 0;
					for( int k = 0; k < OK_list.Count; k ++ ){
						id_num = (int)OK_list[k];
						PannelSet[id_num*pannel_data_wide+3] = match_num_now;
					}
				}

				most_match = ( most_match >= match_num_now ? most_match : match_num_now);
			}
		}

		

		PannelView ();

		if( anime_target != -1 ){
			Obj5 = (Transform) PannelSet[anime_target*pannel_data_wide+5];
			RObj5 = Obj5.GetComponent<Renderer>();
			RObj5.enabled = true;
		}
	}

	/// <summary>
	/// Collects cells of any of the four colors. A color_change of 6 or less recolors one of them
	/// at random. A larger value picks only among cells with no items and gives the chosen cell one
	/// item. The chosen cell then blinks, and the method returns false when no cell qualifies.
	/// </summary>
	public bool ChangeColor( int color_now, int color_now2, int color_now3, int color_now4, int color_change ){
		bool ret_bool = false;
		int color = 0;
		int change_id = 0;
	
		ArrayList Color_list = new ArrayList ();


		for (int i = 0; i < PannelSet.Count / pannel_data_wide; i++) {
			color = (int)PannelSet [i * pannel_data_wide + 2];
			if (color == color_now || color == color_now2 || color == color_now3 || color == color_now4 ) {
				if (color_change <= 6) {
					Color_list.Add (i);
					ret_bool = true;
				} else if( (int)PannelSet [i * pannel_data_wide + 3] == 0 ){
					Color_list.Add (i);
					ret_bool = true;
				}
			}
		}

		if (ret_bool) {
			change_id = Random.Range (0, Color_list.Count); 

			if (color_change <= 6) {
				PannelSet [(int)Color_list [change_id] * pannel_data_wide + 2] = color_change;
			} else {
				PannelSet [(int)Color_list [change_id] * pannel_data_wide + 3] = 1;
			}

			ChangePannel ( (int)Color_list [change_id] );

		}
		return ret_bool;
	}

	public int MostMatch(){
		return most_match;
	}

	/// <summary>
	/// Offsets target_color by 2, in the same way as the base frame index in PannelView.
	/// </summary>
	public int GetClearColor(){
		return target_color-2;
	}

	public int GetClearNum(){
		
		return clear_num;
	}

	/// <summary>
	/// Returns 0, the money color, when the last cleared group was smaller than the color's border.
	/// Otherwise it returns color-1.
	/// </summary>
	public int GetClearItemColor( int color ){
		int compare_border = color==special_item_color ? item_border_target : item_border1;

		return clear_num < compare_border ? 0 : color-1;
	}

	public void ResetClearItemNum(){
		clear_item_num = 0;
	}

	/// <summary>
	/// A color of -1 matches any color, so the method then returns the last clear count.
	/// </summary>
	public int GetClearNumColor( int color ){
		return target_color==color ? clear_num : (color==-1 ? clear_num : 0);
	}

	public void ResetClearNum(){
		clear_num = 0;
	}

	/// <summary>
	/// Scans each column upward. color counts the empty cells seen so far, and each filled cell
	/// above a gap moves down one row. Bottom-up [A,0,B,C] becomes [A,B,C,0] in one call, but
	/// [A,0,0,B] needs two calls. Callers repeat until the method returns false.
	/// </summary>
	public bool PannelDrop(){
		int color = 0;
		int count = 0;
		int drop_flag_count = 0;


		for( int i = 0; i < this.pannel_x; i++ ){
			color = 0;
			count = 0;

			for( int j = 0; j < this.pannel_y; j ++ ){
				if( color > 0 && (int)PannelSet[(i+j*this.pannel_x)*pannel_data_wide+2] != 0 ){
					PannelSet[(i+(j-1)*this.pannel_x)*pannel_data_wide+2] = (int)PannelSet[(i+j*this.pannel_x)*pannel_data_wide+2];
					PannelSet[(i+j*this.pannel_x)*pannel_data_wide+2] = 0;

					PannelSet[(i+(j-1)*this.pannel_x)*pannel_data_wide+3] = (int)PannelSet[(i+j*this.pannel_x)*pannel_data_wide+3];
					PannelSet[(i+j*this.pannel_x)*pannel_data_wide+3] = 0;
					count ++;
					
				}
				if( (int)PannelSet[(i+j*this.pannel_x)*pannel_data_wide+2] == 0 ){
					color ++;

				}
			}

			if( count > 0 ){
				drop_flag_count ++;
			}
		}

		return drop_flag_count>0;
	}

	/// <summary>
	/// Columns whose top cell is occupied are locked. In every other column each cell copies the
	/// one below it, and row 0 gets a new cell, so the column rises by one.
	/// </summary>
	public void PannelUp(int rare_color_num, int soil_level, int pannel_lv, ArrayList level){
		int color_num=0;

		for (int i = pannel_x * (pannel_y - 1); i < pannel_x * pannel_y; i++) {
			color_num = (int)PannelSet [i * pannel_data_wide + 2];

			if (color_num == 0) {
				top_lock[i-pannel_x*(pannel_y-1)] = 0;
			}else{
				top_lock[i-pannel_x*(pannel_y-1)] = 1;
			}
		}

		// level holds five entries per soil level: three color percentages, an item-free threshold
		// and a rate bonus. Out-of-range levels fall back to the last one: with 15 entries, level
		// 5 becomes 2.
		soil_level = level.Count > soil_level * 5 ? soil_level : level.Count/5 - 1;



		for (int i = pannel_x * pannel_y - 1; i >= 0; i --) {

			if ((int)top_lock [i % pannel_x] == 0) {
				if (i >= pannel_x) {
					PannelSet [i * pannel_data_wide + 2] = (int)PannelSet [(i - pannel_x) * pannel_data_wide + 2];
					PannelSet [i * pannel_data_wide + 3] = (int)PannelSet [(i - pannel_x) * pannel_data_wide + 3];
				} else {
					int color_rand = Random.Range (0, 100);
					int item_rand = Random.Range (0, 100);
					int seed_rate_rand = Random.Range (0, 1000);

					int seed_rate_compare = (int)level [soil_level * 5 + 3];

					int seed_rate_plus = pannel_lv + (int)level [soil_level * 5 + 4];

					// Below the threshold the new cell gets color 6. Otherwise cumulative
					// percentages choose the color. With 40, 30 and 20, a roll of 10 gives 2, 50
					// gives 3, 75 gives 5 and 95 gives 4.
					PannelSet [i * pannel_data_wide + 2] = item_rand<=seed_rate_compare ? 6 : 2 + (color_rand<(int)level [soil_level * 5] ? 0 : (color_rand<(int)level [soil_level * 5] + (int)level [soil_level * 5+1] ? 1 : (color_rand<(int)level [soil_level * 5] + (int)level [soil_level * 5+1] + (int)level [soil_level * 5+2] ? 3 : 2  ) ) );
					
					// An item is sure when the counter has reached 1000, which costs 1000.
					// Otherwise the chance is seed_rate_plus in 1000, and the counter grows by
					// that amount. With a bonus of 50, a sure item comes at least every 21 new
					// cells.
					if( item_rand<=seed_rate_compare ){
						PannelSet [i * pannel_data_wide + 3] = 0;
						seed_rate_counter += seed_rate_plus;
					}else if( seed_rate_counter >= 1000 ){
						PannelSet [i * pannel_data_wide + 3] = 1;
						seed_rate_counter -= 1000;
					}else{
						PannelSet [i * pannel_data_wide + 3] = seed_rate_rand>=seed_rate_plus ? 0 : 1;
						seed_rate_counter += seed_rate_plus;
					}
					
				}
			}
		}
	}


	
	public void PannelClear(){
		for (int i = 0; i < this.pannel_x * this.pannel_y; i++) {
			PannelSet [i * pannel_data_wide + 2] = 0;
			PannelSet [i * pannel_data_wide + 3] = 0;
		}
		PannelView ();
	}

	public void SkillNumView(int use_num , bool view){
		BaseSkillMeter.SetNum(use_num, 0, view);
	}



	/// <summary>
	/// Sends pt to the skill button minus 2, the same offset PannelView applies to cell colors.
	/// </summary>
	public void SetSkill(int p_1, int p_2, int p_3, int p_4, int pt, int design){
		skill_p1 = p_1;
		skill_p2 = p_2;
		skill_p3 = p_3;
		skill_p4 = p_4;
		skill_pt = pt;

		BaseSkill.SetPannel (design, pt-2);
	}

	public int GetSkillP1(){
		return skill_p1;
	}

	public int GetSkillP2(){
		return skill_p2;
	}

	public int GetSkillP3(){
		return skill_p3;
	}

	public int GetSkillP4(){
		return skill_p4;
	}

	public int GetSkillPt(){
		return skill_pt;
	}
	

	/// <summary>
	/// Shows the plays left. num is clamped first, so 12 of max 10 shows 0.
	/// </summary>
	public void PlayNumView(int num, int max, bool force){
		num = num <= max ? num : max;
		BasePlayMeter.SetNum(max-num,0, force);
	}

	public void SetBaseNumView(int c1, int c1_max, int c2, int c2_max, int c3, int c3_max, int c4, int c4_max, bool force){
		BaseCounter1.SetNum(c1, c1_max, force);
		BaseCounter2.SetNum(c2, c2_max, force);
		BaseCounter3.SetNum(c3, c3_max, force);
		BaseCounter4.SetNum(c4, c4_max, force);

	}

	public void MoneyNumView(int num, bool force){
		BaseMoneyMeter.SetNum(num,0, force);
	}

	/// <summary>
	/// Returns the money collected since the last call and resets it to zero.
	/// </summary>
	public int GetMoney(){
		int ret = get_money;
		get_money = 0;
		return ret;
	}

	public void SetVerId(string name){
		ver_name = name;
	}

	public void ViewVer(){
		VerText.text = ver_name;
	}

	public void ViewOffVer(){
		VerText.text = "";
	}

	/// <summary>
	/// Works only on Android. It returns true on the first call after a held Home, Escape or Menu
	/// key is released, once per press.
	/// </summary>
	public bool BackBtnCheck(){
		bool back = false;

		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKey (KeyCode.Home) || Input.GetKey (KeyCode.Escape) || Input.GetKey (KeyCode.Menu)) {

				BackKey = true;
			} else if (BackKey) {
				back = true;
				BackKey = false;
			}
		}

		return back;

	}



	/// <summary>
	/// Picks cell num from a sprite sheet of n_x by n_y pixel cells in a size by size texture. With
	/// right_turn, there are length cells per row and rows go downward. Without it, cells run down
	/// columns of length. For example, MesText num 45 with length 42 gives column 1, row 3. One
	/// cell of 128 pixels shifts UV by 128/2048 = 0.0625.
	/// </summary>
	public void TexSet(Renderer Obj, int num,bool right_turn, int n_x, int n_y, int length){
		

		Vector2 offset;

		int turn_num = 0;

		// Wraps negative indices for row-major sheets. num -3 with length 6 gives turn_num 1 and
		// column 3, and the row becomes -1, so the offset moves one cell up.
		if (right_turn && num < 0) {
			turn_num = Mathf.CeilToInt( num*-1f/length );
			num = num + length*turn_num;

		}

		if (right_turn) {

			offset = new Vector2 (n_x / size * (num % length), -1f * (n_y / size) *  (Mathf.FloorToInt( num / length ) - turn_num) );
		} else {
			offset = new Vector2 (n_x / size * Mathf.FloorToInt( num / length ), -1f * (n_y / size) * (num  % length) );
		}

			// Reading Renderer.material gives this renderer its own material instance, so only
			// this object's offset changes.
			Obj.material.SetTextureOffset ("_MainTex", offset);
	}



	
}
