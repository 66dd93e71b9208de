/*
 * Shows one page of conquered castles as ten reusable rows inside a scroll view, and turns paging
 * and row clicks into server requests. CreateList builds the rows once, and init then fills them
 * from UserInfoScript.OccupiedList, computes the page count, and resets scrolling and fonts.
 * OnClick and OnValueChange only send CM_OCCUPIEDLIST or CM_GETCASTLEINFO packets. CurPage and
 * MaxPage change only when init runs again, and init needs the row arrays that CreateList creates.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using iGUI;

public class ConqueredListScript : MonoBehaviour {	
	public iGUIScrollView list;
	public iGUIDropDownList pagesel;
	public iGUILabel cur_page_number;
	public iGUITextarea ta;
	public iGUIButton tempBtn;
	public iGUILabel maxpage;
	
	private iGUIImage[] elemental;
	private iGUILabel[] castleName;
	private iGUIButton[] castleInfoBtn;
	
	/// <summary>
	/// Guards CreateList so the rows are added to the scroll view only once, whether it is reached
	/// from OnInit or from the Create coroutine.
	/// </summary>
	private bool bCreated = false;
	private bool bInit = true;
	int MaxPage;
	int CurPage;
	
    public ConqueredListScript()
    {

    }
	
	void OnInit() {
		iGUIContainer container = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref container);
		MainScript.FontReplace (gameObject);
		CreateList();
	}
	
	
	/// <summary>
	/// Runs CreateList after a 0.01 second wait; the call does nothing once bCreated is set.
	/// </summary>
	IEnumerator Create () 
	{
		yield return new WaitForSeconds(.01f);
		CreateList ();
	}
	
	void CreateList() {
		if (bCreated) return;
		ta.value = Language.Get ("ColonyDesc");
		elemental = new iGUIImage[10];
		castleName = new iGUILabel[10];
		castleInfoBtn = new iGUIButton[10];
		// Each row sits 35 units below the previous one, so row 3 starts at y = 5 + 3*35 = 110.
		// The button shares the label's rect and has no background, so it acts as a clickable
		// overlay on the name.
		for(int i = 0; i < 10; ++i)
		{
			elemental[i] = list.addElement<iGUIImage>();
			elemental[i].setPositionAndSize(LScr.Get(new Rect(0, 5 + i * 35, 26, 26)));
			elemental[i].image = null;
			elemental[i].layer = 1;
			
			castleName[i] = list.addElement<iGUILabel>();
			castleName[i].setPositionAndSize(LScr.Get(new Rect(35, 5 + i * 35, 100, 26)));
			castleName[i].style.font = null;
			castleName[i].style.alignment = TextAnchor.MiddleLeft;
			castleName[i].layer = 1;
			
			castleInfoBtn[i] = list.addElement<iGUIButton>();
			castleInfoBtn[i].setPositionAndSize(LScr.Get(new Rect(35, 5 + i * 35, 100, 26)));
			castleInfoBtn[i].style.normal.background = null;
			castleInfoBtn[i].style.hover.background = null;
			castleInfoBtn[i].style.active.background = null;
			castleInfoBtn[i].style.fixedHeight = 0;
			// Every row button reuses the click handler of the template button tempBtn.
			castleInfoBtn[i].onClick = tempBtn.onClick;
			castleInfoBtn[i].layer = 1;
			// The custom numeric format keeps the letters literally and puts the index in place of
			// the 0, so row 3 is named reqInfo_3. OnClick relies on this eight-character prefix.
			castleInfoBtn[i].name = i.ToString("reqInfo_0");
		}
		bCreated = true;
	}
	
	public void init(int total, int page)
	{
		pagesel.removeAll();
		
		CurPage = page;
		cur_page_number.label.text = (page).ToString();
		// Rounds up to whole pages of ten: total 23 gives 2 + 1 = 3 pages, total 20 gives 2, and
		// total 0 gives 0.
		MaxPage = (total / 10) + (((total % 10) > 0) ? 1 : 0);
		maxpage.label.text = "/ " + MaxPage;
		
		int posNum = 0;
		for(int i = 0; i < 10; ++i) {
			// Rows beyond the entries in OccupiedList are disabled rather than removed, so the
			// same ten widgets serve every page.
			if (i < UserInfoScript.OccupiedList.Count) {
				elemental[i].image = CommonTexture.Get("thumb_elemental_txt_" + UserInfoScript.OccupiedList[i].elemental);
				castleName[i].label.text = UserInfoScript.OccupiedList[i].name;
				castleInfoBtn[i].setEnabled(true);
				elemental[i].setEnabled(true);
				castleName[i].setEnabled(true);
				posNum ++;
			} else {
				castleInfoBtn[i].setEnabled(false);
				elemental[i].setEnabled(false);
				castleName[i].setEnabled(false);
			}
		}
		
		// The scroll area height is stored as a ratio: the scaled content height (35 per filled
		// row) divided by the view height.
		list.areaHeight = LScr.Get(35 * posNum) / list.rect.height;
		
		list.scrollPosition.y = 0;
		list.refreshRect();
		font_reset ();
	}
	
	void OnClick(object obj) {
		string btnName = (string)obj;
		if (btnName.Equals("btnPrevPage")) {
			if (CurPage > 1) {
				Packet send = new Packet(PacketType.CM_OCCUPIEDLIST);
				send.WriteInt(CurPage-1);
				MainScript.net.SendData(send);
			}
		} else if (btnName.Equals("btnNextPage")) {
			// Requests are only sent for pages inside 1..MaxPage; the page labels keep their
			// values until init runs again.
			if (CurPage < MaxPage) {
				Packet send = new Packet(PacketType.CM_OCCUPIEDLIST);
				send.WriteInt(CurPage+1);
				MainScript.net.SendData(send);
			}
		} else {
			// Any other name is treated as a row button: the first eight characters are dropped,
			// so reqInfo_3 yields index 3 into OccupiedList.
			int index = MainScript.ToInt(btnName.Substring(8, btnName.Length-8));
			Packet send = new Packet(PacketType.CM_GETCASTLEINFO);
			send.WriteLong(UserInfoScript.OccupiedList[index].useridx);
			MainScript.net.SendData(send);
			UserInfoScript.selectedCastleInfo.useridx = UserInfoScript.OccupiedList[index].useridx;
		}
	}
	
	void OnValueChange(object obj) {
		// Dropdown indices are zero-based and pages one-based, so index 2 means page 3; choosing
		// the page already shown sends nothing.
		if (pagesel.selectedIndex + 1 != CurPage)
        {
			Packet send = new Packet(PacketType.CM_OCCUPIEDLIST);
			send.WriteInt(pagesel.selectedIndex+1);
			MainScript.net.SendData(send);
	    }
	}
	
	    /// <summary>
	    /// Clears and reapplies fonts: size 13 for the panel, labels and buttons, and 11 for text
	    /// areas.
	    /// </summary>
	    void font_reset() {
        float fScale = LScr.Scale();
        bool bMidRes = (fScale > 1);
        iGUIPanel panel = gameObject.GetComponent<iGUIPanel>();
        if (panel != null) {
			panel.style.font = null;
            MainScript.SetFont(ref panel.style, bMidRes ? 13 : 13);
        }

        iGUILabel[] labels = gameObject.GetComponentsInChildren<iGUILabel>(true);
        for (int i = 0; i < labels.Length; ++i) {
			labels[i].style.font = null;
            MainScript.SetFont(ref labels[i].style, bMidRes ? 13 : 13);
        }

        iGUITextarea[] textareas = gameObject.GetComponentsInChildren<iGUITextarea>(true);
        for (int i = 0; i < textareas.Length; ++i) {
			textareas[i].style.font = null;
            MainScript.SetFont(ref textareas[i].style, bMidRes ? 11 : 11);
        }
		
		// Labels and text areas are collected including inactive children, but buttons only from
		// active ones, since this call omits the true flag.
		iGUIButton[] btns = gameObject.GetComponentsInChildren<iGUIButton>();
		for (int i = 0; i< btns.Length; ++i) {
			btns[i].style.font = null;
			MainScript.SetFont(ref btns[i].style, bMidRes ? 13 : 13);
		}
    }
}
