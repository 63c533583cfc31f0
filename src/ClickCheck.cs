/*
 * Turns mouse presses on this object into button and drag state, using a raycast from a UI camera
 * found by name in Start. BtnOn must be polled to advance a press-then-release cycle, and callers
 * read the result through OnCheck, OnCheckDown and OnDrag. After a press, the drag methods measure
 * the pointer's world-space movement from the press point so SetDragPosX or SetDragPosY can scroll
 * the object between limits.
 */
using UnityEngine;

public class ClickCheck : MonoBehaviour {
	public GameObject UICamera;
	Ray ray;
	bool on_once = false,on_once_down = false, on_down = false, on_check = false;
	Vector3 btn_pos,btn_scale;
	Color defult_color;
	public bool drag,color_on,cammera_on;
	public bool DrugBtn;
	float drag_speed;
	Vector3 drag_start_pos,scroll_start_pos;

	// Use this for initialization
	void Start () {
		btn_pos = transform.localPosition;
		btn_scale = transform.localScale;
		if (!cammera_on) {
			// The inspector value is always replaced here; if no object has this name, UICamera is
			// null and every raycast or drag call fails.
			UICamera = GameObject.Find ("UI Camera");
		} else {
			UICamera = GameObject.Find ("UI2 Camera");
		}
		
		if (color_on) {
			defult_color = GetComponent<Renderer> ().material.color;
		}
	}

	public bool OnCheck(){
		return on_check;
	}

	public bool OnCheckDownNow(){
		return on_down;
	}

	/// <summary>
	/// Reports a press only once: on_once_down is cleared on every call, so a second call before
	/// the next press returns false.
	/// </summary>
	public bool OnCheckDown(){
		bool on_check_down = false;
		if(on_once && on_once_down){
			on_check_down = true;
		}
		on_once_down = false;
		return on_check_down;
	}

	public bool OnDrag(){
		return on_once;
	}

	public float TapPos(){
		return 0;
	}

	public void DragReset(){
		on_once = false;
		on_check = false;
	}

	public bool OnDrugEnd(){
		if (Input.GetMouseButtonUp (0)) {
			return true;
		}else{
			return false;
		}
	}

	public void ClickEnd(){
		transform.localScale = btn_scale;
	}

	public float GetDragLength(){
		return (UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)-drag_start_pos).magnitude;
	}

	public float GetDragPosY(){
		return (UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)-drag_start_pos).y;
	}

	public float GetPosY(){
		return UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition).y;
	}

	public void SetDragPosY(float min_y, float max_y){
		// Follows the drag only while the dragged position stays within the limits; otherwise it
		// only snaps an already out-of-range position back to the nearest limit, so it stays at
		// its last in-range spot. Both branches set the other two axes to zero.
		if (GetDragPosY () + scroll_start_pos.y >= min_y && GetDragPosY () + scroll_start_pos.y <= max_y) {
			transform.localPosition = new Vector3(0 ,GetDragPosY (), 0) + scroll_start_pos;
		} else {
			if (transform.localPosition.y < min_y) {
				transform.localPosition = new Vector3 (0, min_y, 0);
			} else if (transform.localPosition.y > max_y) {
				transform.localPosition = new Vector3 (0, max_y, 0);
			}
		}
	}

	public float GetDragPosX(){
		return (UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)-drag_start_pos).x;
	}

	public float GetDragPosXDirect(){
		return UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition).x;
	}

	public void SetDragPosX(float min_x, float max_x){
		if (GetDragPosX () + scroll_start_pos.x >= min_x && GetDragPosX () + scroll_start_pos.x <= max_x) {
			transform.localPosition = new Vector3(GetDragPosX (), 0, 0) + scroll_start_pos;
		} else {
			if (transform.localPosition.x < min_x) {
				transform.localPosition = new Vector3 (min_x, 0, 0);
			} else if (transform.localPosition.x > max_x) {
				transform.localPosition = new Vector3 (max_x, 0, 0);
			}
		}
	}

	/// <summary>
	/// Each call advances one step: a press that hits this object records the start points and sets
	/// on_once, a later release sets on_check, and the following call clears both so the next press
	/// can register. mode is the look applied on press, mode2 on release.
	/// </summary>
	public void BtnOn(int mode,int mode2 = -1){
		if (on_check && on_once) {
			on_once = false;
			on_check = false;
			on_once_down = false;
		} else {
			if (Click () && on_once == false) {
				BtnOnView(mode);
				on_once = true;
				on_once_down = true;
				on_down = true;
				drag_start_pos = UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
				scroll_start_pos = transform.localPosition;
				drag_speed *= 0.5f;
			}
			
			// Any left-button release counts, even off the object, once a press on it began; press
			// and release in the same frame both register in one call.
			if (Input.GetMouseButtonUp (0) && on_once && !on_check) {
				BtnOnView (mode2);
				on_check = true;
				on_down = false;
			}
		}
	}

	public void BtnOnView(int mode){
		// -2 and 4 leave the transform unchanged; the others start from the scale and position
		// saved in Start, so they never accumulate.
		if (mode == -2) {
		} else if (mode == -1) {
			transform.localScale = btn_scale;
			transform.localPosition = btn_pos;
		} else if (mode == 0) {
			transform.localScale = btn_scale;
			transform.localPosition = btn_pos - new Vector3 (0, 0.13f, 0);
		} else if (mode == 1) {
			transform.localScale = btn_scale + new Vector3 (0.7f, 0.7f, 0);
			transform.localPosition = btn_pos;
		} else if (mode == 2) {
			transform.localScale = btn_scale + new Vector3 (2.0f, 2.0f, 0);
			transform.localPosition = btn_pos;
		} else if (mode == 3) {
			transform.localScale = btn_scale + new Vector3 (0.1f, 0.1f, 0);
			transform.localPosition = btn_pos;
		} else if (mode == 4) {
		} else if (mode == 5) {
			transform.localScale = btn_scale;
			transform.localPosition = btn_pos - new Vector3 (0, 0.08f, 0);
		}
	}

	public void View(bool view){
		GetComponent<Renderer> ().enabled = view;
		GetComponent<Collider> ().enabled = view;
	}

	public void Tex(int num){
		// Shifts the vertical texture offset by -0.0488 per unit of num, e.g. num 2 gives -0.0976.
		Vector2 tex_size = new Vector2 (0, num * -0.0488f);
		GetComponent<Renderer> ().material.SetTextureOffset ("_MainTex", tex_size);
	}

	public void SetColor(int num){
		// Brightens the colour saved in Start by num hundredths on each channel, e.g. 50 adds 0.5;
		// without color_on the saved colour is all zero.
		GetComponent<Renderer> ().material.color = defult_color + new Color (1, 1, 1) * num / 100;
	}

	bool Click(){
		bool b_click = false;
		// True only on the frame the button goes down and only if the ray's nearest hit is this
		// object, so anything in front blocks it.
		if (Input.GetMouseButtonDown (0)) {
			ray = UICamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast (ray, out hit)) {
				if (hit.transform == gameObject.transform) {
					b_click = true;
				}
			}
		}
		return b_click;
	}


}
