/*
 * Builds a vertical list of menu panels under ScrollBase, fills it from one page of a flat integer
 * table, and handles drag, flick and tap scrolling. The expected order is MakePannel, SetMenu,
 * ViewMenu or View, then CheckDrag and TapWave on each update. SetMenu copies the matching rows,
 * each menu_data_wide values long, into menu_data, and almost every getter reads one column of the
 * row at target_id. CheckDrag moves ScrollBase and sets target_id to the panel at a fixed line.
 * TapWave eases each panel toward a layout offset that depends on its distance from that panel and
 * sets its brightness.
 */
using UnityEngine;
using System.Collections;

public class MenuBase : MonoBehaviour {
	public GameObject PfbMenuPannel;
	public GameObject ScrollBase;
	private GameObject Obj;
	private ClickCheck CObj;
	private int size;
	private int set_num;
	private float pannel_size_y;
	/// <summary>
	/// Starting local y of ScrollBase; the upper scroll limit is replaced by ViewMenu once the row
	/// count is known.
	/// </summary>
	private float pannel_pos_y = 4.42f;
	private float pannel_pos_y_end = 17.45f;
	private Vector3 target_base_pos = new Vector3(0,0,0);
	private int target_id;
	private float target_id_y;
	private ArrayList Pannels = new ArrayList();
	/// <summary>
	/// Stays null until SetMenu runs, and View, TapWave, ViewMenu and the getters all index it.
	/// </summary>
	private ArrayList menu_data;
	private int menu_data_wide;
	/// <summary>
	/// Each row keeps a four-column block per data state, starting at column menu_add: star or
	/// title, text id, page data, sub data.
	/// </summary>
	private int menu_interval = 4;
	private int menu_add = 32;
	private bool drag_on;
	private Vector3 tap_position;
	private Vector3 tap_target_pos;
	private float flick_speed;
	private float flick_speed_input;
	private int view_price;
	private int text_save_id;
	private int page_id;
	private int pre_btn_name;

	public void MakePannel(int pannel_num,int size_input,int set_num_input){
		size = size_input;
		set_num = set_num_input;
		// Panel step is size * 0.17: size 6 gives 1.02 units, and each new panel sits one step
		// below the last.
		this.pannel_size_y = size * 0.1f * 1.7f;

		for(int i = 0; i < pannel_num; i++){
		Obj = Instantiate(PfbMenuPannel);
		Obj.transform.parent = ScrollBase.transform;
		Obj.transform.localPosition = new Vector3(0.7f,i * pannel_size_y*-1,0f);
		Obj.transform.localScale = new Vector3(11f,11f * size / 6,11f);
			Pannels.Add(Obj);
		}

		ScrollBase.transform.localPosition = new Vector3(ScrollBase.transform.localPosition.x,this.pannel_pos_y,ScrollBase.transform.localPosition.z);
		// The selection line lies three panel steps below ScrollBase's world y, and scrolling is
		// clamped against it.
		this.target_id_y = this.ScrollBase.transform.position.y - (pannel_size_y * 3);

		this.tap_target_pos = this.ScrollBase.transform.position;
	}

	public void View(bool view){
		for(int i = 0; i < Pannels.Count; i++){
			Obj = (GameObject)Pannels[i];

			// Only as many panels as menu_data has rows are shown; the rest stay hidden.
			if(menu_data.Count / this.menu_data_wide > i){
				Obj.GetComponent<Menu>().View(view);
			}else{
				Obj.GetComponent<Menu>().View(false);
			}
		}
		// The collider also carries the drag input, so hiding the list stops scrolling too.
		this.GetComponent<Collider>().enabled = view;
	}

	public bool CheckView(){
		return this.GetComponent<Collider>().enabled;
	}

