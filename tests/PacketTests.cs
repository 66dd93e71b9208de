// Packet and GVPacket as FMNetwork and GVNetwork use them: the client's own request structs write,
// the framing arithmetic is the client's (done inline here), and the reads are field by field.
using System;
using System.Collections.Generic;
using Xunit;

public class PacketTests
{
	[Fact]
	public void CmLoginFramedAsSendDataReadsBackFieldByField()
	{
		// ConnectComplete: a CM_LOGIN packet, the fields written by CM_LOGIN.Write (non-Olleh branch).
		Assert.NotEqual(eClientOS.eClientOS_Android_Olleh, TitleScript.clientOS);
		Packet reqSend = new Packet(PacketType.CM_LOGIN);
		CM_LOGIN login = new CM_LOGIN { userid = "live-0001", language = "kr", pushToken = "token-xyz",
			version = 6000, phonenumber = "01012345678", udid = "udid-1", uuid = "uuid-1" };
		login.Write(ref reqSend);
		Assert.Equal(PacketType.CM_LOGIN, reqSend.TYPE());

		// SendData: an int32 length that counts itself, then the packet; Update reads the type at 4.
		Packet tmp = new Packet();
		tmp.WriteInt(reqSend.PacketLen + 4);
		tmp.AddPacket(reqSend);
		Assert.Equal(4 + 4 + 240 + 20 + 200 + 4 + 40 + 240 + 240, tmp.PacketLen);
		Assert.Equal(tmp.PacketLen, BitConverter.ToInt32(tmp.Buffer, 0));
		Assert.Equal(PacketType.CM_LOGIN, (PacketType)BitConverter.ToInt32(tmp.Buffer, 4));

		// The receiving side of the same frame, as ReceiveComplete slices it.
		Packet p = new Packet(tmp.Buffer, 4, tmp.PacketLen - 4);
		Assert.Equal(PacketType.CM_LOGIN, (PacketType)p.ReadInt());
		Assert.Equal("live-0001", p.ReadString(StrLen.MAX_USERIDLEN));
		Assert.Equal("kr", p.ReadString(StrLen.MAX_COUNTRYCODELEN));
		Assert.Equal("token-xyz", p.ReadString(StrLen.MAX_MAILCONTENTSLEN));
		Assert.Equal(6000, p.ReadInt());
		Assert.Equal("01012345678", p.ReadString(StrLen.MAX_CASTLENAMELEN));
		Assert.Equal("udid-1", p.ReadString(StrLen.MAX_USERIDLEN));
		Assert.Equal("uuid-1", p.ReadString(StrLen.MAX_USERIDLEN));
		Assert.Throws<InvalidOperationException>(() => p.ReadByte());
	}

	[Fact]
	public void TwoFramesInOneStreamSplitAsReceiveComplete()
	{
		Packet a = new Packet(PacketType.NM_ANNOUNCEMENT);
		a.WriteString("서버 점검 안내");
		Packet b = new Packet((ushort)PacketType.SM_SYNCAP);
		b.WriteInt(-7); b.WriteLong(1L << 40); b.Write(BitConverter.GetBytes(ulong.MaxValue)); b.Write(BitConverter.GetBytes(4000000000u));
		b.WriteShort(0x4040); b.WriteByte(200); b.WriteChar('가'); b.WriteBool(true);
		List<byte> stream = new List<byte>();
		foreach (Packet body in new[] { a, b })
		{
			Packet f = new Packet();
			f.WriteInt(body.PacketLen + 4);
			f.AddPacket(body);
			stream.AddRange(new ArraySegment<byte>(f.Buffer, 0, f.PacketLen));
		}

		// The stream arrives in three reads: a part of a header, then across the frame boundary.
		byte[] recvBuffer = new byte[8192];
		int readBytes = 0, sent = 0;
		List<Packet> recvQue = new List<Packet>();
		foreach (int cut in new[] { 6, a.PacketLen + 10, stream.Count })
		{
			stream.CopyTo(sent, recvBuffer, readBytes, cut - sent);
			readBytes += cut - sent;
			sent = cut;
			while (readBytes >= 8 && readBytes >= BitConverter.ToInt32(recvBuffer, 0))
			{
				int len = BitConverter.ToInt32(recvBuffer, 0);
				recvQue.Add(new Packet(recvBuffer, 4, len - 4));
				Array.Copy(recvBuffer, len, recvBuffer, 0, readBytes - len);
				readBytes -= len;
			}
		}

		Assert.Equal(2, recvQue.Count);
		Assert.Equal(0, readBytes);
		Assert.Equal(PacketType.NM_ANNOUNCEMENT, (PacketType)recvQue[0].ReadInt());
		Assert.Equal("서버 점검 안내", recvQue[0].ReadString());
		Packet r = recvQue[1];
		Assert.Equal(PacketType.SM_SYNCAP, (PacketType)r.ReadInt());
		Assert.Equal(-7, r.ReadInt());
		Assert.Equal(1L << 40, r.ReadLong());
		Assert.Equal(ulong.MaxValue, r.ReadULong());
		Assert.Equal(4000000000u, r.ReadUint());
		Assert.Equal(0x4040, r.ReadByte() | r.ReadByte() << 8);
		Assert.Equal((byte)200, r.ReadByte());
		Assert.Equal('가', r.ReadChar());
		Assert.True(r.ReadBool());
	}

