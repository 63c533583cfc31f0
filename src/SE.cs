/*
 * Plays sound effects through one static instance: the first SE to wake becomes SE.data. Start
 * fills SEData in a fixed order so indices 0 to 7 pick the sources. Play and PlayOne are skipped
 * while Save.data.sound_on is 0, so Save.data must exist before they are called.
 */
using UnityEngine;
using System.Collections;

public class SE : MonoBehaviour {

	public AudioSource SEcoin;
	public AudioSource SEpop;
	public AudioSource SEtap;
	public AudioSource SEscroll;
	public AudioSource SEcrash;
	public AudioSource SEmilk;
	public AudioSource SEinfo;
	public AudioSource SEinfo2;

	public static SE data;
	
	ArrayList SEData = new ArrayList();

	float volume = 0.04f;
	/// <summary>
	/// Per-index multipliers on the 0.04 base; index 3 plays at 0.2 and index 0 at 0.4.
	/// </summary>
	int[] serate = {10,10,10,5,10,5,10,10,20};

	void Awake() {
        if (data == null) {
            data = this;
        }
	}
	
	// Use this for initialization
	void Start () {
	SEData.Add(SEcoin);
	SEData.Add(SEpop);
	SEData.Add(SEtap);
	SEData.Add(SEscroll);
	SEData.Add(SEcrash);
	SEData.Add(SEmilk);

	SEData.Add(SEinfo);
	SEData.Add(SEinfo2);

	}

	public void Play(int num){
	if(Save.data.sound_on == 0)
	return;
		AudioSource sound = (AudioSource)SEData[num];
		sound.volume = volume*serate[num];
		sound.Play();
	}

	public void PlayOne(int num){
	if(Save.data.sound_on == 0)
	return;
		AudioSource sound = (AudioSource)SEData[num];
		sound.volume = volume*serate[num];

		// A sound that is already playing is not restarted, so calling this every frame gives one
		// continuous play.
		if(sound.isPlaying == false)	
		sound.Play();
	}

	
	public void Stop(int num){
		// Stop ignores sound_on, so it still silences a sound after muting.
		AudioSource sound = (AudioSource)SEData[num];
		if(sound.isPlaying)	
		sound.Stop();
	}

}
