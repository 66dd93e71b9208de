/*
 * Holds the client's shared game state in static fields and applies server replies to that state
 * and to the iGUI screens. The Set... and Update... handlers each store a reply's data, refresh
 * the matching view and move the StateChange menu stack. Login runs as a chain: SetUserData
 * requests owned monsters, SetOwnMonList then requests cards, and SetCardList sends the remaining
 * login requests while bLoginReceiveData is true. LoginDataAllReceived ends the chain and turns on
 * the per-frame logic. Update drives the AP sync, research, exploring and market timers and
 * handles Escape and reconnecting, and OnApplicationPause schedules local notifications from the
 * same timers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using iGUI;

/// <summary>
/// Most state is static, so other screen scripts read it by class name. Logout clears only the
/// parts listed in resetUpdateFlags.
/// </summary>
public class UserInfoScript : MonoBehaviour {
	/// <summary>
	/// The explicit numbers from 1 to 31 give each member a fixed value, whatever its position in
	/// the list.
	/// </summary>
	protected enum UpdateType {
		UpdateCreateCastle = 1,
		UpdateCreateName = 2,
		UpdateAvailMonList = 3,
		UpdateAvailMonListAdd = 4,
		UpdateOwnMonList = 5,
		UpdateOwnMonListAdd = 6,
		UpdateMonInfo = 7,
		UpdateStartSummon = 8,
		NotifySummon = 9,
		UpdateBuildingInfo = 10,
		UpdateStartBuilding = 11,
		NotifyBuildingInfo = 12,
		UpdateResearchInfo = 13,
		UpdateStartResearch = 14,
		NotifyResearchInfo = 15,
		UpdateStartExplore = 16,
		UpdateEndExplore = 17,
		NotifyNewMail = 18,
		UpdateMailList = 19,
		UpdateMailContents = 20,
		UpdateReportContents = 21,
		UpdateReportList = 22,
		UpdateMarketInfo = 23,
		UpdateBuyMonster = 24,
		RefreshMarket = 25,
		UpdateBattleList = 26,
		UpdateBattleResult = 27,
		UpdateOccupiedList = 28,
		UpdateCardList = 29,
		UpdateCastleInfo = 30,
		CheckError = 31
	}
	
	/// <summary>
	/// Per-job timer state. IDLE means no job runs and WORKING means its countdown runs. WAITING
	/// means Update has already sent the end request at zero, so the request is not sent again
	/// before the server's reply sets a new state.
	/// </summary>
	public enum WorkState {
		IDLE, WORKING, WAITING
	}
	
	public iGUIRoot root;
	public iGUIElement serverlist;
	public iGUIElement prologue;
	public iGUIElement createCastle;
	public iGUIContainer armaState;
	public iGUIContainer rankView;
	public iGUIContainer raidState;
	public iGUIElement TutorialView;
	
	public iGUILabel gold, nuke, crystal;
	public MainScript main;
	
	public static stUserInfo userInfo;
	/// <summary>
	/// Indexed by building slot. UpdateBuilding finds a slot by its category and kind pair, and
	/// saveBuildInfo and readBuildInfo persist only each slot's count.
	/// </summary>
	public static stBuildingInfo[] buildInfo = new stBuildingInfo[BuildViewScript.MAX_BUILDING];
	/// <summary>
	/// Four research kinds. UpdateResearch stores each at index kind-1, matching researchingState
	/// and ResearchMaxLvs by index.
	/// </summary>
	public static stResearchInfo[] researchInfo = new stResearchInfo[4];
	public static stAchievement[] Achieve = new stAchievement[4];
	public static stAlly[] Alliance = new stAlly[ConquerViewScript.MAX_ALLIANCE];
	public static stPost[] PostWall = new stPost[20];
	public static stPost[] NationWall = new stPost[20];
	public static int showMonster = 0;
	public static int weaknation;
	/// <summary>
	/// The add and remove helpers below refresh these counts from the list lengths. Changing only
	/// an existing entry's owncount leaves them as they are.
	/// </summary>
	public static int availMonCount=0, ownMonCount=0, CardCount = 0;
	public static List<stAvailMonItem> availMonList;
	public static List<stAvailMon> ownMonList;
	
	public static stMarketInfo marketInfo;
	/// <summary>
	/// Same slot order as buildInfo.
	/// </summary>
	public static WorkState[] buildingState = new WorkState[BuildViewScript.MAX_BUILDING];
	public static WorkState[] researchingState = new WorkState[4];
	public static WorkState exploringState = WorkState.IDLE;
	public static WorkState marketState = WorkState.IDLE;
	public static stCastleInfo selectedCastleInfo;
	public static stExplore exploreInfo = new stExplore();
	public static stMailContents mailContents;
	public static stArmageddon LordOfD = new stArmageddon();
	public static stArmageddon Raid = new stArmageddon();
	public static stAttackTo AttackTo = new stAttackTo();
	public static SM_GETRAIDSTATE RaidInfo = new SM_GETRAIDSTATE();
	
	public static int[] ResearchMaxLvs = new int[4];
	public static List<stMailListItem> MailList = new List<stMailListItem>();
	public static List<stMailListItem> ReportList = new List<stMailListItem>();
	public static List<stBattleListItem> BattleList = new List<stBattleListItem>();
	public static List<stCardListItem> CardList = new List<stCardListItem>();
	public static List<stOccupiedListItem> OccupiedList = new List<stOccupiedListItem>();
	public static stBattleResult battleResult = new stBattleResult();
	public static stBattleReport battleReport = new stBattleReport();
	public static bool bBattleEnded = true;
	public static stProperty PPT = new stProperty();
	public static CashBuffs cashbuff_info = new CashBuffs();
	public static List<stCashBuffListInfo> cashbuff_list_info = new List<stCashBuffListInfo>();
	public static stCastlePostionInfo next_castle_position = new stCastlePostionInfo();
	public static stCastlePostionInfo my_castle_position = new stCastlePostionInfo();
	public static List<stCashCardListInfo> cashcard_list_info = new List<stCashCardListInfo>();
	
	/// <summary>
	/// Staleness flags. Handlers set one to false when fresh data arrives and to true when an event
	/// makes the cached list out of date, and resetUpdateFlags sets them back to true.
	/// </summary>
	public static bool bUpdatedAvailMonList = true;
	public static bool bUpdatedOwnMonList = true;
	public static bool bUpdatedCardList = true;
	public static bool bUpdateBuilding = true;
	public static bool bNewPost = false;
	public static bool bUpdateBuffs = true;
	public static bool bUpdateEndExplore = false;
	/// <summary>
	/// True while the login chain runs. SetOwnMonList, SetCardList and SetBattleNotify take their
	/// login path while it is set, and LoginDataAllReceived clears it.
	/// </summary>
	private bool bLoginReceiveData = true;
	
	public static bool capital_exist = true;
	public static string capital_name = string.Empty;
	/// <summary>
	/// Seconds remaining as of capital_collectUpdateTime; GetRemainTime_capital counts down from
	/// this pair.
	/// </summary>
	public static double capital_nextcollect = 0;
	public static DateTime capital_collectUpdateTime = DateTime.Now;
	
	public static int rank1_nation = 0;
	public static string rank1_nation_name = string.Empty;
	
	stMonInfo selMonInfo;
	private bool isRate = false;
	/// <summary>
	/// Seconds since the last CM_SYNCAP request. Update sends a new one when this reaches 60.
	/// </summary>
	private float timeUpdateAP;
	
	/// <summary>
	/// Hooks the plugin's Android Escape event to quitting, and its alert button event to the
	/// review prompt handler onClickRemind.
	/// </summary>
	void Start () {
		Debug.Log("UserinfoScript start()");
		main = root.GetComponent<MainScript>();

		FMPluginManager.AndroidEscapeEvent += onEscape;	
		FMPluginManager.AlertButtonClickedEvent += onClickRemind;
		
		Debug.Log("FMPluginManager.android EscapeEvent");
	}

	public static bool bEnablePushNoti = true;

	public static bool bEnableInGameNotice = true;
	
	void OnApplicationPause(bool pause){

		// Runs on both pause and resume, before any login check. It clears all seven notification
		// ids used below (0-3 research, 4 AP, 5 explore, 6 collect), so no earlier schedule is
		// left behind.
		for(int i=0; i<7; i++){
			UnityToAndroid.cancelLocalPushNotification(i);
		}
		
		// Before login completes there is no timer data to schedule and no AP to adjust.
		if(!bInGamePlay){return;}
		
		if(pause){
			root.passive = true;
			// Stops Update from sending the explore end request until something sets this flag
			// again.
			bUpdateEndExplore = false;

			if(bEnablePushNoti){

				for(int i=0; i<4; i++){
					if(UserInfoScript.researchInfo[i].GetRemainTime() > 0){
						// The format string appends the slot index to the key, so slot 2 looks up
						// "researchend2". The delay is the remaining seconds truncated to an int.
						UnityToAndroid.setLocalPushNotification(i, Language.Get("MonsterWarz"), Language.Get("MonsterWarz"), Language.Get(i.ToString("researchend0")), string.Empty, (int)(UserInfoScript.researchInfo[i].GetRemainTime()));
					}
				}
				
				if(UserInfoScript.userInfo.castle.AP < UserInfoScript.userInfo.castle.maxAP){
					// Assumes one AP per minute. With maxAP 20 and AP 15 the notification fires
					// after (20-15)*60 = 300 seconds.
					int apremain = (UserInfoScript.userInfo.castle.maxAP - UserInfoScript.userInfo.castle.AP) * 60;
					UnityToAndroid.setLocalPushNotification(4,Language.Get("MonsterWarz"), Language.Get("MonsterWarz"), Language.Get("apfulled"), string.Empty, apremain);
				}

				if(UserInfoScript.exploreInfo.bExplore){
					UnityToAndroid.setLocalPushNotification(5,Language.Get("MonsterWarz"), Language.Get("MonsterWarz"), Language.Get("exploreend"), string.Empty, (int)UserInfoScript.exploreInfo.GetRemainTime());
				}
				
				if(UserInfoScript.userInfo.GetRemainTime() > 0){
					UnityToAndroid.setLocalPushNotification(6,Language.Get("MonsterWarz"), Language.Get("MonsterWarz"), Language.Get("Collecting is available"), string.Empty, (int)UserInfoScript.userInfo.GetRemainTime());							
				}
			}
			
			return;
		}

		// Resuming without a connection starts the retry in getTryReconnect: the flag is set and
		// the half-second wait restarts.
		if(!MainScript.net.isConnected()){
			bTryReconnect = true;
			reconnectBuffer = 0;
			return;
		}
		
		if(root.passive) root.passive = false;

		// Estimates the AP regained while away: one point when the stored remaining time ran out,
		// then one per full minute after that. Example: remain_aptime 30 and 150 seconds since
		// SetAP give (150-30)/60 = 2, then 3. Math.Min caps the sum at maxAP.
		int apup = (int)((DateTime.Now - updateAptime).TotalSeconds - remain_aptime) / 60;
		if(apup > 0) apup++;

		userInfo.castle.AP = Math.Min(userInfo.castle.AP+apup, userInfo.castle.maxAP);
		APVal.label.text = userInfo.castle.AP+"/"+userInfo.castle.maxAP;
		APBar.value = userInfo.castle.AP;
		// Makes Update send CM_SYNCAP on its next in-game frame, so the server's AP replaces this
		// estimate.
		timeUpdateAP = 60;
	}

	public static bool bTutorialView = false;
	
	public bool bFirstLoad	= true;
	
	/// <summary>
	/// Seconds until the next AP as last reported to SetAP. It is read together with updateAptime,
	/// the moment it was stored.
	/// </summary>
	public double remain_aptime;
	private DateTime updateAptime;
	public iGUIProgressBar APBar;
	public iGUILabel APVal;
	public iGUILabel APTimeRemain;
	public iGUIContainer change_nation;
	public iGUIButton conqlist;
	public iGUILabel lbl_more;
	/// <summary>
	/// Set when Update requests market info by itself, so SetMarketInfo refreshes the view without
	/// navigating to it.
	/// </summary>
	bool bAutoRefreshMarket = false;

	/// <summary>
	/// Set by LoginDataAllReceived and cleared by logout. While it is false, Update skips all timer
	/// logic and OnApplicationPause skips all scheduling.
	/// </summary>
	bool bInGamePlay = false;
	/// <summary>
	/// Reconnect state for getTryReconnect. reconnectBuffer times the half second before
	/// connecting, reconnectDelay times the ten seconds allowed for an answer, and reconnectTimes
	/// counts SetUserData calls for a named castle since logout, so a value above zero marks a
	/// reconnect.
	/// </summary>
	bool bTryReconnect = false;
	double reconnectDelay = 0;
	double reconnectBuffer = 0;
	int reconnectTimes = 0;

	public float m_frame;
	
	// Update is called once per frame
	void Update () {
		// Forces a full garbage collection on every 30th frame.
		if(Time.frameCount % 30 == 0) 
		{  
			GC.Collect();  
		} 
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// While the battle result is the current menu, Escape does nothing.
			if(StateChange.getInst().isEnabled() && StateChange.menuName.label.text.Equals(main.BattleResultView.name))
				return;
			
			if(StateChange.getInst().isEnabled())
			{
				// At the home menu, whose title is the "Three Kingdoms" text, or while the top
				// menu is hidden, Escape asks to quit instead of going back.
				if(StateChange.menuName.label.text.Equals(Language.Get("Three Kingdoms")) || !main.TopMenu.enabled)
				{
					UnityToAndroid.GameExit(Language.Get("Are you sure you want to quit?"), Language.Get("Yes"), Language.Get("No"));
				}else{
					StateChange.getInst().setBack();
					// As the Back button does: Back stays while there is more to go back to,
					// and Option shows only without it.
					main.BackBtn.setEnabled(StateChange.getInst().hasBack());
					main.OptionBtn.setEnabled(!main.BackBtn.enabled);
					main.OptionImg.setEnabled(!main.BackBtn.enabled);
				}
			}else{
				// StateChange is disabled while a popup is up. Each press closes only the first
				// enabled popup in this order, and re-enables StateChange for the panels.
				if(GameObject.Find("MsgPopup").GetComponent<iGUIWindow>().enabled){
					MsgPopupScript.instance.exit_popup();
				}else if(GameObject.Find("ResetPopup").GetComponent<iGUIPanel>().enabled){
					GameObject.Find("ResetPopup").GetComponent<iGUIPanel>().setEnabled(false);
					StateChange.getInst().setEnable(true);
				}else if(GameObject.Find("RecommandAliencepopup").GetComponent<iGUIPanel>().enabled){
					GameObject.Find("RecommandAliencepopup").GetComponent<iGUIPanel>().setEnabled(false);
					StateChange.getInst().setEnable(true);
				}else if(GameObject.Find("APChargePopup").GetComponent<iGUIPanel>().enabled){
					GameObject.Find("APChargePopup").GetComponent<iGUIPanel>().setEnabled(false);
					StateChange.getInst().setEnable(true);
				}else if(GameObject.Find("ArtifactPopup").GetComponent<iGUIPanel>().enabled){
					GameObject.Find("ArtifactPopup").GetComponent<iGUIPanel>().setEnabled(false);
					StateChange.getInst().setEnable(true);
				}else if(GameObject.Find("BattleNotifyPopup").GetComponent<iGUIPanel>().enabled){
					GameObject.Find("BattleNotifyPopup").GetComponent<iGUIPanel>().setEnabled(false);
					StateChange.getInst().setEnable(true);
				}
				// Skips the rest of this frame, including the timers and the label updates.
				return;
			}
		}
		// Once the reconnect window has run out, shows error 59999 and stops the frame.
		// getTryReconnect has already cleared the retry flag, so later frames do not repeat this.
		if(!getTryReconnect()){
			root.passive = false;
			MsgPopupScript.instance.setError(59999);
			return;
		}

		if(!MainScript.net.isConnected()){ return;}
		
		if(!bInGamePlay){ return;}

		// When the local AP countdown has ended, moves the sync counter to 60 so the request goes
		// out this frame. The "more than 5" check stops this from repeating in the first five
		// seconds after SetAP reset the counter to 0.
		if(getAPRemainTime() == 0 && timeUpdateAP > 5){
			timeUpdateAP = 60;
		}
		
		// Shows (Full) at the cap; otherwise shows the countdown formatted by
		// MainScript.makeTimeString.
		if(userInfo.castle.AP.Equals(userInfo.castle.maxAP)){
			APTimeRemain.label.text = "(Full)";
		}else{
			APTimeRemain.label.text = "("+MainScript.makeTimeString(getAPRemainTime())+")";
		}
		
		timeUpdateAP+=Time.deltaTime;
		if(timeUpdateAP >= 60){
			Packet packet = new Packet(PacketType.CM_SYNCAP);
			MainScript.net.SendData(packet);
			timeUpdateAP = 0;
		}
		
		if(researchInfo != null){
			for(int i = 0; i < researchInfo.Length; i++){
				// A research slot whose countdown reached zero asks the server once to end it.
				// WAITING blocks repeats until UpdateResearch stores the reply.
				if(researchingState[i] == WorkState.WORKING && researchInfo[i].GetRemainTime() == 0){
					Packet packet = new Packet(PacketType.CM_ENDRESEARCHSCHEDULE);
					packet.WriteInt(researchInfo[i].kind);
					MainScript.net.SendData(packet);
					researchingState[i] = WorkState.WAITING;
				}
			}
		}

		// The completion notice is shown when the request goes out, before the server replies.
		if(bUpdateEndExplore && exploringState != WorkState.IDLE && exploringState == WorkState.WORKING && exploreInfo.GetRemainTime() == 0){
				Packet packet = new Packet(PacketType.CM_ENDEXPLORINGSCHEDULE);
				MainScript.net.SendData(packet);
				ScheduleNotifyScript.AddMsg(Language.Get("Exploring Completed"));
				exploringState = WorkState.WAITING;
		}
		// A finished market timer requests new market info. bAutoRefreshMarket tells SetMarketInfo
		// that the player did not open the market.
		if(marketState == WorkState.WORKING && marketInfo.GetRemainTime() == 0){
			marketState = WorkState.WAITING;
			bAutoRefreshMarket = true;
			Packet packet = new Packet(PacketType.CM_MARKETINFO);
			MainScript.net.SendData(packet);
		}
		
		
		// The resource and mail counters are redrawn every frame from userInfo, so handlers only
		// need to change the data.
		gold.label.text = userInfo.finance.gold.ToString();
		nuke.label.text = userInfo.finance.nuke.ToString();
		crystal.label.text = userInfo.finance.crystal.ToString();
		main.MailNewLbl.label.text = userInfo.newmsg.total.ToString();
	}
	
	/// <summary>
	/// Hides the title screen and shows a freshly initialised server selection.
	/// </summary>
	public void SetServerList(){
		GameObject Title = GameObject.Find("Title");
		Title.GetComponent<iGUIContainer>().setEnabled(false);
		GameObject serverselect = GameObject.Find("ServerSelect");
		serverselect.GetComponent<ServerSelectScript>().init();
		serverselect.GetComponent<iGUIContainer>().setEnabled(true);
	}
	
	/// <summary>
	/// Runs when user data arrives after connecting. A castle still named "noname" starts castle
	/// creation and the prologue. Otherwise the home screens appear on the first login only, and
	/// the login chain starts by requesting the owned monster list.
	/// </summary>
	public void SetUserData(int[] ucount){
		if(userInfo.castle.name.Equals("noname")){
			// Activates the creation and prologue objects and sends them OnInit only when they are
			// found inactive.
			if(!createCastle.gameObject.active){
				createCastle.gameObject.SetActiveRecursively(true);
				createCastle.SendMessage("OnInit");
			}
			createCastle.GetComponent<CreateCastleScript>().init(ucount);
			if(!prologue.gameObject.active){
				prologue.gameObject.SetActiveRecursively(true);
				prologue.SendMessage("OnInit");
			}

			prologue.setEnabled(true);
			GameObject.Find("BGMSound").GetComponent<BGMSoundScript>().play_prologue();
			main.top_field.setEnabled(false);

			bTutorialView = true;
		}else{
			// On a reconnect the screens stay as they were, and the next server notice is
			// suppressed through bEnableInGameNotice.
			if(reconnectTimes == 0){
				serverlist.setEnabled(false);
				if(!createCastle.enabled){
					main.HomeView.setEnabled(true);
					main.TabContainer.setEnabled(true);
					main.TopMenu.setEnabled(true);
					main.MailNewLbl.label.text = userInfo.newmsg.total.ToString();
					GameObject.Find("backgroundTop").GetComponent<iGUIImage>().setEnabled(true);
					GameObject.Find("MenuName").GetComponent<iGUILabel>().setEnabled(true);

					// A score above 30 marks the tutorial finished and stores that in PlayerPrefs,
					// so the tutorial popup below is skipped.
					if(userInfo.castle.score > 30){
						Debug.Log("UserInfoScript.userInfo.castle.score : "+userInfo.castle.score);
						PlayerPrefs.SetInt("Tutorial_complete", 1); 
						PlayerPrefs.Save();
						TutorialScript.tutorial_complete = true;
						GameObject.Find("MainTopMenu").GetComponent<TutorialScript>().touchbox_bottom.setEnabled(false);
					}
					if(TutorialScript.tutorial_complete == false){
						GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().Open(TutorialPopupScript.tutorial_step);
					}
				}
				bEnableInGameNotice = true;

			}else{
				bEnableInGameNotice = false;
			}
			
			APBar.value = userInfo.castle.AP;
			APBar.max = userInfo.castle.maxAP;
			APVal.label.text = userInfo.castle.AP.ToString()+"/"+userInfo.castle.maxAP.ToString();
			
			bLoginReceiveData = true;
			if(bLoginReceiveData){
				Packet packet = new Packet(PacketType.CM_OWNMONLIST);
				packet.WriteInt(1);
				MainScript.net.SendData(packet);
			}
			// A successful answer ends any reconnect retry, and the count marks later calls as
			// reconnects.
			bTryReconnect = false;
			reconnectDelay = 0;
			reconnectTimes++;
		}
		serverlist.enabled = false;
		// Each store build passes its own banner id, and unknown stores use the TStore id.
		switch (TitleScript.clientOS) {
		case eClientOS.eClientOS_Android_TStore :
			UnityToAndroid.showNewsBanner (true, 1614);
			break;
		case eClientOS.eClientOS_Android_Olleh :
			UnityToAndroid.showNewsBanner (true, 1617);
			break;
		case eClientOS.eClientOS_Android_OZ :
			UnityToAndroid.showNewsBanner (true, 1620);
			break;
		case eClientOS.eClientOS_Android_Google :
			UnityToAndroid.showNewsBanner (true, 1956);
			break;
		default :
			UnityToAndroid.showNewsBanner (true, 1614);
			break;
		}
	}
	
	/// <summary>
	/// Finishes castle naming. It hides castle creation and shows the home screens, AP display and
	/// labels that SetUserData shows for a named castle.
	/// </summary>
	public void SetModifyName(){
		createCastle.setEnabled(false);
		
		main.HomeView.setEnabled(true);
		main.TabContainer.setEnabled(true);
		main.TopMenu.setEnabled(true);

		main.MailNewLbl.label.text = userInfo.newmsg.total.ToString();
		APBar.value = userInfo.castle.AP;
		APVal.label.text = userInfo.castle.AP.ToString()+"/"+userInfo.castle.maxAP.ToString();
		GameObject.Find("backgroundTop").GetComponent<iGUIImage>().setEnabled(true);
		GameObject.Find("MenuName").GetComponent<iGUILabel>().setEnabled(true);
	}
	
	/// <summary>
	/// Stores the monsters available to summon, rebuilds the army view and clears the list's
	/// staleness flag.
	/// </summary>
	public void SetAvailMonList(List<stAvailMonItem> list, int page){
		ArmyViewScript av = main.ArmyView.GetComponent<ArmyViewScript>();
		
		{
			availMonList = null;
		}
		
		availMonList = list;
		av.initMonList();
		
		StateChange.getInst().setEnable(true);
		bUpdatedAvailMonList = false;
	}
	
	public void SetOwnMonList(List<stAvailMon> list){
		ownMonList = list;
		bUpdatedOwnMonList = false;
		
		// During login, the card list is requested next. Afterwards, the army sub screen is
		// refreshed only when the menu being opened has "Monster" in its name.
		if(bLoginReceiveData){
			Packet packet = new Packet(PacketType.CM_CARDLIST);
			packet.WriteInt(1);
			MainScript.net.SendData(packet);
		}else{
			string next = StateChange.getInst().getNext();
			if(next.Contains("Monster"))
			{
				ArmyViewScript av = main.ArmyView.GetComponent<ArmyViewScript>();
				StateChange.getInst().setNextSub(av.subObject.gameObject);
				main.ArmyView.GetComponent<ArmyViewScript>().initOwnList();
			}
		}
	}
	
	/// <summary>
	/// Keeps the monster detail so UpdateSummon can later adjust its owncount, then opens the
	/// detail sub screen.
	/// </summary>
	public void SetMonInfo(stMonInfo mon){
		selMonInfo = mon;
		StateChange.getInst().setEnable(true);
		StateChange.getInst().setNextSub(main.ArmyDetail.gameObject);
		main.ArmyDetail.GetComponent<UnitDetailScript>().SetMonInfo(selMonInfo);
	}

	public void SetBuildingInfo(){
		bUpdateBuilding = false;
		saveBuildInfo();
		main.BuildView.GetComponent<BuildViewScript>().init();
		StateChange.getInst().getNext();
	}

	/// <summary>
	/// Replaces one building slot, found by its category and kind pair, persists the counts and
	/// redraws only that slot.
	/// </summary>
	public void UpdateBuilding(stBuildingInfo d){
		int idx = Array.FindIndex(buildInfo, r => r.category == d.category && r.kind == d.kind);
		buildInfo[idx] = d;
		saveBuildInfo();
		main.BuildView.GetComponent<BuildViewScript>().updateBuildingInfo(idx);
		bUpdateBuilding = false;
	}

	/// <summary>
	/// The XOR byte for the building counts kept in PlayerPrefs. Each save sets it, and
	/// readBuildInfo reuses it.
	/// </summary>
	private static byte encodeVal = 0;
		
	/// <summary>
	/// Stores all building counts as one "|"-joined string, so counts 3, 0 and 5 give "3|0|5", and
	/// XORs each UTF-16 byte with encodeVal. XOR with the same byte twice gives back the original,
	/// so readBuildInfo restores the text while encodeVal still holds the value used here.
	/// </summary>
	public static void saveBuildInfo() {
		encodeVal = (byte)Time.realtimeSinceStartup;
		string val = buildInfo[0].count+"";
		for(int i=1; i<BuildViewScript.MAX_BUILDING; i++){
			val = val+"|"+buildInfo[i].count;
		}
		byte []val_byte = System.Text.Encoding.Unicode.GetBytes(val);
		for(int ii=0;ii<val_byte.Length;ii++){
			val_byte[ii] ^= encodeVal;
		}
		val = System.Text.Encoding.Unicode.GetString(val_byte);
		
		PlayerPrefs.SetString("bas", val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reverses saveBuildInfo and writes each parsed count back to buildInfo. With no stored value,
	/// buildInfo is left unchanged.
	/// </summary>
	public static void readBuildInfo() {
		if(!PlayerPrefs.HasKey("bas")) return;

		string val = PlayerPrefs.GetString("bas");
		byte []val_byte = System.Text.Encoding.Unicode.GetBytes(val);
		for(int ii=0;ii<val_byte.Length;ii++){
			val_byte[ii] ^= encodeVal;
		}
		val = System.Text.Encoding.Unicode.GetString(val_byte);
		
		// Part i of the split goes to buildInfo[i].
		string []spl = val.Split('|');

		for(int i=0;i<spl.Length;i++){
			buildInfo[i].count = System.Convert.ToInt32(spl[i]);
		}
	}

	/// <summary>
	/// After a building starts, persists the counts, rebuilds the build view and re-enables
	/// StateChange.
	/// </summary>
	public void SetStartBuilding(){
		saveBuildInfo();
		main.BuildView.GetComponent<BuildViewScript>().init();
		StateChange.getInst().setEnable(true);
	}
	
	public void SetResearchInfo(){
		ResearchViewScript rv = main.ResearchView.GetComponent<ResearchViewScript>();
		rv.initResearchList();
		StateChange.getInst().getNext();
		checkReserchExlamation();
	}

	public void checkReserchExlamation(){
		MainScript.instance.checkReserchExclamation(CalNumberOfResearchExclamation());
	}

	/// <summary>
	/// Badge count: the research slots that are IDLE, minus the slots at their maximum level.
	/// Example: three idle slots and one slot at its maximum give 3 - 1 = 2.
	/// </summary>
	public int CalNumberOfResearchExclamation(){
		int count = 0;
		for(int i=0;i<4;i++){
			if(researchingState[i] == WorkState.IDLE){
				count++;
			}
		}
		for(int i=0;i<4;i++){
			if(researchInfo[i].lv == UserInfoScript.ResearchMaxLvs[i]){
				count--;
			}
		}
		return count;
	}
	
	/// <summary>
	/// After the server accepts a research start, updates both research screens and goes back one
	/// menu step.
	/// </summary>
	public void SetStartResearch(){
		main.ResearchDetail.GetComponent<ResearchDetailScript>().ResearchStarted();
		main.ResearchView.GetComponent<ResearchViewScript>().ResearchStarted();
		StateChange.getInst().setEnable(true);
		StateChange.getInst().setBack();
	}
	
	/// <summary>
	/// Stores a research slot from the server. A positive remainTime sets WORKING; anything else
	/// sets IDLE.
	/// </summary>
	public void UpdateResearch(stResearchInfo d){
		int idx = d.kind-1;	//kind 는 1부터 시작, idx는 0부터 시작
		researchInfo[idx] = d;
		WorkState orgstate = researchingState[idx];
		researchingState[idx] = (d.remainTime > 0 ? WorkState.WORKING : WorkState.IDLE);
		
		// A slot that was WAITING had its end request sent by Update, so its completion notice is
		// shown now.
		if(orgstate == WorkState.WAITING){
			ScheduleNotifyScript.AddResearchMsg(ResearchViewScript.szResearch[researchInfo[idx].kind-1]);			
		}
		
		// Only the research screen on display is refreshed, and both are refreshed when the detail
		// screen is current.
		GameObject curmenu = StateChange.getInst().getCur();
		if(curmenu.name.Equals(main.ResearchView.name)){
			main.ResearchView.GetComponent<ResearchViewScript>().ResearchEnded();
		}else if(curmenu.name.Equals(main.ResearchDetail.name)){
			main.ResearchView.GetComponent<ResearchViewScript>().ResearchEnded();
			main.ResearchDetail.GetComponent<ResearchDetailScript>().ResearchEnded();
		}
		// Marks the available monster list stale after a research update.
		bUpdatedAvailMonList = true;
		checkReserchExlamation();
	}

	/// <summary>
	/// The server's count is the new total owned of the selected monster, and this line turns it
	/// into the number just summoned. Example: owncount 5 and count 8 give 3 summoned; owncount
	/// becomes 8 and the popup reports 3.
	/// </summary>
	public void UpdateSummon(int monidx, int count){
		count -= selMonInfo.owncount;
		
		selMonInfo.owncount+=count;
		
		// An existing owned entry gets the new total. Otherwise a new entry with the summoned
		// count is added.
		int oidx = ownMonList.FindIndex(r => r.monidx == monidx);
		if(oidx >= 0){
			stAvailMon om = ownMonList[oidx];
			om.owncount = selMonInfo.owncount;
			ownMonList[oidx] = om;
		}else{
			stAvailMon om = new stAvailMon();
			om.monidx = monidx;
			om.owncount = count;
			ownMonList.Add(om);
		}
		
		main.ArmyView.GetComponent<ArmyViewScript>().initOwnList();
		main.ArmyDetail.GetComponent<UnitDetailScript>().SetMonInfo(selMonInfo);
		ownMonCount = ownMonList.Count;
		DBMon mon = DBLocal.Monster(monidx);
		string msg = mon.name+" "+count+" "+Language.Get("Summoned");
		GameObject.Find("MsgPopup").GetComponent<MsgPopupScript>().setMessage(msg);
	}

	/// <summary>
	/// Starts exploring with the server's data, spends the card used and opens the explore detail.
	/// </summary>
	public void SetStartExplore(stExplore exp){
		exploreInfo = exp;
			exploringState = (exploreInfo.bExplore ? WorkState.WORKING : WorkState.IDLE);
		
		RemoveCard(exp.cardid, exp.starcount);
		
		StateChange.getInst().setEnable(true);
		StateChange.getInst().setNext(main.ExploreDetail.gameObject, false);
		main.ExploreDetail.GetComponent<ExploreDetailScript>().init();
	}
	
	/// <summary>
	/// Clears exploring and leaves the explore detail if it is on screen. Then it adds captured
	/// monsters and any gained card and shows the result popup.
	/// </summary>
	public void SetEndExplore(stNM_ENDEXPLORE data){
		exploreInfo.Clear();
		exploringState = WorkState.IDLE;
		
		GameObject cur = StateChange.getInst().getCur();
		if(cur.name.Equals("Explore Detail")){
			StateChange.getInst().resetHome();
		}
		
		if(data.capturedcount > 0){
			AddOwnMonster(data.enemyid, data.capturedcount);
		}
		
		if(data.gaincardid > 0){
			AddCard(data.gaincardid, data.gainstarcount);
			bUpdatedCardList = true;			
		}
		
		cur = GameObject.Find("Explore Notify");
		cur.GetComponent<ExploreResultScript>().SetData(data);
	}
	
	/// <summary>
	/// During login, battle notices go to BattleNotifyPopup. Afterwards they go to the battle
	/// notice list and mark the owned monsters stale.
	/// </summary>
	public void SetBattleNotify(List<stBattleNotify> bn){
		if(bLoginReceiveData){
			if(bn.Count > 0){
				GameObject.Find("BattleNotifyPopup").GetComponent<BattleNotifyPopupScript>().Open(bn);		
			}
		}else{
			if(bn.Count > 0){
				BattleNotifyScript.addMsg(bn);
				bUpdatedOwnMonList = true;
			}
		}
	}
	
	public void SetNewMail(stNewMail nm){
		
		main.MailNewLbl.label.text = nm.newmail.ToString();
	}
	
	/// <summary>
	/// Opens the wall and clears the new-post marks.
	/// </summary>
	public void SetMailList(){
		StateChange.getInst().setNext(main.WallView.gameObject, false);
		main.WallView.GetComponent<WallViewScript>().initCommentList();
		SetNewPost(false);
	}

	public void SetNationWallList(){
		StateChange.getInst().setNext(main.Wall_nationView.gameObject, false);
		main.Wall_nationView.GetComponent<WallView_Nation_Script>().initCommentList();
		SetNewPost(false);
	}

	
	public void SetNewPost(bool bNew){
		main.NewPost1.setEnabled(bNew);
		main.NewPost2.setEnabled(bNew);
	}
	
	/// <summary>
	/// Resets the menu to home, then opens the mail view with its report sub screen pushed on top.
	/// </summary>
	public void SetReportList(){
		MailViewScript mv = main.MailView.GetComponent<MailViewScript>();
		string next = StateChange.getInst().getNext();
		StateChange.getInst().resetHome();
		StateChange.getInst().setNext(main.MailView.gameObject, false);
		StateChange.getInst().pushSub(mv.subObject.gameObject);
		mv.initReportList(true);
	}
	
	/// <summary>
	/// Recounts unread reports (readFlag 0) in ReportList and adds unread mail to get the total.
	/// For example, 2 mails and 3 reports give 5, which Update shows on the mail badge. Then it
	/// opens the contents.
	/// </summary>
	public void SetReportContents(){
		userInfo.newmsg.newrecord = 0;
		foreach(stMailListItem item in ReportList){
			if(item.readFlag == 0){
				userInfo.newmsg.newrecord++;
			}
		}
		userInfo.newmsg.total = userInfo.newmsg.newmail + userInfo.newmsg.newrecord;
		StateChange.getInst().setNextSub(main.MailContents.gameObject);
		main.MailContents.GetComponent<MailContentsScript>().SetContents(mailContents);
	}
	
	public void SetMarketInfo(){

		if(!bAutoRefreshMarket){
			StateChange.getInst().setEnable(true);
			StateChange.getInst().resetHome();
			StateChange.getInst().setNext(main.MarketView.gameObject, true);
		}
		bAutoRefreshMarket = false;
		
		MarketViewScript mkview = main.MarketView.GetComponent<MarketViewScript>();
		mkview.initMarket();
	}
	
	/// <summary>
	/// A market refresh restarts the market timer, so Update will request new info by itself when
	/// the timer ends.
	/// </summary>
	public void RefreshMarketInfo(){
		marketState = WorkState.WORKING;
		MarketViewScript mkview = main.MarketView.GetComponent<MarketViewScript>();
		mkview.initMarket();
		StateChange.getInst().setEnable(true);
	}
	
	/// <summary>
	/// Moves bought goods into the player's lists: kinds below 100 are monsters and the rest are
	/// hero cards. Setting kind to 0 afterwards marks the slot as sold, and its count stays for the
	/// message.
	/// </summary>
	public void SetBuyMonster(int idx, int gold, int crystal){
		string item;
		
		if(marketInfo.goods[idx].kind < 100){
			
			AddOwnMonster(marketInfo.goods[idx].kind, marketInfo.goods[idx].count);
			
			DBMon mon = DBLocal.Monster(marketInfo.goods[idx].kind);
			item = mon.name;
		}else{
			AddCard(marketInfo.goods[idx].kind, marketInfo.goods[idx].count);
			bUpdatedCardList = true;
			
			DBHero hero = DBLocal.Hero(marketInfo.goods[idx].kind);
			item = hero.name;
		}
		marketInfo.goods[idx].kind = 0;
		
		StateChange.getInst().setEnable(true);
		StateChange.getInst().setBack();

		MarketViewScript mkview = main.MarketView.GetComponent<MarketViewScript>();
		mkview.initMarket();
		
		// The price text shows gold when gold is above zero; otherwise it shows the gem amount.
		string pr = gold > 0 ? gold+" "+Language.Get("Gold") : crystal + " "+Language.Get("Gem");
		string msg = string.Format(Language.Get("buysuccess_popup"), item, marketInfo.goods[idx].count, pr);
		MsgPopupScript.instance.setMessage(msg);
	}
	
	public void SetBattleList(){
		main.BattleView.GetComponent<BattleViewScript>().initBattleList();
		StateChange.getInst().setNext(main.BattleView.gameObject, true);
		
		MainScript.FontReplace(main.BattleView.gameObject);
	}
	
	/// <summary>
	/// Stores the card list. During login it sends the remaining login requests; afterwards it
	/// rebuilds the hero card view in a mode chosen from the current screen.
	/// </summary>
	public void SetCardList(List<stCardListItem> list, int page){
		CardList = list;
		
		if(bLoginReceiveData){
			Packet packet = new Packet(PacketType.CM_GETBATTLENOTIFY);
			MainScript.net.SendData(packet);
			packet = new Packet(PacketType.CM_GETPROPERTY);
			MainScript.net.SendData(packet);			
			packet = new Packet(PacketType.CM_RESEARCHINFO);
			MainScript.net.SendData(packet);
			packet = new Packet(PacketType.CM_BUILDINGINFO);
			MainScript.net.SendData(packet);
			bFirstLoad = true;
			packet = new Packet(PacketType.CM_GETACHIEVEMENT);
			MainScript.net.SendData(packet);
		}else{
			// Mode 1 comes from the explore view, mode 2 from battle, castle or mail contents, and
			// 0 from anything else. The view is rebuilt only when getNext returns a name longer
			// than one character.
			int type = 0;
			GameObject cur = StateChange.getInst().getCur();
			if(cur.name.Equals("Explore View")){
				type = 1;
			}else if(cur.name.Equals("Battle") || cur.name.Equals("Castle")){
				type = 2;
			}
			string next = StateChange.getInst().getNext();
			if(next.Length > 1){
				GameObject curmenu = StateChange.getInst().getCur();
				if(curmenu.name.Equals("MailContents")){
					main.HeroView.GetComponent<HeroCardViewScript>().initCardList(2);
				}else{
					main.HeroView.GetComponent<HeroCardViewScript>().initCardList(type);
				}
			}
		}
		
		bUpdatedCardList = false;
		StateChange.getInst().setEnable(true);
	}
	
	/// <summary>
	/// Disables menu navigation, shows the attack standby container, spends the card used in
	/// battle, then marks the battle ended and the owned monsters stale.
	/// </summary>
	public void SetBattleResult(){
		StateChange.getInst().setEnable(false);
		GameObject.Find("AttackStandby").GetComponent<iGUIContainer>().setEnabled(true);
		
		main.top_field.setEnabled(false);
		
		if(battleReport.usedCard.id > 0){
			RemoveCard(battleReport.usedCard.id, battleReport.usedCard.starcount);
		}
		
		main.BattleResultView.GetComponent<BattleResultView>().SetResult(battleReport);

		bBattleEnded = true;
		bUpdatedOwnMonList = true;
	}
	
	public void SetOccupiedList(int total, int page){
		StateChange.getInst().setNext(main.ConquerList.gameObject, false);
		main.ConquerList.GetComponent<ConqueredListScript>().init(total,page);
	}
	
	/// <summary>
	/// Shows the collected gold and nuke and counts the collect for the review prompt.
	/// </summary>
	public void SetCollect(int gold, int nuke){
		string msg = gold+" "+Language.Get("Gold")+"\n"+nuke+" "+Language.Get("Nuke")+"\n"+Language.Get("Collected");
		MsgPopupScript.instance.setMessage(msg);
		SetCollectedNumber();
	}
	
	public void SetRate(){
		isRate = true;
	}
	
	/// <summary>
	/// Handles the review alert. Yes sets Remind to -1, which stops SetCollectedNumber from
	/// counting or asking again, and opens the review page for the current store.
	/// </summary>
	public void onClickRemind(string buttonTitle){
		if (buttonTitle.Equals (Language.Get("Yes"))) {
			if(PlayerPrefs.GetInt("Remind") == 0){
				PlayerPrefs.SetInt("Remind", -1);
				PlayerPrefs.Save();
				Debug.Log("Remind First");
			}
			switch (TitleScript.clientOS) {
			case eClientOS.eClientOS_Android_TStore:
				Application.OpenURL("http://crossevent.ralratia.example/redirect/index.html?seq=164");
				break;
			case eClientOS.eClientOS_Android_OZ :
				Application.OpenURL("http://crossevent.ralratia.example/redirect/index.html?seq=166");
				break;
			case eClientOS.eClientOS_Android_Olleh:
				Application.OpenURL("http://crossevent.ralratia.example/redirect/index.html?seq=165");
				break;
			case eClientOS.eClientOS_Android_Google:
				Application.OpenURL("market://details?id=com.ralratia.ThreeKingdoms.globalfree");
				break;
			default :
				Application.OpenURL("market://details?id=com.ralratia.ThreeKingdoms.globalfree");
				break;
			}
			
		}
	}
	
	/// <summary>
	/// Counts collects in PlayerPrefs until the player has agreed to review. The prompt shows when
	/// the stored count before this collect is 2, 4 or 6, that is on the 3rd, 5th and 7th collect.
	/// </summary>
	private void SetCollectedNumber(){
		if (!PlayerPrefs.HasKey("CollectedNumber")) {
			PlayerPrefs.SetInt("CollectedNumber", 0); 
			PlayerPrefs.Save();
		}
		int collectedNum = PlayerPrefs.GetInt("CollectedNumber");
		
		if(PlayerPrefs.GetInt("Remind") == 0){
			if(collectedNum == 2 || collectedNum == 4 || collectedNum == 6){
				UnityToAndroid.showAlert(Language.Get("reviewTitle"), Language.Get("reviewReward"), Language.Get("Yes"), Language.Get("later"));
			}
			PlayerPrefs.SetInt("CollectedNumber", collectedNum + 1); 
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// For the player's own castle, copies rank and score into userInfo and shows the conquered
	/// list button and label. For any other castle, hides them.
	/// </summary>
	public void SetCastleInfo(){
		if(userInfo.castle.useridx == selectedCastleInfo.useridx){
			userInfo.castle.rank = selectedCastleInfo.rank;
			userInfo.castle.score = selectedCastleInfo.score;
			conqlist.setEnabled(true);
			lbl_more.setEnabled(true);
		}else{
			conqlist.setEnabled(false);
			lbl_more.setEnabled(false);
		}
		

		CastleInfoScript cs = main.InfoView.GetComponent<CastleInfoScript>();
		cs.init();
		StateChange.getInst().setEnable(true);
		StateChange.getInst().setNext(main.InfoView.gameObject, true);
	}

	/// <summary>
	/// Requests the cash list only while CrystalShopScript.cashItem is still null.
	/// </summary>
	public void PrepareCashList(){
		if(CrystalShopScript.cashItem == null){
			Packet packet = new Packet(PacketType.CM_CASHLIST);
			MainScript.net.SendData(packet);
			Debug.Log("PrepareCashList");
		}
	}

	/// <summary>
	/// Rebuilds the shop list in this order: four fixed entries, buff entries, cash card entries,
	/// then the items parsed from msg. Then it opens the shop.
	/// </summary>
	public void SetCashList(string msg){
		CrystalShopScript.cashItem = null;
		CrystalShopScript.cashItem = new List<stCashItem>();
		stCashItem item = new stCashItem();
		item.id = "ap";
		item.name = Language.Get ("Charging AP");
		CrystalShopScript.cashItem.Add(item);
		item.id = "gold";				
		item.name = Language.Get("Buy Gold");
		CrystalShopScript.cashItem.Add(item);
		item.id = "nuke";
		item.name = Language.Get("Buy Nuke");
		CrystalShopScript.cashItem.Add(item);
		item.id = "free";
		item.name = Language.Get("Free Gem");
		CrystalShopScript.cashItem.Add(item);

		// With a buff active, only that buff is offered, found in cashbuff_list_info by its item
		// id. Otherwise every buff is listed with ids "buff1", "buff2" and so on.
		if(cashbuff_info.isActive)
		{
			stUserCashBuffInfo buff = cashbuff_info.getActive();

			stCashBuffListInfo myInfo = cashbuff_list_info.Find (r => r.itemid == buff.itemid);
			
			item.id = "buff"+myInfo.itemid;
			item.price = myInfo.crystal.ToString();
			item.currency = Language.Get ("Crystal");
			item.name = myInfo.name;
			CrystalShopScript.cashItem.Add(item);		
		}
		else
		{
			for(int i = 0; i < cashbuff_list_info.Count; i++)
			{
				item.id = "buff"+(i+1);
				item.price = cashbuff_list_info[i].crystal.ToString();
				item.currency = Language.Get ("Crystal");
				item.name = cashbuff_list_info[i].name;
				CrystalShopScript.cashItem.Add(item);		
			}
		}

		Debug.Log("cashcard_list_info.Count" + cashcard_list_info.Count);
		// Cash cards get ids "Sitem1", "Sitem2" and so on, in list order.
		for( int i = 0; i < cashcard_list_info.Count; i++)
		{
			item.id = "Sitem"+(i+1);
			item.price = cashcard_list_info[i].crystal.ToString();
			item.name = cashcard_list_info[i].name;
			CrystalShopScript.cashItem.Add(item);		
		}


		Debug.Log("msg : "+msg);
		// Split always returns at least one element, so this branch always runs. An empty msg
		// gives one empty part, which adds no item.
		string []spl = msg.Split(',');
		if(spl.Length > 0){
			for(int i=0;i<spl.Length;i++){
				if(spl[i].Length == 0) continue;
				item.Read(spl[i]);
				CrystalShopScript.cashItem.Add(item);
			}
			main.HomeBtn.setEnabled(true);
			main.BackBtn.setEnabled(true);
			main.OptionBtn.setEnabled(!main.BackBtn.enabled);
			
			main.CrystalShop.GetComponent<CrystalShopScript>().Create();
			StateChange.getInst().setNext(main.CrystalShop.gameObject, false);
			
			main.OptionImg.setEnabled(!main.BackBtn.enabled);
		}
	}
	public void UpdateBuffList()
	{
		main.CrystalShop.GetComponent<CrystalShopScript>().UpdateBuffList();
	}
	public void SetPurchase(int result, int crystal = 0){
		main.CrystalShop.GetComponent<CrystalShopScript>().CompletePurchase(result, crystal);
	}
	
	/// <summary>
	/// Applies a completed sale. Kind 0 sells owned monsters found by monidx; any other kind sells
	/// hero cards found by their list idx.
	/// </summary>
	public void SetSell(stSell s){
		string msg;
		if(s.kind == 0){
			int midx = ownMonList.FindIndex(r => r.monidx == s.id);
			stAvailMon mon = ownMonList[midx];
			msg = DBLocal.Monster(mon.monidx).name+" "+s.count+" "+Language.Get("Sales have been completed");
			DelOwnMonster((int)s.id, s.count);
			
			main.ArmyView.GetComponent<ArmyViewScript>().initOwnList();
			
			
			StateChange.getInst().setEnable(true);
			StateChange.getInst().setBackSub();

			MsgPopupScript.instance.setMessage(msg);
		}else{
			int cidx = CardList.FindIndex(r => r.idx == s.id);
			stCardListItem card = CardList[cidx];
			msg = DBLocal.Hero(card.id).name+" "+s.count+" "+Language.Get("Sales have been completed");
			MsgPopupScript.instance.setMessage(msg);
			// Selling every copy removes the card entry; otherwise only owncount drops. For
			// example, 3 owned and 2 sold leave 1.
			if(card.owncount == s.count){
				CardList.RemoveAt(cidx);
				CardCount--;
			}else{
				card.owncount -= s.count;
				CardList[cidx] = card;
			}
			
			main.HeroView.GetComponent<HeroCardViewScript>().initCardList(0);
		}
	}
	
	/// <summary>
	/// Stores the server's AP and the seconds until the next point, timestamps them for
	/// getAPRemainTime and restarts the sync counter.
	/// </summary>
	public void SetAP(int ap, int remain){
		userInfo.castle.AP = ap;
		remain_aptime = remain;
		
		APBar.value = ap;
		APVal.label.text = ap.ToString()+"/"+userInfo.castle.maxAP.ToString();
		updateAptime = DateTime.Now;
		timeUpdateAP = 0;
		
		APTimeRemain.label.text = "("+MainScript.makeTimeString(getAPRemainTime())+")";
	}

	/// <summary>
	/// Counts down from the value SetAP stored and stops at 0. For example, 50 seconds stored 20
	/// seconds ago gives 30.
	/// </summary>
	private double getAPRemainTime(){
		double ret = remain_aptime - (DateTime.Now - updateAptime).TotalSeconds;
		
		return Math.Max(ret, 0);
	}
	
	public void SetAchieve(){
		main.MissionView.GetComponent<MissionViewScript>().initMissionList();
		StateChange.getInst().setNext(main.MissionView.gameObject, false);
	}

	public void SetAlliance(){
		StateChange.getInst().setNext(main.ConquerView.gameObject, false);
		main.ConquerView.GetComponent<ConquerViewScript>().init();
	}
	
	/// <summary>
	/// Overwrites the owned entries with a matching monidx and drops those now at zero. Monsters
	/// not already owned are ignored.
	/// </summary>
	public void updateOwnMon(stAvailMon[] mon){
		foreach(stAvailMon m in mon){
			int idx = ownMonList.FindIndex(r => r.monidx == m.monidx);
			if(idx >= 0){
				ownMonList[idx] = m;
				if(m.owncount == 0){
					ownMonList.RemoveAt(idx);
				}
			}
		}
		
		bUpdatedOwnMonList = false;

		if(StateChange.getInst().getCur() == main.ArmyView.GetComponent<ArmyViewScript>().subObject.gameObject){	// the sub screen the army pushes, not the home screen "MonsterWarz"
			main.ArmyView.GetComponent<ArmyViewScript>().initOwnList();
		}
	}
	
	/// <summary>
	/// Adds to an existing entry or appends a new one. ownMonCount changes only when an entry is
	/// appended.
	/// </summary>
	private void AddOwnMonster(int id, int count){
		int oldx = ownMonList.FindIndex(r => r.monidx == id);
		if(oldx >= 0){
			stAvailMon om = ownMonList[oldx];
			om.owncount+=count;
			ownMonList[oldx] = om;
		}else{
			DBMon mon = DBLocal.Monster(id);
			stAvailMon newmon = new stAvailMon();
			newmon.monidx = id;
			newmon.owncount = count;
			ownMonList.Add(newmon);
			ownMonCount = ownMonList.Count;
		}
	}
	
	/// <summary>
	/// Subtracts the count and removes the entry once it reaches zero or below. An unknown id
	/// changes nothing but the count refresh.
	/// </summary>
	private void DelOwnMonster(int id, int count){
		int oldx = ownMonList.FindIndex(r => r.monidx == id);
		if(oldx >= 0){
			stAvailMon om = ownMonList[oldx];
			om.owncount-=count;
			ownMonList[oldx] = om;
			if(ownMonList[oldx].owncount <= 0){
				ownMonList.RemoveAt(oldx);
			}
		}
		ownMonCount = ownMonList.Count;
	}
	
	/// <summary>
	/// Cards are keyed by id and star count. A match gains one copy; otherwise a new entry with one
	/// copy is added, with id and star stored as bytes.
	/// </summary>
	private void AddCard(int id, int star){
		int idx = CardList.FindIndex(r => r.id == id && r.starcount == star);
		if(idx >= 0){
			stCardListItem card = CardList[idx];
			card.owncount++;
			CardList[idx] = card;
		}else{
			DBHero hero = DBLocal.Hero(id);
			stCardListItem newC = new stCardListItem();
			newC.id = (byte)id;
			newC.owncount = 1;
			newC.starcount = (byte)star;
			CardList.Add(newC);
			CardCount = CardList.Count;
		}
	}
	
	/// <summary>
	/// Takes one copy from the matching card and drops the entry at zero. With no match nothing
	/// changes.
	/// </summary>
	private void RemoveCard(int id, int star){
		int idx = CardList.FindIndex(r => r.id == id && r.starcount == star);
		if(idx >= 0){
			stCardListItem card = CardList[idx];
			card.owncount--;
			
			CardList[idx] = card;
			if(CardList[idx].owncount <= 0){
				CardList.RemoveAt(idx);
			}
		}
		CardCount = CardList.Count;
	}
	
	public void SetStartArmageddon(){
		// Skipped while the network reports a reconnect.
		if(MainScript.net.isReconnect()){
			return;
		}
		GameObject.Find("ScreenShotObj").GetComponent<ScreenShotScript>().StartShake();
		ScheduleNotifyScript.AddMsg(Language.Get("Armageddon was started"));
	}
	
	public void SetWorldDestroyed(string name){
		StateChange.getInst().setEnable(false);
		
		GameObject.Find("ScreenShotObj").GetComponent<ScreenShotScript>().StartShake();
	}
	
	public void SetArmageddonInfo(){
		armaState.GetComponent<ArmageddonInfoScript>().init();
		StateChange.getInst().setNext(armaState.gameObject, false);
	}
	
	public void SetRaidInfo(){
		raidState.GetComponent<RaidStateScript>().init();
		StateChange.getInst().setNext(raidState.gameObject, false);
	}
	
	public void SetRanking(int curpage, int maxpage){
		rankView.GetComponent<RankViewScript>().init(curpage, maxpage);
		StateChange.getInst().setNext(rankView.gameObject, false);
	}
	
	/// <summary>
	/// Shows a server notice unless bEnableInGameNotice is false, which SetUserData sets on a
	/// reconnect. In that case one notice is swallowed and notices are turned back on.
	/// </summary>
	public void SetNotice(string msg){
		Debug.Log("notice : "+msg + "   "+reconnectTimes);
		if(!bEnableInGameNotice){
			bEnableInGameNotice = true;
			return;
		}
		MsgPopupScript.instance.setNotice(msg);
	}

	/// <summary>
	/// Ends the login chain: turns on the per-frame logic, switches handlers to their in-game paths
	/// and clears the root's passive flag.
	/// </summary>
	public void LoginDataAllReceived(){
		bInGamePlay = true;
		bLoginReceiveData = false;
		root.passive = false;
	}
	
	public static void SetError(int error){
		MsgPopupScript.instance.setError(error);
	}
	
	/// <summary>
	/// Returns the property value at the index, or 0 before the property array has arrived.
	/// </summary>
	public static int GetProperty(PropertyIdx idx){
		if(PPT.prop == null){
			return 0;
		}
		return PPT.prop[(int)idx];
	}
	
	private void onEscape(){
		Application.Quit();
	}

	/// <summary>
	/// Returns false only when a retry has run out. With the flag set, it waits half a second,
	/// calls Connect once, then allows 10 seconds for SetUserData to clear the flag. At 60 fps
	/// Connect runs after about 31 frames and the timeout about 600 frames later.
	/// </summary>
	private bool getTryReconnect(){
		if(bTryReconnect){
			if(reconnectDelay == 0){
				reconnectBuffer += Time.deltaTime;
				if(reconnectBuffer > 0.5){
					MainScript.net.Connect(ServerSelectScript.selectedServer.IP, ServerSelectScript.selectedServer.PORT);
					reconnectBuffer = 0;
				}else{
					return true;
				}
			}

			reconnectDelay += Time.deltaTime;
			if(reconnectDelay > 10){
				bTryReconnect = false;
				reconnectDelay = 0;
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Clears cached state for a new login. Array.Clear sets every research state to IDLE, the
	/// enum's zero value.
	/// </summary>
	public void resetUpdateFlags(){
		showMonster = 0;
		bUpdatedAvailMonList = true;
		bUpdatedOwnMonList = true;
		bUpdatedCardList = true;
		bUpdateBuilding = true;
		bNewPost = false;

		Array.Clear(researchInfo, 0, researchInfo.Length);
		Array.Clear(researchingState, 0, researchingState.Length);
		exploreInfo.Clear();
	}
	
	/// <summary>
	/// Returns to the server list. It resets the menu, hides the in-game screens, shuts the
	/// connection and clears cached state. Resetting reconnectTimes makes the next SetUserData
	/// count as a first login.
	/// </summary>
	public void logout(){
		StateChange.getInst().resetHome();
		GameObject cur = StateChange.getInst().getCur();
		cur.GetComponent<iGUIContainer>().setEnabled(false);
		
		main.HomeView.setEnabled(false);
		main.TabContainer.setEnabled(false);
		main.TopMenu.setEnabled(false);
		GameObject.Find("backgroundTop").GetComponent<iGUIImage>().setEnabled(false);
		GameObject.Find("MenuName").GetComponent<iGUILabel>().setEnabled(false);
		change_nation.setEnabled(false);
		main.ServerListView.GetComponent<ServerSelectScript>().init();
		main.ServerListView.setEnabled(true);
		
		MainScript.net.Shutdown();
		resetUpdateFlags();
		
		bInGamePlay = false;
		reconnectTimes = 0;

		main.top_field.setEnabled(false);
		// Back to home as the Home button does, so the next login shows Option and not Back.
		main.BackBtn.setEnabled(false);
		main.OptionBtn.setEnabled(true);
		main.OptionImg.setEnabled(true);

		bshake = false;

		if(LScr.x() > 0){
			GameObject.Find("iGUI Root").GetComponent<MainScript>().Android_side_field.setEnabled(false);
		}
	}

	/// <summary>
	/// Uses the same countdown pattern as getAPRemainTime and stops at 0.
	/// </summary>
	public static double GetRemainTime_capital(){
		double ret = capital_nextcollect - (DateTime.Now - capital_collectUpdateTime).TotalSeconds;
		
		return Math.Max(ret, 0);
	}

	/// <summary>
	/// Stores the seconds until the capital can be collected, together with the moment they
	/// arrived.
	/// </summary>
	public static void SetRemainTime_capital(double remain){
		capital_nextcollect = remain;
		capital_collectUpdateTime = DateTime.Now;
	}

	public static bool bshake = false;
	public static bool default_data = false;
	public static bool read_check_version = false;
}
