/*
 * Runs an online check against the tour server and records the outcome in a static three-state
 * value: -1 before any result, 0 offline, 1 online. That value also drives lanroLia_XML.lanMode.
 * CheckNow creates a persistent host GameObject on first use, stores the caller's callback and
 * starts the checkConnection coroutine, which sends an HTTP GET, classifies the response and calls
 * the callback. A parallel timeout coroutine can abort the request after 40 seconds, stop the
 * check by name and report offline itself. HasInternetConnection and InternetConnectionWasChecked
 * only read the stored state, and stopCheck forces it to offline.
 */
using System;
using System.Collections;
using System.IO;
using BestHTTP;
using UnityEngine;
using UnityEngine.Networking;

public class lanroLia_InternetConnectionCheck : MonoBehaviour
{

    /// <summary>
    /// Receives true when online, plus a short category tag and a detail message for display.
    /// </summary>
    public delegate void InternetCheckResponse(bool online, string tag, string message);

    #region fields

    /// <summary>
    /// Static, so the result is shared by every instance; it stays -1 until a check or stopCheck
    /// sets it to 0 or 1.
    /// </summary>
    private static int lastCheck = -1;

    private static lanroLia_InternetConnectionCheck instance;

    /// <summary>
    /// Only the latest callback is kept; calling CheckNow again replaces the one a running check
    /// will call when it finishes.
    /// </summary>
    private InternetCheckResponse callback;

    string callbackTag = string.Empty;

    string callbackMsg = string.Empty;

    /// <summary>
    /// When set, Awake leaves an existing instance alone; Awake clears the flag again.
    /// </summary>
    bool skipDestroyCallOnce;

    /// <summary>
    /// When true, any finished check is overridden to offline with a DEBUG tag.
    /// </summary>
    public bool forceOffline = false;
#endregion
    #region methods

    /// <summary>
    /// Creates the host object lazily, so callers need no scene setup; the new component's Awake
    /// registers it as instance.
    /// </summary>
    public static void CheckNow(InternetCheckResponse callback = null)
    {
        if (instance == null)
        {
            GameObject instanceGo = new GameObject("lanroLia_InternetConnectionCheck GameObject");
            instance = instanceGo.AddComponent<lanroLia_InternetConnectionCheck>();
            instance.skipDestroyCallOnce = true;
        }

        // The callback is assigned before the check starts, so the coroutine reads it when it
        // finishes.
        instance.callback = callback;
        instance.CheckConnection();
    }

    public static bool HasInternetConnection()
    {

        // Before any result exists, this returns true, because -1 is not 0, and starts a check
        // with no callback.
        if (lastCheck == -1)
        {
            Debug.LogWarning("Call to HasInternetConnection() before first call to CheckNow(...)! Use StartUp.scene for realistic Testing!! (Will return YES and trigger a connection check now.)");
            CheckNow();
        }
        return lastCheck != 0;
    }

    /// <summary>
    /// Marks the connection offline, disables lanMode and stops every coroutine on the instance,
    /// including a running check and its timeout, so no callback follows. It relies on instance
    /// having been set by a component's Awake.
    /// </summary>
    public static void stopCheck()
    {
        lastCheck = 0;
        lanroLia_XML.lanMode = (lastCheck == 0) ? false : true;
        instance.StopAllCoroutines();
    }

    public static bool InternetConnectionWasChecked()
    {
        return (lastCheck > -1);
    }

    void Awake()
    {
        // A newer component replaces the older one: the older GameObject is destroyed unless the
        // flag says to keep it.
        if (instance != null && !skipDestroyCallOnce)
        {
            Destroy(instance.gameObject);
        }

        skipDestroyCallOnce = false;

        // Keeps the checker alive across scene loads, so a running coroutine is not cut off by a
        // scene change.
        DontDestroyOnLoad(this);

        instance = this;
    }

    void Update()
    {
    }

    public void CheckConnection()
    {
        // Starting by name lets timeoutInternetCheck stop it with
        // StopCoroutine("checkConnection"), which only matches coroutines started through that
        // string.
        StartCoroutine("checkConnection");
    }

