/*
 * Holds the application's settings as static fields with built-in defaults, and moves them to and
 * from a per-user registry key through regIniRead and regIniSave. Both methods build the same key
 * path from appCaption and appVersion, so those two must be set before either call and must match
 * between a save and the next read. Most settings are stored as one named registry value each.
 * Enums are mapped to small integers by switch statements that must stay in step between the two
 * methods. The three PtWindowSettings objects read and write their own values under the same key,
 * and any exception in either method silently ends the rest of that load or save.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.Win32;
using Powertek;

namespace CClouds
{
    /// <summary>
    /// Every member is static, so the whole program shares one copy of each setting, and whatever a
    /// field holds when regIniSave runs is what gets stored.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Concatenated into the registry path by both methods together with appVersion, so
        /// changing the caption moves all settings to a different key.
        /// </summary>
        public static string appCaption;
        /// <summary>
        /// Also parsed with Convert.ToInt32 in regIniSave, so it must hold an integer string or the
        /// save throws on its first write and stores nothing.
        /// </summary>
        public static string appVersion;
        
        // variables / settings ............................
        public static string lastFile = "";
        /// <summary>
        /// regIniRead restores each last-used path below only when it still exists on disk
        /// (Directory.Exists for the Dir fields, File.Exists for the File fields); otherwise the
        /// field keeps its current value.
        /// </summary>
        public static string lastDir = "";
        public static string lastViewPortSaveDir = "";
        public static string lastViewPortSaveFile = "";
        public static string lastSaveBitmapFile = "";
        public static string lastSaveBitmapDir = "";
        public static string lastSaveStatisticFile = "";
        public static string lastSaveCompareFile = "";
        /// <summary>
        /// The four colour-file defaults point into the colors folder beside the executable and are
        /// computed once, when the class is first used; regIniRead replaces them only with stored
        /// files that exist.
        /// </summary>
        public static string currentColorSelectionFile = Path.Combine(Application.StartupPath, "colors", "default_colors.txt");
        public static string currentColorLoadingFile = Path.Combine(Application.StartupPath, "colors", "default_colors.txt");
        public static string lastColorEditFile = Path.Combine(Application.StartupPath, "colors", "default_colors.txt");
        public static string lastColorEditDir = Path.Combine(Application.StartupPath, "colors");

        /// <summary>
        /// Stored as 0 POINT, 1 CUBE, 2 SPHERE. If the key exists but has no particleDrawMode
        /// value, the read default 0 yields POINT rather than this CUBE initializer.
        /// </summary>
        public static ParticleDrawMode particleDrawMode = ParticleDrawMode.CUBE;
        /// <summary>
        /// Read with a default of 1, so an existing key without this value gives 1 rather than this
        /// 0.
        /// </summary>
        public static int particleSize = 0;
        public static int autoRotationSpeed = 0;
        /// <summary>
        /// Persisted as an index from 0 (RGB) to 8 (xyY); the mapping is written out once in each
        /// method, and both lists must keep the same order.
        /// </summary>
        public static ColorSpace colorSpace = ColorSpace.RGB;
        
        public static bool showGroundGrid = true;
        public static bool showBorders      = true;
        public static bool showAxis = true;
        public static bool showSubGridShape = false;
        public static bool showAxisCaptions = true;
        public static bool showAxisMultiViewCaptions = true;
        /// <summary>
        /// Written as its underlying integer and cast straight back on load without a range check,
        /// so any stored integer becomes an ImageStatisticMode.
        /// </summary>
        public static ImageStatisticMode imageStatisticMode = ImageStatisticMode.Bottom;

        public static bool enableFrameLimiter = true;
        public static bool enableAlphaBlendImages = true;

        public static bool showHUD = true;

        public static bool limitImageSize = true;
        /// <summary>
        /// Saved under the registry name limitImageIndex rather than its own name; the load default
        /// there is 3 while this initializer is 2.
        /// </summary>
        public static int limitImageSizeIndex = 2;

        public static int limitColorsIndex = 0;
        /// <summary>
        /// The registry value names repeat these field names exactly, so renaming either string in
        /// one method alone loses the stored value.
        /// </summary>
        public static int limitColorsIndexStatistik = 4;
        public static int limitColorsIndexCompare = 4;
        public static int colorProcessing = 0;
        public static int numClusterColors = 4;
        /// <summary>
        /// These three are stored and restored as raw integers with no range check in either
        /// direction.
        /// </summary>
        public static int clusterHPass_Load = 0;
        public static int clusterHAssign_Load = 0;
        public static int clusterHAssign = 0;
        public static int numAnalysisClusterColors = 4;
        public static bool removeIdenticalColors = true;

        /// <summary>
        /// Visibility flags; each is read back with the same default as its initializer, so a
        /// missing value leaves the flag as it starts.
        /// </summary>
        public static bool showOrgImage = true;
        public static bool showHelper = false;
        public static bool showToolWin = false;
        public static bool showColorModWin = true;
        public static bool showColorEdit = false;
        public static bool showStatistic = false;

        /// <summary>
        /// Colour channels are floats meant for the 0..1 range; after loading, regIniRead passes
        /// every channel through PtMath.Clamp with bounds 0 and 1.
        /// </summary>
        public static float bgColorR = 0.254f;
        public static float bgColorG = 0.2465f;
        public static float bgColorB = 0.356f;

        /// <summary>
        /// The load defaults for border, grid and border-plane colours (0.4, 0.5 and 0.4 with alpha
        /// 0.1) differ from these initializers, so a key that lacks only these values gives
        /// different colours than a fresh start.
        /// </summary>
        public static float borderColorR = 0.53f;
        public static float borderColorG = 0.4f;
        public static float borderColorB = 0.4f;

        public static float gridColorR = 0.15f;
        public static float gridColorG = 0.13f;
        public static float gridColorB = 0.22f;

        public static float borderPlaneColorR = 0.32f;
        public static float borderPlaneColorG = 0.54f;
        public static float borderPlaneColorB = 0.65f;
        /// <summary>
        /// Alpha of the border plane, clamped together with the colour channels on load.
        /// </summary>
        public static float borderPlaneColorA = 0.30f;

        /// <summary>
        /// Camera position and angles are saved as doubles and restored without clamping; the load
        /// defaults equal these initializers.
        /// </summary>
        public static float camX = 0.0f;
        public static float camY = -16.9f;
        public static float camZ = 430.9f;
        public static float camPitch = -24.6f;
        public static float camYaw = 0.0f;
        public static float camSpeedMulti = 2;

        /// <summary>
        /// regIniSave stores 0.5 for each of these five regardless of the field, so every load
        /// after a save starts them at 0.5.
        /// </summary>
        public static float colorModBrightness = 0.5f;
        public static float colorModContrast = 0.5f;
        public static float colorModR = 0.5f;
        public static float colorModG = 0.5f;
        public static float colorModB = 0.5f;
                
        /// <summary>
        /// Main window geometry; mainLeft and mainTop are read with a default of 0, not these
        /// initializers.
        /// </summary>
        public static int mainLeft = 10;
        public static int mainTop = 10;
        public static int mainWidth = 800;
        public static int mainHeight = 600;
        public static bool mainMaximized = false;

        public static int toolLeft = 20;
        public static int toolTop = 20;

        public static int colorModLeft = 300;
        public static int colorModTop = 20;

        public static int imgViewerLeft = 20;
        public static int imgViewerTop = 20;
        public static int imgViewerWidth = 400;
        public static int imgViewerHeight = 400;
                
        /// <summary>
        /// Both gray thresholds default to 100 here and on load; statisticVisibleThreshold is
        /// neither read nor saved.
        /// </summary>
        public static int statisticGrayThreshold = 100;
        public static int compareGrayThreshold = 100;
        public static float statisticVisibleThreshold = 0.0001f;
        public static bool  statisticLessCounts         = true;
        public static bool  compareLessCounts           = true;

        /// <summary>
        /// Round-trips as an integer with default 3 on both sides.
        /// </summary>
        public static int imgZoom = 3;

        public static bool showImgViewer = false;
        public static bool statisticEqualHeight = false;
        public static bool compareEqualHeight = false;
        public static bool switchMouseControl = false;

        /// <summary>
        /// regIniRead defaults this to true and regIniSave always writes false, so it reads as true
        /// only until one save has gone through.
        /// </summary>
        public static bool firstStart       = true;
        /// <summary>
        /// isUnDoing and useWaitCursor are runtime flags that neither method reads or writes.
        /// </summary>
        public static bool isUnDoing        = false;
        public static bool useWaitCursor    = false;

        /// <summary>
        /// Each object is constructed with a name and loads and saves itself under the shared key;
        /// regIniRead calls SetDefaults on all three before any registry read.
        /// </summary>
        public static PtWindowSettings    windowColorPool = new PtWindowSettings("formColorPool");
        public static PtWindowSettings    windowStatistic = new PtWindowSettings("formStatistic");
        public static PtWindowSettings    windowCompare   = new PtWindowSettings("windowCompare");

        /// <summary>
        /// The dual-view offsets and engineViewMode are not persisted by either method.
        /// </summary>
        public static float dualViewTranslateX   = 250;
        public static float dualViewTranslateY   = 0;
        public static float dualViewTranslateZ   = 0;
        public static EngineViewMode engineViewMode = EngineViewMode.SingleViewMaster;

        /// <summary>
        /// Both entries start null and are not persisted.
        /// </summary>
        public static HistoStatEntry histoStatEntry1 = null;
        public static HistoStatEntry histoStatEntry2 = null;
        /// <summary>
        /// Holds three byte values and is neither read nor saved here.
        /// </summary>
        public static byte[] selectionBGColor = new byte[]{ 10, 10, 11}; 

        /// <summary>
        /// Round-trips as a plain integer with default 0.
        /// </summary>
        public static int compareMode    = 0;

        /// <summary>
        /// The offsets and widthMulti below are not persisted.
        /// </summary>
        public static int offsetLeft  = 40;
        public static int offsetTop   = 40;
        public static int offsetLower = 40;

        public static int widthMulti  = 0;

        /// <summary>
        /// At most ten entries persist, under the value names rencentFiles_0 to rencentFiles_9
        /// spelled exactly so; on load, missing files are skipped, so the list can come back
        /// shorter with later entries moved up.
        /// </summary>
        public static List<string> recentFiles = new List<string>();

        /// <summary>
        /// Saved as 0 DL, 1 LISTS, 2 VA, 3 FULLDL, 4 VBO, and 4 is also the load default.
        /// </summary>
        public static RenderMode            renderMode = RenderMode.VBO;
        /// <summary>
        /// Persisted as 0 HighQualityBicubic up to 3 NearestNeighbor. If the key exists without
        /// this value, the load default 0 gives HighQualityBicubic, not this NearestNeighbor
        /// initializer.
        /// </summary>
        public static InterpolationMode     imageInterpolation = InterpolationMode.NearestNeighbor;
        /// <summary>
        /// These three quality modes are neither read nor saved.
        /// </summary>
        public static CompositingQuality    compositingQuality = CompositingQuality.HighQuality;
        public static SmoothingMode         smoothingMode = SmoothingMode.HighQuality;
        public static PixelOffsetMode       pixelOffsetMode = PixelOffsetMode.HighQuality;

        /// <summary>
        /// Loads every persisted setting from HKEY_CURRENT_USER. Registry.GetValue returns null
        /// when the key itself does not exist, so with no key the (int) cast of Version throws, the
        /// empty catch ends the method, and all fields keep their initializers. When the key
        /// exists, a missing value name yields the given default instead. Any cast failure part way
        /// through stops the load there, leaving earlier fields loaded and later ones unchanged.
        /// </summary>
        public static void regIniRead()
        {
            string tmstr;
            int i;
            // Must match the path in regIniSave exactly; appCaption and appVersion are
            // concatenated in, so they must be set before this runs.
            string reginipath = "HKEY_CURRENT_USER\\Software\\powertek\\" + appCaption + "\\" + appVersion + "\\settings";            

            try
            {
                // Runs before the first registry read so the three window objects get their
                // SetDefaults values even when a later read throws.
                windowColorPool.SetDefaults(10,10,480,480, true, false);
                windowStatistic.SetDefaults(20,20,850,520, true, false);
                windowCompare.SetDefaults(50,50,800,600, true, false);

                // Also acts as the first probe of the key: with no key this cast of null throws
                // and the catch leaves everything else at its initializer.
                i = (int)Registry.GetValue(reginipath, "Version", 0);

                // The (int) unboxing needs a DWORD value; regIniSave produces DWORDs for these
                // because Registry.SetValue infers that kind from an Int32.
                mainLeft    = (int)Registry.GetValue(reginipath, "mainLeft", 0);
                mainTop     = (int)Registry.GetValue(reginipath, "mainTop", 0);
                mainWidth   = (int)Registry.GetValue(reginipath, "mainWidth", 800);
                mainHeight  = (int)Registry.GetValue(reginipath, "mainHeight", 600);
                // regIniSave writes the int 0 here, and Convert.ToBoolean(0) is false, so this
                // reads as false after any save.
                mainMaximized = Convert.ToBoolean(Registry.GetValue(reginipath, "mainMaximized", false));

                toolLeft = (int)Registry.GetValue(reginipath, "toolLeft", 20);
                toolTop = (int)Registry.GetValue(reginipath, "toolTop", 20);

                colorModLeft    = (int)Registry.GetValue(reginipath, "colorModLeft", 300);
                colorModTop     = (int)Registry.GetValue(reginipath, "colorModTop", 20);

                imgViewerLeft   = (int)Registry.GetValue(reginipath, "imgViewerLeft", 20);
                imgViewerTop    = (int)Registry.GetValue(reginipath, "imgViewerTop", 20);
                imgViewerWidth  = (int)Registry.GetValue(reginipath, "imgViewerWidth", 400);
                imgViewerHeight = (int)Registry.GetValue(reginipath, "imgViewerHeight", 400);
                
                // Called after SetDefaults; each object reads its own values from the same key
                // path.
                windowColorPool.ReadSettings(reginipath);
                windowStatistic.ReadSettings(reginipath);
                windowCompare.ReadSettings(reginipath);

                // A stored path is taken only if it still exists on disk, so a moved or deleted
                // folder leaves the field at its current value.
                tmstr = (string)Registry.GetValue(reginipath, "LastDir", "");
                if (Directory.Exists(tmstr)) lastDir = tmstr;

                tmstr = (string)Registry.GetValue(reginipath, "LastFile", "");
                if (File.Exists(tmstr)) lastFile = tmstr;

                tmstr = (string)Registry.GetValue(reginipath, "lastViewPortSaveDir", "");
                if (Directory.Exists(tmstr)) lastViewPortSaveDir = tmstr;

                tmstr = (string)Registry.GetValue(reginipath, "lastViewPortSaveFile", "");
                if (File.Exists(tmstr)) lastViewPortSaveFile = tmstr;

                tmstr = (string)Registry.GetValue(reginipath, "lastSaveBitmapDir", "");
                if (Directory.Exists(tmstr)) lastSaveBitmapDir = tmstr;

                tmstr = (string)Registry.GetValue(reginipath, "lastSaveBitmapFile", "");
                if (File.Exists(tmstr)) lastSaveBitmapFile = tmstr;

                tmstr = (string)Registry.GetValue(reginipath, "lastSaveStatisticFile", "");
                if (File.Exists(tmstr)) lastSaveStatisticFile = tmstr;

                tmstr = (string)Registry.GetValue(reginipath, "lastSaveCompareFile", "");
                if (File.Exists(tmstr)) lastSaveCompareFile = tmstr;

                // The colour files replace their startup-folder defaults only when the stored file
                // exists.
                tmstr = (string)Registry.GetValue(reginipath, "currentColorSelectionFile", "");
                if (File.Exists(tmstr)) currentColorSelectionFile = tmstr;

                tmstr = (string)Registry.GetValue(reginipath, "currentColorLoadingFile", "");
                if (File.Exists(tmstr)) currentColorLoadingFile = tmstr;

                tmstr = (string)Registry.GetValue(reginipath, "lastColorEditDir", "");
                if (Directory.Exists(tmstr)) lastColorEditDir = tmstr;

                tmstr = (string)Registry.GetValue(reginipath, "lastColorEditFile", "");
                if (File.Exists(tmstr)) lastColorEditFile = tmstr;

                // Values outside 0..2 match no case and leave particleDrawMode unchanged; the
                // indices must match the switch in regIniSave.
                i = (int)Registry.GetValue(reginipath, "particleDrawMode", 0);
                switch (i)
                {
                    case 0 : particleDrawMode = ParticleDrawMode.POINT; break;
                    case 1 : particleDrawMode = ParticleDrawMode.CUBE; break;
                    case 2 : particleDrawMode = ParticleDrawMode.SPHERE; break;
                }

                particleSize = (int)Registry.GetValue(reginipath, "particleSize", 1);
                autoRotationSpeed = (int)Registry.GetValue(reginipath, "autoRotationSpeed", 0);

                // Default 4 gives VBO when the value is missing; an unknown index leaves
                // renderMode unchanged.
                i = (int)Registry.GetValue(reginipath, "renderMode", 4);
                switch (i)
                {
                    case 0 : renderMode = RenderMode.DL;      break;
                    case 1 : renderMode = RenderMode.LISTS;   break;
                    case 2 : renderMode = RenderMode.VA;      break;
                    case 3 : renderMode = RenderMode.FULLDL;  break;
                    case 4 : renderMode = RenderMode.VBO;     break; 
                }

                // The order 0..8 mirrors the save switch, so a new colour space needs the same
                // number in both places.
                i = (int)Registry.GetValue(reginipath, "colorSpace", 0);
                switch (i)
                {
                    case 0 : colorSpace = ColorSpace.RGB; break;
                    case 1 : colorSpace = ColorSpace.HSV; break;
                    case 2 : colorSpace = ColorSpace.I1I2I3; break;
                    case 3 : colorSpace = ColorSpace.CIELUV; break;
                    case 4 : colorSpace = ColorSpace.CIELAB; break;
                    case 5 : colorSpace = ColorSpace.CIEXYZ; break;
                    case 6 : colorSpace = ColorSpace.CMY; break;
                    case 7 : colorSpace = ColorSpace.HunterLAB; break;
                    case 8 : colorSpace = ColorSpace.xyY; break;
                }

                // Must use the same four indices as the save switch; an unknown value leaves the
                // field unchanged.
                i = (int)Registry.GetValue(reginipath, "imageInterpolation", 0);
                switch (i)
                {
                    case 0 : imageInterpolation = InterpolationMode.HighQualityBicubic; break;
                    case 1 : imageInterpolation = InterpolationMode.HighQualityBilinear; break;
                    case 2 : imageInterpolation = InterpolationMode.Low; break;
                    case 3 : imageInterpolation = InterpolationMode.NearestNeighbor; break;
                }                

                // regIniSave passes bools to Registry.SetValue, which stores them as the strings
                // True and False; Convert.ToBoolean parses those strings, and a missing value
                // hands it the bool default directly.
                showAxis = Convert.ToBoolean(Registry.GetValue(reginipath, "showAxis", true));
                showGroundGrid = Convert.ToBoolean(Registry.GetValue(reginipath, "showGroundGrid", true));
                showSubGridShape = Convert.ToBoolean(Registry.GetValue(reginipath, "showSubGridShape", false));
                // When the key exists without these values, showAxisCaptions,
                // showAxisMultiViewCaptions, showBorders and showHUD fall back to false even
                // though their initializers are true.
                showAxisCaptions = Convert.ToBoolean(Registry.GetValue(reginipath, "showAxisCaptions", false));
                showAxisMultiViewCaptions = Convert.ToBoolean(Registry.GetValue(reginipath, "showAxisMultiViewCaptions", false));
                // Cast to the enum without a range check.
                imageStatisticMode = (ImageStatisticMode)((int)Registry.GetValue(reginipath, "imageStatisticMode", 1));
                showBorders = Convert.ToBoolean(Registry.GetValue(reginipath, "showBorders", false));
                showHUD = Convert.ToBoolean(Registry.GetValue(reginipath, "showHUD", false));                
                switchMouseControl = Convert.ToBoolean(Registry.GetValue(reginipath, "switchMouseControl", false));
               
                limitImageSize        = Convert.ToBoolean(Registry.GetValue(reginipath, "limitImageSize", true));
                removeIdenticalColors = Convert.ToBoolean(Registry.GetValue(reginipath, "removeIdenticalColors", true));
                
                colorProcessing         = (int)Registry.GetValue(reginipath, "colorProcessing", 0);
                // Reads the value named limitImageIndex, the same name regIniSave writes for this
                // field.
                limitImageSizeIndex     = (int)Registry.GetValue(reginipath, "limitImageIndex", 3);
                limitColorsIndex        = (int)Registry.GetValue(reginipath, "limitColorsIndex", 0);

                limitColorsIndexStatistik    = (int)Registry.GetValue(reginipath, "limitColorsIndexStatistik", 4);
                limitColorsIndexCompare      = (int)Registry.GetValue(reginipath, "limitColorsIndexCompare",4);
                
                numClusterColors           = (int)Registry.GetValue(reginipath, "numClusterColors", 4);

                numAnalysisClusterColors  = (int)Registry.GetValue(reginipath, "numAnalysisClusterColors", 4);

                statisticGrayThreshold   = (int)Registry.GetValue(reginipath, "statisticGrayThreshold", 100);
                compareGrayThreshold     = (int)Registry.GetValue(reginipath, "compareGrayThreshold", 100);

                compareMode              = (int)Registry.GetValue(reginipath, "compareMode", 0);

                clusterHPass_Load        = (int)Registry.GetValue(reginipath, "clusterHPass_Load", 0);
                clusterHAssign_Load      = (int)Registry.GetValue(reginipath, "clusterHAssign_Load", 0);
                clusterHAssign           = (int)Registry.GetValue(reginipath, "clusterHAssign", 0);

                showOrgImage    = Convert.ToBoolean(Registry.GetValue(reginipath, "showOrgImage", true));
                showHelper      = Convert.ToBoolean(Registry.GetValue(reginipath, "showHelper", false));
                showToolWin     = Convert.ToBoolean(Registry.GetValue(reginipath, "showToolWin", false));
                showColorModWin = Convert.ToBoolean(Registry.GetValue(reginipath, "showColorModWin", true));
                showImgViewer   = Convert.ToBoolean(Registry.GetValue(reginipath, "showImgViewer", false));
                showColorEdit   = Convert.ToBoolean(Registry.GetValue(reginipath, "showColorEdit", false));

                enableFrameLimiter      = Convert.ToBoolean(Registry.GetValue(reginipath, "enableFrameLimiter", true));
                statisticLessCounts     = Convert.ToBoolean(Registry.GetValue(reginipath, "statisticLessCounts", true));
                compareLessCounts       = Convert.ToBoolean(Registry.GetValue(reginipath, "compareLessCounts", true));
                statisticEqualHeight    = Convert.ToBoolean(Registry.GetValue(reginipath, "statisticEqualHeight", false));
                compareEqualHeight      = Convert.ToBoolean(Registry.GetValue(reginipath, "compareEqualHeight", false));
                enableAlphaBlendImages  = Convert.ToBoolean(Registry.GetValue(reginipath, "enableAlphaBlendImages", true));

                showStatistic   = Convert.ToBoolean(Registry.GetValue(reginipath, "showStatistic", false));

                imgZoom         = (int)Registry.GetValue(reginipath, "imgZoom", 3);

                bgColorR        = (float)Convert.ToDouble(Registry.GetValue(reginipath, "bgColorR", 0.254));
                bgColorG        = (float)Convert.ToDouble(Registry.GetValue(reginipath, "bgColorG", 0.2465));
                bgColorB        = (float)Convert.ToDouble(Registry.GetValue(reginipath, "bgColorB", 0.356));

                borderColorR    = (float)Convert.ToDouble(Registry.GetValue(reginipath, "borderColorR", 0.4));
                borderColorG    = (float)Convert.ToDouble(Registry.GetValue(reginipath, "borderColorG", 0.4));
                borderColorB    = (float)Convert.ToDouble(Registry.GetValue(reginipath, "borderColorB", 0.4));

                gridColorR      = (float)Convert.ToDouble(Registry.GetValue(reginipath, "gridColorR", 0.5));
                gridColorG      = (float)Convert.ToDouble(Registry.GetValue(reginipath, "gridColorG", 0.5));
                gridColorB      = (float)Convert.ToDouble(Registry.GetValue(reginipath, "gridColorB", 0.5));

                borderPlaneColorR = (float)Convert.ToDouble(Registry.GetValue(reginipath, "borderPlaneColorR", 0.4));
                borderPlaneColorG = (float)Convert.ToDouble(Registry.GetValue(reginipath, "borderPlaneColorG", 0.4));
                borderPlaneColorB = (float)Convert.ToDouble(Registry.GetValue(reginipath, "borderPlaneColorB", 0.4));
                borderPlaneColorA = (float)Convert.ToDouble(Registry.GetValue(reginipath, "borderPlaneColorA", 0.1));

                colorModBrightness = (float)Convert.ToDouble(Registry.GetValue(reginipath, "colorModBrightness", 0.5));
                colorModContrast = (float)Convert.ToDouble(Registry.GetValue(reginipath, "colorModContrast", 0.5));

                colorModR = (float)Convert.ToDouble(Registry.GetValue(reginipath, "colorModR", 0.5));
                colorModG = (float)Convert.ToDouble(Registry.GetValue(reginipath, "colorModG", 0.5));
                colorModB = (float)Convert.ToDouble(Registry.GetValue(reginipath, "colorModB", 0.5));

                // Clamping runs after all colour reads and covers only colour channels; camera
                // values are used as stored.
                bgColorR = PtMath.Clamp(bgColorR,0f, 1f);
                bgColorG = PtMath.Clamp(bgColorG, 0f, 1f);
                bgColorB = PtMath.Clamp(bgColorB, 0f, 1f);

                borderColorR = PtMath.Clamp(borderColorR, 0f, 1f);
                borderColorG = PtMath.Clamp(borderColorG, 0f, 1f);
                borderColorB = PtMath.Clamp(borderColorB, 0f, 1f);

                gridColorR = PtMath.Clamp(gridColorR, 0f, 1f);
                gridColorG = PtMath.Clamp(gridColorG, 0f, 1f);
                gridColorB = PtMath.Clamp(gridColorB, 0f, 1f);

                borderPlaneColorR = PtMath.Clamp(borderPlaneColorR, 0f, 1f);
                borderPlaneColorG = PtMath.Clamp(borderPlaneColorG, 0f, 1f);
                borderPlaneColorB = PtMath.Clamp(borderPlaneColorB, 0f, 1f);
                borderPlaneColorA = PtMath.Clamp(borderPlaneColorA, 0f, 1f);

                camX        = (float)Convert.ToDouble(Registry.GetValue(reginipath, "camX", 0d));
                camY        = (float)Convert.ToDouble(Registry.GetValue(reginipath, "camY", -16.9));
                camZ        = (float)Convert.ToDouble(Registry.GetValue(reginipath, "camZ", 430.9));
                camPitch    = (float)Convert.ToDouble(Registry.GetValue(reginipath, "camPitch", -24.6));
                camYaw      = (float)Convert.ToDouble(Registry.GetValue(reginipath, "camYaw", 0.0f));
                camSpeedMulti = (float)Convert.ToDouble(Registry.GetValue(reginipath, "camSpeedMulti", 2.0f));
                firstStart  = Convert.ToBoolean(Registry.GetValue(reginipath, "firstStart", true));
                
                // Cleared before reloading so that a repeated call does not append the same files
                // again.
                recentFiles.Clear();

                // Slots 0..9 are read in order and an empty or missing file is skipped, so gaps
                // close up: slots holding a, a deleted b, and c load as [a, c].
                for (i=0; i< 10; i++)
                {
                    // The prefix rencentFiles_ must match the one in regIniSave letter for letter.
                    tmstr = (string)Registry.GetValue(reginipath, "rencentFiles_" + i.ToString(), "");
                    if ((tmstr.Length > 0)&&File.Exists(tmstr)) recentFiles.Add(tmstr);
                }
            }
            catch{} 
        }
        

        /// <summary>
        /// Writes every persisted setting to the key regIniRead uses; Registry.SetValue creates the
        /// key if needed. Int fields become DWORD values and everything else is stored as text
        /// through ToString, which matches the casts and Convert calls on the read side. An
        /// exception stops the save at that point with no rollback, so values written before it
        /// stay written.
        /// </summary>
        public static void regIniSave()
        {
             // Same path string as regIniRead; change both together.
             string reginipath = "HKEY_CURRENT_USER\\Software\\powertek\\" + appCaption + "\\" + appVersion + "\\settings";
             int i;

             try
             {
                // Convert.ToInt32 throws unless appVersion is an integer string such as "3", and
                // the catch would then skip the entire save.
                Registry.SetValue(reginipath, "Version", Convert.ToInt32(appVersion));

                Registry.SetValue(reginipath, "mainLeft", mainLeft);
                Registry.SetValue(reginipath, "mainTop", mainTop);
                Registry.SetValue(reginipath, "mainWidth", mainWidth);
                Registry.SetValue(reginipath, "mainHeight", mainHeight);
                Registry.SetValue(reginipath, "mainMaximized", 0);
                
                Registry.SetValue(reginipath, "toolLeft", toolLeft);
                Registry.SetValue(reginipath, "toolTop", toolTop);

                Registry.SetValue(reginipath, "colorModLeft", colorModLeft);
                Registry.SetValue(reginipath, "colorModTop", colorModTop);

                Registry.SetValue(reginipath, "imgViewerLeft", imgViewerLeft);
                Registry.SetValue(reginipath, "imgViewerTop", imgViewerTop);
                Registry.SetValue(reginipath, "imgViewerWidth", imgViewerWidth);
                Registry.SetValue(reginipath, "imgViewerHeight", imgViewerHeight);
                
                // Each window object writes its own values under the shared path.
                windowColorPool.SaveSettings(reginipath);
                windowStatistic.SaveSettings(reginipath);
                windowCompare.SaveSettings(reginipath);

                Registry.SetValue(reginipath, "LastDir", lastDir);
                Registry.SetValue(reginipath, "LastFile", lastFile);
                Registry.SetValue(reginipath, "lastViewPortSaveDir", lastViewPortSaveDir);
                Registry.SetValue(reginipath, "lastViewPortSaveFile", lastViewPortSaveFile);
                Registry.SetValue(reginipath, "lastSaveBitmapDir", lastSaveBitmapDir);
                Registry.SetValue(reginipath, "lastSaveBitmapFile", lastSaveBitmapFile);
                Registry.SetValue(reginipath, "currentColorSelectionFile", currentColorSelectionFile);
                Registry.SetValue(reginipath, "currentColorLoadingFile", currentColorLoadingFile);
                Registry.SetValue(reginipath, "lastColorEditDir", lastColorEditDir);
                Registry.SetValue(reginipath, "lastColorEditFile", lastColorEditFile);
                Registry.SetValue(reginipath, "lastSaveStatisticFile", lastSaveStatisticFile);
                Registry.SetValue(reginipath, "lastSaveCompareFile", lastSaveCompareFile);
                Registry.SetValue(reginipath, "particleSize", particleSize);
                Registry.SetValue(reginipath, "autoRotationSpeed", autoRotationSpeed);

                // Enum fields are written as indices by explicit switches rather than casts, so
                // these numbers, not the enum declarations, define the stored format and must
                // match the read switches.
                switch(colorSpace)
                {
                    case ColorSpace.RGB : Registry.SetValue(reginipath, "colorSpace", 0); break;
                    case ColorSpace.HSV : Registry.SetValue(reginipath, "colorSpace", 1); break;
                    case ColorSpace.I1I2I3 : Registry.SetValue(reginipath, "colorSpace", 2); break;
                    case ColorSpace.CIELUV : Registry.SetValue(reginipath, "colorSpace", 3); break;
                    case ColorSpace.CIELAB : Registry.SetValue(reginipath, "colorSpace", 4); break;
                    case ColorSpace.CIEXYZ : Registry.SetValue(reginipath, "colorSpace", 5); break;
                    case ColorSpace.CMY : Registry.SetValue(reginipath, "colorSpace", 6); break;
                    case ColorSpace.HunterLAB : Registry.SetValue(reginipath, "colorSpace", 7); break;
                    case ColorSpace.xyY : Registry.SetValue(reginipath, "colorSpace", 8); break;
                }

                switch (particleDrawMode)
                {
                    case ParticleDrawMode.POINT  : Registry.SetValue(reginipath, "particleDrawMode", 0); break;
                    case ParticleDrawMode.CUBE   : Registry.SetValue(reginipath, "particleDrawMode", 1); break;
                    case ParticleDrawMode.SPHERE : Registry.SetValue(reginipath, "particleDrawMode", 2); break;
                }

                // An InterpolationMode outside these four writes nothing, so the registry keeps
                // whatever index it held before.
                switch(imageInterpolation)
                {
                    case InterpolationMode.HighQualityBicubic  : Registry.SetValue(reginipath, "imageInterpolation", 0); break;
                    case InterpolationMode.HighQualityBilinear : Registry.SetValue(reginipath, "imageInterpolation", 1); break;
                    case InterpolationMode.Low                 : Registry.SetValue(reginipath, "imageInterpolation", 2); break;
                    case InterpolationMode.NearestNeighbor     : Registry.SetValue(reginipath, "imageInterpolation", 3); break;
                }
                
                Registry.SetValue(reginipath, "showAxis", showAxis);
                Registry.SetValue(reginipath, "showGroundGrid", showGroundGrid);
                Registry.SetValue(reginipath, "showBorders", showBorders);
                Registry.SetValue(reginipath, "showSubGridShape", showSubGridShape);
                Registry.SetValue(reginipath, "showAxisCaptions", showAxisCaptions);
                Registry.SetValue(reginipath, "showAxisMultiViewCaptions", showAxisMultiViewCaptions);
                // Unlike the other enums, this one is stored by its underlying integer, so
                // reordering ImageStatisticMode changes the meaning of saved values.
                Registry.SetValue(reginipath, "imageStatisticMode", (int)imageStatisticMode);                
                Registry.SetValue(reginipath, "showHUD", showHUD);
                Registry.SetValue(reginipath, "limitImageSize", limitImageSize);
                Registry.SetValue(reginipath, "removeIdenticalColors", removeIdenticalColors);

                Registry.SetValue(reginipath, "enableAlphaBlendImages", enableAlphaBlendImages);
                Registry.SetValue(reginipath, "enableFrameLimiter", enableFrameLimiter);
                                
                Registry.SetValue(reginipath, "colorProcessing", colorProcessing);
                // Stored under limitImageIndex, the name regIniRead uses for limitImageSizeIndex.
                Registry.SetValue(reginipath, "limitImageIndex", limitImageSizeIndex);
                Registry.SetValue(reginipath, "limitColorsIndex", limitColorsIndex);

                Registry.SetValue(reginipath, "limitColorsIndexStatistik",  limitColorsIndexStatistik);
                Registry.SetValue(reginipath, "limitColorsIndexCompare"   , limitColorsIndexCompare);
                Registry.SetValue(reginipath, "numClusterColors", numClusterColors);
                Registry.SetValue(reginipath, "numAnalysisClusterColors", numAnalysisClusterColors);
                
                Registry.SetValue(reginipath, "statisticGrayThreshold"   , statisticGrayThreshold);
                Registry.SetValue(reginipath, "compareGrayThreshold"     , compareGrayThreshold);

                Registry.SetValue(reginipath, "compareMode"              , compareMode);
                
                Registry.SetValue(reginipath, "clusterHPass_Load"        , clusterHPass_Load);
                Registry.SetValue(reginipath, "clusterHAssign_Load"      , clusterHAssign_Load);
                Registry.SetValue(reginipath, "clusterHAssign"           , clusterHAssign);

                Registry.SetValue(reginipath, "colorModBrightness"     , 0.5);
                Registry.SetValue(reginipath, "colorModContrast"     , 0.5);

                Registry.SetValue(reginipath, "colorModR"     , 0.5);
                Registry.SetValue(reginipath, "colorModG"     , 0.5);
                Registry.SetValue(reginipath, "colorModB"     , 0.5);

                switch (renderMode)
                {
                    case RenderMode.DL     : Registry.SetValue(reginipath, "renderMode", 0); break;
                    case RenderMode.LISTS  : Registry.SetValue(reginipath, "renderMode", 1); break;
                    case RenderMode.VA     : Registry.SetValue(reginipath, "renderMode", 2); break;
                    case RenderMode.FULLDL : Registry.SetValue(reginipath, "renderMode", 3); break;
                    case RenderMode.VBO    : Registry.SetValue(reginipath, "renderMode", 4); break;                    
                }
                

                Registry.SetValue(reginipath, "showOrgImage", showOrgImage);
                Registry.SetValue(reginipath, "showHelper", showHelper);
                Registry.SetValue(reginipath, "showToolWin", showToolWin);
                Registry.SetValue(reginipath, "showColorModWin", showColorModWin);
                Registry.SetValue(reginipath, "showImgViewer", showImgViewer);
                Registry.SetValue(reginipath, "showColorEdit", showColorEdit);
                
                Registry.SetValue(reginipath, "imgZoom", imgZoom);
                Registry.SetValue(reginipath, "switchMouseControl", switchMouseControl);
                Registry.SetValue(reginipath, "showStatistic", showStatistic);

                Registry.SetValue(reginipath, "statisticLessCounts"     , statisticLessCounts);
                Registry.SetValue(reginipath, "compareLessCounts"       , compareLessCounts);
                Registry.SetValue(reginipath, "statisticEqualHeight"    , statisticEqualHeight);
                Registry.SetValue(reginipath, "compareEqualHeight"      , compareEqualHeight);
                
                Registry.SetValue(reginipath, "bgColorR", (double)bgColorR);
                Registry.SetValue(reginipath, "bgColorG", (double)bgColorG);
                Registry.SetValue(reginipath, "bgColorB", (double)bgColorB);

                Registry.SetValue(reginipath, "borderColorR", (double)borderColorR);
                Registry.SetValue(reginipath, "borderColorG", (double)borderColorG);
                Registry.SetValue(reginipath, "borderColorB", (double)borderColorB);

                Registry.SetValue(reginipath, "gridColorR", (double)gridColorR);
                Registry.SetValue(reginipath, "gridColorG", (double)gridColorG);
                Registry.SetValue(reginipath, "gridColorB", (double)gridColorB);

                Registry.SetValue(reginipath, "borderPlaneColorR", (double)borderPlaneColorR);
                Registry.SetValue(reginipath, "borderPlaneColorG", (double)borderPlaneColorG);
                Registry.SetValue(reginipath, "borderPlaneColorB", (double)borderPlaneColorB);
                Registry.SetValue(reginipath, "borderPlaneColorA", (double)borderPlaneColorA);

                Registry.SetValue(reginipath, "camX", (double)camX);
                Registry.SetValue(reginipath, "camY", (double)camY);
                Registry.SetValue(reginipath, "camZ", (double)camZ);
                Registry.SetValue(reginipath, "camPitch", (double)camPitch);
                Registry.SetValue(reginipath, "camYaw", (double)camYaw);
                Registry.SetValue(reginipath, "camSpeedMulti", (double)camSpeedMulti);
                Registry.SetValue(reginipath, "firstStart", false);
                
                // Always writes all ten slots. Slots past recentFiles.Count are blanked so that
                // entries from an earlier, longer list do not come back, and entries past index 9
                // are not saved.
                for (i=0; i< 10; i++)
                {
                    if (i < recentFiles.Count)
                    {
                       Registry.SetValue(reginipath, "rencentFiles_" + i.ToString(), recentFiles[i]);
                    }
                    else
                    {
                       Registry.SetValue(reginipath, "rencentFiles_" + i.ToString(), "");
                    }
                }
            }
            catch{} 
        }
        
    }
}
