/*
 * Sorts one file or folder from a source directory by kind and moves it into a target folder,
 * renaming it on the way. A file's kind comes from its extension. ParseName then splits its name
 * into a shared baseName and a per-item individualName. Cube faces "name1.jpg" to "name6.jpg"
 * split that way only when all six faces are in the square-image set, and "name@part" audio or
 * video files split at the last "@". MoveToTargetFolder later joins targetFolder and
 * individualName under sourceDirectory and moves the item there, so it relies on the constructor
 * having set both names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class Mapping
{
	public enum ItemType
	{
		Directory,
		Image,
		Audio,
		Video,
		Other
	}

	private string sourceName;

	private string sourceDirectory;

	private string individualName;

	private string targetFolder;

	private string targetPath;

	/// <summary>
	/// Group 1 is the prefix and group 2 the face digit, matched without regard to case;
	/// "Room3.PNG" gives "Room" and "3", because the greedy prefix leaves only the last digit
	/// before the extension.
	/// </summary>
	private static readonly Regex sCubePicReg = new Regex("(.*)([1-6])\\.((jpg)|(jpeg)|(png))", RegexOptions.IgnoreCase);

	private static readonly Regex sAudioReg = new Regex("(.*)\\@([^@]*)\\.((mp3)|(wav))", RegexOptions.IgnoreCase);

	private static readonly Regex sVideoReg = new Regex("(.*)\\@([^@]*)\\.((mov)|(wmv)|(mp4))", RegexOptions.IgnoreCase);

	private static readonly string[] imageExtensions = new string[3] { ".jpg", ".jpeg", ".png" };

	private static readonly string[] audioExtensions = new string[2] { ".wav", ".mp3" };

	private static readonly string[] videoExtensions = new string[3] { ".mov", ".wmv", ".mp4" };

	public ItemType type { get; private set; }

	public string baseName { get; private set; }

	/// <summary>
	/// The kind is tested as audio first, then image, then video, and anything else stays Other
	/// with its full file name as individualName.
	/// </summary>
	public Mapping(FileInfo fileInfo, string sourceDirectory, FileInfo[] fileInfos, HashSet<string> squareImageFilenames)
	{
		sourceName = fileInfo.Name;
		this.sourceDirectory = sourceDirectory;
		type = ItemType.Other;
		if (IsAudioFilename(fileInfo.Name))
		{
			type = ItemType.Audio;
		}
		else if (IsPictureFilename(fileInfo.Name))
		{
			type = ItemType.Image;
		}
		else if (IsVideoFilename(fileInfo.Name))
		{
			type = ItemType.Video;
		}
		ParseName(fileInfo.Name, type, fileInfos, squareImageFilenames);
	}

	public Mapping(DirectoryInfo dirInfo, string sourceDirectory)
	{
		sourceName = dirInfo.Name;
		this.sourceDirectory = sourceDirectory;
		type = ItemType.Directory;
		// A directory keeps its own name as both baseName and individualName, and ParseName is not
		// run for it.
		baseName = (individualName = sourceName);
	}

	private bool HasCubeImage(string baseNameWithNumber, HashSet<string> squareImageFilenames)
	{
		// The set is looked up with the lowercased base name plus digit and no extension, so it
		// must hold lowercase names like "room1".
		return squareImageFilenames.Contains(baseNameWithNumber.ToLower());
	}

	private bool HasCubeImagesForBasename(string basename, FileInfo[] fileInfos, HashSet<string> squareImageFilenames)
	{
		// Faces 1 to 6 must all be present; the loop returns false at the first missing one.
		for (int i = 1; i <= 6; i++)
		{
			string baseNameWithNumber = basename + i;
			if (!HasCubeImage(baseNameWithNumber, squareImageFilenames))
			{
				return false;
			}
		}
		return true;
	}

	private bool IsAudioFilename(string filename)
	{
		string extension = Path.GetExtension(filename).ToLower();
		return Array.IndexOf(audioExtensions, extension) > -1;
	}

	public static bool IsPictureFilename(string filename)
	{
		string extension = Path.GetExtension(filename).ToLower();
		return Array.IndexOf(imageExtensions, extension) > -1;
	}

	public static bool IsQuadraticImage(FileInfo fileInfo)
	{
		// LoadImage resizes the 1x1 placeholder to the decoded size, so width and height
		// afterwards are the image's own; the texture is destroyed right away to release it.
		Texture2D texture2D = new Texture2D(1, 1);
		ImageConversion.LoadImage(texture2D, File.ReadAllBytes(fileInfo.FullName));
		bool result = texture2D.width == texture2D.height;
		UnityEngine.Object.DestroyImmediate(texture2D);
		return result;
	}

	private bool IsVideoFilename(string filename)
	{
		string extension = Path.GetExtension(filename).ToLower();
		return Array.IndexOf(videoExtensions, extension) > -1;
	}

	private void MoveFileToTargetPath()
	{
		string sourceFileName = Path.Combine(sourceDirectory, sourceName);
		// targetPath is relative to sourceDirectory, so target and source share the same root.
		string targetFullPath = Path.Combine(sourceDirectory, targetPath);
		// An existing file at the target is deleted first, because File.Move throws when the
		// destination already exists.
		if (File.Exists(targetFullPath))
		{
			Debug.LogWarning(targetPath + " ist bereits vorhanden. Wird überschrieben.");
			File.Delete(targetFullPath);
		}
		try
		{
			Debug.Log(sourceName + "  ->  " + targetPath);
			File.Move(sourceFileName, targetFullPath);
		}
		catch (Exception ex)
		{
			Debug.LogError("Fehler beim Verschieben der Datei: " + ex);
			throw ex;
		}
	}

	public void MoveToTargetFolder(string targetFolder)
	{
		this.targetFolder = targetFolder;
		if (type == ItemType.Directory)
		{
			// The directory's files and subfolders are moved one level into the target folder,
			// which must already exist; the emptied source folder can then be removed with a
			// non-recursive delete.
			string targetDir = Path.Combine(sourceDirectory, targetFolder);
			string path = Path.Combine(sourceDirectory, sourceName);
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			FileInfo[] files = directoryInfo.GetFiles();
			foreach (FileInfo fileInfo in files)
			{
				string destFileName = Path.Combine(targetDir, fileInfo.Name);
				Debug.Log(fileInfo.FullName + "  ->  " + destFileName);
				fileInfo.MoveTo(destFileName);
			}
			DirectoryInfo[] directories = directoryInfo.GetDirectories();
			foreach (DirectoryInfo subDirectory in directories)
			{
				string destDirName = Path.Combine(targetDir, subDirectory.Name);
				Debug.Log(subDirectory.FullName + "  ->  " + destDirName);
				Directory.Move(subDirectory.FullName, destDirName);
			}
			Directory.Delete(path);
		}
		else if (type == ItemType.Video)
		{
			bool hasIndividualName = !sourceName.Equals(individualName, StringComparison.OrdinalIgnoreCase);
			if (hasIndividualName)
			{
				targetFolder = Path.Combine(targetFolder, Path.GetFileNameWithoutExtension(individualName));
				string videoFolder = Path.Combine(sourceDirectory, targetFolder);
				if (Directory.Exists(videoFolder))
				{
					Debug.Log(videoFolder + " existiert bereits. Wird gelöscht.");
					// An existing folder of that name is deleted with all its contents, so earlier
					// files in it are lost.
					Directory.Delete(videoFolder, recursive: true);
				}
				Directory.CreateDirectory(videoFolder);
			}
			targetPath = Path.Combine(targetFolder, individualName);
			MoveFileToTargetPath();
		}
		else
		{
			targetPath = Path.Combine(targetFolder, individualName);
			MoveFileToTargetPath();
		}
	}

	private void ParseName(string fileName, ItemType type, FileInfo[] fileInfos, HashSet<string> squareImageFilenames)
	{
		// Defaults are the full file name and its extension-less form; they are kept whenever no
		// pattern applies.
		baseName = Path.GetFileNameWithoutExtension(fileName);
		individualName = fileName;
		if (type == ItemType.Image)
		{
			Match match = sCubePicReg.Match(fileName);
			if (match.Success)
			{
				string cubeBaseName = match.Groups[1].ToString();
				bool hasAllCubeFaces = HasCubeImagesForBasename(cubeBaseName, fileInfos, squareImageFilenames);
				// Names containing "stereo" in any case keep their full name even when all six
				// faces exist.
				if (hasAllCubeFaces && !cubeBaseName.ToLower().Contains("stereo"))
				{
					baseName = cubeBaseName;
					individualName = match.Groups[2] + Path.GetExtension(fileName);
				}
			}
		}
		else if (type == ItemType.Audio)
		{
			Match audioMatch = sAudioReg.Match(fileName);
			if (audioMatch.Success)
			{
				baseName = audioMatch.Groups[1].ToString();
				individualName = audioMatch.Groups[2] + Path.GetExtension(fileName);
			}
		}
		else if (type == ItemType.Video)
		{
			Match videoMatch = sVideoReg.Match(fileName);
			if (videoMatch.Success)
			{
				baseName = videoMatch.Groups[1].ToString();
				individualName = videoMatch.Groups[2] + Path.GetExtension(fileName);
			}
		}
	}
}
