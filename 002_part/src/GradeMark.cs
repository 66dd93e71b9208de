/*
 * Splash sequence: Start stretches bg over the whole screen and centres a scaled 400x800 splash
 * image. After 3 seconds Update swaps it for a smaller centred 181x65 image, and after 5 seconds
 * it starts loading the "StartUp" scene asynchronously, only once.
 */
using UnityEngine;
using System.Collections;

public class GradeMark : MonoBehaviour {

	public GUITexture bg;
	public GUITexture ci;
	bool bStart = false;
	float delay = 0f;
	float next_delay = 0f;
	// Use this for initialization
	void Start () {
		ci.texture = (Texture2D)Resources.Load("AD_720_1280_splash");
		Rect pos = new Rect(0f,0f, (float)Screen.width, (float)Screen.height);
		bg.pixelInset = pos;
		
		pos.width = LScr.Get(400f);
		pos.height = LScr.Get(800f);
		pos.x = (Screen.width - pos.width) / 2f;
		pos.y = (Screen.height - pos.height) / 2f;
		ci.pixelInset = pos;		
	}
	// Update is called once per frame
	void Update () {
		if(bStart) return;
		delay += Time.deltaTime;
		// next_delay shifts both thresholds. At 0, the swap happens at 3 s and the load at 5 s,
		// and this block reruns every frame between them.
		if(delay >= 3f + next_delay)
		{		
		Rect pos = new Rect(0f,0f, (float)Screen.width, (float)Screen.height);		
		pos.width = LScr.Get(181f);
		pos.height = LScr.Get(65f);
		pos.x = (Screen.width - pos.width) / 2f;
		// Subtracting the scaled 50 from the height shifts the image by half of it from the
		// vertical centre.
		pos.y = (Screen.height - (pos.height - LScr.Get(50f))) / 2f ;
		ci.pixelInset = pos;
		
		ci.texture = (Texture2D)Resources.Load("ci_fm");					
		}
		
		if(delay >= 5f + next_delay)
		{
			// Setting bStart before the coroutine makes Update return early from then on, so the
			// level load starts only once.
			bStart = true;
			StartCoroutine("StartGame");
		}
	}
	
	IEnumerator StartGame()
	{			
		AsyncOperation mainScene = Application.LoadLevelAsync("StartUp");
		// Wait until the level loading is done
	    yield return mainScene;
	}
}
