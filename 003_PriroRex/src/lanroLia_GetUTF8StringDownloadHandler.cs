/*
 * Download handler that collects the whole response body in a memory stream and, when the download
 * completes, copies it into a byte array that GetData and GetText then return. The stream is
 * created in the parameterless constructor, presized when a content length arrives, and closed on
 * completion, Abort or Dispose. Before completion both getters return null.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;


public class lanroLia_GetUTF8StringDownloadHandler : DownloadHandlerScript
{
    private int n;

    private MemoryStream ms;
    private byte[] bufferedData;
    /// <summary>
    /// Last non-negative content length reported; -1 until then.
    /// </summary>
    private int ContentLength = -1;

    public lanroLia_GetUTF8StringDownloadHandler()
    {
        ms = new MemoryStream();
        Debug.Log("lanroLia_GetUTF8StringDownloadHandler :: Init - Preparing");
    }

    public lanroLia_GetUTF8StringDownloadHandler(byte[] buffer) : base(buffer)
    {
    }

    protected override byte[] GetData()
    {
        return bufferedData;
    }

    protected override string GetText()
    {
        // Decodes with Encoding.Default and returns null before completion.
        return bufferedData != null ? System.Text.Encoding.Default.GetString(bufferedData) : null;
    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        if (data == null || data.Length < 1)
        {
            Debug.Log("lanroLia_GetUTF8StringDownloadHandler :: ReceiveData - received a null/empty buffer");
            return false;
        }
        // Only the first dataLength bytes of the buffer are valid, so only they are written; n
        // keeps the running total for the completion log.
        ms.Write(data, 0, dataLength);

        n += dataLength;

        return true;
    }

    protected override void CompleteContent()
    {
        Debug.Log("Downloaded: " + n + " bytes");
        // The bytes are copied out before the stream is closed and dropped.
        bufferedData = ms.ToArray();
        ms.Flush();
        ms.Close();
        ms.Dispose();
        ms = null;
        Debug.Log("lanroLia_GetUTF8StringDownloadHandler :: CompleteContent - DOWNLOAD COMPLETE!");
    }

    /// <summary>
    /// Setting ms to null makes a second call, or a call after completion, do nothing.
    /// </summary>
    public void Dispose()
    {
        if (ms != null)
        {
            ms.Flush();
            ms.Close(); 
            ms.Dispose();
            ms = null;
        }
    }


    public void Abort()
    {
        if (ms != null)
        {
            ms.Flush();
            ms.Close();
            ms.Dispose();
            ms = null;
        }

        Debug.Log("lanroLia_GetUTF8StringDownloadHandler :: CompleteContent - DOWNLOAD ABORTED!");
    }

    protected override void ReceiveContentLength(int contentLength)
    {
        Debug.Log("lanroLia_GetUTF8StringDownloadHandler :: RECIEVED CONTENT-LENGTH:  - " + contentLength);
        if (contentLength >= 0)
        {
            ContentLength = contentLength;
            // Presizing the stream to the announced length keeps it from regrowing as chunks
            // arrive.
            ms.Capacity = contentLength;
        }
    }
}
