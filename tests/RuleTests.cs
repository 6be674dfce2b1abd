/*
 * Builds boards from text layouts on a fresh scene and checks the game rules through the real
 * board and players. It covers hints and flipping, passing and the end of the game, and the move
 * each computer level picks. Outcomes come back through callbacks and are recorded as "x,y" or
 * "pass".
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, through BoardController, Container and the players as the game joins them.
public class RuleTests
{
	// Rows from the top, '/' between them: B black, W white, anything else empty.
	static Scene SetBoard(string layout)
	{
		Scene scene = GameTests.NewScene();
		// The row index becomes y and the character index becomes x, so a 'B' third in the second
		// row lands at 2,1. Rows may be shorter than eight.
		string[] rows = layout.Split('/');
		for (int y = 0; y < rows.Length; y++)
		{
			for (int x = 0; x < rows[y].Length; x++)
			{
				if (rows[y][x] != 'B' && rows[y][x] != 'W') continue;
				GameObject chipObject = ChipObjectPool.GetInstance().borrowObject();
				chipObject.SetActive(true);
				Chip chip = chipObject.GetComponent<Chip>();
				chip.ChangeType(rows[y][x] == 'B' ? Chip.TYPE.BLACK : Chip.TYPE.WHITE);
				scene.Board.put(x, y, chip);
			}
		}
		return scene;
	}

	static Player MakePlayer(Scene scene, int key, Chip.TYPE type)
	{
		Player player = PlayerFactory.Build(key, scene.Rule.PlayerContainerA);
		player.SetChipPref(scene.Rule.ChipPref);
		player.SetBoardController(scene.Board);
		player.SetChipType(type);
		return player;
	}

	static string Position(Container container)
	{
		return container == null ? "pass" : container.GetBoardPositionX() + "," + container.GetBoardPositionY();
	}

	[Fact]
	public void HintsAndAMoveThatTurnsLinesInSeveralDirections()
	{
		Scene scene = SetBoard("......../.W.W.W../..BBB.../.WB.BW../..BBB.../.W.B.W../...B..../........");
		// 3,3 is legal through seven lines at once, so the duplicate check shows a square is
		// listed only once.
		List<string> hints = scene.Board.GetChipHint(Chip.TYPE.WHITE).ConvertAll(Position);
		Assert.Contains("3,3", hints);
		Assert.DoesNotContain("0,0", hints);
		Assert.Equal(hints.Count, new HashSet<string>(hints).Count);

		Player white = MakePlayer(scene, PlayerFactory.USER_PLAYER, Chip.TYPE.WHITE);
		scene.Board.put(3, 3, white.InstantiateChip());
		bool called = false;
		scene.Board.CheckPutChipInBoard(3, 3, delegate() { called = true; });
		Assert.True(called);
		// White starts with 7 chips, adds 1 and turns one black in each of seven directions: 7 + 1
		// + 7 = 15.
		Assert.Equal(15, scene.Board.GetBoardChipTypeLength(Chip.TYPE.WHITE));
		Assert.Equal("WWW", scene.Square(2, 2) + scene.Square(3, 2) + scene.Square(4, 2));
		// The blacks at 3,4 to 3,6 run into an empty square, so that line must stay black.
		Assert.Equal("BBB", scene.Square(3, 4) + scene.Square(3, 5) + scene.Square(3, 6));
	}

	[Fact]
	public void APlayerWithNoMovePassesAndTheGameEndsWhenNoOneCanMove()
	{
		Scene scene = SetBoard("BW....../......../......../......../......../......../......../........");
		// Black at 0,0 can still flank white by playing 2,0, so the game goes on even though white
		// has no move.
		Assert.False(scene.Board.GetCheckGameFinish());
		Player white = MakePlayer(scene, PlayerFactory.USER_PLAYER, Chip.TYPE.WHITE);
		string put = "none";
		white.Turn(delegate(Container container, Chip chip) { put = Position(container); });
		// With no move, Turn reports a null container at once and gives up the turn.
		Assert.Equal("pass", put);
		Assert.False(white.IsMyTurn());

		Assert.True(SetBoard("B.W...../......../......../......../......../......../......../........").Board.GetCheckGameFinish());
		string full = "BBBBBBBB/BBBBBBBB/BBBBBBBB/BBBBBBBB/WWWWWWWW/WWWWWWWW/WWWWWWWW/WWWWWWWW";
		Assert.True(SetBoard(full).Board.GetCheckGameFinish());
	}

	/// <summary>
	/// In the first layout 1,1 turns two whites, while 0,0 and 2,2 turn one each; medium takes the
	/// two, hard takes corner 0,0. In the third, hard prefers 2,4 (one flip) to 1,1 (two flips),
	/// the square diagonal to that corner.
	/// </summary>
	[Theory]
	[InlineData(PlayerFactory.MEDIUM_COMPUTER, ".WB...../..WWB.../......../........", "1,1")]
	[InlineData(PlayerFactory.HARD_COMPUTER, ".WB...../..WWB.../......../........", "0,0")]
	[InlineData(PlayerFactory.HARD_COMPUTER, "......../..WWB.../......../......../...WB...", "2,4")]
	public void ComputerLevelsChooseTheirMove(int level, string layout, string expected)
	{
		Scene scene = SetBoard(layout);
		Player computer = MakePlayer(scene, level, Chip.TYPE.BLACK);
		string put = "none";
		computer.Turn(delegate(Container container, Chip chip) { put = Position(container); });
		// A computer's choice arrives only after simulated time passes; 1.2 seconds is enough.
		Assert.Equal("none", put);
		scene.Wait(1.2f);
		Assert.Equal(expected, put);
	}
}
