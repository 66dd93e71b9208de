/*
 * Fills a market detail panel for one goods entry, picked by index from
 * UserInfoScript.marketInfo.goods, and sends the buy request for it. initGoodsInfo shows a monster
 * or a hero card, its prices and how many the player owns, then stores the index. OnClick sends
 * that stored index, so initGoodsInfo must run first, or index 0 is sent.
 */
using UnityEngine;
using iGUI;
using System;

public class MarketDetailScript : MonoBehaviour {
	
	public iGUIImage	monThumb;
	public iGUIImage	monAttr;
	public iGUILabel	monName;
	public iGUILabel	Amount;
	public iGUILabel	priceGold;
	public iGUILabel    priceGold_text;
	public iGUILabel	priceCrystal;
	public iGUILabel    priceCrystal_text;
	public iGUILabel	ownCount;
	public iGUIButton	buyGoldbtn;
	public iGUIButton	buyGembtn;
	public iGUIImage    buyGoldImage;
	
	/// <summary>
	/// Set only at the end of initGoodsInfo and read by OnClick.
	/// </summary>
	int selectedIndex;
	stGoods item;
	
	void OnInit() {
		iGUIContainer objRoot = this.gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref objRoot);
        
        if(Language.lang == "jp")
        {
            buyGoldbtn.style.padding.left = 30;
			buyGoldbtn.refreshRect();
            MainScript.SetFont(ref priceGold_text.style, 12);
        }
        MainScript.FontReplace(this.gameObject);
		if(Language.lang != "kr"){
			buyGembtn.label.text = Language.Get("Crystals");
		}
	}
	
	public void OnClick(object obj) {
		string clickMsg = (string)obj;
		Packet packet = new Packet(PacketType.CM_BUYGOODS);
		packet.WriteInt(selectedIndex);
		// The second int is 0 for the "BuyGold" message and 1 for any other message.
		if(clickMsg.Equals("BuyGold")) {
			packet.WriteInt(0);
		}
		else {
			packet.WriteInt(1);
		}
		MainScript.net.SendData(packet);
	}
	
	public void initGoodsInfo(int selIdx) {
		bool is_retina = LScr.Scale() > 1.0f;
		
        item = UserInfoScript.marketInfo.goods[selIdx];
		if(item.type == 0) {	// Monster
			DBMon mData = DBLocal.Monster(item.kind);

			monName.label.text = mData.name;
			// The custom numeric format pads to two digits, so kind 7 gives "monster/monster_07".
			monThumb.image = (Texture2D)Resources.Load(item.kind.ToString("monster/monster_00"));
			monThumb.setPositionAndSize(LScr.Get(new Rect(4, 127, 152, 162)));
			if( Language.lang == "kr" ){
				monAttr.image = CommonTexture.Get("thumb_elemental_txt_" + mData.elemental);	
			}
			else{
				monAttr.image = CommonTexture.Get("thumb_elemental_txt_" + mData.elemental + "_"+Language.lang);
			}
			
			// Elemental 4 clears the attribute image that was just loaded.
			if(mData.elemental == 4) {	// none attribute
				monAttr.image = null;	
			}	
			
			Amount.label.text = item.count.ToString();
			
			// When the list is null, ownCount keeps the text from the previously shown item.
			if(UserInfoScript.ownMonList != null) {
				int nIdx = UserInfoScript.ownMonList.FindIndex(r=>r.monidx == item.kind);
				if(nIdx >=0) {
					ownCount.label.text = UserInfoScript.ownMonList[nIdx].owncount.ToString();
				}
				else {
					ownCount.label.text = "0";
				}
			}
		}
		else {	// Hero Card
			DBHero mData = DBLocal.Hero(item.kind);

			monName.label.text = mData.name;
			// Hero textures are numbered from kind minus 99, so kind 105 gives "hero/hero_06".
			monThumb.image = CommonTexture.Get((item.kind - 99).ToString("hero/hero_00"));
			monThumb.setPositionAndSize(LScr.Get(new Rect(50, 150, 53, 54)));
			Amount.label.text = "1";
			monAttr.image = null;
			if(UserInfoScript.CardList != null) {
				// For hero cards, item.count is matched against the card's starcount, and the
				// amount shown is fixed at 1.
				int nIdx = UserInfoScript.CardList.FindIndex(r=>r.id == item.kind && r.starcount == item.count);
				if(nIdx >=0) {
					ownCount.label.text = UserInfoScript.CardList[nIdx].owncount.ToString();
				}
				else {
					ownCount.label.text = "0";
				}
				
			}
		}
        priceGold.label.text = item.price.ToString();
        priceCrystal.label.text = item.crystal.ToString();
        if(Language.lang != "kr"){
			// Only a count above 1 takes the plural label, so 0 and 1 show "Crystal".
			if(item.crystal > 1){
				priceCrystal_text.label.text = Language.Get("Crystals");
			}
			else{
				priceCrystal_text.label.text = Language.Get("Crystal");
			}
		}
		selectedIndex = selIdx;
    }
}
