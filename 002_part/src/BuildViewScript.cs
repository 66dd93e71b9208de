/*
 * Shows twelve fixed building slots, each with a Build button. The rows are created once, and each
 * row's title, ownership, income and cost labels are kept so later refreshes only rewrite text.
 * OnInit and init both call CreateList, whose bCreate guard turns later calls into no-ops. init
 * then runs updateBuildingInfo for each slot using UserInfoScript.buildInfo and the DBLocal
 * building definition. Build buttons share mineBtn's click handler and are named build_N; OnClick
 * parses N, looks up that slot's building and sends CM_STARTBUILDING.
 */
using UnityEngine;

using iGUI;

public class BuildViewScript : MonoBehaviour {

	/// <summary>
	/// Sets the row count: it sizes the four label arrays and bounds every loop, so
	/// UserInfoScript.buildInfo needs at least 12 entries.
	/// </summary>
	public static readonly int MAX_BUILDING = 12;
	public iGUIButton mineBtn;
	public iGUIScrollView list;
	
	/// <summary>
	/// Ensures the rows are built once, so repeated init calls only refresh text.
	/// </summary>
	private bool bCreate = false;
	/// <summary>
	/// Per-row label references that makeItem fills and updateBuildingInfo rewrites.
	/// </summary>
	private iGUILabel[] lbltitle = new iGUILabel[MAX_BUILDING], lblcost = new iGUILabel[MAX_BUILDING], lbltime = new iGUILabel[MAX_BUILDING], lblbuildcost = new iGUILabel[MAX_BUILDING];
	public static iGUIProgressBar touch_build;

