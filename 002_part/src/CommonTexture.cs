/*
 * Keeps a shared static cache of textures keyed by resource name. Load fills it in bulk from
 * Resources, and Create runs Load after waiting for the end of the frame. Get serves any name from
 * the cache, loading and storing it on a miss, so callers can ask for names Load never added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommonTexture : MonoBehaviour
{
	public static Dictionary<string, Texture2D> res = new Dictionary<string, Texture2D>();
	
	void Awake()
	{
		
	}
	
	IEnumerator Create()
	{
		yield return new WaitForEndOfFrame();
		
		Load();
	}
	
	void Load()
	{
		// Dictionary.Add throws on an existing key, so Load can run only once, and only before Get
		// has cached any of these names.
		res.Add ("thumb_elemental_1", (Texture2D)Resources.Load("thumb_elemental_1"));
		res.Add ("thumb_elemental_2", (Texture2D)Resources.Load("thumb_elemental_2"));
		res.Add ("thumb_elemental_3", (Texture2D)Resources.Load("thumb_elemental_3"));
		res.Add ("thumb_elemental_4", (Texture2D)Resources.Load("thumb_elemental_4"));
		res.Add ("star_s_1", (Texture2D)Resources.Load("star_s_1"));
		res.Add ("star_s_2", (Texture2D)Resources.Load("star_s_2"));
		res.Add ("star_s_3", (Texture2D)Resources.Load("star_s_3"));
		res.Add ("star_s_4", (Texture2D)Resources.Load("star_s_4"));
		res.Add ("star_s_5", (Texture2D)Resources.Load("star_s_5"));

		
		// Formatting the 1-based index fills the "00" placeholder, so 1 becomes the key "mon_01"
		// loaded from "monster/mon_01", and 89 becomes "mon_89".
		for(int i=0; i < 89; i++)
			res.Add ((i+1).ToString("mon_00"), (Texture2D)Resources.Load((i+1).ToString("monster/mon_00")));
		for(int i=0; i < 18; i++)
		{
			res.Add ((i+1).ToString("hero_s_00"), (Texture2D)Resources.Load((i+1).ToString("hero/hero_s_00")));
			res.Add ((i+1).ToString("hero_00"), (Texture2D)Resources.Load((i+1).ToString("hero/hero_00")));
		}

		for(int i=0; i < BuildViewScript.MAX_BUILDING; i++)
			res.Add ((i+1).ToString("build_00"), (Texture2D)Resources.Load((i+1).ToString("build_00")));

		
		res.Add ("bg_list", (Texture2D)Resources.Load("bg_list"));
		res.Add ("bg_list_on", (Texture2D)Resources.Load("bg_list_on"));
		
		res.Add ("server_linebg", (Texture2D)Resources.Load("server_linebg"));
		
		
		res.Add ("battle_lose", (Texture2D)Resources.Load("battle_lose"));
		res.Add ("battle_win", (Texture2D)Resources.Load("battle_win"));
		
		
		res.Add ("redTex", (Texture2D)Resources.Load("redTex"));
		res.Add ("blackTex", (Texture2D)Resources.Load("blackTex"));

		
		res.Add("btn_s_brown_off", (Texture2D)Resources.Load("btn_s_brown_off"));
		res.Add("btn_s_brown_on", (Texture2D)Resources.Load("btn_s_brown_on"));


	}
	
	public static Texture2D Get(string name)
	{
		if(res.ContainsKey(name))
		{
			return res[name];
		}
		else
		{
			// A missing resource loads as null and that null is cached, so later calls return null
			// without trying to load it again.
			res.Add (name, (Texture2D)Resources.Load(name));
			return res[name];
		}
	}
}
