/*
 * Lets the player pick a new elemental nation for their castle and submit the move.
 * init_nationchange_info asks the server to prepare the move, marks the weak nation, disables the
 * player's current nation and runs OnInit once. init shows the user count for each nation.
 * Clicking a nation button records it as the 1-based new_elemental_num and restyles every button,
 * and the create button sends the old and new numbers together. Texture names come from formatting
 * the 1-based index into a pattern, so index 1 turns "elemental_00" into "elemental_01".
 */
using UnityEngine;
using iGUI;

public class ChangeNationScript : MonoBehaviour
{
	public iGUIElement createBtn;
	public iGUIElement BackBtn;
	public iGUILabel selEle;	
	public iGUILabel desc;
	public iGUIButton[] eleBtn;
	public iGUILabel[] users;
	
	public iGUILabel lbl_title, lbl_select;

	int curSel;
	/// <summary>
	/// Nation names in button order; a nation's number is its index plus 1.
	/// </summary>
	string[] elemental = {"Fire","Water","Earth"};

	bool bInit = false;

	/// <summary>
	/// 1-based number of the nation flagged weak, or 0 when there is none.
	/// </summary>
	public int weak_nation = 0;
	public int old_elemental_num ;
	public int new_elemental_num ;
	public iGUIImage logoimage;
	
	public bool isinit = false;
	/// <summary>
	/// Scales and localises the window; init_nationchange_info guards the call so it runs once.
	/// </summary>
	void OnInit()
	{
		iGUIContainer wnd = this.gameObject.GetComponent<iGUIContainer>();
		LScr.scaling(ref wnd);
		MainScript.FontReplace(this.gameObject);
		
		selEle.setEnabled(false);
		desc.label.text = Language.Get("ChangeNationDesc");
		
        if(Language.lang != "kr")
        {
            MainScript.SetFont(ref desc.style,11);
        }
		createBtn.label.text = Language.Get("Change Nation");
		
        if(Language.GetLang() != "kr")
        {
                logoimage.image = (Texture2D)Resources.Load("main_title_" + Language.lang);
				image_nation_change();
        }
		
		if(Language.lang != "kr")
		{
			lbl_title.label.text = Language.Get("Switch Kingdom");
			lbl_select.label.text = Language.Get("Select Kingdom");
		}		
	}
	
	public void image_nation_change()
    {
		for(int i=0; i< eleBtn.Length; i++)
		{
			// Each button takes its localised image, and the weak nation's button takes the weak
			// variant instead.
			eleBtn[i].style.normal.background = (Texture2D)Resources.Load((i+1).ToString("elemental_00_" + Language.lang));
			if(weak_nation == (i+1))
			{
					eleBtn[i].style.normal.background = (Texture2D)Resources.Load((i+1).ToString("elemental_00_weak_" + Language.lang));
			}
		}
	}
	
	/// <summary>
	/// Finds the player's current nation, stores its 1-based number and disables its button so it
	/// cannot be picked. If no name matches, old_elemental_num keeps its previous value. eleBtn
	/// needs at least 3 entries.
	/// </summary>
	public void GetOldele_number()
	{
		for(int i=0; i< elemental.Length; i++)
		{
			if(UserInfoScript.userInfo.castle.elemental == elemental[i])
			{
				old_elemental_num = i+1;
				eleBtn[i].setEnabled(false);
			}
			else
			{
				eleBtn[i].setEnabled(true);
			}
		}
	}	
	
	public void GetWeaknationinfo()
	{
		// weaknation must lie from 1 to eleBtn.Length for the index below. Nation 1 gets the
		// "weak" image, while any other weak nation gets the "weak_off" image.
		if(UserInfoScript.weaknation > 0)
		{
			weak_nation = UserInfoScript.weaknation;
			if(weak_nation ==1 )
            {
               if(Language.lang == "kr")
                {
                    eleBtn[weak_nation-1].style.normal.background = (Texture2D)Resources.Load(weak_nation.ToString("elemental_00_weak"));
                }
                else
                {
				    eleBtn[weak_nation-1].style.normal.background = (Texture2D)Resources.Load(weak_nation.ToString("elemental_00_weak_" + Language.lang));
                }

			}
			else
			{
                	if(Language.lang == "kr")
                    {
                        eleBtn[weak_nation-1].style.normal.background = (Texture2D)Resources.Load(weak_nation.ToString("elemental_00_weak_off"));       
                    }
                    else
                    {
						eleBtn[weak_nation-1].style.normal.background = (Texture2D)Resources.Load(weak_nation.ToString("elemental_00_weak_off" + "_" +Language.lang));
                    }
			}

			Debug.Log(eleBtn[weak_nation-1].style.normal.background);
		}
	}

	
	public string GetElemental()
	{
		return elemental[curSel];
	}
	
