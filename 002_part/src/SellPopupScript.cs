/*
 * Popup for selling monsters or hero cards. Open works out a unit price, then sets the slider and
 * number field to the range 1 to count, starting at count. OnModifySlider copies the slider into
 * the field, and OnValueChange clamps values typed by hand. Each frame while shown, Update turns
 * the count into the displayed price. Sell sends CM_SELL with the kind, id and count, and Cancel
 * or Escape close the popup and restore input.
 */
using UnityEngine;
using iGUI;

public class SellPopupScript : MonoBehaviour
{
    public iGUI.iGUINumberField sellCount;
    public iGUI.iGUIIntHorizontalSlider slider;
    public iGUI.iGUILabel priceKind;
    public iGUI.iGUILabel price;
    public iGUI.iGUIPanel parent;

    /// <summary>
    /// A monster id when bMonster is true, otherwise a card idx. Sent as the packet id.
    /// </summary>
    long idx;
    int unitPrice;
    int moncount;
    bool bMonster = true;

    // Use this for initialization
    void Start()
    {
    }

    void OnInit()
    {
        iGUI.iGUIContainer ct = gameObject.GetComponent<iGUI.iGUIContainer>();
        LScr.scaling(ref ct);

        // The slider thumb grows with the screen scale.
        slider.thumbStyle.fixedWidth *= LScr.Scale();
        slider.thumbStyle.fixedHeight *= LScr.Scale();

        MainScript.SetFont(ref slider.tipStyle, 15);

        MainScript.FontReplace(gameObject);
        // The thresholds add up. At scale 3.5 all three blocks run, and the last one leaves 180
        // and 70.
        if (LScr.Scale() > 1.0f)
        {
            parent.padding.top = 67;
            parent.style.padding.top = 30;
            parent.refreshRect();
        }

        if (LScr.Scale() > 2.0f)
        {
            parent.padding.top = 150;
            parent.style.padding.top = 40;
            parent.refreshRect();
        }

        if (LScr.Scale() > 3.0f)
        {
            parent.padding.top = 180;
            parent.style.padding.top = 70;
            parent.refreshRect();
        }
    }
	
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && parent.enabled)
        {
            exit_popup();
        }
		
        // Skips the price update while the panel is hidden.
        if (gameObject.GetComponent<iGUI.iGUIPanel>().enabled == false)
        {
            return;
        }

        int v = (int)sellCount.value;

        if (bMonster)
        {
            // Monsters sell at half price, with a floor of 1. Three at 5 gives 7 because 7.5 is
            // truncated, and one at 1 gives 1.
            price.label.text = Mathf.Max( 1, (int)(v * unitPrice * 0.5f)).ToString();
        }
        else
        {
            // Cards sell at the full unit price with no floor.
            price.label.text = (v * unitPrice).ToString();
        }
    }
    void OnValueChange(object obj)
    {
        // Clamps a typed value into the range 1 to maxValue, so 0 becomes 1.
        sellCount.value = Mathf.Max(1, Mathf.Min(sellCount.maxValue, sellCount.value));
    }

    public void Open(long monidx, int count, bool bMon)
    {
        StateChange.getInst().setEnable(false);
        idx = monidx;
        if (bMon)
        {
            // The id is cast to int and used to look up the monster's nuke price.
            DBMon mon = DBLocal.Monster((int)monidx);

            unitPrice = mon.nuke;
        }
        else
        {
            // Finds the card by its idx to get the hero id behind it.
            int i = UserInfoScript.CardList.FindIndex(r => r.idx == monidx);
            DBHero hero = DBLocal.Hero(UserInfoScript.CardList[i].id);

            long castlescore = UserInfoScript.userInfo.castle.score;
            int min = hero.price * 10;
            int max = hero.price * 1000;
            // The score is divided by 1000 before multiplying. Score 25000 at price 3 gives 75
            // inside the range 30 to 3000, while score 5000 gives 15 and rises to the minimum of
            // 30.
            unitPrice = (int)(castlescore / 1000L * hero.price);

            Debug.Log("castle score : " + castlescore + ":" + unitPrice + ":" + hero.price + ":" + min + ":" + max);

            if (unitPrice < min)
            {
                unitPrice = min;
                Debug.Log("min : " + unitPrice);
            }
            else
                if (unitPrice > max)
                {
                    unitPrice = max;
                    Debug.Log("max : " + unitPrice);
                }
        }
		
        moncount = count;
        slider.min = 1;
        slider.max = moncount;
        // The slider starts at the maximum, so the default sells every unit.
        slider.setValue(slider.max);
        sellCount.minValue = 1;
        sellCount.maxValue = slider.max;
        sellCount.value = slider.max;
        bMonster = bMon;

        parent.setEnabled(true);
        font_reset();
    }

    public void OnClick(object obj)
    {
        string res = (string)obj;
        if (res.Equals("Sell"))
        {
            int count = (int)sellCount.value;
            // A packet is only sent for a positive count.
            if (count > 0)
            {
                stSell pkt = new stSell();
                pkt.kind = (bMonster) ? 0 : 1;
                pkt.id = idx;
                pkt.count = count;
                Packet packet = new Packet(PacketType.CM_SELL);
                pkt.Write(ref packet);
                MainScript.net.SendData(packet);
            }
        }
        else
        {
            // Only Cancel restores input. After Sell, input stays blocked here.
            StateChange.getInst().setEnable(true);
        }

        // The panel closes for either button.
        parent.setEnabled(false);
    }

    public void OnModifySlider()
    {
        sellCount.value = slider.value;
    }

    public void exit_popup() //유저가 강제로 나가게 만들기 ESC키로
    {
        parent.setEnabled(false);
        StateChange.getInst().setEnable(true);
    }


    /// <summary>
    /// Sets labels and text areas to size 13, including inactive ones. Buttons and number fields
    /// are gathered without the include-inactive flag, so only active ones change.
    /// </summary>
    void font_reset()
    {
        // panel (parent object)
        iGUIPanel cont = gameObject.GetComponent<iGUIPanel>();
        if (cont != null)
        {
            cont.style.font = null;
            MainScript.SetFont(ref cont.style, 13);
        }

        // label
        iGUILabel[] lbls = gameObject.GetComponentsInChildren<iGUILabel>(true);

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
            MainScript.SetFont(ref texts[i].style, 13);

        }
        // button
        iGUIButton[] buts = gameObject.GetComponentsInChildren<iGUIButton>();

        for (int i = 0; i < buts.Length; i++)
        {
            buts[i].style.font = null;
            MainScript.SetFont(ref buts[i].style, 13);
        }

        // numberfield
        iGUINumberField[] fields = gameObject.GetComponentsInChildren<iGUINumberField>();

        for (int i = 0; i < fields.Length; i++)
        {
            fields[i].style.font = null;
            MainScript.SetFont(ref fields[i].style, 13);
        }
    }
}
