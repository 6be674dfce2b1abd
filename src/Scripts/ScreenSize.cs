/*
 * Asks for a full-screen resolution through one shared instance.
 */
using UnityEngine;

public class ScreenSize
{
	public static readonly ScreenSize Instance = new ScreenSize();

	public void SetResolution(int width, int height)
	{
		Screen.SetResolution(width, height, true);
	}
}
