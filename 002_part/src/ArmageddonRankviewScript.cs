/*
 * Shows one nation's Armageddon ranking in a 20-row table. Static userinfo holds the rows and
 * static select_nation the chosen nation, both shared with other scripts. init shows only the
 * selected nation's button as on, then fills each row whose rank is positive and blanks the rest.
 * OnClick either requests a castle's info when a row button named idx plus a user index is
 * pressed, or switches nation and requests that nation's ranking.
 */
using UnityEngine;
using iGUI;

/// <summary>
/// One table row's widgets; init writes rank, name, score and position and renames btn so that
/// OnClick can recover the user index.
/// </summary>
[System.Serializable]
public class st_armarank_UI{
	public iGUILabel 	rank;
	public iGUILabel 	score;
	public iGUILabel	name;
	public iGUILabel	position;
	public iGUIButton	btn;
}

public class ArmageddonRankviewScript : MonoBehaviour
{
	/// <summary>
	/// 1-based: search button i stands for nation i+1.
	/// </summary>
	public static int select_nation = 1;

	public iGUIScrollView sv;
	/// <summary>
	/// Sized to match rank_count; entries left at default have armarank 0 and show as empty rows.
	/// </summary>
	public static stArmaUserInfo[]	userinfo = new stArmaUserInfo[20];

	/// <summary>
	/// Indexed directly by a row's position value, so positions must lie in 0 to 21.
	/// </summary>
	public static Color[] POSITION_GRADE_COLOR = new Color[]{
		new Color(0.68235296f,0.6f,0.5882353f),	// 1
		new Color(0.9137255f,0.79607844f,0.7882353f),	// 2
		new Color(0.9411765f,0.61960787f,0.5647059f),	// 3
		new Color(0.8666667f,0.6627451f,0.41960785f),	// 4
		new Color(0.7058824f,0.54509807f,0.10980392f),	// 5
		new Color(0.7529412f,0.4509804f,0.20784314f),	// 6
		new Color(0.8117647f,0.36862746f,0.043137256f),	// 7
		new Color(0.8901961f,0.6509804f,0.15686275f),	// 8
		new Color(0.61960787f,0.69411767f,0.000f),	// 9
		new Color(0.44313726f,0.76862746f,0.000f),	// 10
		new Color(0.05882353f,0.6666667f,0.3529412f),	// 11
		new Color(0.000f,0.57254905f,0.52156866f),	// 12
		new Color(0.000f,0.47058824f,1.000f),	// 13
		new Color(0.24313726f,0.63529414f,1.000f),	// 14
		new Color(0.08627451f,0.7058824f,0.68235296f),	// 15
		new Color(0.67058825f,0.24313726f,1.000f),	// 16
		new Color(0.7607843f,0.047058824f,0.8901961f),	// 17
		new Color(1.000f,0.32156864f,0.6745098f),	// 18
		new Color(1.000f,0.12941177f,0.41568628f),	// 19
		new Color(1.000f,0.000f,0.5176471f),	// 20
		new Color(1.000f,0.000f,0.000f),	// 21
		new Color(0.49411765f,1.000f,0.000f)		// 22
	};

	public iGUILabel label_title;

	public static stRank[] rank;

	public iGUILabel	labelRank;
	public iGUILabel	labelName;
	public iGUILabel	labelScore;
	public iGUILabel 	labelPosition;

	/// <summary>
	/// OnInit and init both walk this many entries of uitable, and init also of userinfo, so both
	/// arrays need at least 20 elements.
	/// </summary>
	private int rank_count = 20;
	public st_armarank_UI[] uitable;
	public iGUIButton[] btn_search_rank;

	void OnInit(){
		iGUIContainer container = this.gameObject.GetComponent<iGUIContainer>();
		LScr.scaling (ref container);

		labelRank.label.text	= Language.Get("Rank");
		labelName.label.text 	= Language.Get("Name");
		labelScore.label.text 	= Language.Get("Score");
		label_title.label.text = Language.Get("Armageddon_Ranking");
		labelPosition.label.text = Language.Get("Official");

		// Every container inside the scroll view has its width and height scaled by LScr.Get.
		iGUIContainer[] c = sv.GetComponentsInChildren<iGUIContainer> ();
		foreach (iGUIContainer a in c) {
			a.positionAndSize.width = LScr.Get (a.positionAndSize.width);
			a.positionAndSize.height = LScr.Get (a.positionAndSize.height);
			a.refreshRect ();
		}

		for(int i=0; i<rank_count; i++){
			uitable[i].rank.label.text = string.Empty;
			uitable[i].name.label.text = string.Empty;
			uitable[i].score.label.text = string.Empty;
			uitable[i].position.label.text = string.Empty;
		}
		MainScript.FontReplaceNotTrans(this.gameObject);
	}

