using System;
using System.Drawing;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// The editor of colour files (Name,r,g,b lines).
    /// </summary>
    public class FormColorEdit : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        private FormMaster fFormMaster;
        public bool canClose;

        public FormColorEdit(FormMaster master)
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
            // FormColorEdit
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(300, 200);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormColorEdit";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "  Color Editor";
            this.ResumeLayout(false);
        }
        #endregion

        public bool closeColorFile(object sender, FormClosingEventArgs e)
        {
            return true;
        }
    }
}
