/*
 * Edits a list of named RGB colours that ColorEntries reads from and writes to a text file, with
 * one list-view row and one swatch per entry. Selecting a row loads it into the name and R, G, B
 * fields, and Add, Change and Delete write back and mark the list changed. fLoadState and fChanged
 * together decide the file label, whether Save asks for a name, and whether New, Open or Save
 * prompt first. Saving a file that is in use as the current selection or loading colour file makes
 * those users read it again. Closing only hides the window unless canClose is set.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// The editor of colour files (Name,r,g,b lines).
    /// </summary>
    public class FormColorEdit : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button button_new;
        private Button button_open;
        private Button button_save;
        private Button button_saveAs;
        private Label label_file;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ImageList imageList1;
        private Panel panel_edit;
        private Label label1;
        private TextBox textBox_name;
        private Label label2;
        private NumericUpDown numericUpDown_r;
        private NumericUpDown numericUpDown_g;
        private NumericUpDown numericUpDown_b;
        private Panel panel_color;
        private Button button_pick;
        private Button button_add;
        private Button button_change;
        private Button button_delete;
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;
        private ColorDialog colorDialog1;

        /// <summary>
        /// The colour entries, kept in the same order as the list-view rows; when sorting, a row's
        /// ImageIndex is used as its index into this list.
        /// </summary>
        private ArrayList fColors = new ArrayList();
        /// <summary>
        /// Kept across clicks so that a second click on the same column can reverse the order.
        /// </summary>
        private ListViewColumnSorter fSorter = new ListViewColumnSorter();
        /// <summary>
        /// EMPTY until New or the first edit, NEW for a list that has no file yet, LOADED once it
        /// has been opened from or saved to fFile.
        /// </summary>
        private LoadState fLoadState = LoadState.EMPTY;
        private string fFile = "";
        /// <summary>
        /// True while the list differs from what was last opened or saved; the file label shows
        /// this as a trailing asterisk.
        /// </summary>
        private bool fChanged;

        private FormMaster fFormMaster;
        /// <summary>
        /// Set by the owner when the form may really close; otherwise closing only hides it.
        /// </summary>
        public bool canClose;

        public FormColorEdit(FormMaster master)
        {
            InitializeComponent();
            fFormMaster = master;
            // Pairs with StoreFrom in FormColorEdit_FormClosing through Config.windowColorPool.
            Config.windowColorPool.ApplyTo(this);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.button_new = new Button();
            this.button_open = new Button();
            this.button_save = new Button();
            this.button_saveAs = new Button();
            this.label_file = new Label();
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.imageList1 = new ImageList(this.components);
            this.panel_edit = new Panel();
            this.label1 = new Label();
            this.textBox_name = new TextBox();
            this.label2 = new Label();
            this.numericUpDown_r = new NumericUpDown();
            this.numericUpDown_g = new NumericUpDown();
            this.numericUpDown_b = new NumericUpDown();
            this.panel_color = new Panel();
            this.button_pick = new Button();
            this.button_add = new Button();
            this.button_change = new Button();
            this.button_delete = new Button();
            this.openFileDialog1 = new OpenFileDialog();
            this.saveFileDialog1 = new SaveFileDialog();
            this.colorDialog1 = new ColorDialog();
            this.panel_edit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_r)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_g)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_b)).BeginInit();
            this.SuspendLayout();
            //
            // button_new
            //
            this.button_new.Location = new Point(8, 8);
            this.button_new.Name = "button_new";
            this.button_new.Size = new Size(70, 23);
            this.button_new.Text = "New";
            this.button_new.Click += new EventHandler(this.button_new_Click);
            //
            // button_open
            //
            this.button_open.Location = new Point(82, 8);
            this.button_open.Name = "button_open";
            this.button_open.Size = new Size(70, 23);
            this.button_open.Text = "Open...";
            this.button_open.Click += new EventHandler(this.button_open_Click);
            //
            // button_save
            //
            this.button_save.Location = new Point(156, 8);
            this.button_save.Name = "button_save";
            this.button_save.Size = new Size(70, 23);
            this.button_save.Text = "Save";
            this.button_save.Click += new EventHandler(this.button_save_Click);
            //
            // button_saveAs
            //
            this.button_saveAs.Location = new Point(230, 8);
            this.button_saveAs.Name = "button_saveAs";
            this.button_saveAs.Size = new Size(80, 23);
            this.button_saveAs.Text = "Save As...";
            this.button_saveAs.Click += new EventHandler(this.button_saveAs_Click);
            //
            // label_file
            //
            this.label_file.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label_file.Location = new Point(8, 36);
            this.label_file.Name = "label_file";
            this.label_file.Size = new Size(448, 18);
            //
            // listView1
            //
            this.listView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader3 });
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new Point(8, 56);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(448, 290);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.View = View.Details;
            this.listView1.ColumnClick += new ColumnClickEventHandler(this.listView1_ColumnClick);
            this.listView1.SelectedIndexChanged += new EventHandler(this.listView1_SelectedIndexChanged);
            this.columnHeader1.Width = 24;
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 250;
            this.columnHeader3.Text = "RGB";
            this.columnHeader3.Width = 120;
            //
            // imageList1
            //
            this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new Size(16, 16);
            //
            // panel_edit
            //
            this.panel_edit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel_edit.Controls.Add(this.label1);
            this.panel_edit.Controls.Add(this.textBox_name);
            this.panel_edit.Controls.Add(this.label2);
            this.panel_edit.Controls.Add(this.numericUpDown_r);
            this.panel_edit.Controls.Add(this.numericUpDown_g);
            this.panel_edit.Controls.Add(this.numericUpDown_b);
            this.panel_edit.Controls.Add(this.panel_color);
            this.panel_edit.Controls.Add(this.button_pick);
            this.panel_edit.Controls.Add(this.button_add);
            this.panel_edit.Controls.Add(this.button_change);
            this.panel_edit.Controls.Add(this.button_delete);
            this.panel_edit.Location = new Point(8, 352);
            this.panel_edit.Name = "panel_edit";
            this.panel_edit.Size = new Size(448, 90);
            //
            // label1
            //
            this.label1.Location = new Point(0, 4);
            this.label1.Name = "label1";
            this.label1.Size = new Size(50, 20);
            this.label1.Text = "Name";
            //
            // textBox_name
            //
            this.textBox_name.Location = new Point(54, 2);
            this.textBox_name.Name = "textBox_name";
            this.textBox_name.Size = new Size(200, 20);
            //
            // label2
            //
            this.label2.Location = new Point(0, 32);
            this.label2.Name = "label2";
            this.label2.Size = new Size(50, 20);
            this.label2.Text = "R, G, B";
            //
            // numericUpDown_r
            //
            this.numericUpDown_r.Location = new Point(54, 30);
            this.numericUpDown_r.Maximum = new decimal(255);
            this.numericUpDown_r.Name = "numericUpDown_r";
            this.numericUpDown_r.Size = new Size(55, 20);
            this.numericUpDown_r.ValueChanged += new EventHandler(this.numericUpDown_ValueChanged);
            //
            // numericUpDown_g
            //
            this.numericUpDown_g.Location = new Point(115, 30);
            this.numericUpDown_g.Maximum = new decimal(255);
            this.numericUpDown_g.Name = "numericUpDown_g";
            this.numericUpDown_g.Size = new Size(55, 20);
            this.numericUpDown_g.ValueChanged += new EventHandler(this.numericUpDown_ValueChanged);
            //
            // numericUpDown_b
            //
            this.numericUpDown_b.Location = new Point(176, 30);
            this.numericUpDown_b.Maximum = new decimal(255);
            this.numericUpDown_b.Name = "numericUpDown_b";
            this.numericUpDown_b.Size = new Size(55, 20);
            this.numericUpDown_b.ValueChanged += new EventHandler(this.numericUpDown_ValueChanged);
            //
            // panel_color
            //
            this.panel_color.BackColor = Color.Black;
            this.panel_color.BorderStyle = BorderStyle.FixedSingle;
            this.panel_color.Location = new Point(240, 28);
            this.panel_color.Name = "panel_color";
            this.panel_color.Size = new Size(40, 24);
            //
            // button_pick
            //
            this.button_pick.Location = new Point(286, 29);
            this.button_pick.Name = "button_pick";
            this.button_pick.Size = new Size(70, 23);
            this.button_pick.Text = "Pick...";
            this.button_pick.Click += new EventHandler(this.button_pick_Click);
            //
            // button_add
            //
            this.button_add.Location = new Point(54, 62);
            this.button_add.Name = "button_add";
            this.button_add.Size = new Size(70, 23);
            this.button_add.Text = "Add";
            this.button_add.Click += new EventHandler(this.button_add_Click);
            //
            // button_change
            //
            this.button_change.Location = new Point(130, 62);
            this.button_change.Name = "button_change";
            this.button_change.Size = new Size(70, 23);
            this.button_change.Text = "Change";
            this.button_change.Click += new EventHandler(this.button_change_Click);
            //
            // button_delete
            //
            this.button_delete.Location = new Point(206, 62);
            this.button_delete.Name = "button_delete";
            this.button_delete.Size = new Size(70, 23);
            this.button_delete.Text = "Delete";
            this.button_delete.Click += new EventHandler(this.button_delete_Click);
            //
            // openFileDialog1 / saveFileDialog1
            //
            this.openFileDialog1.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
            this.saveFileDialog1.DefaultExt = ".txt";
            this.saveFileDialog1.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
            //
            // FormColorEdit
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(464, 450);
            this.Controls.Add(this.button_new);
            this.Controls.Add(this.button_open);
            this.Controls.Add(this.button_save);
            this.Controls.Add(this.button_saveAs);
            this.Controls.Add(this.label_file);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.panel_edit);
            this.MinimizeBox = false;
            this.Name = "FormColorEdit";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "  Color Editor";
            this.FormClosing += new FormClosingEventHandler(this.FormColorEdit_FormClosing);
            this.panel_edit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_r)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_g)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_b)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Asks to save unsaved changes; false when the user cancels.
        /// </summary>
        public bool closeColorFile(object sender, FormClosingEventArgs e)
        {
            if (!fChanged)
                return true;
            // Yes saves in place when the list was loaded and asks for a name when it is new; only
            // a successful save lets the caller go on. No discards the changes, and any other
            // answer stops the caller.
            switch (MessageBox.Show("Save changes of the color file?", "  Color Editor", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    return saveFile(fLoadState == LoadState.NEW);
                case DialogResult.No:
                    return true;
                default:
                    return false;
            }
        }

        private void showFile()
        {
            ColorEntries.showColorsInListView(ref fColors, ref listView1, ref imageList1);
            showFileName();
        }

        private void showFileName()
        {
            // For example, a loaded "colors.txt" with edits reads "colors.txt *", and a new,
            // unedited list reads "(new file)".
            label_file.Text = (fLoadState == LoadState.NEW ? "(new file)" : fFile) + (fChanged ? " *" : "");
        }

        private void setChanged()
        {
            fChanged = true;
            // The first edit in an empty editor turns it into a new list, so Save will ask for a
            // name.
            if (fLoadState == LoadState.EMPTY)
                fLoadState = LoadState.NEW;
            showFileName();
        }

        /// <summary>
        /// The list now stands in this file as it is, and the editor remembers it.
        /// </summary>
        private void setFile(string fileName)
        {
            fFile = fileName;
            fChanged = false;
            fLoadState = LoadState.LOADED;
            // Remembered so that the next Open and Save dialogs start in this folder with this
            // name.
            Config.lastColorEditFile = fileName;
            Config.lastColorEditDir = Path.GetDirectoryName(fileName);
            showFileName();
        }

        private void button_new_Click(object sender, EventArgs e)
        {
            // Stops when the user cancels the prompt or the save fails.
            if (!closeColorFile(sender, null))
                return;
            fColors.Clear();
            fFile = "";
            fChanged = false;
            // A new list with no changes; Save will go through the dialog.
            fLoadState = LoadState.NEW;
            showFile();
        }

        private void button_open_Click(object sender, EventArgs e)
        {
            if (!closeColorFile(sender, null))
                return;
            openFileDialog1.InitialDirectory = Config.lastColorEditDir;
            openFileDialog1.FileName = Path.GetFileName(Config.lastColorEditFile);
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
                openFile(openFileDialog1.FileName);
        }

        /// <summary>
        /// Reads a colour file; a file that can't be read leaves the list as it was.
        /// </summary>
        private void openFile(string fileName)
        {
            ArrayList colors = new ArrayList();
            if (!ColorEntries.loadfromFile(fileName, ref colors))
                return;
            fColors = colors;
            setFile(fileName);
            showFile();
        }

        private void button_save_Click(object sender, EventArgs e)
        {
            // Only a loaded list is saved in place; a new or empty one goes through the dialog.
            saveFile(fLoadState != LoadState.LOADED);
        }

        private void button_saveAs_Click(object sender, EventArgs e)
        {
            saveFile(true);
        }

        private bool saveFile(bool askName)
        {
            string fileName = fFile;
            if (askName)
            {
                saveFileDialog1.InitialDirectory = Config.lastColorEditDir;
                // For a list without a file, fFile is empty, so the dialog starts with no name.
                saveFileDialog1.FileName = Path.GetFileName(fFile);
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                    return false;
                fileName = saveFileDialog1.FileName;
            }
            // On failure the state stays as it was, and the caller gets false.
            if (!ColorEntries.saveColorsToFile(fileName, ref fColors))
            {
                MessageBox.Show("Could not save the color file!", "  Color Editor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            setFile(fileName);
            // Both checks compare paths with ordinal string equality, so the same file written in
            // different letter case does not match.
            if (fileName == Config.currentColorSelectionFile)
                ColorEntries.loadfromFile(fileName, out RenderEngine.selectionColorArray);
            if (fileName == Config.currentColorLoadingFile)
                fFormMaster.loadWin.setCustomColors();
            return true;
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView1.SelectedIndices.Count == 0)
                return;
            ColorEntry entry = (ColorEntry)fColors[listView1.SelectedIndices[0]];
            textBox_name.Text = entry.Name;
            // Each assignment fires numericUpDown_ValueChanged, so the swatch follows the selected
            // entry.
            numericUpDown_r.Value = entry.r;
            numericUpDown_g.Value = entry.g;
            numericUpDown_b.Value = entry.b;
        }

        private void numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // All three fields range from 0 to 255, so FromArgb gets valid components; for example
            // 255, 128, 0 paints orange.
            panel_color.BackColor = Color.FromArgb((int)numericUpDown_r.Value, (int)numericUpDown_g.Value, (int)numericUpDown_b.Value);
        }

        private void button_pick_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = panel_color.BackColor;
            if (colorDialog1.ShowDialog() != DialogResult.OK)
                return;
            // Going through the fields fires ValueChanged, which repaints the swatch.
            numericUpDown_r.Value = colorDialog1.Color.R;
            numericUpDown_g.Value = colorDialog1.Color.G;
            numericUpDown_b.Value = colorDialog1.Color.B;
        }

        private void button_add_Click(object sender, EventArgs e)
        {
            string name = textBox_name.Text.Trim();
            // Empty names are refused, and so are names with a comma, because a file line keeps
            // the name and its numbers separated by commas.
            if (name.Length == 0 || name.Contains(","))
                return;
            // The fields hold whole numbers from 0 to 255, so the casts to byte keep the value.
            ColorEntries.addItem(ref fColors, ref listView1, ref imageList1, name,
                (byte)numericUpDown_r.Value, (byte)numericUpDown_g.Value, (byte)numericUpDown_b.Value);
            setChanged();
        }

        private void button_change_Click(object sender, EventArgs e)
        {
            string name = textBox_name.Text.Trim();
            // Change needs a selected row as well as a valid name.
            if (listView1.SelectedIndices.Count == 0 || name.Length == 0 || name.Contains(","))
                return;
            ColorEntries.changeItem(listView1.SelectedIndices[0], ref fColors, ref listView1, ref imageList1, name,
                (byte)numericUpDown_r.Value, (byte)numericUpDown_g.Value, (byte)numericUpDown_b.Value);
            setChanged();
        }

        private void button_delete_Click(object sender, EventArgs e)
        {
            // Without a selected row nothing happens.
            if (listView1.SelectedIndices.Count == 0)
                return;
            ColorEntries.clearItems(ref fColors, ref listView1, ref imageList1);
            setChanged();
        }

        /// <summary>
        /// Sorts by the clicked column, then takes the sorted order into the colour list, so that
        /// list, swatches and entries keep one index.
        /// </summary>
        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Column 0 holds only the swatch and is not sorted.
            if (e.Column == 0 || fColors.Count == 0)
                return;
            // The same column clicked again after an ascending sort turns descending; any other
            // click sorts ascending. For example, Name, Name, RGB gives ascending, descending,
            // ascending.
            fSorter.Order = (fSorter.SortColumn == e.Column && fSorter.Order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            fSorter.SortColumn = e.Column;
            listView1.ListViewItemSorter = fSorter;
            listView1.Sort();
            ArrayList sorted = new ArrayList();
            // Each row's ImageIndex still points to its entry's old position, so this rebuilds
            // fColors in the new row order.
            foreach (ListViewItem item in listView1.Items)
                sorted.Add(fColors[item.ImageIndex]);
            // Removing the sorter means row order is again set only by fColors, which showFile
            // redraws.
            listView1.ListViewItemSorter = null;
            fColors = sorted;
            showFile();
            // The new order counts as a change because the file is written in list order.
            setChanged();
        }

        private void FormColorEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Window settings are stored on every close, including the ones that only hide.
            Config.windowColorPool.StoreFrom(this);
            if (!canClose)
            {
                // Cancels the close and hides the form instead, so this instance is kept; the
                // master's menu check is cleared to match.
                e.Cancel = true;
                this.Hide();
                fFormMaster.unCheckColorEditMenu();
            }
        }
    }
}
