// GVPacket: the project's own packet class for the purchase-log protocol (GVNetwork), missing from
// the tree and written here from its callers. Little-endian. A typed packet starts with its int16
// GVPacketType; GVSendData frames it with an int16 length. Strings are fixed width, one byte a
// character. The byte handling is PacketBuffer's, shared with Packet (Packet.cs).
using System;

public class GVPacket : PacketBuffer
{
	// GVReceive reads a whole reply frame into a new packet's Buffer, so a packet starts this big.
	const int CAPACITY = 1024;

	public GVPacket() : base(CAPACITY)
	{
	}

	public GVPacket(GVPacketType type) : base(CAPACITY)
	{
		WriteShort((short)type);
	}

	// The receiving side: GVNetwork passes the frame after its length, so reading starts at the type.
	public GVPacket(byte[] data, int offset, int length) : base(data, offset, length)
	{
	}

	// Bytes written. GVNetwork also sets it: to the length field of a frame being received, and to
	// the size of a frame it wrapped in place in Buffer.
	public int PacketLen
	{
		get { return len; }
		set { len = value; }
	}

	// The read cursor. On the packet GVNetwork receives into (which it never reads from) it counts
	// the bytes received so far.
	public int Position
	{
		get { return pos; }
		set { pos = value; }
	}

	// Makes the packet empty again, for the next frame.
	public void Reset()
	{
		len = 0;
		pos = 0;
	}

	public GVPacketType TYPE()
	{
		return (GVPacketType)(len < 2 ? 0 : BitConverter.ToInt16(buf, 0));
	}

	public void AddPacket(GVPacket p)
	{
		Put(p.buf, 0, p.len);
	}

	public short ReadShort()		{ return (short)TakeLE(2); }

	// Exactly width bytes: one byte a character (other than ASCII becomes '?'), cut to fit, then zeros.
	public void WriteString(string s, int width)
	{
		int at = ReserveCleared(width);
		for (int i = 0; s != null && i < s.Length && i < width; i++)
			buf[at + i] = s[i] < 0x80 ? (byte)s[i] : (byte)'?';
	}
}
