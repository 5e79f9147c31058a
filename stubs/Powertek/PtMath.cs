// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;

namespace Powertek
{
    public static class PtMath
    {
        public const double PI = Math.PI;

        public static int Clamp(int value, int min, int max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static byte ClampToByte(int value)
        {
            return (byte)Clamp(value, 0, 255);
        }

        public static double DegToRad(double degrees)
        {
            return degrees * PI / 180.0;
        }
    }
}
