/*
 * The board builds the 8x8 grid of Container squares in Awake and links each square to its
 * neighbours. It provides the board operations the rule controller calls: placing a chip or
 * passing, listing the legal squares for a colour, flipping the lines a move closes, counting
 * chips and deciding when the game is over. Touches on any square are passed on through one
 * board-level event. Hint chips are kept apart from placed chips, and both are returned to
 * ChipObjectPool when cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardController : MonoBehaviour
{
	public const int BOARD_SIZE = 8;

	public delegate void CheckPutChipCallback();

	/// <summary>
	/// The empty default handler means the event can be raised even with no subscriber.
	/// </summary>
	public event Container.TouchUpContainerHandler TouchUpContainerDelegate = delegate(Container container, Vector3 touchPosition)
	{
	};

	/// <summary>
	/// Indexed [x, y]. Square (x, y) sits at local position (x, 0, -y), so y grows towards -z.
	/// </summary>
	Container[,] containerList = null;

	/// <summary>
	/// Hint chips are kept here because they are children of squares without being put on them, so
	/// removeAllChip would not find them.
	/// </summary>
	List<Chip> hintChipList = new List<Chip>();

	// Makes the 8x8 board of containers, each knowing its eight neighbours.
	void Awake()
	{
		containerList = new Container[BOARD_SIZE, BOARD_SIZE];
		for (int x = 0; x < BOARD_SIZE; x++)
		{
			for (int y = 0; y < BOARD_SIZE; y++)
			{
				GameObject containerObject = new GameObject(string.Format("Container{0}{1}", x, y));
				containerObject.transform.parent = transform;
				containerObject.transform.localPosition = new Vector3(x, 0f, -y);
				containerObject.AddComponent<BoxCollider>();
				Container container = containerObject.AddComponent<Container>();
				container.SetBoardPosition(x, y);
				container.TouchUpContainerDelegate += TouchUpContainer;
				containerList[x, y] = container;
			}
		}
		foreach (Container container in containerList)
		{
			// The array is indexed by (int)direction, which assumes the DIRECTION values run from
			// 0 through the length of GetDirectionList. On edges GetContainer gives null:
			// Container00 has null for every direction with a negative offset.
			Container[] proximity = new Container[Container.GetDirectionList().Length];
			foreach (Container.DIRECTION direction in Container.GetDirectionList())
			{
				int[] position = Container.GetDirectionPositon(direction);
				proximity[(int)direction] = GetContainer(container.GetBoardPositionX() + position[0], container.GetBoardPositionY() + position[1]);
			}
			container.SetProximity(proximity);
		}
	}

	void TouchUpContainer(Container container, Vector3 touchPosition)
	{
		TouchUpContainerDelegate(container, touchPosition);
	}

	Container GetContainer(int x, int y)
	{
		if (x < 0 || y < 0 || x >= BOARD_SIZE || y >= BOARD_SIZE)
		{
			return null;
		}
		return containerList[x, y];
	}

	public void put(int x, int y, Chip chip)
	{
		// Here x and y must be 0 to 7; this overload does no bounds check.
		put(containerList[x, y], chip);
	}

	// A null container is a pass: the chip goes back to the pool.
	public void put(Container container, Chip chip)
	{
		if (container == null)
		{
			ChipObjectPool.GetInstance().returnObject(chip.gameObject);
		}
		else
		{
			container.put(chip);
		}
	}

	public List<Container> GetChipHint(Chip.TYPE chipType)
	{
		List<Container> hintList = new List<Container>();
		// Iteration over the 2D array runs x outer and y inner, so hints come in that order. Each
		// square holding the colour asks every direction for the empty square that would close a
		// line, and duplicates are dropped.
		foreach (Container container in containerList)
		{
			if (container.EqualsChipType(chipType))
			{
				foreach (Container.DIRECTION direction in Container.GetDirectionList())
				{
					Container hintContainer = container.GetCheckPutHintChip(direction);
					if (hintContainer != null && !hintList.Contains(hintContainer))
					{
						hintList.Add(hintContainer);
					}
				}
			}
		}
		return hintList;
	}

	// Shows the chip on the square without putting it there.
	public void AddHint(Chip chip, int x, int y)
	{
		chip.transform.parent = containerList[x, y].transform;
		// The hint floats 3 units above the square. Because it becomes the square's child,
		// Scene.Square reads it as "+".
		chip.transform.localPosition = new Vector3(0f, 3f, 0f);
		hintChipList.Add(chip);
	}

	public void removeAllHint()
	{
		foreach (Chip chip in hintChipList)
		{
			ChipObjectPool.GetInstance().returnObject(chip.gameObject);
		}
		hintChipList.Clear();
	}

	public void removeAllChip()
	{
		foreach (Container container in containerList)
		{
			// RemoveChip gives back null for an empty square.
			Chip chip = container.RemoveChip();
			if (chip != null)
			{
				ChipObjectPool.GetInstance().returnObject(chip.gameObject);
			}
		}
	}

	public int GetBoardChipTypeLength(Chip.TYPE chipType)
	{
		int length = 0;
		foreach (Container container in containerList)
		{
			if (container.EqualsChipType(chipType))
			{
				length++;
			}
		}
		return length;
	}

	// Turns every line that the chip put on x, y closes.
	public void CheckPutChipInBoard(int x, int y, CheckPutChipCallback callback)
	{
		// The chip must already be on (x, y), since its colour drives the flips. GetTrackedChip
		// returns null for a direction that closes no line, and the callback runs after all
		// directions are turned.
		Container container = containerList[x, y];
		foreach (Container.DIRECTION direction in Container.GetDirectionList())
		{
			List<Chip> trackedChip = container.GetTrackedChip(direction);
			if (trackedChip != null)
			{
				foreach (Chip chip in trackedChip)
				{
					chip.ChangeType(container.GetChip().GetChipType());
				}
			}
		}
		callback();
	}

	// Finished when no square is empty, or when neither colour has a move.
	public bool GetCheckGameFinish()
	{
		// For example, 30 white plus 34 black equals 64, so the board is full.
		bool full = GetBoardChipTypeLength(Chip.TYPE.WHITE) + GetBoardChipTypeLength(Chip.TYPE.BLACK) == BOARD_SIZE * BOARD_SIZE;
		return full || (GetChipHint(Chip.TYPE.WHITE).Count == 0 && GetChipHint(Chip.TYPE.BLACK).Count == 0);
	}
}
