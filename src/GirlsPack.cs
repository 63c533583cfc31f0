/*
 * Forwards appearance, animation and visibility calls to one Girl model and moves a world camera
 * and this object's rotation to numbered presets. Start puts Girl001 into the Girls list and
 * caches it as Obj, and most public methods then act on Obj. SetCamera stores the preset number,
 * and GirlsAnime replays it on every call, so the camera's orthographic size eases toward the
 * preset over repeated calls. SetCameraForce raises a one-shot flag that makes the next preset
 * apply its size at once.
 */
using UnityEngine;
using System.Collections;

public class GirlsPack : MonoBehaviour {

	public Girl Girl001;
	public GameObject WorldCamera;
	/// <summary>
	/// Only Girl001 is added, and target_id is never assigned, so the list has one element and
	/// index 0 is the one in use.
	/// </summary>
	private ArrayList Girls = new ArrayList();
	private int target_id;
	private Girl Obj;
	private Girl Obj2;
	private int cam_target;
	private bool cam_set_force;
	private float zoom_data;

	// Use this for initialization
	void Start () {
		this.Girls.Add(this.Girl001);
		// Obj is set only here, so the forwarding methods rely on Start having run first.
		this.Obj = (Girl)this.Girls[this.target_id];
	}

	public void SetBustSize(int now,int max){
		max = max > 0 ? max : 1;

		// Converts now/max into a whole percentage clamped to 0..100, and a max of zero or less
		// counts as 1: now 3 with max 8 gives floor(37.5) = 37, now 9 gives 100, and now 0 or less
		// gives 0.
		this.Obj.BustSet(now > 0 ? (now <= max ? Mathf.FloorToInt((100f * now) / max) : 100) : 0);
	}

	public void SetBustSet(){
		this.Obj.BustFrag();
	}

	public void SetLegSize(int now,int max){
		max = max > 0 ? max : 1;
		
		this.Obj.LegSet(now > 0 ? (now <= max ? Mathf.FloorToInt((100f * now) / max) : 100) : 0);
	}

	public void SetLegSet(){
		this.Obj.LegFrag();
	}

	public void SetBodySize(int now,int max){
		max = max > 0 ? max : 1;
		
		this.Obj.BodySet(now > 0 ? (now <= max ? Mathf.FloorToInt((100f * now) / max) : 100) : 0);
	}
	
	public void SetBodySet(){
		this.Obj.BodyFrag();
	}

	public void SetCloth(int num){
		this.Obj.SetCloth(num);
	}

	public void GirlsAnime(){
		this.Obj.ModelAnime();
		// Reapplying the stored preset on each animation call is what drives the gradual size
		// easing in SetCam.
		SetCamera(this.cam_target);
	}
	
	public void SetHead(int num){
		this.Obj.SetHead(num);
	}
	
	public void SetHair(int num){
		this.Obj.SetHair(num);
	}
	
	public void SetFace(int num){
		this.Obj.SetFace(num);
	}

	public void SetCameraForce(int num){
		this.cam_set_force = true;
		SetCamera(num);
	}
	public void ForceField(){
		this.Obj.ForceFieldY();
	}

	public void ForceAnime(){
		this.Obj.ForceSetAnime();
	}

	public void SetChangeTalkMode(int face,int talk){
		this.Obj.ForceChangeTalkMode(face,talk);
	}

	public void ForceView(bool view){
		for (int i = 0; i < Girls.Count; i++) {
			Obj2 = (Girl)this.Girls[i];
			// A girl is shown only if she is the target and the saved mousou_on flag is 1, so view
			// true can still hide every model.
			Obj2.View(view && (this.target_id == i && Save.data.mousou_on == 1));
		}
	}

	public void ResetAnime(){
		this.Obj.AnimeResetAll();
	}
	
	/// <summary>
	/// The number is stored even when it matches no preset, and then the camera is left unchanged.
	/// </summary>
	public void SetCamera(int num){
		this.cam_target = num;

		if(num == 100){
			SetCam(0.2f,24.97f,-13.1f,0f,0f,0f,size:6.4f);
		}
		if(num == 10){
			SetCam(0.2f,23.27f,-13.1f,0f,0f,0f,size:5.5f);
		}

		if(num == 0){
			SetCam(3.92f,25f,-13.1f,0f,0f,0f,size:10.19f);
		}

		if(num == 1){
			SetCam(1.68f,23.7f,-6.8f,0f,0f,0f,size:6.6f);
		}
		if(num == 2){
			SetCam(1.68f,23.7f,-6.8f,0f,0f,0f,size:6.4f);
		}

		if(num == 3){
			SetCam(1.8f,27.8f,-13.1f,18.6f,0f,0f,5.75f);
		}
		if(num == 4){
			SetCam(1.65f,28.11f,-13.1f,18.6f,0f,0f,5.18f);
		}
		if(num == 5){
			SetCam(1.51f,28.43f,-13.1f,18.6f,0f,0f,4.62f);
		}
		if(num == 6){
			SetCam(1.36f,28.74f,-13.1f,18.6f,0f,0f,4.05f,depth:3);
		}
	}

	public void Zoom(float zoom){
		this.zoom_data = zoom;
	}

	private void SetCam(float p_x,float p_y,float p_z,float r_x,float r_y,float r_z,float size,int depth = 1){
		WorldCamera.transform.localPosition = new Vector3(p_x,p_y,p_z);
		WorldCamera.transform.localEulerAngles = new Vector3(r_x,r_y,r_z);
		WorldCamera.GetComponent<Camera>().depth = depth;
		// The force flag is cleared only here, so it waits for the next matched preset and that
		// call ignores zoom_data.
		if(this.cam_set_force){
			this.cam_set_force = false;
			WorldCamera.GetComponent<Camera>().orthographicSize = size;
		}else{
			// Moves 1/21 of the way toward size plus zoom_data: a current size of 10 with preset
			// 6.4 and no zoom becomes (200 + 6.4) / 21 ≈ 9.83.
			WorldCamera.GetComponent<Camera>().orthographicSize = (WorldCamera.GetComponent<Camera>().orthographicSize * 20 + size + zoom_data) / 21;
		}

	}

	/// <summary>
	/// Sets this object's yaw for a preset number, and any other number leaves the rotation as it
	/// is.
	/// </summary>
	public void SetAngle(int num){
		if(num == 100){
			this.transform.localEulerAngles = new Vector3(0f,0f,0f);
		}

		if(num == 0){
			this.transform.localEulerAngles = new Vector3(0f,350f,0f);
		}
		if(num == 1){
			this.transform.localEulerAngles = new Vector3(0f,354f,0f);
		}
		if(num == 2){
			this.transform.localEulerAngles = new Vector3(0f,344f,0f);
		}
		if(num == 3){
			this.transform.localEulerAngles = new Vector3(0f,334f,0f);
		}
		if(num == 4){
			this.transform.localEulerAngles = new Vector3(0f,334f,0f);
		}
		if(num == 5){
			this.transform.localEulerAngles = new Vector3(0f,334f,0f);
		}
	}

	public void Action(string act){
			this.Obj.Anime(act);
	}
}
