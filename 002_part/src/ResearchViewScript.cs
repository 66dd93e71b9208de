/*
 * Research screen listing four topics with their level and state. CreateList builds the rows
 * inside the scroll view once, guarded by bCreatedList, and initResearchList fills in the names
 * and states. Update then rewrites each row's state and colour every frame while the screen is
 * enabled. Each row's button is named btnResearch plus its index, and OnClick reads that index
 * back to open the detail view at that topic. szResearch is shared with ResearchDetailScript as
 * the language keys for the topics.
 */
using System;
using UnityEngine;
using iGUI;


public class ResearchViewScript : MonoBehaviour {

	public iGUIContainer con;
	public iGUIElement detailView;


	
	public iGUIButton tempBtn;
	public iGUIScrollView list;
	private bool bCreatedList;
		
	/// <summary>
	/// Highlight bar over the first row's button during the tutorial; ResearchDetailScript hides it
	/// once that tutorial step is done.
	/// </summary>
	public static iGUIProgressBar touch_research;
	
	/// <summary>
	/// One label per topic, created in CreateList. Update returns early until then, so it never
	/// touches them empty.
	/// </summary>
	private iGUILabel[] researchName = new iGUILabel[4];
	private iGUILabel[] researchProc = new iGUILabel[4];
	
	public iGUITextarea research_desc;
	public static string[] szEle = new string[]{"Fire","Water","Earth","Air"};
	/// <summary>
	/// The order matches the researchInfo indices and the button numbering, 0 to 3.
	/// </summary>
	public static string[] szResearch = new string[]{"Monsters","Exploring","Capturing","BlackMarket"};
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnInit() {
		iGUIContainer c = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref c);
		
