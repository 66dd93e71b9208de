/*
 * Builds a scrollable list of the player's hero cards and handles its buttons in three modes: kind
 * 0 sells a card, kind 1 starts an exploration with an optional card, and any other kind launches
 * an attack with an optional card. OnInit scales the container, binds the property getter and
 * calls CreateList, which makes a fixed pool of row widgets and one description box. initCardList
 * must then run to fill rows from UserInfoScript.CardList, set the layout for the mode and store
 * the mode in viewKind. Every row button takes the template button's click handler, and OnClick
 * picks its action from viewKind and the row index in the clicked name.
 */
using UnityEngine;
using System.Collections;
using iGUI;

public class HeroCardViewScript : MonoBehaviour {		
	
	/// <summary>
	/// Size of the row pool; CreateList makes this many containers and cardItem entries up front,
	/// and initCardList only shows or hides them.
	/// </summary>
	private const int MAX_CARD_KIND = 20;
	
	public iGUIScrollView cardList;
	public iGUIButton templateButton;
	public iGUIPanel sellPopup;
	public iGUIImage cardListTopFrame;
	GetProperties GP;

	/// <summary>
	/// Widgets of one list row, kept so initCardList can rewrite a row's text and images without
	/// rebuilding it.
	/// </summary>
	struct cardItem {
		public iGUIButton btn;
		public iGUILabel name;
		public iGUILabel grade;
		public iGUIImage thumb;
		public iGUITextarea desc;
		public iGUIImage starcount;
		public iGUILabel count;
	}

	cardItem[] item;
	iGUIContainer[] con;
	iGUITextarea desc;

	public iGUIImage btnBg;
	public iGUIButton btnOrder;

	
	/// <summary>
	/// Indexed by card id minus 100 like HERO_TARGET; its zeros fall on ids 110 to 114, the ids
	/// MakeHeroCardDesc treats as affecting all targets.
	/// </summary>
	public static byte[] HERO_RANGE = {
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 }
	;
	
	public static string[] HERO_TARGET = {
		"Friends", "Friends", "Friends", "Friends", "Enemy", "Friends", "Friends", "Friends", "Friends", "Enemy", "Friends", "Friends", "Friends", "Friends", "Enemy"}
	;
	
	/// <summary>
	/// Localization keys per card id minus 100; entries such as "ATK,HP" are passed to Language.Get
	/// as one key.
	/// </summary>
	public static string[] HERO_EFFECTKIND = {
		"ATK", "HP", "CRI", "RESURRECT", "DAMAGE", "ATK", "HP", "CRI", "RESURRECT", "DAMAGE", "ATK,HP", "HP,CRI", "ATK,CRI", "HP,RESURRECT", "DAMAGE"
	};
	
	/// <summary>
	/// Grade index is (card id - 100) / 5, so ids 100-104 map to entry 0, 105-109 to 1 and so on,
	/// with id 120 reaching entry 4.
	/// </summary>
	public static string[] CARD_GRADE = {
		"Normal Card", "Blue Card", "Gold Card", "Green Card", "Royal Seal"
	};
	
	/// <summary>
	/// Parallel to CARD_GRADE; the gold entry uses 166/255 for green.
	/// </summary>
	public static Color[] CARD_GRADE_COLOR = new Color[]{
		new Color(1f, 1f, 1f),
		new Color(0f, 0f, 1f),
		new Color(1f, 166f/255f, 0f),
		new Color(0f, 1f, 0f),
		new Color(1f, 1f, 1f)
	};
	
	/// <summary>
	/// Mode set by initCardList and read by OnClick: 0 sell, 1 explore, anything else attack.
	/// </summary>
	private int viewKind = 0;

	// Use this for initialization
	void OnInit () {
		iGUIContainer container = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref container);
		
		GP = new GetProperties(UserInfoScript.GetProperty);
		
		MainScript.FontReplace(gameObject);
		
