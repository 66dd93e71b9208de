/*
 * Builds the scrollable battle-result screen from a stBattleReport and dismisses it when the
 * player clicks. SetResult stores the report, picks the win or lose banner, then stacks rows into
 * resultList from the top. A running height counter, in unscaled units converted by LScr.Get, sets
 * where each row goes: give-up notice, reward text, optional hero-card block, title bar, hero-card
 * damage rows, then per-turn monster rows. The lookup helpers search the stored report by refID,
 * so SetResult must run before any row builder. OnClick pops the state stack back to the battle
 * list, drops the attacked user from BattleList, rebuilds the list and clears the raid-boss flag
 * and message.
 */
using UnityEngine;
using iGUI;
using System;

public class BattleResultView : MonoBehaviour {

	/// <summary>
	/// Receives every generated row; SetResult empties it first, so rows from an earlier result
	/// never pile up.
	/// </summary>
	public iGUIScrollView resultList;
	public iGUIElement battleListView;
	public iGUIImage resultImage;
	
	/// <summary>
	/// True only when the report's win field equals 1; it chooses between the win reward text and
	/// the lose text.
	/// </summary>
	bool bWin = false;
	/// <summary>
	/// Last report given to SetResult; getMonID, getMonName, isAlly, isCardAffected and the row
	/// builders all read from it.
	/// </summary>
	stBattleReport report;
	public static int get_occupiedCount = 0;

    void OnInit() {
        var g = gameObject.GetComponent<iGUIContainer>();
		// Swaps fonts across this object's hierarchy through MainScript.FontReplace when the view
		// is initialised.
		MainScript.FontReplace(gameObject);
	}

	public void OnClick(System.Object obj)
	{
		// The cast throws InvalidCastException if a non-string object is passed.
		string name = (string)obj;

		StateChange.getInst ().setEnable (true);
		// Two pops leave the result screen; if the state now current is still not the battle list,
		// a third pop follows, so the result may sit two or three states above the list.
		StateChange.getInst ().setBack ();
		StateChange.getInst ().setBack ();

		GameObject g = StateChange.getInst ().getCur ();
		if(g != battleListView.gameObject)
		{
			StateChange.getInst ().setBack ();
		}

		// A userid of 0 skips the removal; FindIndex gives -1 when no entry matches, which the idx
		// check guards before RemoveAt.
		if (UserInfoScript.AttackTo.userid != 0) {
			int idx = UserInfoScript.BattleList.FindIndex (r => r.useridx == UserInfoScript.AttackTo.userid);
			if (idx >= 0)
				UserInfoScript.BattleList.RemoveAt (idx);
		}

		StateChange.getInst ().setEnable (true);

		// Runs after the removal, so the rebuilt list no longer shows the opponent just attacked.
		battleListView.GetComponent<BattleViewScript> ().initBattleList ();

        // The boss message pops up only after a raid-boss attack that produced text, and it also
        // flags buffs for an update.
        if (BattleViewScript.bRaidBossAttack && BattleViewScript.BossAttackMsg.Length > 0)
        {
            MsgPopupScript.instance.setMessage(BattleViewScript.BossAttackMsg);
            UserInfoScript.bUpdateBuffs = true;
        }
        // Cleared on every path, so a later normal battle neither shows a stale boss message nor
        // keeps raid layout rules.
        BattleViewScript.BossAttackMsg = string.Empty;

        BattleViewScript.bRaidBossAttack = false;


		// At tutorial step 7 the popup is marked finished and reopened at the same step, and the
		// battle touch area is turned off.
		if (TutorialPopupScript.tutorial_step == 7) {
			GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().tutorial_step_finish = true;
			GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().Open(TutorialPopupScript.tutorial_step);
			BattleViewScript.touch_battle.setEnabled(false);
		}

		// The Android_Top_field container is turned back on only when LScr.y() is above 1.0.
		if(LScr.y() > 1.0f)
		{
			GameObject.Find ("Android_Top_field").GetComponent<iGUIContainer>().setEnabled(true);
		}

		// New mail counts are requested only while the stored total is below 20.
		if(UserInfoScript.userInfo.newmsg.total < 20)
		{
			Packet p = new Packet(PacketType.CM_GETNEWMAILCOUNTS);
			MainScript.net.SendData(p);
		}

		// Sets a flag that BattleViewScript reads to redo its fonts.
		BattleViewScript.bfont_reset = true;
    }

