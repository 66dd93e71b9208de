using System.IO.Compression;
using UnityEngine;

#if UNITY_ANDROID
using System.Web;
#endif

public class UnityToAndroid
{
	static private RuntimePlatform _platform;

	static UnityToAndroid()
	{
		_platform = Application.platform;
	}
	
	public static void setUnityListerner(GameObject listener)
	{
		if(_platform != RuntimePlatform.Android)
			return;
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("setUnityListerner", listener.name);
			}
		}
	}

	public static void OpenMarketPage()
	{
		if(_platform != RuntimePlatform.Android)
			return;

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("OpenMarketPage");
			}
		}
	}

	//--------------------------------------------------------------------------
	public static string get_language_code()
	{
		if(_platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					return currentActivity.Call<string>("get_language_code");
				}
			}
		}
		
		return "0";
	}

	//--------------------------------------------------------------------------
	public static string getPhoneNumber()
	{
		if(_platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					return currentActivity.Call<string>("getPhoneNumber");
				}
			}
		}
		
		return "0";
	}

	//--------------------------------------------------------------------------
	public static string getPhoneModel()
	{
		if(_platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					return currentActivity.Call<string>("getPhoneModel");
				}
			}
		}	
		
		return "0";
	}
	

	//--------------------------------------------------------------------------
	public static string getUUID()
	{
		if(_platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					return currentActivity.Call<string>("getUUID");
				}
			}
		}
		
		return "0";
	}
	
	//--------------------------------------------------------------------------
	public static string getUDID()
	{
		if(_platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					return currentActivity.Call<string>("getUDID");
				}
			}
		}
		
		return "0";
	}

	//--------------------------------------------------------------------------
	public static string getMacAddress()
	{
		if(_platform != RuntimePlatform.Android)
			return null;

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return currentActivity.Call<string>("getMacAddress");
			}
		}
	}

	//--------------------------------------------------------------------------
	public static string getLanguage()
	{
		if(_platform != RuntimePlatform.Android)
			return null;
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return currentActivity.Call<string>("getLanguage");
			}
		}
	}
	
	//--------------------------------------------------------------------------
	public static void showNewsBanner(bool show, int adressid)
	{
		if(_platform != RuntimePlatform.Android)
			return;
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				if(show)
					currentActivity.Call("showNewsBanner", adressid);
				else
					currentActivity.Call("hideNewsBanner", adressid);
			}
		}
	}
	
	public static void hideAllNewsBanner()
	{
		if(_platform != RuntimePlatform.Android)
			return;
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("hideAllNewsBanner");
			}
		}
	}

	//--------------------------------------------------------------------------
	public static bool isUserAcceptC2dm()
	{
		if(_platform != RuntimePlatform.Android)
			return false;
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return currentActivity.Call<bool>("isUserAcceptC2dm");
			}
		}
	}
	
	//--------------------------------------------------------------------------
	public static void setUserAcceptC2dm(bool isAccept)
	{
		if(_platform != RuntimePlatform.Android)
			return;
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("setUserAcceptC2dm", isAccept);
			}
		}
	}

	//--------------------------------------------------------------------------
	public static void GameExit(string msg,string yes,string no)
	{
		if(_platform != RuntimePlatform.Android)
			return;
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("GameExit",msg, yes, no);
			}
		}
	}
	
	//--------------------------------------------------------------------------
	public static void showAlert(string title,string msg,string yes,string no)
	{
		if(_platform != RuntimePlatform.Android)
			return;
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("showAlert",title,msg, yes, no);
			}
		}
	}

	//--------------------------------------------------------------------------
	public static void setLocalPushNotification(int iPushID, string strTitle, string strSender, string strMessage, string strCallBackURL, int iSeconds)
	{
			
		if(_platform != RuntimePlatform.Android)
			return;		
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("setLocalPushNotification", iPushID, strTitle, strSender, strMessage, strCallBackURL, iSeconds);
			}
		}
	}

	//--------------------------------------------------------------------------
	public static void cancelLocalPushNotification(int iPushID)
	{
			
		if(_platform != RuntimePlatform.Android)
			return;		
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("cancelLocalPushNotification", iPushID);
			}
		}
	}
	
		//--------------------------------------------------------------------------
	public static void showOfferButton(bool bShow)
	{
		
		if(_platform != RuntimePlatform.Android)
			return;		
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				if(bShow)
					currentActivity.Call("showOfferButton");
				else
					currentActivity.Call("hideOfferButton");
			}
		}
	}

	//--------------------------------------------------------------------------
	public static void ShowOfferScreen()
	{
		
		if(_platform != RuntimePlatform.Android)
			return;		
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("ShowOfferScreen");
			}
		}
	}
	
	//--------------------------------------------------------------------------
	public static void requestRalratiaGift()
	{
		if( _platform != RuntimePlatform.Android)
			return;
	
		using (AndroidJavaClass jc =
		       new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity =
			      jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("requestRalratiaGift");
			}
		}
	}
	//--------------------------------------------------------------------------
	public static bool getOfferwallEnabled()
	{
		
		if(_platform != RuntimePlatform.Android)
			return false;		
		
		using (AndroidJavaClass jc =
		       new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity =
			      jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return currentActivity.Call<bool>("GetOfferwallEnabled");
			}
		}		
	}

	//--------------------------------------------------------------------------
	public static string GetGVliveid()
	{
		if(_platform != RuntimePlatform.Android)
			return null;		
		
		using (AndroidJavaClass jc =
		       new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity =
			      jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
					return currentActivity.Call<string>("GetGVliveid");
			}
		}
	}
	
	//--------------------------------------------------------------------------
	public static string getRalratiaLiveID()
	{
		if(_platform != RuntimePlatform.Android)
			return null;
		
		using (AndroidJavaClass jc =
		       new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity =
			      jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
					return currentActivity.Call<string>("getRalratiaLiveID");
			}
		}
	}
	
	//--------------------------------------------------------------------------
	public static byte[] getRalratiaLivePW()
	{
		if(_platform != RuntimePlatform.Android)
			return null;
		
		using (AndroidJavaClass jc =
		       new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity =
			      jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return currentActivity.Call<byte[]>("getRalratiaLivePW");
			}
		}
	}
	
	//--------------------------------------------------------------------------
	public static int isRalratiaLiveLogined()
	{
		if(_platform != RuntimePlatform.Android)
			return 0;
		
		using (AndroidJavaClass jc =
		       new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity =
			      jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
					return currentActivity.Call<int>("isRalratiaLiveLogined");
			}
		}
	}


	//--------------------------------------------------------------------------
	public static void requestRalratiaLiveLogin()
	{
		if(_platform != RuntimePlatform.Android)
			return;
		
		using (AndroidJavaClass jc =
		       new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity =
			      jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("requestRalratiaLiveLogin");
			}
		}
	}
	
	//--------------------------------------------------------------------------
	public static void requestRalratiaLiveOpen(GameObject listener)
	{
		if(_platform != RuntimePlatform.Android)
			return;
		
		using (AndroidJavaClass jc =
		       new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity =
			      jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("requestRalratiaLiveOpen");
			}
		}
	}
	
	//--------------------------------------------------------------------------
	public static void showRalratiaLiveButton(bool bShow)
	{
		if(_platform != RuntimePlatform.Android)
			return;
		
		using (AndroidJavaClass jc =
		       new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity =
			      jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				if(bShow)
				  	currentActivity.Call("showRalratiaLive");
				else
					currentActivity.Call("hideRalratiaLive");

			}
		}
	}
	
}      
