using iGUI;

/// <summary>
/// The element of the top field (Android_Top_field, MainScript.top_field): the container FMNetwork
/// shows again after a login.
/// </summary>
public class top_fieldScript : iGUIContainer
{
}
