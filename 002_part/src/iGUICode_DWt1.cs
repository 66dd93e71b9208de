/*
 * Holds references to a large set of iGUI elements (buttons, labels, images, containers, panels,
 * windows, scroll views, text fields, sliders and others) and exposes the component through a
 * static accessor. Awake stores the component in a static field so other code can reach it through
 * getInstance. Start, which Unity runs after Awake, passes container2's GameObject to
 * StateChange.getInst().pushCur. container2 is the only element field the class reads; every other
 * field is kept but not touched here. The event handlers take the element that raised the event
 * and have empty bodies, so clicks and mouse-overs on those elements change no state in this
 * class.
 */
using UnityEngine;
using iGUI;
public class iGUICode_DWt1 : MonoBehaviour
{
	/// <summary>
	/// Every element field is public so Unity can serialize it, and HideInInspector keeps it out of
	/// the Inspector. No code in this class assigns these fields, so each holds whatever the scene
	/// serialized into it, or null.
	/// </summary>
	[HideInInspector]
	public iGUIIntHorizontalSlider intHorizontalSlider2;
	[HideInInspector]
	public iGUIImage image61;
	[HideInInspector]
	public iGUIImage image60;
	[HideInInspector]
	public iGUIImage image59;
	[HideInInspector]
	public iGUILabel label59;
	[HideInInspector]
	public iGUILabel label58;
	[HideInInspector]
	public iGUIButton button74;
	[HideInInspector]
	public iGUIButton button73;
	[HideInInspector]
	public iGUIImage image58;
	[HideInInspector]
	public iGUIImage image57;
	[HideInInspector]
	public iGUIButton button72;
	[HideInInspector]
	public iGUILabel label57;
	[HideInInspector]
	public iGUILabel label56;
	[HideInInspector]
	public iGUILabel label55;
	[HideInInspector]
	public iGUIButton button71;
	[HideInInspector]
	public iGUIButton button70;
	[HideInInspector]
	public iGUILabel label54;
	[HideInInspector]
	public iGUILabel label53;
	[HideInInspector]
	public iGUIButton button69;
	[HideInInspector]
	public iGUIButton button68;
	[HideInInspector]
	public iGUIButton button67;
	[HideInInspector]
	public iGUILabel label52;
	[HideInInspector]
	public iGUIButton button66;
	[HideInInspector]
	public iGUIButton button65;
	[HideInInspector]
	public iGUIButton button64;
	[HideInInspector]
	public iGUILabel label51;
	[HideInInspector]
	public iGUIButton button63;
	[HideInInspector]
	public iGUILabel label50;
	[HideInInspector]
	public iGUIButton button62;
	[HideInInspector]
	public iGUIButton button61;
	[HideInInspector]
	public iGUILabel label49;
	[HideInInspector]
	public iGUIImage image56;
	[HideInInspector]
	public iGUIImage image55;
	[HideInInspector]
	public iGUIContainer container29;
	[HideInInspector]
	public iGUIPanel panel5;
	[HideInInspector]
	public iGUIButton button60;
	[HideInInspector]
	public iGUITextarea textarea16;
	[HideInInspector]
	public iGUIScrollView scrollView19;
	[HideInInspector]
	public iGUIButton button59;
	[HideInInspector]
	public iGUILabel label48;
	[HideInInspector]
	public iGUILabel label47;
	[HideInInspector]
	public iGUIButton button58;
	[HideInInspector]
	public iGUIScrollView scrollView18;
	[HideInInspector]
	public iGUITextarea textarea15;
	[HideInInspector]
	public iGUIButton button57;
	[HideInInspector]
	public iGUIContainer container28;
	[HideInInspector]
	public iGUITabPanel tabPanel1;
	[HideInInspector]
	public iGUIProgressBar progressBar4;
	[HideInInspector]
	public iGUIScrollView scrollView17;
	[HideInInspector]
	public iGUIPasswordField passwordField1;
	[HideInInspector]
	public iGUIImage image25;
	[HideInInspector]
	public iGUIProgressBar progressBar3;
	[HideInInspector]
	public iGUIButton button56;
	[HideInInspector]
	public iGUIPanel panel4;
	[HideInInspector]
	public iGUISlidePanel slidePanel1;
	[HideInInspector]
	public iGUIImage image54;
	[HideInInspector]
	public iGUILabel label10;
	[HideInInspector]
	public iGUIContainer container27;
	[HideInInspector]
	public iGUIImage image53;
	[HideInInspector]
	public iGUIImage image52;
	[HideInInspector]
	public iGUIPanel panel3;
	[HideInInspector]
	public iGUIImage image51;
	[HideInInspector]
	public iGUIScrollView scrollView16;
	[HideInInspector]
	public iGUIImage image50;
	[HideInInspector]
	public iGUIScrollView scrollView15;
	[HideInInspector]
	public iGUIProgressBar progressBar1;
	[HideInInspector]
	public iGUIScrollView scrollView14;
	[HideInInspector]
	public iGUITextfield textfield2;
	[HideInInspector]
	public iGUINumberField numberField3;
	[HideInInspector]
	public iGUIImage image37;
	[HideInInspector]
	public iGUIContainer container17;
	[HideInInspector]
	public iGUIImage image6;
	[HideInInspector]
	public iGUIButton button47;
	[HideInInspector]
	public iGUIContainer container26;
	[HideInInspector]
	public iGUIContainer container25;
	[HideInInspector]
	public iGUIButton button42;
	[HideInInspector]
	public iGUIImage image49;
	[HideInInspector]
	public iGUILabel label46;
	[HideInInspector]
	public iGUITextarea textarea14;
	[HideInInspector]
	public iGUIImage image48;
	[HideInInspector]
	public iGUITextarea textarea13;
	[HideInInspector]
	public iGUILabel label45;
	[HideInInspector]
	public iGUIScrollView scrollView13;
	[HideInInspector]
	public iGUIContainer container24;
	[HideInInspector]
	public iGUILabel label44;
	[HideInInspector]
	public iGUILabel label43;
	[HideInInspector]
	public iGUITextarea textarea12;
	[HideInInspector]
	public iGUIContainer container23;
	[HideInInspector]
	public iGUIButton button43;
	[HideInInspector]
	public iGUIContainer container22;
	[HideInInspector]
	public iGUIScrollView scrollView12;
	[HideInInspector]
	public iGUITextarea textarea11;
	[HideInInspector]
	public iGUITextarea textarea10;
	[HideInInspector]
	public iGUIImage image47;
	[HideInInspector]
	public iGUIImage image32;
	[HideInInspector]
	public iGUILabel label42;
	[HideInInspector]
	public iGUILabel label36;
	[HideInInspector]
	public iGUIImage image31;
	[HideInInspector]
	public iGUIButton button55;
	[HideInInspector]
	public iGUITextarea textarea9;
	[HideInInspector]
	public iGUIButton button54;
	[HideInInspector]
	public iGUIButton button53;
	[HideInInspector]
	public iGUICheckboxGroup checkboxGroup1;
	[HideInInspector]
	public iGUISwitch switch1;
	[HideInInspector]
	public iGUILabel label3;
	[HideInInspector]
	public iGUIScrollView scrollView11;
	[HideInInspector]
	public iGUILabel label2;
	[HideInInspector]
	public iGUIImage image46;
	[HideInInspector]
	public iGUIImage image45;
	[HideInInspector]
	public iGUIContainer container21;
	[HideInInspector]
	public iGUIImage image44;
	[HideInInspector]
	public iGUIImage image38;
	[HideInInspector]
	public iGUIImage image35;
	[HideInInspector]
	public iGUIImage image34;
	[HideInInspector]
	public iGUIImage image22;
	[HideInInspector]
	public iGUIImage image17;
	[HideInInspector]
	public iGUIImage image9;
	[HideInInspector]
	public iGUILabel label35;
	[HideInInspector]
	public iGUITextarea textarea5;
	[HideInInspector]
	public iGUIButton button45;
	[HideInInspector]
	public iGUILabel label34;
	[HideInInspector]
	public iGUIImage image14;
	[HideInInspector]
	public iGUILabel label16;
	[HideInInspector]
	public iGUITextarea textarea4;
	[HideInInspector]
	public iGUIScrollView scrollView10;
	[HideInInspector]
	public iGUIButton button41;
	[HideInInspector]
	public iGUILabel label15;
	[HideInInspector]
	public iGUIDropDownList dropDownList1;
	[HideInInspector]
	public iGUINumberField numberField2;
	[HideInInspector]
	public iGUIContainer container20;
	[HideInInspector]
	public iGUIButton button33;
	[HideInInspector]
	public iGUIButton button32;
	[HideInInspector]
	public iGUIScrollView scrollView9;
	[HideInInspector]
	public iGUIImage image16;
	[HideInInspector]
	public iGUIScrollView scrollView8;
	[HideInInspector]
	public iGUIButton button52;
	[HideInInspector]
	public iGUILabel label41;
	[HideInInspector]
	public iGUIImage image43;
	[HideInInspector]
	public iGUIImage image42;
	[HideInInspector]
	public iGUIButton button51;
	[HideInInspector]
	public iGUITextfield textfield3;
	[HideInInspector]
	public iGUITextarea textarea8;
	[HideInInspector]
	public iGUILabel label40;
	[HideInInspector]
	public iGUIProgressBar progressBar2;
	[HideInInspector]
	public iGUILabel label39;
	[HideInInspector]
	public iGUILabel label38;
	[HideInInspector]
	public iGUIButton button50;
	[HideInInspector]
	public iGUIImage image41;
	[HideInInspector]
	public iGUIContainer container19;
	[HideInInspector]
	public iGUIPanel panel2;
	[HideInInspector]
	public iGUIImage image40;
	[HideInInspector]
	public iGUITextarea textarea7;
	[HideInInspector]
	public iGUIButton button49;
	[HideInInspector]
	public iGUIWindow window2;
	[HideInInspector]
	public iGUIImage image39;
	[HideInInspector]
	public iGUIButton button48;
	[HideInInspector]
	public iGUILabel label37;
	[HideInInspector]
	public iGUIContainer container18;
	[HideInInspector]
	public iGUIScrollView scrollView5;
	[HideInInspector]
	public iGUIIntHorizontalSlider intHorizontalSlider1;
	[HideInInspector]
	public iGUIImage image33;
	[HideInInspector]
	public iGUISwitch switch2;
	[HideInInspector]
	public iGUIButton button44;
	[HideInInspector]
	public iGUIScrollView scrollView4;
	[HideInInspector]
	public iGUILabel label33;
	[HideInInspector]
	public iGUILabel label32;
	[HideInInspector]
	public iGUIContainer container15;
	[HideInInspector]
	public iGUIContainer container14;
	[HideInInspector]
	public iGUIImage image30;
	[HideInInspector]
	public iGUITextarea textarea3;
	[HideInInspector]
	public iGUIImage image29;
	[HideInInspector]
	public iGUIImage image28;
	[HideInInspector]
	public iGUILabel label31;
	[HideInInspector]
	public iGUITextarea textarea2;
	[HideInInspector]
	public iGUIButton button40;
	[HideInInspector]
	public iGUIWindow window1;
	[HideInInspector]
	public iGUIButton button39;
	[HideInInspector]
	public iGUILabel label30;
	[HideInInspector]
	public iGUITextfield textfield1;
	[HideInInspector]
	public iGUIImage image27;
	[HideInInspector]
	public iGUIImage image26;
	[HideInInspector]
	public iGUILoadingIndicator loadingIndicator1;
	[HideInInspector]
	public iGUIButton button38;
	[HideInInspector]
	public iGUILabel label29;
	[HideInInspector]
	public iGUILabel label28;
	[HideInInspector]
	public iGUILabel label27;
	[HideInInspector]
	public iGUILabel label26;
	[HideInInspector]
	public iGUILabel label25;
	[HideInInspector]
	public iGUIImage image24;
	[HideInInspector]
	public iGUIContainer container13;
	[HideInInspector]
	public iGUILabel label24;
	[HideInInspector]
	public iGUIButton button37;
	[HideInInspector]
	public iGUIButton button36;
	[HideInInspector]
	public iGUIContainer container12;
	[HideInInspector]
	public iGUIContainer container11;
	[HideInInspector]
	public iGUIButton button35;
	[HideInInspector]
	public iGUIImage image23;
	[HideInInspector]
	public iGUILabel label23;
	[HideInInspector]
	public iGUILabel label22;
	[HideInInspector]
	public iGUILabel label21;
	[HideInInspector]
	public iGUILabel label20;
	[HideInInspector]
	public iGUILabel label19;
	[HideInInspector]
	public iGUIImage image21;
	[HideInInspector]
	public iGUILabel label18;
	[HideInInspector]
	public iGUIButton button34;
	[HideInInspector]
	public iGUIImage image20;
	[HideInInspector]
	public iGUILabel label17;
	[HideInInspector]
	public iGUIImage image19;
	[HideInInspector]
	public iGUIContainer container10;
	[HideInInspector]
	public iGUIImage image18;
	[HideInInspector]
	public iGUIImage image15;
	[HideInInspector]
	public iGUILabel label14;
	[HideInInspector]
	public iGUIContainer container9;
	[HideInInspector]
	public iGUIButton button31;
	[HideInInspector]
	public iGUILabel label13;
	[HideInInspector]
	public iGUIImage image13;
	[HideInInspector]
	public iGUIImage image12;
	[HideInInspector]
	public iGUIContainer container8;
	[HideInInspector]
	public iGUIButton button30;
	[HideInInspector]
	public iGUIImage image11;
	[HideInInspector]
	public iGUILabel label12;
	[HideInInspector]
	public iGUIScrollView scrollView3;
	[HideInInspector]
	public iGUIContainer container7;
	[HideInInspector]
	public iGUIImage image10;
	[HideInInspector]
	public iGUILabel label11;
	[HideInInspector]
	public iGUIImage image8;
	[HideInInspector]
	public iGUIButton button29;
	[HideInInspector]
	public iGUIButton button28;
	[HideInInspector]
	public iGUIButton button27;
	[HideInInspector]
	public iGUIButton button26;
	[HideInInspector]
	public iGUIButton button25;
	[HideInInspector]
	public iGUIButton button24;
	[HideInInspector]
	public iGUIButton button23;
	[HideInInspector]
	public iGUIButton button22;
	[HideInInspector]
	public iGUIButton button21;
	[HideInInspector]
	public iGUIImage image7;
	[HideInInspector]
	public iGUIContainer container6;
	[HideInInspector]
	public iGUINumberField numberField1;
	[HideInInspector]
	public iGUILabel label9;
	[HideInInspector]
	public iGUILabel label8;
	[HideInInspector]
	public iGUILabel label7;
	[HideInInspector]
	public iGUIButton button20;
	[HideInInspector]
	public iGUILabel label6;
	[HideInInspector]
	public iGUIPanel panel1;
	[HideInInspector]
	public iGUILabel label5;
	[HideInInspector]
	public iGUILabel label4;
	[HideInInspector]
	public iGUIButton button19;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIImage image5;
	[HideInInspector]
	public iGUIContainer container5;
	[HideInInspector]
	public iGUITextarea textarea1;
	[HideInInspector]
	public iGUIImage image4;
	[HideInInspector]
	public iGUIButton button18;
	[HideInInspector]
	public iGUIImage image3;
	[HideInInspector]
	public iGUIScrollView scrollView2;
	[HideInInspector]
	public iGUIContainer container4;
	[HideInInspector]
	public iGUIButton button17;
	[HideInInspector]
	public iGUIButton button16;
	[HideInInspector]
	public iGUIButton button15;
	[HideInInspector]
	public iGUIButton button14;
	[HideInInspector]
	public iGUIButton button13;
	[HideInInspector]
	public iGUIScrollView scrollView1;
	[HideInInspector]
	public iGUIButton button12;
	[HideInInspector]
	public iGUIButton button11;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIContainer container3;
	[HideInInspector]
	public iGUIButton button10;
	[HideInInspector]
	public iGUIButton button9;
	[HideInInspector]
	public iGUIButton button8;
	[HideInInspector]
	public iGUIButton button7;
	[HideInInspector]
	public iGUIButton button6;
	/// <summary>
	/// Start dereferences container2, so it must be non-null when Start runs; otherwise a
	/// NullReferenceException ends Start before pushCur is called.
	/// </summary>
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUIButton button5;
	[HideInInspector]
	public iGUIButton button4;
	[HideInInspector]
	public iGUIButton button3;
	[HideInInspector]
	public iGUIButton button2;
	[HideInInspector]
	public iGUIButton button1;
	[HideInInspector]
	public iGUIContainer container1;
	/// <summary>
	/// image1 is one of the elements with a click handler below, image1_Click, whose body is empty.
	/// </summary>
	[HideInInspector]
	public iGUIImage image1;
	/// <summary>
	/// root1 is stored but never read by this class.
	/// </summary>
	[HideInInspector]
	public iGUIRoot root1;

