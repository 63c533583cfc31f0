/*
 * Shows a number of up to seven digits on seven renderers. Each renderer's texture offset is moved
 * onto a digit cell of one sheet, and the whole display is shifted by the digit count.
 */
using UnityEngine;

public class Number : MonoBehaviour {

	public Renderer Number1;
	public Renderer Number2;
	public Renderer Number3;
	public Renderer Number4;
	public Renderer Number5;
	public Renderer Number6;
	public Renderer Number7;
	public Renderer NumberYen;	

	float size = 2048;

	public void View(bool view){
		Number1.enabled = view;
		Number2.enabled = view;
		Number3.enabled = view;
		Number4.enabled = view;
		Number5.enabled = view;
		Number6.enabled = view;
		Number7.enabled = view;
		NumberYen.enabled = view;
	}

	public void SetNumber(int num){
		// length is the digit count minus one, so 4520 gives 3; zero and negative numbers give 0.
		int length = (num > 0? Mathf.FloorToInt(Mathf.Log10(num)): 0);

		// Positions above the top digit get cell 0, and real digits get cell digit+1. For example,
		// 4520 sets Number4 to cell 5 and Number5 to Number7 to cell 0.
		TexSet(Number7, (length < 6? 0: 1+Mathf.FloorToInt(num/Mathf.Pow(10, 6))%10), true, 80, 96, 6);
		TexSet(Number6, (length < 5? 0: 1+Mathf.FloorToInt(num/Mathf.Pow(10, 5))%10), true, 80, 96, 6);
		TexSet(Number5, (length < 4? 0: 1+Mathf.FloorToInt(num/Mathf.Pow(10, 4))%10), true, 80, 96, 6);
		TexSet(Number4, (length < 3? 0: 1+Mathf.FloorToInt(num/Mathf.Pow(10, 3))%10), true, 80, 96, 6);
		TexSet(Number3, (length < 2? 0: 1+Mathf.FloorToInt(num/Mathf.Pow(10, 2))%10), true, 80, 96, 6);
		TexSet(Number2, (length < 1? 0: 1+Mathf.FloorToInt(num/Mathf.Pow(10, 1))%10), true, 80, 96, 6);
		TexSet(Number1, 1+num%10, true, 80, 96, 6);

		// Each extra digit moves the display 0.25 further along x.
		transform.localPosition = new Vector3(0.4f+length*0.25f, -0.11f, -2.71f);
	}

	/// <summary>
	/// Turns cell index num into a UV offset on a 2048-pixel sheet of n_x by n_y cells. There are
	/// length cells per row when right_turn is set, and per column otherwise. A negative index with
	/// right_turn wraps into the rows above, so -1 with 6 per row lands on column 5, one row up.
	/// </summary>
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