	public void CheckDrag(){
		CObj = this.GetComponent<ClickCheck>();
		CObj.BtnOn(4,4);
		
		if(CObj.OnCheck()){
			// Releasing after a drag hands the averaged drag speed to the flick. Releasing without
			// a drag counts as a tap and sets a target that brings the tapped height to the
			// selection line.
			if(this.drag_on){
				this.drag_on = false;
				this.flick_speed = this.flick_speed_input;
			}else{
				this.tap_target_pos = this.ScrollBase.transform.position + new Vector3(0f,this.target_id_y - CObj.GetPosY(),0f);
			}
		}

		if(CObj.OnCheckDown()){
			this.target_base_pos = this.ScrollBase.transform.position;
			this.tap_target_pos = this.ScrollBase.transform.position;
			this.flick_speed = 0f;
			this.flick_speed_input = 0f;
		}

		if(CObj.OnCheckDownNow()){
			// Movement under 0.05 keeps counting as a press, so a small jitter still ends as a
			// tap.
			if(!this.drag_on && Mathf.Abs(CObj.GetDragPosY()) > 0.05f){
				this.drag_on = true;
				this.tap_position = Input.mousePosition;
			}
			this.ScrollBase.transform.position = this.target_base_pos + new Vector3(0f,CObj.GetDragPosY(),0f);
			this.tap_target_pos = this.ScrollBase.transform.position;
		}

		for(int i = 0; i < Pannels.Count; i++){
			Obj = (GameObject)Pannels[i];
			Vector3 pos = Obj.transform.position;
			// Picks the panel within half a step of the selection line. If none is inside, the
			// previous target_id stays, and a later index wins if two overlap.
			if(pos.y <= this.target_id_y + pannel_size_y / 2){
				if(pos.y >= this.target_id_y - pannel_size_y / 2){
					this.target_id = i;
				}
			}
		}

		if(this.drag_on){
			float move_y = Input.mousePosition.y - tap_position.y;
			// Averages each frame's pointer movement into the stored speed, so the flick follows
			// the last few frames.
			this.flick_speed_input = (this.flick_speed_input + move_y) / 2;
			this.tap_position = Input.mousePosition;
		}else if(this.flick_speed != 0){
			// Fast flicks decay by 4% per call and slow ones by 10%: a speed of 20 becomes 19.2
			// and then 18.43, stops below 0.5 and is capped at ±13.
			this.flick_speed = Mathf.Abs(this.flick_speed) > 10f ? this.flick_speed * 0.960f : this.flick_speed * 0.900f;
			if(Mathf.Abs(this.flick_speed) < 0.50f){
				this.flick_speed = 0f;
			}
			
			if(Mathf.Abs(this.flick_speed) > 13f){
				this.flick_speed = this.flick_speed > 0 ? 13f : -13f;
			}
			this.ScrollBase.transform.position += new Vector3(0f,this.flick_speed * 0.03f);
			this.tap_target_pos = this.ScrollBase.transform.position;
		}

		// Both clamps also reset the ease target so the list does not drift back past the limit.
		if(this.ScrollBase.transform.position.y < this.target_id_y){
			this.ScrollBase.transform.position = new Vector3(this.ScrollBase.transform.position.x,this.target_id_y,this.ScrollBase.transform.position.z);	
			this.tap_target_pos = this.ScrollBase.transform.position;
		}
		
		if(this.ScrollBase.transform.position.y > this.target_id_y + this.pannel_pos_y_end){
			this.ScrollBase.transform.position = new Vector3(this.ScrollBase.transform.position.x,this.target_id_y + this.pannel_pos_y_end,this.ScrollBase.transform.position.z);	
			this.tap_target_pos = this.ScrollBase.transform.position;
		}

		if(this.tap_target_pos != this.ScrollBase.transform.position){
			// Eases 1/6 of the remaining distance per call toward the tap or clamp target.
			this.ScrollBase.transform.position = (this.tap_target_pos + this.ScrollBase.transform.position * 5) / 6;
		}

	}

	public int GetTargetId(){
		return this.target_id;
	}

	public void SetTargetId(int num){
		this.target_id = num;
		// Snaps the chosen panel onto the selection line and stops any motion.
		this.ScrollBase.transform.position = new Vector3(this.ScrollBase.transform.position.x,this.target_id_y + (pannel_size_y * this.target_id),this.ScrollBase.transform.position.z);
		this.flick_speed = 0f;
		this.flick_speed_input = 0f;
		this.tap_target_pos = this.ScrollBase.transform.position;
		for(int i = 0; i < Pannels.Count; i++){
			Obj = (GameObject)Pannels[i];
			// Pushes every panel 30 units right; TapWave then halves the gap on each call so the
			// panels slide back in.
			Obj.transform.localPosition = Obj.transform.localPosition + new Vector3(30f,0f,0f);
		}
	}

