/*
 * Turns a loaded image into a cloud of color particles, drawn through OpenGL in a choice of 3D
 * color spaces, and runs editing, clustering, undo/redo and two-image comparison from one main
 * window. A file picked by dialog or from the recent list goes through loadImage, which produces a
 * 32bpp ARGB bitmap at most 1024 pixels per side. startLoaderThread then hands that bitmap to a
 * background Thread_Loader, whose delegates call ThreadLoaderFinished and, after a
 * Thread_PostLoader run, ThreadPostLoaderFinished. SetAppState is the single switch for menus and
 * data resets. Pixel arrays and history stacks are fields here; the static Config, RenderEngine,
 * ParticleEngine2 and Camera hold engine state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Powertek;
using Powertek.Imaging;
using Powertek.OpenGl;
using Powertek.Debug;
using Tao.OpenGl;

namespace CClouds
{
	/// <summary>
	/// Each child window receives this form in its constructor, so the public fields below are the
	/// state those windows can read and replace. The private menu fields are changed only by the
	/// handlers in this class.
	/// </summary>
	public class FormMaster : System.Windows.Forms.Form
	{
		// class variables
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem loadImageToolStripMenuItem;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem showBordersToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showAxisCaptionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showHUDToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem17;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem pointsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem quadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sphereToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ps1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ps2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ps3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ps4;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem rGBToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hSVConeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ps5;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem showImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem cameraKeysToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showSubGridRGBOnlyToolStripMenuItem;
		private ToolStripMenuItem renderModeToolStripMenuItem;
		private ToolStripMenuItem displayListSingleCallsToolStripMenuItem;
		private ToolStripMenuItem vertexArrayToolStripMenuItem;
		private ToolStripMenuItem displayListsToolStripMenuItem;
		private ToolStripMenuItem i1I2I3ToolStripMenuItem;
		private ToolStripMenuItem luvCIELUVToolStripMenuItem;
		private ToolStripMenuItem showAxisToolStripMenuItem;
		private ToolStripMenuItem showGroundGridToolStripMenuItem;
		private ToolStripMenuItem labCIELABToolStripMenuItem;
		private ToolStripMenuItem xYZCIEXYZToolStripMenuItem;
		private ToolStripMenuItem cMYToolStripMenuItem;
		private ToolStripMenuItem hunterLabToolStripMenuItem;
		private ToolStripMenuItem xyYToolStripMenuItem;
		private ToolStripMenuItem displayListOneCallToolStripMenuItem;
		private ToolStripMenuItem vertexBufferObjectVBOToolStripMenuItem;
		private ToolStripMenuItem modifyLoadedImageToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem9;
		private ToolStripMenuItem editToolStripMenuItem;
		private ToolStripMenuItem clusteringToolStripMenuItem;
		private ToolStripMenuItem standardViewToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem10;
		private ToolStripSeparator toolStripMenuItem11;
		private ToolStripSeparator toolStripMenuItem13;
		private ToolStripMenuItem clearAllToolStripMenuItem;
		private ToolStripMenuItem toolStripMenuItem15;
		private ToolStripMenuItem cameraToolStripMenuItem1;
		private ToolStripSeparator toolStripMenuItem30;
		private ToolStripSeparator toolStripMenuItem14;
		private ToolStripMenuItem resetCameraToolStripMenuItem;
		private ToolStripMenuItem cameraToolStripMenuItem;
		private ToolStripMenuItem offToolStripMenuItem;
		private ToolStripMenuItem rpsToolStripMenuItem;
		private ToolStripMenuItem rpsToolStripMenuItem1;
		private ToolStripMenuItem rpsToolStripMenuItem2;
		private ToolStripMenuItem rpsToolStripMenuItem3;
		private ToolStripMenuItem rpsToolStripMenuItem4;
		private ToolStripMenuItem rpsToolStripMenuItem5;
		private ToolStripMenuItem cameraSpeedToolStripMenuItem;
		private ToolStripMenuItem cameraDefaultToolStripMenuItem;
		private ToolStripMenuItem camera2xToolStripMenuItem;
		private ToolStripMenuItem camera4xToolStripMenuItem1;
		private ToolStripSeparator toolStripMenuItem6;
		private ToolStripMenuItem benchmarkToolStripMenuItem;
		private ToolStripMenuItem undoToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem7;
		private ToolStripMenuItem redoToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem16;
        /// <summary>
        /// Undo/redo history. saveToUndo pushes these six stacks together and
        /// loadImageToEngine_Undo reads them together in the same order, so entry k of each stack
        /// belongs to one snapshot. Each stack holds 20 entries. arrayStackCom takes part only
        /// while Config.removeIdenticalColors is set, and that flag must have the same value at
        /// push time and at read time for its entries to line up with the others. checkUndoRedo
        /// asks only settingsStack whether undo and redo are possible.
        /// </summary>
        public FBOStack bitmapStack_ViewBmp = new FBOStack(20);
        public ParticleStack particleStack = new ParticleStack(20);
        public ArrayStack arrayStackNCom1 = new ArrayStack(20);
        public ArrayStack arrayStackCom = new ArrayStack(20);
        public ArrayStack arrayStackCluster = new ArrayStack(20);
        public SettingsStack settingsStack = new SettingsStack(20);
		/// <summary>
		/// Working pixel data, three bytes per pixel. updatePreviewImage compares a particle's R
		/// with byte src+2 and its B with byte src, so each triple is stored blue, green, red.
		/// fNonCompressedPixels has one triple per image pixel. fCompressedPixels holds the
		/// distinct colors when identical colors are removed. fResizedOrgPixels is the baseline
		/// that loadInitView restores, and fClusterPixels holds the clustering result.
		/// SetAppState(Default) sets the first three to null, so any code that runs after a reset
		/// must replace them before reading them.
		/// </summary>
		public ByteArraySet fNonCompressedPixels = new ByteArraySet();
		public ByteArraySet fCompressedPixels =	new ByteArraySet();
		public ByteArraySet fResizedOrgPixels = new ByteArraySet();
		public ByteArraySet fClusterPixels = new ByteArraySet();
		private int fMouseX;
		private int fMouseY;
		private bool fIsControl;
		/// <summary>
		/// Escape sets this flag. ThreadLoaderFinished and loadImageToEngineColMod poll it between
		/// their stages, and once it is true each of those stages returns to AppState.Default
		/// instead of continuing.
		/// </summary>
		public bool loadCancel = false;
		public AppState appState;
		public int ImageWidth;
		public int ImageHeight;
		public System.Drawing.Bitmap FullSizeBmp;
        public string CurrentFile = "";
		/// <summary>
		/// ShrinkColors fills this together with fCompressedPixels. For every byte of
		/// fNonCompressedPixels it gives the index of the matching byte in fCompressedPixels.
		/// Dividing the index of a triple's first byte by three gives the particle number:
		/// fIdentIndices[15] = 6 means pixel 5 uses compressed color 2, and so particle 2.
		/// </summary>
		public int[] fIdentIndices;
		/// <summary>
		/// A single clusterer serves both clustering while an image loads and the cluster analysis
		/// view. Escape and form closing both call AbortCalculation on it.
		/// </summary>
		public Powertek.Imaging.PtColorClustererRGB clusterer = new Powertek.Imaging.PtColorClustererRGB();
		/// <summary>
		/// The constructor creates each child window once. After that the windows are only shown or
		/// hidden, never recreated, and FormClosing closes them.
		/// </summary>
		public FormToolWin1 toolWin;
		public FormLoad loadWin;
		public FormCluster clusterWin;
		public FormImg imgWin;
		public FormColorEdit colorEditWin;
		public FormStatistik statistikWin;
		public FormCompare compareWin;
		private System.Windows.Forms.ToolStripMenuItem saveViewportToolStripMenuItem;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.ToolStripMenuItem alternativeMouseControlToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem18;
		private System.Windows.Forms.ToolStripMenuItem imageViewerToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem colorEditToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem19;
		private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem imageStatisticToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem imageCompareToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveImageForCompareToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem20;
		private System.Windows.Forms.ToolStripMenuItem saveImageForComparer2ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem compareToolStripMenuItem;
        /// <summary>
        /// Comparison slots. They mirror the undo stacks but hold one entry each. addImgToCompare1
        /// and addImgToCompare2 fill them from whatever is loaded at that moment. Those two methods
        /// push only the FBO and pixel-array stacks; in this class the particle, cluster and
        /// settings stacks of each slot are only cleared, in clearCompare. The widths, heights and
        /// file names below record the pushed image for the menu labels.
        /// </summary>
        public FBOStack compare1_bitmapStack_ViewBmp = new FBOStack(1);
        public ParticleStack compare1_particleStack = new ParticleStack(1);
        public ArrayStack compare1_arrayStackNCom1 = new ArrayStack(1);
        public ArrayStack compare1_arrayStackCom = new ArrayStack(1);
        public ArrayStack compare1_arrayStackCluster = new ArrayStack(1);
        public SettingsStack compare1_settingsStack = new SettingsStack(1);
        public FBOStack compare2_bitmapStack_ViewBmp = new FBOStack(1);
        public ParticleStack compare2_particleStack = new ParticleStack(1);
        public ArrayStack compare2_arrayStackNCom1 = new ArrayStack(1);
        public ArrayStack compare2_arrayStackCom = new ArrayStack(1);
        public ArrayStack compare2_arrayStackCluster = new ArrayStack(1);
        public SettingsStack compare2_settingsStack = new SettingsStack(1);
        public int compare1_width;
        public int compare1_height;
        public int compare2_width;
        public int compare2_height;
		private ToolStripMenuItem multiViewToolStripMenuItem;
		private ToolStripMenuItem secondEngineToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem21;
		private ToolStripMenuItem singleViewToolStripMenuItem;
        private ToolStripMenuItem singleViewSecondToolStripMenuItem;
        private ToolStripMenuItem dualViewToolStripMenuItem;
		private ToolStripMenuItem multiViewCaptionsToolStripMenuItem;
        public string compare1_filename = "";
		private ToolStripMenuItem imageColorsToolStripMenuItem;
		private ToolStripMenuItem offToolStripMenuItem1;
		private ToolStripMenuItem topPositionToolStripMenuItem;
		private ToolStripMenuItem bottomPositionToolStripMenuItem;
		private ToolStripMenuItem toolStripMenuItem23;
		private ToolStripMenuItem toolStripMenuItem24;
        /// <summary>
        /// True while the particles carry cluster assignments from viewClustering. It picks the
        /// color source in updatePreviewImage, disables the set-comparison menus in SetAppState,
        /// and is saved with every undo entry.
        /// </summary>
        public bool clusterView = false;
		private ToolStripSeparator toolStripMenuItem22;
		private ToolStripMenuItem clearSecondEngineToolStripMenuItem;
        public string compare2_filename = "";
        private ToolStripSeparator toolStripMenuItem25;
        private ToolStripMenuItem colorsAAndBToolStripMenuItem;
        private ToolStripMenuItem colorsInAOrBToolStripMenuItem;
        private ToolStripMenuItem colorsInAAndNotInBToolStripMenuItem;
        private ToolStripMenuItem colorsInBAndNotInAToolStripMenuItem;
        private ToolStripMenuItem colorsEqualToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem26;
		private ToolStripMenuItem enableFrameLimiterToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem27;
		private ToolStripMenuItem recentFilesToolStripMenuItem;
        /// <summary>
        /// FormMaster_Shown writes this to the status bar together with Config.appCaption and
        /// Config.appVersion.
        /// </summary>
        public string appVersionString = "3.0.1";
        private ToolStripMenuItem alphaBlendImagesToolStripMenuItem;

		/// <summary>
		/// Releases the designer components before the base form. The GL resources and child
		/// windows are released separately, in FormClosing and FormClosed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer-generated layout. Undo, Redo, Modify, clustering, the MultiView items and the
		/// compare items start disabled because SetAppState enables them only once data exists; the
		/// first SetAppState call in FormMaster_Load sets them again anyway. The menu shortcuts
		/// defined here (F1, F2, F5 to F8, F10 to F12, Delete, Ctrl+Z, Ctrl+Y, Ctrl+1 to 8 and
		/// Alt+1 to 5) are separate from the bare digit keys that OnKeyDown maps to color spaces.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMaster));
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.loadImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.modifyLoadedImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem27 = new System.Windows.Forms.ToolStripSeparator();
			this.recentFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem16 = new System.Windows.Forms.ToolStripSeparator();
			this.saveViewportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
			this.colorEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
			this.clusteringToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem13 = new System.Windows.Forms.ToolStripSeparator();
			this.standardViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.clearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem19 = new System.Windows.Forms.ToolStripSeparator();
			this.settingsToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.cameraToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.alternativeMouseControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem18 = new System.Windows.Forms.ToolStripSeparator();
			this.cameraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.offToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.rpsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.rpsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.rpsToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.rpsToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			this.rpsToolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
			this.rpsToolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem30 = new System.Windows.Forms.ToolStripSeparator();
			this.cameraSpeedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cameraDefaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.camera2xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.camera4xToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripSeparator();
			this.resetCameraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showHUDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripSeparator();
			this.showBordersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showSubGridRGBOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showAxisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showAxisCaptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.multiViewCaptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showGroundGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.showImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.alphaBlendImagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.imageColorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.offToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.topPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.bottomPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.imageViewerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.imageStatisticToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.renderModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.displayListSingleCallsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.displayListsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.displayListOneCallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.vertexArrayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.vertexBufferObjectVBOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem17 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
			this.pointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.quadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sphereToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem22 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem_ps1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_ps2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_ps3 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_ps4 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_ps5 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem23 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem24 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.rGBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.i1I2I3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cMYToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.xYZCIEXYZToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.xyYToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.luvCIELUVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.labCIELABToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.hunterLabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.hSVConeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
			this.benchmarkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem26 = new System.Windows.Forms.ToolStripSeparator();
			this.enableFrameLimiterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.multiViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.secondEngineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.clearSecondEngineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem21 = new System.Windows.Forms.ToolStripSeparator();
			this.singleViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.singleViewSecondToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dualViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem25 = new System.Windows.Forms.ToolStripSeparator();
			this.colorsEqualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.colorsInAOrBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.colorsAAndBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.colorsInAAndNotInBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.colorsInBAndNotInAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.imageCompareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveImageForCompareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveImageForComparer2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem20 = new System.Windows.Forms.ToolStripSeparator();
			this.compareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cameraKeysToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.statusStrip1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();

			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripStatusLabel1});
			this.statusStrip1.Location = new System.Drawing.Point(0, 457);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(729, 22);
			this.statusStrip1.TabIndex = 1;
			this.statusStrip1.Text = "statusStrip1";

			this.toolStripStatusLabel1.AutoSize = false;
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(180, 17);
			this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.fileToolStripMenuItem,
				this.editToolStripMenuItem,
				this.cameraToolStripMenuItem1,
				this.viewToolStripMenuItem,
				this.settingsToolStripMenuItem,
				this.multiViewToolStripMenuItem,
				this.imageCompareToolStripMenuItem,
				this.helpToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(729, 24);
			this.menuStrip1.TabIndex = 2;
			this.menuStrip1.Text = "menuStrip1";

			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.loadImageToolStripMenuItem,
				this.modifyLoadedImageToolStripMenuItem,
				this.toolStripMenuItem27,
				this.recentFilesToolStripMenuItem,
				this.toolStripMenuItem16,
				this.saveViewportToolStripMenuItem,
				this.toolStripMenuItem9,
				this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
			this.fileToolStripMenuItem.Text = "File";

			this.loadImageToolStripMenuItem.Name = "loadImageToolStripMenuItem";
			this.loadImageToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
			this.loadImageToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.loadImageToolStripMenuItem.Text = "Import Image";
			this.loadImageToolStripMenuItem.Click += new System.EventHandler(this.loadImageToolStripMenuItem_Click);

			this.modifyLoadedImageToolStripMenuItem.Enabled = false;
			this.modifyLoadedImageToolStripMenuItem.Name = "modifyLoadedImageToolStripMenuItem";
			this.modifyLoadedImageToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F2;
			this.modifyLoadedImageToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.modifyLoadedImageToolStripMenuItem.Text = "Modify Loaded Image";
			this.modifyLoadedImageToolStripMenuItem.Click += new System.EventHandler(this.modifyLoadedImageToolStripMenuItem_Click);

			this.toolStripMenuItem27.Name = "toolStripMenuItem27";
			this.toolStripMenuItem27.Size = new System.Drawing.Size(204, 6);

			this.recentFilesToolStripMenuItem.Name = "recentFilesToolStripMenuItem";
			this.recentFilesToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.recentFilesToolStripMenuItem.Text = "Recent Files";

			this.toolStripMenuItem16.Name = "toolStripMenuItem16";
			this.toolStripMenuItem16.Size = new System.Drawing.Size(204, 6);

			this.saveViewportToolStripMenuItem.Name = "saveViewportToolStripMenuItem";
			this.saveViewportToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.saveViewportToolStripMenuItem.Text = "Save Viewport";
			this.saveViewportToolStripMenuItem.Click += new System.EventHandler(this.saveViewportToolStripMenuItem_Click);

			this.toolStripMenuItem9.Name = "toolStripMenuItem9";
			this.toolStripMenuItem9.Size = new System.Drawing.Size(204, 6);

			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);

			this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.undoToolStripMenuItem,
				this.redoToolStripMenuItem,
				this.toolStripMenuItem7,
				this.colorEditToolStripMenuItem,
				this.toolStripMenuItem10,
				this.clusteringToolStripMenuItem,
				this.toolStripMenuItem13,
				this.standardViewToolStripMenuItem,
				this.clearAllToolStripMenuItem,
				this.toolStripMenuItem19,
				this.settingsToolStripMenuItem2});
			this.editToolStripMenuItem.Name = "editToolStripMenuItem";
			this.editToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.editToolStripMenuItem.Text = "Edit";

			this.undoToolStripMenuItem.Enabled = false;
			this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
			this.undoToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
			this.undoToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.undoToolStripMenuItem.Text = "Undo";
			this.undoToolStripMenuItem.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);

			this.redoToolStripMenuItem.Enabled = false;
			this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
			this.redoToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
			this.redoToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.redoToolStripMenuItem.Text = "Redo";
			this.redoToolStripMenuItem.Click += new System.EventHandler(this.redoToolStripMenuItem_Click);

			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			this.toolStripMenuItem7.Size = new System.Drawing.Size(211, 6);

			this.colorEditToolStripMenuItem.Name = "colorEditToolStripMenuItem";
			this.colorEditToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F8;
			this.colorEditToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.colorEditToolStripMenuItem.Text = "Color Editor";
			this.colorEditToolStripMenuItem.Click += new System.EventHandler(this.colorEditToolStripMenuItem_Click);

			this.toolStripMenuItem10.Name = "toolStripMenuItem10";
			this.toolStripMenuItem10.Size = new System.Drawing.Size(211, 6);

			this.clusteringToolStripMenuItem.Enabled = false;
			this.clusteringToolStripMenuItem.Name = "clusteringToolStripMenuItem";
			this.clusteringToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.clusteringToolStripMenuItem.Text = "Add Cluster Analysis (RGB)";
			this.clusteringToolStripMenuItem.Click += new System.EventHandler(this.clusteringToolStripMenuItem_Click);

			this.toolStripMenuItem13.Name = "toolStripMenuItem13";
			this.toolStripMenuItem13.Size = new System.Drawing.Size(211, 6);

			this.standardViewToolStripMenuItem.Enabled = false;
			this.standardViewToolStripMenuItem.Name = "standardViewToolStripMenuItem";
			this.standardViewToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.standardViewToolStripMenuItem.Text = "Restore Load Data";
			this.standardViewToolStripMenuItem.Click += new System.EventHandler(this.standardViewToolStripMenuItem_Click);

			this.clearAllToolStripMenuItem.Enabled = false;
			this.clearAllToolStripMenuItem.Name = "clearAllToolStripMenuItem";
			this.clearAllToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.clearAllToolStripMenuItem.Text = "Clear All";
			this.clearAllToolStripMenuItem.Click += new System.EventHandler(this.clearAllToolStripMenuItem_Click);

			this.toolStripMenuItem19.Name = "toolStripMenuItem19";
			this.toolStripMenuItem19.Size = new System.Drawing.Size(211, 6);

			this.settingsToolStripMenuItem2.Name = "settingsToolStripMenuItem2";
			this.settingsToolStripMenuItem2.Size = new System.Drawing.Size(214, 22);
			this.settingsToolStripMenuItem2.Text = "Settings";
			this.settingsToolStripMenuItem2.Click += new System.EventHandler(this.settingsToolStripMenuItem2_Click);

			this.cameraToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.alternativeMouseControlToolStripMenuItem,
				this.toolStripMenuItem18,
				this.cameraToolStripMenuItem,
				this.toolStripMenuItem30,
				this.cameraSpeedToolStripMenuItem,
				this.toolStripMenuItem14,
				this.resetCameraToolStripMenuItem});
			this.cameraToolStripMenuItem1.Name = "cameraToolStripMenuItem1";
			this.cameraToolStripMenuItem1.Size = new System.Drawing.Size(56, 20);
			this.cameraToolStripMenuItem1.Text = "Camera";

			this.alternativeMouseControlToolStripMenuItem.Name = "alternativeMouseControlToolStripMenuItem";
			this.alternativeMouseControlToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
			this.alternativeMouseControlToolStripMenuItem.Text = "Switch MouseControl";
			this.alternativeMouseControlToolStripMenuItem.Click += new System.EventHandler(this.alternativeMouseControlToolStripMenuItem_Click);

			this.toolStripMenuItem18.Name = "toolStripMenuItem18";
			this.toolStripMenuItem18.Size = new System.Drawing.Size(182, 6);

			this.cameraToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.offToolStripMenuItem,
				this.rpsToolStripMenuItem,
				this.rpsToolStripMenuItem1,
				this.rpsToolStripMenuItem2,
				this.rpsToolStripMenuItem3,
				this.rpsToolStripMenuItem4,
				this.rpsToolStripMenuItem5});
			this.cameraToolStripMenuItem.Name = "cameraToolStripMenuItem";
			this.cameraToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
			this.cameraToolStripMenuItem.Text = "Rotation";

			this.offToolStripMenuItem.Name = "offToolStripMenuItem";
			this.offToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.offToolStripMenuItem.Text = "Off";
			this.offToolStripMenuItem.Click += new System.EventHandler(this.offToolStripMenuItem_Click);

			this.rpsToolStripMenuItem.Name = "rpsToolStripMenuItem";
			this.rpsToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.rpsToolStripMenuItem.Text = "0.01 rps";
			this.rpsToolStripMenuItem.Click += new System.EventHandler(this.rpsToolStripMenuItem_Click);

			this.rpsToolStripMenuItem1.Name = "rpsToolStripMenuItem1";
			this.rpsToolStripMenuItem1.Size = new System.Drawing.Size(138, 22);
			this.rpsToolStripMenuItem1.Text = "0.025 rps";
			this.rpsToolStripMenuItem1.Click += new System.EventHandler(this.rpsToolStripMenuItem1_Click);

			this.rpsToolStripMenuItem2.Name = "rpsToolStripMenuItem2";
			this.rpsToolStripMenuItem2.Size = new System.Drawing.Size(138, 22);
			this.rpsToolStripMenuItem2.Text = "0.05 rps";
			this.rpsToolStripMenuItem2.Click += new System.EventHandler(this.rpsToolStripMenuItem2_Click);

			this.rpsToolStripMenuItem3.Name = "rpsToolStripMenuItem3";
			this.rpsToolStripMenuItem3.Size = new System.Drawing.Size(138, 22);
			this.rpsToolStripMenuItem3.Text = "- 0.01 rps";
			this.rpsToolStripMenuItem3.Click += new System.EventHandler(this.rpsToolStripMenuItem3_Click);

			this.rpsToolStripMenuItem4.Name = "rpsToolStripMenuItem4";
			this.rpsToolStripMenuItem4.Size = new System.Drawing.Size(138, 22);
			this.rpsToolStripMenuItem4.Text = "- 0.025 rps";
			this.rpsToolStripMenuItem4.Click += new System.EventHandler(this.rpsToolStripMenuItem4_Click);

			this.rpsToolStripMenuItem5.Name = "rpsToolStripMenuItem5";
			this.rpsToolStripMenuItem5.Size = new System.Drawing.Size(138, 22);
			this.rpsToolStripMenuItem5.Text = "- 0.05 rps";
			this.rpsToolStripMenuItem5.Click += new System.EventHandler(this.rpsToolStripMenuItem5_Click);

			this.toolStripMenuItem30.Name = "toolStripMenuItem30";
			this.toolStripMenuItem30.Size = new System.Drawing.Size(182, 6);

			this.cameraSpeedToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.cameraDefaultToolStripMenuItem,
				this.camera2xToolStripMenuItem,
				this.camera4xToolStripMenuItem1});
			this.cameraSpeedToolStripMenuItem.Name = "cameraSpeedToolStripMenuItem";
			this.cameraSpeedToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
			this.cameraSpeedToolStripMenuItem.Text = "Camera Speed";

			this.cameraDefaultToolStripMenuItem.Name = "cameraDefaultToolStripMenuItem";
			this.cameraDefaultToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
			this.cameraDefaultToolStripMenuItem.Text = "slower";
			this.cameraDefaultToolStripMenuItem.Click += new System.EventHandler(this.cameraDefaultToolStripMenuItem_Click);

			this.camera2xToolStripMenuItem.Checked = true;
			this.camera2xToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.camera2xToolStripMenuItem.Name = "camera2xToolStripMenuItem";
			this.camera2xToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
			this.camera2xToolStripMenuItem.Text = "default";
			this.camera2xToolStripMenuItem.Click += new System.EventHandler(this.camera2xToolStripMenuItem_Click);

			this.camera4xToolStripMenuItem1.Name = "camera4xToolStripMenuItem1";
			this.camera4xToolStripMenuItem1.Size = new System.Drawing.Size(119, 22);
			this.camera4xToolStripMenuItem1.Text = "faster";
			this.camera4xToolStripMenuItem1.Click += new System.EventHandler(this.camera4xToolStripMenuItem1_Click);

			this.toolStripMenuItem14.Name = "toolStripMenuItem14";
			this.toolStripMenuItem14.Size = new System.Drawing.Size(182, 6);

			this.resetCameraToolStripMenuItem.Name = "resetCameraToolStripMenuItem";
			this.resetCameraToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
			this.resetCameraToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
			this.resetCameraToolStripMenuItem.Text = "Reset Camera";
			this.resetCameraToolStripMenuItem.Click += new System.EventHandler(this.resetCameraToolStripMenuItem_Click);

			this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.showHUDToolStripMenuItem,
				this.toolStripMenuItem11,
				this.showBordersToolStripMenuItem,
				this.showSubGridRGBOnlyToolStripMenuItem,
				this.showAxisToolStripMenuItem,
				this.showAxisCaptionsToolStripMenuItem,
				this.multiViewCaptionsToolStripMenuItem,
				this.showGroundGridToolStripMenuItem,
				this.toolStripMenuItem3,
				this.showImageToolStripMenuItem,
				this.alphaBlendImagesToolStripMenuItem,
				this.imageColorsToolStripMenuItem,
				this.toolStripMenuItem1,
				this.imageViewerToolStripMenuItem,
				this.imageStatisticToolStripMenuItem});
			this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			this.viewToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
			this.viewToolStripMenuItem.Text = "View";

			this.showHUDToolStripMenuItem.Name = "showHUDToolStripMenuItem";
			this.showHUDToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.showHUDToolStripMenuItem.Text = "HUD";
			this.showHUDToolStripMenuItem.Click += new System.EventHandler(this.showHUDToolStripMenuItem_Click);

			this.toolStripMenuItem11.Name = "toolStripMenuItem11";
			this.toolStripMenuItem11.Size = new System.Drawing.Size(208, 6);

			this.showBordersToolStripMenuItem.Name = "showBordersToolStripMenuItem";
			this.showBordersToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.showBordersToolStripMenuItem.Text = "Color Space Borderlines";
			this.showBordersToolStripMenuItem.Click += new System.EventHandler(this.showBordersToolStripMenuItem_Click);

			this.showSubGridRGBOnlyToolStripMenuItem.Name = "showSubGridRGBOnlyToolStripMenuItem";
			this.showSubGridRGBOnlyToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.showSubGridRGBOnlyToolStripMenuItem.Text = "Color Space Border Planes";
			this.showSubGridRGBOnlyToolStripMenuItem.Click += new System.EventHandler(this.showSubGridRGBOnlyToolStripMenuItem_Click);

			this.showAxisToolStripMenuItem.Name = "showAxisToolStripMenuItem";
			this.showAxisToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.showAxisToolStripMenuItem.Text = "Axis";
			this.showAxisToolStripMenuItem.Click += new System.EventHandler(this.showAxisToolStripMenuItem_Click);

			this.showAxisCaptionsToolStripMenuItem.Name = "showAxisCaptionsToolStripMenuItem";
			this.showAxisCaptionsToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.showAxisCaptionsToolStripMenuItem.Text = "Axis Captions";
			this.showAxisCaptionsToolStripMenuItem.Click += new System.EventHandler(this.showAxisCaptionsToolStripMenuItem_Click);

			this.multiViewCaptionsToolStripMenuItem.Name = "multiViewCaptionsToolStripMenuItem";
			this.multiViewCaptionsToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.multiViewCaptionsToolStripMenuItem.Text = "MultiView Captions";
			this.multiViewCaptionsToolStripMenuItem.Click += new System.EventHandler(this.multiViewCaptionsToolStripMenuItem_Click);

			this.showGroundGridToolStripMenuItem.Name = "showGroundGridToolStripMenuItem";
			this.showGroundGridToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.showGroundGridToolStripMenuItem.Text = "Ground Grid";
			this.showGroundGridToolStripMenuItem.Click += new System.EventHandler(this.showGroundGridToolStripMenuItem_Click);

			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(208, 6);

			this.showImageToolStripMenuItem.Name = "showImageToolStripMenuItem";
			this.showImageToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.showImageToolStripMenuItem.Text = "Thumbnail Images";
			this.showImageToolStripMenuItem.Click += new System.EventHandler(this.showImageToolStripMenuItem_Click);

			this.alphaBlendImagesToolStripMenuItem.Name = "alphaBlendImagesToolStripMenuItem";
			this.alphaBlendImagesToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.alphaBlendImagesToolStripMenuItem.Text = "Alpha Blend Images";
			this.alphaBlendImagesToolStripMenuItem.Click += new System.EventHandler(this.alphaBlendImagesToolStripMenuItem_Click);

			this.imageColorsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.offToolStripMenuItem1,
				this.topPositionToolStripMenuItem,
				this.bottomPositionToolStripMenuItem});
			this.imageColorsToolStripMenuItem.Name = "imageColorsToolStripMenuItem";
			this.imageColorsToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.imageColorsToolStripMenuItem.Text = "Image Colors Statistic";

			this.offToolStripMenuItem1.Checked = true;
			this.offToolStripMenuItem1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.offToolStripMenuItem1.Name = "offToolStripMenuItem1";
			this.offToolStripMenuItem1.Size = new System.Drawing.Size(159, 22);
			this.offToolStripMenuItem1.Text = "Off";
			this.offToolStripMenuItem1.Click += new System.EventHandler(this.offToolStripMenuItem1_Click);

			this.topPositionToolStripMenuItem.Name = "topPositionToolStripMenuItem";
			this.topPositionToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
			this.topPositionToolStripMenuItem.Text = "Top Position";
			this.topPositionToolStripMenuItem.Click += new System.EventHandler(this.topPositionToolStripMenuItem_Click);

			this.bottomPositionToolStripMenuItem.Name = "bottomPositionToolStripMenuItem";
			this.bottomPositionToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
			this.bottomPositionToolStripMenuItem.Text = "Bottom Position";
			this.bottomPositionToolStripMenuItem.Click += new System.EventHandler(this.bottomPositionToolStripMenuItem_Click);

			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(208, 6);

			this.imageViewerToolStripMenuItem.Name = "imageViewerToolStripMenuItem";
			this.imageViewerToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.imageViewerToolStripMenuItem.Text = "Image Viewer";
			this.imageViewerToolStripMenuItem.Click += new System.EventHandler(this.imageViewerToolStripMenuItem_Click);

			this.imageStatisticToolStripMenuItem.Name = "imageStatisticToolStripMenuItem";
			this.imageStatisticToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.imageStatisticToolStripMenuItem.Text = "Image Statistic";
			this.imageStatisticToolStripMenuItem.Click += new System.EventHandler(this.imageStatisticToolStripMenuItem_Click);

			this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.renderModeToolStripMenuItem,
				this.toolStripMenuItem17,
				this.toolStripMenuItem8,
				this.toolStripMenuItem12,
				this.toolStripMenuItem5,
				this.toolStripMenuItem2,
				this.toolStripMenuItem6,
				this.benchmarkToolStripMenuItem,
				this.toolStripMenuItem26,
				this.enableFrameLimiterToolStripMenuItem});
			this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
			this.settingsToolStripMenuItem.Size = new System.Drawing.Size(51, 20);
			this.settingsToolStripMenuItem.Text = "Engine";

			this.renderModeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.displayListSingleCallsToolStripMenuItem,
				this.displayListsToolStripMenuItem,
				this.displayListOneCallToolStripMenuItem,
				this.vertexArrayToolStripMenuItem,
				this.vertexBufferObjectVBOToolStripMenuItem});
			this.renderModeToolStripMenuItem.Name = "renderModeToolStripMenuItem";
			this.renderModeToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
			this.renderModeToolStripMenuItem.Text = "RenderMode";

			this.displayListSingleCallsToolStripMenuItem.Name = "displayListSingleCallsToolStripMenuItem";
			this.displayListSingleCallsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D1)));
			this.displayListSingleCallsToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
			this.displayListSingleCallsToolStripMenuItem.Text = "Display List (Single Calls)";
			this.displayListSingleCallsToolStripMenuItem.Click += new System.EventHandler(this.displayListSingleCallsToolStripMenuItem_Click);

			this.displayListsToolStripMenuItem.Name = "displayListsToolStripMenuItem";
			this.displayListsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D2)));
			this.displayListsToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
			this.displayListsToolStripMenuItem.Text = "Display Lists (CallLists)";
			this.displayListsToolStripMenuItem.Click += new System.EventHandler(this.displayListsToolStripMenuItem_Click);

			this.displayListOneCallToolStripMenuItem.Name = "displayListOneCallToolStripMenuItem";
			this.displayListOneCallToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D3)));
			this.displayListOneCallToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
			this.displayListOneCallToolStripMenuItem.Text = "Display List (Full)";
			this.displayListOneCallToolStripMenuItem.Click += new System.EventHandler(this.displayListOneCallToolStripMenuItem_Click);

			this.vertexArrayToolStripMenuItem.Name = "vertexArrayToolStripMenuItem";
			this.vertexArrayToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D4)));
			this.vertexArrayToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
			this.vertexArrayToolStripMenuItem.Text = "Vertex Array (VA)";
			this.vertexArrayToolStripMenuItem.Click += new System.EventHandler(this.vertexArrayToolStripMenuItem_Click);

			this.vertexBufferObjectVBOToolStripMenuItem.Name = "vertexBufferObjectVBOToolStripMenuItem";
			this.vertexBufferObjectVBOToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D5)));
			this.vertexBufferObjectVBOToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
			this.vertexBufferObjectVBOToolStripMenuItem.Text = "Vertex Buffer Object (VBO)";
			this.vertexBufferObjectVBOToolStripMenuItem.Click += new System.EventHandler(this.vertexBufferObjectVBOToolStripMenuItem_Click);

			this.toolStripMenuItem17.Name = "toolStripMenuItem17";
			this.toolStripMenuItem17.Size = new System.Drawing.Size(178, 6);

			this.toolStripMenuItem8.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.pointsToolStripMenuItem,
				this.quadToolStripMenuItem,
				this.sphereToolStripMenuItem});
			this.toolStripMenuItem8.Name = "toolStripMenuItem8";
			this.toolStripMenuItem8.Size = new System.Drawing.Size(181, 22);
			this.toolStripMenuItem8.Text = "ParticleMode";

			this.pointsToolStripMenuItem.Name = "pointsToolStripMenuItem";
			this.pointsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
			this.pointsToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.pointsToolStripMenuItem.Text = "Points";
			this.pointsToolStripMenuItem.Click += new System.EventHandler(this.pointsToolStripMenuItem_Click);

			this.quadToolStripMenuItem.Name = "quadToolStripMenuItem";
			this.quadToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F6;
			this.quadToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.quadToolStripMenuItem.Text = "Cubes";
			this.quadToolStripMenuItem.Click += new System.EventHandler(this.quadToolStripMenuItem_Click);

			this.sphereToolStripMenuItem.Name = "sphereToolStripMenuItem";
			this.sphereToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F7;
			this.sphereToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.sphereToolStripMenuItem.Text = "Spheres";
			this.sphereToolStripMenuItem.Click += new System.EventHandler(this.sphereToolStripMenuItem_Click);

			this.toolStripMenuItem12.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripMenuItem15,
				this.toolStripMenuItem22,
				this.toolStripMenuItem_ps1,
				this.toolStripMenuItem_ps2,
				this.toolStripMenuItem_ps3,
				this.toolStripMenuItem_ps4,
				this.toolStripMenuItem_ps5,
				this.toolStripMenuItem23,
				this.toolStripMenuItem24});
			this.toolStripMenuItem12.Name = "toolStripMenuItem12";
			this.toolStripMenuItem12.Size = new System.Drawing.Size(181, 22);
			this.toolStripMenuItem12.Text = "ParticleSize";

			this.toolStripMenuItem15.Name = "toolStripMenuItem15";
			this.toolStripMenuItem15.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D1)));
			this.toolStripMenuItem15.Size = new System.Drawing.Size(188, 22);
			this.toolStripMenuItem15.Text = "Auto (1/255)";
			this.toolStripMenuItem15.Click += new System.EventHandler(this.toolStripMenuItem15_Click);

			this.toolStripMenuItem22.Name = "toolStripMenuItem22";
			this.toolStripMenuItem22.Size = new System.Drawing.Size(185, 6);

			this.toolStripMenuItem_ps1.Name = "toolStripMenuItem_ps1";
			this.toolStripMenuItem_ps1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D2)));
			this.toolStripMenuItem_ps1.Size = new System.Drawing.Size(188, 22);
			this.toolStripMenuItem_ps1.Text = "0.5 %";
			this.toolStripMenuItem_ps1.Click += new System.EventHandler(this.toolStripMenuItem_ps1_Click);

			this.toolStripMenuItem_ps2.Name = "toolStripMenuItem_ps2";
			this.toolStripMenuItem_ps2.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D3)));
			this.toolStripMenuItem_ps2.Size = new System.Drawing.Size(188, 22);
			this.toolStripMenuItem_ps2.Text = "1 %";
			this.toolStripMenuItem_ps2.Click += new System.EventHandler(this.toolStripMenuItem_ps2_Click);

			this.toolStripMenuItem_ps3.Name = "toolStripMenuItem_ps3";
			this.toolStripMenuItem_ps3.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D4)));
			this.toolStripMenuItem_ps3.Size = new System.Drawing.Size(188, 22);
			this.toolStripMenuItem_ps3.Text = "2 %";
			this.toolStripMenuItem_ps3.Click += new System.EventHandler(this.toolStripMenuItem_ps3_Click);

			this.toolStripMenuItem_ps4.Name = "toolStripMenuItem_ps4";
			this.toolStripMenuItem_ps4.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D5)));
			this.toolStripMenuItem_ps4.Size = new System.Drawing.Size(188, 22);
			this.toolStripMenuItem_ps4.Text = "5 %";
			this.toolStripMenuItem_ps4.Click += new System.EventHandler(this.toolStripMenuItem_ps4_Click);

			this.toolStripMenuItem_ps5.Name = "toolStripMenuItem_ps5";
			this.toolStripMenuItem_ps5.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D6)));
			this.toolStripMenuItem_ps5.Size = new System.Drawing.Size(188, 22);
			this.toolStripMenuItem_ps5.Text = "10 %";
			this.toolStripMenuItem_ps5.Click += new System.EventHandler(this.toolStripMenuItem_ps5_Click);

			this.toolStripMenuItem23.Name = "toolStripMenuItem23";
			this.toolStripMenuItem23.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D7)));
			this.toolStripMenuItem23.Size = new System.Drawing.Size(188, 22);
			this.toolStripMenuItem23.Text = "20 %";
			this.toolStripMenuItem23.Click += new System.EventHandler(this.toolStripMenuItem23_Click);

			this.toolStripMenuItem24.Name = "toolStripMenuItem24";
			this.toolStripMenuItem24.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D8)));
			this.toolStripMenuItem24.Size = new System.Drawing.Size(188, 22);
			this.toolStripMenuItem24.Text = "25 %";
			this.toolStripMenuItem24.Click += new System.EventHandler(this.toolStripMenuItem24_Click);

			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new System.Drawing.Size(178, 6);

			this.toolStripMenuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.rGBToolStripMenuItem,
				this.i1I2I3ToolStripMenuItem,
				this.cMYToolStripMenuItem,
				this.xYZCIEXYZToolStripMenuItem,
				this.xyYToolStripMenuItem,
				this.luvCIELUVToolStripMenuItem,
				this.labCIELABToolStripMenuItem,
				this.hunterLabToolStripMenuItem,
				this.hSVConeToolStripMenuItem});
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(181, 22);
			this.toolStripMenuItem2.Text = "Color Space";

			this.rGBToolStripMenuItem.Name = "rGBToolStripMenuItem";
			this.rGBToolStripMenuItem.ShortcutKeyDisplayString = "0";
			this.rGBToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
			this.rGBToolStripMenuItem.Text = "RGB Cube";
			this.rGBToolStripMenuItem.Click += new System.EventHandler(this.rGBToolStripMenuItem_Click);

			this.i1I2I3ToolStripMenuItem.Name = "i1I2I3ToolStripMenuItem";
			this.i1I2I3ToolStripMenuItem.ShortcutKeyDisplayString = "1";
			this.i1I2I3ToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
			this.i1I2I3ToolStripMenuItem.Text = "I1I2I3";
			this.i1I2I3ToolStripMenuItem.Click += new System.EventHandler(this.i1I2I3ToolStripMenuItem_Click);

			this.cMYToolStripMenuItem.Name = "cMYToolStripMenuItem";
			this.cMYToolStripMenuItem.ShortcutKeyDisplayString = "2";
			this.cMYToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
			this.cMYToolStripMenuItem.Text = "CMY";
			this.cMYToolStripMenuItem.Click += new System.EventHandler(this.cMYToolStripMenuItem_Click);

			this.xYZCIEXYZToolStripMenuItem.Name = "xYZCIEXYZToolStripMenuItem";
			this.xYZCIEXYZToolStripMenuItem.ShortcutKeyDisplayString = "3";
			this.xYZCIEXYZToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
			this.xYZCIEXYZToolStripMenuItem.Text = "XYZ (CIEXYZ)";
			this.xYZCIEXYZToolStripMenuItem.Click += new System.EventHandler(this.xYZCIEXYZToolStripMenuItem_Click);

			this.xyYToolStripMenuItem.Name = "xyYToolStripMenuItem";
			this.xyYToolStripMenuItem.ShortcutKeyDisplayString = "4";
			this.xyYToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
			this.xyYToolStripMenuItem.Text = "xyY (Scaled)";
			this.xyYToolStripMenuItem.Click += new System.EventHandler(this.xyYToolStripMenuItem_Click);

			this.luvCIELUVToolStripMenuItem.Name = "luvCIELUVToolStripMenuItem";
			this.luvCIELUVToolStripMenuItem.ShortcutKeyDisplayString = "5";
			this.luvCIELUVToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
			this.luvCIELUVToolStripMenuItem.Text = "L*u*v* (CIELUV)";
			this.luvCIELUVToolStripMenuItem.Click += new System.EventHandler(this.luvCIELUVToolStripMenuItem_Click);

			this.labCIELABToolStripMenuItem.Name = "labCIELABToolStripMenuItem";
			this.labCIELABToolStripMenuItem.ShortcutKeyDisplayString = "6";
			this.labCIELABToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
			this.labCIELABToolStripMenuItem.Text = "L*a*b* (CIELAB)";
			this.labCIELABToolStripMenuItem.Click += new System.EventHandler(this.labCIELABToolStripMenuItem_Click);

			this.hunterLabToolStripMenuItem.Name = "hunterLabToolStripMenuItem";
			this.hunterLabToolStripMenuItem.ShortcutKeyDisplayString = "7";
			this.hunterLabToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
			this.hunterLabToolStripMenuItem.Text = "Hunter-Lab";
			this.hunterLabToolStripMenuItem.Click += new System.EventHandler(this.hunterLabToolStripMenuItem_Click);

			this.hSVConeToolStripMenuItem.Name = "hSVConeToolStripMenuItem";
			this.hSVConeToolStripMenuItem.ShortcutKeyDisplayString = "8";
			this.hSVConeToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
			this.hSVConeToolStripMenuItem.Text = "HSV Cone";
			this.hSVConeToolStripMenuItem.Click += new System.EventHandler(this.hSVConeToolStripMenuItem_Click);

			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Size = new System.Drawing.Size(178, 6);

			this.benchmarkToolStripMenuItem.Name = "benchmarkToolStripMenuItem";
			this.benchmarkToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
			this.benchmarkToolStripMenuItem.Text = "Benchmark";
			this.benchmarkToolStripMenuItem.Click += new System.EventHandler(this.benchmarkToolStripMenuItem_Click);

			this.toolStripMenuItem26.Name = "toolStripMenuItem26";
			this.toolStripMenuItem26.Size = new System.Drawing.Size(178, 6);

			this.enableFrameLimiterToolStripMenuItem.Name = "enableFrameLimiterToolStripMenuItem";
			this.enableFrameLimiterToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
			this.enableFrameLimiterToolStripMenuItem.Text = "Enable FrameLimiter";
			this.enableFrameLimiterToolStripMenuItem.Click += new System.EventHandler(this.enableFrameLimiterToolStripMenuItem_Click);

			this.multiViewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.secondEngineToolStripMenuItem,
				this.clearSecondEngineToolStripMenuItem,
				this.toolStripMenuItem21,
				this.singleViewToolStripMenuItem,
				this.singleViewSecondToolStripMenuItem,
				this.dualViewToolStripMenuItem,
				this.toolStripMenuItem25,
				this.colorsEqualToolStripMenuItem,
				this.colorsInAOrBToolStripMenuItem,
				this.colorsAAndBToolStripMenuItem,
				this.colorsInAAndNotInBToolStripMenuItem,
				this.colorsInBAndNotInAToolStripMenuItem});
			this.multiViewToolStripMenuItem.Name = "multiViewToolStripMenuItem";
			this.multiViewToolStripMenuItem.Size = new System.Drawing.Size(63, 20);
			this.multiViewToolStripMenuItem.Text = "MultiView";

			this.secondEngineToolStripMenuItem.Enabled = false;
			this.secondEngineToolStripMenuItem.Name = "secondEngineToolStripMenuItem";
			this.secondEngineToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.secondEngineToolStripMenuItem.Text = "Copy Particles to Second Engine";
			this.secondEngineToolStripMenuItem.Click += new System.EventHandler(this.secondEngineToolStripMenuItem_Click);

			this.clearSecondEngineToolStripMenuItem.Enabled = false;
			this.clearSecondEngineToolStripMenuItem.Name = "clearSecondEngineToolStripMenuItem";
			this.clearSecondEngineToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.clearSecondEngineToolStripMenuItem.Text = "Clear Second Engine";
			this.clearSecondEngineToolStripMenuItem.Click += new System.EventHandler(this.clearSecondEngineToolStripMenuItem_Click);

			this.toolStripMenuItem21.Name = "toolStripMenuItem21";
			this.toolStripMenuItem21.Size = new System.Drawing.Size(236, 6);

			this.singleViewToolStripMenuItem.Checked = true;
			this.singleViewToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.singleViewToolStripMenuItem.Enabled = false;
			this.singleViewToolStripMenuItem.Name = "singleViewToolStripMenuItem";
			this.singleViewToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F10;
			this.singleViewToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.singleViewToolStripMenuItem.Text = "Single View (Master)";
			this.singleViewToolStripMenuItem.Click += new System.EventHandler(this.singleViewToolStripMenuItem_Click);

			this.singleViewSecondToolStripMenuItem.Enabled = false;
			this.singleViewSecondToolStripMenuItem.Name = "singleViewSecondToolStripMenuItem";
			this.singleViewSecondToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F11;
			this.singleViewSecondToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.singleViewSecondToolStripMenuItem.Text = "Single View (Second)";
			this.singleViewSecondToolStripMenuItem.Click += new System.EventHandler(this.singleViewSecondToolStripMenuItem_Click);

			this.dualViewToolStripMenuItem.Enabled = false;
			this.dualViewToolStripMenuItem.Name = "dualViewToolStripMenuItem";
			this.dualViewToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F12;
			this.dualViewToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.dualViewToolStripMenuItem.Text = "Dual View";
			this.dualViewToolStripMenuItem.Click += new System.EventHandler(this.dualViewToolStripMenuItem_Click);

			this.toolStripMenuItem25.Name = "toolStripMenuItem25";
			this.toolStripMenuItem25.Size = new System.Drawing.Size(236, 6);

			this.colorsEqualToolStripMenuItem.Enabled = false;
			this.colorsEqualToolStripMenuItem.Name = "colorsEqualToolStripMenuItem";
			this.colorsEqualToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.colorsEqualToolStripMenuItem.Text = "Colors -> Equal";
			this.colorsEqualToolStripMenuItem.Click += new System.EventHandler(this.colorsEqualToolStripMenuItem_Click);

			this.colorsInAOrBToolStripMenuItem.Enabled = false;
			this.colorsInAOrBToolStripMenuItem.Name = "colorsInAOrBToolStripMenuItem";
			this.colorsInAOrBToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.colorsInAOrBToolStripMenuItem.Text = "Colors -> Different";
			this.colorsInAOrBToolStripMenuItem.Click += new System.EventHandler(this.colorsInAOrBToolStripMenuItem_Click);

			this.colorsAAndBToolStripMenuItem.Enabled = false;
			this.colorsAAndBToolStripMenuItem.Name = "colorsAAndBToolStripMenuItem";
			this.colorsAAndBToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.colorsAAndBToolStripMenuItem.Text = "Colors -> Sum (A and B)";
			this.colorsAAndBToolStripMenuItem.Click += new System.EventHandler(this.colorsAAndBToolStripMenuItem_Click);

			this.colorsInAAndNotInBToolStripMenuItem.Enabled = false;
			this.colorsInAAndNotInBToolStripMenuItem.Name = "colorsInAAndNotInBToolStripMenuItem";
			this.colorsInAAndNotInBToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.colorsInAAndNotInBToolStripMenuItem.Text = "Colors -> A but not in B";
			this.colorsInAAndNotInBToolStripMenuItem.Click += new System.EventHandler(this.colorsInAAndNotInBToolStripMenuItem_Click);

			this.colorsInBAndNotInAToolStripMenuItem.Enabled = false;
			this.colorsInBAndNotInAToolStripMenuItem.Name = "colorsInBAndNotInAToolStripMenuItem";
			this.colorsInBAndNotInAToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.colorsInBAndNotInAToolStripMenuItem.Text = "Colors -> B but not in A";
			this.colorsInBAndNotInAToolStripMenuItem.Click += new System.EventHandler(this.colorsInBAndNotInAToolStripMenuItem_Click);

			this.imageCompareToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.saveImageForCompareToolStripMenuItem,
				this.saveImageForComparer2ToolStripMenuItem,
				this.toolStripMenuItem20,
				this.compareToolStripMenuItem});
			this.imageCompareToolStripMenuItem.Name = "imageCompareToolStripMenuItem";
			this.imageCompareToolStripMenuItem.Size = new System.Drawing.Size(90, 20);
			this.imageCompareToolStripMenuItem.Text = "Color Compare";

			this.saveImageForCompareToolStripMenuItem.Enabled = false;
			this.saveImageForCompareToolStripMenuItem.Name = "saveImageForCompareToolStripMenuItem";
			this.saveImageForCompareToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
			this.saveImageForCompareToolStripMenuItem.Text = "Add Image to Comparer 1";
			this.saveImageForCompareToolStripMenuItem.Click += new System.EventHandler(this.saveImageForCompareToolStripMenuItem_Click);

			this.saveImageForComparer2ToolStripMenuItem.Enabled = false;
			this.saveImageForComparer2ToolStripMenuItem.Name = "saveImageForComparer2ToolStripMenuItem";
			this.saveImageForComparer2ToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
			this.saveImageForComparer2ToolStripMenuItem.Text = "Add Image to Comparer 2";
			this.saveImageForComparer2ToolStripMenuItem.Click += new System.EventHandler(this.saveImageForComparer2ToolStripMenuItem_Click);

			this.toolStripMenuItem20.Name = "toolStripMenuItem20";
			this.toolStripMenuItem20.Size = new System.Drawing.Size(206, 6);

			this.compareToolStripMenuItem.Enabled = false;
			this.compareToolStripMenuItem.Name = "compareToolStripMenuItem";
			this.compareToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
			this.compareToolStripMenuItem.Text = "Compare";
			this.compareToolStripMenuItem.Click += new System.EventHandler(this.compareToolStripMenuItem_Click);

			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.cameraKeysToolStripMenuItem,
				this.toolStripMenuItem4,
				this.aboutToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
			this.helpToolStripMenuItem.Text = "Help";

			this.cameraKeysToolStripMenuItem.Name = "cameraKeysToolStripMenuItem";
			this.cameraKeysToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
			this.cameraKeysToolStripMenuItem.Text = "Camera Keys";
			this.cameraKeysToolStripMenuItem.Click += new System.EventHandler(this.cameraKeysToolStripMenuItem_Click);

			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(145, 6);

			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
			this.aboutToolStripMenuItem.Text = "About";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);

			this.openFileDialog1.FileName = "openFileDialog1";

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(729, 479);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "FormMaster";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "CClouds";
			this.Load += new System.EventHandler(this.FormMaster_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormMaster_MouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormMaster_Paint);
			this.Shown += new System.EventHandler(this.FormMaster_Shown);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMaster_FormClosed);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormMaster_MouseDown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMaster_FormClosing);
			this.Resize += new System.EventHandler(this.FormMaster_Resize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormMaster_MouseMove);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Builds the controls, then wires Activated, Deactivate and MouseWheel, which
		/// InitializeComponent does not hook. Config gets its defaults before Config.regIniRead
		/// runs, so any value that call assigns replaces a default. The child windows are created
		/// hidden; the setMenu_* calls in FormMaster_Load later decide which ones appear. The
		/// thread delegates are created once here and passed to every loader thread started
		/// afterwards.
		/// </summary>
		public FormMaster()
		{
			InitializeComponent();
			Activated += new EventHandler(Form_Activated);
			Deactivate += new EventHandler(Form_Deactivate);
			MouseWheel += new MouseEventHandler(FormMaster_MouseWheel);
			
			//init Application Config
			Config.appCaption = "CClouds";
			Config.appVersion = "140";
			Config.lastFile = "";
			Config.lastDir = Application.StartupPath;

			//init BugTracker
			PtBugTracker.Init(this, Path.Combine(Application.StartupPath, "error.log"), Config.appCaption);
			Config.regIniRead();

			// The process runs at Normal priority here and in Form_Activated, and at BelowNormal
			// in Form_Deactivate, so its priority drops whenever another application has focus.
			Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;

			//Create Extra Windows.
			toolWin = new FormToolWin1(this);
			// Each child window gets this form as its owner reference and starts invisible. Its
			// visibility later follows the matching Config flag.
			toolWin.Visible = false;

			loadWin = new FormLoad(this);
			loadWin.Visible = false;

			clusterWin = new FormCluster(this);
			clusterWin.Visible = false;

			imgWin = new FormImg(this);
			imgWin.Visible = false;

			colorEditWin = new FormColorEdit(this);
			colorEditWin.Visible = false;

			statistikWin = new FormStatistik(this);
			statistikWin.Visible = false;

			compareWin = new FormCompare(this);
			compareWin.Visible = false;

			//Create Delegates
			m_Delegate_Thrd_Loader_Finished = new Delegate_Thrd_Loader_Finished(ThreadLoaderFinished);
			// These delegates point at the UI-side handlers. Thread_Loader and Thread_PostLoader
			// receive them at construction and use them to report progress, completion, abort and
			// error.
			m_Delegate_Thrd_PostLoader_Finished = new Delegate_Thrd_PostLoader_Finished(ThreadPostLoaderFinished);
			m_Delegate_Thrd_Progress = new Delegate_Thrd_Progress(threadProgress);
			m_Delegate_Thrd_Error = new Delegate_Thrd_Error(threadError);
			m_Delegate_Thrd_Abort = new Delegate_Thrd_Abort(threadAbort);
		}

        /// <summary>
        /// Aborts the background loader only if one was started; thrdLoader stays null until
        /// startLoaderThread runs. isAppExit is passed to Thread_Loader.Abort unchanged.
        /// </summary>
        public void StopLoaderThread(bool isAppExit)
        {
            if (thrdLoader != null)
            {
                thrdLoader.Abort(isAppExit);
            }
        }

		/// <summary>
		/// Same pattern for the post-loader, which exists only after a ThreadLoaderFinished run got
		/// as far as starting it.
		/// </summary>
		public void StopPostLoaderThread(bool isAppExit)
		{
            if (thrdPostLoader != null)
            {
                thrdPostLoader.Abort(isAppExit);
            }
		}

        /// <summary>
        /// Reached through m_Delegate_Thrd_Abort when a loader thread stops early. It draws a final
        /// progress frame, then resets to AppState.Default, which also drops the image, the pixel
        /// arrays, the undo history and the compare slots.
        /// </summary>
        private void threadAbort()
        {
            RenderEngine.renderProgress(100, "Aborting Operation...", false);
            SetAppState(AppState.Default);
        }

        /// <summary>
        /// Same reset as threadAbort, with an error text in the progress overlay. This path shows
        /// no dialog.
        /// </summary>
        private void threadError()
        {
            RenderEngine.renderProgress(100, "Error Processing Data...", false);
            SetAppState(AppState.Default);
        }

		/// <summary>
		/// Passes the loader's progress value, text and cancel flag to RenderEngine.renderProgress
		/// unchanged.
		/// </summary>
		private void threadProgress(int value, string str, bool showCancel)
		{
			RenderEngine.renderProgress(value, str, showCancel);
		}

		/// <summary>
		/// Runs when Thread_Loader completes. It returns to Default if the load was cancelled or no
		/// compressed pixel set exists. Otherwise it builds particles from either the compressed or
		/// the full array, depending on Config.removeIdenticalColors, renders the preview texture,
		/// pushes that texture onto the FBO history and starts Thread_PostLoader. loadCancel is
		/// checked again after each slow step, so an Escape pressed in the meantime still stops the
		/// chain before the post-loader starts.
		/// </summary>
		private void ThreadLoaderFinished()
		{
            if (loadCancel)
            {
                SetAppState(AppState.Default);
                return;
            }
            if (fCompressedPixels == null)
            {
                SetAppState(AppState.Default);
                return;
            }

            if (Config.removeIdenticalColors)
            {
                ParticleEngine2.init(ref fCompressedPixels.pixels, ref ParticleEngine2.ps1, true);
            }
            else
            {
                ParticleEngine2.init(ref fNonCompressedPixels.pixels, ref ParticleEngine2.ps1, true);
            }

            RenderEngine.renderProgress(100, "ParticleEngine ready...", true);

            if (loadCancel)
            {
                SetAppState(AppState.Default);
                return;
            }

            // updatePreviewImage fills RenderEngine.CurrentFBO from the new particles. It has to
            // run before the push below, which stores that FBO.
            updatePreviewImage(clusterView, true, ref ParticleEngine2.ps1);
            bitmapStack_ViewBmp.Push(RenderEngine.CurrentFBO);

            // SecondThreadLoading stays true while the post-loader works. SetAppState sets it
            // again for FileStackPreparing and clears it in every other state.
            RenderEngine.SecondThreadLoading = true;
            if (loadCancel)
            {
                SetAppState(AppState.Default);
                return;
            }
            SetAppState(AppState.FileStackPreparing);
            setMenu_ShowImage(Config.showOrgImage);

            // A new Thread_PostLoader is created for each load and replaces the reference to the
            // previous one, so StopPostLoaderThread reaches only the latest.
            thrdPostLoader = new Thread_PostLoader(this, m_Delegate_Thrd_Progress, m_Delegate_Thrd_PostLoader_Finished, m_Delegate_Thrd_Abort, m_Delegate_Thrd_Error);
            thrdPostLoader.start();
        }

        /// <summary>
        /// Final step of a load. It refreshes undo/redo availability, has ParticleEngine2 build the
        /// sets for the current view mode, and enables the full menu by entering
        /// FileLoadedAndProcessed.
        /// </summary>
        private void ThreadPostLoaderFinished()
        {
			checkUndoRedo();
			ParticleEngine2.GenerateSets(Config.engineViewMode);
			SetAppState(AppState.FileLoadedAndProcessed);
		}
		
		/// <summary>
		/// Loads FullSizeBmp on a background thread, so loadImage must have set FullSizeBmp first.
		/// clusterView is cleared because a fresh load carries no cluster data.
		/// </summary>
		public void startLoaderThread()
		{
            clusterView = false;
            thrdLoader = new Thread_Loader(this, this.FullSizeBmp, m_Delegate_Thrd_Progress, m_Delegate_Thrd_Loader_Finished, m_Delegate_Thrd_Abort, m_Delegate_Thrd_Error);
            thrdLoader.start();
		}
        private Thread_Loader thrdLoader;
        private Delegate_Thrd_Loader_Finished m_Delegate_Thrd_Loader_Finished;
        private Thread_PostLoader thrdPostLoader;
        private Delegate_Thrd_PostLoader_Finished m_Delegate_Thrd_PostLoader_Finished;
        private Delegate_Thrd_Progress m_Delegate_Thrd_Progress;
        private Delegate_Thrd_Error m_Delegate_Thrd_Error;
        private Delegate_Thrd_Abort m_Delegate_Thrd_Abort;



        /// <summary>
        /// Returns the result of RenderEngine.init. FormMaster_Shown checks
        /// RenderEngine.Initialized separately.
        /// </summary>
        public bool initGL()
        {
            return RenderEngine.init();
        }

		void Form_Activated(object sender, EventArgs e)
		{
			Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;
		}

        void FormMaster_Shown(object sender, System.EventArgs e)
		{
			this.toolStripStatusLabel1.Text = Config.appCaption + " V" + appVersionString + " (build " + Config.appVersion + ")";
			// If the render engine is not initialized, the form closes as soon as it is first
			// shown.
			if(!RenderEngine.Initialized) this.Close();
		}

		void Form_Deactivate(object sender, EventArgs e)
		{
			Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.BelowNormal;
		}

		/// <summary>
		/// Recomputes the GL viewport between the menu bar and the status bar and redraws at once.
		/// The viewport is offset by statusStrip1.Height and spans the client height minus both
		/// bars. With the designer sizes (a 729 by 479 client, a 22 pixel status strip and a 24
		/// pixel menu) this gives offsetY 22, height 433, width 729 and menuHeight 46.
		/// showHUDToolStripMenuItem_Click calls this handler directly.
		/// </summary>
		void FormMaster_Resize(object sender, System.EventArgs e)
		{
			int offsetY = 0;
			int offsetX = 0;
			int width = ClientSize.Width, height = ClientSize.Height;
			Rectangle bounds = this.ClientRectangle;
			
			offsetY = statusStrip1.Height;
			height	= bounds.Height - statusStrip1.Height - menuStrip1.Height;
			offsetX = 0;
			width	= bounds.Width;
			int menuHeight = statusStrip1.Height + menuStrip1.Height;
			RenderEngine.resize(offsetX, offsetY, width, height,menuHeight);
			RenderEngine.render();
		}

		/// <summary>
		/// Rendering is skipped during AppState.FileLoading; in every other state a paint draws one
		/// frame through render().
		/// </summary>
		void FormMaster_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if(appState != AppState.FileLoading)
                render();
		}

		/// <summary>
		/// SetAppState(Default) runs first so that data and menus start empty. Each setMenu_* call
		/// then writes the stored Config value back and sets its check mark, so Config and the
		/// menus agree from the start. Config.histoStatEntry1 is created only after that reset,
		/// because the Default branch initializes it only if it already exists.
		/// </summary>
		void FormMaster_Load(object sender, System.EventArgs e)
		{
			//Reset Menu / DefaultSettings
			this.SetAppState(AppState.Default);

			setMenu_ParticleDrawMode(Config.particleDrawMode);
			setMenu_ParticleSize(Config.particleSize);
			setMenu_RotationSpeed(Config.autoRotationSpeed);
			setMenu_ColorModel(Config.colorSpace);
			setMenu_ShowAxisCaptions(Config.showAxisCaptions);
            setMenu_ShowBorders(Config.showBorders);
			setMenu_ShowSubGridShape(Config.showSubGridShape);
			setMenu_ShowHUD(Config.showHUD);
			setMenu_ShowImage(Config.showOrgImage);
			setMenu_CameraKeys(Config.showHelper);
			setMenu_Settings(Config.showToolWin);
			setMenu_CameraSpeed(Config.camSpeedMulti);
			setMenu_RenderMode(Config.renderMode);
			setMenu_ShowAxis(Config.showAxis);
			setMenu_ShowGroundGrid(Config.showGroundGrid);
			setMenu_SwitchMouseControl(Config.switchMouseControl);
			setMenu_ImgViewer(Config.showImgViewer);
			setMenu_ColorEdit(Config.showColorEdit);
			setMenu_Statistic(Config.showStatistic);
			setMenu_ShowAxisMultiViewCaptions(Config.showAxisMultiViewCaptions);
			setMenu_ShowImageStatistic(Config.imageStatisticMode);
			setViewMode(EngineViewMode.SingleViewMaster);
            setMenu_FrameLimiter(Config.enableFrameLimiter);
            setMenu_AlphaBlendImages(Config.enableAlphaBlendImages);

            Config.histoStatEntry1 = new HistoStatEntry();

			// The image window's GL context is created once here. FormClosing releases it through
			// ReleaseGLContext.
			imgWin.CreateGLContext();

			//Set Window Position
			Rectangle bounds = System.Windows.Forms.Screen.GetBounds(this);
			// Saved bounds are clamped to the current screen. A saved left of 3000 on a 1920 pixel
			// wide screen becomes 1900, which keeps at least 20 pixels of the window on screen.
			// Width and height are capped at the screen size.
			this.Left = PtMath.Clamp(Config.mainLeft, 0, bounds.Width-20);
			this.Top = PtMath.Clamp(Config.mainTop, 0, bounds.Height-20);
			this.Width  = PtMath.Clamp(Config.mainWidth, 0, bounds.Width);
			this.Height = PtMath.Clamp(Config.mainHeight, 0, bounds.Height);
			if(Config.mainMaximized)
				WindowState = FormWindowState.Maximized;
			else
				WindowState = FormWindowState.Normal;
			
			// Recent Files
			foreach (string entry in Config.recentFiles)
			{
				// Each recent entry shows only the file name, while Tag keeps the full path that
				// RecentFilesToolStripMenuItemClick reads. The menu order matches the order of
				// Config.recentFiles, and AddRecentFile depends on that.
				ToolStripMenuItem mnuRecentFile = new ToolStripMenuItem();
				mnuRecentFile.Name = "toolStripMenuItemRencentFile" +  Path.GetFileName(entry);
				mnuRecentFile.Text =  Path.GetFileName(entry);
				mnuRecentFile.Tag = entry;
				mnuRecentFile.Click += new EventHandler(RecentFilesToolStripMenuItemClick);
				recentFilesToolStripMenuItem.DropDownItems.Add(mnuRecentFile);
			}
		}

		/// <summary>
		/// Moves Config.lastFile to the top of both Config.recentFiles and the Recent Files menu.
		/// It finds the entry's index in the list and removes the menu item at that same index, so
		/// the two must stay in the same order. Example: with [a, b, c] and lastFile b, the index
		/// is 1, both b entries are removed, and b is reinserted first, giving [b, a, c]. A file
		/// not yet in the list is simply inserted at the top.
		/// </summary>
		private void AddRecentFile()
		{
			int counter = 0;
			bool isRecentFile = false;
			foreach (string entry in Config.recentFiles)
			{
				if (Config.lastFile.Equals(entry))
				{
					isRecentFile = true;
					break;
				}
				counter++;
			}

			if (isRecentFile)
			{
				Config.recentFiles.RemoveAt(counter);
				recentFilesToolStripMenuItem.DropDownItems.RemoveAt(counter);
			}

			Config.recentFiles.Insert(0, Config.lastFile);
			ToolStripMenuItem mnuRecentFile = new ToolStripMenuItem();
			mnuRecentFile.Name = "toolStripMenuItemRencentFile" + Path.GetFileName(Config.lastFile);
			mnuRecentFile.Text = Path.GetFileName(Config.lastFile);
			mnuRecentFile.Tag = Config.lastFile;
			mnuRecentFile.Click += new EventHandler(RecentFilesToolStripMenuItemClick);
			recentFilesToolStripMenuItem.DropDownItems.Insert(0, mnuRecentFile);
		}

		/// <summary>
		/// A recent path that no longer exists does nothing. Otherwise the path becomes both
		/// Config.lastFile and CurrentFile, moves to the top of the list and is loaded.
		/// </summary>
		void RecentFilesToolStripMenuItemClick(object sender, EventArgs e)
		{
			ToolStripMenuItem fileMenuItem = (ToolStripMenuItem)sender;
			string path = (string)fileMenuItem.Tag;
			if (!File.Exists(path)) return;

			Config.lastFile = path;
			Config.lastDir = Path.GetDirectoryName(path);
			CurrentFile = Config.lastFile;
			AddRecentFile();
			loadImage();
		}
		#region StateMachine
		/// <summary>
		/// APP STATE MACHINE FUNCTION
		/// Steuert und Aktiviert/Deaktiviert die Menusektionen in Abhängigkeit des Programmstatus.
		/// </summary>
		/// <param name="state">Gewünschte Zuständigkeit</param>
		public void SetAppState( AppState state )
		{
			// Every state change goes through this method. The switch sets the cursor, the
			// progress overlay, the title and which menu items are enabled. After the switch, for
			// every state, undo/redo and compare availability are rechecked, the image, compare
			// and statistics windows receive the new state, appState is stored and pending
			// messages are processed. appState is assigned only after the switch, so code inside
			// the switch still sees the previous state.
			switch( state )
			{
				//Keine Datei
                case AppState.Default:
                    //Programmzustand Status Info
                    this.Cursor = Cursors.Default;
                    RenderEngine.RenderProgress = false;

                    //Programmdaten
                    ParticleEngine2.clear(ref ParticleEngine2.ps1);
                    // The reset discards the particles of the first set, the full-size bitmap,
                    // every pixel array and the index map. Code that reads fNonCompressedPixels,
                    // fCompressedPixels or fResizedOrgPixels must expect null until a new load
                    // replaces them.
                    RenderEngine.PixelCount = 0;
                    FullSizeBmp = null;
                    fNonCompressedPixels = null;
                    fCompressedPixels = null;
                    fIdentIndices = null;
                    fResizedOrgPixels = null;
                    // Both the undo history and the compare slots are emptied, so the checks after
                    // the switch disable Undo, Redo and Compare.
                    clearCompare();
                    clearUndo();

                    // The histogram entries are reset in place and only if they exist. On the
                    // first call from FormMaster_Load both are still null.
                    if (Config.histoStatEntry1 != null)
                        Config.histoStatEntry1.Init();
                    if (Config.histoStatEntry2 != null)
                        Config.histoStatEntry2.Init();

                    // Both texture buffers are released and both image overlays hidden, so no
                    // thumbnail of the discarded image stays on screen.
                    RenderEngine.CurrentFBO.ReleaseBuffer();
                    RenderEngine.SecondFBO.ReleaseBuffer();
                    RenderEngine.SecondThreadLoading = false;

                    RenderEngine.ShowFBOLeft = false;
                    RenderEngine.ShowFBORight = false;

                    //Programmmenu
                    saveImageForCompareToolStripMenuItem.Enabled = false;
                    saveImageForComparer2ToolStripMenuItem.Enabled = false;
                    modifyLoadedImageToolStripMenuItem.Enabled = false;
                    clusteringToolStripMenuItem.Enabled = false;
                    standardViewToolStripMenuItem.Enabled = false;
                    clearAllToolStripMenuItem.Enabled = false;
                    secondEngineToolStripMenuItem.Enabled = false;
                    singleViewToolStripMenuItem.Enabled = false;
					singleViewSecondToolStripMenuItem.Enabled = false;
					dualViewToolStripMenuItem.Enabled = false;
                    colorsAAndBToolStripMenuItem.Enabled = false;
                    colorsInAOrBToolStripMenuItem.Enabled = false;
                    colorsInAAndNotInBToolStripMenuItem.Enabled = false;
                    colorsInBAndNotInAToolStripMenuItem.Enabled = false;
                    colorsEqualToolStripMenuItem.Enabled = false;
                    clearSecondEngineToolStripMenuItem.Enabled = false;

                    // clusterView is cleared and the cluster window hidden, since no data is left
                    // to cluster.
                    clusterView = false;
                    clusterWin.Hide();
                    this.Text = Config.appCaption;
                    break;

				//Datei wird geladen
                case AppState.FileLoading:
                    //Programmzustand Status Info
                    this.Cursor = Cursors.WaitCursor;
                    // Loading sets the wait cursor and the progress overlay. Modify and Clear All
                    // are the only data commands left enabled; everything that needs finished data
                    // is off.
                    RenderEngine.RenderProgress = true;
                    RenderEngine.SecondThreadLoading = false;

                    //Programmmenu
                    saveImageForCompareToolStripMenuItem.Enabled = false;
                    saveImageForComparer2ToolStripMenuItem.Enabled = false;
                    modifyLoadedImageToolStripMenuItem.Enabled = true;
                    clusteringToolStripMenuItem.Enabled = false;
                    standardViewToolStripMenuItem.Enabled = false;
                    clearAllToolStripMenuItem.Enabled = true;
                    secondEngineToolStripMenuItem.Enabled = false;
                    singleViewToolStripMenuItem.Enabled = false;
					singleViewSecondToolStripMenuItem.Enabled = false;
					dualViewToolStripMenuItem.Enabled = false;
                    colorsAAndBToolStripMenuItem.Enabled = false;
                    colorsInAOrBToolStripMenuItem.Enabled = false;
                    colorsInAAndNotInBToolStripMenuItem.Enabled = false;
                    colorsInBAndNotInAToolStripMenuItem.Enabled = false;
                    colorsEqualToolStripMenuItem.Enabled = false;
                    clearSecondEngineToolStripMenuItem.Enabled = false;
                    // The title shows only the file name of CurrentFile; the Default branch sets
                    // it back to the bare caption.
                    this.Text = Config.appCaption + " [" + Path.GetFileName(CurrentFile.ToString()) + "]";
                    break;


				//Datei ist geladen und kann noch bearbeitet werden (Preview)
                case AppState.FileLoaded:
                    //Programmzustand Status Info
                    this.Cursor = Cursors.Default;
                    // Preview state. The compare slots can be filled, but clustering and Restore
                    // Load Data stay off until processing has finished. setMenu_ShowImage derives
                    // the overlay visibility again from the current FBOs.
                    RenderEngine.RenderProgress = false;
                    RenderEngine.SecondThreadLoading = false;
                    setMenu_ShowImage(Config.showOrgImage);

                    //Programmmenu
                    modifyLoadedImageToolStripMenuItem.Enabled = true;
                    clusteringToolStripMenuItem.Enabled = false;
                    standardViewToolStripMenuItem.Enabled = false;
                    clearAllToolStripMenuItem.Enabled = true;
                    saveImageForCompareToolStripMenuItem.Enabled = true;
                    saveImageForComparer2ToolStripMenuItem.Enabled = true;

                    // Without cluster data, every MultiView item depends on whether SecondFBO is
                    // initialized. In cluster view the set-comparison items stay off and only view
                    // switching and clearing remain; viewClustering also moves any set-comparison
                    // view back to DualView to match.
                    if (!clusterView)
                    {
                        secondEngineToolStripMenuItem.Enabled = true;
                        singleViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						singleViewSecondToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						dualViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsAAndBToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsInAOrBToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsInAAndNotInBToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsInBAndNotInAToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsEqualToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        clearSecondEngineToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                    }
                    else
                    {
                        secondEngineToolStripMenuItem.Enabled = true;
                        singleViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						singleViewSecondToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						dualViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsAAndBToolStripMenuItem.Enabled = false;
                        colorsInAOrBToolStripMenuItem.Enabled = false;
                        colorsInAAndNotInBToolStripMenuItem.Enabled = false;
                        colorsInBAndNotInAToolStripMenuItem.Enabled = false;
                        colorsEqualToolStripMenuItem.Enabled = false;
                        clearSecondEngineToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                    }
                    this.Text = Config.appCaption + " [" + Path.GetFileName(CurrentFile.ToString()) + "]";
                    break;

				//Datei wird in den Undo/Redo Speicher geschoben
				case AppState.FileStackPreparing:
					//Programmzustand Status Info
					this.Cursor = Cursors.Default;
					// Same menus as FileLoaded, but SecondThreadLoading stays true while
					// Thread_PostLoader runs. ThreadPostLoaderFinished then moves on to
					// FileLoadedAndProcessed.
					RenderEngine.RenderProgress = false;
					RenderEngine.SecondThreadLoading = true;

					//Programmmenu
					modifyLoadedImageToolStripMenuItem.Enabled = true;
					clusteringToolStripMenuItem.Enabled = false;
					standardViewToolStripMenuItem.Enabled = false;
					clearAllToolStripMenuItem.Enabled = true;
					saveImageForCompareToolStripMenuItem.Enabled = true;
					saveImageForComparer2ToolStripMenuItem.Enabled = true;
					if (!clusterView)
					{
						secondEngineToolStripMenuItem.Enabled = true;
						singleViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						singleViewSecondToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						dualViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						colorsAAndBToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						colorsInAOrBToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						colorsInAAndNotInBToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						colorsInBAndNotInAToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						colorsEqualToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        clearSecondEngineToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
					}
					else
					{
						secondEngineToolStripMenuItem.Enabled = true;
						singleViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						singleViewSecondToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						dualViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						colorsAAndBToolStripMenuItem.Enabled = false;
						colorsInAOrBToolStripMenuItem.Enabled = false;
						colorsInAAndNotInBToolStripMenuItem.Enabled = false;
						colorsInBAndNotInAToolStripMenuItem.Enabled = false;
						colorsEqualToolStripMenuItem.Enabled = false;
                        clearSecondEngineToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
					}
					this.Text = Config.appCaption + " [" + Path.GetFileName(CurrentFile.ToString()) + "]";
					break;

				//Datei ist geladen und wurde schon bearbeitet
                case AppState.FileLoadedAndProcessed:
                    //Programmzustand Status Info
                    this.Cursor = Cursors.Default;
                    // Fully processed state. Clustering and Restore Load Data become available on
                    // top of the FileLoaded set. The window title is left as it was.
                    RenderEngine.RenderProgress = false;
                    RenderEngine.SecondThreadLoading = false;

                    //Programmmenu
                    modifyLoadedImageToolStripMenuItem.Enabled = true;
                    clusteringToolStripMenuItem.Enabled = true;
                    standardViewToolStripMenuItem.Enabled = true;
                    clearAllToolStripMenuItem.Enabled = true;
                    saveImageForCompareToolStripMenuItem.Enabled = true;
                    saveImageForComparer2ToolStripMenuItem.Enabled = true;
                    if (!clusterView)
                    {
                        secondEngineToolStripMenuItem.Enabled = true;
                        singleViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						singleViewSecondToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						dualViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsAAndBToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsInAOrBToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsInAAndNotInBToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsInBAndNotInAToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsEqualToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        clearSecondEngineToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                    }
                    else
                    {
                        secondEngineToolStripMenuItem.Enabled = true;
                        singleViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						singleViewSecondToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
						dualViewToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                        colorsAAndBToolStripMenuItem.Enabled = false;
                        colorsInAOrBToolStripMenuItem.Enabled = false;
                        colorsInAAndNotInBToolStripMenuItem.Enabled = false;
                        colorsInBAndNotInAToolStripMenuItem.Enabled = false;
                        colorsEqualToolStripMenuItem.Enabled = false;
                        clearSecondEngineToolStripMenuItem.Enabled = RenderEngine.SecondFBO.IsInitialized;
                    }
                    break;

				//Datei wird bearbeitet
                case AppState.Processing:
                    //Programmzustand Status Info
                    this.Cursor = Cursors.WaitCursor;
                    // While processing, view switching, set comparisons and the compare slots are
                    // disabled, but Copy Particles stays enabled. The wait cursor is set, but the
                    // progress overlay is not.
                    RenderEngine.RenderProgress = false;
                    RenderEngine.SecondThreadLoading = false;
                    modifyLoadedImageToolStripMenuItem.Enabled = true;
                    clusteringToolStripMenuItem.Enabled = true;
                    standardViewToolStripMenuItem.Enabled = true;
                    clearAllToolStripMenuItem.Enabled = true;
                    saveImageForCompareToolStripMenuItem.Enabled = false;
                    saveImageForComparer2ToolStripMenuItem.Enabled = false;
                    secondEngineToolStripMenuItem.Enabled = true;
                    singleViewToolStripMenuItem.Enabled = false;
					singleViewSecondToolStripMenuItem.Enabled = false;
					dualViewToolStripMenuItem.Enabled = false;
                    colorsAAndBToolStripMenuItem.Enabled = false;
                    colorsInAOrBToolStripMenuItem.Enabled = false;
                    colorsInAAndNotInBToolStripMenuItem.Enabled = false;
                    colorsInBAndNotInAToolStripMenuItem.Enabled = false;
                    colorsEqualToolStripMenuItem.Enabled = false;
                    clearSecondEngineToolStripMenuItem.Enabled = false;
					break;
			}

			//Undoü Überprüfen
			checkUndoRedo();

			//CompareBilder?
			checkCompare();

			//Imgwin laden
			imgWin.SetState(state);
			//Compare-Win laden
			compareWin.SetState(state);

			//Histo Win laden
			statistikWin.SetState(state);

			//State Merken
			appState = state;

			//Windows Über die Statusänderung Informieren, evt. Messages verarbeiten.
			Application.DoEvents();
		}
		#endregion

		/// <summary>
		/// Draws one frame: RenderEngine.update, then renderSelection, then render. Exceptions from
		/// update are swallowed so that the frame is still drawn. A false result from
		/// RenderEngine.render is returned to the caller; FormMaster_Paint does not read it.
		/// </summary>
		public bool render()
		{
			try
			{
				RenderEngine.update();
			}
			catch
			{
				;
			}
			RenderEngine.renderSelection();
			if(!RenderEngine.render())
			{
				//Wenn das Rendern misslingt, Fehlersituation kontrolliert beenden
				return false;
			}
			return true;
		}

		/// <summary>
		/// Camera keys only set motion flags on Camera, and those flags stay set until OnKeyUp
		/// clears them. Arrow, paging, zoom and numpad move keys usually arrive here through
		/// PreProcessMessage. Any exception is shown in a message box instead of being passed on.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			try
			{
				switch(e.KeyCode)
				{
					// Escape stops every background job (clustering, particle loading and both
					// loader threads) and sets loadCancel for the loops that run on the UI thread.
					// Handled stays false, so base key processing still runs.
					case Keys.Escape: 
						clusterer.AbortCalculation();
                        ParticleEngine2.setCancelLoading();
						StopLoaderThread(false);
						StopPostLoaderThread(false);
						loadCancel = true;
						e.Handled = false;
						break;
					
						//Camera Control
						// Zoom Out
					case Keys.Subtract :
						Camera.ZoomOut = true;
						e.Handled = true;
						break;
						// Zoom In
					case Keys.Add :
						Camera.ZoomIn = true;
						e.Handled = true;
						break;
						// Move Left
					case Keys.NumPad4 : 
						Camera.MoveLeft = true;
						e.Handled = true;
						break;
						// Move Right
					case Keys.NumPad6 :
						Camera.MoveRight = true;
						e.Handled = true;
						break;
						// Move Up
					case Keys.NumPad8 :
						Camera.MoveUp = true;
						e.Handled = true;
						break;
						// Move Down
					case Keys.NumPad2 :
						Camera.MoveDown = true;
						e.Handled = true;
						break;
					// OemPeriod and OemMinus repeat NumPad4 and NumPad6, and OnKeyUp clears the
					// same flags for them.
					case Keys.OemPeriod:
						Camera.MoveLeft = true;
						e.Handled = true;
						break;
					case Keys.OemMinus:
						Camera.MoveRight = true;
						e.Handled = true;
						break;
					case Keys.Left:
						Camera.RotateLeft = true;
						e.Handled = true;
						break;
					case Keys.Right:
						Camera.RotateRight = true;
						e.Handled = true;
						break;
					case Keys.Up:
						Camera.MoveUp = true;
						e.Handled = true;
						break;
					case Keys.Down:
						Camera.MoveDown = true;
						e.Handled = true;
						break;
					case Keys.PageUp : 
						Camera.MovePageUp = true;
						e.Handled = true;
						break;
					case Keys.PageDown :
						Camera.MovePageDown = true;
						e.Handled = true;
						break;
						// Ignore those
					case Keys.NumPad3 :

                        break;
					case Keys.NumPad5 :

						break;
					case Keys.NumPad7 :

						break;
                    case Keys.Separator:

                        break;
				}


				// fIsControl records whether Ctrl is held, and MouseDown passes it to
				// ParticleEngine2.selectParticle. Calls forwarded from PreProcessMessage carry no
				// modifiers, so pressing an arrow key clears the flag.
				fIsControl = false;
				if(e.Control)
				{
					fIsControl = true;
				}

				// KeyData includes the modifier keys, so only a bare digit matches Keys.D1 to
				// Keys.D9, and Ctrl+1 to Ctrl+8 stay free for the particle size shortcuts.
				// Example: D1 selects RGB and D9 selects HSV.
				if(e.KeyData != Keys.Control && e.KeyData != Keys.Alt)
				{
					switch(e.KeyData)
					{
						case Keys.D1:
							setMenu_ColorModel(ColorSpace.RGB);
							e.Handled = true;
							break;
						case Keys.D2:
							setMenu_ColorModel(ColorSpace.I1I2I3);
							e.Handled = true;
							break;
						case Keys.D3:
							setMenu_ColorModel(ColorSpace.CMY);
							e.Handled = true;
							break;
						case Keys.D4:
							setMenu_ColorModel(ColorSpace.CIEXYZ);
							e.Handled = true;
							break;
						case Keys.D5:
							setMenu_ColorModel(ColorSpace.xyY);
							e.Handled = true;
							break;
						case Keys.D6:
							setMenu_ColorModel(ColorSpace.CIELUV);
							e.Handled = true;
							break;
						case Keys.D7:
							setMenu_ColorModel(ColorSpace.CIELAB);
							e.Handled = true;
							break;
						case Keys.D8:
							setMenu_ColorModel(ColorSpace.HunterLAB);
							e.Handled = true;
							break;
						case Keys.D9:
							setMenu_ColorModel(ColorSpace.HSV);
							e.Handled = true;
							break;
					}
				}
				// The base handler runs after the custom handling, so other KeyDown subscribers
				// see Handled already set for camera and digit keys.
				base.OnKeyDown (e);
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, "Operation failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Clears the flags set by OnKeyDown. Up and NumPad8 both clear MoveUp, and Down and
		/// NumPad2 both clear MoveDown, so releasing either key stops the motion started by the
		/// other. fIsControl is set again from the modifiers of the released key.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{			
			try
			{
				switch(e.KeyCode)
				{
					case Keys.Left:
						Camera.RotateLeft = false;
						e.Handled = true;
						break;
					case Keys.Right:
						Camera.RotateRight = false;
						e.Handled = true;
						break;
					case Keys.Up:
						Camera.MoveUp = false;
						e.Handled = true;
						break;
					case Keys.Down:
						Camera.MoveDown = false;
						e.Handled = true;
						break;
					case Keys.PageUp : 
						Camera.MovePageUp = false;
						e.Handled = true;
						break;
					case Keys.PageDown :
						Camera.MovePageDown = false;
						e.Handled = true;
						break;
					
                    // Zoom Out
					case Keys.Subtract :
						Camera.ZoomOut = false;
						e.Handled = true;
						break;
						// Zoom In
					case Keys.Add :
						Camera.ZoomIn = false;
						e.Handled = true;
						break;
						// Move Left
					case Keys.OemPeriod:
					case Keys.NumPad4 :
						Camera.MoveLeft = false;
						e.Handled = true;
						break;
						// Move Right
					case Keys.OemMinus:
					case Keys.NumPad6 :
						Camera.MoveRight = false;
						e.Handled = true;
						break;
						// Move Up
					case Keys.NumPad8 :
						Camera.MoveUp = false;
						e.Handled = true;
						break;
						// Move Down
					case Keys.NumPad2 :
						Camera.MoveDown = false;
						e.Handled = true;
						break;
				}
				
				if(e.Control)
				{
					fIsControl = true;
				}
				else
				{
					fIsControl = false;
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, "Operation failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode=true),
		System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, UnmanagedCode=true)]
		public override bool PreProcessMessage(ref Message msg)
		{
			// Only WM_KEYDOWN messages are intercepted. WinForms treats arrow and paging keys as
			// navigation keys, so those keys, together with the zoom and move keys, go straight to
			// OnKeyDown and are reported as handled. Key-up messages are not intercepted here.
			if (msg.Msg == 0x0100)
			{
				// WParam carries the virtual key code, which maps onto a Keys value with no
				// modifiers. The KeyEventArgs built from it therefore reports Control as false.
				Keys keyCode = (Keys) (int) msg.WParam;
                switch (keyCode)
				{ 
					//Camera
					case Keys.Left :
					case Keys.Right :
					case Keys.Up :
					case Keys.Down :
					case Keys.PageUp :
					case Keys.PageDown :
						OnKeyDown(new KeyEventArgs(keyCode));
						msg.Result = (IntPtr) 1;
						return true;
						// Zoom / Move
					case Keys.Subtract :
                    case Keys.Add :
                    case Keys.OemPeriod :
                    case Keys.OemMinus :
                    case Keys.NumPad4 :
                    case Keys.NumPad6 :
                    case Keys.NumPad8 :
                    case Keys.NumPad2 :
                        OnKeyDown(new KeyEventArgs(keyCode));
						msg.Result = (IntPtr) 1;
						return true;
                        //zu ignorieren
                    case Keys.NumPad3 :
                    // NumPad3, NumPad5, NumPad7 and Separator fall through to base processing,
                    // matching the empty cases in OnKeyDown.
                    case Keys.NumPad5 :
                    case Keys.NumPad7 :
                    case Keys.Separator:
                        break;
				}
			}
			return base.PreProcessMessage(ref msg);
		}

		/// <summary>
		/// The mouse position goes to RenderEngine on every move. The drag button is left normally
		/// and right when Config.switchMouseControl is set; while it is held, every position is
		/// passed to Camera.setKey_Mouse. Otherwise only the cursor changes: a cross while
		/// RenderEngine.ItemSelected is true, the wait cursor while Config.useWaitCursor is set,
		/// and the default cursor in all other cases.
		/// </summary>
		void FormMaster_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			fMouseX = e.X;
			fMouseY = e.Y;
			RenderEngine.MouseX = e.X;
			RenderEngine.MouseY = e.Y;
			if((!Config.switchMouseControl && e.Button == MouseButtons.Left)  || (Config.switchMouseControl && e.Button == MouseButtons.Right))
			{
				if(Config.useWaitCursor) this.Cursor = Cursors.WaitCursor; else this.Cursor = Cursors.Hand;
				Camera.MouseLeft = true;
				Camera.setKey_Mouse(fMouseX, fMouseY);
			}
			else
			{
				if(RenderEngine.ItemSelected) 
				{
					if(Config.useWaitCursor) 
						this.Cursor = Cursors.WaitCursor; 
					else 
						this.Cursor = Cursors.Cross;
				}
				else
				{
					if(Config.useWaitCursor) 
						this.Cursor = Cursors.WaitCursor; 
					else
						this.Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// The drag button starts a camera drag. The other button passes RenderEngine's selection
		/// color to ParticleEngine2.selectParticle. Selection is skipped while ShowWaitRender is
		/// raised, so a click during a slow rebuild does nothing.
		/// </summary>
		void FormMaster_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{

			fMouseX = e.X;
			fMouseY = e.Y;
			if((!Config.switchMouseControl && e.Button == MouseButtons.Left)  || (Config.switchMouseControl && e.Button == MouseButtons.Right))
			{
				if(Config.useWaitCursor) this.Cursor = Cursors.WaitCursor; else this.Cursor = Cursors.Hand;
				Camera.MouseLeft = true;
				Camera.setKey_MouseClick(fMouseX, fMouseY);
			}
			else
			{

				if((!Config.switchMouseControl && e.Button == MouseButtons.Right) && !RenderEngine.ShowWaitRender || (Config.switchMouseControl && e.Button == MouseButtons.Left) && !RenderEngine.ShowWaitRender)
				{
					// useWaitCursor stays raised for the whole selection, so MouseMove keeps
					// showing the wait cursor, and DoEvents lets that cursor appear before the
					// work starts.
					Config.useWaitCursor = true;
					this.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    // A true result means the selection changed the particle set. The preview is
                    // rebuilt from the updated particles and the result is pushed as a new undo
                    // entry.
                    if(ParticleEngine2.selectParticle(RenderEngine.SelectionColorR, RenderEngine.SelectionColorG, RenderEngine.SelectionColorB, clusterView, fIsControl, ref ParticleEngine2.ps1))
                    {
                        updatePreviewImage(this.clusterView, true, ref ParticleEngine2.ps1);
                        saveToUndo();
                    }
                    Config.useWaitCursor = false;
					this.Cursor = Cursors.Cross;
                    Application.DoEvents();
                }
			}
		}

        /// <summary>
        /// Builds the viewer image from the current particles. Each pixel keeps its own color, or
        /// its cluster color when clusterCalc is true, unless its particle is hidden, in which case
        /// the pixel turns black. The result is uploaded into RenderEngine.CurrentFBO at ImageWidth
        /// by ImageHeight, and a reduced copy of it refreshes the color statistics.
        /// </summary>
        public void updatePreviewImage(bool clusterCalc, bool setPictureBox, ref ParticleSet ps)
        {
            // A missing or empty particle array leaves both the preview and the FBO untouched.
            if (ps.particles == null) return;
            if (ps.particles.Length == 0) return;
            byte[] rgbBytes = null;
            int src;
            int pixels;
            int i;
            int dst;
            int j;

            // Four cases follow: compressed or full particle list, each with original or cluster
            // colors. The output has four bytes per pixel while the source has three. The fourth
            // byte is never written and stays zero from allocation.
            if (Config.removeIdenticalColors)
            {
                j = 0;
                if (clusterCalc)
                {
                    pixels = this.fNonCompressedPixels.pixels.Length / 3;
                    rgbBytes = new byte[pixels * 4];
                    for (i = 0; i < pixels; i++)
                    {
                        src = 3 * i;
                        // With compressed colors there is one particle per distinct color, so the
                        // pixel's particle is found through fIdentIndices, as in the example on
                        // that field.
                        j = this.fIdentIndices[src] / 3;
                        dst = 4 * i;
                        // A pixel turns black only when its particle is hidden and the pixel's own
                        // bytes still equal that particle's compressed color.
                        if (!ps.particles[j].Visible && fNonCompressedPixels.pixels[src] == fCompressedPixels.pixels[fIdentIndices[src]] && fNonCompressedPixels.pixels[src + 1] == fCompressedPixels.pixels[fIdentIndices[src + 1]] && fNonCompressedPixels.pixels[src + 2] == fCompressedPixels.pixels[fIdentIndices[src + 2]])
                        {
                            rgbBytes[dst] = rgbBytes[dst + 1] = rgbBytes[dst + 2] = 0;
                        }
                        else
                        {
                            // In this mode fClusterPixels is cloned from fCompressedPixels in
                            // viewClustering and has the same layout, so the same fIdentIndices
                            // lookup gives the pixel's cluster color.
                            rgbBytes[dst] = fClusterPixels.pixels[fIdentIndices[src]];
                            rgbBytes[dst + 1] = fClusterPixels.pixels[fIdentIndices[src + 1]];
                            rgbBytes[dst + 2] = fClusterPixels.pixels[fIdentIndices[src + 2]];
                        }
                    }
                }
                else
                {
                    pixels = this.fNonCompressedPixels.pixels.Length / 3;
                    rgbBytes = new byte[pixels * 4];
                    for (i = 0; i < pixels; i++)
                    {
                        src = 3 * i;
                        j = this.fIdentIndices[src] / 3;
                        dst = 4 * i;
                        if (!ps.particles[j].Visible && fNonCompressedPixels.pixels[src] == fCompressedPixels.pixels[fIdentIndices[src]] && fNonCompressedPixels.pixels[src + 1] == fCompressedPixels.pixels[fIdentIndices[src + 1]] && fNonCompressedPixels.pixels[src + 2] == fCompressedPixels.pixels[fIdentIndices[src + 2]])
                        {
                            rgbBytes[dst] = rgbBytes[dst + 1] = rgbBytes[dst + 2] = 0;
                        }
                        else
                        {
                            rgbBytes[dst] = fNonCompressedPixels.pixels[src];
                            rgbBytes[dst + 1] = fNonCompressedPixels.pixels[src + 1];
                            rgbBytes[dst + 2] = fNonCompressedPixels.pixels[src + 2];
                        }
                    }
                }
            }
            else if (clusterCalc)
            {
                pixels = this.fNonCompressedPixels.pixels.Length / 3;
                rgbBytes = new byte[pixels * 4];
                for (i = 0; i < pixels; i++)
                {
                    src = 3 * i;
                    dst = 4 * i;
                    // Without compression, particle i belongs to pixel i. The pixel turns black
                    // only if that particle is hidden and still has the pixel's color.
                    if (!ps.particles[i].Visible && ps.particles[i].R == fNonCompressedPixels.pixels[src + 2] && ps.particles[i].G == fNonCompressedPixels.pixels[src + 1] && ps.particles[i].B == fNonCompressedPixels.pixels[src])
                    {
                        rgbBytes[dst] = rgbBytes[dst + 1] = rgbBytes[dst + 2] = 0;
                    }
                    else
                    {
                        // Here fClusterPixels is a clone of the full pixel array, so it is indexed
                        // by src directly.
                        rgbBytes[dst] = fClusterPixels.pixels[src];
                        rgbBytes[dst + 1] = fClusterPixels.pixels[src + 1];
                        rgbBytes[dst + 2] = fClusterPixels.pixels[src + 2];
                    }
                }
            }
            else
            {
                pixels = this.fNonCompressedPixels.pixels.Length / 3;
                rgbBytes = new byte[pixels * 4];
                for (j = 0; j < pixels; j++)
                {
                    src = 3 * j;
                    dst = 4 * j;
                    if (!ps.particles[j].Visible && ps.particles[j].R == fNonCompressedPixels.pixels[src + 2] && ps.particles[j].G == fNonCompressedPixels.pixels[src + 1] && ps.particles[j].B == fNonCompressedPixels.pixels[src])
                    {
                        rgbBytes[dst] = rgbBytes[dst + 1] = rgbBytes[dst + 2] = 0;
                    }
                    else
                    {
                        rgbBytes[dst] = fNonCompressedPixels.pixels[src];
                        rgbBytes[dst + 1] = fNonCompressedPixels.pixels[src + 1];
                        rgbBytes[dst + 2] = fNonCompressedPixels.pixels[src + 2];
                    }
                }
            }

			//Array in Hauptengine rendern
			RenderEngine.CurrentFBO.CreateBuffer(ImageWidth, ImageHeight, Gl.GL_RGB8, Gl.GL_BGRA, Gl.GL_LINEAR, Gl.GL_LINEAR);
			// The buffer was just created with a GL_BGRA source layout to match the four-byte
			// pixels built above. ImageWidth times ImageHeight must equal the pixel count for the
			// data to fill the texture exactly.
			RenderEngine.CurrentFBO.SetTextureData(rgbBytes);
			imgWin.SetSizeAndShow(ImageWidth, ImageHeight);
			
			//Previewbild aktuallisieren
			int pw;
			int ph;
			// The statistics use the viewer's reduced image rather than the full array; pw and ph
			// give its size. The bitmap made from it is disposed once the statistics are built.
			byte[] pixelArray = imgWin.Get128XImage(out pw, out ph);
			System.Drawing.Bitmap bmp = PtBitmap.ArrayToBitmap32(pixelArray, 32, pw, ph);
			this.buildHistoStat(bmp);
			bmp.Dispose();
			
			Application.DoEvents();
		}

		/// <summary>
		/// Ends any drag: clears the drag flag, resets the camera's mouse state, passes the release
		/// point to setKey_Mouse and restores the default cursor.
		/// </summary>
		void FormMaster_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Camera.MouseLeft = false;
			Camera.resetKey_Mouse();
			Camera.setKey_Mouse(e.X, e.Y);
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Passes the raw wheel delta to the camera.
		/// </summary>
		void FormMaster_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Camera.setKey_Wheel(e.Delta);
		}

		/// <summary>
		/// The dialog reopens until a file loads or the user cancels. Each chosen file updates
		/// Config.lastFile, Config.lastDir and CurrentFile and moves to the top of the recent list
		/// before loadImage runs. The filter offers JPEG, BMP, GIF, PNG, TIFF, Targa and all files.
		/// </summary>
		public void selectImageFile()
		{
			openFileDialog1.FileName = Config.lastFile;
			openFileDialog1.InitialDirectory = Config.lastDir;
            openFileDialog1.Filter = "Supported Fileformats (*.jpg;*.bmp;*.gif;*.png;*.tif;*.tga)|*.jpg;*.bmp;*.gif;*.png;*.tif;*.tga" 
                + "|JPEG Images (*.jpg)|*.jpg|Bitmap Images (*.bmp)|*.bmp|GIF Images (*.gif)|*.gif"
                + "|PNG Images (*.png)|*.png|TIFF Images (*.tif)|*.tif|Targa Images (*.tga)|*.tga|All Files (*.*)|*.*";
            // The do-while shows the dialog at least once and repeats it only when loadImage
            // returns false.
            do
            {
                if (openFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
				Config.lastFile			= openFileDialog1.FileName;
				Config.lastDir			= Path.GetDirectoryName(openFileDialog1.FileName);
				CurrentFile = openFileDialog1.FileName;
				AddRecentFile();
            }while(!loadImage());
		}

		private void loadImageToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
		{
			selectImageFile();
		}

		/// <summary>
		/// Shared pattern of the draw mode, particle size, color space, render mode and
		/// set-comparison setters. Config and the check marks are updated first. Then one frame is
		/// rendered with ShowWaitRender raised, ParticleEngine2 rebuilds, and the flag is lowered.
		/// MouseDown refuses selection while the flag is up.
		/// </summary>
		private void setMenu_ParticleDrawMode(ParticleDrawMode mode)
		{
			Config.particleDrawMode = mode;
			this.pointsToolStripMenuItem.Checked = false;
			this.quadToolStripMenuItem.Checked = false;
			this.sphereToolStripMenuItem.Checked = false;
			switch(Config.particleDrawMode)
			{
				case ParticleDrawMode.POINT:
					this.pointsToolStripMenuItem.Checked = true;
					break;
				case ParticleDrawMode.CUBE:
					this.quadToolStripMenuItem.Checked = true;
					break;
				case ParticleDrawMode.SPHERE:
					this.sphereToolStripMenuItem.Checked = true;
					break;
			}
			RenderEngine.ShowWaitRender = true;
			RenderEngine.render();
            ParticleEngine2.setDrawMode(Config.particleDrawMode);
			RenderEngine.ShowWaitRender = false;
		}

		private void flatQuadToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleDrawMode(ParticleDrawMode.POINT);
		}

		private void quadToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleDrawMode(ParticleDrawMode.CUBE);
		}

		private void sphereToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleDrawMode(ParticleDrawMode.SPHERE);
		}

		/// <summary>
		/// Index 0 is Auto, and 1 to 7 map to the remaining menu items in order.
		/// setMenuParticleDependency labels the items in units for RGB and in percent of range for
		/// other spaces. A value outside 0 to 7 leaves every item unchecked but is still passed to
		/// the engine.
		/// </summary>
		private void setMenu_ParticleSize(int size)
		{
			Config.particleSize = size;
			this.toolStripMenuItem15.Checked = false;
			this.toolStripMenuItem_ps1.Checked = false;
			this.toolStripMenuItem_ps2.Checked = false;
			this.toolStripMenuItem_ps3.Checked = false;
			this.toolStripMenuItem_ps4.Checked = false;
            this.toolStripMenuItem_ps5.Checked = false;
            this.toolStripMenuItem23.Checked = false;
            this.toolStripMenuItem24.Checked = false;
            switch (Config.particleSize)
			{
                case 0:
                    this.toolStripMenuItem15.Checked = true;
                    break;
                case 1:
                    this.toolStripMenuItem_ps1.Checked = true;
                    break;
				case 2:
					this.toolStripMenuItem_ps2.Checked = true;
					break;
				case 3:
					this.toolStripMenuItem_ps3.Checked = true;
					break;
				case 4:
					this.toolStripMenuItem_ps4.Checked = true;
					break;
                case 5:
                    this.toolStripMenuItem_ps5.Checked = true;
                    break;
                case 6:
                    this.toolStripMenuItem23.Checked = true;
                    break;
                case 7:
                    this.toolStripMenuItem24.Checked = true;
                    break;

			}
			RenderEngine.ShowWaitRender = true;
			RenderEngine.render();
			ParticleEngine2.setParticleSize(Config.particleSize);
			RenderEngine.ShowWaitRender = false;
		}
		private void toolStripMenuItem2_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleSize(0);
		}

		private void toolStripMenuItem3_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleSize(1);
		}

		private void toolStripMenuItem4_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleSize(2);
		}

		private void toolStripMenuItem5_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleSize(3);
		}

		/// <summary>
		/// Choices 0 to 6 map to 0, 0.01, 0.025, 0.05, -0.01, -0.025 and -0.05, which the menu text
		/// gives in rps. A value outside that range leaves Camera.AutoRotationSpeed as it was and
		/// leaves every item unchecked.
		/// </summary>
		private void setMenu_RotationSpeed(int choice)
		{
			Config.autoRotationSpeed = choice;
			this.offToolStripMenuItem.Checked = false;
			this.rpsToolStripMenuItem.Checked = false;
			this.rpsToolStripMenuItem1.Checked = false;
			this.rpsToolStripMenuItem2.Checked = false;
			this.rpsToolStripMenuItem3.Checked = false;
			this.rpsToolStripMenuItem4.Checked = false;
			this.rpsToolStripMenuItem5.Checked = false;
			
			switch(Config.autoRotationSpeed)
			{
				case 0:
					Camera.AutoRotationSpeed = 0.00f;
					this.offToolStripMenuItem.Checked = true;
					break;
				case 1:
					Camera.AutoRotationSpeed = 0.01f;
					this.rpsToolStripMenuItem.Checked = true;
					break;
				case 2:
					Camera.AutoRotationSpeed = 0.025f;
					this.rpsToolStripMenuItem1.Checked = true;
					break;
				case 3:
					Camera.AutoRotationSpeed = 0.05f;
					this.rpsToolStripMenuItem2.Checked = true;
					break;
				case 4:
					Camera.AutoRotationSpeed = -0.01f;
					this.rpsToolStripMenuItem3.Checked = true;
					break;
				case 5:
					Camera.AutoRotationSpeed = -0.025f;
					this.rpsToolStripMenuItem4.Checked = true;
					break;
				case 6:
					Camera.AutoRotationSpeed = -0.05f;
					this.rpsToolStripMenuItem5.Checked = true;
					break;
			}
		}

		private void offToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_RotationSpeed(0);
		}

		private void rpsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_RotationSpeed(1);
		}

		private void rpsToolStripMenuItem1_Click(object sender, System.EventArgs e)
		{
			setMenu_RotationSpeed(2);
		}

		private void rpsToolStripMenuItem2_Click(object sender, System.EventArgs e)
		{
			setMenu_RotationSpeed(3);
		}

		private void rpsToolStripMenuItem3_Click(object sender, System.EventArgs e)
		{
			setMenu_RotationSpeed(4);
		}

		private void rpsToolStripMenuItem4_Click(object sender, System.EventArgs e)
		{
			setMenu_RotationSpeed(5);
		}

		private void rpsToolStripMenuItem5_Click(object sender, System.EventArgs e)
		{
			setMenu_RotationSpeed(6);
		}

        /// <summary>
        /// Only the labels change. Config.particleSize keeps its index, so switching color space
        /// keeps the same item checked.
        /// </summary>
        private void setMenuParticleDependency(ColorSpace space)
        {
			if(space == ColorSpace.RGB)
			{
				this.toolStripMenuItem15.Text = "Auto (RGB 1 Unit)";
				this.toolStripMenuItem_ps1.Text = "0.5 Units";
				this.toolStripMenuItem_ps2.Text = "1 Units";
				this.toolStripMenuItem_ps3.Text = "2 Units";
				this.toolStripMenuItem_ps4.Text = "5 Units";
                this.toolStripMenuItem_ps5.Text = "10 Units";
                this.toolStripMenuItem23.Text = "20 Units";
                this.toolStripMenuItem24.Text = "25 Units";
            }
            else
            {
                this.toolStripMenuItem15.Text = "Auto (RGB 1/255)";
                this.toolStripMenuItem_ps1.Text = "0.5 % Range";
                this.toolStripMenuItem_ps2.Text = "1 % Range";
                this.toolStripMenuItem_ps3.Text = "2 % Range";
                this.toolStripMenuItem_ps4.Text = "5 % Range";
                this.toolStripMenuItem_ps5.Text = "10 % Range";
                this.toolStripMenuItem23.Text = "20 % Range";
                this.toolStripMenuItem24.Text = "25 % Range";
            }
        }

		/// <summary>
		/// Called from the menu, from the digit keys in OnKeyDown and from FormMaster_Load. The
		/// size labels switch before the wait frame, and RenderEngine.setNewColorSpace runs before
		/// ParticleEngine2.setColorModel.
		/// </summary>
		private void setMenu_ColorModel(ColorSpace space)
		{
			Config.colorSpace = space;
			this.rGBToolStripMenuItem.Checked = false;
			this.hSVConeToolStripMenuItem.Checked = false;
			this.i1I2I3ToolStripMenuItem.Checked = false;
			this.luvCIELUVToolStripMenuItem.Checked = false;
			this.labCIELABToolStripMenuItem.Checked = false;
			this.xYZCIEXYZToolStripMenuItem.Checked = false;
			this.cMYToolStripMenuItem.Checked = false;
			this.hunterLabToolStripMenuItem.Checked = false;
			this.xyYToolStripMenuItem.Checked = false;
			
			switch(Config.colorSpace)
			{
				case ColorSpace.RGB:
					this.rGBToolStripMenuItem.Checked = true;
					break;
				case ColorSpace.HSV:
					this.hSVConeToolStripMenuItem.Checked = true;
					break;
				case ColorSpace.I1I2I3:
					this.i1I2I3ToolStripMenuItem.Checked = true;
					break;
				case ColorSpace.CIELUV:
					this.luvCIELUVToolStripMenuItem.Checked = true;
					break;
				case ColorSpace.CIELAB:
					this.labCIELABToolStripMenuItem.Checked = true;
					break;
				case ColorSpace.CIEXYZ:
					this.xYZCIEXYZToolStripMenuItem.Checked = true;
					break;
				case ColorSpace.CMY:
					this.cMYToolStripMenuItem.Checked = true;
					break;
				case ColorSpace.HunterLAB:
					this.hunterLabToolStripMenuItem.Checked = true;
					break;
				case ColorSpace.xyY:
					this.xyYToolStripMenuItem.Checked = true;
					break;
			}
            setMenuParticleDependency(Config.colorSpace);
            RenderEngine.ShowWaitRender = true;
			RenderEngine.render();
			RenderEngine.setNewColorSpace();
            ParticleEngine2.setColorModel(Config.colorSpace);
			RenderEngine.ShowWaitRender = false;
		}

		private void rGBToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ColorModel(ColorSpace.RGB);
		}

		private void hSVConeToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ColorModel(ColorSpace.HSV);
		}

		/// <summary>
		/// Stops auto-rotation and reapplies the current view mode, whose first step puts the
		/// camera back at its default or dual-view position.
		/// </summary>
		private void resetCameraToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_RotationSpeed(0);
			setViewMode(Config.engineViewMode);
		}

        /// <summary>
        /// These show/hide setters only store the flag and set the check mark; nothing is redrawn
        /// here.
        /// </summary>
        private void setMenu_ShowBorders(bool show)
		{
			Config.showBorders = show;
			this.showBordersToolStripMenuItem.Checked = show;
		}

		private void setMenu_ShowAxisCaptions(bool show)
		{
			Config.showAxisCaptions = show;
			this.showAxisCaptionsToolStripMenuItem.Checked = Config.showAxisCaptions;
		}

		private void setMenu_ShowAxisMultiViewCaptions(bool show)
		{
			Config.showAxisMultiViewCaptions = show;
			this.multiViewCaptionsToolStripMenuItem.Checked = Config.showAxisMultiViewCaptions;
		}

		private void setMenu_ShowAxis(bool show)
		{
			Config.showAxis = show;
			this.showAxisToolStripMenuItem.Checked = show;
		}

		private void setMenu_ShowGroundGrid(bool show)
		{
			Config.showGroundGrid = show;
			this.showGroundGridToolStripMenuItem.Checked = show;
		}

		private void showAxisCaptionsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ShowAxisCaptions(!Config.showAxisCaptions);
		}

		private void setMenu_ShowHUD(bool show)
		{
			Config.showHUD = show;
			this.showHUDToolStripMenuItem.Checked = Config.showHUD;
		}

		private void showHUDToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// setMenu_ShowHUD only stores the flag; the resize handler that follows recomputes the
			// viewport and redraws.
			setMenu_ShowHUD(!Config.showHUD);
			//De- bzw. Aktivieren der HUD
			FormMaster_Resize(sender, e);
		}

		/// <summary>
		/// Follows the same pattern as the draw mode setter. The engine receives the mode argument,
		/// which equals Config.renderMode after the first line.
		/// </summary>
		private void setMenu_RenderMode(RenderMode mode)
		{
			Config.renderMode = mode;
			displayListSingleCallsToolStripMenuItem.Checked = false;
			displayListsToolStripMenuItem.Checked  = false;
			vertexArrayToolStripMenuItem.Checked = false;
			displayListOneCallToolStripMenuItem.Checked = false;
			vertexBufferObjectVBOToolStripMenuItem.Checked = false;
			switch(Config.renderMode)
			{
				case RenderMode.DL:
					displayListSingleCallsToolStripMenuItem.Checked = true;
					break;
				case RenderMode.LISTS:
					displayListsToolStripMenuItem.Checked  = true;
					break;
				case RenderMode.VA:
					vertexArrayToolStripMenuItem.Checked = true;
					break;
				case RenderMode.FULLDL:
					displayListOneCallToolStripMenuItem.Checked = true;
					break;
				case RenderMode.VBO:
					vertexBufferObjectVBOToolStripMenuItem.Checked = true;
					break;

			}
			RenderEngine.ShowWaitRender = true;
			RenderEngine.render();
			ParticleEngine2.setRenderMode(mode);
			RenderEngine.ShowWaitRender = false;
		}
		
		private void toolStripMenuItem15_Click(object sender, System.EventArgs e)
        {
			setMenu_ParticleSize(0);
		}

		private void toolStripMenuItem_ps1_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleSize(1);
		}

		private void toolStripMenuItem_ps2_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleSize(2);
		}

		private void toolStripMenuItem_ps3_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleSize(3);
		}

		private void toolStripMenuItem_ps4_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleSize(4);
		}

        private void toolStripMenuItem_ps5_Click(object sender, System.EventArgs e)
        {
            setMenu_ParticleSize(5);
        }

		private void pointsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleDrawMode(ParticleDrawMode.POINT);
		}

		/// <summary>
		/// Checks exactly one of the three items for each known mode, then processes pending
		/// messages so the menu repaints.
		/// </summary>
		private void setMenu_ShowImageStatistic(ImageStatisticMode statisticMode)
		{
			Config.imageStatisticMode = statisticMode;
			switch (Config.imageStatisticMode)
			{
				case ImageStatisticMode.Off:
					this.offToolStripMenuItem1.Checked = true;
					this.topPositionToolStripMenuItem.Checked = false;
					this.bottomPositionToolStripMenuItem.Checked = false;
					break;
				case ImageStatisticMode.Top:
					this.offToolStripMenuItem1.Checked = false;
					this.topPositionToolStripMenuItem.Checked = true;
					this.bottomPositionToolStripMenuItem.Checked = false;
					break;
				case ImageStatisticMode.Bottom:
					this.offToolStripMenuItem1.Checked = false;
					this.topPositionToolStripMenuItem.Checked = false;
					this.bottomPositionToolStripMenuItem.Checked = true;
					break;
			}
            Application.DoEvents();
        }

        /// <summary>
        /// Decides which image overlays are visible. The left overlay belongs to CurrentFBO and the
        /// right one to SecondFBO. The single master view shows only the left, the single second
        /// view only the right, and every other mode shows both. An overlay is visible only when
        /// its texture is initialized and Config.showOrgImage is set. Many data and view changes
        /// end by calling this method.
        /// </summary>
        private void setMenu_ShowImage(bool show)
		{
			Config.showOrgImage = show;
			this.showImageToolStripMenuItem.Checked = Config.showOrgImage;

            switch(Config.engineViewMode)
            {
                case EngineViewMode.SingleViewMaster:
                    if (RenderEngine.CurrentFBO.IsInitialized)
                        RenderEngine.ShowFBOLeft = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBOLeft = false;
                    RenderEngine.ShowFBORight = false;
                    break;
                case EngineViewMode.SingleViewSecond:
                    if (RenderEngine.SecondFBO.IsInitialized)
                        RenderEngine.ShowFBORight = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBORight = false;
                    RenderEngine.ShowFBOLeft = false;
                    break;

                case EngineViewMode.DualView:
                    if (RenderEngine.CurrentFBO.IsInitialized)
                        RenderEngine.ShowFBOLeft = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBOLeft = false;

                    if (RenderEngine.SecondFBO.IsInitialized)
                        RenderEngine.ShowFBORight = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBORight = false;
                    break;
                case EngineViewMode.Equal:
                    if (RenderEngine.CurrentFBO.IsInitialized)
                        RenderEngine.ShowFBOLeft = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBOLeft = false;

                    if (RenderEngine.SecondFBO.IsInitialized)
                        RenderEngine.ShowFBORight = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBORight = false;
                    break;
                case EngineViewMode.Sum:
                    if (RenderEngine.CurrentFBO.IsInitialized)
                        RenderEngine.ShowFBOLeft = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBOLeft = false;

                    if (RenderEngine.SecondFBO.IsInitialized)
                        RenderEngine.ShowFBORight = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBORight = false;
                    break;
                case EngineViewMode.Intersection:
                    if (RenderEngine.CurrentFBO.IsInitialized)
                        RenderEngine.ShowFBOLeft = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBOLeft = false;

                    if (RenderEngine.SecondFBO.IsInitialized)
                        RenderEngine.ShowFBORight = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBORight = false;
                    break;
                case EngineViewMode.ANotB:
                    if (RenderEngine.CurrentFBO.IsInitialized)
                        RenderEngine.ShowFBOLeft = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBOLeft = false;

                    if (RenderEngine.SecondFBO.IsInitialized)
                        RenderEngine.ShowFBORight = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBORight = false;
                    break;
                case EngineViewMode.BNotA:
                    if (RenderEngine.CurrentFBO.IsInitialized)
                        RenderEngine.ShowFBOLeft = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBOLeft = false;

                    if (RenderEngine.SecondFBO.IsInitialized)
                        RenderEngine.ShowFBORight = Config.showOrgImage;
                    else
                        RenderEngine.ShowFBORight = false;
                    break;
            }
		}

		private void showImageToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ShowImage(!Config.showOrgImage);
		}

		private void setMenu_CameraKeys(bool show)
		{
			Config.showHelper = show;
			this.cameraKeysToolStripMenuItem.Checked = Config.showHelper;
		}

		private void cameraKeysToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_CameraKeys(!Config.showHelper);
		}

		/// <summary>
		/// These public helpers clear a window's Config flag and check mark without hiding the
		/// window. setMenu_Settings and the setters below also show or hide it.
		/// </summary>
		public void unCheckToolMenu()
		{
			Config.showToolWin = false;
			this.settingsToolStripMenuItem2.Checked = false;
		}

		public void unCheckImgWinMenu()
		{
			Config.showImgViewer = false;
			this.imageViewerToolStripMenuItem.Checked = false;
		}

		public void unCheckColorEditMenu()
		{
			Config.showColorEdit = false;
			this.colorEditToolStripMenuItem.Checked = false;
		}

		public void unCheckStatisticWinMenu()
		{
            Config.showStatistic = false;
			this.imageStatisticToolStripMenuItem.Checked = false;
		}

		/// <summary>
		/// When enabled, the window is shown and brought to the front; otherwise it is hidden. The
		/// window object lasts the whole session.
		/// </summary>
		public void setMenu_Settings(bool show)
		{
			Config.showToolWin = show;
			this.settingsToolStripMenuItem2.Checked = Config.showToolWin;
			if(Config.showToolWin)
			{
				toolWin.Show();
				toolWin.BringToFront();
			}
			else toolWin.Hide();
		}

		private void setMenu_ImgViewer(bool show)
		{
			Config.showImgViewer = show;
			this.imageViewerToolStripMenuItem.Checked = Config.showImgViewer;
			if(Config.showImgViewer)
			{
				imgWin.Show();
				imgWin.BringToFront();
			}
			else
				imgWin.Hide();
		}

		private void setMenu_Statistic(bool show)
		{
			Config.showStatistic = show;
			this.imageStatisticToolStripMenuItem.Checked = show;
			if(Config.showStatistic)
			{
				statistikWin.Show();
				statistikWin.BringToFront();
			}
			else
				statistikWin.Hide();
		}

		public void setMenu_ColorEdit(bool show)
		{
			Config.showColorEdit = show;
			this.colorEditToolStripMenuItem.Checked = Config.showColorEdit;
			if(Config.showColorEdit)
			{
				colorEditWin.Show();
				colorEditWin.BringToFront();
			}
			else
				colorEditWin.Hide();
		}

		private void setMenu_ShowSubGridShape(bool show)
		{
			Config.showSubGridShape = show;
			this.showSubGridRGBOnlyToolStripMenuItem.Checked = Config.showSubGridShape;
		}

		private void showSubGridRGBOnlyToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ShowSubGridShape(!Config.showSubGridShape);
		}

		private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			FormInfo frmInfo = new FormInfo(this);
			frmInfo.ShowDialog();
		}

		private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// The speed is compared exactly. 1 checks the item labelled "slower", 2 the one labelled
		/// "default", and any other value, such as the 4 sent by "faster" or a stored 3, checks
		/// "faster". Camera.fCamSpeedMulti receives the raw value in every case.
		/// </summary>
		private void setMenu_CameraSpeed(float speed)
		{
			Config.camSpeedMulti = speed;
			Camera.fCamSpeedMulti = speed;
			if(speed == 1f)
			{
				this.cameraDefaultToolStripMenuItem.Checked = true;
				this.camera2xToolStripMenuItem.Checked = false;
				this.camera4xToolStripMenuItem1.Checked = false;
			}
			else if(speed == 2f)
			{
				this.cameraDefaultToolStripMenuItem.Checked = false;
				this.camera2xToolStripMenuItem.Checked = true;
				this.camera4xToolStripMenuItem1.Checked = false;
			}
			else
			{
				this.cameraDefaultToolStripMenuItem.Checked = false;
				this.camera2xToolStripMenuItem.Checked = false;
				this.camera4xToolStripMenuItem1.Checked = true;
			}
		}
		private void cameraDefaultToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_CameraSpeed(1);
		}

		private void camera2xToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_CameraSpeed(2f);
		}

		private void camera4xToolStripMenuItem1_Click(object sender, System.EventArgs e)
		{
			setMenu_CameraSpeed(4f);
		}

		private void displayListSingleCallsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_RenderMode(RenderMode.DL);
		}

		private void displayListsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_RenderMode(RenderMode.LISTS);
		}

		private void vertexArrayToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_RenderMode(RenderMode.VA);
		}

		private void i1I2I3ToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ColorModel(ColorSpace.I1I2I3);
		}

		private void luvCIELUVToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ColorModel(ColorSpace.CIELUV);
		}

		private void showBordersToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ShowBorders(!Config.showBorders);
		}

		private void showAxisToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ShowAxis(!Config.showAxis);
		}

		private void showGroundGridToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ShowGroundGrid(!Config.showGroundGrid);
		}

		private void labCIELABToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ColorModel(ColorSpace.CIELAB);
		}

		private void xYZCIEXYZToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ColorModel(ColorSpace.CIEXYZ);
		}

		private void cMYToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ColorModel(ColorSpace.CMY);
		}

		private void hunterLabToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ColorModel(ColorSpace.HunterLAB);
		}

		private void xyYToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ColorModel(ColorSpace.xyY);
		}

		private void displayListOneCallToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_RenderMode(RenderMode.FULLDL);
		}

		private void vertexBufferObjectVBOToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_RenderMode(RenderMode.VBO);
		}

		/// <summary>
		/// Shows the load window again without reloading the file.
		/// </summary>
		private void modifyLoadedImageToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			loadWin.Show();
		}

		private void clusteringToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			clusterWin.Show();
		}

		/// <summary>
		/// Reads CurrentFile into FullSizeBmp as 32bpp ARGB, scales it down when either side is
		/// over 1024 pixels, then opens the load window. Any failure shows a message, resets to
		/// Default and returns false, which makes selectImageFile reopen its dialog. The temporary
		/// bitmap is disposed on every path once FullSizeBmp holds its own bitmap.
		/// </summary>
		private bool loadImage()
		{
			System.Drawing.Bitmap tmpBmp = null;
			try
			{
				String ext = Path.GetExtension(this.CurrentFile).ToLower();
				tmpBmp = PtBitmap.FromFile(this.CurrentFile);
				if(tmpBmp == null)
				{
 					MessageBox.Show("This Filetype isn't supported!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					this.SetAppState(AppState.Default);
					return false;
				}
				// Other pixel formats are converted straight into FullSizeBmp. An image that is
				// already ARGB is cloned, so FullSizeBmp stays valid after tmpBmp is disposed.
				if( tmpBmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb )
				{
					if(!PtBitmap.ChangePixelFormat(tmpBmp, out FullSizeBmp, System.Drawing.Imaging.PixelFormat.Format32bppArgb ) )
					{
                        tmpBmp.Dispose();
                        MessageBox.Show("The Pixelformat of the Image isn't supported!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.SetAppState(AppState.Default);
                        return false;
                    }
                }
				else
				{
					FullSizeBmp = tmpBmp.Clone() as Bitmap;
                }
                tmpBmp.Dispose();
                // A 4000 by 3000 image goes through ResizeBitmapHQ with a 1024 by 1024 bound,
                // while an 800 by 600 image is kept as it is.
                if(this.FullSizeBmp.Width > 1024 || this.FullSizeBmp.Height > 1024)
                {
                    this.FullSizeBmp = PtBitmap.ResizeBitmapHQ(FullSizeBmp, 1024, 1024,true);
                }
            }
            catch
            {
				// Any exception during reading, conversion or scaling lands here and is reported
				// as an unsupported file type.
				if(tmpBmp != null) tmpBmp.Dispose();
				MessageBox.Show("This Filetype isn't supported!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.SetAppState(AppState.Default);
				return false;
			}
			toolStripStatusLabel1.Text = "Loaded Filename: " + this.CurrentFile;
			//loadFormLoad
			loadWin.Show();
			// The load window is shown before its init runs. The loader thread is started through
			// startLoaderThread, not here.
			loadWin.init();
			return true;
		}

		/// <summary>
		/// Restore Load Data. Replaces the working pixels with a copy of fResizedOrgPixels,
		/// recomputes the compressed set and index map when identical colors are removed, rebuilds
		/// the particles and the preview, and leaves cluster view. Nothing is pushed to the undo
		/// history.
		/// </summary>
		public void loadInitView()
		{
            clusterView = false;
            RenderEngine.ShowFBOLeft = false;
            RenderEngine.ShowFBORight = false;
			//Altzustand wiederherstellen und in Engine Laden
			this.fNonCompressedPixels = this.fResizedOrgPixels.Clone() as ByteArraySet;
			// fCompressedPixels must already exist here, because ShrinkColors writes only into its
			// pixels array.
			if (Config.removeIdenticalColors)
			{
				PtColorArray.ShrinkColors(this.fNonCompressedPixels.pixels, out this.fCompressedPixels.pixels, out this.fIdentIndices);
			}
			if (Config.removeIdenticalColors)
			{
				ParticleEngine2.init(ref this.fCompressedPixels.pixels, ref ParticleEngine2.ps1, true);
			}
			else
			{
                ParticleEngine2.init(ref this.fNonCompressedPixels.pixels, ref ParticleEngine2.ps1, true);
            }
            updatePreviewImage(this.clusterView, true, ref ParticleEngine2.ps1);
            Application.DoEvents();
			setMenu_ShowImage(Config.showOrgImage);
		}

		/// <summary>
		/// Applies the color reduction chosen in Config.colorProcessing to fNonCompressedPixels,
		/// optionally compresses identical colors, then rebuilds the particles. It runs on the UI
		/// thread and processes messages between steps, so progress frames appear and Escape can
		/// set loadCancel. Each check of that flag shows an abort text for half a second and resets
		/// to Default. An exception also resets to Default and is reported in a dialog.
		/// </summary>
		public void loadImageToEngineColMod()					//Colomod-Arrays to Engine: called from clusterMenu.loadDone, loadMenu, colorEdit
		{
			this.SetAppState(AppState.Processing);
			try
			{
				RenderEngine.renderProgress(20, "   Processing Data...", true);
                System.Windows.Forms.Application.DoEvents();
                Application.DoEvents();
				if(loadCancel) 
				{
					RenderEngine.renderProgress(20, "   Aborting Operation...", false);
					System.Threading.Thread.Sleep(500);
					this.SetAppState(AppState.Default);
					return;
				}
				switch (Config.colorProcessing)
				{
					case 1:
						RenderEngine.renderProgress(40, "    Range Reduction...", true);
						Application.DoEvents();
						// Config.limitColorsIndex from 0 to 6 selects a step of 2 to the power of
						// (index + 1): index 3 gives 16 and index 6 gives 128. Any other index
						// keeps compression at 1. The result is cloned into the working array.
						int compression = 1;
						switch(Config.limitColorsIndex)
						{
							case 0 :
								compression = 2;
								break;
							case 1 :
								compression = 4;
								break;
							case 2 :
								compression = 8;
								break;
							case 3 :
								compression = 16;
								break;
							case 4 :
								compression = 32;
								break;
							case 5 :
								compression = 64;
								break;
							case 6 :
								compression = 128;
								break;
						}
						byte[] tmpBytes = PtColorArray.CompressColors(this.fNonCompressedPixels.pixels, compression);
						this.fNonCompressedPixels.pixels = (byte[])tmpBytes.Clone();
						break;
					case 2:
						RenderEngine.renderProgress(40, "   Range Reduction(+)...", true);
						Application.DoEvents();
						// Option 2 always passes 16. Options 3 and 4 pass ShrinkColors a fixed
						// palette, and option 5 clusters to Config.numClusterColors colors. Any
						// other colorProcessing value leaves the pixels as they are.
						this.fNonCompressedPixels.pixels = PtColorArray.ReduceColorsExt(this.fNonCompressedPixels.pixels, 16);
						break;
					case 3:
						RenderEngine.renderProgress(40, "     CSS3 Colors...", true);
						Application.DoEvents();
						this.fNonCompressedPixels.pixels = PtColorArray.ShrinkColors( this.fNonCompressedPixels.pixels, Powertek.Imaging.PtColorArray.ColorPaletteCSS3);
						break;
					case 4:
						RenderEngine.renderProgress(40, "     Web 216 Colors...", true);
						Application.DoEvents();
						this.fNonCompressedPixels.pixels = PtColorArray.ShrinkColors( this.fNonCompressedPixels.pixels, Powertek.Imaging.PtColorArray.ColorPaletteWeb216);
						break;
					case 5:
						RenderEngine.renderProgress(40, "   Color Clustering...", true);
						Application.DoEvents();
						// The working array goes to Init and also to Calculate by ref as its
						// output array, so clustering works directly on fNonCompressedPixels.
						this.clusterer.Init(ref this.fNonCompressedPixels.pixels, this.ImageWidth, this.ImageHeight);
						this.clusterer.Calculate(Config.numClusterColors, 250, Config.clusterHPass_Load, Config.clusterHAssign_Load, true, ref this.fNonCompressedPixels.pixels);
						break;
				}
				Application.DoEvents();
				if(loadCancel) 
				{
					RenderEngine.renderProgress(40, "   Aborting Operation...", false);
					System.Threading.Thread.Sleep(500);
					this.SetAppState(AppState.Default);
					return;
				}
				// The compressed set and the index map are recomputed after the reduction, because
				// the reduction changes which colors are identical.
				if(Config.removeIdenticalColors)
				{
					RenderEngine.renderProgress(60, "   Shrinking Colors...", true);
					Application.DoEvents();
					PtColorArray.ShrinkColors(this.fNonCompressedPixels.pixels, out this.fCompressedPixels.pixels, out this.fIdentIndices);
				}
				Application.DoEvents();
				if(loadCancel) 
				{
					RenderEngine.renderProgress(60, "   Aborting Operation...", false);
					System.Threading.Thread.Sleep(500);
					SetAppState(AppState.Default);
					return;
				}
				RenderEngine.renderProgress(100, " Initializing Engine...", true);
				Application.DoEvents();
				if(Config.removeIdenticalColors)
				{
					ParticleEngine2.init(ref this.fCompressedPixels.pixels, ref ParticleEngine2.ps1, true);
				}
				else
				{
                    ParticleEngine2.init(ref this.fNonCompressedPixels.pixels, ref ParticleEngine2.ps1, true);
                }
				if(loadCancel) 
				{
					RenderEngine.renderProgress(100, "   Aborting Operation...", false);
					System.Threading.Thread.Sleep(500);
					SetAppState(AppState.Default);
					return;
				}
            }
			catch
			{
				// The reset runs before the dialog, so the engine is already empty while the
				// message is on screen.
				this.SetAppState(AppState.Default);
				MessageBox.Show("Error Creating Scene.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// A successful run ends in FileLoadedAndProcessed. The result is not pushed to the
			// undo history here.
			this.SetAppState(AppState.FileLoadedAndProcessed);
			Application.DoEvents();
			setMenu_ShowImage(Config.showOrgImage);
		}

		/// <summary>
		/// Restores one snapshot from the history stacks, stepping back when previous is true and
		/// forward otherwise. The stacks are read in the order saveToUndo pushes them, and reading
		/// stops at the first failure. On success the stored FBO becomes the current texture, the
		/// image window and statistics are refreshed, and draw data is rebuilt from the restored
		/// particles. On failure an error dialog appears and the whole history is cleared.
		/// </summary>
		public void loadImageToEngine_Undo(bool previous)			//Undo/Redo-Array to Engine: called from undoMenu, redoMenu
		{
			this.SetAppState(AppState.Processing);
			Powertek.OpenGl.PtFBO fbo = null;
			bool errorGetObj = false;
			// clusterView and Config.numClusterColors are changed only after a snapshot's settings
			// were read successfully.
			SettingsSet settings = new SettingsSet();
			settings.clusterCount = 16;
			settings.clusterView = false;
			if(previous)
			{
				if(!errorGetObj)
				{
					// GetPrevious returns null when no older entry exists, and that counts as a
					// failure.
					fbo = bitmapStack_ViewBmp.GetPrevious();
					if (fbo == null) 
						errorGetObj = true;
				}
				if(!errorGetObj)
				{
					errorGetObj = !this.particleStack.getPrevious(out ParticleEngine2.ps1);
				}
				if(!errorGetObj)
				{
					errorGetObj = !this.arrayStackNCom1.getPrevious(out this.fNonCompressedPixels);
				}
				// The compressed array is read only while Config.removeIdenticalColors is set,
				// mirroring saveToUndo.
				if(Config.removeIdenticalColors)
				{
					if(!errorGetObj)
					{
						errorGetObj = !this.arrayStackCom.getPrevious(out this.fCompressedPixels);
					}
				}
				if(!errorGetObj)
				{
					errorGetObj = !this.arrayStackCluster.getPrevious(out this.fClusterPixels);
				}
				if(!errorGetObj)
				{
					errorGetObj = !this.settingsStack.getPrevious(out settings);
				}
				if(!errorGetObj)
				{
                    this.clusterView = settings.clusterView;
					Config.numClusterColors = settings.clusterCount;
				}
			}
			else
			{
				if(!errorGetObj)
				{
					fbo = bitmapStack_ViewBmp.GetNext();
					if (fbo == null) 
						errorGetObj = true;
				}
				if(!errorGetObj)
				{
					errorGetObj = !this.particleStack.getNext(out ParticleEngine2.ps1);
				}
				if(!errorGetObj)
				{
					errorGetObj = !this.arrayStackNCom1.getNext(out this.fNonCompressedPixels);
				}
				if(Config.removeIdenticalColors)
				{
					if(!errorGetObj)
					{
						errorGetObj = !this.arrayStackCom.getNext(out this.fCompressedPixels);
					}
				}
				if(!errorGetObj)
				{
					errorGetObj = !this.arrayStackCluster.getNext(out this.fClusterPixels);
				}
				if(!errorGetObj)
				{
					errorGetObj = !this.settingsStack.getNext(out settings);
				}
				if(!errorGetObj)
				{
                    this.clusterView = settings.clusterView;
					Config.numClusterColors = settings.clusterCount;
				}
			}

			if(!errorGetObj) //alles ok, nichts null
			{
				checkUndoRedo();
				// The stored FBO is passed to CreateBuffer for the current texture, and its size
				// sets the size of the image window.
				RenderEngine.CurrentFBO.CreateBuffer(fbo, true);
				imgWin.SetSizeAndShow(fbo.Width, fbo.Height);
			
				//Previewbild aktuallisieren
				int pw;
				int ph;
				byte[] pixelArray = imgWin.Get128XImage(out pw, out ph);
				System.Drawing.Bitmap bmp = PtBitmap.ArrayToBitmap32(pixelArray, 32, pw, ph);
				this.buildHistoStat(bmp);
				bmp.Dispose();
				Application.DoEvents();
				// Draw data is rebuilt last, after the particle set has been replaced by the one
				// from the stack.
				ParticleEngine2.buildDrawData(ref ParticleEngine2.ps1);
			}
			else 
			{
				// Some stacks may already have stepped before the one that failed, and they are
				// not stepped back; clearUndo drops the whole history instead.
				MessageBox.Show("Error Getting Object from Undo/Redo Stack.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				clearUndo(); //Undo/Redo löschen
			}
			Application.DoEvents();
			this.SetAppState(AppState.FileLoadedAndProcessed);
			setMenu_ShowImage(Config.showOrgImage);
		}

		/// <summary>
		/// Empties all six history stacks together, then updates Undo and Redo.
		/// </summary>
		public void clearUndo()
		{
			this.bitmapStack_ViewBmp.Clear();
			this.particleStack.clear();
			this.arrayStackNCom1.clear();
			this.arrayStackCom.clear();
			this.arrayStackCluster.clear();
            this.settingsStack.clear();
			checkUndoRedo();
		}

		/// <summary>
		/// Empties both compare slots, including the stacks that addImgToCompare1 and
		/// addImgToCompare2 do not push, then sets the compare menu labels again.
		/// </summary>
		public void clearCompare()
		{
			this.compare1_bitmapStack_ViewBmp.Clear();
			this.compare1_particleStack.clear();
			this.compare1_arrayStackNCom1.clear();
			this.compare1_arrayStackCom.clear();
			this.compare1_arrayStackCluster.clear();
			this.compare1_settingsStack.clear();
			this.compare2_bitmapStack_ViewBmp.Clear();
			this.compare2_particleStack.clear();
			this.compare2_arrayStackNCom1.clear();
			this.compare2_arrayStackCom.clear();
			this.compare2_arrayStackCluster.clear();
			this.compare2_settingsStack.clear();
			checkCompare();
		}
        
        
        /// <summary>
        /// Adds cluster analysis. A copy of the current colors is clustered into
        /// Config.numAnalysisClusterColors groups, the result is kept in fClusterPixels, and the
        /// particles are rebuilt with the cluster colors and the per-color cluster indices.
        /// Compressed data is clustered per distinct color without image dimensions; full data is
        /// clustered with ImageWidth and ImageHeight. The overlays are hidden first and set again
        /// afterwards. calcPreview false skips rebuilding the preview.
        /// </summary>
        public void viewClustering(bool calcPreview)
        {
            RenderEngine.ShowFBOLeft = false;
            RenderEngine.ShowFBORight = false;
            Application.DoEvents();
			this.clusterView = true;
            Byte[]   tmpByteArray = null;
            int[]    tmpIntArray  = null;
			if(Config.removeIdenticalColors)
			{
				this.fClusterPixels = this.fCompressedPixels.Clone() as ByteArraySet;
				clusterer.Init(ref this.fClusterPixels.pixels);							//Load Colomod in Clusterer
				clusterer.Calculate(Config.numAnalysisClusterColors, 250, 0, Config.clusterHAssign, true, ref this.fClusterPixels.pixels);				
                clusterer.GetClusterIndicesForPixels(out tmpIntArray);	                //Reduzierte Bilddaten, mit rgb-Werten pro Pixels z.B. { 0,0,255, 0,0,255, 0,0,255, 255,0,0 }
                clusterer.GetClusterColors(out tmpByteArray);		                    //Reduziertes Farbarray {R,G,B; R,G,B; R,G,B,...}
                // This overload of ParticleEngine2.init takes the source colors together with the
                // cluster colors and cluster indices read just above.
                ParticleEngine2.init(ref this.fCompressedPixels.pixels, ref tmpByteArray, ref tmpIntArray, ref ParticleEngine2.ps1);
			}
			else
			{
				this.fClusterPixels = this.fNonCompressedPixels.Clone() as ByteArraySet;
				clusterer.Init(ref this.fClusterPixels.pixels, ImageWidth, ImageHeight);
				clusterer.Calculate(Config.numAnalysisClusterColors, 250, 0, Config.clusterHAssign, true, ref this.fClusterPixels.pixels);				
                clusterer.GetClusterIndicesForPixels(out tmpIntArray);	                //Reduzierte Bilddaten, mit rgb-Werten pro Pixels z.B. { 0,0,255, 0,0,255, 0,0,255, 255,0,0 }
                clusterer.GetClusterColors(out tmpByteArray);		                    //Reduziertes Farbarray {R,G,B; R,G,B; R,G,B,...}
                ParticleEngine2.init(ref this.fNonCompressedPixels.pixels, ref tmpByteArray, ref tmpIntArray, ref ParticleEngine2.ps1);
			}
			
            if (calcPreview) updatePreviewImage(this.clusterView, true, ref ParticleEngine2.ps1);
			setMenu_ShowImage(Config.showOrgImage);
			// In cluster view SetAppState disables the set-comparison menus, so those view modes
			// fall back to DualView.
			if (Config.engineViewMode == EngineViewMode.ANotB || Config.engineViewMode == EngineViewMode.BNotA || Config.engineViewMode == EngineViewMode.Equal || Config.engineViewMode == EngineViewMode.Intersection || Config.engineViewMode == EngineViewMode.Sum)
				setViewMode(EngineViewMode.DualView);
			this.SetAppState(AppState.FileLoadedAndProcessed);
		}

		/// <summary>
		/// Pushes one snapshot: the current texture, the particles, the pixel arrays and the
		/// cluster state, with settingsStack pushed last. The order and the removeIdenticalColors
		/// condition must match loadImageToEngine_Undo. MouseDown calls this after a selection that
		/// changed particles.
		/// </summary>
		public void saveToUndo()
		{
			bitmapStack_ViewBmp.Push(RenderEngine.CurrentFBO);
			particleStack.push(ParticleEngine2.ps1);
			arrayStackNCom1.push(this.fNonCompressedPixels);
			if(Config.removeIdenticalColors)
			{
				arrayStackCom.push(fCompressedPixels);
			}
			arrayStackCluster.push(fClusterPixels);

			// Only the cluster count and clusterView are saved as settings; undo does not restore
			// any other Config value.
			SettingsSet settings = new SettingsSet();
			settings.clusterCount = Config.numClusterColors;
			settings.clusterView = clusterView;
			settingsStack.push(settings);

			checkUndoRedo();
		}

		private void standardViewToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.loadInitView();
		}

		private void setMenu_SwitchMouseControl(bool show)
		{
			Config.switchMouseControl = show;
			this.alternativeMouseControlToolStripMenuItem.Checked = Config.switchMouseControl;
		}

		/// <summary>
		/// Background work stops first, with isAppExit true. The color editor can refuse the close
		/// through closeColorFile. After that the GL resources, the bug tracker and the child
		/// windows are released, the color modifiers are set to zero, and the window and camera
		/// placement are stored before Config.regIniSave runs.
		/// </summary>
		private void FormMaster_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			this.clusterer.AbortCalculation();
            ParticleEngine2.setCancelLoading();
			this.StopLoaderThread(true);
			this.StopPostLoaderThread(true);

			//Farbauswahl gespeichert?
			if(!this.colorEditWin.closeColorFile(sender, e))
			{
				// Returning here keeps the form and all engine resources alive, so the user can
				// try to close again.
				e.Cancel = true;
				return;
			}

			//RenderEngine Ressourcen Freigeben
			imgWin.ReleaseGLContext();
			RenderEngine.free();
			
			//BugTracker Beenden
			PtBugTracker.Abort();

            //Subwindows Freigeben
			toolWin.canClose = true;
            toolWin.Close();
			loadWin.canClose = true;
            loadWin.Close();
			clusterWin.canClose = true;
            clusterWin.Close();
			imgWin.canClose = true;
            imgWin.Close();
			colorEditWin.canClose = true;
            colorEditWin.Close();
			statistikWin.canClose = true;
            statistikWin.Close();
			compareWin.canClose = true;
            compareWin.Close();

            //Modify Color
            Config.colorModBrightness = 0.0f;
            // The color modifiers are set to zero before the settings are saved, so they are
            // stored as zero.
            Config.colorModContrast = 0.0f;
            Config.colorModR = 0.0f;
            Config.colorModG = 0.0f;
            Config.colorModB = 0.0f;

			//Save Window Position if it's not Maximized
			if(WindowState == FormWindowState.Normal)
			{
				Config.mainLeft		= this.Left;
				Config.mainTop		= this.Top;
				Config.mainWidth	= this.Width;
				Config.mainHeight	= this.Height;
			}

			// Position and size are stored only for a normal window. For a maximized window only
			// the maximized flag is stored, so the earlier normal bounds stay saved.
			if(WindowState == FormWindowState.Maximized) Config.mainMaximized = true; else Config.mainMaximized = false;

            if (Config.colorSpace == ColorSpace.RGB)
            {
                Config.camX = Camera.getPosX();
                Config.camY = Camera.getPosY();
                Config.camZ = Camera.getPosZ();
                Config.camPitch = Camera.getPitch();
                Config.camYaw = Camera.getYaw();
            }
            else
            {
                Config.camX = Camera.getPosX();
                // Outside RGB the camera is saved with y lowered by 50 and z raised by 100; for
                // example (10, 60, 200) is stored as (10, 10, 300). Pitch and yaw are saved
                // unchanged in both branches.
                Config.camY = Camera.getPosY()-50f;
                Config.camZ = Camera.getPosZ()+100f;
                Config.camPitch = Camera.getPitch();
                Config.camYaw = Camera.getYaw();
            }
			Config.regIniSave();
		}

		/// <summary>
		/// Clear All is simply the Default reset.
		/// </summary>
		private void clearAllToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			SetAppState(AppState.Default);
		}

		private void benchmarkToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			FormBenchmark bench = new FormBenchmark(this);
			bench.Show();
		}
		
		/// <summary>
		/// settingsStack stands in for every history stack, because saveToUndo pushes all of them
		/// together and settingsStack last. Its prevPossible and nextPossible decide Undo and Redo.
		/// </summary>
		public void checkUndoRedo()
		{
			if(settingsStack.prevPossible()) 
				this.undoToolStripMenuItem.Enabled = true;
			else
                this.undoToolStripMenuItem.Enabled = false;
			if(settingsStack.nextPossible()) 
				this.redoToolStripMenuItem.Enabled = true;
			else
                this.redoToolStripMenuItem.Enabled = false;
            Application.DoEvents();
        }

		private void undoToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Both items are disabled first, because the DoEvents calls below could let another
			// click start a second restore while the stacks are being read. Config.isUnDoing stays
			// raised around the restore.
			this.undoToolStripMenuItem.Enabled = false;
			this.redoToolStripMenuItem.Enabled = false;
			Config.useWaitCursor = true;
			this.Cursor = Cursors.WaitCursor;
			Application.DoEvents();

			Config.isUnDoing = true;
			RenderEngine.render();
            this.loadImageToEngine_Undo(true);
			ParticleEngine2.ClusterView = this.clusterView;
            // SetAppState inside loadImageToEngine_Undo enables Restore Load Data; here it is
            // limited to cluster view.
            if(this.clusterView) this.standardViewToolStripMenuItem.Enabled = true;
			else this.standardViewToolStripMenuItem.Enabled = false;
			Config.isUnDoing = false;
			Config.useWaitCursor = false;
			this.Cursor = Cursors.Default;
			setMenu_ShowImage(Config.showOrgImage);
			Application.DoEvents();
		}

		/// <summary>
		/// Same sequence as undo, but steps forward in the history.
		/// </summary>
		private void redoToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.undoToolStripMenuItem.Enabled = false;
			this.redoToolStripMenuItem.Enabled = false;
			Config.useWaitCursor = true;
			this.Cursor = Cursors.WaitCursor;
			Application.DoEvents();
			
			Config.isUnDoing = true;
			RenderEngine.render();
            this.loadImageToEngine_Undo(false);
			ParticleEngine2.ClusterView = this.clusterView;
			if(this.clusterView) this.standardViewToolStripMenuItem.Enabled = true;
			else this.standardViewToolStripMenuItem.Enabled = false;
			Config.isUnDoing = false;
			Config.useWaitCursor = false;
			this.Cursor = Cursors.Default;
			setMenu_ShowImage(Config.showOrgImage);
			Application.DoEvents();
		}

		/// <summary>
		/// The screen is captured after the dialog closes. Only a .bmp extension, in any case,
		/// produces a bitmap file; every other name, including .png, is written as JPEG at quality
		/// 80. The captured bitmap is disposed after saving.
		/// </summary>
		private void saveViewportToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			saveFileDialog1.FileName = Config.lastViewPortSaveFile;
			saveFileDialog1.InitialDirectory = Config.lastViewPortSaveDir;
			saveFileDialog1.Filter = "Supported Fileformats (*.jpg;*.bmp)|*.jpg;*.bmp"	+ "|JPEG Images (*.jpg)|*.jpg|Bitmap Images (*.bmp)|*.bmp|All Files (*.*)|*.*";
			saveFileDialog1.DefaultExt = ".jpg";
			if(saveFileDialog1.ShowDialog() != DialogResult.OK) return;
			Config.lastViewPortSaveDir = Path.GetDirectoryName(saveFileDialog1.FileName);
			Config.lastViewPortSaveFile = saveFileDialog1.FileName;
            RenderEngine.getScreen(out Bitmap bmp);
			String ext = Path.GetExtension(saveFileDialog1.FileName).ToLower();
			if(ext.Equals(".bmp")) bmp.Save(saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
			else PtBitmap.SaveJpg(bmp, saveFileDialog1.FileName, 80);
			bmp.Dispose();
		}

		private void alternativeMouseControlToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_SwitchMouseControl(!Config.switchMouseControl);
		}

		private void imageViewerToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ImgViewer(!Config.showImgViewer);
		}

		private void colorEditToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ColorEdit(!Config.showColorEdit);
		}

		private void settingsToolStripMenuItem2_Click(object sender, System.EventArgs e)
		{
			setMenu_Settings(!Config.showToolWin);
		}

		private void imageStatisticToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_Statistic(!Config.showStatistic);
		}

		/// <summary>
		/// The compare window is hidden while a slot is filled, and the Processing state disables
		/// view switching in the meantime.
		/// </summary>
		private void saveImageForCompareToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			compareWin.Hide();
			this.SetAppState(AppState.Processing);
			this.addImgToCompare1();
			this.SetAppState(AppState.FileLoadedAndProcessed);
		}

		/// <summary>
		/// Stores the current texture and pixel arrays in compare slot 1, and records the texture
		/// size and the file name of Config.lastFile for the compare labels.
		/// </summary>
		private void addImgToCompare1()
		{
			compare1_bitmapStack_ViewBmp.Push(RenderEngine.CurrentFBO);
			compare1_arrayStackNCom1.push(this.fNonCompressedPixels);
			if(Config.removeIdenticalColors)
			{
				compare1_arrayStackCom.push(fCompressedPixels);
			}
			compare1_width = RenderEngine.CurrentFBO.Width;
			compare1_height = RenderEngine.CurrentFBO.Height;
			compare1_filename = Path.GetFileName(Config.lastFile);
			checkCompare();
		}

		/// <summary>
		/// Same as addImgToCompare1, but for slot 2.
		/// </summary>
		private void addImgToCompare2()
		{
			compare2_bitmapStack_ViewBmp.Push(RenderEngine.CurrentFBO);
			compare2_arrayStackNCom1.push(this.fNonCompressedPixels);
			if(Config.removeIdenticalColors)
			{
				compare2_arrayStackCom.push(fCompressedPixels);
			}
			compare2_width = RenderEngine.CurrentFBO.Width;
			compare2_height = RenderEngine.CurrentFBO.Height;
			compare2_filename = Path.GetFileName(Config.lastFile);
			checkCompare();
		}

		/// <summary>
		/// A current index of 0 counts as a filled slot. Compare needs both slots filled, and each
		/// Add item shows its stored file name in brackets when its slot is filled.
		/// </summary>
		private void checkCompare()
		{
			if(compare1_bitmapStack_ViewBmp.GetCurrentIndex() == 0 && compare2_bitmapStack_ViewBmp.GetCurrentIndex() == 0)
				compareToolStripMenuItem.Enabled = true;
			else                
				compareToolStripMenuItem.Enabled = false;
            if (compare1_bitmapStack_ViewBmp.GetCurrentIndex() == 0)
                saveImageForCompareToolStripMenuItem.Text = "Add Image To Comparer 1 [" + this.compare1_filename + "]";
            else
                saveImageForCompareToolStripMenuItem.Text = "Add Image To Comparer 1";

            if (compare2_bitmapStack_ViewBmp.GetCurrentIndex() == 0)
                saveImageForComparer2ToolStripMenuItem.Text = "Add Image To Comparer 2 [" + this.compare2_filename + "]";
            else
                saveImageForComparer2ToolStripMenuItem.Text = "Add Image To Comparer 2";
		}

		/// <summary>
		/// The window is shown and messages are processed before Init, so it is already visible
		/// while it prepares the comparison.
		/// </summary>
		private void compareToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			compareWin.Show();
			compareWin.BringToFront();
			Application.DoEvents();
			compareWin.Init();
		}

		private void saveImageForComparer2ToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			compareWin.Hide();
			this.SetAppState(AppState.Processing);
			this.addImgToCompare2();
			this.SetAppState(AppState.FileLoadedAndProcessed);
		}

		/// <summary>
		/// The GL context held by Program is released here, after FormClosing has freed the render
		/// engine.
		/// </summary>
		private void FormMaster_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
            if (Program.taoGlContext != null)
            {
                Program.taoGlContext.ReleaseContext();
            }
		}

		/// <summary>
		/// Copies the master particles into the second set and the master texture into SecondFBO,
		/// switches to DualView and copies the color statistics. SecondFBO is filled before
		/// setViewMode, so the overlay check there sees the new texture. The SetAppState call
		/// afterwards enables the MultiView items that depend on SecondFBO.
		/// </summary>
		private void secondEngineToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			if(ParticleEngine2.ps1 != null)
			{
				SetAppState(AppState.Processing);
				RenderEngine.ShowWaitRender = true;
				RenderEngine.render();
				ParticleEngine2.ps2 = ParticleEngine2.ps1.Clone() as ParticleSet;
                ParticleEngine2.buildDrawData(ref ParticleEngine2.ps2);
                RenderEngine.SecondFBO.CreateBuffer(RenderEngine.CurrentFBO, true);
				setViewMode(EngineViewMode.DualView);
				// histoStatEntry2 is replaced only when a master entry exists; otherwise it keeps
				// its old values.
				if(Config.histoStatEntry1 != null)
					Config.histoStatEntry2 = Config.histoStatEntry1.Clone() as HistoStatEntry;
				this.SetAppState(AppState.FileLoadedAndProcessed);
				RenderEngine.ShowWaitRender = false;
			}
		}

		/// <summary>
		/// Stores the mode, places the camera for it and checks the matching menu item. For the
		/// five set-comparison modes it also has ParticleEngine2 generate the combined set behind a
		/// wait frame. The image overlays are set again at the end.
		/// </summary>
		public void setViewMode(EngineViewMode mode)
		{
			Config.engineViewMode = mode;

			//prepare Camera;
			if (mode == EngineViewMode.DualView)
			{
				// Dual view moves both the camera and its rotation point by half of the
				// Config.dualViewTranslate values, and moves the camera another 100 along z. A
				// translate of (200, 0, 0) puts the camera at the default position plus (100, 0,
				// 100) and the rotation point at (100, 0, 0). Every other mode uses the default
				// position and rotates about the origin.
				Vertex3f pos = new Vertex3f(Camera.DefPosition);
				pos.x += Config.dualViewTranslateX / 2;
				pos.y += Config.dualViewTranslateY / 2;
				pos.z += Config.dualViewTranslateZ / 2;
				pos.z += 100;
				Camera.positionCamera(pos.x, pos.y, pos.z, Camera.DefPitch, Camera.DefYaw);
				Vertex3f rot = new Vertex3f(0,0,0);
				rot.x += Config.dualViewTranslateX / 2;
				rot.y += Config.dualViewTranslateY / 2;
				rot.z += Config.dualViewTranslateZ / 2;
				Camera.setRotationPoint(rot);
			}
			else
			{
				Camera.positionCamera(Camera.DefPosition.x, Camera.DefPosition.y, Camera.DefPosition.z, Camera.DefPitch, Camera.DefYaw);
				Camera.setRotationPoint(new Vertex3f(0, 0, 0));
			}
			// Menu mapping: Sum checks "Sum (A and B)", Intersection checks "Different", ANotB and
			// BNotA check their named items, and Equal checks "Equal".
			switch(mode)
            {
                case EngineViewMode.SingleViewMaster:
                    this.singleViewToolStripMenuItem.Checked = true;
                    this.singleViewSecondToolStripMenuItem.Checked = false;
                    this.dualViewToolStripMenuItem.Checked = false;
                    this.colorsAAndBToolStripMenuItem.Checked = false;
                    this.colorsInAOrBToolStripMenuItem.Checked = false;
                    this.colorsInAAndNotInBToolStripMenuItem.Checked = false;
                    this.colorsInBAndNotInAToolStripMenuItem.Checked = false;
                    this.colorsEqualToolStripMenuItem.Checked = false;
                    break;
                case EngineViewMode.SingleViewSecond:
                    this.singleViewToolStripMenuItem.Checked = false;
                    this.singleViewSecondToolStripMenuItem.Checked = true;
                    this.dualViewToolStripMenuItem.Checked = false;
                    this.colorsAAndBToolStripMenuItem.Checked = false;
                    this.colorsInAOrBToolStripMenuItem.Checked = false;
                    this.colorsInAAndNotInBToolStripMenuItem.Checked = false;
                    this.colorsInBAndNotInAToolStripMenuItem.Checked = false;
                    this.colorsEqualToolStripMenuItem.Checked = false;
                    break;
                case EngineViewMode.DualView:
                    this.singleViewToolStripMenuItem.Checked = false;
                    this.singleViewSecondToolStripMenuItem.Checked = false;
                    this.dualViewToolStripMenuItem.Checked = true;
                    this.colorsAAndBToolStripMenuItem.Checked = false;
                    this.colorsInAOrBToolStripMenuItem.Checked = false;
                    this.colorsInAAndNotInBToolStripMenuItem.Checked = false;
                    this.colorsInBAndNotInAToolStripMenuItem.Checked = false;
                    this.colorsEqualToolStripMenuItem.Checked = false;
                    break;
                case EngineViewMode.Equal:
					this.singleViewToolStripMenuItem.Checked = false;
					this.singleViewSecondToolStripMenuItem.Checked = false;
					this.dualViewToolStripMenuItem.Checked = false;
                    this.colorsAAndBToolStripMenuItem.Checked = false;
                    this.colorsInAOrBToolStripMenuItem.Checked = false;
                    this.colorsInAAndNotInBToolStripMenuItem.Checked = false;
                    this.colorsInBAndNotInAToolStripMenuItem.Checked = false;
                    this.colorsEqualToolStripMenuItem.Checked = true;
                    RenderEngine.ShowWaitRender = true;
                    RenderEngine.render();
                    ParticleEngine2.GenerateSets(mode);
                    RenderEngine.ShowWaitRender = false;

                    break;
                case EngineViewMode.Sum:
					this.singleViewToolStripMenuItem.Checked = false;
					this.singleViewSecondToolStripMenuItem.Checked = false;
					this.dualViewToolStripMenuItem.Checked = false;
                    this.colorsAAndBToolStripMenuItem.Checked = true;
                    this.colorsInAOrBToolStripMenuItem.Checked = false;
                    this.colorsInAAndNotInBToolStripMenuItem.Checked = false;
                    this.colorsInBAndNotInAToolStripMenuItem.Checked = false;
                    this.colorsEqualToolStripMenuItem.Checked = false;
                    RenderEngine.ShowWaitRender = true;
                    RenderEngine.render();
                    ParticleEngine2.GenerateSets(mode);
                    RenderEngine.ShowWaitRender = false;
                    break;
                case EngineViewMode.Intersection:
					this.singleViewToolStripMenuItem.Checked = false;
					this.singleViewSecondToolStripMenuItem.Checked = false;
					this.dualViewToolStripMenuItem.Checked = false;
                    this.colorsAAndBToolStripMenuItem.Checked = false;
                    this.colorsInAOrBToolStripMenuItem.Checked = true;
                    this.colorsInAAndNotInBToolStripMenuItem.Checked = false;
                    this.colorsInBAndNotInAToolStripMenuItem.Checked = false;
                    this.colorsEqualToolStripMenuItem.Checked = false;
                    RenderEngine.ShowWaitRender = true;
                    RenderEngine.render();
                    ParticleEngine2.GenerateSets(mode);
                    RenderEngine.ShowWaitRender = false;
                    break;
                case EngineViewMode.ANotB:
					this.singleViewToolStripMenuItem.Checked = false;
					this.singleViewSecondToolStripMenuItem.Checked = false;
					this.dualViewToolStripMenuItem.Checked = false;
                    this.colorsAAndBToolStripMenuItem.Checked = false;
                    this.colorsInAOrBToolStripMenuItem.Checked = false;
                    this.colorsInAAndNotInBToolStripMenuItem.Checked = true;
                    this.colorsInBAndNotInAToolStripMenuItem.Checked = false;
                    this.colorsEqualToolStripMenuItem.Checked = false;
                    RenderEngine.ShowWaitRender = true;
                    RenderEngine.render();
                    ParticleEngine2.GenerateSets(mode);
                    RenderEngine.ShowWaitRender = false;
                    break;
                case EngineViewMode.BNotA:
					this.singleViewToolStripMenuItem.Checked = false;
					this.singleViewSecondToolStripMenuItem.Checked = false;
					this.dualViewToolStripMenuItem.Checked = false;
                    this.colorsAAndBToolStripMenuItem.Checked = false;
                    this.colorsInAOrBToolStripMenuItem.Checked = false;
                    this.colorsInAAndNotInBToolStripMenuItem.Checked = false;
                    this.colorsInBAndNotInAToolStripMenuItem.Checked = true;
                    this.colorsEqualToolStripMenuItem.Checked = false;
                    RenderEngine.ShowWaitRender = true;
                    RenderEngine.render();
                    ParticleEngine2.GenerateSets(mode);
                    RenderEngine.ShowWaitRender = false;
                    break;
            }
            setMenu_ShowImage(Config.showOrgImage);
        }

		private void singleViewToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.setViewMode(EngineViewMode.SingleViewMaster);
		}

		private void singleViewSecondToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.setViewMode(EngineViewMode.SingleViewSecond);
		}

		private void dualViewToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.setViewMode(EngineViewMode.DualView);
		}

		private void multiViewCaptionsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ShowAxisMultiViewCaptions(!Config.showAxisMultiViewCaptions);
		}

		/// <summary>
		/// Sorts the reduced image's pixels into ten color classes and stores percentages in a new
		/// Config.histoStatEntry1. Each pixel goes to the first class it fits, in the order black,
		/// white, gray, then six hue bands, so the brightness and saturation tests win over hue.
		/// The thresholds treat v and s as 0 to 100 and h as degrees. A null bitmap or an empty
		/// array leaves the previous entry in place.
		/// </summary>
		private void buildHistoStat(System.Drawing.Bitmap bmp)
		{
			if(bmp == null) return;
			byte[] rgbBytes = null;
			PtBitmap.BitmapToArray(bmp, 24, out rgbBytes);
			if(rgbBytes == null || rgbBytes.Length == 0) return;
			// A fresh entry replaces the old one, so an object taken from the previous entry, such
			// as the clone made for the second engine, keeps its values.
			Config.histoStatEntry1 = new HistoStatEntry();
			float h = 0, s = 0, v = 0;
			for(int i = 0; i < rgbBytes.Length; i += 3)
			{
				// The bytes are passed as i+2, i+1, i to match the blue, green, red order of the
				// array.
				PtColorConversion.RgbToHSV(ref rgbBytes[i+2], ref rgbBytes[i+1], ref rgbBytes[i],out h, out s, out v);
				// Examples: v 15 is black whatever the hue; v 100 with s 1 is white; v 50 with s 3
				// is gray; v 50 with s 60 and h 40 is orange.
				if(v < 20.0f)
				{
					Config.histoStatEntry1.black++;
					continue;
				}
				if(v >= 99.0f && s < 2.0f)
				{
					Config.histoStatEntry1.white++;
					continue;
				}
				if(v >= 20.0f && v < 99.0f && s < 5f)
				{
					Config.histoStatEntry1.gray++;
					continue;
				}
				// Hue bands: red above 330 or below 30, orange 30 to 50, yellow 50 to 70, green 70
				// to 160, cyan 160 to 190, blue 190 to 290 and magenta 290 to 330, each band
				// including its lower bound.
				if(h > 330.0f || h < 30.0f)
				{
					Config.histoStatEntry1.red++;
					continue;
				}
				if(h >= 30.0f && h < 50.0f)
				{
					Config.histoStatEntry1.orange++;
					continue;
				}
				if(h >= 50.0f && h < 70.0f)
				{
					Config.histoStatEntry1.yellow++;
					continue;
				}
				if(h >= 70.0f && h < 160.0f)
				{
					Config.histoStatEntry1.green++;
					continue;
				}
				if(h >= 160.0f && h < 190.0f)
				{
					Config.histoStatEntry1.cyan++;
					continue;
				}
				if(h >= 190.0f && h < 290.0f)
				{
					Config.histoStatEntry1.blue++;
					continue;
				}
				if(h >= 290.0f && h < 330.0f)
				{
					Config.histoStatEntry1.magenta++;
					continue;
				}
			}
			// norm equals 300 divided by the byte count, which is 100 divided by the pixel count,
			// so it turns counts into percentages. Example: 100 pixels give 300 bytes and a norm
			// of 1, so 25 red pixels become 25 percent.
			float norm = 100f/ (float)rgbBytes.Length*3;
			Config.histoStatEntry1.black *= norm;
			Config.histoStatEntry1.white *= norm;
			Config.histoStatEntry1.gray *= norm;
			Config.histoStatEntry1.red *= norm;
			Config.histoStatEntry1.orange *= norm;
			Config.histoStatEntry1.yellow *= norm;
			Config.histoStatEntry1.green *= norm;
			Config.histoStatEntry1.cyan *= norm;
			Config.histoStatEntry1.blue *= norm;
			Config.histoStatEntry1.magenta *= norm;
		}

		private void offToolStripMenuItem1_Click(object sender, System.EventArgs e)
		{
			setMenu_ShowImageStatistic(ImageStatisticMode.Off);
		}

		private void topPositionToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ShowImageStatistic(ImageStatisticMode.Top);
		}

		private void bottomPositionToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setMenu_ShowImageStatistic(ImageStatisticMode.Bottom);
		}

		private void toolStripMenuItem23_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleSize(6);
		}

		private void toolStripMenuItem24_Click(object sender, System.EventArgs e)
		{
			setMenu_ParticleSize(7);
		}
		
		/// <summary>
		/// Switches back to the master view before the second set and the combined set are cleared,
		/// so no set-comparison view stays active. Then SecondFBO is released, and
		/// FileLoadedAndProcessed works out which MultiView items remain enabled.
		/// </summary>
		private void clearSecondEngineToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			SetAppState(AppState.Processing);
			setViewMode(EngineViewMode.SingleViewMaster);
			Application.DoEvents();
			ParticleEngine2.clear(ref ParticleEngine2.ps2);
			ParticleEngine2.clear(ref ParticleEngine2.psMenge);
			RenderEngine.SecondFBO.ReleaseBuffer();
			SetAppState(AppState.FileLoadedAndProcessed);
		}

        /// <summary>
        /// Each handler below maps one menu item to a set-comparison view mode; setViewMode's
        /// switch lists the mapping.
        /// </summary>
        private void colorsAAndBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.setViewMode(EngineViewMode.Sum);
        }

        private void colorsInAOrBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.setViewMode(EngineViewMode.Intersection);
        }

        private void colorsInAAndNotInBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.setViewMode(EngineViewMode.ANotB);
        }

        private void colorsInBAndNotInAToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.setViewMode(EngineViewMode.BNotA);
        }

        private void colorsEqualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.setViewMode(EngineViewMode.Equal);
        }

		private void enableFrameLimiterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			setMenu_FrameLimiter(!Config.enableFrameLimiter);
		}
		
		/// <summary>
		/// Only the flag and its check mark change here; the alpha-blend setter below works the
		/// same way.
		/// </summary>
		private void setMenu_FrameLimiter(bool enableFrameLimiter)
		{
			Config.enableFrameLimiter = enableFrameLimiter;
			this.enableFrameLimiterToolStripMenuItem.Checked = enableFrameLimiter;
		}

        private void alphaBlendImagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            setMenu_AlphaBlendImages(!Config.enableAlphaBlendImages);
        }

        private void setMenu_AlphaBlendImages(bool enableAlphaBlend)
        {
            Config.enableAlphaBlendImages = enableAlphaBlend;
            this.alphaBlendImagesToolStripMenuItem.Checked = enableAlphaBlend;
        }
    }
}
