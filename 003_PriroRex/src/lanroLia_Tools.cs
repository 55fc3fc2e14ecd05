/*
 * Static helpers for parsing ids and colours, converting degrees and spherical coordinates, and
 * checking for ASCII.
 */
using System.Drawing;
using UnityEngine;
using Color = UnityEngine.Color;

public class lanroLia_Tools
{
	public static int getIdPart(string id, bool firstPart)
	{
		Debug.Log("Parsing id:" + id);
		// For "12_7", true gives 12 and false gives 7. A part that is not an integer makes
		// int.Parse throw.
		return int.Parse(id.Split('_')[firstPart ? 0 : 1]);
	}

	public static float Deg2Rad(float angle)
	{
		return (float)System.Math.PI / 180f * angle;
	}

	public static void SphericalToCartesian(float radius, float pan, float tilt, out Vector3 outCart)
	{
		tilt = Deg2Rad(tilt);
		pan = Deg2Rad(pan);
		// Tilt is elevation above the horizontal and pan turns around the Y axis: radius 1, pan
		// 90, tilt 0 gives about (0, 0, 1).
		float horizontalRadius = radius * Mathf.Cos(tilt);
		outCart.x = horizontalRadius * Mathf.Cos(pan);
		outCart.y = radius * Mathf.Sin(tilt);
		outCart.z = horizontalRadius * Mathf.Sin(pan);
	}

	public static bool checkIfASCII(string inputString)
	{
		foreach (char c in inputString.ToCharArray())
		{
			// Any character above 127 makes the string non-ASCII; an empty string counts as ASCII.
			if (c > '\u007f')
			{
				return false;
			}
		}
		return true;
	}

	public static Color GetColorFromString(string color)
	{
		// "255,128,0" gives (1, 0.5, 0). Any string without a comma is looked up as a colour name,
		// and alpha is always 1.
		if (color.Contains(","))
		{
			string[] rgbParts = color.Split(',');
			return new Color(float.Parse(rgbParts[0]) / 255f, float.Parse(rgbParts[1]) / 255f, float.Parse(rgbParts[2]) / 255f);
		}
		System.Drawing.Color namedColor = System.Drawing.Color.FromName(color);
		return new Color((float)(int)namedColor.R / 255f, (float)(int)namedColor.G / 255f, (float)(int)namedColor.B / 255f);
	}
}
