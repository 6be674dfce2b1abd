extern alias server;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Jobs 7 to 10 against the game server stand-in; the opponent is a client that the test drives.
public class OnlineTests
{
	class Opponent
	{
		/// <summary>
		/// Join replaces the stream: first it is the hall connection, then the room connection.
		/// </summary>
		NetworkStream stream;

		// Waits in the hall with its member info.
		public Opponent()
		{
			stream = new TcpClient("127.0.0.1", server::GameServer.HALL_PORT).GetStream();
			stream.ReadTimeout = 10000;
			// The hall payload is 45 bytes with the name from offset 1. The server copies bytes 1
			// to 44 into the fight it sends the other player, so the scene sees the name "Rival".
			byte[] info = new byte[45];
			Encoding.UTF8.GetBytes("Rival").CopyTo(info, 1);
			Send(info);
		}

		// Takes the fight from the hall and joins the room it names.
		public void Join()
		{
			// The hall's answer is 89 bytes starting with command 1, and the 88 bytes after it are
			// given to FightData.
			FightData fight = new FightData(ByteUtil.splitBytes(Read(), 1, 88));
			stream.Close();
			stream = new TcpClient(fight.ip, fight.port).GetStream();
			stream.ReadTimeout = 10000;
			byte[] room = new byte[45];
			// The room id goes at offset 1; the server reads it back as 36 characters from there,
			// the length of a GUID string.
			Encoding.UTF8.GetBytes(fight.roomId).CopyTo(room, 1);
			Send(room);
			Assert.Equal(TCPServer.TCP_TO_CLIENT_G_GAME_START, Read()[0]);
		}

		public void Send(params byte[] payload)
		{
			byte[] packet = new byte[payload.Length + 2];
			// Only the length byte matters to the server's Read, which ignores the first byte. A
			// payload must therefore stay under 256 bytes.
			packet[0] = PacketReader.START_FROM_CLIENT_BYTE;
			packet[1] = (byte)payload.Length;
			payload.CopyTo(packet, 2);
			stream.Write(packet, 0, packet.Length);
		}

		public byte[] Read()
		{
			byte[] head = new byte[2];
			stream.ReadExactly(head, 0, 2);
			byte[] payload = new byte[head[1]];
			stream.ReadExactly(payload, 0, payload.Length);
			return payload;
		}

		public void Close()
		{
			stream.Close();
		}
	}

	static readonly HttpClient http = new HttpClient();

	/// <summary>
	/// The ports are fixed, so the server is started once for all the tests in this class.
	/// </summary>
	static OnlineTests()
	{
		new server::GameServer().Start();
	}

