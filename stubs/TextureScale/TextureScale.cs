// Stand-in for the TextureScale community script: resizes a Texture2D in place, its pixels
// resampled with bilinear filtering.
using UnityEngine;

public static class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        int w = tex.width, h = tex.height;
        if (w == 0 || h == 0 || newWidth <= 0 || newHeight <= 0)
        {
            tex.Resize(Mathf.Max(0, newWidth), Mathf.Max(0, newHeight));
            return;
        }
        Color[] src = tex.GetPixels();
        var dst = new Color[newWidth * newHeight];
        // Pixel centres of the new size map onto the old one across its full extent.
        float ratioX = newWidth > 1 ? (float)(w - 1) / (newWidth - 1) : 0f;
        float ratioY = newHeight > 1 ? (float)(h - 1) / (newHeight - 1) : 0f;
        for (int y = 0; y < newHeight; y++)
        {
            float fy = y * ratioY;
            int y0 = Mathf.Min((int)fy, h - 1), y1 = Mathf.Min(y0 + 1, h - 1);
            float ty = fy - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float fx = x * ratioX;
                int x0 = Mathf.Min((int)fx, w - 1), x1 = Mathf.Min(x0 + 1, w - 1);
                float tx = fx - x0;
                Color top = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], tx);
                Color bottom = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], tx);
                dst[y * newWidth + x] = Color.Lerp(top, bottom, ty);
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(dst);
        tex.Apply();
    }
}
