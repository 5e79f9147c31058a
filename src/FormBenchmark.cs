using System;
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
            this.SuspendLayout();
            //
            // FormBenchmark
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(300, 200);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormBenchmark";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "  Benchmark";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