		CreateList();
	}

	/// <summary>
	/// When started as a coroutine, waits briefly and then calls CreateList; each CreateList call
	/// adds new rows and a new description box instead of reusing earlier ones.
	/// </summary>
	IEnumerator Create() {
		yield return new WaitForSeconds(0.01f);
		
		CreateList();
	}

	void CreateList(){
		// Arrays are reallocated here, so makeButtonHeroCard must run after this for every index
		// before initCardList touches item or con.
		con = new iGUIContainer[MAX_CARD_KIND];
		item = new cardItem[MAX_CARD_KIND];

		for(int i = 0; i < MAX_CARD_KIND; i++) {
			makeButtonHeroCard(i);
		}

		// The description box is made once here; initCardList only sets its text.
		desc = cardList.addElement<iGUITextarea>();
		desc.setPositionAndSize(LScr.Get(new Rect(5, 0, 310, 65)));
		desc.style.normal.background = CommonTexture.Get("paper_01");
		desc.style.font = null;
		desc.style.alignment = TextAnchor.MiddleCenter;
		desc.labelWidth = 0;
		desc.readOnly = true;
		desc.layer = 1;
	}

	// 상단 Label에 대한 Container높이 가산
	public void initCardList(int kind) {
		viewKind = kind;
		btnBg.setEnabled ((kind > 0));
		btnOrder.setEnabled ((kind > 0));

		if (kind > 0) {
			btnOrder.label.text = Language.Get (kind == 1 ? "Start" : "Attack");
			if (kind == 1) {
				desc.value = Language.Get("ExploreCardDesc");
				desc.style.normal.textColor = new Color(0, 0, 0);
				cardList.setPositionAndSize(new Rect(0.0f, 0.6f, 1.1f, 0.43f));
				cardListTopFrame.setPositionAndSize(new Rect(0.0f, 0.485f, 1.0f, 0.04f));
			}
			else {
				desc.value = Language.Get("BattleCardDesc");
				desc.style.normal.textColor = new Color(0, 0, 0);
				cardList.setPositionAndSize(new Rect(0.0f, 0.6f, 1.1f, 0.43f));
				cardListTopFrame.setPositionAndSize(new Rect(0.0f, 0.485f, 1.0f, 0.04f));
			}
		}else {
			desc.value = Language.Get("HeroCardDesc");
			desc.style.normal.textColor = new Color(0, 0, 0);
			cardList.setPositionAndSize(new Rect(0.0f, 0.75f, 1.1f, 0.55f));
			cardListTopFrame.setPositionAndSize(new Rect(0.0f, 0.485f, 1.0f, 0.04f));
		}
		// Loops up to the owned-card capacity; rows with no card behind them are hidden rather
		// than removed.
		for(int i = 0; i < GP(PropertyIdx.CARD_OWN_MAX); i++) {
			if(i < UserInfoScript.CardList.Count) {
				stCardListItem info = UserInfoScript.CardList[i];
				DBHero hero = DBLocal.Hero(info.id);
				
				// If the row already shows this hero, only count, stars and description are
				// refreshed; otherwise name, grade, colour and thumbnail are rewritten too.
				if(item[i].name.label.text.Equals(hero.name)) {
					item[i].count.label.text = info.owncount.ToString() + " " + Language.Get("EA");
					item[i].starcount.image = null;
					item[i].starcount.image = CommonTexture.Get("star_s_" + info.starcount);
					item[i].desc.value = MakeHeroCardDesc(info.id, info.starcount);
					item[i].starcount.setPositionAndSize (LScr.Get(new Rect(235, 7, info.starcount * 14, 14)));
				}else {
					item[i].name.label.text = hero.name;
					// For example id 112 gives (112 - 100) / 5 = 2, the "Gold Card" key and its
					// colour.
					item[i].grade.label.text = Language.Get(CARD_GRADE[(info.id - 100) / 5]);
					item[i].grade.style.normal.textColor = CARD_GRADE_COLOR[(info.id - 100) / 5];

					item[i].thumb.image = null;
					// The custom format writes the number into the path, so id 112 gives 13 and
					// "hero/hero_13", and id 100 gives "hero/hero_01".
					item[i].thumb.image = CommonTexture.Get((info.id - 99).ToString("hero/hero_00"));

					item[i].desc.value = MakeHeroCardDesc(info.id, info.starcount);
					item[i].count.label.text = info.owncount.ToString() + " " + Language.Get("EA");
					item[i].starcount.image = null;
					item[i].starcount.image = CommonTexture.Get("star_s_" + info.starcount);
				}
				// Applies after both branches and replaces the earlier star position; width grows
				// 14 per star, so 3 stars give 42 before scaling. English and Japanese then move
				// some widgets again.
				item[i].starcount.setPositionAndSize (LScr.Get(new Rect(230, 7, info.starcount * 14, 14)));
				if(Language.lang == "en") {
					item[i].starcount.setPositionAndSize (LScr.Get(new Rect(160, 48, info.starcount*14, 14)));
					item[i].grade.setPositionAndSize (LScr.Get(new Rect(70, 52, 50, 20)));
					item[i].count.setPositionAndSize (LScr.Get(new Rect(230, 3, 50, 20)));
				}
				if(Language.lang == "jp") {
					item[i].count.setPositionAndSize (LScr.Get(new Rect(180, 42, 50, 20)));
				}
				
				// In attack mode cards with id above 114 cannot be used, and id 120 is usable only
				// in sell mode.
				item[i].btn.enabled = !((kind == 2 && info.id > 114) || (kind != 0 && info.id == 120));
				item[i].btn.label.text = kind == 0 ? Language.Get("Sell") : Language.Get("Use");
				con[i].setEnabled(true);
			}else{
				con[i].setEnabled(false);
			}
		}
		// 65 units for the description box at the top plus 67 per card row, so 4 cards give 333
		// before scaling.
		cardList.areaHeight = LScr.Get(67 * UserInfoScript.CardList.Count + 65);
		cardList.refreshRect();
		
		// Runs after the text is set so every label, textarea and button, including hidden rows,
		// gets the scaled font.
		font_reset();
	}

	void makeButtonHeroCard(int i) {
		// Row i sits at y = i * 67 + 65, below the description box; row 2 starts at 199.
		con[i] = cardList.addElement<iGUIContainer>(i.ToString("listitem00"));
		con[i].setPositionAndSize(LScr.Get(new Rect(5, i*67 + 65, 312, 67)));

		iGUIImage bg = con[i].addElement<iGUIImage>();
		bg.setPositionAndSize(LScr.Get(new Rect(0, 0, 312, 67)));
		bg.image = CommonTexture.Get("bg_list");

		item[i].btn = con[i].addElement<iGUIButton>();
		item[i].btn.setPositionAndSize(LScr.Get(new Rect(250, 23, 56, 32)));
		// Sharing the template's handler routes every row button to the same OnClick, which tells
		// rows apart by name.
		item[i].btn.onClick = templateButton.onClick;
		item[i].btn.style.normal.background = CommonTexture.Get("btn_s_off");
		item[i].btn.style.hover.background = item[i].btn.style.normal.background;
		item[i].btn.style.active.background = CommonTexture.Get("btn_s_on");
		item[i].btn.style.fixedHeight = 0;
		item[i].btn.style.font = null;
		item[i].btn.layer = 1;
		item[i].btn.label.text = Language.Get("Select");
		// The custom format yields names like "herobtn3" or "herobtn12": seven fixed characters,
		// then the row index that OnClick parses back.
		item[i].btn.name = i.ToString("herobtn0");
		item[i].btn.style.border.top = 0;
		item[i].btn.style.border.bottom = 0;
		item[i].btn.style.border.right = 0;
		item[i].btn.style.border.left = 0;

		item[i].name = con[i].addElement<iGUILabel>();
		item[i].name.setPositionAndSize(LScr.Get(new Rect(70, 12, 50, 20)));
		item[i].name.style.font = null;
		item[i].name.layer = 1;
		item[i].name.name = i.ToString ("child0 name");
		item[i].name.label.text = string.Empty;
		item[i].name.style.alignment = TextAnchor.UpperLeft;

		item[i].grade = con[i].addElement<iGUILabel>();
		item[i].grade.setPositionAndSize(LScr.Get(new Rect(70, 50, 50, 20)));
		item[i].grade.style.font = null;
		item[i].grade.layer = 1;
		item[i].grade.name = i.ToString ("child0 name");
		item[i].grade.style.normal.textColor = new Color(0,0,0);
		item[i].grade.style.alignment = TextAnchor.UpperLeft;
		item[i].grade.label.text = string.Empty;
		// This second assignment is the colour that takes effect; the black set above is
		// overwritten.
		item[i].grade.style.normal.textColor = new Color(1,1,1);


		item[i].thumb = con[i].addElement<iGUIImage>();
		item[i].thumb.layer = 1;
		item[i].thumb.name = i.ToString("herobtn0");
		item[i].thumb.setPositionAndSize(LScr.Get(new Rect(7, 6, 53, 54)));
		item[i].thumb.image = null;

		item[i].desc = con[i].addElement<iGUITextarea>();
		item[i].desc.layer = 1;
		item[i].desc.name = i.ToString("child0 desc");
		item[i].desc.style.normal.textColor = new Color(252f/255f, 188f/255f, 54f/255f);
		item[i].desc.style.normal.background = null;
		item[i].desc.style.font = null;
		item[i].desc.style.alignment = TextAnchor.UpperLeft;
		item[i].desc.labelWidth = 0;
		item[i].desc.readOnly = true;
		item[i].desc.setPositionAndSize(LScr.Get(new Rect(67, 22, 180, 40)));
		item[i].desc.value = string.Empty;

		item[i].starcount = con[i].addElement<iGUIImage>();
		item[i].starcount.layer = 1;
		item[i].starcount.name = i.ToString ("child0 attr");
		item[i].starcount.setPositionAndSize(LScr.Get(new Rect(100, 52, 14, 14)));
		item[i].starcount.image = null;
		// ScaleAndCrop keeps the star strip from stretching when initCardList changes its width by
		// star count.
		item[i].starcount.scaleMode = ScaleMode.ScaleAndCrop;

		item[i].count = con[i].addElement<iGUILabel>();
		item[i].count.style.normal.textColor = new Color(199f/255.0f, 178f/255.0f, 153f/255.0f);
		item[i].count.setPositionAndSize(LScr.Get(new Rect(140, 42, 50, 20)));
		item[i].count.style.alignment = TextAnchor.LowerRight;
		item[i].count.style.font = null;
		item[i].count.layer = 1;
		item[i].count.name = i.ToString ("child0 quantity");
		item[i].count.label.text = string.Empty;
		
		
		// The English layout moves grade and count here; initCardList repeats these positions for
		// filled rows.
		if(Language.lang == "en") {
			item[i].grade.setPositionAndSize(LScr.Get(new Rect(70, 52, 50, 20)));
			item[i].count.setPositionAndSize(LScr.Get(new Rect(230, 3, 50, 20)));
		}
	}

	void OnClick(object obj) {
		// The argument is expected to be a string name; row buttons carry "herobtn" plus the
		// index, so removing the first seven characters leaves the index.
		string name = obj as string;

		if(viewKind == 0) {
			// Sell mode opens the sell popup with the card's idx and its whole owned count.
			int i = MainScript.ToInt(name.Remove(0, 7));
			int amount = UserInfoScript.CardList[i].owncount;
			sellPopup.GetComponent<SellPopupScript>().Open(UserInfoScript.CardList[i].idx, amount, false);
		} else if(viewKind == 1) {
			// The start button sends the map index with zeros for card id and star count, meaning
			// no card; a row button sends that card's id and star count instead.
			if(name.Equals("btnStart")) {
				Packet pkt = new Packet(PacketType.CM_STARTEXPLORE);
				pkt.WriteInt(UserInfoScript.exploreInfo.mapidx);
				pkt.WriteInt(0);
				pkt.WriteInt(0);
				MainScript.net.SendData(pkt);
			}else{
				int i = MainScript.ToInt(name.Substring(7, name.Length-7));
				Packet pkt = new Packet(PacketType.CM_STARTEXPLORE);
				pkt.WriteInt(UserInfoScript.exploreInfo.mapidx);
				pkt.WriteInt(UserInfoScript.CardList[i].id);
				pkt.WriteInt(UserInfoScript.CardList[i].starcount);
				MainScript.net.SendData(pkt);
			}
		} else{
			// At this tutorial step no packet is sent: the standby view is shown, the fixed
			// MockCombat report is handed to the result view and the battle is marked won and
			// ended locally.
			if(TutorialPopupScript.tutorial_step == 7) {
				GameObject.Find("AttackStandby").GetComponent<iGUIContainer>().setEnabled(true);
				MainScript.instance.top_field.setEnabled(false);

				MainScript.instance.BattleResultView.GetComponent<BattleResultView>().SetResult(MockCombat());
				UserInfoScript.battleReport.win = 1;

				UserInfoScript.bBattleEnded = true;
			}else{
				// Attacking with no owned monsters only shows a message and returns before any
				// state changes.
				if(UserInfoScript.ownMonCount == 0) {
					string strMsg = Language.Get("Does not have an army can not attack");
					GameObject.Find("MsgPopup").GetComponent<MsgPopupScript>().setMessage(strMsg);
					return;
				}
				
				// The order button attacks without a card (card id 0); a row button attacks with
				// that card's idx.
				if(name.Equals(btnOrder.name)){
					UserInfoScript.AttackTo.cardid = 0;
				}else {
					int i = MainScript.ToInt(name.Substring(7, name.Length-7));
					UserInfoScript.AttackTo.cardid = UserInfoScript.CardList[i].idx;
				}

				// Disabled before sending the attack packet built from UserInfoScript.AttackTo.
				StateChange.getInst().setEnable(false);
				
				Packet pkt = new Packet(PacketType.CM_ATTACK);
				UserInfoScript.AttackTo.Write(ref pkt);
				MainScript.net.SendData(pkt);
			}
		}
	}

	/// <summary>
	/// Builds localized effect text from the card id, expected in 100-120. Ids above 114 return a
	/// looked-up description alone, so 115 uses "explorecarddesc0" and 117 "explorecarddesc2".
	/// </summary>
	public static string MakeHeroCardDesc(int cardid, int starcount) {
		
		// Ids 110 to 114 affect all targets, so their text omits the star count.
		bool bAll = (cardid >= 110 && cardid < 115);
		DBHero heroData = DBLocal.Hero(cardid);
		string strDesc = string.Empty;

		if(cardid > 114) {
			int exploreCard = cardid - 115;
			strDesc = Language.Get(exploreCard.ToString("explorecarddesc0"));
			
			return strDesc;
		}
	
		// English puts the star count first, as in "3 Random Friends ..."; other languages give
		// "Random 3 Friends ...".
		if(Language.lang == "en") {
			if(!bAll) {
				strDesc = starcount + " ";
			}
			
			strDesc += bAll ? Language.Get ("All") : Language.Get ("Random");
			strDesc += " ";
			
			strDesc += Language.Get(HERO_TARGET[cardid-100]) + " ";
		}else{
			strDesc = bAll ? Language.Get ("All") : Language.Get ("Random");
			strDesc += " ";
			
			if(!bAll) {
				strDesc += starcount + " ";
			}
			
			strDesc += Language.Get(HERO_TARGET[cardid-100]) + " ";
		}
		
		// Ids 103 and 108 describe resurrection, 104, 109 and 114 direct damage without a value,
		// 113 both HP and resurrection, and all others effectVal plus the HERO_EFFECTKIND key,
		// e.g. id 106 reads "<value>% HP Up" in localized form.
		switch(cardid) {
		case 103:
		case 108:
			strDesc += heroData.effectVal + "% " + Language.Get ("Resurrect after battle");
			break;
		case 104:
		case 109:
		case 114:
			strDesc += " " + Language.Get ("Direct Damage");
			break;
		case 113:
			strDesc += heroData.effectVal + "% " + Language.Get ("HP") + " " + Language.Get ("Up") + ", " +
				heroData.effectVal + "% " + Language.Get ("Resurrect after battle");
			break;
		default:
			strDesc += heroData.effectVal + "% " + Language.Get(HERO_EFFECTKIND[cardid-100]) + " " + Language.Get("Up");
			break;
		}
		
		return strDesc;
	}

	/// <summary>
	/// Builds a fixed 4-against-4 report with 8 turns for the tutorial path in OnClick; arrays are
	/// larger than needed, and mycount, enemycount, turnCount and cardTurnCount mark how many
	/// entries are filled.
	/// </summary>
	stBattleReport MockCombat() {
		stBattleReport Info = new stBattleReport();
		
		Info.win = 1;
		Info.isGiveUp = 0;
		Info.bonusScore = 0;
		Info.goldstarCount = 1;
		Info.silverCount = 0;
		
		// Zero card id and star count mean no hero card was used in this report.
		Info.usedCard.id = 0;
		Info.usedCard.starcount = 0;
		
		Info.mycount = 4;
		Info.myMon = new stBattleMon[7];
		Info.myMon[0].refID = 1;
		Info.myMon[0].monid = 78;
		Info.myMon[0].isAlly = 0;
		Info.myMon[0].card = 0;
		Info.myMon[0].revivalCount = 0;
		
		Info.myMon[1].refID = 2;
		Info.myMon[1].monid = 80;
		Info.myMon[1].isAlly = 0;
		Info.myMon[1].card = 0;
		Info.myMon[1].revivalCount = 0;
		
		Info.myMon[2].refID = 3;
		Info.myMon[2].monid = 74;
		Info.myMon[2].isAlly = 0;
		Info.myMon[2].card = 0;
		Info.myMon[2].revivalCount = 0;
		
		Info.myMon[3].refID = 4;
		Info.myMon[3].monid = 76;
		Info.myMon[3].isAlly = 0;
		Info.myMon[3].card = 0;
		Info.myMon[3].revivalCount = 0;
		
		Info.enemycount = 4;
		Info.enemyMon = new stBattleMon[7];
		Info.enemyMon[0].refID = 5;
		Info.enemyMon[0].monid = 79;
		Info.enemyMon[0].isAlly = 0;
		Info.enemyMon[0].card = 0;
		Info.enemyMon[0].revivalCount = 0;
		
		Info.enemyMon[1].refID = 6;
		Info.enemyMon[1].monid = 77;
		Info.enemyMon[1].isAlly = 0;
		Info.enemyMon[1].card = 0;
		Info.enemyMon[1].revivalCount = 0;
		
		Info.enemyMon[2].refID = 7;
		Info.enemyMon[2].monid = 75;
		Info.enemyMon[2].isAlly = 0;
		Info.enemyMon[2].card = 0;
		Info.enemyMon[2].revivalCount = 0;
		
		Info.enemyMon[3].refID = 8;
		Info.enemyMon[3].monid = 73;
		Info.enemyMon[3].isAlly = 0;
		Info.enemyMon[3].card = 0;
		Info.enemyMon[3].revivalCount = 0;
		
		Info.turnCount = 8;
		Info.turn = new stBattleTurn[50];
		Info.turn[0].myrefid = 1;
		Info.turn[0].mytotal = 1200;
		Info.turn[0].mylost = 0;
		Info.turn[0].enemyrefid = 5;
		Info.turn[0].enemytotal = 1200;
		Info.turn[0].enemylost = 213;
		Info.turn[0].isMyAttack = 1;
		Info.turn[0].damage = 176850;
		Info.turn[0].buffeffect = -9;
		Info.turn[0].isCritical = 0;
		
		Info.turn[1].myrefid = 1;
		Info.turn[1].mytotal = 1200;
		Info.turn[1].mylost = 226;
		Info.turn[1].enemyrefid = 5;
		Info.turn[1].enemytotal = 987;
		Info.turn[1].enemylost = 0;
		Info.turn[1].isMyAttack = 0;
		Info.turn[1].damage = 182631;
		Info.turn[1].buffeffect = 13;
		Info.turn[1].isCritical = 0;
		
		Info.turn[2].myrefid = 2;
		Info.turn[2].mytotal = 1200;
		Info.turn[2].mylost = 0;
		Info.turn[2].enemyrefid = 6;
		Info.turn[2].enemytotal = 1200;
		Info.turn[2].enemylost = 390;
		Info.turn[2].isMyAttack = 1;
		Info.turn[2].damage = 324225;
		Info.turn[2].buffeffect = 60;
		Info.turn[2].isCritical = 0;
		
		Info.turn[3].myrefid = 2;
		Info.turn[3].mytotal = 1200;
		Info.turn[3].mylost = 153;
		Info.turn[3].enemyrefid = 6;
		Info.turn[3].enemytotal = 810;
		Info.turn[3].enemylost = 0;
		Info.turn[3].isMyAttack = 1;
		Info.turn[3].damage = 123353;
		Info.turn[3].buffeffect = -6;
		Info.turn[3].isCritical = 0;
		
		Info.turn[4].myrefid = 3;
		Info.turn[4].mytotal = 1200;
		Info.turn[4].mylost = 277;
		Info.turn[4].enemyrefid = 7;
		Info.turn[4].enemytotal = 1200;
		Info.turn[4].enemylost = 0;
		Info.turn[4].isMyAttack = 0;
		Info.turn[4].damage = 198314;
		Info.turn[4].buffeffect = 13;
		Info.turn[4].isCritical = 0;
		
		Info.turn[5].myrefid = 3;
		Info.turn[5].mytotal = 923;
		Info.turn[5].mylost = 0;
		Info.turn[5].enemyrefid = 7;
		Info.turn[5].enemytotal = 1200;
		Info.turn[5].enemylost = 165;
		Info.turn[5].isMyAttack = 1;
		Info.turn[5].damage = 121490;
		Info.turn[5].buffeffect = -9;
		Info.turn[5].isCritical = 0;
		
		Info.turn[6].myrefid = 4;
		Info.turn[6].mytotal = 1200;
		Info.turn[6].mylost = 228;
		Info.turn[6].enemyrefid = 8;
		Info.turn[6].enemytotal = 1200;
		Info.turn[6].enemylost = 0;
		Info.turn[6].isMyAttack = 0;
		Info.turn[6].damage = 163215;
		Info.turn[6].buffeffect = -6;
		Info.turn[6].isCritical = 0;
		
		Info.turn[7].myrefid = 4;
		Info.turn[7].mytotal = 972;
		Info.turn[7].mylost = 0;
		Info.turn[7].enemyrefid = 8;
		Info.turn[7].enemytotal = 1200;
		Info.turn[7].enemylost = 212;
		Info.turn[7].isMyAttack = 1;
		Info.turn[7].damage = 156370;
		Info.turn[7].buffeffect = 10;
		Info.turn[7].isCritical = 0;
		
		// No card turns, but the array is still allocated so readers can index it without a null
		// check.
		Info.cardTurnCount = 0;
		Info.cardTurn = new stBattleCardTurn[7];		
		return Info;
	}
	
	/// <summary>
	/// Resets fonts on this object and its children: size 13 for the panel, labels and buttons and
	/// 12 for textareas, clearing each font before MainScript.SetFont assigns it.
	/// </summary>
	private void font_reset()
	{
		float scale = LScr.Scale();
		bool big = scale > 1.0f;
		
		iGUIPanel panel = gameObject.GetComponent<iGUIPanel>();
		if(panel != null)
		{
			panel.style.font = null;
			MainScript.SetFont(ref panel.style, 13);
		}
		
		// Passing true includes inactive children, so hidden rows also get fonts; the button
		// lookup below omits it and reaches only active buttons.
		iGUILabel[] labels = gameObject.GetComponentsInChildren<iGUILabel>(true);
		for(int i = 0; i < labels.Length; ++i)
		{
			labels[i].style.font = null;
			MainScript.SetFont(ref labels[i].style, 13);
		}
		
		iGUITextarea[] textarea = gameObject.GetComponentsInChildren<iGUITextarea>(true);
		for(int i = 0; i < textarea.Length; ++i)
		{
			textarea[i].style.font = null;
			MainScript.SetFont(ref textarea[i].style, 12);
		}
		
		iGUIButton[] buttons = gameObject.GetComponentsInChildren<iGUIButton>();
		for(int i = 0; i < buttons.Length; ++i)
		{
			buttons[i].style.font = null;
			MainScript.SetFont(ref buttons[i].style, 13);
		}
	}
}
