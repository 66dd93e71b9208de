/*
 * Keeps hidden references to a small set of iGUI elements and publishes the component through a
 * static accessor that Awake sets. Its one checkbox handler has an empty body.
 */
using UnityEngine;
using iGUI;
public class iGUICode_test : MonoBehaviour
{
	[HideInInspector]
	public iGUISwitch switch1;
	[HideInInspector]
	public iGUIButton button1;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUITextfield textfield1;
	[HideInInspector]
	public iGUILoadingIndicator loadingIndicator1;
	[HideInInspector]
	public iGUITextarea textarea1;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUICheckboxGroup checkboxGroup1;
	[HideInInspector]
	public iGUIWindow window1;
	[HideInInspector]
	public iGUIPanel panel1;
	[HideInInspector]
	public iGUIProgressBar progressBar1;
	[HideInInspector]
	public iGUIScrollView scrollView1;
	[HideInInspector]
	public iGUIRoot root1;

	/// <summary>
	/// Overwritten by each Awake, so getInstance returns null before any Awake and the most
	/// recently woken instance after that.
	/// </summary>
	static iGUICode_test instance;

	public iGUICode_test ()
	{
	}

	void Awake ()
	{
		instance = this;
	}

	public static iGUICode_test getInstance ()
	{
		return instance;
	}

	public void checkboxGroup1_ValueChange (iGUICheckboxGroup caller)
	{
	}
}
