// Stand-in for the Java side UnityToAndroid reaches: com.unity3d.player.UnityPlayer, whose static
// currentActivity is the game's activity, and that activity's own methods (device queries, the
// "live" sign-in, news banners, alerts, local pushes, offer wall, gift box). Device queries answer
// plain values from AndroidSide's settings; the sign-in answers logged-in once a login was
// requested; everything shown to the player is printed instead. No licence or purchase passes here.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace com.unity3d.player
{
	internal static class UnityPlayer
	{
		public static readonly GameActivity currentActivity = new GameActivity();
	}

	// The game's activity (its own subclass of Unity's player activity): the methods UnityToAndroid calls.
	internal class GameActivity
	{
		internal string listener;		// object name UnitySendMessage answers go to
		bool liveLoginRequested;
		bool acceptC2dm = true;

		public void setUnityListerner(string name)
		{
			listener = name;
		}

		public void OpenMarketPage()
		{
			AndroidSide.Print("open market page");
		}

		public string get_language_code()
		{
			return AndroidSide.GetLocale().Split('_')[0];
		}

		public string getLanguage()
		{
			return AndroidSide.GetLocale();
		}

		public string getPhoneNumber()
		{
			return AndroidSide.PhoneNumber;
		}

		public string getPhoneModel()
		{
			return AndroidSide.Model;
		}

		// An app-made id: a UUID drawn from the device id, so it stays the same on one device.
		public string getUUID()
		{
			using(MD5 md5 = MD5.Create())
				return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier))).ToString();
		}

		public string getUDID()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}

		public string getMacAddress()
		{
			return "02:00:00:00:00:00";		// what Android gives apps since version 6
		}

		public void showNewsBanner(int id)
		{
			AndroidSide.Print("show news banner " + id);
		}

		public void hideNewsBanner(int id)
		{
			AndroidSide.Print("hide news banner " + id);
		}

		public void hideAllNewsBanner()
		{
			AndroidSide.Print("hide all news banners");
		}

		public bool isUserAcceptC2dm()
		{
			return acceptC2dm;
		}

		public void setUserAcceptC2dm(bool accept)
		{
			acceptC2dm = accept;
			AndroidSide.Print("push notices " + (accept ? "accepted" : "refused"));
		}

		public void GameExit(string msg, string yes, string no)
		{
			AndroidSide.Print("exit dialog: " + msg + " [" + yes + "] [" + no + "]");
		}

		public void showAlert(string title, string msg, string yes, string no)
		{
			AndroidSide.Print("alert: " + title + ": " + msg + " [" + yes + "] [" + no + "]");
		}

		public void setLocalPushNotification(int id, string title, string sender, string msg, string url, int seconds)
		{
			AndroidSide.Print("local push " + id + " in " + seconds + "s: " + title + " / " + sender + ": " + msg + (url == "" ? "" : " " + url));
		}

		public void cancelLocalPushNotification(int id)
		{
			AndroidSide.Print("cancel local push " + id);
		}

		public void showOfferButton()
		{
			AndroidSide.Print("show offer wall button");
		}

		public void hideOfferButton()
		{
			AndroidSide.Print("hide offer wall button");
		}

		public void ShowOfferScreen()
		{
			AndroidSide.Print("show offer wall");
		}

		public bool GetOfferwallEnabled()
		{
			return false;
		}

		// The gift box has nothing for this device: the listener hears onGetGiftFailed.
		public void requestRalratiaGift()
		{
			AndroidSide.Print("gift box requested");
			AndroidSide.SendMessage(listener, "onGetGiftFailed", "no gift");
		}

		public void requestRalratiaLiveLogin()
		{
			AndroidSide.Print("live login requested" + (liveLoginRequested ? "" : ": signed in as " + AndroidSide.LiveId));
			liveLoginRequested = true;
		}

		public int isRalratiaLiveLogined()
		{
			return liveLoginRequested ? 1 : 0;
		}

		public string getRalratiaLiveID()
		{
			return liveLoginRequested ? AndroidSide.LiveId : "";
		}

		public string GetGVliveid()
		{
			return getRalratiaLiveID();
		}

		// The live password is never handed out here.
		public byte[] getRalratiaLivePW()
		{
			return new byte[0];
		}

		public void requestRalratiaLiveOpen()
		{
			AndroidSide.Print("open live page");
		}

		public void showRalratiaLive()
		{
			AndroidSide.Print("show live button");
		}

		public void hideRalratiaLive()
		{
			AndroidSide.Print("hide live button");
		}
	}
}
