// Stand-in for the game's lobby, game and purchase-log servers: the purchase-log server (GVNetwork's
// peer). Frames as GVNetwork sends them: int16 length counting itself, int16 type, body; an Olleh
// client prefixes 0x02, gives the body length only, sends the body as Base64 ASCII and appends
// 03 03 04 (GVSendData, AttachChunkToEncodedPacket, EncodePack.Encode). Replies are plain frames:
// int16 length counting itself, int16 type, body, built with the game's GVPacket.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
	/// <summary>
	/// Reads frames from one purchase-log client until the stream ends or a read fails,
	/// Base64-decoding the body when the first byte is 0x02, then dispatches each frame by type in
	/// Handle and sends back any reply with a length prefix. Every reply is a fixed acknowledgement
	/// of one followed by zero balances, except buy requests. Those take their sequence number from
	/// a counter that all connections share under one lock.
	/// </summary>
	public class PurchaseLogConn
	{
		readonly Socket sock;
		readonly World world;
		readonly string peer;
		static int nextSeq = 1;
		static readonly object seqLock = new object();

		public PurchaseLogConn(Socket s, World w)
		{
			sock = s; world = w;
			peer = "purchase-log:" + ((System.Net.IPEndPoint)s.RemoteEndPoint).Port;
		}

		public void Run()
		{
			Program.Log("connect " + peer);
			try
			{
				NetworkStream ns = new NetworkStream(sock);
				byte[] one = new byte[1];
				while (Program.ReadFull(ns, one, 0, 1))
				{
					bool olleh = one[0] == 0x02;
					byte[] head = new byte[4];
					int have = 0;
					if (!olleh) { head[0] = one[0]; have = 1; }
					if (!Program.ReadFull(ns, head, have, 4 - have)) break;
					int len = BitConverter.ToInt16(head, 0);
					GVPacketType type = (GVPacketType)BitConverter.ToInt16(head, 2);
					byte[] body;
					if (olleh)
					{
						byte[] b64 = new byte[len];
						if (!Program.ReadFull(ns, b64, 0, len)) break;
						byte[] tail = new byte[3];
						if (!Program.ReadFull(ns, tail, 0, 3)) break;
						body = Convert.FromBase64String(Encoding.ASCII.GetString(b64));
					}
					else
					{
						if (len < 4) break;
						body = new byte[len - 4];
						if (!Program.ReadFull(ns, body, 0, body.Length)) break;
					}
					Program.Log("recv " + type + " from " + peer);
					GVPacket reply = Handle(type, new BinaryReader(new MemoryStream(body)));
					if (reply != null) Send(reply);
				}
			}
			catch (Exception e)
			{
				Program.Log("purchase-log " + peer + " ended: " + e.GetType().Name);
			}
			try { sock.Close(); } catch (Exception) { }
			Program.Log("disconnect " + peer);
		}

		static string Str(BinaryReader r, int width)
		{
			byte[] b = r.ReadBytes(width);
			int n = Array.IndexOf(b, (byte)0);
			return Encoding.ASCII.GetString(b, 0, n < 0 ? b.Length : n);
		}

		GVPacket Ack(GVPacketType t, byte ack)
		{
			GVPacket p = new GVPacket(t);
			p.WriteByte(ack);
			// The log server reports cash balances it keeps itself; crystals live on the game server, so 0.
			p.WriteInt(0); p.WriteInt(0); p.WriteInt(0);
			Program.Log("send " + t + " ack " + ack + " to " + peer);
			return p;
		}

		GVPacket Handle(GVPacketType type, BinaryReader r)
		{
			switch (type)
			{
			case GVPacketType.PG_CS_CONNECT:
			{
				string uuid = Str(r, 64), phone = Str(r, 64), udid = Str(r, 64), model = Str(r, 30), ver = Str(r, 10);
				byte sale = r.ReadByte(), company = r.ReadByte();
				int gid = r.ReadInt32(), last = r.ReadInt32();
				Program.Log(string.Format("  connect uuid={0} model={1} ver={2} sale={3} company={4} gid={5} last_buy_seq={6}", uuid, model, ver, sale, company, gid, last));
				return Ack(GVPacketType.PG_SC_CONNECT, 1);
			}
			case GVPacketType.PG_CS_BUY_ITEM_REG_V4:
			case GVPacketType.PG_CS_BUY_ITEM_ANDROID_REQUEST_V4:
			{
				byte itemType = r.ReadByte();
				string name = Str(r, 40), paycode = Str(r, 12);
				int price = r.ReadInt32(), amount = r.ReadInt32();
				Program.Log(string.Format("  register item={0} paycode={1} price={2} amount={3} type={4}", name, paycode, price, amount, itemType));
				if (type == GVPacketType.PG_CS_BUY_ITEM_REG_V4) return Ack(GVPacketType.PG_SC_BUY_ITEM_REG_V4, 1);
				int seq;
				lock (seqLock) seq = nextSeq++;
				GVPacket p = new GVPacket(GVPacketType.PG_SC_BUY_ITEM_ANDROID_REQUEST_V4);
				p.WriteByte(1);
				p.WriteInt(seq);
				Program.Log("send PG_SC_BUY_ITEM_ANDROID_REQUEST_V4 ack 1 seq " + seq + " to " + peer);
				return p;
			}
			case GVPacketType.PG_CS_BUY_ITEM_ANDROID_RESULT_V4:
			{
				int seq = r.ReadInt32(); byte result = r.ReadByte(); int err = r.ReadInt32(), sub = r.ReadInt32();
				Program.Log(string.Format("  result buy_seq={0} result={1} err={2} sub={3}", seq, result, err, sub));
				return Ack(GVPacketType.PG_SC_BUY_ITEM_ANDROID_RESULT_V4, 1);
			}
			default:
				Program.Log("unhandled " + type + " from " + peer);
				return null;
			}
		}

		void Send(GVPacket p)
		{
			GVPacket frame = new GVPacket();
			frame.WriteShort((short)(p.PacketLen + 2));
			frame.AddPacket(p);
			byte[] bytes = new byte[frame.PacketLen];
			Array.Copy(frame.Buffer, bytes, bytes.Length);
			try { sock.Send(bytes); } catch (Exception) { }
		}
	}
}
