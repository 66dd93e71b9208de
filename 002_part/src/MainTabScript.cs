using UnityEngine;
using iGUI;

public class MainTabScript : MonoBehaviour 
{
	/// <summary>
	/// Scales the tab container to the screen, then applies translation and fonts to its children.
	/// </summary>
	void OnInit()
	{
		iGUIContainer del_object = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref del_object);
		MainScript.FontReplace(gameObject);	
	}
}
