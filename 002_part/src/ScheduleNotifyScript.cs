/*
 * Shows a timed notification banner fed by a static queue that any code can fill through AddMsg
 * and AddResearchMsg. The entry at index 0 is the current or placeholder one. nextMsg removes it,
 * then displays the new front entry by kind and marks the banner active. Update starts the next
 * message when new input is flagged and the battle notice is idle. It hides the banner after five
 * seconds, or earlier on a click. The font fixes in Update apply size 13 to any element whose font
 * size is still 0.
 */
using UnityEngine;
using System.Collections.Generic;
using iGUI;

public class ScheduleNotifyScript : MonoBehaviour
{
	public iGUILabel targetName;
	public iGUILabel lbl;
	public iGUIElement topMenu;

    iGUIButton btn;
    public iGUIContainer container;
    iGUITextarea ta;

    private float deltaTime = 0.0f;
    Rect lblRect;

    /// <summary>
    /// Static, so every instance shares this queue and callers need no instance reference.
    /// </summary>
    static List<stInGameNotify> ign = new List<stInGameNotify>();
    /// <summary>
    /// Set by the add methods and cleared in Update right after nextMsg runs.
    /// </summary>
    static bool hasNewMsg = false;

    bool bRecalc = true;
    /// <summary>
    /// True while a queued message is displayed. nextMsg sets it back to false once the queue is
    /// empty.
    /// </summary>
    public static bool bActivity = false;

	// Use this for initialization
	void Start ()
    {
		if(Language.lang == "en") {
			targetName.style.alignment = TextAnchor.UpperLeft;
			lbl.style.alignment = TextAnchor.UpperRight;
		}
    }

	void OnInit()
	{
		btn = GetComponentInChildren<iGUIButton>();

		ta = GetComponentInChildren<iGUITextarea>();

		LScr.scaling(ref container);

		// Saved so that nextMsg can restore the label's position for each message.
		lblRect = lbl.positionAndSize;
		MainScript.FontReplace (gameObject);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (ign.Count > 0)
        {
            // New messages wait while the battle notification is active.
            if (hasNewMsg && !BattleNotifyScript.bActivity)
            {
                nextMsg();
                hasNewMsg = false;
            }
            else if (container.enabled)
            {
                deltaTime += Time.deltaTime;
                // After 5 seconds the banner hides and frees the top menu. The entry stays at
                // index 0 until nextMsg runs again.
                if (deltaTime > 5.0f)
                {
                    container.setEnabled(false);
                    topMenu.passive = false;
                    deltaTime = 0.0f;
                }
            }
        }

		if (container.enabled) {
			// A font size of 0 marks a style that has not had its font applied yet, so it is set
			// once to 13.
			if (targetName.style.fontSize == 0) {
	            targetName.style.font = null;
				MainScript.SetFont(ref targetName.style, 13);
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
	}

    public static void AddResearchMsg(string researchkind)
    {
        stInGameNotify inguinotify = new stInGameNotify(); //바로 인스턴스 생성 해버리기
        // With an empty queue, an entry is added first so that index 0 holds something nextMsg can
        // discard.
        if (ign.Count == 0)
            ign.Add(inguinotify);
        inguinotify.kind = 2;
        if (Language.lang == "en")
        {
            inguinotify.msg = Language.Get("Research ") + Language.Get(researchkind);
        }
        else
        {
            inguinotify.msg = Language.Get(researchkind);
        }
        
        ign.Add(inguinotify);
        // hasNewMsg is true only when the front entry's kind is 0.
        hasNewMsg = (ign[0].kind == 0);
    }
    public static void AddMsg(string commonmsg)
    {

        stInGameNotify inguinotify = new stInGameNotify(); //바로 인스턴스 생성 해버리기
        if (ign.Count == 0)
        {
            ign.Add(inguinotify);
        }
        // Kind 4 falls into nextMsg's default branch, which clears both labels and puts the text
        // in the text area.
        inguinotify.kind = 4;
        inguinotify.msg = commonmsg;

        ign.Add(inguinotify);


        hasNewMsg = (ign[0].kind == 0);
    }

    void OnClick(object name)
    {
		// Hides the banner without advancing the queue.
		container.setEnabled(false);
        topMenu.passive = false;
    }

    void OnComplete()
    {
        nextMsg();
    }

    void nextMsg()
    {
        if (ign.Count > 0)
        {
            // Drops the entry at the front before showing the next one, so display starts at index
            // 1.
            ign.RemoveAt(0);
        }
        deltaTime = 0.0f;
        if (ign.Count > 0)
        {
            switch (ign[0].kind)
            {
                case 1:
                    targetName.label.text = ign[0].msg;
                    lbl.label.text = Language.Get("construction completed");
                    lbl.setPositionAndSize(lblRect);
                    lbl.style.alignment = TextAnchor.UpperLeft;
                    ta.value = string.Empty;
                    break;
                case 2:
                    targetName.label.text = ign[0].msg;
                    lbl.label.text = Language.Get("Completed");
                    lbl.setPositionAndSize(lblRect);

                    if (Language.lang == "en")
                    {
                        lbl.style.alignment = TextAnchor.UpperRight;
                    }
                    else
                        lbl.style.alignment = TextAnchor.UpperLeft;

                    ta.value = string.Empty;
                    break;
                case 3:
                    targetName.label.text = ign[0].msg;
                    lbl.label.text = Language.Get("exploring completed"); // 모험완료
                    lbl.setPositionAndSize(lblRect);

                    lbl.style.alignment = TextAnchor.UpperLeft;
                   
                    ta.value = string.Empty;
                    break;
                default:
                    targetName.label.text = string.Empty;
                    lbl.label.text = string.Empty;
                    ta.value = ign[0].msg;
                    break;
            }

            container.setEnabled(true);

            // The top menu is made passive while the banner is shown, and Update or OnClick
            // releases it.
            if (!topMenu.passive)
			    topMenu.passive = true;

            bActivity = true;
        }
        else
        {
            bActivity = false;
        }
    }
}
