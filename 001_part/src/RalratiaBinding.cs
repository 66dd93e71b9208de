using System.Runtime.InteropServices;
using UnityEngine;

public class RalratiaBinding
{
	[DllImport("__Internal")]
	public static extern string _getCurrentLanguage();		
	
	[DllImport("__Internal")]
	public static extern string _getOsVersion();		
	
	[DllImport("__Internal")]
	public static extern string _getPhoneModel();
	
	[DllImport("__Internal")]
	public static extern string _getVersion();		

	[DllImport("__Internal")]
	public static extern int    _sendProfileData( GVCHostType hosttype );

	[DllImport("__Internal")]
	public static extern string _sendCPIConnect();

	[DllImport("__Internal")]
	public static extern string _CPIResume();

	[DllImport("__Internal")]
	public static extern string _CPISuspend();
	
	[DllImport("__Internal")]
	public static extern string _getUUID();			
	
	[DllImport("__Internal")]
	public static extern int _checkDevice();		

	[DllImport("__Internal")]
	public static extern void _registerNotification();

	
	[DllImport("__Internal")]
	public static extern void _registerLocalPush(string message, uint seconds, string pushID);

	[DllImport("__Internal")]
	public static extern void _deleteLocalPush(string pushID);

	[DllImport("__Internal")]
	public static extern void _deleteAllLocalPush();

	
	[DllImport("__Internal")]
	public static extern void _resetNotification();
	
	[DllImport("__Internal")]
	public static extern void _SetGameName(string gameName, string mailAddr);

	[DllImport("__Internal")]
	public static extern void _openReview();

	[DllImport("__Internal")]
	public static extern void _createNewsBanner();

	[DllImport("__Internal")]
	public static extern void _addBannerAddressID(string addressId, int newstype, int direction);

	[DllImport("__Internal")]
	public static extern void _initBannerConnet();

	[DllImport("__Internal")]
	public static extern void _loadBannerID(string id);

	[DllImport("__Internal")]
	public static extern void _showBannerID(string id);

	[DllImport("__Internal")]
	public static extern void _freeBannerID(string id);

	[DllImport("__Internal")]
	public static extern bool _existBannerID(string id);

	[DllImport("__Internal")]
	public static extern void _initPurchases();

	[DllImport("__Internal")]
	public static extern void _addPurchasesItem(int itemSeq, string itemID);
	
	[DllImport("__Internal")]
	public static extern void _requestProductData(int iItem);
	
	[DllImport("__Internal")]
	public static extern void _InitRalratiaLive(float posx, float posy, string IconFileName);
	
	[DllImport("__Internal")]
	public static extern void _showLive(bool bShow);

	[DllImport("__Internal")]
	public static extern void _goRalratiaLive();
	
	[DllImport("__Internal")]
	public static extern bool _IsLogined();

	[DllImport("__Internal")]
	public static extern void _requestLogin();
	
	[DllImport("__Internal")]
	public static extern bool _isDlg();

	[DllImport("__Internal")]
	public static extern bool _isLiveDlg();

	[DllImport("__Internal")]
	public static extern string _getLiveID();

	[DllImport("__Internal")]
	public static extern string _getlivePassword();
	
	[DllImport("__Internal")]
	public static extern void _tapjoyConnect();

	[DllImport("__Internal")]
	public static extern void _flurryWithKey();

	[DllImport("__Internal")]
	public static extern void _sendFlurryEnvet(string _event);

	[DllImport("__Internal")]
	public static extern void _sendFlurryEnvetWithParam(string _event, string _key, string _value);
	
	[DllImport("__Internal")]
	public static extern void _initFacebook( string gameName, float posx, float posy );
	
	[DllImport("__Internal")]
	public static extern void _facebookPostMessage( string _message, string _imgurl, string _desc, string _linkurl );
	
	[DllImport("__Internal")]
	public static extern void _facebookLogSignIn();

	[DllImport("__Internal")]
	public static extern void _facebookLogSignOut();
	
