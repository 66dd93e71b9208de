using UnityEngine;
using System;
using System.Collections.Generic;

public class CrystalShopScript : MonoBehaviour {
	string signedData = string.Empty;
	string signature  = string.Empty;
	string consumeError = string.Empty;
	
	public static string ANDROID_PUBLICKEY = string.Empty;
	
	public static List<stCashItem> cashItem;
	public iGUI.iGUIScrollView clist;
	public iGUI.iGUIButton templateBtn;
	public iGUI.iGUILabel nowPurchase;
	private int selectedItem;
	private byte authkey;
	
	private byte[] productAuthKey;
	
	public iGUI.iGUILabel cashbuff_def_name;
	public int buff_remaintime = 0;
	
	private string[] productIdentifiers;
	private int consumeCount = 0;
	private bool bGooglePurchaseAvailable = false;
	private bool bStorekitPurchaseAvailable = false;
	
	void Awake()
	{
		if (TitleScript.clientOS == eClientOS.eClientOS_Android_Google) 
		{
			GoogleIABManager.billingSupportedEvent += onBillingSupported;
			GoogleIABManager.billingNotSupportedEvent += onBillingNotSupported;
			GoogleIABManager.purchaseSucceededEvent += onPurchaseSuccessful;
			GoogleIABManager.purchaseFailedEvent += onPurchaseFailed;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += onVerifiedSignature;
			
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			
			GoogleIABManager.consumePurchaseSucceededEvent += consumeSucceed;
			GoogleIABManager.consumePurchaseFailedEvent += consumeFailed;
		} else {
			FMPluginManager.TStorePurchaseSuccessEvent += onPurchaseSuccessfulTStore;
			FMPluginManager.TStorePurchaseCancelledEvent += onPurchaseCancelledTStore;
			FMPluginManager.TStoreErrorEvent += onErrorTStore;
		}
	}
	
	public iGUI.iGUIContainer con;
	
	void OnInit()
	{
		iGUI.iGUIContainer e = gameObject.GetComponent<iGUI.iGUIContainer>();
		LScr.scaling(ref e);
		MainScript.FontReplace( this.gameObject );
	}
	
	public void SetProductIndendifiers()
	{
		List<stCashItem> src = cashItem.FindAll(r => r.id.Contains("_"));
		
		if(src.Count > 0)
		{
			productIdentifiers = new string[src.Count];
			for(int i = 0; i < src.Count; i++)
			{
				productIdentifiers[i] = src[i].id;
			}
		}
	}
	
	public void Create()
	{
		clist.removeAll();
		
		if( cashItem != null ) {
			for(int i=0; i<cashItem.Count; i++) {
				makeItem(cashItem[i],i);
			}
			SetProductIndendifiers();
		}
		
		clist.areaHeight = LScr.Get(44*clist.itemCount);
		clist.scrollPosition.y = 0f;
		
		clist.refreshRect();
	}
	
