/*
 * Shrinks image files on disk so that neither side is larger than 4096 pixels. The coroutine
 * patchTourforios loads each collected file through WWW into a Texture2D. When a side is over
 * 4096, it scales the image with ResizeTexture and overwrites the file with JPEG bytes.
 * ResizeTexture resamples a texture in place with one of three filters. It stages pixels in the
 * shared aSourceColor and aColor fields and clears both before returning.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Script to patch images bigger than 4096 due to a limitation of metal gpu on iOS


public class OLD_lanroLia_iOSPatcher : MonoBehaviour
{
    /// <summary>
    /// Selects the sampling rule that ResizeTexture applies to each destination pixel.
    /// </summary>
    public enum ImageFilterMode : int
    {
        Nearest = 0,
        Biliner = 1,
        Average = 2,
    }

    /// <summary>
    /// Holds the source pixels and the destination buffer of the current ResizeTexture call; both
    /// are set to null when that call finishes.
    /// </summary>
    private Color[] aSourceColor;
    private Color[] aColor;

    IEnumerator patchTourforios(string path)
    {
        List<string> allFiles = new List<string>();
        // The path gets a trailing slash, and the regex, anchored at the end of names, is passed
        // along with the list that the loop below walks.
        lanroLia_ShareTour.DeepListFilesinDirectory(path + "/", allFiles, @"\w*(media.xml|files.xml|.backup|.lock|Thumbs.db|.wav|.mp3|.mp4|.avi|.exe|.zip)$");


        Texture2D patchtexture = null;

        foreach (string file in allFiles)
        {
            string usedpath = file;

            WWW www = new WWW("file://" + usedpath);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("WWW Error: " + www.error);
            }

            // LoadImageIntoTexture sets the texture to the image's own dimensions, so the 4x4 size
            // does not limit what is loaded.
            patchtexture = new Texture2D(4, 4, TextureFormat.RGB24, false);
            www.LoadImageIntoTexture(patchtexture);


            if (patchtexture.width > 4096 || patchtexture.height > 4096)
            {
                Debug.Log("Patching: " + file);
                // The scale comes from the longer side so that side lands exactly on 4096:
                // 8192x6000 gives 4096/8192 = 0.5, which makes 4096x3000. With equal sides the
                // height branch gives the same result.
                float scale = 1;
                if (patchtexture.width > patchtexture.height)
                {
                    scale = 4096.0f / patchtexture.width;
                }
                else
                {
                    scale = 4096.0f / patchtexture.height;
                }

                patchtexture = ResizeTexture(patchtexture, ImageFilterMode.Nearest, scale);

                // The file is rewritten as JPEG under its original name, whatever format it had
                // before.
                byte[] texturedata = patchtexture.EncodeToJPG();
                System.IO.File.Delete(file);
                System.IO.File.WriteAllBytes(file, texturedata);
            }
            else {
                Debug.Log("Patcher:" + file + " is ok: " + patchtexture.width + " : " + patchtexture.height);
            }

            // The texture and the loader are released on every pass, and UnloadUnusedAssets runs,
            // so large images do not pile up across files.
            UnityEngine.Object.Destroy(patchtexture);
            patchtexture = null;

            www.Dispose();
            Resources.UnloadUnusedAssets();
        }
    }


    public Texture2D ResizeTexture(Texture2D pSource, ImageFilterMode pFilterMode, float pScale)
    {

        //*** Variables
        int i;

        //*** Get All the source pixels
        aSourceColor = pSource.GetPixels(0);
        // The source size and pixels are captured before Resize, because Resize leaves the
        // texture's contents undefined.
        Vector2 sourceSize = new Vector2(pSource.width, pSource.height);

        //*** Calculate New Size
        float xWidth = (Mathf.RoundToInt((pSource.width) * pScale));
        // Both sizes are rounded to whole pixels, so 6000 * 0.5 gives 3000.
        float xHeight = (Mathf.RoundToInt((pSource.height) * pScale));

        //*** Make New
        pSource.Resize((int)xWidth, (int)xHeight);

        //*** Make destination array
        int xLength = (int)xWidth * (int)xHeight;
        aColor = new Color[xLength];

        // This is source pixels per destination pixel, for example 2 when halving; only Average
        // mode reads it.
        Vector2 ratio = new Vector2(sourceSize.x / xWidth, sourceSize.y / xHeight);

        //*** Loop through destination pixels and process
        Vector2 center = new Vector2();
        for (i = 0; i < xLength; i++)
        {

            //*** Figure out x&y
            float x = (float)i % xWidth;
            // i walks the destination row by row: with width 4096, i = 4097 gives x 1, y 1.
            float y = Mathf.Floor((float)i / xWidth);

            //*** Calculate Center
            center.x = (x / xWidth) * sourceSize.x;
            // Maps the destination pixel into source coordinates; at half size, x 1 becomes 2.0.
            center.y = (y / xHeight) * sourceSize.y;

            //*** Do Based on mode
            //*** Nearest neighbour (testing)
            if (pFilterMode == ImageFilterMode.Nearest)
            {

                //*** Nearest neighbour (testing)
                center.x = Mathf.Round(center.x);
                center.y = Mathf.Round(center.y);

                //*** Calculate source index
                int xSourceIndex = (int)((center.y * sourceSize.x) + center.x);

                //*** Copy Pixel
                if (xSourceIndex < aSourceColor.Length)
                {
                    // The index is row-major over the source (row * source width + column); an
                    // index past the end leaves this pixel at the array's default color.
                    aColor[i] = aSourceColor[xSourceIndex];
                }

            }

            //*** Bilinear
            else if (pFilterMode == ImageFilterMode.Biliner)
            {

                //*** Get Ratios
                float xRatioX = center.x - Mathf.Floor(center.x);
                // The fractional parts weight a blend of four neighbouring source pixels, first
                // across each row and then between the two rows.
                float xRatioY = center.y - Mathf.Floor(center.y);

                //*** Get Pixel index's
                int xIndexTL = (int)((Mathf.Floor(center.y) * sourceSize.x) + Mathf.Floor(center.x));
                int xIndexTR = (int)((Mathf.Floor(center.y) * sourceSize.x) + Mathf.Ceil(center.x));
                int xIndexBL = (int)((Mathf.Ceil(center.y) * sourceSize.x) + Mathf.Floor(center.x));
                int xIndexBR = (int)((Mathf.Ceil(center.y) * sourceSize.x) + Mathf.Ceil(center.x));

                //*** Calculate Color
                aColor[i] = Color.Lerp(
                                Color.Lerp(aSourceColor[xIndexTL], aSourceColor[xIndexTR], xRatioX),
                                Color.Lerp(aSourceColor[xIndexBL], aSourceColor[xIndexBR], xRatioX),
                                xRatioY
                            );
            }

            //*** Average
            else if (pFilterMode == ImageFilterMode.Average)
            {

                //*** Calculate grid around point
                int xXFrom = (int)Mathf.Max(Mathf.Floor(center.x - (ratio.x * 0.5f)), 0);
                // The box spans one ratio around the center, clamped to the source bounds; with
                // ratio 2 and center x 20 it sums columns 19 and 20.
                int xXTo = (int)Mathf.Min(Mathf.Ceil(center.x + (ratio.x * 0.5f)), sourceSize.x);
                int xYFrom = (int)Mathf.Max(Mathf.Floor(center.y - (ratio.y * 0.5f)), 0);
                int xYTo = (int)Mathf.Min(Mathf.Ceil(center.y + (ratio.y * 0.5f)), sourceSize.y);

                //*** Average Color
                Color xColor = new Color();
                float xSampleCount = 0;
                for (int yy = xYFrom; yy < xYTo; yy++)
                {
                    for (int xx = xXFrom; xx < xXTo; xx++)
                    {
                        xColor += aSourceColor[(int)((yy * sourceSize.x) + xx)];
                        xSampleCount++;
                    }
                }

                //*** Set Color
                aColor[i] = xColor / xSampleCount;

            }

        }

        //*** Set Pixels
        aSourceColor = null;
        // Destination pixels go into the already resized source texture, which is also the return
        // value.
        pSource.SetPixels(aColor);
        aColor = null;

        return pSource;

    }

}
