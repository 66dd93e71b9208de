using UnityEngine;
using iGUI;

/// <summary>
/// on disable.
/// </summary>
public class OnDisable : iGUIAction {
	
	public OnDisable() {
	}
	
	/// <summary>
    /// This method is called when element is disabled.
    /// </summary>
    /// <param name="caller">element which call this method.</param>
	public override void act(iGUIElement caller) {
		// Forwards to this action's own GameObject, not to the caller element.
		base.SendMessage("OnDisable");
	}
}
