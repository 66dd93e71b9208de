/*
 * Lets the player pick an exploration map and start it. OnInit scales the view, resets the detail
 * labels and enables one button per available map. OnClick shows a tapped map's details and
 * remembers it; for nextBtn, it stores the chosen map in UserInfoScript.exploreInfo and moves on
 * to card selection.
 */
using UnityEngine;
using iGUI;

public class MapViewScript : MonoBehaviour 
{
	public iGUIButton[] childBtn;
	public iGUIImage thumbnail;
	public iGUIElement cardSelView;
	public iGUIButton nextBtn;
	public iGUILabel selMapName;
	public iGUILabel recommendPwr;
	public iGUILabel gainResource;
	public iGUILabel APCost;
	
	public iGUIScrollView sv;
	public iGUITextarea ta;
	
	/// <summary>
	/// The selected map index is 1-based, and 0 means nothing is picked, which nextBtn rejects.
	/// </summary>
	private int selMap = 0;
	int map_count = 0;
	int def_map_count = 4;
	void OnInit()
	{
		iGUIContainer container = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref container);
		selMapName.label.text = Language.Get("Not Selected");
		recommendPwr.label.text = " -";
		gainResource.label.text = " -";	
		if(Language.lang == "en") {
			Debug.Log("Language.lang : "+Language.lang);
			recommendPwr.setPosition(new Vector2(0.4f,0.7967874f));
			gainResource.setPosition(new Vector2(0.4f,0.7567874f));
		}
		
		ta.positionAndSize.width = LScr.Get(ta.positionAndSize.width);
		ta.positionAndSize.height = LScr.Get(ta.positionAndSize.height);
		
		MainScript.FontReplace(gameObject);
		if(Language.lang == "en") {
			nextBtn.label.text = Language.Get("Go");
		}
		// When the property table is too short to hold MAP_COUNT, 4 maps are assumed; childBtn
		// must have at least map_count entries.
		if(UserInfoScript.PPT.size <= (int)PropertyIdx.MAP_COUNT) {
			map_count = def_map_count;
		} else {
			map_count = UserInfoScript.GetProperty(PropertyIdx.MAP_COUNT);
		}
		
		for( int i = 0; i < map_count; i++ )
		{
			childBtn[i].setEnabled(true);
		}
	}
	
	public void OnClick(System.Object obj) {
		string name = (string)obj;
		if(name.Equals(nextBtn.name)) {
			// Starting is refused while an exploration is working or waiting, before the selection
			// is checked.
			if(UserInfoScript.exploringState == UserInfoScript.WorkState.WORKING || UserInfoScript.exploringState == UserInfoScript.WorkState.WAITING) {
				UserInfoScript.SetError(10);
				return;
			}
			if(selMap == 0) {
				UserInfoScript.SetError(11);
				return;
			}
			
			UserInfoScript.exploreInfo.mapidx = selMap;
			if(UserInfoScript.bUpdatedCardList == true) {
				StateChange.getInst().setNextWaiting(cardSelView.gameObject);
                Packet sp = new Packet(PacketType.CM_CARDLIST);
                sp.WriteInt(1);
				MainScript.net.SendData(sp);
			} else {
				StateChange.getInst().setNext(cardSelView.gameObject,false);
				cardSelView.GetComponent<HeroCardViewScript>().initCardList(1);
			}
			return;
		}
		
		
		
		DBMap map;
		// val carries the previous map's resourcemax, so each gain range starts where the one
		// before ended and map 1 starts at 1. With maxima 50 and 120, the ranges shown are "1 ~
		// 50" and "50 ~ 120".
		int val = 1;
		for(int k = 0; k < childBtn.Length; k ++) 
		{			
			map = DBLocal.Map(k+1);
			if(childBtn[k].name.Equals(name)) 
			{
				childBtn[k].style.normal.background = childBtn[k].style.focused.background;
				selMapName.label.text = (k+1).ToString()+". "+map.name;

				recommendPwr.label.text = "  "+MainScript.makeTimeString(map.time);

				gainResource.label.text = "  "+val+" ~ "+map.resourcemax;

				APCost.label.text = map.apcost+" AP";
				thumbnail.image = (Texture2D)Resources.Load("thumb_"+name);
				
				ta.value = string.Empty;
				// Monster names from monspotlow to monspothigh inclusive are joined by " / "; if
				// low exceeds high, the list is empty.
				for(int j = map.monspotlow; j <= map.monspothigh; j ++) {
					ta.value += DBLocal.Monster(j).name;
					if(j < map.monspothigh) {
						ta.value += " / ";
					}
				}
				GUIContent con = new GUIContent(ta.value);
				// The text area is resized to its wrapped height, and the scroll area is set to
				// that height over the view's height, so 300 over 150 gives 2, before scrolling
				// back to the top.
				ta.positionAndSize.height = ta.style.CalcHeight(con, ta.positionAndSize.width);
				sv.areaHeight = ta.positionAndSize.height/sv.rect.height;
				sv.refreshRect();
				sv.scrollPosition.y = 0;			
				selMap = k+1;
			} else {
				childBtn[k].style.normal.background = (Texture2D)Resources.Load("btn_map02_off");
			}
			val = map.resourcemax;
		}
		ta.style.font = null;
		MainScript.SetFont(ref ta.style,13);
	}
}