	/// <summary>
	/// Searches own monsters before enemy ones, so a refID found on both sides gives the own side's
	/// id; the stored monid is reduced mod 10000, e.g. 30042 becomes 42. Returns 0 when nothing
	/// matches.
	/// </summary>
	int getMonID(int refID) {
		foreach(stBattleMon m in report.myMon) {
			if(m.refID == refID)
				return m.monid % 10000;
		}

		foreach(stBattleMon m in report.enemyMon) {
			if(m.refID == refID)
				return m.monid % 10000;
		}

		return 0;
	}

	/// <summary>
	/// Own monster names come back whole; enemy names longer than 9 characters keep their first 8
	/// and gain "...", e.g. a 12-character name becomes 11 characters. Returns an empty string when
	/// the refID is not in the report.
	/// </summary>
	string getMonName(int refID) {
		foreach(stBattleMon m in report.myMon) {
			if(m.refID == refID) {
				DBMon dbmon = DBLocal.Monster(m.monid % 10000);
				return dbmon.name;
			}
		}

		foreach(stBattleMon m in report.enemyMon) {
			if(m.refID == refID) {
				DBMon dbmon = DBLocal.Monster(m.monid % 10000);

				if(dbmon.name.Length > 9)
					return dbmon.name.Remove(8) + "...";

				return dbmon.name;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Only the enemy list is checked; true when its isAlly field is 1, false for an own-side or
	/// unknown refID.
	/// </summary>
	bool isAlly(int refID) {
		foreach(stBattleMon m in report.enemyMon) {
			if(m.refID == refID)
				return m.isAlly == 1 ? true : false;
		}

		return false;
	}

	/// <summary>
	/// True when the matching monster's card field is 1, checking own monsters first and then
	/// enemies; false when no monster matches.
	/// </summary>
	bool isCardAffected(int refID) {
		foreach(stBattleMon m in report.myMon) {
			if(m.refID == refID)
				return m.card == 1 ? true : false;
		}

		foreach(stBattleMon m in report.enemyMon) {
			if(m.refID == refID)
				return m.card == 1 ? true : false;
		}

		return false;
	}
	
	/// <summary>
	/// Must be called before the view is shown, since every row builder depends on the report
	/// stored here.
	/// </summary>
	public void SetResult(stBattleReport r) {
		bWin = (r.win == 1);

        // Any language other than "kr" uses the textures with the _en suffix; a win value of 0
        // picks the lose image and any other value the win image.
        if(Language.lang != "kr")
		    resultImage.image = CommonTexture.Get(r.win == 0 ? "battle_lose_en" : "battle_win_en");
        else
            resultImage.image = CommonTexture.Get(r.win == 0 ? "battle_lose" : "battle_win");

		resultImage.setPositionAndSize(new Rect(
			0, 0, 
			Screen.width, LScr.Get(128)));

		// Unscaled y offset of the next block; each block adds its own height before the next one
		// is placed.
		int height = 0;

		resultList.removeAll();
		report = r;

		// A give-up notice takes the first 55 units and pushes the reward text down.
		if(r.isGiveUp > 0)
		{
			iGUITextarea ta = resultList.addElement<iGUITextarea>();
	        ta.setPositionAndSize(new Rect(LScr.x() + 10, 0, LScr.Get(290), LScr.Get(50)));
	        ta.value = Language.Get("giveup");
	        ta.labelColor = new Color(254.0f / 255.0f, 188.0f / 255.0f, 53.0f / 255.0f);
			ta.labelWidth = 0;
			ta.style.normal.background = null;
			ta.style.normal.textColor = new Color(1.0f, 1.0f, 1.0f);
			ta.style.alignment = TextAnchor.MiddleCenter;
			ta.style.font = null;
			ta.readOnly = true;
			height += 55;
		}

		// Placed at height 0, or at 55 after a give-up notice.
		iGUITextarea ta2 = resultList.addElement<iGUITextarea>();
        ta2.setPositionAndSize(new Rect(LScr.x(), LScr.Get(height), LScr.Get(290), LScr.Get(60)));
		if(bWin) 
		{
			int reward_exp = 0;
			// When LordOfD.status is 1 the reward shows the Armageddon attack score, choosing the
			// no-combat value for a give-up, plus a rank bonus line when bonusScore is positive.
			// Otherwise, outside raid-boss attacks, it shows the rank score the same way; a
			// raid-boss win leaves the text unset.
			if(UserInfoScript.LordOfD.status == 1)
			{
				if(r.isGiveUp > 0)
					ta2.value = string.Format(Language.Get("BattleReward_win_gwar"), UserInfoScript.PPT.prop[(int)PropertyIdx.ARMAGEDDON_SCORE_ATK_WIN_NOCOMBAT]);
				else
					ta2.value = string.Format(Language.Get("BattleReward_win_gwar"), UserInfoScript.PPT.prop[(int)PropertyIdx.ARMAGEDDON_SCORE_ATK_WIN_COMBAT]);

				if(r.bonusScore > 0)
					ta2.value += "\n" + string.Format(Language.Get("rank1 bonus"), r.bonusScore.ToString()); 
			}
			else if(!BattleViewScript.bRaidBossAttack)
			{
				if(r.isGiveUp > 0)
					ta2.value = string.Format(Language.Get("BattleReward_win"), UserInfoScript.PPT.prop[(int)PropertyIdx.RANKSCORE_BATTLEWIN_NOCOMBAT]);
				else
					ta2.value = string.Format(Language.Get("BattleReward_win"), UserInfoScript.PPT.prop[(int)PropertyIdx.RANKSCORE_BATTLEWIN_COMBAT]);
			}
			
		} 
		else 
		{
			ta2.value = Language.Get("BattleReward_lose");
		}
		ta2.labelColor = new Color(254.0f / 255.0f, 188.0f / 255.0f, 53.0f / 255.0f);
		ta2.labelWidth = 0;
		ta2.style.normal.background = null;
		ta2.style.normal.textColor = new Color(1.0f, 1.0f, 1.0f);
		ta2.style.alignment = TextAnchor.MiddleCenter;
		ta2.readOnly = true;

		// After the reward text height is 65, or 120 with a give-up notice.
		height += 65;

		// A hero card id above 0 adds a caption at height and the card block 20 units below it, 80
		// units in all.
		if (report.usedCard.id > 0) {
			iGUILabel l6 = resultList.addElement<iGUILabel>();
			l6.setPositionAndSize(new Rect(LScr.Get(10), LScr.Get(height), LScr.Get(300), LScr.Get(20)));
			l6.label.text = Language.Get("Used Hero Card");
			l6.style.alignment = TextAnchor.MiddleLeft;
			l6.style.normal.textColor = new Color(64.0f / 255.0f, 221.0f / 255.0f, 116.0f / 255.0f);
			l6.style.font = null;

			makeButtonHeroCard(height+20);

			height += 80;
		}

		// The 56-unit title bar ends where the first list row begins, at height+56.
		iGUIContainer title = resultList.addElement<iGUIContainer>();
		title.name = "Title Bar";
		title.setPositionAndSize(new Rect(LScr.x(), LScr.Get(height), LScr.Get(310), LScr.Get(56)));
		title.layer = 2;

        iGUILabel lbMyArmy = title.addElement<iGUILabel>();
		lbMyArmy.setPositionAndSize(LScr.Get(new Rect(32, 31, 100, 20)));
		lbMyArmy.label.text = Language.Get("Own Forces");
		lbMyArmy.style.normal.textColor = new Color(64.0f/255.0f, 221.0f/255.0f, 116.0f/255.0f);

		iGUIImage iconMyStar = title.addElement<iGUIImage>();
		iconMyStar.setPositionAndSize(LScr.Get(new Rect(15, 31, 15, 12)));
		
		// The medal and its count appear only when the player's castle has gold stars.
		if(UserInfoScript.userInfo.castle.goldstarCount > 0)
		{
			iconMyStar = title.addElement<iGUIImage>();
			iconMyStar.setPositionAndSize(LScr.Get(new Rect(15, 5, 20, 22)));
			iconMyStar.image = (Texture2D)Resources.Load("medal");
			iconMyStar.layer = 1;
			
			lbMyArmy = title.addElement<iGUILabel>();
			lbMyArmy.setPositionAndSize(LScr.Get(new Rect(34, 5, 20, 24)));
			lbMyArmy.label.text = "x" + UserInfoScript.userInfo.castle.goldstarCount;
			lbMyArmy.labelColor = new Color(254.0f/255.0f, 187.0f/255.0f, 56.0f/255.0f);
			lbMyArmy.style.alignment = TextAnchor.LowerLeft;
			lbMyArmy.style.font = null;
			lbMyArmy.layer = 1;
		}

		lbMyArmy = title.addElement<iGUILabel>();
		lbMyArmy.setPositionAndSize(LScr.Get(new Rect(200, 31, 64, 20)));
		lbMyArmy.label.text = Language.Get("Enemy Forces");
		lbMyArmy.style.normal.textColor = new Color(64.0f/255.0f, 221.0f/255.0f, 116.0f/255.0f);
		lbMyArmy.style.font = null;
		lbMyArmy.style.alignment = TextAnchor.UpperRight;

		iconMyStar = title.addElement<iGUIImage>();
		iconMyStar.setPositionAndSize(LScr.Get(new Rect(265, 31, 15, 12)));

		// Same medal and count for the enemy, taken from the report's goldstarCount.
		if(report.goldstarCount > 0)
		{
			iconMyStar = title.addElement<iGUIImage>();
			iconMyStar.setPositionAndSize(LScr.Get(new Rect(240, 5, 20, 22)));
			iconMyStar.image = (Texture2D)Resources.Load("medal");
			iconMyStar.layer = 1;

			lbMyArmy = title.addElement<iGUILabel>();
			lbMyArmy.setPositionAndSize(LScr.Get(new Rect(259, 5, 20, 24)));
			lbMyArmy.label.text = "x" + report.goldstarCount;
			lbMyArmy.labelColor = new Color(254.0f/255.0f, 187.0f/255.0f, 56.0f/255.0f);
			lbMyArmy.style.alignment = TextAnchor.LowerLeft;
			lbMyArmy.style.font = null;
			lbMyArmy.layer = 1;
		}

		// Card rows come first, 90 units apart, and turn rows start after them. With height 65,
		// two card turns and three turns, card rows sit at 121 and 211 and turn rows at 301, 391
		// and 481.
		for (int i = 0; i < report.cardTurnCount; i++)
			makeDamageCardinfo (i, height+56);
		for (int i = 0; i < report.turnCount; i++)
			makeMonInfo(i, height+report.cardTurnCount*90+56);
		
		// Content height adds 110 units per turn and 90 per card turn to height+56 before scaling;
		// e.g. 65+56+330+180 = 631, and LScr.Get(631) is divided by the view's height.
		resultList.areaHeight = LScr.Get(height+56+110*report.turnCount+90*report.cardTurnCount)/resultList.rect.height;
		// Resets the scroll to the top so each new result opens at its first row.
		resultList.scrollPosition.y = 0;
		resultList.refreshRect();

		// Runs last so every element added above picks up the font.
		font_reset();
	}

	/// <summary>
	/// One 90-unit row per turn, with the own monster on the left and the enemy on the right.
	/// isMyAttack 0 puts damage under the own portrait and the buff on the enemy, 1 the reverse,
	/// and 2 draws no attack arrow.
	/// </summary>
	void makeMonInfo(int idx, int posy) {
		stBattleTurn mb = report.turn [idx];
		DBMon dm = DBLocal.Monster (getMonID (mb.myrefid));

		iGUIContainer l = resultList.addElement<iGUIContainer>();
		// The numeric format pads to two digits, e.g. idx 3 gives "ListItem03".
		l.name = idx.ToString("ListItem00");
		l.setPositionAndSize(new Rect(LScr.x(), LScr.Get(posy + 90 * idx), LScr.Get(310), LScr.Get(90)));

		iGUIImage cim;
		// The own side is drawn only when myrefid is positive; otherwise that half stays empty.
		if (mb.myrefid > 0) {
			cim = l.addElement<iGUIImage>();
			cim.setPositionAndSize(LScr.Get(new Rect(10, 4, 87.5f, 50.4f)));
			// The id fills the two-digit slot, e.g. 7 gives "monster/mon_07" and 42 gives
			// "monster/mon_42".
			cim.image = CommonTexture.Get (getMonID(mb.myrefid).ToString("monster/mon_00"));
			cim.layer = 1;

			// A 30% red overlay marks a monster whose remaining count, total minus lost, is zero
			// or less.
			if(mb.mytotal - mb.mylost <= 0)
			{
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(10, 4, 87.5f, 50.4f)));
				cim.image = CommonTexture.Get("redTex");
				cim.opacity = 0.3f;
				cim.layer = 2;
			}

			cim = l.addElement<iGUIImage>();
			cim.setPositionAndSize(LScr.Get(new Rect(73.5f, 29f, 24, 24)));
			// Korean loads "nation_00" filled with the elemental value; other languages add the
			// language code, e.g. elemental 3 with "en" gives "nation_03_en".
			if(Language.lang == "kr")
				cim.image = (Texture2D)Resources.Load (dm.elemental.ToString("nation_00"));
			else
				cim.image = (Texture2D)Resources.Load (dm.elemental.ToString("nation_00_"+Language.lang));
			cim.layer = 2;

			// Red damage strip across the bottom of the own portrait.
			if (mb.isMyAttack == 0) { // defense

				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(10, 39.4f, 87.5f, 15)));
				cim.image = CommonTexture.Get("blackTex");
				cim.opacity = 0.8f;	
				cim.layer = 2;

				iGUILabel tb = l.addElement<iGUILabel>();
				tb.setPositionAndSize(LScr.Get(new Rect(10, 39.4f, 87.5f, 15)));
				tb.label.text = "-" + mb.damage;
				tb.style.alignment = TextAnchor.MiddleCenter;
				tb.style.font = null;
				tb.style.normal.textColor = new Color(1.0f, 0.0f, 0.0f);
				tb.layer = 3;
			} else if (mb.isMyAttack == 1) {	// effect
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(67.5f, 4, 30, 15)));
				cim.image = CommonTexture.Get("blackTex");
				cim.opacity = 0.8f;	
				cim.layer = 2;
				
