/*
 * Download handler that writes the response body straight to a file instead of keeping it in
 * memory. The first constructor creates or overwrites TargetFile; each chunk is appended, and the
 * optional callback gets the running byte total, the content length and the request's progress as
 * a percentage. On completion or Abort the stream is flushed and closed.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class lanroLia_SaveToFileDownloadHandler : DownloadHandlerScript
{
    /// <summary>
    /// contentLength is -1 when the server sends none.
    /// </summary>
    public delegate void ProgressReport(uint bytesLoaded, int contentLength, float percentage);

    private FileStream fileStream;

    private uint n;

    private readonly ProgressReport reportProgress;
    private readonly UnityWebRequest request;

    /// <summary>
    /// Holds the length reported by ReceiveContentLength; -1 until then.
    /// </summary>
    private int contentLength = -1;

    public lanroLia_SaveToFileDownloadHandler(UnityWebRequest request, string targetFile, ProgressReport reportMethod = null)
        : base()
    {
        this.request = request;
        TargetFile = targetFile;
        reportProgress = reportMethod;
        Debug.Log("lanroLia_SaveToFileDownloadHandler :: Init - Preparing for: " + request.url);
        CreateFileStream();
    }

    public lanroLia_SaveToFileDownloadHandler(byte[] buffer)
        : base(buffer)
    {
        if (TargetFile != null)
        {
            CreateFileStream();
        }
    }

    public string TargetFile { get; private set; }

    /// <summary>
    /// Closes a stream left open before opening a new one; FileMode.Create truncates any existing
    /// file.
    /// </summary>
    private void CreateFileStream()
    {
        if (fileStream != null)
        {
            fileStream.Close();
            fileStream = null;
        }
        fileStream = new FileStream(TargetFile, FileMode.Create);
    }

    protected override byte[] GetData()
    {
        return null;
    }

    /// <summary>
    /// Returning false stops the download, both for an empty buffer and when no file stream exists.
    /// </summary>
    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        if (data == null || data.Length < 1)
        {
            Debug.Log("lanroLia_SaveToFileDownloadHandler :: ReceiveData - received a null/empty buffer");
            return false;
        }
        if (fileStream != null)
        {
            // n is a running total, so reports are cumulative: after chunks of 1000 and 500 bytes
            // the callback receives 1500.
            n += (uint)dataLength;
            fileStream.Write(data, 0, dataLength);

            if (reportProgress != null)
            {
                reportProgress(n, contentLength, request.downloadProgress * 100);
            }

            return true;
        }
        Debug.Log("lanroLia_SaveToFileDownloadHandler :: ReceiveData - fileStream is null!!");
        return false;
    }

    protected override void CompleteContent()
    {
        Debug.Log("Downloaded: " + n + " bytes");
        CleanUp();
        Debug.Log("lanroLia_SaveToFileDownloadHandler :: CompleteContent - DOWNLOAD COMPLETE!");
    }


    public void Abort()
    {
        CleanUp();
        Debug.Log("lanroLia_SaveToFileDownloadHandler  :: CompleteContent - DOWNLOAD ABORTED!");
    }

    /// <summary>
    /// Flushes before closing so buffered bytes reach the file.
    /// </summary>
    private void CleanUp()
    {
        fileStream.Flush();
        fileStream.Close();
        fileStream = null;

    }

    /// <summary>
    /// Returns a fraction, not a percent: 512 bytes of 2048 give 0.25.
    /// </summary>
    protected override float GetProgress()
    {
        float percent = (float)n / contentLength;
        return percent;
    }


    protected override void ReceiveContentLength(int contentLength)
    {
        this.contentLength = contentLength;
    }

}
