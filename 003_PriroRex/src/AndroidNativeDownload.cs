/*
 * Wraps Android's DownloadManager through Unity's JNI bridge plus a native plugin observer class.
 * The constructor binds the current activity, the observer singleton and the DownloadManager
 * service. Callers then set URL, TargetPath and optional request properties and call
 * StartDownload, which enqueues the request on the Android UI thread and stores the id in
 * downloadID. TrackProgress waits for that id, then polls the plugin every two seconds and reports
 * through onProgress until the download ends or fails, or Abort clears isDownloading. GetStatus,
 * GetReason and GetPercentage read DownloadManager rows by id, and the static helpers rebuild an
 * instance for a download already queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNativeDownload
{
    /// <summary>
    /// Flag values, so mobile and Wi-Fi together combine to 1 | 2 = 3.
    /// </summary>
    public enum AllowedNetworkTypes {
        NETWORK_MOBILE = 1,
        NETWORK_WIFI = 2
    }
    /// <summary>
    /// StartDownload casts this to int and passes it to setNotificationVisibility, so the numbers
    /// must stay equal to the Android constants; the field's default of 0 is VISIBILITY_VISIBLE.
    /// </summary>
    public enum NotificationVisibility{
        VISIBILITY_HIDDEN = 2,
        VISIBILITY_VISIBLE = 0,
        VISIBILITY_VISIBLE_NOTIFY_COMPLETED = 1,
        VISIBILITY_VISIBLE_NOTIFY_ONLY_COMPLETION = 3
    }

    /// <summary>
    /// The Android status values are single bits (1, 2, 4, 8, 16), which lets
    /// IsDownloadRunningForUrl OR them into one filter; CUSTOM_DOES_NOT_EXIST is not an Android
    /// value and is only returned by GetStatus when the query finds no row.
    /// </summary>
    public enum Status
    {
        STATUS_FAILED = 16,
        STATUS_PAUSED = 4,
        STATUS_PENDING = 1,
        STATUS_RUNNING = 2,
        STATUS_SUCCESSFUL = 8,
        CUSTOM_DOES_NOT_EXIST = -555
    }

    /// <summary>
    /// Error reasons sit at 1000 and above and pause reasons at 1 to 4; ERROR_HTTP_CODE shares the
    /// value 2 with PAUSED_WAITING_FOR_NETWORK, so the two compare equal.
    /// </summary>
    public enum Reason
    {
        ERROR_CANNOT_RESUME = 1008,
        ERROR_DEVICE_NOT_FOUND = 1007,
        ERROR_FILE_ALREADY_EXISTS = 1009,
        ERROR_FILE_ERROR = 1001,
        ERROR_HTTP_DATA_ERROR = 1004,
        ERROR_INSUFFICIENT_SPACE = 1006,
        ERROR_TOO_MANY_REDIRECTS = 1005,
        ERROR_UNHANDLED_HTTP_CODE = 1002,
        ERROR_UNKNOWN = 1000,
        PAUSED_QUEUED_FOR_WIFI = 3,
        PAUSED_UNKNOWN = 4,
        PAUSED_WAITING_FOR_NETWORK = 2,
        PAUSED_WAITING_TO_RETRY = 1,
        ERROR_HTTP_CODE = 2,
    }

    /// <summary>
    /// States come from the plugin's getVRSStatus as ints and are read by position, from Pending
    /// (0) to DoesNotExist (9); TrackProgress treats any value above Finished (5) as a failure, so
    /// inserting or reordering members changes which states end tracking.
    /// </summary>
    public enum VRSStatus
    {
        Pending,
        Running,
        Paused,
        DownloadSuccessfull,
        Installing,
        Finished,
        Canceled,
        DownloadError,
        UnzipError,
        DoesNotExist
    }

    /// <summary>
    /// TrackProgress calls this on each poll with the plugin state and a percentage computed from
    /// the downloaded and total byte counts.
    /// </summary>
    public delegate void OnProgress(VRSStatus status, float percentage);


    /// <summary>
    /// Keeps one DownloadManager.Query per download id so that GetCursorForDownloadId can reuse it;
    /// Dispose releases the Java reference held by the wrapper.
    /// </summary>
    private class BufferedQuery
    {
        public BufferedQuery(long downloadId, AndroidJavaObject query)
        {
            this.DownloadId = downloadId;
            this.Query = query;
        }

        public void Dispose()
        {
            Query.Dispose();
        }

        public AndroidJavaObject Query { get; private set; }

        public long DownloadId { get; private set; }
    }

    /// <summary>
    /// A read-only snapshot of one plugin status poll; DownloadId is the plugin's value, not this
    /// instance's downloadID.
    /// </summary>
    public class DownloadStatusReport
    {
        public DownloadStatusReport(long downloadId, VRSStatus currentState, long downloadedBytes, long totalBytes)
        {
            this.DownloadId = downloadId;
            this.State = currentState;
            this.DownloadedBytes = downloadedBytes;
            this.TotalBytes = totalBytes;
        }
        public long DownloadId { get; private set; }
        public VRSStatus State { get; private set; }
        public long DownloadedBytes { get; private set; }
        public long TotalBytes { get; private set; }
    }

    /// <summary>
    /// Strings that match Android DownloadManager actions, cursor columns and extras; the COLUMN_
    /// names go to Cursor.getColumnIndex, and Context_DOWNLOAD_SERVICE is the service name handed
    /// to getSystemService.
    /// </summary>
    public const string ACTION_DOWNLOAD_COMPLETE = "android.intent.action.DOWNLOAD_COMPLETE";
    public const string ACTION_NOTIFICATION_CLICKED = "android.intent.action.DOWNLOAD_NOTIFICATION_CLICKED";
    public const string ACTION_VIEW_DOWNLOADS = "android.intent.action.VIEW_DOWNLOADS";
    public const string COLUMN_BYTES_DOWNLOADED_SO_FAR = "bytes_so_far";
    public const string COLUMN_DESCRIPTION = "description";
    public const string COLUMN_ID = "_id";
    public const string COLUMN_LAST_MODIFIED_TIMESTAMP = "last_modified_timestamp";
    public const string COLUMN_LOCAL_FILENAME = "local_filename";
    public const string COLUMN_LOCAL_URI = "local_uri";
    public const string COLUMN_MEDIAPROVIDER_URI = "mediaprovider_uri";
    public const string COLUMN_MEDIA_TYPE = "media_type";
    public const string COLUMN_REASON = "reason";
    public const string COLUMN_STATUS = "status";
    public const string COLUMN_TITLE = "title";
    public const string COLUMN_TOTAL_SIZE_BYTES = "total_size";
    public const string COLUMN_URI = "uri";
    public const string EXTRA_DOWNLOAD_ID = "extra_download_id";
    public const string EXTRA_NOTIFICATION_CLICK_DOWNLOAD_IDS = "extra_click_download_ids";
    public const string INTENT_EXTRAS_SORT_BY_SIZE = "android.app.DownloadManager.extra_sortBySize";
    public const string Context_DOWNLOAD_SERVICE = "download";

    private string url;
    private string targetPath;
    private string description;
    private string title;
    private string mimetype;
    private NotificationVisibility visibility;

    /// <summary>
    /// Every property setter checks this flag; while it is true, assignments are logged and
    /// dropped.
    /// </summary>
    private bool downloadStarted = false;
   
    /// <summary>
    /// Written inside StartDownload's UI-thread runnable and read by TrackProgress, which is how a
    /// failure on the Java side reaches the coroutine.
    /// </summary>
    private Exception exceptionCopy;
    AndroidJavaObject currentActivity;

    BufferedQuery bufferedQuery;
    AndroidJavaObject downloadManager;
    AndroidJavaObject downloadObserver;

    /// <summary>
    /// -1 means no id yet; TrackProgress polls until StartDownload's runnable replaces it.
    /// </summary>
    long downloadID = -1;
    /// <summary>
    /// Stops StartDownload from enqueuing a second time and keeps the TrackProgress loop running;
    /// Abort and the terminal branches of TrackProgress clear it.
    /// </summary>
    bool isDownloading = false;

    public OnProgress onProgress;

   
    /// <summary>
    /// Set only by GetReason, when the reason column holds a number that is not a Reason member,
    /// e.g. 404.
    /// </summary>
    public int HTTP_CODE { get; private set; }

    /// <summary>
    /// Binds the Unity activity, hands it to the plugin observer singleton and fetches the
    /// DownloadManager service. Any exception is logged and swallowed, so after a failure the Java
    /// fields stay null and later calls that use them throw NullReferenceException.
    /// </summary>
    public AndroidNativeDownload()
    {
        try
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass downloadObserverClass = new AndroidJavaClass("com.mitetra.vrsandroidplugin.VRSDownloadObserver");
            downloadObserver = downloadObserverClass.CallStatic<AndroidJavaObject>("getInstance");
            downloadObserver.Call("setMainActivity", currentActivity);

            AndroidJavaClass downloadManagerClass = new AndroidJavaClass("android.app.DownloadManager"); ;

            downloadManager = currentActivity.Call<AndroidJavaObject>("getSystemService", Context_DOWNLOAD_SERVICE);

        }
        catch(Exception S) {

            Debug.LogError("AndroidNativeDownload :: ERROR IN CONSTRUCTOR ");
            Debug.LogException(S);
        }

    }
    /// <summary>
    /// IsDownloadRunningForUrl uses this to adopt a queued download by id; setting isDownloading
    /// turns StartDownload into a no-op, and URL and TargetPath stay null.
    /// </summary>
    private AndroidNativeDownload(long downloadID) : this()
    {
        this.downloadID = downloadID;
        this.isDownloading = true;
    }

    /// <summary>
    /// Instantiate AndroidDownload with the given URL and given absolute path
    /// </summary>
    /// <param name="url">Url of the target file to download</param>
    /// <param name="targetPath">Absolute path to store the new file</param>
    public AndroidNativeDownload(string url, string targetPath) : this()
    {
        // Assigning through the properties applies their space escaping and path trimming.
        this.URL = url;
        this.TargetPath = targetPath;
    }

    public string URL
    {
        get
        {
            return url;
        }
        set
        {
            if (downloadStarted)
            {
                Debug.LogError("AndroidNativeDownload :: Download Properties can't be changed after download started");             
                return;
            }
            // DownloadManager compares URLs in this escaped form, and IsDownloadRunningForUrl
            // escapes the same way, e.g. a b.zip becomes a%20b.zip; a null value throws
            // NullReferenceException here.
            url = value.Replace(" ", "%20");
            Debug.Log("AndroidNativeDownload :: URL: " + url);
        }
    }

    public string TargetPath
    {
        get
        {
            return targetPath;
        }
        set
        {
            if (downloadStarted)
            {

                Debug.LogError("AndroidNativeDownload :: Download Properties can't be changed after download started");
                return;

            }
            // Stored relative to Application.persistentDataPath: with that path P, P/tours/t.zip
            // becomes /tours/t.zip. GetDownloadStatusReport prepends P again, while StartDownload
            // passes only the relative part to the request.
            targetPath = value.Replace(Application.persistentDataPath, String.Empty);
            Debug.Log("AndroidNativeDownload :: TargetPath: " + targetPath);
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            if (downloadStarted)
            {
                Debug.LogError("AndroidNativeDownload :: Download Properties can't be changed after download started");
                return;

            }
            description = value;
        }
    }

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            if (downloadStarted)
            {
                Debug.LogError("AndroidNativeDownload :: Download Properties can't be changed after download started");
                return;

            }
            title = value;
        }
    }

    public string MimeType
    {
        get
        {
            return mimetype;
        }
        set
        {
            if(downloadStarted)
            {
                Debug.LogError("AndroidNativeDownload :: Download Properties can't be changed after download started");
                return;
            }
            mimetype = value;
        }
    }

    public NotificationVisibility Visibility
    {
        get
        {
            return visibility;
        }
        set
        {
            if (downloadStarted)
            {
                Debug.LogError("AndroidNativeDownload :: Download Properties can't be changed after download started");              

            }
            else
            {
                visibility = value;
            }
        }
    }

  
    /// <summary>
    /// Current state of the download. Only works during the download process 
    /// </summary>
    public VRSStatus CurrentStatus
    {
        // Each read makes a fresh JNI call to the plugin through GetDownloadStatusReport; nothing
        // is cached.
        get
        {
            return GetDownloadStatusReport().State;
        }
    }
    /// <summary>
    /// Starts the Download 
    /// </summary>
    public void StartDownload(string unzipPath, string tourName)
    {
        // Once a download is known, whether started here or adopted, further calls do nothing.
        if (isDownloading) { return; }

        Debug.Log("AndroidNativeDownload :: Start Download was called");

        // The request is built and enqueued on the Android UI thread, so this method returns
        // before downloadID is set; TrackProgress waits for the id rather than reading it right
        // away.
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            try
            {
                // The plugin observer creates the request for the escaped URL; the optional
                // setters below run only for non-empty values, so Android keeps its defaults
                // otherwise.
                AndroidJavaObject downloadMgrRequest = downloadObserver.Call<AndroidJavaObject>("CreateNewDownload", this.URL);
                downloadMgrRequest.Call("setNotificationVisibility", (int)this.Visibility);

                if (this.TargetPath != null && this.TargetPath.Length > 0)
                {
                    downloadMgrRequest.Call("setDestinationInExternalFilesDir", this.TargetPath);
                }

                if (this.Title != null && this.Title.Length > 0)
                {
                    downloadMgrRequest.Call("setTitle", this.Title);
                }

                if (this.Description != null && this.Description.Length > 0)
                {
                    downloadMgrRequest.Call("setDescription", this.Description);
                }
                if (this.MimeType != null && this.MimeType.Length > 0)
                {
                    downloadMgrRequest.Call("setMimeType", this.MimeType);
                }

                // Start returns the DownloadManager id, which GetStatus, GetReason, GetPercentage
                // and Abort use.
                downloadID = downloadMgrRequest.Call<long>("Start");

                Debug.Log("AndroidNativeDownload :: Download Id:" + downloadID.ToString());
            }
            catch (Exception S)
            {
                // TrackProgress logs this copy after its wait loop and stops instead of polling.
                exceptionCopy = S;
                Debug.LogError("AndroidNativeDownload :: ERROR IN START DOWNLAOD");
                Debug.LogException(S);
                Debug.Log("AndroidNativeDownload :: Download Id:" + downloadID.ToString());

                // Shows the exception message on screen; a duration of 1 is Android's long toast
                // length.
                AndroidJavaObject toastObject = new AndroidJavaObject("android.widget.Toast", currentActivity);
                AndroidJavaObject toast = toastObject.CallStatic<AndroidJavaObject>("makeText", currentActivity, S.Message, 1);
                toast.Call("show");
            }
        }));
    }
  
  
   

    /// <summary>
    /// Coroutine to track the progress of the current process.
    /// Reports the percentage through onProgress every time we checked (2 sec)
    /// </summary>
    public IEnumerator TrackProgress()
    {
        Debug.Log("AndroidNativeDownload :: Track Progress was called");
        int errorCounter = 0;
        // Waits at most 5 × 0.5 s = 2.5 s for StartDownload's UI-thread runnable to set
        // downloadID, and leaves the loop as soon as the id differs from -1.
        while (downloadID == -1 && errorCounter < 5)
        {
            yield return new WaitForSeconds(0.5f);
            Debug.Log("AndroidNativeDownload :: Download Id not yet set...");
            errorCounter++;
        }
        // A start failure is checked before the timeout, so it is reported even though downloadID
        // stayed -1.
        if (exceptionCopy != null)
        {
            Debug.LogError("AndroidNativeDownload :: (COPY!!) ERROR IN START DOWNLAOD");
            Debug.LogException(exceptionCopy);
            yield break;
        }
        if (errorCounter >= 5)
        {
            yield break;
        }
        Debug.Log("AndroidNativeDownload ::  Download Id: " + downloadID);

        // Set here as well, so a download that was adopted without StartDownload is still tracked;
        // Abort clearing the flag ends the loop at its next check.
        this.isDownloading = true;
        while (this.isDownloading)
        {
            // The plugin looks the download up by URL and absolute target path, not by downloadID.
            DownloadStatusReport dsr = GetDownloadStatusReport();
            VRSStatus currentState = dsr.State;

            // Values above 5 are Canceled (6), DownloadError (7), UnzipError (8) and DoesNotExist
            // (9); the reason is then read from DownloadManager by id. Clearing isDownloading
            // before continue makes the while condition false, so the loop exits without waiting.
            if (dsr == null || (int)currentState > 5)
            {
                this.isDownloading = false;
                Reason reason = GetReason(downloadID);
                Debug.LogError("AndroidNativeDownload :: DOWNLOAD ERROR: " + reason.ToString());
                // GetReason maps unknown codes to this value and stores the raw code in HTTP_CODE;
                // a real reason 2 also lands here, with HTTP_CODE left at its earlier value (0 if
                // never set).
                if (reason == Reason.PAUSED_WAITING_FOR_NETWORK)
                {
                    Debug.LogError("AndroidNativeDownload :: DOWNLOAD HTTP CODE: " + HTTP_CODE.ToString());
                }
                continue;

            }

            if (currentState == VRSStatus.Finished)
            {
                this.isDownloading = false;
                Debug.Log("AndroidNativeDownload :: DOWNLOAD SUCCESSFULL");
                continue;
            }

            // Float division, e.g. 2,500,000 of 10,000,000 bytes gives 25; a TotalBytes of 0
            // yields NaN or infinity instead of throwing.
            float percentage = ((float)dsr.DownloadedBytes / (float)dsr.TotalBytes) * 100;
            if (this.onProgress != null)
            {
                this.onProgress(currentState, percentage);
            }
            Debug.Log("AndroidNativeDownload :: DOWNLOADING :: State: " + currentState.ToString() + " - " + percentage);

            // Only the non-terminal path reaches this wait, so polling happens every two seconds
            // while the download is active.
            yield return new WaitForSeconds(2.0f);         
        }
        Debug.Log("AndroidNativeDownload :: DOWNLOAD FINISHED");


    }

    /// <summary>
    /// STATUS_FAILED = 16
    /// STATUS_PAUSED = 4
    /// STATUS_PENDING = 1
    /// STATUS_RUNNING = 2
    /// STATUS_SUCCESSFUL = 8
    /// CUSTOM_DOES_NOT_EXIST = -555
    /// </summary>
    /// <param name="downloadId">downloadId</param>
    /// <returns>Status of the given downloadID</returns>
    public Status GetStatus(long downloadId)
    {
        // The cursor is fetched outside the try, so errors from the query itself reach the caller;
        // only errors while reading the row turn into STATUS_FAILED.
        AndroidJavaObject cursor = GetCursorForDownloadId(downloadId);
        try
        {
            int count = cursor.Call<int>("getCount");
            if (count < 1) { return Status.CUSTOM_DOES_NOT_EXIST; }
            cursor.Call<bool>("moveToFirst");
            int statusColumn = cursor.Call<int>("getColumnIndex", COLUMN_STATUS);
            int status = cursor.Call<int>("getInt", statusColumn);
            // The raw int is cast without a range check, so a value that is not a member comes
            // back as an unnamed Status.
            Status result = (Status)status;
            Debug.Log("AndroidNativeDownload :: Current Status: " + result.ToString());
            return result;
        }
        catch (Exception S)
        {
            Debug.LogError("AndroidNativeDownload :: ERROR IN GET STATUS");
            Debug.LogException(S);
            return Status.STATUS_FAILED;
        }
    }
    /// <summary>
    /// ERROR_CANNOT_RESUME = 1008
    /// ERROR_DEVICE_NOT_FOUND = 1007
    /// ERROR_FILE_ALREADY_EXISTS = 1009
    /// ERROR_FILE_ERROR = 1001
    /// ERROR_HTTP_DATA_ERROR = 1004
    /// ERROR_INSUFFICIENT_SPACE = 1006
    /// ERROR_TOO_MANY_REDIRECTS = 1005
    /// ERROR_UNHANDLED_HTTP_CODE = 1002
    /// ERROR_UNKNOWN = 1000
    /// PAUSED_QUEUED_FOR_WIFI = 3
    /// PAUSED_UNKNOWN = 4
    /// PAUSED_WAITING_FOR_NETWORK = 2
    /// PAUSED_WAITING_TO_RETRY = 1
    /// </summary>
    /// <param name="downloadId">downloadId</param>
    /// <returns>Reason paused/download error of the given download</returns>
    public Reason GetReason(long downloadId)
    {

        // As in GetStatus, only row reading is inside the try; an empty result gives
        // ERROR_UNKNOWN.
        AndroidJavaObject cursor = GetCursorForDownloadId(downloadId);
        try
        {
            int count = cursor.Call<int>("getCount");
            if (count < 1) { return Reason.ERROR_UNKNOWN; }
            cursor.Call<bool>("moveToFirst");
            int reasonColumn = cursor.Call<int>("getColumnIndex", COLUMN_REASON);
            int reason = cursor.Call<int>("getInt", reasonColumn);
            Reason result;
            // A number that is not a Reason member is kept in HTTP_CODE and reported as
            // PAUSED_WAITING_FOR_NETWORK, e.g. 404 returns that value with HTTP_CODE 404, which
            // TrackProgress then logs.
            if (Enum.IsDefined(typeof(Reason), reason))
            {
                result = (Reason)reason;
                Debug.Log("AndroidNativeDownload :: Current Reason: " + result.ToString());
            }
            else
            {
                result = Reason.PAUSED_WAITING_FOR_NETWORK;
                HTTP_CODE = reason;
            }
            Debug.Log("AndroidNativeDownload :: Current Reason: " + result.ToString());
            return result;
                

        }
        catch (Exception S)
        {
            Debug.LogError("AndroidNativeDownload :: ERROR IN GET REASON");
            Debug.LogException(S);
            return Reason.ERROR_UNKNOWN;
        }
    }
    /// <summary>
    /// Returns the percentage of the current download 
    /// </summary>
    /// <param name="downloadId">DownloadId</param>
    /// <returns>DownloadPercentage</returns>
    public float GetPercentage(long downloadId)
    {
        AndroidJavaObject cursor = GetCursorForDownloadId(downloadId);
        try
        {
            int count = cursor.Call<int>("getCount");
            // -1 is returned both when no row matches and when reading fails.
            if (count < 1) { return -1; }
            cursor.Call<bool>("moveToFirst");
            int totalSizeColumn = cursor.Call<int>("getColumnIndex", COLUMN_TOTAL_SIZE_BYTES);
            int downloadedSoFarColumn = cursor.Call<int>("getColumnIndex", COLUMN_BYTES_DOWNLOADED_SO_FAR);
            long totalBytes = cursor.Call<long>("getLong", totalSizeColumn);
            long downloadedSoFarBytes = cursor.Call<long>("getLong", downloadedSoFarColumn);
            // e.g. 512 of 2048 bytes gives 25.
            float percentage = ((float)downloadedSoFarBytes / (float)totalBytes) * 100;


            return percentage;
        }
        catch (Exception S)
        {
            Debug.LogError("AndroidNativeDownload :: ERROR IN GET PERCENTAGE");
            Debug.LogException(S);
            return -1;
        }
    }

    public DownloadStatusReport GetDownloadStatusReport()
    {

        AndroidJavaClass downloadObserverClass = new AndroidJavaClass("com.mitetra.vrsandroidplugin.VRSDownloadObserver");
        // The absolute path is rebuilt by prepending persistentDataPath to the relative
        // TargetPath; the returned Java object exposes its results as fields, read below with Get.
        AndroidJavaObject vrsStatus = downloadObserverClass.CallStatic<AndroidJavaObject>  ("getVRSStatus", currentActivity,this.URL, Application.persistentDataPath + this.TargetPath);

        VRSStatus currentState = (VRSStatus)vrsStatus.Get<int>("vrsStatus");
        long totalBytes = vrsStatus.Get<long>("totalBytes");
        long downloadedBytes = vrsStatus.Get<long>("downloadedBytes");
        // This local hides the field, so polling never changes the instance's downloadID.
        long downloadID = vrsStatus.Get<long>("downloadID");

        DownloadStatusReport report = new DownloadStatusReport(downloadID, currentState, downloadedBytes, totalBytes);

        return report;
    }

    AndroidJavaObject GetCursorForDownloadId(long downloadId)
    {
        // A new Query is built only when none exists or the id has changed; the old one is
        // disposed first so its Java reference is released.
        if (bufferedQuery == null || bufferedQuery.Query == null || bufferedQuery.DownloadId != downloadId)
        {

            AndroidJavaObject downloadManagerQueryClass = new AndroidJavaClass("android.app.DownloadManager$Query");
            AndroidJavaObject downloadManagerQuery = new AndroidJavaObject("android.app.DownloadManager$Query");

            // setFilterById takes Java long varargs, hence the one-element array.
            downloadManagerQuery.Call<AndroidJavaObject>("setFilterById", new long[] { downloadId });

            if (bufferedQuery != null)
            {
                bufferedQuery.Dispose();
            }

            bufferedQuery = new BufferedQuery(downloadId, downloadManagerQuery);
        }
        AndroidJavaObject cursorClass = new AndroidJavaClass("android.database.Cursor");
        // Each call runs a new query, so every read sees current values; only the Query object is
        // reused.
        AndroidJavaObject cursor = downloadManager.Call<AndroidJavaObject>("query", bufferedQuery.Query);
        return cursor;
    }

    /// <summary>
    /// Aborts the Download removing the observing coroutine as well as the handled download manager download (maybe you need the ad permission)
    /// </summary>
    public void Abort()
    {
        // Removes the entry from DownloadManager by id; clearing isDownloading stops TrackProgress
        // after its current two-second wait.
        long[] longArray = new long[] { this.downloadID };
        downloadManager.Call<int>("remove", longArray);
        this.isDownloading = false;
    }
    /// <summary>
    /// Assumes if given url + local path is statred by android DownloadManager if so returns an AndroidDownload object on which you can call GetStatus/GetReason on
    /// </summary>
    /// <param name="url">Url of the file to download</param>
    /// <param name="localpath">Absoltue local path of the new file</param>
    /// <returns>AndroidDownload object for the given url and path</returns>
    public static AndroidNativeDownload AssumeDownloadForUrl(string url, string localpath)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass downloadObserverClass = new AndroidJavaClass("com.mitetra.vrsandroidplugin.VRSDownloadObserver");
        // Asks the plugin for the download matching this URL and absolute path; its state is only
        // logged, and its id is taken as is.
        AndroidJavaObject vrsStatus = downloadObserverClass.CallStatic<AndroidJavaObject>("getVRSStatus", currentActivity, url, localpath);


        VRSStatus currentState = (VRSStatus)vrsStatus.Get<int>("vrsStatus");
        long downloadID = vrsStatus.Get<long>("downloadID");

        string targetPath = localpath.Replace(Application.persistentDataPath, String.Empty);
        // The public constructor escapes the URL and strips persistentDataPath from localpath;
        // isDownloading is set afterwards so StartDownload will not enqueue a duplicate.
        AndroidNativeDownload obj = new AndroidNativeDownload(url, localpath);
        obj.isDownloading = true;
        obj.downloadID = downloadID;

        Debug.Log("Found Download with State: " + currentState);

        return obj;
       
       
    }
    /// <summary>
    /// Checks if the Url you gave has an active download going on and returns an object for it so you can track the current progress
    /// </summary>
    /// <param name="url">Url you want to check</param>
    /// <returns>AndroidNativeDownload of the running download; null if no download was found</returns>
    public static AndroidNativeDownload IsDownloadRunningForUrl(string url)
    {
        // Escaped the same way as in the URL setter, because the match below compares exact
        // strings with DownloadManager's stored uri.
        url = url.Replace(" ", "%20");
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass downloadManagerClass = new AndroidJavaClass("android.app.DownloadManager"); ;
        AndroidJavaObject downloadManager = currentActivity.Call<AndroidJavaObject>("getSystemService", Context_DOWNLOAD_SERVICE);

        AndroidJavaClass downloadManagerQueryClass = new AndroidJavaClass("android.app.DownloadManager$Query");
        AndroidJavaObject downloadManagerQuery = new AndroidJavaObject("android.app.DownloadManager$Query");
        int STATUS_PAUSED = 4;
        int STATUS_PENDING = 1;
        int STATUS_RUNNING = 2;
        // The status values are bits, so 4 | 1 | 2 = 7 selects every paused, pending or running
        // download in one query.
        int pausedPendingOrRunning = STATUS_PAUSED | STATUS_PENDING | STATUS_RUNNING;
        downloadManagerQuery.Call<AndroidJavaObject>("setFilterByStatus", pausedPendingOrRunning);

        AndroidJavaClass cursorClass = new AndroidJavaClass("android.database.Cursor");
        AndroidJavaObject cursor = downloadManager.Call<AndroidJavaObject>("query", downloadManagerQuery);


        int count = cursor.Call<int>("getCount");
        if (count > 0)
        {
            cursor.Call<bool>("moveToFirst");
            Debug.Log("AndroidNativeDownload :: Checking Running Downloads: " + count);
            long downloadId = -1;
            int URIColumn = cursor.Call<int>("getColumnIndex", COLUMN_URI);
            int IDColumn = cursor.Call<int>("getColumnIndex", COLUMN_ID);
            // Walks the rows in cursor order and stops at the first uri equal to url; if no row
            // matches, downloadId stays -1 and the method returns null.
            for (int i = 0; i < count; i++)
            {

                string uri = cursor.Call<string>("getString", URIColumn);
                Debug.Log("AndroidNativeDownload :: Checking Uri: " + uri);
                if (uri == url)
                {
                    downloadId = cursor.Call<long>("getLong", IDColumn);
                    Debug.Log("AndroidNativeDownload :: Found our Download! Download id is: " + downloadId);
                    break;
                }
                cursor.Call<bool>("moveToNext");
            }
            if (downloadId != -1)
            {
                // The returned object carries only the id; URL and TargetPath stay unset.
                return new AndroidNativeDownload(downloadId);
            }
        }
        else
        {
            Debug.Log("AndroidNativeDownload :: No Running Downloads.");
        }
        return null;
    }
    /// <summary>
    /// Loads a java.lang.Class by its fully qualified name through Java reflection; using disposes
    /// the temporary wrapper for java.lang.Class.
    /// </summary>
    public static AndroidJavaObject ClassForName(string className)
    {
        using (AndroidJavaClass clazz = new AndroidJavaClass("java.lang.Class"))
        {
            return clazz.CallStatic<AndroidJavaObject>("forName", className);
        }
    }
    /// <summary>
    /// Class.cast returns the same Java object typed as destClass and fails on the Java side if the
    /// object is not an instance of that class.
    /// </summary>
    public static AndroidJavaObject Cast(AndroidJavaObject source, string destClass)
    {
        using (AndroidJavaObject clazz = AndroidNativeDownload.ClassForName(destClass))
        {
            return clazz.Call<AndroidJavaObject>("cast", new object[] { source });
        }
    }

}
