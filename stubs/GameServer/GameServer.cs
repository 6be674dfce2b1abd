// Stand-in for the game's servers, which can't be had here: the HTTP API (login, nickname, record),
// the hall that pairs players, and the room that relays moves. On 127.0.0.1 only; players are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

/// <summary>
/// Start runs the HTTP listener and two TCP listeners on background threads, with one thread per
/// connection, so Answer, Hall and Room can run at once. The lock on players guards players,
/// waiting and waitingInfo, and rooms has its own lock. Send locks each stream, so two threads
/// writing to one stream don't interleave their packets. Answer creates a record for a uuid it has
/// not seen before applying the request, and it refuses a nickname another player holds with status
/// 409.
/// </summary>
public class GameServer
{
	public class PlayerData
	{
		public int idx;
		public string uuid;
		public string nickname;
		public int win;
		public int lose;
		public int grade;
	}

	public const int HTTP_PORT = 8099;
	public const int HALL_PORT = 9999;
	public const int ROOM_PORT = 9998;

	readonly Dictionary<string, PlayerData> players = new Dictionary<string, PlayerData>();
	readonly Dictionary<string, List<NetworkStream>> rooms = new Dictionary<string, List<NetworkStream>>();
	NetworkStream waiting;
	byte[] waitingInfo;

	public static void Main()
	{
		new GameServer().Start();
		Console.WriteLine("Game server stand-in: http://127.0.0.1:{0}/api/othello/, hall {1}, room {2}", HTTP_PORT, HALL_PORT, ROOM_PORT);
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start()
	{
		HttpListener http = new HttpListener();
		http.Prefixes.Add(string.Format("http://127.0.0.1:{0}/api/othello/", HTTP_PORT));
		http.Start();
		Run(delegate { while (true) Answer(http.GetContext()); });
		Listen(HALL_PORT, Hall);
		Listen(ROOM_PORT, Room);
	}

	static void Run(ThreadStart start)
	{
		new Thread(start) { IsBackground = true }.Start();
	}

	static void Listen(int port, Action<NetworkStream> serve)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Run(delegate
		{
			while (true)
			{
				NetworkStream stream = listener.AcceptTcpClient().GetStream();
				Run(delegate
				{
					try { serve(stream); }
					catch (IOException) { }
					stream.Close();
				});
			}
		});
	}

	void Answer(HttpListenerContext context)
	{
		var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
		string page = Path.GetFileName(context.Request.Url.AbsolutePath);
		object answer;
		lock (players)
		{
			PlayerData player;
			if (!players.TryGetValue(form["uuid"] ?? string.Empty, out player))
			{
				player = new PlayerData { idx = players.Count + 1, uuid = form["uuid"] };
				player.nickname = "Player" + player.idx;
				players[player.uuid] = player;
			}
			if (page == "update_nickname.php" && players.Values.Any(other => other != player && other.nickname == form["nickname"]))
			{
				answer = new { status = 409 };
			}
			else
			{
				if (page == "update_nickname.php") player.nickname = form["nickname"];
				if (form["versus"] == "win") player.win++;
				if (form["versus"] == "lose") player.lose++;
				answer = new { status = 200, data = player };
			}
		}
		byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, new JsonSerializerOptions { IncludeFields = true }));
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	// A client's packet: [0x01, length, payload].
	static byte[] Read(NetworkStream stream)
	{
		byte[] head = new byte[2];
		stream.ReadExactly(head, 0, 2);
		byte[] payload = new byte[head[1]];
		stream.ReadExactly(payload, 0, payload.Length);
		return payload;
	}

	// The server's packet: [0x00, length, payload].
	static void Send(NetworkStream stream, params byte[] payload)
	{
		byte[] packet = new byte[payload.Length + 2];
		packet[1] = (byte)payload.Length;
		Buffer.BlockCopy(payload, 0, packet, 2, payload.Length);
		lock (stream) { stream.Write(packet, 0, packet.Length); }
	}

	// Pairs waiting players two by two and sends each the room and the opponent (command 1, then 88 bytes).
	void Hall(NetworkStream stream)
	{
		byte[] info = Read(stream);
		lock (players)
		{
			if (waiting == null)
			{
				waiting = stream;
				waitingInfo = info;
			}
			else
			{
				byte[] roomId = Encoding.UTF8.GetBytes(Guid.NewGuid().ToString());
				Send(waiting, Fight(roomId, info));
				Send(stream, Fight(roomId, waitingInfo));
				waiting = null;
			}
		}
		try
		{
			while (true) Read(stream);
		}
		finally
		{
			lock (players)
			{
				if (waiting == stream) waiting = null;
			}
		}
	}

	static byte[] Fight(byte[] roomId, byte[] opponentInfo)
	{
		byte[] fight = new byte[89];
		fight[0] = 1;
		new byte[] { 127, 0, 0, 1 }.CopyTo(fight, 1);
		BitConverter.GetBytes(ROOM_PORT).CopyTo(fight, 5);
		roomId.CopyTo(fight, 9);
		Buffer.BlockCopy(opponentInfo, 1, fight, 45, 44);
		return fight;
	}

	// Starts a room once both players are in, and relays moves and restart requests; a leaver's opponent is told.
	void Room(NetworkStream stream)
	{
		string roomId = Encoding.UTF8.GetString(Read(stream), 1, 36);
		List<NetworkStream> room;
		lock (rooms)
		{
			if (!rooms.TryGetValue(roomId, out room)) rooms[roomId] = room = new List<NetworkStream>();
			room.Add(stream);
			if (room.Count == 2)
			{
				Send(room[0], TCPServer.TCP_TO_CLIENT_G_GAME_START, 1);
				Send(room[1], TCPServer.TCP_TO_CLIENT_G_GAME_START, 0);
			}
		}
		try
		{
			while (true)
			{
				byte[] packet = Read(stream);
				NetworkStream other = room.Find(member => member != stream);
				if (other == null) continue;
				if (packet[0] == TCPServer.TCP_TO_SERVE_PUT_POSITION) Send(other, TCPServer.TCP_TO_CLIENT_PUT_POSITION, packet[1], packet[2]);
				if (packet[0] == TCPServer.TCP_TO_SERVE_GAME_RESTART_REQUST) Send(other, TCPServer.TCP_TO_CLIENT_GAME_RESTART_REQUST);
			}
		}
		finally
		{
			lock (rooms)
			{
				room.Remove(stream);
				foreach (NetworkStream other in room) Send(other, TCPServer.TCP_TO_CLIENT_LOGOUT);
			}
		}
	}
}
