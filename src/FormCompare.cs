using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// The colour compare of the two stored images.
    /// </summary>
    public class FormCompare : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panel_options;
        private Label label1;
        private ComboBox comboBox_limit;
        private Label label2;
        private NumericUpDown numericUpDown_gray;
        private CheckBox checkBox_lessCounts;
        private ComboBox comboBox_mode;
        private Panel panel_images;
        private PictureBox pictureBox_image1;
        private Label label_image1;
        private PictureBox pictureBox_image2;
        private Label label_image2;
        private CheckBox checkBox_equalHeight;
        private Button button_compare;
        private Button button_cancel;
        private Button button_save;
        private ProgressBar progressBar1;
        private Label label_info;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ImageList imageList1;
        private Panel panel_chart;
        private PictureBox pictureBox_chart;
        private SaveFileDialog saveFileDialog1;

        private Thread_Compare fThread;
        private CCEntry[] fData;
        private long fMaxCount;
        private AppState fState;

        private FormMaster fFormMaster;
        public bool canClose;

        public FormCompare(FormMaster master)
        {
            InitializeComponent();
            fFormMaster = master;
            Config.windowCompare.ApplyTo(this);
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
            this.comboBox_mode = new ComboBox();
            this.panel_images = new Panel();
            this.pictureBox_image1 = new PictureBox();
            this.label_image1 = new Label();
            this.pictureBox_image2 = new PictureBox();
            this.label_image2 = new Label();
            this.checkBox_equalHeight = new CheckBox();
            this.button_compare = new Button();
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
            this.panel_images.SuspendLayout();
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
            this.panel_options.Controls.Add(this.comboBox_mode);
            this.panel_options.Controls.Add(this.checkBox_equalHeight);
            this.panel_options.Controls.Add(this.button_compare);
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
            this.checkBox_lessCounts.Size = new Size(105, 21);
            this.checkBox_lessCounts.Text = "Ignore Rare";
            //
            // comboBox_mode
            //
            this.comboBox_mode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_mode.Items.AddRange(new object[] { "Equal", "Different", "Sum (A and B)", "A but not in B", "B but not in A" });
            this.comboBox_mode.Location = new Point(470, 8);
            this.comboBox_mode.Name = "comboBox_mode";
            this.comboBox_mode.Size = new Size(110, 21);
            //
            // panel_images
            //
            this.panel_images.Controls.Add(this.pictureBox_image1);
            this.panel_images.Controls.Add(this.label_image1);
            this.panel_images.Controls.Add(this.pictureBox_image2);
            this.panel_images.Controls.Add(this.label_image2);
            this.panel_images.Dock = DockStyle.Top;
            this.panel_images.Name = "panel_images";
            this.panel_images.Size = new Size(842, 100);
            //
            // pictureBox_image1
            //
            this.pictureBox_image1.Location = new Point(8, 4);
            this.pictureBox_image1.Name = "pictureBox_image1";
            this.pictureBox_image1.Size = new Size(128, 92);
            this.pictureBox_image1.SizeMode = PictureBoxSizeMode.Zoom;
            //
            // label_image1
            //
            this.label_image1.Location = new Point(140, 40);
            this.label_image1.Name = "label_image1";
            this.label_image1.Size = new Size(250, 21);
            //
            // pictureBox_image2
            //
            this.pictureBox_image2.Location = new Point(400, 4);
            this.pictureBox_image2.Name = "pictureBox_image2";
            this.pictureBox_image2.Size = new Size(128, 92);
            this.pictureBox_image2.SizeMode = PictureBoxSizeMode.Zoom;
            //
            // label_image2
            //
            this.label_image2.Location = new Point(532, 40);
            this.label_image2.Name = "label_image2";
            this.label_image2.Size = new Size(250, 21);
            //
            // checkBox_equalHeight
            //
            this.checkBox_equalHeight.Location = new Point(600, 8);
            this.checkBox_equalHeight.Name = "checkBox_equalHeight";
            this.checkBox_equalHeight.Size = new Size(110, 21);
            this.checkBox_equalHeight.Text = "Equal Height";
            this.checkBox_equalHeight.CheckedChanged += new EventHandler(this.checkBox_equalHeight_CheckedChanged);
            //
            // button_compare
            //
            this.button_compare.Location = new Point(8, 38);
            this.button_compare.Name = "button_compare";
            this.button_compare.Size = new Size(75, 23);
            this.button_compare.Text = "Compare";
            this.button_compare.Click += new EventHandler(this.button_compare_Click);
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
            // FormCompare
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(842, 580);
            this.Controls.Add(this.panel_chart);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.panel_options);
            this.Controls.Add(this.panel_images);
            this.Name = "FormCompare";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "  Color Compare";
            this.FormClosing += new FormClosingEventHandler(this.FormCompare_FormClosing);
            this.VisibleChanged += new EventHandler(this.FormCompare_VisibleChanged);
            this.panel_options.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_gray)).EndInit();
            this.panel_images.ResumeLayout(false);
            this.panel_chart.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Follows the program's state: Compare only while both images are stored and the program is idle.
        /// </summary>
        public void SetState(AppState state)
        {
            fState = state;
            if (state == AppState.Default)
            {
                showResult(null, 0);
                pictureBox_image1.Image = null;
                pictureBox_image2.Image = null;
                label_image1.Text = "";
                label_image2.Text = "";
            }
            button_compare.Enabled = state == AppState.FileLoadedAndProcessed && fThread == null &&
                fFormMaster.compare1_bitmapStack_ViewBmp.GetCurrentIndex() == 0 && fFormMaster.compare2_bitmapStack_ViewBmp.GetCurrentIndex() == 0;
        }

        /// <summary>
        /// Shows the two stored images with their names.
        /// </summary>
        public void Init()
        {
            showResult(null, 0);
            pictureBox_image1.Image = thumbnail(fFormMaster.compare1_bitmapStack_ViewBmp, fFormMaster.compare1_width, fFormMaster.compare1_height);
            pictureBox_image2.Image = thumbnail(fFormMaster.compare2_bitmapStack_ViewBmp, fFormMaster.compare2_width, fFormMaster.compare2_height);
            label_image1.Text = "A: " + fFormMaster.compare1_filename;
            label_image2.Text = "B: " + fFormMaster.compare2_filename;
            SetState(fFormMaster.appState);
        }

        private static Bitmap thumbnail(FBOStack stack, int width, int height)
        {
            Powertek.OpenGl.PtFBO fbo;
            if (!stack.GetBitmapAtIndex(0, out fbo))
                return null;
            byte[] data = fbo.GetTextureData();
            fbo.ReleaseBuffer();
            return data == null ? null : Powertek.Imaging.PtBitmap.ArrayToBitmap32(data, 32, width, height);
        }

        public ImageList getImageList()
        {
            return imageList1;
        }

        private void FormCompare_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                return;
            comboBox_limit.SelectedIndex = Config.limitColorsIndexCompare;
            numericUpDown_gray.Value = Config.compareGrayThreshold;
            checkBox_lessCounts.Checked = Config.compareLessCounts;
            comboBox_mode.SelectedIndex = Config.compareMode;
            checkBox_equalHeight.Checked = Config.compareEqualHeight;
        }

        private void button_compare_Click(object sender, EventArgs e)
        {
            ByteArraySet a, b;
            if (!button_compare.Enabled || !fFormMaster.compare1_arrayStackNCom1.getItemAtIndex(0, out a) ||
                !fFormMaster.compare2_arrayStackNCom1.getItemAtIndex(0, out b))
                return;
            Config.limitColorsIndexCompare = comboBox_limit.SelectedIndex;
            Config.compareGrayThreshold = (int)numericUpDown_gray.Value;
            Config.compareLessCounts = checkBox_lessCounts.Checked;
            Config.compareMode = comboBox_mode.SelectedIndex;

            showResult(null, 0);
            listView1.SmallImageList = null;
            button_compare.Enabled = false;
            button_cancel.Enabled = true;
            fThread = new Thread_Compare(this,
                new Delegate_ThrdCompare_ProgressbarValue(OnProgress),
                new Delegate_ThrdCompare_InfoText(OnInfo),
                new Delegate_ThrdCompare_Finished(OnFinished),
                new Delegate_ThrdCompare_Abort(OnAbort),
                new Delegate_ThrdCompare_AddListViewItem(OnAddItem),
                ref a.pixels, ref b.pixels);
            fThread.start();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            if (fThread != null)
                fThread.Abort(false);
        }

        private void OnProgress(int value, int max)
        {
            progressBar1.Maximum = Math.Max(1, max);
            progressBar1.Value = Math.Min(value, progressBar1.Maximum);
        }

        private void OnInfo(string text)
        {
            label_info.Text = text;
        }

        private void OnAddItem(ListViewItem item)
        {
            listView1.Items.Add(item);
        }

        private void OnFinished(ArrayList list, long maxCount)
        {
            fThread = null;
            showResult((CCEntry[])list.ToArray(typeof(CCEntry)), maxCount);
            label_info.Text = " " + list.Count + " Colors";
            SetState(fState);
        }

        private void OnAbort()
        {
            fThread = null;
            showResult(null, 0);
            label_info.Text = " Aborted";
            SetState(fState);
        }

        /// <summary>
        /// Shows a result, or clears the list and draws the empty chart when there is none.
        /// </summary>
        private void showResult(CCEntry[] data, long maxCount)
        {
            fData = data;
            fMaxCount = maxCount;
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
            StatistikDraw.drawStatistik(ref fData, ref pictureBox_chart, ref panel_chart, fMaxCount, true, "Colors", Config.compareEqualHeight);
        }

        private void checkBox_equalHeight_CheckedChanged(object sender, EventArgs e)
        {
            Config.compareEqualHeight = checkBox_equalHeight.Checked;
            drawChart();
        }

        private void panel_chart_Resize(object sender, EventArgs e)
        {
            if (panel_chart.Height > 60)
                drawChart();
        }

        private void button_save_Click(object sender, EventArgs e)
        {
            saveFileDialog1.FileName = Path.GetFileName(Config.lastSaveCompareFile);
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                return;
            if (FormStatistik.SaveList(saveFileDialog1.FileName, fData))
                Config.lastSaveCompareFile = saveFileDialog1.FileName;
        }

        private void FormCompare_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (fThread != null && canClose)
                fThread.Abort(true);
            Config.windowCompare.StoreFrom(this);
            if (!canClose)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
