/*
 * Cycles a guide through 11 pages. Each click seen by Check advances guide_num, and SetText moves
 * the button and page sprites to that page's cell, hiding the page at 0. View resets guide_num
 * without calling SetText, so the sprites keep their last cell.
 */
using UnityEngine;

public class PlayGuide : MonoBehaviour {

	public Renderer Btn;
	public Renderer BtnText;
	public Collider Col;
	public ClickCheck Click;

	public Renderer Base;
	public Renderer BaseText;

	int guide_num = 0;
	float size = 2048;

	public void View(bool view){
	Btn.enabled = view;
	BtnText.enabled = view;
	Col.enabled = view;
	ViewText(false);
	guide_num = 0;
	}

	public void Check(){
		Click.BtnOn(3);
		if(Click.OnCheck()){
			// After page 10 it wraps to 0, which hides the page text again.
			guide_num = (guide_num+1)%11;
			SetText(guide_num);
		}
	}

	public void ViewText(bool view){
		Base.enabled = view;
		BaseText.enabled = view;
	}

	public void SetText(int num){
		guide_num = num;
		// The cell is num*2 in sheets stacked 42 per column, so page 3 uses cell 6: column 0, row
		// 6.
		TexSet(BtnText, num*2, false, 136, 48, 42);
		TexSet(BaseText, num*2, false, 136, 48, 42);
		ViewText(num == 0? false:true);
	}	

	void TexSet(Renderer Obj, int num, bool right_turn, int n_x, int n_y, int length){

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
