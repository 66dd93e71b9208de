/*
 * Builds and drives a scrolling alliance list: CreateList adds the description, an invite field,
 * Invite and Auto buttons, an optional capital row and MAX_ALLIANCE slot rows, and init rebuilds
 * that list and fills it from UserInfoScript.Alliance. Update then refreshes the countdown labels
 * every frame, and OnClick sends a network packet or opens a popup, chosen from the clicked
 * element's name. All of these share the per-slot widget arrays and the bcapital flag, both set by
 * CreateList. So init has to run before Update has any rows to refresh.
 */
using UnityEngine;

public class ConquerViewScript : MonoBehaviour
{
	/// <summary>
	/// Fixes how many slot rows are built and caps every loop over UserInfoScript.Alliance, so
	/// entries past index 9 are never shown.
	/// </summary>
	public static readonly int MAX_ALLIANCE = 10;

	public iGUI.iGUIContainer rankView;
	public iGUI.iGUILabel labelRanking;

	public iGUI.iGUIScrollView olist;
	public iGUI.iGUIPanel revokeConfirm;

	/// <summary>
	/// Recreated on every CreateList call; OnClick reads the name to invite from it.
	/// </summary>
	iGUI.iGUITextfield targetName;
	
	/// <summary>
	/// When true, the deny, order and remain widgets use wider, shifted rectangles.
	/// </summary>
	private bool	isJapanese = false;

	/// <summary>
	/// Both tables are indexed directly by an alliance status value (0 allied, 1 waiting for reply,
	/// 2 waiting for accept), so a status outside 0..2 throws in init.
	/// </summary>
	private string[] szStatus = new string[]{"Revoke", "Revoke", "Accept"};
	private string[] szStatusDesc = new string[]{"Alliance", "Waiting for Reply", "Waiting for Accept"};
	
	/// <summary>
	/// Parallel arrays indexed by alliance slot; slot i's widgets all sit in row i and are replaced
	/// with new elements each time CreateList runs.
	/// </summary>
	iGUI.iGUIButton[]		orderBtn = null;
	iGUI.iGUIButton[]		denyBtn = null;
 
	iGUI.iGUILabel[]		allianceName = null;
	iGUI.iGUILabel[]		occupiedCount = null;
	iGUI.iGUILabel[]		status = null;
	iGUI.iGUILabel[]		remain = null;

	/// <summary>
	/// Widgets of the single capital row; they are only built, and only touched by init and Update,
	/// when bcapital is true.
	/// </summary>
	iGUI.iGUIButton capital_orderBtn = null;
	iGUI.iGUIButton capital_denyBtn = null;
	iGUI.iGUILabel capital_allianceName = null;
	iGUI.iGUILabel capital_occupiedCount = null;
	iGUI.iGUILabel capital_status = null;
	iGUI.iGUILabel capital_remain = null;

	/// <summary>
	/// Every button created here copies this button's onClick, so all clicks reach one handler and
	/// are told apart only by the element's name.
	/// </summary>
	public iGUI.iGUIButton tempBtn;

	/// <summary>
	/// Set by CreateList when the player's castle element matches the rank-1 nation name; it gates
	/// all capital-row updates.
	/// </summary>
	bool bcapital = false;

	int my_capital_count = 0;

	/// <summary>
	/// 1 means the one-time batch-collect warning has not been shown yet; the value is persisted in
	/// PlayerPrefs under "FirstBatchCollectNotify".
	/// </summary>
	int isFirstBatchCollect = 1;

