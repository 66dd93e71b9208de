/*
 * On OnInit, scales this object's container and translates and sizes its texts.
 */
using UnityEngine;
using iGUI;

public class MainTabScript : MonoBehaviour 
{
	void OnInit()
	{
		iGUIContainer container = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref container);
		MainScript.FontReplace(gameObject);	
	}
}
