/*
 * Shows the player's nation wall as a scrolling list of comment rows. It also turns clicks into
 * write, refresh and castle-info requests, and counts down a shared cool-down. writebtn, title,
 * refresh_btn and lbl_cool_time are set from outside, while OnInit caches the text area and sets
 * the localized title. initCommentList rebuilds the rows from UserInfoScript.NationWall, and each
 * row's invisible button reuses writebtn's handler so that OnClick can route every click by the
 * clicked element's name. Update runs every frame: it records the last positive scroll offset and,
 * while the static cool_time is above zero, shows and lowers it about once a second.
 */
using UnityEngine;
using iGUI;

public class WallView_Nation_Script : MonoBehaviour {
    public iGUIScrollView list;

    private iGUITextarea ta;
    public iGUIButton writebtn;
	public iGUILabel title;
	public iGUIButton refresh_btn;
    public iGUILabel lbl_cool_time;
    /// <summary>
    /// Holds the last non-zero vertical scroll offset; Update never lowers it to zero when the list
    /// is back at the top.
    /// </summary>
    private float wall_height;
    /// <summary>
    /// Static, so a value set from any code outlives this instance and drives the countdown in
    /// Update, in whole ticks of just over one second.
    /// </summary>
    public static int cool_time=0;

    /// <summary>
    /// Colour per position grade, indexed by stPost.position in makeItem; valid positions are 0 to
    /// 21.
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
        LScr.scaling(ref container);

        // Only the text area is looked up here; writebtn is a public field and must already be
        // assigned, because makeItem copies its onClick.
        ta = GetComponentInChildren<iGUITextarea>();

		// English uses the shorter "Wall" title and the other languages use "Nation Wall"; both
		// append the localized name of the player's castle elemental.
		if(Language.lang.Equals("en"))
		{
			title.label.text = Language.Get("Wall") + " (" + Language.Get (UserInfoScript.userInfo.castle.elemental) + ")";
		}
		else
		{
			title.label.text = Language.Get("Nation Wall") + " (" + Language.Get (UserInfoScript.userInfo.castle.elemental) + ")";
		}

		if(Language.lang.Equals("chs")||Language.lang.Equals("cht")||Language.lang.Equals("kr"))
		{
			// For these three languages the refresh button moves to a fixed rect. The rect is
			// given in relative units and is not passed through LScr.Get like the row rects.
			refresh_btn.setPositionAndSize(new Rect(0.35f, 0.285f, 0.04f, 0.02f));
		}

