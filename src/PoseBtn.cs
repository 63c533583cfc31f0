/*
 * Shows or hides a button and reports whether it was clicked, through ClickCheck with id 2.
 */
using UnityEngine;

public class PoseBtn : MonoBehaviour {

	public Renderer Btn;
	public Collider Col;
	public ClickCheck Click;

	public void View(bool view){
		Btn.enabled = view;
		Col.enabled = view;
	}

	public bool Check(){
	Click.BtnOn(2);
	return Click.OnCheck();	
	}

}
