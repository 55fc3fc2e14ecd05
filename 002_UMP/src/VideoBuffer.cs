using System;

namespace UMP
{
    /// <summary>
    /// Size and layout of one decoded frame as libVLC writes it into the player's buffer.
    /// </summary>
    public class VideoBuffer
    {
        /// <summary>
        /// RV32: 32 bits a pixel, bytes blue, green, red and padding.
        /// </summary>
        public enum Format
        {
            RV32
        }

        public VideoBuffer(int width, int height, Format format)
        {
            Width = width;
            Height = height;
            StringPixelFormat = format.ToString();
            // One row of pixels, no padding: 1280 pixels of 4 bytes give 5120.
            Stride = width * 4;
            Lines = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>
        /// Bytes in one row of the buffer.
        /// </summary>
        public int Stride { get; private set; }

        /// <summary>
        /// Rows in the buffer; the buffer holds Lines * Stride bytes.
        /// </summary>
        public int Lines { get; private set; }

        /// <summary>
        /// The four-character chroma code, as libvlc_video_set_format takes it.
        /// </summary>
        public string StringPixelFormat { get; private set; }

        /// <summary>
        /// The same code packed into 32 bits, first character in the lowest byte, as the format
        /// callback writes it into libVLC's char[4].
        /// </summary>
        public UInt32 ChromaPixelFormat
        {
            get
            {
                UInt32 code = 0;
                for (int i = 3; i >= 0; i--)
                    code = (code << 8) | (byte)StringPixelFormat[i];
                return code;
            }
        }
    }
}