	public void TapWave(){
		int set_color = 0;
		for(int i = 0; i < Pannels.Count; i++){
			Obj = (GameObject)Pannels[i];
			CObj = Obj.GetComponent<ClickCheck>();

			Obj.transform.localPosition = (Obj.transform.localPosition + this.Target(i))/ 2;

			if(this.menu_data.Count / this.menu_data_wide > i){
				set_color = this.GetPannelColor(i);
			}else{
				set_color = 0;
			}
			// Brightness is (6 - d)^2 * 2 for a distance d under 6: 72 on the selected panel, 2 at
			// d = 5 and 0 beyond that.
			Obj.GetComponent<Menu>().SetColor(Mathf.Abs(target_id - i) < 6 ?
			                                  (6-Mathf.Abs(target_id - i))*(6-Mathf.Abs(target_id - i)) * 2: 0,
			                                  set_color);
		}
	}

	private Vector3 Target(int num){
		// Panels within 5 rows shift left by 0.001 * (6 - d)^2, and the selected one by a further
		// 0.20, giving 0.236 at d = 0 and 0.009 at d = 3.
		return new Vector3(0.7f,num * pannel_size_y*-1,0f) - (Mathf.Abs(target_id - num) < 6 ?
		    new Vector3(0.001f * ((6-Mathf.Abs(target_id - num))*(6-Mathf.Abs(target_id - num))) + (this.target_id == num ? 0.20f : 0f),0f,0f): new Vector3(0f,0f,0f));
	}

	public void SetMenu(int id,ArrayList data,int wide,int pre_btn){
		int save_id = 0;
		int data_id = 0;
		this.pre_btn_name = pre_btn;
		ArrayList set_menu = new ArrayList();
		menu_data_wide = wide;
		this.page_id = id;
		

		for(int i = 0; i < data.Count / wide; i++){
			// Keeps rows whose column 0 equals the page id and whose star column for the current
			// save state is not -1. Data id 1 reads column 4 + 32 + 4 = 40, so wide must cover
			// that block.
			if((int)data[i*wide] == id){
				save_id = (int)data[i*wide+1];
				// A negative save id means no saved state, so block 0 is used.
				data_id = save_id < 0 ? 0 : (int)Save.data.menu_top[(save_id*Save.data.menu_top_wide)];
				if((int)data[i*this.menu_data_wide+4+this.menu_add+(data_id*this.menu_interval)] != -1){
					for(int j = 0; j < wide; j++){
						set_menu.Add((int)data[i*wide+j]);
					}
				}
			}
		}

		this.menu_data = set_menu;
	
	}

	public int GetBtnId(){
		// Returns -1 when the selection is past the last row instead of indexing outside the list.
		return this.target_id * this.menu_data_wide >= this.menu_data.Count ? -1 : (int)this.menu_data[this.target_id*this.menu_data_wide+2];
	}

	public int GetModeData(int id){
		return (int)this.menu_data[id*this.menu_data_wide] * 10;
	}

	public int GetSaveId(int id){
		return (int)this.menu_data[id*this.menu_data_wide+1];
	}

