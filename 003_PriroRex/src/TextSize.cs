using System.Drawing;
using UnityEngine;

/// <summary>
/// Measures how wide a string is in a TextMesh, in the TextMesh's units. The last one made stands
/// as Instance; lanroLia_TextSizeTool makes it when its object wakes up.
/// </summary>
public class TextSize
{
    public static TextSize Instance { get; private set; }

    private readonly TextMesh textMesh;

    public TextSize(TextMesh textMesh)
    {
        this.textMesh = textMesh;
        Instance = this;
    }

    /// <summary>
    /// The width of the text at the TextMesh's font size, scaled by its character size; a pixel of
    /// the font is a tenth of a unit at character size 1.
    /// </summary>
    public float GetTextWidth(string text)
    {
        int fontSize = textMesh.fontSize > 0 ? textMesh.fontSize : 13;
        using (Bitmap bitmap = new Bitmap(1, 1))
        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
        using (System.Drawing.Font font = new System.Drawing.Font(FontFamily.GenericSansSerif, fontSize, GraphicsUnit.Pixel))
        {
            float pixels = graphics.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic).Width;
            return pixels * textMesh.characterSize * 0.1f;
        }
    }
}
