/*
 * Byte helpers: splitBytes copies a slice into a new array, and the int conversions use
 * BitConverter and so the machine's byte order.
 */
using UnityEngine;

public class ByteUtil {

	public static byte[] splitBytes(byte[] bytes, int offset, int length)
	{
		byte[] resultBytes = new byte[length];
		System.Buffer.BlockCopy(bytes, offset, resultBytes, 0, length);
		
		return resultBytes;
	}
	
	public static byte[] intToByteArray(int value)
	{
		return System.BitConverter.GetBytes(value);        
	}
	
	public static int byteArrayToInt(byte[] bytes, int startIndex)
	{
		return System.BitConverter.ToInt32(bytes, startIndex);
	}
}
