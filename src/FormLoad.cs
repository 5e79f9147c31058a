using System;
using System.Drawing;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// The window where the user prepares a newly read image and starts its load.
    /// </summary>
    public class FormLoad : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        private FormMaster fFormMaster;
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
            this.SuspendLayout();
            //
            // FormLoad
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(300, 200);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLoad";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "  Load Image";
            this.ResumeLayout(false);
        }
        #endregion

        public void init()
        {
        }

        public void setCustomColors()
        {
        }
    }
}
