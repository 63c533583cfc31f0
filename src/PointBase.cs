/*
 * Shows a point count that catches up with its latest value over repeated SetNum calls. The base
 * pulses each time the target changes. View sets visibility, sprite pattern and panel mode, and
 * CheckChange tells whether a larger step is still under way.
 */
using UnityEngine;

public class PointBase : MonoBehaviour {

	public Renderer Base;
	public TextMesh PointText;

	int num;
	int num_max;
	int get_num;

	bool view_base;
	bool pannel_base;

	int pre_num;

	int pattern;
	Color defult_color = new Color(0,0,0,0);
	float size = 2048;

	public void View(bool view, int b_pattern, bool b_pannel){
		view_base = view;
		pannel_base = b_pannel;
		pattern = b_pattern;
		if(view){
			PointText.text = num.ToString();
			TexSet(Base, pattern, true, 96, 64, 6);
		}
		// defult_color starts transparent black and is replaced by the text's own colour on the
		// first View. It is restored whenever the count is below its maximum.
		if(defult_color == new Color(0,0,0,0))
		defult_color = PointText.color;
	}

	public void SetNum(int num_data, int num_max_data, bool force){
		// force jumps straight to the new value; otherwise the shown num animates toward it.
		num = (force? num_data: num);
		num_max = num_max_data;

		if(pre_num != num_data){
			pre_num = num_data;
			// A new target bumps the scale to 1.3, or 1.1 in panel mode. The easing below brings
			// it back toward 1 by a third per call: 1.3, 1.2, 1.133.
			Base.transform.localScale = (!pannel_base? new Vector3(1.3f,1.3f,1):new Vector3(1.1f,1.1f,1));
		}

		// The gap is divided by 10 in integer math, so gaps under 10 give 0 and a step of 1. Going
		// from 0 toward 57 steps 5, 10 and so on. CheckChange is false while the gap is under 10,
		// even though num keeps moving.
		get_num = Mathf.CeilToInt(Mathf.Abs((num_data - num)/10));
		num = (num<num_data? ((num + (get_num <= 1? 1: get_num))<=num_data? num + (get_num <= 1? 1: get_num): num_data): ((num - (get_num <= 1? 1: get_num))>=num_data? num - (get_num <= 1? 1: get_num): num_data));

		Base.transform.localScale = ((Base.transform.localScale*2)+(new Vector3(1,1,1)))/3;

		// A zero maximum outside panel mode shows cell 0 and no text.
		if(num_max == 0 && !pannel_base && view_base){
			Base.enabled = true;
			TexSet(Base, 0, true, 96, 64, 6);
			PointText.text = string.Empty;
		}else if(view_base){
			Base.enabled = true;
			TexSet(Base, pattern, true, 96, 64, 6);
			// "/max" is added only outside panel mode with a nonzero maximum. The text turns
			// yellow once num reaches num_max and narrows slightly for numbers of 100 or more.
			PointText.text = num.ToString() + ((!pannel_base && num_max != 0)? "/"+ num_max.ToString(): string.Empty);
			PointText.color = (num_max == 0 || num_max > num? defult_color: new Color(1,1,0.3f,1));
			PointText.transform.localScale = new Vector3((num<100 || num_max < 10)? 0.2f: 0.19f, 0.44f, 0.5f);
		}else{
			PointText.text = string.Empty;
			Base.enabled = false;
		}
	}

	public bool CheckChange(){
		return (get_num > 0);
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
