/*
 * Connects to the hall server as soon as the object starts, sends the player's profile with
 * SendInfo, and turns a fight command from the server into a FightData that describes the opponent
 * and the game server. FightData reads a fixed 88-byte layout, and SendInfo writes a fixed 45-byte
 * one.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Text;

public class FightData {
	public string ip;
	public int port;
	public string roomId;
	public string nickname;
	public int grade;
	public int win;
	public int lose;
	public string nation;
	/// <summary>
	/// Layout: four address octets, port at 4, a 36-byte room id at 8, a 30-byte nickname at 44,
	/// grade, win and lose as 32-bit integers at 74, 78 and 82, and a 2-byte nation at 86. Integers
	/// use BitConverter's machine byte order, and zero padding stays in the strings.
	/// </summary>
	public FightData (byte[] packet)
	{
		ip = string.Format ("{0}.{1}.{2}.{3}", packet[0], packet[1], packet[2], packet[3]);
		port = BitConverter.ToInt32 (packet, 4);
		roomId = Encoding.UTF8.GetString (ByteUtil.splitBytes (packet, 8, 36));
		nickname = Encoding.UTF8.GetString (ByteUtil.splitBytes (packet, 44, 30));
		grade = BitConverter.ToInt32 (packet, 74);
		win = BitConverter.ToInt32 (packet, 78);
		lose = BitConverter.ToInt32 (packet, 82);
		nation = Encoding.UTF8.GetString (ByteUtil.splitBytes (packet, 86, 2));
	}
}

public class HallTCPClient : TCPClient
{
	public const string HALL_IP = "203.0.113.10";
	public const int HALL_PORT = 9999;
	public const int COMMEND_FIGHT = 1;
	public string HallIp = HALL_IP;
	public int HallPort = HALL_PORT;

	public delegate void FightHandler(FightData fightData);
	public FightHandler FightDelegate = delegate(FightData fightData) {};
	FightData fightData;

	// Use this for initialization
	void Start () {
		ConnectionDelegate += Connection;
		DisConnectionDelegate += DisConnection;
		// StartConnect blocks Start for up to 10 seconds while the connection is attempted.
		StartConnect (HallIp, HallPort);
	}
	
	public void Connection() {
	}

	public void DisConnection() {
		Debug.Log ("DisConnection");
	}

	public override void readPacket (byte[] packet)
	{
		if (packet == null || packet.Length < 1)
		{
			return;
		}
		int commandId = packet[0];
		byte[] dataPacket = ByteUtil.splitBytes (packet, 1, packet.Length - 1);
		switch(commandId)
		{
		case COMMEND_FIGHT:
			// A fight payload shorter than the 88 bytes FightData reads is dropped.
			if (dataPacket.Length < 88)
			{
				break;
			}
			fightData = new FightData (dataPacket);
			FightDelegate(fightData);
			break;
		}
	}

	/// <summary>
	/// Sends the info.
	/// </summary>
	/// <param name="nickname">Nick name.</param>
	/// <param name="grade">Grade.</param>
	/// <param name="win">Win.</param>
	/// <param name="lose">Lose.</param>
	/// <param name="nation">Nation.</param>
	public void SendInfo(string nickname, int grade, int win, int lose, string nation)
	{
		byte[] nicknameByte = Encoding.UTF8.GetBytes(nickname);
		byte[] gradeByte = BitConverter.GetBytes(grade);
		byte[] winByte = BitConverter.GetBytes(win);
		byte[] loseByte = BitConverter.GetBytes(lose);
		byte[] nationByte = Encoding.UTF8.GetBytes(nation);
		// Message layout: command id at 0, nickname from 1, grade at 31, win at 35, lose at 39 and
		// nation at 43.
		byte[] sendBytes = new byte[45];
		sendBytes[0] = TCPServer.TCP_TO_SERVER_MEMBER_INFO;
		Buffer.BlockCopy(nicknameByte, 0, sendBytes, 1, nicknameByte.Length);
		Buffer.BlockCopy(gradeByte, 0, sendBytes, 31, gradeByte.Length);
		Buffer.BlockCopy(winByte, 0, sendBytes, 35, gradeByte.Length);
		Buffer.BlockCopy(loseByte, 0, sendBytes, 39, gradeByte.Length);
		Buffer.BlockCopy(nationByte, 0, sendBytes, 43, nationByte.Length);

		SendReply(sendBytes, sendBytes.Length);
	}

	public void Close()
	{
		// Closes the socket first; Unity calls OnDestroy again when the object is destroyed, and
		// that call finds the socket already null.
		OnDestroy();
		Destroy(gameObject);
	}
}