	public void UpdateBuffList() 
	{
		if(cashItem == null)
			return;
		
		if( UserInfoScript.cashbuff_info.isActive ) 
		{
			List<stCashItem> src = cashItem.FindAll(r => r.id.Contains("buff"));
			
			if ( src != null )
			{
				stUserCashBuffInfo buff = UserInfoScript.cashbuff_info.getActive();
				stCashBuffListInfo desc = UserInfoScript.cashbuff_list_info.Find( r => r.itemid ==  buff.itemid);
					
				cashItem.RemoveAll(r => r.id.Contains("buff") && !r.name.Equals(desc.name));
			}
		}
		else
		{
			List<stCashItem> src = cashItem.FindAll(r => r.id.Contains("buff"));

			if ( src.Count < UserInfoScript.cashbuff_info.count ) {
				int idx = cashItem.FindLastIndex( r => r.id.Contains("buff") );
				
				for(int i=0; i<(UserInfoScript.cashbuff_info.count - src.Count); i++) {
					stCashItem item = new stCashItem();
					item.id = "buff";
					
					cashItem.Insert(idx+1+i, item);
				}
			}
			
			src = cashItem.FindAll(r => r.id.Contains("buff"));
			
			for(int i=0; i<src.Count; i++) {
				stCashItem item = src[i];
				item.id = "buff" + UserInfoScript.cashbuff_list_info[i].itemid.ToString();
				Debug.Log ("t.id : " + item.id + "t.name : " + item.name);
				item.price = UserInfoScript.cashbuff_list_info[i].crystal.ToString();
				item.currency = Language.Get("Crystal");
				item.name = UserInfoScript.cashbuff_list_info[i].name;
				Debug.Log ("t.id : " + item.id + "t.name : " + item.name);
				src[i] = item;
			}
			
			int start_idx = cashItem.FindIndex( r => r.id.Contains("buff") );
			
			for(int i=start_idx; i<(src.Count+start_idx); i++) {
				cashItem[i] = src[i-start_idx];
			}
			
		}
		Create();
	}
	
	void Update() 
	{
		int remainTime = UserInfoScript.cashbuff_info.getRemainTime();
		
		if( remainTime > 0 && cashbuff_def_name != null) 
		{
			string text = MainScript.makeTimeString(remainTime);
			cashbuff_def_name.label.text = text;
		}
		
		if( con.enabled ) 
		{
			font_reset();
		}
		
	}

	private void makeItem(stCashItem item, int idx) 
	{
		iGUI.iGUIContainer tempBtn = clist.addElement<iGUI.iGUIContainer>();
		
		tempBtn.name = idx.ToString("ListItem00");
		tempBtn.setPositionAndSize(LScr.Get (new Rect(4, idx*44, 312, 44)));
		
		iGUI.iGUIButton shopBG = tempBtn.addElement<iGUI.iGUIButton>();
		shopBG.setPositionAndSize(LScr.Get (new Rect(0, 0, 312, 44)));
		shopBG.style.font = null;
		
		string bg_no = "3";
		if ( item.name.Contains(Language.Get("Crystal")) || item.name.Contains("Gem"))
		{
			if( item.id.Equals("free") )
				bg_no = "3";
			else
				bg_no = "5";
		}
		else
		{
			bg_no = "3";
		}
		
		shopBG.style.normal.background = CommonTexture.Get("bg_list_" + bg_no);
		shopBG.style.hover.background = shopBG.style.normal.background;
		shopBG.style.active.background = CommonTexture.Get("bg_list_" + bg_no + "_on");
		shopBG.style.fixedHeight = 0;
		
		shopBG.onClick = templateBtn.onClick;
		shopBG.name = idx.ToString("buy0");
		
		iGUI.iGUIImage img = tempBtn.addElement<iGUI.iGUIImage>();
		img.setPositionAndSize(LScr.Get (new Rect(8.5f, 10, 26, 26)));
		img.ignoreClicks = true;
		
		if( item.id.Equals("gold") ) {
			img.image = (Texture2D)Resources.Load("icon_shop_gold");
			
		} else if( item.id.Equals("nuke") ) {
			img.image = (Texture2D)Resources.Load("icon_shop_magicstone");
			
		} else if( item.id.Equals("ap") ) {
			img.image = (Texture2D)Resources.Load("icon_shop_ap");
			
		} else if( item.id.Equals("free") ) {
			img.image = (Texture2D)Resources.Load("icon_shop_free");
			
		} else if( item.id.Contains("buff") ) {
			img.image = (Texture2D)Resources.Load("icon_shop_heart");
			
		} else if( item.id.Equals("Sitem1") ) {
			img.image = (Texture2D)Resources.Load("icon_shop_scard_01");
			
		} else if( item.id.Equals("Sitem2") ) {
			img.image = (Texture2D)Resources.Load("icon_shop_scard_02");
			
		} else if( item.id.Equals("Sitem3") ) {
			img.image = (Texture2D)Resources.Load("icon_shop_scard_03");
			
		} else {
			img.image = (Texture2D)Resources.Load("icon_shop_crystal");
		}
		
		img.scaleMode = ScaleMode.ScaleAndCrop;
		img.layer = 1;
		
		iGUI.iGUILabel l = tempBtn.addElement<iGUI.iGUILabel>();
		l.setPositionAndSize(LScr.Get (new Rect(40, 0, 50, 50)));
		l.label.text = item.name;
		l.style.alignment = TextAnchor.MiddleLeft;
		l.style.font = null;
		l.style.normal.textColor = new Color(1f, 1f, 1f);
		l.name = "1";
		l.layer = 1;
		
		l = tempBtn.addElement<iGUI.iGUILabel>();
		l.setPositionAndSize(LScr.Get (new Rect(250, 0, 40, 50)));
		l.label.text = item.price + " " + item.currency;
		l.style.font = null;
		l.style.normal.textColor = new Color( 64f/255f, 221f/255f, 116f/255f );
		l.style.alignment = TextAnchor.MiddleRight;
		l.name = "2";
		l.layer = 1;
		
		if ( item.id.Contains("buff") ) {
			cashbuff_def_name = l;
			
			if ( Language.lang == "en" )
				l.label.text = item.price + " " + Language.Get("Crystals");
		}
	}
	
