/*
 * Speaks the in-game protocol on top of TCPClient: each incoming packet's first byte selects a
 * command from TCPServer, and the remaining bytes are its arguments, which go to the matching
 * delegate. The Send methods build outgoing command packets.
 */
using UnityEngine;
using System;
using System.Text;

public class NetworkPlayerClient : TCPClient
{
	public delegate void GameStartHandler(int color);
	public GameStartHandler GameStartDelegate = delegate(int color) {};

	public delegate void PutChipHandler(int x, int y);
	public PutChipHandler PutChipDelegate = delegate(int x, int y) {};

	public delegate void LogoutHandler();
	public LogoutHandler LogoutDelegate = delegate() {};


	public delegate void RequstRestartHandler();
	public RequstRestartHandler RequstRestartDelegate = delegate() {};

	FightData fightData;

	public override void readPacket (byte[] packet)
	{
		if (packet == null || packet.Length < 1)
		{
			return;
		}
		int commandId = packet[0];
		// The payload may be empty; the start and put cases check its length and drop short
		// packets, and unknown command ids are ignored.
		byte[] dataPacket = ByteUtil.splitBytes (packet, 1, packet.Length - 1);
		switch(commandId)
		{
		case TCPServer.TCP_TO_CLIENT_G_GAME_START:
			if (dataPacket.Length < 1)
			{
				break;
			}
			GameStartDelegate(dataPacket[0]);
			break;
		case TCPServer.TCP_TO_CLIENT_PUT_POSITION:
			if (dataPacket.Length < 2)
			{
				break;
			}
			PutChipDelegate(dataPacket[0], dataPacket[1]);
			break;
		case TCPServer.TCP_TO_CLIENT_LOGOUT:
			LogoutDelegate();
			break;
		case TCPServer.TCP_TO_CLIENT_GAME_RESTART_REQUST:
			RequstRestartDelegate();
			break;
		}
	}
	
	/// <summary>
	/// Sends the room from client.
	/// </summary>
	/// <param name="roomId">Room identifier.</param>
	public void SendRoomdInfo(string roomId)
	{
		byte[] roomdIdByte = Encoding.UTF8.GetBytes(roomId);
		// Fixed 45-byte message: the command id, then the UTF-8 room id from byte 1 with zero
		// padding; an id longer than 44 bytes makes BlockCopy throw.
		byte[] sendBytes = new byte[45];
		sendBytes[0] = TCPServer.TCP_TO_SERVER_G_ROOM_INFO;
		Buffer.BlockCopy(roomdIdByte, 0, sendBytes, 1, roomdIdByte.Length);
		
		SendReply(sendBytes, sendBytes.Length);
	}

	public void SendPutChip(int x, int y)
	{
		byte[] sendBytes = new byte[3];
		sendBytes[0] = TCPServer.TCP_TO_SERVE_PUT_POSITION;
		// Coordinates are cast to bytes, so only values from 0 to 255 survive unchanged.
		sendBytes[1] = (byte) x;
		sendBytes[2] = (byte) y;
		SendReply(sendBytes, sendBytes.Length);
	}

	public void SendRequstRestart()
	{
		byte[] sendBytes = new byte[1];
		sendBytes[0] = TCPServer.TCP_TO_SERVE_GAME_RESTART_REQUST;
		SendReply(sendBytes, sendBytes.Length);
	}	
}
