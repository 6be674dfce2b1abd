/*
 * Adds CORNER_SCORE to the medium score on a corner, and takes it off once on a square next to a
 * corner that has no chip, so squares that open a corner to the opponent come last.
 */
using UnityEngine;

public class HardComputerPlayer : MediumComputerPlayer
{
	public const int CORNER_SCORE = 100;

	// Corners first, squares beside a free corner last, then most chips.
	protected override int GetScore(Container container)
	{
		int score = base.GetScore(container);
		if (IsCorner(container))
		{
			score += CORNER_SCORE;
		}
		else
		{
			foreach (Container.DIRECTION direction in Container.GetDirectionList())
			{
				Container nextContainer = container.GetNextContainer(direction);
				if (nextContainer != null && IsCorner(nextContainer) && !nextContainer.IsHaveChip())
				{
					score -= CORNER_SCORE;
					break;
				}
			}
		}
		return score;
	}

	bool IsCorner(Container container)
	{
		int last = BoardController.BOARD_SIZE - 1;
		// Modulo last is 0 only at 0 and at last: with last 7, (7, 0) is a corner and (3, 0) is
		// not.
		return (container.GetBoardPositionX() % last == 0) && (container.GetBoardPositionY() % last == 0);
	}
}
