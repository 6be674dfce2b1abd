/*
 * BroadcastMessageKey names the game-ready and game-start messages; Call delivers one by name,
 * with its parameter, to active objects having a matching method.
 */
using UnityEngine;

public class BroadcastMessageKey
{
	public const string MESSAGE_GAME_READY = "GameReady";
	public const string MESSAGE_GAME_START = "GameStart";
}

public class Broadcast
{
	// Sends the message to every active GameObject.
	public static void Call(string message, object param)
	{
		foreach (GameObject gameObject in Object.FindObjectsOfType<GameObject>())
		{
			gameObject.SendMessage(message, param, SendMessageOptions.DontRequireReceiver);
		}
	}
}
