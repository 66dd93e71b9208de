/*
 * Builds a scrollable list of achievement rows from UserInfoScript.Achieve and lets the player
 * claim a completed one by sending a completion packet. initMissionList refreshes build data,
 * resizes the per-row widget arrays and calls makeItem for each achievement with a positive id;
 * init_fontsize then restyles the stored widgets. checkMission is the shared progress test used by
 * row building, click handling and checkMissionAsMark: it returns true with a localized
 * "Completed" text, or false with a "have/need" string. OnClick turns the clicked button's name
 * back into an Achieve index, checks again and sends the packet.
 */
using UnityEngine;
using System.Collections.Generic;
using iGUI;

public class MissionViewScript : MonoBehaviour {
	public iGUIScrollView list;
	public iGUIButton tempButton;

	/// <summary>
	/// Per-row widgets indexed by row slot (3 minus the Achieve index), filled by makeItem; slots
	/// for achievements with id 0 or less stay null.
	/// </summary>
	public iGUIButton[] mission_btn;
	public iGUITextarea[] mission_desc;
	public iGUILabel[] mission_reward;
	public iGUILabel[] mission_status;

	/// <summary>
	/// Controls init_fontsize: the first call only clears fonts, and later calls also apply sized
	/// fonts.
	/// </summary>
	public bool bfirst = true;

	/// <summary>
	/// The eTYPE values are the stAchievement.type codes that checkMission switches on; the
	/// eHEROCARD values mark the card id bands that hero conditions 1 to 5 filter on.
	/// </summary>
	enum ACHIEVE
	{
		eTYPE_COLONY = 100,
		eTYPE_MONSTER = 200,
		eTYPE_HERO = 300,
		eTYPE_BUILD = 400,

		eHEROCARD_ID	= 100,		// 100-104
		eHEROCARD_RARE_ID	= 105,	// 105-109
		eHEROCARD_UNIQ_ID	= 110,	// 110-114
		eHEROCARD_GREEN_ID	= 115,	// 115-119
		eHEROCARD_BLACK_ID	= 120,	// 120
	}

	void OnInit() {
		iGUIContainer container = this.gameObject.GetComponent<iGUIContainer>();
		LScr.scaling (ref container);

		Debug.Log ("UserInfoScript.Achieve.Length : " + UserInfoScript.Achieve.Length);

		MainScript.FontReplace(this.gameObject);
	}

	void OnClick(object obj) {
		string cmd = ((string)obj);
		// makeItem names each button "childbtn{slot}", so skipping the 8-character prefix leaves
		// the slot number; "childbtn2" gives 2.
		int i = MainScript.ToInt(cmd.Substring(8, cmd.Length-8));

		// Reverses the slot mapping used when rows are built: slot 2 maps back to Achieve index 1.
		i = (3 - i);
		
		string strTemp = string.Empty;
		// The packet is sent only if the achievement still passes checkMission when clicked;
		// otherwise the click does nothing.
		if(checkMission(UserInfoScript.Achieve[i], ref strTemp) == true)
		{
			Packet out_packet = new Packet(PacketType.CM_COMPLETEACHIEVEMENT);
			out_packet.WriteInt(UserInfoScript.Achieve[i].id);
			out_packet.WriteInt(UserInfoScript.Achieve[i].type);
			
			MainScript.net.SendData(out_packet);
		}
	}

