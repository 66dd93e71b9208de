/*
 * A custom container that draws a box behind its child items, using a copy of the "panel" style
 * taken at creation.
 */
using UnityEngine;
using iGUI;

public class iGUIMyContainer : iGUICustomContainer {

    /// <summary>
    /// This hides the base style field, so the copy set in onCreate is the one beforeDrawItems
    /// uses.
    /// </summary>
    public new GUIStyle style;

    public override void onCreate()
    {
        base.onCreate();

        style = iGUIElement.getCopyStyle("panel", "window");
    }

    protected override void beforeInitItems()
    {
    }

    protected override void afterInitItems()
    {
    }

    protected override void beforeDrawItems()
    {
        GUI.Box(rect, label, style);
    }

    protected override void afterDrawItems()
    {
    }
}
