/*
 * Keeps the home screen's status panel current while its container is enabled. Each frame Update
 * copies castle rank, score and position grade into labels. It writes "FULL" or an "Own n / max"
 * count for monsters and cards, against limits read through the GP delegate, and shows one owned
 * monster's thumbnail and name. The monster is picked at random and kept in showMonster until it
 * leaves the list, so the picture only changes on a new pick. OnInit must run before Update, since
 * it binds GP and scales the container.
 */
using System;
using UnityEngine;
using iGUI;

public class HomeViewScript : MonoBehaviour
{
	public iGUILabel		rank;
	public iGUILabel		score;
	public iGUIImage		armyThumb;
	
	public iGUILabel		lblArmy;
	public iGUILabel		lblExplore;
	public iGUILabel		lblCurOwn;
	public iGUILabel		lblCurOwnHero;

	
	public iGUILabel 		lbl_nullshow;
	public iGUILabel     	lbl_position;
	public iGUIImage       	img_crystal;
	public iGUIButton       btn_army_name;
	/// <summary>
	/// Name-button label colours chosen by the monster's elemental value minus 1, so elemental
	/// values 1 to 4 pick these four entries.
	/// </summary>
	Color[] thumb_name_color = new Color[4]{
	  new Color( 0f, 186.0f/255.0f, 1f),
	new Color( 0f, 205.0f/255.0f, 19.0f/255.0f),
	new Color( 249.0f/255.0f, 0f, 0f),
	new Color( 199.0f/255.0f, 199.0f/255.0f, 199.0f/255.0f),	
	
	};

	/// <summary>
	/// Label colours for castle position grades, indexed directly by the position number, so
	/// positions 0 to 21 each have a colour.
	/// </summary>
	public static Color[] POSITION_GRADE_COLOR = new Color[] 
	{	
		new Color(174.0f/255.0f,153.0f/255.0f,150.0f/255.0f),
		new Color(233.0f/255.0f,203.0f/255.0f,201.0f/255.0f),
		new Color(240.0f/255.0f,158.0f/255.0f,144.0f/255.0f),
		new Color(221.0f/255.0f,169.0f/255.0f,107.0f/255.0f),
		new Color(180.0f/255.0f,139.0f/255.0f,28.0f/255.0f),
		new Color(192.0f/255.0f,115.0f/255.0f,53.0f/255.0f),
		new Color(207.0f/255.0f,94.0f/255.0f,11.0f/255.0f),
		new Color(227.0f/255.0f,166.0f/255.0f,40.0f/255.0f),
		new Color(158.0f/255.0f, 177.0f/255.0f, 0.0f),
		new Color(113.0f/255.0f, 196.0f/255.0f, 0.0f),
		new Color(15.0f/255.0f, 170.0f/255.0f, 90.0f/255.0f),
		new Color(0.0f/255.0f, 146.0f/255.0f, 133.0f/255.0f),
		new Color(0.0f/255.0f, 120.0f/255.0f, 255.0f/255.0f),
		new Color(62.0f/255.0f, 162.0f/255.0f, 255.0f/255.0f),
		new Color(22.0f/255.0f, 180.0f/255.0f, 174.0f/255.0f),
		new Color(171.0f/255.0f,  62.0f/255.0f, 255.0f/255.0f),
		new Color(194.0f/255.0f,  12.0f/255.0f, 227.0f/255.0f),
		new Color(255.0f/255.0f,  82.0f/255.0f, 172.0f/255.0f),
		new Color(255.0f/255.0f,  33.0f/255.0f, 106.0f/255.0f),
		new Color(255.0f/255.0f,   0.0f/255.0f, 132.0f/255.0f),
		new Color(255.0f/255.0f,   0.0f/255.0f, 0.0f),
		new Color(126.0f/255.0f,  255.0f/255.0f, 0.0f),
	};
	/// <summary>
	/// monidx of the monster on display; 0 means none is chosen, and the next Update picks one.
	/// </summary>
	private		int		showMonster;
	private		int		showMonster_nation;
	
	GetProperties GP = null;
	// Use this for initialization
	void Start()
	{
	}
	
	void OnInit()
	{          
		iGUIContainer container = gameObject.GetComponent<iGUIContainer>();
		// Turns the container's relative rect into screen pixels through LScr before anything else
		// is laid out.
		LScr.scaling( ref container );

		// Update reads limits such as MON_OWN_MAX and CARD_OWN_MAX through this delegate, so it
		// must be set before the first Update.
		GP = new GetProperties(UserInfoScript.GetProperty);

		// 폰트 대체

    	MainScript.FontReplace(gameObject);

		if( Language.lang == "en")
		{
			img_crystal.setPositionAndSize(new Rect(0.3f,0.8610875f, 69/1000.0f , 38/1000.0f));
		}

		{
			MainScript.SetFont(ref lbl_position.style, 13);
		}
	}
	
