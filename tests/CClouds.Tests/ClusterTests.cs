/*
 * Runs the RGB cluster analysis on six colour blocks and checks four things: three clusters merge
 * each similar pair, the viewer texture shows the merged colour, Undo brings back six colours, and
 * six clusters keep every colour apart.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CClouds.Tests
{
    public class ClusterTests
    {
        // six colours in three clear groups: reds, greens, blues
        private static readonly Color[] Six = { Color.FromArgb(250, 0, 0), Color.FromArgb(220, 30, 10), Color.FromArgb(0, 240, 0),
                                               Color.FromArgb(20, 210, 30), Color.FromArgb(0, 0, 250), Color.FromArgb(10, 30, 220) };

        /// <summary>
        /// Returns one "r,g,b" string per particle of ParticleEngine2.ps1, built from the cluster
        /// colour fields, so equal strings mean a shared cluster.
        /// </summary>
        private static string[] ClusterColors()
        {
            return App.Get(() => ParticleEngine2.ps1.particles.Select(p => p.ClusterColorR + "," + p.ClusterColorG + "," + p.ClusterColorB).ToArray());
        }

        /// <summary>
        /// Sets the cluster count and presses start in one App.Do block, then expects the form to
        /// report clusterView.
        /// </summary>
        private static void Start(int clusters)
        {
            App.Click("Edit", "Add Cluster Analysis (RGB)");
            App.Do(() =>
            {
                ((NumericUpDown)App.Form.clusterWin.Controls["numericUpDown_clusters"]).Value = clusters;
                App.Press(App.Form.clusterWin, "button_start");
            });
            Assert.True(App.Get(() => App.Form.clusterView));
        }

        [Fact]
        public void ClusterAnalysisColoursTheCloudAndUndoes()
        {
            App.Load(App.ImageFile("six.png", 60, 10, (x, y) => Six[x / 10]));
            Start(3);
            string[] clusters = ClusterColors();
            Assert.Equal(3, clusters.Distinct().Count());
            Assert.Equal(clusters[0], clusters[1]);
            Assert.Equal(clusters[2], clusters[3]);
            Assert.Equal(clusters[4], clusters[5]);
            // the viewer shows the clustered image: the first two blocks now have one colour
            byte[] texture = App.Get(() => RenderEngine.CurrentFBO.GetTextureData());
            // Pixels take four bytes, so offset 4*15 is pixel 15 of the top row, inside the second
            // 10-pixel block; matching bytes mean blocks one and two now show one colour.
            Assert.Equal(texture.Skip(0).Take(3), texture.Skip(4 * 15).Take(3));
            Assert.NotEqual(new byte[] { 0, 0, 250 }, texture.Take(3));

            App.Click("Edit", "Undo");
            Assert.False(App.Get(() => App.Form.clusterView));
            Assert.Equal(6, App.Colors().Distinct().Count());

            Start(6);
            Assert.Equal(6, ClusterColors().Distinct().Count());
        }
    }
}
