/*
 * Shows one unit's details in the army screen and sends its action button either to selling or to
 * summoning. Start scales the panel to the army view, clears fonts on larger screens and, at
 * tutorial step 3, puts a touch box over the action button; Update blinks that box using
 * TutorialScript's shared phase. SetMonInfo fills the labels from the given info and the local
 * monster table, and picks Sell or Summon from the army view's bShowOwnArmy. OnClick then opens
 * the matching popup.
 */
using UnityEngine;
using iGUI;

public class UnitDetailScript : MonoBehaviour
{
    public iGUIButton summonBtn;   

    public iGUIPanel summonPopup;
    public iGUIPanel sellPopup;
    
    public iGUIImage monImage;
    public iGUIImage elementalImage;
    public iGUILabel monName;
    public iGUILabel reqResearch;
    public iGUILabel needNuke;
    public iGUILabel needTime;
    public iGUILabel ownCount;
    public iGUILabel sup_text;

    public iGUIElement ArmyView;
    
    /// <summary>
    /// Static and found by name only at step 3; Update blinks it while it is non-null and the
    /// tutorial is incomplete.
    /// </summary>
    public static iGUIProgressBar touchbox_unitdetail = null;

    // 각 계정의 Monidx list index
    stMonInfo mon;
    
    int own_count;
    bool bOwnArmy = true;
    
    void Start()
	{
		iGUIContainer Container = this.gameObject.GetComponent(typeof(iGUIContainer)) as iGUIContainer;
		LScr.scaling(ArmyView.rect, ref Container.rect);
		Container.refreshRect();
		
		// On scales above 1 every button font is cleared, while labels that have no font are
		// skipped.
		if(LScr.Scale() > 1f)
		{
			iGUIButton[] ii = this.GetComponentsInChildren<iGUIButton>();
			for(int i=0; i<ii.Length; i++)
			{
				ii[i].style.font = null;
			}
			
			iGUILabel[]	ll = this.GetComponentsInChildren<iGUILabel>();
			for(int i=0; i<ll.Length; i++)
			{
				if(ll[i].style.font == null)
					continue;
				ll[i].style.font = null;
			}
		}
		
		if(TutorialPopupScript.tutorial_step == 3)
		{
			touchbox_unitdetail = GameObject.Find("touchbox_unit_detail").GetComponent<iGUIProgressBar>();
			touchbox_unitdetail.setEnabled(true);
			touchbox_unitdetail.setPositionAndSize(summonBtn.positionAndSize);
		}
	}
	
	void Update()
	{
		if(!TutorialScript.tutorial_complete && touchbox_unitdetail != null)
		{
			touchbox_unitdetail.fillStyle.normal.background = TutorialScript.isChange ? TutorialScript.on : TutorialScript.off;
		}
		// 처음 데이터가 없을 경우
		if(monName.style.fontSize == 0)
			font_reset(this.gameObject);
	}
	
