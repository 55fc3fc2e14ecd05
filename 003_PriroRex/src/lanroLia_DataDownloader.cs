/*
 * Downloads a default tour zip and settings.xml into DataFilePath with a raw HTTP/1.1 request over
 * a TCP socket, then unzips the tour. The steps run as a chain of callbacks: buttonDownload
 * fetches or skips the tour, HandleTourZip unzips it, CheckSettingsXMLDownload fetches or skips
 * the settings, and AllDownloadsFinished enables restart. Because each download starts from the
 * previous one's callback, downloadRunning only guards against overlapping button presses.
 */
using System.Text.RegularExpressions;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// This class handles the download of the default data package & settings xml.
/// </summary>
public class lanroLia_DataDownloader : MonoBehaviour {
	// The environment variable DATA_DOWNLOAD_HOST ("host" or "host:port") points the download at another server.
	static readonly string[] dataHost = (Environment.GetEnvironmentVariable("DATA_DOWNLOAD_HOST") ?? "www.mitetra.de").Split(':');
	private WWW downloadTour;
	private WWW downloadSettings;

	bool handeldTour, handeldSettings, downloadStarted, downloadRunning;

	public bool ForceDownload = true;

	public Text statusString;
	public string Status { set { statusString.text = value; } }

	public bool ReinitTrigger;

	public Button downloadButton, restartButton;

	private int currentFile = 0;

	/// <summary>
	/// Kilobytes per frame (x KB)
	/// </summary>
	int kiloBytesPerFrame = 128;


	/// <summary>
	/// The tour is skipped when the data folder already exists and ReinitTrigger is false. An
	/// existing zip is reused unless ForceDownload is set, which it is by default.
	/// </summary>
	public void buttonDownload() {
		downloadButton.interactable = false;
		if (ReinitTrigger || !Directory.Exists(lanroLia_SceneManager.DataFilePath + "/data")) {
			this.Status = ("Initialize Download of Default Tour.");
			if (ForceDownload || !File.Exists(lanroLia_SceneManager.DataFilePath + "/data.zip")) {

				StartCoroutine(this.StartDownload(dataHost[0], "/Tours/data.zip", lanroLia_SceneManager.DataFilePath + "/data.zip", HandleTourZip, kiloBytesPerFrame));
			}
			else {
				this.HandleTourZip();
			}

		}
		else {
			handeldTour = true;
			CheckSettingsXMLDownload();
		}
	}

	private void CheckSettingsXMLDownload() {
		if (ReinitTrigger || !File.Exists(lanroLia_SceneManager.DataFilePath + "/settings.xml")) {
			this.Status = "Initialize Download of Default settings.xml";
			// The settings file uses a 4 KB read buffer against 128 KB for the tour.
			StartCoroutine(this.StartDownload(dataHost[0], "/Tours/settings.xml", lanroLia_SceneManager.DataFilePath + "/settings.xml", this.HandleSettingsXml, 4));
		}
		else {
			handeldSettings = true;
			this.AllDownloadsFinished();
		}
	}

	public void buttonExit() {
		Application.Quit();
	}

	void Start() {
		this.Status = "Waiting for user input.";
	}

	void Update() {


	}

	void HandleTourZip() {
		this.Status = "Default Tour download finished. Unzipping.";
		string url = lanroLia_SceneManager.DataFilePath + "/data.zip";

		ZipUtil.Unzip(url, lanroLia_SceneManager.DataFilePath + "/data/");
		handeldTour = true;

		this.CheckSettingsXMLDownload();
	}

	void HandleSettingsXml() {
		this.Status = "Download of Settings.xml finished";
		handeldSettings = true;
		this.AllDownloadsFinished();
	}

	void AllDownloadsFinished() {
		this.Status = "Done.";
		restartButton.interactable = true;
	}

	/// <summary>
	/// Spaces in the path become %20. Connection: close makes the server end the stream after the
	/// body.
	/// </summary>
	IEnumerator StartDownload(string host, string uri, string path, System.Action methofAfterFinish, int kiloBytesPerFrame) {
		int n = 0;
		int read = 0;

		if (!this.downloadRunning) {
			this.downloadRunning = true;
			String query = "GET " + uri.Replace(" ", "%20") +
						 " HTTP/1.1\r\nHost: " + host +
						 "\r\nUser-Agent: undefined\r\nConnection: close\r\n\r\n";

			Debug.Log(query);

			Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
			client.Connect(host, dataHost.Length > 1 ? int.Parse(dataHost[1]) : 80);

			NetworkStream stream = new NetworkStream(client);
			Byte[] data = System.Text.Encoding.Default.GetBytes(query);
			stream.Write(data, 0, data.Length);

			BinaryReader bReader = new BinaryReader(stream, Encoding.Default);

			String response = String.Empty;
			String line;
			// Reads header lines one char at a time up to CR, skips the following LF, and stops at
			// the empty line that ends the headers.
			do {
				line = String.Empty;
				char c = '\0';
				while (true) {
					c = bReader.ReadChar();
					if (c == '\r') {


						break;
					}

					line += c;
				}

				c = bReader.ReadChar();

				response += line + "\r\n";
			} while (line.Length > 0);

			Debug.Log(response);

			Regex reContentLength = new Regex(@"(?<=Content-Length:\s)\d+", RegexOptions.IgnoreCase);
			// A response without Content-Length makes uint.Parse throw on the empty match.
			uint contentLength = uint.Parse(reContentLength.Match(response).Value);

			FileStream file = new FileStream(path, FileMode.Create);

			// Rounded to whole megabytes: 5,242,880 bytes gives 5.
			int filesizeinMB = Mathf.RoundToInt(contentLength / 1048576.0f);

			byte[] buffer = new byte[kiloBytesPerFrame * 1024];

			// Reads up to one buffer per frame. A socket that polls readable with nothing
			// available has been closed by the peer, which ends the download as failed and
			// re-enables the button without calling the callback.
			while (n < contentLength) {
				if (stream.DataAvailable) {
					read = stream.Read(buffer, 0, buffer.Length);
					n += read;
					file.Write(buffer, 0, read);
				}
				else if (client.Poll(0, SelectMode.SelectRead) && client.Available == 0) {
					file.Close();
					client.Close();
					this.downloadRunning = false;
					this.Status = "Download of " + uri + " failed.";
					downloadButton.interactable = true;
					yield break;
				}
				Debug.Log("Downloaded: " + n + " of " + contentLength + " bytes ...");

				// Rounded to two decimals: 524,288 of 1,048,576 bytes gives 50.
				float percentage = (float)Math.Round(n / (float)contentLength * 100.0f, 2);

				this.Status = "Downloading " + uri + " (" + filesizeinMB + "MB) - " + percentage + "%" + (percentage >= 100.0f ? " - Unzipping." : String.Empty);
				yield return null;
			}

			file.Flush();
			file.Close();

			client.Close();
			this.downloadRunning = false;

			// Reached only when Content-Length bytes have arrived, and the file is closed before
			// the next step runs.
			methofAfterFinish.Invoke();
		}
		else {
			Debug.LogError("DataDownloader: JUST ON DOWNLOAD AT TIME!");
		}
	}
}
