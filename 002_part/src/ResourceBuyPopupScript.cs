/*
 * Popup that spends crystals to buy gold (kind 1) or the other resource, labelled Nuke. Open reads
 * the exchange rate, minimum and maximum properties, configures the count field, and shows the
 * yield per crystal. OnValueChange multiplies that yield by the chosen count. OK sends
 * CM_BUYRESOURCE with the kind and count, or shows error 3 when the count is more than the
 * crystals held. Cancel and Escape hide the window and restore input.
 */
using UnityEngine;

public class ResourceBuyPopupScript : MonoBehaviour
{
    private iGUI.iGUIPanel wnd;
    private iGUI.iGUINumberField nfield;
	public iGUI.iGUILabel lblText;
    public iGUI.iGUILabel lblResult;
    public iGUI.iGUIImage imgIcon;
    public iGUI.iGUILabel vc_name;
    /// <summary>
    /// Sent as the first int of the buy packet. Only 1 selects the gold texts, and any other value
    /// shows the Nuke texts.
    /// </summary>
    int toBuyKind = 1;

    long exch_rate;
    long exch_min;
    long exch_max;

    void OnInit()
    {
        wnd = GetComponent<iGUI.iGUIPanel>();
        nfield = GetComponentInChildren<iGUI.iGUINumberField>();

        LScr.scaling(ref wnd);

        if (LScr.Scale() > 1.0f)
        {
            wnd.style.padding.top = 23;
            wnd.padding.top =  67;
            wnd.refreshRect();
        }

        if (LScr.Scale() > 2.0f)
        {
            wnd.style.padding.top = 33;
            wnd.padding.top = 130;
            wnd.refreshRect();
        }

        MainScript.FontReplace(gameObject);
    }
    public void Open(int buyKind)
    {
        exch_rate = UserInfoScript.GetProperty(PropertyIdx.EXCHANGE_RATE);
        exch_min = UserInfoScript.GetProperty(PropertyIdx.EXCHANGE_MIN);
        exch_max = UserInfoScript.GetProperty(PropertyIdx.EXCHANGE_MAX);
        toBuyKind = buyKind;
        nfield.value = 1; 
		nfield.minValue = 1;
		// Capped at the lower of the crystal balance and 9999.
		nfield.maxValue = System.Math.Min(UserInfoScript.userInfo.finance.crystal,9999);
		
        // Rounds the castle score down to a multiple of exch_rate. With score 12345 and rate 1000,
        // this gives 12000.
        long rate = UserInfoScript.userInfo.castle.score / exch_rate * exch_rate;

        // Clamped into [exch_min, exch_max]. With min 5000 and max 10000, 12000 becomes 10000.
        rate = System.Math.Max(exch_min, System.Math.Min(rate, exch_max));
        
        if (buyKind == 1)
        {
            wnd.label.text = Language.Get("Buy Gold");
            lblText.label.text = Language.Get("to buy Gold");
            lblResult.label.text = System.Convert.ToString(rate);
            imgIcon.image = (Texture2D)Resources.Load("icon_gold");
        }
        else
        {
            wnd.label.text = Language.Get("Buy Nuke");
            nfield.value = 1;
            lblText.label.text = Language.Get("to buy Nuke");
            lblResult.label.text = System.Convert.ToString(rate);
            imgIcon.image = (Texture2D)Resources.Load("icon_magicstone");
           
        }
		
        StateChange.getInst().setEnable(false);
        wnd.setEnabled(true);
        MainScript.SetFont(ref wnd.style, 13);
    }
    void OnValueChange(object obj)
    {
        // The field value is truncated to an int before use.
        int value = (int)nfield.value;
        long rate = UserInfoScript.userInfo.castle.score / exch_rate * exch_rate;
		
		// The per-crystal yield is clamped first and then multiplied. A yield of 10000 with 3
		// crystals shows 30000.
		rate = System.Math.Max(exch_min, System.Math.Min(rate, exch_max)) * value;
		
        lblResult.label.text = System.Convert.ToString(rate);

        // Only English switches between singular and plural for the currency name.
        if (Language.lang == "en")
        {
            if (value < 2)
            {
                vc_name.label.text = Language.Get("Crystal");
            }
            else
            {
                vc_name.label.text = Language.Get("Crystals");
            }
        }
    }

    void Update()
    { 
        // Escape only closes the popup while the window is shown.
        if (Input.GetKeyDown(KeyCode.Escape) && wnd.enabled)
        {
            exit_popup();
        }
    }
    void OnClick(object obj)
    {
        string s = (string)obj;
        if (s.Equals("OK"))
        {
            // Checks against the current crystal balance when OK is pressed. Input stays blocked
            // on this path.
            if (nfield.value > UserInfoScript.userInfo.finance.crystal)
            {
                wnd.setEnabled(false);
                UserInfoScript.SetError(3);
            }
            else
            {
                // On success the window closes, but input is not re-enabled here.
                wnd.setEnabled(false);
                Packet pkt = new Packet(PacketType.CM_BUYRESOURCE);
                pkt.WriteInt(toBuyKind);
                pkt.WriteInt((int)nfield.value);
                MainScript.net.SendData(pkt);
            }
        }
        else
        {
            wnd.setEnabled(false);
            StateChange.getInst().setEnable(true);
        }
    }

    public void exit_popup() //유저가 강제로 나가게 만들기 ESC키로
    {
        wnd.setEnabled(false);
        StateChange.getInst().setEnable(true);
    }
}