	void OnInit()
	{
		iGUIContainer root = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref root);
		MainScript.FontReplace(gameObject);
		CreateList();
	}

	public void OnClick(object obj)
	{
		string strObj = (string)obj;
		// While the tutorial is incomplete, only build_0 passes. The index follows the
		// six-character build_ prefix, so build_7 gives 7.
		if(!TutorialScript.tutorial_complete && !strObj.Equals("build_0")) return;

		int idx = MainScript.ToInt(strObj.Substring(6, strObj.Length - 6));
		// The building definition comes from the slot's category and kind, and the definition's
		// values are what the start request sends.
		DBBuilding building = DBLocal.Build(UserInfoScript.buildInfo[idx].category, UserInfoScript.buildInfo[idx].kind);

		Packet outdata = new Packet(PacketType.CM_STARTBUILDING);
		outdata.WriteInt(building.category);
		outdata.WriteInt(building.kind);
		MainScript.net.SendData(outdata);

		// At tutorial step 0, pressing the first row finishes the step and reopens the popup for
		// the current step.
		if(!TutorialScript.tutorial_complete && idx == 0
		   && TutorialPopupScript.tutorial_step == 0)
		{
			GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().tutorial_step_finish = true;
			GameObject.Find("Tutorial_popup").GetComponent<TutorialPopupScript>().Open(TutorialPopupScript.tutorial_step);
		}
	}

	private void CreateList()
	{
		if(bCreate) return;

		iGUITextarea nameText = list.addElement<iGUITextarea>();
		nameText.setPositionAndSize(LScr.Get(new Rect(5, 0, 310, 65)));
		nameText.value = string.Format(Language.Get("BuildDesc"), UserInfoScript.GetProperty(PropertyIdx.BUILD_AP));
		nameText.style.normal.background = CommonTexture.Get("paper_01");
		nameText.style.font = null;
		nameText.style.alignment = TextAnchor.MiddleCenter; //center alignment
		nameText.style.normal.textColor = new Color(0,0,0); //draw text black
		nameText.labelWidth = 0;
		nameText.readOnly = true;
		nameText.layer = 1;

		for(int i = 0 ; i < MAX_BUILDING ; i ++) 
		{
			makeItem(i);
		}
		// Height is computed for MAX_BUILDING rows plus the header, and scrolling is reset to the
		// top.
		list.areaHeight = LScr.Get(70 + 74 * MAX_BUILDING);
		list.scrollPosition.y = 0;
		list.refreshRect();

		bCreate = true;
	}

	/// <summary>
	/// Income per building, indexed by (category - 1) * 6 + (kind - 1). Each run of three entries
	/// shares one type name in updateBuildingInfo.
	/// </summary>
	public static int[] Incomes = {200, 400, 1000, 100, 300, 1200, 1, 3, 12, 2, 4, 10};
	/// <summary>
	/// Builds the rows if needed and then refreshes every slot, so updateBuildingInfo always has
	/// labels to write into.
	/// </summary>
	public void init()
	{
		// create list...
		CreateList();

		// update infomations...
		for(int i = 0 ; i < MAX_BUILDING ; i ++) updateBuildingInfo(i);
	}
	public void updateBuildingInfo(int i)
	{
		string[] types = new string[]{"Gold", "Nuke", "ATK", "DEF"};


		stBuildingInfo item = UserInfoScript.buildInfo[i];
		DBBuilding building = DBLocal.Build(item.category, item.kind);

		// Example: category 2, kind 3 gives 6 + 2 = 8, so the income shown is Incomes[8] = 12 and
		// the type is types[8 / 3] = ATK.
		int realIdx = (item.category - 1) * 6 + (item.kind - 1);


		lbltitle[i].label.text = Language.Get(building.name);
		// Category 0 shows a dash for ownership and Max in place of a cost.
		if(building.category == 0)
		{
			lblcost[i].label.text = "-";
			lbltime[i].label.text = "+" + Incomes[realIdx] + " " + Language.Get(types[realIdx/3]);
			lblbuildcost[i].label.text = "Max";
		}
		else
		{
			// Category 3 returns before writing ownership, income or cost, leaving those labels as
			// they were.
			if(building.category == 3) return;

			lblcost[i].label.text = Language.Get("Own") + " " + item.count;
			lbltime[i].label.text = "+" + Incomes[realIdx] + " " + Language.Get(types[realIdx/3]);
			// Costs above 10,000,000 are shown in millions, e.g. 25,000,000 shows as 25 plus the
			// localized Mil. suffix.
			if(item.cost > 10000000)
				lblbuildcost[i].label.text = (item.cost / 1000000).ToString() + " " + Language.Get("Mil.");
			else
				lblbuildcost[i].label.text = item.cost.ToString();
		}
	}

	/// <summary>
	/// Rows are 67 units tall starting at y 62, so row 3 sits at 263. Each row has a background, an
	/// icon, the four tracked labels, a gold icon and a Build button.
	/// </summary>
	private void makeItem(int i)
	{
		Color[] Type = {
			new Color( 1, 166f/255f, 0),
			new Color( 213f/255f, 78f/255f, 1), // Nuclearton
			new Color( 236f/255f, 63f/255f, 63f/255f),
			new Color(1, 233f/255f, 32f/255f) };

		// Maps a row index to an icon number: rows 0..3 take 1, 4, 7, 10, rows 4..7 take 2, 5, 8,
		// 11, and so on. Format build_00 turns 4 into build_04.
		int[] buttonID_inv2 = {1,4,7,10,2,5,8,11,3,6,9,12};
		
		iGUIContainer item_row = list.addElement<iGUIContainer>();
		item_row.setPositionAndSize(LScr.Get(new Rect(0, 62 + i * 67, 312, 67)));
		
		iGUIImage img;
		img = item_row.addElement<iGUIImage>();
		img.setPositionAndSize(LScr.Get(new Rect(5, 0, 312, 67)));
		img.image = CommonTexture.Get("bg_list_2");
		img.layer = 1;
			
		img = item_row.addElement<iGUIImage>();
		img.setPositionAndSize(LScr.Get(new Rect(12, 7f, 53, 54)));
		img.image = CommonTexture.Get(buttonID_inv2[i].ToString("build_00"));
		img.layer = 2;

		lbltitle[i] = item_row.addElement<iGUILabel>();
		lbltitle[i].setPositionAndSize(LScr.Get(new Rect(75, 13, 50, 20)));
		lbltitle[i].label.text = "";
		lbltitle[i].style.font = null;
		lbltitle[i].layer = 1;

		lblcost[i] = item_row.addElement<iGUILabel>();
		lblcost[i].setPositionAndSize(LScr.Get(new Rect(75, 28, 50, 20)));
		lblcost[i].label.text = "Own";
		lblcost[i].style.font = null;
		lblcost[i].style.normal.textColor = new Color(252f/255f, 188f/255f, 54f/255f);
		lblcost[i].layer = 1;

		lbltime[i] = item_row.addElement<iGUILabel>();
		// English uses a different income label position and a wider Build button.
		if(Language.lang == "en")
		{
			lbltime[i].setPositionAndSize(LScr.Get(new Rect(125, 25, 125, 20)));
		}
		else
		{
			lbltime[i].setPositionAndSize(LScr.Get(new Rect(105, 10, 125, 20)));
		}
		lbltime[i].label.text = "income";
		lbltime[i].style.font = null;
		lbltime[i].style.normal.textColor = new Color(199f/255f, 178f/255f, 153f/255f);
		lbltime[i].style.alignment = TextAnchor.MiddleCenter;
		lbltime[i].backgroundColor = new Color(0, 0, 0);
		lbltime[i].layer = 4;

		img = item_row.addElement<iGUIImage>();
		img.setPositionAndSize(LScr.Get(new Rect(75, 40, 21, 20)));
		img.image = (Texture2D)Resources.Load("icon_gold");
		img.scaleMode = ScaleMode.ScaleToFit;
		img.layer = 1;

		lblbuildcost[i] = item_row.addElement<iGUILabel>();
		lblbuildcost[i].setPositionAndSize(LScr.Get(new Rect(100, 43, 50, 20)));
		lblbuildcost[i].label.text = "cost";
		lblbuildcost[i].style.font = null;
		lblbuildcost[i].style.normal.textColor = new Color(1f, 84f/255f, 0f);
		lblbuildcost[i].layer = 1;
		
		iGUIButton btn = item_row.addElement<iGUIButton>();
		if(Language.lang == "en")
		{
			btn.setPositionAndSize(LScr.Get(new Rect(240, 18, 66, 32)));
		}
		else
		{
			btn.setPositionAndSize(LScr.Get(new Rect(250, 18, 56, 32)));
		}
		btn.label.text = Language.Get("Build");
		btn.style.normal.background = CommonTexture.Get("btn_s_off");
		btn.style.hover.background = btn.style.normal.background;
		btn.style.active.background = CommonTexture.Get("btn_s_on");
		btn.style.font = null;
		btn.style.fixedHeight = 0;
		btn.style.border.top = 0; btn.style.border.bottom = 0; btn.style.border.right = 0; btn.style.border.left = 0; 
		// Shares mineBtn's click handler; the build_N name is what OnClick parses.
		btn.onClick = mineBtn.onClick;
		btn.name = i.ToString("build_0");
		btn.layer = 1;
		
		// touch...
		if(!TutorialScript.tutorial_complete && i == 0)
		{
			// Whenever the tutorial is incomplete, the first row gets a full highlight bar over
			// its Build button, whatever the step.
			iGUIProgressBar progressBar = item_row.addElement<iGUIProgressBar>();
			progressBar.fillStyle.fixedHeight = 0;
			progressBar.emptyStyle.fixedHeight = 0;
			progressBar.value = 100;
			progressBar.setPositionAndSize(btn.positionAndSize);
			progressBar.fillStyle.normal.background = TutorialScript.on;
			progressBar.emptyStyle.normal.background = null;
			progressBar.layer = 2;
			
			touch_build = progressBar;
		}
	}
}
