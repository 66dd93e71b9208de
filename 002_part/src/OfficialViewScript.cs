/*
 * Shows the player's current castle position and the next one: the name, three rates and the medal
 * and gem costs. init_nextpos_info fills the labels from UserInfoScript's static position data,
 * re-lays them out for English and then resets every child font to size 13. OnClick sends a
 * request to buy the next position, paid with medals or with gems.
 */
using UnityEngine;
using iGUI;

public class OfficialViewScript : MonoBehaviour {
	
	public iGUILabel collectRate;
	public iGUILabel defenceRate;
	public iGUILabel attackRezRate;
	public iGUILabel namek;
	public iGUILabel lbl_title;
	public iGUILabel revive_desc;
	
	public iGUILabel txt_namek;
	public iGUILabel txt_collectRate;
	public iGUILabel txt_defenceRate;
	public iGUILabel txt_attackRezRate;
	public iGUILabel txt_nextpost;
	
	public iGUIImage img_back_ground;
	public iGUIButton btn_buy_medal;
	public iGUIButton btn_buy_gem;
	
	void OnInit()
	{
		iGUIContainer container = gameObject.GetComponent<iGUIContainer>();
		
		LScr.scaling(ref container);

		MainScript.FontReplace( gameObject );
	}


	
	/// <summary>
	/// Only the medal button sends 0; any other button name sends 1.
	/// </summary>
	public void OnClick(object obj)
	{
		string btnName = (string)obj;
		
		int ebuy = 0;
		if(btnName.Equals(btn_buy_medal.name)){
			ebuy = 0;
		}else{
			ebuy = 1;
		}
		
		Packet pk = new Packet(PacketType.CM_BUYCASTLEPOSITION);
		// The position number is written before the payment flag; this write order is the packet
		// layout.
		pk.WriteInt(UserInfoScript.next_castle_position.number);
		pk.WriteInt(ebuy);
		MainScript.net.SendData(pk);
	}
	
