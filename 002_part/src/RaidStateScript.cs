/*
 * Shows the current raid's status from `UserInfoScript.RaidInfo`. `OnInit` lays out the
 * description and warning texts, and `init` fills the HP bar, the counts, the boss image and the
 * result image. A click closes the `StateChange` view, then sends `CM_GETBUFFS` when
 * `bUpdateBuffs` is set and otherwise opens "ArtifactPopup".
 */
using UnityEngine;
using iGUI;

public class RaidStateScript : MonoBehaviour {

	public iGUITextarea ta;
	public iGUITextarea warn1;
	public iGUILabel warn2;
	public iGUILabel remainHP;
	public iGUILabel rank;
	public iGUILabel score;
	public iGUIButton affectBtn;
	public iGUIProgressBar hpBar;

	public iGUIImage raidResult;
	public iGUIImage bossImg;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnInit () {
		iGUIContainer container = this.gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref container);
		MainScript.FontReplace(this.gameObject);

		ta.value = Language.Get("raidDesc");
		ta.positionAndSize.width = LScr.Get(ta.positionAndSize.width);
		GUIContent content = new GUIContent(ta.value);
		// The height is measured at the already-scaled width so the wrapped description fits.
		ta.positionAndSize.height = ta.style.CalcHeight(content, ta.positionAndSize.width);

		warn1.value = Language.Get("raidDescWarn1");
		// The warning's vertical position differs slightly for "en"; its width is scaled
		// afterwards.
		if(Language.lang.Equals("en"))
		{
			warn1.setPositionAndSize(new Rect(0.5f, 0.826f, 0.84f , 0.12f));
		}
		else
		{
			warn1.setPositionAndSize(new Rect(0.5f, 0.829f, 0.84f , 0.12f));
		}
		warn1.positionAndSize.width = LScr.Get(warn1.positionAndSize.width);
		MainScript.SetFont( ref warn1.style, 12 );
		
		MainScript.SetFont(ref ta.style, 12);
	}

	void OnClick(object obj)
	{
		StateChange.getInst().setEnable(false);
		if ( UserInfoScript.bUpdateBuffs == true )
		{
			Packet pkt = new Packet(PacketType.CM_GETBUFFS);
			MainScript.net.SendData(pkt);
		}
		else
		{
			GameObject artifactPopup = GameObject.Find("ArtifactPopup");
			artifactPopup.GetComponent<ArtifactPopupScript>().Open();
		}
	}

	public void init()
	{
		long remain = UserInfoScript.RaidInfo.remainHP;

		hpBar.max = UserInfoScript.RaidInfo.maxHP;
		Debug.Log ( hpBar.max.ToString() + "/" + UserInfoScript.RaidInfo.maxHP.ToString() );
		if(Language.lang == "en")
		{
			this.remainHP.label.text = string.Format(Language.Get("Armys"),remain);
		}
		else
		{
			this.remainHP.label.text = string.Format(Language.Get("Armys"),remain);
		}

		this.rank.label.text = UserInfoScript.RaidInfo.rank.ToString();
		// The format groups thousands: 1234567 becomes "1,234,567".
		this.score.label.text = string.Format("{0:0,0}", UserInfoScript.RaidInfo.score);

		hpBar.value = UserInfoScript.RaidInfo.remainHP;
		// When the boss has no HP left, removing the fill texture leaves the bar empty.
		if( hpBar.value < 1 )
		{
			hpBar.fillStyle.normal.background = null;
		}

		// Only the last four digits of `monid` pick the image, and the "00" sets a minimum of two
		// digits: `monid` 20007 gives 7, which becomes "monster/monster_07".
		this.bossImg.image = (Texture2D)Resources.Load( (UserInfoScript.RaidInfo.monid % 10000).ToString( "monster/monster_00" ) );

		// State 3 shows "raid_success" and state 4 shows "raid_fail". States above 4 enable
		// `raidResult` without changing its image.
		if ( UserInfoScript.RaidInfo.state >= 3 )
		{
			if ( UserInfoScript.RaidInfo.state == 3 )
				this.raidResult.image = (Texture2D)Resources.Load( "raid_success" );
			else if ( UserInfoScript.RaidInfo.state == 4 )
				this.raidResult.image = (Texture2D)Resources.Load( "raid_fail" );

			raidResult.enabled = true;
		}
		else
		{
			raidResult.enabled = false;
		}
	}
}


/// <summary>
/// Serializable holder of label, image and button references, so Unity can show and store them in
/// the inspector when it is used as a field.
/// </summary>
[System.Serializable]
public class stUI {
	public iGUILabel rank;
	public iGUIImage element;	
	public iGUILabel name;
	public iGUILabel score;
	public iGUILabel ally;
	public iGUIButton btn;
	public iGUILabel posname;
}
