/*
 * Builds and drives an options screen inside the scroll view `sv`, holding two persisted toggles
 * (sound and push) and a few action buttons. `Create` fills the scroll view only once: an id
 * label, three action buttons, the two toggle rows and help entries read from a per-language text
 * asset. `init` calls `Create` and then `check_prefs`, and paints the toggles from the loaded
 * state. `check_prefs` keeps `bSound`/`bNoti` in step with the PlayerPrefs keys "SoundOption" and
 * "PushOption". Every button made in `Create` copies `tempBtn.onClick`, and `OnClick` branches by
 * comparing the string it receives with the names given in `Create`.
 */
using UnityEngine;
using iGUI;
using System;

public class OptionViewScript : MonoBehaviour {
	/// <summary>
	/// Found by object name in `check_prefs`; the sound toggle in `OnClick` mutes it through this
	/// reference.
	/// </summary>
	private BGMSoundScript bgm;
	/// <summary>
	/// Guards `Create` so repeated `init` calls do not add a second set of elements to the scroll
	/// view.
	/// </summary>
	private bool bCreate = false;
	public iGUIScrollView sv;
	private iGUIButton btnNoti;
	private iGUIButton btnSound;
	private iGUIButton btnLogout;
	private iGUIButton btnChangeNation;
	private iGUITextarea ta;
	private iGUIButton gotoCafe;
	private iGUILabel gv_liveid;
	/// <summary>
	/// Only its `onClick` is used: it is copied onto each button built at runtime, so they all
	/// share one handler.
	/// </summary>
	public iGUIButton tempBtn;

	public iGUIPanel pan_csinfo;
	public iGUIButton btn_csinfo_back;
	public iGUILabel lbl_title_ver;
	public iGUITextarea ta_csinfo1;
	public iGUITextarea ta_csinfo2;

	public iGUIElement ChangeNation;
	public iGUIPanel resetPopup;


	/// <summary>
	/// Both default to true, and these are the values written to PlayerPrefs the first time no key
	/// exists.
	/// </summary>
	bool bNoti = true;
	bool bSound = true;

	// Use this for initialization
	void Start () {
		// Loading prefs here applies the saved mute state to the music before the options screen
		// is ever built.
		check_prefs();
	}
	
