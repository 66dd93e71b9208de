/*
 * Relays an iGUI action to comp's GameObject scripts, calling OnClick with the caller's name as
 * argument.
 */
using UnityEngine;
using iGUI;

/// <summary>
/// on click script.
/// </summary>
public class OnClickScript : iGUIAction {
    public iGUIElement comp;
	public override void init(iGUIElement caller) {
		base.init(caller);
	}
	
	public override void act(iGUIElement caller) {
		MonoBehaviour mono = (MonoBehaviour)comp.GetComponent(typeof(MonoBehaviour));
		mono.SendMessage("OnClick",caller.name);
	}
}