	public void OnClick(object obj) {
		
		string str = (string)obj;
		int     idx = MainScript.ToInt(str.Substring(3, str.Length-3));
	
		if( cashItem[idx].id.Equals("gold") ) {
			GameObject.Find("ResourceBuyPopup").GetComponent<ResourceBuyPopupScript>().Open(1);
			
		} else if( cashItem[idx].id.Equals("nuke") ) {
			GameObject.Find("ResourceBuyPopup").GetComponent<ResourceBuyPopupScript>().Open(2);
			
		} else if( cashItem[idx].id.Equals("ap") ) {
			GameObject.Find("APChargePopup").GetComponent<APChargePopupScript>().Open();
			
		} else if( cashItem[idx].id.Equals("free") ) {
			UnityToAndroid.ShowOfferScreen();
		} else if( cashItem[idx].id.Contains("buff") ) {

			if ( !UserInfoScript.cashbuff_info.isActive ) {
				stCashBuffListInfo info = UserInfoScript.cashbuff_list_info.Find( r => r.itemid == int.Parse(cashItem[idx].id.Remove(0, "buff".Length)) );
				GameObject.Find("ResetPopup").GetComponent<ResetPopupScript>().SetItemInfo(info);
				GameObject.Find("ResetPopup").GetComponent<ResetPopupScript>().Open(5);
			}
		} else {
			// 실 현금 결제
			selectedItem = idx;
			
			if ( TitleScript.clientOS == eClientOS.eClientOS_Android_TStore || TitleScript.clientOS == eClientOS.eClientOS_Android_OZ || TitleScript.clientOS == eClientOS.eClientOS_Android_Olleh) {
				GameObject.Find("ResetPopup").GetComponent<ResetPopupScript>().setProduct(cashItem[idx].name, cashItem[idx].price);
				GameObject.Find("ResetPopup").GetComponent<ResetPopupScript>().Open(3);
			} else {
				CheckPurchase();
			}
		}
	}
	
	public void CheckPurchase()
	{
		// Check Purchase Info
		generateAuthKey();
		
		Packet p = new Packet(PacketType.CM_CHECKPURCHASESTATE);
		p.WriteByte(authkey);
		MainScript.net.SendData(p);
	}

