/*
 * Plays looping background music and one-shot result jingles through the AudioSource on this
 * GameObject. Start loads five clips from Resources into a dictionary keyed by screen or event
 * name, and mutes the source when the stored "SoundOption" preference is 0. Play takes a
 * GameObject and picks the track from its name, keeping the current track when it would not
 * change. play_prologue, play_win and play_lose select clips directly. Every public method uses
 * the audio field set in Start, so Start must run before any of them is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BGMSoundScript : MonoBehaviour
{
    private AudioSource audio;
    /// <summary>
    /// The "Title", "Battle" and "Prologue" keys are matched against GameObject names in Play;
    /// "battle_win" and "battle_lose" are read only by the one-shot methods.
    /// </summary>
    private Dictionary<string, AudioClip> bgmlist = new Dictionary<string, AudioClip>();

    // Use this for initialization
    void Start()
    {
	    Debug.Log("BGMSoundScript Start ()");
		
		audio = GetComponent<AudioSource>(); 
		
		AudioClip bgmMain = Resources.Load("Sound/main") as AudioClip;
        AudioClip bgmReadyToBattle = Resources.Load("Sound/readytobattle") as AudioClip;
	    AudioClip bgmPrologue = Resources.Load("Sound/prologue") as AudioClip;
	    AudioClip bgmBattle_win = Resources.Load("Sound/battle_win") as AudioClip;
	    AudioClip bgmBattle_lose = Resources.Load("Sound/battle_lose") as AudioClip;
	    
        bgmlist.Add("Title", bgmMain);
        bgmlist.Add("Battle", bgmReadyToBattle);
	    bgmlist.Add("Prologue", bgmPrologue);
	    bgmlist.Add("battle_win", bgmBattle_win);
	    bgmlist.Add("battle_lose", bgmBattle_lose);
					
		// A missing key leaves sound on; only an explicitly stored 0 mutes.
		if( PlayerPrefs.HasKey ("SoundOption") && PlayerPrefs.GetInt ("SoundOption") == 0 ) {
			audio.mute = true;			
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	IEnumerator Init()
	{
		yield return new WaitForEndOfFrame();
		audio = GetComponent<AudioSource>(); 
		
		AudioClip bgmMain = Resources.Load("Sound/main") as AudioClip;
        AudioClip bgmReadyToBattle = Resources.Load("Sound/readytobattle") as AudioClip;
	    AudioClip bgmPrologue = Resources.Load("Sound/prologue") as AudioClip;
	    AudioClip bgmBattle_win = Resources.Load("Sound/battle_win") as AudioClip;
	    AudioClip bgmBattle_lose = Resources.Load("Sound/battle_lose") as AudioClip;
	    
        bgmlist.Add("Title", bgmMain);
        bgmlist.Add("Battle", bgmReadyToBattle);
	    bgmlist.Add("Prologue", bgmPrologue);
	    bgmlist.Add("battle_win", bgmBattle_win);
	    bgmlist.Add("battle_lose", bgmBattle_lose);	
	}

    public void Play( GameObject obj )
    {
        // Looping is switched on before any early return, so it stays on even when the track is
        // kept.
        audio.loop = true;
        
        if( bgmlist.ContainsKey(obj.name) ) 
        {
            // Clips are compared by name so that re-entering the same screen does not restart the
            // music; for example, a second "Battle" object while readytobattle plays returns here.
            if( audio.clip != null && audio.clip.name.Equals( bgmlist[obj.name].name ) )
                return;
            
        	// 음악 끄고,
        	if( audio.isPlaying ) 
				audio.Stop();
				
			audio.clip = bgmlist[obj.name];
        }
        else if( obj.name.Equals("Hero CardView") || obj.name.Equals("BattleResult") )
		{
			// These screens keep whatever track is already playing.
			return;
		}
        else if( obj.name.Equals("BattleResult") )
        {
			play_win();
        	return;
        }
        else
        {
			// Any other screen but ArmageddonState keeps the Title music if it is already playing.
			if( audio.clip != null && audio.clip.name.Equals(bgmlist["Title"].name) && !obj.name.Equals("ArmageddonState") )
				return;
            
            if( obj.name.Equals("ArmageddonState") ) 
            {
				// Compared by reference, unlike the name checks above; if Battle is already
				// selected, nothing restarts.
				if( audio.clip == bgmlist["Battle"] ) return;
	            
				audio.clip = bgmlist["Battle"];
	            // Play restarts the Battle track from the start without an explicit Stop.
	            audio.Play();
	            return;
            }
            else
            {
    			// 음악 끄고,
    			if( audio.isPlaying ) 
    				audio.Stop();
    				
    			// Any unlisted screen name falls back to the Title music.
    			audio.clip = bgmlist["Title"];
            }
        }
        
        audio.Play();
    }
    
    public void SetMute( bool bMute ) {
		audio.mute = bMute;
	}
	
	public void play_prologue() {
		audio.clip = bgmlist["Prologue"];
		audio.Play();
	}
	
	public void play_win() {
		audio.clip = bgmlist["battle_win"];
		// Because the clip is also stored in audio.clip, a later Play call no longer finds Title
		// or a listed track selected and switches again.
		audio.PlayOneShot(audio.clip);
	}
	
	public void play_lose() {
		audio.clip = bgmlist["battle_lose"];
		audio.PlayOneShot(audio.clip);
	}
}
