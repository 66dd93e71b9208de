/*
 * Drives the main game screen. Start lays out the side columns and top bar from LScr's screen
 * offsets, and OnClick routes each click by the clicked element's name. Many clicks send a request
 * packet through the shared static FMNetwork and open a view through StateChange.setNextWaiting,
 * or open it directly with setNext, depending on UserInfoScript's update flags. After a navigation
 * click, BackBtn is enabled and OptionBtn and OptionImg are set to its opposite. The static
 * helpers for time strings, font loading and scaling, and translation are also used by other
 * screens such as MapViewScript and MainTabScript.
 */
using UnityEngine;
using iGUI;

public class MainScript : MonoBehaviour 
{		
	#region DECLARE
	public iGUIImage bgTop;
	public iGUIImage androidTopBanner;

	//main view button
	public iGUIButton ArmyBtn;
	public iGUIButton ExploreBtn;
	public iGUIButton BuildBtn;
	public iGUIButton ResBtn;
	public iGUIButton HeroBtn;
	public iGUIButton MissionBtn;
	
	//common button
	public iGUIElement TopMenu;
	
	public iGUIButton BackBtn;
	
	public iGUIButton HomeBtn;
	public iGUIButton MailBtn;
	
	//for indication that new mail has been received
	public iGUIButton MailNewBtn;
	public iGUILabel MailNewLbl;
	
	//views
	public iGUIElement Prologue;
	public iGUIElement HomeView;
	public iGUIElement ArmyView;
	public iGUIElement ArmyDetail;
	public iGUIElement ExploreView;
	public iGUIElement ExploreDetail;
	public iGUIElement BuildView;
	public iGUIElement ResearchView;
	public iGUIElement ResearchDetail;
	public iGUIElement HeroView;
	public iGUIElement MissionView;
	public iGUIElement WallView;
	public iGUIElement Wall_nationView;
	public iGUIElement Armageddon_Rankview;
	public iGUIElement Official_view;
	
	public iGUIButton InfoBtn;
	public iGUIButton MarketBtn;
	public iGUIButton BattleBtn;
	public iGUIButton ConquerBtn;
	
	public iGUIButton OptionBtn;
	public iGUIImage OptionImg;
	
	public iGUIButton CrystalBtn;
	public iGUIButton APChargeBtn;
	public iGUIButton APChargeBtn2;
	
	//eng
	public iGUIButton CrystalBtn2;
	public iGUIImage CrystalImage;
		
	public iGUIElement TabContainer;
	public iGUIElement InfoView;
	public iGUIElement MarketView;
	public iGUIElement BattleView;
	public iGUIElement BattleResultView;
	public iGUIElement ConquerView;
	public iGUIElement ConquerList;
	
	public iGUIElement OptionView;
	public iGUIElement MailView;
	public iGUIElement MailContents;
	public iGUIElement MailWriteView;
	
	public iGUIElement CrystalShop;

	//resource
	public iGUIButton goldPurchaseBtn;
	public iGUIButton nukePurchaseBtn;

	public iGUIImage NewPost1;
	public iGUIImage NewPost2;

	//AP
	public iGUIPanel APChargePopup;
	
	/// <summary>
	/// Set in Start from this object's FMNetwork component and used by this and other scripts to
	/// send packets, so it stays null until Start has run.
	/// </summary>
	public static FMNetwork net;
	public static float DPscale;
	#endregion
	
	#region START
	//use for our thread server list retrieve function
	public static MainScript instance;
	public iGUIContainer ServerListView;
	public iGUIContainer middleCon;
	public iGUIContainer bottomCon;
	public iGUIContainer touchBoxCon;
	public iGUIProgressBar touchBox;
	
	public TutorialPopupScript t_popup;
	
