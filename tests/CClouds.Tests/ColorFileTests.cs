using System.Collections;
using System.IO;
using Xunit;

namespace CClouds.Tests
{
    public class ColorFileTests
    {
        [Fact]
        public void ColorFileRoundTripKeepsNamesAndOrder()
        {
            string file = Path.Combine(Path.GetTempPath(), "cclouds_roundtrip.txt");
            File.WriteAllLines(file, new[] { "Black,0,0,0", "Alice Blue,240,248,255", "Dark Red , 139, 0, 0" });
            ArrayList list = new ArrayList();
            Assert.True(ColorEntries.loadfromFile(file, ref list));
            Assert.Equal(3, list.Count);
            ColorEntry e = (ColorEntry)list[1];
            Assert.Equal("Alice Blue", e.Name);
            Assert.Equal(new byte[] { 240, 248, 255 }, new[] { e.r, e.g, e.b });

            Assert.True(ColorEntries.saveColorsToFile(file, ref list));
            Assert.Equal(new[] { "Black,0,0,0", "Alice Blue,240,248,255", "Dark Red ,139,0,0" }, File.ReadAllLines(file));
            ColorEntry[] arr;
            Assert.True(ColorEntries.loadfromFile(file, out arr));
            Assert.Equal(139, arr[2].r);
        }
    }
}
