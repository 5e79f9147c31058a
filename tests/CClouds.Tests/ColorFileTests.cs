/*
 * Tests the colour list file format and the colour editor window. The first test loads a
 * three-line file into an ArrayList, saves it back and reloads it into an array, checking names,
 * values and order. The second drives FormColorEdit through its buttons and, by reflection, its
 * private handlers. It adds, sorts, changes, deletes, saves and refuses entries, then checks
 * nearest-colour lookup on the selection array. Both write into the temp directory, and the second
 * points the configured colour files back at default_colors.txt when done.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CClouds.Tests
{
    public class ColorFileTests
    {
        /// <summary>
        /// GetMethod returns null when no non-public instance method has that name, so a renamed
        /// handler fails here with a NullReferenceException.
        /// </summary>
        private static void Call(Form window, string method, params object[] args)
        {
            window.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, args);
        }

        private static T Find<T>(Form window, string name) where T : Control
        {
            // Find searches nested controls too; an unknown name gives an empty array and an
            // IndexOutOfRangeException.
            return (T)window.Controls.Find(name, true)[0];
        }

        private static string[] Listed(ListView list)
        {
            // Joins the second and third subitem texts of each row with a comma, which the asserts
            // compare with "name,r,g,b" strings.
            return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + "," + i.SubItems[2].Text).ToArray();
        }

        [Fact]
        public void ColorFileRoundTripKeepsNamesAndOrder()
        {
            string file = Path.Combine(Path.GetTempPath(), "cclouds_roundtrip.txt");
            // The last line pads the commas with spaces, to see how a saved file treats padded
            // names and numbers.
            File.WriteAllLines(file, new[] { "Black,0,0,0", "Alice Blue,240,248,255", "Dark Red , 139, 0, 0" });
            ArrayList list = new ArrayList();
            Assert.True(ColorEntries.loadfromFile(file, ref list));
            Assert.Equal(3, list.Count);
            ColorEntry e = (ColorEntry)list[1];
            Assert.Equal("Alice Blue", e.Name);
            Assert.Equal(new byte[] { 240, 248, 255 }, new[] { e.r, e.g, e.b });

            Assert.True(ColorEntries.saveColorsToFile(file, ref list));
            // The name keeps its trailing space while the numbers lose their padding.
            Assert.Equal(new[] { "Black,0,0,0", "Alice Blue,240,248,255", "Dark Red ,139,0,0" }, File.ReadAllLines(file));
            ColorEntry[] arr;
            Assert.True(ColorEntries.loadfromFile(file, out arr));
            Assert.Equal(139, arr[2].r);
        }

        [Fact]
        public void EditorEditsSortsAndSavesAColourFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "cclouds_edit.txt");
            File.WriteAllLines(file, new[] { "Red,255,0,0", "Green,0,128,0", "Blue,0,0,255", "Black,0,0,0" });
            // The menu entry is clicked only while the editor is hidden; the same entry is clicked
            // again at the end of the test.
            if (!App.Get(() => App.Form.colorEditWin.Visible)) App.Click("Edit", "Color Editor");
            FormColorEdit editor = App.Get(() => App.Form.colorEditWin);
            ListView list = App.Get(() => Find<ListView>(editor, "listView1"));
            // a new list shows the swatch of its first colour
            App.Do(() =>
            {
                App.Press(editor, "button_new");
                Find<TextBox>(editor, "textBox_name").Text = "Beta";
                Find<NumericUpDown>(editor, "numericUpDown_r").Value = 10;
                Find<NumericUpDown>(editor, "numericUpDown_g").Value = 20;
                Find<NumericUpDown>(editor, "numericUpDown_b").Value = 30;
                App.Press(editor, "button_add");
            });
            Assert.Equal(new[] { "Beta,10,20,30" }, App.Get(() => Listed(list)));
            // Pixel (8,8) lies inside the first image of the list's small image list, expected to
            // be the swatch of Beta's 10,20,30.
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), App.Get(() => ((Bitmap)list.SmallImageList.Images[0]).GetPixel(8, 8).ToArgb()));
            App.Do(() =>
            {
                Call(editor, "openFile", file);
                Find<TextBox>(editor, "textBox_name").Text = "Test Pink";
                Find<NumericUpDown>(editor, "numericUpDown_r").Value = 255;
                Find<NumericUpDown>(editor, "numericUpDown_g").Value = 0;
                Find<NumericUpDown>(editor, "numericUpDown_b").Value = 128;
                App.Press(editor, "button_add");
                // sort by name, then change and delete by the sorted rows
                Call(editor, "listView1_ColumnClick", list, new ColumnClickEventArgs(1));
            });
            // Column 1 sorts by name, and Beta is gone, so opening the file replaced the list
            // built before it.
            Assert.Equal(new[] { "Black,0,0,0", "Blue,0,0,255", "Green,0,128,0", "Red,255,0,0", "Test Pink,255,0,128" }, App.Get(() => Listed(list)));
            App.Do(() =>
            {
                list.SelectedIndices.Clear();
                // Row 2 of the name-sorted list is Green; the expected "Lime,0,255,0" shows the
                // change keeps r and b at 0 while g becomes 255. Row 0, Black, is then deleted.
                list.Items[2].Selected = true;
                Find<TextBox>(editor, "textBox_name").Text = "Lime";
                Find<NumericUpDown>(editor, "numericUpDown_g").Value = 255;
                App.Press(editor, "button_change");
                list.SelectedIndices.Clear();
                list.Items[0].Selected = true;
                App.Press(editor, "button_delete");
                // Column 2 sorts by the colour text, giving Blue "0,0,255" before Lime "0,255,0",
                // Red and Test Pink.
                Call(editor, "listView1_ColumnClick", list, new ColumnClickEventArgs(2));
            });
            string[] listed = App.Get(() => Listed(list));
            Assert.Equal(new[] { "Blue,0,0,255", "Lime,0,255,0", "Red,255,0,0", "Test Pink,255,0,128" }, listed);

            // unsaved changes: leaving asks, and Cancel keeps the editor's file open
            bool close = true;
            // App.Message returns the message text shown while the action runs; close must come
            // back false.
            Assert.Contains("Save changes", App.Message(() => close = editor.closeColorFile(null, null)));
            Assert.False(close);

            App.Do(() =>
            {
                Config.currentColorSelectionFile = file;
                // With the selection file set to the edited file, saveFile(false) must write the
                // listed rows in their displayed order.
                Call(editor, "saveFile", false);
            });
            Assert.Equal(listed, File.ReadAllLines(file));
            // the selection file names the colour under the mouse by the nearest entry
            ColorEntry nearest = new ColorEntry();
            int index = -1;
            // For 250,10,120, Test Pink 255,0,128 differs by 5,10,8 and Red 255,0,0 by 5,10,120,
            // so Test Pink is nearest.
            Assert.True(App.Get(() => ColorEntries.getNearestColor(250, 10, 120, ref index, ref RenderEngine.selectionColorArray, ref nearest)));
            Assert.Equal("Test Pink", nearest.Name);

            // a bad line is refused with its message, and the listed colours stay
            string bad = Path.Combine(Path.GetTempPath(), "cclouds_bad.txt");
            // This line has three fields instead of four.
            File.WriteAllLines(bad, new[] { "Red,255,0" });
            Assert.Contains("Unsupported Color Entry found: [3]", App.Message(() => Call(editor, "openFile", bad)));
            // The refused file must leave the four saved rows in the list.
            Assert.Equal(listed, App.Get(() => Listed(list)));
            // Both configured files go back to default_colors.txt under the startup path before
            // the menu entry is clicked again.
            App.Do(() => Config.currentColorSelectionFile = Config.lastColorEditFile = Path.Combine(Application.StartupPath, "colors", "default_colors.txt"));
            App.Click("Edit", "Color Editor");
        }
    }
}
