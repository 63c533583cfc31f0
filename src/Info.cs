using UnityEngine;

public class Info : MonoBehaviour {
	public Renderer Info_base;
	public Collider Info_col;
	public ClickCheck Info_click;
	private float size = 2048f;

	public void Set(int num){
		TexSet(Info_base,num,false,256,64,3);
	}

	public void View(bool view){
		Info_base.enabled = view;
		Info_col.enabled = view;
	}

	public bool Check(){
		// The click state is read right after BtnOn arms it for this frame.
		Info_click.BtnOn(2,-1);
		return Info_click.OnCheck();
	}
	
	/// <summary>
	/// The atlas is taken as 2048 texels square; right_turn lays cells out row-first, otherwise
	/// column-first with length cells per column.
	/// </summary>
	public void TexSet(Renderer Obj,int num,bool right_turn,int n_x,int n_y,int length){
		Vector2 offset;
		int turn_num = 0;
		
		// Negative indices are wrapped forward by whole rows, and the row offset is corrected by
		// the same count: num -5 with length 3 gives turn_num 2 and num 1.
		if(right_turn && num < 0){
			turn_num = Mathf.CeilToInt((float)num * -1 / length);
			num += length * turn_num;
		}
		
		if(right_turn){
			offset = new Vector2(n_x / size * (num % length),-1 * (n_y / size) * (Mathf.FloorToInt(num / length) - turn_num));
		}else{
			offset = new Vector2(n_x / size * Mathf.FloorToInt(num / length),-1 * (n_y / size) * (num % length));
		}
		Obj.material.SetTextureOffset ("_MainTex", offset);
	}
}