	public void SetStartPurchase() {
		int crystalAmount = 0;
		stCashItem cashItemFromMenu = cashItem[selectedItem];
		
		switch(TitleScript.clientOS)
		{
		case eClientOS.eClientOS_Android_Mobiliance:
			Packet p_mobiliance = new Packet(PacketType.CM_PREPAREPURCHASE_MOBILIANCE);
			p_mobiliance.WriteString(UserInfoScript.userInfo.signature, StrLen.MAX_USERIDLEN);
			p_mobiliance.WriteString(cashItemFromMenu.id);
			MainScript.net.SendData(p_mobiliance);
			break;	
		case eClientOS.eClientOS_Android_Google:
			Packet p_google = new Packet(PacketType.CM_PREPAREPURCHASE_GLOBALGOOGLEMARKET);
			p_google.WriteString(UserInfoScript.userInfo.signature, StrLen.MAX_USERIDLEN);
			p_google.WriteString(cashItemFromMenu.id);
			MainScript.net.SendData(p_google);
			
			crystalAmount = (int)(float.Parse(cashItemFromMenu.price) ) + 1;
			
			break;
		case eClientOS.eClientOS_Android_TStore:
			Packet p_store = new Packet(PacketType.CM_PREPAREPURCHASE_TSTORE);
			p_store.WriteString(UserInfoScript.userInfo.signature, StrLen.MAX_USERIDLEN);
			p_store.WriteString(cashItemFromMenu.id);
			MainScript.net.SendData(p_store);
			
			crystalAmount = int.Parse(cashItemFromMenu.price);
			
			break;
		case eClientOS.eClientOS_Android_OZ:
			Packet p_OZ = new Packet(PacketType.CM_PREPAREPURCHASE_OZSTORE);
			p_OZ.WriteString(UserInfoScript.userInfo.signature, StrLen.MAX_USERIDLEN);
			p_OZ.WriteString(cashItemFromMenu.id);
			MainScript.net.SendData(p_OZ);
			
			crystalAmount = int.Parse(cashItemFromMenu.price);
			
			break;
		case eClientOS.eClientOS_Android_Olleh:
			Packet p_Oll = new Packet(PacketType.CM_PREPAREPURCHASE_OLLEH);
			p_Oll.WriteString(UserInfoScript.userInfo.signature, StrLen.MAX_USERIDLEN);
			p_Oll.WriteString(cashItemFromMenu.id);
			MainScript.net.SendData(p_Oll);
			
			crystalAmount = int.Parse(cashItemFromMenu.price);
			
			break;
		}
		
		string ascentKey = "gem" + cashItemFromMenu.price;
		
		// 실제 GBL은 아래 함수 결과로 성공/ 실패 처리를 한다.
		GVNetwork._net.GVRegisterBuyItem(ascentKey, cashItemFromMenu.id, crystalAmount, 1);
	}
	
	public void InitGoogleMarket()
	{
#if UNITY_ANDROID
		consumeError = string.Empty;
		
		GoogleIAB.init(ANDROID_PUBLICKEY);
#endif
	}
	
	public void onBillingSupported()
	{
		bGooglePurchaseAvailable = true;
		Debug.Log("Google play billing supported -- " + cashItem[selectedItem].id);
		
		GoogleIAB.queryInventory(productIdentifiers);
	}
	
	public void onBillingNotSupported(string empty)
	{
		bGooglePurchaseAvailable = false;
		Debug.Log("Billing not support!!!!!!!!!!!!");
	}
	
	public void onPurchaseSuccessful(GooglePurchase pruchase)
	{
		Packet p = new Packet(PacketType.CM_PURCHASEANDROID_GLOBALGOOGLEMARKET);
		p.WriteString(UserInfoScript.userInfo.signature, StrLen.MAX_USERIDLEN);
		p.WriteString(signedData);
		p.WriteString(signature);
		MainScript.net.SendData(p);

		stopMarketService();
		
		GVNetwork._net.GVResultBuyItem(1, 0, 0);
		
		return;
	}
	
