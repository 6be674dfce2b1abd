/*
 * Wraps a TCP socket for a Unity object: StartConnect opens an asynchronous connection, and once
 * connected a receive loop feeds each chunk into a PacketReader, whose complete packets reach the
 * virtual readPacket that subclasses override. SendReply frames outgoing messages with the client
 * start byte and a length byte. Connection, disconnection and packet callbacks run inside socket
 * completion callbacks rather than in Unity's frame loop.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net.Sockets;

public class TCPClient : MonoBehaviour
{
	public delegate void ConnectionHander();
	public ConnectionHander ConnectionDelegate = delegate() {};

	public delegate void DisConnectionHander();
	public DisConnectionHander DisConnectionDelegate = delegate() {};

	public enum ConnectionState
	{
		NotConnected,
		AttemptingConnect,
		Connected
	}
	public ConnectionState connectState;

	private Socket m_clientSocket;
	/// <summary>
	/// One receive reads at most this many bytes; longer frames span several receives and are
	/// joined by packetReader, which keeps its state between chunks.
	/// </summary>
	private byte[] m_readBuffer = new byte[PacketReader.BYTE_MAX_LENGTH];

	PacketReader packetReader = new PacketReader ();

	public TCPClient() {
		// Subscribed in the constructor so every instance, including subclasses, has its packets
		// routed to readPacket.
		packetReader.PaketReadDelegate += readPacket;
	}


	
	public void StartConnect(string ip, int port) {
		m_clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		connectState = ConnectionState.AttemptingConnect;
		try {
			IAsyncResult result = m_clientSocket.BeginConnect( ip, port, new AsyncCallback(EndConnect), null);
			// Blocks the caller for up to 10 seconds while waiting for the connect to complete; on
			// timeout the socket is closed.
			bool success = result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(10) );
			if (!success)
			{
				m_clientSocket.Close ();
				Debug.LogError( string.Format ("Client unable to connect. Failed"));
			}

		}
		catch ( Exception e) {
			connectState = ConnectionState.NotConnected;
			Debug.LogError( string.Format("Client exception on beginconnect: {0}", e.Message));
		}
	}
	
	void EndConnect(IAsyncResult iar) {
		try {
			m_clientSocket.EndConnect(iar);
			m_clientSocket.NoDelay = true;
			connectState = ConnectionState.Connected;
		
			ConnectionDelegate();
			// Reading starts only after the connect succeeds; each finished receive starts the
			// next one, forming the loop.
			BeginReceiveData();
			Debug.Log ("Connected");
		}
		catch (Exception e) {
			connectState = ConnectionState.NotConnected;
			Debug.LogError(string.Format("Client exception on endconnect: {0}", e.Message));
		}
	}
	
	void BeginReceiveData() {
		m_clientSocket.BeginReceive(m_readBuffer, 0, m_readBuffer.Length, 0, new AsyncCallback(EndReceiveData), null);
	}
	
	void EndReceiveData(IAsyncResult iar) {
		try {
			int numBytesRecv = m_clientSocket.EndReceive(iar);
			Debug.Log ("EndReceiveData");
			// Zero bytes means the remote side closed the connection, so the loop stops and
			// DisConnectionDelegate fires.
			if (numBytesRecv > 0) {
				ProcessData(numBytesRecv);
				BeginReceiveData();
			} else { //no error, but gracefully shutdown connection by remote host
				connectState = ConnectionState.NotConnected;
				DisConnectionDelegate();
			}
		}
		catch (Exception e) {
			connectState = ConnectionState.NotConnected;
			DisConnectionDelegate();
			Debug.LogError(string.Format("Client exception on endreceive: {0}", e.Message));
		}
	}
	
	void ProcessData(int numBytesRecv) {
		byte[] buffer = new byte[numBytesRecv];
		Buffer.BlockCopy( m_readBuffer, 0, buffer, 0, numBytesRecv);
		string result = CompileBytesIntoString( buffer, buffer.Length);
		Debug.Log(string.Format("Client ProcessData: '{0}'", result ));
		
		read (buffer);
	}

	protected virtual void read(byte[] bList)
	{
		packetReader.read (bList);
	}

	public virtual void readPacket(byte[] packet) {
		string result = CompileBytesIntoString (packet, packet.Length);
		Debug.Log(string.Format("Client readPacket: '{0}'", result ));
	}

	public void SendReply(byte[] msgArray, int len) {
		// The frame layout is start byte, length byte, payload: SendPutChip's 02 03 04 goes out as
		// 01 03 02 03 04. The length is cast to a byte, so it only holds lengths up to 255.
		byte[] fullMsg = new byte[len + 2];
		fullMsg[0] = PacketReader.START_FROM_CLIENT_BYTE;
		fullMsg[1] = (byte) len;
		Buffer.BlockCopy( msgArray, 0, fullMsg, 2, len);
		string msgString = CompileBytesIntoString( fullMsg, len);
		Debug.Log(string.Format("Client sending: len: {1} '{0}'", msgString, len ));
		m_clientSocket.BeginSend(fullMsg, 0, fullMsg.Length, 0, new AsyncCallback(EndSend), fullMsg);
	}
	
	void EndSend(IAsyncResult iar) {
		try {
			// Data has been sent-- do housekeeping
			m_clientSocket.EndSend(iar);
			// The frame buffer travels as the async state so it can be zeroed once the send
			// completes.
			byte[] clearBuffer = iar.AsyncState as byte[]; 
			Array.Clear(clearBuffer, 0, clearBuffer.Length);
			clearBuffer = null;
		}
		catch (Exception e) {
			Debug.LogError(string.Format("Client exception on endsend: {0}", e.Message));
		}
	}
	
	public void OnDestroy() {
		if (m_clientSocket != null) {
			m_clientSocket.Close();
			m_clientSocket=null;
		}
	}
	
	/// <summary>
	/// Renders bytes as decimals for logs; a len below 1 means the whole array, and [1, 2] becomes
	/// "1 ,2 ".
	/// </summary>
	static public string CompileBytesIntoString(byte[] msg, int len = -1) {
		string result=string.Empty;
		int loopTo = len;
		if ( loopTo < 1 )
			loopTo = msg.Length;
		for (int i = 0; i < loopTo; i ++) {
			result += ((i>0)? ",":string.Empty) + string.Format("{0} ",msg[i]);
		}
		return result;
	}
}
