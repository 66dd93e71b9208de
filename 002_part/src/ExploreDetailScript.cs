/*
 * Shows the details of the running exploration, read from UserInfoScript.exploreInfo and the local
 * map and hero tables. OnInit scales the container and replaces fonts. init fills in the fields
 * that don't change, Update refreshes the countdown and the button caption every frame, and
 * OnClick sends CM_ENDEXPLORE when CompleteBtn is pressed.
 */
using UnityEngine;
using iGUI;

public class ExploreDetailScript : MonoBehaviour {

 	public iGUIImage mapThumb;  
	public iGUIImage monThumb;
	public iGUIImage elemental;
	
	public iGUILabel mapName;
	public iGUILabel monName;
	public iGUILabel remainTime;
	public iGUILabel gainResource;
	public iGUIButton completeBtn;

	// Use this for initialization
	void Start () {
	}

    void OnInit()
    {
        iGUIContainer cont = this.gameObject.GetComponent<iGUIContainer>();
        LScr.scaling(ref cont);
        MainScript.FontReplace(this.gameObject);
    }
	// Update is called once per frame
	void Update () 
	{
		// While the state is WAITING, the button shows plain "Complete" and the remaining-time
		// label is left as it is. Otherwise the countdown and the map's AP cost are shown.
		if(UserInfoScript.exploringState == UserInfoScript.WorkState.WAITING)
		{
			completeBtn.label.text = Language.Get("Complete");
		}else
		{
			remainTime.label.text = MainScript.makeTimeString(UserInfoScript.exploreInfo.GetRemainTime());
			completeBtn.label.text = Language.Get( "Complete") + " (" + DBLocal.Map(UserInfoScript.exploreInfo.mapidx).apcost + "AP)";
		}
	}
	
	public void init()
	{
		mapThumb.image = null;
		DBMap map = DBLocal.Map(UserInfoScript.exploreInfo.mapidx);
		mapName.label.text = map.name;
		
		// The lower end of the range is the previous map index's resourcemax, raised to at least
		// 1. For example, a previous max of 30 and a current max of 50 show "Resources  30 ~ 50".
		int min_gain = DBLocal.Map(UserInfoScript.exploreInfo.mapidx-1).resourcemax;
		if(min_gain <= 0 )				
			min_gain = 1;
		
		gainResource.label.text = Language.Get("Resources") + "  " + min_gain+ " ~ " + map.resourcemax;
		
		if(UserInfoScript.exploreInfo.cardid > 0)
		{
			DBHero hero = DBLocal.Hero(UserInfoScript.exploreInfo.cardid);
			monName.label.text = hero.name;
			// The custom numeric format puts the number into the path with at least two digits, so
			// a cardid of 105 gives 6 and "hero/hero_06".
			monThumb.image = CommonTexture.Get( (UserInfoScript.exploreInfo.cardid - 99).ToString("hero/hero_00"));
			// The star strip is 14 units wide per star before scaling, so 3 stars give a 42-unit
			// rect with the texture "star_s_3".
			elemental.setPositionAndSize(LScr.Get(new Rect(85f, 260f, 14*UserInfoScript.exploreInfo.starcount, 14f)));
			elemental.image = CommonTexture.Get("star_s_"+UserInfoScript.exploreInfo.starcount);
		}else
		{
			// When no card is used, all hero visuals are cleared.
			monName.label.text = string.Empty;
			monThumb.image = null;
		    elemental.image = null;
		}
	}
	
	public void OnClick(object obj)
	{
		string tname = (string)obj;
		if(tname.Equals("CompleteBtn"))
		{
			Packet packet = new Packet(PacketType.CM_ENDEXPLORE);
			MainScript.net.SendData(packet);			
		}
	}
}
