/*
 * A single reachable instance, stored in Awake; getInstance returns null before any Awake.
 */
using UnityEngine;
using iGUI;

public class iGUICode_CastleWar : MonoBehaviour {

	[HideInInspector]
	public iGUIRoot root1;

	static iGUICode_CastleWar instance;
	
	void Awake() {
		instance = this;
	}
	
	public static iGUICode_CastleWar getInstance() {
		return instance;
	}
}