	public void SetMonInfo(stMonInfo mi)
	{
		mon = mi;
		DBMon data = DBLocal.Monster(mon.monidx);
		
		// Custom numeric format: monidx 7 gives "monster/monster_07", and 123 gives
		// "monster/monster_123".
		monImage.image = (Texture2D)Resources.Load(mon.monidx.ToString("monster/monster_00"));
		// Elemental 4 shows no icon. Korean uses the base texture name, and other languages add a
		// suffix; for example, 2 with "en" gives "thumb_elemental_txt_2_en".
		if(data.elemental == 4)
			elementalImage.image = null;
		else
		{
			if(Language.lang == "kr")
				elementalImage.image = CommonTexture.Get("thumb_elemental_txt_" + data.elemental);
			else
				elementalImage.image = CommonTexture.Get("thumb_elemental_txt_" + data.elemental + "_" + Language.lang);
		}
		
		monName.label.text = data.name;
		// In both branches, monidx 73–76 and 77–80 get the fixed levels 108 and 116 instead of
		// requireLv; only the English branch also sets sup_text.
		if(Language.lang == "en")
		{
		    // 핵몹 연구 level
		    if (mon.monidx > 72 && mon.monidx < 77)
		    {
		        reqResearch.label.text = Language.Get("Lv.108");
		    }
		    else if (mon.monidx > 76 && mon.monidx < 81)
		    {
		        reqResearch.label.text = Language.Get("Lv.116");
		    }
		    else
		    {
		        reqResearch.label.text = Language.Get("Lv.") + mon.requireLv.ToString("0");
		    }
		    sup_text.label.text = Language.Get("Sup.");
		}
		else
		{
		    // 핵몹 연구 level
		    if (mon.monidx > 72 && mon.monidx < 77)
		    {
		        reqResearch.label.text = Language.Get("108 Level");
		    }
		    else if (mon.monidx > 76 && mon.monidx < 81)
		    {
		        reqResearch.label.text = Language.Get("116 Level");
		    }
		    else
		    {

		        // The "0 Level" format rounds to a whole number, e.g. 12 gives "12 Level".
		        reqResearch.label.text = mon.requireLv.ToString("0 Level");
		    }

		}
		needNuke.label.text = data.nuke.ToString();
		// The label named for time receives the monster's power value.
		needTime.label.text = data.power.ToString();
		ownCount.label.text = mon.owncount.ToString();
		own_count = mon.owncount;
		
		// Read on every SetMonInfo call, so the button follows the army view's current mode.
		bOwnArmy = ArmyView.GetComponent<ArmyViewScript>().bShowOwnArmy;
		
		summonBtn.label.text = bOwnArmy ? Language.Get("Sell") : Language.Get("Summon");
	}
	
	public void OnClick(object obj)
	{
		string name = (string)obj;
		if(name.Equals(summonBtn.name))
		{
			if(bOwnArmy)
			{
				//판매
				sellPopup.GetComponent<SellPopupScript>().Open(mon.monidx, mon.owncount, true);
			}
			else
			{
				// An owned count of 9999 or more blocks summoning and shows the full message
				// instead.
				if (own_count < 9999)
				{
					summonPopup.GetComponent<SummonPopupScript>().Open(mon.monidx);
				}
				else
				{
					MsgPopupScript.instance.setMessage(Language.Get("Unitcount_Full"));
				}
			}
		}
		
	}
	/// <summary>
	/// Clears the fonts of the window, the panel and every child label, text area, text field and
	/// button, then sets them to size 13; number fields are only cleared.
	/// </summary>
	void font_reset(GameObject g)
	{
		float scale = LScr.Scale();
		bool b = scale > 1f;
	
		iGUIWindow Window = g.GetComponent(typeof(iGUIWindow)) as iGUIWindow;
		if(Window != null)
		{
			Window.style.font = null;MainScript.SetFont(ref Window.style, 13);
		}
		iGUIPanel Panel = g.GetComponent(typeof(iGUIPanel)) as iGUIPanel;
		if(Panel != null)
		{
			Panel.style.font = null;MainScript.SetFont(ref Panel.style, 13);
		}

		iGUILabel[] ll;
		ll = g.GetComponentsInChildren<iGUILabel>();
		for(int i=0; i<ll.Length; i++)
		{
			ll[i].style.font = null;		MainScript.SetFont(ref ll[i].style, 13);
		}
		
		iGUITextarea[] tl;
		tl = g.GetComponentsInChildren<iGUITextarea>();
		for(int i=0; i<tl.Length; i++)
		{
			tl[i].style.font = null;						MainScript.SetFont(ref tl[i].style, 13);
		}
		
		iGUITextfield[] pl;
		pl = g.GetComponentsInChildren<iGUITextfield>();
		for(int i=0; i<pl.Length; i++)
		{
			pl[i].style.font = null;						MainScript.SetFont(ref pl[i].style, 13);
		}
		
		iGUINumberField[] nl;
		nl = g.GetComponentsInChildren<iGUINumberField>();
		for(int i=0; i<nl.Length; i++)
		{
			nl[i].style.font = null;
		}
		
		iGUIButton[] Btns;
		Btns = g.GetComponentsInChildren<iGUIButton>();		
		for(int i=0; i<Btns.Length; i++)
		{
			Btns[i].style.font = null;						MainScript.SetFont(ref Btns[i].style, 13);
		}
	}
}
