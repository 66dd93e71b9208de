using UnityEngine;
using iGUI;

/// <summary>
/// on enable.
/// </summary>
public class OnEnable : iGUIAction {
	
	public OnEnable() {
	}
	
	/// <summary>
    /// This method is called when element is enableed.
    /// </summary>
    /// <param name="caller">element which call this method.</param>
	public override void act(iGUIElement caller) {
		// Forwards to this action's own GameObject, not to the caller element.
		base.SendMessage("OnEnable");
	}
}
