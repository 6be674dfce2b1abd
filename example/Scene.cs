// The host's part, which Unity does for the game: builds in code what the scene holds, runs the stand-in
// engine's frames, turns commands into taps and button presses, and tells what the screen shows.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scene builds its objects under a root that stays inactive until every reference is wired. In
/// this engine, AddComponent on an active object calls Awake at once, so waking early would let
/// controllers see unset fields.
/// </summary>
public class Scene
{
	/// <summary>
	/// Wait counts frames by adding FRAME_TIME until the total reaches the seconds asked for.
	/// Wait(SETTLE_TIME) therefore runs about 15 frames, give or take one from float rounding.
	/// </summary>
	public const float FRAME_TIME = 1f / 60f;
	public const float SETTLE_TIME = 0.25f;

	/// <summary>
	/// When on, each frame also sleeps 16 ms, so simulated seconds roughly follow wall-clock
	/// seconds. When off, frames run as fast as the engine allows.
	/// </summary>
	public bool RealTime;
	public readonly NetworkRuleController Rule;
	public readonly BoardController Board;
	readonly GameObject[] popups;
	readonly Toggle soundToggle;

	public Scene(string apiUrl, string hallIp, int hallPort)
	{
		Engine.Clear();
		GameObject root = new GameObject("Scene");
		// Deactivating the root defers every Awake until the SetActive(true) below, after
		// ChipPref, the popups and the other fields are assigned.
		root.SetActive(false);

		GameObject camera = Make("Main Camera", root);
		camera.AddComponent<Camera>();
		PlayerCameraController playerCameraController = camera.AddComponent<PlayerCameraController>();
		// Squares sit at (x, 0, -y), so the centre of the 8x8 board is (3.5, 0, -3.5); the camera
		// hangs 10 units above it, looking straight down.
		camera.transform.localPosition = new Vector3(3.5f, 10f, -3.5f);
		camera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		Make("EventSystem", root).AddComponent<EventSystem>();
		Board = Make("Board", root).AddComponent<BoardController>();

		GameObject prefabs = Make("Prefabs", root);
		// The chip and connection templates hang under this inactive parent, so the templates
		// themselves never wake. Their own activeSelf stays true, which a copy keeps when it is
		// instantiated without a parent.
		prefabs.SetActive(false);
		GameObject chip = Make("Chip", prefabs);
		chip.AddComponent<Chip>();
		GameObject connection = Make("Connection", prefabs);
		HallTCPClient hallTCPClient = connection.AddComponent<HallTCPClient>();
		hallTCPClient.HallIp = hallIp;
		hallTCPClient.HallPort = hallPort;

		GameObject ui = Make("UI", root);
		Rule = Make("RuleController", root).AddComponent<NetworkRuleController>();
		Rule.ChipPref = chip;
		Rule.ConnectionPref = connection;
		Rule.boardController = Board;
		Rule.playerCameraController = playerCameraController;
		Rule.UI = ui;
		Rule.ApiUrl = apiUrl;
		Rule.PlayerContainerA = MakePlayerContainer("PlayerContainerA", ui);
		Rule.PlayerContainerB = MakePlayerContainer("PlayerContainerB", ui);
		Rule.GameStartPopup = Make("GameStartPopup", ui);
		Rule.PlayerColorPopup = Make("PlayerColorPopup", ui);
		Rule.LevelPopup = Make("LevelPopup", ui);
		Rule.PausePopup = Make("PausePopup", ui);
		Rule.NetworkPopup = Make("NetworkPopup", ui);
		Rule.UsernickName = Make("UsernickName", Rule.NetworkPopup).AddComponent<Text>();
		Rule.InputFieldUsernickName = Make("InputFieldUsernickName", Rule.NetworkPopup).AddComponent<InputField>();
		Rule.Versus = Make("Versus", Rule.NetworkPopup).AddComponent<Text>();
		Rule.SameNickname = Make("SameNickname", Rule.NetworkPopup).AddComponent<Text>();
		// The warning text is filled in here and hidden; the online tests later look for it on the
		// screen.
		Rule.SameNickname.text = "That nickname is taken";
		Rule.SameNickname.gameObject.SetActive(false);
		Rule.GameOverPopup = Make("GameOverPopup", ui);
		GameOverPopupController gameOver = Rule.GameOverPopup.AddComponent<GameOverPopupController>();
		gameOver.YouWinTitle = MakeTitle("YouWinTitle", "you_win", Rule.GameOverPopup);
		gameOver.YouLoseTitle = MakeTitle("YouLoseTitle", "you_lose", Rule.GameOverPopup);
		gameOver.BlackWinTitle = MakeTitle("BlackWinTitle", "black_win", Rule.GameOverPopup);
		gameOver.WhiteWinTitle = MakeTitle("WhiteWinTitle", "white_win", Rule.GameOverPopup);
		gameOver.TiedTitle = MakeTitle("TiedTitle", "tied", Rule.GameOverPopup);
		gameOver.Score = Make("Score", Rule.GameOverPopup);
		gameOver.Score.AddComponent<Text>();
		GameObject sound = Make("SoundToggle", ui);
		soundToggle = sound.AddComponent<Toggle>();
		sound.AddComponent<SoundToggle>();

		// Only these six count for IsShown and the popups line of Screen, and Screen lists them in
		// this order.
		popups = new GameObject[] { Rule.GameStartPopup, Rule.PlayerColorPopup, Rule.LevelPopup, Rule.PausePopup, Rule.NetworkPopup, Rule.GameOverPopup };
		foreach (GameObject popup in popups)
		{
			popup.SetActive(false);
		}
		// Activating the root wakes all behaviours at once. The frame after it lets their
		// first-frame work run before the first command, so a new scene already shows
		// GameStartPopup.
		root.SetActive(true);
		Frame();
	}

