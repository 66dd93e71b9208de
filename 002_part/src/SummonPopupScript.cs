/*
 * Runs the summon popup for one monster. Open reads the monster's price and time, caps the slider
 * and disables the screens behind the popup. Update recalculates the cost and time labels from the
 * chosen count every frame and drives the tutorial highlight. OnClick sends a CM_SUMMON packet on
 * "OK" or closes the popup on any other button.
 */
using UnityEngine;
using iGUI;

public class SummonPopupScript : MonoBehaviour
{
	public iGUIPanel parent;
	public iGUINumberField summonCount;
	public iGUILabel nuke;
	public iGUILabel time;
	public iGUIIntHorizontalSlider slider;
	
	int monidx;
	int unitPrice;
	int unitTime;
	
	public iGUIButton summon_btn;
	public iGUIProgressBar touchbox_summon;
	
	void Start()
	{
	}
	
	void OnInit()
	{
		LScr.scaling(ref parent);
		
		slider.thumbStyle.fixedWidth *= LScr.Scale();
		slider.thumbStyle.fixedHeight *= LScr.Scale();
		MainScript.SetFont(ref slider.tipStyle, 15);
		
		// The checks run in order and later ones overwrite earlier ones. A scale of 2.5 ends with
		// padding 150 and a style padding of 40.
		if(LScr.Scale() > 1)
		{
			parent.padding.top = 67;
			parent.style.padding.top = 30;
			parent.refreshRect();
		}
		if(LScr.Scale() > 2)
		{
			parent.padding.top = 150;
			parent.style.padding.top = 40;
			parent.refreshRect();
		}
		if(LScr.Scale() > 3)
		{
			parent.padding.top = 180;
			parent.style.padding.top = 70;
			parent.refreshRect();
		}
		


		MainScript.FontReplace(gameObject);
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && parent.enabled)
		{
			exit_popup();
		}
		
		// With count 3, a unit price of 300 and a unit time of 20, the labels read 900 and 60.
		int count = (int)summonCount.value;
		nuke.label.text = (count * unitPrice).ToString();
		time.label.text = (count * unitTime).ToString();

		if (TutorialPopupScript.tutorial_step == 3) 
		{
			touchbox_summon.setEnabled(true);
			touchbox_summon.setPositionAndSize(summon_btn.positionAndSize);
			touchbox_summon.fillStyle.normal.background = TutorialScript.isChange 
				? TutorialScript.on
				: TutorialScript.off;
		}
	}

	public void Open(int monidx)
	{
		StateChange.getInst().setEnable(false);
		this.monidx = monidx;
		DBMon mb = DBLocal.Monster(monidx);
		unitPrice = mb.nuke;
		unitTime = mb.power;
		summonCount.value = 1.0f;
		slider.min = 1;
		slider.max = 1;
		slider.setValue(1);
		stAvailMon mon = UserInfoScript.ownMonList.Find(r => r.monidx == monidx);
		// The maximum is the smaller of the remaining capacity and the affordable count. For
		// example, 1000 nuke at a price of 300 gives 3 by integer division; a cap of 20 with 18
		// owned gives 2; so the slider maximum is 2.
		ulong availByNuke = UserInfoScript.userInfo.finance.nuke / (ulong)unitPrice;
		slider.max = (int)System.Math.Min((ulong)(UserInfoScript.GetProperty(PropertyIdx.MON_QUANTITY_MAX) - mon.owncount), availByNuke);

		parent.setEnabled(true);
		MainScript.SetFont(ref parent.style, 13);
	}

	public void OnClick(System.Object obj)
	{
		string str = (string)obj;
		if (str.Equals("OK"))
		{
			// Only a positive count sends the request.
			int count = (int)summonCount.value;
			if (count > 0)
			{
				Packet msg = new Packet(PacketType.CM_SUMMON);
				msg.WriteInt(monidx);
				msg.WriteInt(count);
				MainScript.net.SendData(msg);
				
				if (TutorialPopupScript.tutorial_step == 3)
				{
					GameObject.Find ("Tutorial_popup").GetComponent<TutorialPopupScript> ().tutorial_step_finish = true;
					GameObject.Find ("Tutorial_popup").GetComponent<TutorialPopupScript> ().Open (TutorialPopupScript.tutorial_step);
					
					UnitDetailScript.touchbox_unitdetail.setEnabled(false);
				}

				parent.setEnabled(false);
			}
		}
		else
		{
			StateChange.getInst().setEnable(true);
			parent.setEnabled(false);
		}
	}
	
	/// <summary>
	/// Copies the slider into the number field that Update and OnClick read.
	/// </summary>
	public void OnModifySlider()
	{
		summonCount.value = slider.value;
	}
	
	public void exit_popup() {
		parent.setEnabled(false);
		StateChange.getInst().setEnable(true);
	}
}
