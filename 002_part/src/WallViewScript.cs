/*
 * Shows one castle's post wall as a scrolling list of comment rows, and turns clicks into network
 * requests. OnInit must run first, since it caches the write text area and write button that
 * OnClick and makeItem read. initCommentList rebuilds the list from UserInfoScript.PostWall. It
 * gives each row an invisible button that shares the write button's click handler. OnClick then
 * tells a write from a row click by the clicked element's name: a write posts to the selected
 * castle's wall, and a row click asks for the poster's castle info.
 */
using UnityEngine;
using iGUI;

public class WallViewScript : MonoBehaviour {

    public iGUIScrollView list;

    private iGUITextarea ta;
    private iGUIButton writebtn;

    /// <summary>
    /// Colour for each position grade, indexed directly by stPost.position in makeItem, so a
    /// position must fall in 0 to 21 for the 22 entries here.
    /// </summary>
    public static Color[] POSITION_GRADE_COLOR = 
        {   new Color(174.0f / 255.0f, 153.0f / 255.0f, 150.0f / 255.0f, 1),// Low Count
            new Color(233.0f / 255.0f, 203.0f / 255.0f, 201.0f / 255.0f, 1),
            new Color(240.0f / 255.0f, 158.0f / 255.0f, 144.0f / 255.0f, 1),
            new Color(221.0f / 255.0f, 169.0f / 255.0f, 107.0f / 255.0f, 1),
            new Color(180.0f / 255.0f, 139.0f / 255.0f,  28.0f / 255.0f, 1), 
            new Color(192.0f / 255.0f, 115.0f / 255.0f,  53.0f / 255.0f, 1),
            new Color(207.0f / 255.0f,  94.0f / 255.0f,  11.0f / 255.0f, 1), 
            new Color(227.0f / 255.0f, 166.0f / 255.0f,  40.0f / 255.0f, 1), 
            new Color(158.0f / 255.0f, 177.0f / 255.0f,   0.0f / 255.0f, 1), 
            new Color(113.0f / 255.0f, 196.0f / 255.0f,   0.0f / 255.0f, 1), 
            new Color( 15.0f / 255.0f, 170.0f / 255.0f,  90.0f / 255.0f, 1), 
            new Color(  0.0f / 255.0f, 146.0f / 255.0f, 133.0f / 255.0f, 1), // 12
            new Color(  0.0f / 255.0f, 120.0f / 255.0f, 255.0f / 255.0f, 1),
            new Color( 62.0f / 255.0f, 162.0f / 255.0f, 255.0f / 255.0f, 1), 
            new Color( 22.0f / 255.0f, 180.0f / 255.0f, 174.0f / 255.0f, 1),
            new Color(171.0f / 255.0f,  62.0f / 255.0f, 255.0f / 255.0f, 1),
            new Color(194.0f / 255.0f,  12.0f / 255.0f, 227.0f / 255.0f, 1), 
            new Color(255.0f / 255.0f,  82.0f / 255.0f, 172.0f / 255.0f, 1),
            new Color(255.0f / 255.0f,  33.0f / 255.0f, 106.0f / 255.0f, 1), 
            new Color(255.0f / 255.0f,   0.0f / 255.0f, 132.0f / 255.0f, 1),
            new Color(255.0f / 255.0f,   0.0f / 255.0f,   0.0f / 255.0f, 1), 
            new Color(126.0f / 255.0f, 255.0f / 255.0f,   0.0f / 255.0f, 1)  // High Count
        };

	// Use this for initialization
    void OnInit()
    {
        iGUIContainer container = gameObject.GetComponent<iGUIContainer>();
        // Scales the root container with LScr before the children are looked up, the same way
        // every row rect below goes through LScr.Get.
        LScr.scaling(ref container);

        // Both lookups take the first matching child at init time; makeItem later copies
        // writebtn's onClick onto each row button, so it needs writebtn set here.
        ta = GetComponentInChildren<iGUITextarea>();
        writebtn = GetComponentInChildren<iGUIButton>();

		MainScript.FontReplace(gameObject);
    }

    void OnClick(object obj)
    {
        
        // The click argument is the clicked element's name string, so the branches below compare
        // names rather than object references.
        string name = (string)obj;
        if (name.Equals(writebtn.name))
        {
            // An empty text area sends nothing; the text is written with
            // StrLen.MAX_MAILCONTENTSLEN as its length limit, after the target castle's useridx.
            if (ta.value.Length > 0)
            {
                Packet p = new Packet(PacketType.CM_WRITEWALL);
                p.WriteLong(UserInfoScript.selectedCastleInfo.useridx);
                p.WriteString(ta.value, StrLen.MAX_MAILCONTENTSLEN);
                MainScript.net.SendData(p);
            }            
        }
        else
        {
            // Every name other than the write button is taken as a row button named "castle_N";
            // skipping the 7 characters of "castle_" leaves N, e.g. "castle_12" gives 12, which
            // indexes straight back into PostWall.
            int idx = MainScript.ToInt(name.Substring(7, name.Length - 7));
            Packet p = new Packet(PacketType.CM_GETCASTLEINFO);
            p.WriteLong(UserInfoScript.PostWall[idx].useridx);
            MainScript.net.SendData(p);
        }
    }

