/*
 * Static helpers for BestHTTP requests. One builds a request with fixed defaults. One decides
 * whether a finished request failed. One writes every available failure detail to the Unity log,
 * and optionally to a user notification. The three share no state and can be called in any order.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Net.Sockets;
using BestHTTP;

public class HTTPHelper : MonoBehaviour
{
    /// <summary>
    /// A request counts as failed when its state comes after Finished in the state enum, when no
    /// response arrived, when an exception is attached, or when the status is 404 or 405; other
    /// codes such as 500 count as success here. The null test on Response comes before the status
    /// tests, so short-circuiting keeps them from reading a missing response.
    /// </summary>
    public static bool HasError(BestHTTP.HTTPRequest request)
    {
        return request.State > HTTPRequestStates.Finished ||
                request.Response == null ||
                request.Exception != null ||
                request.Response.StatusCode == 404 ||
                request.Response.StatusCode == 405;
    }

    /// <summary>
    /// Logs the URI and state, plus whichever of the response, proxy response and exception exist;
    /// with showUserNotification the URI and exception text also go out as warning notifications.
    /// </summary>
    public static void LogHttpRequestError(BestHTTP.HTTPRequest request, bool showUserNotification = false)
    {
        Debug.LogError("###### HTTP REQUEST ERROR: " + request.Uri);
        if (showUserNotification)
        {
            lanroLia_Notification.Warning("###### HTTP REQUEST ERROR: " + request.Uri);
        }
        if (request.Response != null)
        {
            Debug.LogError("Response: " + request.Response.StatusCode + " " + request.Response.Message);
        }
        if (request.ProxyResponse != null)
        {
            Debug.LogError("ProxyResponse: " + request.ProxyResponse.StatusCode + " " + request.ProxyResponse.Message);
        }
        Debug.LogError("States: " + request.State);
        if (request.Exception != null)
        {
            Debug.LogError("Exception: " + request.Exception.ToString());
            if (showUserNotification)
            {
                lanroLia_Notification.Warning("###### EXCEPTION: " + request.Exception.ToString());
            }
            Debug.LogError("Exception StackTrace: " + request.Exception.StackTrace);
            Debug.LogError("Exception Data Count:" + request.Exception.Data.Count);
            if (request.Exception.Data.Count > 0)
            {
                Debug.LogError("  Extra details:");
                foreach (System.Collections.DictionaryEntry de in request.Exception.Data)
                {
                    // Each exception Data key is quoted and left-aligned in 20 characters, so a
                    // key code prints as 'code' followed by padding before its value.
                    string message = string.Format(
                        "    Key: {0,-20}      Value: {1}",
                        "'" + de.Key.ToString() + "'",
                        de.Value
                       );
                    Debug.LogError(message);

                }
            }
        }
    }

    public static BestHTTP.HTTPRequest GetDefaultHttpRequest(string url, BestHTTP.HTTPMethods method, OnRequestFinishedDelegate callback = null)
    {
        Debug.Log("Send a http request: " + url);


        BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(url), method);
        // The request gives up after 15 seconds.
        request.Timeout = TimeSpan.FromSeconds(15);

        if (request != null)
        {
            request.Callback = callback;
        }

        // Caching is turned off so each call reaches the server.
        request.DisableCache = true;
        return request;
    }
}
