using System;
using System.Drawing;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// The colour frequency statistic of the visible colours of the master cloud.
    /// </summary>
    public class FormStatistik : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        private FormMaster fFormMaster;
        public bool canClose;
        private ImageList imageList1 = new ImageList();

        public FormStatistik(FormMaster master)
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
            // FormStatistik
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(300, 200);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormStatistik";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "  Image Statistic";
            this.ResumeLayout(false);
        }
        #endregion

        public void SetState(AppState state)
        {
        }

        public ImageList getImageList()
        {
            return imageList1;
        }
    }
}
