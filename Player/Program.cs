// The host's part, the one short example that does what the Unity player did for the scripts:
// loads the first scene, steps frames in real time, takes typed commands on standard input and
// prints the screen as text. Settings (see README):
//   --server ADDR   lobby address put into FMNetwork.destIP (default 127.0.0.1)
//   --port N        lobby port, FMNetwork.destPort (default the code's 13000)
//   --purchase-log ADDR  GVNetwork's COMMERCIAL_IP (default the server address)
//   --screen WxH    screen size (default 640x960)
//   --lang NAME     system language (English, Korean, Japanese, Chinese)
//   --live-id ID    the live id the sign-in stand-in answers with
//   --prefs FILE    keep PlayerPrefs in this file (default: in memory)
// Commands: tap NAME | type NAME TEXT | enter NAME | escape | android METHOD [ARG] | wait SECONDS | show | quit
// NAME is an element's name, or PARENT/NAME where several elements share the name; tap also takes
// the text of a GUILayout button shown.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using iGUI;

static class Program
{
	static int Main(string[] args)
	{
		Console.Out.Flush();
		string server = "127.0.0.1";
		string purchaseLog = null;
		for(int i = 0; i + 1 < args.Length; i += 2) {
			string v = args[i + 1];
			switch(args[i]) {
			case "--server": server = v; break;
			case "--port": FMNetwork.destPort = int.Parse(v); break;
			case "--purchase-log": purchaseLog = v; break;
			case "--screen":
				string[] wh = v.Split('x');
				EngineHost.ScreenWidth = int.Parse(wh[0]);
				EngineHost.ScreenHeight = int.Parse(wh[1]);
				break;
			case "--lang": EngineHost.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), v); break;
			case "--live-id": AndroidSide.LiveId = v; break;
			case "--prefs": EngineHost.PrefsPath = v; break;
			default: Console.Error.WriteLine("unknown setting " + args[i]); return 2;
			}
		}
		FMNetwork.destIP = server;
		Scenes.PurchaseLogAddress = purchaseLog ?? server;
		EngineHost.ResourcesPath = FindResources();
		EngineHost.SceneBuilder = Scenes.Build;

		BlockingCollection<string> input = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while((line = Console.In.ReadLine()) != null)
				input.Add(line);
			input.CompleteAdding();
		}) { IsBackground = true }.Start();

		EngineHost.BeginLoad();
		Scenes.Build("GradeMark");
		EngineHost.EndLoad();

		Stopwatch clock = Stopwatch.StartNew();
		double last = 0, waitUntil = 0;
		while(!EngineHost.QuitRequested) {
			double now = clock.Elapsed.TotalSeconds;
			EngineHost.Step((float)Math.Min(now - last, 0.1));
			last = now;
			Thread.Sleep(10);
			if(now < waitUntil)
				continue;
			string cmd;
			if(input.TryTake(out cmd)) {
				double wait = Run(cmd.Trim());
				waitUntil = clock.Elapsed.TotalSeconds + wait;
			} else if(input.IsCompleted)
				break;
		}
		if(!EngineHost.QuitRequested)
			Application.Quit();
		return 0;
	}

	// Runs one typed command; returns the seconds to wait before the next one.
	static double Run(string cmd)
	{
		if(cmd.Length == 0 || cmd.StartsWith("#"))
			return 0;
		Console.WriteLine("> " + cmd);
		string[] w = cmd.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		switch(w[0]) {
		case "tap":	// an element, or else a GUILayout button by its text
			if(w.Length < 2 || !EngineHost.Click(cmd.Substring(4).Trim()))
				Act(w, e => iGUIInput.Tap(e));
			break;
		case "enter":
			Act(w, e => iGUIInput.Enter(e));
			break;
		case "type":
			Act(w, e => iGUIInput.Type(e, w.Length > 2 ? w[2] : ""));
			break;
		case "escape":
			EngineHost.KeysDown.Add(KeyCode.Escape);
			break;
		case "android":	// what the Java side sends to the game's listener (UnitySendMessage)
			AndroidSide.Send(w.Length > 1 ? w[1] : "", w.Length > 2 ? w[2] : "");
			break;
		case "wait":
			return double.Parse(w[1], CultureInfo.InvariantCulture);
		case "show":
			Console.Write(Show());
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Console.WriteLine("? commands: tap NAME | type NAME TEXT | enter NAME | escape | android METHOD [ARG] | wait SECONDS | show | quit");
			break;
		}
		return 0;
	}

	// Tries the elements of that name, those in open popups first, until one takes the input.
	static void Act(string[] w, Func<iGUIElement, bool> act)
	{
		if(w.Length < 2) {
			Console.WriteLine("? which element");
			return;
		}
		string[] path = w[1].Split('/');
		string name = path[path.Length - 1];
		List<iGUIElement> found = Scenes.Roots.Concat(Scenes.Roots.SelectMany(r => r.children))
			.Distinct().Where(r => r.parent == null)
			.SelectMany(r => r.GetComponentsInChildren<iGUIElement>(true))
			.Where(e => e.name == name && (path.Length == 1 || (e.gameObject.parent != null && e.gameObject.parent.name == path[0])))
			.OrderByDescending(e => InPopup(e)).ToList();
		foreach(iGUIElement e in found)
			if(act(e))
				return;
		Console.WriteLine(found.Count == 0 ? "? no element " + w[1] : "? " + w[1] + " is not shown");
	}

	static bool InPopup(iGUIElement e)
	{
		for(GameObject g = e.gameObject; g != null; g = g.parent) {
			iGUIElement p = g.GetComponent<iGUIElement>();
			if((p is iGUIWindow || p is iGUIPanel) && p.enabled)
				return true;
		}
		return false;
	}

	// The screen as text: the iGUI tree, or the splash textures before it exists.
	static string Show()
	{
		string s = iGUIInput.Show();
		foreach(GameObject r in Scenes.Roots)
			foreach(GUITexture t in r.GetComponentsInChildren<GUITexture>())
				if(t.texture != null)
					s += "Texture " + t.name + " image=" + t.texture.name + "\n";
		return s;
	}

	// The game's Resources folder, found from the working folder or the program's own.
	static string FindResources()
	{
		foreach(string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
			for(DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
				string p = Path.Combine(d.FullName, "002_part", "Resources");
				if(Directory.Exists(p))
					return p;
			}
		}
		return "002_part/Resources";
	}
}
