// Packet: the project's own packet class for the game server protocol, missing from the tree and
// written here from its callers (FMNetwork, __Protocol, PacketExtend and the scripts that build
// requests). Little-endian throughout. A typed packet starts with its int32 PacketType; FMNetwork
// frames it with an int32 length that counts itself. Fixed-width strings are UTF-16LE, zero padded.
using System;
using System.Text;

/// <summary>
/// The bytes of a packet: a growable buffer, the count of bytes written and a read cursor. Shared by
/// Packet and GVPacket, whose fields are laid out the same way.
/// </summary>
public abstract class PacketBuffer
{
	// GVNetwork wraps a finished frame in place (a flag byte before it, three bytes after it), so
	// the buffer always keeps this many bytes free past the data.
	const int SPARE = 4;

	protected byte[] buf;
	protected int len;
	protected int pos;

	protected PacketBuffer(int capacity)
	{
		buf = new byte[capacity];
	}

	// Copies the slice; reading starts at its first byte.
	protected PacketBuffer(byte[] data, int offset, int length)
	{
		buf = new byte[length + SPARE];
		Array.Copy(data, offset, buf, 0, length);
		len = length;
	}

	public byte[] Buffer
	{
		get { return buf; }
	}

	// Makes room for n more bytes at the end and returns where they start.
	protected int Reserve(int n)
	{
		if (len + n + SPARE > buf.Length)
			Array.Resize(ref buf, Math.Max(buf.Length * 2, len + n + SPARE));
		int at = len;
		len += n;
		return at;
	}

	// Returns where the next n unread bytes start and moves past them.
	protected int Take(int n)
	{
		if (n < 0 || pos + n > len)
			throw new InvalidOperationException("Read past the end of the packet: " + pos + "+" + n + " > " + len);
		int at = pos;
		pos += n;
		return at;
	}

	protected void Put(byte[] data, int offset, int count)
	{
		int at = Reserve(count);
		Array.Copy(data, offset, buf, at, count);
	}

	protected void PutLE(ulong v, int n)
	{
		int at = Reserve(n);
		for (int i = 0; i < n; i++)
			buf[at + i] = (byte)(v >> (8 * i));
	}

	protected ulong TakeLE(int n)
	{
		int at = Take(n);
		ulong v = 0;
		for (int i = 0; i < n; i++)
			v |= (ulong)buf[at + i] << (8 * i);
		return v;
	}

	public void Write(byte[] data)
	{
		Put(data, 0, data.Length);
	}

	public void WriteInt(int v)		{ PutLE((ulong)v, 4); }
	public void WriteShort(short v)	{ PutLE((ulong)v, 2); }
	public void WriteByte(byte v)	{ PutLE(v, 1); }
	public int ReadInt()			{ return (int)TakeLE(4); }
	public byte ReadByte()			{ return (byte)TakeLE(1); }

	// Fixed width: clears width bytes and writes the encoded text at their start.
	protected int ReserveCleared(int width)
	{
		int at = Reserve(width);
		Array.Clear(buf, at, width);
		return at;
	}
}

public class Packet : PacketBuffer
{
	public Packet() : base(64)
	{
	}

	public Packet(PacketType type) : base(64)
	{
		WriteInt((int)type);
	}

	public Packet(ushort type) : base(64)
	{
		WriteInt(type);
	}

	// The receiving side: FMNetwork passes the frame after its length, so reading starts at the type.
	public Packet(byte[] data, int offset, int length) : base(data, offset, length)
	{
	}

	// Bytes written, type included.
	public int PacketLen
	{
		get { return len; }
	}

	public PacketType TYPE()
	{
		return (PacketType)(len < 4 ? 0 : BitConverter.ToInt32(buf, 0));
	}

	public void AddPacket(Packet p)
	{
		Put(p.buf, 0, p.len);
	}

	public void WriteLong(long v)	{ PutLE((ulong)v, 8); }
	public void WriteChar(char v)	{ PutLE(v, 2); }
	public void WriteBool(bool v)	{ PutLE(v ? 1UL : 0UL, 1); }

	public long ReadLong()			{ return (long)TakeLE(8); }
	public ulong ReadULong()		{ return TakeLE(8); }
	public uint ReadUint()			{ return (uint)TakeLE(4); }
	public char ReadChar()			{ return (char)TakeLE(2); }
	public bool ReadBool()			{ return TakeLE(1) != 0; }

	// Exactly (int)n bytes: the text as UTF-16LE, cut to fit (never between a surrogate pair), then zeros.
	public void WriteString(string s, StrLen n)
	{
		int width = (int)n;
		int at = ReserveCleared(width);
		if (s == null)
			return;
		int chars = Math.Min(s.Length, width / 2);
		if (chars < s.Length && chars > 0 && char.IsHighSurrogate(s[chars - 1]))
			chars--;
		Encoding.Unicode.GetBytes(s, 0, chars, buf, at);
	}

	// Reads exactly (int)n bytes and returns the text up to the first NUL.
	public string ReadString(StrLen n)
	{
		int width = (int)n;
		string s = Encoding.Unicode.GetString(buf, Take(width), width / 2 * 2);
		int end = s.IndexOf('\0');
		return end < 0 ? s : s.Substring(0, end);
	}

	// The one-argument forms carry their own length, the same rule on both sides: an int32 count of
	// bytes, then that many bytes of UTF-16LE text, no terminator. null is written as "".
	public void WriteString(string s)
	{
		byte[] b = Encoding.Unicode.GetBytes(s ?? "");
		WriteInt(b.Length);
		Write(b);
	}

	public string ReadString()
	{
		int n = ReadInt();
		return Encoding.Unicode.GetString(buf, Take(n), n);
	}
}
