/*
 * Converts between colours and hex strings: colorToHex writes uppercase RRGGBB without alpha, and
 * hexToColor reads RRGGBB or RRGGBBAA, with or without a 0x or # prefix.
 */
using UnityEngine;
using System.Globalization;

public class ColorUtil{
	
	public static string colorToHex(Color32 color)
	{
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		return hex;
	}
	
	public static Color hexToColor(string hex)
	{
		hex = hex.Replace ("0x", "");
		hex = hex.Replace ("#", "");
		byte a = 255;
		byte r = byte.Parse(hex.Substring(0,2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), NumberStyles.HexNumber);
		// Only an 8-digit string carries alpha; "#FF8000" gives 255, 128, 0 with alpha 255.
		if (hex.Length == 8) {
			a = byte.Parse(hex.Substring(6,2), NumberStyles.HexNumber);
		}
		return new Color32(r, g, b, a);
	}
}
