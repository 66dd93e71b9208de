/*
 * Shows the market screen as four rows of goods, each row a clickable button with labels and
 * images. On setup the rows are built once and cached in the item array, so the game objects are
 * reused. initMarket then fills them from UserInfoScript.marketInfo.goods as a sold-out slot, a
 * monster or a hero card. Each frame, Update shows the refresh countdown and makes the name of
 * flagged goods flash. OnClick receives a button name and either opens the detail view for one
 * good or handles a market refresh request.
 */
using UnityEngine;
using iGUI;
using System.Collections;
using System.Collections.Generic;

public class MarketViewScript : MonoBehaviour {
	/// <summary>
	/// Holds the UI elements of one market row so initMarket can refill a row without searching the
	/// container's children.
	/// </summary>
	struct goodItem {
		public iGUILabel name;
		public iGUILabel grade;
		public iGUILabel grade_text;
		public iGUIImage thumb;
		public iGUITextarea desc;
		public iGUIImage elemental;
		public iGUILabel lv;
		public iGUILabel lv_text;
		public iGUILabel count;
		public iGUILabel count_text;
		public iGUILabel price;
		public iGUILabel crystal;
		public iGUIImage iconCrystal;
		public iGUIImage iconGold;
		public iGUIImage power_bg;
		/// <summary>
		/// Set by initMarket for goods that should have a flashing name; Update reads it every
		/// frame.
		/// </summary>
		public bool text_effect;
	};

	/// <summary>
	/// Number of rows built by makeButton and filled by initMarket; initMarket reads goods[0]
	/// through goods[3], so goods must have at least this many entries.
	/// </summary>
	private const int MAX_MARKET_GOOD = 4;

	public iGUILabel sub_title;
	
	public iGUIButton refreshBtn;
	public iGUILabel refreshBtnLabel;
	public iGUILabel nextRefresh;
	iGUIContainer parent;

	public iGUIElement marketDetail;
	public iGUIButton tempButton;
	
	bool bCreate = false;
	goodItem[] item;

	/// <summary>
	/// Persisted under the "FirstRefreshNotify" key: 1 means the next refresh click only shows the
	/// cost notice, 0 means refresh clicks send the request at once.
	/// </summary>
	int isFirstRefresh = 1;

	public Color on_text_effect = new Color(1.0f, 1.0f, 1.0f); 
	public Color off_text_effect = new Color(199.0f/255.0f, 178.0f/255.0f, 153.0f/255.0f); 
	/// <summary>
	/// All five entries hold the same beige as off_text_effect; Update uses entry 4 as the flashing
	/// name's off color.
	/// </summary>
	public static Color[] CARD_GRADE_COLOR = new Color[5]{new Color(199 / 255.0f, 178 / 255.0f, 153 / 255.0f), new Color(199 / 255.0f, 178 / 255.0f, 153 / 255.0f), 
		new Color(199 / 255.0f, 178 / 255.0f, 153 / 255.0f), new Color(199 / 255.0f, 178 / 255.0f, 153 / 255.0f), new Color(199 / 255.0f, 178 / 255.0f, 153 / 255.0f)};
	public bool isChange;
	public float m_frame = 0;
	bool bInit = true;
	// Update is called once per frame
	void Update () {
		if (UserInfoScript.marketInfo.goods != null) {
			nextRefresh.label.text = "Next " + MainScript.makeTimeString( UserInfoScript.marketInfo.GetRemainTime());		
		}

		// m_frame builds up elapsed time, and isChange flips once it passes 0.2 seconds, so a
		// flashing name switches color about five times per second.
		m_frame += Time.deltaTime;
		if (m_frame > 0.2f) {
			isChange = !isChange;
			m_frame = 0;
		}
		// Indexes item directly, so CreateList must already have run before the first Update that
		// reaches this loop.
		for (int x = 0; x < MAX_MARKET_GOOD; x++) {
			if (item[x].text_effect) {
				item[x].name.labelColor = (isChange ? on_text_effect : MarketViewScript.CARD_GRADE_COLOR[4]);
			}
		}
		// A font size of 0 means no font has been applied yet, so SetFont runs only until the
		// style gets a size and is skipped on later frames.
		if (sub_title.style.fontSize == 0)
			MainScript.SetFont(ref sub_title.style, 13);
		if (refreshBtnLabel.style.fontSize == 0)
			MainScript.SetFont(ref refreshBtnLabel.style, 13);
		if (nextRefresh.style.fontSize == 0)
			MainScript.SetFont(ref nextRefresh.style, 13);
	}

