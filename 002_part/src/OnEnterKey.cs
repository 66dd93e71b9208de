using UnityEngine;
using iGUI;

/// <summary>
/// on enter key script.
/// </summary>
public class OnEnterKey : iGUIAction {
    public iGUIElement t;
     /// <summary>
    /// This method is called on the enter key.
    /// </summary>
    /// <param name="caller">element which call this method. </param>
	public override void act(iGUIElement caller) {
		// Handlers tell elements apart by name, since only caller.name is passed along with
		// OnEnterKey.
		MonoBehaviour mono = (MonoBehaviour)t.GetComponent(typeof(MonoBehaviour));
		mono.SendMessage("OnEnterKey",caller.name);
	}
}