	/// <summary>
	/// This is a single static slot shared by every instance of the component. It is null until
	/// some Awake runs, and each later Awake overwrites it.
	/// </summary>
	static iGUICode_DWt1 instance;

	/// <summary>
	/// Unity creates MonoBehaviour components itself, so this empty constructor does no setup;
	/// initialisation lives in Awake and Start.
	/// </summary>
	public iGUICode_DWt1 ()
	{
	}

	/// <summary>
	/// Unity runs Awake once, before this component's Start. Code that runs after this point gets
	/// this component from getInstance.
	/// </summary>
	void Awake ()
	{
		// The assignment is unconditional. If two components of this type wake, the second
		// replaces the first in instance; the first is not rejected or destroyed.
		instance = this;
	}

	/// <summary>
	/// Start runs once, after Awake and before the component's first frame update. It passes the
	/// container's GameObject, not the iGUIContainer component, to pushCur.
	/// </summary>
	void Start ()
	{
		// StateChange.getInst() is evaluated first, and then container2.gameObject is read as the
		// argument. With container2 null, getInst has already been called but pushCur never runs.
		// A null return from getInst would also throw here.
		StateChange.getInst().pushCur(this.container2.gameObject);
	}

	/// <summary>
	/// Returns the static field as it stands: null before any Awake, and otherwise the instance
	/// whose Awake ran most recently.
	/// </summary>
	public static iGUICode_DWt1 getInstance ()
	{
		return instance;
	}