	void Update ()
	{
		// While the container is disabled nothing is refreshed, and no monster is picked.
		if ( gameObject.GetComponent<iGUIContainer>().enabled == false) return;
		
		rank.label.text = UserInfoScript.userInfo.castle.rank.ToString();
		score.label.text = UserInfoScript.userInfo.castle.score.ToString();
		// Default data shows grade 0; the real position is used only once read_check_version is
		// set, and otherwise the label keeps its last text and colour.
		if(UserInfoScript.default_data == true)
		{
			lbl_position.label.text = Language.Get("Pos0");
			lbl_position.labelColor = POSITION_GRADE_COLOR[0];
		}
		else if(UserInfoScript.read_check_version == true)
		{
			lbl_position.label.text = Language.Get("Pos" + UserInfoScript.userInfo.castle.position.ToString());
			lbl_position.labelColor = POSITION_GRADE_COLOR[UserInfoScript.userInfo.castle.position];
		}
		
		// A font size of 0 means the style lost its font; clearing it and setting it again
		// restores size 13.
		if( lbl_position.style.fontSize == 0 )
		{
			lbl_position.style.font = null;
			MainScript.SetFont(ref lbl_position.style, 13);
		}

		if ( UserInfoScript.ownMonList != null )
		{
			// FULL is shown when the list's count equals the limit; otherwise the text uses
			// ownMonCount, not the list's count.
			if ( UserInfoScript.ownMonList.Count == GP(PropertyIdx.MON_OWN_MAX) )
			{
				lblCurOwn.label.text = "FULL";
			}
			else
			{
				lblCurOwn.label.text = Language.Get("Own") + " " + UserInfoScript.ownMonCount + " / " + GP(PropertyIdx.MON_OWN_MAX);
			}
		}
		if ( UserInfoScript.CardList != null )
		{
			if ( UserInfoScript.CardList.Count == GP(PropertyIdx.CARD_OWN_MAX) )
			{
				lblCurOwnHero.label.text = "FULL";
			}
			else
			{
				lblCurOwnHero.label.text = Language.Get("Own") + " " + UserInfoScript.CardCount + " / " + GP(PropertyIdx.CARD_OWN_MAX);
			}
		}

		
		if ( UserInfoScript.ownMonList != null && UserInfoScript.ownMonCount > 0 )
		{
			lbl_nullshow.setEnabled(false);
			
			if (UserInfoScript.ownMonList.Count > 0 ) 
			{
				if ( showMonster > 0 ) {
					// A remembered monster that is no longer in the list is dropped, so a new one
					// is picked below.
					int index = UserInfoScript.ownMonList.FindIndex( r => r.monidx == showMonster );
					if ( index < 0 ) showMonster = 0;
				}
				
				if ( showMonster == 0 ) {
					System.Random rand = new System.Random();
					// Example: with 5 owned monsters any rand.Next() gives an index from 0 to 4;
					// the thumbnail path then comes from a custom numeric format, so monidx 7
					// loads "monster/monster_07".
					int index = rand.Next() % UserInfoScript.ownMonList.Count;
					showMonster = UserInfoScript.ownMonList[index].monidx;


					armyThumb.image = ((Texture2D)Resources.Load(showMonster.ToString("monster/monster_00")));

					btn_army_name.setEnabled(true);
							
					DBMon mData			= DBLocal.Monster( showMonster );
					
					// English always uses the wide name background; otherwise names longer than
					// two characters get the medium width and shorter ones the small width. The
					// background is picked by elemental value through the same kind of format, so
					// 2 gives "name_02_m".
					if(Language.lang == "en")
					{
						btn_army_name.positionAndSize.width = 0.444f;
						btn_army_name.style.normal.background = ((Texture2D)Resources.Load(mData.elemental.ToString("name_00_en")));
					}
					else if(mData.name.Length > 2)
					{
						btn_army_name.positionAndSize.width = 0.225f;
						btn_army_name.style.normal.background = ((Texture2D)Resources.Load(mData.elemental.ToString("name_00_m")));
					}
					else
					{
						btn_army_name.positionAndSize.width = 0.116f;
						btn_army_name.style.normal.background = ((Texture2D)Resources.Load(mData.elemental.ToString("name_00_s")));
					}
					// Applies the width change to the button's rect before its colour and text are
					// set.
					btn_army_name.refreshRect();
					btn_army_name.labelColor = thumb_name_color[mData.elemental-1];
					btn_army_name.label.text = mData.name;

					btn_army_name.style.font = null;
					MainScript.SetFont(ref btn_army_name.style, 13);
				
				}
				// Returning here skips the logo block below, so that block runs only when no
				// monster is shown.
				return;
			}
		}
		else
		{
			lbl_nullshow.setEnabled(true);
			lbl_nullshow.label.text = Language.Get("Thumbnull_desc");
			armyThumb.image = ((Texture2D)Resources.Load(showMonster.ToString("monster/monster_none")));
			btn_army_name.setEnabled(false);
			// A list that returns makes a new pick, which shows the thumbnail and name again.
			showMonster = 0;
		}

		// UserInfoScript.showMonster is a separate flag from the field above; when set, the
		// thumbnail becomes the logo once and the flag is cleared.
		if (UserInfoScript.showMonster > 0) {
			armyThumb.image = ((Texture2D)Resources.Load("logo_02"));
			UserInfoScript.showMonster = 0;
		}
	}
}