				iGUILabel tb = l.addElement<iGUILabel>();
				tb.setPositionAndSize(LScr.Get(new Rect(67.5f, 4, 30, 15)));
				tb.label.text = (mb.buffeffect > 0 ? "+" + mb.buffeffect : mb.buffeffect.ToString()) + "%";
				tb.style.alignment = TextAnchor.MiddleRight;
				tb.style.font = null;
				tb.style.normal.textColor = mb.buffeffect > 0 ? new Color(0.0f, 1.0f, 0.0f) : new Color(1.0f, 0.0f, 0.0f);
				tb.layer = 3;
			}

			// A buff thumbnail appears beside the own portrait when the report marks that monster
			// as card-affected.
			if (isCardAffected(mb.myrefid)) {
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(98, 6, 24, 24)));
                cim.image = (Texture2D)Resources.Load("thumb_buff");
				cim.layer = 1;
			}
			iGUILabel lab = l.addElement<iGUILabel>();
			lab.setPositionAndSize(LScr.Get(new Rect(10, 58.4f, 50, 20)));
			lab.label.text = getMonName (mb.myrefid);
			lab.style.font = null;
			lab.style.normal.textColor = new Color(1, 1, 1);
			lab.layer = 1;
			
			lab = l.addElement<iGUILabel>();
			lab.setPositionAndSize(LScr.Get(new Rect(10, 74.4f, 50, 20)));
			lab.label.text = mb.mytotal.ToString();
			lab.style.font = null;
			lab.style.normal.textColor = new Color(1, 1, 1);
			lab.layer = 1;
			
			// When the enemy attacked a present target, an arrow and the surviving count follow
			// the total, e.g. total 100 and lost 30 show 70.
			if (mb.isMyAttack == 0 && mb.enemyrefid > 0) {
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(51, 74.4f, 16, 11)));
				cim.image = (Texture2D)Resources.Load ("arrow_02");
				cim.layer = 1;
				
				lab = l.addElement<iGUILabel>();
				lab.setPositionAndSize(LScr.Get(new Rect(70, 75.4f, 50, 20)));
				lab.label.text = (mb.mytotal-mb.mylost).ToString();
				lab.style.font = null;
				lab.style.normal.textColor = new Color(254.0f/255.0f, 188.0f/255.0f, 53.0f/255.0f);
				lab.layer = 1;
				
			}
			
		}
		
		// The enemy half is drawn only for a positive enemyrefid.
		if (mb.enemyrefid > 0) {
			dm = DBLocal.Monster (getMonID(mb.enemyrefid));
			// A critical hit uses a taller directional arrow chosen by who attacked; a normal hit
			// uses one arrow image, turned 180 degrees when the enemy attacks.
			if (mb.isMyAttack != 2) {
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(133, 12, 49, 32)));
				cim.layer = 1;
				
				if (mb.isCritical == 1) {
					cim.image = (Texture2D)Resources.Load (mb.isMyAttack == 0 ? "arrow_critical_rtol" : "arrow_critical_ltor");
					cim.setPositionAndSize(LScr.Get(new Rect(133, 12, 49, 50)));
				} else {
					cim.image = (Texture2D)Resources.Load ("arrow_attack");
					if (mb.isMyAttack == 0)
						cim.setRotation(180);
				}
			}
			
			cim = l.addElement<iGUIImage>();
			cim.setPositionAndSize(LScr.Get(new Rect(208, 4, 87.5f, 50.4f)));
			cim.image = CommonTexture.Get (getMonID(mb.enemyrefid).ToString("monster/mon_00"));
			cim.layer = 1;
			// The same 30% red overlay marks an enemy with no units left.
			if(mb.enemytotal - mb.enemylost <= 0)
			{
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(208, 4, 87.5f, 50.4f)));
				cim.image = CommonTexture.Get("redTex");
				cim.opacity = 0.3f;
				cim.layer = 2;
			}
			
			// The format string has no digit placeholders, so the resource loaded here is "help"
			// for any monster id.
			if (isAlly(mb.enemyrefid)) {
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(258, 0, 42, 36)));
				cim.image = (Texture2D)Resources.Load (getMonID(mb.enemyrefid).ToString("help"));
				cim.layer = 3;
			}
			
			cim = l.addElement<iGUIImage>();
			cim.setPositionAndSize(LScr.Get(new Rect(272f, 29f, 24, 24)));
			if(Language.lang == "kr")
				cim.image = (Texture2D)Resources.Load (dm.elemental.ToString("nation_00"));
			else
				cim.image = (Texture2D)Resources.Load (dm.elemental.ToString("nation_00_"+Language.lang));
			cim.layer = 2;
			
			// Damage goes under the enemy portrait when the player attacked; when the enemy
			// attacked, its buff percentage sits top-left instead.
			if (mb.isMyAttack == 1) { // attack
				
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(208, 39.4f, 87.5f, 15)));
				cim.image = CommonTexture.Get("blackTex");
				cim.opacity = 0.8f;	
				cim.layer = 2;
				
				iGUILabel tb = l.addElement<iGUILabel>();
				tb.setPositionAndSize(LScr.Get(new Rect(208, 39.4f, 87.5f, 15)));
				tb.label.text = "-" + mb.damage;
				tb.style.alignment = TextAnchor.MiddleCenter;
				tb.style.font = null;
				tb.style.normal.textColor = new Color(1.0f, 0.0f, 0.0f);
				tb.layer = 3;
			} else if (mb.isMyAttack == 0) {	// effect
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(208, 4, 30, 15)));
				cim.image = CommonTexture.Get("blackTex");
				cim.opacity = 0.8f;	
				cim.layer = 2;
				
				iGUILabel tb = l.addElement<iGUILabel>();
				tb.setPositionAndSize(LScr.Get(new Rect(208, 4, 30, 15)));
				tb.label.text = (mb.buffeffect > 0 ? "+" + mb.buffeffect : mb.buffeffect.ToString()) + "%";
				tb.style.alignment = TextAnchor.MiddleLeft;
				tb.style.font = null;
				tb.style.normal.textColor = mb.buffeffect > 0 ? new Color(0.0f, 1.0f, 0.0f) : new Color(1.0f, 0.0f, 0.0f);
				tb.layer = 3;
			}

			if (isCardAffected(mb.enemyrefid)) {
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(182, 6, 24, 24)));
				cim.image = (Texture2D)Resources.Load ("thumb_debuff");
				cim.layer = 1;
			}

			iGUILabel lab = l.addElement<iGUILabel>();
			lab.setPositionAndSize(LScr.Get(new Rect(208, 58.4f, 50, 20)));
			lab.label.text = getMonName (mb.enemyrefid);
			lab.style.normal.textColor = new Color(1, 1, 1);
			lab.style.font = null;
			lab.layer = 1;

			lab = l.addElement<iGUILabel>();
			lab.setPositionAndSize(LScr.Get(new Rect(208, 74.4f, 50, 20)));
            lab.label.text = mb.enemytotal.ToString();
			lab.style.font = null;
			lab.style.normal.textColor = new Color(1, 1, 1);
			lab.layer = 1;

            // In a raid-boss attack the enemy total is hidden when the player attacks.
            if (mb.isMyAttack == 1 && BattleViewScript.bRaidBossAttack)
                lab.setEnabled(false);

			// After the player's attack the arrow and remaining count are added; in a raid-boss
			// attack the arrow is hidden and the remaining count moves onto the hidden total's
			// place at x 208.
			if (mb.isMyAttack == 1 && mb.myrefid > 0) {
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(246, 74.4f, 16, 11)));
				cim.image = (Texture2D)Resources.Load ("arrow_02");
				cim.layer = 1;

                if (BattleViewScript.bRaidBossAttack)
                    cim.setEnabled(false);
				
				lab = l.addElement<iGUILabel>();
                if (BattleViewScript.bRaidBossAttack)
	                lab.setPositionAndSize(LScr.Get(new Rect(208, 74.4f, 50, 20)));
                else
	                lab.setPositionAndSize(LScr.Get(new Rect(265, 75.4f, 50, 20)));
                lab.label.text = (mb.enemytotal - mb.enemylost).ToString();
				lab.style.font = null;
				lab.style.normal.textColor = new Color(254.0f/255.0f, 188.0f/255.0f, 53.0f/255.0f);
				lab.layer = 1;
			}
			
		}
	}

	/// <summary>
	/// Draws the used hero card as a 60-unit block: name, portrait, the description built by
	/// HeroCardViewScript.MakeHeroCardDesc and a star strip.
	/// </summary>
	void makeButtonHeroCard(int posy)
	{
		stBattleCard bc = report.usedCard;
		DBHero dh = DBLocal.Hero (bc.id);

		iGUIContainer btn = resultList.addElement<iGUIContainer>();
		btn.setPositionAndSize(new Rect(LScr.x(), LScr.Get(posy), LScr.Get(310), LScr.Get(60)));

		iGUILabel l = btn.addElement<iGUILabel>();
		l.setPositionAndSize(LScr.Get(new Rect(80, 10, 50, 20)));
		l.label.text = dh.name;
		l.style.font = null;
		l.name = "2";
		l.layer = 1;
		
		iGUIImage im = btn.addElement<iGUIImage>();
		im.layer = 1;
		im.setPositionAndSize(LScr.Get(new Rect(15, 8, 53, 54)));
		// The portrait index is the card id minus 99, e.g. id 105 gives "hero/hero_06".
		im.image = CommonTexture.Get((bc.id-99).ToString("hero/hero_00"));
		
		iGUITextarea ta = btn.addElement<iGUITextarea>();
		ta.layer = 1;
		ta.style.normal.textColor = new Color(252.0f/255.0f, 188.0f/255.0f, 54.0f/255.0f);
		ta.style.normal.background = null;
		ta.style.font = null;
		ta.labelWidth = 0;
		ta.setPositionAndSize(LScr.Get(new Rect(75, 23, 210, 40)));
		ta.value = HeroCardViewScript.MakeHeroCardDesc(bc.id, bc.starcount);

		im = btn.addElement<iGUIImage>();
		im.layer = 1;
		// The star strip is 14 units wide per star and uses the texture named after the star
		// count, e.g. 3 stars give width 42 and "star_s_3".
		im.setPositionAndSize(LScr.Get(new Rect(80, 50, bc.starcount*14, 14)));
		im.image = CommonTexture.Get("star_s_"+bc.starcount);
		im.scaleMode = ScaleMode.ScaleAndCrop;
	}

	int getCardID()
	{
		return report.usedCard.id;
	}

	/// <summary>
	/// One 90-unit row per hero-card turn: the card's hero on the left and, when enemyrefID is
	/// positive, the enemy hit, its damage and its remaining count on the right.
	/// </summary>
	void makeDamageCardinfo(int idx, int posy) {
		stBattleCardTurn mb = report.cardTurn [idx];
		stBattleCard bc = report.usedCard;
		DBHero dh = DBLocal.Hero (report.usedCard.id);
		DBMon dm = DBLocal.Monster (getMonID(mb.enemyrefID));
		
		iGUIContainer l = resultList.addElement<iGUIContainer>();
		l.name = idx.ToString("ListItem00");
		l.setPositionAndSize(new Rect(LScr.x(), LScr.Get(posy+90*idx), LScr.Get(310), LScr.Get(90)));
		
		iGUIImage cim = l.addElement<iGUIImage>();
		cim.setPositionAndSize(LScr.Get(new Rect(10, 4, 53, 54)));
		cim.image = CommonTexture.Get((bc.id-99).ToString("hero/hero_00"));
		cim.layer = 1;
		
		iGUILabel nameText = l.addElement<iGUILabel>();
		nameText.setPositionAndSize(LScr.Get(new Rect(10, 58.4f, 50, 20)));
		nameText.label.text = dh.name;
		nameText.style.font = null;
		nameText.style.normal.textColor = new Color(1, 1, 1);
		nameText.layer = 1;
		
		if (mb.enemyrefID > 0) {
			dm = DBLocal.Monster (getMonID(mb.enemyrefID));

			cim = l.addElement<iGUIImage>();
			cim.setPositionAndSize(LScr.Get(new Rect(133, 12, 49, 32)));
			cim.layer = 1;

			cim.image = (Texture2D)Resources.Load ("arrow_attack");
			
			cim = l.addElement<iGUIImage>();
			cim.setPositionAndSize(LScr.Get(new Rect(208, 4, 87.5f, 50.4f)));
			cim.image = CommonTexture.Get (getMonID(mb.enemyrefID).ToString("monster/mon_00"));
			cim.layer = 1;
			// A red overlay marks an enemy left with zero or fewer units after the card hit.
			if(mb.enemytotalcount - mb.enemylostcount <= 0)
			{
				cim = l.addElement<iGUIImage>();
				cim.setPositionAndSize(LScr.Get(new Rect(208, 4, 87.5f, 50.4f)));
				cim.image = CommonTexture.Get("redTex");
				cim.opacity = 0.3f;
				cim.layer = 2;
			}
			
			cim = l.addElement<iGUIImage>();
			cim.setPositionAndSize(LScr.Get(new Rect(208, 39.4f, 87.5f, 15)));
			cim.image = CommonTexture.Get("blackTex");
			cim.opacity = 0.8f;	
			cim.layer = 2;
			
			iGUILabel tb = l.addElement<iGUILabel>();
			tb.setPositionAndSize(LScr.Get(new Rect(208, 39.4f, 87.5f, 15)));
			tb.label.text = "-" + mb.damage;
			tb.style.alignment = TextAnchor.MiddleCenter;
			tb.style.font = null;
			tb.style.normal.textColor = new Color(1.0f, 0.0f, 0.0f);
			tb.layer = 3;

			nameText = l.addElement<iGUILabel>();
			nameText.setPositionAndSize(LScr.Get(new Rect(208, 58.4f, 50, 20)));
			nameText.label.text = getMonName (mb.enemyrefID);
			nameText.style.normal.textColor = new Color(1, 1, 1);
			nameText.style.font = null;
			nameText.layer = 1;
			
			nameText = l.addElement<iGUILabel>();
			nameText.setPositionAndSize(LScr.Get(new Rect(208, 74.4f, 50, 20)));
			nameText.label.text = mb.enemytotalcount.ToString();
			nameText.style.font = null;
			nameText.style.normal.textColor = new Color(1, 1, 1);
			nameText.layer = 1;

            // In a raid-boss attack the enemy total and arrow are hidden and the remaining count
            // moves to x 208, as in the turn rows.
            if (BattleViewScript.bRaidBossAttack)
                nameText.setEnabled(false);

			cim = l.addElement<iGUIImage>();
			cim.setPositionAndSize(LScr.Get(new Rect(246, 74.4f, 16, 11)));
			cim.image = (Texture2D)Resources.Load ("arrow_02");
			cim.layer = 1;

            if (BattleViewScript.bRaidBossAttack)
                cim.setEnabled(false);
			
			nameText = l.addElement<iGUILabel>();
            if (BattleViewScript.bRaidBossAttack)
                nameText.setPositionAndSize(LScr.Get(new Rect(208, 74.4f, 50, 20)));
            else
			    nameText.setPositionAndSize(LScr.Get(new Rect(265, 75.4f, 50, 20)));
			nameText.label.text = (mb.enemytotalcount-mb.enemylostcount).ToString();
			nameText.style.font = null;
			nameText.style.normal.textColor = new Color(254.0f/255.0f, 188.0f/255.0f, 53.0f/255.0f);
			nameText.layer = 1;
		}
	}

	/// <summary>
	/// Clears each style's font and reapplies MainScript.SetFont at size 13 to the panel and child
	/// UI elements.
	/// </summary>
	void font_reset()
	{
		float scale = LScr.Scale();
		bool bScale = scale > 1.0f;

		iGUIPanel panel = gameObject.GetComponent<iGUIPanel>();
		if(panel != null)
		{
			panel.style.font = null;
			MainScript.SetFont(ref panel.style, 13);
		}
		
		// Passing true also collects labels and text areas on inactive objects; the button and
		// number-field lookups below leave out inactive ones.
		iGUILabel[] labels = gameObject.GetComponentsInChildren<iGUILabel>(true);
		for(int i = 0; i < labels.Length;i++)
		{
			labels[i].style.font = null;
			MainScript.SetFont(ref labels[i].style, 13);
		}
		
		iGUITextarea[] texts = gameObject.GetComponentsInChildren<iGUITextarea>(true);
		for(int i = 0; i < texts.Length;i++)
		{
			texts[i].style.font = null;
			MainScript.SetFont(ref texts[i].style, 13);
		}
		
		iGUIButton[] buttons = gameObject.GetComponentsInChildren<iGUIButton>();
		for(int i = 0; i < buttons.Length;i++)
		{
			buttons[i].style.font = null;
			MainScript.SetFont(ref buttons[i].style, 13);
		}
		
		iGUINumberField[] numbers = gameObject.GetComponentsInChildren<iGUINumberField>();
		for(int i = 0; i < numbers.Length;i++)
		{
			numbers[i].style.font = null;
			MainScript.SetFont(ref numbers[i].style, 13);
		}
	}
}
