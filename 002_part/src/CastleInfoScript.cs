/*
 * Drives the castle information window for whichever castle UserInfoScript.selectedCastleInfo
 * points to. init fills the labels from that record and splits on ownership. The player's own
 * castle shows research levels, building totals and conquest counts with a Collect button. Any
 * other castle gets "??" placeholders and an Attack or Back button. Update keeps the Collect
 * caption counting down each frame. OnClick routes button presses by their name string, mostly by
 * sending a request packet through MainScript.net, so the button name init chooses also decides
 * which branch a click takes.
 */
using UnityEngine;
using iGUI;

public class CastleInfoScript : MonoBehaviour
{
	public iGUILabel castleName;
	public iGUILabel fireLv, waterLv, earthLv, airLv, rank, score, mineCount, houseCount, AtkValue, DefValue;
	public iGUIImage elemental;
	public iGUIButton collectBtn, inviteBtn;
	public iGUILabel[] ConqCount = new iGUILabel[3];
	public iGUITextarea introduce;
	public iGUIButton deleteBtn, Nation_wall_Btn, official_btn;
    public iGUILabel sup_text, gold_text;
	
	public iGUIElement cardSel, official_view;
	iGUIContainer wnd;
	
	bool bInit = true;

	public iGUIImage goldStar;
	public iGUILabel lblMedal;
	
	public iGUIPanel resetPopup;

	public iGUIButton conqlist_btn;
	
	void Start()
	{
	}
	
    /// <summary>
    /// Text colours for the position title shown on other players' castles, indexed directly by
    /// selectedCastleInfo.position in init; there are 22 entries, so a position must lie in 0 to
    /// 21.
    /// </summary>
    public static Color[] POSITION_GRADE_COLOR =
    {
        new Color(174/255f, 153/255f, 150/255f),
        new Color(233/255f, 203/255f, 201/255f),
        new Color(240/255f, 158/255f, 144/255f),
        new Color(221/255f, 169/255f, 107/255f),
        new Color(180/255f, 139/255f, 28/255f),
        new Color(192/255f, 115/255f, 53/255f),
        new Color(207/255f, 94/255f, 11/255f),
        new Color(227/255f, 166/255f, 40/255f),
        new Color(158/255f, 177/255f, 0/255f),
        new Color(113/255f, 196/255f, 0/255f),
        new Color(15/255f, 170/255f, 90/255f),
        new Color(0/255f, 146/255f, 133/255f),
        new Color(0/255f, 120/255f, 255/255f),
        new Color(62/255f, 162/255f, 255/255f),
        new Color(22/255f, 180/255f, 174/255f),
        new Color(171/255f, 62/255f, 255/255f),
        new Color(194/255f, 12/255f, 227/255f),
        new Color(255/255f, 82/255f, 172/255f),
        new Color(255/255f, 33/255f, 106/255f),
        new Color(255/255f, 0/255f, 132/255f),
        new Color(255/255f, 0/255f, 0/255f),
        new Color(126/255f, 255/255f, 0/255f),
    };


	/// <summary>
	/// One-time setup of the window: scales the container, swaps fonts, and applies per-language
	/// label text and layout tweaks.
	/// </summary>
	void OnInit(){
		
		wnd = GetComponent<iGUIContainer>();

		LScr.scaling(ref wnd);
		MainScript.FontReplace(this.gameObject);
		
        // During the tutorial the introduction stays locked until the catch-all branch of OnClick
        // unlocks it.
        if(!TutorialScript.tutorial_complete)
        {
            introduce.readOnly = true;

        }

        if (Language.lang == "en")
        {
            sup_text.label.text = Language.Get("Sup.");

			atk_label.label.text = Language.Get("ATT");
        }
		

        if(Language.lang == "jp")
        {
            gold_text.positionAndSize.x = 0.1660194f;
            gold_text.refreshRect();
            MainScript.SetFont(ref gold_text.style, 10);
		}

		// A font size of 0 is treated as no font having been set, so the font is cleared and set
		// again at size 13; Update applies the same check to the collect button.
		if(lbl_position.style.fontSize == 0)
		{
			lbl_position.style.font = null;
			MainScript.SetFont(ref lbl_position.style, 13);
		}
	}

	double collect;
    public iGUILabel atk_label;

