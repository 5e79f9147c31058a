using System;
using Powertek;

namespace CClouds
{
    /// <summary>
    /// Static helpers that turn one colour channel value into one axis coordinate. choice picks the
    /// axis layout listed in each case, and any choice other than 0, 1 or 2 returns 0.
    /// </summary>
    public struct colorPosition3D
    {
        public const float RGBf_multi = 200.0f;
        public const float RGB_multi = 0.78431374f;
        public const float HSV_multi = 200.0f;
        public const float CIELUV_multi = 0.77479744f;
        public const float I1I2I3_multi = 0.78431374f;
        public const float CIELAB_multi = 0.77479744f;
        public const float CIEXYZ_multi = 1.8365473f;
        public const float CMY_multi = 200.0f;
        public const float HunterLAB_multi = 0.8005664f;
        public const float XyY_multi = 2.0f;
        public const float XyY_multi_Order2 = 312.46582f;

        /// <summary>
        /// With x in 0..1, cases 0 and 1 map 0 to -100 and 1 to 100, so 0.25 gives -50. Case 2 is
        /// mirrored, so 0.25 gives 50. x is cast to float before scaling, so the result has float
        /// precision.
        /// </summary>
        public static float colorToPosition_RGB(int choice, double x)
        {
            switch(choice)
            {
                case 0: // x = Blue - y = Red - z = Green
                    return ((float)x * RGBf_multi) - 100;
                case 1: // x = Green - y = Blue - z = Red
                    return ((float)x * RGBf_multi) - 100;
                case 2: // x = Red - y = Green - z = Blue
                    return (-(float)x * RGBf_multi) + 100;
            }
            return 0;
        }

        /// <summary>
        /// Only case 1 is shifted by -100. Cases 0 and 2 are scaled around zero, and case 2 also
        /// flips the sign. LUV, LAB and HunterLAB follow the same pattern.
        /// </summary>
        public static float colorToPosition_I1I2I3(int choice, double x)
        {
            switch (choice)
            {
                case 0: // x = I3 - y = I2 - z = I1
                    return ((float)x * I1I2I3_multi);
                case 1: // x = I1 - y = I3 - z = I2
                    return ((float)x * I1I2I3_multi) - 100;
                case 2: // x = I2 - y = I1 - z = I3
                    return (-(float)x * I1I2I3_multi);
            }
            return 0;
        }

        public static float colorToPosition_LUV(int choice, double x)
        {
            switch (choice)
            {
                case 0: // x = U - y = L - z = V
                    return ((float)x * CIELUV_multi);
                case 1: // x = V - y = U - z = L
                    return ((float)x * CIELUV_multi) - 100;
                case 2: // x = L - y = V - z = U
                    return (-(float)x * CIELUV_multi);
            }
            return 0;
        }

        /// <summary>
        /// h is in degrees and is negated before the sine and cosine. s and v are divided by 100.
        /// Example with h=90, s=100, v=100: x = -100, y = 100, z ≈ 0. With s = 0 every hue gives x
        /// = z = 0, and only v moves y (v = 50 gives 0).
        /// </summary>
        public static void colorToPosition_HSV(double h, double s, double v, out double x, out double y, out double z)
        {
            double a = -Powertek.PtMath.DegToRad(h);
            float b = (float)s / 100.0f;
            float c = (float)v / 100.0f;

            x = (float)(100.0f * Math.Sin(a) * c * b);
            y = (float)(c * 200.0) - 100.0;
            z = -(float)(100.0f * Math.Cos(a) * c * b);
        }

        public static float colorToPosition_LAB(int choice, double x)
        {
            switch (choice)
            {
                case 0: // x = B - y = L - z = A
                    return ((float)x * CIELAB_multi);
                case 1: // x = A - y = B - z = L
                    return ((float)x * CIELAB_multi) - 100;
                case 2: // x = L - y = A - z = B
                    return (-(float)x * CIELAB_multi);
            }
            return 0;
        }

        public static float colorToPosition_XYZ(int choice, double x)
        {
            switch (choice)
            {
                case 0: // x = Z - y = X - z = Y
                    return ((float)x * CIEXYZ_multi) - 100;
                case 1: // x = Y - y = Z - z = X
                    return ((float)x * CIEXYZ_multi) - 100;
                case 2: // x = X - y = Y - z = Z
                    return (-(float)x * CIEXYZ_multi) + 100;
            }
            return 0;
        }

        public static float colorToPosition_HunterLAB(int choice, double x)
        {
            switch (choice)
            {
                case 0: // x = B - y = L - z = A
                    return ((float)x * HunterLAB_multi);
                case 1: // x = A - y = B - z = L
                    return ((float)x * HunterLAB_multi) - 100;
                case 2: // x = L - y = A - z = B
                    return (-(float)x * HunterLAB_multi);
            }
            return 0;
        }

        /// <summary>
        /// Cases 0 and 2 scale by XyY_multi_Order2 and case 1 by XyY_multi. For example, case 1
        /// with x = 50 gives 2*50 - 100 = 0.
        /// </summary>
        public static float colorToPosition_xyY(int choice, double x)
        {
            switch (choice)
            {
                case 0: // x = Y - y = y - z = x
                    return ((float)x * XyY_multi_Order2) - 100;
                case 1: // x = x - y = Y - z = y
                    return ((float)x * XyY_multi) - 100;
                case 2: // x = y - y = x - z = Y
                    return (-(float)x * XyY_multi_Order2) + 100;
            }
            return 0;
        }

        /// <summary>
        /// As in RGB and XYZ, cases 0 and 1 compute the same value.
        /// </summary>
        public static float colorToPosition_CMY(int choice, double x)
        {
            switch (choice)
            {
                case 0: // x = Blue - y = Magenta - z = Yellow
                    return ((float)x * CMY_multi) - 100;
                case 1: // x = Yellow - y = Blue - z = Magenta
                    return ((float)x * CMY_multi) - 100;
                case 2: // x = Magenta - y = Yellow - z = Blue
                    return (-(float)x * CMY_multi) + 100;
            }
            return 0;
        }
    }
}
