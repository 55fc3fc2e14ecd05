/*
 * Sends an issue report, made of a message plus a copy of the player's output log, as a form POST
 * when F4 is pressed in debug mode, at most once every five seconds. Update checks the debug flag
 * and the cooldown, reportIssue reads the log through a temporary copy, and the PostIssue
 * coroutine uploads the fields and logs the outcome. The static ReportIssue lets other code send a
 * report through the last instance whose Awake ran.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using UnityEngine;
using UnityEngine.Networking;

public class lanroLia_IssueReporter : MonoBehaviour
{
    public cpymngr cpy;
    static lanroLia_IssueReporter instance;
    /// <summary>
    /// Starts far in the past, so the first F4 press is never blocked by the cooldown.
    /// </summary>
    float lastTime = -250f;
    float cooldown = 5f;

    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F4))
        {
            if (!lanroLia_XML.debugOutput)
            {
                lanroLia_Notification.Info("You need to be in Debug Mode to sent an Issue Report. Please hold F12 while starting the VR-Suite to enable it.");
                return;
            }
            // Example: after a report at 12 s, presses are refused until Time.time passes 17 s.
            if ((lastTime + cooldown) > Time.time)
            {
                lanroLia_Notification.Info("You already sent an issue report a few seconds ago.");
                return;
            }
            ReportIssue("Issue Report!", true);
            lanroLia_Notification.Info("Your outputlog was sent to our customers service.");
            lastTime = Time.time;
        }
    }

    public static void ReportIssue(string message, bool attachOutputlog)
    {
        instance.reportIssue(message, attachOutputlog);
    }

    public void reportIssue(string message, bool attachOutputlog)
    {
        string version = "1.6.0-1780";
        string license = cpy.ClearName;
        string outputlog = "Not available";
        // The path is built from the AppData variable; where that variable is not set, the
        // placeholder stays unexpanded and the file is not found.
        string outputlogPath = Environment.ExpandEnvironmentVariables(@"%AppData%\..\LocalLow\miteTra\VR-Suite\output_log.txt");
        if (!File.Exists(outputlogPath))
        {
            Debug.LogError("LOGFILE NOT FOUND!!! " + outputlogPath);
        }
        if (attachOutputlog && File.Exists(outputlogPath))
        {
            // The log is read from a copy placed in Application.dataPath, and the copy is deleted
            // right after reading.
            string tmpPath = Path.Combine(Application.dataPath, "output_log_backup.txt");
            File.Copy(outputlogPath, tmpPath);
            outputlog = File.ReadAllText(tmpPath);
            File.Delete(tmpPath);
            if (outputlog == null || outputlog.Length < 1)
            {
                outputlog = "Not available, reading attempt failed";
            }
        }

        // The upload runs as a coroutine on this instance, so this call returns before the request
        // completes.
        StartCoroutine(PostIssue(message, version, license, outputlog));
    }

    IEnumerator PostIssue(string message, string version, string license, string outputlog)
    {
        // The environment variable REPORT_SERVER_HTTP points the report at another server.
        using (HTTPRequest request = HTTPHelper.GetDefaultHttpRequest((Environment.GetEnvironmentVariable("REPORT_SERVER_HTTP") ?? "http://www.reports.example") + "/vrs_error_reporter/app_exception_reporter.php", HTTPMethods.Post))
        {
            request.AddField("error_message", message);
            request.AddField("version", version);
            request.AddField("liecense_name", license);
            request.AddField("stacktrace", outputlog);

            request.Send();

            yield return request;

            // Any state other than Finished is logged as an error; the response status code itself
            // is not checked.
            if (request.State != HTTPRequestStates.Finished)
            {
                Debug.LogError("Issue Reporter ERROR: " + (request.Response != null ? request.Response.Message : request.State.ToString()));
            }
            else
            {
                Debug.Log("Issue Reporter: Form upload complete!");
            }
        }
    }
}