	/// <summary>
	/// Runs every frame but does nothing while the window's container is disabled.
	/// </summary>
	void Update()
	{
		if(!GetComponent<iGUIContainer>().enabled)
		{
			return;
		}
		// Only the player's own castle shows a countdown; for other castles the Attack or Back
		// caption set by init is left alone.
		if(UserInfoScript.selectedCastleInfo.useridx == UserInfoScript.userInfo.castle.useridx)
		{
			// While time remains, the caption shows it formatted by makeTimeString in parentheses;
			// at zero or below it reverts to plain Collect.
			collect = UserInfoScript.userInfo.GetRemainTime();
			if(collect > 0)
			{
				collectBtn.label.text = Language.Get("Collect") +"(" + MainScript.makeTimeString(collect) + ")";
			}
			else
			{
				collectBtn.label.text = Language.Get("Collect");
			}
		}
		if(collectBtn.style.fontSize == 0)
		{
			MainScript.SetFont(ref collectBtn.style, 13);
		}
	}

	public iGUILabel lbl_position;
	public iGUIImage img_hat;

	/// <summary>
	/// Fills the window from selectedCastleInfo, so that record must be set before this is called.
	/// </summary>
	public void init()
	{
		castleName.label.text = 	UserInfoScript.selectedCastleInfo.name;
		rank.label.text =			UserInfoScript.selectedCastleInfo.rank.ToString();
		score.label.text = 			UserInfoScript.selectedCastleInfo.score.ToString();
		introduce.value = 			UserInfoScript.selectedCastleInfo.introduce;
	
		// Maps the elemental name to a texture number: Water 2, Earth 3, Air 4, and Fire or any
		// other string 1. For example "Earth" loads "thumb_elemental_txt_3", or
		// "thumb_elemental_txt_3_en" when the language is "en".
		int nElem = 1;
		if(UserInfoScript.selectedCastleInfo.elemental.Equals("Water") == true) {
			nElem = 2;
		} 
		else
			if(UserInfoScript.selectedCastleInfo.elemental.Equals("Earth") == true) {
			nElem = 3;
		}
		else
			if(UserInfoScript.selectedCastleInfo.elemental.Equals("Air") == true) {
				nElem = 4;
			}
		elemental.image = CommonTexture.Get("thumb_elemental_txt_" + nElem);

		// Korean keeps the unsuffixed texture; every other language replaces it with the
		// language-suffixed one, and both lookups go through CommonTexture's cache.
		if(Language.lang != "kr")
		{
			elemental.image = CommonTexture.Get("thumb_elemental_txt_" + nElem + "_"+ Language.lang);
		}
		// Compares user indexes to decide whether the selected castle is the player's own.
		if(UserInfoScript.selectedCastleInfo.useridx == UserInfoScript.userInfo.castle.useridx)
		{
			collectBtn.label.text = Language.Get("Collect");
			// The button's name doubles as the OnClick tag, so the name set here chooses which
			// branch a click runs.
			collectBtn.name = "Collect";
			collectBtn.setPositionAndSize(new Rect(0.6f, 0.8517607f, 0.5f, 0.067f));
		
			inviteBtn.setEnabled(false);
			deleteBtn.setEnabled(true);
			Nation_wall_Btn.setEnabled(true);
			official_btn.setEnabled(true);
			introduce.readOnly = false;

			// English puts the level prefix first ("Lv 3"); other languages append it ("3Lv").
			if(Language.lang == "en")
			{
				fireLv.label.text = 	"Lv " + UserInfoScript.researchInfo[0].lv;
				waterLv.label.text = 	"Lv " + UserInfoScript.researchInfo[1].lv;
				earthLv.label.text = 	"Lv " + UserInfoScript.researchInfo[2].lv;
				airLv.label.text = 		"Lv " + UserInfoScript.researchInfo[3].lv;
			}
			else
			{
				fireLv.label.text = 	UserInfoScript.researchInfo[0].lv + "Lv";
				waterLv.label.text = 	UserInfoScript.researchInfo[1].lv+ "Lv";
				earthLv.label.text = 	UserInfoScript.researchInfo[2].lv+ "Lv";
				airLv.label.text = 		UserInfoScript.researchInfo[3].lv+ "Lv";
			}


			// Each total multiplies the counts of three building slots four apart by their income
			// entries: slots 0, 4 and 8 for mines, 1, 5 and 9 for houses, 2, 6 and 10 for attack,
			// and 3, 7 and 11 for defence. For example, 2 buildings in slot 0 with Incomes[0] = 10
			// and none in slots 4 and 8 shows "+20". buildInfo and Incomes each need 12 entries.
			int sum = UserInfoScript.buildInfo[0].count * BuildViewScript.Incomes[0] + UserInfoScript.buildInfo[4].count * BuildViewScript.Incomes[1] + UserInfoScript.buildInfo[8].count * BuildViewScript.Incomes[2];
			mineCount.label.text = 	"+" + sum.ToString();
			
			sum = UserInfoScript.buildInfo[1].count * BuildViewScript.Incomes[3] + UserInfoScript.buildInfo[5].count * BuildViewScript.Incomes[4] + UserInfoScript.buildInfo[9].count * BuildViewScript.Incomes[5];
			houseCount.label.text = "+" + sum.ToString();
			
			sum = UserInfoScript.buildInfo[2].count * BuildViewScript.Incomes[6] + UserInfoScript.buildInfo[6].count * BuildViewScript.Incomes[7] + UserInfoScript.buildInfo[10].count * BuildViewScript.Incomes[8];
			AtkValue.label.text = 	"+" + sum.ToString();
			
			sum = UserInfoScript.buildInfo[3].count * BuildViewScript.Incomes[9] + UserInfoScript.buildInfo[7].count * BuildViewScript.Incomes[10] + UserInfoScript.buildInfo[11].count * BuildViewScript.Incomes[11];
			DefValue.label.text = 	"+" + sum.ToString();
			
			// ConqCount and occupiedCount must both hold at least 3 entries.
			for(int i = 0; i < 3; i++)
			{
				ConqCount[i].label.text = UserInfoScript.selectedCastleInfo.occupiedCount[i].ToString();
			}
			lbl_position.label.text = string.Empty;
			
			deleteBtn.setEnabled(true);
			img_hat.setEnabled(false);
		}
		else
		{
			// The castle counts as friendly when its owner is in the Alliance array or in
			// OccupiedList; friendly castles get Back and no invite, while others get Attack and
			// an enabled invite button.
			int ally_index = System.Array.FindIndex(UserInfoScript.Alliance, delegate (stAlly r) {
				 return r.useridx == UserInfoScript.selectedCastleInfo.useridx;
				});
			if(UserInfoScript.OccupiedList.FindIndex(delegate (stOccupiedListItem r) {
				 return r.useridx == UserInfoScript.selectedCastleInfo.useridx;
				}) >= 0 || ally_index >= 0)
			{
				collectBtn.label.text = Language.Get("Back");
				collectBtn.name = "Back";
				collectBtn.setPositionAndSize(new Rect(0.5f, 0.8517607f, 0.5f, 0.067f));

				inviteBtn.setEnabled(false);
			}
			else
			{
				collectBtn.label.text = Language.Get("Attack");
				collectBtn.name = "Attack";
				collectBtn.setPositionAndSize(new Rect(0.5f, 0.8517607f, 0.5f, 0.067f));

				inviteBtn.setEnabled(true);
			}
			// Another player's research and building data are not shown, so every stat becomes
			// "??" and the introduction is locked.
			deleteBtn.setEnabled(false);
			introduce.readOnly = true;
			Nation_wall_Btn.setEnabled(false);
			official_btn.setEnabled(false);
			fireLv.label.text = "??";
			waterLv.label.text = "??";
			earthLv.label.text = "??";
			airLv.label.text = "??";
			mineCount.label.text = "??";
			houseCount.label.text = "??";
			AtkValue.label.text = "??";
			DefValue.label.text = "??";
			
			for(int i = 0; i < 3; i++)
			{
				ConqCount[i].label.text = "??";
			}
			
			deleteBtn.setEnabled(false);
            img_hat.setEnabled(true);
			// The position title is looked up by a key such as "Pos3" and coloured from
			// POSITION_GRADE_COLOR at the same index.
			lbl_position.label.text = Language.Get("Pos"+UserInfoScript.selectedCastleInfo.position.ToString());
            lbl_position.labelColor = POSITION_GRADE_COLOR[UserInfoScript.selectedCastleInfo.position];
			Debug.Log("UserInfoScript.userInfo.castle.position : " + UserInfoScript.userInfo.castle.position);
		}
		
		// The gold star and its "x" count appear only when the count is positive.
		if(UserInfoScript.selectedCastleInfo.goldstarCount > 0)
		{
			lblMedal.label.text = "x"+UserInfoScript.selectedCastleInfo.goldstarCount;
			
			goldStar.setEnabled(true);
			lblMedal.setEnabled(true);
		}
		else
		{
			goldStar.setEnabled(false);
			lblMedal.setEnabled(false);			
		}

	}
	
