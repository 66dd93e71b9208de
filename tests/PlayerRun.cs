// Test helper: runs the player (and the server stand-in) as processes on loopback, as the README does.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

// Each test runs real-time processes: one at a time keeps their timing on this 2-core machine.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class PlayerRun
{
	static readonly string Repo = FindRepo();

	static string FindRepo()
	{
		DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
		while(!File.Exists(Path.Combine(d.FullName, "Game.sln")))
			d = d.Parent;
		return d.FullName;
	}

	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static Process Start(string project, string args)
	{
		string dll = Path.Combine(Repo, project, "bin", "Debug", "net10.0", Path.GetFileName(project) + ".dll");
		ProcessStartInfo si = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			UseShellExecute = false, WorkingDirectory = Repo };
		return Process.Start(si);
	}

	/// <summary>The server stand-in on free loopback ports; Dispose stops it.</summary>
	public sealed class Server : IDisposable
	{
		public readonly int Lobby = FreePort(), Game = FreePort(), Purchase = FreePort();
		readonly Process process;
		readonly StringWriter log = new StringWriter();

		public Server(int tickSeconds = 2, int purchasePort = 0)
		{
			if(purchasePort != 0)
				Purchase = purchasePort;
			process = Start("stubs/GameServer", "--lobby " + Lobby + " --game " + Game + " --purchase " + Purchase + " --tick-seconds " + tickSeconds);
			process.OutputDataReceived += (s, e) => { lock(log) log.WriteLine(e.Data); };
			process.BeginOutputReadLine();
			for(int i = 0; i < 100 && !Log.Contains("listening"); i++)
				Thread.Sleep(100);
		}

		public string Log { get { lock(log) return log.ToString(); } }

		/// <summary>A new castle of that name past the tutorial, then the taps; fails on any exception the game threw.</summary>
		public string Play(string name, string taps, int nation = 1)
		{
			string log = Player("live-" + name, Login(name, nation) + taps, "--prefs " + Prefs());
			Xunit.Assert.DoesNotContain("Exception:", log);
			return log;
		}

		/// <summary>Runs the player against this server with that live id.</summary>
		public string Player(string liveId, string script, string more = "")
		{
			return PlayerRun.Player("--server 127.0.0.1 --port " + Lobby + " --live-id " + liveId + " " + more, script);
		}

		public void Dispose()
		{
			process.Kill(true);
			process.WaitForExit();
		}
	}

	/// <summary>A fresh PlayerPrefs file for --prefs holding these lines (by default: the tutorial done).</summary>
	public static string Prefs(string lines = "i\tTutorial_complete\t1\n")
	{
		string f = Path.GetTempFileName();
		File.WriteAllText(f, lines);
		return f;
	}

	/// <summary>The part of a log printed by the n-th "show" (from 1).</summary>
	public static string Show(string log, int n)
	{
		string part = log.Split("> show")[n];
		int end = part.IndexOf("\n> ");
		return end < 0 ? part : part.Substring(0, end);
	}

	/// <summary>How often the text stands in the log.</summary>
	public static int Count(string log, string what)
	{
		return log.Split(what).Length - 1;
	}

	/// <summary>Typed taps from the title to the home screen; a new live id also makes its castle.</summary>
	public static string Login(string castleName = null, int nation = 1)
	{
		string s = "wait 7\ntap btn_touch_screen\nwait 2\ntap server0\nwait 3\n";
		if(castleName != null)
			s += "tap Prologue\nwait 1\ntype nameField " + castleName + "\ntap eleBtn" + nation + "\ntap createBtn\nwait 3\n";
		return s;
	}

	/// <summary>The part of the log after the last "show" command.</summary>
	public static string LastShow(string log)
	{
		return log.Substring(log.LastIndexOf("> show"));
	}

	/// <summary>Runs the player on a typed script; returns all it printed.</summary>
	public static string Player(string args, string script, int timeoutSeconds = 120)
	{
		using Process p = Start("Player", args);
		Task<string> err = p.StandardError.ReadToEndAsync();
		Task<string> output = p.StandardOutput.ReadToEndAsync();
		p.StandardInput.Write(script.Replace("\r", "") + "\nquit\n");
		p.StandardInput.Close();
		if(!p.WaitForExit(timeoutSeconds * 1000))
			p.Kill(true);
		return output.Result + err.Result;
	}
}
