/*
 * Tints a panel's colour and sets its score text; View toggles the panel and clears the text.
 */
using UnityEngine;

public class PannelTarget : MonoBehaviour {

	public Renderer PannelTaget;
	public TextMesh Score2;

	public void SetView(Color color, string num){
		PannelTaget.material.SetColor("_Color",color);
		Score2.text = num;
	}
	
	public void View(bool view){
		PannelTaget.enabled = view;
		Score2.text = string.Empty;
	}

}
