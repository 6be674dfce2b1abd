/// <summary>
/// Lists the command ids of the client–server protocol, each sent as the first payload byte. Ids
/// are unique only per direction and connection: 0x00 is both the member-info and the room-info
/// request, and 0x01 is both the fight and the game-start notice, so readers must know which
/// connection a packet came from.
/// </summary>
public class TCPServer {

	/// <summary>
	/// from class to server、ユーザー入らせて
	/// </summary>
	public const int TCP_TO_SERVER_MEMBER_INFO = 0x00;
	/// <summary>
	/// from server to class、入らせて
	/// </summary>
	public const int TCP_TO_CLIENT_WRITE_FIGHT = 0x01;
	/// <summary>
	/// from class to server、入るため、
	/// </summary>
	public const int TCP_TO_SERVER_G_ROOM_INFO = 0x00;

	/// <summary>
	/// from server to class、オープンバトル
	/// </summary>
	public const int TCP_TO_CLIENT_G_GAME_START = 0x01;

	/// <summary>
	/// from class to server、 を置くまで
	/// </summary>
	public const int TCP_TO_SERVE_PUT_POSITION = 0x02;
	/// <summary>
	/// from server to class、を置くまで
	/// </summary>
	public const int TCP_TO_CLIENT_PUT_POSITION = 0x03;

	/// <summary>
	/// from class to server、?最初から
	/// </summary>
	public const int TCP_TO_SERVE_GAME_RESTART_REQUST = 0x04;
	/// <summary>
	/// from server to class、?最初から
	/// </summary>
	public const int TCP_TO_CLIENT_GAME_RESTART_REQUST = 0x05;

	/// <summary>
	/// from server to class、ログアウト
	/// </summary>
	public const int TCP_TO_CLIENT_LOGOUT = 0x06;
}
