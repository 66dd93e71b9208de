/*
 * Drives the castle-creation screen: three element buttons choose Fire, Water or Earth, a text
 * field supplies the name, and the create button validates the name and sends CM_CREATECASTLE.
 * curSel holds the chosen element index and is shared by GetElemental, the button artwork and the
 * packet, which carries it one-based. Button art is loaded from Resources by names built from the
 * button number. Outside the "kr" language a localized variant replaces the base art, and the
 * element in UserInfoScript.weaknation gets a weak variant. OnInit sets the initial art as if the
 * first element were selected.
 */
using UnityEngine;
using System;
using iGUI;

public class CreateCastleScript : MonoBehaviour
{
	public iGUIElement createBtn;
	public iGUITextfield nameField;
	public iGUILabel selEle;
	public iGUILabel desc;
	public iGUIButton[] eleBtn;
	public iGUILabel[] users;
	public iGUIImage logoimage;
	
	private int curSel = 0;
	private bool bInit = false;
	/// <summary>
	/// Indexed by curSel; index 0 is also the element OnInit shows, so button 1 starts in its
	/// selected state.
	/// </summary>
	private string[] elemental = {"Fire", "Water", "Earth"} ;
	/// <summary>
	/// One-based element number (1 = first button); 0 means no weak element.
	/// </summary>
	public int weak_nation = 0;

	public CreateCastleScript()
	{
		
	}
	
	void OnInit()
	{
		iGUIContainer container = gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref container);
		MainScript.FontReplace (gameObject);
		selEle.label.text = Language.Get (elemental[0]);
		desc.label.text = Language.Get ("ElementalRelDesc");
		