	[DllImport("__Internal")]
	public static extern bool _facebookIsAuthorized();
	
	[DllImport("__Internal")]
	public static extern void _facebookShowlike( bool bShow, float posx, float posy );
		
	[DllImport("__Internal")]
	public static extern void _initTwitter();
	
	[DllImport("__Internal")]
	public static extern bool _twitterIsSingleSignOn();
	
	[DllImport("__Internal")]
	public static extern bool _twitterIsAuthorized();
	
	[DllImport("__Internal")]
	public static extern void _twitterPostMessage( string _message );
	
	[DllImport("__Internal")]
	public static extern void _twitterLogSignIn();
	
	[DllImport("__Internal")]
	public static extern void _twitterLogSignOut();
	
	[DllImport("__Internal")]
	public static extern void _exitGame();

	/* Public Function */
	public static void exitGame()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_exitGame();
#endif
		return;
	}
	
	public static string getCurrentLanguage()
	{
		string result = null;
#if UNITY_EDITOR
#else
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			result = _getCurrentLanguage();
#endif
		return result;
	}
	
	public static string getOsVersion()
	{
		string result = null;
#if UNITY_EDITOR
#else
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			result = _getOsVersion();
#endif
		return result;
	}
	
	public static string getPhoneModel()
	{
		string result = null;
#if UNITY_EDITOR
#else		
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			result = _getPhoneModel();
#endif
		return result;
	}
	
	public static string getVersion()
	{
		string result = null;
#if UNITY_EDITOR
#else
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			result = _getVersion();
#endif
		return result;
	}
	
	public static void sendProfileData(GVCHostType type)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			_sendProfileData( type );				
		}
#endif
	}

	public static void sendCPIConnect()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			_sendCPIConnect();				
		}
#endif
	}
	
	public static void CPIResume()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			_CPIResume();				
		}
#endif
	}
	
	public static void CPISuspend()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			_CPISuspend();				
		}
#endif
	}

	public static int checkDevice()
	{
		int result = 0;
#if UNITY_EDITOR
#else		
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			result = _checkDevice();
#endif
		return result;
	}

    // @getUUID : returns device's unique identifier.
    public static string getUUID()
    {
        return SystemInfo.deviceUniqueIdentifier;
	}
	
	public static void registerNotification()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_registerNotification();
#endif
	}
	
	public static void registerLocalPush(string message, uint seconds, string pushID)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_registerLocalPush(message, seconds, pushID);
#endif
	}
	
	public static void deleteLocalPush(string pushID)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_deleteLocalPush(pushID);
#endif
	}
	
	public static void deleteAllLocalPush()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_deleteAllLocalPush();
#endif
	}
	
	public static void resetNotification()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_resetNotification();
#endif
	}
	
	public static void SetGameName(string gameName, string mailaddr)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_SetGameName(gameName, mailaddr);
#endif
			return;
	}
		
	public static void openReview()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_openReview();
#endif
	}
	
	public static void createNewsBanner()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_createNewsBanner();
#endif
	}
	
	public static void addBannerAddressID(string addressid, int newstype, int direction)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_addBannerAddressID(addressid, newstype, direction);
#endif
	}

	public static void initBannerConnet()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_initBannerConnet();
#endif
	}

	public static void loadBannerID(string id)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_loadBannerID(id);
#endif
	}
	
	public static void showBannerID(string id)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_showBannerID(id);
#endif
	}
	
	public static void freeBannerID(string id)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_freeBannerID(id);
#endif
	}
	
	public static bool existBannerID(string id)
	{
		bool result = false;
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			result = _existBannerID(id);
#endif
		return result;
	}
	
	public static void initPurchases()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_initPurchases();
#endif
	}
	
	public static void addPurchasesItem(int iItemSeq, string strItemID)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_addPurchasesItem(iItemSeq, strItemID);
#endif
	}
	
	public static void requestProductData(int iItem)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_requestProductData(iItem);
