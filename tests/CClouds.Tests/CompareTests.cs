/*
 * Compares the colour sets of two striped images. The test loads A and B into comparer slots one
 * and two, opens the compare window and runs each of its first five modes. Compare selects a mode,
 * the first limit entry and gray value 0, presses start, then waits until the start button is
 * enabled again before reading the rows as "r,g,b percent". The expected lists show mode 0 giving
 * the shared colours, 1 the colours in only one image, 2 all four, 3 only A's and 4 only B's.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CClouds.Tests
{
    public class CompareTests
    {
        private static string Stripes(string name, params Color[] colours)
        {
            // Each colour fills a 10-wide, 10-high stripe, left to right, so the image is 10
            // pixels wide per colour.
            return App.ImageFile(name, 10 * colours.Length, 10, (x, y) => colours[x / 10]);
        }

        private static string[] Compare(int mode)
        {
            FormCompare win = App.Get(() => App.Form.compareWin);
            App.Do(() =>
            {
                ((ComboBox)win.Controls.Find("comboBox_mode", true)[0]).SelectedIndex = mode;
                ((ComboBox)win.Controls.Find("comboBox_limit", true)[0]).SelectedIndex = 0;
                ((NumericUpDown)win.Controls.Find("numericUpDown_gray", true)[0]).Value = 0;
                App.Press(win, "button_start");
            });
            Button compare = (Button)win.Controls.Find("button_start", true)[0];
            // The start button being enabled again marks the end of the comparison; reading
            // earlier could see an older list.
            App.WaitFor(() => compare.Enabled);
            return App.Get(() => ((ListView)win.Controls.Find("listView1", true)[0]).Items.Cast<ListViewItem>()
                .Select(i => i.SubItems[1].Text + " " + i.SubItems[2].Text).ToArray());
        }

        // A holds red, green and blue; B holds green, twice as much blue, and yellow.
        [Fact]
        public void CompareListsTheColourSetsOfTwoImages()
        {
            App.Load(Stripes("a.png", Color.FromArgb(255, 0, 0), Color.FromArgb(0, 255, 0), Color.FromArgb(0, 0, 255)));
            App.Click("Color Compare", "Add Image to Comparer 1");
            App.Load(Stripes("b.png", Color.FromArgb(0, 255, 0), Color.FromArgb(0, 0, 255), Color.FromArgb(0, 0, 255), Color.FromArgb(255, 255, 0)));
            App.Click("Color Compare", "Add Image to Comparer 2");
            App.Click("Color Compare", "Compare");
            Assert.Equal("A: a.png", App.Get(() => App.Form.compareWin.Controls.Find("label_image1", true)[0].Text));
            Bitmap thumbnail = App.Get(() => (Bitmap)((PictureBox)App.Form.compareWin.Controls.Find("pictureBox_image2", true)[0]).Image);
            // X 35 lies in B's fourth 10-pixel stripe, the yellow one.
            Assert.Equal(Color.FromArgb(255, 255, 0).ToArgb(), thumbnail.GetPixel(35, 5).ToArgb());

            // shares of the larger image, largest first
            Assert.Equal(new[] { "0,0,255 75.00", "0,255,0 50.00" }, Compare(0));
            // Modes that mix both images give rows in no fixed order, so they are sorted before
            // comparing.
            Assert.Equal(new[] { "255,0,0 25.00", "255,255,0 25.00" }, Compare(1).OrderBy(c => c));
            Assert.Equal(new[] { "0,0,255 25.00", "0,255,0 25.00", "255,0,0 25.00", "255,255,0 25.00" }, Compare(2).OrderBy(c => c));
            Assert.Equal(new[] { "255,0,0 25.00" }, Compare(3));
            Assert.Equal(new[] { "255,255,0 25.00" }, Compare(4));
            App.Do(() => App.Form.compareWin.Hide());
        }
    }
}
