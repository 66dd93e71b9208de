/*
 * Shows a language-specific attack banner for three seconds, then moves to the result view and
 * plays win or lose music according to the battle report.
 */
using UnityEngine;

public class AttackStandbyScript : MonoBehaviour {

	public iGUI.iGUIElement resultView, mainTab;
	public iGUI.iGUIImage img_attack;

	// Use this for initialization
	void Start () {
		iGUI.iGUIContainer con = this.gameObject.GetComponent<iGUI.iGUIContainer> ();
		if (Language.lang == "kr") {
			img_attack.image = (Texture2D)Resources.Load ("attack_kr");
		} else {
			img_attack.image = (Texture2D)Resources.Load ("attack_en");
		}
	}

	float standby = 0;
	public bool bwin = false;
	// Update is called once per frame
	void Update () {
		if (this.gameObject.GetComponent<iGUI.iGUIContainer> ().enabled == false) return;
		standby += Time.deltaTime;
		// Resetting the timer and disabling the container stop the countdown until the container
		// is enabled again.
		if (standby > 3f) {
			StateChange.getInst ().setNext (resultView.gameObject, false);
			if (UserInfoScript.battleReport.win > 0) 
				StateChange.bgm.play_win();
			else 
				StateChange.bgm.play_lose();
			standby = 0;
			this.gameObject.GetComponent<iGUI.iGUIContainer> ().setEnabled(false);
		}
	}
	void OnClick(object obj) {
	}
}
