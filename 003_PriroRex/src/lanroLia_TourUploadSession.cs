using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using UnityEngine;

/// <summary>
/// Lanrolia_ share tour interface : custom made http request ect. for upload
/// used for hoffentlich ermöglicht: Create a session & upload tour-files to server
/// </summary>
public class lanroLia_TourUploadSession
{
    /// <summary>
    /// MonoBehaviour that runs the coroutines; it must stay alive for the whole upload.
    /// </summary>
    private MonoBehaviour behavior;

    private string sessionID;

    private string username;

    private string password;

    private string tourname;

    private List<string> uploadTourQueue;

    private List<string> uploadAccountQueue;

    private Dictionary<string, string> metaData;

    private UploadFinished onUploadSessionFinished;

    private UploadProgress onUploadProgress;

    /// <summary>
    /// -1 until the first file starts; then tour files take 0..n-1 and account files follow from n.
    /// </summary>
    private int currentFileIndex = -1;

    public delegate void UploadFinished();

    public delegate void UploadProgress(lanroLia_TourUploadSession session, int currentFileIndex, float progress);

    /// <summary>
    ///     Constructs a new upload session.<br />
    ///     A session needs to be created before the upload and can be completed with CreateRequestFinish().
    /// </summary>
    /// <param name="behavior">MonoBehaviour used for the upload</param>
    /// <param name="username">Username used to create the session</param>
    /// <param name="password">Password used to create the session</param>
    /// <param name="tourname">Name of the tour</param>
    /// <param name="onUploadProgress">Called when a file upload is in progress</param>
    /// <param name="onUploadSessionFinished">Called when the session has finished</param>
    public lanroLia_TourUploadSession(MonoBehaviour behavior, string username, string password, string tourname,
        UploadProgress onUploadProgress, UploadFinished onUploadSessionFinished)
    {
        this.behavior = behavior;
        this.username = username;
        this.password = password;
        this.tourname = tourname;
        this.onUploadSessionFinished = onUploadSessionFinished;
        this.onUploadProgress = onUploadProgress;
        uploadTourQueue = new List<string>();
        uploadAccountQueue = new List<string>();
        metaData = new Dictionary<string, string>();
    }

    /// <summary>
    ///     Adds a file to upload to the queue.
    /// </summary>
    /// <param name="file">The file to upload</param>
    public void AddTourFileToQueue(string file)
    {
        uploadTourQueue.Add(file);
    }

    /// <summary>
    /// Adds an account file to upload to the queue. Account files will not have versioning written to it. They will always 
    /// be overwritten on upload.
    /// </summary>
    /// <param name="file">Filepath of the file to be uploaded</param>
    public void AddAccountFileToQueue(string file)
    {
        uploadAccountQueue.Add(file);
    }

    /// <summary>
    ///     Adds meta data to send.
    /// </summary>
    /// <param name="option">Meta data option</param>
    /// <param name="value">Meta data value</param>
    public void AddMetaData(string option, string value)
    {
        // Dictionary.Add throws when the same option is added twice.
        metaData.Add(option, value);
    }

    /// <summary>
    /// Starts the upload through the coroutine
    /// </summary>
    public Coroutine StartTransfer(string deviceid)
    {
        // Queues and metadata must be filled before this is called; later additions may be missed
        // or break the enumeration.
        return behavior.StartCoroutine(Upload(deviceid));
    }

    /// <summary>
    /// Creates createsession request
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <param name="tourname">The tourname.</param>
    /// <param name="deviceid">The device id.</param>
    /// <returns>Tour Session Http request</returns>
    public static HTTPRequest CreateSessionRequest(string username, string password, string tourname, string deviceid) {
        var request = HTTPHelper.GetDefaultHttpRequest(lanroLia_ShareTour.TOUR_SERVER_API + "/createsession",
            HTTPMethods.Post);
        request.AddField("login", username);
        request.AddField("password", password);
        request.AddField("tourName", tourname);
        request.AddField("deviceid", deviceid);
        request.Send();
        return request;
    }

    /// <summary>
    ///     Creates the finish request.<br />
    ///     This must be sent to finish a session
    /// </summary>
    /// <param name="sessionID">The session ID</param>
    /// <returns></returns>
    public static HTTPRequest FinishSessionRequest(string sessionID)
    {
        var request = HTTPHelper.GetDefaultHttpRequest(lanroLia_ShareTour.TOUR_SERVER_API + "/finishsession",
            HTTPMethods.Post);
        request.AddField("sessionID", sessionID);
        request.Send();
        return request;
    }