	void OnInit()
	{
		// Rows are added under this container by makeButton, so it must be assigned before
		// CreateList runs.
		parent  = GetComponent<iGUIContainer>();
		LScr.scaling(ref parent);

		refreshBtnLabel.label.text = Language.Get("Refresh");

		// On the first run the default value 1 is saved, so the one-time refresh notice is still
		// due; later runs load the stored flag.
		if (PlayerPrefs.HasKey("FirstRefreshNotify")) {
			isFirstRefresh = PlayerPrefs.GetInt("FirstRefreshNotify");
		} else {
			PlayerPrefs.SetInt("FirstRefreshNotify", isFirstRefresh);
			PlayerPrefs.Save();
		}

		MainScript.FontReplace(gameObject);
		CreateList();
	}
	
	/// <summary>
	/// Builds the rows after a short delay; CreateList returns at once if the rows already exist.
	/// </summary>
	IEnumerator Create(){
		yield return new WaitForSeconds(0.01f);
		CreateList();
	}


	/// <summary>
	/// obj is the name of the clicked element; rows are named "childbtn" plus their index by
	/// makeButton.
	/// </summary>
	public void OnClick(object obj)
	{
		string itemname = (string)obj; 

		if (itemname.Contains("childbtn")) {
			// Takes everything after the 8-character "childbtn" prefix as the slot index, e.g.
			// "childbtn2" gives 2.
			int id = MainScript.ToInt(itemname.Substring(8, itemname.Length - 8));
			
			// A kind of 0 is a sold-out slot in initMarket, so it opens no detail view.
			if (UserInfoScript.marketInfo.goods[id].kind > 0) {

				marketDetail.GetComponent<MarketDetailScript>().initGoodsInfo(id);
				StateChange.getInst().setNext(marketDetail.gameObject ,false);
			}

		} else if(TutorialPopupScript.tutorial_step == 5){ // Refresh	
			GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().tutorial_step_finish = true;
			GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().Open(TutorialPopupScript.tutorial_step);

			Packet packet = new Packet(PacketType.CM_REFRESHMARKET);
			MainScript.net.SendData(packet);

		} else if (isFirstRefresh == 1) {
			isFirstRefresh = 0;
			PlayerPrefs.SetInt("FirstRefreshNotify", isFirstRefresh);
			PlayerPrefs.Save();

			string msg = string.Format(Language.Get("FirstRefreshNotify"), UserInfoScript.GetProperty(PropertyIdx.REFRESH_CRYSTAL), UserInfoScript.GetProperty(PropertyIdx.MARKET_REFRESH_TIME));
			MsgPopupScript.instance.setMessage(msg);
		} else {
			Packet packet = new Packet(PacketType.CM_REFRESHMARKET);
			MainScript.net.SendData(packet);
		}
	}

