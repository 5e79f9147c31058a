/*
 * Dialog that takes a cluster count and a distance rule for the RGB cluster analysis and starts it
 * on the master window. Each time it is shown it reloads both values from Config. Start stores
 * them back in Config, hides the dialog, puts the master into Processing state, runs
 * viewClustering and then saveToUndo. Closing only hides the dialog unless canClose is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// The window of the RGB cluster analysis of the loaded colours.
    /// </summary>
    public class FormCluster : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private NumericUpDown numericUpDown_clusters;
        private Label label2;
        private ComboBox comboBox_assignment;
        private Button button_start;
        private Button button_close;

        private FormMaster fFormMaster;
        /// <summary>
        /// While false, a close request only hides the form, so the same instance can be shown
        /// again.
        /// </summary>
        public bool canClose;

        public FormCluster(FormMaster master)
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
            this.numericUpDown_clusters = new NumericUpDown();
            this.label2 = new Label();
            this.comboBox_assignment = new ComboBox();
            this.button_start = new Button();
            this.button_close = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_clusters)).BeginInit();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(100, 21);
            this.label1.Text = "Clusters";
            //
            // numericUpDown_clusters
            //
            this.numericUpDown_clusters.Location = new Point(120, 13);
            this.numericUpDown_clusters.Maximum = new decimal(256);
            this.numericUpDown_clusters.Minimum = new decimal(1);
            this.numericUpDown_clusters.Name = "numericUpDown_clusters";
            this.numericUpDown_clusters.Size = new Size(80, 20);
            this.numericUpDown_clusters.Value = new decimal(4);
            //
            // label2
            //
            this.label2.Location = new Point(12, 47);
            this.label2.Name = "label2";
            this.label2.Size = new Size(100, 21);
            this.label2.Text = "Assignment";
            //
            // comboBox_assignment
            //
            this.comboBox_assignment.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_assignment.Items.AddRange(new object[] { "Euclidean Distance", "City Block Distance" });
            this.comboBox_assignment.Location = new Point(120, 45);
            this.comboBox_assignment.Name = "comboBox_assignment";
            this.comboBox_assignment.Size = new Size(150, 21);
            //
            // button_start
            //
            this.button_start.Location = new Point(114, 82);
            this.button_start.Name = "button_start";
            this.button_start.Size = new Size(75, 23);
            this.button_start.Text = "Start";
            this.button_start.Click += new EventHandler(this.button_start_Click);
            //
            // button_close
            //
            this.button_close.Location = new Point(195, 82);
            this.button_close.Name = "button_close";
            this.button_close.Size = new Size(75, 23);
            this.button_close.Text = "Close";
            this.button_close.Click += new EventHandler(this.button_close_Click);
            //
            // FormCluster
            //
            this.AcceptButton = this.button_start;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.button_close;
            this.ClientSize = new Size(282, 117);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDown_clusters);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBox_assignment);
            this.Controls.Add(this.button_start);
            this.Controls.Add(this.button_close);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCluster";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "  Cluster Analysis (RGB)";
            this.FormClosing += new FormClosingEventHandler(this.FormCluster_FormClosing);
            this.VisibleChanged += new EventHandler(this.FormCluster_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_clusters)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private void FormCluster_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                return;
            // Setting Value outside Minimum..Maximum throws, so the stored count is clamped to
            // 1..256 first; a stored 300 shows as 256 and a stored 0 shows as 1.
            numericUpDown_clusters.Value = Math.Max(numericUpDown_clusters.Minimum, Math.Min(numericUpDown_clusters.Maximum, Config.numAnalysisClusterColors));
            // The stored index selects the list entry directly: 0 is Euclidean Distance and 1 is
            // City Block Distance.
            comboBox_assignment.SelectedIndex = Config.clusterHAssign;
        }

        private void button_start_Click(object sender, EventArgs e)
        {
            // Clicks are ignored unless a file is loaded and no other processing is under way.
            if (fFormMaster.appState != AppState.FileLoadedAndProcessed)
                return;
            // Written to Config so that the next showing of the dialog restores these choices.
            Config.numAnalysisClusterColors = (int)numericUpDown_clusters.Value;
            Config.clusterHAssign = comboBox_assignment.SelectedIndex;
            this.Hide();
            fFormMaster.Activate();
            fFormMaster.Focus();
            fFormMaster.SetAppState(AppState.Processing);
            fFormMaster.viewClustering(true);
            fFormMaster.saveToUndo();
        }

        private void button_close_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void FormCluster_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!canClose)
            {
                // Cancelling the close keeps the form alive; hiding it makes the close look done.
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
