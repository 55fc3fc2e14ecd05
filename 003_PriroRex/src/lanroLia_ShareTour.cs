/*
 * Shares a locally edited tour by uploading it to a cloud server or handing it to a USB transfer,
 * and lists, inspects and deletes tours stored on that server. A cloud share first prepares a
 * resized preview image. It then downloads the server's files.xml size manifest and compares it
 * with the local tour folder. Only when sizes differ does it check iOS media limits and zip the
 * folder. After that it sends the zip, the manifest, media.xml, settings.xml and the preview,
 * either through an HTTP upload session or by plain FTP uploads guarded by a lock flag. The static
 * changedFiles and currentTourList hold the results of the last comparison and the last list
 * refresh.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using CielaSpike;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

public class lanroLia_ShareTour : MonoBehaviour {
	// The environment variables TOUR_SERVER_API and TOUR_SERVER_HTTP point the program at another server.
	public static readonly string TOUR_SERVER_API = System.Environment.GetEnvironmentVariable("TOUR_SERVER_API") ?? "https://www.tourcloud.example/api/";
	public static readonly string TOUR_SERVER_HTTP = System.Environment.GetEnvironmentVariable("TOUR_SERVER_HTTP") ?? "https://www.tourcloud.example";
	/// <summary>
	/// Result of the last DidFileSizesChange call: null when no manifest existed, empty when
	/// nothing changed, otherwise the changed relative paths.
	/// </summary>
	private static string[] changedFiles = new string[]{};

    /// <summary>
    /// Found in Awake; receives USB share requests from ShareTour.
    /// </summary>
    private lanroLia_ShareViaUSB shareViaUSB;

	public delegate void CloudTourListCallback(CloudTourInfo[] tourlist);

	/// <summary>
	/// One entry of the cloud tour list. It is built from either the HTTP service format or the
	/// legacy format, which carry different amounts of data.
	/// </summary>
	public class CloudTourInfo {
		public string Name {get; set;}
		public string Path {get; private set;}
		public bool IsIOSCompatible {get; private set;}
		public int TourVersion { get; private set; }
		public string PreviewImage { get; private set; }
		public bool IsOfflineTour { get; set; }
		public string Language { get; private set; }
		public bool IsTourViable { get; private set; }
		/// <summary>
		/// -1 when built by the legacy constructor, and -2 when the HTTP list gave no filesize
		/// attribute.
		/// </summary>
		public long FileSize { get; private set; }

		public CloudTourInfo(string name, string path, bool isViable, int tourVersion, bool ioscompatible, string previewImage, string language, long fileSize) {
			Name = name;
			Path = path;
			IsIOSCompatible = ioscompatible;
			TourVersion = tourVersion;
			PreviewImage = previewImage;
			IsTourViable = isViable;
			Language = language;
			FileSize = fileSize;
		}

		/// <summary>
		/// Parses the raw XML attribute strings. A value that is not a valid bool, int or long
		/// throws FormatException, and the whole list refresh stops.
		/// </summary>
		public CloudTourInfo(string name, string path, string isViable, string tourVersion, string ioscompatible, string previewImage, string language, string fileSize)
			: this(name, path, bool.Parse(isViable), int.Parse(tourVersion), bool.Parse(ioscompatible), previewImage, language, long.Parse(fileSize)) {}

		/// <summary>
		/// Legacy form: the name is the second '/' segment of the path, so "cust/MyTour" gives
		/// "MyTour". A path without a '/' throws IndexOutOfRangeException.
		/// </summary>
		public CloudTourInfo(string path, bool isViable, int tourVersion, string ioscompatible, string previewImage) {
			Name = path.Split('/')[1];
			Path = path;
			IsIOSCompatible = bool.Parse(ioscompatible);
			TourVersion = tourVersion;
			PreviewImage = previewImage;
			IsTourViable = isViable;
			Language = string.Empty;
			FileSize = -1;
		}
	}
	/// <summary>
	/// Set by the static RefreshTourInfosFromCloud; null after a failed refresh.
	/// </summary>
	private static CloudTourInfo[] currentTourList;
	/// <summary>
	/// Attached as the handler of the single "Ok" button on the iOS warning dialog.
	/// </summary>
	private UnityEngine.Events.UnityEvent iosNotCompatibleRequest;

	/// <summary>
	/// Updated by OnUploadProgress with the latest progress value from the upload session.
	/// </summary>
	public float sharedPercentageNumber = 0f;

	// ----------------- Singleton Behaviour
	
	public static lanroLia_ShareTour Instance { get; private set; }

	/// <summary>
	/// Selects between the cloud upload and the USB transfer variants in ShareTour; every non-cloud
	/// value is passed on to the USB share component unchanged.
	/// </summary>
	public enum shareType{
		cloud,
		usbAndroidCardboard,
		usbAndroidGearVR,
		usbIOS
	}

	/// <summary>
	/// Registers this component as Instance; a later Awake on another copy replaces it, and
	/// OnDestroy clears it.
	/// </summary>
	void Awake ()
	{
		lanroLia_ShareTour.Instance = this;
        shareViaUSB = FindObjectOfType<lanroLia_ShareViaUSB>();
        cpymngrinstance = FindObjectOfType<cpymngr>();
	}

	void OnDestroy ()
	{
		lanroLia_ShareTour.Instance = null;
	}

    cpymngr cpymngrinstance;
	
	// ----------------- Singleton Behaviour



#region Testing
	void Update() {
		// Backspace reloads the cloud tour list and Delete rewrites files.xml. The svFtp licence
		// value is expected as "server:username:password"; fewer than three ':' parts throws
		// IndexOutOfRangeException.
		if(Input.GetKeyDown(KeyCode.Backspace)) {
			// Refresh Tourlist
			string svftp = LicenseStore.Instance.GetString("svFtp", null);
			if(svftp != null) {
				var ftpdata = svftp.Split(':');
				var server = ftpdata[0];
				var username = ftpdata[1];
				var password = ftpdata[2];

				StartCoroutine(RefreshTourInfosFromCloud(username));
			}
		}

		if(Input.GetKeyDown(KeyCode.Delete)) {
			BuildFilesXML();
		}
	}
#endregion

#region ShareTour
	/// <summary>
	/// Only reports general internet reachability, not whether the tour server answers.
	/// </summary>
	public bool checkIfIcanConnectToTheList() {
	   return lanroLia_InternetConnectionCheck.HasInternetConnection();
	}

    /// <summary>
    /// Runs the deletion on a background thread; nothing happens when no svFtp value is stored.
    /// </summary>
    public void DeleteTour(string tourname) {
        string svftp = LicenseStore.Instance.GetString("svFtp", null);
        if (svftp != null)
        {
            var ftpdata = svftp.Split(':');
            var server = ftpdata[0];
            var username = ftpdata[1];
            var password = ftpdata[2];
            // An empty stored password is replaced by the lowercase hex MD5 of the decoded
            // SvPublicKey text. The 16 hash bytes give 32 hex characters.
            if (password == String.Empty)
            {
                string g_PrivateKey = Encoding.Default.GetString(Convert.FromBase64String(LicenseStore.Instance.GetString("SvPublicKey", String.Empty)));

                MD5 md5 = new MD5CryptoServiceProvider();
                StringBuilder sb = new StringBuilder();
                byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(g_PrivateKey));

                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                password = sb.ToString();
            }
            this.StartCoroutineAsync(DeleteFile(server, username, password, tourname));
        }
    }

	/// <summary>
	/// Checks run in a fixed order: device unlock for Android or iOS, a valid tour name, stored
	/// svFtp data. Each failure shows its own notification and stops.
	/// </summary>
	public void ShareTour(string tourname, shareType shareType = shareType.cloud) {
        if (cpymngr.Get(lanroLia_SceneManager.ST, lanroLia_Unlock.Android) || cpymngr.Get(lanroLia_SceneManager.ST, lanroLia_Unlock.iOS))
        {
            if (lanroLia_HelperMethods.IsValidTourName(tourname))
            {
                string svftp = LicenseStore.Instance.GetString("svFtp", null);
                if (svftp != null)
                {
                    var ftpdata = svftp.Split(':');
                    var server = ftpdata[0];
                    var username = ftpdata[1];
                    var password = ftpdata[2];
                    // Same password derivation as in DeleteTour.
                    if (password == String.Empty)
                    {
                        string g_PrivateKey = Encoding.Default.GetString(Convert.FromBase64String(LicenseStore.Instance.GetString("SvPublicKey", String.Empty)));

                        MD5 md5 = new MD5CryptoServiceProvider();
                        StringBuilder sb = new StringBuilder();
                        byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(g_PrivateKey));

                        for (int i = 0; i < hash.Length; i++)
                        {
                            sb.Append(hash[i].ToString("x2"));
                        }
                        password = sb.ToString();
                    }
                    if(shareType == shareType.cloud)
                    {
                        // The HTTP session path and the FTP path upload the same set of files, but
                        // only the FTP path writes lock and iOS flag files on the server.
                        if(lanroLia_XML.useHttpServices)
                        {
                            this.StartCoroutineAsync(TourSessionUpload(server, username, password, tourname, false));
                        } else
                        {
                            this.StartCoroutineAsync(AsyncTourUpload(server, username, password, tourname, false));
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.Log("Customer id: " + cpymngrinstance.cid);
                        // A USB transfer needs a non-empty customer id from cpymngr; otherwise the
                        // user is asked to enter the serial again.
                        if (cpymngrinstance.cid != null && cpymngrinstance.cid != string.Empty)
                        {
                            this.shareViaUSB.startTransfer(tourname, cpymngrinstance.cid, shareType);
                        }
                        else
                        {
                            lanroLia_Notification.Warning("Please reenter your serial.");
                        }
                    }
                }
                else
                {
                    lanroLia_Notification.Warning("License Issue (out of date).");
                }
            } else
            {
                lanroLia_Notification.Info("Tourname contains invalid charackters.");
            }
        }
        else
        {
            lanroLia_Notification.Info("Device is not unlocked.");
        }
	}

    /// <summary>
    /// Started by StartCoroutineAsync, so the coroutine starts off the main thread. It jumps to
    /// Unity before reading LicenseStore or cpymngr.
    /// </summary>
    private IEnumerator DeleteFile(string server, string username, string password, string tourName) {
        Debug.Log("Delete in  Process");

        yield return Ninja.JumpToUnity;
        // "-1" is sent as dbid when the licence store has none.
        string dbid = LicenseStore.Instance.GetString("dbid", "-1");
        string myDeviceId = cpymngrinstance.DeviceID;

        lanroLia_Working.ShowWorkingIcon("Deleting Tour from Server", false, false);
        if (lanroLia_XML.useHttpServices)
        {
            var createSessionRequest = lanroLia_TourUploadSession.CreateSessionRequest(username, password, tourName, myDeviceId);
            // The session call returns the session id as its body, or one of the two status
            // strings tested below.
            yield return StartCoroutine(createSessionRequest);

            if (HTTPHelper.HasError(createSessionRequest))
            {
                HTTPHelper.LogHttpRequestError(createSessionRequest, false);
                lanroLia_Working.WorkIsDone();
                // Every early exit hides the working icon, so the UI is not left in the busy
                // state.
                yield break;
            }

            var response = createSessionRequest.Response.DataAsText;

            if (response == "LOGIN_FAILED")
            {
                Debug.LogError("Login failed! (" + response + ")");
                lanroLia_Working.WorkIsDone();
                yield break;
            }
            else if (response == "NOTHING_DONE")
            {
                Debug.LogError("Internal Error!  (" + response + ")");
                lanroLia_Working.WorkIsDone();
                yield break;
            }

            string sessionID = response;

            Debug.Log("Session id is:" + sessionID);

            var url = TOUR_SERVER_API + "/session/deletetour";
            var request = HTTPHelper.GetDefaultHttpRequest(url, BestHTTP.HTTPMethods.Post, null);

            request.AddField("sessionId", sessionID);
            request.Send();
            yield return request;

            if (HTTPHelper.HasError(request))
            {
                HTTPHelper.LogHttpRequestError(request, false);
            }
            else
            {
                Debug.Log("Deleted Directory, Response: " + request.Response.DataAsText);
            }
        }
        else
        {
            // The FTP directory listing and deletion block, so they run on the background thread.
            yield return Ninja.JumpBack;
            lanroLia_FTPUploader.DeleteFTPDirectoryContents("/" + tourName + "/", server, username, password);

            yield return Ninja.JumpToUnity;
            // After the FTP contents are removed, the server is told through this plain http
            // endpoint to drop the directory record for this device and tour.
            var url = "http://" + server + "/Customers/DFTPDir.php";
            var request = HTTPHelper.GetDefaultHttpRequest(url, BestHTTP.HTTPMethods.Post, null);

            request.AddField("duid", myDeviceId);
            request.AddField("dbid", dbid);
            request.AddField("tourname", tourName);
            request.Send();
            yield return request;

            if (HTTPHelper.HasError(request))
            {
                HTTPHelper.LogHttpRequestError(request, false);
            }
            else
            {
                Debug.Log("Deleted Directory.");
            }
        }

        Debug.Log("Delete Tour Finished");


        yield return Ninja.JumpToUnity;
        lanroLia_Working.WorkIsDone();
    }

	/// <summary>
	/// HTTP variant of the share. Files are only queued here. StartTransfer sends them and reports
	/// through OnUploadProgress and OnUploadSessionFinished, which removes the local files.xml and
	/// hides the icon.
	/// </summary>
	private IEnumerator TourSessionUpload(string server, string username, string password, string tourName, bool forceDataFolderUpload)
	{
		var session = new lanroLia_TourUploadSession(this, username, password, tourName, OnUploadProgress, OnUploadSessionFinished);

		// Prepare Preview Image
		yield return Ninja.JumpToUnity;
		lanroLia_Working.ShowWorkingIcon("Preparing Tour Image for Transport", false, false);
		// Clears a data.zip left by an earlier run before a new one is built.
		DelteFilesFromPreviousUploads();
		string previewIamge = findLocationForPreviewImage();
		if(previewIamge != null) {
			var wwwTexture = new WWW("file://" + previewIamge);
			yield return wwwTexture;
			yield return Ninja.JumpToUnity;
			Texture2D tex = wwwTexture.texture;
			// The preview is rescaled to 1280x720 and encoded as JPEG quality 75 next to the data
			// folder. The loop below yields each frame until the encoder finishes.
			TextureScale.Bilinear(tex, 1280, 720);
			JPGEncoder jpg = new JPGEncoder(tex, 75f, lanroLia_SceneManager.DataFilePath + "/" + tourName + ".jpg", false);
			while(!jpg.isDone) {
				yield return null;
			}
			previewIamge = lanroLia_SceneManager.DataFilePath + "/" + tourName + ".jpg";
		}

		// ZIP Tour Folder
		bool filesizeError = false;

		lanroLia_Working.ShowWorkingIcon("Scanning Files", false, false);

		bool result = false;

		// DownloadFilesXML deletes the local manifest first. If the download fails,
		// DidFileSizesChange finds no manifest and reports a change, which forces a full zip.
		DownloadFilesXML(username, tourName);
		yield return Ninja.JumpBack;

		// When nothing changed, no new data.zip or files.xml is queued, and only media.xml, the
		// preview and settings are sent.
		if(forceDataFolderUpload || DidFileSizesChange("")) {
			yield return Ninja.JumpToUnity;
			lanroLia_Working.ShowWorkingIcon("Checking for iOS compatibility", false, false);

			yield return Ninja.JumpBack;
			string[] iOSIncompatibleFiles = isTourIOSCompatible(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath, true);
			if(iOSIncompatibleFiles != null && iOSIncompatibleFiles.Length > 0) {
				Debug.LogWarning("This Tour does not support iOS");

				// The iOS result travels as session metadata rather than as a flag file on the
				// server.
				session.AddMetaData("iOSSupported", "false");
				
				yield return Ninja.JumpToUnity;
				lanroLia_Notification.Request("This tour is not supported on iOS. The maximum picture resolution for iOS is 4096x4096 and the maximum video resolution is 3840x3840.", new string[]{"Ok"}, new UnityEngine.Events.UnityEvent[]{iosNotCompatibleRequest});
			} else {
				session.AddMetaData("iOSSupported", "true");
			}

			yield return Ninja.JumpToUnity;
			lanroLia_Working.ShowWorkingIcon("Preparing Tour for Transport", false, false);

            yield return Ninja.JumpBack;
            try {
                ZipCurrentDataFolder();
            } catch (OverflowException e) {
                Debug.LogException(e);
                filesizeError = true;
            }

            // The OverflowException from ZipCurrentDataFolder arrives before any zip is written,
            // so this branch only reports the limit.
            if(filesizeError) {
                yield return Ninja.JumpToUnity;
                lanroLia_Notification.Warning("Tour size is over upload limit of 4 GB");
                lanroLia_Notification.Warning("Please contact us about this issue.");
                lanroLia_Working.WorkIsDone();
            }
            FileInfo zip = new FileInfo(lanroLia_SceneManager.DataFilePath + "/data.zip");
			// The session path allows up to 6,100,000,000 bytes of zip, against 2,100,000,000 for
			// FTP.
			if(zip.Length <= 6100000000L) {
                session.AddTourFileToQueue(lanroLia_SceneManager.DataFilePath + "/data.zip");
            } else {
    			filesizeError = true;
                yield return Ninja.JumpToUnity;
                lanroLia_Notification.Warning("Tour size is over upload limit of 6.1GB");
                lanroLia_Notification.Warning("Please contact us about this issue.");
                Debug.LogError("Zipped tour size is over our upload limit.");
                lanroLia_Working.WorkIsDone();
            }

			if(!filesizeError) {
				yield return Ninja.JumpBack;
				// files.xml is rebuilt from the current folder only after the zip is accepted, so
				// the server manifest matches the uploaded data.
				BuildFilesXML();
				yield return Ninja.JumpToUnity;
                session.AddTourFileToQueue(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/files.xml");
			}
		}

		if(!filesizeError) {
            session.AddTourFileToQueue(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/media.xml");

			if(previewIamge != null) {
                session.AddTourFileToQueue(previewIamge);
			}
            // settings.xml is queued as an account file, not as part of the tour.
            session.AddAccountFileToQueue(lanroLia_SceneManager.DataFilePath + "/settings.xml");
		}

		// Upload File / Start Session Upload
		yield return Ninja.JumpToUnity;
		var deviceid = cpymngrinstance.DeviceID;

		// Waits for the whole session transfer before the temporary files are deleted.
		yield return session.StartTransfer(deviceid);

		Debug.Log(">> Deleting Preview Image and Data Zip");
        if (previewIamge != null)
        {
            File.Delete(previewIamge);
        }
        File.Delete(lanroLia_SceneManager.DataFilePath + "/data.zip");
	}

	/// <summary>
	/// currentFileIndex is zero-based and shown one-based; the progress value is printed with two
	/// decimals, so 42.5 shows as "42.50% ".
	/// </summary>
	public void OnUploadProgress(lanroLia_TourUploadSession session, int currentFileIndex, float progress) {
		sharedPercentageNumber = progress;
		lanroLia_Working.ShowWorkingIcon("Uploading file: " + (currentFileIndex+1) + " - " + progress.ToString("0.00") + "% ", false, false);
	}

	public void OnUploadSessionFinished() {
        DeleteCurrentFilesXML();
		lanroLia_Working.WorkIsDone();
	}

	/// <summary>
	/// FTP variant of the share. An UploadInProgress.lock flag is placed in the tour directory
	/// first and removed only after every later upload succeeds. Any failure leaves the flag on the
	/// server.
	/// </summary>
	private IEnumerator AsyncTourUpload(string server, string username, string password, string tourName, bool forceDataFolderUpload)
	{
		// Start Preparations
		Debug.Log("Upload Process");

		// Prepare Preview Image
		yield return Ninja.JumpToUnity;
		lanroLia_Working.ShowWorkingIcon("Preparing Tour Image for Transport", false, false);
		DelteFilesFromPreviousUploads();
		string previewIamge = findLocationForPreviewImage();
		if(previewIamge != null) {
			WWW wwwTexture = new WWW("file://" + previewIamge);
			yield return wwwTexture;
			yield return Ninja.JumpToUnity;
			Texture2D tex = wwwTexture.texture;
			TextureScale.Bilinear(tex, 1280, 720);
			JPGEncoder jpg = new JPGEncoder(tex, 75f, lanroLia_SceneManager.DataFilePath + "/" + tourName + ".jpg", false);
			while(!jpg.isDone) {
				yield return null;
			}
			previewIamge = lanroLia_SceneManager.DataFilePath + "/" + tourName + ".jpg";
		}

		// ZIP Tour Folder
		lanroLia_Working.ShowWorkingIcon("Scanning Files", false, false);
		yield return Ninja.JumpBack;
		bool result = false;
		bool filesizeError = false;

		// Runs on the background thread because the FTP upload blocks; two attempts are made, and
		// a failure is only logged.
		LockUploadDirectroy(server, username, password, tourName);

		yield return Ninja.JumpToUnity;
		DownloadFilesXML(username, tourName);
		yield return Ninja.JumpBack;
		if(DidFileSizesChange("")) {
			yield return Ninja.JumpToUnity;
			lanroLia_Working.ShowWorkingIcon("Checking for iOS compatibility", false, false);

			yield return Ninja.JumpBack;
			string[] iOSIncompatibleFiles = isTourIOSCompatible(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath, true);
			if(iOSIncompatibleFiles != null && iOSIncompatibleFiles.Length > 0) {
				Debug.LogWarning("This Tour does not support iOS");
				// The iOS.supported flag file on the server records compatibility: it is removed
				// when an oversized file is found and created otherwise.
				RemoveFlagOnTour(server, username, password, tourName, "iOS.supported");
				yield return Ninja.JumpToUnity;
				lanroLia_Notification.Request("This tour is not supported on iOS. The maximum picture resolution for iOS is 4096x4096 and the maximum video resolution is 3840x3840.", new string[]{"Ok"}, new UnityEngine.Events.UnityEvent[]{iosNotCompatibleRequest});
			} else {
				CreateFlagOnTourSafely(server, username, password, tourName, "iOS.supported");
			}

			yield return Ninja.JumpToUnity;
			lanroLia_Working.ShowWorkingIcon("Preparing Tour for Transport", false, false);

			yield return Ninja.JumpBack;
			// A failed 4 GiB check is treated as a file size error; the lock stays on the server.
			try {
				ZipCurrentDataFolder();
			} catch (OverflowException e) {
				Debug.LogException(e);
				filesizeError = true;
			}
			FileInfo zip = new FileInfo(lanroLia_SceneManager.DataFilePath + "/data.zip");
			// The 2,100,000,000 byte limit is checked on the finished zip; a larger zip is never
			// uploaded and is reported as a size error.
			if(!filesizeError && zip.Length <= 2100000000L) {
				yield return Ninja.JumpToUnity;
				lanroLia_Working.ShowWorkingIcon("Uploading Tour Data", true, false);
				yield return Ninja.JumpBack;
				Debug.Log("Uploading Tour");
			    result = lanroLia_FTPUploader.Upload(lanroLia_SceneManager.DataFilePath + "/data.zip", server, username, password, tourName, true);
			} else {
				filesizeError = true;
			}
		} else {
			Debug.Log("##### FILES DID NOT");
			// With an unchanged manifest the data upload is skipped and counted as a success, so
			// the later files are still uploaded.
			result = true;
		}

		// The remaining uploads are nested so that each runs only if the previous one succeeded:
		// files.xml, media.xml, settings.xml, then the preview.
		if(result && !filesizeError) {
			File.Delete(lanroLia_SceneManager.DataFilePath + "/data.zip");

			// Build Files Size Scheme
			BuildFilesXML();

			bool filechangesResult = lanroLia_FTPUploader.Upload(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/files.xml", server, username, password, tourName, false);
			if(filechangesResult) {
				Debug.Log("Upload Tour finished ");

				yield return Ninja.JumpToUnity;
				lanroLia_Working.ShowWorkingIcon("Uploading Tour Build Information", true, false);
				yield return Ninja.JumpBack;
				Debug.Log("Uploading Media XML");
				bool mediaresult = lanroLia_FTPUploader.Upload(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/media.xml", server, username, password, tourName, false);
				if(mediaresult) {
					// Upload Settings
					yield return Ninja.JumpToUnity;
					lanroLia_Working.ShowWorkingIcon("Uploading Current Settings", true, false);
					yield return Ninja.JumpBack;
					Debug.Log("Uploading Settings");
					// Passes null as the tour name, unlike the other uploads.
					bool settignsresult = lanroLia_FTPUploader.Upload(lanroLia_SceneManager.DataFilePath + "/settings.xml", server, username, password, null, false);
					if(settignsresult) {
						// Upload Preview Image
						if(previewIamge != null) {
							yield return Ninja.JumpToUnity;
							lanroLia_Working.ShowWorkingIcon("Uploading Preview Image", true, false);
							yield return Ninja.JumpBack;
							Debug.Log("Uploading Preview Image");
							bool imageresult = lanroLia_FTPUploader.Upload(previewIamge, server, username, password, tourName, false);
							if(imageresult) {
								Debug.Log("Upload previmage Finished");
								File.Delete(previewIamge);
								// Reaching here means every step succeeded, so the lock flag is
								// removed.
								UnLockUploadDirectroy(server, username, password, tourName);
								Debug.Log("Upload Directory Unlocked");
							}
						} else {
							Debug.Log("Upload Media XML Finished ##### NO PREVIEW IMAGE FOUND (no jpg in project)");
							UnLockUploadDirectroy(server, username, password, tourName);
							Debug.Log("Upload Directory Unlocked");
						}
					} else {
						yield return Ninja.JumpToUnity;
						lanroLia_Notification.Warning("Error Uploading Current Settings");
						Debug.LogError("Error Uploading Current Settings");
					}
				} else {
					yield return Ninja.JumpToUnity;
					Debug.LogError("Error Uploading Tour Build Information");
					lanroLia_Notification.Warning("Error Uploading Tour Build Information");
				}
			} else {
				yield return Ninja.JumpToUnity;
					Debug.LogError("Failed to Upload Files.xml");
				lanroLia_Notification.Warning("Error Uploading File changes");
			}
		} else {
			// A size error and a failed data upload show different warnings.
			if(!filesizeError)
			{
				yield return Ninja.JumpToUnity;
				lanroLia_Notification.Warning("Error Uploading Tour-data!");
				Debug.LogError("Failed to Upload data.zip (file size or file error)");
			} else
			{
				yield return Ninja.JumpToUnity;
				lanroLia_Notification.Warning("Tour size is over upload limit of 2.1GB");
				lanroLia_Notification.Warning("Please contact us about this issue.");
				Debug.LogError("Zipped tour size is over our upload limit.");
			}
		}
		// The local manifest is removed on every outcome, so the next share compares against the
		// server copy again.
		DeleteCurrentFilesXML();
		
		yield return Ninja.JumpToUnity;
		lanroLia_Working.WorkIsDone();
	}
#endregion
#region Helpers
	/// <summary>
	/// Sums the sizes of the files that pass the blacklist and throws OverflowException at
	/// 4,294,967,296 bytes (2^32) or more before any zip is written. For example, three files of
	/// 1.5 GB reach 4.5 GB and throw. Callers catch this and treat it as a size error.
	/// </summary>
	private static void ZipCurrentDataFolder() {
		List<string> files = new List<string>();
		DeepListFilesinDirectory(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/", files, blacklistRegexDataFiles);
		Debug.Log("##### FILE COUNT: " + files.Count);

        ulong approximateTourSize = 0;
        for (int i = 0; i < files.Count; i++) {
            string f = files[i];

		    FileInfo info = new FileInfo(f);

            approximateTourSize += (ulong)info.Length;
        }
        if (approximateTourSize >= 4294967296) { // 4 GB
            throw new OverflowException("Expected Zip size over 4GB, this currently not supported");
        }

		Debug.Log("Zipping");
		// The file list is passed explicitly, so blacklisted files in the tour folder are left out
		// of the zip.
		ZipUtil.Zip(lanroLia_SceneManager.DataFilePath + "/data.zip", lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath, files.ToArray());
		Debug.Log("Zipping Finishd");
	}
	/// <summary>
	/// A failed delete is logged and swallowed, so the share goes on.
	/// </summary>
	private static void DelteFilesFromPreviousUploads() {
		// Delete ZIP file in case it still exists
		try {
			if(File.Exists(lanroLia_SceneManager.DataFilePath + "/data.zip")) {
				File.Delete(lanroLia_SceneManager.DataFilePath + "/data.zip");
			}
		} catch(Exception ex) {
			Debug.LogError("data.zip exists but can't be deleted.");
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// The lock is a flag file named UploadInProgress.lock in the tour directory.
	/// </summary>
	private static void LockUploadDirectroy(string server, string username, string password, string tourName) {
		CreateFlagOnTourSafely(server, username, password, tourName, "UploadInProgress.lock");
	}

	private static void UnLockUploadDirectroy(string server, string username, string password, string tourName) {
		RemoveFlagOnTour(server, username, password, tourName, "UploadInProgress.lock");
	}
	/// <summary>
	/// Tries twice. An exception or a false result on the first try triggers the second; the
	/// outcome of the second try is only logged and never returned.
	/// </summary>
	private static void CreateFlagOnTourSafely(string server, string username, string password, string tourName, string flag) {
		bool result = false;
		try {
			result = CreateFlagOnTour(server, username, password, tourName, flag);
			if(!result) {
				Debug.LogError("Error Creating Flag (No Exception): " + flag);
			}
		} catch(Exception ex) {
			result = false;
			Debug.LogError("Error Creating Flag: " + flag);
			Debug.LogException(ex);
		}

		if(!result) {
			try {
				Debug.LogError("First flagging attempt failed, trying again:");	
				result = CreateFlagOnTour(server, username, password, tourName, flag);
				if(!result) {
					Debug.LogError("2nd Try: Error Creating Flag (No Exception): " + flag);
				}
			} catch(Exception ex) {
				result = false;
				Debug.LogError("2nd Try: Error Creating Flag: " + flag);
				Debug.LogException(ex);
			}
		}
	}

	/// <summary>
	/// The flag is first written locally in the data folder with fixed content, reused if it
	/// exists, and then uploaded into the tour directory.
	/// </summary>
	private static bool CreateFlagOnTour(string server, string username, string password, string tourName, string flag) {
        if (!File.Exists(lanroLia_SceneManager.DataFilePath + "/" + flag)) {
		    File.WriteAllText(lanroLia_SceneManager.DataFilePath + "/" + flag, "flagged.");
		}
		return lanroLia_FTPUploader.Upload(lanroLia_SceneManager.DataFilePath + "/" + flag, server, username, password, tourName, false);
	}

	/// <summary>
	/// Deletes the server copy, then the local copy. If the server delete throws, the local file
	/// stays and only an error is logged.
	/// </summary>
	private static void RemoveFlagOnTour(string server, string username, string password, string tourName, string flag) {
		try {
			lanroLia_FTPUploader.FTPClientDeleteFile("/" + tourName + "/" + flag, server, username, password);
	        if (File.Exists(lanroLia_SceneManager.DataFilePath + "/" + flag)) {
	            File.Delete(lanroLia_SceneManager.DataFilePath + "/" + flag);
	        }
		} catch {
			Debug.LogError("Error Removing Flag: " + flag);
		}
	}

	/// <summary>
	/// Matched against the end of each full path. Files that match are left out of the zip and the
	/// size manifest.
	/// </summary>
	private static string blacklistRegexDataFiles = @"\w*(media.xml|files.xml|cld.dat|.lock|.backup|Thumbs.db|.zip|.exe|.version|.lnk)$"; // Warning: No mp4!
    /// <summary>
    /// Adds a path only once and only when the blacklist does not match; List.Contains makes each
    /// check scan the whole list.
    /// </summary>
    private static void ProcessFile(string path, List<string> files, Regex regex) {
        if(!regex.IsMatch(path)) {
            if(!files.Contains(path)) {
                files.Add(path);
            } else {
                Debug.Log("Duplicated File: " + path);
            }
        } else {
            Debug.Log("Ignored blacklisted filepath: " + path);
        }
    }

	/// <summary>
	/// Recursive: a directory's files are added before its subdirectories are walked. The regex is
	/// rebuilt at each level from the pattern string.
	/// </summary>
	public static void DeepListFilesinDirectory(string targetDirectory, List<string> files, string blacklistRegex) {
		Regex regex = new Regex(blacklistRegex);
        string[] fileEntries = Directory.GetFiles(targetDirectory);
        foreach(string fileName in fileEntries) {
            ProcessFile(fileName, files, regex);
        }

        string[] subdirectoryEntries = Directory.GetDirectories(targetDirectory);
        foreach(string subdirectory in subdirectoryEntries) {
        	DeepListFilesinDirectory(subdirectory, files, blacklistRegex);
        }
	}

	// Refresh Function (Simple Version)
	public IEnumerator RefreshTourInfosFromCloud(CloudTourListCallback tourListCallback = null) {
		// Instance-bound overload: reads the customer name from the svFtp value and runs the
		// static overload through Instance. Nothing happens when no svFtp value is stored.
		if(Instance == null) {
			Debug.LogError("ONLY RefreshTourInfosFromCloud(string cstmr, CloudTourListCallback tourListCallback = null) CAN BE CALLED WITHOUT AN INSTANCE OF SHARETOUR");
		}
        string svftp = LicenseStore.Instance.GetString("svFtp", null);
        if (svftp != null)
        {
            var ftpdata = svftp.Split(':');
            var server = ftpdata[0];
            var username = ftpdata[1];
            var password = ftpdata[2];

            yield return Instance.StartCoroutine(RefreshTourInfosFromCloud(username, tourListCallback));
        }
	}

	/// <summary>
	/// Returns the list from the last refresh, or null if none has run or the last one failed.
	/// </summary>
	public static CloudTourInfo[] GetLatestTourListFromCloud() {
		return currentTourList;
	}

	/// <summary>
	/// Picks the "xml3" list from the HTTP API or the legacy PHP listing in "xml2" format. Spaces
	/// in the URL become %20. Every outcome calls the callback when one is given, with an empty
	/// array on any failure.
	/// </summary>
	public static IEnumerator RefreshTourInfosFromCloud(string cstmr, CloudTourListCallback tourListCallback = null) {
		Debug.Log("Refreshing Tour List From Cloud for Customer: " + cstmr);

		string downloadurl;

        if (lanroLia_XML.useHttpServices) {
            downloadurl = TOUR_SERVER_API + "/tourlist/" + cstmr + "/xml3";
        } else {
			downloadurl = TOUR_SERVER_HTTP + "/Customers/ListDirectories.php" + "?dir=" +cstmr + "&mode=tours&protocol=xml2";
		}

        downloadurl = downloadurl.Replace(" ", "%20");

        var request = HTTPHelper.GetDefaultHttpRequest(downloadurl, BestHTTP.HTTPMethods.Get, null);
		Debug.Log("Refreshing Tour List From Cloud Download URL: " + downloadurl);
		request.Send();

		yield return request;
		if(request.Response != null) {
			var resp = request.Response.DataAsText;
			if(HTTPHelper.HasError(request)) {
				Debug.LogError("Error recieving Tour Infos from Cloud.");

				HTTPHelper.LogHttpRequestError(request, false);
				currentTourList = null;
				if(tourListCallback != null) {
					tourListCallback(new CloudTourInfo[0]);
				}
			} else {
				XDocument xDoc = XDocument.Parse(resp);
				List<CloudTourInfo> cloudtourlist = new List<CloudTourInfo>();
			
				if (lanroLia_XML.useHttpServices)
                { 
                    // HTTP format: name, path and is_viable are attributes; tourVersion,
                    // iOSSupported and previewImage are child elements. A missing one throws
                    // NullReferenceException. language and filesize are optional.
                    foreach (XElement element in xDoc.Root.Elements("tour")) {
                        var tourVersionElement = element.Element("tourVersion");
                        var iosElement = element.Element("iOSSupported");
                        var previewImageElement = element.Element("previewImage");
                        var languageElement = element.Element("language");
                        string language = string.Empty;
                        if (languageElement != null) {
                            language = languageElement.Value;
                        }
                        var fileSize = "-2";
                        if (element.Attribute("filesize") != null) {
                            fileSize = element.Attribute("filesize").Value;
                        }
                        cloudtourlist.Add(
                            new CloudTourInfo(element.Attribute("name").Value, element.Attribute("path").Value,
                                element.Attribute("is_viable").Value, tourVersionElement.Value, iosElement.Value,
                                previewImageElement.Value, language, fileSize));
                    }
				} else {
					// lanroliaXML2
					foreach (XElement element in xDoc.Root.Elements("tour")) {
						// Legacy format: only path and ioscompatible are read. Version is set to
						// -1, and the tour is marked viable without a preview image.
						cloudtourlist.Add(
							new CloudTourInfo(element.Attribute("path").Value, true, -1, element.Attribute("ioscompatible").Value, null));
					}
				}
				// The callback receives its own array, separate from the one stored in
				// currentTourList.
				currentTourList = cloudtourlist.ToArray();
				if (tourListCallback != null) {
					tourListCallback(cloudtourlist.ToArray());
				}			
			}
		} else {
			Debug.LogError("RefreshTourInfosFromCloudm, Respose was null.");
			currentTourList = null;
			if(tourListCallback != null) {
				tourListCallback(new CloudTourInfo[0]);
			}
		}
	}

	/// <summary>
	/// Blocks the calling thread until the request leaves the queued and processing states, then
	/// reads the filename attribute of each file element. Always uses the legacy PHP listing; any
	/// error is logged and rethrown.
	/// </summary>
	public static string[] GetTourFilesFromCloud(string tourpath) {
		string url = TOUR_SERVER_HTTP + "/Customers/ListDirectories.php" + "?dir=" + tourpath + "&mode=files&protocol=xml2";
		url = url.Replace(" ", "%20");
		try {
			var request = HTTPHelper.GetDefaultHttpRequest(url, BestHTTP.HTTPMethods.Get, null);
			request.Send();

			while(request.State <= BestHTTP.HTTPRequestStates.Processing) {
			}

		    string resp = request.Response.DataAsText;

			if(HTTPHelper.HasError(request)) {
				HTTPHelper.LogHttpRequestError(request, false);
			}

			System.Xml.Linq.XDocument xDoc = System.Xml.Linq.XDocument.Parse(resp);		

			List<string> tourfiles = new List<string>();
			foreach (System.Xml.Linq.XElement element in xDoc.Root.Elements("file")) {
				tourfiles.Add(element.Attribute("filename").Value);
            }
			return tourfiles.ToArray();
		} catch(Exception ex) {
			Debug.LogError("Error recieving Single Tour Files from Cloud: " + tourpath + " - " + ex.ToString());
			throw;
		}
	}

	/// <summary>
	/// Returns the same pattern for every url: text between braces that contains no double quote,
	/// matched lazily.
	/// </summary>
	private string GetDirectoryListingRegexForUrl(string url)
    {
        return "\\{([^\"]*?)\\}";
    }

	/// <summary>
	/// Search order: preview.jpg, then Preview.jpg in the tour folder, then the first image in the
	/// start location's folder, then each id from lanroLia_XML. Returns null when none is found.
	/// </summary>
	public string findLocationForPreviewImage() {
		lanroLia_SceneManager pres = lanroLia_SceneManager.Instance;
		string path = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath;

		Debug.Log("Checking Data Folder" + lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/preview.jpg");
		if(File.Exists(path + "/preview.jpg")) {
			return path + "/preview.jpg";
		}
		if(File.Exists(path + "/Preview.jpg")) {
			return path + "/Preview.jpg";
		}
		
		Debug.Log("Checking Startlocation: " + pres.startLocation);

		var preview = checkLocationForPreviewImage(pres.startLocation);
		if(preview != null)
			return preview;

		if(lanroLia_XML.Instance != null)
		{
			foreach (var id in lanroLia_XML.Instance.getIdList())
			{
				var root = checkLocationForPreviewImage(id);
				if(root != null)
					return root;
			}
		}

		return null;
	}

	/// <summary>
	/// JPEG files are tried before PNG files; names starting with "." or ending in ".meta" are
	/// skipped.
	/// </summary>
	private string checkLocationForPreviewImage(string id) {
		Debug.Log("Cheking id" + id);
		string[] files = Directory.GetFiles(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/" + id + "/", "*.jpg");
		foreach(string f in files) {
			Debug.Log("Cheking id (jpg)" + f);
			string filename = Path.GetFileName(f);

			if(!filename.StartsWith(".") && !filename.EndsWith(".meta") ) {
				return f;
			}
		}
		files = Directory.GetFiles(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/" + id + "/", "*.png");
		foreach(string f in files) {
			Debug.Log("Cheking id (png)" + f);
			string filename = Path.GetFileName(f);

			if(!filename.StartsWith(".") && !filename.EndsWith(".meta") ) {
				return f;
			}
		}
		return null;
	}

	/// <summary>
	/// Compares the current tour folder with files.xml by relative path and byte size. A missing
	/// manifest returns true at once. Otherwise a file is a change when it is new, when its size
	/// differs, or when a listed file no longer exists.
	/// </summary>
	public static bool DidFileSizesChange(string basePath = "") {
		bool didChange = false;
		List<string> actualChanges = new List<string>();

		if(basePath == string.Empty) {
		    basePath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath;
        }

		if(!File.Exists(basePath + "/files.xml")) {
		    changedFiles = null;
		    return true;
		}

		

		// Read old files build
		Dictionary<string, string> fileSizes = new Dictionary<string, string>();

		XDocument xDoc = XDocument.Load(basePath + "/files.xml");
		foreach (XElement element in xDoc.Root.Elements("file")) {
			string relativePath = element.Attribute("path").Value;
			string relativeSize = element.Attribute("size").Value;
			// A path listed twice in the manifest makes Dictionary.Add throw ArgumentException.
			fileSizes.Add(relativePath, relativeSize);
		}

		List<string> files = new List<string>();
		DeepListFilesinDirectory(basePath + "/", files, blacklistRegexDataFiles);

		foreach(string f in files) {
			FileInfo info = new FileInfo(f);

			// Relative paths start with "/" and use forward slashes; "<base>/room1\a.jpg" becomes
			// "/room1/a.jpg".
			string relativePath = f.Replace(basePath, string.Empty).Replace("\\", "/");

			if(!fileSizes.ContainsKey(relativePath) && !relativePath.EndsWith("Thumbs.db")) {
				didChange = true;
				actualChanges.Add(relativePath);
			} else {
				if(info.Length.ToString() != fileSizes[relativePath] && !relativePath.EndsWith("Thumbs.db")) {
					didChange = true;
					actualChanges.Add(relativePath);
				}
				// Matched entries are removed, so only the manifest entries with no local file are
				// left afterwards.
				fileSizes.Remove(relativePath);
			}
		}

		if(fileSizes.Count > 0) {
			foreach(string s in fileSizes.Keys) {
                if (!s.EndsWith("Thumbs.db"))
                {
                    Debug.Log("New update " + s);
                    // Files that are gone locally are recorded with this prefix to tell them apart
                    // from new or resized files.
                    actualChanges.Add("File not Found in Zip: " + s);
                    didChange = true;
                }
            }
		}

		if(didChange) {
			changedFiles = actualChanges.ToArray();
		} else {
			changedFiles = new string[0];
		}
		return didChange;
	}

	public static string[] ChangedFiles {get{return changedFiles;}}

	/// <summary>
	/// Updates files.xml in place instead of rebuilding it: it adds entries for new files, rewrites
	/// the size of resized ones, and removes entries for files that no longer exist. A missing
	/// manifest starts as an empty "data" root.
	/// </summary>
	public void BuildFilesXML() {
		Dictionary<string, string> fileSizes = new Dictionary<string, string>();
        string basePath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath;
        XDocument xDoc;
        if (!File.Exists(basePath + "/files.xml")) {
            xDoc = new XDocument();
            xDoc.Add(new XElement("data"));
        } else {
		    xDoc = XDocument.Load(basePath + "/files.xml");
        }
		foreach (XElement element in xDoc.Root.Elements("file")) {
			string relativePath = element.Attribute("path").Value;
			string relativeSize = element.Attribute("size").Value;
			fileSizes.Add(relativePath, relativeSize);
		}

		List<string> files = new List<string>();
		DeepListFilesinDirectory(basePath + "/", files, blacklistRegexDataFiles);

		foreach(string f in files) {
			FileInfo info = new FileInfo(f);
			string relativePath = f.Replace(basePath, string.Empty).Replace("\\", "/");

			XElement newXmlObject = null;
			
			// Uses the same relative path form as DidFileSizesChange, so the two stay comparable.
			if(!fileSizes.ContainsKey(relativePath)) {
				newXmlObject = new XElement ("file"); 
                xDoc.Root.Add (newXmlObject); 
			} else if(fileSizes.ContainsKey(relativePath)) {
				if(info.Length.ToString() != fileSizes[relativePath]) {
					newXmlObject = xDoc.Descendants("file").FirstOrDefault(item => item.Attribute("path").Value == relativePath);
				}
				// Matched paths are removed, so the dictionary ends up holding only stale entries.
				fileSizes.Remove(relativePath);
			}

			if(newXmlObject != null) {
				newXmlObject.SetAttributeValue("path", relativePath);
				newXmlObject.SetAttributeValue("size", info.Length.ToString());
			}
		}
		
		// If there are files left, delete them from the xml.
		if(fileSizes.Count > 0) {
			foreach(string s in fileSizes.Keys) {
				Debug.Log("Removing: " + s);
				XElement itemToRemove = xDoc.Descendants("file").FirstOrDefault(item => item.Attribute("path").Value == s);
				itemToRemove.Remove();
			}
		}


		// Written next to the tour data; the blacklist keeps it out of its own listing and the
		// zip.
		xDoc.Save(basePath + "/files.xml");
		Debug.Log("Builded Files.xml: " + basePath + "/files.xml");
	}

	/// <summary>
	/// Blocks the calling thread until the download ends. The first three bytes are skipped as a
	/// UTF-8 byte order mark. Any error, or a body too short for that, returns null.
	/// </summary>
	public static string DownloadString(string address) {
		try {
			WWW client = new WWW (address);
			
			while(!client.isDone) {
			}
            if (String.IsNullOrEmpty(client.error))
            {
                string htmlResult = Encoding.UTF8.GetString(client.bytes, 3, client.bytes.Length - 3);
                return htmlResult;
            } else
            {
                return null;
            }
		} catch {
			return null;
		}
	}

    /// <summary>
    /// Removes the local manifest so the next comparison cannot use an older copy.
    /// </summary>
    private void DeleteCurrentFilesXML() {
        string basePath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath;
        if(File.Exists(basePath + "/files.xml")) {
            File.Delete(basePath + "/files.xml");
        }
        Debug.Log("Cleaned Up File Changes (files.xml)");
    }

	/// <summary>
	/// Replaces the local files.xml with the server copy for this customer and tour. When the
	/// download fails, no manifest is left, so the next comparison reports a full change.
	/// </summary>
	public void DownloadFilesXML(string ftpname, string tourname) {
        DeleteCurrentFilesXML();
		try {
			string basePath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath;
			
			string resp = DownloadString(TOUR_SERVER_HTTP + "/Customers/" + ftpname + "/" + tourname + "/files.xml");
			if(resp != null) {
				Debug.Log("Downloaded files form Server.");
				File.WriteAllText(basePath + "/files.xml", resp, System.Text.Encoding.UTF8);
			}
		} catch {
			Debug.Log("Couldn't Download files.xml, New Tour or Problem.");
		}
	}

	/// <summary>
	/// Returns null when every checked file fits, not an empty array. With cancelOnFirstFound it
	/// returns after the first oversized file, as a one-element array. Audio, XML and model files
	/// are blacklisted here, and other unknown types are logged but not counted.
	/// </summary>
	public string[] isTourIOSCompatible(string path, bool cancelOnFirstFound = true) {
		List<string> incompatibleFiles = new List<string>();

		List<string> filesToCheck = new List<string>();

		DeepListFilesinDirectory(path + "/", filesToCheck, @"\w*(.xml|cld.dat|.backup|.lock|Thumbs.db|.ogg|.wav|.mp3|.exe|.fbx|.obj)$");
		
		foreach(string f in filesToCheck) {
			string filepath = f;
			Debug.Log("iOS Check: " + filepath);

			// Type is decided only by file extension, in any letter case.
			bool isVideo = filepath.ToLower().EndsWith(".mp4") || filepath.ToLower().EndsWith(".avi");
			bool isTexture = filepath.ToLower().EndsWith(".png") || filepath.ToLower().EndsWith(".jpg") || filepath.ToLower().EndsWith(".jpeg");

			if(isTexture) {
				var info = new MediaInfoLib.MediaInfo();
				info.Open(filepath);
				Debug.Log("Test: " + info.Get(MediaInfoLib.StreamKind.Image, 0, "Width"));
				int w = 0;
				int h = 0;
				try
				{
					// If the image stream gives no parseable size, the video stream is read
					// instead; a failure there is not caught.
					w = int.Parse(info.Get(MediaInfoLib.StreamKind.Image, 0, "Width"));
					h = int.Parse(info.Get(MediaInfoLib.StreamKind.Image, 0, "Height"));
				}
				catch
				{
					w = int.Parse(info.Get(MediaInfoLib.StreamKind.Video, 0, "Width"));
					h = int.Parse(info.Get(MediaInfoLib.StreamKind.Video, 0, "Height"));
				}

				info.Close();

				// Images pass up to 4096 on each side; 8192x4096 fails and 4096x4096 passes.
				if(w > 4096 || h > 4096) {
					Debug.Log("File not iOS Compatible: S: " + w + ":" + h + " " + f);
					incompatibleFiles.Add(f);

					if(cancelOnFirstFound) {
						return incompatibleFiles.ToArray();
					}
				}
			} else if(isVideo) {
				var info = new MediaInfoLib.MediaInfo();
				info.Open(filepath);
				int w = int.Parse(info.Get(MediaInfoLib.StreamKind.Video, 0, "Width"));
				int h = int.Parse(info.Get(MediaInfoLib.StreamKind.Video, 0, "Height"));
				info.Close();

				// Videos pass up to 3840 on each side; 3840x1920 passes and 4096x2048 fails.
				if(w > 3840 || h > 3840) {
					Debug.Log("File not iOS Compatible: S: " + w + ":" + h + " " + f);
					incompatibleFiles.Add(f);

					if(cancelOnFirstFound) {
						return incompatibleFiles.ToArray();
					}
				}
			} else {
				Debug.LogError("iOS CHECK: This file was not checked because it's not a supported file format, but it's also not blacklisted: " + filepath);
			}
		}

		if(incompatibleFiles.Count == 0) {
			return null;
		}

		return incompatibleFiles.ToArray();
	}
#endregion
}
