/*
 * Forwards this slider's action as an OnModifySlider message to its own GameObject and every
 * ancestor.
 */
using UnityEngine;
using iGUI;

public class SliderHorzScript : iGUIAction
{
	public override void act(iGUIElement caller)
	{
		SendMessageUpwards("OnModifySlider");
	}
}
