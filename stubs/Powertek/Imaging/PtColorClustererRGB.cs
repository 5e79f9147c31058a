// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;
using System.Collections.Generic;

namespace Powertek.Imaging
{
    /// <summary>
    /// K-means clustering of B,G,R pixels in RGB, seeded heuristically and deterministically.
    /// hPass picks the seeds: 0 farthest colours first, 1 most frequent colours.
    /// hAssign picks the distance: 0 Euclidean, 1 city block.
    /// </summary>
    public class PtColorClustererRGB
    {
        private byte[] fPixels;
        private int[] fIndices = new int[0];
        private byte[] fColors = new byte[0];
        private volatile bool fAbort;

        public void Init(ref byte[] pixels)
        {
            fPixels = pixels;
        }

        public void Init(ref byte[] pixels, int width, int height)
        {
            fPixels = pixels;
        }

        public bool Calculate(int clusterCount, int maxIterations, int hPass, int hAssign, bool applyToPixels, ref byte[] pixels)
        {
            fAbort = false;
            int n = fPixels.Length / 3;

            // distinct colours with their counts, and each pixel's colour index
            Dictionary<int, int> lookup = new Dictionary<int, int>();
            List<int> keys = new List<int>();
            List<long> counts = new List<long>();
            int[] pixelColor = new int[n];
            for (int i = 0; i < n; i++)
            {
                int key = PtColorArray.ConvertByteToInt32(fPixels[3 * i + 2], fPixels[3 * i + 1], fPixels[3 * i]);
                int u;
                if (!lookup.TryGetValue(key, out u))
                {
                    u = keys.Count;
                    lookup[key] = u;
                    keys.Add(key);
                    counts.Add(0);
                }
                counts[u]++;
                pixelColor[i] = u;
            }
            int m = keys.Count;
            int k = Math.Max(1, Math.Min(clusterCount, m));
            double[,] col = new double[m, 3];
            for (int u = 0; u < m; u++)
            {
                col[u, 0] = (keys[u] >> 16) & 255; col[u, 1] = (keys[u] >> 8) & 255; col[u, 2] = keys[u] & 255;
            }

            double[,] centre = new double[k, 3];
            int[] assign = new int[m];
            if (m > 0)
            {
                Seed(col, counts, k, hPass, hAssign, centre);
                for (int iter = 0; ; iter++)
                {
                    bool changed = false;
                    for (int u = 0; u < m; u++)
                    {
                        int best = 0;
                        double bestDist = double.MaxValue;
                        for (int c = 0; c < k; c++)
                        {
                            double d = Distance(col, u, centre, c, hAssign);
                            if (d < bestDist) { bestDist = d; best = c; }
                        }
                        if (iter == 0 || assign[u] != best) changed = true;
                        assign[u] = best;
                    }
                    if (!changed || iter >= maxIterations || fAbort)
                        break;
                    double[,] sum = new double[k, 3];
                    long[] weight = new long[k];
                    for (int u = 0; u < m; u++)
                    {
                        for (int ch = 0; ch < 3; ch++) sum[assign[u], ch] += col[u, ch] * counts[u];
                        weight[assign[u]] += counts[u];
                    }
                    for (int c = 0; c < k; c++)
                        if (weight[c] > 0)
                            for (int ch = 0; ch < 3; ch++) centre[c, ch] = sum[c, ch] / weight[c];
                }
            }

            fColors = new byte[3 * k];
            for (int c = 0; c < k; c++)
            {
                fColors[3 * c] = (byte)Math.Round(centre[c, 2]);
                fColors[3 * c + 1] = (byte)Math.Round(centre[c, 1]);
                fColors[3 * c + 2] = (byte)Math.Round(centre[c, 0]);
            }
            fIndices = new int[n];
            for (int i = 0; i < n; i++)
            {
                int c = assign[pixelColor[i]];
                fIndices[i] = c;
                if (applyToPixels)
                {
                    pixels[3 * i] = fColors[3 * c];
                    pixels[3 * i + 1] = fColors[3 * c + 1];
                    pixels[3 * i + 2] = fColors[3 * c + 2];
                }
            }
            return !fAbort;
        }

        public void GetClusterIndicesForPixels(out int[] indices)
        {
            indices = fIndices;
        }

        /// <summary>The centre colours, 3 bytes each in the order B,G,R.</summary>
        public void GetClusterColors(out byte[] colors)
        {
            colors = fColors;
        }

        public void AbortCalculation()
        {
            fAbort = true;
        }

        private static void Seed(double[,] col, List<long> counts, int k, int hPass, int hAssign, double[,] centre)
        {
            int m = counts.Count;
            List<int> order = new List<int>();
            for (int u = 0; u < m; u++) order.Add(u);
            order.Sort((a, b) => counts[b] != counts[a] ? counts[b].CompareTo(counts[a]) : a.CompareTo(b));
            if (hPass == 1)
            {
                for (int c = 0; c < k; c++)
                    for (int ch = 0; ch < 3; ch++) centre[c, ch] = col[order[c], ch];
                return;
            }
            double[] minDist = new double[m];
            for (int u = 0; u < m; u++) minDist[u] = double.MaxValue;
            int next = order[0];
            for (int c = 0; c < k; c++)
            {
                for (int ch = 0; ch < 3; ch++) centre[c, ch] = col[next, ch];
                double far = -1;
                foreach (int u in order)
                {
                    minDist[u] = Math.Min(minDist[u], Distance(col, u, centre, c, hAssign));
                    if (minDist[u] > far) { far = minDist[u]; next = u; }
                }
            }
        }

        private static double Distance(double[,] col, int u, double[,] centre, int c, int hAssign)
        {
            double dr = col[u, 0] - centre[c, 0], dg = col[u, 1] - centre[c, 1], db = col[u, 2] - centre[c, 2];
            if (hAssign == 1)
                return Math.Abs(dr) + Math.Abs(dg) + Math.Abs(db);
            return dr * dr + dg * dg + db * db;
        }
    }
}
