using UnityEngine;
using iGUI;

/// <summary>
/// on init.
/// </summary>
public class OnInit : iGUIAction {
	
	public OnInit() {
	}
	
	/// <summary>
    /// This method is called when element is onInited.
    /// </summary>
    /// <param name="caller">element which call this method.</param>
	public override void act(iGUIElement caller) {
		// This is what calls the OnInit methods of the scripts on this GameObject.
		base.SendMessage("OnInit");
	}
}
