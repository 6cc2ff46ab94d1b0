// Stand-in for Android.Graphics: colours, typefaces, and bitmaps decoded with StbImageSharp.
using System;
using System.IO;
using StbImageSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color White => new Color(255, 255, 255);
        public static Color Black => new Color(0, 0, 0);

        public override string ToString() => A == 255 ? $"#{R:X2}{G:X2}{B:X2}" : $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface DefaultBold { get; } = new Typeface();
    }

    public class Bitmap : Java.Lang.Object
    {
        private readonly byte[] _rgba;

        private Bitmap(int width, int height, byte[] rgba)
        {
            Width = width;
            Height = height;
            _rgba = rgba;
        }

        public int Width { get; }
        public int Height { get; }

        internal static Bitmap Decode(byte[] data)
        {
            try
            {
                var image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                return new Bitmap(image.Width, image.Height, image.Data);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            // Zero width or height passes here and gives an empty bitmap, where Android throws
            // IllegalArgumentException.
            if (x < 0 || y < 0 || x + width > source.Width || y + height > source.Height)
                throw new Java.Lang.IllegalArgumentException("x + width must be <= bitmap.width()");
            var rgba = new byte[width * height * 4];
            for (int row = 0; row < height; row++)
                Array.Copy(source._rgba, ((y + row) * source.Width + x) * 4, rgba, row * width * 4, width * 4);
            return new Bitmap(width, height, rgba);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var rgba = new byte[dstWidth * dstHeight * 4];
            // The filter flag is ignored: each pixel is copied from the nearest source pixel,
            // where Android blends neighbours when filter is true.
            for (int y = 0; y < dstHeight; y++)
                for (int x = 0; x < dstWidth; x++)
                    Array.Copy(src._rgba, ((y * src.Height / dstHeight) * src.Width + x * src.Width / dstWidth) * 4, rgba, (y * dstWidth + x) * 4, 4);
            return new Bitmap(dstWidth, dstHeight, rgba);
        }
    }

    public static class BitmapFactory
    {
        /// <summary>The decoded file, or null when it is missing or not an image.</summary>
        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? Bitmap.Decode(File.ReadAllBytes(pathName)) : null;
    }
}
