/*
 * Holds one percentage per colour group in public float fields. Init zeroes all ten of them, and
 * Clone returns a memberwise copy, which for these value fields is a fully separate copy.
 */
using System;

namespace CClouds
{
    /// <summary>
    /// shares of the ten colour groups of an image (percent)
    /// </summary>
    [Serializable]
    public class HistoStatEntry
    {
        public float black;
        public float white;
        public float gray;
        public float red;
        public float orange;
        public float yellow;
        public float green;
        public float cyan;
        public float blue;
        public float magenta;

        public void Init()
        {
            black = white = gray = red = orange = yellow = green = cyan = blue = magenta = 0f;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
