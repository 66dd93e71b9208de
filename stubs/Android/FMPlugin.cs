// Stand-in for the Java plugin com.selvivia.FMPlugin that fmPlugin.cs reaches (static instance(),
// alerts, toasts, the escape dialog, notifications, C2DM registration, a web view, device ids).
// What it would show is printed; device ids come from SystemInfo.
using UnityEngine;

namespace com.selvivia
{
	internal class FMPlugin
	{
		static readonly FMPlugin single = new FMPlugin();

		public static FMPlugin instance()
		{
			return single;
		}

		public void showAlert(string title, string msg, string button, string otherButton)
		{
			AndroidSide.Print("alert: " + title + ": " + msg + " [" + button + "]" + (otherButton == "" ? "" : " [" + otherButton + "]"));
		}

		public void showToast(string msg, int duration)
		{
			AndroidSide.Print("toast (" + duration + "): " + msg);
		}

		public void showEscape(string title, string msg, string yes, string no)
		{
			AndroidSide.Print("escape dialog: " + msg + " [" + yes + "] [" + no + "]");
		}

		public void addNotification(string tag, string msg, long delay)
		{
			AndroidSide.Print("notification " + tag + " in " + delay + ": " + msg);
		}

		public void clearNotification()
		{
			AndroidSide.Print("clear notifications");
		}

		public void registerC2DM(string account)
		{
			AndroidSide.Print("C2DM registration for " + account);
		}

		public void showWebView(string url)
		{
			AndroidSide.Print("web view: " + url);
		}

		public string getDeviceID()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}

		public string getUDID()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
	}
}
