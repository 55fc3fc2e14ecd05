/*
 * Moves the files and subfolders of a source folder into new numbered folders. Numbering starts
 * one above the highest number found in existing tour folders. Items are grouped by base name, and
 * each group gets a freshly created folder prefix+number that all its items are moved into. The
 * dictionaries are cleared on every call; targetFolderToBasename is public for reading afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.IO;
using System;

public class CreateFolders : MonoBehaviour
{
	public GUISkin[] skins;
	public Texture2D file;
	public Texture2D folder;
	public Texture2D back;
	public Texture2D drive;
	private string oldProcessedDirectory;
	/// <summary>
	/// This is never reset between calls, so a later call starts at least one above the previous
	/// start.
	/// </summary>
	int startIndex = 0;
	private readonly Dictionary<string, List<Mapping>> baseNameToMappings = new Dictionary<string, List<Mapping>>();
	private readonly Dictionary<string, string> baseNameToTargetFolder = new Dictionary<string, string>();
	public Dictionary<string, string> targetFolderToBasename = new Dictionary<string, string>();
	private Rect guiSize = new Rect(Screen.width * 0.125f, Screen.height * 0.05f, Screen.width * 0.75f, Screen.height * 0.1f);
	private string output = "none selected";
	private string prefix = "1_";

	// Use this for initialization
	void Start()
	{
	}

	void AddMapping(Mapping mapping)
	{

		// Items of type Other get no folder and are never moved.
		if (mapping.type == Mapping.ItemType.Other) return;

		if (!baseNameToMappings.ContainsKey(mapping.baseName))
		{
			baseNameToMappings[mapping.baseName] = new List<Mapping>();
		}

		baseNameToMappings[mapping.baseName].Add(mapping);
	}

	string CreateFolder(string targetFolder, string sourceDirectory)
	{

		string newDirectoryPath = Path.Combine(sourceDirectory, targetFolder);

		if (Directory.Exists(newDirectoryPath))
		{
			Debug.Log(newDirectoryPath + " exists. Deleting.");
			// The existing folder is removed with all its contents, so the returned path names an
			// empty directory.
			Directory.Delete(newDirectoryPath, true);
		}

		Directory.CreateDirectory(newDirectoryPath);

		return newDirectoryPath;
	}

	public void CreateFoldersStructure(string sourceDirectory)
	{
		string[] tourDirectory = Directory.GetDirectories(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath, "*_*");
		System.Text.RegularExpressions.Regex preparedTourFields = new System.Text.RegularExpressions.Regex(@"^([0-9])+_([0-9])+$");
		foreach (string imagePath in tourDirectory)
		{
			string imageDirectoryName = Path.GetFileName(imagePath);
			if (preparedTourFields.IsMatch(imageDirectoryName))
			{
				string volume = imageDirectoryName.Split('_')[1];

				int volumeNr = Int32.Parse(volume);
				if (startIndex < volumeNr)
				{
					startIndex = volumeNr;
				}
			}
		}

		// Example: existing folders 1_3 and 1_7 give 7, which becomes 8 here, so the groups get
		// 1_8, 1_9 and so on.
		startIndex++;
		Debug.Log("Starting with id:" + startIndex);

		oldProcessedDirectory = sourceDirectory;

		DirectoryInfo dir = new DirectoryInfo(sourceDirectory);

		HashSet<string> picturesWithFlatTile = new HashSet<string>();

		FileInfo[] info = Utils.GetFilesInNumericalOrder(dir);

		// Square pictures are collected in a first pass because each Mapping built below receives
		// the complete set.
		foreach (FileInfo f in info)
		{
			if (Mapping.IsPictureFilename(f.Name) && Mapping.IsQuadraticImage(f))
			{
				picturesWithFlatTile.Add(Path.GetFileNameWithoutExtension(f.Name).ToLower());
			}
		}

		baseNameToMappings.Clear();
		baseNameToTargetFolder.Clear();
		targetFolderToBasename.Clear();

		foreach (FileInfo f in info)
		{
			// These files are deleted from disk rather than mapped.
			if (f.Name.StartsWith("__") || f.Name.StartsWith(".") || f.Name.Equals("Thumbs.db", StringComparison.OrdinalIgnoreCase))
			{
				f.Delete();
			}
			else if (IsValidFile(f))
			{
				AddMapping(new Mapping(f, sourceDirectory, info, picturesWithFlatTile));
			}
		}

		foreach (DirectoryInfo f in dir.GetDirectories())
		{
			AddMapping(new Mapping(f, sourceDirectory));
		}

		int folderIndex = startIndex;
		foreach (KeyValuePair<string, List<Mapping>> kvp in baseNameToMappings)
		{
			string targetFolder = prefix + folderIndex;
			baseNameToTargetFolder[kvp.Key] = targetFolder;
			targetFolderToBasename[targetFolder] = parseFilenameToCleanName(kvp.Key);

			CreateFolder(targetFolder, sourceDirectory);

			foreach (Mapping m in kvp.Value)
			{
				m.MoveToTargetFolder(targetFolder);
			}
			folderIndex++;
		}
	}

	private string parseFilenameToCleanName(string filename)
	{
		if (filename.Contains("__"))
		{
			// Keeps the text after the first double underscore, so 07__Kitchen becomes Kitchen.
			filename = filename.Remove(0, filename.IndexOf("__") + 2);
		}
		return filename;
	}

	bool IsValidFile(FileInfo fileInfo)
	{
		// This is false only for names that start with a dot and are neither hidden nor system
		// files.
		return !(fileInfo.Name.StartsWith(".") && (fileInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && (fileInfo.Attributes & FileAttributes.System) != FileAttributes.System);
	}
}
