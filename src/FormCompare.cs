/*
 * Shows thumbnails and names of two stored images, A and B, and runs a colour compare between them
 * on a background thread. Init builds the thumbnails from index 0 of the master's two FBO stacks.
 * SetState enables Compare only in the FileLoadedAndProcessed state, with no compare running and
 * both view stacks at index 0. button_start_Click copies the options into Config and gives the
 * index-0 pixel arrays of both array stacks to a Thread_Compare with its callbacks. onThreadEnd
 * clears the thread and applies the stored state again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// The colour compare of the two stored images.
    /// </summary>
    public class FormCompare : FormColorList
    {
        private ComboBox comboBox_mode;
        private Panel panel_images;
        private PictureBox pictureBox_image1;
        private Label label_image1;
        private PictureBox pictureBox_image2;
        private Label label_image2;

        /// <summary>
        /// Set only while a compare runs; SetState keeps Compare disabled while it is non-null.
        /// </summary>
        private Thread_Compare fThread;

        public FormCompare(FormMaster master)
        {
            InitializeComponent();
            fFormMaster = master;
            // Applies the stored window settings, which FormCompare_FormClosing saves back with
            // StoreFrom.
            Config.windowCompare.ApplyTo(this);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.comboBox_mode = new ComboBox();
            this.panel_images = new Panel();
            this.pictureBox_image1 = new PictureBox();
            this.label_image1 = new Label();
            this.pictureBox_image2 = new PictureBox();
            this.label_image2 = new Label();
            this.panel_images.SuspendLayout();
            this.SuspendLayout();
            //
            // comboBox_mode
            //
            this.comboBox_mode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_mode.Items.AddRange(new object[] { "Equal", "Different", "Sum (A and B)", "A but not in B", "B but not in A" });
            this.comboBox_mode.Name = "comboBox_mode";
            this.comboBox_mode.Size = new Size(130, 21);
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
            this.panel_options.Controls.Add(this.comboBox_mode);
            this.checkBox_lessCounts.Text = "Ignore Rare Colors";
            this.comboBox_mode.Location = new Point(this.checkBox_lessCounts.Right + 4, this.comboBox_limit.Top);
            this.checkBox_equalHeight.Left = this.comboBox_mode.Right + 8;
            this.button_start.Text = "Compare";
            //
            // FormCompare
            //
            this.ClientSize = new Size(842, 580);
            this.Controls.Add(this.panel_images);
            this.Name = "FormCompare";
            this.Text = "  Color Compare";
            this.FormClosing += new FormClosingEventHandler(this.FormCompare_FormClosing);
            this.VisibleChanged += new EventHandler(this.FormCompare_VisibleChanged);
            this.panel_images.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Follows the program's state: Compare only while both images are stored and the program is idle.
        /// </summary>
        public void SetState(AppState state)
        {
            // Kept so that onThreadEnd can apply the last state again once a compare ends.
            fState = state;
            if (state == AppState.Default)
            {
                showResult(null, 0);
                // Disposing before the Image properties are set to null frees the bitmaps that
                // thumbnail created.
                disposeImages();
                pictureBox_image1.Image = null;
                pictureBox_image2.Image = null;
                label_image1.Text = "";
                label_image2.Text = "";
            }
            // Index 0 is the entry that Init and button_start_Click read, so Compare stays
            // disabled while either view stack shows another index.
            button_start.Enabled = state == AppState.FileLoadedAndProcessed && fThread == null &&
                fFormMaster.compare1_bitmapStack_ViewBmp.GetCurrentIndex() == 0 && fFormMaster.compare2_bitmapStack_ViewBmp.GetCurrentIndex() == 0;
        }

        /// <summary>
        /// Shows the two stored images with their names.
        /// </summary>
        public void Init()
        {
            showResult(null, 0);
            // The previous thumbnails are disposed before being replaced, so repeated Init calls
            // do not pile up bitmaps.
            disposeImages();
            pictureBox_image1.Image = thumbnail(fFormMaster.compare1_bitmapStack_ViewBmp, fFormMaster.compare1_width, fFormMaster.compare1_height);
            pictureBox_image2.Image = thumbnail(fFormMaster.compare2_bitmapStack_ViewBmp, fFormMaster.compare2_width, fFormMaster.compare2_height);
            label_image1.Text = "A: " + fFormMaster.compare1_filename;
            label_image2.Text = "B: " + fFormMaster.compare2_filename;
            // Applies the master's current state, so the Compare button reflects the newly shown
            // images.
            SetState(fFormMaster.appState);
        }

        private void disposeImages()
        {
            if (pictureBox_image1.Image != null) pictureBox_image1.Image.Dispose();
            if (pictureBox_image2.Image != null) pictureBox_image2.Image.Dispose();
        }

        private static Bitmap thumbnail(FBOStack stack, int width, int height)
        {
            Powertek.OpenGl.PtFBO fbo;
            // When a stack has no entry at index 0, the picture box gets null and stays empty.
            if (!stack.GetBitmapAtIndex(0, out fbo))
                return null;
            byte[] data = fbo.GetTextureData();
            // The texture bytes are read before the buffer is released; null data gives a null
            // thumbnail.
            fbo.ReleaseBuffer();
            return data == null ? null : Powertek.Imaging.PtBitmap.ArrayToBitmap32(data, 32, width, height);
        }

        private void FormCompare_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                return;
            // Every time the form is shown, the controls are reloaded from Config, so changes left
            // unsaved since the last Compare are dropped.
            comboBox_limit.SelectedIndex = Config.limitColorsIndexCompare;
            numericUpDown_gray.Value = Config.compareGrayThreshold;
            checkBox_lessCounts.Checked = Config.compareLessCounts;
            comboBox_mode.SelectedIndex = Config.compareMode;
            checkBox_equalHeight.Checked = Config.compareEqualHeight;
        }

        protected override void button_start_Click(object sender, EventArgs e)
        {
            ByteArraySet a, b;
            // Nothing starts unless the button is enabled and both array stacks have an item at
            // index 0.
            if (!button_start.Enabled || !fFormMaster.compare1_arrayStackNCom1.getItemAtIndex(0, out a) ||
                !fFormMaster.compare2_arrayStackNCom1.getItemAtIndex(0, out b))
                return;
            Config.limitColorsIndexCompare = comboBox_limit.SelectedIndex;
            Config.compareGrayThreshold = (int)numericUpDown_gray.Value;
            Config.compareLessCounts = checkBox_lessCounts.Checked;
            // compareEqualHeight is not saved here because checkBox_equalHeight_CheckedChanged
            // stores it as soon as it changes.
            Config.compareMode = comboBox_mode.SelectedIndex;

            prepareStart();
            fThread = new Thread_Compare(this,
                new Delegate_ThrdCompare_ProgressbarValue(OnProgress),
                new Delegate_ThrdCompare_InfoText(OnInfo),
                new Delegate_ThrdCompare_Finished(OnFinished),
                new Delegate_ThrdCompare_Abort(OnAbort),
                new Delegate_ThrdCompare_AddListViewItem(OnAddItem),
                ref a.pixels, ref b.pixels);
            fThread.start();
        }

        protected override void button_cancel_Click(object sender, EventArgs e)
        {
            if (fThread != null)
                fThread.Abort(false);
        }

        protected override void onThreadEnd()
        {
            // Must be cleared before SetState, which enables Compare only when fThread is null.
            fThread = null;
            SetState(fState);
        }

        protected override void checkBox_equalHeight_CheckedChanged(object sender, EventArgs e)
        {
            Config.compareEqualHeight = checkBox_equalHeight.Checked;
            base.checkBox_equalHeight_CheckedChanged(sender, e);
        }

        protected override void button_save_Click(object sender, EventArgs e)
        {
            // When saveResult returns null, the ?? keeps the previous file path.
            Config.lastSaveCompareFile = saveResult(Config.lastSaveCompareFile) ?? Config.lastSaveCompareFile;
        }

        private void FormCompare_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The thread is aborted only when the form really closes; when it only hides, a
            // running compare goes on.
            if (fThread != null && canClose)
                fThread.Abort(true);
            Config.windowCompare.StoreFrom(this);
            // Closing is turned into hiding unless canClose is set, so the same instance can be
            // shown again.
            if (!canClose)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