	/// <summary>
	/// The preparation request is sent before the local button state is set up.
	/// </summary>
	public void init_nationchange_info()
	{
		Packet packet = new Packet((ushort)PacketType.CM_PREPAREASYLUM);
		MainScript.net.SendData(packet);	
		GetWeaknationinfo();
		GetOldele_number();
		
		if(isinit == false)
		{
			OnInit();
			isinit = true;
		}		
	}
	
	/// <summary>
	/// Negative counts mark a full nation and show "FULL" in red; other counts show the number in
	/// amber. The loop stops one short of the end, so the final entry of ucount is not displayed.
	/// </summary>
	public void init(int[] ucount)
	{
		for(int i = 0; i < ucount.Length-1; i++)
		{
			if(ucount[i] < 0)
			{
				users[i].label.text = "FULL";
				users[i].labelColor = new Color(1.0f, 42f/255f, 0.0f);
			}
			else
			{
				users[i].label.text = ucount[i].ToString();
				users[i].labelColor = new Color(254f/255f, 188f/255f, 53f/255f);
			}
		}
	}
	
	public void OnClick(object obj)
	{
		string tag = (string) obj;
		
		if(tag.Equals(createBtn.name))
		{
			// new_elemental_num stays 0 until a nation button is clicked, so submitting without a
			// choice raises error 503.
			if(new_elemental_num > 0)
			{
				Packet packet = new Packet((ushort)PacketType.CM_SEEKASYLUM);
				packet.WriteInt(old_elemental_num);
				packet.WriteInt(new_elemental_num);
				MainScript.net.SendData(packet);	
			}
			else
			{
				MsgPopupScript.instance.setError(503);
			}			
		}
		else
			if(tag.Equals(BackBtn.name))
		{
			// Going back is blocked while a message popup is open; otherwise the help, top menu
			// and tab views are restored and this window is deactivated.
			if(MsgPopupScript.instance.wnd.enabled == false)
			{
				GetComponent<iGUIContainer>().setEnabled(false);
				GameObject.Find("Help View").GetComponent<iGUIContainer>().setEnabled(true);
				GameObject.Find("MainTopMenu").GetComponent<iGUIContainer>().setEnabled(true);
				GameObject.Find("mainTab_Container").GetComponent<iGUIContainer>().setEnabled(true);
				GameObject.Find("USER").GetComponent<UserInfoScript>().main.top_field.setEnabled(true);	
				gameObject.SetActiveRecursively(false);
				
				StateChange.getInst().setEnable(true);
			}
		}
		else
		{	
			// The clicked button gets its "on" image, or the weak image if it is the weak nation,
			// and every other button gets its "off" image, so only the clicked one appears
			// selected.
			for(int i= 0;i< eleBtn.Length;i++)
			{
				if(tag.Equals(eleBtn[i].name))
				{

					eleBtn[i].style.normal.background = null;
					if(Language.lang=="kr")
					{
						eleBtn[i].style.normal.background = (Texture2D)Resources.Load((i+1).ToString("elemental_00"));
					}
					else
					{
						eleBtn[i].style.normal.background = (Texture2D)Resources.Load((i+1).ToString("elemental_00_" + Language.lang));
					}
					
					if(weak_nation == (i+1))
					{
						if(Language.lang == "kr")
						{
							eleBtn[i].style.normal.background = (Texture2D)Resources.Load((i+1).ToString("elemental_00_weak"));
						}
						else
						{
							eleBtn[i].style.normal.background = (Texture2D)Resources.Load((i+1).ToString("elemental_00_weak_" +Language.lang));
						}
						
					}

					selEle.setEnabled(true);
					selEle.label.text = Language.Get(elemental[i]);
					// Moves the selection label over the chosen button: index 0 at x 0.15, 1 at
					// 0.5 and 2 at 0.85.
					selEle.positionAndSize.x = 0.15f+0.35f*i;
					selEle.refreshRect();
					MainScript.SetFont(ref selEle.style,13);
					curSel = i;
					
					new_elemental_num = i+1;
				}
				else
				{
					eleBtn[i].style.normal.background = null;
					if(Language.lang == "kr")
					{
						eleBtn[i].style.normal.background = (Texture2D)Resources.Load((i+1).ToString("elemental_00_off"));
					}
					else
					{
						eleBtn[i].style.normal.background = (Texture2D)Resources.Load((i+1).ToString("elemental_00_off"+ "_" +Language.lang));
					}
					
					if(weak_nation == (i+1))
					{
						if(Language.lang == "kr")
						{
							eleBtn[i].style.normal.background = (Texture2D)Resources.Load((i+1).ToString("elemental_00_weak_off"));
						}
						else
						{
							eleBtn[i].style.normal.background = (Texture2D)Resources.Load((i+1).ToString("elemental_00_weak_off" + "_" +Language.lang));
						}
					}
				}
			}
		}
	}
}