	static GameObject Make(string name, GameObject parent)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = parent.transform;
		return gameObject;
	}

	static GameObject MakePlayerContainer(string name, GameObject ui)
	{
		GameObject container = Make(name, ui);
		Make("Score", container).AddComponent<Text>();
		Make("ScoreBg", container).AddComponent<Image>();
		Make("NumCount", container).AddComponent<Text>();
		Make("PlayerName", container).AddComponent<Text>();
		GameObject progress = Make("Progress", container);
		progress.AddComponent<Progress>();
		// The progress image is given a 200 by 20 size here.
		Make("ProgressImage", progress).AddComponent<RectTransform>().sizeDelta = new Vector2(200f, 20f);
		return container;
	}

	static GameObject MakeTitle(string name, string key, GameObject popup)
	{
		GameObject title = Make(name, popup);
		title.AddComponent<Text>();
		// The title's Text has no content of its own; LanguagesText is given the key, and Screen
		// shows whatever text it ends up with, such as "YouWinTitle: You win".
		title.AddComponent<LanguagesText>().Key = key;
		return title;
	}

	public void Frame()
	{
		Engine.RunFrame(FRAME_TIME);
		if (RealTime)
		{
			Thread.Sleep(16);
		}
	}

	public void Wait(float seconds)
	{
		// The loop runs at least one frame for any positive time and none for zero or a negative
		// value.
		for (float time = 0f; time < seconds; time += FRAME_TIME)
		{
			Frame();
		}
	}

	// One command: click METHOD, tap X Y, nickname TEXT, sound on|off, wait SECONDS.
	public void Execute(string line)
	{
		// Split with a limit of 2 keeps the rest of the line whole, so a nickname may contain
		// spaces. "tap 3 2" becomes "tap" and "3 2", and an empty line falls through to default.
		string[] words = line.Trim().Split(' ', 2);
		string argument = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0])
		{
			case "click":
				// GetMethod finds a public method by exact name. Invoke passes no arguments, so
				// only parameterless methods can be clicked; an unknown name prints the help text.
				MethodInfo method = typeof(NetworkRuleController).GetMethod(argument);
				if (method == null) goto default;
				method.Invoke(Rule, null);
				break;
			case "tap":
				string[] xy = argument.Split(' ');
				// The coordinates must be two integers, or int.Parse throws.
				Tap(int.Parse(xy[0]), int.Parse(xy[1]));
				break;
			case "nickname":
				Rule.InputFieldUsernickName.text = argument;
				break;
			case "sound":
				// Any argument other than "on" turns sound off.
				soundToggle.isOn = argument == "on";
				break;
			case "wait":
				Wait(float.Parse(argument));
				break;
			default:
				Console.WriteLine("commands: click METHOD, tap X Y, nickname TEXT, sound on|off, wait SECONDS, quit");
				break;
		}
		// Every command, including an unknown one, ends with SETTLE_TIME of frames so coroutines
		// and delayed work can finish before the screen is read.
		Wait(SETTLE_TIME);
	}

	// The finger goes down, then up, on the square, through the camera and the ray cast.
	void Tap(int x, int y)
	{
		// The mouse position is the square's x and z offset from the camera. For "tap 3 2" the
		// square is at (3, 0, -2) and the camera at (3.5, 10, -3.5), giving mouse position (-0.5,
		// 1.5).
		Vector3 offset = FindSquare(x, y).position - Camera.main.transform.position;
		Input.mousePosition = new Vector3(offset.x, offset.z, 0f);
		// The button is down for one frame and up for the next, so both the press and the release
		// are seen.
		Input.SetMouseButton(true);
		Frame();
		Input.SetMouseButton(false);
		Frame();
	}

	Transform FindSquare(int x, int y)
	{
		// The name must match the one BoardController.Awake gives, for example "Container32".
		// Coordinates outside 0 to 7 find nothing and return null.
		return Board.transform.Find(string.Format("Container{0}{1}", x, y));
	}

	public bool IsShown(string popupName)
	{
		// Only the popup's own activeSelf flag is checked, not whether its parents are active.
		return Array.Exists(popups, popup => popup.activeSelf && popup.name == popupName);
	}

	// B black, W white, + hint, . empty.
	public string Square(int x, int y)
	{
		Transform square = FindSquare(x, y);
		Chip chip = square.GetComponent<Container>().GetChip();
		if (chip != null)
		{
			return chip.GetChipType() == Chip.TYPE.BLACK ? "B" : "W";
		}
		// Hint chips are parented under the square by BoardController.AddHint, so with no chip
		// placed, any active child means a hint.
		for (int i = 0; i < square.childCount; i++)
		{
			if (square.GetChild(i).gameObject.activeSelf)
			{
				return "+";
			}
		}
		return ".";
	}

	public string Screen()
	{
		StringBuilder screen = new StringBuilder();
		List<string> shown = new List<string>();
		foreach (GameObject popup in popups)
		{
			if (popup.activeSelf) shown.Add(popup.name);
		}
		screen.AppendLine("popups: " + string.Join(", ", shown));
		// FindObjectsOfType skips objects inactive in the hierarchy, so texts in hidden popups are
		// not listed; empty texts are skipped too. Each line is labelled parent/name, for example
		// "PlayerContainerB/Score: 4".
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (text.text.Length > 0) screen.AppendLine(string.Format("{0}/{1}: {2}", text.transform.parent.gameObject.name, text.gameObject.name, text.text));
		}
		screen.AppendLine("  01234567");
		// Each row starts with its y digit, then squares x = 0 to 7, matching the "  01234567"
		// header.
		for (int y = 0; y < BoardController.BOARD_SIZE; y++)
		{
			screen.Append(y + " ");
			for (int x = 0; x < BoardController.BOARD_SIZE; x++)
			{
				screen.Append(Square(x, y));
			}
			screen.AppendLine();
		}
		return screen.ToString();
	}
}
