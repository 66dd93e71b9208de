/*
 * Captures the screen into a texture and hides the iGUI root. It shows the capture on a GUITexture
 * and shakes it for 1.5 seconds with iTween. ShakeEnd, given to iTween as the completion callback,
 * restores the UI, frees the texture and hides the GUITexture.
 */
using UnityEngine;
using System.Collections;

public class ScreenShotScript : MonoBehaviour {
    public GUITexture ScreenShotTex;
    public iGUI.iGUIRoot uiroot = null;

    public void StartShake() { 
        StartCoroutine("ScreenShot");
	}
	private void ShakeEnd() {
		StopCoroutine("ScreenShot");
		uiroot.gameObject.active = true;
        // Destroys the texture created in ScreenShot so that each shake frees its capture.
        Destroy(ScreenShotTex.texture);
		ScreenShotTex.gameObject.SetActiveRecursively (false);
	}

    IEnumerator ScreenShot()
    {           
        // Waiting for the end of the frame lets ReadPixels copy a fully rendered frame.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        uiroot.gameObject.active = false;
        Hashtable ht = new Hashtable();
        ht.Add("amount", new Vector3(0.1f, 0.1f, 0.0f));
        ht.Add("oncompletetarget", this.gameObject);
        ht.Add("oncomplete", "ShakeEnd");
        ht.Add("time", 1.5f);
        ScreenShotTex.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
        ScreenShotTex.gameObject.SetActiveRecursively(true);

        ScreenShotTex.texture = tex;
        iTween.ShakePosition(ScreenShotTex.gameObject, ht);

    }

}
