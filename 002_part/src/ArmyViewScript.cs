/*
 * Runs the army screen, which switches between two tabs: up to 20 unit slots for the castle's
 * element, and a scrolling list of owned units. OnInit builds the owned-unit rows once. OnClick
 * swaps the tab buttons, then either sends a list request to the server or redraws from the cached
 * lists in UserInfoScript through initMonList or initOwnList. initOwnList sets bupdate so that the
 * next Update reapplies fonts to the rows. Clicking a slot or a row sends a CM_MONSTERINFO request
 * carrying the chosen unit's id.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmyViewScript : MonoBehaviour {

	/// <summary>
	/// Number of unit slots on both tabs. It sizes the row arrays, bounds every slot loop and
	/// matches the 20 entries of release_research_lv.
	/// </summary>
	const int MAX_MON_KIND = 20;
	/// <summary>
	/// Passed as the first argument of the ArmyDesc text in CreateOwnMonList.
	/// </summary>
	const int MAX_MON_QTY = 9999;

	public iGUI.iGUIElement subObject;
	public iGUI.iGUIScrollView monList;
	public iGUI.iGUIContainer availView;
	public iGUI.iGUIButton TemplateButton, availBtn, availBtnFocus,ownBtn,ownBtnFocus;
	/// <summary>
	/// Element code from 1 to 4, set by initMonList from the castle element. OnClick filters
	/// availMonList by the same code, so slot indexes agree between the two.
	/// </summary>
	int monListType;
	float scrollPos;
	public iGUI.iGUIButton[] availMons;
	public iGUI.iGUILabel[] availNames;

	/// <summary>
	/// Dispatches on the clicked element's name. Tab names are checked first, then slot names only
	/// while the available view is shown, then owned-row names. An owned-row click is therefore
	/// handled only while availView is disabled.
	/// </summary>
	public void OnClick(object obj) {
		string name = (string)obj;

		// If the unit detail state is on top, step back out of it before handling the click.
		GameObject cur = StateChange.getInst ().getCur ();
		if (cur.name.Equals ("UnitDetail")) {
			StateChange.getInst().setBack();
		}

		if (name.Contains("AvailableBtn")) {
			availBtn.setEnabled(false);
			availBtnFocus.setEnabled(true);
			ownBtn.setEnabled(true);
			ownBtnFocus.setEnabled(false);

			monList.setEnabled(false);
			availView.setEnabled(true);
			// When the cached list is flagged as outdated, ask the server for it; otherwise redraw
			// the slots from the cached availMonList.
			if (UserInfoScript.bUpdatedAvailMonList) {
				Packet pack = new Packet (PacketType.CM_AVAILMONLIST);
				pack.WriteInt(1);
				MainScript.net.SendData(pack);
			} else {
				initMonList();
			}
			// The draft touch box is shown only on this tab and only while the tutorial is
			// unfinished; the own tab always hides it.
			if (!TutorialScript.tutorial_complete) {
				touchbox_draft.setEnabled(true);
			}
		} else if (name.Contains("OwnBtn")) {
			availBtn.setEnabled(true);
			availBtnFocus.setEnabled(false);
			ownBtn.setEnabled(false);
			ownBtnFocus.setEnabled(true);

			monList.setEnabled(true);
			availView.setEnabled(false);

			if(UserInfoScript.bUpdatedOwnMonList) {
				Packet pack = new Packet(PacketType.CM_OWNMONLIST);
				pack.WriteInt(1);
				MainScript.net.SendData (pack);
				// SetOwnMonList redraws the rows only when this screen waits for the reply.
				StateChange.getInst().setNextWaiting(gameObject);
			} else {
				initOwnList ();
			}
			touchbox_draft.setEnabled(false);
		} else if (availView.enabled) {
			if(name.Contains("monThumb")) {
				Debug.Log("AAAAAAAAAAAAA");
				// Strips the eight-character prefix and treats the rest as one-based. For example,
				// monThumb5 gives index 4 into the current element's units, in the same order
				// initMonList counted them.
				int n = MainScript.ToInt(name.Substring(8, name.Length - 8)) - 1;
				List<stAvailMonItem> monList = UserInfoScript.availMonList.FindAll(
					delegate(stAvailMonItem r) {
					return r.elemental == monListType;  
				});
				// Clicks on slots past the unlocked count send nothing.
				if(n < monList.Count) {
					Packet pack = new Packet(PacketType.CM_MONSTERINFO);
					pack.WriteInt(monList[n].monidx);
					MainScript.net.SendData(pack);
				}
			}
		} else if (name.Contains("ownMonster")) {
			// Row buttons are named by i.ToString("ownMonster0"), so stripping the ten-character
			// prefix gives the row. For example, ownMonster3 gives row 3, which initOwnList filled
			// from ownMonList[3].
			int idx = MainScript.ToInt(name.Substring(10, name.Length - 10));
			stAvailMon aMon = UserInfoScript.ownMonList[idx];
			Packet pack = new Packet(PacketType.CM_MONSTERINFO);
			pack.WriteInt(aMon.monidx);
			MainScript.net.SendData(pack);
		}
	}

	/// <summary>
	/// One-time setup: scales the container, builds the 20 owned-unit rows, looks up the shared
	/// tutorial touch box by its scene name and sets the research level shown on each locked slot.
	/// </summary>
	void OnInit() {
		iGUI.iGUIContainer con = gameObject.GetComponent<iGUI.iGUIContainer> ();
		LScr.scaling (ref con);
		GP = new GetProperties(UserInfoScript.GetProperty);
		MainScript.FontReplace (gameObject);
		CreateOwnMonList ();
		touchbox_draft = GameObject.Find("touchbox_draft").GetComponent<iGUI.iGUIProgressBar>();
		// One level per slot, indexed by slot number; for example, slot 3 shows level 14.
		release_research_lv = new int[] {1, 4, 9, 14, 20, 26, 32, 38, 44, 50, 56, 62, 68, 74, 80, 86, 93, 100, 108, 116};
	}
	/// <summary>
	/// Only marks the available list as built; the flag makes later calls return at once.
	/// </summary>
	void CreateAvailMonList() {
		if (bCreatedAvaliList)
						return;
		bCreatedAvaliList = true;
	}

	bool bCreatedAvaliList = false;
	public bool bShowOwnArmy = true;
	bool bCreateOwnList;

	/// <summary>
	/// Redraws the 20 available-unit slots for the castle's element, then shows that tab. Any
	/// element other than Water, Earth or Air gives code 1.
	/// </summary>
	public void initMonList() {
		CreateAvailMonList ();
		monListType = 1;
		if (UserInfoScript.userInfo.castle.elemental.Equals ("Water"))
			monListType = 2;
		else if (UserInfoScript.userInfo.castle.elemental.Equals ("Earth"))
			monListType = 3;
		else if (UserInfoScript.userInfo.castle.elemental.Equals ("Air"))
			monListType = 4;
		if (UserInfoScript.availMonList != null) {
			DBMon mon;
			// Only the current element's units unlock slots, as OnClick indexes them.
			int count = UserInfoScript.availMonList.FindAll(delegate(stAvailMonItem r) { return r.elemental == monListType; }).Count;
			// Slot i maps to unit id code + 4i, skipping one step of 4 from slot 18 on. For
			// example, with code 2, slot 17 is id 70 and slot 18 is id 78.
			for (int i = 0; i < MAX_MON_KIND; i ++) {
				if(i >= 18) {
					mon = DBLocal.Monster(monListType + (i + 1) * 4);
				} else {
					mon = DBLocal.Monster(monListType + i * 4);
				}
				if(i < count) {
					availMons[i].style.normal.background = null;
					// The thumbnail key is the id padded to two digits; for example, id 6 gives
					// monster/mon_06.
					availMons[i].style.normal.background = CommonTexture.Get(mon.id.ToString("monster/mon_00"));
					availNames[i].labelColor = new Color(1,1,1);
				} else {
					// The lock texture and colour are set only when the slot is not already
					// locked, so repeated redraws keep the loaded texture.
					if(availMons[i].style.normal.background.name.Equals("lock01") == false) {
						availMons[i].style.normal.background = null;
						availMons[i].style.normal.background = (Texture2D)Resources.Load("lock01");
						availNames[i].labelColor = new Color(253/255f, 188 / 255f, 53 / 255f);
					}
				}
				// The unit name is written first and replaced below when the slot is locked.
				availNames[i].label.text = mon.name;

				// Locked slots show the research level needed from release_research_lv, with
				// separate wording and spacing for Korean.
				if(availMons[i].style.normal.background.name.Equals("lock01")) {
					if(Language.lang == "kr") {
						availNames[i].label.text = Language.Get("Revoke") + "LV" + release_research_lv[i].ToString();
					} else {
						availNames[i].label.text = Language.Get("Req") + " LV." + release_research_lv[i].ToString();
					}
				}
			}
		}

		// Tab buttons are swapped to the available tab only when availBtn is enabled.
		if(availBtn.enabled) {
			availBtn.setEnabled(false);
			availBtnFocus.setEnabled(true);
			ownBtn.setEnabled(true);
			ownBtnFocus.setEnabled(false);
		}
		availView.setEnabled(true);
		monList.setEnabled(false);
		// Records that the available tab is now shown.
		bShowOwnArmy = false;
	}
	bool bupdate = false;
	/// <summary>
	/// Fills the owned-unit rows in ownMonList order and shows one row per entry, hiding the rest
	/// of the 20. It then sizes the scroll area, resets it to the top and shows this tab.
	/// </summary>
	public void initOwnList() {
		int i = 0;
		stAvailMon info;
		DBMon mon;
		do {
			if(i < UserInfoScript.ownMonList.Count) {
				info = UserInfoScript.ownMonList[i];
				mon = DBLocal.Monster(info.monidx);
				
				// When the row already holds a unit of the same name, only the count and total
				// power are refreshed; the thumbnail, element icon and power reloads are skipped.
				if(ownMon[i].name.label.text.Equals(mon.name)) {
						ownMon[i].count.label.text = " " + info.owncount;
						ownMon[i].count_text.label.text = Language.Get("Qty");
						// Total power is unit power times count; for example, power 12 and 30
						// units give 360.
						ownMon[i].totalpower.label.text = " " + (mon.power * info.owncount);
						ownMon[i].totalpower_text.label.text = Language.Get("Total Power");
				} else {
					ownMon[i].name.label.text = mon.name;
					ownMon[i].thumb.image = CommonTexture.Get(info.monidx.ToString("monster/mon_00"));
					ownMon[i].count.label.text = " " + info.owncount;
					ownMon[i].count_text.label.text = Language.Get("Qty");
					
					if(Language.lang == "kr") {
						// The element icon key is the element padded to two digits, with a
						// language suffix in every language except Korean.
						ownMon[i].elemental.image = (Texture2D)Resources.Load(mon.elemental.ToString("nation_00"));
					} else {
						ownMon[i].elemental.image = (Texture2D)Resources.Load(mon.elemental.ToString("nation_00_" + Language.lang));
					}

					ownMon[i].power.label.text = " " + mon.power;
					ownMon[i].power_text.label.text = Language.Get("Power");
					ownMon[i].totalpower.label.text = " " + (mon.power * info.owncount);
					ownMon[i].totalpower_text.label.text = Language.Get("Total Power");
				}
				ownCon[i].setEnabled(true);
			} else {
				ownCon[i].setEnabled(false);
			}
			i ++;
		} while(i < MAX_MON_KIND);
		// Height is the 70-unit header plus 67 per entry, before scaling. For example, 3 entries
		// give 271.
		monList.areaHeight = LScr.Get (70 + 67 * UserInfoScript.ownMonList.Count);
		monList.scrollPosition.y = 0f;
		monList.refreshRect ();
		if (availBtnFocus.enabled) {
			availBtn.setEnabled(true);
			availBtnFocus.setEnabled(false);
			ownBtn.setEnabled(false);
			ownBtnFocus.setEnabled(true);
		}
		monList.setEnabled(true);
		availView.setEnabled(false);
		bShowOwnArmy = true;
		// Makes the next Update reapply fonts to the freshly filled rows.
		bupdate = true;
	}
	/// <summary>
	/// Runs once per refresh: resets all fonts to size 13, then sets the row labels to 12 and the
	/// name to 13.
	/// </summary>
	void Update() {
		if (bupdate) {
			font_reset(this.gameObject);
			for(int i = 0;i < ownMon.Length;i ++) {
				MainScript.SetFont(ref ownMon[i].count.style, 12);
				MainScript.SetFont(ref ownMon[i].count_text.style, 12);
				MainScript.SetFont(ref ownMon[i].name.style, 13);
				MainScript.SetFont(ref ownMon[i].power.style, 12);
				MainScript.SetFont(ref ownMon[i].power_text.style, 12);
				MainScript.SetFont(ref ownMon[i].totalpower.style, 12);
				MainScript.SetFont(ref ownMon[i].totalpower_text.style, 12);
				MainScript.SetFont(ref army_desc.style, 13);
			}
			bupdate = false;
		}
	}

	/// <summary>
	/// Builds the owned tab once: a read-only description box at the top, with 20 rows of empty
	/// labels beneath it.
	/// </summary>
	void CreateOwnMonList() {
		iGUI.iGUITextarea con = monList.addElement<iGUI.iGUITextarea>();
		con.setPositionAndSize (LScr.Get(new Rect (5, 0, 310, 65)));
		// Formats ArmyDesc with 9999 and 1 as its arguments.
		con.value = string.Format(Language.Get("ArmyDesc"), MAX_MON_QTY, 1);
		con.style.normal.background = CommonTexture.Get("paper_01");
		con.style.alignment = TextAnchor.MiddleCenter;
		con.style.normal.textColor = new Color(0/255f, 0 / 255f, 0 / 255f);
		con.labelWidth = 0;
		con.readOnly = true;
		con.layer = 1;
		army_desc = con;
		
		ownCon = new iGUI.iGUIContainer[MAX_MON_KIND];
		ownMon = new monItem[MAX_MON_KIND];
		
		for (int i = 0; i < MAX_MON_KIND; i ++) {
			makeButton (i);
		}
	}
	public iGUI.iGUITextarea army_desc;

	/// <summary>
	/// Static, so the tutorial touch box found in OnInit is shared by every instance.
	/// </summary>
	public static iGUI.iGUIProgressBar touchbox_draft;

	GetProperties GP;
	/// <summary>
	/// Research level needed for each slot, shown as text on locked slots.
	/// </summary>
	public int[]release_research_lv;

	/// <summary>
	/// Row containers and their labels, filled in parallel by makeButton; index i is row i in both
	/// arrays.
	/// </summary>
	iGUI.iGUIContainer[] ownCon;
	monItem[] ownMon;

	/// <summary>
	/// Holds the labels and images of one owned-unit row.
	/// </summary>
	struct monItem {
		public iGUI.iGUILabel name;
		public iGUI.iGUIImage thumb;
		public iGUI.iGUILabel count_text;
		public iGUI.iGUILabel count;
		public iGUI.iGUIImage elemental;
		public iGUI.iGUILabel power_text;
		public iGUI.iGUILabel power;
		public iGUI.iGUILabel totalpower_text;
		public iGUI.iGUILabel totalpower;
	}
	/// <summary>
	/// Adds row i to the scroll view at y 62 + 67i (row 2 at 196, for example). The row has a
	/// background, an info button and empty labels that initOwnList fills.
	/// </summary>
	void makeButton(int i) {
		ownCon [i] = monList.addElement<iGUI.iGUIContainer> ();
		ownCon[i].setPositionAndSize(LScr.Get(new Rect(5, 62 + i * 67, 312, 67)));
		
		iGUI.iGUIImage back = ownCon[i].addElement<iGUI.iGUIImage>();
		back.setPositionAndSize(LScr.Get(new Rect(0, 0, 312, 67)));
		back.image = CommonTexture.Get("bg_list");			

		iGUI.iGUIButton btn = ownCon[i].addElement<iGUI.iGUIButton>();
		btn.setPositionAndSize(LScr.Get(new Rect(250, 20, 56, 32)));
		// The button reuses the template's click handler, so row clicks reach the same handler as
		// TemplateButton.
		btn.onClick = TemplateButton.onClick;
		btn.style.normal.background = CommonTexture.Get("btn_s_off");
		btn.style.hover.background = btn.style.normal.background;
		btn.style.active.background = CommonTexture.Get("btn_s_on");
		btn.style.border.top = btn.style.border.bottom = btn.style.border.right = btn.style.border.left = 0;
		btn.onClick = TemplateButton.onClick;
		btn.label.text = Language.Get("Info");
		btn.style.fixedHeight = 0;
		btn.style.font = null;
		// Gives ownMonster followed by the row index, the name OnClick parses.
		btn.name = i.ToString("ownMonster0");

		ownMon [i].name = ownCon [i].addElement<iGUI.iGUILabel> ();
		ownMon [i].name.setPositionAndSize(LScr.Get(new Rect(110, 12, 180, 20)));
		ownMon [i].name.label.text = string.Empty;
		ownMon [i].name.style.font = null;
		ownMon[i].name.style.alignment = TextAnchor.MiddleLeft;
		ownMon [i].name.name = "1";
		ownMon [i].name.layer = 1;

		ownMon [i].thumb = ownCon [i].addElement<iGUI.iGUIImage> ();
		ownMon [i].thumb.setPositionAndSize(LScr.Get(new Rect(7, 6, 90, 54)));
		ownMon [i].thumb.image = null;
		ownMon [i].thumb.name = i.ToString("ownMonster0");
		ownMon [i].thumb.layer = 1;

		ownMon [i].count_text = ownCon [i].addElement<iGUI.iGUILabel> ();
		ownMon [i].count_text.setPositionAndSize(LScr.Get(new Rect(110, 25, 20, 20)));
		ownMon [i].count_text.label.text = string.Empty;
		ownMon [i].count_text.style.font = null;
		ownMon [i].count_text.style.normal.textColor = new Color (199/255f, 178/255f, 153/255f);
		ownMon[i].count_text.style.alignment = TextAnchor.MiddleLeft;
		ownMon [i].count_text.name = "3";
		ownMon [i].count_text.layer = 1;
		
		ownMon [i].count = ownCon [i].addElement<iGUI.iGUILabel> ();
		if(Language.lang == "jp") {
			ownMon [i].count.setPositionAndSize(LScr.Get(new Rect(145, 25, 20, 20)));
		} else {
			ownMon [i].count.setPositionAndSize(LScr.Get(new Rect(145, 25, 20, 20)));
		}
		ownMon [i].count.label.text = string.Empty;
		ownMon [i].count.style.font = null;
		ownMon [i].count.style.normal.textColor = new Color (253/255f, 188 / 255f, 53 / 255f);
		ownMon[i].count.style.alignment = TextAnchor.MiddleLeft;
		ownMon [i].count.name = "3";
		ownMon [i].count.layer = 1;

		ownMon [i].elemental = ownCon [i].addElement<iGUI.iGUIImage> ();
		ownMon [i].elemental.setPositionAndSize(LScr.Get(new Rect(73, 35, 24, 24)));
		ownMon [i].elemental.image = null;
		ownMon [i].elemental.name = "4";
		ownMon [i].elemental.layer = 2;
		
		ownMon [i].power_text = ownCon [i].addElement<iGUI.iGUILabel> ();
		ownMon [i].power_text.setPositionAndSize(LScr.Get(new Rect(165, 25, 50, 20)));
		ownMon [i].power_text.label.text = string.Empty;
		ownMon [i].power_text.style.font = null;
		ownMon [i].power_text.style.normal.textColor = new Color (199/255f, 178/255f, 153/255f);
		ownMon[i].power_text.style.alignment = TextAnchor.MiddleRight;
		ownMon [i].power_text.name = "5";
		ownMon [i].power_text.layer = 1;
		
		ownMon [i].power = ownCon [i].addElement<iGUI.iGUILabel> ();
		if(Language.lang == "jp") {
			ownMon [i].power.setPositionAndSize(LScr.Get(new Rect(212, 25, 50, 20)));
		} else {
			ownMon [i].power.setPositionAndSize(LScr.Get(new Rect(212, 25, 50, 20)));
		}
		ownMon [i].power.label.text = string.Empty;
		ownMon [i].power.style.font = null;
		ownMon [i].power.style.normal.textColor = new Color (253/255f, 188 / 255f, 53 / 255f);
		ownMon[i].power.style.alignment = TextAnchor.MiddleLeft;
		ownMon [i].power.name = "5";
		ownMon [i].power.layer = 1;
		
		ownMon [i].totalpower_text = ownCon [i].addElement<iGUI.iGUILabel> ();
		ownMon [i].totalpower_text.setPositionAndSize(LScr.Get(new Rect(110, 43, 21, 20)));
		ownMon[i].totalpower_text.style.font = null;
		ownMon [i].totalpower_text.label.text = string.Empty;
		ownMon [i].totalpower_text.style.normal.textColor = new Color (199/255f, 178/255f, 153/255f);
		ownMon[i].totalpower_text.style.alignment = TextAnchor.MiddleLeft;
		ownMon [i].totalpower_text.name = "6";
		ownMon [i].totalpower_text.layer = 1;
		
		ownMon [i].totalpower = ownCon [i].addElement<iGUI.iGUILabel> ();
		// The x position of the total power value depends on the language, to follow the width of
		// its caption.
		if(Language.lang == "en") {
			ownMon [i].totalpower.setPositionAndSize(LScr.Get(new Rect(182, 43, 21, 20)));
		} else if(Language.lang == "jp") {
			ownMon [i].totalpower.setPositionAndSize(LScr.Get(new Rect(162, 43, 21, 20)));
		} else {
			ownMon [i].totalpower.setPositionAndSize(LScr.Get(new Rect(152, 43, 21, 20)));
		}
		ownMon [i].totalpower.style.font = null;
		ownMon [i].totalpower.label.text = string.Empty;
		ownMon [i].totalpower.style.normal.textColor = new Color (1, 84 / 255f, 0);
		ownMon[i].totalpower.style.alignment = TextAnchor.MiddleLeft;
		ownMon [i].totalpower.name = "6";
		ownMon [i].totalpower.layer = 1;
	}

	/// <summary>
	/// Clears the font on the window, the panel and every active child label, text area, text
	/// field, number field and button. It sets size 13 on all of them except number fields.
	/// GetComponentsInChildren without includeInactive skips inactive children.
	/// </summary>
	void font_reset(GameObject g) {
		float s = LScr.Scale();
		bool big = s>1f;
		
		iGUI.iGUIWindow wnd = g.GetComponent<iGUI.iGUIWindow>();
		if (wnd != null) {
			wnd.style.font = null;
			MainScript.SetFont(ref wnd.style,13);
		}

		iGUI.iGUIPanel pan = g.GetComponent<iGUI.iGUIPanel>();
		if (pan != null) {
			pan.style.font = null;
			MainScript.SetFont(ref pan.style,13);
		}

		iGUI.iGUILabel[] lb = g.GetComponentsInChildren<iGUI.iGUILabel>();
		for (int i = 0; i < lb.Length; i++) {
			lb[i].style.font = null;
			MainScript.SetFont(ref lb[i].style,13);
		}

		iGUI.iGUITextarea[] la = g.GetComponentsInChildren<iGUI.iGUITextarea>();
		for (int i = 0; i < la.Length; i++) {
			la[i].style.font = null;
			MainScript.SetFont(ref la[i].style,13);
		}

		iGUI.iGUITextfield[] tf = g.GetComponentsInChildren<iGUI.iGUITextfield>();
		for (int i = 0; i < tf.Length; i++) {
			tf[i].style.font = null;
			MainScript.SetFont(ref tf[i].style,13);
		}

		iGUI.iGUINumberField[] nf = g.GetComponentsInChildren<iGUI.iGUINumberField>();
		for (int i = 0; i < nf.Length; i++) {
			nf[i].style.font = null;
		}

		iGUI.iGUIButton[] bu = g.GetComponentsInChildren<iGUI.iGUIButton>();
		for (int i = 0; i < bu.Length; i++) {
			bu[i].style.font = null;
			MainScript.SetFont(ref bu[i].style,13);
		}
	}
}
