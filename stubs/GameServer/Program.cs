// Stand-in for the game's lobby, game and purchase-log servers: entry point. Listens on 127.0.0.1
// (lobby 13000, game 13001, purchase log 10111 by default), reads the client's frames (int32 length
// that counts itself, int32 type, fields) and hands each request to the one shared world.
// Usage: GameServer [--lobby N] [--game N] [--purchase N] [--tick-seconds N] [--data DIR] [--announce TEXT]
// (--announce: the announcement the game server sends each player after login, NM_ANNOUNCEMENT)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int LobbyPort = 13000, GamePort = 13001, PurchasePort = 10111;
		public static int TickSeconds = 5;
		public static string Announcement;
		static readonly object logLock = new object();

		public static void Log(string line)
		{
			lock (logLock) { Console.WriteLine(line); Console.Out.Flush(); }
		}

		public static int Main(string[] args)
		{
			string data = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
				case "--lobby": LobbyPort = int.Parse(args[i + 1]); break;
				case "--game": GamePort = int.Parse(args[i + 1]); break;
				case "--purchase": PurchasePort = int.Parse(args[i + 1]); break;
				case "--tick-seconds": TickSeconds = Math.Max(1, int.Parse(args[i + 1])); break;
				case "--data": data = args[i + 1]; break;
				case "--announce": Announcement = args[i + 1]; break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
				}
			}
			if (args.Length % 2 != 0) { Console.Error.WriteLine("usage: GameServer [--lobby N] [--game N] [--purchase N] [--tick-seconds N] [--data DIR] [--announce TEXT]"); return 2; }
			if (data == null) data = FindData();
			if (data == null || !File.Exists(Path.Combine(data, "mon_info"))) { Console.Error.WriteLine("db tables not found; pass --data 002_part/Resources/db"); return 2; }

			World world = new World(Db.Load(data), TickSeconds);
			Listen(LobbyPort, s => new GameConn(s, world, "lobby").Run());
			Listen(GamePort, s => new GameConn(s, world, "game").Run());
			Listen(PurchasePort, s => new PurchaseLogConn(s, world).Run());
			Log(string.Format("listening lobby 127.0.0.1:{0} game 127.0.0.1:{1} purchase-log 127.0.0.1:{2} tick {3}s data {4}",
				LobbyPort, GamePort, PurchasePort, TickSeconds, data));
			while (true)
			{
				Thread.Sleep(200);
				world.Tick();
			}
		}

		/// <summary>Walks up from the executable to the repo's 002_part/Resources/db.</summary>
		static string FindData()
		{
			string dir = AppContext.BaseDirectory;
			while (dir != null)
			{
				string cand = Path.Combine(dir, "002_part", "Resources", "db");
				if (Directory.Exists(cand)) return cand;
				dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			}
			return null;
		}

		static void Listen(int port, Action<Socket> serve)
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			try { l.Start(); }
			catch (SocketException e)
			{
				Console.Error.WriteLine("cannot listen on 127.0.0.1:" + port + ": " + e.Message);
				Environment.Exit(1);
			}
			Thread t = new Thread(() =>
			{
				while (true)
				{
					Socket s = l.AcceptSocket();
					s.NoDelay = true;
					Thread c = new Thread(() => serve(s));
					c.IsBackground = true;
					c.Start();
				}
			});
			t.IsBackground = true;
			t.Start();
		}

		/// <summary>Reads exactly n bytes; false when the peer closed first.</summary>
		public static bool ReadFull(NetworkStream ns, byte[] buf, int off, int n)
		{
			while (n > 0)
			{
				int r = ns.Read(buf, off, n);
				if (r <= 0) return false;
				off += r; n -= r;
			}
			return true;
		}
	}

	/// <summary>One client connection on the lobby or game port.</summary>
	public class GameConn
	{
		readonly Socket sock;
		readonly World world;
		readonly object sendLock = new object();
		public Account account;
		public string peer;
		public bool closed;

		public GameConn(Socket s, World w, string port)
		{
			sock = s; world = w;
			peer = port + ":" + ((IPEndPoint)s.RemoteEndPoint).Port;
		}

		public string Who { get { return account != null ? account.liveId : peer; } }

		public void Run()
		{
			Program.Log("connect " + peer);
			try
			{
				NetworkStream ns = new NetworkStream(sock);
				byte[] head = new byte[4];
				while (Program.ReadFull(ns, head, 0, 4))
				{
					int len = BitConverter.ToInt32(head, 0);
					if (len < 8 || len > 1 << 20) { Program.Log("bad frame length " + len + " from " + Who); break; }
					byte[] body = new byte[len - 4];
					if (!Program.ReadFull(ns, body, 0, body.Length)) break;
					Packet p = new Packet(body, 0, body.Length);
					PacketType type = (PacketType)p.ReadInt();
					Program.Log("recv " + type + " from " + Who);
					try
					{
						world.Handle(this, type, p);
					}
					catch (Exception e)
					{
						Program.Log("error handling " + type + " from " + Who + ": " + e.GetType().Name + " " + e.Message);
					}
				}
			}
			catch (Exception e)
			{
				if (!closed) Program.Log("connection " + Who + " ended: " + e.GetType().Name);
			}
			Close();
			world.Disconnected(this);
			Program.Log("disconnect " + Who);
		}

		public void Close()
		{
			if (closed) return;
			closed = true;
			try { sock.Shutdown(SocketShutdown.Both); } catch (Exception) { }
			try { sock.Close(); } catch (Exception) { }
		}

		/// <summary>Frames the packet as the client reads it: int32 length counting itself, then the packet.</summary>
		public void Send(Out o)
		{
			Packet p = o.p;
			int n = p.PacketLen;
			byte[] frame = new byte[n + 4];
			BitConverter.GetBytes(n + 4).CopyTo(frame, 0);
			Array.Copy(p.Buffer, 0, frame, 4, n);
			Program.Log("send " + o.type + (o.hasResult ? " result " + o.result : "") + " to " + Who);
			lock (sendLock)
			{
				if (closed) return;
				try { sock.Send(frame); } catch (Exception) { }
			}
		}
	}

	/// <summary>
	/// Reply writer over the game's Packet. Packet has no writers for ulong or uint (the client only
	/// reads them), so those go through Write(byte[]) with little-endian BitConverter bytes.
	/// </summary>
	public class Out
	{
		public readonly Packet p;
		public readonly PacketType type;
		public bool hasResult;
		public int result;

		public Out(PacketType t) { type = t; p = new Packet(t); }
		public static Out R(PacketType t, int result)
		{
			Out o = new Out(t);
			o.hasResult = true; o.result = result;
			o.I(result);
			return o;
		}
		public Out I(int v) { p.WriteInt(v); return this; }
		public Out L(long v) { p.WriteLong(v); return this; }
		public Out UL(ulong v) { p.Write(BitConverter.GetBytes(v)); return this; }
		public Out U(uint v) { p.Write(BitConverter.GetBytes(v)); return this; }
		public Out B(byte v) { p.WriteByte(v); return this; }
		public Out Bool(bool v) { p.WriteBool(v); return this; }
		public Out S(string s, StrLen n) { p.WriteString(s ?? "", n); return this; }
		public Out S(string s) { p.WriteString(s ?? ""); return this; }
	}
}
