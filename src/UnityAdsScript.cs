using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded video through the engine's ad service. GameMain reads GetState every frame:
/// "VideoStart" while the video plays, "VideoFinish" once it was watched to the end.
/// </summary>
public class UnityAdsScript : MonoBehaviour {

	private string state = "";

	public void View(){
		state = "VideoStart";
		Advertisement.Show ("rewardedVideo", new ShowOptions { resultCallback = HandleShowResult });
	}

	//最後まで見た時だけご褒美
	private void HandleShowResult(ShowResult result){
		state = result == ShowResult.Finished ? "VideoFinish" : "VideoEnd";
	}

	public string GetState(){
		return state;
	}
}
