// Stand-in for the JPGEncoder community script: encodes a Texture2D's pixels as a real JPEG file
// (through the engine stand-in's EncodeToJPG, System.Drawing), blocking or on a worker thread;
// isDone turns true when the bytes are made and the file, if one was named, is written.
using System;
using System.IO;
using System.Threading;
using UnityEngine;

public class JPGEncoder
{
    private byte[] bytes;
    private volatile bool done;

    /// <summary>Whether encoding and writing have finished (also after a failure, which is logged).</summary>
    public bool isDone { get { return done; } }

    public JPGEncoder(Texture2D texture, float quality, string path, bool blocking)
    {
        // The pixels are copied on the calling thread; the worker only encodes the copy.
        var copy = new Texture2D(texture.width, texture.height, TextureFormat.RGB24, false);
        copy.SetPixels32(texture.GetPixels32());
        int q = Mathf.Clamp(Mathf.RoundToInt(quality), 1, 100);
        if (blocking) Encode(copy, q, path);
        else new Thread(() => Encode(copy, q, path)) { IsBackground = true }.Start();
    }

    private void Encode(Texture2D copy, int quality, string path)
    {
        try
        {
            bytes = copy.EncodeToJPG(quality);
            if (!string.IsNullOrEmpty(path)) File.WriteAllBytes(path, bytes);
        }
        catch (Exception e)
        {
            Debug.LogError("JPGEncoder: " + e.Message);
        }
        finally
        {
            done = true;
        }
    }
}