	public void onPurchaseFailed(string error)
	{
		MsgPopupScript.instance.setMessage(Language.Get("Purchase Failed") + consumeError);
		
		Packet p = new Packet(PacketType.CM_PURCHASECANCELLED_GLOBALGOOGLEMARKET);
		MainScript.net.SendData(p);
		
		stopMarketService();
		
		GVNetwork._net.GVResultBuyItem(0, 0, 0);
		
		return;
	}
	
	public void onPurchaseCancelled(string error)
	{
		MsgPopupScript.instance.setMessage(Language.Get ("Purchase Cancelled"));
		
		Packet p = new Packet(PacketType.CM_PURCHASECANCELLED_GLOBALGOOGLEMARKET);
		MainScript.net.SendData(p);
		
		stopMarketService();
		
		GVNetwork._net.GVResultBuyItem(0, 0, 0);
	}
	
	public void onVerifiedSignature(string purchaseData, string rsignature)
	{
		signedData = purchaseData;
		signature = rsignature;
	}
	
	public void onPurchaseSuccessfulTStore(string pid, string tid)
	{
		Packet p;
		if (TitleScript.clientOS == eClientOS.eClientOS_Android_TStore) {
			p = new Packet(PacketType.CM_PURCHASEANDROID_TSTORE);
		} else if (TitleScript.clientOS == eClientOS.eClientOS_Android_Olleh) { 
			p = new Packet(PacketType.CM_PURCHASEANDROID_OLLEH);
		} else {
			p = new Packet(PacketType.CM_PURCHASEANDROID_OZSTORE);
		}
		p.WriteString(UserInfoScript.userInfo.signature, StrLen.MAX_USERIDLEN);
		p.WriteString(tid);
		MainScript.net.SendData(p);
		
		GVNetwork._net.GVResultBuyItem(1, 0, 0);
	}
	
	public void onPurchaseCancelledTStore()
	{
		GVNetwork._net.GVResultBuyItem(0, 0, 0);
		
		if (TitleScript.clientOS == eClientOS.eClientOS_Android_TStore) {
			Packet p = new Packet(PacketType.CM_PURCHASECANCELLED_TSTORE);
			MainScript.net.SendData(p);
		} else if (TitleScript.clientOS == eClientOS.eClientOS_Android_Olleh) {
			Packet p = new Packet(PacketType.CM_PURCHASECANCELLED_OLLEH);
			MainScript.net.SendData(p);
		} else {
			Packet p = new Packet(PacketType.CM_PURCHASECANCELLED_OZSTORE);
			MainScript.net.SendData(p);
		}
		
		MsgPopupScript.instance.setMessage(Language.Get ("PurchaseCancelled"));
		
		StateChange.getInst().setEnable(true);
		FMNetwork.setBusy(false);
	}
	
	public void onErrorTStore(string arg0, string arg1)
	{
		if (TitleScript.clientOS == eClientOS.eClientOS_Android_Olleh) {
			GVNetwork._net.GVResultBuyItem(0, (int) ( Int32.Parse(arg0.Remove(0,1)) ) , 0);
			
			Packet p = new Packet(PacketType.CM_PURCHASECANCELLED_OLLEH);
			MainScript.net.SendData(p);
		} else {
			GVNetwork._net.GVResultBuyItem(0, Int32.Parse(arg0) , Int32.Parse(arg1));
			
			if (TitleScript.clientOS == eClientOS.eClientOS_Android_TStore) {
				Packet p = new Packet(PacketType.CM_PURCHASECANCELLED_TSTORE);
				
				MainScript.net.SendData(p);
			} else {
				Packet p = new Packet(PacketType.CM_PURCHASECANCELLED_OZSTORE);
				
				MainScript.net.SendData(p);
			}
		}
		
		StateChange.getInst().setEnable(true);
		FMNetwork.setBusy(false);
	}
	
