/*
 * Holds one color's RGB bytes, its count, a percentage and a mark flag; Clone copies all members.
 */
using System;

namespace CClouds
{
    [Serializable]
    public class CCEntry
    {
        public byte r;
        public byte g;
        public byte b;
        public long count;
        public double percent;
        public bool marked;

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
