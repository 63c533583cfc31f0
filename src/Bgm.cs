/*
 * Plays one of three background tracks, indexed 0 menu, 1 puzzle, 2 result in the order Start adds
 * them, and relies on Play being called repeatedly: a new index fades the old track out across
 * calls before switching, while the same index eases volume toward the target EventStart and
 * EventEnd set.
 */
using UnityEngine;
using System.Collections;

public class Bgm : MonoBehaviour {

	public AudioSource BgmMenu, BgmPazzle, BgmResult;
	public static Bgm data;

	ArrayList BGMData = new ArrayList ();
	int play_num = -1;

	int fade_sound;

	float volume_target = 0.4f;
	float volume_now = 0.4f;

	void Awake(){
		if (data == null) {
			data = this;
		}
	}

	// Use this for initialization
	void Start () {
		BGMData.Add (BgmMenu);
		BGMData.Add (BgmPazzle);
		BGMData.Add (BgmResult);
	}

	public void Play(int num){
		if (Save.data.sound_on == 1) {
			if (num != play_num) {
				// From 100 the fade drops 3 per call, so the old track fades over 34 calls and the
				// 35th switches; fade starts at 0, so the first track starts at once.
				if (fade_sound > 0) {
					fade_sound -= 3;
					if (play_num >= 0) {
						AudioSource s = (AudioSource)BGMData [play_num];
						s.volume = volume_now * (fade_sound/100f);
					}
				} else {
					if (play_num >= 0) {
						AudioSource s = (AudioSource)BGMData [play_num];
						s.Stop ();
					}
					AudioSource a = (AudioSource)BGMData [num];
					a.Play ();
					a.volume = volume_now;
					play_num = num;
					fade_sound = 100;
				}
			} else {
				// Moves a 31st of the way each call, e.g. 0.4 toward 0.2 gives about 0.394.
				volume_now = (volume_now * 30 + volume_target) / 31;
				AudioSource a = (AudioSource)BGMData [num];
				a.volume = volume_now;
			}

		}

	}

	public void EventStart(){
		volume_target = 0.2f;
	}

	public void EventEnd(){
		volume_target = 0.3f;
	}

	public void Stop(){
		if (Save.data.sound_on == 0) {
			if (play_num >= 0) {
				AudioSource a = (AudioSource)BGMData [play_num];
				a.Stop ();
				play_num = -1;
			}
		}
	}
}
