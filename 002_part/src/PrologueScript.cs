/*
 * Shows a per-language prologue text in a scroll view, and any click hides this container and
 * enables `createcastle`. `OnInit` runs once: it loads the text and scales the textarea. The first
 * `OnGUI` pass measures the text and sets the scroll area.
 */
using UnityEngine;
using iGUI;

public class PrologueScript : MonoBehaviour {
	
	
	public iGUIElement createcastle;
	public iGUIScrollView scrollv;
    public iGUIImage bg_top;
	
	
	bool bInit = false;
	bool bRecalc = true;

	void OnInit()
	{
		if(bInit)
			return;
		
		iGUIContainer container = this.gameObject.GetComponent<iGUIContainer>();
			
		// A wider left padding is used only when the screen scale is above 1.
		if ( LScr.Scale() > 1.0f )
		{
			scrollv.padding.left = 45;
		}
		MainScript.FontReplace(this.gameObject);

		TextAsset tx_intro = (TextAsset)Resources.Load("Language/" + Language.lang + "/prologue");
		iGUITextarea txIntro = GetComponentInChildren<iGUITextarea>();
		txIntro.value = tx_intro.text;
		txIntro.positionAndSize.width = LScr.Get(txIntro.positionAndSize.width);
		txIntro.positionAndSize.height = LScr.Get(txIntro.positionAndSize.height);
		
		bInit = true;

        if (Language.GetLang() != "kr")
        {
            bg_top.image = (Texture2D)Resources.Load("bg_top_eng");
        }
	}
	
	void OnGUI () 
	{
		if(bRecalc)
		{
			iGUITextarea txIntro = GetComponentInChildren<iGUITextarea>();
			iGUIScrollView sv = GetComponentInChildren<iGUIScrollView>();
			sv.positionAndSize.x = LScr.x();
			MainScript.SetFont(ref txIntro.style, 12);
			GUIContent content = new GUIContent(txIntro.value);
			txIntro.positionAndSize.height = txIntro.style.CalcHeight(content,txIntro.positionAndSize.width);
			// Here `areaHeight` is the text height divided by the view height: 600 of text in a
			// 300-tall view gives 2.
			sv.areaHeight = txIntro.positionAndSize.height / sv.rect.height;
			sv.scrollPosition.y = 0f;
			sv.refreshRect();
			MainScript.SetFont(ref txIntro.style, 12);
			bRecalc = false;
		}
	}
	
	void OnClick(object obj)
	{
		GetComponent<iGUIContainer>().setEnabled(false);
		createcastle.setEnabled(true);
	}
}
