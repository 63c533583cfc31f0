/*
 * Drives one menu row built from a base panel, a title, a text line, a status icon and a number
 * label. The title, text and icon are picked by shifting each material's texture offset into an
 * atlas of 240 by 30 cells, 61 cells per column. SetData turns a coded status into the icon frame,
 * the number text and the off_mode flag, and SetColor then reads off_mode to choose the number
 * colour and the panel tint. Start records the default base colour and fills the five-entry
 * palette that SetColor indexes, so SetColor relies on Start having run.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {
	public Renderer MenuBase;
	public Renderer MenuTittle;
	public Renderer MenuText;
	public TextMesh MenuNum;
	public Renderer MenuStar;
	/// <summary>
	/// Set by SetData and read by SetColor, so SetData must run first for the colours to match the
	/// row's state.
	/// </summary>
	private bool off_mode;
	private Color defult_color;
	private Color defult_color_base;
	private ArrayList PannelColor = new ArrayList();
	private bool data_view;
	private int num_data = -1;
	private int sub_data = -1;
	/// <summary>
	/// Scale used for the number label; SetData replaces it with a smaller base when the row has
	/// sub data.
	/// </summary>
	private int target_data = -1;
	private float size = 2048f;
	private Vector3 p = new Vector3(0.01419717f,0.02996461f,0.02996461f);

	// Use this for initialization
	private void Start () {
		this.defult_color = MenuTittle.material.color;
		this.defult_color_base = MenuBase.material.color;
		SetPannelColor();
	}

	public void View(bool view){
		// The stored flag gates what SetTittle and SetData enable later, so parts loaded while
		// hidden stay hidden.
		this.data_view = view;
		ViewOnly(this.data_view);
	}

	public void ViewOnly(bool view){
		this.MenuBase.enabled = view;
		this.MenuTittle.enabled = view;
		this.MenuText.enabled = view;
		// The icon and the number reappear only if SetData left sub data or a number set for this
		// row.
		this.MenuStar.enabled = view && this.sub_data != -1;
		this.MenuNum.text = view && this.num_data != -1 ? this.num_data.ToString(): string.Empty;
	}

	public void SetTittle(int num){
		// -1 hides the title; any other value selects an atlas cell.
		if(num != -1){
			TexSet(MenuTittle,num,false,240,30,61);
			MenuTittle.enabled = this.data_view;
		}else{
			MenuTittle.enabled = false;
		}
	}
	
	/// <summary>
	/// target is a coded status: positive values use days as a day mark, -3 hides the icon, -4 to
	/// -9999 is a percentage base, -10000 to -39999 and -40000 to -49999 carry a star threshold in
	/// the last four digits.
	/// </summary>
	public void SetData(int text_id,int price,int sub,int target,int top,int days){
		int digits;
		if(text_id != -1){
			TexSet(MenuText,text_id,false,240,30,61);
			MenuText.enabled = this.data_view;
			this.sub_data = sub;
			off_mode = false;

			// A sub value of -1 means the row has no status, so it skips the icon and is drawn in
			// off mode.
			if(sub != -1){
				if(target > 0){
					if(days == -1){
						MenuStar.enabled = this.data_view;
						TexSet(MenuStar,28+sub,false,240,30,61);
					}else if(days == -2){
						MenuStar.enabled = false;
						off_mode = true;
					}else{
						MenuStar.enabled = this.data_view;
						TexSet(MenuStar,14,false,240,30,61);
						off_mode = true;
					}
				}else if(target == -3){
						MenuStar.enabled = false;
					}else if(target <= -4 && target > -10000){
					MenuStar.enabled = this.data_view;
					TexSet(MenuStar,33,false,240,30,61);
				}else if(target <= -20000 && target > -30000){
					
					// This band is tested before the wider -10000 to -39999 band, so -20000 to
					// -29999 shows frame 15 with a nonzero top while the rest of that range shows
					// 19.
					if(top == 0){
						MenuStar.enabled = this.data_view;
						TexSet(MenuStar,16,false,240,30,61);
						off_mode = true;
					}else{
						MenuStar.enabled = this.data_view;
						TexSet(MenuStar,15,false,240,30,61);
					}
				}else if(target <= -10000 && target > -40000){
					if(top == 0){
						MenuStar.enabled = this.data_view;
						TexSet(MenuStar,16,false,240,30,61);
						off_mode = true;
					}else{
						MenuStar.enabled = this.data_view;
						TexSet(MenuStar,19,false,240,30,61);
					}
				}else if(target <= -40000 && target > -50000){
					
					// Threshold example: target -40012 gives 12, so with 5 stars saved 7 stars
					// remain and the row is drawn in off mode.
					if((target * -1 % 10000) - Save.data.star > 0){
						MenuStar.enabled = this.data_view;
						TexSet(MenuStar,16,false,240,30,61);
						off_mode = true;
					}else{
						MenuStar.enabled = this.data_view;
						TexSet(MenuStar,32,false,240,30,61);
					}
				}else{
					MenuStar.enabled = this.data_view;
					TexSet(MenuStar,32,false,240,30,61);
				}
			
			}else{
				MenuStar.enabled = false;
				off_mode = true;
			}
			
			// Rows with sub data move the number label to another spot and use a smaller base
			// scale.
			if(sub != -1){
				MenuNum.transform.localPosition = new Vector3(-0.360f,0.057f,0.01f);
				p = new Vector3(0.01068082f,0.02254299f,0.02254299f);
			}else{
				MenuNum.transform.localPosition = new Vector3(-0.213f,0.040f,0.015f);
				p = new Vector3(0.01419717f,0.02996461f,0.02996461f);
			}
			
			// Only text id 24 shows the price, and num_data keeps it so ViewOnly can redraw it
			// after hiding.
			if(text_id == 24){
				this.num_data = price;
				MenuNum.text = this.num_data.ToString();
				// Labels of five or more digits shrink by 0.87 per digit beyond four: 123456 has 6
				// digits and gets 0.87^2 ≈ 0.757 of the base width.
				digits = Mathf.FloorToInt(Mathf.Log10(this.num_data)) + 1;
				this.MenuNum.transform.localScale = new Vector3(p.x * (digits < 5 ? 1 : Mathf.Pow(0.87f, digits-4)), p.y, p.z);
			}else if(sub != -1){
				if(target > 0){
					if(days == -1){
						MenuNum.text = string.Empty;
					}else if(days == -2){
						MenuNum.text = string.Empty;
					}else{
						// Shows the days left until the opening day.
						MenuNum.text = (days - Save.data.play_days).ToString() + "++";
					}
				}else if(target == -3){
					MenuNum.text = string.Empty;
				}else if(target <= -4 && target > -10000){
					// Percentage of top over the coded base: target -200 with top 50 gives 25.
					MenuNum.text = Mathf.FloorToInt((100 * top) / (target * -1)).ToString() + "++";
				}else if(target <= -10000 && target > -40000){
					if(top == 0){
						MenuNum.text = ((target * -1 % 10000) - Save.data.star).ToString();
					}else{
						MenuNum.text = top.ToString();
					}
				}else if(target <= -40000 && target > -50000){
					if((target * -1 % 10000) - Save.data.star > 0){
						MenuNum.text = ((target * -1 % 10000) - Save.data.star).ToString();
					}else{
						MenuNum.text = top.ToString();
					}
				}else{
					MenuNum.text = top.ToString();
				}
				this.num_data = -1;
				digits = Mathf.CeilToInt(Mathf.Log10(this.num_data));
				this.MenuNum.transform.localScale = new Vector3(p.x * (digits < 5 ? 1 : Mathf.Pow(0.87f, digits-4)), p.y, p.z);
			}else{
				this.num_data = -1;
				MenuNum.text = string.Empty;
			}
		}else{
			// A text id of -1 blanks the whole row except the base and title.
			this.num_data = -1;
			MenuText.enabled = false;
			MenuStar.enabled = false;
			MenuNum.text = string.Empty;
		}
	}

	public void SetColor(int num,int color_pattern){
		// num is a brightness from MenuBase in the range 0..72: 0 gives grey 0.8, and each further
		// 36 adds 0.8 per channel.
		MenuTittle.material.color = (new Color(0.8f,0.8f,0.8f,1f) + new Color(0.8f,0.8f,0.8f,0f) * num /36);
		MenuText.material.color = (new Color(0.8f,0.8f,0.8f,1f) + new Color(0.8f,0.8f,0.8f,0f) * num /36);
		MenuStar.material.color = (new Color(0.8f,0.8f,0.8f,1f) + new Color(0.8f,0.8f,0.8f,0f) * num /36);
		// The number colour darkens below num 57 and brightens above it, and off_mode starts from
		// a paler base.
		MenuNum.color = (off_mode ? new Color(0.8f,0.8f,0.6f,1f) : new Color(0.55f,0.61f,0.29f,1f)) + (new Color(0.4f,0.4f,0.4f,0f) * (num-57) /36);
		// Off-mode rows always take the fifth palette entry, so color_pattern must be 0..4 to
		// index the list.
		Color set_c = (Color)PannelColor[this.off_mode ? 4 : color_pattern];
		// The tint is added in proportion to num/100, so rows far from the selection (num 0) keep
		// the default base colour.
		this.MenuBase.material.color = this.defult_color_base + (set_c * num /100);
	}

	/// <summary>
	/// Entries are read by index in SetColor, so their order matters: index 4 is the off-mode tint.
	/// </summary>
	private void SetPannelColor(){
		this.PannelColor.Add(new Color(1f,1f,1f));
		this.PannelColor.Add(new Color(1f,1f,0.9f));
		this.PannelColor.Add(new Color(0.9f,1f,1f));
		this.PannelColor.Add(new Color(1f,0.9f,1f));
		this.PannelColor.Add(new Color(0.7f,0.5f,0.3f));
	}

	/// <summary>
	/// Without right_turn, cells run down a column first: num 70 with length 61 gives column 1 (x
	/// 240/2048) and row 9 (y -9 * 30/2048).
	/// </summary>
	private void TexSet(Renderer Obj,int num,bool right_turn,int n_x,int n_y,int length){
		Vector2 offset;
		int turn_num = 0;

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
