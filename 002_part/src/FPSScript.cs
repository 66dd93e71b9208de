using UnityEngine;

public class FPSScript : MonoBehaviour {
	
	public iGUI.iGUILabel text;
	
	float accum = 0f;
	float frames= 0f;
	float timeleft = 0f;
	float upinterval = 0.5f;
	// Use this for initialization
	void Start () {
		timeleft = upinterval;
	}
	
	// Update is called once per frame
	void Update () 
	{
		timeleft -= Time.deltaTime;
		// Adds instantaneous frames per second scaled by timeScale; the average covers every frame
		// in the window.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		
		if( timeleft <= 0f )
		{
			// display two fractional digits (f2 format)
			text.label.text = "FPS : " + (accum / frames).ToString("f2");
			// Resets after each 0.5 second window; the fraction carried past zero is dropped.
			timeleft = upinterval;
			accum = 0f;
			frames = 0f;
		}
		
		
	}
}