	public void init() {

		for(int i=0; i<btn_search_rank.Length; i++){
			if(i+1 == select_nation){
				// The number fills the 00 placeholders; for example, nation 2 in Korean gives
				// elemental_02 when selected and elemental_02_off when not.
				if(Language.lang != "kr")
					btn_search_rank[i].style.normal.background = Resources.Load ( (i+1).ToString("elemental_00_"+Language.lang) ) as Texture2D;
				else
					btn_search_rank[i].style.normal.background = Resources.Load ( (i+1).ToString("elemental_00") ) as Texture2D;
			}else{
				if(Language.lang != "kr")
					btn_search_rank[i].style.normal.background = Resources.Load ( (i+1).ToString("elemental_00_off_"+Language.lang) ) as Texture2D;
				else
					btn_search_rank[i].style.normal.background = Resources.Load ( (i+1).ToString("elemental_00_off") ) as Texture2D;
			}
		}

		for(int i=0; i<rank_count; i++){
			uitable[i].rank.style.alignment = TextAnchor.MiddleCenter;
			// Set for every row, but filled rows then replace the score rect with their own below.
			uitable[i].score.positionAndSize.x = 0.8f;
			uitable[i].score.refreshRect ();
			uitable[i].score.style.alignment = TextAnchor.MiddleLeft;
			if(userinfo[i].armarank > 0){
				uitable[i].rank.label.text 		= userinfo[i].armarank.ToString();
				uitable[i].name.label.text 		= userinfo[i].name;
				uitable[i].score.label.text 	= userinfo[i].armascore.ToString();
				uitable[i].position.label.text 	= Language.Get("Pos"+userinfo[i].position.ToString());
				uitable[i].position.labelColor  = POSITION_GRADE_COLOR[userinfo[i].position];
				// The user index is encoded into the button name; OnClick strips the three-letter
				// prefix to get it back, so idx1234 becomes 1234.
				uitable[i].btn.name = "idx"+userinfo[i].useridx.ToString();

				uitable[i].rank.setPositionAndSize(new Rect(0.01f, 0f, 0.2f, 1));
				uitable[i].name.setPositionAndSize(new Rect(0.7f, 0f, 0.28f, 1));
				uitable[i].score.setPositionAndSize(new Rect(1.2f, 0f, 0.2f, 1));
				uitable[i].position.setPositionAndSize(new Rect(0.27f, 0f, 0.2f, 1));
				// The button shares the name label's rect, so a click on a name hits that row's
				// button.
				uitable[i].btn.setPositionAndSize(new Rect(0.7f, 0f, 0.28f, 1));

				// The fonts are cleared here, and FontReplace then runs over the whole object at
				// the end of init.
				uitable[i].rank.style.font		= null;
				uitable[i].name.style.font		= null;
				uitable[i].score.style.font		= null;
				uitable[i].position.style.font	= null;
				uitable[i].btn.style.font		= null;
			}else{
				uitable[i].rank.label.text = string.Empty;
				uitable[i].name.label.text = string.Empty;
				uitable[i].score.label.text = string.Empty;
				uitable[i].position.label.text = string.Empty;
			}
		}
		MainScript.FontReplace(this.gameObject);
	}

	public void OnClick (object obj) {
		string action = (string)obj;
		if(action.Contains("idx")){
			// Only a positive parsed index sends a castle info request, and it is written as a
			// long.
			int idx = MainScript.ToInt(action.Substring(3, action.Length-3));
			if(idx>0){
				Packet packet = new Packet(PacketType.CM_GETCASTLEINFO);
				packet.WriteLong(idx);
				MainScript.net.SendData(packet);
			}
		}else{
			// This branch updates select_nation and sends the request; it does not mark the
			// network busy or repaint the buttons.
			for(int i=0; i<btn_search_rank.Length; i++){
				if(action.Equals(btn_search_rank[i].name)){
					select_nation = i+1;
					//랭킹
					Packet packet = new Packet(PacketType.CM_GETARMARANK);
					packet.WriteInt(i+1);
					MainScript.net.SendData(packet);
				}
			}
		}
	}
}
