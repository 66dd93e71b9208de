/*
 * Result popup for a finished exploration. SetData fills the labels from a stNM_ENDEXPLORE
 * message, opens the panel and disables StateChange. OnClick closes the panel, re-enables
 * StateChange and, at tutorial step 6, advances the tutorial. Update makes the captured label and
 * the gained-card label blink every 0.2 seconds between on_text_effect and their own off colours.
 */
using UnityEngine;
using iGUI;

public class ExploreResultScript : MonoBehaviour {

	public iGUIPanel parent;
	
	public iGUILabel myMon;
	public iGUILabel captured;
	public iGUILabel gain1;
	public iGUILabel gain2;
	public iGUILabel gain3;
	public iGUIImage icongain1;
	public iGUIImage icongain2;
	public iGUIImage icongain3;
	/// <summary>
	/// Accumulated seconds since the last blink toggle.
	/// </summary>
	public float m_frame = 0f;
	public bool isChange = false;
	public Color off_text_effect;
	public Color on_text_effect = new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
	public Color off_text_effect_item = new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);

	void OnInit () {
		LScr.scaling(ref parent);
		// Both checks run in order, so a scale above 2 first gets 30/67 and is then overwritten
		// with 50/150. A scale between 1 and 2 keeps 30/67.
		if(LScr.Scale() > 1f)
		{
			parent.style.padding.top = 30;
			parent.padding.top = 67;
			parent.refreshRect();
		}
		if(LScr.Scale() > 2f)
		{
			parent.style.padding.top = 50;
			parent.padding.top = 150;
			parent.refreshRect();
		}		
		MainScript.FontReplace(this.gameObject);		
		// Assigned only here, so until OnInit runs the field holds the all-zero default Color.
		off_text_effect = new Color(255.0f/255.0f, 188.0f/255.0f, 57.0f/255.0f);
	}
	
	void OnClick(object obj)
	{
	    parent.setEnabled(false);	
		StateChange.getInst().setEnable(true);
		// At tutorial step 6, the step is marked finished, the same step is reopened, and the
		// middle touch box is hidden.
		if(TutorialPopupScript.tutorial_step == 6)
		{
			GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().tutorial_step_finish = true;
			GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().Open(TutorialPopupScript.tutorial_step);
			
			GameObject.Find("MainTopMenu").GetComponent<TutorialScript>().touchbox_mid.setEnabled(false);
		}
	}
	
	public void SetData(stNM_ENDEXPLORE nep) 
	{
		DBHero hero;
		if(nep.usedcardid > 0)
		{
			hero = DBLocal.Hero(nep.usedcardid);
			myMon.label.text = hero.name + " ("+nep.usedstarcount+" star)";
		}else
		{
			myMon.label.text = "-";
		}
			
		// The monster is looked up before enemyid is checked and is used only when enemyid is
		// positive.
		DBMon mon = DBLocal.Monster(nep.enemyid);
		if(nep.enemyid > 0)
		{
			if(nep.capturedcount == 0)
			{
				captured.label.text = string.Empty;
			}else
			{
				captured.label.text = mon.name + " ("+nep.capturedcount+")";
				// A capture refreshes the mission exclamation mark.
				GameObject.Find("iGUI Root").GetComponent<MainScript>().checkMissionExclamation();
			}
		}else
		{
			// With no enemy, "FULL" is shown only when the owned count equals the maximum exactly.
			if(UserInfoScript.ownMonList.Count == UserInfoScript.GetProperty(PropertyIdx.MON_OWN_MAX))
			{
				captured.label.text = "FULL";
			}else
				captured.label.text = string.Empty;			
		}
				
		
		// Only one of gold and nuke is shown, and gold wins when both are positive. When neither
		// is positive, "Not found" is shown with the gold icon.
		if(nep.fin.gold > 0)
		{
			gain1.label.text = " " + Language.Get("Gold") + " (" + nep.fin.gold + ")";
			icongain1.image = (Texture2D)Resources.Load("icon_gold");
		}else if(nep.fin.nuke > 0)
		{
			gain1.label.text = " " + Language.Get("Nuke") + " (" + nep.fin.nuke + ")";
			icongain1.image = (Texture2D)Resources.Load("icon_magicstone");
		}else
		{
			gain1.label.text = Language.Get("Not found");
			icongain1.image =  (Texture2D)Resources.Load("icon_gold");
		}
		
		if(nep.fin.crystal > 0)
		{
			gain3.label.text = " " + Language.Get("Crystal") + " (" + nep.fin.crystal + ")";
			icongain3.image = (Texture2D)Resources.Load("icon_crystal");
		}else
		{
			gain3.label.text = string.Empty;
			icongain3.image = null;
		}		
		
		if(nep.gaincardid > 0)
		{
			hero = DBLocal.Hero(nep.gaincardid);
			gain2.enabled = true;
			// Grade is 1-based, so grade 1 reads element 0 of both CARD_GRADE arrays.
			gain2.label.text = hero.name + "  (" + Language.Get(HeroCardViewScript.CARD_GRADE[hero.grade-1]) +" "+nep.gainstarcount+ " star)";
			gain2.style.normal.textColor = HeroCardViewScript.CARD_GRADE_COLOR[hero.grade-1];
			// Stores the grade colour as the blink's off colour, so the label alternates between
			// on_text_effect and its grade colour.
			off_text_effect_item = gain2.style.normal.textColor;
			icongain2.enabled = true;		
			GameObject.Find("iGUI Root").GetComponent<MainScript>().checkMissionExclamation();		
		}else{
			gain2.enabled = false;
			icongain2.enabled = false;
		}
		
		parent.setEnabled(true);
		StateChange.getInst().setEnable(false);
		MainScript.SetFont(ref parent.style, 13);
	}	
	void Update() {
		m_frame += Time.deltaTime;
		// The timer resets to 0 rather than subtracting 0.2, so the overshoot is dropped and each
		// toggle takes slightly over 0.2 seconds.
		if(m_frame > 0.2f)
		{
			isChange = !isChange;
			m_frame = 0f;
		}
		// Applied every frame, even while gain2 is disabled.
		gain2.style.normal.textColor = isChange? on_text_effect:off_text_effect_item;
		captured.labelColor = isChange? on_text_effect:off_text_effect;
		
	}
}
