/*
 * Shows the title screen: it fixes the store build, sets the displayed version and packs the store
 * into the version number. It lays out the logo, then checks for a Live login and requests one if
 * needed. The "touch screen" button pulses until it is tapped while logged in. That tap connects
 * once to the default server.
 */
using UnityEngine;
using iGUI;

public enum eClientOS
{
	eClientOS_Invalid =0,
	eClientOS_iOS,
	eClientOS_Android_TStore,
	eClientOS_Android_OZ,
	eClientOS_Android_Olleh,
	eClientOS_Android_Google,
	eClientOS_Android_Mobiliance,
	eClientOS_Android_GoogleAmazon,
}

public class TitleScript : MonoBehaviour
{
	public static int version = 6000;
	public static string presentVer = "1.0.5"; //!important

	private float delay = 0;
	public static eClientOS clientOS;
	
	private bool bConn = false;

	private bool state_insert_login = false;
	private bool live_logined = false;
	
	public iGUIImage bg;
	public iGUIImage logo;
	public iGUIImage game_grade;
	
	public iGUIButton btn_touch_screen;
	public iGUIButton btn_touch_screen_f;
	public iGUIButton btn_official_site;
	
	public float m_frame;
	public bool btouch;
	

	void Start()
	{
		Debug.Log("titlescript Start () begin");
		
		// The store is fixed to Google here, so the switch below always sets "1.0.4". A store not
		// listed would keep "1.0.5".
		clientOS = eClientOS.eClientOS_Android_Google;

		Debug.Log("Unity Title");
		switch(clientOS)
		{
		case eClientOS.eClientOS_iOS:
			presentVer = "1.0.4";
			break;
		case eClientOS.eClientOS_Android_TStore:
			presentVer = "1.0.4";
			break;
		case eClientOS.eClientOS_Android_OZ:
			presentVer = "1.0.4";
			break;
		case eClientOS.eClientOS_Android_Olleh:
			presentVer = "1.0.4";
			break;
		case eClientOS.eClientOS_Android_Google:
			presentVer = "1.0.4";
			break;
		}

		int temp = (int)clientOS;
		// The store code goes into bits 16 and up. Google (5) gives 6000 | 327680 = 333680.
		version = version | (temp << 16);
		
		iGUILabel lb = GetComponentInChildren<iGUILabel>();
		lb.label.text = presentVer;
		lb.style.font = null;
		
		Rect rt = new Rect (LScr.x (), 0, LScr.width (), Screen.height);
		logo.setPositionAndSize(LScr.Get(logo.positionAndSize));
		logo.positionAndSize.x += LScr.x();
		logo.positionAndSize.y += LScr.y() - 0.1f;
		logo.refreshRect();
		
		rt = new Rect (1, 0.1f, LScr.Get(75f), LScr.Get(87f));
		game_grade.setPositionAndSize (rt);

		// The age-rating image is hidden when either the system language is not Korean or the game
		// language is not "kr".
		if(Application.systemLanguage.ToString() != "Korean")
			game_grade.setEnabled(false);
				
		if(Language.lang != "kr")
		{
			logo.image = (Texture2D)Resources.Load ("main_title_"+Language.lang);
			btn_official_site.style.normal.background =(Texture2D)Resources.Load ("btn_official_en");
			game_grade.setEnabled(false);
		}

		check_live_login();
		
		if(!live_logined) {
			UnityToAndroid.requestRalratiaLiveLogin();
			UnityToAndroid.showRalratiaLiveButton(true);
		}
		
		m_frame = 0.05f;
	}
	
	/// <summary>
	/// Sets live_logined only when the device reports exactly 1. state_insert_login marks whether a
	/// login still has to be requested.
	/// </summary>
	void check_live_login()
	{
		// 1 => login, 0 => non-login
		if(UnityToAndroid.isRalratiaLiveLogined() == 1) {
			live_logined = true;
			state_insert_login = false;
		}
		else {
			state_insert_login = true;
		}			
	}
	
	void opacity_change()
	{
		// The step changes sign once the opacity goes past 1 or below 0. At a step of 0.05 the
		// button fades each way over about 20 frames.
		if(btn_touch_screen.opacity > 1 || btn_touch_screen.opacity < 0)
		{
			m_frame*=-1;
		}
		
		btn_touch_screen.opacity += m_frame;
	}
	
	void Update()
	{
		if(!btouch)
		{
			opacity_change();
		}
	}

	void OnClick(System.Object obj)
	{
		string str = (string)obj;
		if (str.Equals(btn_touch_screen.name) || str.Equals(btn_touch_screen_f.name)) 
		{
			// bConn allows only one connect. A tap while logged out just requests the login again,
			// and the user has to tap once more after logging in.
			if(!bConn)
			{
				check_live_login();

				if(!state_insert_login)
				{
					delay += Time.deltaTime;
				}
				else
				{
					UnityToAndroid.requestRalratiaLiveLogin();
				}
				
				if(live_logined)
				{
					MainScript.net.Connect (FMNetwork.destIP, FMNetwork.destPort);
					bConn = true;
					btouch = true;
				}
			}
		}
		else if (str.Equals(btn_official_site.name)) 
		{
			if(Language.lang == "kr")
			{
				Application.OpenURL("http://www.publisher.example");				
			}
			else
			{
				Application.OpenURL("http://www.facebook.com/examplepublisher");				
			}
		}
	}
}