    public void initCommentList()
    {
        // Clears old rows first, so repeated calls do not stack duplicates.
        list.removeAll();
        for (int i = 0; i < UserInfoScript.PostWall.Length; i++)
        {
            // Entries with useridx 0 or less are skipped, but the array index i is still passed
            // on, so row names can have gaps (0, 2, 5) and still map to the right PostWall entry.
            if (UserInfoScript.PostWall[i].useridx > 0)
            {
                makeItem(UserInfoScript.PostWall[i], i);
            }
        }

        // Each row takes 75 units (70 high plus 5 spacing), scaled by LScr and turned into a
        // fraction of the view height; e.g. 4 rows give LScr.Get(300) / rect.height.
        list.areaHeight = LScr.Get( 75 * list.itemCount) / list.rect.height;
        // Jumps back to the top after a rebuild, before refreshRect applies the new area.
        list.scrollPosition.y = 0.0f;
        list.refreshRect();

		MainScript.FontReplace(gameObject);
    }

    void makeItem(stPost comment, int idx)
    {
        iGUIContainer child = list.addElement<iGUIContainer>();
        // The custom format zero-pads, so idx 3 gives "ListItem03".
        child.name = idx.ToString("ListItem00");
        child.setPositionAndSize(LScr.Get(new Rect(10, 5, 300, 70)));

        iGUIImage image = child.addElement<iGUIImage>();
        image.setPositionAndSize(LScr.Get(new Rect(0.0f, 0.0f, 300, 70)));
        image.image = CommonTexture.Get("bg_mail_view");
        // Parts of one row reuse the same short names; only the row container and its castle
        // button carry the index.
        image.name = "1";
        image.layer = 1;

        iGUILabel label = child.addElement<iGUILabel>();
        label.setPositionAndSize(LScr.Get(new Rect(5.0f, 5.0f, 50, 20)));
        label.label.text = Language.Get("From") + ": ";
        label.style.normal.textColor = new Color(199.0f / 255.0f, 178.0f / 255.0f, 153.0f / 255.0f, 1.0f);
        label.style.alignment = TextAnchor.MiddleRight;
        label.style.font = null;
        label.name = "2";
        label.layer = 2;

        label = child.addElement<iGUILabel>();
        label.setPositionAndSize(LScr.Get(new Rect(55.0f, 5.0f, 30, 20)));
        label.label.text = comment.name;
        label.style.alignment = TextAnchor.MiddleLeft;
        label.style.normal.textColor = new Color(254.0f / 255.0f, 188.0f / 255.0f, 54.0f / 255.0f, 1.0f);
        label.style.font = null;
        label.name = "3";
        label.layer = 2;

        label = child.addElement<iGUILabel>();
        label.setPositionAndSize(LScr.Get(new Rect(265.0f, 5.0f, 30, 20)));
        label.label.text = comment.regdate;
        label.style.alignment = TextAnchor.MiddleRight;
        label.style.normal.textColor = new Color(199.0f / 255.0f, 178.0f / 255.0f, 153.0f / 255.0f, 1.0f);
        label.style.font = null;
        label.name = "2";
        label.layer = 2;

        label = child.addElement<iGUILabel>();
        label.setPositionAndSize(LScr.Get(new Rect(155.0f, 5.0f, 30, 20)));
        label.label.text = Language.Get("Pos" + comment.position);
        // labelColor takes the grade colour, while style.normal.textColor below sets the shared
        // beige text colour.
        label.labelColor = POSITION_GRADE_COLOR[comment.position];
        label.style.alignment = TextAnchor.MiddleLeft;
        label.style.normal.textColor = new Color(199.0f / 255.0f, 178.0f / 255.0f, 153.0f / 255.0f, 1.0f);
        label.style.font = null;
        label.name = "2";
        label.layer = 2;

        iGUIButton btn = child.addElement<iGUIButton>();
        // A borderless button laid over the sender's name, slightly wider than the name label, so
        // tapping the name acts as the link to that castle.
        btn.setPositionAndSize(LScr.Get(new Rect(55.0f, 5.0f, 60, 20)));
        btn.style.normal.background = null;
        btn.style.hover.background = null;
        btn.style.active.background = null;
        // The name becomes "castle_" plus idx, e.g. 7 gives "castle_7", which is the form OnClick
        // parses back.
        btn.name = idx.ToString("castle_0");
        // Reusing the write button's handler routes row clicks into the same OnClick, where the
        // name tells them apart.
        btn.onClick = writebtn.onClick;
        btn.layer = 2;
        
        iGUITextarea ta_ = child.addElement<iGUITextarea>();
        ta_.setPositionAndSize(LScr.Get(new Rect(10.0f, 20f, 280f, 55f)));
        ta_.value = comment.contents;
        ta_.style.font = null;
        ta_.style.normal.background = null;
        ta_.style.normal.textColor = new Color(1.0f, 1.0f, 1.0f);
        ta_.labelWidth = 0;
        // Read-only with no label width, so the post body is shown as plain white text that cannot
        // be edited.
        ta_.readOnly = true;
        ta_.name = "5";
        ta_.layer = 2;
    }
}
