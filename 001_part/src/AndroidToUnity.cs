using System.IO.Compression;
using UnityEngine;

#if UNITY_ANDROID
using System.Web;
#endif

public class AndroidToUnity : MonoBehaviour
{
	public string CPI;
	public static bool CPIResultOK = false;

	private void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}

	public void SetNullJsonData()
	{
		CPI = null;
	}

	public void onGetGift( string arg )
	{
		Debug.Log( "onGetGift JSON Data : \"" + arg );
		Debug.Log( "onGetGift CPIResultOK : \"" + CPIResultOK );
		CPIResultOK = true;
		Debug.Log( "onGetGift CPIResultOK : \"" + CPIResultOK );
		CPI = arg;
	}

	public void onGetGiftFailed(string arg)
	{		
		Debug.Log("onGetGiftFailed arg : \"" + arg);	
	}
		
	void RalratiaLiveOnEvent(string arg)
	{
		Debug.Log("RalratiaLiveOnEvent arg : \"" + arg);
		
		switch(arg)
		{
			case "LIVE_EVENT_LOGIN_CANCEL":
			{
				break;
			}
			case "LIVE_PHONEBOOK_PROCESS_END":
			{
				break;
			}		
		}
	}
		void onGameResume(string arg)
	{
		Debug.Log("onGameResume arg : \"" + arg);	
	}

}
