/*
 * Turns a tour described in media.xml into the files a panorama viewer loads: six cube-face tiles
 * per location in two sizes, thumbnails and preview strips, PNG labels drawn for hotspots,
 * categories and slogans, re-encoded slideshow media, and two XML files. Pressing K runs
 * exportMediaToKRPano, the only driver. It reads two XML templates from toolPath, walks every
 * location, and splits a single equirectangular image or extracted video frame into faces through
 * convertToCubeface and convertFace before resizing them with _resize. Pan and tilt strings from
 * media.xml go through the two converters at the bottom before they are written as attributes.
 * Scenes and the category tree are built in memory, and a second pass over scene hotspots adds
 * category references once every scene exists; only then are tour.xml and tourdata.xml saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.XPath;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Graphics = System.Drawing.Graphics;

/// <summary>
/// The whole export runs synchronously inside Update, so the frame that sees the key press does not
/// finish until every image, ffmpeg call and XML file is done.
/// </summary>
public class lanroLia_KRPanoExporterXML : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyDown is true only in the frame the key goes down, so holding K starts one export
        // rather than one per frame.
        if (Input.GetKeyDown(KeyCode.K))
        {
            // The export is abandoned before any directory or file is created if ffmpeg.exe is
            // missing, because video frames and slideshow media depend on it.
            if (!File.Exists(toolPath + "ffmpeg.exe"))
            {
                Debug.LogError("KRPano Export Tools not found, can't export.");
                return;
            }
            exportMediaToKRPano();
        }
    }

    /// <summary>
    /// Relative to the process working directory and ending in a slash, so file names such as
    /// "ffmpeg.exe", "KRPanoSettings.xml" and "icons/..." are appended directly.
    /// </summary>
    private string toolPath = "./tools/krpano_export/";
    /// <summary>
    /// Alpha out of 255 for the translucent label backgrounds in createIcon and createPoiIcon;
    /// createSloganIcon uses its own value of 178.
    /// </summary>
    private static int ALPHA = 150;

    /// <summary>
    /// Builds one closed outline clockwise from the upper-left, where each corner is either a
    /// quarter-ellipse inside a 2*xradius by 2*yradius box or a sharp point, joined by straight
    /// edges. Example: rect (0,0,100,40) with radii 20 gives an arc in box (0,0,40,40), a top edge
    /// from (20,0) to (80,0), an arc in box (60,0,40,40), and so on. Radii above half the width or
    /// height make the corner boxes overlap.
    /// </summary>
    private static System.Drawing.Drawing2D.GraphicsPath MakeRoundedRect(
                                                                        System.Drawing.RectangleF rect,
       float xradius, float yradius, bool round_ul, bool round_ur,
       bool round_lr, bool round_ll)
    {
        PointF point1, point2;

        System.Drawing.Drawing2D.GraphicsPath path =
            new System.Drawing.Drawing2D.GraphicsPath();

        // Upper left corner.
        if (round_ul)
        {
            RectangleF corner = new RectangleF(
                rect.X, rect.Y, 2 * xradius, 2 * yradius);
            // GDI+ measures angles clockwise from the positive x axis with y pointing down, so a
            // start of 180 and a sweep of 90 run from the left side of the box to its top.
            path.AddArc(corner, 180, 90);
            point1 = new PointF(rect.X + xradius, rect.Y);
        }
        else
            point1 = new PointF(rect.X, rect.Y);

        if (round_ur)
            point2 = new PointF(rect.Right - xradius, rect.Y);
        else
            point2 = new PointF(rect.Right, rect.Y);
        // The path joins consecutive figures' segments, so this line runs from the end of the
        // upper-left arc (or the bare corner) to the start of the upper-right one.
        path.AddLine(point1, point2);

        // Upper right corner
        if (round_ur)
        {
            RectangleF corner = new RectangleF(
                rect.Right - 2 * xradius, rect.Y,
                2 * xradius, 2 * yradius);
            // A start of 270 is the top of the box; sweeping 90 ends at its right side, where the
            // right edge starts.
            path.AddArc(corner, 270, 90);
            point1 = new PointF(rect.Right, rect.Y + yradius);
        }
        else
            point1 = new PointF(rect.Right, rect.Y);

        if (round_lr)
            point2 = new PointF(rect.Right, rect.Bottom - yradius);
        else
            point2 = new PointF(rect.Right, rect.Bottom);
        path.AddLine(point1, point2);

        // Lower right corner
        if (round_lr)
        {
            RectangleF corner = new RectangleF(
                rect.Right - 2 * xradius,
                rect.Bottom - 2 * yradius,
                2 * xradius, 2 * yradius);
            // A start of 0 is the right side of the box; the arc ends at its bottom, leading into
            // the bottom edge.
            path.AddArc(corner, 0, 90);
            point1 = new PointF(rect.Right - xradius, rect.Bottom);
        }
        else
            point1 = new PointF(rect.Right, rect.Bottom);

        if (round_ll)
            point2 = new PointF(rect.X + xradius, rect.Bottom);
        else
            point2 = new PointF(rect.X, rect.Bottom);
        path.AddLine(point1, point2);

        // Lower left corner
        if (round_ll)
        {
            RectangleF corner = new RectangleF(
                rect.X, rect.Bottom - 2 * yradius,
                2 * xradius, 2 * yradius);
            // A start of 90 is the bottom of the box; the arc ends at its left side, leading into
            // the left edge back up.
            path.AddArc(corner, 90, 90);
            point1 = new PointF(rect.X, rect.Bottom - yradius);
        }
        else
            point1 = new PointF(rect.X, rect.Bottom);

        if (round_ul)
            point2 = new PointF(rect.X, rect.Y + yradius);
        else
            point2 = new PointF(rect.X, rect.Y);
        path.AddLine(point1, point2);

        // CloseFigure links the last point back to the first so FillPath fills the shape as one
        // region.
        path.CloseFigure();

        return path;
    }


    //information to the loadingImage
    private class loadingInfo
    {
        /// <summary>
        /// Pairs a location id with a text; the export uses it both for slogan notes and for
        /// per-location north corrections kept as strings.
        /// </summary>
        public string locID;
        public string text;

        public loadingInfo(string l, string t)
        {
            locID = l;
            text = t;
        }

        /// <summary>
        /// Null and objects of other types compare unequal; loadingInfo instances are passed on to
        /// the typed overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            loadingInfo infoObj = obj as loadingInfo;

            if (infoObj == null)
            {
                return false;
            }
            // infoObj is statically typed loadingInfo, so this calls Equals(loadingInfo) rather
            // than recursing into this method.
            return this.Equals(infoObj);
        }

        /// <summary>
        /// Only locID counts, so ("5","") equals ("5","Welcome"). The export relies on this to
        /// probe the slogan list with an empty text and then Find the real entry.
        /// </summary>
        public bool Equals(loadingInfo other)
        {
            return locID == other.locID;
        }
    }

    /// <summary>
    /// Scans the installed codecs for one whose FormatID equals the format's Guid and returns it,
    /// or null when none matches; the result is passed with quality parameters to Image.Save.
    /// </summary>
    private System.Drawing.Imaging.ImageCodecInfo GetEncoder(System.Drawing.Imaging.ImageFormat format)
    {
        System.Drawing.Imaging.ImageCodecInfo[] codecs = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();
        foreach (System.Drawing.Imaging.ImageCodecInfo codec in codecs)
        {
            if (codec.FormatID == format.Guid)
            {
                return codec;
            }
        }
        return null;
    }

    /// <summary>
    /// Makes a 32-bit ARGB canvas the size of the image, fills it with black at the given opacity,
    /// then draws the image over it at its own size. Any transparent part of the image shows the
    /// translucent black.
    /// </summary>
    static Bitmap addGrayBackground(Image image, float alpha)
    {
        // The copied resolution keeps DrawImage(image, 0, 0) at one source pixel per canvas pixel,
        // since that overload sizes the drawing by the image's dpi.
        var bmpNew = new Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

        // libgdiplus reports 0 dpi where GDI+ reports 96 (new bitmaps, JPEGs without a density), and 0 is refused.
        if (image.HorizontalResolution > 0)
            bmpNew.SetResolution(image.HorizontalResolution, image.VerticalResolution);

        // alpha is a fraction and must stay within 0..1 or FromArgb throws; 0.7 gives (int)178.5 =
        // 178.
        using (var gfx = Graphics.FromImage(bmpNew))
        using (var brush = new SolidBrush(System.Drawing.Color.FromArgb((int)(alpha * 255), 0, 0, 0)))
        {
            // The fill happens before DrawImage so the black sits behind the picture rather than
            // over it.
            gfx.FillRectangle(brush, 0, 0, image.Width, image.Height);
            gfx.SmoothingMode = SmoothingMode.HighQuality;
            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
            gfx.DrawImage(image, 0, 0);
        }
        return bmpNew;
    }


    /// <summary>
    /// Stretches the whole image into the top width by (height - lowerDist) area of a new bitmap,
    /// leaving the bottom lowerDist rows transparent. Example: _resize(img, 240, 240, 40) draws
    /// into 240x200. Aspect ratio is not kept, so callers size proportionally first where it
    /// matters, as with resizePictureToMaxResolution.
    /// </summary>
    static Bitmap _resize(Image image, int width, int height, int lowerDist = 0)
    {
        // A Bitmap built from just a size is 32-bit ARGB and starts fully transparent, which is
        // what lowerDist leaves uncovered.
        var bmp = new Bitmap(width, height);

        // libgdiplus reports 0 dpi where GDI+ reports 96 (new bitmaps, JPEGs without a density), and 0 is refused.
        if (image.HorizontalResolution > 0)
            bmp.SetResolution(image.HorizontalResolution, image.VerticalResolution);

        using (var gfx = Graphics.FromImage(bmp))
        {
            gfx.SmoothingMode = SmoothingMode.HighQuality;
            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;

            gfx.DrawImage(image, new System.Drawing.Rectangle(0, 0, width, height - lowerDist));
        }

        return bmp;
    }

    /// <summary>
    /// Draws a label: the base image, halved and then placed in a 140-pixel square at (80,20), with
    /// a caption in a translucent rounded box centred on three-quarters of the height. The font
    /// starts at 30 points and drops one point at a time until the caption, wrapped at the full
    /// width, is no taller than half the height; for a 300x300 icon that is 150 pixels. The caller
    /// owns the returned bitmap.
    /// </summary>
    static Bitmap createIcon(Image image, int width, int height, string text)
    {
        Bitmap imageBmp = _resize(image, width / 2, height / 2);

        var bmp = new Bitmap(width, height);

        var imageDestination = new RectangleF(0, 0, height, width);

        //Calculate Size of Box
        //Calculate Fontsize

        Image ihelper = new Bitmap(1, 1);
        // A 1x1 bitmap gives a Graphics that can measure text before the real canvas exists.
        Graphics ghelper = Graphics.FromImage(ihelper);

        int maxFontSize = 30;
        Font bildtextFont = new Font("Roboto Condensed", maxFontSize);

        bool notFound = false;
        SizeF textSize = new SizeF(0, 0);

        // Each pass builds a fresh Font at the current size and measures it; the loop stops on the
        // first size whose wrapped height fits.
        while (!notFound)
        {
            bildtextFont = new Font("Roboto Condensed", maxFontSize);
            // Passing width as the layout width makes MeasureString wrap the text there, so longer
            // captions grow in height rather than width.
            textSize = ghelper.MeasureString(text, bildtextFont, width);

            if (textSize.Height > height / 2)
            {
                maxFontSize -= 1;
            }
            else
            {
                notFound = true;
            }
        }

        // The box is centred horizontally and centred vertically on 3*height/4. Example: 300x300
        // with a 200x60 caption gives the point (50,195), so the box spans rows 195 to 255.
        PointF point2 = new PointF(width / 2 - textSize.Width / 2, 3 * height / 4 - textSize.Height / 2);

        RectangleF textBack = new RectangleF(point2, textSize);

        // Dispose of the image helper
        ihelper.Dispose();
        // Dispose of the graphics helper
        ghelper.Dispose();

        RectangleF slogan;
        slogan = new RectangleF(0, width / 2, width, width / 2);

        using (var gfx = Graphics.FromImage(bmp))
        {
            gfx.SmoothingMode = SmoothingMode.HighQuality;
            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;

            var solidBrushTransparent = new SolidBrush(System.Drawing.Color.FromArgb(0, 0, 0, 0));


            gfx.FillRectangle(solidBrushTransparent, imageDestination);

            // The half-size image is scaled again into a fixed 140-pixel square, so the icon
            // graphic always sits there whatever width and height are passed.
            gfx.DrawImage(imageBmp, new System.Drawing.Rectangle(80, 20, 140, 140));



            SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(ALPHA, 0, 0, 0));

            // The rounded box matches the measured caption exactly, so the text fills it edge to
            // edge.
            var rounded = MakeRoundedRect(textBack, 20, 20, true, true, true, true);
            gfx.FillPath(brush, rounded);

            // Antialiasing and grid-fit hinting are switched on after the shapes are filled and
            // just before the caption is drawn.
            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
            gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            var format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            // Centring on both axes inside textBack puts the caption in the middle of the rounded
            // box.
            gfx.DrawString(text, bildtextFont, Brushes.White, textBack, format);

            gfx.Flush();

            // Returning inside the using block disposes only the Graphics; the bitmap goes to the
            // caller, who must dispose it.
            return bmp;
        }
    }

    /// <summary>
    /// Renders a slogan at a fixed 40 points, wrapped at 600 pixels, onto a bitmap 600 wide and
    /// exactly as tall as the measured text, with a rounded black box of alpha 178 behind it
    /// centred horizontally. Underscores in the note text become spaces first.
    /// </summary>
    static Bitmap createSloganIcon(string text)
    {
        //Preview Characters -> Normal Spaces

        string sloganText = text.Replace('_', ' ');

        Image ihelper = new Bitmap(1, 1);
        Graphics ghelper = Graphics.FromImage(ihelper);

        Font bildtextFont = new Font("Roboto Condensed", 40);

        SizeF textSize = ghelper.MeasureString(sloganText, bildtextFont, 600);

        // Adding 0.5 before the int cast rounds the measured height to the nearest pixel: 47.3
        // gives 47 and 47.6 gives 48.
        var bmp = new Bitmap(600, (int)(textSize.Height + 0.5f));

        // Example: a measured width of 420.6 gives (int)179.4 = 179, then integer division gives
        // 89, so the box starts 89 pixels from the left.
        int midleX = (int)(600 - textSize.Width) / 2;

        RectangleF textBack = new RectangleF(midleX, 0, textSize.Width, textSize.Height);

        // Dispose of the image helper
        ihelper.Dispose();
        // Dispose of the graphics helper
        ghelper.Dispose();

        using (var gfx = Graphics.FromImage(bmp))
        {
            gfx.SmoothingMode = SmoothingMode.HighQuality;
            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;

            var solidBrushTransparent = new SolidBrush(System.Drawing.Color.FromArgb(0, 0, 0, 0));


            gfx.FillRectangle(solidBrushTransparent, textBack);


            SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(178, 0, 0, 0));

            var rounded = MakeRoundedRect(textBack, 20, 20, true, true, true, true);
            gfx.FillPath(brush, rounded);

            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
            gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            var format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            gfx.DrawString(sloganText, bildtextFont, Brushes.White, textBack, format);

            gfx.Flush();

            return bmp;
        }
    }

    /// <summary>
    /// Returns a 240x240 copy of the face image with a white band over rows 195 to 240 and the text
    /// centred in it in bold black; the export uses it for the location title on en.png.
    /// </summary>
    static Bitmap createPreviewIcon(Image preview, string text)
    {
        Bitmap imageBmp = _resize(preview, 240, 240, 0);

        RectangleF black;
        black = new RectangleF(0, 195, 240, 45);

        using (var gfx = Graphics.FromImage(imageBmp))
        {
            SolidBrush brush = new SolidBrush(System.Drawing.Color.White);

            gfx.FillRectangle(brush, black);

            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
            gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            Font font = new Font("Roboto Condensed", 16, FontStyle.Bold);

            var format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            gfx.DrawString(text, font, Brushes.Black, black, format);

            gfx.Flush();

            return imageBmp;
        }
    }

    /// <summary>
    /// Draws a 600x68 category bar with white bold centred text. The pixel format has no alpha
    /// channel, so the semi-transparent blue fill blends with the bitmap's initial pixels and the
    /// saved PNG has no transparency.
    /// </summary>
    static Bitmap createCatIcon(string text)
    {
        var bmp = new Bitmap(600, 68, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

        var black = new RectangleF(0, 0, 600, 68);

        using (var gfx = Graphics.FromImage(bmp))
        {
            var solidBrushTransparent = new SolidBrush(System.Drawing.Color.FromArgb(100, 0, 90, 145));


            gfx.FillRectangle(solidBrushTransparent, black);

            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
            gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            Font font = new Font("Roboto Condensed", 22, FontStyle.Bold);

            var format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            gfx.DrawString(text, font, Brushes.White, black, format);

            gfx.Flush();

            return bmp;
        }
    }

    /// <summary>
    /// Draws a 300x75 point-of-interest label with a 19-point top line and a 14-point bottom line,
    /// each in its own rounded box of alpha ALPHA. Both sizes drop one point together until the two
    /// wrapped heights add up to at most 65, which fits the 75-pixel canvas after the 10-pixel top
    /// offset. Example: heights of 40 and 30 total 70, so both shrink; 30 and 22 total 52 and are
    /// kept.
    /// </summary>
    static Bitmap createPoiIcon(string topText, string bottomText)
    {
        Bitmap bmp = new Bitmap(300, 75);

        //Calculate Size of Box
        //Calculate Fontsize

        Image ihelper = new Bitmap(1, 1);
        Graphics ghelper = Graphics.FromImage(ihelper);

        int maxFontSize = 19;
        int maxFontSize2 = 14;
        Font bildtextFont, bildtextFont2;

        bool notFound = false;
        RectangleF p1, p2;
        SizeF textSize1 = new SizeF(0, 0);
        SizeF textSize2 = new SizeF(0, 0);

        while (!notFound)
        {
            bildtextFont = new Font("Roboto Condensed", maxFontSize);
            bildtextFont2 = new Font("Roboto Condensed", maxFontSize2);
            // Both lines wrap at 290 pixels, which leaves room for the 10-pixel left offset on the
            // 300-pixel canvas.
            textSize1 = ghelper.MeasureString(topText, bildtextFont, 290);
            textSize2 = ghelper.MeasureString(bottomText, bildtextFont2, 290);

            float textSizeTotal = textSize2.Height + textSize1.Height;

            if (textSizeTotal > 65)
            {
                maxFontSize -= 1;
                maxFontSize2 -= 1;
            }
            else
            {
                notFound = true;
            }
        }


        // Boxes start at x = 10 and are as wide as their measured text; the bottom box starts
        // directly below the top one.
        p1 = new RectangleF(10, 10, textSize1.Width, textSize1.Height);
        p2 = new RectangleF(10, textSize1.Height + 10, textSize2.Width, textSize2.Height);

        using (var gfx = Graphics.FromImage(bmp))
        {
            SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(ALPHA, 0, 90, 145));

            var rounded = MakeRoundedRect(p1, 5, 5, true, true, true, true);
            gfx.FillPath(brush, rounded);

            // With an empty bottom text only the top box is filled; DrawString for the empty
            // bottom line then draws nothing.
            if (bottomText != string.Empty)
            {
                rounded = MakeRoundedRect(p2, 3, 3, true, true, true, true);
                gfx.FillPath(brush, rounded);
            }

            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
            gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            // The bold fonts use the sizes the loop settled on.
            Font font = new Font("Roboto Condensed", maxFontSize, FontStyle.Bold);
            Font font2 = new Font("Roboto Condensed", maxFontSize2, FontStyle.Bold);

            var format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            gfx.DrawString(topText, font, Brushes.White, p1, format);
            gfx.DrawString(bottomText, font2, Brushes.White, p2, format);

            gfx.Flush();

            return bmp;
        }
    }

    /// <summary>
    /// Returns the path attribute of the config/icons/icon element whose name matches searchIcon.
    /// If none matches it falls back to the icon named "HotSpot", and if that is absent too it
    /// returns an empty string.
    /// </summary>
    string iconName(XDocument media, string searchIcon)
    {
        var icons = media.Element("config").Element("icons");
        var elements = icons.Elements("icon");

        foreach (var element in elements)
        {
            if (element.Attribute("name").Value == searchIcon)
            {
                return element.Attribute("path").Value;
            }
        }

        foreach (var element in elements)
        {
            if (element.Attribute("name").Value == "HotSpot")
            {
                return element.Attribute("path").Value;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Runs ffmpeg synchronously as "-loglevel quiet -y options1 -i "infile" options2 "outfile"",
    /// with forward slashes turned into backslashes. options1 comes before -i, so it applies to the
    /// input, as the -ss seek does; options2 applies to the output. -y lets existing outputs be
    /// overwritten.
    /// </summary>
    private void callFfmpeg(string infile, string outfile, string options1, string options2 = "")
    {
        // The executable is found under RootFilePath plus the relative toolPath, so RootFilePath
        // must end with a separator.
        string exe = lanroLia_SceneManager.RootFilePath.Replace("/", "\\") + toolPath + "ffmpeg.exe";

        // Example: infile "C:/t/5/a.mp4", options1 "-ss 0.1" and options2 "-vframes 1" give
        // -loglevel quiet -y -ss 0.1 -i "C:\t\5\a.mp4" -vframes 1 "...\a.jpg".
        string arguments = " -loglevel quiet -y " + options1 + " -i \"" + infile.Replace("/", "\\") + "\" " + options2 + " \"" + outfile.Replace("/", "\\") + "\"";

        Debug.Log("calling " + exe + arguments);

        System.Diagnostics.Process proc = new System.Diagnostics.Process();

        proc.StartInfo.RedirectStandardOutput = true;
        proc.StartInfo.RedirectStandardError = true;

        proc.StartInfo.FileName = exe;
        proc.StartInfo.Arguments = arguments;
        proc.StartInfo.UseShellExecute = false;
        proc.StartInfo.CreateNoWindow = true;

        // Only a failed start is caught and logged; ffmpeg's exit code is never read, so the
        // frame-grabbing callers check File.Exists on the output afterwards.
        try
        {
            proc.Start();
            proc.WaitForExit();
        }
        catch (System.ComponentModel.Win32Exception e)
        {
            Debug.LogError("ffmpeg could not be started, " + outfile + " is not written: " + e.Message);
        }

        // The process object is disposed on both the success path and the logged-failure path.
        proc.Dispose();
    }


    /// <summary>
    /// Maps output pixel (i, j) of a face to a point on the surface of the cube from -1 to 1, with
    /// z as the vertical axis. a and b scale i and j to the range 0 to 2. Going by the code, face 0
    /// lies on y = +1, 1 on x = -1, 2 on y = -1, 3 on x = +1, 4 on z = +1 and 5 on z = -1; any
    /// other index returns the zero vector. Example: face 0 at the centre pixel has a = b = 1 and
    /// gives (0, 1, 0).
    /// </summary>
    static Vector3 outImgToXYZ(int i, int j, int face, float edge)
    {
        float a = 2.0f * i / edge;
        // j drives the vertical component on the four side faces through 1 - b, so row 0 lies at
        // the top (z = +1).
        float b = 2.0f * j / edge;

        Vector3 v = new Vector3(0, 0, 0);

        if (face == 1)//face_B
        {
            v = new Vector3(-1.0f, 1.0f - a, 1.0f - b);
        }
        else if (face == 2)//face_L
        {
            v = new Vector3(a - 1.0f, -1.0f, 1.0f - b);
        }
        else if (face == 3)//face_D
        {
            v = new Vector3(1.0f, a - 1.0f, 1.0f - b);
        }
        else if (face == 0)//face_F
        {
            v = new Vector3(1.0f - a, 1.0f, 1.0f - b);
        }
        else if (face == 4)//face_R
        {
            v = new Vector3(-(a - 1.0f), b - 1.0f, 1.0f);
        }
        else if (face == 5)//face_U
        {
            v = new Vector3(1.0f - a, -(b - 1.0f), -1.0f);
        }

        return v;
    }

    static double hypot(double x, double y)
    {
        return System.Math.Sqrt(x * x + y * y);
    }

    /// <summary>
    /// Clamps a into [b, c]; for example clip(-1, 0, 1023) = 0 and clip(1024, 0, 1023) = 1023.
    /// </summary>
    static int clip(int a, int b, int c)
    {
        if (a < b)
            return b;

        if (a > c)
            return c;

        return a;
    }

    //expects a Bitmap from the panorama file, a int for the height of each cubeface and an int for the face
    static Bitmap convertFace(Bitmap imgIn, int outHeight, int faceIdx)
    {
        // For every output pixel it takes the cube direction, turns it into longitude theta =
        // atan2(y, x) in -pi..pi and latitude phi = atan2(z, horizontal distance) in -pi/2..pi/2,
        // and samples the equirectangular source there with bilinear weights. The edge length is
        // passed as outHeight - 1 so the last pixel reaches the far edge of the face.
        Bitmap imgFace = new Bitmap(outHeight, outHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

        int inWidth = imgIn.Width;
        int inHeight = imgIn.Height;

        for (int i = 0; i < outHeight; ++i)
        {
            for (int m = 0; m < outHeight; ++m)
            {
                Vector3 xyz = outImgToXYZ(i, m, faceIdx, outHeight - 1.0f);

                double theta = System.Math.Atan2(xyz.y, xyz.x);
                double r = hypot(xyz.x, xyz.y);
                double phi = System.Math.Atan2(xyz.z, r);

                // Longitude -pi maps to column 0, 0 to the middle and pi to the full width: with a
                // width of 4096, theta = pi/2 gives 3072. Latitude pi/2 (straight up) maps to row
                // 0 and -pi/2 to the bottom row.
                double uf = 0.5 * inWidth * (theta + System.Math.PI) / System.Math.PI;
                double vf = inHeight * (System.Math.PI / 2.0 - phi) / System.Math.PI;

                int ui = (int)System.Math.Floor(uf);
                int vi = (int)System.Math.Floor(vf);
                int u2 = ui + 1;
                int v2 = vi + 1;
                // mu and nu are the fractional parts in [0,1) that weight the right and lower
                // neighbours.
                double mu = uf - ui;
                double nu = vf - vi;

                // Columns wrap with the modulo, so u2 = inWidth (or ui = inWidth when theta is
                // exactly pi) samples column 0 and stitches the seam. Rows are clamped because the
                // poles do not wrap.
                Color A = imgIn.GetPixel(ui % inWidth, clip(vi, 0, inHeight - 1));
                Color B = imgIn.GetPixel(u2 % inWidth, clip(vi, 0, inHeight - 1));
                Color C = imgIn.GetPixel(ui % inWidth, clip(v2, 0, inHeight - 1));
                Color D = imgIn.GetPixel(u2 % inWidth, clip(v2, 0, inHeight - 1));

                // The four weights add up to 1, so each channel stays between 0 and 255 and
                // FromArgb does not throw.
                double red = A.R * (1 - mu) * (1.0 - nu) + B.R * (mu) * (1.0 - nu) + C.R * (1.0 - mu) * nu + D.R * mu * nu;
                double green = A.G * (1 - mu) * (1.0 - nu) + B.G * (mu) * (1.0 - nu) + C.G * (1.0 - mu) * nu + D.G * mu * nu;
                double blue = A.B * (1 - mu) * (1.0 - nu) + B.B * (mu) * (1.0 - nu) + C.B * (1.0 - mu) * nu + D.B * mu * nu;

                // The cast truncates toward zero, so 127.9 becomes 127.
                int redr = (int)red;
                int greenr = (int)green;
                int bluer = (int)blue;

                Color newColor = Color.FromArgb(255, redr, greenr, bluer);

                // i is the column and m the row, matching how outImgToXYZ uses a horizontally and
                // b vertically.
                imgFace.SetPixel(i, m, newColor);


            }
        }

        return imgFace;
    }


    /**
     * Convert an equirectangular image to six cubefaces
     * Expects a Bitmap equirect, a string outpath to put the cubefaces in and an int height to enter the height of the cubefaces
     */
    private void convertToCubeface(Bitmap equirect, string outPath, int height)
    {
        // Writes the six faces at JPEG quality 25 as outPath + "1.jpg" to "6.jpg", face index 0
        // becoming file 1; the tiling loop in exportMediaToKRPano reads exactly these names back
        // from tempPath. Each face is saved and disposed before the next is built, so only one
        // face bitmap is held at a time.
        var jpgEncoder = GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);

        var myEncoder = System.Drawing.Imaging.Encoder.Quality;
        EncoderParameters myEncoderParameters = new EncoderParameters(1);

        // The L suffix selects the long overload, which the JPEG quality parameter expects; 25 is
        // on the 0 to 100 scale.
        EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, 25L);   //Kompressionszahl
        myEncoderParameters.Param[0] = myEncoderParameter;

        for (int i = 0; i < 6; i++)
        {
            Image cubeface = convertFace(equirect, height, i); //-> 2048

            string filename = outPath + (i + 1) + ".jpg";
            cubeface.Save(filename, jpgEncoder, myEncoderParameters);
            cubeface.Dispose();
        }
    }





    /// <summary>
    /// Builds the whole tour in one pass per location: tiles and previews, then a scene element
    /// with its view, image and hotspots, then an entry in the category tree. Link hotspots get
    /// their category reference in a pass after all scenes exist, and the two XML files are saved
    /// last. Any missing required attribute or unparsable number in media.xml throws and ends the
    /// export part-way, leaving what was already written.
    /// </summary>
    public void exportMediaToKRPano()
    {
        //Paths
        string mediaFilePath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/";

        // Everything produced goes under KRPano/, generated labels go in KRPano/icons/, and Temp/
        // holds extracted video frames and the six cube faces of the location in progress.
        string krPanoPath = mediaFilePath + "KRPano/";
        string iconPath = krPanoPath + "icons/";
        string tempPath = mediaFilePath + "Temp/";
        // Both arrays are indexed by the face loop counter i (file i + 1). sides gives the tile
        // name suffix and orders the 256-pixel slot in the preview strip; for example file 1 (i =
        // 0) becomes pano_r.jpg and is drawn at y = 2 * 256 = 512.
        char[] sides = { 'r', 'b', 'l', 'f', 'u', 'd' };
        int[] orders = { 2, 3, 0, 1, 4, 5 };


        //Create Directories
        Directory.CreateDirectory(krPanoPath);
        // CreateDirectory does nothing for folders that already exist, so repeated exports write
        // over earlier output.
        Directory.CreateDirectory(iconPath);
        Directory.CreateDirectory(tempPath);
        //Read from XML
        //Media.xml
        XDocument media = XDocument.Load(mediaFilePath + "/media.xml");
        //Settings.xml
        XDocument tour = new XDocument();
        XDocument skin = new XDocument();

        // The settings template supplies the krpano element that becomes tour.xml plus includes,
        // skin_settings and action; the tour template supplies global_modules, which is appended
        // to tourdata.xml at the end.
        XDocument kpsettings = XDocument.Load(toolPath + "KRPanoSettings.xml");
        XDocument kpSettingsTour = XDocument.Load(toolPath + "KRPanoTourSettings.xml");

        //Add stuff into KRPano-Code
        var settings = (XElement)kpsettings.Element("settings");
        var skin_settings = (XElement)kpSettingsTour.Element("global_modules");
        var krpano = (XElement)settings.Element("krpano");
        // The tourdata.xml root is built from scratch; it receives the category structure, one
        // pano entry per location, and finally global_modules.
        var krpanoSkin = new XElement("krpano");

        skin.Add(krpanoSkin);


        // result holds the category tree; categories are looked up later by their "en" attribute,
        // and pano entries are added under the matching cat element.
        var result = new XElement("structure", new XAttribute("lang", "en"),
                                                             new XAttribute("en", "VR Suite Tour"),
                                                             new XAttribute("primary_color", "0x006bbe"),
                                                             new XAttribute("poi_color", "0x00365e"));
        krpanoSkin.Add(result);

        // One set of JPEG settings at quality 25, as in convertToCubeface, is reused for every
        // JPEG written below.
        var jpgEncoder = GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);

        var myEncoder = System.Drawing.Imaging.Encoder.Quality;
        EncoderParameters myEncoderParameters = new EncoderParameters(1);

        EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, 25L);   //Kompressionszahl
        myEncoderParameters.Param[0] = myEncoderParameter;


        //get includes from settings.xml
        var includes = settings.Elements("include");
        // These elements already belong to the settings template, so LINQ to XML adds copies of
        // them to krpano.
        krpano.Add(includes);

        var settings_skin = (XElement)settings.Element("skin_settings");
        krpano.Add(settings_skin);

        var settings_action = (XElement)settings.Element("action");
        krpano.Add(settings_action);

        //Kreuz für Hotspots
        string defaultSl = toolPath + "icons/defaultHotspot.png";
        // Style names written into hotspot elements: style2 for scene links and, below, style3 for
        // slideshow hotspots.
        string skin_hotspotStyle = "skin_hotspotstyle2";

        //Infopunkt
        string defaultInfo = toolPath + "icons/defaultSlideshow.png";
        string skin_hotspotStyleInfo = "skin_hotspotstyle3";

        //Style für Slideshow
        string sl_bildElement = "sl_bild";
        // Styles for individual slideshow entries: sl_bild for pictures and sl_video for converted
        // videos.
        string sl_videoElement = "sl_video";

        XElement tourSettings;
        XElement loadingInfoNotesSettings;
        IEnumerable<XElement> loadingInfoNote = null;
        List<loadingInfo> sloginInfos = new List<loadingInfo>();

        // tourSettings and loadingInfoNotesSettings are optional; when present, every
        // loadingInfoNote must carry both locID and text, and each becomes a slogan entry.
        tourSettings = (XElement)media.Element("config").Element("tourSettings");
        if (tourSettings != null)
        {
            loadingInfoNotesSettings = (XElement)tourSettings.Element("loadingInfoNotesSettings");
            if (loadingInfoNotesSettings != null)
            {
                loadingInfoNote = loadingInfoNotesSettings.Elements("loadingInfoNote");

                foreach (var bilder in loadingInfoNote)
                {
                    loadingInfo newInfo = new loadingInfo(bilder.Attribute("locID").Value, bilder.Attribute("text").Value);

                    sloginInfos.Add(newInfo);
                }
            }
        }


        // First pass: record each location's northCorrection, "0" when absent, so a link can
        // correct its arrival pan with the target location's value even if that location comes
        // later in the file.
        var locationsForNorthCorrection = media.Element("config").Elements("location");

        var defaultlist = new List<loadingInfo>();
        foreach (var loc in locationsForNorthCorrection)
        {
            string id = loc.Attribute("id").Value;

            loadingInfo loc2;

            if (loc.Attribute("northCorrection") != null)
            {
                loc2 = new loadingInfo(id, loc.Attribute("northCorrection").Value);
            }
            else {
                loc2 = new loadingInfo(id, "0");
            }

            defaultlist.Add(loc2);
        }



        var locations = media.Element("config").Elements("location");

        //Bilder
        foreach (var ort in locations)
        {



            //Standard Tilt, Pan for a new location
            float northCorrection = 0.00f;
            // float.Parse reads the value in the current culture's number format; the result is
            // added to every pan of this location, its view and all its hotspots.
            if (ort.Attribute("northCorrection") != null)
            {
                northCorrection = float.Parse(ort.Attribute("northCorrection").Value);
            }
            var locID = ort.Attribute("id").Value;
            var locTitle = ort.Attribute("title").Value;
            var locUniqueTitle = locTitle;
            locTitle.Replace(" ", string.Empty); //buhhhh


            // Each location's output goes into panos/<id>.tiles with a mobile subfolder for the
            // smaller faces.
            string dataPath = krPanoPath + "panos/" + locID + ".tiles";
            Directory.CreateDirectory(dataPath);
            Directory.CreateDirectory(dataPath + "/mobile");

            // Preview strip: six 256-pixel squares stacked vertically, filled slot by slot as
            // faces are tiled.
            var preImg = new Bitmap(256, 1536);


            //Read from Xml
            //Get Image-Path in media.xml

            string[] extensions = { ".jpg", ".tiff", ".bmp", ".png" };
            string imageFilename;
            // Source images are files in the location's folder whose extension, lower-cased, is
            // one of the four listed. The folder path with its trailing slash is kept because
            // "1.jpg" to "6.jpg" are looked up there when the folder holds six images.
            string[] imageFiles = Directory.GetFiles(mediaFilePath + "/" + locID).Where(f => extensions.Contains(Path.GetExtension(f).ToLower())).ToArray();
            var imageFilenameWithoutExtension = mediaFilePath + "/" + locID + "/";


            // Without any image the first .mp4 is used: ffmpeg seeks 0.1 s in and writes one frame
            // to Temp/<name with underscores>.jpg. If no frame appears the location is skipped
            // with an error and gets no scene.
            if (imageFiles.Length == 0)
            {
                imageFiles = Directory.GetFiles(mediaFilePath + "/" + locID, "*.mp4");

                if (imageFiles.Length == 0)
                {
                    Debug.LogError("no Image, no .mp4 found");
                    continue;
                }

                string videos = Path.GetFileNameWithoutExtension(imageFiles[0]);


                imageFilename = tempPath + videos.Replace(" ", "_") + ".jpg";

                this.callFfmpeg(imageFiles[0], imageFilename, "-ss 0.1", "-vframes 1");
                if (!File.Exists(imageFilename))
                {
                    Debug.LogError("no frame of " + imageFiles[0] + ", location " + locID + " is left out");
                    continue;
                }

                // A video whose name contains "stereo" (case-sensitive) keeps only the top half of
                // the frame; a 4096x4096 frame becomes 4096x2048 and replaces the extracted file.
                if (videos.Contains("stereo"))
                {
                    Bitmap src = new Bitmap(imageFilename);
                    {
                        System.Drawing.Rectangle dimensions = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), new System.Drawing.Size(src.Width, src.Height / 2));
                        Bitmap cropped = new Bitmap(dimensions.Width, dimensions.Height);

                        Graphics g = Graphics.FromImage(cropped);
                        g.DrawImage(src, 0, 0, dimensions, GraphicsUnit.Pixel);

                        // The source is disposed before saving because a Bitmap loaded from a file
                        // keeps that file locked, and the crop is written over the same path.
                        src.Dispose();
                        cropped.Save(imageFilename, jpgEncoder, myEncoderParameters);
                        cropped.Dispose();
                    }
                }
            }
            else
            {
                imageFilename = imageFiles[0];
            }

            // Unless the folder held exactly six image files, the chosen image or video frame is
            // treated as equirectangular and split into 2048-pixel faces in Temp, and the face
            // loop below reads from there. Example: a folder holding only pano.jpg produces
            // Temp/1.jpg to Temp/6.jpg.
            if (imageFiles.Length != 6)
            {
                Bitmap equirect = new Bitmap(imageFilename);
                this.convertToCubeface(equirect, tempPath, 2048);
                equirect.Dispose();
                imageFilenameWithoutExtension = tempPath;
            }

            // count_files counts faces found in order from file 1; the loop stops at the first
            // missing file, so a gap ends the count.
            int count_files = 0;

            //Creates Tiles
            for (int i = 0; i < 6; i++)
            {
                string templateFilename = imageFilenameWithoutExtension + (i + 1) + ".jpg"; //1-6

                // Each face yields a 768-pixel mobile tile, a 2048-pixel tile and a 256-pixel slot
                // in the preview strip, and the face at i = 3 also gives the thumbnail and the
                // titled preview.
                if (File.Exists(templateFilename))
                {

                    count_files++;

                    var img = Image.FromFile(templateFilename);

                    //Top and bottom faces need to be rotated
                    if (i == 5)
                    {
                        // Faces 5 and 4 are turned a quarter clockwise and a quarter
                        // counter-clockwise before tiling, so every output derived from them is
                        // rotated.
                        img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    }
                    if (i == 4)
                    {
                        img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    }


                    //Create the tiles

                    var highMobile = _resize(img, 768, 768);
                    // Tile names end in the side letter from sides, which is what the cube url
                    // pattern with %s refers to.
                    highMobile.Save(dataPath + "/mobile/pano_" + sides[i] + ".jpg", jpgEncoder, myEncoderParameters);
                    highMobile.Dispose();

                    var highTablet = _resize(img, 2048, 2048);
                    highTablet.Save(dataPath + "/pano_" + sides[i] + ".jpg", jpgEncoder, myEncoderParameters);
                    highTablet.Dispose();

                    //Create Thumbnail & preview & logo
                    if (i == 3)
                    {
                        // Thumbnail is 250x250 and en.png is the 240x240 face with the location
                        // title on a white band; both come from the face at i = 3 only.
                        var prevtmb = _resize(img, 250, 250);
                        prevtmb.Save(dataPath + "/thumb.jpg", jpgEncoder, myEncoderParameters);
                        prevtmb.Dispose();

                        var previewImg = createPreviewIcon(img, locUniqueTitle);
                        previewImg.Save(dataPath + "/en.png", System.Drawing.Imaging.ImageFormat.Png);
                        previewImg.Dispose();
                    }

                    //Create Preview-Vorschaubild
                    var file = _resize(img, 256, 256);
                    // The face is shrunk to 256 pixels first and then drawn into its slot,
                    // orders[i] * 256 pixels from the top of the strip.
                    using (var gfx = Graphics.FromImage(preImg))
                    {
                        gfx.SmoothingMode = SmoothingMode.HighQuality;
                        gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;

                        gfx.DrawImage(file, new System.Drawing.Rectangle(0, (orders[i]) * 256, 256, 256));
                    }
                    file.Dispose();

                    img.Dispose();
                    continue;
                }
                else
                {
                    break;
                }
            }

            // With fewer than five faces read, the first source file is copied unchanged next to
            // the tiles and a 512x256 resize of it replaces the strip as preview.jpg.
            if (count_files < 5)
            {
                if (imageFiles.Length != 0)
                {
                    File.Copy(imageFiles[0], dataPath + "\\" + Path.GetFileName(imageFiles[0]), true);
                    Image img = Image.FromFile(imageFiles[0]);
                    preImg = _resize(img, 512, 256);
                }
            }

            preImg.Save(dataPath + "/preview.jpg", jpgEncoder, myEncoderParameters);
            preImg.Dispose();

            //Scene-Saver

            XElement scene;

            //if has Slogan, add it to Scene
            //add Slogan-Icon
            if (sloginInfos.Contains(new loadingInfo(locID, string.Empty)))
            {
                // Contains works with an empty text because equality compares locID only; Find
                // then fetches the entry carrying the real text, the first one if several notes
                // share a locID.
                var info2 = sloginInfos.Find(x => x.locID.Equals(locID));

                var slogan = createSloganIcon(info2.text);
                slogan.Save(iconPath + "slogan_" + locID + ".png", System.Drawing.Imaging.ImageFormat.Png);

                // Scenes with a slogan also carry sloganurl pointing at the PNG saved just above;
                // otherwise both scene forms are the same, with fixed zero coordinates and
                // heading.
                scene = new XElement("scene",
                                       new XAttribute("name", "scene_" + locID),
                                       new XAttribute("sloganurl", "icons/slogan_" + locID + ".png"),
                                       new XAttribute("title", locTitle),
                                       new XAttribute("onstart", string.Empty),
                                       new XAttribute("thumburl", "panos/" + ort.Attribute("id").Value + ".tiles/thumb.jpg"),
                                       new XAttribute("lat", "0.00000000"),
                                       new XAttribute("lng", "0.00000000"),
                                       new XAttribute("heading", "0.0"));
            }
            else
            {
                scene = new XElement("scene",
                                       new XAttribute("name", "scene_" + locID),
                                       new XAttribute("title", locTitle),
                                       new XAttribute("onstart", string.Empty),
                                       new XAttribute("thumburl", "panos/" + ort.Attribute("id").Value + ".tiles/thumb.jpg"),
                                       new XAttribute("lat", "0.00000000"),
                                       new XAttribute("lng", "0.00000000"),
                                       new XAttribute("heading", "0.0"));
            }

            // The start view uses this location's pan shifted by its north correction and wrapped
            // to -180..180, and its tilt with the sign flipped.
            var pan = this.convertLANROLIAPanToKRPanoPan(ort.Attribute("pan").Value, northCorrection);
            var tilt = this.convertLANROLIATiltToKRPanoTilt(ort.Attribute("tilt").Value);

            // fov 100 here matches the third value of the category start_view below; the viewer
            // may zoom between 70 and 140.
            var view = new XElement("view", new XAttribute("hlookat", pan),
                                                  new XAttribute("vlookat", tilt),
                                                  new XAttribute("fovtype", "MPOV"),
                                                  new XAttribute("fov", "100"),
                                                  new XAttribute("maxpixelzoom", "1"),
                                                  new XAttribute("fovmin", "70"),
                                                  new XAttribute("fovmax", "140"),
                                                  new XAttribute("limitview", "auto"));
            scene.Add(view);

            var preview = new XElement("preview", new XAttribute("url", "panos/" + locID + ".tiles/preview.jpg"));
            scene.Add(preview);


            //different for panorama or normal cubepics
            XElement image = new XElement("image");
            // Only a full set of six faces produces cube images, with a second cube for mobile
            // devices pointing at the 768-pixel tiles; otherwise, if a source file was found, a
            // sphere points at the copied original.
            if (count_files > 5)
            {
                XElement cube = new XElement("cube", new XAttribute("url", "panos/" + locID + ".tiles/pano_%s.jpg"));
                image.Add(cube);

                XElement cube2 = new XElement("cube",
                                              new XAttribute("url", "panos/" + locID + ".tiles/mobile/pano_%s.jpg"),
                                              new XAttribute("devices", "mobile"));
                image.Add(cube2);
            }
            else if (imageFiles.Length != 0)
            {
                XElement sphere = new XElement("sphere", new XAttribute("url", "panos/" + locID + ".tiles/" + Path.GetFileName(imageFiles[0])));
                image.Add(sphere);
            }

            scene.Add(image);

            //Category
            string sCategory = ort.Attribute("category").Value;
            // An empty category attribute puts the location in "All Tour"; a missing attribute
            // throws.
            if (sCategory == string.Empty)
                sCategory = "All Tour";

            // count ends as the index of the matching category, or as the number of existing
            // categories when none matches, which then numbers the new one. Example: with "All
            // Tour" and "Outdoor" present, "Outdoor" gives count 1 and pano cat_1_scene_<id>;
            // "Indoor" gives count 2, a new cat_2 and panos/cat_2_en.png.
            IEnumerable<XElement> cats = result.Elements("cat");
            int count = 0;
            XElement catFinal = null;
            //Find MasterCategory
            foreach (var cat in cats)
            {
                if (sCategory == cat.Attribute("en").Value)
                {
                    catFinal = cat;
                    break;
                }
                count++;
            }

            // <pano name="cat_scene_9" sceneid="scene_9" start_view="-142.25, -47.71, 90.7"/>
            var pano = new XElement("pano",
                                    new XAttribute("name", "cat_" + count + "_scene_" + locID),
                                    new XAttribute("sceneid", "scene_" + locID),
                                    new XAttribute("start_view", pan + ", " + tilt + ", 100"));
            //Get MasterCategory or Search in KRPanoTour
            if (catFinal == null)
            {
                // A new category is appended at the end of the structure, so its position matches
                // the count used in its name.
                catFinal = new XElement("cat",
                                           new XAttribute("name", "cat_" + count),
                                           new XAttribute("en", sCategory));
                result.Add(catFinal);
                var catIcon = createCatIcon(sCategory);
                catIcon.Save(krPanoPath + "panos/cat_" + count + "_en.png", System.Drawing.Imaging.ImageFormat.Png);
            }

            //Add Pano in fitting Category
            catFinal.Add(pano);

            // Each location also gets a flat pano entry in tourdata.xml named after its scene,
            // with lat and lng set to "false".
            krpanoSkin.Add(new XElement("pano",
           new XAttribute("name", "scene_" + locID),
           new XAttribute("lat", "false"),
           new XAttribute("lng", "false"),
           new XAttribute("en", locTitle)));

            // Each hotspot falls into the first matching kind: no child elements gives a plain
            // text label, <poi> a headline label, <location> a scene link, <slideshow> a
            // slideshow; every branch ends with continue. poiCount is shared by the two label
            // kinds and numbers their icons within this scene.
            var hotspots = ort.Elements("hotspot");

            string sloglo = "default.png";
            int poiCount = 0;
            foreach (var hotspot in hotspots)
            {
                if (!hotspot.HasElements)
                {

                    // Labels use the same north correction and tilt sign flip as the scene view so
                    // they sit on the same spot in the panorama.
                    string poiPan = this.convertLANROLIAPanToKRPanoPan(hotspot.Attribute("pan").Value, northCorrection);
                    string poiTilt = this.convertLANROLIATiltToKRPanoTilt(hotspot.Attribute("tilt").Value);

                    // The hotspot name and icon url share scene_<id>_poi_<n>, which is also the
                    // PNG file name saved right after.
                    var poispot = new XElement("hotspot", new XAttribute("name", "scene_" + locID + "_poi_" + poiCount),
                                               new XAttribute("url", "icons/scene_" + locID + "_poi_" + poiCount + ".png"),
                                               new XAttribute("style", "skin_hotspotstyle_poi"),
                                               new XAttribute("ath", poiPan),
                                               new XAttribute("atv", poiTilt),
                                               new XAttribute("icon", "true")
                                               );
                    scene.Add(poispot);

                    // Create Bitmap
                    var poiExport = createPoiIcon(hotspot.Attribute("text").Value, string.Empty);

                    // Export PNG from it
                    poiExport.Save(iconPath + "/scene_" + locID + "_poi_" + poiCount + ".png", System.Drawing.Imaging.ImageFormat.Png);

                    poiCount++;
                    continue;
                }

                XElement poi = hotspot.Element("poi");
                if (poi != null)
                {

                    //lanroLia == ScreenSpace
                    //<poi time="5" headline="London <I>test</I>" subheadline="Big Ben <B>test</B>" thumb="icons/london/london_big_ben.jpg" width="400" height="300" fullpath="screenshots/london/london_big_ben.jpg" pan="17.85" tilt="2.7" absTilt="false"/>

                    //Read from Xml
                    var head = poi.Attribute("headline").Value;
                    // Headline and subheadline are drawn exactly as stored, so any markup inside
                    // them appears as literal characters on the label.
                    var subhead = poi.Attribute("subheadline").Value;

                    string poiPan = this.convertLANROLIAPanToKRPanoPan(hotspot.Attribute("pan").Value, northCorrection);
                    string poiTilt = this.convertLANROLIATiltToKRPanoTilt(hotspot.Attribute("tilt").Value);


                    var poispot = new XElement("hotspot", new XAttribute("name", "scene_" + locID + "_poi_" + poiCount),
                                                          new XAttribute("url", "icons/scene_" + locID + "_poi_" + poiCount + ".png"),
                                                          new XAttribute("style", "skin_hotspotstyle_poi"),
                                                          new XAttribute("ath", poiPan),
                                                          new XAttribute("atv", poiTilt),
                                                          new XAttribute("icon", "true")
                                                         );
                    scene.Add(poispot);

                    // Create Bitmap
                    var poiExport = createPoiIcon(head, subhead);

                    // Export PNG from it
                    poiExport.Save(iconPath + "/scene_" + locID + "_poi_" + poiCount + ".png", System.Drawing.Imaging.ImageFormat.Png);

                    poiCount++;
                    continue;

                }


                //Link to other Images
                XElement location = hotspot.Element("location");
                // A scene link whose tourHotspot attribute is exactly "true" uses the tour icon
                // and gets "Next: " before its text; every other link uses the plain hotspot icon.
                if (location != null)
                {
                    string iconPath_new;

                    //Check is its a 'TourLink'
                    bool isTourHotspot;
                    if (hotspot.Attribute("tourHotspot") != null)
                    {
                        isTourHotspot = hotspot.Attribute("tourHotspot").Value == "true";
                    }
                    else
                    {
                        isTourHotspot = false;
                    }
                    //  <hotspot name="scene_2_hotspot_0" ath="75.16" atv="-48.97" url=" icons/scene_2_hotspot_0.png" style="skin_hotspotstyle2" linkedscene="scene_1"/>

                    var textLink = hotspot.Attribute("text");

                    var text = string.Empty;

                    if (textLink != null)
                    {
                        text = hotspot.Attribute("text").Value;
                    }

                    Image imageLink;
                    if (isTourHotspot)
                    {
                        imageLink = Image.FromFile(toolPath + "/icons/tourhotspot.png");
                        text = "Next: " + text;
                    }
                    else
                    {
                        imageLink = Image.FromFile(toolPath + "/icons/hotspot.png");
                    }


                    // With text, the 300x300 label is saved as scene_t_<target>.png for tour links
                    // or scene<target>.png otherwise, and the hotspot points at it. Without text,
                    // the hotspot points at the shared defaultHotspot.png copied from the tools
                    // folder.
                    if (text != string.Empty)
                    {
                        var iconLink = createIcon(imageLink, 300, 300, text);

                        if (isTourHotspot)
                        {
                            iconLink.Save(iconPath + "scene_t_" + location.Attribute("id").Value + ".png", System.Drawing.Imaging.ImageFormat.Png);
                            iconPath_new = "icons/scene_t_" + location.Attribute("id").Value + ".png";
                        }
                        else
                        {
                            iconLink.Save(iconPath + "scene" + location.Attribute("id").Value + ".png", System.Drawing.Imaging.ImageFormat.Png);
                            iconPath_new = "icons/scene" + location.Attribute("id").Value + ".png";
                        }
                        iconLink.Dispose();
                    }
                    else
                    {
                        Image resized = _resize(imageLink, 300, 300);
                        resized.Save(iconPath + "scene" + location.Attribute("id").Value + ".png", System.Drawing.Imaging.ImageFormat.Png);
                        iconPath_new = "icons/defaultHotspot.png";
                        File.Copy(defaultSl, iconPath + "defaultHotspot.png", true);
                        resized.Dispose();
                    }

                    //Tilt Pan
                    var pan2 = this.convertLANROLIAPanToKRPanoPan(hotspot.Attribute("pan").Value, northCorrection);
                    var tilt2 = this.convertLANROLIATiltToKRPanoTilt(hotspot.Attribute("tilt").Value);

                    //jump to loc
                    var goalLoc = location.Attribute("id").Value;


                    string ath_new;
                    string atv_new;
                    float goalL = 0f;

                    // Like the text read above, a missing text attribute counts as empty.
                    var textH = (textLink != null) ? textLink.Value : string.Empty;

                    // The arrival view is corrected with the target location's north correction
                    // from the first pass, or 0 if the target is not a known location. Example:
                    // goalPan 170 with a target correction of 30 gives 200, which wraps to -160.
                    var findInfo = defaultlist.Find(x => x.locID.Equals(goalLoc));
                    if (findInfo != null)
                    {
                        goalL = float.Parse(findInfo.text);
                    }


                    ath_new = this.convertLANROLIAPanToKRPanoPan(location.Attribute("goalPan").Value, goalL);
                    atv_new = this.convertLANROLIATiltToKRPanoTilt(location.Attribute("goalTilt").Value);

                    string skin_hotspot = skin_hotspotStyle;

                    // ath and atv place the hotspot in this scene; newhlookat and newvlookat are
                    // where the view points after jumping to linkedscene; textH carries the
                    // caption, empty when the attribute is missing.
                    var newLink = new XElement("hotspot", new XAttribute("name", "to" + goalLoc),
                                                          new XAttribute("url", iconPath_new),
                                                          new XAttribute("style", skin_hotspot),
                                                          new XAttribute("ath", pan2),
                                                          new XAttribute("atv", tilt2),
                                                          new XAttribute("linkedscene", "scene_" + goalLoc),
                                                          new XAttribute("icon", "true"),
                                                          new XAttribute("textH", textH),
                                                          new XAttribute("newhlookat", ath_new),
                                                          new XAttribute("newvlookat", atv_new));
                    scene.Add(newLink);
                    continue;
                }


                XElement slideshow = hotspot.Element("slideshow");
                if (slideshow != null)
                {
                    //Hotspot holen name und Text

                    //Resizen
                    var newNameLink = slideshow.Attribute("url").Value.Replace("/", string.Empty).ToLower();

                    // For the url "5/Gallery" in location "5", newNameLink is "5gallery" (slashes
                    // removed, lower-cased) and naming the hotspots, while removing the first
                    // occurrence of the id leaves "/Gallery" and then "Gallery", the folder name
                    // under the location.
                    var oldNameLink = slideshow.Attribute("url").Value;

                    if (oldNameLink.Contains(locID))
                    {
                        int index = oldNameLink.IndexOf(locID);
                        oldNameLink = oldNameLink.Remove(index, locID.Length);
                    }

                    var noSlashesLink = oldNameLink.Replace("/", string.Empty);

                    //Arrow
                    var panSpot = this.convertLANROLIAPanToKRPanoPan(hotspot.Attribute("pan").Value, northCorrection);
                    var tiltSpot = this.convertLANROLIATiltToKRPanoTilt(hotspot.Attribute("tilt").Value);
                    //Mini Text
                    var text = hotspot.Attribute("text").Value;
                    //Picture for that Story
                    var assets = hotspot.Attribute("icon").Value;

                    string skin_hotspot = skin_hotspotStyleInfo;

                    // The label file is scene_<folder with underscores>_<id>.png, such as
                    // scene_Gallery_5.png; with empty text the shared defaultSlideshow.png is
                    // copied and used instead.
                    sloglo = "scene_" + noSlashesLink.Replace(' ', '_') + "_" + locID + ".png";
                    Image infoImageStory = Image.FromFile(toolPath + "/icons/slideshow.png");

                    if (hotspot.Attribute("text").Value != string.Empty)
                    {
                        var imgRes = createIcon(infoImageStory, 300, 300, hotspot.Attribute("text").Value);

                        imgRes.Save(iconPath + "/" + sloglo, System.Drawing.Imaging.ImageFormat.Png);
                        imgRes.Dispose();
                    }
                    else
                    {
                        sloglo = "defaultSlideshow.png";
                        File.Copy(defaultInfo, iconPath + sloglo, true);
                    }
                    infoImageStory.Dispose();

                    // sls, the number of slideshow entries, is added to this element after the
                    // folder has been read.
                    XElement newLink = new XElement("hotspot", new XAttribute("name", "sl_" + newNameLink.Replace(' ', '_')),
                                                          new XAttribute("url", "icons/" + sloglo),
                                                          new XAttribute("style", skin_hotspot),
                                                          new XAttribute("ath", panSpot),
                                                          new XAttribute("atv", tiltSpot),
                                                          new XAttribute("icon", "true"),
                                                          new XAttribute("textS", text));
                    scene.Add(newLink);

                    //Order Dateinamen und schreibe sie in den krPano-Pfad

                    var filePath = locID + "/" + noSlashesLink + "/";
                    // The slideshow's media are read from <media folder>/<id>/<folder>/, and every
                    // file there except Thumbs.db becomes one numbered entry.
                    var imageFullPath = mediaFilePath + filePath;
                    Debug.Log("looking for pictures inside: " + imageFullPath);

                    // shb numbers entries from 1 in the order GetFiles returns them; each entry's
                    // in_show points back to the slideshow hotspot name.
                    List<string> fileNames = Directory.GetFiles(imageFullPath).ToList();

                    int shb = 1;
                    foreach (string name in fileNames)
                    {
                        //BANDAID FIX
                        var filename = Path.GetFileName(name);
                        if (filename == "Thumbs.db")
                        {
                            continue;
                        }

                        Debug.Log("Found picture: " + shb + " url: " + filename);
                        var nameWithoutType = filename.Substring(0, filename.LastIndexOf('.'));

                        // Dots are removed from the folder path and, next, spaces become
                        // underscores, while the file name loses its dots. Example: "5/Gallery/"
                        // with "Hall 1.v2.jpg" gives nwClear "5/Gallery/Hall_1v2" and type ".jpg";
                        // type always takes four characters, so ".jpeg" becomes ".jpe".
                        var filePathNoSpaces = filePath.Replace(".", string.Empty);

                        Directory.CreateDirectory(krPanoPath + filePathNoSpaces.Replace(' ', '_'));
                        var nwt = nameWithoutType.Replace(".", string.Empty);
                        var type = filename.Substring(filename.LastIndexOf('.'), 4);
                        var nwClear = (filePathNoSpaces + nwt).Replace(' ', '_');

                        XElement newHotspot;

                        // Each video gets a loading picture, taken from the frame at 0.1 s, fitted
                        // into 750x480 and laid on 70% black, plus three ffmpeg conversions: mp4
                        // and webm scaled to 750 pixels wide at 24 and 15 frames per second, and a
                        // 96k mp3 of the audio. The hotspot url has no extension so the viewer can
                        // add the one it needs.
                        if (filename.ToLower().EndsWith(".mp4"))
                        {
                            //External Programm ffmpeg for reading MetaData

                            string dataP = Path.GetFileNameWithoutExtension(name);

                            imageFilename = tempPath + dataP.Replace(" ", "_") + ".jpg";
                            this.callFfmpeg(name, imageFilename, "-ss 0.1", "-vframes 1");


                            //Get Resolution and resize
                            if (File.Exists(imageFilename))
                            {
                                Image inputImage = System.Drawing.Image.FromFile(imageFilename);

                                // Example: a 1920x1080 frame gives ratios 0.39 and 0.44, the
                                // smaller one wins, and the result is 750 by 421.9, which the int
                                // cast below makes 421.
                                Vector2 previewResolution = resizePictureToMaxResolution(new Vector2(inputImage.Width, inputImage.Height), new Vector2(750, 480));



                                var inputResolutionPreview = _resize(inputImage, (int)previewResolution.x, (int)previewResolution.y);

                                //To have a nice preview image in the Video when loading
                                var opacity1gray = addGrayBackground(inputResolutionPreview, 0.7f);

                                opacity1gray.Save(krPanoPath + nwClear + ".jpg", jpgEncoder, myEncoderParameters);
                                opacity1gray.Dispose();

                                //Free
                                inputResolutionPreview.Dispose();
                                inputImage.Dispose();
                            }


                            // scale=750:-1 lets ffmpeg choose the height that keeps the aspect
                            // ratio.
                            callFfmpeg(name, krPanoPath + nwClear + ".mp4", string.Empty, "-vf scale=750:-1 -r 24 -b:v 1600k -maxrate 1700k -minrate 1200k -bufsize 300k -ac 1  -vcodec nvenc ");
                            callFfmpeg(name, krPanoPath + nwClear + ".webm", string.Empty, "-vf scale=750:-1 -r 15 -b:v 1600k -maxrate 1700k -minrate 1200k -bufsize 300k -ac 1 -threads 8 -vcodec libvpx -acodec libvorbis ");
                            callFfmpeg(name, krPanoPath + nwClear + ".mp3", string.Empty, "-ab 96k -f mp3 ");

                            //!!!! DEFAULT FOR WALKTHROUGH
                            newHotspot = new XElement("hotspot", new XAttribute("name", "sl_" + newNameLink.Replace(' ', '_') + "_" + shb),
                                                                           new XAttribute("style", sl_videoElement),
                                                                           new XAttribute("url", nwClear),
                                                                           new XAttribute("shb", shb),
                                                                           new XAttribute("in_show", "sl_" + newNameLink.Replace(' ', '_')));
                        }
                        else
                        {
                            // Pictures keep their four-character extension in the url and are
                            // fitted into 750x480 over 70% black, like the video loading pictures.
                            nwClear += type;

                            Image input = Image.FromFile(name);

                            Vector2 res = resizePictureToMaxResolution(new Vector2(input.Width, input.Height), new Vector2(750, 480));

                            var inputResolution = _resize(input, (int)res.x, (int)res.y);

                            //To have a nice preview image in the Video when loading
                            var opacity1 = addGrayBackground(inputResolution, 0.7f);

                            // The extension chooses the encoder: JPEG at quality 25, PNG, or for
                            // anything else Image.Save with only a path.
                            if (type.ToLower() == ".jpg")
                            {
                                opacity1.Save(krPanoPath + nwClear, jpgEncoder, myEncoderParameters);
                            }
                            else if (type.ToLower() == ".png")
                            {
                                opacity1.Save(krPanoPath + nwClear, System.Drawing.Imaging.ImageFormat.Png);
                            }
                            else
                            {
                                opacity1.Save(krPanoPath + nwClear);
                            }
                            opacity1.Dispose();

                            //Free
                            inputResolution.Dispose();
                            input.Dispose();


                            newHotspot = new XElement("hotspot", new XAttribute("name", "sl_" + newNameLink.Replace(' ', '_') + "_" + shb),
                                                                 new XAttribute("style", sl_bildElement),
                                                                 new XAttribute("url", nwClear),
                                                                 new XAttribute("shb", shb),
                                                                 new XAttribute("in_show", "sl_" + newNameLink.Replace(' ', '_')));
                        }



                        scene.Add(newHotspot);


                        // After the loop shb is one past the last entry, so shb - 1 is the entry
                        // count stored as sls.
                        shb++;
                    }

                    //Add shb count
                    newLink.Add(new XAttribute("sls", shb - 1));
                }
            }

            // The scene goes into krpano only after all its hotspots and slideshow entries are
            // added.
            krpano.Add(scene);
        }

        //Create LocationChanger

        //Iterate through Locations and add 'loc='
        var hssg = from d in krpano.Elements("scene").Elements("hotspot")
                   select d;

        // Second pass, run after every location so links to later scenes resolve: each hotspot
        // with linkedscene gets lxs built from the category pano entry of its target scene.
        foreach (var hssg2 in hssg)
        {
            if (hssg2.Attribute("linkedscene") != null)
            {
                var sceneGoal = hssg2.Attribute("linkedscene").Value;


                // The XPath is relative to each cat element and matches its pano children by
                // sceneid; the first category containing the scene wins.
                var bare = "pano[@sceneid='" + sceneGoal + "']";


                var catInPano = result.Elements("cat");
                foreach (var temp in catInPano)
                {
                    var firstEl = temp.XPathSelectElement(bare);
                    if (firstEl != null)
                    {
                        //<pano name="cat_1_scene_7" sceneid="scene_7" start_view="101.65, -85, 80.2"/>
                        var panoF = firstEl.Attribute("name").Value;

                        // Example: "cat_1_scene_7" gives final "scene_7" and begin "cat_1", so lxs
                        // is "cat_1|scene_7". A link to a scene without a category entry, such as
                        // a skipped location, gets no lxs.
                        var final = panoF.Substring(panoF.IndexOf("scene"));
                        var begin = panoF.Substring(0, panoF.IndexOf("_scene"));

                        hssg2.Add(new XAttribute("lxs", begin + "|" + final));
                        break;
                    }
                }
            }
        }
        // krpano still belongs to the settings template, so the tour document receives a copy of
        // it.
        tour.Add(krpano);

        tour.Save(krPanoPath + "tour.xml");
        // global_modules is appended after the category structure and pano entries, so it comes
        // last in tourdata.xml.
        krpanoSkin.Add(skin_settings);
        skin.Save(krPanoPath + "tourdata.xml");

        Debug.Log("Created KRPanoTour");

    }

    /// <summary>
    /// Scales a size to fit inside the maximum with its aspect ratio kept, using the smaller of the
    /// two ratios, so small inputs are enlarged too. Example: 400x300 into 750x480 gives ratios
    /// 1.875 and 1.6, so the result is 640x480.
    /// </summary>
    public Vector2 resizePictureToMaxResolution(Vector2 inputResolution, Vector2 maximumResolution)
    {
        Vector2 outputResolution;


        var ratio1 = maximumResolution.x / inputResolution.x;
        var ratio2 = maximumResolution.y / inputResolution.y;

        float biggestRatio;

        if (ratio1 < ratio2)
        {
            biggestRatio = ratio1;
        }
        else
        {
            biggestRatio = ratio2;
        }

        outputResolution.x = inputResolution.x * biggestRatio;
        outputResolution.y = inputResolution.y * biggestRatio;

        return outputResolution;
    }

    /// <summary>
    /// Parses the pan, adds the north correction, and wraps the sum into -180..180 by whole turns.
    /// Examples: "170" with 30 gives 200 and then -160; "-190" with 0 gives 170. Parsing and the
    /// returned text both use the current culture's number format.
    /// </summary>
    public string convertLANROLIAPanToKRPanoPan(string lanroLiaPan, float northCorrection)
    {
        float pan = float.Parse(lanroLiaPan);

        pan = pan + northCorrection;

        // The while loops handle sums beyond one full turn; 540 takes two subtractions to reach
        // 180, which is kept because only values above 180 are reduced.
        while (pan < -180)
            pan = pan + 360;

        while (pan > 180)
            pan = pan - 360;

        return pan.ToString();

        /*
         *  bei LANROLIA erwartet wird Bereich von -180 bis + 180 Grad 
            KRPano erwartet Wert im Bereich von -180 bis 180 Grad
         
         */
    }

    /// <summary>
    /// Flips the sign of the tilt, so "20" becomes "-20". A result outside -90..90 is only logged
    /// and is still returned unchanged.
    /// </summary>
    public string convertLANROLIATiltToKRPanoTilt(string lanroLiaTilt)
    {
        //one need to multiply with -1, since the spherical coordinates
        //differ between 3dVista and KRPano
        float tilt = -1 * float.Parse(lanroLiaTilt);

        if (tilt > 90 || tilt < -90)
        {
            Debug.Log("error Tilt out of range: " + tilt);
        }

        /*
         *  bei LANROLIA erwartet wird Bereich von -90 bis + 90 Grad 
            KRPano erwartet Wert im Bereich von -90 bis 90 Grad
         
         */
        return tilt.ToString();
    }
}
