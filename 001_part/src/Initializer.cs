/*
 * On start, finds the object named AndroidToUnity and registers its name with the Android activity
 * as callback listener.
 */
using UnityEngine;


public class Initializer : MonoBehaviour
{		
	GameObject m_GVListener;
	public string text;	
	public string phonenumber = string.Empty;
	
	void Start ()
	{
		// Off Android, the registration returns at once.
		m_GVListener = GameObject.Find("AndroidToUnity");		
		UnityToAndroid.setUnityListerner(m_GVListener);
		
		text = string.Empty;
		bTogle = false;
	}	
	
	void Update ()
	{
	}

    private void OnGUI()
    {
    }

    bool bTogle;
}