		MainScript.FontReplace(gameObject);
    }

    void OnClick(object obj)
    {
        string name = (string)obj;
        if (name.Equals(writebtn.name))
        {
            // An empty text area sends nothing; unlike the castle wall, the packet carries only
            // the text, with no target user.
            if (ta.value.Length > 0)
            {
                Packet p = new Packet(PacketType.CM_WRITENATIONWALL);
                p.WriteString(ta.value, StrLen.MAX_MAILCONTENTSLEN);
                MainScript.net.SendData(p);
            }
        }
		else if(name.Equals(refresh_btn.name))
		{
			// Refresh sends a bare request, with no payload, to fetch the nation wall again.
			Packet p = new Packet(PacketType.CM_GETNATIONWALL);
			MainScript.net.SendData(p);
		}
        else
        {
            // Any other name is read as a row button "castle_N": dropping the 7-character prefix
            // leaves N, e.g. "castle_4" gives 4, an index into NationWall.
            int idx = MainScript.ToInt(name.Substring(7, name.Length - 7));
            Packet p = new Packet(PacketType.CM_GETCASTLEINFO);
            p.WriteLong(UserInfoScript.NationWall[idx].useridx);
            MainScript.net.SendData(p);
        }
    }
    void Update()
    {
        // Stores only positive offsets, so wall_height keeps the last scrolled position rather
        // than resetting when the list is at the top.
        if (list.scrollPosition.y > 0.0f)
            wall_height = list.scrollPosition.y;
        
        if (cool_time > 0)
        {
            // Time piles up in m_frame until it passes one second; the reset to 0 drops any extra
            // time, so each tick lasts at least a second.
            m_frame += Time.deltaTime;
            if (m_frame > 1)
            {
                lbl_cool_time.setEnabled(true);
                // The label shows the value before the decrement: with cool_time 3 it reads 3,
                // then 2, then 1 on later ticks, and the label is hidden once the count reaches 0.
                lbl_cool_time.label.text = string.Format ( Language.Get("CoolTime"), cool_time);
                m_frame = 0;
                cool_time--;
            }
        }
        else
            lbl_cool_time.setEnabled(false);
    }

    /// <summary>
    /// Seconds gathered since the last countdown tick; public, but written only by Update in this
    /// class.
    /// </summary>
    public float m_frame;

    public void initCommentList()
    {
        list.removeAll();
        // Rows whose useridx is 0 or less are skipped, but their index i is kept, so button names
        // still match NationWall positions.
        for (int i = 0; i < UserInfoScript.NationWall.Length; i++)
        {
            if (UserInfoScript.NationWall[i].useridx > 0)
            {
                makeItem(UserInfoScript.NationWall[i], i);
            }
        }

        // 75 units per row (70 high plus 5 spacing), scaled and divided by the view height; e.g. 3
        // rows give LScr.Get(225) / rect.height.
        list.areaHeight = LScr.Get( 75 * list.itemCount) / list.rect.height;
        list.scrollPosition.y = 0.0f;
        list.refreshRect();

		MainScript.FontReplace(gameObject);
    }

    void makeItem(stPost comment, int idx)
    {
        iGUIContainer child = list.addElement<iGUIContainer>();
        // Zero-padded row name, e.g. idx 9 gives "ListItem09".
        child.name = idx.ToString("ListItem00");
        child.setPositionAndSize(LScr.Get(new Rect(10, 5, 300, 70)));

        iGUIImage image = child.addElement<iGUIImage>();
        image.setPositionAndSize(LScr.Get(new Rect(0.0f, 0.0f, 300, 70)));
        image.image = CommonTexture.Get("bg_mail_view");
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
        // The grade colour goes to labelColor; a position outside 0 to 21 would index past the
        // colour table.
        label.labelColor = POSITION_GRADE_COLOR[comment.position];
        label.style.alignment = TextAnchor.MiddleLeft;
        label.style.normal.textColor = new Color(199.0f / 255.0f, 178.0f / 255.0f, 153.0f / 255.0f, 1.0f);
        label.style.font = null;
        label.name = "2";
        label.layer = 2;

        iGUIButton btn = child.addElement<iGUIButton>();
        // A transparent button over the sender's name that acts as a link to that castle's info.
        btn.setPositionAndSize(LScr.Get(new Rect(55.0f, 5.0f, 60, 20)));
        btn.style.normal.background = null;
        btn.style.hover.background = null;
        btn.style.active.background = null;
        // "castle_" plus the index, the exact form OnClick strips back to a number.
        btn.name = idx.ToString("castle_0");
        // Sharing writebtn's handler sends row clicks into OnClick, where the name sets them apart
        // from write and refresh.
        btn.onClick = writebtn.onClick;
        btn.layer = 2;

        iGUITextarea ta_ = child.addElement<iGUITextarea>();
        ta_.setPositionAndSize(LScr.Get(new Rect(10.0f, 20f, 280f, 55f)));
        ta_.value = comment.contents;
        ta_.style.font = null;
        ta_.style.normal.background = null;
        ta_.style.normal.textColor = new Color(1.0f, 1.0f, 1.0f);
        ta_.labelWidth = 0;
        ta_.readOnly = true;
        ta_.name = "5";
        ta_.layer = 2;
    }
}
