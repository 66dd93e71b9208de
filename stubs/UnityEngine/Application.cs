// Stand-in for the Unity engine: the static services (Application, Screen, Time, PlayerPrefs,
// Debug, Input, SystemInfo, Mathf).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// Always Android in this stub, whereas Unity reports the platform the player actually runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static SystemLanguage systemLanguage { get { return EngineHost.Language; } }

		public static void OpenURL(string url)
		{
			// Only prints the address; Unity hands it to the system to open.
			Console.WriteLine("OpenURL: " + url);
		}

		/// <summary>Prints, sends OnApplicationQuit to the behaviours as Unity does, and sets EngineHost.QuitRequested.</summary>
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			if (EngineHost.QuitRequested)
				return;
			EngineHost.QuitRequested = true;
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
				if (!mb.destroyed && mb.awoken)
					Engine.Call(mb, "OnApplicationQuit");
		}

		/// <summary>The level is built at the start of the next frame (EngineHost.SceneBuilder).</summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.levels.Add(new KeyValuePair<string, AsyncOperation>(levelName, op));
			return op;
		}
	}

	public static class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }

		public static int height { get { return EngineHost.ScreenHeight; } }
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.deltaTime; } }

		public static int frameCount { get { return Engine.frame; } }

		public static float realtimeSinceStartup { get { return (float)Engine.clock.Elapsed.TotalSeconds; } }

		/// <summary>
		/// Fixed at 1 and read-only here, whereas Unity's timeScale can be set and scales
		/// deltaTime.
		/// </summary>
		public static float timeScale { get { return 1f; } }
	}

	/// <summary>Key/value prefs, kept in memory or in the file EngineHost.PrefsPath (written on every change).</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;
		static bool loaded;

		public static int GetInt(string key)
		{
			lock (values)
			{
				object v;
				return Load().TryGetValue(key, out v) && v is int ? (int)v : 0;
			}
		}

		public static string GetString(string key)
		{
			lock (values)
			{
				object v;
				return Load().TryGetValue(key, out v) && v is string ? (string)v : "";
			}
		}

		public static bool HasKey(string key)
		{
			lock (values)
				return Load().ContainsKey(key);
		}

		public static void SetInt(string key, int value)
		{
			lock (values)
			{
				Load()[key] = value;
				Write();
			}
		}

		public static void SetString(string key, string value)
		{
			lock (values)
			{
				Load()[key] = value ?? "";
				Write();
			}
		}

		public static void Save()
		{
			lock (values)
			{
				Load();
				Write();
			}
		}

		// File lines: "i<TAB>key<TAB>value" or "s<TAB>key<TAB>value", with \ \t \n escaped.
		static Dictionary<string, object> Load()
		{
			string path = EngineHost.PrefsPath;
			if (loaded && path == loadedFrom)
				return values;
			loaded = true;
			loadedFrom = path;
			if (path == null || !File.Exists(path))
				return values;
			values.Clear();
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				int n;
				if (parts[0] == "i" && int.TryParse(parts[2], out n))
					values[key] = n;
				else if (parts[0] == "s")
					values[key] = Unescape(parts[2]);
			}
			return values;
		}

		static void Write()
		{
			if (EngineHost.PrefsPath == null)
				return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
				sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t')
					.Append(kv.Value is int ? ((int)kv.Value).ToString() : Escape((string)kv.Value)).Append('\n');
			File.WriteAllText(EngineHost.PrefsPath, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char e = s[++i];
					sb.Append(e == 't' ? '\t' : e == 'n' ? '\n' : e == 'r' ? '\r' : e);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return EngineHost.KeysDown != null && EngineHost.KeysDown.Contains(key);
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return EngineHost.DeviceId; } }
	}

	public static class Mathf
	{
		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static float Min(float a, float b)
		{
			return a < b ? a : b;
		}
	}
}