    /// <summary>
    /// Coroutine that uploads the files and gets the needed session id form the server
    /// </summary>
    private IEnumerator Upload(string deviceid)
    {
        // 1. STEP
        // Create Session with username + password 
        var createSessionRequest = CreateSessionRequest(username, password, tourname, deviceid);
        // A BestHTTP request can be yielded on as a coroutine to wait until it completes.
        yield return behavior.StartCoroutine(createSessionRequest);

        // Error handling
        if (HTTPHelper.HasError(createSessionRequest))
        {
            HTTPHelper.LogHttpRequestError(createSessionRequest, true);
            yield break;
        }

        var response = createSessionRequest.Response.DataAsText;
        
        // The server reports failure as plain text in the body; any other body is taken to be the
        // session ID.
        if (response == "LOGIN_FAILED")
        {
            Debug.LogError("Login failed! (" + response + ")");
            yield break;
        }

        if (response == "NOTHING_DONE")
        {
            Debug.LogError("Internal Error!  (" + response + ")");
            yield break;
        }

        sessionID = response;
        Debug.Log("Session id is:" + sessionID);

        foreach (var option in metaData.Keys)
        {
            var value = metaData[option];
            Debug.Log("Uplading meta-data: " + option);
            var request = HTTPHelper.GetDefaultHttpRequest(
                lanroLia_ShareTour.TOUR_SERVER_API + "/session/metadata/", HTTPMethods.Post);
            request.AddField("sessionId", sessionID);
            request.AddField("option", option);
            request.AddField("value", value);
            request.Send();
            yield return behavior.StartCoroutine(request);

            // Failures are only logged and the loop continues; the server response is logged
            // only when there was no error.
            if (HTTPHelper.HasError(request))
            {
                HTTPHelper.LogHttpRequestError(request, true);
            }
            else
            {
                Debug.Log("Server Response for Meta-Data-Upload: " + request.Response.DataAsText);
            }
        }



        // 2. STEP
        // Now send the files
        for (var i = 0; i < uploadTourQueue.Count; i++) {
            var file = uploadTourQueue[i];
            currentFileIndex = i;
            Debug.Log("Uplading local file: " + file);
            var filename = Path.GetFileName(file);
            var subPath = Path.GetDirectoryName(file);
            // Computes a path relative to the project folder with "/" replaced by "!", but it is
            // only logged; the URL uses only the file name, so files with equal names in different
            // folders upload to the same name.
            subPath = subPath.Replace(Path.GetDirectoryName(Application.dataPath), string.Empty)
                .Replace("/", "!");
            Debug.Log("Generated subPath: \"" + subPath + "\"");

            var request = HTTPHelper.GetDefaultHttpRequest(
                lanroLia_ShareTour.TOUR_SERVER_API + "/session/upload/" + sessionID + "/" + filename + "/update",
                HTTPMethods.Post, OnUploadFinished);
            // The FileStream is handed to the request as its upload stream and is not closed here.
            request.UploadStream = new FileStream(@file, FileMode.Open);
            request.OnUploadProgress = OnUploadProgress;
            request.Send();
            var time = Time.realtimeSinceStartup;
            yield return behavior.StartCoroutine(request);
            var uploadTime = Time.realtimeSinceStartup - time;
            Debug.Log("Upload took: " + uploadTime + "Seconds");

            if (HTTPHelper.HasError(request))
            {
                HTTPHelper.LogHttpRequestError(request, true);
                yield break;
            }
            else
            {
                Debug.Log("Server Response for Upload: " + request.Response.DataAsText);
            }
        }
        
        
        for (var i = 0; i < uploadAccountQueue.Count; i++)
        {
            var file = uploadAccountQueue[i];
            // Continues the index after the tour files so progress callbacks count all files as
            // one sequence; e.g. with 3 tour files, the first account file is index 3.
            currentFileIndex = uploadTourQueue.Count + i;
            Debug.Log("Uplading local file: " + file);
            var filename = Path.GetFileName(file);

            var request = HTTPHelper.GetDefaultHttpRequest(
                lanroLia_ShareTour.TOUR_SERVER_API + "/session/upload/" + sessionID + "/account/" + filename + "/update",
                HTTPMethods.Post, OnUploadFinished);
            request.UploadStream = new FileStream(@file, FileMode.Open);
            request.OnUploadProgress = OnUploadProgress;
            request.Send();
            var time = Time.realtimeSinceStartup;
            yield return behavior.StartCoroutine(request);
            var uploadTime = Time.realtimeSinceStartup - time;
            Debug.Log("Upload took: " + uploadTime + "Seconds");

            if (HTTPHelper.HasError(request))
            {
                HTTPHelper.LogHttpRequestError(request, true);
                yield break;
            }
            else
            {
                Debug.Log("Server Response for Upload: " + request.Response.DataAsText);
            }
        }


        // 3. STEP
        // Finish Session
        var finishSessionRequest = FinishSessionRequest(sessionID);
        yield return behavior.StartCoroutine(finishSessionRequest);

        // Error handling
        if (HTTPHelper.HasError(finishSessionRequest))
        {
            HTTPHelper.LogHttpRequestError(finishSessionRequest, true);
            yield break;
        }

        // Only the text before the first '-' is read as the tour number, e.g. "42-abc" gives 42.
        var str = finishSessionRequest.Response.DataAsText.Split('-')[0];
        var result = 0;
        if (!int.TryParse(str, out result))
        {
            result = 0;
            Debug.LogError("Could not parse response form server (" + str + ") choosing 0 as Tour number");
        }

        // Written only after a successful finish, so a failed session keeps the old version file.
        File.WriteAllText(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/tour.version",
            result.ToString());

        Debug.Log("Sesson finished! Response: " + finishSessionRequest.Response.DataAsText);

        // Done
        onUploadSessionFinished();
    }

    private void OnUploadProgress(HTTPRequest originalRequest, long uploaded, long uploadLength)
    {
        // Percent from 0 to 100; if uploadLength is 0 the float division gives NaN or infinity.
        var amt = ((float)uploaded / uploadLength) * 100;
        Debug.Log("Uploaded: " + amt.ToString("F2") + "%");
        onUploadProgress(this, currentFileIndex, amt);
    }

    private void OnUploadFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        Debug.Log("Finished file upload");
    }
}
