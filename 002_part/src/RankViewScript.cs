/*
 * Shows one page of the ranking list, up to 20 rows, and asks the server for other pages. The next
 * and previous buttons, the go button and the Enter key in the page field each send CM_RANKING
 * with a 1-based page number. init takes the current and last page numbers and reads the static
 * rank array, so that array must be filled before it runs. Clicking a row's name button sends
 * CM_GETCASTLEINFO for that row's user. OnInit scales the layout, and font_reset reapplies the
 * font after each refill.
 */
using System;
using UnityEngine;
using System.Linq;
using iGUI;

/// <summary>
/// What CM_RANKING asks for besides a page number (pages start at 1): the page holding the player's own rank.
/// </summary>
public enum RankingType
{
	eRANKING_USER = 0,
}

public class RankViewScript : MonoBehaviour
{
	/// <summary>
	/// Number of row widgets that init fills or clears, so uitable needs at least this many
	/// entries.
	/// </summary>
	const int MAXCOUNT_PER_PAGE = 20;
	public iGUIScrollView sv;
	public iGUINumberField pagesel;
	
	public iGUIButton nextPage;
	public iGUIButton prevPage;
	public iGUILabel maxPage;
	public iGUIButton goBtn;
	
	/// <summary>
	/// Entries for the page on screen, shared statically; init and OnClick both index it by row
	/// number.
	/// </summary>
	public static stRank[] rank;
	
	
	public iGUILabel labelRank;
	public iGUILabel labelClass;
	public iGUILabel labelName;
	public iGUILabel labelScore;
	public iGUILabel labelAlliance;
	
	/// <summary>
	/// Indexed directly by an entry's posidx, so only values 0 to 21 have a colour; the same posidx
	/// also picks the "Pos" language key for the title text.
	/// </summary>
	public static Color[] POSITION_GRADE_COLOR = new Color[]{
																new Color(0.68235296f, 0.6f, 0.5882353f), 
																new Color(0.9137255f, 0.79607844f, 0.7882353f), 
																new Color(0.9411765f, 0.61960787f, 0.5647059f), 
																new Color(0.8666667f, 0.6627451f, 0.41960785f), 
																new Color(0.7058824f, 0.54509807f, 0.10980392f), 
																new Color(0.7529412f, 0.4509804f, 0.20784314f), 
																new Color(0.8117647f, 0.36862746f, 0.043137256f), 
																new Color(0.8901961f, 0.6509804f, 0.15686275f), 
																new Color(0.61960787f, 0.69411767f, 0.0f), 
																new Color(0.44313726f, 0.76862746f, 0.0f), 
																new Color(0.05882353f, 0.6666667f, 0.3529412f),
																new Color(0.0f, 0.57254905f, 0.52156866f), 
																new Color(0.0f, 0.47058824f, 1.0f), 
																new Color(0.24313726f, 0.63529414f, 1.0f),
																new Color(0.08627451f, 0.7058824f, 0.68235296f), 
																new Color(0.67058825f, 0.24313726f, 1.0f), 
																new Color(0.7607843f, 0.047058824f, 0.8901961f), 
																new Color(1.0f, 0.32156864f, 0.6745098f), 
																new Color(1.0f, 0.12941177f, 0.41568628f), 
																new Color(1.0f, 0.0f, 0.5176471f), 
																new Color(1.0f, 0.0f, 0.0f), 
																new Color(0.49411765f, 1.0f, 0.0f)
															};

	//UI 요소 담는 클래스
	[System.Serializable] 
	public class stUI {
		public iGUILabel 	rank;
		public iGUIImage 	element;
		public iGUILabel 	name;
		public iGUILabel 	score;
		public iGUILabel 	ally;
		
		public iGUILabel 	posname;
		public iGUIButton	btn;
	};
	/// <summary>
	/// Row widgets in display order; row i shows rank[i].
	/// </summary>
	public stUI[] 			uitable;
	
	
	/// <summary>
	/// Page numbers start at 1, and both values change only through init.
	/// </summary>
	int curpage;
	int maxpage;
	
	/// <summary>
	/// Scales the root container, then each container inside the scroll view through LScr.Get on
	/// width and height, refreshing each one so its new rect takes effect.
	/// </summary>
	void OnInit() {
		iGUIContainer container = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref container);

		labelRank.label.text = Language.Get("Rank");
		labelClass.label.text = Language.Get("Class");
		labelName.label.text = Language.Get("Name");
		labelScore.label.text = Language.Get("Score");
		labelAlliance.label.text = Language.Get("Alliance");
		
		
		
		iGUIContainer[] c = sv.GetComponentsInChildren<iGUIContainer>();
		foreach(iGUIContainer a in c) {
			a.positionAndSize.width = LScr.Get(a.positionAndSize.width);
			a.positionAndSize.height = LScr.Get(a.positionAndSize.height);
			a.refreshRect();
		}
		
