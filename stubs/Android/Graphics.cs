// Stands in for Android.Graphics (Color, Bitmap, BitmapFactory) and Android.Graphics.Drawables.
// Nothing is drawn: a Bitmap knows only its size, read from the PNG header.
using System;
using System.Globalization;
using System.IO;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) => this.argb = argb;

        public Color(int r, int g, int b, int a = 255)
        {
            argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255);
        }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public int ToArgb() => argb;

        public static explicit operator int(Color color) => color.argb;

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Android also accepts color names such as red or blue, which throw here.
            if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
                return new Color(unchecked((int)(colorString.Length == 7 ? value | 0xFF000000 : value)));
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }

        public override string ToString() => $"#{argb:X8}";
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth <= 0 || dstHeight <= 0)
                throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            return new Bitmap(dstWidth, dstHeight);
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeFile(string pathName)
        {
            using (var stream = File.OpenRead(pathName))
                return DecodeStream(stream);
        }

        /// <summary>A PNG's size from its IHDR chunk; null for anything else, as Android answers.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            var header = new byte[24];
            int read = 0, n;
            while (read < header.Length && (n = stream.Read(header, read, header.Length - read)) > 0)
                read += n;
            // Only a PNG header gives a bitmap here; Android also decodes JPEG, GIF, WebP and
            // other formats, which give null in this stub.
            if (read < header.Length || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
                return null;
            return new Bitmap(BigEndian(header, 16), BigEndian(header, 20));
        }

        static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class BitmapDrawable(Bitmap bitmap) : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap) : this(bitmap)
        {
        }

        public Bitmap Bitmap { get; } = bitmap;
    }

    public class ColorDrawable(Color color) : Drawable
    {
        public Color Color { get; } = color;
    }
}
