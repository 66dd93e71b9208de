/*
 * Relays an iGUI action to comp's GameObject scripts, calling OnValueChange with the changed
 * element's name as argument.
 */
using UnityEngine;
using iGUI;

/// <summary>
/// on value change script.
/// </summary>
public class OnValueChangeScript : iGUIAction {
    public iGUIElement comp;
	public override void init(iGUIElement caller) {
		base.init(caller);
	}
	
	public override void act(iGUIElement caller) {
		MonoBehaviour mono = (MonoBehaviour)comp.GetComponent(typeof(MonoBehaviour));
		mono.SendMessage("OnValueChange",caller.name);
	}
}