	/// <summary>
	/// Reads UserInfoScript.my_castle_position and next_castle_position, so both must already be
	/// filled.
	/// </summary>
	public void init_nextpos_info()
	{
		Debug.Log("UserInfoScript.userInfo.castle.position : "+ UserInfoScript.userInfo.castle.position);
		
		string _lbl_title = string.Empty;
		
		Debug.Log("CC------------->"+UserInfoScript.next_castle_position.number.ToString());
		Debug.Log("UserInfoScript.default_data : "+ UserInfoScript.default_data);
		
		// With default_data, the names come straight from the position data. Otherwise they come
		// from a localized key, e.g. position 3 looks up "Pos3".
		if(UserInfoScript.default_data)
		{
			_lbl_title = UserInfoScript.my_castle_position.namek;
			namek.label.text = UserInfoScript.next_castle_position.namek;
		}else{
			_lbl_title = Language.Get("Pos"+UserInfoScript.my_castle_position.number.ToString());
			namek.label.text = Language.Get("Pos"+UserInfoScript.next_castle_position.number.ToString());
		}
		
		// Gives a title such as the castle name followed by the position in brackets.
		lbl_title.label.text = UserInfoScript.userInfo.castle.name+"("+_lbl_title+")";
		
		// Compares against the localized "King" text. At that position only the current rates are
		// shown and both buy buttons are disabled, with their labels left unchanged.
		if(_lbl_title == Language.Get("King")){
			collectRate.label.text = UserInfoScript.my_castle_position.collectRate.ToString()+"%";
			defenceRate.label.text = UserInfoScript.my_castle_position.defenceRate.ToString()+"%";
			attackRezRate.label.text = UserInfoScript.my_castle_position.attackRezRate.ToString()+"%";
			
			btn_buy_gem.setEnabled( false );
			btn_buy_medal.setEnabled( false );
		}else{
			// Shows current and next values, e.g. "10% -> 15%".
			collectRate.label.text = UserInfoScript.my_castle_position.collectRate.ToString()+"% -> "+UserInfoScript.next_castle_position.collectRate.ToString()+"%";
			defenceRate.label.text = UserInfoScript.my_castle_position.defenceRate.ToString()+"% -> "+UserInfoScript.next_castle_position.defenceRate.ToString()+"%";
			attackRezRate.label.text = UserInfoScript.my_castle_position.attackRezRate.ToString()+"% -> "+UserInfoScript.next_castle_position.attackRezRate.ToString()+"%";
			
			// The first label line is the currency name; the second is the cost followed by the
			// unit text.
			btn_buy_gem.label.text = 	Language.Get("Gem") 	+ "\n"+ UserInfoScript.next_castle_position.spendGems.ToString()   +  Language.Get("EA");
			btn_buy_medal.label.text = 	Language.Get("Medal") 	+ "\n"+ UserInfoScript.next_castle_position.spendMedals.ToString() +  Language.Get("EA");
		}

		//English Exception
		if( Language.lang == "en" )
		{
			// In English, the captions are left-aligned in one column; the name sits at x 0.7 on
			// the same row, and each rate value sits just below its caption.
			txt_namek.setPositionAndSize( new Rect(0.49f,0.426020f,0.26f,0.05817175f) );
			txt_collectRate.setPositionAndSize( new Rect(0.49f,0.4646015f,0.26f,0.05817175f) );
			txt_defenceRate.setPositionAndSize( new Rect(0.49f,0.5296015f,0.26f,0.05817175f) );
			txt_attackRezRate.setPositionAndSize( new Rect(0.49f,0.5926015f,0.26f,0.05817175f) );
			txt_namek.style.alignment = TextAnchor.MiddleLeft;
			txt_collectRate.style.alignment = TextAnchor.MiddleLeft;
			txt_defenceRate.style.alignment = TextAnchor.MiddleLeft;
			txt_attackRezRate.style.alignment = TextAnchor.MiddleLeft;
			
			
			namek.setPositionAndSize( new Rect(0.7f,0.426020f,0.26f,0.05817175f) );
			collectRate.setPositionAndSize( new Rect(0.49f,0.4946015f,0.26f,0.05817175f) );
			defenceRate.setPositionAndSize( new Rect(0.49f,0.5616015f,0.26f,0.05817175f) );
			attackRezRate.setPositionAndSize( new Rect(0.49f,0.6256015f,0.26f,0.05817175f) );
			revive_desc.setPositionAndSize( new Rect(0.44f,0.6726015f,0.1433022f,0.05817175f) );
			revive_desc.labelColor = new Color( 1f , 0.32941177f , 0f );
			namek.style.alignment = TextAnchor.MiddleLeft;
			collectRate.style.alignment = TextAnchor.MiddleLeft;
			defenceRate.style.alignment = TextAnchor.MiddleLeft;
			attackRezRate.style.alignment = TextAnchor.MiddleLeft;
			namek.style.font = null;
			collectRate.style.font = null;
			defenceRate.style.font = null;
			attackRezRate.style.font = null;
			// The background image is hidden for the English layout.
			img_back_ground.setEnabled(false);
			txt_nextpost.setPositionAndSize( new Rect(0.49f , 0.3854129f , 1f , 0.05817175f ) );
			txt_nextpost.style.alignment = TextAnchor.MiddleCenter;
			txt_nextpost.style.font = null;
		}


		// Runs last, so the font and size it assigns reach every label, including those re-laid
		// out above.
		font_reset();
	}
	
	/**
		font variable set
	**/
	private void font_reset()
	{
		float scaling = LScr.Scale();
		bool isBig = ( scaling > 1f );

		iGUIPanel panel = gameObject.GetComponent<iGUIPanel>();
		if( panel != null )
		{
			// The font is cleared and then assigned by MainScript.SetFont with size 13.
			panel.style.font = null;
			MainScript.SetFont(ref panel.style , 13);
		}

		// Passing true includes inactive children. The button and number field searches below omit
		// it, so they reach only active ones.
		iGUILabel[] labels = gameObject.GetComponentsInChildren<iGUILabel>(true);
		for(int i =0; i < labels.Length; i++)
		{
			labels[i].style.font = null;
			MainScript.SetFont(ref labels[i].style , 13);
		}
	
		iGUITextarea[] textareas = gameObject.GetComponentsInChildren<iGUITextarea>(true);
		for(int j = 0; j < textareas.Length; j++)
		{
			textareas[j].style.font = null;
			MainScript.SetFont(ref textareas[j].style , 13);
		}
		
		iGUIButton[] buttons = gameObject.GetComponentsInChildren<iGUIButton>();
		for(int x=0; x < buttons.Length; x++)
		{
			buttons[x].style.font = null;
			MainScript.SetFont(ref buttons[x].style , 13);
		}
		
		iGUINumberField[] numberFields = gameObject.GetComponentsInChildren<iGUINumberField>();
		for(int y=0; y < numberFields.Length; y++)
		{
			numberFields[y].style.font = null;
			MainScript.SetFont(ref numberFields[y].style , 13);
		}
	}
}
