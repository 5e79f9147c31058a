/*
 * Loads a generated image of known colour bands and runs the statistic window's calculation with
 * different options, checking the listed colour shares. `Calculate` sets the limit, grey
 * threshold, rare-colour switch and visible percent, then presses start. It waits for the start
 * button to be enabled again and reads each row as "R,G,B percent". The main test is stateful:
 * particles it hides stay hidden, so every later expected list follows from the earlier steps.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CClouds.Tests
{
    public class StatisticTests
    {
        // 50 % red, 30 % green, 20 % blue; two near greens that compression merges
        private static string Shares()
        {
            // Columns 0–49 are red, 50–69 green, 70–79 the near green and 80–99 blue. All 10 rows
            // match, so the shares are 500, 200, 100 and 200 of 1000 pixels.
            return App.ImageFile("shares.png", 100, 10, (x, y) =>
                x < 50 ? Color.FromArgb(255, 0, 0) : x < 70 ? Color.FromArgb(0, 255, 0) : x < 80 ? Color.FromArgb(2, 250, 3) : Color.FromArgb(0, 0, 255));
        }

        private static string[] Calculate(int limitIndex, int gray, bool lessCounts, decimal visiblePercent)
        {
            FormStatistik win = App.Get(() => App.Form.statistikWin);
            App.Do(() =>
            {
                ((ComboBox)win.Controls.Find("comboBox_limit", true)[0]).SelectedIndex = limitIndex;
                ((NumericUpDown)win.Controls.Find("numericUpDown_gray", true)[0]).Value = gray;
                ((CheckBox)win.Controls.Find("checkBox_lessCounts", true)[0]).Checked = lessCounts;
                ((NumericUpDown)win.Controls.Find("numericUpDown_visible", true)[0]).Value = visiblePercent;
                App.Press(win, "button_start");
            });
            Button calculate = (Button)win.Controls.Find("button_start", true)[0];
            // The list is read only once the start button is enabled again.
            App.WaitFor(() => calculate.Enabled);
            return App.Get(() => ((ListView)win.Controls.Find("listView1", true)[0]).Items.Cast<ListViewItem>()
                .Select(i => i.SubItems[1].Text + " " + i.SubItems[2].Text).ToArray());
        }

        [Fact]
        public void StatisticListsTheSharesLargestFirst()
        {
            // Identical colours are kept while loading, so the shares follow pixel counts.
            App.Load(Shares(), () => Config.removeIdenticalColors = false);
            if (!App.Get(() => App.Form.statistikWin.Visible)) App.Click("View", "Image Statistic");
            // Limit index 0 lists all four colours; the two 20 % shares appear green before blue.
            Assert.Equal(new[] { "255,0,0 50.00", "0,255,0 20.00", "0,0,255 20.00", "2,250,3 10.00" }, Calculate(0, 0, false, 0));
            // compression merges the near greens
            Assert.Equal(new[] { "255,0,0 50.00", "0,255,0 30.00", "0,0,255 20.00" }, Calculate(4, 0, false, 0));
            // the grey threshold leaves out colours darker than it: pure red, green and blue have a mean of 85
            Assert.Empty(Calculate(0, 100, false, 0));
            // rare colours below the visible threshold are left out
            Assert.Equal(new[] { "255,0,0 50.00" }, Calculate(0, 0, true, 25));

            // a hidden colour is gone from the statistic
            App.Do(() =>
            {
                foreach (Particle2 p in ParticleEngine2.ps1.particles)
                    if (p.R == 255) p.Visible = false;
            });
            // With the 500 red pixels hidden, 500 remain: 200/500 = 40, 200/500 = 40, 100/500 =
            // 20.
            Assert.Equal(new[] { "0,255,0 40.00", "0,0,255 40.00", "2,250,3 20.00" }, Calculate(0, 0, false, 0));
            // two colours are sorted as well
            App.Do(() =>
            {
                foreach (Particle2 p in ParticleEngine2.ps1.particles)
                    if (p.B == 255) p.Visible = false;
            });
            // With blue hidden too, 300 remain: 200/300 = 66.67 and 100/300 = 33.33.
            Assert.Equal(new[] { "0,255,0 66.67", "2,250,3 33.33" }, Calculate(0, 0, false, 0));
            // a window too short for the chart keeps its last chart
            FormStatistik win = App.Get(() => App.Form.statistikWin);
            App.Do(() =>
            {
                Size size = win.ClientSize;
                // The height is cut to the options panel plus 10. The double toggle redraws at
                // that size but leaves the option as it was, and the size is then restored.
                win.ClientSize = new Size(size.Width, win.Controls["panel_options"].Height + 10);
                CheckBox equalHeight = (CheckBox)win.Controls.Find("checkBox_equalHeight", true)[0];
                equalHeight.Checked = !equalHeight.Checked;
                equalHeight.Checked = !equalHeight.Checked;
                win.ClientSize = size;
            });

            // Clearing all empties the list and disables the start button.
            App.Click("Edit", "Clear All");
            Assert.Equal(0, App.Get(() => ((ListView)App.Form.statistikWin.Controls.Find("listView1", true)[0]).Items.Count));
            Assert.False(App.Get(() => ((Button)App.Form.statistikWin.Controls.Find("button_start", true)[0]).Enabled));
            // Clicking the menu entry again toggles the statistic window once more.
            App.Click("View", "Image Statistic");
        }
    }
}