		global_check(); //글로벌 버전 추가. 
		GetWeaknationinfo();
		// Other languages get a localized title image named after the language code.
		if(Language.GetLang()!= "kr"){
			logoimage.image = (Texture2D)Resources.Load("main_title_"+Language.lang);
		}
		
		
	}
	public void global_check(){ //글로벌은 무조건 추가 . 
		if(Language.lang != "kr"){
			// The number format turns the button index into two digits, so index 1 loads
			// elemental_02_off followed by the language code. Only the first button gets the
			// selected art.
			for(int i=0;i < eleBtn.Length; i++){
				if(i==0){
					eleBtn [i].style.normal.background =(Texture2D)Resources.Load((i+1).ToString("elemental_00_"+Language.lang)); //default
				}else{
					eleBtn [i].style.normal.background =(Texture2D)Resources.Load((i+1).ToString("elemental_00_off_"+Language.lang)); //default
				}
			}
		}
	}


	public void GetWeaknationinfo(){
		// Only the weak element's button is redrawn. Because the first element starts selected,
		// weak element 1 gets the selected weak art and any other number gets the unselected weak
		// art.
		if(UserInfoScript.weaknation >0){
			weak_nation = UserInfoScript.weaknation;
			
			if(weak_nation == 1){
				eleBtn [weak_nation-1].style.normal.background = (Resources.Load((weak_nation).ToString ("elemental_00_weak")) as Texture2D);
				if(Language.lang != "kr"){
					// The localized resource replaces the one just loaded.
					eleBtn [weak_nation-1].style.normal.background = (Resources.Load((weak_nation).ToString ("elemental_00_weak_"+Language.lang)) as Texture2D);
				}
			}else{
				eleBtn [weak_nation-1].style.normal.background = (Resources.Load((weak_nation).ToString ("elemental_00_weak_off")) as Texture2D);
				if(Language.lang != "kr"){
					eleBtn [weak_nation-1].style.normal.background = (Resources.Load((weak_nation).ToString ("elemental_00_weak_off_"+Language.lang)) as Texture2D);
				}
			}
		}
	}
	
	public string GetElemental()
	{
		return elemental[curSel];
	}
	
	public void init(int[] ucount) {
		nameField.value = Language.Get("Input Castle's Name");
		// The last entry of ucount is skipped, so four counts fill users[0..2]; users must hold at
		// least ucount.Length - 1 labels.
		for(int i = 0; i < ucount.Length - 1; ++i) {
			// A negative count marks the element as full, shown as FULL in red-orange instead of a
			// number.
			if (ucount[i] < 0) {
				users[i].label.text = "FULL";
				users[i].labelColor = new Color(1,0.16470589f,0);
			} else {
				users[i].label.text = ucount[i].ToString();
				users[i].labelColor = new Color(0.99607843f,0.7372549f,0.20784314f);
			}
		}
	}
	
	public void OnClick(object obj) {
		string name = (string)obj;
		if (name.Equals(createBtn.name)) 
		{
			// The element is stored even when no create request follows.
			UserInfoScript.userInfo.castle.elemental = elemental[curSel];
			// Only a castle still named noname can be created; otherwise the click does nothing
			// more.
			if (UserInfoScript.userInfo.castle.name.Equals("noname"))
			{
				// Names longer than eight characters are rejected before any character check, and
				// the name is reset to noname so another attempt is still allowed.
				if (nameField.value.Length>8) {
					MsgPopupScript.instance.setError(10004); //이름이 너무 길다
					UserInfoScript.userInfo.castle.name = "noname";
					GameObject.Find ("USER").GetComponent<UserInfoScript>().main.top_field.setEnabled(false);
				} else {
					bool bIllegal = false;
					char[] nameArray = nameField.value.ToCharArray();
				    // Accepted characters are letters of any script (including caseless ones such
				    // as Hangul), decimal digits, and connector punctuation like the underscore. A
				    // space or hyphen makes the name illegal.
				    foreach (char c in nameArray) {
						Debug.Log ("char.GetUnicodeCategory(c) "+c+" : "+char.GetUnicodeCategory(c));
						if (char.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.LowercaseLetter && 
							char.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.UppercaseLetter &&
							char.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.OtherLetter &&
							char.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.DecimalDigitNumber &&
							char.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.ConnectorPunctuation) {
							bIllegal = true;
							GameObject.Find ("USER").GetComponent<UserInfoScript>().main.top_field.setEnabled(false);
							break;
						}
				    }	
					if (bIllegal) {
						MsgPopupScript.instance.setError(10002); //불가 문자
						UserInfoScript.userInfo.castle.name = "noname";
						GameObject.Find ("USER").GetComponent<UserInfoScript>().main.top_field.setEnabled(false);
						return;
					}
					
					UserInfoScript.userInfo.castle.name = nameField.value;
					Packet send = new Packet(PacketType.CM_CREATECASTLE);
					send.WriteString(UserInfoScript.userInfo.castle.name, StrLen.MAX_CASTLENAMELEN);
					// The element is sent one-based: curSel 2 is sent as 3.
					send.WriteInt(curSel+1);
					MainScript.net.SendData(send);
					GameObject.Find ("BGMSound").GetComponent<BGMSoundScript>().Play (GameObject.Find ("MonsterWarz"));
					GameObject.Find ("USER").GetComponent<UserInfoScript>().main.top_field.setEnabled(true);
				}
			}	
			
		} else { 
			// Redraws every button: the clicked one gets selected art and the others unselected
			// art, each replaced by the weak variant when its number matches weak_nation.
			for (int i=0; i<eleBtn.Length; ++i)
			{
				if (name.Equals(eleBtn[i].name))
				{
					eleBtn[i].style.normal.background = null;
					eleBtn[i].style.normal.background = (Resources.Load((i+1).ToString ("elemental_00")) as Texture2D);
					if(Language.lang != "kr"){
						eleBtn[i].style.normal.background = (Resources.Load((i+1).ToString ("elemental_00_"+Language.lang)) as Texture2D);
					}
					
					if(weak_nation == i+1){ //글로벌 추가.
						eleBtn[i].style.normal.background = (Resources.Load((i+1).ToString ("elemental_00_weak")) as Texture2D);
						if(Language.lang != "kr"){
							eleBtn[i].style.normal.background = (Resources.Load((i+1).ToString ("elemental_00_weak_"+Language.lang)) as Texture2D);
						}
					}
					
					selEle.label.text = Language.Get (elemental[i]);
					// Moves the element caption under the chosen button: index 2 gives x = 0.15 +
					// 0.7 = 0.85.
					selEle.positionAndSize.x = 0.15f + 0.35f*i;
					selEle.refreshRect();
					selEle.style.font = null;
					MainScript.SetFont(ref selEle.style, 13);					
					// curSel changes only here, so GetElemental and the next create request use
					// the last clicked button.
					curSel = i;
				} else {
					eleBtn[i].style.normal.background = null;
					eleBtn[i].style.normal.background = (Resources.Load((i+1).ToString ("elemental_00_off")) as Texture2D);
					if(Language.lang != "kr"){
						eleBtn[i].style.normal.background = (Resources.Load((i+1).ToString ("elemental_00_off_"+Language.lang)) as Texture2D);
					}
					if(weak_nation == i+1){
						eleBtn[i].style.normal.background = (Resources.Load((i+1).ToString ("elemental_00_weak_off")) as Texture2D);
						if(Language.lang != "kr"){
							eleBtn[i].style.normal.background = (Resources.Load((i+1).ToString ("elemental_00_weak_off_"+Language.lang)) as Texture2D);
						}
					}
				}
			}	
		}
	}
}
