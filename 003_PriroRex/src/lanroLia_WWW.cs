using System;
using System.Net;
using System.Threading;
using UnityEngine;

/// <summary>
/// Loads an image (file:// or http) on a background thread. A coroutine can yield on it, and isDone
/// may also be polled; the texture is made on first use, without mipmaps.
/// </summary>
public class lanroLia_WWW : CustomYieldInstruction
{
    private byte[] bytes;
    private Texture2D texture;
    private volatile bool done;

    public UnityEngine.ThreadPriority threadPriority { get; set; }
    public string error { get; private set; }
    public bool isDone { get { return done; } }
    public override bool keepWaiting { get { return !done; } }

    public lanroLia_WWW(string url)
    {
        new Thread(() =>
        {
            try
            {
                using (WebClient client = new WebClient())
                    bytes = client.DownloadData(url);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }) { IsBackground = true }.Start();
    }

    public Texture2D textureNoMipMapsNonReadable
    {
        get
        {
            if (texture == null)
            {
                texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                if (bytes != null)
                    texture.LoadImage(bytes, true);
            }
            return texture;
        }
    }
}
