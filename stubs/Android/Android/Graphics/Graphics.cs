// Stand-in for Android.Graphics (Color, Bitmap, BitmapFactory, drawables); images decode and encode
// for real through StbImageSharp and StbImageWriteSharp.
using System;
using System.IO;
using Android.Content;
using StbImageSharp;
using StbImageWriteSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            A = (byte)(argb >> 24);
            R = (byte)(argb >> 16);
            G = (byte)(argb >> 8);
            B = (byte)argb;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Argb(int alpha, int red, int green, int blue) =>
            new Color((alpha & 0xff) << 24 | (red & 0xff) << 16 | (green & 0xff) << 8 | (blue & 0xff));

        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        // RGBA pixels, four bytes each, row by row.
        internal readonly byte[] Pixels;

        internal Bitmap(int width, int height, byte[] pixels)
        {
            Width = width;
            Height = height;
            Pixels = pixels;
        }

        public int Width { get; }

        public int Height { get; }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (format == CompressFormat.Jpeg)
                new ImageWriter().WriteJpg(Pixels, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
            else
                new ImageWriter().WritePng(Pixels, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            // Never false here; Android reports a compression that fails by returning false.
            return true;
        }

        public override string ToString() => $"Bitmap {Width}x{Height}";

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Jpeg = new CompressFormat();

            public static readonly CompressFormat Png = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        // Null for bytes that are no image.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            try
            {
                var bytes = new byte[length];
                Array.Copy(data, offset, bytes, 0, length);
                var image = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                return image == null ? null : new Bitmap(image.Width, image.Height, image.Data);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        internal static Drawable FromResource(int id)
        {
            foreach (var kind in new[] { "drawable", "mipmap" })
            {
                var name = AppResources.Name(kind, id);
                if (name != null)
                    return new ResourceDrawable("@" + kind + "/" + name);
            }
            throw new Android.Content.Res.Resources.NotFoundException($"Drawable resource ID #0x{id:x}");
        }

        /// <summary>
        /// Holds only the resource's name as text; no image file is read, unlike Android, which
        /// inflates or decodes the drawable.
        /// </summary>
        sealed class ResourceDrawable : Drawable
        {
            readonly string name;

            internal ResourceDrawable(string name) { this.name = name; }

            public override string ToString() => name;
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public override string ToString() => Color.ToString();
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public override string ToString() => Bitmap.ToString();
    }

    public class GradientDrawable : Drawable
    {
        public GradientDrawable(Orientation orientation, int[] colors)
        {
            GradientOrientation = orientation;
            Colors = colors;
        }

        public Orientation GradientOrientation { get; }

        public int[] Colors { get; }

        public override string ToString() => "gradient " + GradientOrientation + " " + string.Join(" ", Array.ConvertAll(Colors, c => new Color(c).ToString()));

        /// <summary>
        /// Only LeftRight exists here; Android's enum also has the vertical and diagonal
        /// orientations.
        /// </summary>
        public enum Orientation
        {
            LeftRight,
        }
    }
}
