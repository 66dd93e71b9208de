/*
 * Shows a modal message window backed by a first-in, first-out queue; the message at the front of
 * the queue is the one on screen. setError turns a numeric code into localized text, while
 * setMessage, setMessage_QA, setTutorialMessage and setNotice queue plain text. Each of these
 * enqueues its entry, and only if the window is hidden does it show that entry at once, block the
 * screen beneath through StateChange and set recalcRect so OnGUI fits the text area to the text.
 * OnClick dequeues the shown entry and runs the action tied to its code. It then either brings up
 * the next entry or restores the base rectangles, hides the window and unblocks input. OnInit must
 * run before any of these calls, since it fills parent, sv, net, instance and the base rectangles.
 */
using System.Collections;
using System;
using UnityEngine;
using iGUI;

/// <summary>
/// Error codes named by the code, as setError shows them.
/// </summary>
public enum NETWORK_ERROR
{
	/// <summary>
	/// Equals the code setError maps to the crystal shortage text; set_button and OnClick compare
	/// against it to offer the shop button.
	/// </summary>
	NEED_MORE_CRYSTAL = 3,
}

/// <summary>
/// OnInit stores the live component in the static instance and the root FMNetwork in the static
/// net, so other scripts can reach them.
/// </summary>
public class MsgPopupScript : MonoBehaviour
{
	/// <summary>
	/// Holds the text of the entry at the front of the queue; OnGUI resets its height whenever
	/// recalcRect is set.
	/// </summary>
	public iGUITextarea msg;
	/// <summary>
	/// Found in OnInit; OnGUI sets its areaHeight to the text area height as a fraction of the view
	/// height.
	/// </summary>
	private iGUIScrollView sv;
	public iGUIButton btn;
	/// <summary>
	/// Enabled only while the shown entry has code 3.
	/// </summary>
	public iGUIButton move_jadeshop_btn;
	public iGUIWindow wnd;
	/// <summary>
	/// The view StateChange moves to from OnClick when the cash item list is already loaded.
	/// </summary>
	public GameObject crystalshop;
	public static FMNetwork net;
	
	/// <summary>
	/// Queued entry: err is 0 for plain text, and bNotice makes OnClick enlarge the window when the
	/// entry comes up from the queue.
	/// </summary>
	public struct stPopupMSG
	{
		public string msg;
		public int err;
		public bool bNotice;
	}
	
	private int errCode;
	/// <summary>
	/// Non-generic queue, so entries come back boxed and are cast to stPopupMSG on Dequeue and
	/// Peek.
	/// </summary>
	private Queue msgs = new Queue();
	/// <summary>
	/// Window and text area rectangles after OnInit's scaling; OnClick restores them once the queue
	/// empties, which undoes notice or tutorial enlargement and the height OnGUI set.
	/// </summary>
	private Rect basert;
	private Rect basecrt;
	/// <summary>
	/// Set whenever new text is shown, and cleared by OnGUI after one measurement.
	/// </summary>
	private bool recalcRect = false;
	private iGUIWindow parent;
	public static MsgPopupScript instance;
	public bool isTutorial = false;
	public iGUIContainer changenation_con;
		