    #endregion

    /// <summary>
    /// Decides the result in this order: network reachability, then the server's reply, then
    /// forceOffline; it finally updates lanMode and calls the callback.
    /// </summary>
    private IEnumerator checkConnection()
    {
        string checkAddress = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/onlinecheck/onlinecheck.php";

        // An online result requires the response body to contain this marker.
        string searchPattern = "onlineMiteTraCheck";

        // Seconds before the custom timeout aborts the request; this is longer than the 15 s
        // request timeouts set below.
        int timeout = 40;

        // When the OS reports no network at all, no request is sent and the check ends offline
        // straight away.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            callbackTag = "Your device is offline";
            callbackMsg = "No local network or carrier data network connection is available.";
            lastCheck = 0;
        }
        else
        {
            Debug.Log("Internet ConnectionCheck: Start Checking using: \"" + checkAddress + "\" and Timeout: " + timeout);

            using (HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(checkAddress, HTTPMethods.Get))
            {

                // set up request time out and cache
                request.ConnectTimeout = TimeSpan.FromSeconds(15f);
                request.Timeout = TimeSpan.FromSeconds(15f);
                // Disabling the cache makes each check reach the server rather than a stored copy.
                request.DisableCache = true;

                Coroutine timeoutCoR = null;

                // Placing a timeout.ignore file in Application.dataPath turns the custom timeout
                // off; the request's own 15 s timeouts still apply.
                if (!File.Exists(Path.Combine(Application.dataPath, "timeout.ignore")))
                {
                    timeoutCoR = StartCoroutine(timeoutInternetCheck(request, timeout));
                }
                else
                {
                    Debug.Log("Internet ConnectionCheck: Ignoring Timeout Because timeout.ignore file exists at: " + Application.dataPath);
                }
                request.Send();

                // HTTPRequest can be yielded as a coroutine, so this waits until the request is
                // done.
                yield return StartCoroutine(request);

                // Stopping the timeout here keeps it from aborting or reporting after the check
                // has already finished.
                if (timeoutCoR != null)
                {
                    StopCoroutine(timeoutCoR);
                }

                if (request.Response != null)
                {
                    string htmlContent = request.Response.DataAsText;
                    // An error state or an empty body both count as offline, even when a response
                    // arrived.
                    if (HTTPHelper.HasError(request) || string.IsNullOrEmpty(htmlContent))
                    {
                        Debug.LogWarning("Internet ConnectionCheck: Check unsuccessful. OFFLINE. Response Code: " + request.Response.StatusCode + " isError: " + (request.State != HTTPRequestStates.Finished) + " textNullOrEmpty: " + string.IsNullOrEmpty(htmlContent));
                        HTTPHelper.LogHttpRequestError(request);
                        callbackTag = "Server Response";
                        callbackMsg = request.Response.StatusCode + " - " + request.Response.Message;
                        lastCheck = 0;
                    } else if (htmlContent.Contains(searchPattern)) {
                        Debug.Log("Internet ConnectionCheck: Check Successful. Online. Response Code: " + request.Response.StatusCode);
                        // Seconds since the Unix epoch in UTC, logged beside the part of the body
                        // after its first underscore for comparison only; it does not affect the
                        // result.
                        double nowTimestamp = (System.DateTime.Now.ToUniversalTime() - new System.DateTime(1970, 1, 1)).TotalSeconds;   
                        Debug.Log("Timestamp Comparison: Online/Local: " + htmlContent.Split('_')[1] + "/" + nowTimestamp);
                        callbackTag = "Online";
                        callbackMsg = request.Response.StatusCode + " - " + request.Response.Message;
                        lastCheck = 1;
                    }
                    else
                    {
                        // A missing pattern counts as offline.
                        lastCheck = 0;
                        Debug.LogWarning("Internet ConnectionCheck: Coudln't find Pattern in Downloaded HTML: \"" + searchPattern +  "\". OFFLINE.");
                        Debug.Log("Internet ConnectionCheck: Downloaded HTML: [DOWNLOADEDHTML]" + htmlContent + "[/DOWNLOADEDHTML]");
                        callbackTag = "Pattern Verification";
                        callbackMsg = "The server didn't provide the html content we were looking for.";
                    }
                }
                else if (request.ProxyResponse != null || request.LastProxyResponse != null)
                {
                    // No direct response arrived but a proxy answered: the result is offline, and
                    // the proxy's status is reported.
                    Debug.LogError("PROXY RESPONSE NOT NULL BUT HTML RESPONSE IS!!");
                    HTTPResponse Hrequest = null;
                    // The current proxy response is used unless it is missing, has no positive
                    // status or has no message; in that case LastProxyResponse is used when
                    // present.
                    if ((request.ProxyResponse == null || request.ProxyResponse.StatusCode <= 0 || string.IsNullOrEmpty(request.ProxyResponse.Message)))
                    {
                        if (request.LastProxyResponse != null)
                        {
                            Debug.LogError("Using Last Proxy Response, as current one seems to broken or invalid!");
                            Hrequest = request.LastProxyResponse;
                        }
                        else
                        {
                            Hrequest = request.ProxyResponse;
                        }
                    }
                    else
                    {
                        Hrequest = request.ProxyResponse;
                    }
                   
                    Debug.LogError("PROXY RESPONSE Data: " + Hrequest.StatusCode + " - " + Hrequest.Message + " - " + Hrequest.ToString());
                    HTTPHelper.LogHttpRequestError(request);
                    lastCheck = 0;
                    callbackTag = "Proxy Response";
                    callbackMsg = Hrequest.StatusCode + " - " + Hrequest.Message;
                }
                else
                {
                    Debug.Log("Internet connectionCheck Response: is null");
                    HTTPHelper.LogHttpRequestError(request);
                    lastCheck = 0;
                    callbackTag = "No response from server";
                    // The advice text mentions proxy settings only when the request was sent
                    // through a proxy.
                    if (request.HasProxy)
                    {
                        callbackMsg = "Please check your wifi and internet connection or verify your proxy server address and port.";
                    }
                    else
                    {
                        callbackMsg = "Please check your wifi and internet connection.";
                    }
                }
            }
        }