	private bool isChange = false;
	private Texture2D on;
	private Texture2D off;
	private float calMiddle = 0;
	private float calBottom = 0;
	/// <summary>
	/// Empty until the first LoadFont call picks a folder from LScr.Scale(); that folder is then
	/// kept for every later call.
	/// </summary>
	public static string fontPath = string.Empty;
	private string msg = null;
	private float mFrame;
	
	/// <summary>
	/// Found by name in Start; Android_cpi_request reads the CPI JSON from its AndroidToUnity
	/// component.
	/// </summary>
	public static GameObject m_GVListener;
	
	public iGUIContainer top_field;
	public iGUIButton top_btnLogout;

	public iGUIButton top_CrystalBtn;
	public iGUILabel lbl_top_logout;
	public iGUILabel lbl_top_shop;
	public iGUIImage img_top_logo;
	
	public static string gv_live_id;

	public iGUIImage Q1Image;
	public iGUIImage Q2Image;
	public iGUILabel Q2Label;
	public iGUIContainer Android_side_field;
	public iGUIImage left_column;
	public iGUIImage right_column;
	
	void Start () 
	{				
		Debug.Log ("MAINSCRIPT START()");
		// Every request in OnClick goes through net, so it must be assigned before the first
		// click; a missing FMNetwork component leaves it null.
		net = GetComponent<FMNetwork>();

		instance = this;
		LScr.scaling(ref bgTop);
		LScr.scaling(ref touchBoxCon);
		
		// A positive LScr.x() means the game area is inset horizontally, and the two columns fill
		// the left and right margins, each LScr.x() wide and starting LScr.y() from the top. For
		// example, x()=80 on a 960-wide screen puts the right column at 880.
		if(LScr.x() > 0)
		{
			float leftWidth = LScr.x();
			float rightW = Screen.width-leftWidth;
			left_column.setPositionAndSize(new Rect(0,LScr.y(),leftWidth, 1.0f));
			right_column.setPositionAndSize(new Rect(rightW,LScr.y(), leftWidth, 1.0f));
		} 
		// A positive LScr.y() leaves a strip above the game area, so the top bar is activated and
		// sized to exactly that strip, LScr.width() wide and starting at LScr.x().
		if(LScr.y() > 0) {			
			top_field.gameObject.SetActiveRecursively(true);
			top_field.setEnabled(true);
			
			androidTopBanner.gameObject.SetActiveRecursively(true);
			androidTopBanner.setEnabled(true);
			
			top_field.setPositionAndSize(new Rect(LScr.x(),0,LScr.width(),LScr.y()));
			androidTopBanner.refreshRect();
			
			top_CrystalBtn.setPositionAndSize(new Rect(0.99f,1,LScr.Get(101),LScr.Get(55)));
			top_CrystalBtn.setEnabled(true);
			
			lbl_top_shop.label.text = Language.Get("CrystalShop");
			SetFont(ref lbl_top_shop.style,13);
			
			lbl_top_shop.setPositionAndSize(new Rect(0.95f,1,LScr.Get(74),LScr.Get(30)));
			lbl_top_shop.setEnabled(true);
			top_btnLogout.setPositionAndSize(new Rect(0.01f,1,LScr.Get(101),LScr.Get(55)));
			lbl_top_logout.label.text = Language.Get("Server Select");
			SetFont(ref lbl_top_logout.style,13);
			lbl_top_logout.setPositionAndSize(new Rect(0.05f,1,LScr.Get(74),LScr.Get(30)));
			lbl_top_logout.setEnabled(true);

			img_top_logo.setPositionAndSize(new Rect(0.5f,0,LScr.Get(118),LScr.y()));
			
			// In a strip shorter than 70 the bar and banner stay visible, but its buttons, labels
			// and logo are disabled.
			if(LScr.y() < 70)
			{
				top_btnLogout.setEnabled(false);
				top_CrystalBtn.setEnabled(false);
				lbl_top_logout.setEnabled(false);
				lbl_top_shop.setEnabled(false);
				img_top_logo.setEnabled(false);
			}
		}

		// The Japanese image shift and logo swap run whether or not the top bar was shown.
		if(Language.lang.Equals ("jp")) {
			CrystalImage.positionAndSize.x = 0.26f;
			img_top_logo.image = (Texture2D)Resources.Load("top_logo_jp");
		}
	
		m_GVListener = GameObject.Find("AndroidToUnity");	
	}
	#endregion
	