	// Use this for initialization	
	void OnInit()
	{	
		// Requires an object named "iGUI Root" carrying an FMNetwork; otherwise the GetComponent
		// call fails.
		net = GameObject.Find("iGUI Root").GetComponent<FMNetwork>();
		
		//set position of MsgPopupWindow
		basert = gameObject.GetComponent<iGUIWindow>().positionAndSize;

		
		//set size of MsgPopupWindow objects
		//iGUITextArea
		msg.positionAndSize.width = LScr.Get(msg.positionAndSize.width);
		msg.positionAndSize.height = LScr.Get(msg.positionAndSize.height);
		
		//Ok button 'btn'
		GUIStyle gs = btn.style;
		// GUIStyle is a class, so gs refers to the button's own style and the height change
		// applies to btn directly.
		gs.fixedHeight = gs.fixedHeight * LScr.Scale();
		
		//ScrollView 'sv'
		sv = GetComponentInChildren<iGUIScrollView>();
		
		parent = gameObject.GetComponent<iGUIWindow>();
		
		LScr.scaling(ref parent);
		
		instance = this;
		MainScript.FontReplace( gameObject );
		
		// The offset scales with the screen height: a 960 pixel screen doubles it, 720 gives 1.5
		// times.
		if( Screen.height > 480 )
		{	
			// Vector2 is a struct, so the offset is copied, changed and written back; changing the
			// copy alone would leave the style untouched. The 480f divisor keeps the division in
			// floating point, where integer division would make 720/480 equal 1.
			Vector2 content_off = parent.style.contentOffset;
			content_off.y = content_off.y * ( Screen.height/480f);
			parent.style.contentOffset = content_off;
		}
		
		if( LScr.Scale() > 1f ){
			// Widens the text area by an integer twentieth of the screen width, e.g. 1280 / 20 =
			// 64 pixels.
			msg.positionAndSize.width = msg.positionAndSize.width + (Screen.width/20);
			btn.positionAndSize.y = btn.positionAndSize.y;
			move_jadeshop_btn.positionAndSize.y = btn.positionAndSize.y;
			wnd.style.padding.top = 23;
		}
		
		// Read again after scaling and the adjustments above, so the restored baseline includes
		// them and replaces the value read earlier.
		basert = parent.positionAndSize;
		basecrt = msg.positionAndSize;
	}
	
	/// <summary>
	/// Checks each frame and applies a font size to any style whose size is still 0.
	/// </summary>
	void Update()
	{
			if(msg.style.fontSize == 0)
			{
				MainScript.SetFont(ref msg.style, 13);
			}
			
			if(wnd.style.fontSize == 0)
			{
				MainScript.SetFont(ref wnd.style, 16);
				Debug.Log("check_font_wnd");
			}
			
			if(btn.style.fontSize == 0)
			{
				MainScript.SetFont(ref btn.style , 13);
				// The shop button gets its font only alongside btn, when btn's size is still 0.
				MainScript.SetFont(ref move_jadeshop_btn.style , 13);
				Debug.Log("check_font_btn");
			}
	}
	
	void OnGUI()
	{
		// Runs once for each newly shown message, after the text has been assigned.
		if(recalcRect)
		{
			//set text area height same as its text height
			if(msg.style.fontSize == 0)
			{
				MainScript.SetFont(ref msg.style, 13);
			}
			
			GUIContent gc = new GUIContent(msg.value);
			// CalcHeight wraps the text at the current width, so longer text yields a taller area
			// at the same width.
			msg.positionAndSize.height = msg.style.CalcHeight(gc, msg.positionAndSize.width);
			
			//Since the text area appeared in the view which contained it, recalculate the height of the textarea.  
			sv.areaHeight = msg.positionAndSize.height/sv.rect.height;
			
			//text area size is decided in OnGUI since the text area doesn't have 'onInit' to overwrite changed size.
			//call refreshRect to resizing iGUIScrollView textarea considering resinzed textarea height. 
			sv.refreshRect();
			
			// Clearing the flag stops the measurement and the scroll view refresh from running on
			// every OnGUI pass.
			recalcRect = false;
		}
	}
	
