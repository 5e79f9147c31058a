/*
 * Edits the window colors held in static Config fields and picks the two color text files. Each
 * color channel is a gradient bar drawn in a PictureBox. A press or a left-button drag turns the
 * cursor x into a 0..1 value, and a per-group setter hands it to setPictureBox to redraw the bar
 * and stores the clamped value in Config. On load the form copies the current Config values into
 * every bar, fills the path boxes, and moves itself to stored coordinates kept on screen. Closing
 * becomes hiding unless canClose is set. The file buttons reload colors through ColorEntries or
 * the master form's load window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Powertek;
using Powertek.Debug;
using Powertek.OpenGl;
using Tao.OpenGl;
using System.IO;

namespace CClouds
{
    /// <summary>
    /// This is the window which is used to modify the colors.
    /// </summary>
    public class FormToolWin1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Container that Dispose releases when it is non-null; InitializeComponent in this file
        /// never assigns it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBox1;
        private Label label6;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label label2;
        private PictureBox pictureBox_BGB;
        private PictureBox pictureBox_BGG;
        private Label label1;
        private PictureBox pictureBox_BGR;
        private GroupBox groupBox3;
        private Label label_borderB;
        private Label label_borderG;
        private Label label12;
        private Label label13;
        private Label label14;
        private PictureBox pictureBox_BorderB;
        private PictureBox pictureBox_BorderG;
        private Label label_borderR;
        private PictureBox pictureBox_BorderR;
        private GroupBox groupBox4;
        private Label label_gridB;
        private Label label_gridG;
        private Label label18;
        private Label label19;
        private Label label20;
        private PictureBox pictureBox_GridB;
        private PictureBox pictureBox_GridG;
        private Label label_gridR;
        private PictureBox pictureBox_GridR;
        private GroupBox groupBox5;
        private Label label_subGridB;
        private Label label_subGridG;
        private Label label15;
        private Label label16;
        private Label label17;
        private PictureBox pictureBox_subGridB;
        private PictureBox pictureBox_subGridG;
        private Label label_subGridR;
        private PictureBox pictureBox_subGridR;
        private Label label_subGridA;
        private Label label8;
        private PictureBox pictureBox_subGridA;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private GroupBox groupBox2;
        private TabPage tabPage2;
        private GroupBox groupBox6;
        private Button button_SelectCLF;
        private TextBox textBox_CLF;
        private Button button_SelectCSF;
        private TextBox textBox_CSF;
        private OpenFileDialog openFileDialog1;
        private Button button_edit;
        private Button button_ReloadCLF;
        private Button button_reloadCSF;

        /// <summary>
        /// Owning master form, passed to the constructor. It is used to uncheck the tool menu on
        /// hide, to open the color editor and to reach loadWin for reloading custom colors.
        /// </summary>
        private FormMaster fFormMaster;
        /// <summary>
        /// While false, FormClosing cancels the close and hides the window, so the owner must set
        /// it to true before the form can really close.
        /// </summary>
        public bool canClose;

        /// <summary>
        /// The controls must exist before any handler can run, so InitializeComponent comes first;
        /// the master reference is stored afterwards, ready for the button and closing handlers.
        /// </summary>
        public FormToolWin1(FormMaster master)
        {
            //
            // Required for designer support
            //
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
        /// <summary>
        /// Builds two tabs. One holds the color file paths with Select File, Reload and Editor
        /// buttons. The other holds four groups of 77x14 channel bars, each with a value label.
        /// Every bar gets MouseDown and MouseMove handlers; pictureBox2/3/4 handlers serve the
        /// background R/G/B bars.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormToolWin1));
            this.groupBox1 = new GroupBox();
            this.label6 = new Label();
            this.label5 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.label2 = new Label();
            this.pictureBox_BGB = new PictureBox();
            this.pictureBox_BGG = new PictureBox();
            this.label1 = new Label();
            this.pictureBox_BGR = new PictureBox();
            this.groupBox3 = new GroupBox();
            this.label_borderB = new Label();
            this.label_borderG = new Label();
            this.label12 = new Label();
            this.label13 = new Label();
            this.label14 = new Label();
            this.pictureBox_BorderB = new PictureBox();
            this.pictureBox_BorderG = new PictureBox();
            this.label_borderR = new Label();
            this.pictureBox_BorderR = new PictureBox();
            this.groupBox4 = new GroupBox();
            this.label_gridB = new Label();
            this.label_gridG = new Label();
            this.label18 = new Label();
            this.label19 = new Label();
            this.label20 = new Label();
            this.pictureBox_GridB = new PictureBox();
            this.pictureBox_GridG = new PictureBox();
            this.label_gridR = new Label();
            this.pictureBox_GridR = new PictureBox();
            this.groupBox5 = new GroupBox();
            this.label_subGridA = new Label();
            this.label8 = new Label();
            this.pictureBox_subGridA = new PictureBox();
            this.label_subGridB = new Label();
            this.label_subGridG = new Label();
            this.label15 = new Label();
            this.label16 = new Label();
            this.label17 = new Label();
            this.pictureBox_subGridB = new PictureBox();
            this.pictureBox_subGridG = new PictureBox();
            this.label_subGridR = new Label();
            this.pictureBox_subGridR = new PictureBox();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.button_edit = new Button();
            this.groupBox6 = new GroupBox();
            this.button_ReloadCLF = new Button();
            this.button_SelectCLF = new Button();
            this.textBox_CLF = new TextBox();
            this.groupBox2 = new GroupBox();
            this.button_reloadCSF = new Button();
            this.button_SelectCSF = new Button();
            this.textBox_CSF = new TextBox();
            this.tabPage2 = new TabPage();
            this.openFileDialog1 = new OpenFileDialog();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BGB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BGG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BGR)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BorderB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BorderG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BorderR)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_GridB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_GridG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_GridR)).BeginInit();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_subGridA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_subGridB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_subGridG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_subGridR)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.pictureBox_BGB);
            this.groupBox1.Controls.Add(this.pictureBox_BGG);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.pictureBox_BGR);
            this.groupBox1.Location = new Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(146, 92);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Background Color";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(110, 60);
            this.label6.Name = "label6";
            this.label6.Size = new Size(28, 13);
            this.label6.TabIndex = 8;
            this.label6.Text = "0.00";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(110, 41);
            this.label5.Name = "label5";
            this.label5.Size = new Size(28, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "0.00";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(6, 61);
            this.label4.Name = "label4";
            this.label4.Size = new Size(14, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "B";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 41);
            this.label3.Name = "label3";
            this.label3.Size = new Size(15, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "G";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 20);
            this.label2.Name = "label2";
            this.label2.Size = new Size(15, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "R";
            // 
            // pictureBox_BGB
            // 
            this.pictureBox_BGB.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_BGB.Location = new Point(27, 60);
            this.pictureBox_BGB.Name = "pictureBox_BGB";
            this.pictureBox_BGB.Size = new Size(77, 14);
            this.pictureBox_BGB.TabIndex = 3;
            this.pictureBox_BGB.TabStop = false;
            this.pictureBox_BGB.MouseDown += new MouseEventHandler(this.pictureBox4_MouseDown);
            this.pictureBox_BGB.MouseMove += new MouseEventHandler(this.pictureBox4_MouseMove);
            // 
            // pictureBox_BGG
            // 
            this.pictureBox_BGG.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_BGG.Location = new Point(27, 40);
            this.pictureBox_BGG.Name = "pictureBox_BGG";
            this.pictureBox_BGG.Size = new Size(77, 14);
            this.pictureBox_BGG.TabIndex = 2;
            this.pictureBox_BGG.TabStop = false;
            this.pictureBox_BGG.MouseDown += new MouseEventHandler(this.pictureBox3_MouseDown);
            this.pictureBox_BGG.MouseMove += new MouseEventHandler(this.pictureBox3_MouseMove);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(110, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(28, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "0.00";
            // 
            // pictureBox_BGR
            // 
            this.pictureBox_BGR.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_BGR.Location = new Point(27, 20);
            this.pictureBox_BGR.Name = "pictureBox_BGR";
            this.pictureBox_BGR.Size = new Size(77, 14);
            this.pictureBox_BGR.TabIndex = 0;
            this.pictureBox_BGR.TabStop = false;
            this.pictureBox_BGR.MouseDown += new MouseEventHandler(this.pictureBox2_MouseDown);
            this.pictureBox_BGR.MouseMove += new MouseEventHandler(this.pictureBox2_MouseMove);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label_borderB);
            this.groupBox3.Controls.Add(this.label_borderG);
            this.groupBox3.Controls.Add(this.label12);
            this.groupBox3.Controls.Add(this.label13);
            this.groupBox3.Controls.Add(this.label14);
            this.groupBox3.Controls.Add(this.pictureBox_BorderB);
            this.groupBox3.Controls.Add(this.pictureBox_BorderG);
            this.groupBox3.Controls.Add(this.label_borderR);
            this.groupBox3.Controls.Add(this.pictureBox_BorderR);
            this.groupBox3.Location = new Point(158, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(146, 92);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Border Color";
            // 
            // label_borderB
            // 
            this.label_borderB.AutoSize = true;
            this.label_borderB.Location = new Point(110, 60);
            this.label_borderB.Name = "label_borderB";
            this.label_borderB.Size = new Size(28, 13);
            this.label_borderB.TabIndex = 8;
            this.label_borderB.Text = "0.00";
            // 
            // label_borderG
            // 
            this.label_borderG.AutoSize = true;
            this.label_borderG.Location = new Point(110, 41);
            this.label_borderG.Name = "label_borderG";
            this.label_borderG.Size = new Size(28, 13);
            this.label_borderG.TabIndex = 7;
            this.label_borderG.Text = "0.00";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(6, 61);
            this.label12.Name = "label12";
            this.label12.Size = new Size(14, 13);
            this.label12.TabIndex = 6;
            this.label12.Text = "B";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(6, 41);
            this.label13.Name = "label13";
            this.label13.Size = new Size(15, 13);
            this.label13.TabIndex = 5;
            this.label13.Text = "G";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(6, 20);
            this.label14.Name = "label14";
            this.label14.Size = new Size(15, 13);
            this.label14.TabIndex = 4;
            this.label14.Text = "R";
            // 
            // pictureBox_BorderB
            // 
            this.pictureBox_BorderB.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_BorderB.Location = new Point(27, 60);
            this.pictureBox_BorderB.Name = "pictureBox_BorderB";
            this.pictureBox_BorderB.Size = new Size(77, 14);
            this.pictureBox_BorderB.TabIndex = 3;
            this.pictureBox_BorderB.TabStop = false;
            this.pictureBox_BorderB.MouseDown += new MouseEventHandler(this.pictureBox_BorderB_MouseDown);
            this.pictureBox_BorderB.MouseMove += new MouseEventHandler(this.pictureBox_BorderB_MouseMove);
            // 
            // pictureBox_BorderG
            // 
            this.pictureBox_BorderG.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_BorderG.Location = new Point(27, 40);
            this.pictureBox_BorderG.Name = "pictureBox_BorderG";
            this.pictureBox_BorderG.Size = new Size(77, 14);
            this.pictureBox_BorderG.TabIndex = 2;
            this.pictureBox_BorderG.TabStop = false;
            this.pictureBox_BorderG.MouseDown += new MouseEventHandler(this.pictureBox_BorderG_MouseDown);
            this.pictureBox_BorderG.MouseMove += new MouseEventHandler(this.pictureBox_BorderG_MouseMove);
            // 
            // label_borderR
            // 
            this.label_borderR.AutoSize = true;
            this.label_borderR.Location = new Point(110, 20);
            this.label_borderR.Name = "label_borderR";
            this.label_borderR.Size = new Size(28, 13);
            this.label_borderR.TabIndex = 1;
            this.label_borderR.Text = "0.00";
            // 
            // pictureBox_BorderR
            // 
            this.pictureBox_BorderR.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_BorderR.Location = new Point(27, 20);
            this.pictureBox_BorderR.Name = "pictureBox_BorderR";
            this.pictureBox_BorderR.Size = new Size(77, 14);
            this.pictureBox_BorderR.TabIndex = 0;
            this.pictureBox_BorderR.TabStop = false;
            this.pictureBox_BorderR.MouseDown += new MouseEventHandler(this.pictureBox_BorderR_MouseDown);
            this.pictureBox_BorderR.MouseMove += new MouseEventHandler(this.pictureBox_BorderR_MouseMove);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label_gridB);
            this.groupBox4.Controls.Add(this.label_gridG);
            this.groupBox4.Controls.Add(this.label18);
            this.groupBox4.Controls.Add(this.label19);
            this.groupBox4.Controls.Add(this.label20);
            this.groupBox4.Controls.Add(this.pictureBox_GridB);
            this.groupBox4.Controls.Add(this.pictureBox_GridG);
            this.groupBox4.Controls.Add(this.label_gridR);
            this.groupBox4.Controls.Add(this.pictureBox_GridR);
            this.groupBox4.Location = new Point(158, 106);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(146, 113);
            this.groupBox4.TabIndex = 6;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Grid Color";
            // 
            // label_gridB
            // 
            this.label_gridB.AutoSize = true;
            this.label_gridB.Location = new Point(110, 60);
            this.label_gridB.Name = "label_gridB";
            this.label_gridB.Size = new Size(28, 13);
            this.label_gridB.TabIndex = 8;
            this.label_gridB.Text = "0.00";
            // 
            // label_gridG
            // 
            this.label_gridG.AutoSize = true;
            this.label_gridG.Location = new Point(110, 41);
            this.label_gridG.Name = "label_gridG";
            this.label_gridG.Size = new Size(28, 13);
            this.label_gridG.TabIndex = 7;
            this.label_gridG.Text = "0.00";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new Point(6, 61);
            this.label18.Name = "label18";
            this.label18.Size = new Size(14, 13);
            this.label18.TabIndex = 6;
            this.label18.Text = "B";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new Point(6, 41);
            this.label19.Name = "label19";
            this.label19.Size = new Size(15, 13);
            this.label19.TabIndex = 5;
            this.label19.Text = "G";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new Point(6, 20);
            this.label20.Name = "label20";
            this.label20.Size = new Size(15, 13);
            this.label20.TabIndex = 4;
            this.label20.Text = "R";
            // 
            // pictureBox_GridB
            // 
            this.pictureBox_GridB.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_GridB.Location = new Point(27, 60);
            this.pictureBox_GridB.Name = "pictureBox_GridB";
            this.pictureBox_GridB.Size = new Size(77, 14);
            this.pictureBox_GridB.TabIndex = 3;
            this.pictureBox_GridB.TabStop = false;
            this.pictureBox_GridB.MouseDown += new MouseEventHandler(this.pictureBox_GridB_MouseDown);
            this.pictureBox_GridB.MouseMove += new MouseEventHandler(this.pictureBox_GridB_MouseMove);
            // 
            // pictureBox_GridG
            // 
            this.pictureBox_GridG.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_GridG.Location = new Point(27, 40);
            this.pictureBox_GridG.Name = "pictureBox_GridG";
            this.pictureBox_GridG.Size = new Size(77, 14);
            this.pictureBox_GridG.TabIndex = 2;
            this.pictureBox_GridG.TabStop = false;
            this.pictureBox_GridG.MouseDown += new MouseEventHandler(this.pictureBox_GridG_MouseDown);
            this.pictureBox_GridG.MouseMove += new MouseEventHandler(this.pictureBox_GridG_MouseMove);
            // 
            // label_gridR
            // 
            this.label_gridR.AutoSize = true;
            this.label_gridR.Location = new Point(110, 20);
            this.label_gridR.Name = "label_gridR";
            this.label_gridR.Size = new Size(28, 13);
            this.label_gridR.TabIndex = 1;
            this.label_gridR.Text = "0.00";
            // 
            // pictureBox_GridR
            // 
            this.pictureBox_GridR.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_GridR.Location = new Point(27, 20);
            this.pictureBox_GridR.Name = "pictureBox_GridR";
            this.pictureBox_GridR.Size = new Size(77, 14);
            this.pictureBox_GridR.TabIndex = 0;
            this.pictureBox_GridR.TabStop = false;
            this.pictureBox_GridR.MouseDown += new MouseEventHandler(this.pictureBox_GridR_MouseDown);
            this.pictureBox_GridR.MouseMove += new MouseEventHandler(this.pictureBox_GridR_MouseMove);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label_subGridA);
            this.groupBox5.Controls.Add(this.label8);
            this.groupBox5.Controls.Add(this.pictureBox_subGridA);
            this.groupBox5.Controls.Add(this.label_subGridB);
            this.groupBox5.Controls.Add(this.label_subGridG);
            this.groupBox5.Controls.Add(this.label15);
            this.groupBox5.Controls.Add(this.label16);
            this.groupBox5.Controls.Add(this.label17);
            this.groupBox5.Controls.Add(this.pictureBox_subGridB);
            this.groupBox5.Controls.Add(this.pictureBox_subGridG);
            this.groupBox5.Controls.Add(this.label_subGridR);
            this.groupBox5.Controls.Add(this.pictureBox_subGridR);
            this.groupBox5.Location = new Point(6, 104);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new Size(146, 115);
            this.groupBox5.TabIndex = 7;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Border Plane Color";
            // 
            // label_subGridA
            // 
            this.label_subGridA.AutoSize = true;
            this.label_subGridA.Location = new Point(110, 80);
            this.label_subGridA.Name = "label_subGridA";
            this.label_subGridA.Size = new Size(28, 13);
            this.label_subGridA.TabIndex = 11;
            this.label_subGridA.Text = "0.00";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(6, 81);
            this.label8.Name = "label8";
            this.label8.Size = new Size(14, 13);
            this.label8.TabIndex = 10;
            this.label8.Text = "A";
            // 
            // pictureBox_subGridA
            // 
            this.pictureBox_subGridA.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_subGridA.Location = new Point(27, 80);
            this.pictureBox_subGridA.Name = "pictureBox_subGridA";
            this.pictureBox_subGridA.Size = new Size(77, 14);
            this.pictureBox_subGridA.TabIndex = 9;
            this.pictureBox_subGridA.TabStop = false;
            this.pictureBox_subGridA.MouseDown += new MouseEventHandler(this.pictureBox_subGridA_MouseDown);
            this.pictureBox_subGridA.MouseMove += new MouseEventHandler(this.pictureBox_subGridA_MouseMove);
            // 
            // label_subGridB
            // 
            this.label_subGridB.AutoSize = true;
            this.label_subGridB.Location = new Point(110, 60);
            this.label_subGridB.Name = "label_subGridB";
            this.label_subGridB.Size = new Size(28, 13);
            this.label_subGridB.TabIndex = 8;
            this.label_subGridB.Text = "0.00";
            // 
            // label_subGridG
            // 
            this.label_subGridG.AutoSize = true;
            this.label_subGridG.Location = new Point(110, 41);
            this.label_subGridG.Name = "label_subGridG";
            this.label_subGridG.Size = new Size(28, 13);
            this.label_subGridG.TabIndex = 7;
            this.label_subGridG.Text = "0.00";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new Point(6, 61);
            this.label15.Name = "label15";
            this.label15.Size = new Size(14, 13);
            this.label15.TabIndex = 6;
            this.label15.Text = "B";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new Point(6, 41);
            this.label16.Name = "label16";
            this.label16.Size = new Size(15, 13);
            this.label16.TabIndex = 5;
            this.label16.Text = "G";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new Point(6, 20);
            this.label17.Name = "label17";
            this.label17.Size = new Size(15, 13);
            this.label17.TabIndex = 4;
            this.label17.Text = "R";
            // 
            // pictureBox_subGridB
            // 
            this.pictureBox_subGridB.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_subGridB.Location = new Point(27, 60);
            this.pictureBox_subGridB.Name = "pictureBox_subGridB";
            this.pictureBox_subGridB.Size = new Size(77, 14);
            this.pictureBox_subGridB.TabIndex = 3;
            this.pictureBox_subGridB.TabStop = false;
            this.pictureBox_subGridB.MouseDown += new MouseEventHandler(this.pictureBox_subGridB_MouseDown);
            this.pictureBox_subGridB.MouseMove += new MouseEventHandler(this.pictureBox_subGridB_MouseMove);
            // 
            // pictureBox_subGridG
            // 
            this.pictureBox_subGridG.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_subGridG.Location = new Point(27, 40);
            this.pictureBox_subGridG.Name = "pictureBox_subGridG";
            this.pictureBox_subGridG.Size = new Size(77, 14);
            this.pictureBox_subGridG.TabIndex = 2;
            this.pictureBox_subGridG.TabStop = false;
            this.pictureBox_subGridG.MouseDown += new MouseEventHandler(this.pictureBox_subGridG_MouseDown);
            this.pictureBox_subGridG.MouseMove += new MouseEventHandler(this.pictureBox_subGridG_MouseMove);
            // 
            // label_subGridR
            // 
            this.label_subGridR.AutoSize = true;
            this.label_subGridR.Location = new Point(110, 20);
            this.label_subGridR.Name = "label_subGridR";
            this.label_subGridR.Size = new Size(28, 13);
            this.label_subGridR.TabIndex = 1;
            this.label_subGridR.Text = "0.00";
            // 
            // pictureBox_subGridR
            // 
            this.pictureBox_subGridR.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_subGridR.Location = new Point(27, 20);
            this.pictureBox_subGridR.Name = "pictureBox_subGridR";
            this.pictureBox_subGridR.Size = new Size(77, 14);
            this.pictureBox_subGridR.TabIndex = 0;
            this.pictureBox_subGridR.TabStop = false;
            this.pictureBox_subGridR.MouseDown += new MouseEventHandler(this.pictureBox_subGridR_MouseDown);
            this.pictureBox_subGridR.MouseMove += new MouseEventHandler(this.pictureBox_subGridR_MouseMove);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new Point(8, 11);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(319, 257);
            this.tabControl1.TabIndex = 8;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.button_edit);
            this.tabPage1.Controls.Add(this.groupBox6);
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(311, 231);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Color Files";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // button_edit
            // 
            this.button_edit.Location = new Point(122, 193);
            this.button_edit.Name = "button_edit";
            this.button_edit.Size = new Size(75, 23);
            this.button_edit.TabIndex = 3;
            this.button_edit.Text = "Editor";
            this.button_edit.UseVisualStyleBackColor = true;
            this.button_edit.Click += new EventHandler(this.button_edit_Click);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.button_ReloadCLF);
            this.groupBox6.Controls.Add(this.button_SelectCLF);
            this.groupBox6.Controls.Add(this.textBox_CLF);
            this.groupBox6.Location = new Point(6, 6);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new Size(299, 83);
            this.groupBox6.TabIndex = 1;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Color Preview File (Load Win)";
            // 
            // button_ReloadCLF
            // 
            this.button_ReloadCLF.Location = new Point(131, 45);
            this.button_ReloadCLF.Name = "button_ReloadCLF";
            this.button_ReloadCLF.Size = new Size(75, 23);
            this.button_ReloadCLF.TabIndex = 2;
            this.button_ReloadCLF.Text = "Reload";
            this.button_ReloadCLF.UseVisualStyleBackColor = true;
            this.button_ReloadCLF.Click += new EventHandler(this.button_ReloadCLF_Click);
            // 
            // button_SelectCLF
            // 
            this.button_SelectCLF.Location = new Point(212, 45);
            this.button_SelectCLF.Name = "button_SelectCLF";
            this.button_SelectCLF.Size = new Size(75, 23);
            this.button_SelectCLF.TabIndex = 1;
            this.button_SelectCLF.Text = "Select File";
            this.button_SelectCLF.UseVisualStyleBackColor = true;
            this.button_SelectCLF.Click += new EventHandler(this.button_SelectCLF_Click);
            // 
            // textBox_CLF
            // 
            this.textBox_CLF.Location = new Point(13, 19);
            this.textBox_CLF.Name = "textBox_CLF";
            this.textBox_CLF.Size = new Size(274, 20);
            this.textBox_CLF.TabIndex = 0;
            this.textBox_CLF.TextChanged += new EventHandler(this.textBox_CLF_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.button_reloadCSF);
            this.groupBox2.Controls.Add(this.button_SelectCSF);
            this.groupBox2.Controls.Add(this.textBox_CSF);
            this.groupBox2.Location = new Point(6, 95);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(299, 83);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Color Selection File (Names)";
            // 
            // button_reloadCSF
            // 
            this.button_reloadCSF.Location = new Point(131, 45);
            this.button_reloadCSF.Name = "button_reloadCSF";
            this.button_reloadCSF.Size = new Size(75, 23);
            this.button_reloadCSF.TabIndex = 2;
            this.button_reloadCSF.Text = "Reload";
            this.button_reloadCSF.UseVisualStyleBackColor = true;
            this.button_reloadCSF.Click += new EventHandler(this.button_reloadCSF_Click);
            // 
            // button_SelectCSF
            // 
            this.button_SelectCSF.Location = new Point(212, 45);
            this.button_SelectCSF.Name = "button_SelectCSF";
            this.button_SelectCSF.Size = new Size(75, 23);
            this.button_SelectCSF.TabIndex = 1;
            this.button_SelectCSF.Text = "Select File";
            this.button_SelectCSF.UseVisualStyleBackColor = true;
            this.button_SelectCSF.Click += new EventHandler(this.button_SelectCSF_Click);
            // 
            // textBox_CSF
            // 
            this.textBox_CSF.Location = new Point(13, 19);
            this.textBox_CSF.Name = "textBox_CSF";
            this.textBox_CSF.Size = new Size(274, 20);
            this.textBox_CSF.TabIndex = 0;
            this.textBox_CSF.TextChanged += new EventHandler(this.textBox_CSF_TextChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Controls.Add(this.groupBox4);
            this.tabPage2.Controls.Add(this.groupBox5);
            this.tabPage2.Controls.Add(this.groupBox3);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(311, 231);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Window Colors";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // FormToolWin1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(334, 280);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormToolWin1";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "  Settings";
            this.FormClosing += new FormClosingEventHandler(this.FormToolWin1_FormClosing);
            this.Load += new EventHandler(this.FormToolWin1_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BGB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BGG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BGR)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BorderB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BorderG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_BorderR)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_GridB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_GridG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_GridR)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_subGridA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_subGridB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_subGridG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_subGridR)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Sets the color inidicator picture box.
        /// </summary>
        private void setPictureBox(ref PictureBox pb,ref Label label, float value, int col)
        {
            // A new bitmap the size of the box is drawn in full and then replaces the box's image,
            // so the bar is repainted from scratch on each change.
            Bitmap bmp = new Bitmap(pb.Width, pb.Height);

            Graphics gx = Graphics.FromImage(bmp);

            Pen p = new Pen(Color.Black);

            int x;
            // The value is clamped only for drawing and the label; the callers clamp again
            // separately when storing into Config.
            float v = value;
            if (v < 0f)
            {
                v = 0f;
            }

            if (v > 1f)
            {
                v = 1f;
            }



            // Each column x gets intensity x*255/width, truncated. For a 77-pixel bar, column 0
            // gives 0, column 38 gives 125 and column 76 gives 251.
            for (x = 0; x < bmp.Width; x++)
            {
                int colorVal = (int)((x * 255f / bmp.Width));

                // col picks the channel: 0 red, 1 green, 2 blue, 3 a gray ramp used for alpha. Any
                // other value leaves the pen black.
                switch (col)
                {
                    case 0:
                        p.Color = Color.FromArgb(colorVal, 0, 0);
                        break;

                    case 1:
                        p.Color = Color.FromArgb(0, colorVal, 0);
                        break;

                    case 2:
                        p.Color = Color.FromArgb(0, 0, colorVal);
                        break;

                    case 3:
                        p.Color = Color.FromArgb(colorVal, colorVal, colorVal);
                        break;
                }
                gx.DrawLine(p, x, 0, x, bmp.Height);
            }

            SolidBrush sb = new SolidBrush(Color.White);

            // The marker is a white 3-pixel strip at v*(width-5) with black lines one pixel either
            // side. For width 77 and v=1 the strip starts at 72, spans 72 to 74, and its edges
            // fall at 71 and 75, inside the bitmap.
            gx.FillRectangle(sb, new Rectangle((int)(v * (bmp.Width - 5)), 0, 3, bmp.Height));

            p.Color = Color.Black;
            gx.DrawLine(p, (int)(v * (bmp.Width - 5)) - 1, 0, (int)(v * (bmp.Width - 5)) - 1, bmp.Height - 1);
            gx.DrawLine(p, (int)(v * (bmp.Width - 5)) + 3, 0, (int)(v * (bmp.Width - 5)) + 3, bmp.Height - 1);

            sb.Dispose();
            p.Dispose();
            gx.Dispose();
            // The previous bitmap is released before the new one is assigned, since every change
            // creates a fresh one.
            if (pb.Image != null) pb.Image.Dispose();
            pb.Image = bmp;

            // Shows the value on a 0-255 scale with no decimals, replacing the designer's "0.00";
            // v=0.25 gives 63.75, shown as "64".
            label.Text = (v * 255d).ToString("0");

        }

        /// <summary>
        /// Sets the Background colors
        /// </summary>
        private void setBackGroundPB(int choice, float value)
        {
            // choice 0, 1 or 2 selects the background R, G or B bar and its Config field; any
            // other choice does nothing. The bar is redrawn before the clamped value is stored.
            switch (choice)
            { 
                case 0:
                    setPictureBox(ref pictureBox_BGR, ref label1, value, 0);
                    Config.bgColorR = PtMath.Clamp(value, 0f, 1f);
                    break;
                case 1:
                    setPictureBox(ref pictureBox_BGG, ref label5, value, 1);
                    Config.bgColorG = PtMath.Clamp(value, 0f, 1f);

                    break;
                case 2:
                    setPictureBox(ref pictureBox_BGB, ref label6, value, 2);
                    Config.bgColorB = PtMath.Clamp(value, 0f, 1f);
                    break;
            }

        }
        /// <summary>
        /// The value is e.X divided by the bar width minus 4. On a 77-pixel bar, x=73 gives exactly
        /// 1.0, larger x gives more than 1 and is clamped, and x=36 gives about 0.493, shown as
        /// 126.
        /// </summary>
        private void pictureBox2_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setBackGroundPB(0, (float)e.X / (float)(pictureBox_BGR.Width-4));

        }

        private void pictureBox3_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setBackGroundPB(1, (float)e.X / (float)(pictureBox_BGG.Width-4));
        }

        private void pictureBox4_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setBackGroundPB(2, (float)e.X / (float)(pictureBox_BGB.Width-4));
        }

        /// <summary>
        /// Updates only while the left button is held, so dragging across the bar changes the value
        /// continuously.
        /// </summary>
        private void pictureBox2_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setBackGroundPB(0, (float)e.X / (float)(pictureBox_BGR.Width - 4));
            }
        }

        private void pictureBox3_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setBackGroundPB(1, (float)e.X / (float)(pictureBox_BGG.Width - 4));
            }
        }

        private void pictureBox4_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setBackGroundPB(2, (float)e.X / (float)(pictureBox_BGB.Width - 4));
            }
        }

        /// <summary>
        /// Each setter both redraws and writes the clamped value back to Config, so any
        /// out-of-range stored value is clamped as soon as the window loads.
        /// </summary>
        private void FormToolWin1_Load(object sender, System.EventArgs e)
        {


            setBackGroundPB(0, Config.bgColorR);
            setBackGroundPB(1, Config.bgColorG);
            setBackGroundPB(2, Config.bgColorB);

            setborderPB(0, Config.borderColorR);
            setborderPB(1, Config.borderColorG);
            setborderPB(2, Config.borderColorB);

            setgridPB(0, Config.gridColorR);
            setgridPB(1, Config.gridColorG);
            setgridPB(2, Config.gridColorB);

            setBorderPlanePB(0, Config.borderPlaneColorR);
            setBorderPlanePB(1, Config.borderPlaneColorG);
            setBorderPlanePB(2, Config.borderPlaneColorB);
            setBorderPlanePB(3, Config.borderPlaneColorA);

            // Setting these texts fires the TextChanged handlers, which write a path back to
            // Config only if the file exists.
            textBox_CSF.Text = Config.currentColorSelectionFile;
            textBox_CLF.Text = Config.currentColorLoadingFile;

            // Only the Width and Height of the screen containing this form are used, so the clamp
            // keeps the window within a screen-sized area measured from origin 0,0.
            Rectangle screenBounds = System.Windows.Forms.Screen.GetBounds(this);
            // Ensure the loaded window dimensions fit to the screen (especially important for smaller screens where otherwise the window appears outside)
            this.Left = PtMath.Clamp(Config.toolLeft, 0, screenBounds.Width - this.Width);
            this.Top = PtMath.Clamp(Config.toolTop, 0, screenBounds.Height - this.Height);
        }


        /// <summary>
        /// Sets the Border colors
        /// </summary>
        private void setborderPB(int choice, float value)
        {
            // Same pattern as the background setter, for the border color: choice 0 to 2 maps to
            // R, G, B and other values are ignored.
            switch (choice)
            {
                case 0:
                    setPictureBox(ref pictureBox_BorderR, ref label_borderR, value, 0);
                    Config.borderColorR = PtMath.Clamp(value, 0f, 1f);

                    break;
                case 1:
                    setPictureBox(ref pictureBox_BorderG, ref label_borderG, value, 1);
                    Config.borderColorG = PtMath.Clamp(value, 0f, 1f);

                    break;
                case 2:
                    setPictureBox(ref pictureBox_BorderB, ref label_borderB, value, 2);
                    Config.borderColorB = PtMath.Clamp(value, 0f, 1f);

                    break;

            }



        }

        /// <summary>
        /// grid
        /// </summary>
        private void setgridPB(int choice, float value)
        {
            // Same pattern for the grid color channels R, G, B.
            switch (choice)
            {
                case 0:
                    setPictureBox(ref pictureBox_GridR, ref label_gridR, value, 0);
                    Config.gridColorR = PtMath.Clamp(value, 0f, 1f);

                    break;
                case 1:
                    setPictureBox(ref pictureBox_GridG, ref label_gridG, value, 1);
                    Config.gridColorG = PtMath.Clamp(value, 0f, 1f);

                    break;
                case 2:
                    setPictureBox(ref pictureBox_GridB, ref label_gridB, value, 2);
                    Config.gridColorB = PtMath.Clamp(value, 0f, 1f);

                    break;

            }



        }
        /// <summary>
        /// BorderPlane
        /// </summary>
        private void setBorderPlanePB(int choice, float value)
        {
            // Same pattern for the border plane color, plus case 3 for alpha, drawn as a gray
            // ramp.
            switch (choice)
            {
                case 0:
                    setPictureBox(ref pictureBox_subGridR, ref label_subGridR, value, 0);
                    Config.borderPlaneColorR = PtMath.Clamp(value, 0f, 1f);

                    break;
                case 1:
                    setPictureBox(ref pictureBox_subGridG, ref label_subGridG, value, 1);
                    Config.borderPlaneColorG = PtMath.Clamp(value, 0f, 1f);

                    break;
                case 2:
                    setPictureBox(ref pictureBox_subGridB, ref label_subGridB, value, 2);
                    Config.borderPlaneColorB = PtMath.Clamp(value, 0f, 1f);

                    break;
                case 3:
                    setPictureBox(ref pictureBox_subGridA, ref label_subGridA, value, 3);
                    Config.borderPlaneColorA = PtMath.Clamp(value, 0f, 1f);
                    break;

            }



        }

        /// <summary>
        /// Border bar handlers map the cursor to a value the same way as the background bars.
        /// </summary>
        private void pictureBox_BorderR_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setborderPB(0, (float)e.X / (float)(pictureBox_BorderR.Width - 4));

        }

        private void pictureBox_BorderG_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setborderPB(1, (float)e.X / (float)(pictureBox_BorderG.Width - 4));

        }

        private void pictureBox_BorderB_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setborderPB(2, (float)e.X / (float)(pictureBox_BorderB.Width - 4));

        }

        /// <summary>
        /// Drag handling for the border bars, active only while the left button is down.
        /// </summary>
        private void pictureBox_BorderR_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setborderPB(0, (float)e.X / (float)(pictureBox_BorderR.Width - 4));
            }
        }

        private void pictureBox_BorderG_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setborderPB(1, (float)e.X / (float)(pictureBox_BorderG.Width - 4));
            }
        }

        private void pictureBox_BorderB_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setborderPB(2, (float)e.X / (float)(pictureBox_BorderB.Width - 4));
            }
        }

        /// <summary>
        /// Grid bar handlers follow the same press and drag mapping.
        /// </summary>
        private void pictureBox_GridR_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setgridPB(0, (float)e.X / (float)(pictureBox_GridR.Width - 4));

        }

        private void pictureBox_GridG_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setgridPB(1, (float)e.X / (float)(pictureBox_GridG.Width - 4));

        }

        private void pictureBox_GridB_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setgridPB(2, (float)e.X / (float)(pictureBox_GridB.Width - 4));

        }

        private void pictureBox_GridR_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setgridPB(0, (float)e.X / (float)(pictureBox_GridR.Width - 4));
            }
        }

        private void pictureBox_GridG_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setgridPB(1, (float)e.X / (float)(pictureBox_GridG.Width - 4));
            }
        }

        private void pictureBox_GridB_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setgridPB(2, (float)e.X / (float)(pictureBox_GridB.Width - 4));
            }
        }
        /// <summary>
        /// This is called when the close button on this window is pressed/closed. The window is not closed though, rather it is just hidden until the program is closed.
        /// </summary>
        private void FormToolWin1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {

            // The position is saved on every close attempt, hidden or real, so the next Load can
            // restore it.
            Config.toolLeft = this.Left;
            Config.toolTop = this.Top;


            //instead of closing this window, the visibility of the window is simply changed

            if (!canClose)
            {
                // The master's tool menu is unchecked so it matches the hidden window. Cancelling
                // the close keeps the instance and its controls alive for the next time it is
                // shown.
                fFormMaster.unCheckToolMenu();
                e.Cancel = true;
                this.Hide();
            }


        }

        /// <summary>
        /// The subGrid bars drive the border plane color through setBorderPlanePB.
        /// </summary>
        private void pictureBox_subGridR_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setBorderPlanePB(0, (float)e.X / (float)(pictureBox_subGridR.Width - 4));

        }

        private void pictureBox_subGridG_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setBorderPlanePB(1, (float)e.X / (float)(pictureBox_subGridG.Width - 4));

        }

        private void pictureBox_subGridB_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setBorderPlanePB(2, (float)e.X / (float)(pictureBox_subGridB.Width - 4));

        }

        private void pictureBox_subGridR_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setBorderPlanePB(0, (float)e.X / (float)(pictureBox_subGridR.Width - 4));
            }
        }

        private void pictureBox_subGridG_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setBorderPlanePB(1, (float)e.X / (float)(pictureBox_subGridG.Width - 4));
            }
        }

        private void pictureBox_subGridB_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setBorderPlanePB(2, (float)e.X / (float)(pictureBox_subGridB.Width - 4));
            }
        }

        /// <summary>
        /// The alpha bar uses choice 3, the gray-ramp case.
        /// </summary>
        private void pictureBox_subGridA_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            setBorderPlanePB(3, (float)e.X / (float)(pictureBox_subGridA.Width - 4));
        }

        private void pictureBox_subGridA_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setBorderPlanePB(3, (float)e.X / (float)(pictureBox_subGridA.Width - 4));
            }
        }

        private void textBox_CSF_TextChanged(object sender, System.EventArgs e)
        {
            // Only an existing file is accepted. While a path is being typed, Config keeps the
            // last path that pointed to a real file.
            if (File.Exists(textBox_CSF.Text))
            {
                Config.currentColorSelectionFile = textBox_CSF.Text;
            }
        }

        private void textBox_CLF_TextChanged(object sender, System.EventArgs e)
        {
            if (File.Exists(textBox_CLF.Text))
            {
                Config.currentColorLoadingFile = textBox_CLF.Text;
            }
        }

        private void button_SelectCSF_Click(object sender, System.EventArgs e)
        {
            // The dialog opens on the current file. GetFullPath resolves a relative stored path
            // against the current directory before its folder is taken.
            openFileDialog1.FileName = Config.currentColorSelectionFile;
            openFileDialog1.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(Config.currentColorSelectionFile));
            openFileDialog1.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Config.currentColorSelectionFile = openFileDialog1.FileName;
                // Setting the text also fires TextChanged, which stores the same path again
                // because the chosen file exists.
                textBox_CSF.Text = openFileDialog1.FileName;
                // The out argument means loadfromFile assigns RenderEngine.selectionColorArray
                // whenever it returns; a false result only triggers the message box.
                if (!ColorEntries.loadfromFile(Config.currentColorSelectionFile, out RenderEngine.selectionColorArray))
                {
                    MessageBox.Show("[RenderEngine] Could not load Color Selection File!");
                }
            }

        }

        private void button_SelectCLF_Click(object sender, System.EventArgs e)
        {
            openFileDialog1.FileName = Config.currentColorLoadingFile;
            openFileDialog1.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(Config.currentColorLoadingFile));
            openFileDialog1.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Config.currentColorLoadingFile = openFileDialog1.FileName;
                textBox_CLF.Text = openFileDialog1.FileName;

                // The Config path is updated before this call, so the load window's custom colors
                // come from the newly chosen file.
                fFormMaster.loadWin.setCustomColors();
            }

        }

        private void button_edit_Click(object sender, System.EventArgs e)
        {
            // Opens the color editor through the master form.
            fFormMaster.setMenu_ColorEdit(true);
        }

        private void button_ReloadCLF_Click(object sender, System.EventArgs e)
        {
            // Applies the custom colors again from the current path, with no dialog.
            fFormMaster.loadWin.setCustomColors();
        }

        private void button_reloadCSF_Click(object sender, System.EventArgs e)
        {
            // Reloads from the path already in Config. As with the Select button, the selection
            // color array is replaced by whatever loadfromFile hands back, and failure is reported
            // only in a message box.
            if (!ColorEntries.loadfromFile(Config.currentColorSelectionFile, out RenderEngine.selectionColorArray))
            {
                MessageBox.Show("[RenderEngine] Could not load Color Selection File!");
            }
        }
    }
}