	static string Post(string page, Dictionary<string, string> form)
	{
		return http.PostAsync(Program.API_URL + page, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	static void WaitUntil(Scene scene, Func<bool> condition)
	{
		// Up to 600 frames. With RealTime each frame sleeps 16 ms, which allows roughly ten
		// seconds before the final assert fails.
		for (int frame = 0; frame < 600 && !condition(); frame++)
		{
			scene.Frame();
		}
		Assert.True(condition());
	}

	// A new device, logged in.
	static Scene LoggedIn()
	{
		// A fresh device id makes the server create a new player, named from its index and
		// starting with 0 wins and 0 losses.
		Environment.SetEnvironmentVariable("DEVICE_ID", Guid.NewGuid().ToString());
		Scene scene = new Scene(Program.API_URL, Program.HALL_IP, Program.HALL_PORT);
		scene.RealTime = true;
		// Login is taken as done once the nickname text is filled in.
		WaitUntil(scene, () => scene.Rule.UsernickName.text.Length > 0);
		return scene;
	}

	static Scene Match(out Opponent opponent)
	{
		Scene scene = LoggedIn();
		// The Opponent connects first, so it is the waiting player and the scene's arrival pairs
		// them. Join runs on a task because its reads block while the scene still needs its
		// frames.
		Opponent rival = opponent = new Opponent();
		scene.Execute("click CallNetworkConnection");
		Task join = Task.Run(rival.Join);
		WaitUntil(scene, () => join.IsCompleted && scene.Rule.IsNetworkGame());
		join.Wait();
		scene.Wait(Scene.SETTLE_TIME);
		return scene;
	}

	[Fact]
	public void LoginShowsTheNicknameAndTheRecord()
	{
		Scene scene = LoggedIn();
		scene.Execute("click CallNetworkPopup");
		Assert.Contains("NetworkPopup/UsernickName: Player", scene.Screen());
		Assert.Contains("NetworkPopup/Versus: 0 wins 0 losses", scene.Screen());
	}

	[Fact]
	public void NicknameIsTakenUnlessAnotherPlayerHasIt()
	{
		string taken = "Taken" + Guid.NewGuid().ToString().Substring(0, 8);
		// Another uuid claims the nickname directly through the API, so the second change below
		// gets status 409.
		Post("update_nickname.php", new Dictionary<string, string> { { "uuid", Guid.NewGuid().ToString() }, { "nickname", taken } });
		Scene scene = LoggedIn();
		scene.Execute("click CallNetworkPopup");
		scene.Execute("nickname Mine" + taken);
		scene.Execute("click CallChangeNickname");
		WaitUntil(scene, () => scene.Rule.UsernickName.text == "Mine" + taken);
		scene.Execute("nickname " + taken);
		scene.Execute("click CallChangeNickname");
		WaitUntil(scene, () => scene.Screen().Contains("SameNickname: That nickname is taken"));
		// The refused change leaves the earlier nickname in place.
		Assert.Equal("Mine" + taken, scene.Rule.UsernickName.text);
	}

	[Fact]
	public void MatchedPlayersPlayEachMoveRelayedToTheEnd()
	{
		Opponent opponent;
		Scene scene = Match(out opponent);
		NetworkPlayer rival = scene.Rule.PlayerContainerA.GetComponent<NetworkPlayer>() ?? scene.Rule.PlayerContainerB.GetComponent<NetworkPlayer>();
		Assert.Contains("PlayerName: Rival", scene.Screen());
		GameTests.PlayToTheEnd(scene, delegate
		{
			// The opponent plays its first legal square only on its own turn; the server relays it
			// to the scene as a put-position packet.
			if (rival.IsMyTurn())
			{
				Container move = scene.Board.GetChipHint(rival.GetChipType())[0];
				opponent.Send(TCPServer.TCP_TO_SERVE_PUT_POSITION, (byte)move.GetBoardPositionX(), (byte)move.GetBoardPositionY());
			}
			scene.Execute("wait 0.1");
		});
		// The first packet the opponent receives is one of the scene user's relayed moves.
		Assert.Equal(TCPServer.TCP_TO_CLIENT_PUT_POSITION, opponent.Read()[0]);
		int mine = scene.Board.GetBoardChipTypeLength(Chip.GetReverseType(rival.GetChipType()));
		int theirs = rival.GetBoardChipTypeLength();
		// The record is matched in the server's JSON, where win is serialized before lose, so a
		// tie expects both at 0.
		string record = mine > theirs ? "\"win\":1" : mine < theirs ? "\"lose\":1" : "\"win\":0,\"lose\":0";
		WaitUntil(scene, () => Post("login.php", new Dictionary<string, string> { { "uuid", SystemInfo.deviceUniqueIdentifier } }).Contains(record));
	}

	[Fact]
	public void OpponentLeavingGivesAWin()
	{
		Opponent opponent;
		Scene scene = Match(out opponent);
		// Closing the opponent's socket makes the room send a logout to the scene, which counts as
		// a win.
		opponent.Close();
		WaitUntil(scene, () => scene.Screen().Contains("YouWinTitle: You win"));
		Assert.Equal("1 wins 0 losses", scene.Rule.Versus.text);
		scene.Execute("click GameRestart");
		// A restart after the game is over adds no further result.
		Assert.Equal("1 wins 0 losses", scene.Rule.Versus.text);
	}

	[Fact]
	public void RestartInAnOnlineGameIsALossAndAWinForTheOpponent()
	{
		Opponent opponent;
		Scene scene = Match(out opponent);
		// Restarting mid-game counts as a loss here, and the server relays the restart request to
		// the opponent.
		scene.Execute("click GameRestart");
		Assert.Contains("YouLoseTitle: You lose", scene.Screen());
		Assert.Equal("0 wins 1 losses", scene.Rule.Versus.text);
		Assert.Equal(TCPServer.TCP_TO_CLIENT_GAME_RESTART_REQUST, opponent.Read()[0]);
		scene.Execute("click GameRestart");
		Assert.Equal("0 wins 1 losses", scene.Rule.Versus.text);
	}

	[Fact]
	public void AClientIsNotConnectedWhenItsConnectionIsCutOrRefused()
	{
		// Port 0 lets the system choose a free port.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		TCPClient client = new GameObject("Client").AddComponent<TCPClient>();
		bool disconnected = false;
		client.DisConnectionDelegate += delegate { disconnected = true; };
		client.StartConnect("127.0.0.1", port);
		Socket accepted = listener.AcceptSocket();
		Assert.True(SpinWait.SpinUntil(() => client.connectState == TCPClient.ConnectionState.Connected, 5000));
		// A zero linger timeout makes Close reset the connection instead of closing it gracefully,
		// so the client sees the cut.
		accepted.LingerState = new LingerOption(true, 0);
		accepted.Close();
		Assert.True(SpinWait.SpinUntil(() => disconnected, 5000));
		Assert.Equal(TCPClient.ConnectionState.NotConnected, client.connectState);
		listener.Stop();
		// With the listener stopped, the connection is refused, and the client must end in
		// NotConnected.
		client.StartConnect("127.0.0.1", port);
		Assert.True(SpinWait.SpinUntil(() => client.connectState == TCPClient.ConnectionState.NotConnected, 5000));
		client.OnDestroy();
	}

	[Fact]
	public void MainMenuDuringAnOnlineGameIsALossAndClosesTheConnection()
	{
		Opponent opponent;
		Scene scene = Match(out opponent);
		scene.Execute("click GoMainMenu");
		Assert.True(scene.IsShown("GameStartPopup"));
		Assert.Equal("0 wins 1 losses", scene.Rule.Versus.text);
		// Going to the main menu closes the room connection, so the server sends the opponent a
		// logout.
		Assert.Equal(TCPServer.TCP_TO_CLIENT_LOGOUT, opponent.Read()[0]);
	}
}
