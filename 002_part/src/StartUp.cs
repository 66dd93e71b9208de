/*
 * Lays out the splash textures for the current screen size, picks a localized title image, then
 * loads the "DWt1" scene asynchronously. The coroutine yields on the load operation, so Start
 * finishes only once that scene has loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartUp : MonoBehaviour {
	
	public GUITexture bg;
	public GUITexture ci;
	public GUITexture grade_logo;
	public GUITexture company;
	
	public GUITexture topbg;
	public GUITexture logo;
	
	private static Dictionary<string, int> cv;
	
	public static int global_code = 1;	
	
	IEnumerator Start()
	{
		// The background fills the whole screen. The title image is 236 by 274 scaled units,
		// centred horizontally at a scaled top offset of 138.
		Rect rt = new Rect(0, 0, Screen.width, Screen.height);
		bg.pixelInset = rt;

		rt.width = LScr.Get(236);
		rt.height = LScr.Get(274);
		rt.x = (Screen.width - rt.width)/2;
		rt.y = LScr.Get(138);
		ci.pixelInset = rt;
		
		rt = LScr.Get(company.pixelInset);
		company.pixelInset = rt;

		// The title image is replaced only when global_code is 1 and the system language is not
		// Korean. English and any unlisted language use the English title.
		if(global_code == 1 && Application.systemLanguage.ToString() !="Korean")
		{
			string lang_code = Application.systemLanguage.ToString();
			switch(lang_code)
			{
			case "English":
				ci.texture = (Texture2D)Resources.Load ("main_title_en");
				break;
			case "Japanese":
				ci.texture = (Texture2D)Resources.Load ("main_title_jp");
				break;
			case "Chinese":
				string ch_lang;
				// Unity reports a single "Chinese" language, so the device locale is asked for
				// instead: "zh_CN" picks the simplified title and any other value picks the
				// traditional one.
				ch_lang = UnityToAndroid.getLanguage();
				if(ch_lang == "zh_CN")
				{
					ci.texture = (Texture2D)Resources.Load ("main_title_chs");
				}
				else
				{
					ci.texture = (Texture2D)Resources.Load ("main_title_cht");
				}
				break;
			default:
				ci.texture = (Texture2D)Resources.Load ("main_title_en");
				break;
			}
		}

		Debug.Log ("AsyncOperation mainScene start");
		AsyncOperation mainScene = Application.LoadLevelAsync("DWt1");
		Debug.Log ("AsyncOperation mainScene end");
		yield return mainScene;
	}
}
