/*
 * Fills a bottle toward a target amount step by step and counts how many bottles are finished.
 * View resets the fill, then volume is called repeatedly: each call moves the level num closer to
 * the target, resizes and moves the Sky renderer to match, and slides the Stock transforms. Once
 * num reaches 1000, the next call hands over to NextMilk, which reveals one more bottle pair from
 * MilkStocks. GetMilk combines the finished bottles and the current fill into one number.
 */
using UnityEngine;
using System.Collections;

public class Milk : MonoBehaviour {

	public Renderer Bin;//牛乳瓶
	public Renderer Main;//スロット
	public Renderer Sky;//牛乳

	public Transform Base;//牛乳置き場
	public Transform Stock;//牛乳ストック
	public Transform Stock2;
	public Renderer PfbMilk;

	ArrayList MilkStocks = new ArrayList();
	int milk_num;

	/// <summary>
	/// Builds six stock bottles. The first goes under Stock and the rest under Stock2, each offset
	/// by its index. Every bottle adds two entries, the bottle and its milk_main child, so
	/// MilkStocks holds 12 renderers in pairs.
	/// </summary>
	public void MakeMilkStock(){
		for(int i = 0; i<6; i++){
		Obj = Instantiate(PfbMilk) as Renderer;
		Obj.transform.parent = (i != 0?Stock2:Stock);
		Obj.transform.localPosition = new Vector3(0.2f*i, 0, 2*i);
		Obj.transform.localScale = new Vector3(7, 7, 1);
		Obj2 = Obj.transform.FindChild("milk_main");
		MilkStocks.Add(Obj);
		MilkStocks.Add(Obj2.GetComponent<Renderer>());
		}
	}

	Renderer Obj;
	Transform Obj2;

	bool view_now;
	public void View(bool view){
		view_now = view;

		Bin.enabled = view;
		Main.enabled = view;
		Sky.enabled = view;

		for(int i=0; i<MilkStocks.Count; i++){
			Obj = (Renderer)MilkStocks[i];
			Obj.enabled = false;
		}

		if(view){
			num = 0;
			milk_num = 0;
			volume(0);
		}
	}

	int num;
	bool check_volume;
	
	public bool volume(int num_input){

		// Targets up to 1000 step by 1+floor(gap/10). Larger targets are clamped to 1000 and step
		// by gap/3. For example, from 0 toward 500 the level goes 0, 51, 96. The step never
		// exceeds the gap, so the target is hit exactly.
		float up = (num_input <= 1000? 10: 3);
		int num_input2 = (num_input <= 1000? num_input: 1000);

		// A bottle that reached 1000 on the previous call is finished here: the level restarts at
		// 0 and the next bottle begins.
		if(num >= 1000){
		num = 0;
		NextMilk();
		}

		num = (num < 1000? num: 0);

		if(num_input != 0){
		// A level above the target climbs toward 1000 rather than down, which finishes the current
		// bottle.
		num = (num == num_input2? num: num + (num >= num_input2? 1+Mathf.FloorToInt((1000-num)/up): 1+Mathf.FloorToInt((num_input2-num)/up)));
		Bin.transform.localEulerAngles = new Vector3(0, 180, -8);
		// As num goes from 0 to 1000, Sky's y scale shrinks from 7 to 0.5 and its y position rises
		// from 0 to 2.4.
		Sky.transform.localScale = new Vector3(5, 0.5f+6.5f*(1-(1f*num/1000)), 7);
		Sky.transform.localPosition = new Vector3(-0.13f, 2.4f*num/1000, 0.34f);
			// Index 5 is SEmilk in SE's list. PlayOne keeps it running while the level is still
			// rising and stops it on arrival.
			if(num < num_input2){
			SE.data.PlayOne(5);
			}else{
			SE.data.Stop(5);	
			}
		}else{
		Bin.transform.localEulerAngles = new Vector3(0, 180, 0);
		Sky.transform.localScale = new Vector3(5, 7, 7);
		Sky.transform.localPosition = new Vector3(-0.13f, 0, 0.34f);
		}

		//スライド（牛乳置き場からターンテーブルまで移動）
		if(Stock.transform.localPosition.x < 1.1f){
		Stock.transform.localPosition += new Vector3(0.1f, 0, 0);
		Stock2.transform.localPosition += new Vector3(0.02f, 0, 0);
		}else{
		// Once Stock has slid past x 1.1, the bottle renderers that NextMilk hid are shown again
		// with the last View flag.
		Bin.enabled = view_now;
		Main.enabled = view_now;
		Sky.enabled = view_now;
		}

		// True only when the level has settled on a target below 1000; CheckAnime reports it.
		check_volume = (num == num_input2 && num_input < 1000);

		return (num == 1000);
	}

	public int GetMilk(){
		// Counts tenths of a bottle. For example, 2 finished bottles with num 450 give 20 + 4 =
		// 24.
		return (milk_num * 10 + Mathf.FloorToInt(num/100));
	}

	public bool CheckAnime(){
		return check_volume;
	}
	
	public void NextMilk(){
		// Resetting the positions makes volume replay the slide. Then the first milk_num*2 entries
		// are enabled, one bottle and milk pair per finished bottle.
		Stock.transform.localPosition = new Vector3(0.1f, 0, 0);
		Stock2.transform.localPosition = new Vector3(1.1f, 0, 0);
		Bin.enabled = false;
		Main.enabled = false;
		Sky.enabled = false;	
		milk_num++;
		for(int i=0; i<MilkStocks.Count; i++){
			Obj = (Renderer)MilkStocks[i];
			if(i < milk_num*2){
				Obj.enabled = true;
			}else{
				Obj.enabled = false;
			}
		}	
	}

}
