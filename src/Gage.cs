/*
 * Draws a progress meter with three stars from a score: SetMeter scales the bar, picks each star's
 * texture cell through TexSet and stores the lit count for GetStar.
 */
using UnityEngine;

public class Gage : MonoBehaviour {

	public Renderer Base,Meter,Front;
	public Renderer Star1,Star2,Star3;

	int star_counter;


	float size = 2048;

	public void View(bool view){
		Base.enabled = view;
		Meter.enabled = view;
		Front.enabled = view;
		Star1.enabled = view;
		Star2.enabled = view;
		Star3.enabled = view;
	}

	public void SetMeter(int num, int star1_num, bool chara_ok){
		int maxstar = star1_num * 3;
		// With star1_num 10 and num 25, maxstar is 30, met is about 0.83 and stars one and two
		// light; the third needs num above 30 and chara_ok.
		float met = num >= maxstar ? 1 : (float)num / maxstar;
		bool star1 = num > star1_num * 1;
		bool star2 = num > star1_num * 2;
		bool star3 = num <= star1_num * 3 ? false : chara_ok;
		Meter.transform.localScale = new Vector3 (met, 1, 1);
		// Shifts the bar by 0.052 times the missing fill, e.g. about 0.0087 at met 0.83.
		Meter.transform.localPosition = new Vector3 (0.052f * (1-met), 0, 0);
		TexSet(Star1 ,star1 ? 1 : 0, true, 64, 64,2);
		TexSet(Star2 , star2 ? 1 : 0, true, 64, 64,2);
		TexSet(Star3 , star3 ? 1 : 0, true, 64, 64,2);
		star_counter = (star1?1:0)+(star2?1:0)+(star3?1:0);
	}

	public int GetStar(){
		return star_counter;
	}

	/// <summary>
	/// Sets the offset for cell num of n_x by n_y cells in a 2048-unit texture, length cells per
	/// row; with right_turn a negative num wraps, e.g. num -1 and length 2 gives column 1 and a row
	/// offset of +n_y/2048.
	/// </summary>
	public void TexSet(Renderer Obj,int num, bool right_turn, int n_x, int n_y,int length){
		Vector2 offset;

		int turn_num = 0;
		if (right_turn == true && num < 0) {
			turn_num = Mathf.CeilToInt(num/ -1.0f/length);
			num  += length * turn_num;

		}

		if (right_turn == true) {
			offset = new Vector2 (n_x / size * (num % length), -1.0f * (n_y / size) * (Mathf.FloorToInt (num / length) -turn_num));

		} else {
			offset = new Vector2 (n_x / size * (Mathf.FloorToInt (num / length)), -1.0f * (n_y / size) * (num % length));
		}

		Obj.material.SetTextureOffset ("_MainTex", offset);
	}
}
