/*
 * Drives the results screen. View toggles the panels and resets the bust count. SetData and
 * SetMilk are called repeatedly to count up the shown numbers and ease the mark's scale, and
 * MarkView and MarkViewEnd start and detect the end of the mark's shrink. A separate button is
 * shown by VideoBtnOn, pulsed by VideoBtnAnime and polled through CheckBtn.
 */
using UnityEngine;

public class Result : MonoBehaviour {

	public Renderer ResultBase;
	public Renderer ResultBase2;

	public TextMesh ResultNum_Milk;
	public TextMesh ResultNum_B;

	public Renderer ResultNumR_Milk;
	public Renderer ResultNumR_B;

	public Renderer ResultName;

	public Renderer ResultBtnR;

	public Renderer ResultMark;

	public Collider ResultBtnC;

	public ClickCheck ResultBtn;

	int anime_num = 0;
	int bust_now = 0;
	float size = 2048;

	public void View(bool view){
		ResultBase.enabled = view;
		ResultBase2.enabled = view;
		ResultNumR_Milk.enabled = view;
		ResultNumR_B.enabled = view;
		ResultName.enabled = view;	
		VideoBtnOff();
		ResultMark.enabled = false;
		if(view){
		bust_now = 0;
		}
	}

	public bool CheckBtn(){
		ResultBtn.BtnOn(3);
		return ResultBtn.OnCheck();
	}

	public void VideoBtnOff(){
	ResultBtnR.enabled = false;
	ResultBtnC.enabled = false;
	}

	public void VideoBtnOn(){
	ResultBtnR.enabled = true;	
	ResultBtnC.enabled = true;
	}

	public void VideoBtnAnime(){
	// The cycle is 200 calls long. The scale swells from 1.3 to 1.4 and back over the first 50
	// calls, then holds.
	anime_num = (anime_num+1)%200;
		if(anime_num<50){
		ResultBtnR.transform.localScale = (new Vector3(1.3f,1.3f,1))+(new Vector3(0.1f,0.1f,0))*Mathf.Sin(Mathf.PI*anime_num/50);
		}
	}

		//結果に表示されるもの
		public void SetData(int mark, int type, int p_b, int p_w, int p_h, float rate){
		TexSet(ResultMark, mark, true, 88, 88, 10);
		// The name sheet holds 61 cells per column, so type 0 uses cell 371: column 6, row 5.
		TexSet(ResultName, 371+type, false, 240, 30, 61);
		// Counts up by one per call until round(60+p_b*rate); p_b 20 with rate 1.5 stops at 90.
		bust_now = (bust_now >= Mathf.RoundToInt(60+(p_b*rate))? bust_now: bust_now+1);
		ResultNum_B.text = bust_now.ToString();
	}

	//搾乳結果の表示
	public void SetMilk(int num){
		// num is in tenths, so 24 shows as 2.4.
		ResultNum_Milk.text = (num/10f).ToString();
		// Each call moves the scale a quarter of the way to 0.85, so 3 becomes 2.4625 and then
		// 2.059.
		ResultMark.transform.localScale = ((new Vector3(0.85f,0.85f,0.85f)) + (ResultMark.transform.localScale*3))/4;	
	}
	
	//結果のマーク
	public void MarkView(){
	ResultMark.enabled = true;
	ResultMark.transform.localScale = (new Vector3(3,3,3));
	}

	public bool MarkViewEnd(){
	// A uniform scale s has magnitude s*√3, so this fires below about 0.866, which the 0.85 target
	// reaches.
	return (ResultMark.transform.localScale.magnitude < 1.5f);		
	}

	public void TexSet(Renderer Obj, int num, bool right_turn, int n_x, int n_y, int length){
		Vector2 offset;
		int turn_num = 0;
			if(right_turn && num < 0){
			turn_num = Mathf.CeilToInt(num*-1f/length);
			num += length*turn_num;
			}
			if(right_turn){
			offset = new Vector2(n_x/size*(num%length), -1*(n_y/size)*(Mathf.FloorToInt(num/length)-turn_num));
			}else{
			offset = new Vector2(n_x/size*Mathf.FloorToInt(num/length), -1*(n_y/size)*(num%length));		
			}
			Obj.material.SetTextureOffset("_MainTex", offset);
	}

}
