/*
 * A confirmation panel for deleting the player's castle: the player must type the castle's exact
 * name before a CM_DELETECASTLE packet is sent. OnEnable empties the text field each time the
 * panel is shown, and Start scales the panel and fills in the description text. Update reapplies
 * fonts every frame while the panel is enabled. OnClick handles both the confirm button and any
 * other button, and it closes the panel on every path.
 */
using UnityEngine;
using iGUI;

public class DeleteConfirm : MonoBehaviour
{
	public iGUIPanel pnl;
	public iGUITextarea ta;
	public iGUITextfield tf;
	public iGUIButton btn;
	// Use this for initialization
	void Start () {
		LScr.scaling(ref pnl);
		// Thresholds are checked from the highest down: a scale above 2 gets 32, above 1 gets 16,
		// and anything else keeps the existing padding (for example, 1.5 gives 16).
		if(LScr.Scale()>2f)
		{
			pnl.style.padding.top = 32;
		}else if(LScr.Scale()>1f)
		{
			pnl.style.padding.top = 16;
		}
		MainScript.FontReplace(gameObject);
		ta.value = Language.Get("deleteconfirmdesc");
	}
	void Update()
	{
		if(pnl.enabled)
			font_reset();
	}
	
	void OnClick(object obj)
	{
		string tname = (string)obj;
		if(tname.Equals(btn.name))
		{
			// The comparison is exact and case-sensitive. A mismatch only shows a message, and no
			// packet is sent.
			if(tf.value.Equals(UserInfoScript.userInfo.castle.name))
			{			
				Packet packet = new Packet(PacketType.CM_DELETECASTLE);
				MainScript.net.SendData(packet);					
			}else
			{				
				MsgPopupScript.instance.setMessage(Language.Get("Castle Name is incorrect"));
			}
		}else
		{
			// Any button other than btn acts as cancel and re-enables StateChange. The confirm
			// path does not re-enable it here.
			StateChange.getInst().setEnable(true);
		}
		pnl.setEnabled(false);
	}
	void OnEnable()
	{
		tf.value = string.Empty;
	}
	/// <summary>
	/// Clears each component's font and reassigns it through SetFont: size 12 for textareas and 13
	/// for everything else. The button lookup omits the includeInactive flag, so inactive buttons
	/// are skipped.
	/// </summary>
	void font_reset()
	{
		float fscale = LScr.Scale();
		bool is_LargeScreen = fscale>1f;
		iGUIPanel cmp_panel = this.gameObject.GetComponent<iGUIPanel>();
		if(cmp_panel != null)
		{
			cmp_panel.style.font = null;
			MainScript.SetFont(ref cmp_panel.style,13);
		}
		
		iGUILabel[] cmp_label = this.gameObject.GetComponentsInChildren<iGUILabel>(true);
		foreach(iGUILabel label in cmp_label)
		{
			label.style.font = null;
			MainScript.SetFont(ref label.style, 13);
		}
		iGUITextarea[] cmp_textarea = this.gameObject.GetComponentsInChildren<iGUITextarea>(true);
		foreach(iGUITextarea i_tarea in cmp_textarea)
		{
			i_tarea.style.font = null;
			MainScript.SetFont(ref i_tarea.style, 12);
		}
		
		iGUIButton[] cmp_button = this.gameObject.GetComponentsInChildren<iGUIButton>();
		foreach(iGUIButton button in cmp_button)
		{
			button.style.font = null;
			MainScript.SetFont(ref button.style, 13);
		}
		
		iGUITextfield[] cmp_text = this.gameObject.GetComponentsInChildren<iGUITextfield>(true);
		foreach(iGUITextfield text in cmp_text)
		{
			text.style.font = null;
			MainScript.SetFont(ref text.style, 13);
		}
	}
	void OnValueChange(){}
}