	/// <summary>
	/// Mouse-over handler named for panel2. It receives the hovered panel as caller and has an
	/// empty body, so hovering changes nothing in this class.
	/// </summary>
	public void panel2_MouseOver (iGUIPanel caller)
	{
	}

	/// <summary>
	/// Receives the hovered container11 as caller. The body is empty, so the hover has no effect
	/// through this class.
	/// </summary>
	public void container11_MouseOver (iGUIContainer caller)
	{
	}

	/// <summary>
	/// Click handler named for button7. It ignores its caller and has no body, so a click reaches
	/// no state here.
	/// </summary>
	public void button7_Click (iGUIButton caller)
	{
	}

	/// <summary>
	/// Same shape as the other mouse-over handlers: it accepts the container18 caller and does
	/// nothing with it.
	/// </summary>
	public void container18_MouseOver (iGUIContainer caller)
	{
	}

	/// <summary>
	/// Click handler for image15. It is empty, so clicking that image runs no code here.
	/// </summary>
	public void image15_Click (iGUIImage caller)
	{
	}

	/// <summary>
	/// Click handler for image1, also empty; it neither reads nor changes any field.
	/// </summary>
	public void image1_Click (iGUIImage caller)
	{
	}

	/// <summary>
	/// Mouse-over handler for panel1, with an empty body and an unused caller.
	/// </summary>
	public void panel1_MouseOver (iGUIPanel caller)
	{
	}

	/// <summary>
	/// Receives scrollView15 when it is hovered and leaves every field unchanged.
	/// </summary>
	public void scrollView15_MouseOver (iGUIScrollView caller)
	{
	}

	/// <summary>
	/// Click handler named for button54. Its caller parameter is unused and the body is empty.
	/// </summary>
	public void button54_Click (iGUIButton caller)
	{
	}

	/// <summary>
	/// Mouse-over handler for scrollView10, empty like the other handlers.
	/// </summary>
	public void scrollView10_MouseOver (iGUIScrollView caller)
	{
	}

	/// <summary>
	/// Last of the event handlers, for container4. Hovering it changes no state because the body is
	/// empty.
	/// </summary>
	public void container4_MouseOver (iGUIContainer caller)
	{
	}
}
