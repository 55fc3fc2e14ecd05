/*
 * Downloads slideshow images from web directories into local folders. AddWebDirectory pairs each
 * web URL with a target folder under the data and tour paths. RunDownload or RunDownloadCoroutine
 * then starts RunThread, which fetches the directories one after another. For each directory,
 * FetchDirectory reads a '|'-separated file list, empties the local folder and fetches every
 * listed file in turn through FetchImage, which streams the file to disk. IsDone becomes true
 * after the last directory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using UnityEngine;

public class lanroLia_SlideshowDownloadingTool : MonoBehaviour
{
	private bool isDone;

	private Dictionary<string, string> directories;

	public bool IsDone => isDone;

	public void AddWebDirectory(string webDirectory, string target)
	{
		if (directories == null)
		{
			directories = new Dictionary<string, string>();
		}
		target = Path.Combine(Path.Combine(lanroLia_SceneManager.DataFilePath, lanroLia_SceneManager.DataTourPath), target);
		Debug.Log("Added: " + webDirectory + " -> " + target);
		// Adding the same web URL twice throws, because Dictionary.Add rejects duplicate keys.
		directories.Add(webDirectory, target);
	}

	public void RunDownload()
	{
		isDone = false;
		if (directories != null)
		{
			StartCoroutine("RunThread");
		}
		else
		{
			isDone = true;
		}
	}

	/// <summary>
	/// Returns the coroutine so a caller can yield on it. Returns null, with IsDone already true,
	/// when no directory was added.
	/// </summary>
	public Coroutine RunDownloadCoroutine()
	{
		isDone = false;
		if (directories != null)
		{
			return StartCoroutine("RunThread");
		}
		isDone = true;
		return null;
	}

	private IEnumerator RunThread()
	{
		isDone = false;
		foreach (string webUrl in directories.Keys)
		{
			yield return StartCoroutine(FetchDirectory(webUrl, directories[webUrl]));
		}
		isDone = true;
	}

	private IEnumerator FetchDirectory(string url, string target)
	{
		Debug.Log("SLIDESHOW FETCHING DIRECTORY: " + url);
		HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Get, null);
		request.Timeout = TimeSpan.FromSeconds(10.0);
		request.DisableCache = true;
		request.Send();
		yield return StartCoroutine(request);
		if (HTTPHelper.HasError(request))
		{
			HTTPHelper.LogHttpRequestError(request, showUserNotification: false);
			// On a failed listing the local folder is left as it was.
			yield break;
		}
		Debug.Log("HTTPS RESPONSE: " + request.Response.StatusCode);
		DirectoryInfo di = new DirectoryInfo(target);
		// The target folder must exist, or GetFiles throws. Old files are deleted here because
		// FetchImage appends to its file rather than overwriting it.
		FileInfo[] files = di.GetFiles();
		foreach (FileInfo file in files)
		{
			file.Delete();
		}
		string[] array = request.Response.DataAsText.Split('|');
		foreach (string file2 in array)
		{
			if (file2.Length > 0)
			{
				// Each name is appended to the directory URL as it is, so the directory URL must
				// end with a separator for the paths to form.
				yield return StartCoroutine(FetchImage(url + file2, target));
			}
		}
	}

	private IEnumerator FetchImage(string url, string target)
	{
		Debug.Log("SLIDESHOW IMAGE URL: " + url);
		string filepath = Path.Combine(target, Path.GetFileName(url));
		// Spaces are escaped only after the local path is taken, so the saved file keeps its
		// original name.
		url = url.Replace(" ", "%20");
		HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Get, delegate(HTTPRequest req, HTTPResponse resp)
		{
			List<byte[]> streamedFragments = resp.GetStreamedFragments();
			// The callback can run several times per request, once for each batch of streamed
			// fragments, so each batch is appended to the file.
			using (FileStream stream = new FileStream(filepath, FileMode.Append))
			{
				foreach (byte[] item in streamedFragments)
				{
					stream.Write(item, 0, item.Length);
				}
			}
			if (resp.IsStreamingFinished)
			{
				Debug.Log("Streaming Finished, Saved to:" + filepath);
			}
		});
		request.UseStreaming = true;
		// Fragments of 1 MiB.
		request.StreamFragmentSize = 1048576;
		request.DisableCache = true;
		request.Send();
		yield return StartCoroutine(request);
		if (HTTPHelper.HasError(request))
		{
			HTTPHelper.LogHttpRequestError(request, showUserNotification: false);
		}
	}

	public bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
	{
		try
		{
			FileStream stream = new FileStream(_FileName, FileMode.Create, FileAccess.Write);
			stream.Write(_ByteArray, 0, _ByteArray.Length);
			stream.Close();
			return true;
		}
		catch (Exception ex)
		{
			Debug.LogError("Exception caught in process: " + ex);
		}
		return false;
	}
}
