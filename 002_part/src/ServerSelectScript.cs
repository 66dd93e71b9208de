/*
 * Shows the server-selection screen: init fills a scroll view with one row per entry in the static
 * serverList, and OnClick handles both the fixed buttons and the per-server Enter buttons. Every
 * Enter button copies tempBtn's onClick and is named "server" plus its list index, so OnClick can
 * turn a clicked name back into a serverList index. A server click sends CM_CHECKVER and re-reads
 * the Live login state through get_ralratialive_id. If logged in, it stores the chosen entry in
 * the static selectedServer and connects by the entry's state; otherwise it asks the device for a
 * Live login.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using iGUI;

public class ServerSelectScript : MonoBehaviour
{
	public iGUIScrollView sv;
	public iGUILabel ver;
	public iGUIButton tempBtn;
	public static stServerInfo selectedServer;
	
	public static List<stServerInfo> serverList = new List<stServerInfo>();
	
	public iGUIImage top_logo;
	
	public iGUIButton btn_facebook_like;
	public iGUIButton btn_news;
	public iGUIButton btn_cpi;
	public iGUIButton btn_pPolicy;

	public string gv_liveid;
	public static string gv_uuid;
	public static string gv_udid;
	public static string gv_phonenumber;
	
	public bool b_live_login=false;
	/// <summary>
	/// Runs once when the screen is first shown. It swaps the title logo to the language-specific
	/// texture for every language except "kr" and enables the policy button only for "en". The
	/// like, news and offer buttons always start disabled.
	/// </summary>
	private void OnInit()
	{
		Debug.Log("run ServerSelectScripts.OnInit()");
		iGUIContainer con = (gameObject.GetComponent<iGUIContainer>());
		MainScript.FontReplace(gameObject);
		
		if(Language.lang != "kr")
		{
			top_logo.image = (Texture2D)Resources.Load ("main_title_"+Language.lang);
		}
		if( Language.lang =="en")
		{
			btn_pPolicy.setEnabled(true);
		}
		
		btn_facebook_like.setEnabled(false);
		btn_news.setEnabled(false);
		btn_cpi.setEnabled(false);
	}

	/// <summary>
	/// Loads and then shows the full banner, but only when the fixed banner ID checked here exists.
	/// </summary>
	public void CheckFullBannerClose(string bannerID)
	{
		if(RalratiaBinding.existBannerID("1954"))
		{
			RalratiaBinding.loadBannerID("1954");
			RalratiaBinding.showBannerID("1954");
		}
	}

	/// <summary>
	/// Picks two news-banner IDs for the current store build and shows or hides both, falling back
	/// to the TStore pair for any store not listed. It then toggles the Live button and the offer
	/// button with the same flag.
	/// </summary>
	public void show_ralratiaive(bool bshow)
	{
		switch(TitleScript.clientOS)
		{
		case eClientOS.eClientOS_Android_TStore:
			UnityToAndroid.showNewsBanner(bshow,1613);
			UnityToAndroid.showNewsBanner(bshow,1615);
			break;
		case eClientOS.eClientOS_Android_Olleh:
			UnityToAndroid.showNewsBanner(bshow,1616);
			UnityToAndroid.showNewsBanner(bshow,1618);
			break;
		case eClientOS.eClientOS_Android_OZ:
			UnityToAndroid.showNewsBanner(bshow,1619);
			UnityToAndroid.showNewsBanner(bshow,1621);
			break;
		case eClientOS.eClientOS_Android_Google:
			UnityToAndroid.showNewsBanner(bshow,Convert.ToInt32("1955"));
			UnityToAndroid.showNewsBanner(bshow,Convert.ToInt32("1957"));
			break;
		default:
			UnityToAndroid.showNewsBanner(bshow,1613);
			UnityToAndroid.showNewsBanner(bshow,1615);
			break;
		}
		UnityToAndroid.showRalratiaLiveButton(bshow);
		UnityToAndroid.showOfferButton(bshow);
	}

	/// <summary>
	/// Refreshes the static device identifiers and the Live login flag. Any result above 0 counts
	/// as logged in. When the user is not logged in, gv_liveid and MainScript.gv_live_id keep
	/// whatever they held before.
	/// </summary>
	public void get_ralratialive_id()
	{
		gv_uuid=UnityToAndroid.getUUID();
		gv_udid=UnityToAndroid.getUDID();
		gv_phonenumber = UnityToAndroid.getPhoneNumber();
		
		Debug.Log("gv_phonenumber : "+ gv_phonenumber + "/"+gv_udid +"/"+gv_uuid);
		
		if(UnityToAndroid.isRalratiaLiveLogined()>0)
		{
			b_live_login=true;
			gv_liveid=UnityToAndroid.getRalratiaLiveID();
			MainScript.gv_live_id = gv_liveid;
		}
		else
		{
			b_live_login=false;
		}
	}
	
	/// <summary>
	/// Turns the banners on and reads the login state before rebuilding the list. sv.removeAll
	/// clears the rows from an earlier call, so calling this again does not duplicate them.
	/// </summary>
	public void init()
	{
		
		show_ralratiaive(true);
		get_ralratialive_id();
		
		
		ver.label.text = TitleScript.presentVer;
		sv.removeAll();
		for (int i=0; i<serverList.Count; i++)
		{
			iGUIContainer tmp = sv.addElement<iGUIContainer>();
			// Each row is 310 by 55 scaled units, offset horizontally by LScr.x() so it lines up
			// with the centred layout.
			tmp.setPositionAndSize(new Rect(LScr.x(), LScr.Get(0), LScr.Get(310), LScr.Get(55)));
			
			iGUIButton btn = tmp.addElement<iGUIButton>();
			btn.style.font = null;
			btn.setPositionAndSize(LScr.Get(new Rect(235, 10, 56, 32)));
			btn.label.text = Language.Get("Enter");
			btn.style.normal.background = CommonTexture.Get("btn_s_off");
			btn.style.hover.background = btn.style.normal.background;
			btn.style.active.background = CommonTexture.Get("btn_s_on");
			btn.style.border.top = 0;
			btn.style.border.bottom = 0;
			btn.style.border.right = 0;
			btn.style.border.left = 0;
			btn.style.fixedHeight = 0;
			// Sharing tempBtn's handler sends every row click to OnClick with the button's name.
			btn.onClick = tempBtn.onClick;
			// In a custom numeric format the letters are copied literally, so index 3 becomes
			// "server3" and index 12 becomes "server12".
			btn.name = i.ToString("server0");
			
			iGUIImage img = tmp.addElement<iGUIImage>();
			img.setPositionAndSize(LScr.Get(new Rect(0, 0, 310, 2)));
			img.image = (Texture2D)Resources.Load("line_02");
			img.scaleMode = ScaleMode.StretchToFill;
			img.layer = 1;
			
			iGUILabel txt = tmp.addElement<iGUILabel>();
			txt.setPositionAndSize(LScr.Get(new Rect(5, 10, 60, 15)));
			txt.style.font = null;
			txt.label.text = serverList[i].realName;
			txt.style.normal.textColor = new UnityEngine.Color(0.9921875f, 0.734375f, 0.203125f);

			txt = tmp.addElement<iGUILabel>();
			txt.setPositionAndSize(LScr.Get(new Rect(5, 27, 60, 15)));
			txt.style.font = null;
			txt.label.text = Language.Get("Competitor")+" : "+serverList[i].competitor;
		}
		// areaHeight is a ratio of the content height to the view height, at 60 scaled units per
		// item. For example, 4 items give LScr.Get(240) divided by the view's height.
		sv.areaHeight = LScr.Get(60 * sv.itemCount) / sv.rect.height;
		sv.refreshRect();
		sv.scrollPosition.y = 0;

		MainScript.FontReplace(gameObject);
	}

	


	/// <summary>
	/// Compares the clicked name against the fixed buttons first. Any other name is treated as a
	/// server row, so a new fixed button must be tested here before the final else.
	/// </summary>
	void OnClick(System.Object obj)
	{
		string str = (string)obj;
		
		if(str.Equals(btn_facebook_like.name))
		{
		}
		else if(str.Equals(btn_news.name))
		{
		}
		else if(str.Equals(btn_cpi.name))
		{
		}
		else if(str.Equals(btn_pPolicy.name))
		{
			if(Language.lang == "en")
			{
				Application.OpenURL("http://us.publisher.example/news.php?m=policy");
			}
		}
		else
		{
			// The version check is sent before the login test, so it goes out even when the click
			// ends in a login request.
			Packet msg = new Packet(PacketType.CM_CHECKVER);
			MainScript.net.SendData(msg);
			
			get_ralratialive_id();
			
			if(b_live_login)
			{
				// Drops the six-letter "server" prefix, so "server12" gives 12, which indexes
				// serverList directly.
				int idx = MainScript.ToInt(str.Substring(6, str.Length - 6));
				
				
				selectedServer = serverList[idx];
				
				// State 0 raises error 65535 and state 3 shows the "destroyedServer" message;
				// every other state connects to the entry's IP and port.
				if (selectedServer.state == 0)
				{
					UserInfoScript.SetError(65535);
				}
				else if (selectedServer.state == 3)
				{					
					MsgPopupScript.instance.setMessage("destroyedServer");
				}
				else
				{
					MainScript.net.Connect(selectedServer.IP, selectedServer.PORT);
					
					//inGame notice On
					UserInfoScript.bEnableInGameNotice = true;
					
					//live off
					show_ralratiaive(false);
					// The side field is only enabled when the layout has a positive horizontal
					// offset.
					if(LScr.x()>0)
					 	GameObject.Find("iGUI Root").GetComponent<MainScript>().Android_side_field.setEnabled(true);
				}
			}
			else
			{
				UnityToAndroid.requestRalratiaLiveLogin();
			}
		}
	}
}