	void CreateList()
	{
		// Guards against building the rows twice, since OnInit, Create and initMarket can all call
		// this.
		if (item != null)
			return;

		item = new goodItem[MAX_MARKET_GOOD];

		for(int i=0; i<MAX_MARKET_GOOD; i++)
		{
			makeButton(i);
		}	

		MainScript.FontReplace(gameObject);
	}

	
	public void initMarket()
	{
		// Ensures the rows exist, so this can run before OnInit has built them.
		CreateList();

		for (int i = 0; i < MAX_MARKET_GOOD; ++i) {
			stGoods good = UserInfoScript.marketInfo.goods[i];
			// Cleared for every slot first, so a flash set on an earlier fill does not carry over
			// to a new good.
			item[i].text_effect = false;
			// Sold-out slot: the name label is widened to the whole 312x65 row and centered to
			// show the "Sold Out" text. All other fields are blanked or hidden.
			if (good.kind == 0) {
				item[i].name.setPositionAndSize(LScr.Get(new Rect(0, 0, 312, 65)));
				item[i].name.label.text = Language.Get("Sold Out");
				MainScript.SetFont(ref item[i].name.style, 16);
				item[i].name.labelColor = new Color(199 / 255.0f, 178 / 255.0f, 153 / 255.0f);
				item[i].name.style.alignment = TextAnchor.MiddleCenter;

				item[i].grade.label.text = string.Empty;
				item[i].desc.value = string.Empty;
				item[i].desc.passive = true;
				item[i].count.label.text = string.Empty;
				item[i].elemental.image = null;
				item[i].price.label.text = string.Empty;
				item[i].thumb.image = null;
				item[i].lv.label.text = string.Empty;
				item[i].iconGold.setEnabled(false);
				item[i].crystal.label.text = string.Empty;
				item[i].iconCrystal.setEnabled(false);
				item[i].grade_text.setEnabled(false);
				item[i].count_text.setEnabled(false);
				item[i].lv_text.setEnabled(false);
				item[i].power_bg.setEnabled(false);
			} else {
				// Alignment, images and font are reset here because a sold-out fill may have
				// changed them before on this reused row.
				item[i].name.style.alignment = TextAnchor.UpperLeft;
				item[i].thumb.image = null;
				item[i].elemental.image = null;
				item[i].name.style.font = null;

				if (good.type == 0) {	// 몬스터
					DBMon curmon = DBLocal.Monster(good.kind);			

					item[i].name.label.text = curmon.name;
					item[i].name.setPositionAndSize(LScr.Get(new Rect(108, 11, 180, 20)));
					// The name turns green when the player already owns a monster with this index,
					// and white otherwise.
					if (UserInfoScript.ownMonList.FindIndex(r=>r.monidx == good.kind) >= 0) {
						item[i].name.labelColor = new Color(0.0f, 1.0f, 0.0f);
					} else {
						item[i].name.labelColor = new Color(1.0f, 1.0f, 1.0f);
					}
					item[i].thumb.setPositionAndSize(LScr.Get(new Rect(7, 6, 90, 54)));
					// Digits of the id fill the zero placeholders of the numeric format, e.g. id 5
					// gives "monster/mon_05".
					item[i].thumb.image = CommonTexture.Get(curmon.id.ToString("monster/mon_00"));
					item[i].elemental.setPositionAndSize(LScr.Get(new Rect(73, 34, 24, 24)));
					// Korean uses the base element texture; other languages load a texture whose
					// name ends with the language code.
					if (Language.lang == "kr")
					{
						item[i].elemental.image = Resources.Load(curmon.elemental.ToString("nation_00")) as Texture2D;
					}
					else
					{
						item[i].elemental.image = Resources.Load(curmon.elemental.ToString("nation_00_" + Language.lang)) as Texture2D;
					}

					item[i].lv.label.text = curmon.rlv.ToString();
					// Monsters whose rlv is above 107 get the flashing name.
					if (curmon.rlv > 107) {
						item[i].text_effect = true;
					}


					item[i].count.label.text = "" + good.count;
					item[i].grade.label.text = "" + curmon.power;
					item[i].grade.setEnabled(true);

					item[i].price.label.text = "" + good.price;
					item[i].desc.value = string.Empty;

					item[i].crystal.label.text = "" + good.crystal;

					item[i].iconGold.setPositionAndSize(LScr.Get(new Rect(107, 39, 21, 20)));
					item[i].price.setPositionAndSize(LScr.Get(new Rect(130, 35, 50, 20)));

					// A price above 999999 has seven or more digits, so the crystal icon and
					// amount move 15 units right to avoid overlapping it.
					if (good.price > 999999) {
						item[i].iconCrystal.setPositionAndSize(LScr.Get(new Rect(190, 41, 16, 17)));
						item[i].crystal.setPositionAndSize(LScr.Get(new Rect(210, 35, 50, 20)));
					}
					else {
						item[i].iconCrystal.setPositionAndSize(LScr.Get(new Rect(175, 41, 16, 17)));
						item[i].crystal.setPositionAndSize(LScr.Get(new Rect(195, 35, 50, 20)));
					}

					item[i].grade_text.setEnabled(true);
					item[i].count_text.setEnabled(true);
					item[i].power_bg.setEnabled(true);
					item[i].lv_text.setEnabled(true);
				}
				else {
					// Hero kinds 110 to 114 and 120 get the flashing name.
					if (good.kind == 120 || (good.kind >= 110 && good.kind <= 114)) { // 기간제 
						item[i].text_effect = true;
					}
					DBHero curHero = DBLocal.Hero(good.kind);

					item[i].name.label.text = curHero.name;
					item[i].name.setPositionAndSize(LScr.Get(new Rect(70, 9, 180, 20)));
					// Counts as owned only when a card has the same id and the same star count as
					// the good's count.
					if (UserInfoScript.CardList.FindIndex(r => r.id == good.kind && r.starcount == good.count) >= 0) {
						item[i].name.labelColor = new Color(0.0f, 1.0f, 0.0f);
					}
					else {
						item[i].name.labelColor = new Color(1.0f, 1.0f, 1.0f);
					}
					item[i].thumb.setPositionAndSize(LScr.Get(new Rect(7, 5, 53, 54)));
					// The texture index is kind minus 99, e.g. kind 100 gives "hero/hero_01".
					item[i].thumb.image = CommonTexture.Get((good.kind - 99).ToString("hero/hero_00"));
					if (Language.lang == "en") {
						// The star strip is 14 units wide per star, so count 3 gives a 42-unit
						// image; its place depends on whether the language is English.
						item[i].elemental.setPositionAndSize(LScr.Get(new Rect(180, 42, good.count * 14, 14)));
					} else {
						item[i].elemental.setPositionAndSize(LScr.Get(new Rect(160, 7, good.count * 14, 14)));
					}
					item[i].elemental.image = CommonTexture.Get("star_s_" + good.count);
					item[i].desc.value = HeroCardViewScript.MakeHeroCardDesc(good.kind, good.count);
					item[i].desc.setPositionAndSize(LScr.Get(new Rect(65, 14, 250, 40)));
					item[i].desc.passive = true;

					// Hero cards show a description instead of power, level and quantity, so those
					// labels are hidden.
					item[i].power_bg.setEnabled(false);
					item[i].lv_text.setEnabled(false);
					item[i].grade.setEnabled(false);
					item[i].grade_text.setEnabled(false);
					item[i].count_text.setEnabled(false);

					item[i].price.label.text = "" + good.price;
					item[i].count.label.text = string.Empty;
					item[i].lv.label.text = string.Empty;

					item[i].crystal.label.text = "" + good.crystal;

					item[i].iconGold.setPositionAndSize(LScr.Get(new Rect(67, 41, 21, 20)));
					item[i].iconCrystal.setPositionAndSize(LScr.Get(new Rect(135, 43, 16, 17)));
					item[i].price.setPositionAndSize(LScr.Get(new Rect(90, 37, 50, 20)));
					item[i].crystal.setPositionAndSize(LScr.Get(new Rect(155, 37, 50, 20)));
				}

				// Both currency icons are shown again for any good that is not sold out, after the
				// sold-out branch may have hidden them.
				item[i].iconGold.setEnabled(true);
				item[i].iconCrystal.setEnabled(true);

				// Fonts are applied after the texts are set. Row labels are not covered by the
				// zero-size check in Update.
				MainScript.SetFont(ref item[i].name.style, 16);
				MainScript.SetFont(ref item[i].desc.style, 13);
				MainScript.SetFont(ref item[i].lv.style, 13);
				MainScript.SetFont(ref item[i].lv_text.style, 13);
				MainScript.SetFont(ref item[i].count.style, 13);
				MainScript.SetFont(ref item[i].count_text.style, 13);
				MainScript.SetFont(ref item[i].grade_text.style, 16);
				MainScript.SetFont(ref item[i].grade.style, 16);
				MainScript.SetFont(ref item[i].crystal.style, 13);
				MainScript.SetFont(ref item[i].price.style, 13);
			}
		}

	}