#endif
	}
	
	public static void InitRalratiaLive(float x, float y, string IconeName)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_InitRalratiaLive(x, y, IconeName);
#endif
	}
	
	public static void ShowLive(bool bshow)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			;
#endif
	}
	
	public static void GoRalratiaLive()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		;
#endif
		return;
	}
	
	public static bool IsLogined()
	{
		bool result = false;
#if UNITY_EDITOR
#else
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			result = _IsLogined();
#endif
		return result;
	}
	
	public static void RequestLogin()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_requestLogin();
#endif
	}
	
	public static bool IsDlg()
	{
		bool result = false;
#if UNITY_EDITOR
#else
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			result = _isDlg();
#endif
		return result;
	}

	public static bool IsLiveDlg()
	{
		bool result = false;
#if UNITY_EDITOR
#else
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			result = _isLiveDlg();
#endif
		return result;
	}
	
	public static string GetLiveID()
	{
		string result = null;
#if UNITY_EDITOR
#else
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			result = _getLiveID();
#endif
		return result;
	}
	
	public static string GetLivePassword()
	{
		string result = null;
#if UNITY_EDITOR
#else
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			result = _getlivePassword();
#endif
		return result;
	}
	
	public static void tapjoyConnect()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_tapjoyConnect();
#endif
	}

	public static void flurryWithKey()
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_flurryWithKey();
#endif
	}

	public static void sendFlurryEvent(string _event)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_sendFlurryEnvet(_event);
#endif
	}

	public static void sendFlurryEventWithParam(string _event, string _key, string _value)
	{
#if !UNITY_EDITOR
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_sendFlurryEnvetWithParam(_event, _key, _value);
#endif
	}

	public enum GVCHostType
	{
		AWC_Host = 0,
		IDC_Host,
	}
	
	public enum GVDirection
	{
		Up = 0,
		Down,
	};
	
	public enum GVAppType
	{
		Portrait = 0,
		Landscape,
	};
	
	public static void initFacebook(string _gamename, float like_posx, float like_posy)
	{
#if !UNITY_EDITOR
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					_initFacebook(_gamename, like_posx, like_posy);
#endif
	}
		
		
	public static void facebookPostMessage(string _message, string _imgUrl, string _desc, string _linkurl)
	{
#if !UNITY_EDITOR
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					_facebookPostMessage(_message, _imgUrl, _desc, _linkurl);
#endif
	}
	
	public static void facebookLogSignIn()
	{
#if !UNITY_EDITOR
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					_facebookLogSignIn();
#endif
	}

	public static void facebookLogSignOut()
	{
#if !UNITY_EDITOR
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					_facebookLogSignOut();
#endif
	}
	
	public static bool facebookIsAuthorized()
	{
		bool result = false;
#if UNITY_EDITOR
#else
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					result = _facebookIsAuthorized();
#endif
		return result;
	}

	public static void facebookShowLike(bool bShow, float posx, float posy)
	{
#if !UNITY_EDITOR
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					_facebookShowlike(bShow, posx, posy);
#endif
	}
	
	public static void initTwitter()
	{
#if !UNITY_EDITOR
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					_initTwitter();
#endif
	}
	
	public static bool twitterIsSingleSignOn()
	{
		bool result = false;
#if UNITY_EDITOR
#else
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					result = _twitterIsSingleSignOn();
#endif
		return result;
	}
	
	public static bool twitterIsAuthorized()
	{
		bool result = false;
#if UNITY_EDITOR
#else
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					result = _twitterIsAuthorized();
#endif
		return result;
	}
	
	public static void twitterPostMessage(string _message)
	{
#if !UNITY_EDITOR
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					_twitterPostMessage(_message);
#endif
	}
	
	public static void twitterLogSignIn()
	{
#if !UNITY_EDITOR
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					_twitterLogSignIn();
#endif
	}
	
	public static void twitterLogSignOut()
	{
#if !UNITY_EDITOR
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					_twitterLogSignOut();
#endif
	}
}
