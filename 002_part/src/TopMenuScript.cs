/*
 * On first init, scales the top menu container, uses an English top background for any language
 * other than "kr", and applies the game font replacement.
 */
using UnityEngine;
using iGUI;

public class TopMenuScript : MonoBehaviour
{
	public iGUIImage bg_top;

	void OnInit()
	{
		iGUIContainer con = (gameObject.GetComponent<iGUIContainer>());
		LScr.scaling(ref con);
		
		if(Language.GetLang () != "kr")
			bg_top.image = (Texture2D)Resources.Load ("bg_top_eng");
		
		MainScript.FontReplace(gameObject);
	}
}
