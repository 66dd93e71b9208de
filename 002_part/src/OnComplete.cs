/*
 * When acted on, sends OnComplete to the scripts on this component's GameObject.
 */
using UnityEngine;
using iGUI;

/// <summary>
/// on complete.
/// </summary>
public class OnComplete : iGUIAction {
    public OnComplete() {
	}
	
	public override void act(iGUIElement caller) {
		base.SendMessage("OnComplete");
	}
}
