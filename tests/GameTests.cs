using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Jobs 1 to 6, through the example's scene and frame loop, driven with its commands.
public class GameTests
{
	public static string Capture(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// Console.Out is restored even if the action throws.
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	public static Scene NewScene()
	{
		return new Scene("http://127.0.0.1:1/api/othello/", "127.0.0.1", 1);
	}

	static string Row(Scene scene, int y)
	{
		string row = string.Empty;
		for (int x = 0; x < 8; x++) row += scene.Square(x, y);
		return row;
	}

	// Taps the first hint while the user has one, else lets the other side play, until the game is over.
	internal static void PlayToTheEnd(Scene scene, Action otherTurn = null)
	{
		// At most 400 steps. The inner loop walks from square 63 down to 0 and overwrites command,
		// so the hint kept is the lowest index, first in reading order: with hints at (3,2), index
		// 19, and (2,3), index 26, it taps 3 2.
		for (int step = 0; step < 400 && !scene.IsShown("GameOverPopup"); step++)
		{
			string command = null;
			for (int square = 63; square >= 0; square--)
			{
				if (scene.Square(square % 8, square / 8) == "+") command = string.Format("tap {0} {1}", square % 8, square / 8);
			}
			if (command != null) scene.Execute(command);
			else if (otherTurn != null) otherTurn();
			else scene.Execute("wait 0.5");
		}
		Assert.True(scene.IsShown("GameOverPopup"));
	}

	[Fact]
	public void StartShowsTheMainMenu()
	{
		Scene scene = NewScene();
		Assert.StartsWith("popups: GameStartPopup\n", scene.Screen());
	}

	[Fact]
	public void TwoPlayersPlayToTheEnd()
	{
		Scene scene = NewScene();
		scene.Execute("click CallTwoPlayer");
		// In the opening position black may play at (3,2), (2,3), (5,4) and (4,5), which the rows
		// show as "+".
		Assert.Equal("...+....", Row(scene, 2));
		Assert.Equal("..+WB...", Row(scene, 3));
		Assert.Equal("...BW+..", Row(scene, 4));
		// (0,0) is not a hint, so the tap changes nothing.
		scene.Execute("tap 0 0");
		Assert.Equal("..+WB...", Row(scene, 3));
		scene.Execute("tap 3 2");
		// Black's move at (3,2) flips (3,3): black goes from 2 chips to 4, and white's new hints
		// appear at (2,2) and (4,2).
		Assert.Equal("..+B+...", Row(scene, 2));
		Assert.Equal("...BB...", Row(scene, 3));
		Assert.Contains("PlayerContainerB/Score: 4", scene.Screen());
		PlayToTheEnd(scene);
		int white = scene.Board.GetBoardChipTypeLength(Chip.TYPE.WHITE);
		int black = scene.Board.GetBoardChipTypeLength(Chip.TYPE.BLACK);
		string screen = scene.Screen();
		Assert.Contains(string.Format("GameOverPopup/Score: {0} : {1}", white, black), screen);
		Assert.Contains(black > white ? "BlackWinTitle: Black wins" : white > black ? "WhiteWinTitle: White wins" : "TiedTitle: Tied", screen);
	}

	[Theory]
	[InlineData("CallChoiceColorBlack", "CallChoiceEasy")]
	[InlineData("CallChoiceColorWhite", "CallChoiceMedium")]
	[InlineData("CallChoiceColorBlack", "CallChoiceHard")]
	public void ComputerAnswersEachMoveToTheEnd(string color, string level)
	{
		Scene scene = NewScene();
		scene.Execute("click CallSinglePlayer");
		Assert.True(scene.IsShown("PlayerColorPopup"));
		scene.Execute("click " + color);
		Assert.True(scene.IsShown("LevelPopup"));
		scene.Execute("click " + level);
		PlayToTheEnd(scene);
		// The user's container depends on the colour chosen, so both are tried.
		Player user = scene.Rule.PlayerContainerA.GetComponent<UserPlayer>() ?? scene.Rule.PlayerContainerB.GetComponent<UserPlayer>();
		int mine = user.GetBoardChipTypeLength();
		int theirs = scene.Board.GetBoardChipTypeLength(Chip.GetReverseType(user.GetChipType()));
		Assert.Contains(mine > theirs ? "You win" : mine < theirs ? "You lose" : "Tied", scene.Screen());
	}

	[Fact]
	public void TimerMakesARandomMoveWhenItRunsOut()
	{
		Scene scene = NewScene();
		scene.Execute("click CallTwoPlayer");
		// After 15.2 seconds with no move, the stopwatch sound has been printed and black has 4
		// chips, as after any one-chip flip. New hints show that play moved on.
		string output = Capture(delegate { scene.Execute("wait 15.2"); });
		Assert.Contains("[sound] stopwatch_running", output);
		Assert.Equal(4, scene.Board.GetBoardChipTypeLength(Chip.TYPE.BLACK));
		Assert.Contains("PlayerContainerB/NumCount: 4", scene.Screen());
		Assert.Contains("+", scene.Screen());
	}

	[Fact]
	public void PauseRestartAndBackToTheMenu()
	{
		Scene scene = NewScene();
		scene.Execute("click CallTwoPlayer");
		scene.Execute("tap 3 2");
		scene.Execute("click ShowPausePopup");
		Assert.True(scene.IsShown("PausePopup"));
		scene.Execute("click GameRestart");
		// After restart no popup is shown, the board is back to the opening and the players
		// remain; the main menu then clears both.
		Assert.StartsWith("popups: \n", scene.Screen());
		Assert.Equal("..+WB...", Row(scene, 3));
		Assert.NotNull(scene.Rule.PlayerContainerA.GetComponent<UserPlayer>());
		scene.Execute("click GoMainMenu");
		Assert.StartsWith("popups: GameStartPopup\n", scene.Screen());
		Assert.Equal("........", Row(scene, 3));
		Assert.Null(scene.Rule.PlayerContainerA.GetComponent<Player>());
	}

	[Fact]
	public void AdIsLoadedAtGameStart()
	{
		Scene scene = NewScene();
		Assert.Contains("[ad] interstitial loaded", Capture(delegate { scene.Execute("click CallTwoPlayer"); }));
	}
}
