// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Powertek.Imaging
{
    /// <summary>
    /// Operations on pixel arrays of 3 bytes a pixel in the order B,G,R.
    /// Each returns a new array and leaves its input as it was.
    /// </summary>
    public static class PtColorArray
    {
        /// <summary>The CSS3 (X11) named colours.</summary>
        public static readonly Color[] ColorPaletteCSS3 = BuildCSS3();

        /// <summary>The 216 web-safe colours: each channel one of 0, 51 ... 255.</summary>
        public static readonly Color[] ColorPaletteWeb216 = BuildWeb216();

        /// <summary>Per-channel quantisation to multiples of step (rounded to the nearest).</summary>
        public static byte[] CompressColors(byte[] pixels, int step)
        {
            byte[] result = new byte[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
                result[i] = (byte)Math.Min(255, (pixels[i] + step / 2) / step * step);
            return result;
        }

        /// <summary>Per-channel quantisation to the given number of levels spread over 0..255.</summary>
        public static byte[] ReduceColorsExt(byte[] pixels, int levels)
        {
            byte[] result = new byte[pixels.Length];
            double n = levels - 1;
            for (int i = 0; i < pixels.Length; i++)
                result[i] = (byte)Math.Round(Math.Round(pixels[i] * n / 255.0) * 255.0 / n);
            return result;
        }

        /// <summary>Replaces every pixel with the nearest palette colour (Euclidean RGB).</summary>
        public static byte[] ShrinkColors(byte[] pixels, Color[] palette)
        {
            byte[] result = new byte[pixels.Length];
            Dictionary<int, Color> cache = new Dictionary<int, Color>();
            for (int i = 0; i + 2 < pixels.Length; i += 3)
            {
                int key = ConvertByteToInt32(pixels[i + 2], pixels[i + 1], pixels[i]);
                Color c;
                if (!cache.TryGetValue(key, out c))
                {
                    c = Nearest(pixels[i + 2], pixels[i + 1], pixels[i], palette);
                    cache[key] = c;
                }
                result[i] = c.B; result[i + 1] = c.G; result[i + 2] = c.R;
            }
            return result;
        }

        /// <summary>
        /// Collects each distinct colour once, in the order first seen; map[3i+c] = 3k+c where k is
        /// the index of pixel i's colour in uniqueColors.
        /// </summary>
        public static void ShrinkColors(byte[] pixels, ref byte[] uniqueColors, ref int[] byteIndexMap)
        {
            Shrink(pixels, out uniqueColors, out byteIndexMap);
        }

        public static void ShrinkColors(byte[] pixels, out byte[] uniqueColors, out int[] byteIndexMap, bool outVariant = true)
        {
            Shrink(pixels, out uniqueColors, out byteIndexMap);
        }

        public static int ConvertByteToInt32(ref byte r, ref byte g, ref byte b)
        {
            return ConvertByteToInt32(r, g, b);
        }

        public static int ConvertByteToInt32(byte r, byte g, byte b)
        {
            return (r << 16) | (g << 8) | b;
        }

        public static void ConvertInt32ToRGB(int color, ref byte r, ref byte g, ref byte b)
        {
            r = (byte)(color >> 16);
            g = (byte)(color >> 8);
            b = (byte)color;
        }

        private static void Shrink(byte[] pixels, out byte[] uniqueColors, out int[] byteIndexMap)
        {
            Dictionary<int, int> index = new Dictionary<int, int>();
            List<byte> unique = new List<byte>();
            byteIndexMap = new int[pixels.Length];
            for (int i = 0; i + 2 < pixels.Length; i += 3)
            {
                int key = ConvertByteToInt32(pixels[i + 2], pixels[i + 1], pixels[i]);
                int k;
                if (!index.TryGetValue(key, out k))
                {
                    k = index.Count;
                    index[key] = k;
                    unique.Add(pixels[i]); unique.Add(pixels[i + 1]); unique.Add(pixels[i + 2]);
                }
                byteIndexMap[i] = 3 * k;
                byteIndexMap[i + 1] = 3 * k + 1;
                byteIndexMap[i + 2] = 3 * k + 2;
            }
            uniqueColors = unique.ToArray();
        }

        private static Color Nearest(int r, int g, int b, Color[] palette)
        {
            Color best = Color.Black;
            int bestDist = int.MaxValue;
            foreach (Color c in palette)
            {
                int dr = c.R - r, dg = c.G - g, db = c.B - b;
                int dist = dr * dr + dg * dg + db * db;
                if (dist < bestDist)
                {
                    bestDist = dist;
                    best = c;
                }
            }
            return best;
        }

        private static Color[] BuildCSS3()
        {
            List<Color> colors = new List<Color>();
            for (KnownColor k = KnownColor.AliceBlue; k <= KnownColor.YellowGreen; k++)
            {
                Color c = Color.FromKnownColor(k);
                colors.Add(Color.FromArgb(c.R, c.G, c.B));
            }
            return colors.ToArray();
        }

        private static Color[] BuildWeb216()
        {
            Color[] colors = new Color[216];
            int n = 0;
            for (int r = 0; r < 6; r++)
                for (int g = 0; g < 6; g++)
                    for (int b = 0; b < 6; b++)
                        colors[n++] = Color.FromArgb(r * 51, g * 51, b * 51);
            return colors;
        }
    }
}
