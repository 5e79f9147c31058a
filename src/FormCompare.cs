using System;
using System.Drawing;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// The colour compare of the two stored images.
    /// </summary>
    public class FormCompare : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        private FormMaster fFormMaster;
        public bool canClose;
        private ImageList imageList1 = new ImageList();

        public FormCompare(FormMaster master)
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
            // FormCompare
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(300, 200);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCompare";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "  Color Compare";
            this.ResumeLayout(false);
        }
        #endregion

        public void SetState(AppState state)
        {
        }

        public void Init()
        {
        }

        public ImageList getImageList()
        {
            return imageList1;
        }
    }
}