	#region UPDATE
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			UnityToAndroid.hideAllNewsBanner();
		}
		
		// A font size of 0 means SetFont's result is not yet on the top-bar labels, so it is
		// applied again each frame until it is.
		if(lbl_top_logout.style.fontSize == 0)
			SetFont(ref lbl_top_logout.style,13);
		if(lbl_top_shop.style.fontSize == 0)
			SetFont(ref lbl_top_shop.style,13);
	} 
	#endregion

	#region set_passive
	//for while Wait is running
	void setpassive(bool enabled)
	{
		// The same flag goes to the top menu, the middle and bottom containers and the listed
		// views; HomeView, the tab views and the mail views are left unchanged.
		TopMenu.passive = enabled;
		middleCon.passive = enabled;
		bottomCon.passive = enabled;
		ArmyView.passive = enabled;
		ArmyDetail.passive = enabled;
		ExploreDetail.passive = enabled;
		ExploreView.passive = enabled;
		BuildView.passive = enabled;
		ResearchView.passive = enabled;
		ResearchDetail.passive = enabled;
		HeroView.passive = enabled;
		MissionView.passive = enabled;
		WallView.passive = enabled;
	}
	#endregion
	
	#region ONCLICK
	/// <summary>
	/// obj is the clicked element's name; the cast throws if anything other than a string is
	/// passed.
	/// </summary>
	public void OnClick(System.Object obj) {
		//at ~MainScript : message broker (by name)
		string name = (string)obj;

		bool valid = true;
		// While the tutorial is incomplete, only the button named by TutorialScript.able_button is
		// acted on. Every other click is dropped, and all are while it is null (step 7's battle).
		if(TutorialScript.tutorial_complete == false) {
			if(TutorialScript.able_button == null || !name.Equals(TutorialScript.able_button.name)) {
				valid = false;
			}
		}
		
		if(valid == false)
			return;
		
		// The mail, crystal, AP and purchase branches return early, so they skip the button-state
		// block at the end; only the mail branch sets that state itself.
		if(name.Equals(MailBtn.name) || name.Equals(MailNewBtn.name)) {
			Packet sp1 = new Packet(PacketType.CM_REPORTLIST);
			sp1.WriteInt(0);
			net.SendData(sp1);
			// The report-list request is sent first, then MailView is queued with setNextWaiting
			// rather than opened with setNext.
			StateChange.getInst().setNextWaiting(MailView.gameObject);
			BackBtn.setEnabled(true);
			OptionBtn.setEnabled(!BackBtn.enabled);
			OptionImg.setEnabled(!BackBtn.enabled);
			return;
		} else if(name.Equals(CrystalBtn.name) || name.Equals(top_CrystalBtn.name) || name.Equals(CrystalBtn2.name)) {
			//open gift box
			UnityToAndroid.requestRalratiaGift ();

			// send cpi opportunity
			Android_cpi_request ();
			
			// This runs only while StateChange reports enabled. With no cached cash items, the
			// list is requested and nothing opens here; otherwise the shop opens directly.
			if(StateChange.getInst().isEnabled()) {
				if(CrystalShopScript.cashItem == null) {
					Packet sp4 = new Packet(PacketType.CM_GETCASHBUFFLIST);
					net.SendData(sp4);
				} else {
					StateChange.getInst().setNext(CrystalShop.gameObject, false);
				}
			}
			return;
		} else if(name.Equals(APChargeBtn.name) || name.Equals(APChargeBtn2.name)) {
			APChargePopup.GetComponent<APChargePopupScript>().Open();
			return;
		} else if(name.Equals(goldPurchaseBtn.name)) {
			// The popup is looked up by name on every click, and Open gets 1 for the gold button
			// and 2 for the other purchase button.
			GameObject resBuyPopup = GameObject.Find("ResourceBuyPopup");
			ResourceBuyPopupScript rbPopupScr = resBuyPopup.GetComponent<ResourceBuyPopupScript>();

			rbPopupScr.Open(1);
			return;
		} else if(name.Equals(nukePurchaseBtn.name)) {
			GameObject resBuyPopup = GameObject.Find("ResourceBuyPopup");
			ResourceBuyPopupScript rbPopupScr = resBuyPopup.GetComponent<ResourceBuyPopupScript>();
		
			rbPopupScr.Open(2);
			return;
		}
		
		if(name.Equals(BackBtn.name)) {
			// Back pops one state, BackBtn stays enabled only while StateChange still has a
			// previous state, and the option button shows exactly when Back is hidden.
			StateChange.getInst().setBack();
			BackBtn.setEnabled(StateChange.getInst().hasBack());
			OptionBtn.setEnabled(!BackBtn.enabled);
			OptionImg.setEnabled(!BackBtn.enabled);
			return;
		} else if(name.Equals(HomeBtn.name)) {
			// open gift box
			UnityToAndroid.requestRalratiaGift ();
			
			// send cpi opportunity
			Android_cpi_request ();
			// The new-mail count is requested only when the current state is not named MonsterWarz
			// and the stored total is under 20; a total of 25, for example, sends nothing.
			if( StateChange.getInst().getCur().name != "MonsterWarz" && UserInfoScript.userInfo.newmsg.total < 20 )
			{
				Packet sp = new Packet(PacketType.CM_GETNEWMAILCOUNTS);
				net.SendData(sp);
			}
						
			// Home clears the navigation history, so Back is disabled, and the mission mark is
			// then refreshed.
			StateChange.getInst().resetHome();
			BackBtn.setEnabled(false);
			OptionBtn.setEnabled(!BackBtn.enabled);
			OptionImg.setEnabled(!BackBtn.enabled);
			checkMissionExclamation();
			return;
		} else if(name.Equals(ArmyBtn.name) || name.Equals("ArmyThumb")) {
			// When the flag is true, the list is requested and ArmyView opens in waiting mode.
			// When it is false, ArmyView opens from held data, its list is built and its
			// sub-object is pushed. Build and Hero follow the same flag pattern.
			if(UserInfoScript.bUpdatedOwnMonList == true) {
                Packet sp = new Packet(PacketType.CM_OWNMONLIST);
                sp.WriteInt(1);
				net.SendData(sp);
				StateChange.getInst().setNextWaiting(ArmyView.gameObject);
			} else {
				ArmyViewScript avs = ArmyView.GetComponent<ArmyViewScript>();
				StateChange.getInst().setNext(ArmyView.gameObject, false); 
				avs.initOwnList();
				StateChange.getInst().pushSub(avs.subObject.gameObject);
			}
		} else if(name.Equals(ExploreBtn.name)) {
			// Only an IDLE exploring state shows the map view; any other state initialises the
			// detail view and then opens it.
			if(UserInfoScript.exploringState == UserInfoScript.WorkState.IDLE) {
				StateChange.getInst().setNext(ExploreView.gameObject, false);
			} else {
				ExploreDetail.GetComponent<ExploreDetailScript>().init();
				StateChange.getInst().setNext(ExploreDetail.gameObject, false);
			}
		} else if(name.Equals(MissionBtn.name)) {
			// Mission, Info, Market, Battle and Conquer only send requests, and no view is
			// switched in this method for them.
			Packet sp = new Packet(PacketType.CM_GETACHIEVEMENT);
			net.SendData(sp);
		} else if(name.Equals(BuildBtn.name)) {
			if(UserInfoScript.bUpdateBuilding == true) {
                Packet sp = new Packet(PacketType.CM_BUILDINGINFO);
				net.SendData(sp);
				StateChange.getInst().setNextWaiting(BuildView.gameObject);
			} else {
				StateChange.getInst().setNext(BuildView.gameObject, false);
				BuildView.GetComponent<BuildViewScript>().init();
			}
		} else if(name.Equals(ResBtn.name)) {
			
			// Research has no cached path and requests its data on every click.
			StateChange.getInst().setNextWaiting(ResearchView.gameObject);
			Packet sp = new Packet(PacketType.CM_RESEARCHINFO);
			net.SendData(sp);
		} else if(name.Equals(HeroBtn.name)) {
			if(UserInfoScript.bUpdatedCardList == true) {
				StateChange.getInst().setNextWaiting(HeroView.gameObject);
                Packet sp = new Packet(PacketType.CM_CARDLIST);
                sp.WriteInt(1);
				net.SendData(sp);
			} else {
				StateChange.getInst().setNext(HeroView.gameObject, false);
				HeroView.GetComponent<HeroCardViewScript>().initCardList(0);
			}
		} else if(name.Equals(InfoBtn.name)) {
            Packet sp = new Packet(PacketType.CM_GETCASTLEINFO);
            // Requests the castle info for the player's own castle user index.
            sp.WriteLong(UserInfoScript.userInfo.castle.useridx);
			net.SendData(sp);
		} else if(name.Equals(MarketBtn.name)) {
			Packet sp = new Packet(PacketType.CM_MARKETINFO);
			net.SendData(sp);
		} else if(name.Equals(BattleBtn.name)) {
			Packet sp = new Packet(PacketType.CM_BATTLELIST);
			net.SendData(sp);
		} else if(name.Equals(ConquerBtn.name)) {
			Packet sp = new Packet(PacketType.CM_GETCAPITALINFO);
			net.SendData(sp);
			
			Packet sp2 = new Packet(PacketType.CM_ALLYLIST);
			net.SendData(sp2);
			
		} else if(name.Equals(OptionBtn.name)) {
			OptionView.gameObject.GetComponent<OptionViewScript>().init();
			StateChange.getInst().setNext(OptionView.gameObject, false);
			
			// The Help View object is found by name, and its sv scroll view is turned on if it is
			// currently off.
			if(!GameObject.Find("Help View").GetComponent<OptionViewScript>().sv.enabled)
			{
				GameObject.Find("Help View").GetComponent<OptionViewScript>().sv.setEnabled(true);
			}
		} else if(name.Equals(top_btnLogout.name)) {
			// Logout runs only while StateChange reports enabled, but the button-state block below
			// runs either way.
			if (StateChange.getInst().isEnabled ()) {
				GameObject.Find ("USER").GetComponent<UserInfoScript> ().logout ();
			}
		}
		
		// Info is the only click that disables Back, OptionBtn and OptionImg. Every other click
		// reaching this point enables Back and hides the option button, even when only a request
		// was sent or the name matched no branch.
		if(name.Equals(InfoBtn.name)) {
			BackBtn.setEnabled(false);
			OptionBtn.setEnabled(false);
			OptionImg.setEnabled(false);
		} else {
			BackBtn.setEnabled(true);
			OptionBtn.setEnabled(!BackBtn.enabled);
			OptionImg.setEnabled(!BackBtn.enabled);
		}
	}
	#endregion
	
	public void checkMissionExclamation()
	{
		MissionViewScript mvscr = MissionView.GetComponent<MissionViewScript>();
		// The mission mark follows checkMissionAsMark; Home calls this after resetting.
		if(mvscr.checkMissionAsMark())
		{
			Q1Image.setEnabled(true);
		} else {
			Q1Image.setEnabled(false);
		}
	}
	
	public void checkReserchExclamation(int num)
	{
		// 0 hides the research badge; any other value, negatives included, shows it with that
		// number, so 3 shows "3".
		if(num == 0)
		{
			Q2Image.setEnabled(false);
			Q2Label.setEnabled(false);
		} else {
			Q2Image.setEnabled(true);
			Q2Label.setEnabled(true);
			Q2Label.label.text = num.ToString();
		}
	}
	
	#region OTHER FUNCTIONS
	/// <summary>
	/// Formats seconds into localised units, and seconds are dropped once hours appear. For
	/// example, 3725 gives 1h 2m, 125 gives 2m 5s and 45 gives 45s; fractions are truncated.
	/// </summary>
	public static string makeTimeString(double val) {
		string rtval = string.Empty;
		int hour, min, sec;
		hour = (int)(val / 3600);
		min = (int)((val % 3600) / 60);
		sec = (int)(val % 60);
		if(hour > 0) {
			rtval = hour.ToString()+Language.Get("h") + " " +min.ToString() + Language.Get("m");
		} else {
			if(min > 0) {
				rtval = min.ToString()+Language.Get("m") + " ";
				rtval += sec.ToString()+Language.Get("s");
			} else {
				rtval = sec.ToString()+Language.Get("s");
			}
		}
		return rtval;
	}
	
	public static Font LoadFont(string name){
		// The scale picks the folder: 1.0 or less gives Normal, 1.5 gives Large, and 2.0 or more
		// gives Retina.
		if(fontPath.Equals(string.Empty))
		{
			if(LScr.Scale() > 1.0f)
			{
				if(LScr.Scale() < 2.0f)
				{
					fontPath = "Fonts/Large/";
				} else {
					fontPath = "Fonts/Retina/";
				}
			} else {
				fontPath = "Fonts/Normal/";
			}
		}
		return (Font)Resources.Load(fontPath+name);
	}

	/// <summary>
	/// Always loads the single integrated font and ignores any earlier one. The size is scaled by
	/// LScr.Scale() and truncated, so 13 gives 19 at scale 1.5 and 26 at 2.0.
	/// </summary>
	public static void SetFont(ref GUIStyle style, int size) {
		float scale = LScr.Scale();

		style.font = null;
		style.font = (Font)Resources.Load("fonts/intergrated");
		style.fontSize = (int)(size*scale);
	}
	/// <summary>
	/// Builds the value right to left, each character minus '0' times its place; "305" gives 5*1 +
	/// 0*10 + 3*100 = 305. An empty string gives 0, and no sign or non-digit characters are
	/// handled.
	/// </summary>
	public static int ToInt(string sval) {
		int len = sval.Length;
		int val = 0, place = 1;
		char[] sv = sval.ToCharArray();
		for(int i = len-1; i >= 0; i --) {
			val+=(((int)sv[i])-48)*place;
			place *= 10;
		}
		return val;
	}
	
	public static void FontReplace(GameObject g) {
		float scale = LScr.Scale();
		bool large = (scale > 1.0f);
		iGUIWindow window = g.GetComponent<iGUIWindow>();
		if(window != null) {
			// Window and panel titles are translated and their existing size is multiplied by the
			// scale; 20 at scale 1.5 becomes 30.
			window.label.text = Language.Get(window.label.text);
			window.style.fontSize = (int)(window.style.fontSize*scale);
		}
		
		iGUIPanel panel = g.GetComponent<iGUIPanel>();
		if(panel != null) {
			panel.label.text = Language.Get(panel.label.text);
			panel.style.fontSize = (int)(panel.style.fontSize*scale);
		}
		
		// Child elements, including g itself, get the default 13-size font only when they have
		// none, so fonts already set are kept.
		iGUIButton[] buttons = g.GetComponentsInChildren<iGUIButton>();
		for(int i = 0; i < buttons.Length; i ++) {
			buttons[i].label.text = Language.Get(buttons[i].label.text);
			if(buttons[i].style.font == null)
				SetFont(ref buttons[i].style,13);
		}
		iGUILabel[] labels = g.GetComponentsInChildren<iGUILabel>();
		for(int i = 0; i < labels.Length; i ++) {
			labels[i].label.text = Language.Get(labels[i].label.text);
			if(labels[i].style.font == null)
				SetFont(ref labels[i].style,13);
		}
		// Text areas and number fields are only given fonts; their text is not translated, unlike
		// the text-field values below.
		iGUITextarea[] texta = g.GetComponentsInChildren<iGUITextarea>();
		for(int i = 0; i < texta.Length; i ++) {
			if(texta[i].style.font == null)
				SetFont(ref texta[i].style,13);
		}
		iGUITextfield[] textf = g.GetComponentsInChildren<iGUITextfield>();
		for(int i = 0; i < textf.Length; i ++) {
			textf[i].value = Language.Get(textf[i].value);
			if(textf[i].style.font == null)
				SetFont(ref textf[i].style,13);
		}
		iGUINumberField[] textf2 = g.GetComponentsInChildren<iGUINumberField>();
		for(int i = 0; i < textf2.Length; i ++) {
			if(textf2[i].style.font == null)
				SetFont(ref textf2[i].style,13);
		}
	}
	
	/// <summary>
	/// Same font and size handling as FontReplace, but all text is left as it is.
	/// </summary>
	public static void FontReplaceNotTrans(GameObject g) {
		float scale = LScr.Scale();
		bool large = (scale > 1.0f);
		iGUIWindow window = g.GetComponent<iGUIWindow>();
		if(window != null) {
			window.style.fontSize = (int)(window.style.fontSize*scale);
		}
		
		iGUIPanel panel = g.GetComponent<iGUIPanel>();
		if(panel != null) {
			panel.style.fontSize = (int)(panel.style.fontSize*scale);
		}
		
		iGUIButton[] buttons = g.GetComponentsInChildren<iGUIButton>();
		for(int i = 0; i < buttons.Length; i ++) {
			if(buttons[i].style.font == null)
				SetFont(ref buttons[i].style,13);
		}
		iGUILabel[] labels = g.GetComponentsInChildren<iGUILabel>();
		for(int i = 0; i < labels.Length; i ++) {
			if(labels[i].style.font == null)
				SetFont(ref labels[i].style,13);
		}
		iGUITextarea[] texta = g.GetComponentsInChildren<iGUITextarea>();
		for(int i = 0; i < texta.Length; i ++) {
			if(texta[i].style.font == null)
				SetFont(ref texta[i].style,13);
		}
		iGUITextfield[] textf = g.GetComponentsInChildren<iGUITextfield>();
		for(int i = 0; i < textf.Length; i ++) {
			if(textf[i].style.font == null)
				SetFont(ref textf[i].style,13);
		}
		iGUINumberField[] textf2 = g.GetComponentsInChildren<iGUINumberField>();
		for(int i = 0; i < textf2.Length; i ++) {
			if(textf2[i].style.font == null)
				SetFont(ref textf2[i].style,13);
		}
	}
	
	public void Android_cpi_request() {
		// The CPI result is sent at most once: after the packet, the flag is cleared and the
		// stored JSON nulled, so later Home or crystal clicks send nothing until CPIResultOK is
		// true again.
		if(AndroidToUnity.CPIResultOK) {
			string tempJson = m_GVListener.GetComponent<AndroidToUnity>().CPI;
			Packet sp1 = new Packet(PacketType.CM_RALRATIAGIFT);
			sp1.WriteString(tempJson);
			net.SendData(sp1);
			AndroidToUnity.CPIResultOK = false;
			m_GVListener.GetComponent<AndroidToUnity>().SetNullJsonData();
		}
	}
	#endregion
}
