/*
 * Copies Unity log messages into a timestamped text file under a relative logs folder. Init
 * creates one hidden GameObject that carries the handler. Awake subscribes to
 * Application.logMessageReceived and opens the writer. Each message is written and flushed. A
 * write failure or the object's destruction unsubscribes and closes the file. Exceptions are
 * swallowed throughout, so logging problems never reach the rest of the program.
 */
using UnityEngine;
using System;
using System.IO;

public class OmnityLogHandler : MonoBehaviour
{
    private const string persistentLogDirectory = "logs";

    private StreamWriter m_StreamWriter;

    public static void Init()
    {
        if (me == null)
        {
            me = new GameObject("HeartRateMonitorLogHandler", new Type[] { typeof(OmnityLogHandler) }).GetComponent<OmnityLogHandler>(); // Force creation of the log handler
            me.hideFlags = HideFlags.HideAndDontSave;       // Prevent the handler from being saved to a Prefab or shown in the scene
        }
    }

    void Awake()
    {
        try
        {
            // The folder is never created here. Without it, no file is opened and no subscription
            // is made.
            if (Directory.Exists(persistentLogDirectory))
            {
                Application.logMessageReceived += handleUnityLog;

                // Slashes, colons and spaces in the current date-time text become underscores so
                // the text can be used in a file name.
                m_StreamWriter = new StreamWriter(persistentLogDirectory + "/" + "log_" + DateTime.Now.ToString().Replace("/", "_").Replace(":", "_").Replace(" ", "_") + ".txt");
            }
        }
        catch (Exception)
        {
        }
    }

    void OnDestroy()
    {
        Close();
        // Clearing the static reference lets a later Init create a fresh handler.
        me = null;
    }

    private void Close()
    {
        try
        {
            Application.logMessageReceived -= handleUnityLog;

            if (m_StreamWriter != null)
            {
                m_StreamWriter.Close();
                m_StreamWriter = null;
            }
        }
        catch (Exception)
        {
        }
    }

    private void handleUnityLog(string logString, string stackTrace, LogType type)
    {
        if (m_StreamWriter != null)
        {
            try
            {
                m_StreamWriter.WriteLine("-------");
                m_StreamWriter.Write(type);
                m_StreamWriter.Write(" ");
                m_StreamWriter.WriteLine(DateTime.Now);
                m_StreamWriter.WriteLine(logString);
                m_StreamWriter.WriteLine(stackTrace);
                m_StreamWriter.Flush();
            }
            catch (Exception)
            {
                Close();
            }
        }
    }

    private static OmnityLogHandler me = null;
}
