/*
 * Serves localized strings from tab-separated text assets under Resources/Language/<lang>/. It
 * loads pack on the first Get and mission on the first Get_mission, into separate dictionaries. A
 * key with no entry comes back unchanged as the text. GetLang picks the language once: global_code
 * 0, 2, 3 or 4 forces kr, jp, chs or cht, and any other code follows the system language, with
 * Korean giving kr and everything else en.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Language
{	
	private static Dictionary<string, string> pack		= new Dictionary<string, string>();
	private static Dictionary<string, string> Mission_pack		= new Dictionary<string, string>();
	
	private static Dictionary<string, int> ch;
	private static bool bLoaded = false;
	private static bool bLoaded_mission = false;
	
	public static string lang = string.Empty;
	
	public static	int global_code = 1;
	
	public static string GetLang()
	{
		// A non-empty lang is kept as it is, so a value assigned before the first call bypasses
		// detection.
		if ( lang.Length == 0 ) {    
			string sysLang = Application.systemLanguage.ToString();
			
			Debug.Log ("lang_code : " + sysLang);

			if(global_code == 0) lang = "kr";
            else if(global_code == 2) lang = "jp";
            else if(global_code == 3) lang = "chs";
            else if(global_code == 4) lang = "cht";
            else
            {
				switch ( sysLang ) {
				case "Korean" : lang = "kr"; break;
				case "English" : lang = "en"; break;
					default : lang = "en"; break;
				}
			}
		}
		return lang;
	}
	
	private static void Load()
	{
		Debug.Log ("Loading Language script file");
		Debug.Log ("Loading Languate Bool : " + bLoaded);
		GetLang();

		string fileName = "Language/"+lang+"/pack";		
		TextAsset textasset = Resources.Load(fileName) as TextAsset;
		
		// A missing asset leaves bLoaded false, so each later Get tries to load again and returns
		// keys meanwhile.
		if ( textasset == null ) return;
		// Lines are split on '\r' only; with "\r\n" endings each following line starts with '\n',
		// which Trim removes from the key.
		string []text = textasset.text.Split('\r');

		foreach ( string line in text ) {
			string []kv = line.Split('\t');
			// A line without a tab, such as what follows a final line break, holds no entry.
			if ( kv.Length < 2 ) continue;
			// '$' marks a line break, so "A$B" becomes "A\nB"; the Trim after it also strips a '$'
			// at either end of a value. Text after a second tab is ignored.
			kv[1] = kv[1].Replace('$', '\n');
			
			// A repeated key keeps the later line's value.
			if ( pack.ContainsKey(kv[0].Trim()) ) {
				pack[kv[0].Trim()] = kv[1].Trim();
			}
			else {
				pack.Add(kv[0].Trim(), kv[1].Trim());
			}
			
		}
		
		bLoaded = true;
		Debug.Log ("loading complete");
	}
	
	public static string Get( string key )
	{		
		if ( bLoaded == false ) Load();
		
		if ( pack.ContainsKey(key) ) {
			return pack[key];
		}
		
		return key;
	}
	
	private static void Load_mission()
	{
		Debug.Log ("Loading Mission Language script file");
		Debug.Log ("Loading Mission Languate Bool : " + bLoaded);
		GetLang();
		
		string fileName = "Language/"+lang+"/mission";		
		TextAsset textasset = Resources.Load(fileName) as TextAsset;
		
		if ( textasset == null ) return;
		string []text = textasset.text.Split('\r');
		
		foreach ( string line in text ) {
			string []kv = line.Split('\t');
			// Same line format and rules as Load, for the mission pack.
			if ( kv.Length < 2 ) continue;
			kv[1] = kv[1].Replace('$', '\n');
			
			if ( Mission_pack.ContainsKey(kv[0].Trim()) ) {
				Mission_pack[kv[0].Trim()] = kv[1].Trim();
			}
			else {
				Mission_pack.Add(kv[0].Trim(), kv[1].Trim());
			}
			
		}
		
		bLoaded_mission = true;
		Debug.Log ("loading complete");
	}
	
	public static string Get_mission( string key )
	{		
		if ( bLoaded_mission == false ) Load_mission();
		
		if ( Mission_pack.ContainsKey(key) ) {
			return Mission_pack[key];
		}
		
		return key;
	}
}