	/// <summary>
	/// Public and static so other classes can reach the tutorial highlight placed over the Auto
	/// button; it is only assigned during that tutorial step.
	/// </summary>
	public static iGUI.iGUIProgressBar touchbox_recommand;

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Scales the container, localizes the ranking label and loads the persisted warning flag. When
	/// the key is missing, the default 1 is saved, so the first BatchCollect click still shows the
	/// warning.
	/// </summary>
	private void OnInit() {
		iGUI.iGUIContainer container = gameObject.GetComponent<iGUI.iGUIContainer>();
		LScr.scaling ( ref container );

		labelRanking.label.text = Language.Get("Ranking");

		// 1회 차일은 저장된게 없으니.. 여기에 구해서 있다가 넣어줘야 한다..
		if( PlayerPrefs.HasKey( "FirstBatchCollectNotify" ))
		{
			isFirstBatchCollect = PlayerPrefs.GetInt( "FirstBatchCollectNotify" );
		}
		else
		{
			// Writing the key here makes HasKey succeed on later runs.
			PlayerPrefs.SetInt( "FirstBatchCollectNotify", isFirstBatchCollect );
			PlayerPrefs.Save();
		}

		MainScript.FontReplace( gameObject );
	}
	// Update is called once per frame
	void Update () {
		// The capital countdown shows a time while time remains, and is blanked once it reaches
		// zero.
		if( bcapital == true )
		{
			if( UserInfoScript.GetRemainTime_capital () > 0 ) {
				capital_remain.label.text = MainScript.makeTimeString( UserInfoScript.GetRemainTime_capital() );
			}
			else
			{
				capital_remain.label.text = string.Empty;
			}
		}
		// As in init, no alliance data (or no rows built yet) leaves nothing to count down.
		if ( UserInfoScript.Alliance == null || remain == null ) return;
		// Empty slots (useridx 0 or below) are skipped rather than hidden, so they keep whatever
		// state init gave them.
		for ( int i = 0; i < MAX_ALLIANCE && i < UserInfoScript.Alliance.Length; i ++ ) {
			if ( UserInfoScript.Alliance[i].useridx > 0 ) {
				if ( UserInfoScript.Alliance[i].status == (int)ALLYSTATUS.eALLIED ) {
					remain[i].enabled = true;
					if ( UserInfoScript.Alliance[i].GetRemainTime () > 0 ) {
						remain[i].label.text = MainScript.makeTimeString(UserInfoScript.Alliance[i].GetRemainTime());
						remain[i].style.normal.textColor = new Color(1,1,1);
					} else {
						remain[i].label.text = Language.Get("Avail");
						remain[i].style.normal.textColor = new Color(1,0.6509804f,0);
					}
				} else {
					remain[i].enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// obj is the clicked element's name. The branch order matters, because Contains matches
	/// substrings: any name that matches no earlier test falls to the last branch and is parsed as
	/// "deny_N".
	/// </summary>
	public void OnClick (object obj) {
		string name = (string)obj;
		Debug.Log("name : "+name);
		if ( name.Contains ( "InviteBtn" ) ) {
			// The field starts out holding the localized placeholder text, so an untouched field
			// is not empty and gets sent as a name.
			string tempName = targetName.value.Trim();
			if (tempName.Length > 0) {
				Packet packet = new Packet( PacketType.CM_INVITEALLY );
				packet.WriteString(tempName, StrLen.MAX_CASTLENAMELEN);
				MainScript.net.SendData (packet);
			}
		} else if ( name.Contains ( "Ranking" ) ) {
			Packet packet = new Packet( PacketType.CM_RANKING );
			packet.WriteInt ( (int) RankingType.eRANKING_USER );
			MainScript.net.SendData (packet);
		} else if ( name.Contains ( "BatchCollect" ) ) {

			// 하루 차이로 모아가기, 즉시 모아가기는 한번만 경고하자..

			if( isFirstBatchCollect == 1 )
			{
				// The first click only shows the warning and clears the flag; the collect-all
				// packet is sent from the second click on.
				isFirstBatchCollect = 0;
				
				PlayerPrefs.SetInt( "FirstBatchCollectNotify", isFirstBatchCollect );
				PlayerPrefs.Save();
				
				MsgPopupScript.instance.setMessage(Language.Get("FirstBatchCollectNotify"));
			}
			else
			{
				Packet packet = new Packet( PacketType.CM_COLLECTALLALLIANCE );
				MainScript.net.SendData (packet);
			}
		} else if ( name.Contains ( "RecommandBtn" ) ) {
			Packet packet = new Packet( PacketType.CM_GETMATCHINGALLY );
			MainScript.net.SendData (packet);
		} else if ( name.Contains ( "order" ) ) {
			// Row buttons are named "order_N", so skipping 6 characters leaves the slot index; for
			// example, "order_3" gives i = 3.
			int i = MainScript.ToInt(name.Substring(6, name.Length -6 ));
			if ( UserInfoScript.Alliance[i].status == (int)ALLYSTATUS.eWaitForAccept ) {
				Packet packet = new Packet( PacketType.CM_ACCEPTALLY );
				packet.WriteLong( UserInfoScript.Alliance[i].useridx );
				MainScript.net.SendData (packet);
			} else {
				// Allied and waiting-for-reply slots both open the revoke confirmation with that
				// user as the target.
				revokeConfirm.GetComponent<ResetPopupScript>().Open(ResetPopupScript.RESETPOPUPTYPE.REQUEST_REVOKE);
				revokeConfirm.GetComponent<ResetPopupScript>().setRevokeTarget( UserInfoScript.Alliance[i].useridx );
			}
		
		} else if ( name.Contains ( "allysel" ) ) {
			// "allysel" is 7 characters, so "allysel4" gives slot 4; this asks for that ally's
			// castle info.
			int i = MainScript.ToInt(name.Substring(7, name.Length -7 ));
			Packet packet = new Packet( PacketType.CM_GETCASTLEINFO );
			packet.WriteLong( UserInfoScript.Alliance[i].useridx );
			MainScript.net.SendData (packet);
		
		} else if( name.Equals( "capital_denyBtn"))
		{
			// Exact name match, so it must come before the final branch, which would otherwise try
			// to parse this name as an index.
			Packet packet = new Packet( PacketType.CM_COLLECTCAPITAL );
			MainScript.net.SendData (packet);
		}
		else if ( name.Equals( "capital_desc" ))
		{
			Debug.Log ("!@3");
			MsgPopupScript.instance.setMessage(Language.Get("Capital_desc"));
		}
		else 
		{
			// Assumes a "deny_N" name: "deny_5" gives i = 5. Waiting-for-accept dismisses the
			// request and allied collects; waiting-for-reply sends nothing.
			int i = MainScript.ToInt(name.Substring(5, name.Length -5 ));
			if ( UserInfoScript.Alliance[i].status == (int)ALLYSTATUS.eWaitForAccept ) {
				Packet packet = new Packet( PacketType.CM_DISMISSALLY );
				packet.WriteLong( UserInfoScript.Alliance[i].useridx );
				MainScript.net.SendData (packet);
			} else if ( UserInfoScript.Alliance[i].status == (int)ALLYSTATUS.eALLIED ) {
				Packet packet = new Packet( PacketType.CM_COLLECT );
				packet.WriteLong( UserInfoScript.Alliance[i].useridx );
				MainScript.net.SendData (packet);
			}
		}
	}

	/// <summary>
	/// Rebuilds the whole list from scratch, then writes alliance data into the fresh widgets.
	/// </summary>
	public void init () {
		olist.removeAll ();
		CreateList ();
		olist.scrollPosition.y = 0;

		// With no alliance data, the rows keep the placeholder texts set by makeItem.
		if ( UserInfoScript.Alliance == null ) {
			return;
		}
		// bcapital is set by the CreateList call just above, so the capital widgets exist whenever
		// this branch runs.
		if ( bcapital == true ) {

			// In init the capital name goes through Language.Get, while makeItem_capital sets it
			// raw.
			capital_allianceName.label.text = Language.Get( UserInfoScript.capital_name );
			capital_occupiedCount.label.text = Language.Get( "Capital" );
			capital_status.label.text = string.Empty;
			capital_remain.setEnabled ( true );
			capital_remain.label.text = MainScript.makeTimeString( UserInfoScript.GetRemainTime_capital() );
			UnityEngine.Debug.Log ("capital_remain.label.text : "+capital_remain.label.text);
			capital_remain.style.normal.textColor = new Color( 1, 1, 1 );

			capital_denyBtn.label.text = Language.Get("Collect");
			capital_denyBtn.style.normal.background = CommonTexture.Get("btn_s_brown_off");
			capital_denyBtn.style.active.background = CommonTexture.Get("btn_s_brown_on");
			capital_denyBtn.style.hover.background = CommonTexture.Get("btn_s_brown_on");

			capital_orderBtn.setEnabled( true );
		}
		// For an empty slot the name and status texts are still written from Alliance[i]; the
		// status label and buttons are then disabled below.
		for ( int i = 0; i < MAX_ALLIANCE && i < UserInfoScript.Alliance.Length; i ++ ) {
			allianceName[i].label.text = UserInfoScript.Alliance[i].name;
			occupiedCount[i].label.text = Language.Get("Colony")+UserInfoScript.Alliance[i].occupiedCount.ToString();
			// The raw status integer picks the description and button caption, so status 2 shows
			// "Waiting for Accept" with an "Accept" button.
			status[i].label.text = Language.Get(szStatusDesc[UserInfoScript.Alliance[i].status]);

			orderBtn[i].label.text = Language.Get(szStatus[UserInfoScript.Alliance[i].status]);

			// The order button first gets black textures; the waiting-for-accept case below
			// switches it to brown.
			orderBtn[i].style.normal.background = CommonTexture.Get("btn_s_black_off");
			orderBtn[i].style.active.background = CommonTexture.Get("btn_s_black_on");
			orderBtn[i].style.hover.background = CommonTexture.Get("btn_s_black_on");

			// An occupied slot that is not allied leaves remain disabled, which is the state
			// makeItem created it in.
			if ( UserInfoScript.Alliance[i].useridx > 0 ) {
				if ( UserInfoScript.Alliance[i].status == (int)ALLYSTATUS.eALLIED ) {
					remain[i].enabled = true;
					if ( UserInfoScript.Alliance[i].GetRemainTime () > 0 ) {
						remain[i].label.text = MainScript.makeTimeString(UserInfoScript.Alliance[i].GetRemainTime());
						remain[i].style.normal.textColor = new Color(1,1,1);
					} else {
						remain[i].label.text = Language.Get("Avail");
						remain[i].style.normal.textColor = new Color(1,0.6509804f,0);
					}
				}
			} else {
				remain[i].enabled = false;
			}
			// Slots with useridx 0 lose their buttons and status; the deny button is narrowed
			// further below.
			orderBtn[i].enabled = UserInfoScript.Alliance[i].useridx > 0;
			status[i].enabled = UserInfoScript.Alliance[i].useridx > 0;
			denyBtn[i].enabled = UserInfoScript.Alliance[i].useridx > 0;
			
			if ( denyBtn[i].enabled ) {
				if ( UserInfoScript.Alliance[i].status == (int)ALLYSTATUS.eALLIED ) {
					denyBtn[i].label.text = Language.Get("Collect");
					denyBtn[i].style.normal.background = CommonTexture.Get("btn_s_brown_off");
					denyBtn[i].style.active.background = CommonTexture.Get("btn_s_brown_on");
					denyBtn[i].style.hover.background = CommonTexture.Get("btn_s_brown_on");
				} else {
					// A waiting-for-reply slot gets no deny button; only a waiting-for-accept slot
					// shows "Decline" beside a brown Accept button.
					denyBtn[i].enabled = UserInfoScript.Alliance[i].status == (int)ALLYSTATUS.eWaitForAccept;
					if ( denyBtn[i].enabled ) {
						denyBtn[i].style.normal.background = CommonTexture.Get("btn_s_black_off");
						denyBtn[i].style.active.background = CommonTexture.Get("btn_s_black_on");
						denyBtn[i].style.hover.background = CommonTexture.Get("btn_s_black_on");
						denyBtn[i].label.text = Language.Get("Decline");
						
						orderBtn[i].style.normal.background = CommonTexture.Get("btn_s_brown_off");
						orderBtn[i].style.active.background = CommonTexture.Get("btn_s_brown_on");
						orderBtn[i].style.hover.background = CommonTexture.Get("btn_s_brown_on");
					}
				}
			}
			// Empty slots reuse the colony-count label as an invitation prompt, with wording
			// chosen by language.
			if ( UserInfoScript.Alliance[i].useridx == 0 ) {
				if( Language.lang == "en" )
				{
					occupiedCount[i].label.text = Language.Get("Send an invitation");
				}
				else
				{
					occupiedCount[i].label.text = Language.Get("Invite a friend");
				}
			}
		}
	}

	/// <summary>
	/// Values match the indices of szStatus and szStatusDesc.
	/// </summary>
	public enum ALLYSTATUS {
		eALLIED = 0,
		eWaitForReply,
		eWaitForAccept,
		
		/// <summary>
		/// The reply values restart at 0, so each eREPLY_ member shares its number with the allied
		/// or waiting member at the same position.
		/// </summary>
		eREPLY_ALLIED = 0,
		eREPLY_DENIED,
		eREPLY_DISMISSED,
	}

	/// <summary>
	/// Lays out fixed content from the top: the description (y 0–65), then the name field and the
	/// two buttons at y 70. Rows start at y 110, after an optional capital row that shifts the slot
	/// rows down by 51.
	/// </summary>
	void CreateList() {
		iGUI.iGUITextarea txtarea = olist.addElement<iGUI.iGUITextarea>();
		txtarea.setPositionAndSize( LScr.Get ( new Rect( 5, 0, 310, 65)));
		txtarea.value = Language.Get("allianceDesc");
		txtarea.style.normal.background = CommonTexture.Get("paper_01");
		txtarea.style.font = null;
		MainScript.LoadFont("regular13");
		txtarea.style.alignment = TextAnchor.MiddleCenter;
		txtarea.style.normal.textColor = new Color(0,0,0);
		txtarea.labelWidth = 0;
		txtarea.readOnly = true;
		txtarea.layer = 1;
		
		// Reassigned here, so OnClick always reads the newest field.
		targetName = olist.addElement<iGUI.iGUITextfield>();
		targetName.setPositionAndSize( LScr.Get ( new Rect( 20, 70, 160, 35)));
		targetName.value = Language.Get("friend name");
		targetName.labelWidth = 0;
		targetName.style.fixedHeight = 0;
		
		targetName.style.normal.background = (Texture2D)Resources.Load("input_01");
		targetName.style.normal.textColor = new Color(199f/255f,178f/255f,153f/255f);
		targetName.style.font = null;
		targetName.layer = 1;
		
		iGUI.iGUIButton btn;

		btn = olist.addElement<iGUI.iGUIButton>();
		btn.setPositionAndSize( LScr.Get( new Rect( 190, 70, 56, 32 )));
		btn.label.text = Language.Get("Invite");
		btn.style.fixedHeight = 0;
		btn.style.font = null;
		
		btn.style.normal.background = CommonTexture.Get("btn_s_off");
		btn.style.hover.background = btn.style.normal.background;
		btn.style.active.background = CommonTexture.Get("btn_s_on");
		btn.onClick = tempBtn.onClick;
		btn.name = "InviteBtn";
		btn.layer = 1;


		// btn is reused, so after this block it refers to the Auto button, which the tutorial
		// highlight copies its position from.
		btn = olist.addElement<iGUI.iGUIButton>();
		btn.setPositionAndSize( LScr.Get( new Rect( 250, 70, 56, 32 )));
		btn.label.text = Language.Get("Auto");
		btn.style.fixedHeight = 0;
		btn.style.font = null;
		
		btn.style.normal.background = CommonTexture.Get("btn_s_off");
		btn.style.hover.background = btn.style.normal.background;
		btn.style.active.background = CommonTexture.Get("btn_s_on");
		btn.onClick = tempBtn.onClick;
		btn.name = "RecommandBtn";
		btn.layer = 1;
		
		// The highlight sits on layer 2 above the button, with a full bar (value 100) showing the
		// tutorial texture.
		if( !TutorialScript.tutorial_complete
		   && TutorialPopupScript.tutorial_step == TutorialPopupScript.TUTORIAL_STEP.TUTORIAL_STEP_CONQUEREWINDOW )
		{
			iGUI.iGUIProgressBar touchbox = olist.addElement<iGUI.iGUIProgressBar>();
			touchbox.fillStyle.fixedHeight = 0;
			touchbox.emptyStyle.fixedHeight = 0;
			touchbox.value = 100;
			touchbox.setPositionAndSize( btn.positionAndSize );
			touchbox.fillStyle.normal.background = TutorialScript.on;
			touchbox.emptyStyle.normal.background = null;
			touchbox.layer = 2;

			touchbox_recommand = touchbox;
		}

		Debug.Log ("CreateList : "+UserInfoScript.userInfo.castle.elemental +" / "+UserInfoScript.rank1_nation_name);


		// capital_y is 51 (one row height) when the capital row exists, and 0 otherwise.
		int capital_y = 0;
		bcapital = false;
		if ( UserInfoScript.userInfo.castle.elemental == UserInfoScript.rank1_nation_name ) {
			my_capital_count = 1;
			capital_y = 51;
			Debug.Log ("my_capital_count : "+my_capital_count+" capital_y : "+capital_y);

			bcapital = true;
		}

		// Allocated only on the first call; later calls overwrite the slots with new widgets.
		if ( orderBtn == null ) {
			orderBtn = new iGUI.iGUIButton[MAX_ALLIANCE];
			denyBtn = new iGUI.iGUIButton[MAX_ALLIANCE];
			allianceName = new iGUI.iGUILabel[MAX_ALLIANCE];
			occupiedCount = new iGUI.iGUILabel[MAX_ALLIANCE];
			status = new iGUI.iGUILabel[MAX_ALLIANCE];
			remain = new iGUI.iGUILabel[MAX_ALLIANCE];
			Debug.Log ("orderBtn : "+orderBtn.Length);
		}

		// The capital row takes the first row position, y = 110.
		if ( UserInfoScript.userInfo.castle.elemental == UserInfoScript.rank1_nation_name ) {
			makeItem_capital( 0, 50+60 );
		}

		// All MAX_ALLIANCE rows are built whether or not a slot is occupied; init decides what
		// shows.
		for ( int i = 0; i < MAX_ALLIANCE; i ++ ) {
			makeItem ( i, 50+60+capital_y );
		}
		// Content height is 51 per row plus the capital offset and the 110 header, so 620 without
		// a capital row and 671 with one, expressed relative to the scroll view's height.
		olist.areaHeight = LScr.Get(51*MAX_ALLIANCE+capital_y+110)/olist.rect.height;
		olist.scrollPosition.y = 0f;
		olist.refreshRect ();

		MainScript.FontReplace( gameObject );
	}
	
	/// <summary>
	/// Creates one slot's background, labels and buttons, storing the buttons and labels in the
	/// slot arrays at index i.
	/// </summary>
	void makeItem ( int i, int y ) {
		// Rows are 51 apart, so slot 2 with y = 110 starts at 212, or at 263 when a capital row
		// pushes y to 161.
		int py = (y+51*i);
	
		iGUI.iGUIImage rankbg = olist.addElement<iGUI.iGUIImage>();
		rankbg.setPositionAndSize (LScr.Get(new Rect(5, py, 312, 51)));
		rankbg.image = CommonTexture.Get("bg_list_2");
		rankbg.scaleMode = ScaleMode.StretchToFill;
		rankbg.layer = 0;
		

		Debug.Log ("mmmmmmmmmmmmmmmm --- "+i+"==="+allianceName.Length);
		allianceName[i] = olist.addElement<iGUI.iGUILabel>();
		allianceName[i].setPositionAndSize( LScr.Get( new Rect( 25, py+12, 50, 20) ));
		allianceName[i].label.text = "name";
		allianceName[i].style.font = null;
		allianceName[i].layer = 1;
		
		// A transparent button over the name area, whose click requests this ally's castle info.
		iGUI.iGUIButton profile = olist.addElement<iGUI.iGUIButton>();
		profile.setPositionAndSize( LScr.Get( new Rect( 25, py+12, 70, 30) ));
		profile.style.normal.background = null;
		profile.style.hover.background = null;
		profile.style.active.background = null;
		profile.style.fixedHeight = 0;
		profile.onClick = tempBtn.onClick;
		profile.layer = 1;
		// The custom numeric format copies the letters literally and puts the number at the 0,
		// giving "allysel2"; OnClick strips the prefix by length.
		profile.name = i.ToString("allysel0");

		
		occupiedCount[i] = olist.addElement<iGUI.iGUILabel>();
		occupiedCount[i].setPositionAndSize( LScr.Get( new Rect( 30, py+32, 50, 20) ));
		occupiedCount[i].label.text = "conq";
		occupiedCount[i].style.font = null;
		occupiedCount[i].style.normal.textColor = new Color( 253f/255f, 189f/255f, 53f/255f );
		occupiedCount[i].layer = 1;
		
		// "deny_N" names are the ones that reach OnClick's final branch.
		denyBtn[i] = olist.addElement<iGUI.iGUIButton>();
		denyBtn[i].setPositionAndSize( LScr.Get( new Rect( isJapanese ? 200 : 180, py+4, isJapanese ? 70 : 56, 32 )));
		denyBtn[i].label.text = Language.Get("Decline");
		denyBtn[i].style.font = null;
		denyBtn[i].style.fixedHeight = 0;
		denyBtn[i].style.normal.background = CommonTexture.Get("btn_s_brown_off");
		denyBtn[i].style.hover.background = denyBtn[i].style.normal.background;
		denyBtn[i].style.active.background = CommonTexture.Get("btn_s_brown_on");
		denyBtn[i].name = i.ToString("deny_0");
		denyBtn[i].layer = 1;
		denyBtn[i].onClick = tempBtn.onClick;
		
		orderBtn[i] = olist.addElement<iGUI.iGUIButton>();
		orderBtn[i].setPositionAndSize( LScr.Get( new Rect( isJapanese ? 235 : 255, py+4, isJapanese ? 70 : 56, 32 )));
		orderBtn[i].label.text = Language.Get("Invite");
		orderBtn[i].style.font = null;
		orderBtn[i].style.fixedHeight = 0;
		orderBtn[i].style.normal.background = CommonTexture.Get("btn_s_black_off");
		orderBtn[i].style.hover.background = orderBtn[i].style.normal.background;
		orderBtn[i].style.active.background = CommonTexture.Get("btn_s_black_on");
		orderBtn[i].name = i.ToString("order_0");
		orderBtn[i].layer = 1;
		orderBtn[i].onClick = tempBtn.onClick;
		
		// Starts hidden; init and Update enable it only for allied slots.
		remain[i] = olist.addElement<iGUI.iGUILabel>();
		remain[i].setPositionAndSize( LScr.Get( new Rect( isJapanese ? 200 : 182, py+29, 50, 20) ));
		remain[i].label.text = Language.Get("Avail");
		remain[i].style.font = null;
		remain[i].style.alignment = TextAnchor.LowerCenter;
		remain[i].style.normal.textColor = new Color(1,0.6509804f,0);
		remain[i].name = i.ToString("sec_0");
		remain[i].enabled = false;
		remain[i].layer = 1;
		
		status[i] = olist.addElement<iGUI.iGUILabel>();
		status[i].setPositionAndSize( LScr.Get( new Rect( 258, py+29, 50, 20) ));
		status[i].label.text = Language.Get("Ready");
		status[i].style.font = null;
		status[i].style.alignment = TextAnchor.LowerRight;
		status[i].layer = 1;
	}


	/// <summary>
	/// Builds the capital row; the transparent clickable overlay here shows the capital
	/// description.
	/// </summary>
	void makeItem_capital ( int i, int y ) {
		Debug.Log ("makeItem_capital");
		int py = (y+51*i);


		iGUI.iGUIImage rankbg = olist.addElement<iGUI.iGUIImage>();
		rankbg.setPositionAndSize (LScr.Get(new Rect(5, py, 312, 51)));
		rankbg.image = CommonTexture.Get("bg_capital");
		rankbg.scaleMode = ScaleMode.StretchToFill;
		rankbg.layer = 0;
		// The background and icons ignore clicks so touches reach the overlay and buttons.
		rankbg.ignoreClicks = true;

		iGUI.iGUIImage icon = olist.addElement<iGUI.iGUIImage>();
		icon.setPositionAndSize (LScr.Get(new Rect(10, py+4, 43, 44)));
		icon.image = CommonTexture.Get("capital");
		icon.scaleMode = ScaleMode.StretchToFill;
		icon.layer = 1;
		icon.ignoreClicks = true;

		iGUI.iGUIImage icon1 = olist.addElement<iGUI.iGUIImage>();
		icon1.setPositionAndSize (LScr.Get(new Rect(120, py+12, 9, 12)));
		icon1.image = CommonTexture.Get("arrow_left");
		icon1.scaleMode = ScaleMode.StretchToFill;
		icon1.layer = 1;
		icon1.ignoreClicks = true;

		capital_allianceName = olist.addElement<iGUI.iGUILabel>();
		capital_allianceName.setPositionAndSize( LScr.Get( new Rect( 65, py+12, 50, 20) ));
		capital_allianceName.label.text = UserInfoScript.capital_name;
		capital_allianceName.style.font = null;
		capital_allianceName.layer = 1;
		
		capital_occupiedCount = olist.addElement<iGUI.iGUILabel>();
		capital_occupiedCount.setPositionAndSize( LScr.Get( new Rect( 65, py+32, 50, 20) ));
		capital_occupiedCount.label.text = "conq";
		capital_occupiedCount.style.font = null;
		capital_occupiedCount.style.normal.textColor = new Color( 253f/255f, 189f/255f, 53f/255f );
		capital_occupiedCount.layer = 1;
		
		capital_denyBtn = olist.addElement<iGUI.iGUIButton>();
		capital_denyBtn.setPositionAndSize( LScr.Get( new Rect( isJapanese ? 200 : 180, py+4, isJapanese ? 70 : 56, 32 )));
		capital_denyBtn.label.text = Language.Get("Decline");
		capital_denyBtn.style.font = null;
		capital_denyBtn.style.fixedHeight = 0;
		capital_denyBtn.style.normal.background = CommonTexture.Get("btn_s_brown_off");
		capital_denyBtn.style.hover.background = capital_denyBtn.style.normal.background;
		capital_denyBtn.style.active.background = CommonTexture.Get("btn_s_brown_on");
		capital_denyBtn.name = "capital_denyBtn";
		capital_denyBtn.layer = 1;
		capital_denyBtn.onClick = tempBtn.onClick;
	
		// Covers the left 156 units of the row on layer 3, above the row's other widgets there;
		// its name "capital_desc" routes clicks to the description popup.
		capital_orderBtn = olist.addElement<iGUI.iGUIButton>();
		capital_orderBtn.setPositionAndSize( LScr.Get( new Rect( 5, py, 156, 52 )));
		capital_orderBtn.style.font = null;
		capital_orderBtn.style.fixedHeight = 0;
		capital_orderBtn.style.normal.background = null;
		capital_orderBtn.style.hover.background = null;
		capital_orderBtn.style.active.background = null;
		capital_orderBtn.name = "capital_desc";
		capital_orderBtn.layer = 3;
		capital_orderBtn.onClick = tempBtn.onClick;
		
		// Hidden when created; init enables it and fills it with the capital countdown.
		capital_remain = olist.addElement<iGUI.iGUILabel>();
		capital_remain.setPositionAndSize( LScr.Get( new Rect( isJapanese ? 200 : 182, py+29, 50, 20) ));
		capital_remain.label.text = Language.Get("Avail");
		capital_remain.style.font = null;
		capital_remain.style.alignment = TextAnchor.LowerCenter;
		capital_remain.style.normal.textColor = new Color(1,0.6509804f,0);
		capital_remain.name = "capital_remain";
		capital_remain.enabled = false;
		capital_remain.layer = 1;
		
		capital_status = olist.addElement<iGUI.iGUILabel>();
		capital_status.setPositionAndSize( LScr.Get( new Rect( 258, py+29, 50, 20) ));
		capital_status.label.text = Language.Get("Ready");
		capital_status.style.font = null;
		capital_status.style.alignment = TextAnchor.LowerRight;
		capital_status.layer = 1;
	}
}
