/*
 * Base form for windows that override button_start_Click, button_cancel_Click, button_save_Click
 * and onThreadEnd. A run starts with prepareStart, a worker reports through OnProgress, OnInfo and
 * OnAddItem, and the run ends in OnFinished or OnAbort. Both end paths go through showResult,
 * which stores the result, reattaches the image list, disables Cancel, enables Save only for a
 * non-empty result and redraws the chart. fData and fMaxCount keep the last result for redrawing
 * and saving.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// What the statistic and the compare window share: their options, the colour list with its
    /// swatches, the chart, the progress of the worker thread, and the export of the list.
    /// </summary>
    public class FormColorList : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        protected Panel panel_options;
        protected Label label1;
        protected ComboBox comboBox_limit;
        protected Label label2;
        protected NumericUpDown numericUpDown_gray;
        protected CheckBox checkBox_lessCounts;
        protected CheckBox checkBox_equalHeight;
        protected Button button_start;
        protected Button button_cancel;
        protected Button button_save;
        protected ProgressBar progressBar1;
        protected Label label_info;
        protected ListView listView1;
        protected ColumnHeader columnHeader1;
        protected ColumnHeader columnHeader2;
        protected ColumnHeader columnHeader3;
        protected ImageList imageList1;
        protected Panel panel_chart;
        protected PictureBox pictureBox_chart;
        protected SaveFileDialog saveFileDialog1;

        /// <summary>
        /// The last result, or null when there is none; the chart and saveResult both read it.
        /// </summary>
        protected CCEntry[] fData;
        /// <summary>
        /// Passed to the chart drawing together with fData.
        /// </summary>
        protected long fMaxCount;
        protected AppState fState;

        protected FormMaster fFormMaster;
        public bool canClose;

        public FormColorList()
        {
            InitializeComponent();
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
            this.panel_options = new Panel();
            this.label1 = new Label();
            this.comboBox_limit = new ComboBox();
            this.label2 = new Label();
            this.numericUpDown_gray = new NumericUpDown();
            this.checkBox_lessCounts = new CheckBox();
            this.checkBox_equalHeight = new CheckBox();
            this.button_start = new Button();
            this.button_cancel = new Button();
            this.button_save = new Button();
            this.progressBar1 = new ProgressBar();
            this.label_info = new Label();
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.imageList1 = new ImageList(this.components);
            this.panel_chart = new Panel();
            this.pictureBox_chart = new PictureBox();
            this.saveFileDialog1 = new SaveFileDialog();
            this.panel_options.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_gray)).BeginInit();
            this.panel_chart.SuspendLayout();
            this.SuspendLayout();
            //
            // panel_options
            //
            this.panel_options.Controls.Add(this.label1);
            this.panel_options.Controls.Add(this.comboBox_limit);
            this.panel_options.Controls.Add(this.label2);
            this.panel_options.Controls.Add(this.numericUpDown_gray);
            this.panel_options.Controls.Add(this.checkBox_lessCounts);
            this.panel_options.Controls.Add(this.checkBox_equalHeight);
            this.panel_options.Controls.Add(this.button_start);
            this.panel_options.Controls.Add(this.button_cancel);
            this.panel_options.Controls.Add(this.button_save);
            this.panel_options.Controls.Add(this.progressBar1);
            this.panel_options.Controls.Add(this.label_info);
            this.panel_options.Dock = DockStyle.Top;
            this.panel_options.Name = "panel_options";
            this.panel_options.Size = new Size(842, 70);
            //
            // label1
            //
            this.label1.Location = new Point(8, 10);
            this.label1.Name = "label1";
            this.label1.Size = new Size(110, 21);
            this.label1.Text = "Color Compression";
            //
            // comboBox_limit
            //
            this.comboBox_limit.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_limit.Items.AddRange(new object[] { "None", "2", "4", "8", "16", "32", "64", "128" });
            this.comboBox_limit.Location = new Point(120, 8);
            this.comboBox_limit.Name = "comboBox_limit";
            this.comboBox_limit.Size = new Size(70, 21);
            //
            // label2
            //
            this.label2.Location = new Point(200, 10);
            this.label2.Name = "label2";
            this.label2.Size = new Size(90, 21);
            this.label2.Text = "Gray Threshold";
            //
            // numericUpDown_gray
            //
            this.numericUpDown_gray.Location = new Point(292, 8);
            this.numericUpDown_gray.Maximum = new decimal(255);
            this.numericUpDown_gray.Name = "numericUpDown_gray";
            this.numericUpDown_gray.Size = new Size(55, 20);
            //
            // checkBox_lessCounts
            //
            this.checkBox_lessCounts.Location = new Point(360, 8);
            this.checkBox_lessCounts.Name = "checkBox_lessCounts";
            this.checkBox_lessCounts.Size = new Size(150, 21);
            //
            // checkBox_equalHeight
            //
            this.checkBox_equalHeight.Location = new Point(590, 8);
            this.checkBox_equalHeight.Name = "checkBox_equalHeight";
            this.checkBox_equalHeight.Size = new Size(110, 21);
            this.checkBox_equalHeight.Text = "Equal Height";
            this.checkBox_equalHeight.CheckedChanged += new EventHandler(this.checkBox_equalHeight_CheckedChanged);
            //
            // button_start
            //
            this.button_start.Location = new Point(8, 38);
            this.button_start.Name = "button_start";
            this.button_start.Size = new Size(75, 23);
            this.button_start.Click += new EventHandler(this.button_start_Click);
            //
            // button_cancel
            //
            this.button_cancel.Enabled = false;
            this.button_cancel.Location = new Point(89, 38);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new Size(75, 23);
            this.button_cancel.Text = "Cancel";
            this.button_cancel.Click += new EventHandler(this.button_cancel_Click);
            //
            // button_save
            //
            this.button_save.Enabled = false;
            this.button_save.Location = new Point(170, 38);
            this.button_save.Name = "button_save";
            this.button_save.Size = new Size(75, 23);
            this.button_save.Text = "Save...";
            this.button_save.Click += new EventHandler(this.button_save_Click);
            //
            // progressBar1
            //
            this.progressBar1.Location = new Point(260, 40);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(200, 18);
            //
            // label_info
            //
            this.label_info.Location = new Point(470, 42);
            this.label_info.Name = "label_info";
            this.label_info.Size = new Size(300, 18);
            //
            // listView1
            //
            this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader3 });
            this.listView1.Dock = DockStyle.Left;
            this.listView1.FullRowSelect = true;
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(250, 410);
            this.listView1.View = View.Details;
            this.columnHeader1.Width = 24;
            this.columnHeader2.Text = "Color (R,G,B)";
            this.columnHeader2.Width = 110;
            this.columnHeader3.Text = "%";
            this.columnHeader3.Width = 80;
            //
            // imageList1
            //
            this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new Size(16, 16);
            //
            // panel_chart
            //
            this.panel_chart.AutoScroll = true;
            this.panel_chart.Controls.Add(this.pictureBox_chart);
            this.panel_chart.Dock = DockStyle.Fill;
            this.panel_chart.Name = "panel_chart";
            this.panel_chart.Resize += new EventHandler(this.panel_chart_Resize);
            //
            // pictureBox_chart
            //
            this.pictureBox_chart.Location = new Point(0, 0);
            this.pictureBox_chart.Name = "pictureBox_chart";
            this.pictureBox_chart.SizeMode = PictureBoxSizeMode.AutoSize;
            //
            // saveFileDialog1
            //
            this.saveFileDialog1.DefaultExt = ".txt";
            this.saveFileDialog1.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
            //
            // FormColorList
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(842, 480);
            this.Controls.Add(this.panel_chart);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.panel_options);
            this.Name = "FormColorList";
            this.StartPosition = FormStartPosition.Manual;
            this.panel_options.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_gray)).EndInit();
            this.panel_chart.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        public ImageList getImageList()
        {
            return imageList1;
        }

        /// <summary>
        /// Clears the results and lets the caller start its thread with the delegates below.
        /// </summary>
        protected void prepareStart()
        {
            showResult(null, 0);
            // Detached for the duration of a run; showResult attaches it again.
            listView1.SmallImageList = null;
            button_start.Enabled = false;
            button_cancel.Enabled = true;
        }

        protected virtual void onThreadEnd()
        {
        }

        protected virtual void button_start_Click(object sender, EventArgs e)
        {
        }

        protected virtual void button_cancel_Click(object sender, EventArgs e)
        {
        }

        protected virtual void button_save_Click(object sender, EventArgs e)
        {
        }

        protected void OnProgress(int value, int max)
        {
            // The maximum is at least 1 and the value is clamped to it; for example, max 0 gives
            // Maximum 1, and value 150 with max 100 shows 100.
            progressBar1.Maximum = Math.Max(1, max);
            progressBar1.Value = Math.Min(value, progressBar1.Maximum);
        }

        protected void OnInfo(string text)
        {
            label_info.Text = text;
        }

        protected void OnAddItem(ListViewItem item)
        {
            listView1.Items.Add(item);
        }

        protected void OnFinished(ArrayList list, long maxCount)
        {
            // Every element of the list must be a CCEntry, or ToArray throws.
            showResult((CCEntry[])list.ToArray(typeof(CCEntry)), maxCount);
            // For example, 37 entries give " 37 Colors".
            label_info.Text = " " + list.Count + " Colors";
            onThreadEnd();
        }

        protected void OnAbort()
        {
            showResult(null, 0);
            label_info.Text = " Aborted";
            onThreadEnd();
        }

        /// <summary>
        /// Shows a result, or clears the list and draws the empty chart when there is none.
        /// </summary>
        protected void showResult(CCEntry[] data, long maxCount)
        {
            fData = data;
            fMaxCount = maxCount;
            // Only a null result clears the rows and swatches; a real result keeps the rows
            // OnAddItem added during the run.
            if (data == null)
            {
                listView1.Items.Clear();
                imageList1.Images.Clear();
                progressBar1.Value = 0;
            }
            listView1.SmallImageList = imageList1;
            button_cancel.Enabled = false;
            button_save.Enabled = data != null && data.Length > 0;
            drawChart();
        }

        private void drawChart()
        {
            // The Equal Height checkbox is passed into the drawing, so toggling it only needs a
            // redraw.
            StatistikDraw.drawStatistik(ref fData, ref pictureBox_chart, ref panel_chart, fMaxCount, true, "Colors", checkBox_equalHeight.Checked);
        }

        protected virtual void checkBox_equalHeight_CheckedChanged(object sender, EventArgs e)
        {
            drawChart();
        }

        private void panel_chart_Resize(object sender, EventArgs e)
        {
            // Redraws only while the panel is taller than 60 pixels.
            if (panel_chart.Height > 60)
                drawChart();
        }

        /// <summary>
        /// Asks for a file, with the last one as default, and writes the list to it; the chosen name, or null
        /// when the user cancels or the file can't be written (which a message says).
        /// </summary>
        protected string saveResult(string lastFile)
        {
            // Only the file name is preset; the dialog picks the folder itself.
            saveFileDialog1.FileName = Path.GetFileName(lastFile);
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                return null;
            if (!SaveList(saveFileDialog1.FileName, fData))
            {
                MessageBox.Show("Could not save the list!", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            return saveFileDialog1.FileName;
        }

        /// <summary>
        /// Writes a colour list as "r,g,b,count,percent" lines.
        /// </summary>
        public static bool SaveList(string fileName, CCEntry[] data)
        {
            string[] lines = new string[data.Length];
            for (int i = 0; i < data.Length; i++)
                lines[i] = data[i].r + "," + data[i].g + "," + data[i].b + "," + data[i].count + "," + data[i].percent.ToString("0.00", CultureInfo.InvariantCulture);
            try
            {
                // Only I/O and access errors turn into false; any other exception reaches the
                // caller.
                File.WriteAllLines(fileName, lines);
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }
    }
}