	/// <summary>
	/// Builds row i under parent and stores its elements in item[i]; item must already be allocated
	/// by CreateList.
	/// </summary>
	void makeButton(int i)
	{
		iGUIContainer tmpContainer = parent.addElement<iGUIContainer>();
		// Rows are 65 units tall and stacked from y 163, e.g. row 0 at 163 and row 3 at 358.
		tmpContainer.setPositionAndSize(LScr.Get(new Rect(5, 163 + 65*i, 312, 65)));
		
		iGUIButton curButton = tmpContainer.addElement<iGUIButton>();
		curButton.setPositionAndSize(LScr.Get(new Rect(0, 0, 312, 65)));
		// Shares tempButton's click handler, and the "childbtn" name set below is what OnClick
		// parses to find the slot.
		curButton.onClick = tempButton.onClick;
		curButton.style.normal.background = CommonTexture.Get ("bg_list");
		curButton.style.hover.background = curButton.style.normal.background; 
		curButton.style.active.background = CommonTexture.Get ("bg_list_on"); 
		curButton.style.fixedHeight = 0;
		curButton.layer = 0;
		// Only this button and thumb carry the "childbtn" name, and the thumb ignores clicks, so a
		// row click reaches OnClick from the button.
		curButton.name = string.Format("childbtn{0}", i);
		
		item[i].name = tmpContainer.addElement<iGUILabel>();
		item[i].name.setPositionAndSize(LScr.Get(new Rect(110, 15, 180, 20)));
		item[i].name.layer = 1;
		// The digit replaces the 0 placeholder, e.g. row 2 becomes "child2 name"; grade and
		// grade_text get the same name.
		item[i].name.name = i.ToString("child0 name");
		item[i].name.style.alignment = TextAnchor.MiddleLeft;
		item[i].name.style.clipping = TextClipping.Overflow;
		item[i].name.label.text = string.Empty;

		item[i].grade = tmpContainer.addElement<iGUILabel>();
		item[i].grade.setPositionAndSize(LScr.Get(new Rect(263, 25, 20, 20)));
		item[i].grade.layer = 2;
		item[i].grade.name = i.ToString("child0 name");
		item[i].grade.labelColor = new Color(1.0f, 1.0f, 1.0f);
		item[i].grade.style.alignment = TextAnchor.MiddleCenter;
		item[i].grade.label.text = string.Empty;

		item[i].grade_text = tmpContainer.addElement<iGUILabel>();
		item[i].grade_text.setPositionAndSize(LScr.Get(new Rect(263, 10, 20, 20)));
		item[i].grade_text.layer = 2;
		item[i].grade_text.name = i.ToString("child0 name");
		item[i].grade_text.labelColor = new Color(241/255.0f, 190/255.0f, 130/255.0f);
		item[i].grade_text.style.alignment = TextAnchor.MiddleCenter;
		item[i].grade_text.label.text = Language.Get("Power");

		item[i].thumb = tmpContainer.addElement<iGUIImage>();
		item[i].thumb.layer = 1;
		item[i].thumb.name = string.Format("childbtn{0}", i);
		item[i].thumb.setPositionAndSize(LScr.Get(new Rect(15, 4, 90, 54)));
		item[i].thumb.image = null;
		// Images above the button ignore clicks so that a click on them falls through to the row
		// button.
		item[i].thumb.ignoreClicks = true;

		item[i].power_bg = tmpContainer.addElement<iGUIImage>();
		item[i].power_bg.layer = 1;
		item[i].power_bg.name = string.Format("bg_power{0}", i);
		item[i].power_bg.setPositionAndSize(LScr.Get(new Rect(245, 2, 57, 61)));
		item[i].power_bg.image = Resources.Load("bg_power") as Texture2D;
		item[i].power_bg.ignoreClicks = true;

		item[i].desc = tmpContainer.addElement<iGUITextarea>();
		item[i].desc.layer = 1;
		item[i].desc.name = i.ToString("child0 desc");
		item[i].desc.style.normal.textColor = new Color(254 / 255.0f, 188 / 255.0f, 53 / 255.0f);
		item[i].desc.style.normal.background = null;
		item[i].desc.style.alignment = TextAnchor.MiddleLeft;
		item[i].desc.labelWidth = 0;
		item[i].desc.setPositionAndSize(LScr.Get(new Rect(65, 19, 230, 40)));
		item[i].desc.value = string.Empty;
		// The description is read-only and passive so it only displays text and does not take
		// input from the row.
		item[i].desc.readOnly = true;
		item[i].desc.passive = true;

		item[i].elemental = tmpContainer.addElement<iGUIImage>();
		item[i].elemental.layer = 2;
		item[i].elemental.name = i.ToString("child0 attr");
		item[i].elemental.setPositionAndSize(LScr.Get(new Rect(65, 56, 24, 24)));
		item[i].elemental.image = null;
		item[i].elemental.scaleMode = ScaleMode.ScaleAndCrop;
		item[i].elemental.ignoreClicks = true;
		
		item[i].lv_text = tmpContainer.addElement<iGUILabel>();
		item[i].lv_text.layer = 1;
		item[i].lv_text.name = i.ToString("child0 lv_text");
		
		item[i].lv_text.style.normal.textColor = new Color(199/255.0f, 178/255.0f, 153/255.0f);
		item[i].lv_text.style.alignment = TextAnchor.MiddleLeft;
		item[i].lv_text.setPositionAndSize(LScr.Get(new Rect (110, 22, 22, 22)));
		item[i].lv_text.label.text = Language.Get("Level");

		item[i].lv = tmpContainer.addElement<iGUILabel>();
		item[i].lv.layer = 1;
		item[i].lv.name = i.ToString("child0 lv");
		
		item[i].lv.style.normal.textColor = new Color(254/255.0f, 188/255.0f, 53/255.0f);
		item[i].lv.style.alignment = TextAnchor.MiddleLeft;
		// The level value's x position depends on the language, likely to follow the width of the
		// translated "Level" caption.
		if (Language.lang == "en")
			item[i].lv.setPositionAndSize(LScr.Get(new Rect (144, 22, 22, 22)));
		else if (Language.lang == "jp")
			item[i].lv.setPositionAndSize(LScr.Get(new Rect (150, 22, 22, 22)));
		else
			item[i].lv.setPositionAndSize(LScr.Get(new Rect (140, 22, 22, 22)));

		item[i].lv.label.text = string.Empty;

		item[i].count = tmpContainer.addElement<iGUILabel>();
		item[i].count.layer = 1;
		item[i].count.name = i.ToString("child0 count");

		item[i].count.style.normal.textColor = new Color(254 / 255.0f, 188 / 255.0f, 53 / 255.0f);
		// Quantity is placed 2 units further left for English, next to the "Qty" caption at x 172.
		if (Language.lang == "en")
			item[i].count.setPositionAndSize(LScr.Get(new Rect(210, 23, 50, 20)));
		else
			item[i].count.setPositionAndSize(LScr.Get(new Rect(212, 23, 50, 20)));

		item[i].count.style.alignment = TextAnchor.MiddleLeft;
		item[i].count.label.text = string.Empty;

		item[i].count_text = tmpContainer.addElement<iGUILabel>();
		item[i].count_text.layer = 1;
		item[i].count_text.name = i.ToString("child0 count");

		item[i].count_text.style.normal.textColor = new Color(199/255.0f, 178/255.0f, 153/255.0f);
		item[i].count_text.setPositionAndSize(LScr.Get(new Rect(172, 23, 50, 20)));

		item[i].count_text.style.alignment = TextAnchor.MiddleLeft;
		item[i].count_text.label.text = Language.Get("Qty");

		item[i].iconGold = tmpContainer.addElement<iGUIImage>();
		item[i].iconGold.layer = 1;
		item[i].iconGold.name = i.ToString("child0 gold");
		item[i].iconGold.setPositionAndSize(LScr.Get(new Rect(107, 44, 21, 20)));
		// Gold and crystal icon positions set here are defaults; initMarket moves them for each
		// kind of good.
		item[i].iconGold.image = Resources.Load("icon_gold") as Texture2D;
		item[i].iconGold.scaleMode = ScaleMode.ScaleToFit;
		item[i].iconGold.ignoreClicks = true;

		item[i].iconCrystal = tmpContainer.addElement<iGUIImage>();
		item[i].iconCrystal.layer = 1;
		item[i].iconCrystal.name = i.ToString("child0 crystalicon");
		item[i].iconCrystal.setPositionAndSize(LScr.Get(new Rect(175, 46, 16, 17)));
		item[i].iconCrystal.image = Resources.Load("icon_crystal") as Texture2D;
		item[i].iconCrystal.scaleMode = ScaleMode.ScaleToFit;

		item[i].price = tmpContainer.addElement<iGUILabel>();
		item[i].price.setPositionAndSize(LScr.Get(new Rect(130, 40, 50, 20)));
		item[i].price.style.alignment = TextAnchor.LowerLeft;
		item[i].price.style.font = null;

		item[i].price.layer = 1;
		item[i].price.name = i.ToString("child0 price");

		item[i].price.style.normal.textColor = new Color(255/255.0f, 84/255.0f, 0/255.0f);
		item[i].price.label.text = string.Empty;
		
		item[i].crystal = tmpContainer.addElement<iGUILabel>();
		item[i].crystal.setPositionAndSize(LScr.Get(new Rect(195, 40, 50, 20)));
		item[i].crystal.style.alignment = TextAnchor.LowerLeft;
		
		item[i].crystal.layer = 1;
		item[i].crystal.name = i.ToString("child0 crystal");

		item[i].crystal.style.normal.textColor = new Color(255/255.0f, 84/255.0f, 0/255.0f);
		item[i].crystal.label.text = string.Empty;

		// The crystal icon also ignores clicks, like the other images in the row.
		item[i].iconCrystal.ignoreClicks = true;

		iGUILabel btnlabel = tmpContainer.addElement<iGUILabel>();
		btnlabel.setPositionAndSize(LScr.Get(new Rect(250, 51, 50, 20)));
		btnlabel.style.alignment = TextAnchor.LowerRight;
	}



}
