/*
 * Configures and launches the colour frequency statistic, extending the FormColorList window with
 * a visibility threshold spinner. Each showing loads the options from Config, and Calculate writes
 * them back, calls prepareStart and starts a Thread_Statistic with callbacks for progress, info
 * text, finish, abort and list items. A non-null fThread marks a running calculation: it blocks a
 * second start and keeps Calculate disabled until onThreadEnd clears it. Closing saves the window
 * placement and, unless canClose is set, only hides the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// The colour frequency statistic of the visible colours of the master cloud.
    /// </summary>
    public class FormStatistik : FormColorList
    {
        private NumericUpDown numericUpDown_visible;

        private Thread_Statistic fThread;

        public FormStatistik(FormMaster master)
        {
            InitializeComponent();
            fFormMaster = master;
            // Applies the stored window placement after the controls exist;
            // FormStatistik_FormClosing stores it back.
            Config.windowStatistic.ApplyTo(this);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.numericUpDown_visible = new NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_visible)).BeginInit();
            this.SuspendLayout();
            //
            // numericUpDown_visible
            //
            this.numericUpDown_visible.DecimalPlaces = 2;
            this.numericUpDown_visible.Increment = new decimal(1, 0, 0, false, 2);
            this.numericUpDown_visible.Location = new Point(this.checkBox_lessCounts.Right + 2, this.numericUpDown_gray.Top);
            this.numericUpDown_visible.Name = "numericUpDown_visible";
            this.numericUpDown_visible.Size = new Size(60, 20);
            this.panel_options.Controls.Add(this.numericUpDown_visible);
            this.checkBox_lessCounts.Text = "Ignore Colors below (%)";
            this.button_start.Text = "Calculate";
            //
            // FormStatistik
            //
            this.Name = "FormStatistik";
            this.Text = "  Image Statistic";
            this.FormClosing += new FormClosingEventHandler(this.FormStatistik_FormClosing);
            this.VisibleChanged += new EventHandler(this.FormStatistik_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_visible)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Follows the program's state: Calculate only while a cloud is loaded and idle.
        /// </summary>
        public void SetState(AppState state)
        {
            fState = state;
            // Returning to the Default state passes null and 0 to showResult, so results from an
            // earlier cloud do not remain.
            if (state == AppState.Default)
                showResult(null, 0);
            // Calculate is enabled only when a file is processed and no statistic thread is
            // running.
            button_start.Enabled = state == AppState.FileLoadedAndProcessed && fThread == null;
        }

        private void FormStatistik_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                return;
            comboBox_limit.SelectedIndex = Config.limitColorsIndexStatistik;
            numericUpDown_gray.Value = Config.statisticGrayThreshold;
            checkBox_lessCounts.Checked = Config.statisticLessCounts;
            // Config keeps the threshold as a fraction while the spinner shows percent, so 0.015
            // appears as 1.50. Rounding to two places matches the spinner's DecimalPlaces.
            numericUpDown_visible.Value = (decimal)Math.Round(Config.statisticVisibleThreshold * 100, 2);
            checkBox_equalHeight.Checked = Config.statisticEqualHeight;
        }

        protected override void button_start_Click(object sender, EventArgs e)
        {
            if (fState != AppState.FileLoadedAndProcessed || fThread != null)
                return;
            Config.limitColorsIndexStatistik = comboBox_limit.SelectedIndex;
            Config.statisticGrayThreshold = (int)numericUpDown_gray.Value;
            Config.statisticLessCounts = checkBox_lessCounts.Checked;
            // Converts the percent back to a fraction; 1.50 is stored as 0.015.
            Config.statisticVisibleThreshold = (float)numericUpDown_visible.Value / 100f;

            // prepareStart runs before the thread is created, so the window is set up before any
            // callback can arrive.
            prepareStart();
            fThread = new Thread_Statistic(this,
                new Delegate_ThrdStatistic_ProgressbarValue(OnProgress),
                new Delegate_ThrdStatistic_InfoText(OnInfo),
                new Delegate_ThrdStatistic_ThreadFinished(OnFinished),
                new Delegate_ThrdStatistic_ThreadAbort(OnAbort),
                new Delegate_ThrdStatistic_AddListViewItem(OnAddItem));
            fThread.start();
        }

        protected override void onThreadEnd()
        {
            fThread = null;
            // Reapplying the current state re-enables Calculate now that fThread is null.
            SetState(fState);
        }

        protected override void button_cancel_Click(object sender, EventArgs e)
        {
            if (fThread != null)
                fThread.Abort(false);
        }

        protected override void checkBox_equalHeight_CheckedChanged(object sender, EventArgs e)
        {
            Config.statisticEqualHeight = checkBox_equalHeight.Checked;
            // The setting is stored first, then the base handler deals with the display.
            base.checkBox_equalHeight_CheckedChanged(sender, e);
        }

        protected override void button_save_Click(object sender, EventArgs e)
        {
            // If saveResult returns null, the previous path is kept; otherwise the returned path
            // is remembered for the next save.
            Config.lastSaveStatisticFile = saveResult(Config.lastSaveStatisticFile) ?? Config.lastSaveStatisticFile;
        }

        private void FormStatistik_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A running thread is aborted only on a real close. When the window is only hidden,
            // the calculation keeps running.
            if (fThread != null && canClose)
                fThread.Abort(true);
            // Placement is stored on every close attempt, including one that only hides the
            // window.
            Config.windowStatistic.StoreFrom(this);
            if (!canClose)
            {
                e.Cancel = true;
                this.Hide();
                // Clears the master's menu check so that it matches the hidden window.
                fFormMaster.unCheckStatisticWinMenu();
            }
        }
    }
}