		MainScript.FontReplace(gameObject);
	}
	
	void Update () {
		if(bCreatedList == false) return;
		if(GetComponent<iGUIContainer>().enabled == false) return;
		
		
		
		for(int i=0;i<4;i+=1) {
			// Green while research runs, orange when it is ready.
			if(UserInfoScript.researchInfo[i].GetRemainTime() > 0) {
				researchProc[i].label.text = Language.Get("Researching") + ". " + MainScript.makeTimeString(UserInfoScript.researchInfo[i].GetRemainTime());
				researchProc[i].style.normal.textColor = new Color(0.2509804f, 0.8666667f, 0.45490196f);
			} else {
				researchProc[i].label.text = Language.Get("Ready to research");
				researchProc[i].style.normal.textColor = new Color(1f, 0.32941177f, 0f);	
			}
		}
	}
	
	private void CreateList() {
		if(bCreatedList) return;
		
		iGUITextarea ta = list.addElement<iGUITextarea>();
		// Rects are given in base units and go through LScr.Get for scaling.
		ta.setPositionAndSize(LScr.Get(new Rect(5, 0, 310, 65)));
		// The description text takes its number from the property table entry at REARCH_DIAMOND.
		ta.value = string.Format(Language.Get("ResearchDesc"), UserInfoScript.PPT.prop[((int)PropertyIdx.REARCH_DIAMOND)]);
		ta.style.normal.background = CommonTexture.Get("paper_01");
		ta.style.font = null;
		ta.style.alignment = TextAnchor.MiddleCenter;
		ta.style.normal.textColor = new Color(0f, 0f, 0f);
		ta.labelWidth = 0;
		ta.readOnly = true;
		ta.layer = 1;
				
		for(int i=0;i<4;i+=1) {
			
			iGUIImage image = list.addElement<iGUIImage>();
			// Rows are 51 units apart, e.g. the image of row 2 starts at 69+102=171.
			image.setPositionAndSize(LScr.Get(new Rect(15, 69+i*51, 53, 38)));
			// Image names are 1-based, e.g. row 0 loads lab_01.
			image.image = (Texture2D)Resources.Load((i+1).ToString("lab_00"));
			image.layer = 1;
			
			researchName[i] = list.addElement<iGUILabel>();
			researchName[i].setPositionAndSize(LScr.Get(new Rect(80, 74+i*51, 80, 20)));
			researchName[i].layer = 1;
			researchName[i].style.font = null;
			researchName[i].style.normal.textColor = new Color(1f, 1f, 1f);
			
			researchProc[i] = list.addElement<iGUILabel>();
			researchProc[i].setPositionAndSize(LScr.Get(new Rect(80, 94+i*51, 80, 20)));
			researchProc[i].layer = 1;
			researchProc[i].style.font = null;
			researchProc[i].style.normal.textColor = new Color(1f, 0.32941177f, 0f);
					
			if(i < 4) {
				// The row background sits at layer 0, behind the picture, the labels and the
				// button at layer 1.
				image = list.addElement<iGUIImage>();
				image.setPositionAndSize(LScr.Get(new Rect(5, 62+i*51, 312, 51)));
				image.image = (Texture2D)Resources.Load("bg_list_2");
				image.layer = 0;
			}
			
			
			iGUIButton btn = list.addElement<iGUIButton>();
			btn.setPositionAndSize(LScr.Get(new Rect(250, 72+i*51, 56, 32)));
			btn.layer = 1;
			btn.style.normal.background = CommonTexture.Get("btn_s_off");
			btn.style.hover.background = btn.style.normal.background;
			btn.style.active.background = CommonTexture.Get("btn_s_on");
						
			btn.style.border.top = 0;
			btn.style.border.bottom = 0;
			btn.style.border.right = 0;
			btn.style.border.left = 0;
			
			btn.style.fixedHeight = 0;
			
			if(Language.lang.Equals("kr")) {
				btn.style.font = null;
				btn.label.text = Language.Get("Research");
			} else {
				btn.style.font = null;
				btn.label.text = Language.Get("Ready");
			}
			
			btn.style.normal.textColor = new Color(1f, 1f, 1f);
			// Copies the click handler from the template button, so every row goes through
			// OnClick.
			btn.onClick = tempBtn.onClick;
			// The custom numeric format appends the index, e.g. row 3 is named btnResearch3.
			btn.name = i.ToString("btnResearch0");
			if(TutorialScript.tutorial_complete == false && i == 0) { // 튜토 진행중엔 첫번째줄로만 
				// Layer 2 puts the bar above the button at layer 1.
				iGUIProgressBar pb = list.addElement<iGUIProgressBar>();
				pb.fillStyle.fixedHeight = 0;
				pb.emptyStyle.fixedHeight = 0;
				pb.value = 100;
				pb.setPositionAndSize(btn.positionAndSize);
				
				pb.fillStyle.normal.background = TutorialScript.on;
				pb.emptyStyle.normal.background = null;
				
				pb.layer = 2;
				touch_research = pb;
			}
		}

		// The content height is 315 scaled units, given as a ratio of the view's own height.
		list.areaHeight = (LScr.Get(315) / list.rect.height);
		list.scrollPosition.y = 0;
		list.refreshRect();

		bCreatedList = true;
		
	}
	
	public void initResearchList() {
		CreateList();
		
		for(int i=0;i<4;i+=1) {
			researchName[i].label.text = Language.Get(szResearch[i]);
			researchName[i].label.text += "  Lv " + UserInfoScript.researchInfo[i].lv;
			// The state comes from researchingState. Both branches set orange, and Update turns a
			// running row green on the next frame while the screen is enabled.
			if(UserInfoScript.researchingState[i] == 0) {
				researchProc[i].label.text = Language.Get("Ready to research");
				researchProc[i].style.normal.textColor = new Color(1f, 0.32941177f, 0f);
			} else {
				researchProc[i].label.text = Language.Get("Researching") + ". " + MainScript.makeTimeString(UserInfoScript.researchInfo[i].GetRemainTime());
				researchProc[i].style.normal.textColor = new Color(1f, 0.32941177f, 0f);
			}
		}
	}
	
	public void ResearchStarted() {
		
	}
		
	/// <summary>
	/// Rewrites the names and states after a research ends; the list itself is not rebuilt.
	/// </summary>
	public void ResearchEnded() {
		initResearchList();
	}
	
	
	public void OnClick(object obj) {
		string name = obj as string;
		
		Debug.Log("name : " + name);
		Debug.Log("TutorialScript.tutorial_complete : " + TutorialScript.tutorial_complete);
		// During the tutorial, only the first row opens.
		if(!TutorialScript.tutorial_complete && !name.Equals("btnResearch0"))
			return;
		
		// Drops the 11 characters of "btnResearch" and reads the rest as the topic index.
		int researchidx = MainScript.ToInt(name.Substring(11, name.Length-11));
		detailView.GetComponent<ResearchDetailScript>().SetSelResearch(researchidx);
		// The detail view is filled for the chosen topic before StateChange switches to it.
		StateChange.getInst().setNext(detailView.gameObject, false);
	}
}
