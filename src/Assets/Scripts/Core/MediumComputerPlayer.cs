/*
 * Plays the hint square with the highest GetScore, by default how many opposing chips it turns; a
 * tie keeps the square found first, as only a higher score replaces it.
 */
using UnityEngine;

public class MediumComputerPlayer : EasyComputerPlayer
{
	// Puts on the hint with the best score.
	protected override void Think()
	{
		Container bestContainer = null;
		int bestScore = int.MinValue;
		foreach (Container container in GetHintList())
		{
			int score = GetScore(container);
			if (score > bestScore)
			{
				bestScore = score;
				bestContainer = container;
			}
		}
		// With no hint at all, bestContainer stays null and null is passed.
		TurnFinish(bestContainer);
	}

	protected virtual int GetScore(Container container)
	{
		return GetTurnChipLength(container);
	}

	// How many chips a chip put on the container turns.
	protected int GetTurnChipLength(Container container)
	{
		int length = 0;
		Chip.TYPE reverseType = Chip.GetReverseType(GetChipType());
		foreach (Container.DIRECTION direction in Container.GetDirectionList())
		{
			int count = 0;
			Container nextContainer = container.GetNextContainer(direction);
			while (nextContainer != null && nextContainer.EqualsChipType(reverseType))
			{
				count++;
				nextContainer = nextContainer.GetNextContainer(direction);
			}
			// A run counts only when one of its own chips closes it, not the edge or an empty
			// square: two opposing chips and then an own chip add 2.
			if (nextContainer != null && nextContainer.EqualsChipType(GetChipType()))
			{
				length += count;
			}
		}
		return length;
	}
}