	/// <summary>
	/// Walks Achieve from the last entry and stops at the first complete one with a positive id;
	/// returns false when Achieve is empty or nothing is complete.
	/// </summary>
	public bool checkMissionAsMark() {
		string output = string.Empty;
		bool result = false;
		
		for (int i=UserInfoScript.Achieve.Length-1; i>=0; i--) {
			if(UserInfoScript.Achieve[i].id > 0)
			{
				result = checkMission(UserInfoScript.Achieve[i], ref output);
			}
			if(result == true)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads build info first so that build-type checks in makeItem see current counts. The arrays
	/// are then rebuilt with Achieve.Length entries, but makeItem stores widgets at slot 3 - i.
	/// </summary>
	public void initMissionList() {
		Debug.Log ("!!initMissionList!!");

		// build information
		UserInfoScript.readBuildInfo();

		// variable init
		System.Array.Clear(mission_btn, 0, mission_btn.Length);
		System.Array.Clear(mission_reward, 0, mission_reward.Length);
		System.Array.Clear(mission_desc, 0, mission_desc.Length);
		System.Array.Clear(mission_status, 0, mission_status.Length);
		mission_btn = new iGUIButton[UserInfoScript.Achieve.Length];
		mission_reward = new iGUILabel[UserInfoScript.Achieve.Length];
		mission_desc = new iGUITextarea[UserInfoScript.Achieve.Length];
		mission_status = new iGUILabel[UserInfoScript.Achieve.Length];

		// init
		list.removeAll ();
		// The reverse walk with slot 3 - i puts the last Achieve entry at slot 0, the top row at y
		// = 0.
		for(int i = UserInfoScript.Achieve.Length-1; i >=0; i--)
		{
			if(UserInfoScript.Achieve[i].id > 0)
			{
				makeItem(UserInfoScript.Achieve[i], (3-i));
			}
		}

		// When no achievement has a positive id, a single notice label is shown instead of rows.
		if( list.itemCount == 0)
		{
			iGUILabel label = list.addElement<iGUILabel>();
			label.setPositionAndSize(LScr.Get(new Rect(10, 10, 300, 30)));
			label.label.text = Language.Get("All Challenges have been completed");
			MainScript.SetFont(ref label.style, 16);
			label.style.alignment = TextAnchor.UpperCenter;

			label.layer = 1;
		}
		
		// initialize area height
		list.areaHeight = LScr.Get(67 * list.itemCount);
		
		// top scroll init
		list.scrollPosition.y = 0;
		// Recomputes the layout after the area height and scroll position change.
		list.refreshRect ();

		// Runs after the rows exist so the font pass reaches the new widgets.
		init_fontsize ();
	}
	
	public void init_fontsize() {
		Debug.Log ("!!init_fontsize!!");


		for(int i = 0; i < UserInfoScript.Achieve.Length; i++)
		{
			// Skips slots whose achievement was not built into a row.
			if (mission_btn [i] == null || mission_reward [i] == null || mission_desc [i] == null || mission_status [i] == null) {
				continue;
			}

			if (bfirst) {
				mission_btn [i].style.font = null;
				mission_reward [i].style.font = null;
				mission_desc [i].style.font = null;
				mission_status [i].style.font = null;
			} else {
				// Fonts are cleared before SetFont so each call starts from no font; the status
				// label gets size 15 and the others 13.
				mission_btn [i].style.font = null;
				mission_reward [i].style.font = null;
				mission_desc [i].style.font = null;
				mission_status [i].style.font = null;
				
				MainScript.SetFont(ref mission_btn [i].style, 13);
				MainScript.SetFont(ref mission_reward [i].style, 13);
				MainScript.SetFont(ref mission_desc [i].style, 13);
				MainScript.SetFont(ref mission_status [i].style, 15);
			}

			Debug.Log ("mission_desc.style.fontSize : " + mission_desc[i].style.fontSize);
		}

		if (bfirst) {
			bfirst = false;
		}
	}

	/// <summary>
	/// Adds one 312x65 row at y = i*65, with every rectangle passed through LScr.Get. The row holds
	/// a background, description, progress label, reward button, reward icon and reward amount, and
	/// its widgets are stored at index i for later restyling.
	/// </summary>
	private void makeItem(stAchievement ach, int i) {
		iGUIContainer container = list.addElement<iGUIContainer>();
		container.setPositionAndSize( LScr.Get( new Rect(5, (i*65), 312, 65)) );
		
		iGUIImage imgbk = container.addElement<iGUIImage>();
		imgbk.layer = 0;
		// The custom numeric format keeps the letters and replaces the 0 placeholder with i, so
		// slot 2 is named "child2 bk".
		imgbk.name = i.ToString("child0 bk");
		imgbk.setPositionAndSize( LScr.Get( new Rect(0, 0, 312, 65) ));
		imgbk.image = CommonTexture.Get("bg_list");
		
		iGUITextarea textarea = container.addElement<iGUITextarea>();
		textarea.setPositionAndSize( LScr.Get( new Rect(10, 10, 230, 45)) );

		// Only languages other than kr and en look up a translation; kr and en show the contents
		// text unchanged.
		if(Language.lang != "kr" && Language.lang != "en")
		{
			textarea.value = Language.Get_mission(ach.contents);
		}
		else
		{
			textarea.value = ach.contents;
		}
		Debug.Log (ach.contents);
		textarea.labelWidth = 0;
		textarea.style.normal.background = null;
		textarea.style.normal.textColor = new Color(1, 1, 1);
		textarea.style.alignment = TextAnchor.UpperLeft;
		textarea.style.font = null;
		textarea.layer = 1;
		textarea.name = i.ToString("child0 contents");
		textarea.readOnly = true;
		
		mission_desc[i] = textarea;					
		
		// complete label
		iGUILabel label = container.addElement<iGUILabel>();
		label.setPositionAndSize( LScr.Get( new Rect(20, 46, 230, 20)) );
		label.layer = 1;
		label.name = i.ToString("child0 status");
		label.style.font = null;
		
		string tempString = string.Empty;
		// The same check sets the label text and its color: green when complete, orange otherwise.
		bool bComplete = checkMission(ach, ref tempString);
		label.label.text = tempString;
		label.style.normal.textColor = (bComplete == true)? new Color(0.2509804f, 0.8666667f, 0.45490196f) : new Color(1.0f, 0.32941177f, 0.0f);
		
		mission_status[i] = label;
		
		// Reward button
		iGUIButton button = container.addElement<iGUIButton>();
		button.setPositionAndSize( LScr.Get( new Rect(240, 16, 56, 32)) );
		
		if (bComplete == true) 
		{
			// Only completed rows get tempButton's handler, so incomplete rows still show a Reward
			// button that has no click action.
			button.onClick = tempButton.onClick;
		}
		
		button.label.text = Language.Get("Reward");
		
		button.style.normal.background = CommonTexture.Get("btn_s_off");
		button.style.hover.background = button.style.normal.background;
		button.style.active.background =  CommonTexture.Get("btn_s_on");
		
		button.style.font = null;
			
		button.style.fixedHeight = 0;
		button.style.border.top = 0;
		button.style.border.bottom = 0;
		button.style.border.right = 0;
		button.style.border.left = 0;
		button.layer = 1;
		
		// This name must keep the "childbtn" prefix and the slot number for OnClick to parse it.
		button.name = string.Format("childbtn{0}", i);				
		
		mission_btn[i] = button;
		
		// Reward image
		imgbk = container.addElement<iGUIImage>();
		imgbk.setPositionAndSize( LScr.Get(new Rect(100, 43, 17, 17)) );
		imgbk.scaleMode = ScaleMode.ScaleToFit;
		imgbk.layer = 1;
		
		// The reward checks are not exclusive: if several amounts are positive, crystal overrides
		// magic stone, which overrides gold.
		if(ach.rewardgold > 0)
		{
			imgbk.image = (Texture2D)Resources.Load ("icon_gold");
			imgbk.setPositionAndSize( LScr.Get(new Rect(100, 41, 21, 20)) );
		}
		if(ach.rewardnuke > 0)
		{
			imgbk.image = (Texture2D)Resources.Load ("icon_magicstone");
			imgbk.setPositionAndSize( LScr.Get(new Rect(100, 41, 23, 19)) );
		}
		if(ach.rewardcrystal > 0)
		{
			imgbk.image = (Texture2D)Resources.Load ("icon_crystal");
			imgbk.setPositionAndSize( LScr.Get(new Rect(100, 43, 16, 17)) );
		}
		
		
		// reward label
		label = container.addElement<iGUILabel>();
		label.layer = 1;
		label.name = i.ToString("child0 reward");
		label.style.normal.textColor = new Color(0.9882353f, 0.7372549f, 0.21176471f);
		label.style.font = null;
		label.setPositionAndSize( LScr.Get(new Rect(125, 46, 50, 20)) );
		
		// Same precedence as the icon, so the amount shown always matches the icon chosen.
		if(ach.rewardgold > 0)
		{
			label.label.text = string.Format("{0}", ach.rewardgold); 
		}
		if(ach.rewardnuke > 0)
		{
			label.label.text = string.Format("{0}", ach.rewardnuke);
		}
		if(ach.rewardcrystal > 0)
		{
			label.label.text = string.Format("{0}", ach.rewardcrystal);
		}
		
		mission_reward[i] = label;			
	}

	/// <summary>
	/// Progress is compared with require2. When it is reached, output is "Completed" and the method
	/// returns true; otherwise output becomes "current/required" and the method returns false. An
	/// unrecognized type leaves output unchanged.
	/// </summary>
	private bool checkMission(stAchievement ach, ref string output) {
		int i = 0;
		List<stCardListItem> cards;
		List<stCardListItem> starCards;

		switch((ACHIEVE)ach.type)
		{
		// Sums the first four occupiedCount entries; with 2, 1, 0 and 3 the total is 6, which
		// completes an achievement where require2 is 5.
		case ACHIEVE.eTYPE_COLONY :
			i = 0;
			for(int n = 0; n < 4; n++)
			{
				i += UserInfoScript.userInfo.castle.occupiedCount[n];
			}
			if(ach.require2 <= i)
			{
				output = Language.Get("Completed");
				return true;
			}
			else
			{
				output = string.Format("{0}/{1}", i, ach.require2);
			}
			break;
		case ACHIEVE.eTYPE_MONSTER :
			// Finds the owned monster whose monidx equals condition and compares its owncount; a
			// missing list or monster reports 0 progress.
			if(UserInfoScript.ownMonList != null)
			{
				i = UserInfoScript.ownMonList.FindIndex(r => r.monidx == ach.condition);
				if(i >= 0)
				{
					if(ach.require2 <= UserInfoScript.ownMonList[i].owncount )
					{
						output = Language.Get("Completed");
						return true;
					}
					else 
					{
						stAvailMon tmp = UserInfoScript.ownMonList[i];
						output = string.Format("{0}/{1}", tmp.owncount, ach.require2);
					}	
				}
				else
				{
					output = string.Format("0/{0}", ach.require2);
				}
			}					
			else
			{
				output = string.Format("0/{0}", ach.require2);
			}
			break;
		case ACHIEVE.eTYPE_HERO :
			// A condition below 100 picks an id band: 1 is ids below 105, 2 is 105 to 109, 3 is
			// 110 to 114, 4 is 115 to 119, and 5 is exactly 120. Any other value leaves cards null
			// and output unchanged.
			if(ach.condition < 100)
			{
				cards = null;
				switch(ach.condition)
				{
				case 1 :
					cards = UserInfoScript.CardList.FindAll(r=>r.id < 105);
					break;
				case 2 :
					cards = UserInfoScript.CardList.FindAll(r=>r.id < 110 && r.id >= 105);
					break;
				case 3 :
					cards = UserInfoScript.CardList.FindAll(r=>r.id >= 110 && r.id < 115);
					break;
				case 4 :
					cards = UserInfoScript.CardList.FindAll(r=>r.id >= 115 && r.id < 120);
					break;
				case 5 :
					cards = UserInfoScript.CardList.FindAll(r=>r.id == 120);
					break;
				}
				
				if(cards != null)
				{
					// A positive require1 counts only cards whose starcount equals it; owncounts
					// are summed across the matching cards.
					if(ach.require1 > 0)
					{
						starCards = cards.FindAll(r => r.starcount == ach.require1);
						if(starCards != null)
						{
							i = 0;
							foreach(stCardListItem item in starCards)
							{
								i += item.owncount;
							}
							if(ach.require2 <= i)
							{
								output = Language.Get("Completed");
								return true;
							}
							else
							{
								output = string.Format("{0}/{1}", i, ach.require2);
							}
						}
						else
						{
							output = string.Format("{0}/{1}", 0, ach.require2);
						}
					}
					else
					{
						i = 0;
						foreach(stCardListItem item in cards)
						{
							i += item.owncount;
						}
						if(ach.require2 <= i)
						{
							output = Language.Get("Completed");
							return true;
						}
						else
						{
							output = string.Format("{0}/{1}", i, ach.require2);
						}
					}
				}
			}
			else
			{
				// A condition of 100 or more is read as one exact card id.
				cards = UserInfoScript.CardList.FindAll(r=>r.id == ach.condition);
				i = 0;
				foreach(stCardListItem item in cards)
				{
					i += item.owncount;
				}
				if(ach.require2 <= i)
				{
					output = Language.Get("Completed");
					return true;
				}
				else
				{
					output = string.Format("{0}/{1}", i, ach.require2);
				}
			}
			break;
		case ACHIEVE.eTYPE_BUILD :
			// Each build entry maps to (category-1)*6+(kind-1) and is compared with condition-1;
			// category 2, kind 3 gives 8, which matches condition 9.
			i = System.Array.FindIndex(UserInfoScript.buildInfo, r=>(((r.category-1)*6+(r.kind-1)) == ach.condition-1));
			if(UserInfoScript.buildInfo[i].count >= ach.require2)
			{
				output = Language.Get("Completed");
				return true;
			}
			else
			{
				output = string.Format("{0}/{1}", UserInfoScript.buildInfo[i].count, ach.require2);
			}
			break;
		}
		
		return false;
	}
}
