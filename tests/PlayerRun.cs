// Test helper: runs the player (and the server stand-in) as processes on loopback, as the README does.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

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
