/*
 * Dialog that previews a newly read image and collects its size and colour-processing options
 * before loading. init fills the preview from the master's FullSizeBmp and the controls from
 * Config. options_Changed enables only the controls that belong to the size limit and the chosen
 * processing mode. Load writes the options back to Config, hides the dialog, sets the master to
 * FileLoading and starts its loader thread. Closing only hides the dialog unless canClose is set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// The window where the user prepares a newly read image and starts its load.
    /// </summary>
    public class FormLoad : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private PictureBox pictureBox_preview;
        private Label label_file;
        private GroupBox groupBox1;
        private CheckBox checkBox_limitSize;
        private ComboBox comboBox_size;
        private Label label1;
        private ComboBox comboBox_interpolation;
        private GroupBox groupBox2;
        private ComboBox comboBox_processing;
        private Label label2;
        private ComboBox comboBox_range;
        private Label label3;
        private NumericUpDown numericUpDown_clusters;
        private Label label4;
        private ComboBox comboBox_hPass;
        private Label label5;
        private ComboBox comboBox_hAssign;
        private Label label_palette;
        private ListView listView_palette;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ImageList imageList_palette;
        private CheckBox checkBox_removeIdentical;
        private Button button_load;
        private Button button_cancel;

        /// <summary>
        /// Same order as the comboBox_interpolation items: init looks up Config.imageInterpolation
        /// here, and button_load_Click indexes it with the selected item.
        /// </summary>
        private static readonly InterpolationMode[] interpolationModes = { InterpolationMode.HighQualityBicubic,
            InterpolationMode.HighQualityBilinear, InterpolationMode.Low, InterpolationMode.NearestNeighbor };

        private FormMaster fFormMaster;
        /// <summary>
        /// While false, FormLoad_FormClosing cancels the close and hides the form.
        /// </summary>
        public bool canClose;

        public FormLoad(FormMaster master)
        {
            InitializeComponent();
            fFormMaster = master;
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
            this.pictureBox_preview = new PictureBox();
            this.label_file = new Label();
            this.groupBox1 = new GroupBox();
            this.checkBox_limitSize = new CheckBox();
            this.comboBox_size = new ComboBox();
            this.label1 = new Label();
            this.comboBox_interpolation = new ComboBox();
            this.groupBox2 = new GroupBox();
            this.comboBox_processing = new ComboBox();
            this.label2 = new Label();
            this.comboBox_range = new ComboBox();
            this.label3 = new Label();
            this.numericUpDown_clusters = new NumericUpDown();
            this.label4 = new Label();
            this.comboBox_hPass = new ComboBox();
            this.label5 = new Label();
            this.comboBox_hAssign = new ComboBox();
            this.label_palette = new Label();
            this.listView_palette = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.imageList_palette = new ImageList(this.components);
            this.checkBox_removeIdentical = new CheckBox();
            this.button_load = new Button();
            this.button_cancel = new Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_clusters)).BeginInit();
            this.SuspendLayout();
            //
            // pictureBox_preview
            //
            this.pictureBox_preview.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_preview.Location = new Point(12, 12);
            this.pictureBox_preview.Name = "pictureBox_preview";
            this.pictureBox_preview.Size = new Size(130, 130);
            this.pictureBox_preview.SizeMode = PictureBoxSizeMode.Zoom;
            //
            // label_file
            //
            this.label_file.Location = new Point(150, 12);
            this.label_file.Name = "label_file";
            this.label_file.Size = new Size(250, 40);
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.checkBox_limitSize);
            this.groupBox1.Controls.Add(this.comboBox_size);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.comboBox_interpolation);
            this.groupBox1.Location = new Point(150, 55);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(250, 87);
            this.groupBox1.Text = "Image Size";
            //
            // checkBox_limitSize
            //
            this.checkBox_limitSize.Location = new Point(10, 20);
            this.checkBox_limitSize.Name = "checkBox_limitSize";
            this.checkBox_limitSize.Size = new Size(100, 21);
            this.checkBox_limitSize.Text = "Limit Size";
            this.checkBox_limitSize.CheckedChanged += new EventHandler(this.options_Changed);
            //
            // comboBox_size
            //
            this.comboBox_size.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_size.Items.AddRange(new object[] { "64 px", "100 px", "128 px", "160 px", "200 px", "256 px", "500 px" });
            this.comboBox_size.Location = new Point(115, 20);
            this.comboBox_size.Name = "comboBox_size";
            this.comboBox_size.Size = new Size(125, 21);
            //
            // label1
            //
            this.label1.Location = new Point(10, 54);
            this.label1.Name = "label1";
            this.label1.Size = new Size(100, 21);
            this.label1.Text = "Interpolation";
            //
            // comboBox_interpolation
            //
            this.comboBox_interpolation.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_interpolation.Items.AddRange(new object[] { "High Quality Bicubic", "High Quality Bilinear", "Low", "Nearest Neighbor" });
            this.comboBox_interpolation.Location = new Point(115, 52);
            this.comboBox_interpolation.Name = "comboBox_interpolation";
            this.comboBox_interpolation.Size = new Size(125, 21);
            //
            // groupBox2
            //
            this.groupBox2.Controls.Add(this.comboBox_processing);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.comboBox_range);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.numericUpDown_clusters);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.comboBox_hPass);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.comboBox_hAssign);
            this.groupBox2.Controls.Add(this.label_palette);
            this.groupBox2.Controls.Add(this.listView_palette);
            this.groupBox2.Location = new Point(12, 150);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(388, 300);
            this.groupBox2.Text = "Color Processing";
            //
            // comboBox_processing
            //
            this.comboBox_processing.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_processing.Items.AddRange(new object[] { "None", "Range Reduction", "Range Reduction (+)", "CSS3 Colors",
                "Web 216 Colors", "Color Clustering (HKMeans)", "Custom Color Palette" });
            this.comboBox_processing.Location = new Point(10, 20);
            this.comboBox_processing.Name = "comboBox_processing";
            this.comboBox_processing.Size = new Size(368, 21);
            this.comboBox_processing.SelectedIndexChanged += new EventHandler(this.options_Changed);
            //
            // label2
            //
            this.label2.Location = new Point(10, 52);
            this.label2.Name = "label2";
            this.label2.Size = new Size(120, 21);
            this.label2.Text = "Range Step";
            //
            // comboBox_range
            //
            this.comboBox_range.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_range.Items.AddRange(new object[] { "2", "4", "8", "16", "32", "64", "128" });
            this.comboBox_range.Location = new Point(140, 50);
            this.comboBox_range.Name = "comboBox_range";
            this.comboBox_range.Size = new Size(100, 21);
            //
            // label3
            //
            this.label3.Location = new Point(10, 82);
            this.label3.Name = "label3";
            this.label3.Size = new Size(120, 21);
            this.label3.Text = "Clusters";
            //
            // numericUpDown_clusters
            //
            this.numericUpDown_clusters.Location = new Point(140, 80);
            this.numericUpDown_clusters.Maximum = new decimal(256);
            this.numericUpDown_clusters.Minimum = new decimal(1);
            this.numericUpDown_clusters.Name = "numericUpDown_clusters";
            this.numericUpDown_clusters.Size = new Size(100, 20);
            this.numericUpDown_clusters.Value = new decimal(4);
            //
            // label4
            //
            this.label4.Location = new Point(10, 112);
            this.label4.Name = "label4";
            this.label4.Size = new Size(120, 21);
            this.label4.Text = "Seeds";
            //
            // comboBox_hPass
            //
            this.comboBox_hPass.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_hPass.Items.AddRange(new object[] { "Farthest Colors", "Most Frequent Colors" });
            this.comboBox_hPass.Location = new Point(140, 110);
            this.comboBox_hPass.Name = "comboBox_hPass";
            this.comboBox_hPass.Size = new Size(238, 21);
            //
            // label5
            //
            this.label5.Location = new Point(10, 142);
            this.label5.Name = "label5";
            this.label5.Size = new Size(120, 21);
            this.label5.Text = "Assignment";
            //
            // comboBox_hAssign
            //
            this.comboBox_hAssign.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_hAssign.Items.AddRange(new object[] { "Euclidean Distance", "City Block Distance" });
            this.comboBox_hAssign.Location = new Point(140, 140);
            this.comboBox_hAssign.Name = "comboBox_hAssign";
            this.comboBox_hAssign.Size = new Size(238, 21);
            //
            // label_palette
            //
            this.label_palette.Location = new Point(10, 170);
            this.label_palette.Name = "label_palette";
            this.label_palette.Size = new Size(368, 21);
            //
            // listView_palette
            //
            this.listView_palette.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader3 });
            this.listView_palette.Location = new Point(10, 192);
            this.listView_palette.Name = "listView_palette";
            this.listView_palette.Size = new Size(368, 100);
            this.listView_palette.SmallImageList = this.imageList_palette;
            this.listView_palette.View = View.Details;
            this.columnHeader1.Width = 24;
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 200;
            this.columnHeader3.Text = "RGB";
            this.columnHeader3.Width = 120;
            //
            // imageList_palette
            //
            this.imageList_palette.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList_palette.ImageSize = new Size(16, 16);
            //
            // checkBox_removeIdentical
            //
            this.checkBox_removeIdentical.Location = new Point(12, 458);
            this.checkBox_removeIdentical.Name = "checkBox_removeIdentical";
            this.checkBox_removeIdentical.Size = new Size(200, 21);
            this.checkBox_removeIdentical.Text = "Remove Identical Colors";
            //
            // button_load
            //
            this.button_load.Location = new Point(244, 488);
            this.button_load.Name = "button_load";
            this.button_load.Size = new Size(75, 23);
            this.button_load.Text = "Load";
            this.button_load.Click += new EventHandler(this.button_load_Click);
            //
            // button_cancel
            //
            this.button_cancel.Location = new Point(325, 488);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new Size(75, 23);
            this.button_cancel.Text = "Cancel";
            this.button_cancel.Click += new EventHandler(this.button_cancel_Click);
            //
            // FormLoad
            //
            this.AcceptButton = this.button_load;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new Size(412, 523);
            this.Controls.Add(this.pictureBox_preview);
            this.Controls.Add(this.label_file);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.checkBox_removeIdentical);
            this.Controls.Add(this.button_load);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLoad";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "  Load Image";
            this.FormClosing += new FormClosingEventHandler(this.FormLoad_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_clusters)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Shows the newly read image and the options from Config.
        /// </summary>
        public void init()
        {
            Bitmap full = fFormMaster.FullSizeBmp;
            if (pictureBox_preview.Image != null)
                pictureBox_preview.Image.Dispose();
            pictureBox_preview.Image = null;
            if (full != null)
            {
                // Fits the longer side into 128 px without enlarging: 1024 x 512 gives f = 0.125
                // and a 128 x 64 preview, while 100 x 50 keeps f = 1.
                double f = Math.Min(1.0, 128.0 / Math.Max(full.Width, full.Height));
                // Math.Max(1, …) stops thin images from getting a zero side: at 2000 x 10, f =
                // 0.064 and the height would be (int)0.64 = 0.
                pictureBox_preview.Image = new Bitmap(full, Math.Max(1, (int)(full.Width * f)), Math.Max(1, (int)(full.Height * f)));
                label_file.Text = System.IO.Path.GetFileName(fFormMaster.CurrentFile) + Environment.NewLine + full.Width + " x " + full.Height + " px";
            }

            checkBox_limitSize.Checked = Config.limitImageSize;
            comboBox_size.SelectedIndex = Config.limitImageSizeIndex;
            // A mode not in interpolationModes gives IndexOf -1, which becomes index 0.
            comboBox_interpolation.SelectedIndex = Math.Max(0, Array.IndexOf(interpolationModes, Config.imageInterpolation));
            comboBox_processing.SelectedIndex = Config.colorProcessing;
            comboBox_range.SelectedIndex = Config.limitColorsIndex;
            // Clamps the stored count to 1..256, because NumericUpDown throws on a value outside
            // Minimum and Maximum.
            numericUpDown_clusters.Value = Math.Max(numericUpDown_clusters.Minimum, Math.Min(numericUpDown_clusters.Maximum, Config.numClusterColors));
            comboBox_hPass.SelectedIndex = Config.clusterHPass_Load;
            comboBox_hAssign.SelectedIndex = Config.clusterHAssign_Load;
            checkBox_removeIdentical.Checked = Config.removeIdenticalColors;
            setCustomColors();
            // Called directly because Checked and SelectedIndex raise their events only when the
            // value changes, so the enabled states would otherwise stay stale.
            options_Changed(null, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the palette of the colour loading file (option 6).
        /// </summary>
        public void setCustomColors()
        {
            ColorEntry[] colors;
            // Reads the palette file again on each call and shows its name above the list.
            label_palette.Text = System.IO.Path.GetFileName(Config.currentColorLoadingFile);
            ColorEntries.loadfromFile(Config.currentColorLoadingFile, out colors);
            ColorEntries.showColorsInListView(ref colors, ref listView_palette, ref imageList_palette);
        }

        private void options_Changed(object sender, EventArgs e)
        {
            comboBox_size.Enabled = checkBox_limitSize.Checked;
            comboBox_interpolation.Enabled = checkBox_limitSize.Checked;
            // Only index 1 enables the step; index 2, "Range Reduction (+)", leaves it disabled.
            comboBox_range.Enabled = comboBox_processing.SelectedIndex == 1;
            // The cluster controls follow index 5 and the palette list follows index 6.
            numericUpDown_clusters.Enabled = comboBox_processing.SelectedIndex == 5;
            comboBox_hPass.Enabled = comboBox_processing.SelectedIndex == 5;
            comboBox_hAssign.Enabled = comboBox_processing.SelectedIndex == 5;
            listView_palette.Enabled = comboBox_processing.SelectedIndex == 6;
        }

        private void button_load_Click(object sender, EventArgs e)
        {
            // Ignored while there is no image or while loading, stack preparation or processing is
            // running.
            if (fFormMaster.FullSizeBmp == null || fFormMaster.appState == AppState.FileLoading ||
                fFormMaster.appState == AppState.FileStackPreparing || fFormMaster.appState == AppState.Processing)
                return;

            Config.limitImageSize = checkBox_limitSize.Checked;
            Config.limitImageSizeIndex = comboBox_size.SelectedIndex;
            Config.imageInterpolation = interpolationModes[comboBox_interpolation.SelectedIndex];
            Config.colorProcessing = comboBox_processing.SelectedIndex;
            Config.limitColorsIndex = comboBox_range.SelectedIndex;
            Config.numClusterColors = (int)numericUpDown_clusters.Value;
            Config.clusterHPass_Load = comboBox_hPass.SelectedIndex;
            Config.clusterHAssign_Load = comboBox_hAssign.SelectedIndex;
            // The undo history is cleared only when the remove-identical option changes; the old
            // value is compared before the new one is stored.
            if (Config.removeIdenticalColors != checkBox_removeIdentical.Checked)
                fFormMaster.clearUndo();
            Config.removeIdenticalColors = checkBox_removeIdentical.Checked;

            // loadCancel is reset and the state set to FileLoading before the loader thread
            // starts.
            fFormMaster.loadCancel = false;
            this.Hide();
            fFormMaster.Activate();
            fFormMaster.Focus();
            fFormMaster.SetAppState(AppState.FileLoading);
            fFormMaster.startLoaderThread();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            this.Hide();
            fFormMaster.Activate();
            fFormMaster.Focus();
        }

        private void FormLoad_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Hides instead of closing unless canClose is set, so the instance stays reusable.
            if (!canClose)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
