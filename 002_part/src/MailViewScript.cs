/*
 * Lists reports in a scroll view of 20 rows built once in OnInit, each a container with a row
 * button, title label, read icon and arrow image. initReportList writes ReportList into the rows
 * in order, hides unused rows and sizes the scroll area. OnClick reads the row index from the
 * clicked button's name, marks that report read, redraws, and requests its contents from the
 * server. The row index, the ReportList index and the number in the button name are the same
 * value, which ties these steps together.
 */
using UnityEngine;
using iGUI;

public class MailViewScript : MonoBehaviour {
	
	public iGUIScrollView		mailList;
	public iGUIButton			TemplateButton;

	public iGUIElement		subObject;
	
	int				mailListType;
	/// <summary>
	/// Rows by index, filled by makeButton and reused by each initReportList.
	/// </summary>
	iGUIContainer[] con = new iGUIContainer[20];
	iGUILabel[] title = new iGUILabel[20];
	iGUIImage[] read = new iGUIImage[20];
	
	void OnInit()
	{
		iGUIContainer container = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref container);

		MainScript.FontReplace(this.gameObject);

		createList();
	}

	void createList()
	{
		mailList.removeAll();
		
		int count = 20;
		for ( int i=0; i<count; i++ )
		{
			makeButton( i );
		}
	
	}

	public void initReportList( bool bRefresh )
	{		
		GameObject go = StateChange.getInst().getCur();
		// If a mail is open, steps back out of it before the list is refreshed.
		if ( go.name.Equals("MailContents") )
		{			
			StateChange.getInst().setBackSub();
		}
		
		for( int loop = 0; loop < UserInfoScript.ReportList.Count; loop++ )
		{
			title[loop].label.text = UserInfoScript.ReportList[loop].title;
			// readFlag 0 shows the unread icon, any other value the read icon.
			read[loop].image = (Texture2D)Resources.Load((UserInfoScript.ReportList[loop].readFlag == 0) ? "icon_mail" : "icon_mail_view");
			
			con[loop].enabled = true;
		}
		
		// Rows from the list's count up to 19 are hidden, so removed reports leave no stale rows.
		for( int loop = UserInfoScript.ReportList.Count; loop < 20; loop++ )
		{
			con[loop].enabled = false;
		}

		// 40 design pixels per row, scaled, so 5 reports at scale 2 give 400.
		mailList.areaHeight = LScr.Get(40.0f * UserInfoScript.ReportList.Count);
		// With bRefresh true the list scrolls back to the top; false keeps the current position.
		if ( bRefresh ) mailList.scrollPosition.y = 0;
		mailList.refreshRect();
		
		font_reset();
	}
	
	void makeButton( int idx ) 
	{
		con[idx] = mailList.addElement<iGUIContainer>();
		// Custom numeric format: index 3 gives "ListItem03".
		con[idx].name = idx.ToString("ListItem00");
		// Each row sits 40 design pixels below the previous one.
		con[idx].setPositionAndSize( LScr.Get(new Rect(0, 40*idx, 320, 40)) );
		
		iGUIButton btn = con[idx].addElement<iGUIButton>();
		btn.setPositionAndSize( LScr.Get(new Rect(0, 0, 320, 40)) );
		btn.style.normal.background = (Texture2D)Resources.Load("record_linebg");
		btn.style.hover.background = btn.style.normal.background;
		btn.style.active.background = (Texture2D)Resources.Load("record_linebg_on");
		// fixedHeight 0 lets the button take its rect's height instead of a fixed style height.
		btn.style.fixedHeight = 0;
		// All rows share the template button's click handler, so OnClick tells rows apart by the
		// button name.
		btn.onClick = TemplateButton.onClick;
		// Index 3 gives "reportitem3" and 12 gives "reportitem12"; OnClick drops the 10 characters
		// of "reportitem" to get the index back.
		btn.name = idx.ToString("reportitem0");

		title[idx] = con[idx].addElement<iGUILabel>();
		title[idx].setPositionAndSize( LScr.Get(new Rect(60, 14, 220, 20)) );
		title[idx].style.font = null;
		title[idx].style.alignment = TextAnchor.MiddleLeft;
		title[idx].layer = 1;
		title[idx].label.text = string.Empty;
		
		read[idx] = con[idx].addElement<iGUIImage>();
		read[idx].setPositionAndSize( LScr.Get(new Rect(15, 8, 33, 26)) );
		read[idx].image = (Texture2D)Resources.Load("icon_mail");
		read[idx].scaleMode = ScaleMode.ScaleToFit;
		read[idx].name = "1";
		read[idx].layer = 1;
		
		iGUIImage arr = con[idx].addElement<iGUIImage>();
		arr.setPositionAndSize( LScr.Get(new Rect(280, 11, 10, 17)) );
		arr.image = null;
		arr.name = "5";
		arr.layer = 1;
	}

	
	public void OnClick(object obj)
	{					
		string name = (string)obj;
		if ( name.Contains("reportitem") )
		{
			int idx = MainScript.ToInt( name.Substring(10, name.Length-10) );
			
			stMailListItem it	= UserInfoScript.ReportList[idx];
			// The item is changed on a local and stored back at the same index, so the list keeps
			// the read flag.
			it.readFlag			= 1;
			UserInfoScript.ReportList[idx] = it;
			
			// Redraws with the read icon while keeping the scroll position.
			initReportList(false);
			
			Packet packet = new Packet(PacketType.CM_REPORTCONTENTS);
			packet.WriteLong(it.id);
			MainScript.net.SendData(packet);			
		}
	}

	public void font_reset()
	{
		float scale = LScr.Scale();
		
		iGUIPanel igui_panel = gameObject.GetComponent<iGUIPanel>();
		if(igui_panel != null) {
			igui_panel.style.font = null; 
			MainScript.SetFont(ref igui_panel.style, 13);
		}		
		
		iGUILabel[] igui_label_list = gameObject.GetComponentsInChildren<iGUILabel>(true);
		for (int i=0; i<igui_label_list.Length; i++) {
			igui_label_list[i].style.font = null;
			MainScript.SetFont(ref igui_label_list[i].style, 13);
		}
		
		iGUITextarea[] igui_textarea_list = gameObject.GetComponentsInChildren<iGUITextarea>(true);
		for (int i=0; i<igui_textarea_list.Length; i++) {
			igui_textarea_list[i].style.font = null;
			MainScript.SetFont(ref igui_textarea_list[i].style, 13);
		}
		
		iGUIButton[] igui_button_list = gameObject.GetComponentsInChildren<iGUIButton>();
		for (int i=0; i<igui_button_list.Length; i++) {
			igui_button_list[i].style.font = null;
			MainScript.SetFont(ref igui_button_list[i].style, 13);
		}    
		
		iGUINumberField[] igui_numeric_list = gameObject.GetComponentsInChildren<iGUINumberField>();
		for (int i=0; i<igui_numeric_list.Length; i++) {
			igui_numeric_list[i].style.font = null;
			MainScript.SetFont(ref igui_numeric_list[i].style, 13);
		}   
	}
}