	/// <summary>
	/// Codes 90, 91 and 10003 return before anything is queued, so no popup appears, although the
	/// window title has already been set. Any unlisted code shows "Unknown Error " plus the number,
	/// e.g. 7 gives "Unknown Error 7".
	/// </summary>
	public void setError(int err)
	{		
		wnd.label.text = Language.Get("Message");
		
		stPopupMSG m = new stPopupMSG();
		m.err = err;
		

		// This local shadows the msg field, which is why the field is written below as this.msg.
		string msg = string.Empty;
		switch(err)
		{
			case -999:	msg = Language.Get("iapcracker");			break;
			case -900:	msg = Language.Get("purchaselock");			break;	
			case -901:	msg = Language.Get("purchasealready");		break;
				
		 	case -110: 	msg = Language.Get("Can't invite yourself");break;
		 	case 1: 	msg = Language.Get("You are already working"); 	break;
		 	case 2:		msg = Language.Get("Not enough gold(nuke)");	break; 
		 	case 3:		msg = Language.Get("Not enough Crystal");		break;
		 	case 4: 	msg = Language.Get("You don't have enough research level"); 	break;
		 	case 5: 	msg = Language.Get("Not enough AP");			break;
		 	case 6: 	msg = Language.Get("Not enough gold(nuke)"); 	break;
		 		
		 	case 10: 	msg = Language.Get("You are already exploring"); break;
		 	case 11: 	msg = Language.Get("Does not selected target area"); break;
		 	case 13:	msg = Language.Get("can`t use this card"); 	break;
		 	
		 	// The placeholder is filled with the player's current limit from UserInfoScript.
		 	case 30: 	msg = string.Format( Language.Get("errormsg30") , UserInfoScript.GetProperty(PropertyIdx.MON_OWN_MAX));		break;
		 	case 31: 	msg = string.Format( Language.Get("errormsg31") , UserInfoScript.GetProperty(PropertyIdx.CARD_OWN_MAX)); 	break;
		 	case 32:	msg = string.Format( Language.Get("errormsg32") , UserInfoScript.GetProperty(PropertyIdx.MON_QUANTITY_MAX));  break; 
		 	
		 	case 40: 	msg = Language.Get("You have reached max research level"); break;
		 	case 41:	msg = Language.Get("buildmaxerror");	break;
		 	
		 	case 50:	msg = Language.Get("Can be collected only on occupation");		break;
		 	case 51:	msg = Language.Get("Can not yet collected");		break;
		 	case 60:	msg = Language.Get("Castle Does not exist"); 		break;
		 	
		 	case 61:	msg = Language.Get("fullcastle");					break; 
		 	case 62:	msg = Language.Get("fullelemental");					break; 
		 	case 70:	msg = Language.Get("Not enough number or the item doesn't exist"); 	break;
		 	// Codes 90 and 91 produce no popup.
		 	case 90:
		 		return;
		 	case 91:
		 		return;
		 		
		 	case 88: 	msg = Language.Get("You don't have any monsters"); 	break;
		 	
		 	case 100: 	msg = Language.Get("You can't explore");	break;
		 	case 101: 	msg = Language.Get("Not enough AP"); 		break;
		 	
		 	case 200: 	msg = Language.Get("You are not exploring now"); 		break;
		 	case 201: 	msg = Language.Get("Already started by another Lord");	break;

				case 202:	msg = string.Format( Language.Get("armageddonConditionFail") , UserInfoScript.GetProperty(PropertyIdx.ARMAGEDDON_NEED_DRAGON) );	break;
		 	case 203: 	msg = Language.Get("destroyedServer"); 	break;
		 		
		 	case 204: 	msg = Language.Get("peacefulmode"); 	break;
		 		
		 	case 300: 	msg = Language.Get("Can't add more ally"); 	break;
		 	case 301: 	msg = Language.Get("The Player has fully allies"); 		break;
		 	case 302: 	msg = Language.Get("You already invited the player or the player invited you"); 		break;
		 	case 303:	msg = Language.Get("cantotherallied");		break; 
		 	case 304:	msg = Language.Get("cantattacksame");		break; 
		 		
		 	case 400: 	msg = Language.Get("protected");			break;
		 	case 401: 	msg = Language.Get("cantattackcolony"); 	break;
		 	case 402: 	msg = Language.Get("cantattackself"); 		break;
		 	case 403:	msg = Language.Get("cantattacksame");		break;
		 	case 404:	msg = Language.Get("cantattacklower");		break; 
		 	case 405:	msg = Language.Get("raidstateerror");		break;
		 		
		 	case 500: 	msg = Language.Get("can`t move nation");	break; 
		 	case 501: 	msg = Language.Get("alliance clear error"); 		break; 
		 	case 502: 	msg = Language.Get("errormsg502"); 		break; 
		 	case 503: 	msg = Language.Get("Please Select Nation"); 		break;
		 	case 504: 	msg = Language.Get("Same Nation Error"); 	break;
		 		
		 	case 600: 	msg = Language.Get("Jsondata is null"); 	break;
		 	case 601: 	msg = Language.Get("Ralratia gift data is null");	break;
		 	case 602: 	msg = Language.Get("Ralratia list is not match"); 	break;
		 	case 603:	msg = Language.Get("SEQUENCE is not match"); 	break;
		 		
		 	case 700:	msg = Language.Get("Buy CashBuff error 700");	break;
		 	case 701:	msg = Language.Get("Buy CashBuff error 701");	break;
		 	case 702:	msg = Language.Get("Buy CashBuff error 702");	break;
		 	case 703:	msg = Language.Get("Buy CashBuff error 703");	break;
		 		
		 	case 800: 	msg = Language.Get("Nation wall Cool Time Error"); 	break;
		 	case 900:	msg = Language.Get("Error 900");	break;
		 	case 901:	msg = Language.Get("Not enough Medal");	break;
		 	case 902:	msg = Language.Get("Not enough Crystal");	break;
			case 903:	msg = Language.Get("Not enough condition 903");	break;
		 		
		 	case 10000:	msg = Language.Get("ERR_NEEDNAME 10000");		break;
		 	case 10001: msg = Language.Get("You Already Logged In. Retry to connect"); 
		 		// Shuts down MainScript.net before the message is queued; the popup still appears.
		 		MainScript.net.Shutdown();
		 										break;
		 	case 10002:	msg = Language.Get("castlenamewrong");			break;	
		 	case 10003:
		 		return;
		 	case 10004: msg = Language.Get("namelengtherror");	break;
		 	case 10005: msg = Language.Get("namealreadyused");	break;
		 		
			case 20000: msg = Language.Get("Please try again after a while"); break;
			case 20001: msg = Language.Get("accountblocked"); break;
			case 20002: msg = Language.Get("accountmanage"); break;
			case 20003: msg = Language.Get("ERR_NOCASHGOOD 20003"); break;
			case 20004: msg = Language.Get("ERR_NEEDEULA 20004"); break;
		// When this entry is dismissed, OnClick quits the application.
		case 44444: msg = Language.Get("Failed to obtain device information"); break; // quit game

			case 44445:	msg = Language.Get("iapcracker_purchase");	break;
		// Codes 59999, 60000, 65532 and 65533 make OnClick clear the queue and log out when
		// dismissed.
		case 59999: msg = Language.Get("reconnectfailed"); break; // disconnect
		case 60000: msg = Language.Get("castledeleted"); break; // castle dell
		case 65531: msg = Language.Get("Ready to service"); break;
		case 65532: msg = Language.Get("Disconnected from the server."); break;   // disconnect
		case 65533: msg = Language.Get("Server is not responding. Connection failed."); break; // 서버 점검점
		// When dismissed, OnClick opens a store page on the Android client types it checks; on
		// other clients it does nothing more.
		case 65534:	msg = Language.Get("This version could not using. Upgrade new version"); break; // app will update
		case 65535:	msg = Language.Get("Connection failed. Server is down."); break; // 컨넥트 실패

		case 1000000: msg = Language.Get("ERR_SV_ALREADYREGISTER 1000000"); break;
		case 1000001: msg = Language.Get("ERR_SV_NOAUTHORSERVER 1000001"); break;
		case 2000000: msg = Language.Get("ERR_SV_DBERR 2000000"); break;
		default: msg = "Unknown Error "+err; break;
		}

		m.msg = msg;
		// The entry is queued even while the window is open; OnClick shows it when it reaches the
		// front.
		msgs.Enqueue(m);

		// If the window is already open, the new entry waits, and the input block stays in place.
		if(!parent.enabled)
		{
			// The button layout follows the message shown; a queued one sets it when it comes up.
			set_button(err);
			this.msg.value = msg;
			parent.setEnabled(true);
			// The underlying screen stays blocked until OnClick or exit_popup re-enables it.
			StateChange.getInst().setEnable(false);
			recalcRect = true;
		}
	}
	