	[Fact]
	public void FixedWidthStringsArePaddedAndCut()
	{
		Packet p = new Packet();
		p.WriteString("abc", StrLen.MAX_GRADENAMELEN);			// 10 bytes: 5 characters room
		p.WriteString("ABCDEFGHIJ", StrLen.MAX_CAPITALNAME);	// 12 bytes: cut to 6 characters
		p.WriteString(null, StrLen.MAX_CAPITALNAME);
		p.WriteInt(42);
		Assert.Equal(10 + 12 + 12 + 4, p.PacketLen);
		Assert.Equal(new byte[] { (byte)'a', 0, (byte)'b', 0, (byte)'c', 0, 0, 0, 0, 0 }, p.Buffer[..10]);

		Packet r = new Packet(p.Buffer, 0, p.PacketLen);
		Assert.Equal("abc", r.ReadString(StrLen.MAX_GRADENAMELEN));
		Assert.Equal("ABCDEF", r.ReadString(StrLen.MAX_CAPITALNAME));
		Assert.Equal("", r.ReadString(StrLen.MAX_CAPITALNAME));
		Assert.Equal(42, r.ReadInt());

		GVPacket g = new GVPacket();
		g.WriteString("SM-G900", 10);
		g.WriteString("com.example.item.crystal", 12);
		Assert.Equal(22, g.PacketLen);
		Assert.Equal("SM-G900\0\0\0com.example.", System.Text.Encoding.ASCII.GetString(g.Buffer, 0, 22));
	}

	[Fact]
	public void GVPacketFrameAsGVSendDataAndGVReceiveCallback()
	{
		// ConnectSend: the connect request, written by stGVCMConnect (non-Olleh: body appended as is).
		stGVCMConnect cm = new stGVCMConnect();
		cm.UUID = "uuid-1"; cm.UDID = "udid-1"; cm.phone_number = "010"; cm.model = "Phone"; cm.app_ver = "1.0.5";
		cm.sale_code = 14; cm.company_code = 5; cm.gid = 11614; cm.last_buy_seq = 0;
		GVPacket p = new GVPacket(GVPacketType.PG_CS_CONNECT);
		cm.Write(ref p);
		Assert.Equal(GVPacketType.PG_CS_CONNECT, p.TYPE());
		Assert.Equal(2 + 64 * 3 + 30 + 10 + 1 + 1 + 4 + 4, p.PacketLen);

		// GVSendData (non-Olleh): int16 length = PacketLen + 2, then the packet; room to wrap in place.
		GVPacket sendPacket = new GVPacket();
		sendPacket.WriteShort((short)(p.PacketLen + 2));
		sendPacket.AddPacket(p);
		Assert.Equal(p.PacketLen + 2, sendPacket.PacketLen);
		Assert.Equal(sendPacket.PacketLen, BitConverter.ToInt16(sendPacket.Buffer, 0));
		Assert.Equal((short)GVPacketType.PG_CS_CONNECT, BitConverter.ToInt16(sendPacket.Buffer, 2));
		Assert.True(sendPacket.Buffer.Length >= sendPacket.PacketLen + 4);

		// GVReceiveCallback on the same bytes, arriving in one read.
		GVPacket newPacket = new GVPacket();
		int sz = sendPacket.PacketLen;
		Array.Copy(sendPacket.Buffer, newPacket.Buffer, sz);
		Assert.True(newPacket.Position == 0 && (newPacket.Position + sz) >= 2);
		newPacket.PacketLen = BitConverter.ToInt16(newPacket.Buffer, 0);
		newPacket.Position += (short)sz;
		Assert.True(newPacket.Position >= newPacket.PacketLen);
		GVPacket retPacket = new GVPacket(newPacket.Buffer, 0 + 2, newPacket.PacketLen - 2);
		Assert.Equal(GVPacketType.PG_CS_CONNECT, (GVPacketType)retPacket.ReadShort());
		retPacket.Position += 64 * 3 + 30 + 10;
		Assert.Equal((byte)14, retPacket.ReadByte());
		Assert.Equal((byte)5, retPacket.ReadByte());
		Assert.Equal(11614, retPacket.ReadInt());
		Assert.Equal(0, retPacket.ReadInt());
		newPacket.Reset();
		Assert.True(newPacket.Position == 0 && newPacket.PacketLen == 0);
	}
}
