/*
 * Shows one mail or report. SetContents fills sender, body and received date and sets recalcRect,
 * and the next OnGUI measures the body with its style and resizes the scroll area to fit. OnClick
 * either returns to the list, refreshing it and going back one sub-state, or, for a mail from a
 * player, asks the server for the sender's castle info. Start places the panel inside mailView's
 * rect and scales the text area's width from design to screen pixels.
 */
using System;
using UnityEngine;
using iGUI;

public class MailContentsScript : MonoBehaviour
{
	public	iGUIContainer		mailView;
	
	public	iGUILabel			recvDate;
	public	iGUILabel			sender;
	
	public	iGUIScrollView		contentsList;
	public	iGUITextarea		contents;
	public	iGUIButton			cancelBtn;
	
	private stMailContents mc;

	public 	iGUIContainer		mailListView;

	private bool recalcRect = false;

	public MailViewScript mailv_script;

	// Use this for initialization
	void Start ()
	{
		iGUIContainer container = gameObject.GetComponent<iGUIContainer>();
		
		LScr.scaling(mailView.rect, ref container.rect);
		container.refreshRect();
		contents.positionAndSize.width = LScr.Get(contents.positionAndSize.width);        
	}
	
	void OnGUI()
	{
		// The resize runs in OnGUI once per SetContents; recalcRect is cleared afterwards, so
		// later frames skip it.
		if ( recalcRect ) {
			font_reset ();
			Debug.Log ("contents.style.fontSize : " + contents.style.fontSize);

			GUIContent Tsize = new GUIContent(contents.value);
			// Height of the body wrapped at the text area's width; areaHeight becomes that height
			// as a multiple of the scroll view's height, so 600 pixels in a 300-pixel view gives
			// 2.
			contents.positionAndSize.height = contents.style.CalcHeight(Tsize, contents.positionAndSize.width);
			contentsList.areaHeight = contents.positionAndSize.height / contentsList.rect.height;
			Debug.Log ("contentsList.areaHeight : " + contentsList.areaHeight);
			Debug.Log ("OnGUI() : " + contentsList.areaHeight  );
			contentsList.refreshRect();   
			recalcRect = false;

			font_reset ();
			Debug.Log ("contents.style.fontSize : " + contents.style.fontSize);
		}
	}
	
	public void SetContents( stMailContents mail )
	{
		mc = mail;
		// A senderid of 0 or below marks a system mail.
		sender.label.text = (mc.senderid > 0) ? mail.sender : "System";
		contents.value = mail.contents;		
		string[] arr = mail.contents.Split('\n');
		// First estimate of 0.07 per line, so 3 lines give 0.21; OnGUI replaces it with the
		// measured value.
		contentsList.areaHeight = 0;
		foreach ( string s in arr )
		{
			contentsList.areaHeight += 0.07f;
		}
		
		stMailListItem item = new stMailListItem();
		// kind 0 looks the id up in MailList and any other kind in ReportList, to read its
		// received date.
		if ( mail.kind == 0 ) {
			item = UserInfoScript.MailList.Find( i => i.id == mail.id );
		}
		else {
			item = UserInfoScript.ReportList.Find( i => i.id == mail.id );
		}
		
		recvDate.label.text = item.recvDate;
		
		recalcRect = true;
	}

	public void OnClick( object obj )
	{					
		string name = (string)obj;
		if ( name.Equals(cancelBtn.name) )
		{
			mailListView.GetComponent<MailViewScript>().initReportList(false);
			StateChange.getInst().setBackSub();
			mailv_script.font_reset ();
		}
		else if ( name.Equals("revengeBtn") )
		{        
			// Only mails with senderid above 0 send a request; for system mails the button does
			// nothing.
			if ( mc.senderid > 0 ) {
				Packet packet = new Packet(PacketType.CM_GETCASTLEINFO);
				packet.WriteLong( mc.senderid );
				MainScript.net.SendData( packet );
			}
		}
	}

	void font_reset()
	{
		float width = LScr.Scale();
		
		iGUIPanel igui_panel = gameObject.GetComponent<iGUIPanel>();
		if(igui_panel != null) {
			igui_panel.style.font = null; 
			MainScript.SetFont(ref igui_panel.style, 13);
		}		
		
		// Labels and text areas include inactive children; buttons and number fields only active
		// ones.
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