	public int GetopenSaveId(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+3];
	}

	public int Getopen2SaveId(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+4];
	}

	public int GetTargetNum(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+5];
	}

	public int GetPriceData(int id){
		return (int)this.menu_data[id*this.menu_data_wide+6];
	}

	public int GetfieldNum(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+7];
	}

	public int GetfieldMax(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+8];
	}

	public int GetPazzleType(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+9];
	}

	public int GetPannel_1(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+10];
	}

	public int GetPannel_2(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+11];
	}

	public int GetPannel_3(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+12];
	}

	public int GetPannel_4(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+13];
	}

	public int GetCawType(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+14];
	}

	public int GetCawLv(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+15];
	}

	public int GetStartDemo(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+16];
	}

	public int GetFinishDemo(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+17];
	}

	public int GetNextDemo(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+18];
	}

	public int GetSaveMap(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+19];
	}

	public int GetSaveMapAll(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+20];
	}

	public int GetPriceUpData(int id){
		return (int)this.menu_data[id*this.menu_data_wide+21];
	}

	public int GetGuideDemo(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+22];
	}

	public int GetSkill_1(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+23];
	}

	public int GetSkill_2(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+24];
	}

	public int GetSkill_3(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+25];
	}

	public int GetSkill_4(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+26];
	}

	public int GetBaseMoney(){
		return (int)this.menu_data[this.target_id * this.menu_data_wide + 27];
	}

	public int GetPannelColor(int id){
		return (int)this.menu_data[id * this.menu_data_wide + 28];
	}

	public int GetOpenDays(int id){
		return (int)this.menu_data[id * this.menu_data_wide + 29];
	}

	public int GetPageData(int id,int data_id){
		// Any page value is replaced by -1 while the row's opening day is later than the saved
		// play day.
		int page_data = (int)this.menu_data[id*this.menu_data_wide+6+this.menu_add+(data_id*this.menu_interval)];
		if(this.GetOpenDays(id) > Save.data.play_days){
			page_data = -1;
		}
		return page_data;
	}
	
	public int GetBuyNext(){
		// Reads the block for data id 1 whatever the row's saved state is.
		return (int)this.menu_data[this.target_id*this.menu_data_wide+6+this.menu_add+this.menu_interval];
	}
	
	public int GetBtnName(){
		return (int)this.menu_data[this.target_id*this.menu_data_wide+5+this.menu_add+this.menu_interval];
	}

	public int GetSubData(int id,int data_id){
		return (int)this.menu_data[id*this.menu_data_wide+7+this.menu_add+(data_id*this.menu_interval)];
	}

	public int GetDataId(int save_id){
		return save_id < 0 ? 0 : (int)Save.data.menu_top[save_id * Save.data.menu_top_wide];
	}

	public int GetPage(){
		return this.page_id;
	}

	public void ViewMenu(){
		int data_id = 0;
		int top_set = 0;
		int star_set = 0;
		int days_set = 0;
		int pazzle_set = 0;
		int save_id = 0;
		for(int i = 0; i < Pannels.Count; i++){
			Obj = (GameObject)Pannels[i];

			if(this.menu_data.Count / this.menu_data_wide > i){
				save_id = this.GetSaveId(i);
				data_id = save_id < 0 ? 0 : (int)Save.data.menu_top[save_id * Save.data.menu_top_wide];
				top_set = save_id < 0 ? 0 : (int)Save.data.menu_top[save_id * Save.data.menu_top_wide +1];
				star_set = (int)this.menu_data[i*this.menu_data_wide+4+this.menu_add+(data_id*this.menu_interval)];
				// Once the opening day is reached, -2 marks a state-1 row with a set day and -1
				// covers the rest. Before that day the day itself is passed, and SetData shows a
				// countdown.
				days_set = this.GetOpenDays(i) <= Save.data.play_days ? (this.GetOpenDays(i) == -1 ? -1 : data_id != 1 ? -1 : -2) : this.GetOpenDays(i);

				pazzle_set = this.GetSubData(i,data_id);

				Obj.GetComponent<Menu>().View(true);
				// A star value of -2 makes the row show the caller's pre_btn title instead.
				Obj.GetComponent<Menu>().SetTittle(star_set != -2 ? star_set : this.pre_btn_name);
				Obj.GetComponent<Menu>().SetData((int)this.menu_data[i*this.menu_data_wide+5+this.menu_add+(data_id*this.menu_interval)],
				                                 view_price,
				                                 pazzle_set,
				                                 (int)this.menu_data[i*this.menu_data_wide+5],
				                                 top_set,days_set
				                                 );
			}else{
				Obj.GetComponent<Menu>().View(false);
			}
		}
		// The upper scroll limit becomes one step per row after the first, so the last row can
		// reach the selection line.
		this.pannel_pos_y_end = pannel_size_y * ((this.menu_data.Count / this.menu_data_wide) - 1);
	}

	public void SetViewText(int num,int save){
		// ViewMenu passes this price to every panel, but Menu shows it only on rows whose text id
		// is 24.
		this.view_price = num;
		this.text_save_id = save;
	}

	public int GetPrice(){
		return this.view_price;
	}
	
	public int GetTextSave(){
		return this.text_save_id;
	}
}
