/*
 * Extends the hotspot record with a media path, an enabled-on-start flag that defaults to true,
 * and a list of 3D corner points that AddCorner builds one at a time from text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public class lanroLia_HotSpotInfoOverlaymedia : lanroLia_HotSpotInfo
{
	public string mediaPath;

	public bool enabledOnStart = true;

	public List<Vector3> corners = new List<Vector3>();

	public void AddCorner(string cornerString)
	{
		// The pattern matches optionally negative integers or decimals, so "(1.5, -2, 3)" yields
		// the three matches 1.5, -2 and 3; any other count, such as two or four numbers, is logged
		// and rejected.
		Regex regex = new Regex("(-?[0-9]+(\\.[0-9]+)?)");
		MatchCollection matchCollection = regex.Matches(cornerString);
		if (matchCollection.Count == 3)
		{
			// float.Parse uses the invariant culture, so "1.5" reads the same on every system.
			float x = float.Parse(matchCollection[0].Value, CultureInfo.InvariantCulture);
			float y = float.Parse(matchCollection[1].Value, CultureInfo.InvariantCulture);
			float z = float.Parse(matchCollection[2].Value, CultureInfo.InvariantCulture);
			Vector3 vector = new Vector3(x, y, z);
			corners.Add(vector);
		}
		else
		{
			Debug.LogError("Overlaymedia Corner Point is not valid: " + cornerString);
			throw new ArgumentException("Overlaymedia Corner Point is not valid: " + cornerString);
		}
	}
}