		font_reset();
	}
	
	/// <summary>
	/// obj is the clicked element's name. The page buttons send a request only when a further page
	/// exists, so next on the last page or previous on page 1 sends nothing.
	/// </summary>
	void OnClick(object obj) {
		string name = (string)obj;
		if(name.Equals(goBtn.name)) {
			OnEnterKey(obj);
		} else if(name.Equals(nextPage.name)) {
			if(curpage < maxpage) {
				Packet pk = new Packet(PacketType.CM_RANKING);
				pk.WriteInt(curpage+1);
				MainScript.net.SendData(pk);
			}
		} else if(name.Equals(prevPage.name)) {
			if(curpage > 1) {
				Packet pk = new Packet(PacketType.CM_RANKING);
				pk.WriteInt(curpage-1);
				MainScript.net.SendData(pk);
			}
		} else {
			// Any other name is a row button: the first three characters are dropped and the rest
			// is read as the row index into rank.
			int no = MainScript.ToInt(name.Substring(3 ,name.Length -3));
			
			// Guards against a row beyond the entries of a short last page.
			if(rank.Length > no) {
				Packet pk = new Packet(PacketType.CM_GETCASTLEINFO);
				pk.WriteLong(rank[no].useridx);
				MainScript.net.SendData(pk);
			}
		}
	}
	
	void OnValueChange() {
	}
	
	void OnEnterKey(object obj) {
		// Clamps the typed page into 1..maxpage before sending, e.g. 0 becomes 1, and 50 with 12
		// pages becomes 12.
		pagesel.value = Math.Max(1 ,Math.Min(maxpage ,pagesel.value));
		
		Packet pk = new Packet(PacketType.CM_RANKING);
		pk.WriteInt((int)pagesel.value);
		MainScript.net.SendData(pk);
	}
	
	/// <summary>
	/// Fills the 20 rows from rank and clears the rows past its end; if rank holds more than 20
	/// entries, only the first 20 are shown.
	/// </summary>
	public void init(int cur_page ,int max_page) {
		curpage = cur_page;		maxpage = max_page;
		
		pagesel.value = curpage;
		maxPage.label.text = "/ "+maxpage;
		
		
		for(int i = 0; i < MAXCOUNT_PER_PAGE; i++) {
			if(i < rank.Length) {
				uitable[i].rank.label.text = rank[i].rank.ToString();
				
				uitable[i].element.image = null;
				// The "kr" language uses the plain texture name; other languages add "_" and the
				// language code, e.g. element 2 with "en" gives thumb_elemental_txt_2_en.
				if(Language.lang == "kr") {
					uitable[i].element.image = CommonTexture.Get("thumb_elemental_txt_" + rank[i].elemental);
				} else {
					uitable[i].element.image = CommonTexture.Get("thumb_elemental_txt_" + rank[i].elemental + "_" + Language.lang);
				}
				uitable[i].name.label.text = rank[i].name;
				uitable[i].score.label.text = rank[i].score.ToString();
				uitable[i].ally.label.text = rank[i].alliance.ToString();
				
				uitable[i].posname.label.text = Language.Get("Pos" + rank[i].posidx.ToString());
				uitable[i].posname.labelColor = POSITION_GRADE_COLOR[rank[i].posidx];
				
				// Puts the row's button over its name label, so clicking the name reaches the row
				// branch of OnClick.
				uitable[i].btn.setPositionAndSize(uitable[i].name.positionAndSize);
				Debug.Log("rank[i].rank : " + rank[i].rank);
				Debug.Log("rank[i].name : " + rank[i].name);
				Debug.Log("rank[i].posidx : " + rank[i].posidx);
			} else {
				uitable[i].rank.label.text = string.Empty;
				uitable[i].element.image = null;
				uitable[i].name.label.text = string.Empty;
				uitable[i].score.label.text = string.Empty;
				uitable[i].ally.label.text = string.Empty;
				uitable[i].posname.label.text = string.Empty;
			}
		}
		
		// Scrolls back to the top so that a new page opens at its first row.
		sv.scrollPosition.y = 0;
		sv.refreshRect();
		
		font_reset();
	}
	
	/// <summary>
	/// Gives every label, textarea, button and number field under this object the shared font at
	/// size 13. Labels and textareas include inactive children; buttons and number fields include
	/// only active ones.
	/// </summary>
	void font_reset() {
		
		float fScale = LScr.Scale();
		bool mode3x = fScale > 1f;
		

		iGUIPanel panel0 = gameObject.GetComponent<iGUIPanel>();
		if(panel0 != null) {
			panel0.style.font = null;
			MainScript.SetFont(ref panel0.style, 13);
		}
		
		
		iGUILabel[] labels = gameObject.GetComponentsInChildren<iGUILabel>(true);
		for(int i = 0;i < labels.Length; ++i){
			labels[i].style.font = null;
			MainScript.SetFont(ref labels[i].style, 13);
		}
		
		iGUITextarea[] textareas = gameObject.GetComponentsInChildren<iGUITextarea>(true);
		for(int i = 0;i < textareas.Length; ++i){
			textareas[i].style.font = null;
			MainScript.SetFont(ref textareas[i].style, 13);
		}

		
		iGUIButton[] btns = gameObject.GetComponentsInChildren<iGUIButton>();
		for(int i = 0;i < btns.Length; ++i){
			btns[i].style.font = null;
			MainScript.SetFont(ref btns[i].style, 13);
		}
		
		iGUINumberField[] textfields = gameObject.GetComponentsInChildren<iGUINumberField>();
		for(int i = 0;i < textfields.Length; ++i){
			textfields[i].style.font = null;
			MainScript.SetFont(ref textfields[i].style, 13);
		}
		
	}
}
