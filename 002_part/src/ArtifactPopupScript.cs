/*
 * Shows a popup listing the tribe buff and the artifacts held in the static _buffs. Open disables
 * input to the current state, rebuilds the scroll view from _buffs and shows the panel; OnClick
 * hides the panel and restores input. OnInit enlarges the panel padding at larger screen scales.
 */
using UnityEngine;

public class ArtifactPopupScript : MonoBehaviour {

	public iGUI.iGUIPanel wnd;
	public iGUI.iGUIScrollView sv;
	/// <summary>
	/// Shared by all instances; Open reads it each time it is called.
	/// </summary>
	public static SM_GETBUFFS _buffs = new SM_GETBUFFS ();

	/// <summary>
	/// Label colour for each artifact kind, where kind 1 uses the first entry.
	/// </summary>
	private Color[] artifactColor = new Color[] {
		new Color (179/255f, 16/255f, 247/255f),
		new Color (1, 169/255f, 4/255f),
		new Color (43/255f, 223/255f, 153/255f),
		new Color (249/255f, 21/255f, 22/255f),
		new Color (0, 162/255f, 1),
		new Color (253/255f, 26/255f, 133/255f)
	};

	// Use this for initialization
	void Start () {
		LScr.scaling (ref wnd);
		MainScript.FontReplace (gameObject);
	}

	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// Both checks run for scales above 2, so the later values win. For example, scale 2.5 ends
	/// with a style top padding of 46 and a panel top padding of 134.
	/// </summary>
	void OnInit() {
		if (LScr.Scale() > 1f) {
			wnd.style.padding.top = 26;
			wnd.refreshRect();
		}
		if (LScr.Scale() > 2f) {
			wnd.style.padding.top = 46;
			wnd.padding.top = 134;
			wnd.refreshRect();
		}
	}
	void OnClick(object obj) {
		wnd.enabled = false;
		StateChange.getInst ().setEnable (true);
	}
	/// <summary>
	/// Clears and rebuilds the scroll content, stacking items downward. h holds the scaled y of the
	/// next item and finally becomes the scroll area height.
	/// </summary>
	public void Open() {
		StateChange.getInst ().setEnable (false);
		sv.removeAll ();

		float h = LScr.Get (10);
		iGUI.iGUILabel label = sv.addElement<iGUI.iGUILabel> ();
		label.label.text = Language.Get ("tribebuff");
		label.setPositionAndSize (LScr.Get(new Rect (10, 10, 100, 20)));
		MainScript.SetFont (ref label.style, 16);
		label.labelColor = new Color (0, 1, 0);
		h += LScr.Get (20);

		// When there is buff text, the box height is measured from the wrapped text at its width,
		// so the following items sit below it. Otherwise a None label takes its place.
		if (_buffs.buffDesc.Length > 0) {
			iGUI.iGUITextarea desc = sv.addElement<iGUI.iGUITextarea> ();
			desc.setPositionAndSize(LScr.Get(new Rect(30, 30, 250, 100)));
			desc.value = _buffs.buffDesc;
			Debug.Log(_buffs.buffDesc);
			desc.style.normal.background = null;
			desc.labelWidth = 0;
			desc.readOnly = true;
			desc.style.normal.textColor = new Color(1, 1, 1);
			MainScript.SetFont (ref desc.style, 15);
			GUIContent gc = new GUIContent(desc.value);
			desc.positionAndSize.height = desc.style.CalcHeight(gc, desc.positionAndSize.width);
			h += desc.positionAndSize.height + LScr.Get (10);
		} else {
			label = sv.addElement<iGUI.iGUILabel>();
			label.setPositionAndSize(LScr.Get(new Rect(30, 30, 100, 20)));
			MainScript.SetFont(ref label.style, 15);
			label.label.text = Language.Get("None");
			h += LScr.Get (20);
		}
		h += LScr.Get (10);

		// Each artifact adds an icon and a name line at h, then a text area 25 units lower. The
		// text area's measured height plus 10 moves h on.
		if (_buffs.artifactCount > 0) {
			for (int i = 0; i < _buffs.artifactCount; i ++) {
				iGUI.iGUIImage icon = sv.addElement<iGUI.iGUIImage>();
				icon.setPositionAndSize(new Rect(LScr.Get (10), h, LScr.Get (16), LScr.Get (16)));
				// The icon and name keys use the artifact kind, and the colour is taken at index
				// kind minus one, so kinds run from 1 to 6.
				icon.image = (Texture2D)Resources.Load("icon_raid_" + _buffs.artifact[i].kind);
				
				label = sv.addElement<iGUI.iGUILabel>();
				label.setPositionAndSize(new Rect(LScr.Get (30), h, LScr.Get (100), LScr.Get (20)));
				label.label.text = Language.Get("artifact" + _buffs.artifact[i].kind) + " " +
					"x" + _buffs.artifact[i].count;
				if (Language.lang == "en") {
					MainScript.SetFont (ref label.style, 13);
				} else {
					MainScript.SetFont (ref label.style, 16);
				}
				label.labelColor = artifactColor[_buffs.artifact[i].kind - 1];
				h += LScr.Get (25);
				
				iGUI.iGUITextarea desc = sv.addElement<iGUI.iGUITextarea>();
				desc.setPositionAndSize(new Rect(LScr.Get (30), h, LScr.Get (250), LScr.Get (50)));
				desc.value = _buffs.artifact[i].desc;
				desc.style.normal.background = null;
				desc.labelWidth = 0;
				desc.readOnly = true;
				desc.style.normal.textColor = new Color(1, 1, 1);
				MainScript.SetFont (ref desc.style, 13);
				GUIContent gc = new GUIContent(desc.value);
				desc.positionAndSize.height = desc.style.CalcHeight(gc, desc.positionAndSize.width);
				h += desc.positionAndSize.height + LScr.Get (10);
			}
		}
		sv.areaHeight = h;
		sv.refreshRect ();
		wnd.enabled = true;
		// Fonts are reset after the elements are added, so the new elements are included.
		font_reset ();
	}

	/// <summary>
	/// Clears fonts and sets size 13. Labels and text areas include inactive children; buttons and
	/// number fields include only active ones.
	/// </summary>
	void font_reset() {
		float s = LScr.Scale();
		bool big = s>1f;
		
		iGUI.iGUIPanel wnd = gameObject.GetComponent<iGUI.iGUIPanel>();
		if (wnd != null) {
			wnd.style.font = null;
			MainScript.SetFont(ref wnd.style,13);
		}
		iGUI.iGUILabel[] la = gameObject.GetComponentsInChildren<iGUI.iGUILabel>(true);
		for (int i = 0; i < la.Length; i++) {
			la[i].style.font = null;
			MainScript.SetFont(ref la[i].style,13);
		}
		iGUI.iGUITextarea[] txt = gameObject.GetComponentsInChildren<iGUI.iGUITextarea>(true);
		for (int i = 0; i < txt.Length; i++) {
			txt[i].style.font = null;
			MainScript.SetFont(ref txt[i].style,13);
		}
		iGUI.iGUIButton[] bu = gameObject.GetComponentsInChildren<iGUI.iGUIButton>();
		for (int i = 0; i < bu.Length; i++) {
			bu[i].style.font = null;
			MainScript.SetFont(ref bu[i].style,13);
		}
		iGUI.iGUINumberField[] nf = gameObject.GetComponentsInChildren<iGUI.iGUINumberField>();
		for (int i = 0; i < nf.Length; i++) {
			nf[i].style.font = null;
			MainScript.SetFont(ref nf[i].style,13);
		}
	}
}
