/*
 * Shows a button made of a base and two icon panels. Each panel points at a cell of a 2048-pixel
 * sheet of 32-pixel cells, 30 per row. View resets both panels to cell 0.
 */
using UnityEngine;

public class SkillBtn : MonoBehaviour {

	public Renderer Base;
	public Renderer Pannel1;
	public Renderer Pannel2;

	float size = 2048;

	public void View(bool view){
		Pannel1.enabled = view;
		Pannel2.enabled = view;
		Base.enabled = view;
		GetComponent<Collider>().enabled = view;
		SetPannel(0, 0);
	}
	
	public void SetPannel(int design, int give){
		// Values of 5 or more skip nine cells: 4 stays 4, while 5 becomes 14 and 7 becomes 16.
		give = (give<5? give:give+9);
		TexSet(Pannel1, design, true, 32, 32, 30);
		TexSet(Pannel2, give, true, 32, 32, 30);
	}

	/// <summary>
	/// For example, design 35 lands on column 5, row 1, giving offset (160/2048, -32/2048).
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
