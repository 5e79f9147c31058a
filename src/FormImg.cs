/*
 * Shows the result image held in RenderEngine.CurrentFBO in its own window and lets the user zoom,
 * save and colour-adjust it. The image is drawn as a textured quad into an OpenGL panel whose
 * context shares resources with the program's main context. Five adjustment values (brightness,
 * contrast, R, G, B) live in Config as floats where 0.5 means unchanged. Slider clicks and text
 * boxes write those values and set ImageChanged, and a 50 ms timer redraws when that flag is set.
 * CreateGLContext must succeed before rendering or zooming does anything. Set bakes the
 * adjustments into the FBO and the master's pixel buffer, then resets them to neutral.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Threading;
using Tao.OpenGl;
using Powertek;
using Powertek.OpenGl;
using Powertek.Debug;
using Powertek.Imaging;

namespace CClouds
{
	/*
	 * FormImg.cs
	 * 
	 * Die Results Viewer Form, die sich von der Haupt-Form öffnen lässt.
	*/

	public class FormImg : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_S1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_S2;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_S3;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_S4;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_S5;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_S6;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_S7;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_S8;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_S0;
		private System.Windows.Forms.ToolStripMenuItem saveImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		/// <summary>
		/// OpenGL drawing surface inside panel1. ZoomPanelGL sets its size and position, and its
		/// OnRender event draws through RenderImage.
		/// </summary>
		private Powertek.OpenGl.PtPanelGL panel2;
		private ToolStripMenuItem editToolStripMenuItem;
		private ToolStripMenuItem colorModificationToolStripMenuItem;
		/// <summary>
		/// Created with the components container, so Dispose tears it down along with the other
		/// designer components.
		/// </summary>
		private System.Windows.Forms.Timer timer1;
		/// <summary>
		/// Side panel with the adjustment controls. setMenu_ShowColorWin shows or hides it, and
		/// SetState enables it.
		/// </summary>
		private Panel panel3;
		private GroupBox groupBox6;
		private GroupBox groupBox5;
		private GroupBox groupBox4;
		private TextBox textBox_contrast;
		private PictureBox pictureBox2;
		private TextBox textBox_brightness;
		private PictureBox pictureBox4;
		private TextBox textBox_B;
		private PictureBox pictureBox_B;
		private TextBox textBox_G;
		private PictureBox pictureBox_G;
		private TextBox textBox_R;
		private PictureBox pictureBox_R;
		private Label label4;
		private Label label3;
		private Label label2;
		private GroupBox groupBox1;
		/// <summary>
		/// Reset (button2_Click) and Set (button1_Click) both start disabled. Only
		/// SetState(AppState.FileLoadedAndProcessed) enables them.
		/// </summary>
		private Button button2;
		private Button button1;
		private Panel panel4;
		/// <summary>
		/// Static, so one context serves every instance of this form. CreateGLContext returns early
		/// while this is non-null.
		/// </summary>
		public static TaoGlContext taoGlContext_Panel1 = null;

		/// <summary>
		/// True only after both the shared context and the post-processing shader were created.
		/// RenderImage and ZoomPanelGL do nothing while it is false.
		/// </summary>
		bool _initialized = false;
		/// <summary>
		/// Owner form. It supplies the image size and the uncompressed pixel buffer, and it
		/// receives the follow-up calls after Set and on hide.
		/// </summary>
		FormMaster _formMaster = null;
		public bool canClose = false; //if false, hide window on closing

		/// <summary>
		/// Loaded by CreateGLContext. It is used both for the on-screen preview in RenderImage and
		/// for baking the adjustments in SetPostProcessingToFBO.
		/// </summary>
		Powertek.OpenGl.PtShader _shaderPostProcess = null;

		/// <summary>
		/// Redraw request flag. timer1_Tick renders and then clears it; input handlers and other
		/// code set it.
		/// </summary>
		public bool ImageChanged = false;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here. The GL context is released separately
			// through ReleaseGLContext.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormImg));
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new Powertek.OpenGl.PtPanelGL();
			this.panel3 = new System.Windows.Forms.Panel();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.textBox_contrast = new System.Windows.Forms.TextBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.textBox_brightness = new System.Windows.Forms.TextBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.textBox_B = new System.Windows.Forms.TextBox();
			this.pictureBox_B = new System.Windows.Forms.PictureBox();
			this.textBox_G = new System.Windows.Forms.TextBox();
			this.pictureBox_G = new System.Windows.Forms.PictureBox();
			this.textBox_R = new System.Windows.Forms.TextBox();
			this.pictureBox_R = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.colorModificationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_S0 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_S1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_S2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_S3 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_S4 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_S5 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_S6 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem_S7 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_S8 = new System.Windows.Forms.ToolStripMenuItem();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.groupBox6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.groupBox5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_B)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_G)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_R)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusStrip1
			// 
			this.statusStrip1.Location = new System.Drawing.Point(0, 501);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(671, 22);
			this.statusStrip1.TabIndex = 0;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(491, 477);
			this.panel1.TabIndex = 1;
			this.panel1.SizeChanged += new System.EventHandler(this.panel1_SizeChanged);
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel2.DisableBackGroundPaint = false;
			this.panel2.Location = new System.Drawing.Point(58, 52);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(200, 141);
			this.panel2.TabIndex = 1;
			this.panel2.OnRender += new System.EventHandler(this.panel2_OnRender);
			// 
			// panel3
			// 
			this.panel3.AutoScroll = true;
			this.panel3.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.panel3.Controls.Add(this.groupBox6);
			this.panel3.Controls.Add(this.groupBox5);
			this.panel3.Controls.Add(this.groupBox4);
			this.panel3.Controls.Add(this.groupBox1);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel3.Location = new System.Drawing.Point(491, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(180, 477);
			this.panel3.TabIndex = 2;
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.textBox_contrast);
			this.groupBox6.Controls.Add(this.pictureBox2);
			this.groupBox6.Location = new System.Drawing.Point(7, 57);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(168, 48);
			this.groupBox6.TabIndex = 12;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Contrast";
			// 
			// textBox_contrast
			// 
			this.textBox_contrast.Location = new System.Drawing.Point(119, 19);
			this.textBox_contrast.Name = "textBox_contrast";
			this.textBox_contrast.Size = new System.Drawing.Size(37, 20);
			this.textBox_contrast.TabIndex = 3;
			this.textBox_contrast.Text = "0";
			this.textBox_contrast.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox_contrast_KeyUp);
			this.textBox_contrast.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.inputHandler);
			// 
			// pictureBox2
			// 
			this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox2.Location = new System.Drawing.Point(15, 19);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(98, 16);
			this.pictureBox2.TabIndex = 0;
			this.pictureBox2.TabStop = false;
			this.pictureBox2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox2_MouseMove);
			this.pictureBox2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox2_MouseDown);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.textBox_brightness);
			this.groupBox5.Controls.Add(this.pictureBox4);
			this.groupBox5.Location = new System.Drawing.Point(7, 3);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(168, 48);
			this.groupBox5.TabIndex = 11;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Brightness";
			// 
			// textBox_brightness
			// 
			this.textBox_brightness.Location = new System.Drawing.Point(119, 19);
			this.textBox_brightness.Name = "textBox_brightness";
			this.textBox_brightness.Size = new System.Drawing.Size(37, 20);
			this.textBox_brightness.TabIndex = 3;
			this.textBox_brightness.Text = "0";
			this.textBox_brightness.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox_brightness_KeyUp);
			this.textBox_brightness.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.inputHandler);
			// 
			// pictureBox4
			// 
			this.pictureBox4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox4.Location = new System.Drawing.Point(15, 19);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(98, 16);
			this.pictureBox4.TabIndex = 0;
			this.pictureBox4.TabStop = false;
			this.pictureBox4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox4_MouseMove);
			this.pictureBox4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox4_MouseDown);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.textBox_B);
			this.groupBox4.Controls.Add(this.pictureBox_B);
			this.groupBox4.Controls.Add(this.textBox_G);
			this.groupBox4.Controls.Add(this.pictureBox_G);
			this.groupBox4.Controls.Add(this.textBox_R);
			this.groupBox4.Controls.Add(this.pictureBox_R);
			this.groupBox4.Controls.Add(this.label4);
			this.groupBox4.Controls.Add(this.label3);
			this.groupBox4.Controls.Add(this.label2);
			this.groupBox4.Location = new System.Drawing.Point(7, 111);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(168, 103);
			this.groupBox4.TabIndex = 10;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Color Change (RGB)";
			// 
			// textBox_B
			// 
			this.textBox_B.Location = new System.Drawing.Point(119, 72);
			this.textBox_B.Name = "textBox_B";
			this.textBox_B.Size = new System.Drawing.Size(37, 20);
			this.textBox_B.TabIndex = 12;
			this.textBox_B.Text = "0";
			this.textBox_B.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox_B_KeyUp);
			this.textBox_B.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.inputHandler);
			// 
			// pictureBox_B
			// 
			this.pictureBox_B.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox_B.Location = new System.Drawing.Point(27, 74);
			this.pictureBox_B.Name = "pictureBox_B";
			this.pictureBox_B.Size = new System.Drawing.Size(86, 16);
			this.pictureBox_B.TabIndex = 11;
			this.pictureBox_B.TabStop = false;
			this.pictureBox_B.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_B_MouseMove);
			this.pictureBox_B.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_B_MouseDown);
			// 
			// textBox_G
			// 
			this.textBox_G.Location = new System.Drawing.Point(119, 46);
			this.textBox_G.Name = "textBox_G";
			this.textBox_G.Size = new System.Drawing.Size(37, 20);
			this.textBox_G.TabIndex = 10;
			this.textBox_G.Text = "0";
			this.textBox_G.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox_G_KeyUp);
			this.textBox_G.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.inputHandler);
			// 
			// pictureBox_G
			// 
			this.pictureBox_G.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox_G.Location = new System.Drawing.Point(27, 48);
			this.pictureBox_G.Name = "pictureBox_G";
			this.pictureBox_G.Size = new System.Drawing.Size(86, 16);
			this.pictureBox_G.TabIndex = 9;
			this.pictureBox_G.TabStop = false;
			this.pictureBox_G.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_G_MouseMove);
			this.pictureBox_G.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_G_MouseDown);
			// 
			// textBox_R
			// 
			this.textBox_R.Location = new System.Drawing.Point(119, 20);
			this.textBox_R.Name = "textBox_R";
			this.textBox_R.Size = new System.Drawing.Size(37, 20);
			this.textBox_R.TabIndex = 8;
			this.textBox_R.Text = "0";
			this.textBox_R.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox_R_KeyUp);
			this.textBox_R.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.inputHandler);
			// 
			// pictureBox_R
			// 
			this.pictureBox_R.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox_R.Location = new System.Drawing.Point(27, 22);
			this.pictureBox_R.Name = "pictureBox_R";
			this.pictureBox_R.Size = new System.Drawing.Size(86, 16);
			this.pictureBox_R.TabIndex = 7;
			this.pictureBox_R.TabStop = false;
			this.pictureBox_R.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_R_MouseMove);
			this.pictureBox_R.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_R_MouseDown);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 75);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(14, 13);
			this.label4.TabIndex = 6;
			this.label4.Text = "B";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 49);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(15, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "G";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 23);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(15, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "R";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.button2);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Location = new System.Drawing.Point(7, 220);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(168, 54);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			// 
			// button2
			// 
			this.button2.Enabled = false;
			this.button2.Location = new System.Drawing.Point(9, 19);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(53, 23);
			this.button2.TabIndex = 4;
			this.button2.Text = "Reset";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.Enabled = false;
			this.button1.Location = new System.Drawing.Point(103, 19);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(53, 23);
			this.button1.TabIndex = 3;
			this.button1.Text = "Set";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(671, 24);
			this.menuStrip1.TabIndex = 2;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveImageToolStripMenuItem,
            this.toolStripMenuItem2,
            this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// saveImageToolStripMenuItem
			// 
			this.saveImageToolStripMenuItem.Name = "saveImageToolStripMenuItem";
			this.saveImageToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
			this.saveImageToolStripMenuItem.Text = "Save Image...";
			this.saveImageToolStripMenuItem.Click += new System.EventHandler(this.saveImageToolStripMenuItem_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(151, 6);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
			this.exitToolStripMenuItem.Text = "Close Window";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// editToolStripMenuItem
			// 
			this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.colorModificationToolStripMenuItem});
			this.editToolStripMenuItem.Name = "editToolStripMenuItem";
			this.editToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.editToolStripMenuItem.Text = "Edit";
			// 
			// colorModificationToolStripMenuItem
			// 
			this.colorModificationToolStripMenuItem.Name = "colorModificationToolStripMenuItem";
			this.colorModificationToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.colorModificationToolStripMenuItem.Text = "Color Modification";
			this.colorModificationToolStripMenuItem.Click += new System.EventHandler(this.colorModificationToolStripMenuItem_Click);
			// 
			// viewToolStripMenuItem
			// 
			this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_S0,
            this.toolStripMenuItem_S1,
            this.toolStripMenuItem_S2,
            this.toolStripMenuItem_S3,
            this.toolStripMenuItem_S4,
            this.toolStripMenuItem_S5,
            this.toolStripMenuItem_S6,
            this.toolStripMenuItem1,
            this.toolStripMenuItem_S7,
            this.toolStripMenuItem_S8});
			this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			this.viewToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
			this.viewToolStripMenuItem.Text = "View";
			// 
			// toolStripMenuItem_S0
			// 
			this.toolStripMenuItem_S0.Name = "toolStripMenuItem_S0";
			this.toolStripMenuItem_S0.Size = new System.Drawing.Size(154, 22);
			this.toolStripMenuItem_S0.Text = "800 %";
			this.toolStripMenuItem_S0.Click += new System.EventHandler(this.toolStripMenuItem_S0_Click);
			// 
			// toolStripMenuItem_S1
			// 
			this.toolStripMenuItem_S1.Name = "toolStripMenuItem_S1";
			this.toolStripMenuItem_S1.Size = new System.Drawing.Size(154, 22);
			this.toolStripMenuItem_S1.Text = "400 %";
			this.toolStripMenuItem_S1.Click += new System.EventHandler(this.toolStripMenuItem_S1_Click);
			// 
			// toolStripMenuItem_S2
			// 
			this.toolStripMenuItem_S2.Name = "toolStripMenuItem_S2";
			this.toolStripMenuItem_S2.Size = new System.Drawing.Size(154, 22);
			this.toolStripMenuItem_S2.Text = "200 %";
			this.toolStripMenuItem_S2.Click += new System.EventHandler(this.toolStripMenuItem_S2_Click);
			// 
			// toolStripMenuItem_S3
			// 
			this.toolStripMenuItem_S3.Name = "toolStripMenuItem_S3";
			this.toolStripMenuItem_S3.Size = new System.Drawing.Size(154, 22);
			this.toolStripMenuItem_S3.Text = "100 %";
			this.toolStripMenuItem_S3.Click += new System.EventHandler(this.toolStripMenuItem_S3_Click);
			// 
			// toolStripMenuItem_S4
			// 
			this.toolStripMenuItem_S4.Name = "toolStripMenuItem_S4";
			this.toolStripMenuItem_S4.Size = new System.Drawing.Size(154, 22);
			this.toolStripMenuItem_S4.Text = "50 %";
			this.toolStripMenuItem_S4.Click += new System.EventHandler(this.toolStripMenuItem_S4_Click);
			// 
			// toolStripMenuItem_S5
			// 
			this.toolStripMenuItem_S5.Name = "toolStripMenuItem_S5";
			this.toolStripMenuItem_S5.Size = new System.Drawing.Size(154, 22);
			this.toolStripMenuItem_S5.Text = "25%";
			this.toolStripMenuItem_S5.Click += new System.EventHandler(this.toolStripMenuItem_S5_Click);
			// 
			// toolStripMenuItem_S6
			// 
			this.toolStripMenuItem_S6.Name = "toolStripMenuItem_S6";
			this.toolStripMenuItem_S6.Size = new System.Drawing.Size(154, 22);
			this.toolStripMenuItem_S6.Text = "12,5 %";
			this.toolStripMenuItem_S6.Click += new System.EventHandler(this.toolStripMenuItem_S6_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(151, 6);
			// 
			// toolStripMenuItem_S7
			// 
			this.toolStripMenuItem_S7.Name = "toolStripMenuItem_S7";
			this.toolStripMenuItem_S7.Size = new System.Drawing.Size(154, 22);
			this.toolStripMenuItem_S7.Text = "Window Size";
			this.toolStripMenuItem_S7.Click += new System.EventHandler(this.toolStripMenuItem_S7_Click);
			// 
			// toolStripMenuItem_S8
			// 
			this.toolStripMenuItem_S8.Name = "toolStripMenuItem_S8";
			this.toolStripMenuItem_S8.Size = new System.Drawing.Size(154, 22);
			this.toolStripMenuItem_S8.Text = "Window Width";
			this.toolStripMenuItem_S8.Click += new System.EventHandler(this.toolStripMenuItem_S8_Click);
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 50;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.panel1);
			this.panel4.Controls.Add(this.panel3);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(0, 24);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(671, 477);
			this.panel4.TabIndex = 4;
			// 
			// FormImg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(671, 523);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = false;
			this.Name = "FormImg";
			this.Text = "Image Viewer";
			this.Load += new System.EventHandler(this.FormImg_Load);
			this.Shown += new System.EventHandler(this.FormImg_Shown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormImg_FormClosing);
			this.Resize += new System.EventHandler(this.FormImg_Resize);
			this.panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_B)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_G)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_R)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public FormImg(FormMaster formMaster)
		{
			// The GL context is not created here. A caller must call CreateGLContext before
			// anything is drawn.
			InitializeComponent();
			_formMaster = formMaster;
		}

		/// <summary>
		/// Creates the panel's GL context and the post-processing shader once. _initialized is set
		/// only if both steps succeed.
		/// </summary>
		public void CreateGLContext()
		{
			if (taoGlContext_Panel1 != null)
				return;
			taoGlContext_Panel1 = new Powertek.OpenGl.TaoGlContext();		
			// Sharing with Program.taoGlContext lets this context sample the texture of
			// RenderEngine.CurrentFBO, which belongs to the main context.
			if (!taoGlContext_Panel1.CreateSharedContext(Program.taoGlContext, panel2))
			{
				MessageBox.Show("OpenGl Initialization Failed.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				// Resetting to null after a failed creation lets a later call try again.
				taoGlContext_Panel1 = null;
				return;
			}

			// The shader is built while the main context is current. Because the contexts share
			// objects, the program is usable from the panel's context too.
			Program.taoGlContext.MakeCurrent();
			_shaderPostProcess = new PtShader();
			if (!_shaderPostProcess.Create(System.IO.Path.Combine(Application.StartupPath, "shader"), "postprocessing", false))
			{
				MessageBox.Show("Could not create shader: postprocessing");
				// On this path the context stays assigned and _initialized stays false. Rendering
				// and zooming then keep returning early, and a second call stops at the null
				// check.
				return;
			}
			_initialized = true;
		}

		public void ReleaseGLContext()
		{
			if (taoGlContext_Panel1 == null)
				return;
			// Cleared first so that a render triggered during release returns at once.
			_initialized = false;
			taoGlContext_Panel1.MakeCurrent();
			// The context is made current before release, and afterwards the main context is
			// restored. The static field keeps its value, so a later CreateGLContext returns at
			// its null check.
			taoGlContext_Panel1.ReleaseContext();
			Program.taoGlContext.MakeCurrent();
		}

		/// <summary>
		/// Aufgerufen während rendering vor Fenster zeigen.
		/// </summary>
		public void SetSizeAndShow(int width, int height)
		{
			// Forcing the stored zoom sizes panel2 to the current FBO before the first frame is
			// drawn.
			setZoom(Config.imgZoom, true);
			RenderImage();
		}

		/// <summary>
		/// Rendert das Ergebnisbild
		/// </summary>
		public void RenderImage()
		{
			// Skips drawing entirely until CreateGLContext has fully succeeded.
			if (!_initialized)
				return;
			// GL calls go to whichever context is current, so the panel's context must be current
			// before any drawing.
			taoGlContext_Panel1.MakeCurrent();

			// Background Color
			Gl.glDisable(Gl.GL_CULL_FACE);
			Gl.glDisable(Gl.GL_DEPTH_TEST);
			Gl.glMatrixMode(Gl.GL_PROJECTION);					
			Gl.glPushMatrix();
			Gl.glLoadIdentity();					
			// Top is 0 and bottom is Height, so y grows downward like window coordinates and
			// vertex (0,0) is panel2's top-left corner.
			Gl.glOrtho( 0, panel2.Width, panel2.Height, 0, 0, 1 );
			Gl.glMatrixMode(Gl.GL_MODELVIEW);					
			// Both matrix stacks are pushed here and popped after SwapBuffers, which leaves the
			// context's matrices as they were.
			Gl.glPushMatrix();
			Gl.glLoadIdentity();					
			// The viewport equals panel2's pixel size, so one GL unit is one pixel.
			Gl.glViewport(0, 0, panel2.Width, panel2.Height);
			// Grey fill. It is all that shows when the FBO is not initialized.
			Gl.glClearColor(0.41f, 0.41f, 0.41f, 1.0f);
			Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
			Gl.glLoadIdentity();

			if (RenderEngine.CurrentFBO.IsInitialized)
			{
				//postprocess only if modified
				bool modified = false;
				// Exact comparison with 0.5f. The reset paths write 0.5f literally, and typing 0
				// into the brightness box also gives 0/255*0.5+0.5 = 0.5.
				if (Config.colorModBrightness != 0.5f ||
					Config.colorModContrast != 0.5f ||
					Config.colorModR != 0.5f ||
					Config.colorModG != 0.5f ||
					Config.colorModB != 0.5f)
					modified = true;

				if (modified)
				{
					// The sampler is bound to unit 0 to match BindAndActivateTexture(GL_TEXTURE0)
					// below.
					_shaderPostProcess.Activate();
					_shaderPostProcess.SetUniform1i("Texture0", 0);
					_shaderPostProcess.SetUniform1f("brightness", Config.colorModBrightness);
					_shaderPostProcess.SetUniform1f("contrast", Config.colorModContrast);
					_shaderPostProcess.SetUniform1f("colorModR", Config.colorModR);
					_shaderPostProcess.SetUniform1f("colorModG", Config.colorModG);
					_shaderPostProcess.SetUniform1f("colorModB", Config.colorModB);
				}

				// The quad spans all of panel2, so the whole image is stretched to the panel. Zoom
				// works by resizing panel2, not by changing the projection.
				RenderEngine.CurrentFBO.BindAndActivateTexture(Gl.GL_TEXTURE0);
				Gl.glBegin(Gl.GL_QUADS); 
					Gl.glTexCoord2f(0.0f, 0.0f); Gl.glVertex2i(0,0);
					Gl.glTexCoord2f(1.0f, 0.0f); Gl.glVertex2i(panel2.Width, 0);
					Gl.glTexCoord2f(1.0f, 1.0f); Gl.glVertex2i(panel2.Width, panel2.Height);
					Gl.glTexCoord2f(0.0f, 1.0f); Gl.glVertex2i(0, panel2.Height);
				Gl.glEnd();
				PtFBO.UnBindAndDeactivateTexture(Gl.GL_TEXTURE0);

				// Deactivated only when it was activated above, keeping Activate and DeActivate
				// paired.
				if (modified)
					_shaderPostProcess.DeActivate();
			}

			// Restores the culling and depth-test state that was switched off at the start of this
			// method.
			Gl.glEnable(Gl.GL_CULL_FACE);
			Gl.glEnable(Gl.GL_DEPTH_TEST);
			// The buffers are swapped before the matrix pops, which only restore this context's
			// stacks.
			taoGlContext_Panel1.SwapBuffers();
			Gl.glMatrixMode(Gl.GL_MODELVIEW);					
			Gl.glPopMatrix();
			Gl.glMatrixMode(Gl.GL_PROJECTION);					
			Gl.glPopMatrix();

			// The main context is made current again so GL code elsewhere keeps working on it.
			Program.taoGlContext.MakeCurrent();
			// Set after every frame, including frames where no FBO image was available.
			panel2.DisableBackGroundPaint = true;
		}

		/// <summary>
		/// Renders altered texture to FBO for image saving
		/// </summary>
		public void SetPostProcessingToFBO()
		{
			// Runs in whichever GL context is current and uses _shaderPostProcess directly.
			// CreateGLContext must therefore have succeeded first.
			PtFBO fbo = new PtFBO();

			_shaderPostProcess.Activate();
			_shaderPostProcess.SetUniform1i("Texture0", 0);
			_shaderPostProcess.SetUniform1f("brightness", Config.colorModBrightness);
			_shaderPostProcess.SetUniform1f("contrast", Config.colorModContrast);
			_shaderPostProcess.SetUniform1f("colorModR", Config.colorModR);
			_shaderPostProcess.SetUniform1f("colorModG", Config.colorModG);
			_shaderPostProcess.SetUniform1f("colorModB", Config.colorModB);
			// With the shader active, the new buffer is built from CurrentFBO through it, so fbo
			// receives the adjusted pixels.
			fbo.CreateBuffer(RenderEngine.CurrentFBO, true);

			_shaderPostProcess.DeActivate();

			// The adjusted copy is written back into CurrentFBO with the shader off. This makes
			// the change permanent in the displayed image.
			RenderEngine.CurrentFBO.CreateBuffer(fbo, true);

			byte[] data = fbo.GetTextureData();

			// The texture data has 4 bytes per pixel and the master's buffer has 3. For example,
			// pixel 2 copies source bytes 8, 9 and 10 to targets 6, 7 and 8, and the fourth byte
			// is dropped.
			int size = data.Length / 4;
			for (int i = 0; i < size; i++)
			{
				_formMaster.fNonCompressedPixels.pixels[0 + 3 * i] = data[0 + 4 * i];
				_formMaster.fNonCompressedPixels.pixels[1 + 3 * i] = data[1 + 4 * i];
				_formMaster.fNonCompressedPixels.pixels[2 + 3 * i] = data[2 + 4 * i];
			}
			// The temporary buffer is released once its data has been copied.
			fbo.ReleaseBuffer();
			fbo = null;
		}

		/// <summary>
		/// Returns a 128x128 copy of the current image
		/// </summary>
		public byte[] Get128XImage(out int width, out int height)
		{
			// Fits the image inside 128x128 while keeping its aspect ratio. For 1024x512, r1=8 and
			// r2=4, so the result is 128x64. For 300x600, r1=2.34 and r2=4.69, so the result is
			// 64x128. Equal ratios keep 128x128.
			width = 128;
			height = 128;

			double r1 = (double)_formMaster.ImageWidth / 128;
			double r2 = (double)_formMaster.ImageHeight / 128;
			if (r1 > r2)
				height = (int)((double)_formMaster.ImageHeight / r1);
			else
				width = (int)((double)_formMaster.ImageWidth / r2);

			PtFBO fbo = new PtFBO();
			// GL_LINEAR filtering smooths the downscaling when the larger texture is copied into
			// this smaller buffer.
			fbo.CreateBuffer(width, height, Gl.GL_RGB8, Gl.GL_BGRA, Gl.GL_LINEAR, Gl.GL_LINEAR);

			fbo.CopyTexture(RenderEngine.CurrentFBO, true);

			// The data is read before the buffer is released. Its byte layout is whatever
			// GetTextureData returns.
			byte[] data = fbo.GetTextureData();
			fbo.ReleaseBuffer();
			fbo = null;
			return data;
		}

		/// <summary>
		/// Zoom auf das angegebene Level
		/// </summary>
		void ZoomPanelGL(int zoom)
		{
			// Maps zoom index 0 to 8 onto a size for panel2: indexes 0 to 6 are fixed scale
			// factors, 7 fits the window and 8 fits the width. It then centres panel2 in panel1.
			if (!_initialized)
				return;

			// Defaults to 100%, which is what an index outside 0 to 8 gets.
			int x = RenderEngine.CurrentFBO.Width;
			int y = RenderEngine.CurrentFBO.Height; 
			switch(zoom)
			{
				case 0: //Zoom 8x
					x = RenderEngine.CurrentFBO.Width * 8;
					y = RenderEngine.CurrentFBO.Height * 8;
					break;
				case 1: //Zoom 4x
					x = RenderEngine.CurrentFBO.Width * 4;
					y = RenderEngine.CurrentFBO.Height * 4;
					break;
				case 2: //Zoom 2x
					x = RenderEngine.CurrentFBO.Width * 2;
					y = RenderEngine.CurrentFBO.Height * 2;
					break;
				case 3: //Zoom 100%
					x = RenderEngine.CurrentFBO.Width;
					y = RenderEngine.CurrentFBO.Height;
					break;
				case 4: //Zoom 50%
					// Division is done in float and then truncated. For example, a width of 1001
					// at 50% gives 500.
					x = (int)((float)RenderEngine.CurrentFBO.Width / 2);
					y = (int)((float)RenderEngine.CurrentFBO.Height / 2);
					break;
				case 5: //Zoom 25%
					x = (int)((float)RenderEngine.CurrentFBO.Width / 4);
					y = (int)((float)RenderEngine.CurrentFBO.Height / 4);
					break;
				case 6: //Zoom 12.5%
					x = (int)((float)RenderEngine.CurrentFBO.Width / 8);
					y = (int)((float)RenderEngine.CurrentFBO.Height / 8);
					break;
				// For panel1 491x477 and an FBO of 1000x500, r=0.491 and s=0.954. Since r<s, x
				// stays 491 and y=round(245.5)=246.
				case 7: //Fit Window
					x = panel1.Width;
					y = panel1.Height;
					//FIT to window size
					float r = (float)panel1.Width / (float)RenderEngine.CurrentFBO.Width;
					float s = (float)panel1.Height / (float)RenderEngine.CurrentFBO.Height;
					if (r < s)
						y = (int)Math.Round(RenderEngine.CurrentFBO.Height * r);
					else
						x = (int)Math.Round(RenderEngine.CurrentFBO.Width * s);
					break;
				case 8:	//Fit Width
					// For panel1 width 491 and an FBO of 1000x500, x=461 and q=2. Then
					// y=Math.Round(230.5)=230, since halves round to even.
					x = panel1.Width - 30;
					float q = (float)RenderEngine.CurrentFBO.Width / (float)RenderEngine.CurrentFBO.Height;
					// q is 0 only when the FBO width is 0. In that case a square of side x is
					// used.
					if (q != 0.0f)
						y = (int)Math.Round(x / q);
					else
						y = x;
					break;
			}

			// Centres panel2. Offsets are clamped at 0 so an image larger than panel1 starts at
			// the top-left corner.
			int newPicLeft = (int)Math.Round((double)(panel1.Width - x) / 2f);
			if (newPicLeft < 0) newPicLeft = 0;

			int newPicTop = (int)Math.Round((double)(panel1.Height - y) / 2f);
			if (newPicTop < 0) newPicTop = 0;

			// AutoScroll is turned off while panel2 moves and resizes, then restored to its prior
			// value.
			bool isAutoscroll = panel1.AutoScroll;
			panel1.AutoScroll = false;
			panel1.SuspendLayout();
			panel2.SuspendLayout();
			panel2.Left = newPicLeft;
			panel2.Top = newPicTop;
			panel2.Width = x;
			panel2.Height = y;
			// Lets pending window messages, including timer ticks and repaints, run before layout
			// resumes.
			Application.DoEvents();
			panel2.ResumeLayout();
			panel1.ResumeLayout();
			panel1.AutoScroll = isAutoscroll;
			panel1.Refresh();
		}

		/// <summary>
		/// Setzt die Zoomstufe
		/// </summary>
		void setZoom(int choice, bool forceZoom)
		{
			// Unchecks every zoom item, then checks the chosen one. Fixed zooms turn AutoScroll
			// on, fit-window turns it off, and fit-width leaves it as is.
			toolStripMenuItem_S0.Checked = false;
			toolStripMenuItem_S1.Checked = false;
			toolStripMenuItem_S2.Checked = false;
			toolStripMenuItem_S3.Checked = false;
			toolStripMenuItem_S4.Checked = false;
			toolStripMenuItem_S5.Checked = false;
			toolStripMenuItem_S6.Checked = false;
			toolStripMenuItem_S7.Checked = false;
			toolStripMenuItem_S8.Checked = false;
			switch(choice)
			{
				case 0:
					toolStripMenuItem_S0.Checked = true;
					panel1.AutoScroll = true;
					break;
				case 1:
					toolStripMenuItem_S1.Checked = true;
					panel1.AutoScroll = true;
					break;
				case 2:
					toolStripMenuItem_S2.Checked = true;
					panel1.AutoScroll = true;
					break;
				case 3:
					toolStripMenuItem_S3.Checked = true;
					panel1.AutoScroll = true;
					break;
				case 4:
					toolStripMenuItem_S4.Checked = true;
					panel1.AutoScroll = true;
					break;
				case 5:
					toolStripMenuItem_S5.Checked = true;
					panel1.AutoScroll = true;
					break;
				case 6:
					toolStripMenuItem_S6.Checked = true;
					panel1.AutoScroll = true;
					break;
				case 7:
					toolStripMenuItem_S7.Checked = true;
					panel1.AutoScroll = false;
					break;
				case 8:
					toolStripMenuItem_S8.Checked = true;
					break;
			}
			// Every call shown passes forceZoom=true, so the zoom is always reapplied. Without
			// forcing, only a changed choice or fit-window would resize.
			if ((choice != Config.imgZoom) || (choice == 7) || (forceZoom))
				ZoomPanelGL(choice);		
			// The choice is stored even when it is outside 0 to 8. ZoomPanelGL then treats it as
			// 100%.
			Config.imgZoom = choice;
		}

		/// <summary>
		/// Zoom 800%
		/// </summary>
		void toolStripMenuItem_S0_Click(object sender, System.EventArgs e)
		{
			setZoom(0, true);
		}
		
		/// <summary>
		/// Zoom 400%
		/// </summary>
		void toolStripMenuItem_S1_Click(object sender, System.EventArgs e)
		{
			setZoom(1, true);
		}

		/// <summary>
		/// Zoom 200%
		/// </summary>
		void toolStripMenuItem_S2_Click(object sender, System.EventArgs e)
		{
			setZoom(2, true);
		}
		
		/// <summary>
		/// Zoom 100%
		/// </summary>
		void toolStripMenuItem_S3_Click(object sender, System.EventArgs e)
		{
			setZoom(3, true);
		}
		
		/// <summary>
		/// Zoom 50%
		/// </summary>
		void toolStripMenuItem_S4_Click(object sender, System.EventArgs e)
		{
			setZoom(4, true);
		}
		
		/// <summary>
		/// Zoom 25%
		/// </summary>
		void toolStripMenuItem_S5_Click(object sender, System.EventArgs e)
		{
			setZoom(5, true);
		}
		
		/// <summary>
		/// Zoom 12,5%
		/// </summary>
		void toolStripMenuItem_S6_Click(object sender, System.EventArgs e)
		{	
			setZoom(6, true);
		}

		/// <summary>
		/// Zoom to Window Size
		/// </summary>
		void toolStripMenuItem_S7_Click(object sender, System.EventArgs e)
		{
			setZoom(7, true);
		}

		/// <summary>
		/// Zoom to Window Width
		/// </summary>
		void toolStripMenuItem_S8_Click(object sender, System.EventArgs e)
		{
			setZoom(8, true);
		}

		/// <summary>
		/// Application wird gestartet
		/// </summary>
		void FormImg_Load(object sender, System.EventArgs e)
		{
			//Window Size
			this.Left = Config.imgViewerLeft;
			// Restores the window geometry that FormImg_FormClosing saved to Config.
			this.Top = Config.imgViewerTop;
			this.Width = Config.imgViewerWidth;
			this.Height = Config.imgViewerHeight;
			// Before CreateGLContext has succeeded this only updates the menu and AutoScroll,
			// because ZoomPanelGL returns early.
			setZoom(Config.imgZoom, true);
		}

		void panel1_SizeChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Exit
		/// </summary>
		void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Close goes through FormImg_FormClosing, which may cancel it and hide the window
			// instead.
			Close();
		}

		/// <summary>
		/// Form Closes -> Window size
		/// </summary>
		void FormImg_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Geometry is saved even when the close is cancelled, so the next show or Load reuses
			// it.
			Config.imgViewerLeft = this.Left;
			Config.imgViewerTop = this.Top;
			Config.imgViewerWidth = this.Width;
			Config.imgViewerHeight = this.Height;
			// Cancelling and hiding keeps the form and its GL context alive for reopening. The
			// master's menu check is cleared to match.
			if (!canClose) 
			{
				e.Cancel = true;
				_formMaster.unCheckImgWinMenu();
				this.Hide();
			}
		}

		/// <summary>
		/// Clears only the flag and the check mark. Unlike setMenu_ShowColorWin, it does not change
		/// panel3's visibility.
		/// </summary>
		public void unCheckColorModMenu()
		{
			Config.showColorModWin = false;
			colorModificationToolStripMenuItem.Checked = false;
		}

		/// <summary>
		/// Image speichern
		/// </summary>
		void saveImageToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// The dialog is seeded with the last path used; both Config entries are updated after
			// OK.
			saveFileDialog1.FileName = Config.lastSaveBitmapFile;
			saveFileDialog1.InitialDirectory = Config.lastSaveBitmapDir;
			saveFileDialog1.Filter = "Supported Fileformats (*.jpg;*.bmp)|*.jpg;*.bmp|JPEG Images (*.jpg)|*.jpg|Bitmap Images (*.bmp)|*.bmp|All Files (*.*)|*.*";
			saveFileDialog1.DefaultExt = ".jpg";
			if (saveFileDialog1.ShowDialog() == DialogResult.OK) 
			{
				Config.lastSaveBitmapDir = System.IO.Path.GetDirectoryName(saveFileDialog1.FileName);
				Config.lastSaveBitmapFile = saveFileDialog1.FileName;

				// Reads CurrentFBO directly, so the saved file holds the adjustments only after
				// Set has baked them. The shader preview is not included.
				byte[] data = RenderEngine.CurrentFBO.GetTextureData();
				if (data == null)
					return;
				// The bitmap is built from 32 bits per pixel at the FBO's width and height.
				System.Drawing.Bitmap pic = PtBitmap.ArrayToBitmap32(data, 32, RenderEngine.CurrentFBO.Width, RenderEngine.CurrentFBO.Height);
				string ending = System.IO.Path.GetExtension(saveFileDialog1.FileName).ToLower();
				// The extension is compared in lower case. Any extension other than .bmp,
				// including one chosen under All Files, is saved as JPEG at quality 80.
				if (ending.Equals(".bmp")) 
					pic.Save(saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
				else
					PtBitmap.SaveJpg(pic, saveFileDialog1.FileName, 80);
				// The bitmap is disposed after saving; the FBO data array is not kept.
				pic.Dispose();
			}
		}

		/// <summary>
		/// Fensterresize
		/// </summary>
		void FormImg_Resize(object sender, System.EventArgs e)
		{
			FormResize();
		}

		/// <summary>
		/// Fensterresize
		/// </summary>
		void FormResize()
		{
			// Fit-window depends on panel1's size, so it is recomputed on every resize. Other
			// modes keep panel2's size and are only recentred.
			if (Config.imgZoom == 7) //Fit To Window
			{
				setZoom(Config.imgZoom, true);
				return;
			}
			
			centerPictureBox();
		}

		/// <summary>
		/// Pictures zentrieren, Autoscroll evtl. dabei ausschalten
		/// </summary>
		void centerPictureBox()
		{
			// Same centring and clamping as ZoomPanelGL, but using panel2's current size.
			int newPicLeft = (int)Math.Round((double)(panel1.Width-panel2.Width)/2f);
			if (newPicLeft < 0) newPicLeft = 0;
			panel2.Left = newPicLeft;
		
			int newPicTop = (int)Math.Round((double)(panel1.Height-panel2.Height)/2f);
			if (newPicTop < 0) newPicTop = 0;
			panel2.Top = newPicTop;		

			// Pending messages run before the forced repaint, as in ZoomPanelGL.
			Application.DoEvents();
			panel1.Refresh();
		}

		/// <summary>
		/// Rendering wird aufgerufen
		/// </summary>
		void panel2_OnRender(object sender, System.EventArgs e)
		{
			RenderImage();
		}

		void FormImg_Shown(object sender, System.EventArgs e)
		{
			// Applies the stored panel visibility, then redraws every slider and text box from
			// Config.
			setMenu_ShowColorWin(Config.showColorModWin);

			// The float overloads with true write the converted integers into the text boxes. For
			// example, brightness 0.75 shows 128.
			setBrightnessPB(Config.colorModBrightness, true);
			setContrastPB(Config.colorModContrast, true);
			setColorPB(0, Config.colorModR, true);
			setColorPB(1, Config.colorModG, true);
			setColorPB(2, Config.colorModB, true);
		}

		//state is set in form master
		public void SetState(AppState state)
		{
			// Set and Reset are enabled only in FileLoadedAndProcessed. panel3 is enabled in
			// FileLoaded, FileStackPreparing and FileLoadedAndProcessed. Zoom items are disabled
			// in Default, FileLoading and Processing, and Save is disabled in Default and
			// FileLoading. Any other state changes nothing.
			switch (state)
			{
				case AppState.Default:
					{
						//Buttons disablen
						button1.Enabled = false;
						button2.Enabled = false;
						panel3.Enabled = false;

						colorModificationToolStripMenuItem.Enabled = true;
						saveImageToolStripMenuItem.Enabled = false;
						toolStripMenuItem_S0.Enabled = false;
						toolStripMenuItem_S1.Enabled = false;
						toolStripMenuItem_S2.Enabled = false;
						toolStripMenuItem_S3.Enabled = false;
						toolStripMenuItem_S4.Enabled = false;
						toolStripMenuItem_S5.Enabled = false;
						toolStripMenuItem_S6.Enabled = false;
						toolStripMenuItem_S7.Enabled = false;
						toolStripMenuItem_S8.Enabled = false;
						break;
					}
				case AppState.FileLoading:
					{
						button1.Enabled = false;
						button2.Enabled = false;
						panel3.Enabled = false;

						colorModificationToolStripMenuItem.Enabled = true;
						saveImageToolStripMenuItem.Enabled = false;
						toolStripMenuItem_S0.Enabled = false;
						toolStripMenuItem_S1.Enabled = false;
						toolStripMenuItem_S2.Enabled = false;
						toolStripMenuItem_S3.Enabled = false;
						toolStripMenuItem_S4.Enabled = false;
						toolStripMenuItem_S5.Enabled = false;
						toolStripMenuItem_S6.Enabled = false;
						toolStripMenuItem_S7.Enabled = false;
						toolStripMenuItem_S8.Enabled = false;
						break;
					}
				case AppState.FileLoaded:
					{
						button1.Enabled = false;
						button2.Enabled = false;
						panel3.Enabled = true;

						colorModificationToolStripMenuItem.Enabled = true;
						saveImageToolStripMenuItem.Enabled = true;
						toolStripMenuItem_S0.Enabled = true;
						toolStripMenuItem_S1.Enabled = true;
						toolStripMenuItem_S2.Enabled = true;
						toolStripMenuItem_S3.Enabled = true;
						toolStripMenuItem_S4.Enabled = true;
						toolStripMenuItem_S5.Enabled = true;
						toolStripMenuItem_S6.Enabled = true;
						toolStripMenuItem_S7.Enabled = true;
						toolStripMenuItem_S8.Enabled = true;
						break;
					}
				case AppState.FileStackPreparing:
					{
						button1.Enabled = false;
						button2.Enabled = false;
						panel3.Enabled = true;

						colorModificationToolStripMenuItem.Enabled = true;
						saveImageToolStripMenuItem.Enabled = true;
						toolStripMenuItem_S0.Enabled = true;
						toolStripMenuItem_S1.Enabled = true;
						toolStripMenuItem_S2.Enabled = true;
						toolStripMenuItem_S3.Enabled = true;
						toolStripMenuItem_S4.Enabled = true;
						toolStripMenuItem_S5.Enabled = true;
						toolStripMenuItem_S6.Enabled = true;
						toolStripMenuItem_S7.Enabled = true;
						toolStripMenuItem_S8.Enabled = true;
						break;
					}
				case AppState.FileLoadedAndProcessed:
					{
						button1.Enabled = true;
						button2.Enabled = true;
						panel3.Enabled = true;

						colorModificationToolStripMenuItem.Enabled = true;
						saveImageToolStripMenuItem.Enabled = true;
						toolStripMenuItem_S0.Enabled = true;
						toolStripMenuItem_S1.Enabled = true;
						toolStripMenuItem_S2.Enabled = true;
						toolStripMenuItem_S3.Enabled = true;
						toolStripMenuItem_S4.Enabled = true;
						toolStripMenuItem_S5.Enabled = true;
						toolStripMenuItem_S6.Enabled = true;
						toolStripMenuItem_S7.Enabled = true;
						toolStripMenuItem_S8.Enabled = true;
						break;
					}
				case AppState.Processing:
					{
						button1.Enabled = false;
						button2.Enabled = false;
						panel3.Enabled = false;

						colorModificationToolStripMenuItem.Enabled = true;
						saveImageToolStripMenuItem.Enabled = true;
						toolStripMenuItem_S0.Enabled = false;
						toolStripMenuItem_S1.Enabled = false;
						toolStripMenuItem_S2.Enabled = false;
						toolStripMenuItem_S3.Enabled = false;
						toolStripMenuItem_S4.Enabled = false;
						toolStripMenuItem_S5.Enabled = false;
						toolStripMenuItem_S6.Enabled = false;
						toolStripMenuItem_S7.Enabled = false;
						toolStripMenuItem_S8.Enabled = false;
						break;
					}
			}
		}


		#region Color Modification

		void colorModificationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Toggles the current setting.
			setMenu_ShowColorWin(!Config.showColorModWin);
		}

		void setMenu_ShowColorWin(bool show)
		{
			Config.showColorModWin = show;
			colorModificationToolStripMenuItem.Checked = Config.showColorModWin;
			// panel1 fills whatever space the docked panel3 leaves. Showing or hiding panel3
			// therefore changes panel1's size, which FormResize then handles.
			if (Config.showColorModWin)
				panel3.Show();
			else
				panel3.Hide();
			FormResize();
		}

		void timer1_Tick(object sender, EventArgs e)
		{
			// The timer is enabled from construction, so polling starts at once. Early ticks are
			// harmless because RenderImage returns until the GL setup is complete. The flag is
			// cleared after each attempt.
			if (ImageChanged)
			{
				RenderImage();
				ImageChanged = false;
			}	
		}

		void button1_Click(object sender, EventArgs e)
		{
			// Does nothing when every value is still neutral.
			if (Config.colorModBrightness != 0.5f ||
					Config.colorModContrast != 0.5f ||
					Config.colorModR != 0.5f ||
					Config.colorModG != 0.5f ||
					Config.colorModB != 0.5f)
			{
				// Bakes the adjustments into CurrentFBO and into the master's uncompressed pixel
				// buffer.
				SetPostProcessingToFBO();

				// Neutral values are restored after baking. Otherwise RenderImage would apply the
				// shader a second time on top of the baked image.
				Config.colorModBrightness = 0.5f;
				Config.colorModContrast = 0.5f;
				Config.colorModR = 0.5f;
				Config.colorModG = 0.5f;
				Config.colorModB = 0.5f;

				setBrightnessPB(Config.colorModBrightness, true);
				setContrastPB(Config.colorModContrast, true);
				setColorPB(0, Config.colorModR, true);
				setColorPB(1, Config.colorModG, true);
				setColorPB(2, Config.colorModB, true);
				
				// Then the master form's loadImageToEngineColMod, viewClustering (only when
				// clusterView is true), updatePreviewImage and saveToUndo run in that order.
				_formMaster.loadImageToEngineColMod();

				//Update Clustering Images if neccessary
				if (_formMaster.clusterView == true)
					_formMaster.viewClustering(false);

				//Update Preview Image
				_formMaster.updatePreviewImage(_formMaster.clusterView, true, ref ParticleEngine2.ps1);					

				_formMaster.saveToUndo();
				Application.DoEvents();
			}
		}

		void button2_Click(object sender, EventArgs e)
		{
			// Only resets the values and requests a redraw. Adjustments already baked by Set stay
			// in the FBO.
			Config.colorModBrightness = 0.5f;
			Config.colorModContrast = 0.5f;
			Config.colorModR = 0.5f;
			Config.colorModG = 0.5f;
			Config.colorModB = 0.5f;

			setBrightnessPB(Config.colorModBrightness, true);
			setContrastPB(Config.colorModContrast, true);
			setColorPB(0, Config.colorModR, true);
			setColorPB(1, Config.colorModG, true);
			setColorPB(2, Config.colorModB, true);

			ImageChanged = true;
		}

		void pictureBox4_MouseDown(object sender, MouseEventArgs e)
		{
			// Mouse x is divided by the box width minus 3. With width 98, a click at x=47 gives
			// 0.495 and at x=95 gives 1.0. Config keeps the raw value, even above 1 or below 0;
			// only the marker and the text are clamped.
			setBrightnessPB((float)e.X / (float)(pictureBox4.Width - 3), true);
			ImageChanged = true;
		}

		void pictureBox4_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Tracks drags only while the left button is held.
				setBrightnessPB((float)e.X / (float)(pictureBox4.Width - 3), true);
				ImageChanged = true;
			}
		}

		void setBrightnessPB(float value, bool setTextBox)
		{
			Config.colorModBrightness = value;
			setPictureBox(ref pictureBox4, value, 3);
			// Converts a 0 to 1 value to the displayed integer. For example, 0.75 gives
			// (0.25*512)=128, and 1.0 gives 256, which is clamped to 255.
			int i = (int)((value - 0.5f) * 512);
			i = PtMath.Clamp(i, -255, 255);
			if (setTextBox)
				textBox_brightness.Text = i.ToString();
		}

		void setBrightnessPB(int value, bool setTextBox)
		{
			// Maps the integer -255..255 to 0..1. For example, 128 gives 128/255*0.5+0.5, about
			// 0.751.
			Config.colorModBrightness = (float)value / 255f * 0.5f + 0.5f;
			float f = (float)(value + 255) / 512f;
			setPictureBox(ref pictureBox4, f, 3);
			if (setTextBox)
				textBox_brightness.Text = value.ToString();
		}

		void setContrastPB(float value, bool setTextBox)
		{
			Config.colorModContrast = value;
			setPictureBox(ref pictureBox2, value, 3);
			// For example, 0.75 gives 50, and any value at or beyond 1.0 is clamped to 100.
			int i = (int)((value - 0.5f) * 200);
			i = PtMath.Clamp(i, -100, 100);
			if (setTextBox)
				textBox_contrast.Text = i.ToString();
		}

		void setContrastPB(int value, bool setTextBox)
		{
			// Inverse of the float overload. For example, 50 gives 150/200=0.75.
			float f = (float)(value + 100) / 200f;
			Config.colorModContrast = f;
			setPictureBox(ref pictureBox2, f, 3);
			if (setTextBox)
				textBox_contrast.Text = value.ToString();
		}

		/// <summary>
		/// Redraws a slider image: a horizontal gradient plus a 3-pixel white marker framed by
		/// black lines. col 0, 1, 2 and 3 select red, green, blue and grey; any other col leaves
		/// the gradient black.
		/// </summary>
		void setPictureBox(ref PictureBox pb, float value, int col)
		{
			Bitmap pic = new System.Drawing.Bitmap(pb.Width, pb.Height);
			Graphics g = Graphics.FromImage(pic);
			Pen p = new Pen(Color.Black);
			int res;
			float v = value;

			if (v > 1.0f) v = 1.0f;
			if (v < 0.0f) v = 0.0f;

			for (int x = 0; x < pic.Width; x++)
			{
				// Gradient level at column x. For example, at width 98, x=49 gives 127.
				res = (int)((float)x * 255f / (float)pic.Width);
				switch (col)
				{
					case 0:
						p.Color = Color.FromArgb(res, 0, 0);
						break;
					case 1:
						p.Color = Color.FromArgb(0, res, 0);
						break;
					case 2:
						p.Color = Color.FromArgb(0, 0, res);
						break;
					case 3:
						p.Color = Color.FromArgb(res, res, res);
						break;
				}
				g.DrawLine(p, x, 0, x, pic.Height);
			}

			SolidBrush sb = new SolidBrush(Color.White);
			// Marker left edge at v*(width-5). For width 98 and v=0.5 that is 46, so white covers
			// columns 46 to 48 and the black lines are at 45 and 49.
			g.FillRectangle(sb, new Rectangle((int)(v * ((float)pic.Width - 5)), 0, 3, pic.Height));

			p.Color = Color.Black;
			g.DrawLine(p, (int)(v * ((float)pic.Width - 5)) - 1, 0, (int)(v * ((float)pic.Width - 5)) - 1, pic.Height - 1);
			g.DrawLine(p, (int)(v * ((float)pic.Width - 5)) + 3, 0, (int)(v * ((float)pic.Width - 5)) + 3, pic.Height - 1);
			
			sb.Dispose();
			p.Dispose();
			g.Dispose();
			// The old image is disposed before it is replaced, so repeated drags do not keep
			// piling up bitmaps.
			if (pb.Image != null) pb.Image.Dispose();
			pb.Image = pic;
		}

		void pictureBox2_MouseDown(object sender, MouseEventArgs e)
		{
			// Contrast box mapping, the same as pictureBox4_MouseDown for brightness.
			setContrastPB((float)e.X / (float)(pictureBox2.Width - 3), true);
			ImageChanged = true;
		}

		void pictureBox2_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				setContrastPB((float)e.X / (float)(pictureBox2.Width - 3), true);
				ImageChanged = true;
			}
		}

		/// <summary>
		/// choice 0, 1 and 2 select R, G and B, each with the same mapping as brightness. Any other
		/// choice changes nothing.
		/// </summary>
		void setColorPB(int choice, float value, bool setTextBox)
		{
			int i;
			switch (choice)
			{
				case 0:
					Config.colorModR = value;
					setPictureBox(ref pictureBox_R, value, 0);
					i = (int)((value - 0.5f) * 512);
					i = PtMath.Clamp(i, -255, 255);
					if (setTextBox)
						textBox_R.Text = i.ToString();
					break;
				case 1:
					Config.colorModG = value;
					setPictureBox(ref pictureBox_G, value, 1);
					i = (int)((value - 0.5f) * 512);
					i = PtMath.Clamp(i, -255, 255);
					if (setTextBox)
						textBox_G.Text = i.ToString();
					break;
				case 2:
					Config.colorModB = value;
					setPictureBox(ref pictureBox_B, value, 2);
					i = (int)((value - 0.5f) * 512);
					i = PtMath.Clamp(i, -255, 255);
					if (setTextBox)
						textBox_B.Text = i.ToString();
					break;
			}
		}

		void setColorPB(int choice, int value, bool setTextBox)
		{
			float f;
			switch (choice)
			{
				case 0:
					// Maps -255..255 onto 0..1 by (value+255)/512. For example, -255 gives 0, 0
					// gives 0.498 and 255 gives 0.996.
					f = (float)(value + 255) / 512f;
					Config.colorModR = f;
					setPictureBox(ref pictureBox_R, f, 0);
					if (setTextBox)
						textBox_R.Text = value.ToString();
					break;
				case 1:
					f = (float)(value + 255) / 512f;
					Config.colorModG = f;
					setPictureBox(ref pictureBox_G, f, 1);
					if (setTextBox)
						textBox_G.Text = value.ToString();
					break;
				case 2:
					f = (float)(value + 255) / 512f;
					Config.colorModB = f;
					setPictureBox(ref pictureBox_B, f, 2);
					if (setTextBox)
						textBox_B.Text = value.ToString();
					break;
			}
		}

		void pictureBox_R_MouseDown(object sender, MouseEventArgs e)
		{
			// The red box is 86 pixels wide, so the divisor is 83 and x=83 gives 1.0.
			setColorPB(0, (float)e.X / (float)(pictureBox_R.Width - 3), true);
			ImageChanged = true;
		}

		void pictureBox_R_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				setColorPB(0, (float)e.X / (float)(pictureBox_R.Width - 3), true);
				ImageChanged = true;
			}
		}

		void pictureBox_G_MouseDown(object sender, MouseEventArgs e)
		{
			setColorPB(1, (float)e.X / (float)(pictureBox_G.Width - 3), true);
			ImageChanged = true;
		}

		void pictureBox_G_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				setColorPB(1, (float)e.X / (float)(pictureBox_G.Width - 3), true);
				ImageChanged = true;
			}
		}

		void pictureBox_B_MouseDown(object sender, MouseEventArgs e)
		{
			setColorPB(2, (float)e.X / (float)(pictureBox_B.Width - 3), true);
			ImageChanged = true;
		}

		void pictureBox_B_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				setColorPB(2, (float)e.X / (float)(pictureBox_B.Width - 3), true);
				ImageChanged = true;
			}
		}

		void textBox_brightness_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// ToInt32 throws on an empty box, a lone "-" or misplaced minus signs. The catch
				// then leaves the previous values untouched.
				int a = System.Convert.ToInt32(textBox_brightness.Text);
				a = PtMath.Clamp(a, -255, 255);
				// false keeps the user's text while typing. For example, 300 stays visible but 255
				// is applied.
				setBrightnessPB(a, false);
				ImageChanged = true;
			}
			catch { }
		}

		void textBox_contrast_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				int a = System.Convert.ToInt32(textBox_contrast.Text);
				// Same parse, clamp and apply steps as the brightness box, within ±100.
				a = PtMath.Clamp(a, -100, 100);
				setContrastPB(a, false);
				ImageChanged = true;
			}
			catch { }
		}

		void textBox_R_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// Same parse, clamp and apply steps for red; green and blue below differ only in
				// box and channel.
				int a = System.Convert.ToInt32(textBox_R.Text);
				a = PtMath.Clamp(a, -255, 255);
				setColorPB(0, a, false);
				ImageChanged = true;
			}
			catch { }
		}

		void textBox_G_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				int a = System.Convert.ToInt32(textBox_G.Text);
				a = PtMath.Clamp(a, -255, 255);
				setColorPB(1, a, false);
				ImageChanged = true;
			}
			catch { }
		}

		void textBox_B_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				int a = System.Convert.ToInt32(textBox_B.Text);
				a = PtMath.Clamp(a, -255, 255);
				setColorPB(2, a, false);
				ImageChanged = true;
			}
			catch { }
		}

		void inputHandler(object sender, KeyPressEventArgs e)
		{
			// Lets through digits, '-', backspace (8) and enter (13) and swallows all other typed
			// characters. A '-' is accepted anywhere, and bad placements are left to the KeyUp
			// catch.
			if (!Char.IsDigit(e.KeyChar) && e.KeyChar != '-' && e.KeyChar != 8 && e.KeyChar != 13)
				e.Handled = true;
		}

		#endregion
	}
}
