/*
 * Shows one confirmation popup whose title, body text and OK action depend on an integer kind that
 * Open stores and OnClick reads back. For kinds 2, 3 and 5, call setRevokeTarget, setProduct or
 * SetItemInfo before Open, because Open formats text from those fields and OnClick sends them to
 * the server. Open blocks background input through StateChange and shows the window, and
 * setScrollView rebuilds the scroll view as a single read-only text area sized to its text.
 * OnClick hides the window on every button, but only Cancel and kinds 1, 2 and 5 restore input.
 * Kinds 0, 3 and 4 hand control to another popup, the crystal shop or the nation change screen.
 */
using UnityEngine;
using iGUI;
public class ResetPopupScript : MonoBehaviour
{
	// Kinds passed to Open by name.
	public static class RESETPOPUPTYPE {
		public const int REQUEST_REVOKE = 2;
	}
	
    public iGUI.iGUIPanel wnd;
    public iGUI.iGUIScrollView sv;
    public iGUI.iGUIButton okBtn;
	public iGUI.iGUIPanel confirmPopup;
	
	/// <summary>
	/// Also takes values 2 to 5, which handle alliance revoke, store purchase, nation change and
	/// cash buff purchase.
	/// </summary>
	int typeKind;				// 0 : resetcastle, 1 : armageddon
	/// <summary>
	/// Written as a long into the CM_DISMISSALLY packet when kind 2 is confirmed.
	/// </summary>
	long revokeTarget;
    /// <summary>
    /// productName and productPrice fill the two placeholders of the kind 3 confirmation text.
    /// </summary>
    string productName;
    string productPrice;
    /// <summary>
    /// Open(5) reads its itemid, term and crystal for display, and OnClick sends its groupid and
    /// itemid.
    /// </summary>
    stCashBuffListInfo cashBuff;
    public iGUI.iGUIContainer change_nation;
    public iGUI.iGUIContainer main_top;
    public ChangeNationScript change_nation_script;

    void OnInit()
    {
        LScr.scaling(ref wnd);

		// The thresholds add up: above scale 2 both blocks run, and the second one leaves the top
		// padding at 33.
		if (LScr.Scale() > 1.0f) {
            wnd.style.padding.top = 23;
            wnd.refreshRect();
        }
       
		if (LScr.Scale() > 2.0f) {
            wnd.style.padding.top = 33;
            wnd.refreshRect();
        }

        MainScript.FontReplace(gameObject);
    }
    void OnClick(object obj)
    {
        string name = (string)obj;

        // Any name other than "Cancel" counts as the OK button.
        if (name.Equals("Cancel"))
        {
			StateChange.getInst().setEnable(true);
		}
        else
        {
			// 확인팝업창
			switch(typeKind) {
			// Only opens the second confirmation. Input stays blocked here, so that popup must
			// restore it.
			case 0: confirmPopup.setEnabled(true); break; // resetCastle
			case 1:	// armageddon
				{
					Packet pkt = new Packet(PacketType.CM_STARTARMAGEDDON);
					MainScript.net.SendData(pkt);
					StateChange.getInst().setEnable(true);
				}
				break;  
			case RESETPOPUPTYPE.REQUEST_REVOKE:
				{
					Packet pkt = new Packet(PacketType.CM_DISMISSALLY);
					pkt.WriteLong(revokeTarget);
					MainScript.net.SendData(pkt);
					StateChange.getInst().setEnable(true);
				}
				break;
            // Passes the purchase to the CrystalShop object. Input is not re-enabled here.
            case 3:
                GameObject.Find("CrystalShop").GetComponent<CrystalShopScript>().CheckPurchase();
                break;
            case 4:  //국적 변경

                // Hides the main views and the top field and brings up the nation change container
                // with fresh data. Input stays blocked while that screen is open.
                GameObject.Find("Help View").GetComponent<iGUI.iGUIContainer>().setEnabled(false);
                GameObject.Find("mainTab_Container").GetComponent<iGUI.iGUIContainer>().setEnabled(false);
                main_top.setEnabled(false);

                change_nation.gameObject.SetActiveRecursively(true);
                change_nation.setEnabled(true);
                change_nation_script.init_nationchange_info();

				UserInfoScript uis = GameObject.Find("USER").GetComponent<UserInfoScript>();
				uis.main.top_field.setEnabled (false);

                break;
            case 5:
                {
                    Packet pkt = new Packet(PacketType.CM_BUYCASHBUFF);
                    pkt.WriteInt(cashBuff.groupid);
                    pkt.WriteInt(cashBuff.itemid);
                    MainScript.net.SendData(pkt);                    
                }
                StateChange.getInst().setEnable(true);
                break;
			}
        }
        // Runs for every button, Cancel included.
        wnd.setEnabled(false);
    }
	
