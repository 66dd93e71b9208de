/*
 * Detail panel for one research topic. SetSelResearch stores the topic index and fills in the
 * name, level, cost and time, plus either an effect text or the monster the topic unlocks. Update
 * refreshes the remaining time each frame while the panel is enabled and makes the start button
 * passive while research runs. The start button sends CM_STARTRESEARCH. ResearchEnded redraws the
 * level, cost and monster after a run finishes. All figures come from UserInfoScript.researchInfo
 * at the stored index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;


public class ResearchDetailScript : MonoBehaviour {
	
	public iGUIButton reshBtn;
	
	public iGUILabel researchName;
	public iGUILabel needGold;
	public iGUILabel needTime;
	public iGUILabel remainTime;
	public iGUILabel monName;
	
	public iGUIImage monThumb;
	public iGUIImage thumb;
	
	public iGUIContainer researchView;
	
	public iGUILabel researchEff;
	public iGUITextarea ta;
	
	/// <summary>
	/// Zero-based topic index, also used with szResearch and researchInfo. SetSelResearch sets it
	/// and must run before Update or OnClick rely on it.
	/// </summary>
	int researchidx;
		
	// Use this for initialization
	void Start () {
		
	}
	
	
	void OnInit() {
		iGUIContainer c = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref c);
		
		MainScript.FontReplace(gameObject);

		// For English, the button is moved and its textures are swapped.
		if(Language.lang == "en") {
			reshBtn.setPositionAndSize(new Rect(0.4876702f, 0.856235f, 0.336f, 0.067f));
			reshBtn.style.normal.background = (Texture2D)Resources.Load("btn_refresh_off");
			reshBtn.style.hover.background = (Texture2D)Resources.Load("btn_refresh_off");
			reshBtn.style.active.background = (Texture2D)Resources.Load("btn_refresh_on");
		} 
		
	}
	
	// Update is called once per frame
	void Update () {
		if(gameObject.GetComponent<iGUIContainer>().enabled == false) return;
		
		// While time remains, the button is passive, so no second start can be sent; each
		// assignment is made only when the state changes.
		if(UserInfoScript.researchInfo[researchidx].GetRemainTime() > 0) {
			remainTime.label.text = Language.Get("Researching") + ". " + MainScript.makeTimeString(UserInfoScript.researchInfo[researchidx].GetRemainTime());
			if(reshBtn.passive == false)
				reshBtn.passive = true;
		} else {
			remainTime.label.text = Language.Get("Ready to research");
			if(reshBtn.passive == true)
				reshBtn.passive = false;	
		}
		
		
		// A font size of 0 means the font has not been applied yet, so it is set here.
		if(reshBtn.style.fontSize == 0)
				MainScript.SetFont(ref reshBtn.style, 13);
		
	}
	public void OnClick(object obj) {
		string txt = (string)obj;
		
		if(txt.Equals(reshBtn.name)) {
			Packet pk = new Packet(PacketType.CM_STARTRESEARCH);
			// The packet carries the topic 1-based, e.g. index 0 is sent as 1.
			pk.WriteInt(researchidx+1);
			MainScript.net.SendData(pk);
			
			// At tutorial step 2, the tutorial popup moves on and the highlight over the first
			// research button, created by ResearchViewScript, is hidden.
			if(TutorialPopupScript.tutorial_step == 2) {
				GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().tutorial_step_finish = true;
				GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().Open(TutorialPopupScript.tutorial_step);
			
				ResearchViewScript.touch_research.setEnabled(false);
			}
		}
	}
	public void SetSelResearch(int kind) {
		
		researchidx = kind;
		researchName.label.text = Language.Get(ResearchViewScript.szResearch[researchidx]);
		researchName.label.text += "  Lv " + UserInfoScript.researchInfo[researchidx].lv;
		// Image names are 1-based, e.g. index 0 loads lab_img_01.
		thumb.image = (Texture)Resources.Load("lab_img_0" + (researchidx+1));
		
		needGold.label.text = UserInfoScript.researchInfo[researchidx].nextNeedGold.ToString();
		needTime.label.text = MainScript.makeTimeString(UserInfoScript.researchInfo[researchidx].nextNeedTime);

		monThumb.image = null;
		
		// A nextMon of 0 means nothing is unlocked, so the effect description is shown instead of
		// the monster picture.
		if(UserInfoScript.researchInfo[researchidx].nextMon == 0) {
			monName.label.text = string.Empty;
			researchEff.label.text = Language.Get("Research Effect");
			// The custom numeric format keeps the letters and replaces the trailing 0 with the
			// index, e.g. 2 gives researchEffDesc2.
			ta.value = Language.Get(researchidx.ToString("researchEffDesc0"));
			
			ta.setEnabled(true);
			monThumb.setEnabled(false);
		}	else {
			DBMon mondata = DBLocal.Monster(UserInfoScript.researchInfo[researchidx].nextMon);
			monName.label.text = mondata.name;
			
			// The "00" placeholders pad the monster number to at least two digits, e.g. 5 gives
			// monster/mon_05.
			monThumb.image = CommonTexture.Get(UserInfoScript.researchInfo[researchidx].nextMon.ToString("monster/mon_00"));
			researchEff.label.text = Language.Get("Research to Unlock");
			
			ta.setEnabled(false);
			monThumb.setEnabled(true);
		}
		
	}
	
	public void ResearchStarted() {
	}
		
	public void ResearchEnded() {
		// The remaining-time text stays empty until the next Update writes it again.
		remainTime.label.text = string.Empty;
		
		
		// The name is looked up from the topic's key, as SetSelResearch does, not from the shown text.
		researchName.label.text = Language.Get(ResearchViewScript.szResearch[researchidx]) + "  Lv " + UserInfoScript.researchInfo[researchidx].lv;
			
		
		DBMon mondata = DBLocal.Monster(UserInfoScript.researchInfo[researchidx].nextMon);
		monName.label.text = mondata.name;
		
		needGold.label.text = UserInfoScript.researchInfo[researchidx].nextNeedGold.ToString();
		needTime.label.text = MainScript.makeTimeString(UserInfoScript.researchInfo[researchidx].nextNeedTime);
				
		// With no monster to unlock, the picture and name are cleared again.
		if(UserInfoScript.researchInfo[researchidx].nextMon == 0) {
			monThumb.image = null;
			monName.label.text = string.Empty;
		}
		else {
			monThumb.image = CommonTexture.Get(UserInfoScript.researchInfo[researchidx].nextMon.ToString("monster/mon_00"));
		}
			
	}
}