        // forceOffline is applied after every branch, so it overrides even a successful check.
        if (forceOffline)
        {
            Debug.Log("Internet ConnectionCheck: FORCE OFFLINE!");
            callbackTag = "DEBUG";
            callbackMsg = "Offline mode is forced for this build.";
            lastCheck = 0;
        }

        // lanMode mirrors the result and is true only when the check ended online.
        lanroLia_XML.lanMode = (lastCheck == 0) ? false : true;

        if (callback != null)
        {
            callback(lastCheck != 0, callbackTag, callbackMsg);
        }
    }

    void StoreLastStatus()
    {
    }

    /// <summary>
    /// Waits the given seconds, then aborts the request, records offline and reports through the
    /// callback itself.
    /// </summary>
    private IEnumerator timeoutInternetCheck(HTTPRequest request, int seconds)
    {
        yield return new WaitForSeconds(seconds);
        Debug.LogWarning("Internet ConnectionCheck: TIMEDOUT BY CUSTOM CODE. OFFLINE.");
        Debug.Log("Internet ConnectionCheck: Place timeout.ignore file at" + Application.dataPath + " to disable this custom timeout. WARNING: RESULTS CAN BE UNSTABLE");
        request.Abort();
        HTTPHelper.LogHttpRequestError(request);
        lastCheck = 0;
        // Stopping checkConnection by name ends that coroutine before it reaches its own callback,
        // so the caller gets this timeout result instead.
        StopCoroutine("checkConnection");
        lanroLia_XML.lanMode = (lastCheck == 0) ? false : true;
        callbackTag = "Internal timeout";
        callbackMsg = "The request was canceled because it had no response after " + seconds + " seconds." + Environment.NewLine + "Last known State: " + request.State;
        if (callback != null)
        {
            callback(lastCheck != 0, callbackTag, callbackMsg);
        }
    }
}