    public void Open(int kind)
    {
		typeKind = kind;
		// Clearing first keeps a single text area in the scroll view, even when the popup is
		// reopened.
		sv.removeAll();
		
		switch(kind)
		{
		case 0: // resetCastle
			wnd.label.text = Language.Get("Reset");
			setScrollView(Language.Get("resetCastle"));
			okBtn.label.text = Language.Get("Reset");
			break;
		case 1: // Armageddon
			wnd.label.text = Language.Get("Armageddon");
			setScrollView(Language.Get("armageddonDesc"));
			okBtn.label.text = Language.Get("Start");
			break;
		case RESETPOPUPTYPE.REQUEST_REVOKE: // Cancel
			wnd.label.text = Language.Get("Cancel");
			setScrollView(Language.Get("Allycanceldesc"));
			okBtn.label.text = Language.Get("Yes");
			break;
		case 3: // StorePurchase
		{
			wnd.label.text = "";
			setScrollView(string.Format(Language.Get("tstoreconfirm"),productName, productPrice));
			okBtn.label.text = Language.Get("Yes");
		}
			break;
        case 4: //국적변경
            wnd.label.text = Language.Get("Change Nation");            
			setScrollView(Language.Get("Change Nation Caution"));
            okBtn.label.text = Language.Get("Yes");
            break;
        case 5:
            wnd.label.text = Language.Get("cashbuff" + cashBuff.itemid); 
            // term is divided by 86400 to get whole days, so 259200 shows as 3.
            setScrollView(string.Format(Language.Get("Cashbuff_def_desc"), GetDay_value(cashBuff.term), cashBuff.crystal));
            okBtn.label.text = Language.Get("Yes");
            break;
		}
		
        // Blocks input behind the popup until OnClick or a follow-up screen enables it again.
        StateChange.getInst().setEnable(false);
        wnd.setEnabled(true);
    }
	
	public void setRevokeTarget(long userid)
	{
		revokeTarget = userid;
	}
	
	public void setProduct(string name,string price)
	{
		productName = name;
		productPrice = price;
	}

	void setScrollView(string desc)
	{
	    // Starts with a 10-unit top margin, then adds the text height and a 10-unit bottom margin.
	    float areaHeight = LScr.Get(10f);

		iGUITextarea cont;
        cont = sv.addElement<iGUITextarea>();
        cont.setPositionAndSize(LScr.Get(new Rect(20, 30, 210, 100)));
		cont.value = desc;
		cont.style.normal.background = null;
		cont.labelWidth = 0;
		cont.readOnly = true;
        cont.style.normal.textColor = new Color(1.0f, 0.7372549f, 0.22352941f);
		cont.style.alignment = TextAnchor.UpperCenter;
		font_reset();
        
		GUIContent content = new GUIContent(cont.value);
		// Measured after font_reset so that the height matches the font the text is drawn in.
		cont.positionAndSize.height = cont.style.CalcHeight(content, cont.positionAndSize.width);
		
		areaHeight += cont.positionAndSize.height + LScr.Get(10f);

		sv.areaHeight = areaHeight;
		sv.refreshRect();
		font_reset();
		// Applies size 13 to the window title, after font_reset has reset the child elements.
		wnd.style.font = null;
		MainScript.SetFont(ref wnd.style, 13);
	}
	
	public void SetItemInfo(stCashBuffListInfo item)
	{
		cashBuff = item;
	}

	public int GetDay_value(int datetime)
	{
		Debug.Log ("datetime : " + datetime);

		// Integer division rounds down, so 100000 seconds gives 1 day.
		return datetime / 86400;
	}

	void font_reset()
	{
		// panel (parent object)
		iGUIPanel cont = gameObject.GetComponent<iGUIPanel>();
		// The panel's font is cleared here but not set again.
		if (cont != null)
		{
		cont.style.font = null; 
		}
		
		// label
		iGUILabel[] lbls = gameObject.GetComponentsInChildren<iGUILabel>(true);
		// Includes inactive labels. Labels get size 13, and the text areas below get 15.
		for (int i = 0; i < lbls.Length; i++)
		{   

		 	lbls[i].style.font = null;
			MainScript.SetFont(ref lbls[i].style, 13);
		}


		// textarea
		iGUITextarea[] texts = gameObject.GetComponentsInChildren<iGUITextarea>(true);
		
		for (int i = 0; i < texts.Length; i++)
		{
			texts[i].style.font = null;
			MainScript.SetFont(ref texts[i].style, 15);
		}
	}
	
}