	/// <summary>
	/// Plain text uses err 0, so the single OK button layout is shown.
	/// </summary>
	public void setMessage(string szMsg)
	{
		wnd.label.text = Language.Get("Message");
		
		stPopupMSG m = new stPopupMSG();
		m.err = 0;
		m.msg = szMsg;
		m.bNotice = false;
		
		msgs.Enqueue(m);
		if(!parent.enabled)
		{
			set_button( m.err );
			this.msg.value = szMsg;
			StateChange.getInst().setEnable(false);
			parent.setEnabled(true);
			recalcRect = true;
		}
	}
	
	public void setMessage_QA(string szMsg)
	{
		// Same queueing as setMessage, but under a different window title.
		wnd.label.text = Language.Get("gameqa");
		if( Language.lang == "en" && LScr.y() == 0f)
		{
			this.sv.GetComponentInChildren<iGUITextarea>().style.font = null;
		}
		stPopupMSG m = new stPopupMSG();
		m.err = 0;
		m.msg = szMsg;
		m.bNotice = false;
		
		msgs.Enqueue(m);
		if(!parent.enabled)
		{
			set_button( m.err );
			this.msg.value = szMsg;
			StateChange.getInst().setEnable(false);
			parent.setEnabled(true);
			recalcRect = true;
		}
	}
	
