/*
 * Guides the player through the tutorial by highlighting, each frame, the button to press for the
 * current step. Start creates any missing player-pref keys and activates the popup unless the
 * tutorial is complete. Update blinks two touch boxes and, while StateChange is enabled (the popup
 * is closed), tutorial_check moves them onto the right button for the view on screen. Steps 4, 8
 * and 10 reopen the popup with tutorial_step_finish set, and closing it advances
 * TutorialPopupScript.tutorial_step. Step 10 also marks the whole tutorial complete and saves it.
 * isChange, on and off are static, so boxes owned by other views blink in the same phase.
 */
using UnityEngine;
using iGUI;

public class TutorialScript : MonoBehaviour {
	
	public iGUIRoot root;
	public MainScript main;
	public TutorialPopupScript tpopup;
	
	public float m_frame;
	/// <summary>
	/// Blink phase flipped by time_check; other scripts read it to blink their own touch boxes in
	/// step.
	/// </summary>
	public static bool isChange;
	
	public iGUIContainer touch_box_con;
	public iGUIProgressBar touchbox_mid;
	public iGUIProgressBar touchbox_bottom;
	
	/// <summary>
	/// The button the highlight currently points at; step 7 clears it once the battle view is open.
	/// </summary>
	public static iGUIButton able_button;
	
	// explore
	public iGUIButton explore_map8;
	public iGUIButton explore_start;
	public iGUIButton explore_complete;
	// market
	public iGUIButton Market_refresh_btn;
	// crystal
	public iGUIButton igui_charge_btn;
	
	public iGUIButton collect_btn;
	public iGUIButton research_start_btn;
	public iGUIButton army_draft_btn;
	public iGUIButton army_lv1_btn;
	public iGUIButton draft_btn;
	public iGUIButton item_use_btn;
	public iGUIButton depend_more_btn;
	public iGUIButton recommand_close_btn;
	
	/// <summary>
	/// Static so other scripts can check it; once it is true, Update does no tutorial work at all.
	/// </summary>
	public static bool tutorial_complete = false;

	public iGUIElement recommand_ally_con;
	
	public static Texture2D on;
	public static Texture2D off;
	// Use this for initialization
	void Start () { 
	
		// Missing keys are created as 0 so the GetInt calls below always read a defined starting
		// value.
		if(!PlayerPrefs.HasKey("Tutorial_complete"))
		{
			PlayerPrefs.SetInt("Tutorial_complete", 0);
			PlayerPrefs.Save();
		}
	
		if(!PlayerPrefs.HasKey("Tutorial_step"))
		{
			PlayerPrefs.SetInt("Tutorial_step", 0);
			PlayerPrefs.Save();
		}
	
		tutorial_complete = PlayerPrefs.GetInt("Tutorial_complete") > 0 ? true : false;
		
		on = (Texture2D)Resources.Load("16x16_1");
		off = (Texture2D)Resources.Load("16x16_2");
		
		root = GameObject.Find ("iGUI Root").GetComponent<iGUIRoot>();
		main = root.GetComponent<MainScript>();
		
		// The popup is only activated for an unfinished tutorial; a completed one never shows it.
		if(!tutorial_complete)
			tpopup.gameObject.SetActiveRecursively(true);
	}
	
	// Update is called once per frame
	void Update () {
		if(!tutorial_complete)
		{
			touch_box_con.setEnabled(true);
			time_check();
			
			// Open disables StateChange, so these checks pause while the popup is up; this also
			// keeps the finishing branches from reopening the popup on every frame.
			if(StateChange.getInst().isEnabled())
				tutorial_check();
		}
	}
	
	void time_check()
	{
		m_frame += Time.deltaTime;
		
		// Swaps once more than 0.2 s has built up, so each phase lasts a little over 0.2 s;
		// resetting to 0 drops the overshoot.
		if(m_frame > 0.2f)
		{
			isChange = !isChange;
			m_frame = 0f;
		}
		
		touchbox_mid.fillStyle.normal.background = isChange ? on : off;
		touchbox_bottom.fillStyle.normal.background = isChange ? on : off;
		
	}
	
