/*
 * One board cell that holds at most one Chip and links to up to eight neighboring cells through
 * the array given to SetProximity, indexed by DIRECTION ordinal. Most queries recurse from cell to
 * cell along one direction. They stop at the board edge, which is a null neighbor, or at an empty
 * cell, and this is how runs of same-type chips, enclosed lines and hint cells are found. A tap
 * that ends on an empty cell is reported through TouchUpContainerDelegate, while put and
 * RemoveChip change which chip the cell holds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Container : TouchInput.TouchView
{

    /// <summary>
    /// Null means the cell is empty; IsHaveChip and every chip query test this field.
    /// </summary>
    private Chip chip;
    private int boardPositionX;
    private int boardPositionY;
    /// <summary>
    /// Eight entries in DIRECTION order, where a null entry marks the board edge. It must be set
    /// through SetProximity before any direction query, since those index it directly.
    /// </summary>
    private Container[] proximityContainer;


    /// <summary>
    /// The ordinals run clockwise from TOP, so opposite directions are always four apart.
    /// GetReverseDirection and the proximity array both rely on this order.
    /// </summary>
    public enum DIRECTION
    {
        TOP = 0,
        TOP_RIEGHT = 1,
        RIEGHT = 2,
        RIEGHT_BOTTOM = 3,
        BOTTOM = 4,
        BOTTOM_LEFT = 5,
        LEFT = 6,
        LEFT_TOP = 7,
    }
 

    public delegate void TouchUpContainerHandler(Container container, Vector3 touchPosition);
    /// <summary>
    /// Starts with an empty handler so TouchUp can invoke it with no subscribers and no null check.
    /// </summary>
    public event TouchUpContainerHandler TouchUpContainerDelegate = delegate(Container container, Vector3 touchPosition)
    {
    };

    // Use this for initialization
    void Start()
    {

    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Returns false for an empty cell even when the neighbor holds a chip.
    /// </summary>
    public bool HasNextChip(DIRECTION direction)
    {
        bool result = false;

        if (this.IsHaveChip())
        {
            result = this.HasNextChipInContainer(direction);
        }
        return result;
    }

    private bool HasNextChipInContainer(DIRECTION direction)
    {
        Container nextContainer = proximityContainer[(int)direction];
        return (nextContainer != null && nextContainer.IsHaveChip());
    }

    public Container GetNextContainer(DIRECTION direction)
    {
        return proximityContainer[(int)direction];
    }

    public Chip GetNextChip(DIRECTION direction)
    {
        Chip resultChip = null;
        Container nextContainer = this.GetNextContainer(direction);
        if (nextContainer != null && nextContainer.IsHaveChip())
        {
            resultChip = nextContainer.GetChip();
        }
        return resultChip;
    }

    public Chip.TYPE? GetChipType()
    {
        Chip.TYPE? type = null;
        if (IsHaveChip())
        {
            type = GetChip().GetChipType();
        }
        return type;
    }

    public Chip GetChip()
    {
        return chip;
    }
    public bool EqualsChipType(Chip checkChip)
    {
        bool result = false;
        if (checkChip != null)
        {
            result = this.EqualsChipType(checkChip.GetChipType());
        }
        return result;
    }

    public bool EqualsChipType(Chip.TYPE chipType)
    {
        bool result = false;
        if (IsHaveChip())
        {
            result = chip.EqualsChipType(chipType);
        }
        return result;
    }

    /// <summary>
    /// Returns the chips this cell's chip encloses in one direction, or null when there are none.
    /// The neighbor must hold a chip of another type, and a chip of this cell's type must appear
    /// further along before any empty cell or edge. For example, with this cell BLACK followed by
    /// WHITE, WHITE, BLACK, the result is the two WHITE chips, ordered outward from the neighbor.
    /// </summary>
    public List<Chip> GetTrackedChip(DIRECTION direction)
    {
        List<Chip> result = null;

        Container nextContainer = GetNextContainer(direction);
        if (IsHaveChip() && nextContainer != null && nextContainer.IsHaveChip())
        {
            Chip nextChip = GetNextChip(direction);
            if (nextChip != null && !this.EqualsChipType(nextChip) && this.HasMatchChipType(direction, chip.GetChipType()))
            {
                result = nextContainer.GetMatchChip(direction);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the empty cell just past the unbroken run that starts at the neighbor, or null. It
    /// returns null when the neighbor is empty or matches this cell's chip, or when the run ends at
    /// a chip or the edge. With this cell BLACK and WHITE, WHITE, empty beyond it, the empty cell
    /// is returned. If this cell is empty, EqualsChipType(null) is false, so any occupied neighbor
    /// passes the first test.
    /// </summary>
    public Container GetCheckPutHintChip(DIRECTION direction)
    {
        Container nextContainer = GetNextContainer(direction);
        if (nextContainer != null && nextContainer.IsHaveChip() && !nextContainer.EqualsChipType(this.GetChip()))
        {
            Container lastMatchContainer = nextContainer.GetLastMatchChipContainer(direction, nextContainer.GetChip().GetChipType());
            // Uses Unity's object-to-bool conversion, which is false for null and for a destroyed
            // Container.
            if (lastMatchContainer)
            {
                Container hintContainer = lastMatchContainer.GetNextContainer(direction);
                if(hintContainer && !hintContainer.IsHaveChip())
                {
                    return hintContainer;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Recurses while the next cell holds chipType and returns the furthest such cell. When the
    /// very next cell does not match, this cell itself is returned, whether or not it holds
    /// chipType.
    /// </summary>
    public Container GetLastMatchChipContainer(DIRECTION direction, Chip.TYPE chipType)
    {
        Container result = null;
        Container nextContainer = GetNextContainer(direction);
        if (nextContainer != null && nextContainer.EqualsChipType(chipType))
        {
            result = nextContainer.GetLastMatchChipContainer(direction, chipType);
        }
        else
        {
            result = this;
        }
        return result;
    }
    /// <summary>
    /// True when a chipType chip appears along the direction with only occupied cells before it; an
    /// empty cell or the edge ends the search with false. This cell's own chip is never checked.
    /// </summary>
    public bool HasMatchChipType(DIRECTION direction, Chip.TYPE chipType)
    {
        bool result = false;
        Container nextContainer = GetNextContainer(direction);
        if (nextContainer != null && nextContainer.IsHaveChip())
        {
            if (nextContainer.EqualsChipType(chipType))
            {
                result = true;
            }
            else
            {
                result = nextContainer.HasMatchChipType(direction, chipType);
            }
        }
        return result;
    }

    /// <summary>
    /// True when an empty cell exists anywhere along the direction before the edge; occupied cells
    /// of any type are stepped over.
    /// </summary>
    public bool HasSpace(DIRECTION direction)
    {
        Container nextContainer = GetNextContainer(direction);
        bool result = false;
        if (nextContainer != null)
        {
            if (!nextContainer.IsHaveChip())
            {
                result = true;
            }
            else
            {
                result = nextContainer.HasSpace(direction);
            }
        }
        return result;
    }

    /// <summary>
    /// Collects this cell's chip plus the unbroken run of same-type chips beyond it. Each call
    /// builds the tail first, and then Insert(0) puts the current chip in front, so the list is
    /// ordered outward from this cell. A run of three same-type chips yields three entries.
    /// </summary>
    public List<Chip> GetMatchChip(DIRECTION direction)
    {
        Container nextContainer = GetNextContainer(direction);
        List<Chip> chipList = null;
        if (nextContainer != null && nextContainer.IsHaveChip() && nextContainer.EqualsChipType(chip))
        {
            chipList = nextContainer.GetMatchChip(direction);
        }
        else
        {
            chipList = new List<Chip>();
        }
        chipList.Insert(0, this.GetChip());
        return chipList;
    }

    /// <summary>
    /// Takes the chip without checking for one already held, reparents it under this cell and lifts
    /// it three units along local Y.
    /// </summary>
    public void put(Chip chip)
    {
        this.chip = chip;
        this.chip.gameObject.transform.parent = this.transform;
        this.chip.gameObject.transform.localPosition = new Vector3(0f, 3f, 0f);
    }

    protected override void TouchDown(Vector3 touchPosition)
    {
        base.TouchDown(touchPosition);
    }

    protected override void TouchUp(Vector3 touchPosition)
    {
        base.TouchUp(touchPosition);
        // Only an empty cell raises the event, so taps on occupied cells go no further than the
        // base handler.
        if (chip == null)
        {
            TouchUpContainerDelegate(this, touchPosition);
        }
    }

    public bool IsHaveChip()
    {
        return chip != null;
    }

    public void SetProximity(Container[] container)
    {
        proximityContainer = container;
    }


    public void SetBoardPosition(int boardPositionX, int boardPositionY)
    {
        this.boardPositionX = boardPositionX;
        this.boardPositionY = boardPositionY;
    }
    public int GetBoardPositionX()
    {
        return boardPositionX;
    }
    public int GetBoardPositionY()
    {
        return boardPositionY;
    }

    /// <summary>
    /// Returns the column and row step for a direction, with rows growing downward: TOP is {0, -1}
    /// and RIEGHT_BOTTOM is {1, 1}.
    /// </summary>
    public static int[] GetDirectionPositon(DIRECTION direction)
    {
        int[] result = null;
        switch (direction)
        {
            case DIRECTION.TOP:
                result = new int[2] { 0, -1 };
                break;
            case DIRECTION.RIEGHT:
                result = new int[2] { 1, 0 };
                break;
            case DIRECTION.BOTTOM:
                result = new int[2] { 0, 1 };
                break;
            case DIRECTION.LEFT:
                result = new int[2] { -1, 0 };
                break;
            case DIRECTION.TOP_RIEGHT:
                result = new int[2] { 1, -1 };
                break;
            case DIRECTION.RIEGHT_BOTTOM:
                result = new int[2] { 1, 1 };
                break;
            case DIRECTION.BOTTOM_LEFT:
                result = new int[2] { -1, 1 };
                break;
            case DIRECTION.LEFT_TOP:
                result = new int[2] { -1, -1 };
                break;
        }
        return result;
    }

    /// <summary>
    /// Adds half the direction count and wraps around. With eight directions, TOP_RIEGHT (1) maps
    /// to (1 + 4) % 8 = 5, which is BOTTOM_LEFT, and LEFT (6) maps to 10 % 8 = 2, which is RIEGHT.
    /// </summary>
    public DIRECTION GetReverseDirection(DIRECTION dire)
    {
        DIRECTION[] directionList = GetDirectionList();
        int middle = directionList.Length / 2;
        int direValue = (int)dire;
        int reverseDire = (direValue + middle) % directionList.Length;
        return directionList[reverseDire];
    }

    /// <summary>
    /// Builds a new array on each call, in ordinal order, so callers may change it and can index it
    /// by enum value.
    /// </summary>
    public static DIRECTION[] GetDirectionList()
    {
        return new DIRECTION[]{
                                DIRECTION.TOP,
                                DIRECTION.TOP_RIEGHT,
                                DIRECTION.RIEGHT,
                                DIRECTION.RIEGHT_BOTTOM, 
                                DIRECTION.BOTTOM,
                                DIRECTION.BOTTOM_LEFT, 
                                DIRECTION.LEFT,
                                DIRECTION.LEFT_TOP
        };
    }

    /// <summary>
    /// Clears the cell and hands back the chip it held, or null if it was empty; the chip's
    /// transform keeps its current parent.
    /// </summary>
    public Chip RemoveChip()
    {
        Chip targetRemoveChip = this.chip;
        this.chip = null;
        return targetRemoveChip;
    }
}