	/// <summary>
	/// Leaves the title and the button layout as the last message set them. When shown directly, it
	/// grows the window by 1.05 in width and 1.8 in height and centres it: 300x200 on a 960x640
	/// screen becomes 315x360 at x 322.5, y 140.
	/// </summary>
	public void setTutorialMessage(string szMsg)
	{
		stPopupMSG m = new stPopupMSG();
		m.err = 0;
		m.msg = szMsg;
		m.bNotice = false;

		msgs.Enqueue(m);
		if(!parent.enabled)
		{
			this.msg.value = szMsg;
			StateChange.getInst().setEnable(false);
			parent.setEnabled(true);
			recalcRect = true;
			
			this.msg.positionAndSize.width *= (float)1.05;
			this.msg.positionAndSize.height *= (float)1.8;
			parent.positionAndSize.width *= (float)1.05;
			parent.positionAndSize.height *= (float)1.8;
			parent.positionAndSize.x = (Screen.width - parent.positionAndSize.width) / 2;
			parent.positionAndSize.y = (Screen.height - parent.positionAndSize.height) / 2;

			this.msg.refreshRect();
			parent.refreshRect();
		}
	}
	
	/// <summary>
	/// Shown directly, a notice keeps the current size; the 1.3 by 1.5 enlargement applies only
	/// when OnClick brings a notice up from the queue.
	/// </summary>
	public void setNotice(string szMsg)
	{
		stPopupMSG m = new stPopupMSG();
		m.err = 0;
		m.msg = szMsg;
		m.bNotice = true;
		
		msgs.Enqueue(m);
		if(!parent.enabled)
		{
			this.msg.value = szMsg;
			StateChange.getInst().setEnable(false);
			parent.setEnabled(true);
			recalcRect = true;
			this.msg.refreshRect();
			parent.refreshRect();
		}
	}
	