	 void setpos_touchbox(iGUIProgressBar t, iGUIButton ibtn)
	{
		// Places the bar exactly over the button by copying its position and size.
		t.setPositionAndSize(new Rect(ibtn.positionAndSize.x, ibtn.positionAndSize.y, ibtn.positionAndSize.width, ibtn.positionAndSize.height));
	}
	
	
	void tutorial_check()
	{
		
		// Each case handles one step. Away from the needed screen, the bottom box marks the
		// navigation button. On the home view, the mid box marks the feature button. Inside the
		// feature view, the action button or a touch box owned by that view is highlighted.
		switch(TutorialPopupScript.tutorial_step)
		{
		case 0:
				// 현재window가 홈이 아니고 btn 사용에 영향을 주는 위치일때만
				if(!main.HomeView.enabled && !main.BuildView.enabled)
				{
					touchbox_mid.setEnabled(false);
					touchbox_bottom.setEnabled(true);
					touchbox_bottom.setPositionAndSize(main.HomeBtn.positionAndSize);
					able_button = main.HomeBtn;
				}
				// 만약 홈창 들어오면 홈창이라고 알려준다.
				else if(main.HomeView.enabled)
				{
					touchbox_bottom.setEnabled(false);
					touchbox_mid.setEnabled(true);
					touchbox_mid.setPositionAndSize(main.BuildBtn.positionAndSize);
					able_button = main.BuildBtn;
				}
				else if(main.BuildView.enabled)
				{
				 	touchbox_bottom.setEnabled(false);
					touchbox_mid.setEnabled(false);
					
					// The build view has its own touch box; only its blink texture is driven from
					// here.
					BuildViewScript.touch_build.fillStyle.normal.background = isChange ? on : off;
				}
				break;
		case 1:
				// Hides the build view's box left over from step 0, if one was set.
				if(BuildViewScript.touch_build != null)
					BuildViewScript.touch_build.enabled = false;
				if(!main.InfoView.enabled)
				{
					touchbox_bottom.setEnabled(true);
					touchbox_bottom.setPositionAndSize(main.InfoBtn.positionAndSize);
					able_button = main.InfoBtn;
				}
				else if(main.InfoView.enabled)
				{
					touchbox_bottom.setEnabled(false);
					touchbox_mid.setEnabled(true);
					touchbox_mid.setPositionAndSize(collect_btn.positionAndSize);
					able_button = collect_btn;
				}
				break;
		case 2:
				// 현재window가 홈이 아니고 btn 사용에 영향을 주는 위치일때만
				if(!main.HomeView.enabled && !main.ResearchView.enabled && !main.ResearchDetail.enabled)
				{
					touchbox_mid.setEnabled(false);
					touchbox_bottom.setEnabled(true);
					touchbox_bottom.setPositionAndSize(main.HomeBtn.positionAndSize);
					able_button = main.HomeBtn;
				}
				// 만약 홈창 들어오면 홈창이라고 알려준다.
				else if(main.HomeView.enabled)
				{
					touchbox_bottom.setEnabled(false);
					touchbox_mid.setEnabled(true);
					touchbox_mid.setPositionAndSize(main.ResBtn.positionAndSize);
					able_button = main.ResBtn;
				}
				else if(main.ResearchView.enabled)
				{
				 	touchbox_mid.setEnabled(false);
					ResearchViewScript.touch_research.fillStyle.normal.background = isChange ? on : off;
				}
				else if(main.ResearchDetail.enabled)
				{
					// In the research detail view the box moves to the start button, while
					// able_button keeps its earlier value.
					touchbox_mid.setEnabled(true);
					touchbox_mid.setPositionAndSize(research_start_btn.positionAndSize);
				}
			break;
		case 3:
				// 현재window가 홈이 아니고 btn 사용에 영향을 주는 위치일때만
				if(!main.HomeView.enabled && !main.ArmyView.enabled && !main.ArmyDetail.enabled)
				{
					touchbox_mid.setEnabled(false);
					touchbox_bottom.setEnabled(true);
					touchbox_bottom.setPositionAndSize(main.HomeBtn.positionAndSize);
					able_button = main.HomeBtn;
				}
				// 만약 홈창 들어오면 홈창이라고 알려준다.
				else if(main.HomeView.enabled)
				{
					touchbox_bottom.setEnabled(false);
					touchbox_mid.setEnabled(true);
					touchbox_mid.setPositionAndSize(main.ArmyBtn.positionAndSize);
					able_button = main.ArmyBtn;
				}
				else if(main.ArmyView.enabled)
				{
					// Two sub-stages: first the draft button, then the level-1 unit, marked
					// through the army view's own box.
					if(army_draft_btn.enabled)
						touchbox_mid.setPositionAndSize(army_draft_btn.positionAndSize);
					else
					{
						touchbox_mid.setEnabled(false);
						ArmyViewScript.touchbox_draft.setPositionAndSize(army_lv1_btn.positionAndSize);
						ArmyViewScript.touchbox_draft.fillStyle.normal.background = isChange ? on : off;
					}
				}
				break;
		case 4:
				if(!main.MarketView.enabled)
				{
					touchbox_bottom.setEnabled(true);
					touchbox_bottom.setPositionAndSize(main.MarketBtn.positionAndSize);
					able_button = main.MarketBtn;
				}
				else 
				{
					// Runs once, because Open disables StateChange; closing the popup then calls
					// next_step, which moves to step 5.
					tpopup.tutorial_step_finish = true;
					tpopup.Open(TutorialPopupScript.tutorial_step);
				}
				break;
		case 5:
				if(!main.MarketView.enabled)
				{
					touchbox_mid.setEnabled(false);
					touchbox_bottom.setEnabled(true);
					touchbox_bottom.setPositionAndSize(main.MarketBtn.positionAndSize);
				}
				else
				{
					touchbox_bottom.setEnabled(false);
					touchbox_mid.setEnabled(true);
					touchbox_mid.setPositionAndSize(Market_refresh_btn.positionAndSize);
				}
				break;
		case 6:
				if(!main.ExploreView.enabled && 
					!main.HomeView.enabled && 
					!main.ExploreDetail.enabled)
				{
					touchbox_mid.setEnabled(false);
					touchbox_bottom.setEnabled(true);
					touchbox_bottom.setPositionAndSize(main.HomeBtn.positionAndSize);
					able_button = main.HomeBtn;
				}
				else if(main.HomeView.enabled) 
				{
					touchbox_bottom.setEnabled(false);
					touchbox_mid.setEnabled(true);
					touchbox_mid.setPositionAndSize(main.ExploreBtn.positionAndSize);
					able_button = main.ExploreBtn;
				}
				else if(main.ExploreView.enabled)
				{
					touchbox_mid.setEnabled(true);
					// Picks the map button while its background texture has that name, otherwise
					// the start button.
					if(explore_map8.style.normal.background.name.Equals("btn_map02_off"))
						touchbox_mid.setPositionAndSize(explore_map8.positionAndSize);
					else
						touchbox_mid.setPositionAndSize(explore_start.positionAndSize);
				}
				else if(main.ExploreDetail.enabled)
				{
					touchbox_mid.setEnabled(true);
					touchbox_mid.setPositionAndSize(explore_complete.positionAndSize);
				}
				
				// hero 도 있을경우
				if(main.HeroView.enabled)
				{
					// Runs after the view chain, so an open hero view overrides whichever box the
					// chain placed.
					touchbox_bottom.setEnabled(false);
					touchbox_mid.setEnabled(true);
					touchbox_mid.setPositionAndSize(item_use_btn.positionAndSize);
				}
			break;
		case 7:
				if(!main.BattleView.enabled)
				{
					touchbox_mid.setEnabled(false);
					touchbox_bottom.setEnabled(true);
					touchbox_bottom.setPositionAndSize(main.BattleBtn.positionAndSize);
					able_button = main.BattleBtn;
				}
				else
				{
					touchbox_bottom.setEnabled(false);
					BattleViewScript.touch_battle.fillStyle.normal.background = isChange ? on : off;
					able_button = null;
					
					// The finish flag must already have been set elsewhere; this branch only
					// reopens the popup.
					if(tpopup.tutorial_step_finish)
						tpopup.Open(TutorialPopupScript.tutorial_step);
				}
				
				// hero 도 있을경우
				if(main.HeroView.enabled)
				{
					able_button = null;
					touchbox_bottom.setEnabled(false);
					touchbox_mid.setEnabled(true);
					touchbox_mid.setPositionAndSize(item_use_btn.positionAndSize);
				}
				break;
			case 8:
				if(!main.InfoView.enabled && !main.ConquerList.enabled)
				{
					touchbox_mid.setEnabled(false);
					touchbox_bottom.setEnabled(true);
					touchbox_bottom.setPositionAndSize(main.InfoBtn.positionAndSize);
					able_button = main.InfoBtn;
				}
				else if(main.InfoView.enabled)
				{
					touchbox_mid.setEnabled(true);
					touchbox_bottom.setEnabled(false);
					touchbox_mid.setPositionAndSize(depend_more_btn.positionAndSize);
					able_button = depend_more_btn;
				}
				else if(main.ConquerList.enabled)
				{
					touchbox_mid.setEnabled(false);
					tpopup.tutorial_step_finish = true;
					tpopup.Open(TutorialPopupScript.tutorial_step);
				}
				break;
			// The constant equals 9, so this case sits between steps 8 and 10.
			case TutorialPopupScript.TUTORIAL_STEP.TUTORIAL_STEP_CONQUEREWINDOW:
				if(!main.ConquerView.enabled)
				{
					touchbox_mid.setEnabled(false);
					touchbox_bottom.setEnabled(true);
					touchbox_bottom.setPositionAndSize(main.ConquerBtn.positionAndSize);
					able_button = main.ConquerBtn;
				}
				else if(main.ConquerView.enabled)
				{
					touchbox_bottom.setEnabled(false);
					
					// This box belongs to the conquer view; step 10 hides it again when it exists.
					ConquerViewScript.touchbox_recommand.setEnabled(true);
					ConquerViewScript.touchbox_recommand.fillStyle.normal.background = isChange ? on : off;
				}
				break;
			case 10:
				if(!main.HomeView.enabled && !main.CrystalShop.enabled)
				{
					if(ConquerViewScript.touchbox_recommand != null)
						ConquerViewScript.touchbox_recommand.setEnabled(false);
						
					touchbox_mid.setEnabled(false);
					touchbox_bottom.setEnabled(true);
					touchbox_bottom.setPositionAndSize(main.HomeBtn.positionAndSize);
					able_button = main.HomeBtn;
				}
				else if(main.HomeView.enabled)
				{
					touchbox_mid.setEnabled(true);
					touchbox_bottom.setEnabled(false);
					touchbox_mid.setPositionAndSize(main.CrystalBtn.positionAndSize);
					able_button = main.CrystalBtn;
				}
				else if(main.CrystalShop.enabled)
				{
					touchbox_mid.setEnabled(false);
					touchbox_bottom.setEnabled(false);
					// At step 10 with finish set, Open shows the "tsuccess" title. Because
					// tutorial_complete is set right after, closing the popup does not call
					// next_step, and Update stops all tutorial work.
					tpopup.tutorial_step_finish = true;
					tpopup.Open(TutorialPopupScript.tutorial_step);
					tutorial_complete = true;
					PlayerPrefs.SetInt("Tutorial_complete", 1);
					PlayerPrefs.Save();
					Debug.Log("All tutorial complete OK");
				}
				break;
		}
	}
	
	public void Resetinfo()
{
	// Resets the in-memory state; only Tutorial_complete is written back here. Both boxes stay
	// hidden until tutorial_check places them again.
	tutorial_complete = false;
	TutorialPopupScript.tutorial_step = 0;
	
	touchbox_bottom.setEnabled(false);
	touchbox_mid.setEnabled(false);
	
	PlayerPrefs.SetInt("Tutorial_complete", 0);
	PlayerPrefs.Save();
}
}
