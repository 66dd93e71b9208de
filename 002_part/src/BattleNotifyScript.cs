/*
 * Shows queued battle notifications one at a time in a banner. A static queue is shared by all
 * instances, and msg[0] is the entry on display. addMsg puts a placeholder at the head when the
 * queue is empty, so the RemoveAt(0) in nextMsg drops it and reveals the first real entry. Update
 * starts the display once a new entry arrives and ScheduleNotifyScript is idle, then hides the
 * banner after msgShownDelay seconds. OnClick works in two steps: the first press reveals the
 * outcome and the second closes. bActivity reports whether a message is being shown.
 */
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class BattleNotifyScript : MonoBehaviour
{
    public iGUILabel invader;
    public iGUILabel lbl;
    public iGUIElement topMenu;

    private iGUIButton btn;
    public iGUIContainer container;

    private iGUITextarea ta;

    /// <summary>
    /// Static, so entries added before any instance exists are kept; index 0 is the current or
    /// placeholder entry.
    /// </summary>
    private static List<stBattleNotify> msg = new List<stBattleNotify>();

	private bool bNext;
    private static bool hasNewMsg = false;
	private float deltaTime;

    public static bool bActivity = false;

    /// <summary>
    /// Seconds the banner stays up: 10 for an invasion of the player's castle, 5 for an alliance
    /// notice.
    /// </summary>
    private float msgShownDelay = 10f;
    
    /// <summary>
    /// Set here but not read in this class.
    /// </summary>
    private bool bRecalc = true;
	
	/// <summary>
	/// Set here but not read in this class.
	/// </summary>
	private bool bInit = true;
	
	// Use this for initialization
	void Start ()
	{

    }

    private void OnInit()
    {
        MainScript.FontReplace(gameObject);

        btn = GetComponentInChildren<iGUIButton>();

        ta = GetComponentInChildren<iGUITextarea>();

        LScr.scaling(ref container);

        // English text does not fit the default layout, so the two labels are moved and realigned.
        if (Language.lang == "en")
        {
            // 너무 길어서 위치 조정
            invader.setPositionAndSize ( new Rect ( 0.6074468f, 0.3651163f, 0.203125f, 0.75f ) );
            lbl.setPositionAndSize ( new Rect ( 0.3078432f, 0.3651163f, 0.4125f, 0.75f ) );

            invader.style.alignment = TextAnchor.MiddleRight;
            lbl.style.alignment = TextAnchor.MiddleLeft;
        }
    }

    // Update is called once per frame
	void Update ()
	{
		if( msg.Count > 0 ) {
		    // hasNewMsg is true only when the head was a placeholder, so entries added while one
		    // is shown wait. A pending schedule notification also holds this one back.
		    if (hasNewMsg && !ScheduleNotifyScript.bActivity)
		    {
               
				nextMsg();
                hasNewMsg = false;
            }
            else if (container.enabled)
            {
				topMenu.passive = true;
				
				deltaTime += Time.deltaTime;
				
				// Hiding does not remove the entry from the queue; only nextMsg advances it.
				if( deltaTime > msgShownDelay ) {
					container.setEnabled(false);
					
					deltaTime = 0f;
				}
			}

        }

	    // Fonts are reapplied on every frame while the banner is visible.
	    if (container.enabled)
        {
            font_reset();
        }

	}

	/// <summary>
	/// The first press replaces the text with the outcome: result 0 gives "has defeated you" in
	/// yellow, otherwise "was defeated" in green. The second press closes the banner and releases
	/// the top menu.
	/// </summary>
	private void OnClick( object obj ) 
	{
		if( bNext ) {
			container.setEnabled(false);
			topMenu.passive = false;
		} else {
			lbl.label.text = Language.Get( msg[0].result == 0 ? "has defeated you" : "was defeated" );
		    lbl.style.normal.textColor = msg[0].result == 0 ? new Color(226f / 255f, 206f / 255f, 20f / 255f) : new Color(20f / 255f, 226f / 255f, 27f / 255f);
			btn.label.text = Language.Get( "Close" );
	    	bNext = true;
		}
	}

    private void OnComplete()
    {
        nextMsg();
    }

    private void nextMsg()
    {
        // Drops the shown entry, or the placeholder, so the next one moves to index 0.
        if (msg.Count > 0)
        {
            msg.RemoveAt(0);
        }

        deltaTime = 0;
        
		bNext = false;
		
		if(msg.Count > 0) {
			// An invasion of the player's own castle shows the attacker's name and a Result button
			// that leads to the two-step OnClick.
			if (msg[0].defenderName.Equals(UserInfoScript.userInfo.castle.name))
            {
                invader.label.text = msg[0].name;
                lbl.label.text = Language.Get("has been invaded");
                btn.label.text = Language.Get("Result");
                lbl.style.normal.textColor = Color.white;
                btn.setEnabled(true);

                ta.value = string.Empty;

                msgShownDelay = 10f;
            }
            else
            {
                // Format arguments: attack or defence, defender, the defender's outcome, attacker,
                // and the opposite outcome. For example, result 1 gives "Won" and then "Lost".
                ta.value = string.Format( Language.Get("allianceBattleNotify"), Language.Get(msg[0].isAttack == 1 ? "Attack" : "Defence"), msg[0].defenderName, msg[0].result == 1 ? "Won" : "Lost", msg[0].name, msg[0].result == 1 ? "Lost" : "Won");
                invader.label.text = string.Empty;
                lbl.label.text = string.Empty;
                btn.setEnabled(false);

                msgShownDelay = 5f;
            }
			
			container.setEnabled(true);
            
        	if( !topMenu.passive ) topMenu.passive = true;
        	
        	bActivity = true;
		} else {
			bActivity = false;
			topMenu.passive = false;
		}
		
        // Fonts are set only for styles whose fontSize is 0, so sizes already set are left
        // unchanged.
        if (invader.style.fontSize == 0)
        {
            invader.style.font = null;
            MainScript.SetFont(ref invader.style, 13);
        }

        if (lbl.style.fontSize == 0)
        {
            lbl.style.font = null;
            MainScript.SetFont(ref lbl.style, 13);
        }

        if (ta.style.fontSize == 0)
        {
            ta.style.font = null;
            MainScript.SetFont(ref ta.style, 13);
        }

        if (btn.style.fontSize == 0)
        {
            btn.style.font = null;
            MainScript.SetFont(ref btn.style, 13);
        }
    }

	public static void addMsg( stBattleNotify bn ) {
		// For example, with an empty queue, adding A gives [placeholder, A] and hasNewMsg true.
		// Adding B while A is shown gives [A, B], and hasNewMsg is false unless A's useridx is 0.
		if( msg.Count == 0 ) {
		    stBattleNotify bnDummy;
		    bnDummy = new stBattleNotify();
		    bnDummy.useridx = 0;
			msg.Add(bnDummy);
		}
		msg.Add(bn);
        hasNewMsg = msg[0].useridx == 0;
	}
	
	public static void addMsg( List<stBattleNotify> bn ) {
		foreach( stBattleNotify x in bn ) {
            // Only entries defending the player's own castle are queued from a list; all others
            // are dropped.
            if (x.defenderName.Equals(UserInfoScript.userInfo.castle.name))
            {
                addMsg(x);
            }
		}
	}
	
	private void font_reset () 
	{
		float fScale = LScr.Scale();
		bool bSub = fScale > 1;
		
		iGUIPanel pan = gameObject.GetComponent<iGUIPanel>();
		if( pan != null ) {
			pan.style.font = null;
			MainScript.SetFont( ref pan.style, 13 );
		}
		
		// Labels and text areas include inactive children (true), but the button and number-field
		// lookups below find only active ones.
		iGUILabel[] labels = gameObject.GetComponentsInChildren<iGUILabel>(true);
		for( int i = 0;i < labels.Length; ++i ) 
		{
			labels[i].style.font = null;
			
			MainScript.SetFont ( ref labels[i].style, 13 );
		}
		
		iGUITextarea[] texts = gameObject.GetComponentsInChildren<iGUITextarea>(true);
		for( int i = 0;i < texts.Length; ++i ) 
		{
			texts[i].style.font = null;
			
			MainScript.SetFont ( ref texts[i].style, 13 );
		}
		
		iGUIButton[] btns = gameObject.GetComponentsInChildren<iGUIButton>();
		for( int i = 0; i < btns.Length; ++i )
		{
			btns[i].style.font = null;
			
			MainScript.SetFont ( ref btns[i].style, 13 );
		}
		
		iGUINumberField[] nums = gameObject.GetComponentsInChildren<iGUINumberField>();
		for( int i = 0; i < nums.Length; ++i )
		{
			nums[i].style.font = null;
			
			MainScript.SetFont ( ref nums[i].style, 13 );
		}
	}
}
