// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;

namespace Powertek.Imaging
{
    /// <summary>
    /// Colour space conversions of one sRGB colour (D65 white).
    /// </summary>
    public static class PtColorConversion
    {
        private const double WhiteX = 95.047, WhiteY = 100.0, WhiteZ = 108.883;

        /// <summary>H in degrees [0,360), S and V in percent.</summary>
        public static void RgbToHSV(ref byte r, ref byte g, ref byte b, ref double h, ref double s, ref double v)
        {
            double rf = r / 255.0, gf = g / 255.0, bf = b / 255.0;
            double max = Math.Max(rf, Math.Max(gf, bf)), min = Math.Min(rf, Math.Min(gf, bf));
            double d = max - min;
            v = max * 100.0;
            s = max == 0 ? 0 : d / max * 100.0;
            if (d == 0) h = 0;
            else if (max == rf) h = 60.0 * ((gf - bf) / d);
            else if (max == gf) h = 60.0 * ((bf - rf) / d + 2.0);
            else h = 60.0 * ((rf - gf) / d + 4.0);
            if (h < 0) h += 360.0;
        }

        public static void RgbToHSV(ref byte r, ref byte g, ref byte b, out float h, out float s, out float v)
        {
            double hd = 0, sd = 0, vd = 0;
            RgbToHSV(ref r, ref g, ref b, ref hd, ref sd, ref vd);
            h = (float)hd; s = (float)sd; v = (float)vd;
        }

        /// <summary>Ohta: I1 = (R+G+B)/3, I2 = (R-B)/2, I3 = (2G-R-B)/4.</summary>
        public static void RgbToI1I2I3(ref byte r, ref byte g, ref byte b, ref double i1, ref double i2, ref double i3)
        {
            i1 = (r + g + b) / 3.0;
            i2 = (r - b) / 2.0;
            i3 = (2.0 * g - r - b) / 4.0;
        }

        /// <summary>X, Y, Z in 0..100 (Y of white = 100).</summary>
        public static void RgbToXYZ(ref byte r, ref byte g, ref byte b, ref double x, ref double y, ref double z)
        {
            double rl = Linear(r), gl = Linear(g), bl = Linear(b);
            x = (rl * 0.4124 + gl * 0.3576 + bl * 0.1805) * 100.0;
            y = (rl * 0.2126 + gl * 0.7152 + bl * 0.0722) * 100.0;
            z = (rl * 0.0193 + gl * 0.1192 + bl * 0.9505) * 100.0;
        }

        public static void RgbToLAB(ref byte r, ref byte g, ref byte b, ref double l, ref double a, ref double bb)
        {
            double x = 0, y = 0, z = 0;
            RgbToXYZ(ref r, ref g, ref b, ref x, ref y, ref z);
            double fx = LabF(x / WhiteX), fy = LabF(y / WhiteY), fz = LabF(z / WhiteZ);
            l = 116.0 * fy - 16.0;
            a = 500.0 * (fx - fy);
            bb = 200.0 * (fy - fz);
        }

        public static void RgbToLUV(ref byte r, ref byte g, ref byte b, ref double l, ref double u, ref double v)
        {
            double x = 0, y = 0, z = 0;
            RgbToXYZ(ref r, ref g, ref b, ref x, ref y, ref z);
            double yr = y / WhiteY;
            l = yr > 0.008856 ? 116.0 * Math.Pow(yr, 1.0 / 3.0) - 16.0 : 903.3 * yr;
            double den = x + 15.0 * y + 3.0 * z;
            double denW = WhiteX + 15.0 * WhiteY + 3.0 * WhiteZ;
            if (den == 0) { u = 0; v = 0; return; }
            u = 13.0 * l * (4.0 * x / den - 4.0 * WhiteX / denW);
            v = 13.0 * l * (9.0 * y / den - 9.0 * WhiteY / denW);
        }

        public static void RgbToHunterLAB(ref byte r, ref byte g, ref byte b, ref double l, ref double a, ref double bb)
        {
            double x = 0, y = 0, z = 0;
            RgbToXYZ(ref r, ref g, ref b, ref x, ref y, ref z);
            l = 10.0 * Math.Sqrt(y);
            if (y == 0) { a = 0; bb = 0; return; }
            a = 17.5 * (1.02 * x - y) / Math.Sqrt(y);
            bb = 7.0 * (y - 0.847 * z) / Math.Sqrt(y);
        }

        /// <summary>C, M, Y in 0..1.</summary>
        public static void RgbToCMY(ref byte r, ref byte g, ref byte b, ref double c, ref double m, ref double y)
        {
            c = 1.0 - r / 255.0;
            m = 1.0 - g / 255.0;
            y = 1.0 - b / 255.0;
        }

        /// <summary>Chromaticity x, y and luminance Y (0..100).</summary>
        public static void RgbToXyY(ref byte r, ref byte g, ref byte b, ref double x, ref double y, ref double bigY)
        {
            double cx = 0, cy = 0, cz = 0;
            RgbToXYZ(ref r, ref g, ref b, ref cx, ref cy, ref cz);
            double sum = cx + cy + cz;
            x = sum == 0 ? 0 : cx / sum;
            y = sum == 0 ? 0 : cy / sum;
            bigY = cy;
        }

        private static double Linear(byte c)
        {
            double v = c / 255.0;
            return v > 0.04045 ? Math.Pow((v + 0.055) / 1.055, 2.4) : v / 12.92;
        }

        private static double LabF(double t)
        {
            return t > 0.008856 ? Math.Pow(t, 1.0 / 3.0) : 7.787 * t + 16.0 / 116.0;
        }
    }
}
