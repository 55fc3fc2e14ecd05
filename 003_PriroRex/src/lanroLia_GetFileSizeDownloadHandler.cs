/*
 * Download handler used only to learn a resource's size. When UnityWebRequest delivers the
 * Content-Length it stores the value, passes it to the optional callback and aborts the request,
 * so the download stops after the headers. No body data is kept, and GetData returns null.
 */
using UnityEngine;
using UnityEngine.Networking;


public class lanroLia_GetFileSizeDownloadHandler : DownloadHandlerScript
{
    /// <summary>
    /// Receives the size once it is known.
    /// </summary>
    public delegate void GotFileSize(long contentLength);

    /// <summary>
    /// Stays -1 when the server sends no usable length.
    /// </summary>
    public int ContentLength = -1;

    private uint n;

    private readonly GotFileSize reportFileSize;
    private readonly UnityWebRequest request;

    public lanroLia_GetFileSizeDownloadHandler(UnityWebRequest request, GotFileSize reportMethod = null)
    {
        this.request = request;
        reportFileSize = reportMethod;
        Debug.Log("lanroLia_GetFileSizeDownloadHandler :: Init - Preparing for: " + request.url);
    }

    public lanroLia_GetFileSizeDownloadHandler(byte[] buffer)
        : base(buffer)
    {
    }

    protected override byte[] GetData()
    {
        return null;
    }

    /// <summary>
    /// Body bytes are discarded; returning false on an empty buffer tells UnityWebRequest to stop.
    /// </summary>
    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        if (data == null || data.Length < 1)
        {
            Debug.Log("lanroLia_GetFileSizeDownloadHandler :: ReceiveData - received a null/empty buffer");
            return false;
        }
        return true;
    }

    protected override void CompleteContent()
    {
        Debug.Log("Downloaded: " + n + " bytes");
        Debug.Log("lanroLia_GetFileSizeDownloadHandler :: CompleteContent - DOWNLOAD COMPLETE!");
    }


    public void Abort()
    {
        Debug.Log("lanroLia_GetFileSizeDownloadHandler :: CompleteContent - DOWNLOAD ABORTED!");
    }

    /// <summary>
    /// Negative lengths are neither stored nor reported, but the request is aborted either way, so
    /// it never goes on to the body.
    /// </summary>
    protected override void ReceiveContentLength(int contentLength)
    {
        Debug.Log("lanroLia_GetFileSizeDownloadHandler :: RECIEVED CONTENT-LENGTH:  - " + contentLength);
        if (contentLength >= 0)
        {
            ContentLength = contentLength;
            if (reportFileSize != null)
            {
                reportFileSize(contentLength);
            }
        }
        request.Abort();
    }
}
