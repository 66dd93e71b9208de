/*
 * Builds and shows a scrollable window listing battle results. Open blocks scene state changes,
 * clears the scroll view, and adds one read-only text area per stBattleNotify. Each text area's
 * height is measured from its wrapped text, so entries stack without overlapping. OnClick hides
 * the window and allows state changes again, so each Open needs a matching close. OnInit scales
 * the window and sets its top padding from the screen scale.
 */
using UnityEngine;
using System.Collections.Generic;
using iGUI;

public class BattleNotifyPopupScript : MonoBehaviour
{
    public iGUIWindow wnd;
    public iGUIScrollView sv;

    private void OnInit()
    {
        LScr.scaling(ref wnd);
        
        // Both checks run in order, so a scale above 2 sets 30 and then overwrites it with 50.
        if( LScr.Scale() > 1 ) {
        	wnd.style.padding.top = 30;
        	wnd.refreshRect();
		}
		
        if( LScr.Scale() > 2 ) {
        	wnd.style.padding.top = 50;
        	wnd.refreshRect();
		}
        
        MainScript.FontReplace(gameObject);
    }

    public void Open( List<stBattleNotify> list )
    {
        // Stays disabled until OnClick turns it back on.
        StateChange.getInst().setEnable(false);
        
        sv.removeAll();

        // Running y offset inside the scroll content; each entry starts where the previous one
        // ended plus a scaled gap.
        float fTop = 0;
        iGUITextarea notify;
        foreach (stBattleNotify info in list)
        {
            notify = sv.addElement<iGUITextarea>();
            notify.setPositionAndSize(new Rect(LScr.Get(10), fTop, LScr.Get(210), LScr.Get(20)));
            MainScript.SetFont( ref notify.style, 13 );
            notify.labelWidth = 0;
            notify.style.normal.background = null;
            notify.readOnly = true;

            // An entry whose defender is the player's own castle shows as a personal result, green
            // on a win and red on a loss. Any other entry is an ally result in grey, lighter for a
            // win than for a loss.
            if (info.defenderName.Equals(UserInfoScript.userInfo.castle.name))
            {
                if (info.result == 1)
                {
                    notify.value = string.Format(Language.Get("battleResultWin"), info.name);
                    notify.style.normal.textColor = new Color(70.0f / 255.0f, 203.0f / 255.0f, 37.0f / 255.0f);
                }
                else
                {
                    notify.value = string.Format(Language.Get("battleResultLost"), info.name);
                    notify.style.normal.textColor = new Color(255.0f / 255.0f, 0.0f / 255.0f, 10.0f / 255.0f);
                }
            }
            else
            {
                // isAttack == 1 selects the ally-attack texts; any other value is treated as an
                // ally defence.
                if (info.isAttack == 1)
                {
                    if (info.result == 1)
                    {
                        notify.value = string.Format(Language.Get("allyAttackResultWin"), info.defenderName, info.name);
                        notify.style.normal.textColor = new Color(187.0f / 255.0f, 187.0f / 255.0f, 187.0f / 255.0f);
                    }
                    else
                    {
                        notify.value = string.Format(Language.Get("allyAttackResultLost"), info.defenderName, info.name);
                        notify.style.normal.textColor = new Color(138.0f / 255.0f, 138.0f / 255.0f, 138.0f / 255.0f);
                    }
                }
                else
                {
                    if (info.result == 1)
                    {
                        notify.value = string.Format(Language.Get("allyDefenceResultWin"), info.defenderName, info.name);
                        notify.style.normal.textColor = new Color(187.0f / 255.0f, 187.0f / 255.0f, 187.0f / 255.0f);
                    }
                    else
                    {
                        notify.value = string.Format(Language.Get("allyDefenceResultLost"), info.defenderName, info.name);
                        notify.style.normal.textColor = new Color(138.0f / 255.0f, 138.0f / 255.0f, 138.0f / 255.0f);
                    }
                }
            }
            
            GUIContent tmp_content = new GUIContent(notify.value);
            // Height is computed from the wrapped text at the fixed width, so long messages take
            // several lines. For example, an entry 40 high moves the next top to 40 +
            // LScr.Get(10).
            notify.positionAndSize.height = notify.style.CalcHeight(tmp_content, notify.positionAndSize.width);
            fTop += notify.positionAndSize.height + LScr.Get( 10 );
        }
        // Content height is given as a multiple of the visible height; for example, 300 of content
        // in a 150-high view gives 2.
        sv.areaHeight = fTop / sv.rect.height;
        sv.refreshRect();
        // Reopening always starts at the first entry, not at the previous scroll position.
        sv.scrollPosition.y = 0;
        wnd.setEnabled(true);
    }

    private void OnClick( object obj )
    {
        wnd.setEnabled(false);

        StateChange.getInst().setEnable(true);
    }
}