	/// <summary>
	/// obj is cast to a string tag naming the pressed button; each branch matches one name, and the
	/// final else catches every unmatched tag.
	/// </summary>
	public void OnClick(object obj)
	{
		string tag = (string) obj;
		
		// During the tutorial, every tag except the currently allowed button's name is ignored.
		if(TutorialScript.tutorial_complete == false)
		{
			if(!tag.Equals(TutorialScript.able_button.name))
				return;
		}

		if(tag.Equals("Attack"))
		{
			// Attacking requires at least 10 AP; below that, error 101 is raised and nothing is
			// sent.
			if(UserInfoScript.userInfo.castle.AP < 10)	
			{
				UserInfoScript.SetError(101);
				return;
			}
			
			UserInfoScript.AttackTo.userid = UserInfoScript.selectedCastleInfo.useridx;
			// When the card list is flagged for refresh, the card selection view is queued as
			// waiting while a CM_CARDLIST request goes out; otherwise the view opens at once and
			// builds its list locally.
			if(UserInfoScript.bUpdatedCardList)
			{
				StateChange.getInst().setNextWaiting(cardSel.gameObject);
				Packet packet = new Packet((ushort)PacketType.CM_CARDLIST);
				packet.WriteInt(1);
				
				MainScript.net.SendData(packet);
			}
			else
			{
				StateChange.getInst().setNext(cardSel.gameObject, false);
				cardSel.GetComponent<HeroCardViewScript>().initCardList(2);
				
				Debug.Log("castle info : initCardList");
			}
		}
		else
			if(tag.Equals("Back"))
		{
			StateChange.getInst().setBack();
		}
		else
			if(tag.Equals("modifyIntroBtn"))
		{
			// The introduction is sent only while it is editable, which init allows only on the
			// player's own castle.
			if(introduce.readOnly == false)
			{
				Packet packet = new Packet((ushort)PacketType.CM_MODIFYINTRODUCE);
				packet.WriteString(introduce.value, StrLen.MAX_CASTLEINTROLEN);
				
				MainScript.net.SendData(packet);
			}
		}
		else
			if(tag.Equals("commentBtn"))
		{
			Packet packet = new Packet((ushort)PacketType.CM_GETWALL);
			packet.WriteLong(UserInfoScript.selectedCastleInfo.useridx);
			
			MainScript.net.SendData(packet);
		}
		else
			if(tag.Equals("inviteBtn"))
		{
			Packet packet = new Packet((ushort)PacketType.CM_INVITEALLY);
			packet.WriteString(UserInfoScript.selectedCastleInfo.name, StrLen.MAX_CASTLENAMELEN);
			
			MainScript.net.SendData(packet);
		}
		else
			if(tag.Equals("Collect"))
		{
			Packet packet = new Packet((ushort)PacketType.CM_COLLECT);
			packet.WriteLong(UserInfoScript.selectedCastleInfo.useridx);
			
			MainScript.net.SendData(packet);
            // In tutorial step 1, collecting marks the step finished and reopens the tutorial
            // popup on that step.
            if(TutorialPopupScript.tutorial_step == 1)
            {
                GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().tutorial_step_finish = true;
                GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().Open(TutorialPopupScript.tutorial_step);
            }
		}
		else if(tag.Equals("ArtifactBtn"))
		{
			// When buffs are flagged for update they are requested from the server first;
			// otherwise the artifact popup opens directly.
			if(UserInfoScript.bUpdateBuffs)
			{
				Packet packet = new Packet((ushort)PacketType.CM_GETBUFFS);
				MainScript.net.SendData(packet);
			}
			else
			{
				GameObject.Find("ArtifactPopup").GetComponent<ArtifactPopupScript>().Open();
			}
			
		}
		else
			if(tag.Equals(deleteBtn.name))
		{
			resetPopup.GetComponent<ResetPopupScript>().Open(0);
		}
		else if(tag.Equals(Nation_wall_Btn.name))
		{
			Packet packet = new Packet((ushort)PacketType.CM_GETNATIONWALL);
			MainScript.net.SendData(packet);
		}
        else if(tag.Equals(official_btn.name))
        {
            // The position info request is sent and the official view is switched to without
            // waiting for a reply.
            Packet packet = new Packet((ushort)PacketType.CM_GETPOSITIONINFO);
            MainScript.net.SendData(packet);

            StateChange.getInst().setNext(official_view.gameObject, false);

        }
		else
		{	
            
			// Any other tag requests the occupied list; during the tutorial this click also
			// unlocks the introduction textarea.
			Packet packet = new Packet((ushort)PacketType.CM_OCCUPIEDLIST);
			packet.WriteInt(1);
			
			MainScript.net.SendData(packet);
            
            if(!TutorialScript.tutorial_complete)
            {
                introduce.readOnly = false;
            }
		}
		
	}
}
