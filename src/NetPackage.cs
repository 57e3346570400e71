using System;

/// <summary>
/// One TCP package. On the wire: 4-byte big-endian length of the rest, 4-byte big-endian
/// mainCode, then the body.
/// </summary>
public class NetPackage
{
	public int mainCode;
	public byte[] body;

	public NetPackage(int mainCode, byte[] body)
	{
		this.mainCode = mainCode;
		this.body = body != null ? body : new byte[0];
	}

	/// <summary>
	/// The framed package, ready for INet.Send.
	/// </summary>
	public byte[] ToBytes()
	{
		byte[] data = new byte[8 + body.Length];
		WriteInt(data, 0, 4 + body.Length);
		WriteInt(data, 4, mainCode);
		Buffer.BlockCopy(body, 0, data, 8, body.Length);
		return data;
	}

	/// <summary>
	/// Reads the package at the start of the first count bytes of buffer. Returns null while it
	/// is incomplete; used is the number of bytes it took.
	/// </summary>
	public static NetPackage FromBytes(byte[] buffer, int count, out int used)
	{
		used = 0;
		if( count < 4 )
		{
			return null;
		}
		int length = ReadInt(buffer, 0);
		if( count < 4 + length )
		{
			return null;
		}
		byte[] body = new byte[length - 4];
		Buffer.BlockCopy(buffer, 8, body, 0, body.Length);
		used = 4 + length;
		return new NetPackage(ReadInt(buffer, 4), body);
	}

	private static void WriteInt(byte[] data, int offset, int value)
	{
		data[offset] = (byte)(value >> 24);
		data[offset + 1] = (byte)(value >> 16);
		data[offset + 2] = (byte)(value >> 8);
		data[offset + 3] = (byte)value;
	}

	private static int ReadInt(byte[] data, int offset)
	{
		return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
	}
}
