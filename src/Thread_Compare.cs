/*
 * Compares the colors in two pixel buffers on a background thread and fills the comparison form
 * with the result. Run counts how often each color occurs in each image, after optional color
 * reduction and a brightness cutoff. It keeps the colors picked by Config.compareMode, sorts them
 * by count from highest to lowest, and builds a swatch image and a ListView row for each one.
 * Every contact with the form goes through Control.Invoke with the delegates given to the
 * constructor. After constructing, call start once; Abort stops the thread early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using Powertek.Debug;
using Powertek.Imaging;

namespace CClouds
{
    public class Thread_Compare
    {
        /// <summary>
        /// These delegates always run on the form's thread through Invoke. Info takes a status
        /// string, progress takes (current, total), finish takes (list, maxCount), add-item takes a
        /// ListViewItem, and abort takes no arguments.
        /// </summary>
        private Delegate _delegateThrdProgress;
        private Delegate _delegateThrdInfo;
        private Delegate _delegateThrdFinish;
        private Delegate _delegateThrdAbort;
        private Delegate _delegateAddListViewItem;
        FormCompare m_formCompare = null;
        private Thread _worker;
        /// <summary>
        /// Abort sets this before aborting the thread, and the catch handlers read it to decide
        /// whether to report back to the form.
        /// </summary>
        private bool _isAppExit;
        /// <summary>
        /// These fields refer to the caller's arrays themselves, not copies, and Run reads them
        /// only when the thread starts.
        /// </summary>
        private byte[] _pixels1;
        private byte[] _pixels2;

        public Thread_Compare(FormCompare formCompare,
                              Delegate delegateThrdProgress,
                              Delegate delegateThrdInfo,
                              Delegate delegateThrdFinish,
                              Delegate delegateThrdAbort,
                              Delegate delegateAddListViewItem,
                              ref byte[] pixels1,
                              ref byte[] pixels2)
        {
            m_formCompare            = formCompare;
            _delegateThrdProgress    = delegateThrdProgress;
            _delegateThrdInfo        = delegateThrdInfo;
            _delegateThrdFinish      = delegateThrdFinish;
            _delegateThrdAbort       = delegateThrdAbort;
            _delegateAddListViewItem = delegateAddListViewItem;
            _isAppExit               = false;
            _pixels1                 = pixels1;
            _pixels2                 = pixels2;
            // The thread is a background thread, so it does not keep the process alive. It runs at
            // below-normal priority.
            _worker                  = new Thread(new ThreadStart(Run));
            _worker.Name             = "Compare Thread";
            _worker.Priority         = ThreadPriority.BelowNormal;
            _worker.IsBackground     = true;
        }

        /// <summary>
        /// Thread.Start throws if it is called a second time on the same thread.
        /// </summary>
        public void start()
        {
            _worker.Start();
        }

        private void Run()
        {
            try
            {
                m_formCompare.Invoke(_delegateThrdInfo, new object[] {" Preparing Data..."});
                long maxCount = 0;
                // A null or empty buffer sends only the abort notice, so the finish delegate is
                // never called.
                if (_pixels1 == null || _pixels1.Length == 0)
                {
                    m_formCompare.Invoke(_delegateThrdAbort);
                    return;
                }
                if (_pixels2 == null || _pixels2.Length == 0)
                {
                    m_formCompare.Invoke(_delegateThrdAbort);
                    return;
                }

                m_formCompare.Invoke(_delegateThrdInfo, new object[] { " Compressing..." });
                // Cloning a byte array copies all of its bytes, and every step after this point
                // uses only these copies.
                byte[] pixels1Converted = _pixels1.Clone() as byte[];
                byte[] pixels2Converted = _pixels2.Clone() as byte[];
                // range  2 4 8 16 32 64 128
                int colorsCount = 0;
                // The setting index picks a power of two, for example 3 gives 8 colors. An index
                // of 0, or any value outside 0 to 7, leaves colorsCount at 0, and then no
                // reduction is done.
                switch (Config.limitColorsIndexCompare)
                {
                    case 0:
                        colorsCount = 0;
                        break;
                    case 1:
                        colorsCount = 2;
                        break;
                    case 2:
                        colorsCount = 4;
                        break;
                    case 3:
                        colorsCount = 8;
                        break;
                    case 4:
                        colorsCount = 16;
                        break;
                    case 5:
                        colorsCount = 32;
                        break;
                    case 6:
                        colorsCount = 64;
                        break;
                    case 7:
                        colorsCount = 128;
                        break;
                }

                if (colorsCount > 0)
                {
                    pixels1Converted = PtColorArray.CompressColors(pixels1Converted, colorsCount);
                    pixels2Converted = PtColorArray.CompressColors(pixels2Converted, colorsCount);
                }

                m_formCompare.Invoke(_delegateThrdInfo, new object[] { " Calculating..." });
                Hashtable cc1 = BuildHashTable(pixels1Converted);
                Hashtable cc2 = BuildHashTable(pixels2Converted);

                // Each pixel takes 3 bytes. The threshold is 0.01% of the smaller pixel count, cut
                // down to a whole number: with 1,000,000 and 2,000,000 pixels it is 100.
                int pixelsCount1 = pixels1Converted.Length / 3;
                int pixelsCount2 = pixels2Converted.Length / 3;
                float threshold;
                if (pixelsCount1 < pixelsCount2)
                {
                    threshold = (int)(0.0001f * pixelsCount1);
                }
                else
                {
                    threshold = (int)(0.0001f * pixelsCount2);
                }

                ArrayList  list      = new ArrayList();
                double     sumPixels = 0;
                // The larger pixel count is the base for the percentages worked out below.
                if (pixelsCount1 > pixelsCount2)
                {
                    sumPixels = pixelsCount1;
                }
                else
                {
                    sumPixels = pixelsCount2;
                }

                maxCount = 0;
                // Mode 0 keeps colors found in both images, with their counts added together. Mode
                // 1 keeps colors found in only one image. Mode 2 keeps every color of the first
                // image plus those found only in the second, using the first image's count for
                // shared colors. Mode 3 keeps colors found only in the first image, and mode 4
                // colors found only in the second. Any other value leaves the list empty.
                switch (Config.compareMode)
                {
                    case 0:
                        foreach (DictionaryEntry entry in cc1)
                            if (cc2.ContainsKey(entry.Key))
                            {
                                int count2 = (int)cc2[entry.Key];
                                CCEntry cce = new CCEntry();
                                cce.count = (int)entry.Value + count2;
                                // When the option is on, a color below the threshold is skipped,
                                // for example a count of 99 against a threshold of 100. A skipped
                                // color never adds to the list or to maxCount.
                                if (Config.compareLessCounts == true && cce.count < threshold)
                                {
                                    continue;
                                }
                                // Unpacks the hashtable key back into its red, green and blue
                                // parts.
                                PtColorArray.ConvertInt32ToRGB((int)entry.Key, ref cce.r, ref cce.g, ref cce.b);
                                list.Add(cce);
                                if (cce.count > maxCount)
                                {
                                    maxCount = cce.count;
                                }
                            }

                        break;
                    case 1:
                        foreach (DictionaryEntry entry in cc1)
                            if (!cc2.ContainsKey(entry.Key))
                            {
                                CCEntry cce = new CCEntry();
                                cce.count = (int)entry.Value;
                                if (Config.compareLessCounts == true && cce.count < threshold)
                                {
                                    continue;
                                }
                                PtColorArray.ConvertInt32ToRGB((int)entry.Key, ref cce.r, ref cce.g, ref cce.b);
                                list.Add(cce);
                                if (cce.count > maxCount)
                                {
                                    maxCount = cce.count;
                                }
                            }

                        foreach (DictionaryEntry entry in cc2)
                            if (!cc1.ContainsKey(entry.Key))
                            {
                                CCEntry cce = new CCEntry();
                                cce.count = (int)entry.Value;
                                if (Config.compareLessCounts == true && cce.count < threshold)
                                {
                                    continue;
                                }
                                PtColorArray.ConvertInt32ToRGB((int)entry.Key, ref cce.r, ref cce.g, ref cce.b);
                                list.Add(cce);
                                if (cce.count > maxCount)
                                {
                                    maxCount = cce.count;
                                }
                            }

                        break;
                    case 2:
                        foreach (DictionaryEntry entry in cc1)
                        {
                            CCEntry cce = new CCEntry();
                            cce.count = (int)entry.Value;
                            if (Config.compareLessCounts == true && cce.count < threshold)
                            {
                                continue;
                            }
                            PtColorArray.ConvertInt32ToRGB((int)entry.Key, ref cce.r, ref cce.g, ref cce.b);
                            list.Add(cce);
                            if (cce.count > maxCount)
                            {
                                maxCount = cce.count;
                            }
                        }
                        foreach (DictionaryEntry entry in cc2)
                            if (!cc1.ContainsKey(entry.Key))
                            {
                                CCEntry cce = new CCEntry();
                                cce.count = (int)entry.Value;
                                if (Config.compareLessCounts == true && cce.count < threshold)
                                {
                                    continue;
                                }
                                PtColorArray.ConvertInt32ToRGB((int)entry.Key, ref cce.r, ref cce.g, ref cce.b);
                                list.Add(cce);
                                if (cce.count > maxCount)
                                {
                                    maxCount = cce.count;
                                }
                            }

                        break;
                    case 3:
                        foreach (DictionaryEntry entry in cc1)
                            if (!cc2.ContainsKey(entry.Key))
                            {
                                CCEntry cce = new CCEntry();
                                cce.count = (int)entry.Value;
                                if (Config.compareLessCounts == true && cce.count < threshold)
                                {
                                    continue;
                                }
                                PtColorArray.ConvertInt32ToRGB((int)entry.Key, ref cce.r, ref cce.g, ref cce.b);
                                list.Add(cce);
                                if (cce.count > maxCount)
                                {
                                    maxCount = cce.count;
                                }
                            }

                        break;
                    case 4:
                        foreach (DictionaryEntry entry in cc2)
                            if (!cc1.ContainsKey(entry.Key))
                            {
                                CCEntry cce = new CCEntry();
                                cce.count = (int)entry.Value;
                                if (Config.compareLessCounts == true && cce.count < threshold)
                                {
                                    continue;
                                }
                                PtColorArray.ConvertInt32ToRGB((int)entry.Key, ref cce.r, ref cce.g, ref cce.b);
                                list.Add(cce);
                                if (cce.count > maxCount)
                                {
                                    maxCount = cce.count;
                                }
                            }

                        break;
                }
                m_formCompare.Invoke(_delegateThrdInfo, new object[] {" Sorting..."});
                // After sorting, the list runs from the highest count to the lowest. Its positions
                // are the image indices given to the rows below.
                shell_sort(ref list);

                m_formCompare.Invoke(_delegateThrdInfo, new object[] {" Images..."});
                ImageList            imageList          = m_formCompare.getImageList();

                // Create a Color Layover Image Bitmap to each List Entry ....
                for (int ii = 0; ii < list.Count; ii++)
                {
                    // Each swatch is 16x16 pixels: black with a 14x14 square of the color, which
                    // leaves a 1-pixel black border.
                    System.Drawing.Image First_ColorLayover = new System.Drawing.Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    CCEntry cce = (CCEntry)list[ii];
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(First_ColorLayover);
                    g.Clear(System.Drawing.Color.Black);
                    using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb((int)cce.r, (int)cce.g, (int)cce.b))) g.FillRectangle(brush, 1, 1, 14, 14);
                    // Row ii uses ImageIndex ii, so the swatches line up with the rows only if the
                    // image list is empty when this loop begins.
                    imageList.Images.Add(First_ColorLayover);
                    g.Dispose();
                    // Drawing the images fills the first half of the progress range, 0 to
                    // list.Count, and adding the rows fills the second half.
                    m_formCompare.Invoke(_delegateThrdProgress, new object[] {ii, 2 * list.Count});
                }
                // A base of zero is set to 1 so that nothing is divided by zero. Dividing by 100
                // turns the later division into a percentage: with 2,000,000 pixels the base
                // becomes 20,000, and a count of 5,000 gives 25.00. In mode 0 the counts of both
                // images are added, so a value can go above 100.
                if (sumPixels == 0)
                {
                    sumPixels = 1;
                }
                sumPixels /= 100;

                m_formCompare.Invoke(_delegateThrdInfo, new object[] {" Items..."});
                for (int ii = 0; ii < list.Count; ii++)
                {
                    CCEntry cce = (CCEntry)list[ii];
                    // CCEntry is a reference type, so setting percent here also changes the entry
                    // held in the list handed to the finish delegate.
                    cce.percent = cce.count / sumPixels;

                    // Add data in ListView ....
                    ListViewItem item = new ListViewItem("");
                    item.ImageIndex = ii;
                    item.SubItems.Add(cce.r.ToString() + "," + cce.g.ToString() + "," + cce.b.ToString());
                    item.SubItems.Add(cce.percent.ToString("0.00"));
                    m_formCompare.Invoke(_delegateAddListViewItem, new object[] {item});
                    m_formCompare.Invoke(_delegateThrdProgress, new object[] {list.Count + ii, 2 * list.Count});
                }

                // Finish receives the sorted list and the largest count that was kept.
                m_formCompare.Invoke(_delegateThrdFinish, new object[] {list, maxCount});
            }
            catch (ThreadAbortException)
            {
                // When the application is exiting, the form is not called. At the end of this
                // handler the runtime raises the abort exception again.
                if (_isAppExit == false)
                {
                    m_formCompare.Invoke(_delegateThrdAbort);
                }
            }
            catch (Exception)
            {
                try
                {
                    // Any other failure is reported as an abort. The inner catch swallows errors
                    // from Invoke itself, which can fail when the form is no longer usable.
                    if (_isAppExit == false)
                    {
                        m_formCompare.Invoke(_delegateThrdAbort);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The flag is set before Thread.Abort so that the catch handler in Run sees the new value.
        /// </summary>
        public void Abort(bool isAppExit)
        {
            _isAppExit = isAppExit;
            _worker.Abort();
        }

        /// <summary>
        /// Shell sort by count, from highest to lowest. The gap starts at half the count and is
        /// halved each pass, so 5 entries give gaps of 2 and then 1. Inside a pass, an entry moves
        /// backward one gap at a time while it is larger than the entry before it. An empty or
        /// single-entry list starts with a gap of 0 and is left as it is.
        /// </summary>
        private void shell_sort(ref ArrayList list)
        {
            int n = list.Count - 1;
            int h = (n + 1) / 2;
            while (h > 0)
            {
                for (int i = 0; i <= n - h; i++)
                {
                    int j = i;
                    while (j >= 0 && ((CCEntry)list[j]).count < ((CCEntry)list[j + h]).count)
                    {
                        CCEntry item = (((CCEntry)list[j]).Clone() as CCEntry);
                        list[j]     = (((CCEntry)list[j + h]).Clone() as CCEntry);
                        list[j + h] = (item.Clone() as CCEntry);
                        if (j > h)
                        {
                            j -= h;
                        }
                        else
                        {
                            j = 0;
                        }
                    }
                }
                h = h / 2;
            }
        }

        /// <summary>
        /// Builds a table from each packed color to the number of pixels with that color. Pixels
        /// are read as 3-byte groups, passed to the packing call in reverse order. A pixel whose
        /// three bytes average below compareGrayThreshold is left out, for example (30, 60, 90),
        /// which averages 60. An empty buffer gives an empty table.
        /// </summary>
        private Hashtable BuildHashTable(byte[] pixels)
        {
            Hashtable hashtable = new Hashtable();
            int       color;
            for (int i = 0; i < pixels.Length; i = i + 3)
            {
                float average = (pixels[i + 2] + pixels[i + 1] + pixels[i]) / 3f;
                if (average >= Config.compareGrayThreshold)
                {
                    color = PtColorArray.ConvertByteToInt32(ref pixels[i + 2], ref pixels[i + 1], ref pixels[i]);
                    // If adding or updating a count throws, the exception is swallowed and that
                    // pixel is not counted.
                    try
                    {
                        if (!hashtable.ContainsKey(color))
                        {
                            hashtable.Add(color, 1);
                        }
                        else
                        {
                            object value = hashtable[color];
                            hashtable[color] = (int)value + 1;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return hashtable;
        }
    }
}
