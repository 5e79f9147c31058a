/*
 * Reads and writes color palettes stored as text files with one "name,r,g,b" line per color, and
 * shows them in a WinForms ListView that has one 16x16 swatch per entry in an ImageList. Most
 * operations come in two forms, one for a fixed ColorEntry array and one for an ArrayList. The
 * editing methods keep the palette, the ImageList and the ListView aligned by index, with item i
 * using image i, and they renumber ImageIndex after removals to keep that alignment.
 * getNearestColor finds the palette entry closest to a given RGB value.
 */
namespace CClouds
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using System.Collections;
    using System.Drawing;

    public static class ColorEntries
    {
        public static bool loadfromFile(string filename, out ColorEntry[] colorArray)
        {
            colorArray = null;

            if (!File.Exists(filename))
            {
                MessageBox.Show("file not found");
                return false;
            }

            // The extension check ignores case, so ".TXT" is also accepted.
            string extension = Path.GetExtension(filename);
            if (!extension.ToLower().Equals(".txt"))
            {
                MessageBox.Show("Invalid TextFile!");
                return false;
            }

            string[] lines;
            string[] parts;
            int i;

            try
            {
                lines = File.ReadAllLines(filename);

                // Has one slot per file line, and every line must parse, so a blank line also
                // causes the whole load to fail.
                colorArray = new ColorEntry[lines.Length];

                for (i = 0; i < lines.Length; i++)
                {
                    // Empty fields are dropped, so "red,,1,2,3" still gives four parts, while a
                    // line such as "a,b" gives two and is rejected.
                    parts = lines[i].Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    if (parts.Length == 4)
                    {
                        colorArray[i] = new ColorEntry();

                        colorArray[i].Name = parts[0];
                        // A non-numeric field throws and makes the load fail silently through the
                        // catch. Numbers outside 0 to 255 are cast to byte in the default
                        // unchecked context, so 300 becomes 44.
                        colorArray[i].r = (byte)Convert.ToInt32(parts[1].Trim());
                        colorArray[i].g = (byte)Convert.ToInt32(parts[2].Trim());
                        colorArray[i].b = (byte)Convert.ToInt32(parts[3].Trim());
                    }
                    else
                    {
                        MessageBox.Show("Unsupported Color Entry found: [" + parts.Length.ToString() + "]");
                        colorArray = null;
                        return false;
                    }
                }
            }
            catch
            {
                colorArray = null;
                return false;
            }

            return true;
        }

        public static bool loadfromFile(string filename, ref ArrayList colorArray)
        {
            // The list is cleared before any check, so a failed load always leaves it empty rather
            // than partly filled.
            colorArray.Clear();

            if (!File.Exists(filename))
            {
                MessageBox.Show("file not found");
                return false;
            }

            string extension = Path.GetExtension(filename);
            if (!extension.ToLower().Equals(".txt"))
            {
                MessageBox.Show("Invalid TextFile!");
                return false;
            }

            string[] lines;
            string[] parts;
            ColorEntry entry;

            try
            {
                lines = File.ReadAllLines(filename);

                foreach (string line in lines)
                {
                    parts = line.Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    if (parts.Length == 4)
                    {
                        entry = new ColorEntry();

                        entry.Name = parts[0];
                        entry.r = (byte)Convert.ToInt32(parts[1].Trim());
                        entry.g = (byte)Convert.ToInt32(parts[2].Trim());
                        entry.b = (byte)Convert.ToInt32(parts[3].Trim());

                        colorArray.Add(entry);
                    }
                    else
                    {
                        MessageBox.Show("Unsupported Color Entry found: [" + parts.Length.ToString() + "]");
                        colorArray.Clear();
                        return false;
                    }
                }
            }
            catch
            {
                colorArray.Clear();
                return false;
            }

            return true;
        }


        /// <summary>
        /// Writes the format that loadfromFile reads; a name containing a comma would give more
        /// than four fields, which loadfromFile rejects.
        /// </summary>
        public static bool saveColorsToFile(string filename, ref ColorEntry[] colorArray)
        {
            int i;
            string[] lines;

            lines = new string[colorArray.Length];

            for (i = 0; i < lines.Length; i++)
            {
                lines[i] = colorArray[i].Name + "," + colorArray[i].r + "," + colorArray[i].g + "," + colorArray[i].b;
            }

            try
            {
                File.WriteAllLines(filename, lines);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool saveColorsToFile(string filename, ref ArrayList colorArray)
        {
            int i;
            string[] lines;

            lines = new string[colorArray.Count];

            for (i = 0; i < lines.Length; i++)
            {
                lines[i] = ((ColorEntry)colorArray[i]).Name + "," + ((ColorEntry)colorArray[i]).r + "," + ((ColorEntry)colorArray[i]).g + "," + ((ColorEntry)colorArray[i]).b;
            }

            try
            {
                File.WriteAllLines(filename, lines);
            }
            catch
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// The view and image list are cleared even for a null array, so null shows an empty
        /// palette.
        /// </summary>
        public static void showColorsInListView(ref ColorEntry[] colorArray, ref ListView lw, ref ImageList iList)
        {
            lw.Items.Clear();
            iList.Images.Clear();

            if (colorArray == null)
                return;


            lw.BeginUpdate();

            iList.ImageSize = new Size(16, 16);

            Image[] icons;
            icons = new Image[colorArray.Length];

            for (int i = 0; i < colorArray.Length; i++)
            {
                // Each swatch is black with a 14x14 color fill inset by one pixel, which leaves a
                // one-pixel black border.
                icons[i] = new Bitmap(16, 16);
                Graphics gr = Graphics.FromImage(icons[i]);
                gr.Clear(Color.Black);
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(colorArray[i].r, colorArray[i].g, colorArray[i].b))) gr.FillRectangle(brush, 1, 1, 14, 14);
                gr.Dispose();
            }

            // Images are added in palette order, which is what lets item i use ImageIndex i.
            iList.Images.AddRange(icons);

            for (int i = 0; i < colorArray.Length; i++)
            {
                // Column 0 shows only the icon; SubItems[1] holds the name and SubItems[2] holds
                // "r,g,b", the same positions that changeItem updates.
                ListViewItem li = new ListViewItem("");
                li.ImageIndex = i;
                li.SubItems.Add(colorArray[i].Name);
                li.SubItems.Add(colorArray[i].r + "," + colorArray[i].g + "," + colorArray[i].b);
                lw.Items.Add(li);
            }

            lw.EndUpdate();
        }

        public static void showColorsInListView(ref ArrayList colorArray, ref ListView lw, ref ImageList iList)
        {
            lw.Items.Clear();
            iList.Images.Clear();

            if (colorArray.Count == 0)
                return;


            lw.BeginUpdate();

            iList.ImageSize = new Size(16, 16);

            Image[] icons;
            icons = new Image[colorArray.Count];

            for (int i = 0; i < colorArray.Count; i++)
            {
                icons[i] = new Bitmap(16, 16);
                Graphics gr = Graphics.FromImage(icons[i]);
                gr.Clear(Color.Black);
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(((ColorEntry)colorArray[i]).r, ((ColorEntry)colorArray[i]).g, ((ColorEntry)colorArray[i]).b))) gr.FillRectangle(brush, 1, 1, 14, 14);
                gr.Dispose();
            }

            iList.Images.AddRange(icons);

            for (int i = 0; i < colorArray.Count; i++)
            {
                ListViewItem li = new ListViewItem("");
                li.ImageIndex = i;
                li.SubItems.Add(((ColorEntry)colorArray[i]).Name);
                li.SubItems.Add(((ColorEntry)colorArray[i]).r + "," + ((ColorEntry)colorArray[i]).g + "," + ((ColorEntry)colorArray[i]).b);
                lw.Items.Add(li);
            }

            lw.EndUpdate();
        }


        /// <summary>
        /// Updates the entry, its swatch and its row in place, so the other indices stay valid; an
        /// out-of-range id does nothing.
        /// </summary>
        public static void changeItem(int id, ref ColorEntry[] colorArray, ref ListView lw, ref ImageList iList, string name, byte r, byte g, byte b)
        {
            if (colorArray == null)
                return;

            if (id < 0 || id > colorArray.Length - 1)
                return;

            colorArray[id].Name = name;
            colorArray[id].r = r;
            colorArray[id].g = g;
            colorArray[id].b = b;

            Bitmap bmp = new Bitmap(16, 16);
            Graphics gr = Graphics.FromImage(bmp);
            gr.Clear(Color.Black);
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(r, g, b))) gr.FillRectangle(brush, 1, 1, 14, 14);
            // The ImageList receives a copy of the bitmap, so the temporary bitmap can be disposed
            // just below.
            iList.Images[id] = new Bitmap(bmp);

            gr.Dispose();
            bmp.Dispose();

            ListViewItem li = lw.Items[id];
            li.SubItems[1].Text = name;
            li.SubItems[2].Text = colorArray[id].r + "," + colorArray[id].g + "," + colorArray[id].b;
            lw.Refresh();
        }


        public static void changeItem(int id, ref ArrayList colorArray, ref ListView lw, ref ImageList iList, string name, byte r, byte g, byte b)
        {
            if (colorArray.Count == 0)
                return;

            if (id < 0 || id > colorArray.Count - 1)
                return;

            ColorEntry entry = (ColorEntry)colorArray[id];

            entry.Name = name;
            entry.r = r;
            entry.g = g;
            entry.b = b;

            Bitmap bmp = new Bitmap(16, 16);
            Graphics gr = Graphics.FromImage(bmp);
            gr.Clear(Color.Black);
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(r, g, b))) gr.FillRectangle(brush, 1, 1, 14, 14);
            iList.Images[id] = new Bitmap(bmp);

            gr.Dispose();
            bmp.Dispose();

            ListViewItem li = lw.Items[id];
            li.SubItems[1].Text = name;
            li.SubItems[2].Text = entry.r + "," + entry.g + "," + entry.b;
            lw.Refresh();
        }



        /// <summary>
        /// Appends to all three collections at once, so the new entry, image and row share the same
        /// last index.
        /// </summary>
        public static void addItem(ref ArrayList colorArray, ref ListView lw, ref ImageList iList, string name, byte r, byte g, byte b)
        {
            ColorEntry entry = new ColorEntry();
            entry.Name = name;
            entry.r = r;
            entry.g = g;
            entry.b = b;

            colorArray.Add(entry);

            Color c = Color.FromArgb(entry.r, entry.g, entry.b);

            Bitmap bmp = new Bitmap(16, 16);
            Graphics gr = Graphics.FromImage(bmp);
            gr.Clear(Color.Black);
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(entry.r, entry.g, entry.b))) gr.FillRectangle(brush, 1, 1, 14, 14);
            iList.Images.Add(new Bitmap(bmp));

            gr.Dispose();
            bmp.Dispose();


            // Errors while adding or selecting the row are ignored, even though the entry and
            // image have already been added.
            try
            {
                ListViewItem li = new ListViewItem("");
                li.ImageIndex = iList.Images.Count - 1;
                li.SubItems.Add(entry.Name);
                li.SubItems.Add(entry.r + "," + entry.g + "," + entry.b);
                lw.Items.Add(li);
                lw.Items[lw.Items.Count - 1].Selected = true;
                lw.Items[lw.Items.Count - 1].EnsureVisible();
            }
            catch
            {
            }

            lw.Refresh();
        }


        /// <summary>
        /// Removes the same index from the palette, images and rows, then selects the previous row,
        /// or row 0 when the first row was removed.
        /// </summary>
        public static void clearItem(int id, ref ArrayList colorArray, ref ListView lw, ref ImageList iList)
        {
            if (colorArray.Count == 0)
                return;

            if (id < 0 || id > colorArray.Count - 1)
                return;

            try
            {
                colorArray.RemoveAt(id);
                iList.Images.RemoveAt(id);
                lw.Items.RemoveAt(id);
                if ((id - 1) >= 0)
                {
                    lw.Items[id - 1].Selected = true;
                    lw.Items[id - 1].EnsureVisible();
                }
                else if (id == 0)
                {
                    lw.Items[0].Selected = true;
                    lw.Items[0].EnsureVisible();
                }

                // Removing an image shifts later images down by one; for example, after removing
                // index 2 of 5, the row now at 2 still points to image 3 until it is renumbered
                // here.
                for (int i = 0; i < lw.Items.Count; i++)
                    lw.Items[i].ImageIndex = i;
            }
            catch
            {
            }



            lw.Refresh();
        }


        /// <summary>
        /// Removes every selected row from all three collections and then selects the row just
        /// before the lowest removed index.
        /// </summary>
        public static void clearItems(ref ArrayList colorArray, ref ListView lw, ref ImageList iList)
        {
            if (lw.SelectedIndices.Count == 0)
                return;

            lw.BeginUpdate();

            try
            {
                int w = lw.Items.Count - 1;
                // Walks the selection from its end, so that with ascending indices each removal
                // leaves the lower indices still waiting to be removed unchanged.
                for (int i = lw.SelectedIndices.Count - 1; i >= 0; i--)
                {
                    int id = (int)lw.SelectedIndices[i];

                    // w ends as the lowest removed index; for example, with rows 2 and 4 of 6
                    // selected, w becomes 2 and row 1 is selected afterwards.
                    if (lw.SelectedIndices[i] < w)
                        w = id;

                    colorArray.RemoveAt(id);
                    lw.Items.RemoveAt(id);
                    iList.Images.RemoveAt(id);
                }

                for (int i = 0; i < lw.Items.Count; i++)
                    lw.Items[i].ImageIndex = i;

                if ((w - 1) >= 0)
                {
                    lw.Items[w - 1].Selected = true;
                    lw.Items[w - 1].EnsureVisible();
                }
                else if (w == 0)
                {
                    lw.Items[0].Selected = true;
                    lw.Items[0].EnsureVisible();
                }
            }
            catch
            {
            }

            lw.EndUpdate();

            lw.Refresh();
        }

        /// <summary>
        /// Uses the sum of absolute channel differences as distance, and only a strictly smaller
        /// distance replaces the current best, so ties keep the earliest entry. For (10,20,30)
        /// against an entry (12,18,30), the distance is 2 + 2 + 0 = 4.
        /// </summary>
        public static bool getNearestColor(byte r, byte g, byte b, ref int id, ref ColorEntry[] colorArray, ref ColorEntry entry)
        {
            id = -1;
            if (colorArray == null)
                return false;

            // The largest possible distance is 3 * 255 = 765, so any non-empty array always yields
            // a match.
            int dMin = 10000;
            int diff;
            for (int i = 0; i < colorArray.Length; i++)
            {
                diff = Math.Abs(colorArray[i].r - r) + Math.Abs(colorArray[i].g - g) + Math.Abs(colorArray[i].b - b);

                if (diff < dMin)
                {
                    id = i;
                    dMin = diff;
                }
            }

            // id stays -1 only for an empty array; in that case entry is left unchanged and false
            // is returned.
            if (id > -1)
            {
                entry.Name = colorArray[id].Name;
                entry.r = colorArray[id].r;
                entry.g = colorArray[id].g;
                entry.b = colorArray[id].b;

                return true;
            }

            return false;
        }
    }

}
