/*
 * Runs a popup that offers to recharge AP for crystals. Open blocks other input through
 * StateChange and shows the cost. OnClick sends the recharge request only when the player's
 * crystals cover that same cost. Cancel and Escape re-enable input, while both OK outcomes leave
 * it disabled.
 */
using UnityEngine;
using iGUI;

public class APChargePopupScript : MonoBehaviour{
	public iGUIPanel wnd;
	public iGUILabel lblneedCrystal;
	
	void OnInit(){
		LScr.scaling (ref wnd);
		// Both checks can pass, so for scale 2.5 the padding is set to 23 and then to 33.
		if (LScr.Scale() > 1.0f)
		{
			wnd.style.padding.top = 23;
			wnd.refreshRect();
		}
		if (LScr.Scale() > 2.0f)
		{
			wnd.style.padding.top = 33;
			wnd.refreshRect();
		}
		MainScript.FontReplace(this.gameObject);
	}
	
	public void Open() {
		StateChange.getInst().setEnable(false);
		lblneedCrystal.label.text = UserInfoScript.GetProperty(PropertyIdx.APCHARGE_CRYSTAL) + " " + Language.Get("Crystals");
		wnd.setEnabled(true);
		MainScript.SetFont(ref wnd.style, 13);
	}	
	
	void OnClick(object obj) {
		string action = (string)obj;
		if(action.Equals("OK")){
			// The cost is read again rather than taken from the label; for example, 40 crystals
			// against a cost of 50 sends no packet and raises the error.
			if(UserInfoScript.userInfo.finance.crystal >= UserInfoScript.GetProperty(PropertyIdx.APCHARGE_CRYSTAL)){
				Packet packet = new Packet(PacketType.CM_RECHARGEAP);
				MainScript.net.SendData(packet);
				
				wnd.setEnabled(false);
			}else{
				wnd.setEnabled(false);
				UserInfoScript.SetError((int)NETWORK_ERROR.NEED_MORE_CRYSTAL);
			}		
		}else{	
			wnd.setEnabled(false);
			StateChange.getInst().setEnable(true);
		}
	}	
	
	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape) && wnd.enabled){		
			exit_popup();
		}
	}

	public void exit_popup(){
		wnd.setEnabled(false);
		StateChange.getInst().setEnable(true);
	}
}
