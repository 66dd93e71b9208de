/*
 * Shows the list of attack targets and keeps the armageddon and raid buttons up to date.
 * initBattleList rebuilds the list from UserInfoScript.BattleList, and makeButton adds one row per
 * entry. Row buttons take templateBtn's click handler, and OnClick reads the row index back from
 * each button's name. While the container is enabled, Update rewrites both status labels every
 * frame with the remaining time. When a timer reaches zero, it resets the status and sends
 * CM_BATTLELIST. initBattleList sets bfont_reset, and from then on each Update calls font_reset.
 */
using UnityEngine;

using iGUI;

public class BattleViewScript : MonoBehaviour {

	/// <summary>
	/// Card selection view that OnClick switches to when an attack is chosen. It needs a
	/// HeroCardViewScript, because one OnClick path calls initCardList on it.
	/// </summary>
	public iGUIElement cardSelView;
	public iGUIContainer armaState;
	public iGUIPanel armaPopup;
	/// <summary>
	/// battleWith and raidBtn also act as status displays, and Update and initBattleList rewrite
	/// their labels. templateBtn supplies the onClick handler that is copied onto every generated
	/// row button.
	/// </summary>
	public iGUIButton battleWith, raidBtn, templateBtn;

	public iGUIScrollView castleList;
	public iGUILabel lblDefendCount;

	public iGUIContainer raidState;
	/// <summary>
	/// Tutorial highlight that makeButton places over the first attack button; OnClick disables it
	/// at tutorial step 8.
	/// </summary>
	public static iGUIProgressBar touch_battle;

	/// <summary>
	/// OnClick sets this to true when the chosen target's useridx is 0, which is the same value
	/// makeButton treats as the raid boss row.
	/// </summary>
	public static bool bRaidBossAttack = false;
	public static string BossAttackMsg = string.Empty;
	/// <summary>
	/// Set at the end of initBattleList; while it is true, each Update calls font_reset.
	/// </summary>
	public static bool bfont_reset = false;

	/// <summary>
	/// Label colours for a target's position grade. makeButton indexes this by
	/// stBattleListItem.position directly, so position must lie in 0..21 for these 22 entries.
	/// </summary>
	public static Color[] POSITION_GRADE_COLOR = new Color[] {
		new Color(174f/255f, 153f/255f, 150f/255f),
		new Color(233f/255f, 203f/255f, 201f/255f),
		new Color(240f/255f, 158f/255f, 144f/255f),
		new Color(221f/255f, 169f/255f, 107f/255f),
		new Color(180f/255f, 139f/255f, 28f/255f),
		new Color(192f/255f, 115f/255f, 53f/255f),
		new Color(207f/255f, 94f/255f, 11f/255f),
		new Color(227f/255f, 166f/255f, 40f/255f),
		new Color(158f/255f, 177f/255f, 0f),
		new Color(113f/255f, 196f/255f, 0f),
		new Color(15f/255f, 170f/255f, 90f/255f),
		new Color(0f, 146f/255f, 133f/255f),
		new Color(0f, 120f/255f, 1f),
		new Color(62f/255f, 162f/255f, 1f),
		new Color(22f/255f, 180f/255f, 174f/255f),
		new Color(171f/255f, 62f/255f, 1f),
		new Color(194f/255f, 12f/255f, 227f/255f),
		new Color(1f, 82f/255f, 172f/255f),
		new Color(1f, 33f/255f, 106f/255f),
		new Color(1f, 0f, 132f/255f),
		new Color(1f, 0f, 0f),
		new Color(126f/255f, 1f, 0f) };

	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// Scales the root container and swaps fonts, then pins the two status buttons to fixed
	/// relative rectangles, with raidBtn directly below battleWith.
	/// </summary>
	void OnInit() {
		iGUIContainer root = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref root);
		MainScript.FontReplace(gameObject);

