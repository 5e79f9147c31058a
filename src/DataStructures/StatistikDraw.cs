/*
 * Renders CCEntry counts as a coloured bar chart on a bitmap and shows it in a PictureBox.
 * drawStatistik draws the bars when fullDraw is set and falls back to drawDefaultScale, which
 * draws only the axes and labels, when there is no data or maxCount is zero. Both methods take
 * layout offsets from Config, and drawStatistik also writes Config.widthMulti. Each disposes the
 * PictureBox's previous image before installing its new bitmap.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace CClouds
{
    public static class StatistikDraw
    {
        public static void drawStatistik(ref CCEntry[] data, ref PictureBox pb, ref Panel panel, long maxCount, bool fullDraw, string axisCaption, bool equalHeight)
        {
            // A zero maxCount would make each share infinite or NaN, so these calls get only the
            // empty scale.
            if (data == null || data.Length == 0 || maxCount == 0)
            {
                drawDefaultScale(ref pb, maxCount, axisCaption);
                return;
            }
            // Sizes come from the panel, keeping 20 pixels free below the bitmap.
            int height = panel.Height - 20;
            int width = panel.Width;
            if (height <= 0) return;
            // Widens the bitmap so each entry gets at least one pixel column, e.g. 900 entries on
            // a 600-wide panel give a width of 900 plus twice offsetLeft.
            if (data.Length > width - Config.offsetLeft) width = data.Length + Config.offsetLeft + Config.offsetLeft;

            Bitmap bmp = new Bitmap(width, height);

            Graphics g = Graphics.FromImage(bmp);
            g.Clear(SystemColors.ControlDark);
            g.DrawLine(Pens.Black, Config.offsetLeft, height - Config.offsetTop, width - 40, height - Config.offsetLower);
            g.DrawLine(Pens.Black, Config.offsetLeft, height - Config.offsetTop, Config.offsetLeft, Config.offsetTop);

            int yCoord;
            float share;
            // Without fullDraw only the axes and labels are drawn.
            if (fullDraw)
            {
                int height2 = bmp.Height - Config.offsetTop - Config.offsetLower;


                // Columns per entry, from the panel width rather than the widened bitmap, by
                // integer division: a 500-wide panel, offsetLeft 20 and 100 entries give 460 / 100
                // = 4, and more entries than room give 0.
                Config.widthMulti = (panel.Width - 2 * Config.offsetLeft) / data.Length;

                // At 2 or below, including 0, each entry gets exactly one column.
                if (Config.widthMulti <= 2)
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        share = (float)data[i].count / (float)maxCount;
                        // Bar height scales against maxCount, e.g. count 50 of 200 on a 300-pixel
                        // plot area gives 75.
                        int height3 = (int)Math.Round((double)(height2 * share));
                        // Every entry, even count 0, shows at least one pixel.
                        if (height3 == 0) height3 = 1;

                        // With equalHeight every bar spans the full plot height, so only colour
                        // tells entries apart.
                        if (equalHeight) yCoord = 0; else yCoord = height2 - height3;

                        using (Pen p = new Pen(Color.FromArgb(data[i].r, data[i].g, data[i].b)))
                            g.DrawLine(p, i + Config.offsetLeft, bmp.Height - Config.offsetLower, i + Config.offsetLeft, (Config.offsetLower + yCoord));
                    }
                }
                else
                {
                    for (int j = 0; j < data.Length; j++)
                    {
                        share = (float)data[j].count / (float)maxCount;
                        int height3 = (int)Math.Round((double)(height2 * share));
                        if (height3 == 0) height3 = 1;

                        if (equalHeight) yCoord = 0; else yCoord = height2 - height3;

                        // Each entry fills widthMulti adjacent columns starting at j times
                        // widthMulti.
                        using (Pen p = new Pen(Color.FromArgb(data[j].r, data[j].g, data[j].b)))
                        for (int k = 0; k < Config.widthMulti; k++)
                        {
                            g.DrawLine(p, j * Config.widthMulti + k + Config.offsetLeft, bmp.Height - Config.offsetLower, j * Config.widthMulti + k + Config.offsetLeft, (Config.offsetLower + yCoord));
                        }
                    }
                }
            }
            // Labels mark the origin, the count axis, maxCount at its top and the number of
            // entries at the right end.
            Font f2 = new Font("Arial", 10.0f);
            Brush b2 = new SolidBrush(Color.Black);
            g.DrawString("0", f2, b2, new PointF(25.0f, height - 32.0f));
            g.DrawString("Count", f2, b2, new PointF(20.0f, 10.0f));
            g.DrawString(axisCaption, f2, b2, new PointF(width - 150, height - 32.0f));
            g.DrawString(maxCount.ToString(), f2, b2, new PointF(5.0f, 40.0f));
            g.DrawString(data.Length.ToString(), f2, b2, new PointF(width - 55.0f, height - 32.0f));

            // The PictureBox is resized to the bitmap so a widened chart shows in full.
            pb.Width = bmp.Width;
            pb.Height = bmp.Height;
            if (pb.Image != null) pb.Image.Dispose();
            pb.Image = bmp;

            f2.Dispose();
            b2.Dispose();
            g.Dispose();
        }


        /// <summary>
        /// Sized from the PictureBox itself, which it does not resize.
        /// </summary>
        public static void drawDefaultScale(ref PictureBox pb, long maxCount, string axisCaption)
        {
            int height = pb.Height - 15;
            int width = pb.Width;
            if (height <= 0) return;

            Bitmap bmp = new Bitmap(width, height);

            Graphics g = Graphics.FromImage(bmp);
            g.Clear(SystemColors.ControlDark);
            g.DrawLine(Pens.Black, Config.offsetLeft, height - Config.offsetTop, width - 40, height - Config.offsetLower);
            g.DrawLine(Pens.Black, Config.offsetLeft, height - Config.offsetTop, Config.offsetLeft, Config.offsetTop);

            Font f2 = new Font("Arial", 10.0f);
            Brush b2 = new SolidBrush(Color.Black);
            g.DrawString("0", f2, b2, new PointF(25.0f, height - 32.0f));
            g.DrawString("Count", f2, b2, new PointF(20.0f, 10.0f));
            g.DrawString(axisCaption, f2, b2, new PointF(width - 150, height - 32.0f));
            g.DrawString(maxCount.ToString(), f2, b2, new PointF(5.0f, 40.0f));
            // Shows zero entries at the right end of the axis.
            g.DrawString("0", f2, b2, new PointF(width - 55.0f, height - 32.0f));

            if (pb.Image != null) pb.Image.Dispose();
            pb.Image = bmp;

            f2.Dispose();
            b2.Dispose();
            g.Dispose();
        }
    }
}
