/*
 * Times rendering of the loaded particle cloud for every pairing of the five render modes and
 * three particle draw modes, giving fifteen rows of frames, seconds and FPS. The Start handler
 * puts the master window into Processing state, then for each pairing it switches ParticleEngine2,
 * renders once outside the timing, and times the chosen number of frames ending with glFinish. A
 * finally block puts the modes from Config, the master's view mode and its loaded state back,
 * whether the run completes or throws.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// Times the loaded cloud in each render mode and particle mode.
    /// </summary>
    public class FormBenchmark : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private NumericUpDown numericUpDown_frames;
        private Button button_start;
        private Button button_close;
        private Label label_status;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;

        /// <summary>
        /// Together with drawModes this fixes the order of the result rows: each render mode is
        /// paired with all three draw modes before the next render mode, so VA/POINT comes first
        /// and VBO/SPHERE last.
        /// </summary>
        private static readonly RenderMode[] renderModes = { RenderMode.VA, RenderMode.DL, RenderMode.LISTS, RenderMode.FULLDL, RenderMode.VBO };
        private static readonly ParticleDrawMode[] drawModes = { ParticleDrawMode.POINT, ParticleDrawMode.CUBE, ParticleDrawMode.SPHERE };

        private FormMaster fFormMaster;

        public FormBenchmark(FormMaster master)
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
            this.label1 = new Label();
            this.numericUpDown_frames = new NumericUpDown();
            this.button_start = new Button();
            this.button_close = new Button();
            this.label_status = new Label();
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_frames)).BeginInit();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.Location = new Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new Size(130, 20);
            this.label1.Text = "Frames per Combination";
            //
            // numericUpDown_frames
            //
            this.numericUpDown_frames.Location = new Point(145, 12);
            this.numericUpDown_frames.Maximum = new decimal(10000);
            this.numericUpDown_frames.Minimum = new decimal(1);
            this.numericUpDown_frames.Name = "numericUpDown_frames";
            this.numericUpDown_frames.Size = new Size(70, 20);
            this.numericUpDown_frames.Value = new decimal(50);
            //
            // button_start
            //
            this.button_start.Location = new Point(230, 10);
            this.button_start.Name = "button_start";
            this.button_start.Size = new Size(75, 23);
            this.button_start.Text = "Start";
            this.button_start.Click += new EventHandler(this.button_start_Click);
            //
            // button_close
            //
            this.button_close.Location = new Point(311, 10);
            this.button_close.Name = "button_close";
            this.button_close.Size = new Size(75, 23);
            this.button_close.Text = "Close";
            this.button_close.Click += new EventHandler(this.button_close_Click);
            //
            // label_status
            //
            this.label_status.Location = new Point(12, 40);
            this.label_status.Name = "label_status";
            this.label_status.Size = new Size(420, 20);
            //
            // listView1
            //
            this.listView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader3, this.columnHeader4, this.columnHeader5 });
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new Point(12, 64);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(420, 300);
            this.listView1.View = View.Details;
            this.columnHeader1.Text = "Render Mode";
            this.columnHeader1.Width = 90;
            this.columnHeader2.Text = "Particle Mode";
            this.columnHeader2.Width = 90;
            this.columnHeader3.Text = "Frames";
            this.columnHeader3.Width = 70;
            this.columnHeader4.Text = "Seconds";
            this.columnHeader4.Width = 70;
            this.columnHeader5.Text = "FPS";
            this.columnHeader5.Width = 70;
            //
            // FormBenchmark
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(444, 376);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDown_frames);
            this.Controls.Add(this.button_start);
            this.Controls.Add(this.button_close);
            this.Controls.Add(this.label_status);
            this.Controls.Add(this.listView1);
            this.MinimizeBox = false;
            this.Name = "FormBenchmark";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "  Benchmark";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_frames)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private void button_start_Click(object sender, EventArgs e)
        {
            // Refuses to run unless the master reports a processed file and at least one particle
            // exists, so there is always something to render.
            if (fFormMaster.appState != AppState.FileLoadedAndProcessed || ParticleEngine2.getParticleCount == 0)
            {
                label_status.Text = "Load an image first.";
                return;
            }
            // The spinner's range is 1 to 10000, so every pairing renders at least one timed
            // frame.
            int frames = (int)numericUpDown_frames.Value;
            listView1.Items.Clear();
            button_start.Enabled = false;
            fFormMaster.SetAppState(AppState.Processing);
            try
            {
                foreach (RenderMode renderMode in renderModes)
                    foreach (ParticleDrawMode drawMode in drawModes)
                    {
                        label_status.Text = " " + renderMode + " / " + drawMode + "...";
                        // The loop runs on the UI thread and blocks its messages, so Refresh is
                        // needed to repaint the label before the long render starts.
                        label_status.Refresh();
                        // the rebuild of the draw data stays out of the timing
                        ParticleEngine2.setRenderMode(renderMode);
                        ParticleEngine2.setDrawMode(drawMode);
                        RenderEngine.SetViewPort(true);
                        RenderEngine.renderBenchmark();
                        Stopwatch watch = Stopwatch.StartNew();
                        for (int i = 0; i < frames; i++)
                            RenderEngine.renderBenchmark();
                        // glFinish blocks until OpenGL has completed every queued command, so GPU
                        // work still pending after the last call is counted before the stopwatch
                        // is read.
                        Tao.OpenGl.Gl.glFinish();
                        double seconds = watch.Elapsed.TotalSeconds;

                        ListViewItem item = new ListViewItem(renderMode.ToString());
                        item.SubItems.Add(drawMode.ToString());
                        item.SubItems.Add(frames.ToString());
                        item.SubItems.Add(seconds.ToString("0.000"));
                        // FPS is frames divided by seconds; for example, 50 frames in 0.250 s
                        // gives 200.0. The 1e-6 floor avoids a division by zero if the timer reads
                        // zero.
                        item.SubItems.Add((frames / Math.Max(seconds, 1e-6)).ToString("0.0"));
                        listView1.Items.Add(item);
                        listView1.Refresh();
                    }
                label_status.Text = " " + ParticleEngine2.getParticleCount + " Particles, " + RenderEngine.PixelCount + " Pixels";
            }
            finally
            {
                // Restores the user's modes from Config, because the loop left the engine in the
                // last pairing, VBO with SPHERE.
                ParticleEngine2.setRenderMode(Config.renderMode);
                ParticleEngine2.setDrawMode(Config.particleDrawMode);
                fFormMaster.setViewMode(Config.engineViewMode);
                fFormMaster.SetAppState(AppState.FileLoadedAndProcessed);
                button_start.Enabled = true;
            }
        }

        private void button_close_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
