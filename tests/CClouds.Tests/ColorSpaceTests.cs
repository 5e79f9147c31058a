/*
 * Checks where Particle2.setColorModel places extreme colours in each colour space. Corners builds
 * the eight cube corners plus one more colour, converts them with factor 1, and AssertRange
 * compares the smallest and largest coordinate on an axis with two limits to within 0.05. For the
 * CIE spaces the limits pass through colorPosition3D's own mapping functions. What is tested is
 * that the conversion reaches the quoted component extremes, not how the mapping scales them. The
 * HSV test checks single positions on the cone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CClouds.Tests
{
    public class ColorSpaceTests
    {
        private static List<Particle2> Corners(ColorSpace space)
        {
            List<Particle2> list = new List<Particle2>();
            // Bit 0 of i sets red, bit 1 green and bit 2 blue, each to 0 or 255. So i=1 is red, 2
            // green, 4 blue, 7 white and 0 black.
            for (int i = 0; i < 9; i++)
            {
                Particle2 p = new Particle2();
                if (i == 8) p.init(110, 0, 255);   // the most negative v* of L*u*v*
                else p.init((byte)((i & 1) * 255), (byte)((i >> 1 & 1) * 255), (byte)((i >> 2) * 255));
                p.setColorModel(space, 1f);
                list.Add(p);
            }
            return list;
        }

        private static void AssertRange(IEnumerable<float> values, float a, float b)
        {
            // Min and Max let the caller pass the limits in either order, so an axis whose mapping
            // runs from high to low still passes.
            Assert.InRange(values.Min(), Math.Min(a, b) - 0.05f, Math.Min(a, b) + 0.05f);
            Assert.InRange(values.Max(), Math.Max(a, b) - 0.05f, Math.Max(a, b) + 0.05f);
        }

        // The extreme colours land on the axis limits that RenderEngine draws the frame with.
        [Theory]
        [InlineData(ColorSpace.RGB)]
        [InlineData(ColorSpace.I1I2I3)]
        [InlineData(ColorSpace.CMY)]
        public void CubeSpacesFillTheFrame(ColorSpace space)
        {
            List<Particle2> ps = Corners(space);
            AssertRange(ps.Select(p => p.Position_X), -100, 100);
            AssertRange(ps.Select(p => p.Position_Y), -100, 100);
            AssertRange(ps.Select(p => p.Position_Z), -100, 100);
            // blue goes up the vertical "B" axis, green along the depth "G" axis
            if (space == ColorSpace.RGB)
                Assert.Equal(new[] { 100f, -100f }, new[] { ps[4].Position_Y, ps[2].Position_Z }.Select(v => (float)Math.Round(v, 3)));
        }

        [Fact]
        public void CieSpacesReachTheirPublishedLimits()
        {
            List<Particle2> ps = Corners(ColorSpace.CIEXYZ);
            // The first argument of each mapping function picks the axis, 0 for X, 1 for Y and 2
            // for Z, matching the Position field checked.
            AssertRange(ps.Select(p => p.Position_X), colorPosition3D.colorToPosition_XYZ(0, 0), colorPosition3D.colorToPosition_XYZ(0, 95.05));
            AssertRange(ps.Select(p => p.Position_Y), colorPosition3D.colorToPosition_XYZ(1, 0), colorPosition3D.colorToPosition_XYZ(1, 108.9));
            AssertRange(ps.Select(p => p.Position_Z), colorPosition3D.colorToPosition_XYZ(2, 0), colorPosition3D.colorToPosition_XYZ(2, 100));

            ps = Corners(ColorSpace.CIELAB);
            AssertRange(ps.Select(p => p.Position_X), colorPosition3D.colorToPosition_LAB(0, -86.1846), colorPosition3D.colorToPosition_LAB(0, 98.2542));
            AssertRange(ps.Select(p => p.Position_Y), colorPosition3D.colorToPosition_LAB(1, 0), colorPosition3D.colorToPosition_LAB(1, 100));
            AssertRange(ps.Select(p => p.Position_Z), colorPosition3D.colorToPosition_LAB(2, -107.8637), colorPosition3D.colorToPosition_LAB(2, 94.4825));

            ps = Corners(ColorSpace.CIELUV);
            AssertRange(ps.Select(p => p.Position_X), colorPosition3D.colorToPosition_LUV(0, -83.079), colorPosition3D.colorToPosition_LUV(0, 175.053));
            AssertRange(ps.Select(p => p.Position_Z), colorPosition3D.colorToPosition_LUV(2, -134.11), colorPosition3D.colorToPosition_LUV(2, 107.401));

            ps = Corners(ColorSpace.HunterLAB);
            AssertRange(ps.Select(p => p.Position_X), colorPosition3D.colorToPosition_HunterLAB(0, -72.5183), colorPosition3D.colorToPosition_HunterLAB(0, 104.9207));
            AssertRange(ps.Select(p => p.Position_Z), colorPosition3D.colorToPosition_HunterLAB(2, -190.9231), colorPosition3D.colorToPosition_HunterLAB(2, 58.9005));

            ps = Corners(ColorSpace.xyY);
            AssertRange(ps.Select(p => p.Position_X), colorPosition3D.colorToPosition_xyY(0, 0), colorPosition3D.colorToPosition_xyY(0, 0.64007));
            AssertRange(ps.Select(p => p.Position_Z), colorPosition3D.colorToPosition_xyY(2, 0), colorPosition3D.colorToPosition_xyY(2, 0.6));
        }

        [Fact]
        public void HsvConeMapsHueAroundAndValueUp()
        {
            List<Particle2> ps = Corners(ColorSpace.HSV);
            // Indices follow the bit layout of Corners: 1 is red, 7 white and 0 black.
            Particle2 red = ps[1], white = ps[7], black = ps[0];
            // Red at full saturation and value sits on the rim at the top, with X 0, Y 100 and Z
            // -100.
            Assert.Equal(new[] { 0f, 100f, -100f }, new[] { red.Position_X, red.Position_Y, red.Position_Z }.Select(v => (float)Math.Round(v, 3)));
            Assert.Equal(100f, white.Position_Y, 3);
            Assert.Equal(0f, white.Position_X, 3);
            Assert.Equal(-100f, black.Position_Y, 3);
            // Green, a third of a turn from red around the rim, must have X below -80.
            Assert.True(ps[2].Position_X < -80);   // green, 120 degrees on
        }
    }
}
