/*
 * Sorts names in natural order so "img2" comes before "img10", and returns a directory's files in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

public static class Utils
{
	public static IEnumerable<string> CustomSort(this IEnumerable<string> list)
	{
		// Max throws on an empty sequence, so callers must pass at least one string;
		// GetFilesInNumericalOrder checks the count for this reason.
		int maxLen = list.Select((string s) => s.Length).Max();
		return list.Select((string s) => new
		{
			OrgStr = s,
			SortStr = Regex.Replace(s, "(\\d+)|(\\D+)", (Match m) => m.Value.PadLeft(maxLen, char.IsDigit(m.Value[0]) ? ' ' : '\uffff'))
		}).OrderBy(x => x.SortStr).Select(x => x.OrgStr);
	}

	public static FileInfo[] GetFilesInNumericalOrder(DirectoryInfo dirInfo)
	{
		Dictionary<string, FileInfo> filesByName = new Dictionary<string, FileInfo>();
		List<string> fileNames = new List<string>();
		foreach (FileInfo fileInfo in dirInfo.GetFiles())
		{
			filesByName[fileInfo.Name] = fileInfo;
			fileNames.Add(fileInfo.Name);
		}
		FileInfo[] sortedFiles = new FileInfo[fileNames.Count];
		if (fileNames.Count > 0)
		{
			int index = 0;
			foreach (string item in fileNames.CustomSort())
			{
				sortedFiles[index] = filesByName[item];
				index++;
			}
		}
		return sortedFiles;
	}
}
