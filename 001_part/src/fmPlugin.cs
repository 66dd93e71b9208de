/*
 * Connects Unity code with a Java plugin object in both directions. FMPluginManager has public
 * instance methods that take string payloads and raise matching static events. fmPlugin forwards
 * its static calls, by Java method name, to one shared AndroidJavaObject. A payload that carries
 * two values arrives as one string joined by '|' and is split before its event fires. Handlers
 * attach to the static events, so any FMPluginManager instance can raise them.
 */
using UnityEngine;
using System;

public class FMPluginManager : MonoBehaviour
{
    public static event Action AndroidCloseEvent;
    public static event Action AndroidEscapeEvent;
    public static event Action<string> AlertButtonClickedEvent;
    public static event Action<string> C2DMRegisteredEvent;
    public static event Action<string> C2DMRegisterFailedEvent;
    public static event Action<string> CloseWebViewEvent;

    public static event Action<string,string> TStorePurchaseSuccessEvent;
    public static event Action TStorePurchaseCancelledEvent;
    public static event Action<string,string> TStoreErrorEvent;
    public static event Action<string> OllehPurchaseSuccessEvent;
    public static event Action<string,string> OllehErrorEvent;
    
    public void AlertButtonClicked( string buttonTitle )
    {
        // The null check skips raising the event when no handler is subscribed, because an event
        // with no subscribers is null.
        if( AlertButtonClickedEvent != null ) AlertButtonClickedEvent( buttonTitle );
    }

    public void AndroidEscape()
    {
        if( AndroidEscapeEvent != null ) AndroidEscapeEvent(); 
    }

    public void C2DMRegistered( string reg_id )
    {
        if( C2DMRegisteredEvent != null ) C2DMRegisteredEvent( reg_id );
    }
        
    public void C2DMRegisterFailed( string error )
    {
        if( C2DMRegisterFailedEvent != null ) C2DMRegisterFailedEvent( error );
    }

	public void onCloseWebView(string closeType)
	{
		if (CloseWebViewEvent != null) CloseWebViewEvent(closeType);
	}

    public void TStorePurchaseSuccessful(string pidtid)
    {
        // Expects "pid|tid", so "a|b" gives ("a","b"). Text after a second '|' is dropped, and a
        // string with no '|' gives a one-element array, so arr[1] throws.
        var arr = pidtid.Split('|');
        if (TStorePurchaseSuccessEvent != null) TStorePurchaseSuccessEvent(arr[0], arr[1]);
    }

    public void TStorePurchaseCancelled()
    {
        if (TStorePurchaseCancelledEvent != null) TStorePurchaseCancelledEvent();
    }
    
    public void TStoreError(string err)
    {
        // Uses the same "first|second" split as the purchase payload above.
        var arr = err.Split('|');
        if (TStoreErrorEvent != null) TStoreErrorEvent(arr[0], arr[1]);
    }

    public void KTollehPurchaseSuccessful(string tid)
    {
        if (OllehPurchaseSuccessEvent != null) OllehPurchaseSuccessEvent(tid);
    }

    public void KTollehError(string err)
    {
        var arr = err.Split('|');
        if (OllehErrorEvent != null) OllehErrorEvent(arr[0], arr[1]);
    }
};

public class fmPlugin {
    /// <summary>
    /// Set once by the static constructor and shared by every call below.
    /// </summary>
    static AndroidJavaObject _fmplugin;

	/// <summary>
	/// Runs once, before the first fmPlugin member is used. The Java class handle is disposed after
	/// the using block, while the returned instance is kept.
	/// </summary>
	static fmPlugin() {
        using( AndroidJavaClass playerClass = new AndroidJavaClass( "com.selvivia.FMPlugin" ) )
        {
           _fmplugin = playerClass.CallStatic<AndroidJavaObject>( "instance" );
        }
	}
	
	public static void showAlert( string msg ) { 
		// Fills in a fixed title and button text, with an empty second button.
		_fmplugin.Call( "showAlert", "title", msg, "ok", string.Empty );
	}

    public static void showAlert ( string title, string msg, string buttonTitle, string otherButtonTitle ) {
		_fmplugin.Call( "showAlert", title, msg, buttonTitle, otherButtonTitle );
	}

    public static void showToast ( string msg, int duration ) {
        _fmplugin.Call( "showToast", msg, duration );
    }

    public static void Escape( string msg, string yes, string no ) {
        // Passes an empty title ahead of the message and the two button labels.
        _fmplugin.Call( "showEscape", string.Empty, msg, yes, no );
    }

    public static void addNotification( string tag, string msg, long delay ) {
        _fmplugin.Call( "addNotification", tag, msg, delay );
    }

	public static void clearNotification()
	{
        _fmplugin.Call( "clearNotification" );
	}

    public static void registerc2dm( string account )
    {
        _fmplugin.Call( "registerC2DM", account );
    }

	public static void showWeb( string url )
	{
		_fmplugin.Call( "showWebView", url );
	}

	public static string getDeviceID()
	{
		return _fmplugin.Call<string>( "getDeviceID" );
	}

	public static string getUDID()
	{
		return _fmplugin.Call<string>( "getUDID" );
	}
}
