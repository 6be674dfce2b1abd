/*
 * Rebuilds framed packets from a byte stream that may arrive in pieces: a frame is a start byte, a
 * length byte, then that many payload bytes, and each complete payload goes to PaketReadDelegate.
 */
using UnityEngine;

public class PacketReader{
	public const int START_FROM_SERVER_BYTE = 0x00;
	public const int START_FROM_CLIENT_BYTE = 0x01;
	public const int START_BYTE = 0x00;
	public const int BYTE_MAX_LENGTH = 0xff;

	public delegate void PaketReadHandler(byte[] packet);
	public PaketReadHandler PaketReadDelegate = delegate(byte[] packet) {};

	int index = -1;
	byte[] byteList = new byte[BYTE_MAX_LENGTH];

	public void read(byte[] bList)
	{
		foreach(byte b in bList)
		{
			read (b);
		}
	}

	public void read(byte b)
	{
		index++;

		if (b == START_BYTE && index == 0)
		{
			byteList = new byte[BYTE_MAX_LENGTH];
		}
		byteList[index] = b;

		// The frame 00 02 AA BB completes at index 3, since 3 equals length 2 plus 1, and delivers
		// AA BB.
		if (index > 1 && index == byteList[1] + 1)
		{
			readPacket(splitBytes(byteList, 2, byteList[1]));
			
			index = -1;
		}else if (index >= byteList.Length - 1 || (index > 1 && index > byteList[1] + 1) || (b != START_BYTE && index == 0)) {
			index = -1;
		}
	}
	
	public byte[] splitBytes(byte[] bytes, int offset, int length)
	{
		byte[] resultBytes = new byte[length];
		System.Buffer.BlockCopy(bytes, offset, resultBytes, 0, length);
		return resultBytes;
	}
	
	public void readPacket(byte[] packet)
	{
		PaketReadDelegate(packet);
	}

}
