/*
 * Shows a paged tutorial text popup for the current step and moves to the next step once the
 * closing text has been read. Open builds the title and the first page. OnClick pages through
 * localized keys until a lookup returns its own key, then closes the popup; for a finished step,
 * next_step saves the new step and opens it. While the popup is shown, StateChange is disabled,
 * which also pauses TutorialScript's per-frame checks.
 */
using UnityEngine;
using iGUI;

public class TutorialPopupScript : MonoBehaviour 
{
	public iGUIPanel wnd;
	public iGUIScrollView sv;
	public iGUIButton okBtn;
	public iGUILabel lbl_title;
	
	bool recalcRect;
	// 어떤 튜토리얼인지
	public static int tutorial_step;
	// Steps compared by name; 9 is the alliance window step of TutorialScript.
	public static class TUTORIAL_STEP {
		public const int TUTORIAL_STEP_CONQUEREWINDOW = 9;
	}
	// 시작설명 다 했는지
	public bool tutorial_step_finish;
	
	// 바로가기 존재여부
	public bool explore_imme;
	public bool add_desc = false;
	public int desc_count;
	
	public string tutorial_desc;
	
	private int typeKind;
void OnInit()
{
        wnd.setEnabled(false);
	
	// Shared static step, restored from player prefs; TutorialScript switches on this value every
	// frame.
	tutorial_step = PlayerPrefs.GetInt("Tutorial_step");
	
	lbl_title.style.font = null;
	LScr.scaling(ref wnd);
	MainScript.FontReplace(this.gameObject);
}
void OnClick(object obj)
{
	desc_count++;
	string name = (string)obj;
	
	if(!tutorial_step_finish)
	{
		// Keys follow t{kind+1}start{n} or t{kind+1}end{n}. For example, typeKind 0 after the
		// second click gives "t1start2".
		tutorial_desc = "t" + (typeKind+1) + "start" + desc_count;
	}
	else
	{
		tutorial_desc = "t" + (typeKind+1) + "end" + desc_count;
	}
	
	// A lookup that returns its own key unchanged means there are no more pages, so the sequence
	// ends here.
	if(tutorial_desc == Language.Get(tutorial_desc))
	{
		StateChange.getInst().setEnable(true);
		wnd.setEnabled(false);
		
		if(tutorial_step_finish && !TutorialScript.tutorial_complete) //튜토리얼을 다 받지 않은경우
		{
			next_step();
		}	
	}
	else
		next_desc(tutorial_desc);
}

public void Open(int kind)
{
	typeKind = kind;
	sv.removeAll();
	
	// title
	if(tutorial_step == 10 && tutorial_step_finish)
		lbl_title.label.text = Language.Get("tsuccess");
	else
		lbl_title.label.text = Language.Get("t" + (kind+1) + "title");
	
	if(!tutorial_step_finish)
	{
		setScrollView(Language.Get("t" + (kind+1) + "start" + desc_count));
	}
	else
	{
		// End text always restarts at page 0, while start text continues from the current
		// desc_count.
		desc_count = 0;
		setScrollView(Language.Get("t" + (kind+1) + "end" + desc_count));
	}
	
	StateChange.getInst().setEnable(false);
	wnd.setEnabled(true);
}

private void setScrollView(string desc)
{
	lbl_title.style.font = null;
	MainScript.SetFont(ref lbl_title.style, 16);
	
	float height = LScr.Get(10f);
	iGUITextarea lbl = sv.addElement<iGUITextarea>();
	lbl.setPositionAndSize(LScr.Get(new Rect(0, 0, 220, 200)));
	lbl.value = desc;
	lbl.style.normal.background = null;
	lbl.labelWidth = 0;
	lbl.readOnly = true;
	lbl.style.normal.textColor = new Color(0, 0, 0);
	lbl.style.font = null;	MainScript.SetFont(ref lbl.style, 16);
	lbl.labelStyle.font = null;
	lbl.style.alignment = TextAnchor.UpperLeft;
	GUIContent gc = new GUIContent(lbl.value);
	// Fits the text area's height to its text at the fixed width, so the scroll area becomes 10
	// scaled units, plus the text height, plus another 10.
	lbl.positionAndSize.height = lbl.style.CalcHeight(gc, lbl.positionAndSize.width);
	height += lbl.positionAndSize.height + LScr.Get(10f);
	
	sv.isLocked = true;
	sv.areaHeight = height;
	sv.refreshRect();
	
	lbl.style.font = null;	MainScript.SetFont(ref lbl.style, 16);  
}

void next_step()
{
	wnd.setEnabled(false);
	
	tutorial_step_finish = false;
	desc_count = 0;
	tutorial_step++;
	
	PlayerPrefs.SetInt("Tutorial_step", tutorial_step);
	
	Open(tutorial_step);
}
void next_desc(string key)
{
	sv.removeAll();
	
	setScrollView(Language.Get(key));
}
}