	/// <summary>
	/// obj is the clicked element's name, as sent by OnClickScript. If the queue is empty, the
	/// click simply hides the window.
	/// </summary>
	public void OnClick(object obj)
    {
		string btnName = (string)obj;
		if(msgs.Count > 0)
		{
			stPopupMSG m = (stPopupMSG)msgs.Dequeue();
			Debug.Log("m.err : " + m.err);
			if(m.err == 65533 || m.err == 65532 || m.err == 60000 || m.err == 59999)
			{
				// Clearing the queue discards any waiting messages, so the window closes after
				// logout.
				msgs.Clear();
				GameObject.Find("USER").GetComponent<UserInfoScript>().logout();
			}
			else if(m.err == 65534)
			{
				if(TitleScript.clientOS == eClientOS.eClientOS_Android_Olleh || TitleScript.clientOS == eClientOS.eClientOS_Android_TStore || TitleScript.clientOS == eClientOS.eClientOS_Android_OZ)
				{
					UnityToAndroid.OpenMarketPage();
				}
				else if(TitleScript.clientOS == eClientOS.eClientOS_Android_Google)
				{
					Application.OpenURL("http://market.android.com/details?id=com.ralratia.ThreeKingdoms.globalfree");
				}
			}else if( m.err == 44444 )
			{
				Application.Quit();
			}
			else if(m.err == (int)NETWORK_ERROR.NEED_MORE_CRYSTAL && btnName.Equals(move_jadeshop_btn.name)){ //no enough crystal move to jade shop
				// The shop opens only when the shop button itself was pressed; "Later" just
				// dismisses the message.
				StateChange.getInst().resetHome();
				
				//if activate changing nation
				//restore window interface
				if(changenation_con.enabled){
					// Brings back the main menus that the nation change screen had hidden.
					GameObject.Find("ChangeNation").GetComponent<iGUIContainer>().setEnabled(false);
					GameObject.Find("MainTopMenu").GetComponent<iGUIContainer>().setEnabled(true);
					GameObject.Find("mainTab_Container").GetComponent<iGUIContainer>().setEnabled(true);
					GameObject.Find("Android_Top_field").GetComponent<iGUIContainer>().setEnabled(true);
				}
				
				// If the cash item list is not loaded yet, it is requested from the server instead
				// of switching views now.
				if(CrystalShopScript.cashItem == null) {
					Packet pk = new Packet(PacketType.CM_GETCASHBUFFLIST);
					net.SendData(pk);
				}
				else {
					StateChange.getInst().setNext(crystalshop, false);
				}
				// Restores the single OK button layout.
				set_button(0);
			}
			else if(m.err == 2){
				// Codes 2 and 6 show the same text but open the purchase popup with different
				// arguments (1 and 2).
				GameObject.Find("ResourceBuyPopup").GetComponent<ResourceBuyPopupScript>().Open(1);
			}
			else if(m.err == 6){
				GameObject.Find("ResourceBuyPopup").GetComponent<ResourceBuyPopupScript>().Open(2);
			}
			else if(m.err == 5 || m.err == 101)	//5, 101: not enough AP
			{
				GameObject.Find("APChargePopup").GetComponent<APChargePopupScript>().Open();
			}
			
			if(msgs.Count > 0)
			{
				// Peek rather than Dequeue, so the next entry stays at the front until its own
				// click.
				m = (stPopupMSG)msgs.Peek();
				set_button(m.err);
				msg.value = m.msg;
				recalcRect = true;
				if(m.bNotice)
				{
					// Scales the current size, e.g. 200x100 becomes 260x150, and then centres it
					// on screen.
					msg.positionAndSize.width *= 1.3f;
					msg.positionAndSize.height *= 1.5f;
					
					parent.positionAndSize.width *= 1.3f;
					parent.positionAndSize.height *= 1.5f;
					parent.positionAndSize.x = (Screen.width - parent.positionAndSize.width) / 2;
					parent.positionAndSize.y = (Screen.height - parent.positionAndSize.height) / 2;
				}
				
				msg.refreshRect();
				parent.refreshRect();
				// Returning keeps the window open and the input block in place.
				return;
			}
			else
			{
				// The queue is empty, so the baseline rectangles captured in OnInit are restored.
				msg.positionAndSize = basecrt;
				parent.positionAndSize = basert;
			}
			msg.refreshRect();
			parent.refreshRect();
		}
		// Reached only once the queue has emptied or was already empty.
		parent.setEnabled(false);
		StateChange.getInst().setEnable(true);
		
		// The Help View's scroll view is re-enabled when the popup closes over it.
		if(StateChange.getInst().getCur().name.Equals("Help View")){
			
			if(!GameObject.Find("Help View").GetComponent<OptionViewScript>().sv.enabled){
				GameObject.Find("Help View").GetComponent<OptionViewScript>().sv.setEnabled(true);
			}
			
		}

    }
	
	/// <summary>
	/// For code 3, moves the main button to 0.1, labels it "Later" and shows the shop button. For
	/// any other code it puts the button at 0.5, labels it "OK" and hides the shop button.
	/// </summary>
	void set_button(int err)
	{
		if( err == (int)NETWORK_ERROR.NEED_MORE_CRYSTAL )
		{
			btn.positionAndSize.x = 0.1f;
			move_jadeshop_btn.setEnabled( true );
			btn.label.text = Language.Get("Later");
			parent.refreshRect();
		}
		else
		{
			btn.positionAndSize.x = 0.5f;
			move_jadeshop_btn.setEnabled( false );
			btn.label.text = Language.Get("OK");
			parent.refreshRect();
		}
	}

	/// <summary>
	/// Closes the window and drops the queued messages with it, so the next message opens it
	/// afresh.
	/// </summary>
	public void exit_popup()
	{
		// Discarded entries run none of OnClick's code actions; for example, a queued 65532 does
		// not log out.
		msgs.Clear();
		parent.setEnabled(false);
		StateChange.getInst().setEnable(true);
		// Help View's scroll view comes back as on OnClick (the support info hides it).
		if(StateChange.getInst().getCur().name.Equals("Help View"))
			GameObject.Find("Help View").GetComponent<OptionViewScript>().sv.setEnabled(true);
	}
}