		battleWith.setPositionAndSize(new Rect(0.5f, 0.3f, 0.7f, 0.067f));
		raidBtn.setPositionAndSize(new Rect(0.5f, 0.3716218f, 0.7f, 0.067f));
	}
	
	// Update is called once per frame
	void Update () {
		// All polling stops while the view's container is disabled, so the timers only drive
		// labels and requests while it is enabled.
		if(!gameObject.GetComponent<iGUIContainer>().enabled) return;

		// check armageddon state
		if(UserInfoScript.LordOfD.status > 0)
		{
			battleWith.label.text = Language.Get(UserInfoScript.LordOfD.status == 1 ? "ArmageddonState" : "Peaceful") + " " + MainScript.makeTimeString(UserInfoScript.LordOfD.GetRemainTime());
			// Setting status to 0 before sending makes the status > 0 check fail from the next
			// frame. As a result, one CM_BATTLELIST request goes out per expired timer rather than
			// one per frame.
			if(UserInfoScript.LordOfD.GetRemainTime() == 0) {
				// need update
				UserInfoScript.LordOfD.status = 0;
				
				// request armageddon
				Packet outdata = new Packet(PacketType.CM_BATTLELIST);
				MainScript.net.SendData(outdata);
			}
		}

		// check raid state
		switch((eRaidState)UserInfoScript.Raid.status)
		{
		case eRaidState.eRaidState_Peace:
			raidBtn.label.text = Language.Get("Raid");
			break;

		case eRaidState.eRaidState_WaitForAppearance:
			raidBtn.label.text = string.Format(Language.Get("raidstate1"), MainScript.makeTimeString(UserInfoScript.Raid.GetRemainTime()));

			// need update
			if(UserInfoScript.Raid.GetRemainTime() == 0)
			{
				// Same one-shot pattern as armageddon: dropping to Peace stops this case from
				// running again, and on the next frame the Peace case relabels the button Raid.
				UserInfoScript.Raid.status = (int)eRaidState.eRaidState_Peace;

				// request raid
				Packet outdata = new Packet(PacketType.CM_BATTLELIST);
				MainScript.net.SendData(outdata);
			}
			break;

		case eRaidState.eRaidState_Hunting:
			raidBtn.label.text = string.Format(Language.Get("raidstate2"), MainScript.makeTimeString(UserInfoScript.Raid.GetRemainTime()));

			// need update
			if(UserInfoScript.Raid.GetRemainTime() == 0)
			{
				// Hunting expiry resets the status and requests the list exactly as
				// WaitForAppearance does.
				UserInfoScript.Raid.status = (int)eRaidState.eRaidState_Peace;

				// request raid
				Packet outdata = new Packet(PacketType.CM_BATTLELIST);
				MainScript.net.SendData(outdata);
			}
			break;

		// Both finished outcomes share one label. A status outside the five handled cases leaves
		// the label unchanged.
		case eRaidState.eRaidState_KilledBoss:
		case eRaidState.eRaidState_RanAway:
			raidBtn.label.text = Language.Get("Raid Result");
			break;
		}
		
		if(bfont_reset)	font_reset();
	}
	/// <summary>
	/// obj is cast to a string and compared with element names. The two status buttons match by
	/// name; generated rows match by an attack or castle prefix followed by the row index.
	/// </summary>
	public void OnClick(object obj)
	{
		string strObj = (string)obj;
		// While the tutorial is incomplete, only the first row's attack button, named attack0,
		// gets through.
		if(!TutorialScript.tutorial_complete && !strObj.Equals("attack0")) return;

		if(strObj.Equals(battleWith.name))
		{
			// show armageddon state
			if(UserInfoScript.LordOfD.status > 0)
			{
                // An active or peaceful armageddon (status above 0) asks the server for its state.
                // Status 0 opens the activation popup instead.
                Packet send = new Packet(PacketType.CM_ARMAGEDDONSTATE);
				MainScript.net.SendData(send);
			}
			else
			{
				armaPopup.GetComponent<ResetPopupScript>().Open(1);
			}
		}
		else if(strObj.Equals(raidBtn.name))
		{
			if(UserInfoScript.Raid.status == (int)eRaidState.eRaidState_Peace)
			{
				MsgPopupScript.instance.setMessage(Language.Get(("raidnotready")));
				return;
			}
			// Peace and WaitForAppearance reject the click with the same message. Hunting,
			// KilledBoss and RanAway fall through to a CM_GETRAIDSTATE request.
			if(UserInfoScript.Raid.status == (int)eRaidState.eRaidState_WaitForAppearance)
			{
				MsgPopupScript.instance.setMessage(Language.Get(("raidnotready")));
				return;
			}
			else
			{
				Packet outdata = new Packet(PacketType.CM_GETRAIDSTATE);
				MainScript.net.SendData(outdata);
			}
		}
		else if(strObj.Contains("attack"))
		{
			// Step 8 marks the tutorial step finished and hides the highlight that makeButton
			// created at step 7.
			if(TutorialPopupScript.tutorial_step == 8)
			{
				GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().tutorial_step_finish = true;
				touch_battle.setEnabled(false);
			}

			// check ap
			if(UserInfoScript.userInfo.castle.AP < UserInfoScript.GetProperty(PropertyIdx.BATTLE_AP))
			{
				// The castle's AP must cover BATTLE_AP; otherwise an error is set and nothing is
				// sent and no target is recorded.
				UserInfoScript.SetError(101);
				return;
			}

			// attack to
			int idx = MainScript.ToInt(strObj.Substring(6, strObj.Length - 6));

			// The index is the text after the six-letter prefix, e.g. attack12 gives 12, and it
			// must be a valid BattleList index.
			UserInfoScript.AttackTo.userid = UserInfoScript.BattleList[idx].useridx;
			if(UserInfoScript.AttackTo.userid == 0) bRaidBossAttack = true; // attack raid boss...
			else bRaidBossAttack = false;

			// send card list request
			if(UserInfoScript.bUpdatedCardList)
			{
				// When bUpdatedCardList is set, the view change is queued as waiting and a
				// CM_CARDLIST request is sent. Otherwise the view switches at once and
				// initCardList is called directly.
				StateChange.getInst().setNextWaiting(cardSelView.gameObject);

				Packet outdata = new Packet(PacketType.CM_CARDLIST);
				outdata.WriteInt(1);
				MainScript.net.SendData(outdata);
			}
			else
			{
				// go to card selection view
				StateChange.getInst().setNext(cardSelView.gameObject);
				cardSelView.GetComponent<HeroCardViewScript>().initCardList(2);
			}
		}
		else if(strObj.Contains("castle"))
		{
			// get castle info
			int idx = MainScript.ToInt(strObj.Substring(6, strObj.Length - 6));

			// castle4 yields index 4, and that target's useridx is written as a long. Boss rows
			// rename their name button to boss, so they never reach this branch.
			Packet send = new Packet(PacketType.CM_GETCASTLEINFO);
			send.WriteLong(UserInfoScript.BattleList[idx].useridx);
			MainScript.net.SendData(send);
		}
	}
	
	/// <summary>
	/// Rebuilds the whole list: it removes the old elements, adds a 65-unit description header,
	/// then adds one 51-unit row per BattleList entry, so the list reflects BattleList only as of
	/// this call.
	/// </summary>
	public void initBattleList() {
		castleList.removeAll();

		// make menu
		iGUITextarea descText = castleList.addElement<iGUITextarea>();
		descText.setPositionAndSize(LScr.Get(new Rect(5, 0, 310, 65)));
		// Fills the localized description with the battle AP cost and the armageddon time
		// property.
		descText.value = string.Format(Language.Get("BattleDesc"), UserInfoScript.GetProperty(PropertyIdx.BATTLE_AP), UserInfoScript.GetProperty(PropertyIdx.ARMAGEDDON_TIME));
		descText.style.normal.background = CommonTexture.Get("paper_01");
		descText.style.font = null;
		descText.style.alignment = TextAnchor.MiddleCenter; //center alignment
		descText.style.normal.textColor = new Color(0,0,0); //draw text black
		descText.labelWidth = 0;
		descText.readOnly = true;
		descText.layer = 1;
		
		// make element
		for(int j = 0 ; j < UserInfoScript.BattleList.Count ; j ++) makeButton(UserInfoScript.BattleList[j], j);
	
		// Height follows makeButton's layout: 65 for the header plus 51 for each item the scroll
		// view counts. Scrolling is reset to the top.
		castleList.areaHeight = LScr.Get(65 + 51 * castleList.itemCount);
		castleList.scrollPosition.y = 0;
		castleList.refreshRect();

		// update state
		if(UserInfoScript.LordOfD.status > 0)
		{
			// Unlike Update, this also labels the inactive case, so at status 0 the button offers
			// activation.
			battleWith.label.text = Language.Get(UserInfoScript.LordOfD.status == 1 ? "ArmageddonState" : "Peaceful") + " " + MainScript.makeTimeString(UserInfoScript.LordOfD.GetRemainTime());
			battleWith.style.font = null;
		}
		else
		{
			battleWith.label.text = Language.Get("Activate Armageddon");
			battleWith.style.font = null;
		}
		
		// check raid state
		switch((eRaidState)UserInfoScript.Raid.status)
		{
		case eRaidState.eRaidState_Peace:
			raidBtn.label.text = Language.Get("Raid");
			break;
			
		case eRaidState.eRaidState_WaitForAppearance:
			raidBtn.label.text = string.Format(Language.Get("raidstate1"), MainScript.makeTimeString(UserInfoScript.Raid.GetRemainTime()));
			raidBtn.style.font = null;
			break;
			
		case eRaidState.eRaidState_Hunting:
			raidBtn.label.text = string.Format(Language.Get("raidstate2"), MainScript.makeTimeString(UserInfoScript.Raid.GetRemainTime()));
			raidBtn.style.font = null;
			break;
			
		case eRaidState.eRaidState_KilledBoss:
		case eRaidState.eRaidState_RanAway:
			raidBtn.label.text = Language.Get("Raid Result");
			raidBtn.style.font = null;
			break;
		}
		
		// font_reset applies fonts to the newly created elements from the next Update on.
		bfont_reset = true;
	}
	/// <summary>
	/// Adds one row at y = 65 + idx * 51 (idx 2 sits at 167). The row holds a name button, labels
	/// and icons for its target type, a background image and an attack button.
	/// </summary>
	private void makeButton(stBattleListItem item, int idx)
	{	
		iGUIContainer item_row = castleList.addElement<iGUIContainer>();
		item_row.name = idx.ToString("ListItem00");
		item_row.setPositionAndSize(LScr.Get(new Rect(0, 65 + idx * 51, 312, 51)));
		
		iGUIButton btn = item_row.addElement<iGUIButton>();
		btn.setPositionAndSize(LScr.Get(new Rect(55, 10, 100, 30)));
		// Boss rows outside the kr language use the name as a localization key; player names are
		// shown as given.
		if(item.useridx == 0 && Language.lang != "kr")
			btn.label.text = Language.Get(item.name);
		else
			btn.label.text = item.name;
		btn.style.clipping = TextClipping.Overflow;
		btn.style.fixedHeight = 0;
		btn.style.font = null;
		btn.style.normal.background = null;
		btn.style.hover.background = null;
		btn.style.active.background = null;
		btn.onClick = templateBtn.onClick;
		// Clicking the name goes to OnClick's castle branch, which requests castle info for this
		// row.
		btn.name = string.Format("castle{0}", idx);
		btn.style.alignment = TextAnchor.UpperLeft;
		
		iGUIImage img;

		if(item.useridx != 0) // for PVP
		{
			iGUILabel txt = item_row.addElement<iGUILabel>();
			txt.setPositionAndSize(LScr.Get(new Rect(65, 30, 50, 20)));
			txt.label.text = Language.Get("Colony") + ": " + item.occupiedCount; 
			txt.style.font = null;
			txt.style.normal.textColor = new Color(254f/256f, 188f/256f, 52f/256f);
			txt.name = "1";
			txt.layer = 1;

			// Maps Water to 2, Earth to 3, Air to 4, and any other string to 1. The number selects
			// the thumbnail.
			int nation = 1;
			if(item.elemental.Equals("Water")) nation = 2;
			else if(item.elemental.Equals("Earth")) nation = 3;
			else if(item.elemental.Equals("Air")) nation = 4;

			img = item_row.addElement<iGUIImage>();
			img.setPositionAndSize(LScr.Get(new Rect(10, 7, 38, 38)));
			img.image = CommonTexture.Get("thumb_elemental_txt_" + nation);
			// Non-kr languages append the language code, and a match with weaknation swaps in the
			// weak variant. For example, nation 2 in en as the weak nation loads
			// thumb_elemental_txt_2_weak_en.
			if(Language.lang != "kr") img.image = CommonTexture.Get("thumb_elemental_txt_" + nation+ "_" + Language.lang);
			if(nation == UserInfoScript.weaknation) {
				img.image = CommonTexture.Get("thumb_elemental_txt_" + nation + "_weak");
				if(Language.lang != "kr") img.image = CommonTexture.Get("thumb_elemental_txt_" + nation + "_weak_" + Language.lang);
			}
			img.name = "3";
			img.layer = 1;

			img = item_row.addElement<iGUIImage>();
			img.setPositionAndSize(LScr.Get(new Rect(145, 29, 20, 20)));
			img.image = (Texture2D)Resources.Load("hat");
			
			txt = item_row.addElement<iGUILabel>();
			txt.setPositionAndSize(LScr.Get(new Rect(170, 30, 50, 20)));
			txt.label.text = Language.Get("Pos" + item.position); 
			// position indexes the colour table directly, so a value outside 0..21 throws here.
			txt.labelColor = POSITION_GRADE_COLOR[item.position];
			txt.style.font = null;
			txt.style.normal.textColor = new Color(254f/256f, 188f/256f, 52f/256f);
			txt.name = "1";
			txt.layer = 1;
		}
		else // raid boss
		{
			// Renaming drops the castle prefix, so the boss name button no longer matches
			// OnClick's castle branch.
			btn.name = "boss";
			btn.labelColor = new Color(190f/255f, 55f/255f, 115f/255f);

			iGUILabel txt = item_row.addElement<iGUILabel>();
			txt.setPositionAndSize(LScr.Get(new Rect(65, 30, 50, 20)));
			txt.label.text = Language.Get("Boss");
				txt.style.font = null;
			txt.style.normal.textColor = new Color(255f/256f, 84f/256f, 0f/256f);
			txt.name = "1";
			txt.layer = 1;

			img = item_row.addElement<iGUIImage>();
			img.setPositionAndSize(LScr.Get(new Rect(10, 5, 38, 38)));
			img.image = CommonTexture.Get("thumb_raid");
			img.name = "3";
			img.layer = 1;
		}
		
		// Background image covering the whole row, added after the row's content.
		img = item_row.addElement<iGUIImage>();
		img.setPositionAndSize(LScr.Get(new Rect(4, 0, 312, 51)));
		img.image = (Texture2D)Resources.Load("bg_list_4");
		img.name = "2";
		img.layer = 0;

		btn = item_row.addElement<iGUIButton>();
		btn.setPositionAndSize(LScr.Get(new Rect(250, 8, 56, 32)));
		btn.label.text = Language.Get("Attack");
		btn.style.font = null;
		btn.style.fixedWidth = 0;
		btn.style.fixedHeight = 0;
		btn.style.normal.background = (Texture2D)Resources.Load("btn_s_off");
		btn.style.hover.background = btn.style.normal.background;
		btn.style.active.background = (Texture2D)Resources.Load("btn_s_on");
		btn.style.border.top = 0; btn.style.border.bottom = 0; btn.style.border.right = 0; btn.style.border.left = 0; 
		btn.onClick = templateBtn.onClick;
		// The custom format keeps the letters literal and replaces 0 with the index, so 3 becomes
		// attack3, which matches OnClick's prefix parse.
		btn.name = idx.ToString("attack0");

		// Only the first row, and only during tutorial step 7, gets a full progress bar textured
		// with TutorialScript.on, placed exactly over the attack button as a touch hint.
		if(!TutorialScript.tutorial_complete && idx == 0
		   && TutorialPopupScript.tutorial_step == 7)
		{
			iGUIProgressBar progressBar = item_row.addElement<iGUIProgressBar>();
			progressBar.fillStyle.fixedHeight = 0;
			progressBar.emptyStyle.fixedHeight = 0;
			progressBar.value = 100;
			progressBar.setPositionAndSize(btn.positionAndSize);
			progressBar.fillStyle.normal.background = TutorialScript.on;
			progressBar.emptyStyle.normal.background = null;
			progressBar.layer = 2;

			// Kept in the static field so OnClick can disable it at step 8.
			touch_battle = progressBar;
		}
	}

	/// <summary>
	/// Clears each style's font and reapplies size 13 through MainScript.SetFont. This covers the
	/// panel, every label and text area (inactive ones included) and the active buttons, since the
	/// button lookup passes no includeInactive flag.
	/// </summary>
	void font_reset()
	{
		float scale = LScr.Scale();
		bool bChange = scale > 1 ? true : false;

		iGUIPanel panel = gameObject.GetComponent<iGUIPanel>();
		if(panel != null) {
			panel.style.font = null;
			MainScript.SetFont(ref panel.style, 13);
		}
		
		iGUILabel[] labels = gameObject.GetComponentsInChildren<iGUILabel>(true);
		for(int i = 0 ; i < labels.Length ; i ++) {
			labels[i].style.font = null;
			MainScript.SetFont(ref labels[i].style, 13);
		}

		iGUITextarea[] area = gameObject.GetComponentsInChildren<iGUITextarea>(true);
		for(int i = 0 ; i < area.Length ; i ++) {
			area[i].style.font = null;
			MainScript.SetFont(ref area[i].style, 13);
		}
		
		iGUIButton[] button = gameObject.GetComponentsInChildren<iGUIButton>();
		for(int i = 0 ; i < button.Length ; i ++) {
			button[i].style.font = null;
			MainScript.SetFont(ref button[i].style, 13);
		}
	}
}