	void OnInit () {
		iGUIContainer container = this.GetComponent<iGUIContainer>();
		LScr.scaling(ref container);
		MainScript.FontReplace(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame while the scroll view is enabled, walking all child labels and
		// textareas, so the cost grows with the number of help entries.
		if( sv.enabled )
		{
			font_reset();
		}
	}

	/// <summary>
	/// Needs a scene object named "BGMSound" with `BGMSoundScript`. A stored 1 means on and any
	/// other number means off: a stored 0 gives `bSound` false and `SetMute(true)`. When a key is
	/// missing, only the current field value is saved (1 on first run); mute and the push flag are
	/// not touched in that branch.
	/// </summary>
	public void check_prefs()
	{
		bgm = GameObject.Find("BGMSound").GetComponent<BGMSoundScript>();
		if (PlayerPrefs.HasKey("SoundOption"))
		{
			int prefSound = PlayerPrefs.GetInt("SoundOption");
			bSound = (prefSound == 1 ? true : false);
			bgm.SetMute(!bSound);
		}
		else
		{
			PlayerPrefs.SetInt("SoundOption", (bSound ? 1: 0));
			PlayerPrefs.Save();
		}

		if (PlayerPrefs.HasKey("PushOption"))
		{
			int prefPop = PlayerPrefs.GetInt("PushOption");
			bNoti = (prefPop == 1 ? true : false);
			UserInfoScript.bEnablePushNoti = bNoti;
		}
		else
		{
			PlayerPrefs.SetInt("PushOption", (bNoti ? 1: 0));
			PlayerPrefs.Save();
		}
	}

	public void init()
	{
		// `Create` must come first, because it allocates `btnNoti` and `btnSound`, which the lines
		// below restyle.
		Create();
		
		check_prefs();

		// On uses the brown textures and off the black ones. The "_off" image serves normal and
		// hover, and "_on" serves the pressed state; `OnClick` repeats the same mapping.
		this.btnNoti.style.normal.background = (Texture2D)Resources.Load( bNoti ? "btn_s_brown_off" : "btn_s_black_off");
		this.btnNoti.style.hover.background = (Texture2D)Resources.Load( bNoti ? "btn_s_brown_off" : "btn_s_black_off");
		this.btnNoti.style.active.background = (Texture2D)Resources.Load( bNoti ? "btn_s_brown_on" : "btn_s_black_on");
        this.btnNoti.label.text = bNoti ? "ON" : "OFF";
		this.btnSound.style.normal.background = (Texture2D)Resources.Load( bSound ? "btn_s_brown_off" : "btn_s_black_off");
		this.btnSound.style.hover.background = (Texture2D)Resources.Load( bSound ? "btn_s_brown_off" : "btn_s_black_off");
		this.btnSound.style.active.background = (Texture2D)Resources.Load( bSound ? "btn_s_brown_on" : "btn_s_black_on");
        this.btnSound.label.text = bSound ? "ON" : "OFF";
	}

	/// <summary>
	/// Clears the window and panel fonts, then resets every label and textarea to font size 13
	/// through `MainScript.SetFont`.
	/// </summary>
	void font_reset()
	{
		float scale = LScr.Scale();
		bool need_change = ( scale > 1.0f );
		
		
		iGUIWindow w = gameObject.GetComponent<iGUIWindow>();
		if ( w != null )
			w.style.font = null;
		
		iGUIPanel p = gameObject.GetComponent<iGUIPanel>();
		if ( p != null )
			p.style.font = null;
		
		// Passing true includes inactive children, so hidden help elements also get the font.
		iGUILabel[] lbl = gameObject.GetComponentsInChildren<iGUILabel>(true);    
		for ( int i = 0; i < lbl.Length; ++i )
		{
			lbl[i].style.font = null;
			MainScript.SetFont(ref lbl[i].style, 13);
		}
		
		iGUITextarea[] ta = gameObject.GetComponentsInChildren<iGUITextarea>(true);    
		for ( int i = 0; i < ta.Length; ++i )
		{
			ta[i].style.font = null;
			MainScript.SetFont(ref ta[i].style, 13);
		}
	}
	
	void Create()
	{
		if( bCreate )
			return;

		// Rects are written in unscaled units and passed through `LScr.Get`. The action column
		// sits at x 80 with width 176, and its rows start at y 0, 30, 70 and 110.
		gv_liveid = sv.addElement<iGUILabel>();
		gv_liveid.setPositionAndSize(LScr.Get(new Rect(80, 0, 176, 30)));
		gv_liveid.style.alignment = TextAnchor.MiddleCenter;
		gv_liveid.style.font = null;
        gv_liveid.label.text = MainScript.gv_live_id;
		gv_liveid.layer = 1;

		btnLogout = sv.addElement<iGUIButton>();
		btnLogout.setPositionAndSize(LScr.Get(new Rect(80, 30, 176, 32)));
		btnLogout.style.normal.background = CommonTexture.Get("btn_brown_off");
		btnLogout.style.active.background = CommonTexture.Get("btn_brown_on");
		btnLogout.style.hover.background = CommonTexture.Get("btn_brown_on");
		// A `fixedHeight` of 0 lets the scaled rect decide the height. Zero borders make the
		// background stretch whole rather than be sliced.
		btnLogout.style.fixedHeight = 0;
		btnLogout.style.font = null;
		btnLogout.style.border.top = 0;
		btnLogout.style.border.bottom = 0;
		btnLogout.style.border.right  = 0;
		btnLogout.style.border.left = 0;
		btnLogout.label.text = Language.Get("Server Select");
		btnLogout.onClick = tempBtn.onClick;
		// This name is the string `OnClick` compares against to recognise the click.
		btnLogout.name = "logout";

		gotoCafe = sv.addElement<iGUIButton>();
		gotoCafe.setPositionAndSize(LScr.Get(new Rect(80, 70, 176, 32)));
		gotoCafe.style.normal.background = CommonTexture.Get("btn_brown_off");
		gotoCafe.style.active.background = CommonTexture.Get("btn_brown_on");
		gotoCafe.style.hover.background = CommonTexture.Get("btn_brown_on");
		gotoCafe.style.fixedHeight = 0;
		gotoCafe.style.font = null;
		gotoCafe.style.border.top = 0;
		gotoCafe.style.border.bottom = 0;
		gotoCafe.style.border.right  = 0;
		gotoCafe.style.border.left = 0;
		gotoCafe.label.text = Language.Get("Official Community");
		gotoCafe.onClick = tempBtn.onClick;
		gotoCafe.name = "gotoCafe";


		btnChangeNation = sv.addElement<iGUIButton>();
		btnChangeNation.setPositionAndSize(LScr.Get(new Rect(80,110,176,32)));
		btnChangeNation.style.normal.background = CommonTexture.Get("btn_brown_off");
		btnChangeNation.style.active.background = CommonTexture.Get("btn_brown_on");
		btnChangeNation.style.hover.background = CommonTexture.Get("btn_brown_on");
		btnChangeNation.style.fixedHeight = 0;
		btnChangeNation.style.font = null;
		btnChangeNation.style.border.top = 0;
		btnChangeNation.style.border.bottom = 0;
		btnChangeNation.style.border.right  = 0;
		btnChangeNation.style.border.left = 0;
		btnChangeNation.label.text = Language.Get("Change Nation");
		btnChangeNation.onClick = tempBtn.onClick;
		btnChangeNation.name = "ChangeNation";

		// Two 51-tall background strips at y 149 and 200 sit behind the push and sound rows. The
		// icons, labels and toggles on those rows use layer 1 so they draw above the strips.
		iGUIImage img;
		img = sv.addElement<iGUIImage>();
		img.setPositionAndSize(LScr.Get(new Rect(5, 149, 312, 51)));
		img.image = CommonTexture.Get("bg_list_4");
		img.scaleMode = ScaleMode.StretchToFill;

		img = sv.addElement<iGUIImage>();
		img.setPositionAndSize(LScr.Get(new Rect(5, 200, 312, 51)));
		img.image = CommonTexture.Get("bg_list_4");
		img.scaleMode = ScaleMode.StretchToFill;

		img = sv.addElement<iGUIImage>();
		img.setPositionAndSize(LScr.Get(new Rect(22, 165, 18, 20)));
		img.image = (Texture2D)Resources.Load("thumb_alert");
		img.scaleMode = ScaleMode.ScaleToFit;
		img.layer = 1;

		img = sv.addElement<iGUIImage>();
		img.setPositionAndSize(LScr.Get(new Rect(20, 215, 18, 18)));
		img.image = (Texture2D)Resources.Load("thumb_sound");
		img.scaleMode = ScaleMode.ScaleToFit;
		img.layer = 1;
		
		iGUILabel lbl;
		lbl = sv.addElement<iGUILabel>();
		lbl.setPositionAndSize(LScr.Get(new Rect(60, 165, 100, 30)));
		lbl.style.alignment = TextAnchor.MiddleLeft;
		lbl.style.font = null;
		lbl.label.text = Language.Get("Push Notification");
		lbl.layer = 1;

		lbl = sv.addElement<iGUILabel>();
		lbl.setPositionAndSize(LScr.Get(new Rect(60, 215, 100, 30)));
		lbl.style.alignment = TextAnchor.MiddleLeft;
		lbl.style.font = null;
		lbl.label.text = Language.Get("Sound");
		lbl.layer = 1;

		// Starts with no background and "ON"; `init` replaces both from the saved preference.
		btnNoti = sv.addElement<iGUIButton>();
		btnNoti.setPositionAndSize(LScr.Get(new Rect(250, 160, 56, 32)));
		btnNoti.style.fixedHeight = 0;
		btnNoti.style.font = null;
		btnNoti.style.normal.background = null;
		btnNoti.style.active.background = null;
		btnNoti.style.hover.background = null;
		btnNoti.style.alignment = TextAnchor.MiddleCenter;
		btnNoti.label.text = "ON";
		btnNoti.name = "btnNoti";
		btnNoti.onClick = tempBtn.onClick;
		btnNoti.layer = 1;

		btnSound = sv.addElement<iGUIButton>();
		btnSound.setPositionAndSize(LScr.Get(new Rect(250, 210, 56, 32)));
		btnSound.style.fixedHeight = 0;
		btnSound.style.font = null;
		btnSound.style.normal.background = null;
		btnSound.style.active.background = null;
		btnSound.style.hover.background = null;
		btnSound.style.alignment = TextAnchor.MiddleCenter;	
		btnSound.label.text = "ON";
		btnSound.name = "btnSound";
		btnSound.onClick = tempBtn.onClick;
		btnSound.layer = 1;

		// Help entries begin at scaled y 260, below the settings rows, and `yPos` accumulates as
		// each entry is placed.
		float yPos = LScr.Get(260);
		TextAsset tx = (TextAsset)Resources.Load("Language/" + Language.lang + "/helptext");
		// Entries are separated by '*'; each has a title and a body split at '@', and '$' in the
		// body becomes a newline. For example, "Title@a$b" gives the title "Title" and the body
		// "a\nb".
		string[] lines = tx.text.Split('*'); 
		foreach(string line in lines) {
			string[] words = line.Split('@'); 
			words[1] = words[1].Replace('$', '\n');
						
			lbl = sv.addElement<iGUILabel>();
			lbl.setPositionAndSize(new Rect(LScr.Get(10), yPos, LScr.Get(100), LScr.Get(10)));
			lbl.style.font = null;
			lbl.labelColor = new Color(0.2509804f, 0.8666667f, 0.45490196f);
			lbl.label.text = words[0];
			lbl.layer = 1;
			
			// The title label is 10 units tall, and its body starts 20 scaled units lower.
			yPos += LScr.Get(20);
			ta = sv.addElement<iGUITextarea>();
			ta.setPositionAndSize(new Rect(LScr.Get(10), yPos, LScr.Get(300), LScr.Get(20)));
			ta.style.normal.background = null;
			ta.style.normal.textColor = new Color(0.7803922f,0.6980392f,0.6f);
			ta.readOnly = true;
			ta.labelWidth = 0f;
			ta.layer = 1;
			// The body is used as a composite format string, so placeholders {0} through {8} take
			// the nine properties in the order listed.
			ta.value = System.String.Format(words[1],
			                                UserInfoScript.GetProperty(PropertyIdx.COLLECT_TIME),
			                                UserInfoScript.GetProperty(PropertyIdx.MARKET_REFRESH_TIME),
			                                UserInfoScript.GetProperty(PropertyIdx.REFRESH_CRYSTAL),
			                                UserInfoScript.GetProperty(PropertyIdx.ARMAGEDDON_NEED_DRAGON),
			                                UserInfoScript.GetProperty(PropertyIdx.COLONY_BUFF),
			                                UserInfoScript.GetProperty(PropertyIdx.RESEARCH_DESTRUCT),
			                                UserInfoScript.GetProperty(PropertyIdx.BUILD_DESTRUCT),
			                                UserInfoScript.GetProperty(PropertyIdx.GOLDSTAR_BUFF),
			                                UserInfoScript.GetProperty(PropertyIdx.SILVERSTAR_BUFF));
			// Fonts are applied before measuring so that `CalcHeight` uses the final size-13 font;
			// measuring first would size the box for the previous font.
			font_reset();
			GUIContent content = new GUIContent(ta.value);
			// Height is measured at the fixed width so wrapped text fits. `yPos` then moves past
			// it plus a 5-unit gap.
			ta.positionAndSize.height = ta.style.CalcHeight(content,ta.positionAndSize.width);
			yPos += ta.positionAndSize.height + LScr.Get(5);
		}

		// The final `yPos` becomes the scrollable height so every entry is reachable. The view
		// returns to the top, and `bCreate` is set only once everything has been added.
		sv.areaHeight = yPos;
		sv.refreshRect();
		sv.scrollPosition.y = 0f;
		bCreate = true;
	}

	void OnClick(object obj)
	{
		string strName = (string) obj;

		if(strName.Equals(this.btnLogout.name))
		{
			GameObject userObj = GameObject.Find("USER");
			userObj.GetComponent<UserInfoScript>().logout();
		}
		else if(strName.Equals(this.gotoCafe.name))
		{
			// Joins the title, version and two info strings with blank lines between them. Two
			// Android client types also get a code line, and the "kr" language adds a third info
			// string.
			string csInfoTxt = Language.Get("Three Kingdoms") + " V  " + TitleScript.presentVer.ToString() + "\n\n" + Language.Get("csinfo1") +"\n\n" + Language.Get("csinfo2");
			if(TitleScript.clientOS == eClientOS.eClientOS_Android_Google || TitleScript.clientOS == eClientOS.eClientOS_Android_GoogleAmazon)
			{
				csInfoTxt = csInfoTxt + "\n\nCS CODE : " + UnityToAndroid.getUUID();
			}
			if(Language.lang =="kr")
			{
				csInfoTxt = csInfoTxt + "\n\n" + Language.Get("csinfo3");
			}

			// Disabling the scroll view before the popup also stops the per-frame `font_reset` in
			// `Update`.
			sv.setEnabled(false);
			MsgPopupScript.instance.setMessage_QA(csInfoTxt);
		}
		else if(strName.Equals(this.btnChangeNation.name))
		{
			this.resetPopup.GetComponent<ResetPopupScript>().Open(4);
		}
		
		else if(strName.Equals(this.btn_csinfo_back.name))
		{
			// Closes the info panel and re-enables this screen's container.
			pan_csinfo.setEnabled(false);
			GetComponent<iGUIContainer>().setEnabled(true);
		}
		else if(strName.Equals(this.btnSound.name))
		{
			// Flips the state, mutes the music when it is off, saves it as 1 or 0, and repaints
			// the button with the same mapping as `init`.
			bSound = !bSound;
			bgm.SetMute(!bSound);
			PlayerPrefs.SetInt("SoundOption", (bSound ? 1 : 0));
			PlayerPrefs.Save();
			this.btnSound.style.normal.background = (Texture2D)Resources.Load( bSound ? "btn_s_brown_off" : "btn_s_black_off");
			this.btnSound.style.hover.background = (Texture2D)Resources.Load( bSound ? "btn_s_brown_off" : "btn_s_black_off");
			this.btnSound.style.active.background = (Texture2D)Resources.Load( bSound ? "btn_s_brown_on" : "btn_s_black_on");
            this.btnSound.label.text = bSound ? "ON" : "OFF";
		}
		else
		{
			// Any name not matched above is handled as the push toggle, kept in "PushOption" like
			// sound so init reads it back.
			bNoti = !bNoti;
			UserInfoScript.bEnablePushNoti = bNoti;
			PlayerPrefs.SetInt("PushOption", (bNoti ? 1 : 0));
			PlayerPrefs.Save();
            UnityToAndroid.setUserAcceptC2dm(bNoti);
			this.btnNoti.style.normal.background = (Texture2D)Resources.Load( bNoti ? "btn_s_brown_off" : "btn_s_black_off");
			this.btnNoti.style.hover.background = (Texture2D)Resources.Load( bNoti ? "btn_s_brown_off" : "btn_s_black_off");
			this.btnNoti.style.active.background = (Texture2D)Resources.Load( bNoti ? "btn_s_brown_on" : "btn_s_black_on");
			// The label follows `isUserAcceptC2dm()` after `setUserAcceptC2dm`, not `bNoti`
			// directly, so it shows what that call reports.
			this.btnNoti.label.text = UnityToAndroid.isUserAcceptC2dm() ? "ON" : "OFF";
		}
	}
}
