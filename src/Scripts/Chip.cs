/*
 * Holds a chip's colour and maps between colours: GetReverseType gives the other one, and
 * getChipTypeByInt casts 0 to WHITE and 1 to BLACK.
 */
using UnityEngine;

public class Chip : MonoBehaviour
{
	public enum TYPE
	{
		WHITE = 0,
		BLACK = 1,
	}

	TYPE type = TYPE.WHITE;

	public void ChangeType(TYPE type)
	{
		this.type = type;
	}

	public TYPE GetChipType()
	{
		return type;
	}

	public bool EqualsChipType(TYPE type)
	{
		return this.type == type;
	}

	public static TYPE GetReverseType(TYPE type)
	{
		return type == TYPE.BLACK ? TYPE.WHITE : TYPE.BLACK;
	}

	public static TYPE getChipTypeByInt(int value)
	{
		return (TYPE)value;
	}
}
