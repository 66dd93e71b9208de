/*
 * Popup that lists recommended players for an alliance invitation and sends the invites. Open runs
 * OnInit on the first call only, disables the state changer and shows the window. init_list fills
 * up to ten rows from the static Match_ally_list and renames each filled row's invite button to
 * that player's name. OnClick treats any name other than close or refresh as a player name, so
 * invites depend on that renaming. Closing re-enables the state changer and, during the
 * conquer-window tutorial step, moves the tutorial on.
 */
using System;
using UnityEngine;
using iGUI;

/// <summary>
/// Widgets of one row in the recommendation list.
/// </summary>
[System.Serializable]
public class RecUI{
	public iGUILabel rank;
	public iGUIImage element;
	public iGUILabel name;
	public iGUILabel score;
	public iGUILabel ally;
	public iGUIButton castle_info_btn;
	public iGUIButton invite_btn;
}

public class RecommandPopupScript : MonoBehaviour {
	
	const int MAXCOUNT_PER_PAGE = 5;
	public RecUI[] uitable;
	int curpage;
	int maxpage;
	
	/// <summary>
	/// Row count used by OnInit and init_list, so uitable needs at least this many entries.
	/// </summary>
	public static readonly int MAX_ALLIANCE = 10;
	public static stGetMatchingAllyInfo[] Match_ally_list;
	public iGUIPanel wnd;
	
	
	public iGUILabel labelrank;
    public iGUILabel labelName;
    public iGUILabel labelScore;
    public iGUILabel labelAlliance;
	public iGUIButton close_btn;
	public iGUIButton refresh_btn;
	
	
	public static iGUIProgressBar touchbox_recommand_close;
	
	/// <summary>
	/// Number of rows filled by the last init_list; refresh_invite_btn uses it.
	/// </summary>
	int indata_count;
	
	
	bool isfirst_open;
		
	private void OnInit()
	{
		labelrank.label.text = Language.Get("Rank");
		labelName.label.text = Language.Get("Name");
		labelScore.label.text = Language.Get("Score");
		labelAlliance.label.text = Language.Get("Alliance");
		close_btn.label.text = Language.Get("Close");
		refresh_btn.label.text = Language.Get("Refresh");
		
		// The checks below run in order, so the highest threshold passed wins, e.g. scale 2.5 sets
		// 25/140, then 35/180, and stops there.
		LScr.scaling(ref wnd);
		if(LScr.Scale() > 1f) {
			wnd.style.padding.top = 25;
			wnd.padding.top = 140;
			wnd.refreshRect();
		}
		if(LScr.Scale() > 2f) {
			wnd.style.padding.top = 35;
			wnd.padding.top = 180;
			wnd.refreshRect();
		}
		
		if(LScr.Scale() > 3f) {
			wnd.style.padding.top = 45;
			wnd.padding.top = 260;
			wnd.refreshRect();
		}
		
		labelrank.style.font = null;
		labelName.style.font = null;
		labelScore.style.font = null;
		labelAlliance.style.font = null;
		close_btn.style.font = null;
		refresh_btn.style.font = null;
		
		for	(int i = 0; i < MAX_ALLIANCE; i++)
		{
			uitable[i].rank.style.font = null;
			uitable[i].name.style.font = null;
			uitable[i].score.style.font = null;
			uitable[i].ally.style.font = null;
		}	
		
	
		MainScript.FontReplace(gameObject);	
		
		
		
		
	}
	
	/// <summary>
	/// count must not exceed the length of Match_ally_list. Rows from count up to MAX_ALLIANCE are
	/// blanked.
	/// </summary>
	public void init_list(int count)
	{
		indata_count = count;		
		for	(int i = 0; i < MAX_ALLIANCE; i++)
		{
			if(i < count) 
			{
				uitable[i].rank.label.text = Match_ally_list[i].rank.ToString();
				uitable[i].name.label.text = Match_ally_list[i].name;
				uitable[i].score.label.text = Match_ally_list[i].score.ToString();
				uitable[i].ally.label.text = Match_ally_list[i].alliancecnt.ToString();
				Debug.Log("name : " + uitable[i].name.label.text + "ally : " + uitable[i].ally.label.text);
				uitable[i].invite_btn.style.font = null;
				uitable[i].invite_btn.label.text = Language.Get("Invite");
				// The button takes the player's name so OnClick can put it in the invite packet
				// and find the button again.
				uitable[i].invite_btn.name = Match_ally_list[i].name;
				uitable[i].invite_btn.setEnabled(true);
			}
			else
			{
				uitable[i].rank.label.text = string.Empty;
				uitable[i].name.label.text = string.Empty;
				uitable[i].score.label.text = string.Empty;
				uitable[i].ally.label.text = string.Empty;
				// Empty rows hide their button; filled rows show it again above.
				uitable[i].invite_btn.setEnabled(false);
			}
		}
		
		// The font is replaced after the texts change, then the window style gets the size-13
		// font.
		MainScript.FontReplace(gameObject);
		
		wnd.style.font = null;
		MainScript.SetFont(ref wnd.style, 13);
		
	}

	
	void Update () {
		
	}
	private void OnClick(object obj)
	{
		string name = (string)obj;
		Debug.Log(name);

		
		if (name.Equals(close_btn.name))
		{
			wnd.enabled = false;
			gameObject.SetActiveRecursively(false);
			StateChange.getInst().setEnable(true);
			
			if(TutorialScript.tutorial_complete == false && TutorialPopupScript.tutorial_step == TutorialPopupScript.TUTORIAL_STEP.TUTORIAL_STEP_CONQUEREWINDOW) {
				GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().tutorial_step_finish = true;
				GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().Open(TutorialPopupScript.tutorial_step);
			}
		} 
		else if (name.Equals(refresh_btn.name))
		{
			// Requests a new list and re-enables the invite buttons on the rows already filled, so
			// players invited before can be invited again.
			Packet pk = new Packet(PacketType.CM_GETMATCHINGALLY);
			MainScript.net.SendData(pk);
			refresh_invite_btn();
		}
		else 
		{
			Packet pk = new Packet(PacketType.CM_INVITEALLY);			
			// The name is written with the castle-name length limit from StrLen.
			pk.WriteString(name, StrLen.MAX_CASTLENAMELEN);
			MainScript.net.SendData(pk);
			
			string msg;
			msg = Language.Get("Invite a friend") + " " + name;
			MsgPopupScript.instance.setMessage(msg);
			// Finds the button by the player's name and disables it, so the same row can't be
			// invited again until refresh or a new list.
			GameObject.Find(name).GetComponent<iGUIButton>().setEnabled(false);
			
		}
	}
	
	/// <summary>
	/// OnInit runs only on the first Open; later calls reuse the window as already set up.
	/// </summary>
	public void Open() {
		
		if(!isfirst_open)
		{
			OnInit();
			isfirst_open = true;
		}		
		StateChange.getInst().setEnable(false);

		wnd.enabled = true;
		
		gameObject.SetActiveRecursively(true);
	}
	
	
	/// <summary>
	/// Only rows below indata_count are touched, so blank rows keep their buttons disabled.
	/// </summary>
	void refresh_invite_btn()
	{
		for	(int i = 0; i < indata_count; i++)
		{
			uitable[i].invite_btn.setEnabled(true);
		}
	}
}