	public void onPurchaseCancelled(string e, string n)
	{
		nowPurchase.setEnabled(false);
		StateChange.getInst().setEnable(true);
		
		stopMarketService();
		
		if (TitleScript.clientOS == eClientOS.eClientOS_Android_OZ) {
			Packet p = new Packet(PacketType.CM_PURCHASECANCELLED_OZSTORE);
			MainScript.net.SendData(p);
		} else if (TitleScript.clientOS == eClientOS.eClientOS_Android_Google) {
			Packet p = new Packet(PacketType.CM_PURCHASECANCELLED_GLOBALGOOGLEMARKET);
			MainScript.net.SendData(p);
		} else {
			Packet p = new Packet(PacketType.CM_PURCHASECANCELLED_TSTORE);
			MainScript.net.SendData(p);
		}
		
		FMNetwork.setBusy(false);
		
		MsgPopupScript.instance.setMessage(Language.Get ("PurchaseCancelled") + consumeError);
	}
	
	private void stopMarketService()
	{
		GoogleIAB.unbindService();
		
		signedData = string.Empty;
		signature = string.Empty;
		
		ANDROID_PUBLICKEY = string.Empty;
	}
	
	public void CompletePurchase(int result, int crystal)
	{
		nowPurchase.setEnabled(false);
		
		if( result == 0 ) {
			string text;
			text = crystal.ToString() + " " + Language.Get ("Crystal") + " " + Language.Get ("Purchased");
			
			MsgPopupScript.instance.setMessage(text);
			
		} else {
			MsgPopupScript.instance.setError(result);
		}
	}

	private void generateAuthKey() {
		authkey = (byte) ( DateTime.Now.Millisecond % 126);
	} 
	
	private void font_reset()
	{
		float scale = LScr.Scale();
		bool isBig = (scale > 1f);
		
		iGUI.iGUILabel[] label = gameObject.GetComponentsInChildren<iGUI.iGUILabel>(true);
		for(int i=0; i<label.Length; i++) {
			label[i].style.font = null;
			MainScript.SetFont( ref label[i].style, 13);
		}
		
		iGUI.iGUITextarea[] textarea = gameObject.GetComponentsInChildren<iGUI.iGUITextarea>(true);
		for(int i=0; i<textarea.Length; i++) {
			textarea[i].style.font = null;
			MainScript.SetFont( ref textarea[i].style, 13);
		}
		
		iGUI.iGUIButton[] button = gameObject.GetComponentsInChildren<iGUI.iGUIButton>();
		for(int i=0; i<button.Length; i++) {
			button[i].style.font = null;
			MainScript.SetFont( ref button[i].style, 13);
		}
	}
	
	private void queryInventorySucceededEvent( List<GooglePurchase> items, List<GoogleSkuInfo> infos )
	{
		Debug.Log("queryInventorySucceededEvent  -- " + items + "  /  " + infos);

		if ( items != null )
		{
			if ( items.Count > 0)
			{
				consumeCount = items.Count;
				string[] src = new string[items.Count];
				for(int i=0; i<items.Count; i++) {
					src[i] = items[i].productId;
				}

				Debug.Log("Consuming Purchased Items -- " + consumeCount);
				
				GoogleIAB.consumeProducts(src);
			}
			else
			{
				GoogleIAB.purchaseProduct( cashItem[selectedItem].id );
			}
		}
		else
		{
			GoogleIAB.purchaseProduct( cashItem[selectedItem].id );
		}
	}

	private void queryInventoryFailedEvent( string error )
	{
		Debug.Log("queryInventoryFailedEvent " + error);
		
		onPurchaseFailed("QueryInventory Error:" + error);
	}
	
	private void consumeFailed(string error)
	{
		consumeError = "[Consume Failed]";
	}
	
	private void consumeSucceed(GooglePurchase purchase)
	{
		consumeCount--;
		Debug.Log("Consummed  " + purchase.ToString() );	
		
		if ( consumeCount <= 0 )
		{
			GoogleIAB.purchaseProduct( cashItem[selectedItem].id );
		}
	}

}
