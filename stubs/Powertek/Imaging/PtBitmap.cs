// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Powertek.Imaging
{
    /// <summary>
    /// Bitmap helpers. Pixel arrays are B,G,R (24 bit) or B,G,R,A (32 bit), top row first, without padding.
    /// </summary>
    public static class PtBitmap
    {
        /// <summary>Reads an image without locking the file; null when the format isn't supported.</summary>
        public static Bitmap FromFile(string fileName)
        {
            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                using (Image img = Image.FromStream(fs))
                    return new Bitmap(img);
            }
            catch (ArgumentException) { return null; }
            catch (OutOfMemoryException) { return null; }
            catch (ExternalException) { return null; }
        }

        public static bool ChangePixelFormat(Bitmap source, out Bitmap result, PixelFormat format)
        {
            result = null;
            try
            {
                result = new Bitmap(source.Width, source.Height, format);
                using (Graphics g = Graphics.FromImage(result))
                    g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height));
                return true;
            }
            catch (Exception)
            {
                if (result != null) result.Dispose();
                result = null;
                return false;
            }
        }

        public static Bitmap ResizeBitmapHQ(Bitmap source, int maxWidth, int maxHeight, bool keepAspect)
        {
            return ResizeBitmap(source, maxWidth, maxHeight, keepAspect, CompositingQuality.HighQuality,
                SmoothingMode.HighQuality, InterpolationMode.HighQualityBicubic, PixelOffsetMode.HighQuality);
        }

        /// <summary>Scales down to fit maxWidth x maxHeight; a smaller image is copied as it is.</summary>
        public static Bitmap ResizeBitmap(Bitmap source, int maxWidth, int maxHeight, bool keepAspect,
            CompositingQuality compositing, SmoothingMode smoothing, InterpolationMode interpolation, PixelOffsetMode pixelOffset)
        {
            int w = source.Width, h = source.Height;
            if (w > maxWidth || h > maxHeight)
            {
                if (keepAspect)
                {
                    double f = Math.Min((double)maxWidth / w, (double)maxHeight / h);
                    w = Math.Max(1, (int)Math.Round(w * f));
                    h = Math.Max(1, (int)Math.Round(h * f));
                }
                else
                {
                    w = Math.Min(w, maxWidth);
                    h = Math.Min(h, maxHeight);
                }
            }
            Bitmap result = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(result))
            using (ImageAttributes attr = new ImageAttributes())
            {
                g.CompositingQuality = compositing;
                g.SmoothingMode = smoothing;
                g.InterpolationMode = interpolation;
                g.PixelOffsetMode = pixelOffset;
                attr.SetWrapMode(WrapMode.TileFlipXY);
                g.DrawImage(source, new Rectangle(0, 0, w, h), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attr);
            }
            return result;
        }

        public static void SaveJpg(Bitmap bmp, string fileName, int quality)
        {
            ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
            using (EncoderParameters p = new EncoderParameters(1))
            using (Bitmap rgb = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(rgb))
                    g.DrawImage(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                p.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                rgb.Save(fileName, codec, p);
            }
        }

        public static void BitmapToArray(Bitmap bmp, int bitsPerPixel, ref byte[] data)
        {
            data = ToArray(bmp, bitsPerPixel);
        }

        public static void BitmapToArray(Bitmap bmp, int bitsPerPixel, out byte[] data, bool outVariant = true)
        {
            data = ToArray(bmp, bitsPerPixel);
        }

        public static void ArrayToBitmap32(byte[] data, ref Bitmap bmp, int bitsPerPixel, int width, int height)
        {
            bmp = ArrayToBitmap32(data, bitsPerPixel, width, height);
        }

        public static void ArrayToBitmap32(byte[] data, out Bitmap bmp, int bitsPerPixel, int width, int height, bool outVariant = true)
        {
            bmp = ArrayToBitmap32(data, bitsPerPixel, width, height);
        }

        /// <summary>A new 32 bit ARGB bitmap from B,G,R(,A) rows, copied 1:1 (24 bit gets alpha 255).</summary>
        public static Bitmap ArrayToBitmap32(byte[] data, int bitsPerPixel, int width, int height)
        {
            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            int bpp = bitsPerPixel / 8;
            byte[] row = new byte[width * 4];
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int s = (y * width + x) * bpp;
                        row[4 * x] = data[s];
                        row[4 * x + 1] = data[s + 1];
                        row[4 * x + 2] = data[s + 2];
                        row[4 * x + 3] = bpp == 4 ? data[s + 3] : (byte)255;
                    }
                    Marshal.Copy(row, 0, bd.Scan0 + y * bd.Stride, row.Length);
                }
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
            return bmp;
        }

        private static byte[] ToArray(Bitmap bmp, int bitsPerPixel)
        {
            int bpp = bitsPerPixel / 8;
            int rowLength = bmp.Width * bpp;
            byte[] data = new byte[rowLength * bmp.Height];
            PixelFormat format = bpp == 4 ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb;
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, format);
            try
            {
                for (int y = 0; y < bmp.Height; y++)
                    Marshal.Copy(bd.Scan0 + y * bd.Stride, data, y * rowLength, rowLength);
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
            return data;
        }
    }
}
