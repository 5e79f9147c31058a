/*
 * About box that shows Config.appCaption in a bold 16-point font and a version line built from the
 * master's appVersionString and Config.appVersion as the build. The OK button carries
 * DialogResult.OK and serves as both Accept and Cancel button, so Enter, Escape or a click all
 * dismiss the box when it is shown modally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CClouds
{
    /// <summary>
    /// The About box: name, version and build.
    /// </summary>
    public class FormInfo : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label_name;
        private Label label_version;
        private Button button_ok;

        private FormMaster fFormMaster;

        public FormInfo(FormMaster master)
        {
            InitializeComponent();
            fFormMaster = master;
            label_name.Text = Config.appCaption;
            label_version.Text = "Version " + fFormMaster.appVersionString + " (build " + Config.appVersion + ")";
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
            this.label_name = new Label();
            this.label_version = new Label();
            this.button_ok = new Button();
            this.SuspendLayout();
            //
            // label_name
            //
            this.label_name.Font = new Font(this.Font.FontFamily, 16F, FontStyle.Bold);
            this.label_name.Location = new Point(12, 12);
            this.label_name.Name = "label_name";
            this.label_name.Size = new Size(276, 30);
            //
            // label_version
            //
            this.label_version.Location = new Point(12, 48);
            this.label_version.Name = "label_version";
            this.label_version.Size = new Size(276, 20);
            //
            // button_ok
            //
            this.button_ok.DialogResult = DialogResult.OK;
            this.button_ok.Location = new Point(213, 104);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(75, 23);
            this.button_ok.Text = "OK";
            //
            // FormInfo
            //
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.button_ok;
            this.ClientSize = new Size(300, 139);
            this.Controls.Add(this.label_name);
            this.Controls.Add(this.label_version);
            this.Controls.Add(this.button_ok);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "  About";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
