// Stand-in for Android.Graphics on the phone stand-in: colours as values, bitmaps as sizes only (no pixels are drawn).
using System;
using System.IO;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int _argb;
        public Color (int argb) { _argb = argb; }
        public Color (int r, int g, int b) : this (r, g, b, 255) { }
        public Color (int r, int g, int b, int a) { _argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }
        public static implicit operator int (Color c) => c._argb;
        public override string ToString () => "#" + ((uint)_argb).ToString ("X8");
    }

    public sealed class PorterDuff
    {
        public enum Mode { Clear = 0, Src = 1, SrcIn = 5, SrcAtop = 9, Multiply = 13, Screen = 14 }
    }

    [System.Flags]
    public enum PaintFlags { AntiAlias = 1, UnderlineText = 8, StrikeThruText = 16 }

    public sealed class Canvas : Java.Lang.Object { }

    public sealed class Matrix : Java.Lang.Object
    {
        internal float Degrees;
        public bool PreRotate (float degrees) { Degrees += degrees; return true; }
        /// <summary>A mirror keeps the sides as they are.</summary>
        public bool PostScale (float sx, float sy) => true;
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap (int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
        /// <summary>What the screen print names: the decoded data's format and size.</summary>
        internal string Name;

        /// <summary>A quarter turn swaps the sides.</summary>
        public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
            => m != null && ((int)m.Degrees / 90) % 2 != 0 ? new Bitmap (height, width) : new Bitmap (width, height);
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        /// <summary>Nothing is decoded: a file that exists gives a bitmap of size 0x0 (null with InJustDecodeBounds).</summary>
        public static Bitmap DecodeFile (string pathName, Options opts)
        {
            if (!File.Exists (pathName)) return null;
            if (opts != null) { opts.OutWidth = 0; opts.OutHeight = 0; if (opts.InJustDecodeBounds) return null; }
            return new Bitmap (0, 0);
        }

        /// <summary>Nothing is decoded: PNG, JPEG or GIF data gives a bitmap of size 0x0 named by its format and length; other data gives null.</summary>
        public static Bitmap DecodeByteArray (byte [] data, int offset, int length)
        {
            bool Starts (params byte [] sig) => length >= sig.Length && data.AsSpan (offset, sig.Length).SequenceEqual (sig);
            var format = Starts (0x89, (byte)'P', (byte)'N', (byte)'G') ? "PNG" : Starts (0xFF, 0xD8, 0xFF) ? "JPEG" : Starts ((byte)'G', (byte)'I', (byte)'F', (byte)'8') ? "GIF" : null;
            return format == null ? null : new Bitmap (0, 0) { Name = $"{format}, {length} bytes" };
        }
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>A drawable resource by name; it has no pixels.</summary>
    public class Drawable : Java.Lang.Object
    {
        internal Drawable (string name) { Name = name; }
        internal string Name { get; }
        public void SetColorFilter (Color color, PorterDuff.Mode mode) { }
        public override string ToString () => Name;
    }
}
