/*
 * Draws a 3D view of image colors placed in a chosen color space using legacy OpenGL, and keeps
 * the frame timing, window geometry and picking state that this drawing needs. init must succeed
 * before update, render and renderSelection do anything. It checks the required extensions, loads
 * the font and the loading image, builds the grid, border and axis display lists through
 * setNewColorSpace, and creates the two framebuffer objects. Each frame, update times the frame
 * with CalcFPS and moves the camera. render then clears, draws the particles, grids and 2D
 * overlays and swaps buffers, or replays the last progress screen while RenderProgress is set.
 * resize stores the geometry that SetViewPort and every overlay projection read, and
 * setNewColorSpace must run again whenever Config.colorSpace changes.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Powertek;
using Powertek.Debug;
using Powertek.Imaging;
using Powertek.OpenGl;
using Tao.OpenGl;

namespace CClouds
{
    /// <summary>
    /// There are no instances: every field is static, so all callers share one set of display-list
    /// names, timers, selection state and GL resources. Every OpenGL call in this class needs the
    /// program's GL context to be current on the calling thread.
    /// </summary>
    public static class RenderEngine
    {
        #region delcarations

        #region dllimports


        /// <summary>
        /// Stands in for the performance counter by returning the Stopwatch timestamp. It always
        /// returns true, so the timer check in init cannot fail. Timestamps from here are divided
        /// by the value from QueryPerformanceFrequency to turn tick differences into seconds.
        /// </summary>
        private static bool QueryPerformanceCounter(out Int64 lpPerformanceCount)
        { lpPerformanceCount = System.Diagnostics.Stopwatch.GetTimestamp(); return true; }

        /// <summary>
        /// Gives Stopwatch ticks per second and always returns true. CalcFPS reads it again every
        /// frame before dividing a timestamp difference by it.
        /// </summary>
        private static bool QueryPerformanceFrequency(out Int64 lpFrequency)
        { lpFrequency = System.Diagnostics.Stopwatch.Frequency; return true; }


        #endregion

        /// <summary>
        /// Window geometry in pixels, 800 by 600 until resize is first called. SetViewPort passes
        /// these values to glViewport, and the HUD, helper, statistics, thumbnail and progress
        /// overlays use width and height as the extent of their orthographic projection.
        /// </summary>
        private static int fScreenWidth = 800;
        private static int fScreenHeight = 600;
        private static int fScreenLeft = 0;
        private static int fScreenTop = 0;
        /// <summary>
        /// Width divided by height for gluPerspective. The default 1.333… equals 800 / 600, and
        /// resize recomputes it from the clamped height.
        /// </summary>
        private static double fAspect = 1.3333333333333333;
        /// <summary>
        /// Near and far clip distances and the vertical field of view in degrees; SetViewPort
        /// passes them unchanged to gluPerspective.
        /// </summary>
        private static double fNear = 0.1;
        private static double fFar = 5000.0;
        private static double fCamPerspective = 45.0;

        /// <summary>
        /// Timestamp at the end of the previous CalcFPS call. Each frame is measured from here, and
        /// CalcFPS moves it forward to the current stop time.
        /// </summary>
        private static long fStartTime = 0;
        private static long fStopTime = 0;
        private static long fFrequency = 0;
        /// <summary>
        /// Frames counted in the current smoothing window. It is kept as a double so the FPS
        /// division needs no cast.
        /// </summary>
        private static double fInternalFPS = 0.0;
        /// <summary>
        /// Running total of frame seconds since init set it to zero.
        /// </summary>
        private static double fElapsedTime = 0.0;
        /// <summary>
        /// Length in seconds of the window over which fFps is averaged.
        /// </summary>
        private static double fSmoothingTime = 1.0;
        /// <summary>
        /// Last averaged frame rate; renderHud shows it with one decimal.
        /// </summary>
        private static double fFps = 0;
        /// <summary>
        /// Seconds gathered in the current smoothing window. CalcFPS subtracts fSmoothingTime from
        /// it rather than zeroing it, so any overshoot carries into the next window.
        /// </summary>
        private static double fTickCounter = 0;

        /// <summary>
        /// Mouse position in window pixels. It is set through the MouseX and MouseY setters and
        /// converted to viewport pixels in renderSelection.
        /// </summary>
        private static int fMouseX = 0;
        private static int fMouseY = 0;

        /// <summary>
        /// OpenGL display-list names, where 0 means the list has not been generated yet. Each build
        /// method deletes the old list only when its name is above 0. renderGrids draws the
        /// border-cube and axis lists only when their names are above 0.
        /// </summary>
        public static int fBorderCubeSidesDL = 0;
        public static int fBorderCubeDL = 0;
        public static int fAxisDL = 0;
        public static int fGroundGridDL = 0;

        /// <summary>
        /// When true, renderHud covers the whole screen with a 35 % black layer before it draws its
        /// bars.
        /// </summary>
        public static bool ShowWaitRender = false;

        /// <summary>
        /// Color picked on the previous renderSelection call. The -1 start values are overwritten
        /// from fSelectionColor before any comparison, so on the first call the old color is the
        /// zeroed fSelectionColor.
        /// </summary>
        private static int[] fOldSelectionColor = new int[3] { -1, -1, -1 };
        /// <summary>
        /// Last RGB value picked under the mouse, 0 to 255 per channel, copied from the bytes that
        /// glReadPixels returns.
        /// </summary>
        private static int[] fSelectionColor = new int[3];

        /// <summary>
        /// Shown as the pixel count at the start of the HUD's top line.
        /// </summary>
        public static int PixelCount = 0;

        /// <summary>
        /// True while the picked pixel differs from Config.selectionBGColor in at least one
        /// channel, that is, while something other than the background lies under the mouse.
        /// </summary>
        public static bool ItemSelected = false;

        /// <summary>
        /// Pixel height added when renderSelection flips the mouse Y coordinate into GL's bottom-up
        /// row order.
        /// </summary>
        private static int fMenuHeight = 0;

        /// <summary>
        /// Named color nearest to the picked pixel. ColorEntries.getNearestColor fills it by
        /// reference, and it is reset to an empty name and 0,0,0 when the background is picked.
        /// </summary>
        private static ColorEntry currentColorEntry = new ColorEntry();

        /// <summary>
        /// Image drawn on the progress screen and the bitmap font used for all 2D and 3D text. Both
        /// are created in init and cleared in free.
        /// </summary>
        private static PtTexture2d _loadTexture = null;
        private static Pt3dBitmapFont _currentFont = null;

        /// <summary>
        /// Table of named colors searched for the closest match to a picked pixel. init loads it
        /// from Config.currentColorSelectionFile and continues with only a message box if loading
        /// fails.
        /// </summary>
        public static ColorEntry[] selectionColorArray = null;

        /// <summary>
        /// FBOs
        /// </summary>
        public static bool ShowFBOLeft = false;
        /// <summary>
        /// Switches for the left and right thumbnails drawn by RenderDataFBOs. A thumbnail appears
        /// only when its flag is set and its FBO reports IsInitialized.
        /// </summary>
        public static bool ShowFBORight = false;
        /// <summary>
        /// Both framebuffer objects are constructed in init. RenderDataFBOs draws nothing at all
        /// while CurrentFBO is not initialized, even if SecondFBO is.
        /// </summary>
        public static PtFBO CurrentFBO = null;
        public static PtFBO SecondFBO = null;

        /// <summary>
        /// When true, renderHud shows a loading hint near the lower right corner.
        /// </summary>
        public static bool SecondThreadLoading = false;

        /// <summary>
        /// Starts as true, so render shows the progress screen instead of the scene until it is set
        /// to false.
        /// </summary>
        public static bool RenderProgress = true;

        /// <summary>
        /// Last arguments given to renderProgress. They are stored so that render can redraw the
        /// same progress screen every frame while RenderProgress is set.
        /// </summary>
        private static int _percent = 0;
        private static string _message = "";
        private static bool _showCancel = true;

        /// <summary>
        /// Set to true only at the very end of a successful init. update, renderSelection and
        /// render check it and return at once while it is false.
        /// </summary>
        public static bool Initialized = false;


        #endregion

        #region init

        /// <summary>
        /// Frees all resources
        /// </summary>
        public static void free()
        {

            // Each display list is deleted only if it was generated, which is what a name above 0
            // indicates. The FBO buffers, font and texture follow, and all of these calls need the
            // GL context still current.
            if (fBorderCubeSidesDL > 0)
            {
                Gl.glDeleteLists(fBorderCubeSidesDL, 1);
            }

            if (fGroundGridDL > 0)
            {
                Gl.glDeleteLists(fGroundGridDL, 1);
            }
            
            if (fBorderCubeDL > 0)
            {
                Gl.glDeleteLists(fBorderCubeDL, 1);
            }

            if (fAxisDL > 0)
            {
                Gl.glDeleteLists(fAxisDL, 1);
            }

            // FBO Buffers löschen
            CurrentFBO.ReleaseBuffer();
            SecondFBO.ReleaseBuffer();

            // Font and loading texture are cleared after the FBO buffers, and the particle engine
            // is freed last.
            _currentFont.Clear();
            _loadTexture.Clear();

            ParticleEngine2.free();
        }


        /// <summary>
        /// Checks for needed Gl-Extensions
        /// </summary>
        /// <returns>true, success</returns>
        private static bool checkGlExtensions()
        {

            // Upper-cases the whole extension list so that each name can be found with IndexOf
            // regardless of case. The test is a substring search over the full space-separated
            // list.
            string ext = Gl.glGetString(Gl.GL_EXTENSIONS).ToUpper();
            StringBuilder sb = new StringBuilder();

            // Each missing extension is added as one line in its usual mixed-case spelling. The
            // message therefore lists every missing extension at once instead of stopping at the
            // first.
            if (ext.IndexOf("GL_ARB_VERTEX_BUFFER_OBJECT") == -1) { sb.AppendLine("GL_ARB_vertex_buffer_object"); };
            if (ext.IndexOf("GL_EXT_VERTEX_ARRAY") == -1) { sb.AppendLine("GL_EXT_vertex_array"); };
            if (ext.IndexOf("GL_ARB_FRAGMENT_PROGRAM") == -1) { sb.AppendLine("GL_ARB_fragment_program"); };
            if (ext.IndexOf("GL_ARB_FRAGMENT_SHADER") == -1) { sb.AppendLine("GL_ARB_fragment_shader"); };
            if (ext.IndexOf("GL_ARB_SHADER_OBJECTS") == -1) { sb.AppendLine("GL_ARB_shader_objects"); };
            if (ext.IndexOf("GL_EXT_FRAMEBUFFER_OBJECT") == -1) { sb.AppendLine("GL_EXT_framebuffer_object"); };
            if (ext.IndexOf("GL_ARB_TEXTURE_NON_POWER_OF_TWO") == -1) { sb.AppendLine("GL_ARB_texture_non_power_of_two"); };

            // Any missing extension shows a warning and returns false. init then returns false
            // before it changes any GL state.
            if (sb.Length > 0)
            {
                string msg = "The following OpenGL Extensions aren't support by your gfx-card:" + Environment.NewLine + sb.ToString() + Environment.NewLine + "The programm will quit now.";
                MessageBox.Show(msg, "Color Clouds", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;

        }






        /// <summary>
        /// Initialises the render-engine
        /// </summary>
        /// <returns>true, success</returns>
        public static bool init()
        {
            // Cleared first, so a failing step anywhere below leaves the engine marked as not
            // initialized and the per-frame methods stay inactive.
            Initialized = false;
            // Both wrappers always return true, so in effect this branch only fetches the start
            // time and the timer frequency.
            if (!RenderEngine.QueryPerformanceCounter(out fStartTime) || !RenderEngine.QueryPerformanceFrequency(out fFrequency))
            {
                MessageBox.Show("High Performance Timer isn't supported on this machine!", "RenderEngine", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }


            // Runs before any GL state is set, so an unsupported card leaves the context
            // untouched.
            if (!checkGlExtensions())
            {
                return false;
            }

            RenderEngine.QueryPerformanceFrequency(out fFrequency);
            // These fixed-function defaults hold for the whole program: lighting off, smooth
            // shading and dithering on. renderSelection switches shading and dithering off and
            // back on around its read-back.
            Gl.glDisable(Gl.GL_LIGHTING);
            Gl.glShadeModel(Gl.GL_SMOOTH);

            Gl.glEnable(Gl.GL_DITHER);
            Gl.glHint(Gl.GL_PERSPECTIVE_CORRECTION_HINT, Gl.GL_NICEST);

            // Back faces are culled, with counter-clockwise winding counted as front. The
            // translucent border sides are therefore built twice with reversed vertex order, and
            // the 2D overlays disable culling while they draw.
            Gl.glEnable(Gl.GL_CULL_FACE);
            Gl.glCullFace(Gl.GL_BACK);
            Gl.glFrontFace(Gl.GL_CCW);

            // LEQUAL lets a fragment at exactly the stored depth still be drawn.
            Gl.glEnable(Gl.GL_DEPTH_TEST);
            Gl.glDepthFunc(Gl.GL_LEQUAL);
            Gl.glDisable(Gl.GL_NORMALIZE);


            // Camera reset and timers restarted. The start timestamp is taken before the font and
            // texture are loaded and the display lists are built, so the first CalcFPS interval
            // includes that loading time.
            Camera.resetPosition();
            fElapsedTime = 0.0;

            RenderEngine.QueryPerformanceCounter(out fStartTime);

            // Font Init
            _currentFont = new Pt3dBitmapFont();
            // The font bitmap is read from data/font.bmp under the application startup folder. On
            // failure, init returns false with Initialized still false.
            if (!_currentFont.Init(Path.Combine(System.Windows.Forms.Application.StartupPath, "data", "font.bmp")))
            {
                return false;
            }
            // End Font Init

            _loadTexture = new PtTexture2d();
            // Loading image used by renderProgress; a failure here also aborts init.
            if (!_loadTexture.LoadFromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, "data", "screen.jpg")))
            {
                return false;
            }

            // Builds the ground grid, border box, border sides and axis display lists for the
            // current Config.colorSpace. This needs the GL state set above and a current context.
            setNewColorSpace();

            // FrameBuffer-Objects
            CurrentFBO = new PtFBO();
            // Constructed here without any buffer setup. RenderDataFBOs checks IsInitialized
            // before it draws either one.
            SecondFBO = new PtFBO();

            // Let's load Basic Colors
            if (!ColorEntries.loadfromFile(Config.currentColorSelectionFile, out selectionColorArray))
            {
                // A missing color table does not stop init: only this message appears.
                // renderSelection still passes selectionColorArray to getNearestColor whenever a
                // new color is picked.
                MessageBox.Show("[RenderEngine] Could not load Color Selection File!");
            }

            // From this point on, update, render and renderSelection do their work.
            Initialized = true;

            return true;
        }

        /// <summary>
        /// Updates the engine
        /// </summary>
        public static void update()
        {
            // Does nothing before init succeeds, so the camera and the timers stay untouched.
            if (!Initialized)
            {
                return;
            }

            double frametime;

            // With the limiter on, CalcFPS sleeps so that a frame lasts about 1/35 s, roughly
            // 0.0286 s. The returned frame time in seconds, including any sleep, is passed to
            // Camera.update.
            if (Config.enableFrameLimiter == true)
            {
                frametime = CalcFPS(35);
            }
            else
            {
                frametime = CalcFPS(0);
            }

            Camera.update(frametime);
        }


        /// <summary>
        /// MouseX property
        /// </summary>
        public static int MouseX
        {
            // Write-only. The value is in window pixels, and renderSelection makes it relative to
            // fScreenLeft.
            set { fMouseX = value; }
        }

        /// <summary>
        /// MouseY property
        /// </summary>
        public static int MouseY
        {
            // Write-only. renderSelection flips it against the viewport height and adds the menu
            // height.
            set { fMouseY = value; }
        }

        /// <summary>
        /// Sets new positions/dimensions for a resized screen/window
        /// </summary>
        /// <param name="left">top,left</param>
        /// <param name="top">top,left</param>
        /// <param name="width">screen-width in pixels</param>
        /// <param name="height">screen-height in pixels</param>
        public static void resize(int left, int top, int width, int height, int menuHeight)
        {
            // Only stores the geometry; nothing reaches GL until SetViewPort next runs. The menu
            // height is used only by the mouse flip in renderSelection.
            fScreenWidth = width;
            fScreenHeight = height;
            fScreenLeft = left;
            fScreenTop = top;
            fMenuHeight = menuHeight;
            // A zero height is raised to 1 so the aspect division stays defined. For example, 1024
            // by 0 gives an aspect of 1024 and a stored height of 1, which the viewport and the
            // overlays then use.
            if (fScreenHeight == 0) { fScreenHeight = 1; }
            fAspect = (double)fScreenWidth / (double)fScreenHeight;
        }



        /// <summary>
        /// Caluclates the Frames per Second
        /// </summary>
        /// <param name="frameLimitFPS">0 if no limit, or any int-value > 0 to set the FPS-Limit</param>
        /// <returns></returns>
        private static double CalcFPS(int frameLimitFPS)
        {

            // Rereads the frequency each frame, then measures the seconds since fStartTime, the
            // stop time of the previous call. The interval therefore covers everything done
            // between two calls, rendering included.
            RenderEngine.QueryPerformanceFrequency(out fFrequency);
            Int64 currentPerfCount;
            RenderEngine.QueryPerformanceCounter(out currentPerfCount);
            
            double elapsedTime = (double)((currentPerfCount - fStartTime)) / (double)(fFrequency);

            // Limiter path: the elapsed time is measured again just before deciding how long to
            // sleep.
            if (frameLimitFPS > 0)
            {
                
                RenderEngine.QueryPerformanceCounter(out currentPerfCount);
                elapsedTime = (double)((currentPerfCount - fStartTime)) / (double)(fFrequency);
                // Remaining time is the target frame length minus the time already spent. Example:
                // a limit of 35 gives 0.02857 s; with 0.010 s elapsed, v is 0.01857, which becomes
                // (int)18.57 − 5 = 13 ms of sleep.
                double oneframetime = 1.0 / frameLimitFPS;
                double v = oneframetime - elapsedTime;

                if (v > 0) 
                {
                    // The sleep is 5 ms shorter than the remaining time and never negative. A
                    // remaining time of 5 ms or less sleeps 0 ms, and when v is not positive the
                    // limiter does not sleep at all.
                    int framelimittimeMS = (int)(1000 * v) -5;
                    if (framelimittimeMS < 0) { framelimittimeMS = 0; }

                    System.Threading.Thread.Sleep(framelimittimeMS);

                    // Measured again after the sleep, so the returned frame time includes the
                    // sleep.
                    RenderEngine.QueryPerformanceCounter(out currentPerfCount);
                    elapsedTime = (double)((currentPerfCount - fStartTime)) / (double)(fFrequency);
                }
                

            }

            // The current timestamp becomes the stop time and, further down, the start of the next
            // frame.
            fStopTime = currentPerfCount;
            fTickCounter += elapsedTime;

            fElapsedTime += elapsedTime;
            fInternalFPS++;

            // Once at least fSmoothingTime seconds have gathered, the rate is frames divided by
            // those seconds; for example, 36 frames over 1.02 s gives 35.3 FPS. The extra 0.02 s
            // stays in fTickCounter while the frame count restarts at 0.
            if (fTickCounter >= fSmoothingTime)
            {
                fFps = fInternalFPS / fTickCounter;
                fInternalFPS = 0.0;
                fTickCounter -= fSmoothingTime;
            }

            // The next call measures from here, so no time between calls is lost or counted twice.
            fStartTime = fStopTime;


            // Seconds taken by this frame, including the sleep when the limiter is on.
            return elapsedTime;

            
        }


        /// <summary>
        /// Renders a black screen
        /// </summary>
        public static void renderBlack()
        {
            // Resets the viewport and projection without the background clear, clears color and
            // depth to black, and shows the result at once with its own SwapBuffers.
            RenderEngine.SetViewPort(false);
            Gl.glClearColor(0f, 0f, 0f, 1);						// Black Background
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
            Program.taoGlContext.SwapBuffers();
        }


        /// <summary>
        /// Renders a selection-grid
        /// </summary>
        public static void renderSelection()
        {
            // Picking pass; it does nothing before init.
            if (!Initialized) { return; }

            int[] screenPlaneDimensions = new int[4];

            byte[] screenPixel = new byte[3];

            // Reads the active viewport. Index 3 is its height, which turns the top-down window Y
            // of the mouse into GL's bottom-up rows.
            Gl.glGetIntegerv(Gl.GL_VIEWPORT, screenPlaneDimensions);
            int mouseX = fMouseX - fScreenLeft;
            // Example: a viewport height of 600, mouse Y of 100 and menu height of 24 give row 600
            // − 100 + 24 = 524, counted from the bottom.
            int mouseY = screenPlaneDimensions[3] - fMouseY + fMenuHeight;

            // The background color is converted from 0–255 to 0–1 for glClearColor; 255 becomes
            // 1.0.
            float bgColor_r = (float)Config.selectionBGColor[0] / 255;
            float bgColor_g = (float)Config.selectionBGColor[1] / 255;
            float bgColor_b = (float)Config.selectionBGColor[2] / 255;

            // Flat shading and no dithering keep the read-back pixel at the exact drawn color. It
            // can then be compared byte for byte with the background and with the previous pick.
            Gl.glShadeModel(Gl.GL_FLAT);
            Gl.glDisable(Gl.GL_DITHER);
            RenderEngine.SetViewPort(false);

            Gl.glClearColor(bgColor_r, bgColor_g, bgColor_b, 1);
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);

            Gl.glLoadIdentity();
            // Only the camera and particles are drawn, with no grids or overlays, so the pixel
            // under the mouse is either a particle or the background. Nothing is swapped, and the
            // next render clears this back buffer.
            Camera.look();
            Gl.glColor4f(1, 1, 1, 1);
            ParticleEngine2.render();


            // Reads one RGB pixel as three unsigned bytes at the converted mouse position. The
            // read comes from the current read buffer, which is the back buffer just drawn.
            Gl.glReadPixels(mouseX, mouseY, 1, 1, Gl.GL_RGB, Gl.GL_UNSIGNED_BYTE, screenPixel);

            // OldColor speichern
            fOldSelectionColor[0] = fSelectionColor[0];
            fOldSelectionColor[1] = fSelectionColor[1];
            fOldSelectionColor[2] = fSelectionColor[2];

            // The new pick replaces the current one only after the old value has been saved above.
            fSelectionColor[0] = screenPixel[0];
            fSelectionColor[1] = screenPixel[1];
            fSelectionColor[2] = screenPixel[2];

            // An exact match with the configured background on all three channels means nothing
            // was hit. The nearest-color entry is cleared, and the HUD then shows dashes.
            if (fSelectionColor[0] == Config.selectionBGColor[0] && fSelectionColor[1] == Config.selectionBGColor[1] && fSelectionColor[2] == Config.selectionBGColor[2])
            {
                ItemSelected = false;

                currentColorEntry.Name = "";
                currentColorEntry.r = 0;
                currentColorEntry.g = 0;
                currentColorEntry.b = 0;
            }
            else
            {
                // A background pick clears currentColorEntry and also becomes the old color.
                // Moving from the background back onto any particle therefore always counts as a
                // change, and the entry is refilled.
                ItemSelected = true;
                // To save performance we just compare new and old colors to update the status string
                if (fOldSelectionColor[0] != fSelectionColor[0] || fOldSelectionColor[1] != fSelectionColor[1] || fOldSelectionColor[2] != fSelectionColor[2])
                {
                    // The index goes in as -1 and is not read afterwards. The result arrives
                    // through currentColorEntry, which is passed by reference together with the
                    // color table.
                    int index = -1;
                    ColorEntries.getNearestColor(screenPixel[0], screenPixel[1], screenPixel[2], ref index, ref selectionColorArray, ref currentColorEntry);
                }
            }

            // Restores the smooth shading and dithering that init set.
            Gl.glShadeModel(Gl.GL_SMOOTH);
            Gl.glEnable(Gl.GL_DITHER);
        }

        /// <summary>
        /// SelectionColor R-Property
        /// </summary>
        public static byte SelectionColorR
        {
            // Exposes the last picked red channel as a byte. fSelectionColor holds values copied
            // from read-back bytes.
            get
            {
                return PtMath.ClampToByte(fSelectionColor[0]);
            }
        }

        /// <summary>
        /// SelectionColor G-Property
        /// </summary>
        public static byte SelectionColorG
        {
            get
            {
                return PtMath.ClampToByte(fSelectionColor[1]);
            }
        }

        /// <summary>
        /// SelectionColor B-Property
        /// </summary>
        public static byte SelectionColorB
        {
            get
            {
                return PtMath.ClampToByte(fSelectionColor[2]);
            }
        }

        #endregion

        #region build-methods

        /// <summary>
        /// Builds the border cube display list for the current color space
        /// </summary>
        private static void buildBorderCubeDL()
        {
            // HSV uses a cone instead of a box. buildHSVBorderDL writes the same fBorderCubeDL
            // name, so renderGrids draws whichever shape was built last.
            if (Config.colorSpace == ColorSpace.HSV)
            {
                RenderEngine.buildHSVBorderDL();
                return;
            }

            // All bounds start at 0, so a color space that matches no case below yields a
            // zero-size box at the origin.
            float t_XMin = 0;
            float t_XMax = 0;
            float t_YMin = 0;
            float t_YMax = 0;
            float t_ZMin = 0;
            float t_ZMax = 0;

            switch (Config.colorSpace)
            {
                // For every space, the minimum and maximum of each axis, in that space's own
                // units, go through its colorToPosition function with axis index 0, 1 or 2 to give
                // scene coordinates. The same fixed pairs appear again in the axis, caption and
                // side builders.
                case ColorSpace.RGB:
                    t_XMin = colorPosition3D.colorToPosition_RGB(0, 0);
                    t_XMax = colorPosition3D.colorToPosition_RGB(0, 1.0);
                    t_YMin = colorPosition3D.colorToPosition_RGB(1, 0);
                    t_YMax = colorPosition3D.colorToPosition_RGB(1, 1.0);
                    t_ZMin = colorPosition3D.colorToPosition_RGB(2, 0);
                    t_ZMax = colorPosition3D.colorToPosition_RGB(2, 1.0);
                    break;

                case ColorSpace.HSV:
                    return;

                case ColorSpace.I1I2I3:
                    t_XMin = colorPosition3D.colorToPosition_I1I2I3(0, -127.5);
                    t_XMax = colorPosition3D.colorToPosition_I1I2I3(0, 127.5);
                    t_YMin = colorPosition3D.colorToPosition_I1I2I3(1, 0);
                    t_YMax = colorPosition3D.colorToPosition_I1I2I3(1, 255.0);
                    t_ZMin = colorPosition3D.colorToPosition_I1I2I3(2, -127.5);
                    t_ZMax = colorPosition3D.colorToPosition_I1I2I3(2, 127.5);
                    break;

                case ColorSpace.CIELUV:
                    t_XMin = colorPosition3D.colorToPosition_LUV(0, -83.0790023803711);
                    t_XMax = colorPosition3D.colorToPosition_LUV(0, 175.05299377441406);
                    t_YMin = colorPosition3D.colorToPosition_LUV(1, 0);
                    t_YMax = colorPosition3D.colorToPosition_LUV(1, 100.0);
                    t_ZMin = colorPosition3D.colorToPosition_LUV(2, -134.11000061035156);
                    t_ZMax = colorPosition3D.colorToPosition_LUV(2, 107.4010009765625);
                    break;

                case ColorSpace.CIELAB:
                    t_XMin = colorPosition3D.colorToPosition_LAB(0, -86.18463897705078);
                    t_XMax = colorPosition3D.colorToPosition_LAB(0, 98.25421905517578);
                    t_YMin = colorPosition3D.colorToPosition_LAB(1, 0);
                    t_YMax = colorPosition3D.colorToPosition_LAB(1, 100);
                    t_ZMin = colorPosition3D.colorToPosition_LAB(2, -107.86367797851562);
                    t_ZMax = colorPosition3D.colorToPosition_LAB(2, 94.48249053955078);
                    break;

                case ColorSpace.CIEXYZ:
                    t_XMin = colorPosition3D.colorToPosition_XYZ(0, 0.0);
                    t_XMax = colorPosition3D.colorToPosition_XYZ(0, 95.05000305175781);
                    t_YMin = colorPosition3D.colorToPosition_XYZ(1, 0.0);
                    t_YMax = colorPosition3D.colorToPosition_XYZ(1, 108.9000015258789);
                    t_ZMin = colorPosition3D.colorToPosition_XYZ(2, 0.0);
                    t_ZMax = colorPosition3D.colorToPosition_XYZ(2, 100.0);
                    break;

                case ColorSpace.CMY:
                    t_XMin = colorPosition3D.colorToPosition_CMY(0, 0.0);
                    t_XMax = colorPosition3D.colorToPosition_CMY(0, 1.0);
                    t_YMin = colorPosition3D.colorToPosition_CMY(1, 0.0);
                    t_YMax = colorPosition3D.colorToPosition_CMY(1, 1.0);
                    t_ZMin = colorPosition3D.colorToPosition_CMY(2, 0.0);
                    t_ZMax = colorPosition3D.colorToPosition_CMY(2, 1.0);
                    break;

                case ColorSpace.HunterLAB:
                    t_XMin = colorPosition3D.colorToPosition_HunterLAB(0, -72.51834106445312);
                    t_XMax = colorPosition3D.colorToPosition_HunterLAB(0, 104.92066192626953);
                    t_YMin = colorPosition3D.colorToPosition_HunterLAB(1, 0);
                    t_YMax = colorPosition3D.colorToPosition_HunterLAB(1, 100.0);
                    t_ZMin = colorPosition3D.colorToPosition_HunterLAB(2, -190.923095703125);
                    t_ZMax = colorPosition3D.colorToPosition_HunterLAB(2, 58.90047073364258);
                    break;

                case ColorSpace.xyY:
                    t_XMin = colorPosition3D.colorToPosition_xyY(0, 0.0);
                    t_XMax = colorPosition3D.colorToPosition_xyY(0, 0.6400700211524963);
                    t_YMin = colorPosition3D.colorToPosition_xyY(1, 0.0);
                    t_YMax = colorPosition3D.colorToPosition_xyY(1, 100.0);
                    t_ZMin = colorPosition3D.colorToPosition_xyY(2, 0.0);
                    t_ZMax = colorPosition3D.colorToPosition_xyY(2, 0.6000000238418579);
                    break;
            }






            // Any previous list is deleted before a new name is generated, so rebuilding on every
            // color-space change does not pile up lists.
            if (fBorderCubeDL > 0)
            {
                Gl.glDeleteLists(fBorderCubeDL, 1);
            }
            fBorderCubeDL = Gl.glGenLists(1);
            Gl.glNewList(fBorderCubeDL, Gl.GL_COMPILE);
            // 24 vertices make 12 edges: four around the face at ZMin, four around the face at
            // ZMax, then four connecting edges along Z. No color is stored, so the border color
            // that renderGrids sets before glCallList applies.
            Gl.glBegin(Gl.GL_LINES);

            Gl.glVertex3f(t_XMin, t_YMin, t_ZMin);
            Gl.glVertex3f(t_XMax, t_YMin, t_ZMin);
            Gl.glVertex3f(t_XMax, t_YMin, t_ZMin);
            Gl.glVertex3f(t_XMax, t_YMax, t_ZMin);
            Gl.glVertex3f(t_XMax, t_YMax, t_ZMin);
            Gl.glVertex3f(t_XMin, t_YMax, t_ZMin);
            Gl.glVertex3f(t_XMin, t_YMax, t_ZMin);
            Gl.glVertex3f(t_XMin, t_YMin, t_ZMin);

            Gl.glVertex3f(t_XMin, t_YMin, t_ZMax);
            Gl.glVertex3f(t_XMax, t_YMin, t_ZMax);
            Gl.glVertex3f(t_XMax, t_YMin, t_ZMax);
            Gl.glVertex3f(t_XMax, t_YMax, t_ZMax);
            Gl.glVertex3f(t_XMax, t_YMax, t_ZMax);
            Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
            Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
            Gl.glVertex3f(t_XMin, t_YMin, t_ZMax);

            Gl.glVertex3f(t_XMax, t_YMin, t_ZMin);
            Gl.glVertex3f(t_XMax, t_YMin, t_ZMax);
            Gl.glVertex3f(t_XMax, t_YMax, t_ZMin);
            Gl.glVertex3f(t_XMax, t_YMax, t_ZMax);

            Gl.glVertex3f(t_XMin, t_YMin, t_ZMin);
            Gl.glVertex3f(t_XMin, t_YMin, t_ZMax);
            Gl.glVertex3f(t_XMin, t_YMax, t_ZMin);
            Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
            
            Gl.glEnd();
            Gl.glEndList();
        }

        /// <summary>
        /// Builds AxisDL depending on colorSpace
        /// </summary>
        private static void buildAxisDL()
        {
            // Replaces any earlier axis list. Unlike the border box, each case stores its own line
            // colors in the list, so calling it changes the current color; every case ends by
            // resetting it to white.
            if (fAxisDL > 0)
            {
                Gl.glDeleteLists(fAxisDL, 1);
            }
            fAxisDL = Gl.glGenLists(1);
            Gl.glNewList(fAxisDL, Gl.GL_COMPILE);


            // Scratch bounds; several cases reuse t_XMin and t_XMax for each axis in turn.
            float t_XMin, t_XMax, t_YMin, t_YMax, t_ZMin, t_ZMax;
            switch (Config.colorSpace)
            {
                // RGB: three 200-unit lines start at the corner (-100, -100, 100): red along +X,
                // blue up along +Y and green back along −Z. These match where drawAxisCaptions
                // places R, B and G.
                case ColorSpace.RGB:
                    Gl.glColor3f(1f, 0f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(-100f, -100f, 100);
                    Gl.glVertex3f(100, -100, 100);
                    Gl.glEnd();

                    Gl.glColor3f(0f, 0f, 1f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(-100, -100, 100);
                    Gl.glVertex3f(-100, 100, 100);
                    Gl.glEnd();

                    Gl.glColor3f(0f, 1f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(-100, -100, 100);
                    Gl.glVertex3f(-100, -100, -100);
                    Gl.glEnd();
                    Gl.glColor3f(1f, 1f, 1f);
                    break;

                // HSV: a green line along X and a red line along Z at the bottom height -100, both
                // through the center, and a blue vertical line through the center from -100 to
                // 100.
                case ColorSpace.HSV:
                    Gl.glColor3f(0f, 1f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(-100, -100, 0);
                    Gl.glVertex3f(100, -100, 0);
                    Gl.glEnd();

                    Gl.glColor3f(0f, 0f, 1f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(0, -100, 0);
                    Gl.glVertex3f(0, 100, 0);
                    Gl.glEnd();

                    Gl.glColor3f(1f, 0f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(0, -100, 100);
                    Gl.glVertex3f(0, -100, -100);
                    Gl.glEnd();
                    Gl.glColor3f(1f, 1f, 1f);
                    break;


                // t_YMax holds the scene height of axis 1 at 0, which is the plane both horizontal
                // axes are drawn in. They cross at x = 0 and z = 0 in scene units, not converted
                // ones.
                case ColorSpace.I1I2I3:
                    t_YMax = colorPosition3D.colorToPosition_I1I2I3(1, 0);
                    t_XMin = colorPosition3D.colorToPosition_I1I2I3(0, -127.5);
                    t_XMax = colorPosition3D.colorToPosition_I1I2I3(0, 127.5);
                    Gl.glColor3f(0f, 0f, 1f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, 0);
                    Gl.glVertex3f(t_XMax, t_YMax, 0);
                    Gl.glEnd();

                    t_XMin = colorPosition3D.colorToPosition_I1I2I3(1, 0);
                    t_XMax = colorPosition3D.colorToPosition_I1I2I3(1, 255.0);
                    Gl.glColor3f(1f, 0f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(0, t_XMin, 0);
                    Gl.glVertex3f(0, t_XMax, 0);
                    Gl.glEnd();

                    t_XMin = colorPosition3D.colorToPosition_I1I2I3(2, -127.5);
                    t_XMax = colorPosition3D.colorToPosition_I1I2I3(2, 127.5);
                    Gl.glColor3f(0f, 1f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(0, t_YMax, t_XMin);
                    Gl.glVertex3f(0, t_YMax, t_XMax);
                    Gl.glEnd();
                    Gl.glColor3f(1f, 1f, 1f);
                    break;

                // Same centered layout as I1I2I3 with the L*u*v* ranges: blue along X, red
                // vertical and green along Z.
                case ColorSpace.CIELUV:
                    t_YMax = colorPosition3D.colorToPosition_LUV(1, 0);
                    t_XMin = colorPosition3D.colorToPosition_LUV(0, -83.0790023803711);
                    t_XMax = colorPosition3D.colorToPosition_LUV(0, 175.05299377441406);
                    Gl.glColor3f(0f, 0f, 1f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, 0);
                    Gl.glVertex3f(t_XMax, t_YMax, 0);
                    Gl.glEnd();


                    t_XMin = colorPosition3D.colorToPosition_LUV(1, 0);
                    t_XMax = colorPosition3D.colorToPosition_LUV(1, 100.0);
                    Gl.glColor3f(1f, 0f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(0, t_XMin, 0);
                    Gl.glVertex3f(0, t_XMax, 0);
                    Gl.glEnd();


                    t_XMin = colorPosition3D.colorToPosition_LUV(2, -134.11000061035156);
                    t_XMax = colorPosition3D.colorToPosition_LUV(2, 107.4010009765625);
                    Gl.glColor3f(0f, 1f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(0, t_YMax, t_XMin);
                    Gl.glVertex3f(0, t_YMax, t_XMax);
                    Gl.glEnd();
                    Gl.glColor3f(1f, 1f, 1f);

                    break;

                // Same centered layout again, with red along X, green vertical and blue along Z.
                case ColorSpace.CIELAB:
                    t_YMax = colorPosition3D.colorToPosition_LAB(1, 0);
                    t_XMin = colorPosition3D.colorToPosition_LAB(0, -86.18463897705078);
                    t_XMax = colorPosition3D.colorToPosition_LAB(0, 98.25421905517578);
                    Gl.glColor3f(1f, 0f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, 0);
                    Gl.glVertex3f(t_XMax, t_YMax, 0);
                    Gl.glEnd();


                    t_XMin = colorPosition3D.colorToPosition_LAB(1, 0);
                    t_XMax = colorPosition3D.colorToPosition_LAB(1, 100);
                    Gl.glColor3f(0f, 1f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(0, t_XMin, 0);
                    Gl.glVertex3f(0, t_XMax, 0);
                    Gl.glEnd();


                    t_XMin = colorPosition3D.colorToPosition_LAB(2, -107.86367797851562);
                    t_XMax = colorPosition3D.colorToPosition_LAB(2, 94.48249053955078);
                    Gl.glColor3f(0f, 0f, 1f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(0, t_YMax, t_XMin);
                    Gl.glVertex3f(0, t_YMax, t_XMax);
                    Gl.glEnd();
                    Gl.glColor3f(1f, 1f, 1f);

                    break;

                // Here t_YMax and t_ZMax hold the converted 0, and t_YMin and t_ZMin hold the
                // converted top values. All three lines therefore start at the converted origin
                // corner and run to each axis's maximum.
                case ColorSpace.CIEXYZ:
                    t_XMin = colorPosition3D.colorToPosition_XYZ(0, 0.0);
                    t_XMax = colorPosition3D.colorToPosition_XYZ(0, 95.05000305175781);
                    t_YMax = colorPosition3D.colorToPosition_XYZ(1, 0.0);
                    t_YMin = colorPosition3D.colorToPosition_XYZ(1, 108.9000015258789);
                    t_ZMax = colorPosition3D.colorToPosition_XYZ(2, 0.0);
                    t_ZMin = colorPosition3D.colorToPosition_XYZ(2, 100.0);

                    Gl.glColor3f(0f, 1f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
                    Gl.glVertex3f(t_XMax, t_YMax, t_ZMax);
                    Gl.glEnd();

                    Gl.glColor3f(0f, 0f, 1f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
                    Gl.glVertex3f(t_XMin, t_YMin, t_ZMax);
                    Gl.glEnd();

                    Gl.glColor3f(1f, 0f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMin);
                    Gl.glEnd();
                    Gl.glColor3f(1f, 1f, 1f);
                    break;

                // CMY uses the same origin-corner layout, with cyan along X, yellow along Y and
                // magenta along Z.
                case ColorSpace.CMY:
                    t_XMin = colorPosition3D.colorToPosition_CMY(0, 0.0);
                    t_XMax = colorPosition3D.colorToPosition_CMY(0, 1.0);
                    t_YMax = colorPosition3D.colorToPosition_CMY(1, 0.0);
                    t_YMin = colorPosition3D.colorToPosition_CMY(1, 1.0);
                    t_ZMax = colorPosition3D.colorToPosition_CMY(2, 0.0);
                    t_ZMin = colorPosition3D.colorToPosition_CMY(2, 1.0);

                    Gl.glColor3f(0f, 1f, 1f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
                    Gl.glVertex3f(t_XMax, t_YMax, t_ZMax);
                    Gl.glEnd();

                    Gl.glColor3f(1f, 1f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
                    Gl.glVertex3f(t_XMin, t_YMin, t_ZMax);
                    Gl.glEnd();

                    Gl.glColor3f(1f, 0f, 1f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMin);
                    Gl.glEnd();
                    Gl.glColor3f(1f, 1f, 1f);
                    break;

                // Hunter-Lab uses the centered layout of L*a*b*: red along X, green vertical and
                // blue along Z.
                case ColorSpace.HunterLAB:
                    t_YMax = colorPosition3D.colorToPosition_HunterLAB(1, 0);
                    t_XMin = colorPosition3D.colorToPosition_HunterLAB(0, -72.51834106445312);
                    t_XMax = colorPosition3D.colorToPosition_HunterLAB(0, 104.92066192626953);
                    Gl.glColor3f(1f, 0f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, 0);
                    Gl.glVertex3f(t_XMax, t_YMax, 0);
                    Gl.glEnd();

                    t_XMin = colorPosition3D.colorToPosition_HunterLAB(1, 0);
                    t_XMax = colorPosition3D.colorToPosition_HunterLAB(1, 100.0);
                    Gl.glColor3f(0f, 1f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(0, t_XMin, 0);
                    Gl.glVertex3f(0, t_XMax, 0);
                    Gl.glEnd();

                    t_XMin = colorPosition3D.colorToPosition_HunterLAB(2, -190.923095703125);
                    t_XMax = colorPosition3D.colorToPosition_HunterLAB(2, 58.90047073364258);
                    Gl.glColor3f(0f, 0f, 1f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(0, t_YMax, t_XMin);
                    Gl.glVertex3f(0, t_YMax, t_XMax);
                    Gl.glEnd();
                    Gl.glColor3f(1f, 1f, 1f);

                    break;

                // xyY uses the origin-corner layout of XYZ: green along X, blue along Y and red
                // along Z.
                case ColorSpace.xyY:
                    t_XMin = colorPosition3D.colorToPosition_xyY(0, 0.0);
                    t_XMax = colorPosition3D.colorToPosition_xyY(0, 0.6400700211524963);
                    t_YMax = colorPosition3D.colorToPosition_xyY(1, 0.0);
                    t_YMin = colorPosition3D.colorToPosition_xyY(1, 100.0);
                    t_ZMax = colorPosition3D.colorToPosition_xyY(2, 0.0);
                    t_ZMin = colorPosition3D.colorToPosition_xyY(2, 0.6000000238418579);

                    Gl.glColor3f(0f, 1f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
                    Gl.glVertex3f(t_XMax, t_YMax, t_ZMax);
                    Gl.glEnd();

                    Gl.glColor3f(0f, 0f, 1f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
                    Gl.glVertex3f(t_XMin, t_YMin, t_ZMax);
                    Gl.glEnd();

                    Gl.glColor3f(1f, 0f, 0f);
                    Gl.glBegin(Gl.GL_LINES);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMax);
                    Gl.glVertex3f(t_XMin, t_YMax, t_ZMin);
                    Gl.glEnd();
                    Gl.glColor3f(1f, 1f, 1f);
                    break;
            }
            // Final reset to white. When no case matches, this is the only content of the list.
            Gl.glColor3f(1f, 1f, 1f);
            Gl.glEndList();
        }


        /// <summary>
        /// Draws the 3D-captions for the axis
        /// </summary>
        private static void drawAxisMultiViewCaptions()
        {
            // Text scale and a fixed 20-unit lift above the reference height chosen next. The
            // titles sit at x = 0, z = 0 in scene units.
            float size = 0.35f;
            float t_y = 20;
            float t_x = 0;
            float t_z = 0;
            float t_lines = 20;

            // For L*u*v*, L*a*b* and Hunter-Lab the title height is -10 + 20 = 10; for every other
            // space it is 100 + 20 = 120.
            if (Config.colorSpace == ColorSpace.CIELUV || Config.colorSpace == ColorSpace.CIELAB || Config.colorSpace == ColorSpace.HunterLAB)
            {
                t_y = -10 + t_lines;
            }
            else
            {
                t_y = 100 + t_lines;
            }

            // Dual view prints the second title shifted along X by Config.dualViewTranslateX, the
            // same X shift renderGrids gives the second copy of the grids. The remaining modes
            // print no title.
            switch (Config.engineViewMode)
            {
                case EngineViewMode.SingleViewMaster:
                        _currentFont.Print3d(t_x, t_y, t_z, size, "Master", 0, true, true);
                    break;
                case EngineViewMode.SingleViewSecond:
                        _currentFont.Print3d(t_x, t_y, t_z, size, "Second", 0, true, true);
                    break;

                case EngineViewMode.DualView:
                        _currentFont.Print3d(t_x, t_y, t_z, size, "Master", 0, true, true);
                        
                        _currentFont.Print3d(t_x + Config.dualViewTranslateX, t_y, t_z, size, "Second", 0, true, true);
                    break;

                default:
                    // no captions
                    break;
            }

        }

        /// <summary>
        /// Draws the 3D-captions
        /// </summary>
        private static void drawAxisCaptions()
        {
            // Labels sit 2.5 scene units beyond an axis end and are drawn at scale 0.25. The t_
            // locals are reused in each case, so their names do not always match the axis they
            // hold.
            float offset = 2.5f;
            float size = 0.25f;
            float t_xmid, t_ymid, t_ymin, t_ymax, t_zmin, t_zmax;

            switch (Config.colorSpace)
            {
                // RGB labels sit just past the ends of the three lines that buildAxisDL draws from
                // the corner (-100, -100, 100).
                case ColorSpace.RGB:
                    t_ymin = -100;
                    _currentFont.Print3d(100 + offset, t_ymin, 100, size, "R", 0, true, true);
                    _currentFont.Print3d(-100, 100 + offset, 100, size, "B", 0, true, true);
                    _currentFont.Print3d(-100, t_ymin, -100 - offset, size, "G", 0, true, true);
                    t_ymax = 100;
                    t_xmid = 0;
                    break;

                case ColorSpace.HSV:

                    // Hue labels ring the top at height 105 and radius 100, with x = sin(a)·100
                    // and z = −cos(a)·100 for a = 0, −60 … −300 degrees. For example, a = 0 gives
                    // (0, 105, −100), and a = −60 gives about (−86.6, 105, −50).
                    _currentFont.Print3d(((float)Math.Sin(PtMath.DegToRad(0))) * 100, 105, -((float)Math.Cos(PtMath.DegToRad(0))) * 100, size, "Red (0)", 0, true, true);
                    _currentFont.Print3d(((float)Math.Sin(PtMath.DegToRad(-60))) * 100, 105, -((float)Math.Cos(PtMath.DegToRad(-60))) * 100, size, "Yellow (60)", 0, true, true);
                    _currentFont.Print3d(((float)Math.Sin(PtMath.DegToRad(-120))) * 100, 105, -((float)Math.Cos(PtMath.DegToRad(-120))) * 100, size, "Green (120)", 0, true, true);
                    _currentFont.Print3d(((float)Math.Sin(PtMath.DegToRad(-180))) * 100, 105, -((float)Math.Cos(PtMath.DegToRad(-180))) * 100, size, "Cyan (180)", 0, true, true);
                    _currentFont.Print3d(((float)Math.Sin(PtMath.DegToRad(-240))) * 100, 105, -((float)Math.Cos(PtMath.DegToRad(-240))) * 100, size, "Blue (240)", 0, true, true);
                    _currentFont.Print3d(((float)Math.Sin(PtMath.DegToRad(-300))) * 100, 105, -((float)Math.Cos(PtMath.DegToRad(-300))) * 100, size, "Magenta (300)", 0, true, true);
                    t_ymax = 100;
                    t_ymin = -100;
                    t_zmax = 100;
                    t_zmin = -100;
                    // HSV axis names: cos at the X end, V above the vertical line and sin past the
                    // −Z end, matching the three lines in buildAxisDL.
                    _currentFont.Print3d(t_ymax + offset, t_ymin, 0, size, "cos", 0, true, true);
                    _currentFont.Print3d(0, t_zmax + offset, 0, size, "V", 0, true, true);
                    _currentFont.Print3d(0, t_ymin, t_zmin - offset, size, "sin", 0, true, true);
                    break;

                // t_ymin here holds the converted end of axis 0, and t_ymid holds the height of
                // axis 1 at 0, which is the plane of the horizontal axes in buildAxisDL.
                case ColorSpace.I1I2I3:
                    t_ymin = colorPosition3D.colorToPosition_I1I2I3(0, 127.5);
                    t_ymax = colorPosition3D.colorToPosition_I1I2I3(1, 255.0);
                    t_zmin = colorPosition3D.colorToPosition_I1I2I3(2, 127.5);
                    t_ymid = colorPosition3D.colorToPosition_I1I2I3(1, 0.0);

                    _currentFont.Print3d(t_ymin + offset, t_ymid, 0, size, "I2", 0, true, true);
                    _currentFont.Print3d(0, t_ymax + offset, 0, size, "I1", 0, true, true);
                    _currentFont.Print3d(0, t_ymid, t_zmin - offset, size, "I3", 0, true, true);
                    break;

                // The U* label is placed at the axis end without the offset, while L* and V* get
                // it.
                case ColorSpace.CIELUV:
                    t_ymin = colorPosition3D.colorToPosition_LUV(0, 175.05299377441406);
                    t_ymax = colorPosition3D.colorToPosition_LUV(1, 100.0);
                    t_zmin = colorPosition3D.colorToPosition_LUV(2, 107.4010009765625);
                    t_ymid = colorPosition3D.colorToPosition_LUV(1, 0.0);

                    _currentFont.Print3d(t_ymin, t_ymid, 0, size, "U*", 0, true, true);
                    _currentFont.Print3d(0, t_ymax + offset, 0, size, "L*", 0, true, true);
                    _currentFont.Print3d(0, t_ymid, t_zmin - offset, size, "V*", 0, true, true);
                    break;

                case ColorSpace.CIELAB:
                    t_ymin = colorPosition3D.colorToPosition_LAB(0, 98.25421905517578);
                    t_ymax = colorPosition3D.colorToPosition_LAB(1, 100);
                    t_zmin = colorPosition3D.colorToPosition_LAB(2, 94.48249053955078);
                    t_ymid = colorPosition3D.colorToPosition_LAB(1, 0.0);

                    _currentFont.Print3d(t_ymin, t_ymid, 0, size, "a*", 0, true, true);
                    _currentFont.Print3d(0, t_ymax + offset, 0, size, "L*", 0, true, true);
                    _currentFont.Print3d(0, t_ymid, t_zmin - offset, size, "b*", 0, true, true);
                    break;

                // Placement follows the origin-corner layout of buildAxisDL. X sits at the
                // converted end of axis 0, the vertical line converted from axis 1 is labeled Z,
                // and the depth line from axis 2 is labeled Y.
                case ColorSpace.CIEXYZ:
                    t_xmid = colorPosition3D.colorToPosition_XYZ(0, 0.0);
                    t_ymin = colorPosition3D.colorToPosition_XYZ(0, 95.05000305175781);
                    t_ymid = colorPosition3D.colorToPosition_XYZ(1, 0.0);
                    t_ymax = colorPosition3D.colorToPosition_XYZ(1, 108.9000015258789);
                    t_zmin = colorPosition3D.colorToPosition_XYZ(2, 100.0);
                    t_zmax = colorPosition3D.colorToPosition_XYZ(2, 0);

                    _currentFont.Print3d(t_ymin, t_ymid, t_zmax, size, "X", 0, true, true);
                    _currentFont.Print3d(t_xmid, t_ymax + offset, t_zmax, size, "Z", 0, true, true);
                    _currentFont.Print3d(t_xmid, t_ymid, t_zmin - offset, size, "Y", 0, true, true);
                    break;

                // Same placement as XYZ; the float literals widen to double for the converter.
                case ColorSpace.CMY:
                    t_xmid = colorPosition3D.colorToPosition_CMY(0, 0.0f);
                    t_ymin = colorPosition3D.colorToPosition_CMY(0, 1.0f);
                    t_ymid = colorPosition3D.colorToPosition_CMY(1, 0.0f);
                    t_ymax = colorPosition3D.colorToPosition_CMY(1, 1.0f);
                    t_zmin = colorPosition3D.colorToPosition_CMY(2, 1.0f);
                    t_zmax = colorPosition3D.colorToPosition_CMY(2, 0.0f);

                    _currentFont.Print3d(t_ymin, t_ymid, t_zmax, size, "C", 0, true, true);
                    _currentFont.Print3d(t_xmid, t_ymax + offset, t_zmax, size, "Y", 0, true, true);
                    _currentFont.Print3d(t_xmid, t_ymid, t_zmin - offset, size, "M", 0, true, true);
                    break;

                // Hunter-Lab labels follow the centered layout, as in L*a*b*.
                case ColorSpace.HunterLAB:
                    t_ymin = colorPosition3D.colorToPosition_HunterLAB(0, 104.92066192626953);
                    t_ymax = colorPosition3D.colorToPosition_HunterLAB(1, 100.0);
                    t_zmin = colorPosition3D.colorToPosition_HunterLAB(2, 58.90047073364258);
                    t_ymid = colorPosition3D.colorToPosition_HunterLAB(1, 0.0);

                    _currentFont.Print3d(t_ymin, t_ymid, 0, size, "(H)a", 0, true, true);
                    _currentFont.Print3d(0, t_ymax + offset, 0, size, "(H)L", 0, true, true);
                    _currentFont.Print3d(0, t_ymid, t_zmin - offset, size, "(H)b", 0, true, true);

                    break;

                // xyY uses the XYZ placement: x along X, Y on the vertical axis and y along depth.
                case ColorSpace.xyY:
                    t_xmid = colorPosition3D.colorToPosition_xyY(0, 0.0);
                    t_ymin = colorPosition3D.colorToPosition_xyY(0, 0.6400700211524963);
                    t_ymid = colorPosition3D.colorToPosition_xyY(1, 0.0);
                    t_ymax = colorPosition3D.colorToPosition_xyY(1, 100.0);
                    t_zmin = colorPosition3D.colorToPosition_xyY(2, 0.6000000238418579);
                    t_zmax = colorPosition3D.colorToPosition_xyY(2, 0.0);

                    _currentFont.Print3d(t_ymin, t_ymid, t_zmax, size, "x", 0, true, true);
                    _currentFont.Print3d(t_xmid, t_ymax + offset, t_zmax, size, "Y", 0, true, true);
                    _currentFont.Print3d(t_xmid, t_ymid, t_zmin - offset, size, "y", 0, true, true);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Renders all visible grids
        /// </summary>
        private static void renderGrids()
        {
            // Ground grid in the grid color. In dual view it is drawn only at the translated
            // position, whereas the border box, axes, captions and sides below are drawn at the
            // origin and again translated.
            if (Config.showGroundGrid)
            {
                Gl.glColor3f(Config.gridColorR, Config.gridColorG, Config.gridColorB);
                if (Config.engineViewMode == EngineViewMode.DualView)
                {
                    // Push and pop keep the dual-view translation from affecting later draws.
                    Gl.glPushMatrix();
                    Gl.glTranslatef(Config.dualViewTranslateX, Config.dualViewTranslateY, Config.dualViewTranslateZ);
                    Gl.glCallList(fGroundGridDL);
                    Gl.glPopMatrix();
                }
                else
                {
                    Gl.glCallList(fGroundGridDL);
                }

                Gl.glColor3f(1f, 1f, 1f);
            }

            // The box is drawn only when enabled and its list exists. It takes the configured
            // border color, except for the HSV rim lines, which the cone list draws in its own
            // gray.
            bool b = Config.showBorders && fBorderCubeDL > 0;
            if (b)
            {
                Gl.glColor3f(Config.borderColorR, Config.borderColorG, Config.borderColorB);
                Gl.glCallList(fBorderCubeDL);
                if (Config.engineViewMode == EngineViewMode.DualView)
                {
                    Gl.glPushMatrix();
                    Gl.glTranslatef(Config.dualViewTranslateX, Config.dualViewTranslateY, Config.dualViewTranslateZ);
                    Gl.glCallList(fBorderCubeDL);
                    Gl.glPopMatrix();
                }
                Gl.glColor3f(1f, 1f, 1f);
            }

            Gl.glColor3f(1f, 1f, 1f);
            // The axis list sets its own colors, so only white is set before it.
            if (Config.showAxis && fAxisDL > 0)
            {
                Gl.glCallList(fAxisDL);
                if (Config.engineViewMode == EngineViewMode.DualView)
                {
                    Gl.glPushMatrix();
                    Gl.glTranslatef(Config.dualViewTranslateX, Config.dualViewTranslateY, Config.dualViewTranslateZ);
                    Gl.glCallList(fAxisDL);
                    Gl.glPopMatrix();
                }
            }

            // Depth testing is off for all captions, so text shows through particles and grid
            // lines. It is switched back on before the translucent sides.
            Gl.glDisable(Gl.GL_DEPTH_TEST);
            if (Config.showAxisMultiViewCaptions)
            {
                drawAxisMultiViewCaptions();
            }

            if (Config.showAxisCaptions)
            {
                drawAxisCaptions();
            }

            // Dual view adds a translated copy of the axis captions; the multi-view titles apply
            // their own offset instead.
            if (Config.showAxisCaptions && Config.engineViewMode == EngineViewMode.DualView)
            {
                Gl.glPushMatrix();
                Gl.glTranslatef(Config.dualViewTranslateX, Config.dualViewTranslateY, Config.dualViewTranslateZ);
                drawAxisCaptions();
                Gl.glPopMatrix();
            }

            Gl.glEnable(Gl.GL_DEPTH_TEST);
            // Border sides blend over the scene at half the configured alpha; for example,
            // borderPlaneColorA 0.6 draws at 0.3. The list holds both windings, so with culling
            // on, one copy of each face is visible from any side.
            if (Config.showSubGridShape)
            {
                Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
                Gl.glEnable(Gl.GL_BLEND);
                Gl.glColor4f(Config.borderPlaneColorR, Config.borderPlaneColorG, Config.borderPlaneColorB, (0.5f * Config.borderPlaneColorA));
                Gl.glCallList(fBorderCubeSidesDL);
                if (Config.engineViewMode == EngineViewMode.DualView)
                {
                    Gl.glPushMatrix();
                    Gl.glTranslatef(Config.dualViewTranslateX, Config.dualViewTranslateY, Config.dualViewTranslateZ);
                    Gl.glCallList(fBorderCubeSidesDL);
                    Gl.glPopMatrix();
                }
                // Blending is switched off again so later opaque drawing is not blended.
                Gl.glDisable(Gl.GL_BLEND);
                Gl.glColor4f(1f, 1f, 1f, 1f);
            }
            Gl.glColor3f(1f, 1f, 1f);
        }

        /// <summary>
        /// Rebuilds display-lists etc. for any changes
        /// </summary>
        public static void setNewColorSpace()
        {
            // Call after Config.colorSpace changes, with the GL context current. Each builder
            // deletes and replaces only its own list, and the border and sides builders switch to
            // the cone shapes for HSV.
            buildGroundGridDL();
            buildBorderCubeDL();
            buildBorderCubeDL_Sides();
            buildAxisDL();
        }

        /// <summary>
        /// Is called on a color space change in menu
        /// </summary>
        private static void buildGroundGridDL()
        {
            // Grid extent in scene units: min2..max2 along X and min3..max3 along Z. gridYPos is
            // the height of the whole grid.
            float min2 = 0;
            float min3 = 0;
            float max2 = 0;
            float max3 = 0;
            float gridYPos = 0;
            float linePos = 0;


            // Breakpoints run from -600 to 600 in steps of 50, which gives 25 lines per direction,
            // in each space's own units. RGB divides by 255 and CMY and xyY by 100; for example,
            // -600 becomes about -2.353 for RGB.
            int min = -600; int max = 600; int step = 50;
            switch (Config.colorSpace)
            {
                case ColorSpace.RGB:
                    // The grid lies a quarter unit below the converted 0 of axis 1, just under the
                    // bottom of the border box and axis lines at that height.
                    gridYPos = colorPosition3D.colorToPosition_RGB(1, 0) - 0.25f;

                    min2 = colorPosition3D.colorToPosition_RGB(0, ((double)min) / 255);
                    max2 = colorPosition3D.colorToPosition_RGB(0, ((double)max) / 255);
                    min3 = colorPosition3D.colorToPosition_RGB(2, ((double)min) / 255);
                    max3 = colorPosition3D.colorToPosition_RGB(2, ((double)max) / 255);
                    break;

                // HSV uses the breakpoints unchanged and sits just below the cone tip at -100.
                case ColorSpace.HSV:
                    gridYPos = -100 - 0.25f;

                    min2 = min;
                    max2 = max;
                    min3 = min;
                    max3 = max;
                    break;

                case ColorSpace.I1I2I3:
                    gridYPos = colorPosition3D.colorToPosition_I1I2I3(1, 0) - 0.25f;

                    min2 = colorPosition3D.colorToPosition_I1I2I3(0, min);
                    max2 = colorPosition3D.colorToPosition_I1I2I3(0, max);
                    min3 = colorPosition3D.colorToPosition_I1I2I3(2, min);
                    max3 = colorPosition3D.colorToPosition_I1I2I3(2, max);
                    break;

                case ColorSpace.CIELUV:
                    gridYPos = colorPosition3D.colorToPosition_LUV(1, 0) - 0.25f;

                    min2 = colorPosition3D.colorToPosition_LUV(0, min);
                    max2 = colorPosition3D.colorToPosition_LUV(0, max);
                    min3 = colorPosition3D.colorToPosition_LUV(2, min);
                    max3 = colorPosition3D.colorToPosition_LUV(2, max);
                    break;

                case ColorSpace.CIELAB:
                    gridYPos = colorPosition3D.colorToPosition_LAB(1, 0) - 0.25f;

                    min2 = colorPosition3D.colorToPosition_LAB(0, min);
                    max2 = colorPosition3D.colorToPosition_LAB(0, max);
                    min3 = colorPosition3D.colorToPosition_LAB(2, min);
                    max3 = colorPosition3D.colorToPosition_LAB(2, max);
                    break;

                case ColorSpace.CIEXYZ:
                    gridYPos = colorPosition3D.colorToPosition_XYZ(1, 0) - 0.25f;

                    min2 = colorPosition3D.colorToPosition_XYZ(0, min);
                    max2 = colorPosition3D.colorToPosition_XYZ(0, max);
                    min3 = colorPosition3D.colorToPosition_XYZ(2, min);
                    max3 = colorPosition3D.colorToPosition_XYZ(2, max);
                    break;

                case ColorSpace.CMY:
                    gridYPos = colorPosition3D.colorToPosition_CMY(1, 0) - 0.25f;

                    min2 = colorPosition3D.colorToPosition_CMY(0, ((double)(min)) / 100.0f);
                    max2 = colorPosition3D.colorToPosition_CMY(0, ((double)(max)) / 100.0f);
                    min3 = colorPosition3D.colorToPosition_CMY(2, ((double)(min)) / 100.0f);
                    max3 = colorPosition3D.colorToPosition_CMY(2, ((double)(max)) / 100.0f);
                    break;

                case ColorSpace.HunterLAB:
                    gridYPos = colorPosition3D.colorToPosition_HunterLAB(1, 0) - 0.25f;

                    min2 = colorPosition3D.colorToPosition_HunterLAB(0, min);
                    max2 = colorPosition3D.colorToPosition_HunterLAB(0, max);
                    min3 = colorPosition3D.colorToPosition_HunterLAB(2, min);
                    max3 = colorPosition3D.colorToPosition_HunterLAB(2, max);
                    break;

                case ColorSpace.xyY:
                    gridYPos = colorPosition3D.colorToPosition_xyY(1, 0) - 0.25f;

                    min2 = colorPosition3D.colorToPosition_xyY(0, ((double)min) / 100.0f);
                    max2 = colorPosition3D.colorToPosition_xyY(0, ((double)max) / 100.0f);
                    min3 = colorPosition3D.colorToPosition_xyY(2, ((double)min) / 100.0f);
                    max3 = colorPosition3D.colorToPosition_xyY(2, ((double)max) / 100.0f);
                    break;
            }





            // The old list is deleted first, so repeated color-space changes reuse a single grid
            // list name.
            if (fGroundGridDL > 0)
            {
                Gl.glDeleteLists(fGroundGridDL, 1);
            }
            fGroundGridDL = Gl.glGenLists(1);
            Gl.glNewList(fGroundGridDL, Gl.GL_COMPILE);
            Gl.glBegin(Gl.GL_LINES);



            // First pass: one line per breakpoint at the converted X position linePos, each
            // running along Z from min3 to max3.
            for (int j = min; j <= max; j += step)
            {
                switch (Config.colorSpace)
                {
                    // Convert breakpoints to float values
                    case ColorSpace.RGB:
                        linePos = colorPosition3D.colorToPosition_RGB(0, j / 255.0);
                        break;
                    case ColorSpace.HSV:
                        linePos = j;
                        break;
                    case ColorSpace.I1I2I3:
                        linePos = colorPosition3D.colorToPosition_I1I2I3(0, j);
                        break;
                    case ColorSpace.CIELUV:
                        linePos = colorPosition3D.colorToPosition_LUV(0, j);
                        break;
                    case ColorSpace.CIELAB:
                        linePos = colorPosition3D.colorToPosition_LAB(0, j);
                        break;
                    case ColorSpace.CIEXYZ:
                        linePos = colorPosition3D.colorToPosition_XYZ(0, j);
                        break;
                    case ColorSpace.CMY:
                        linePos = colorPosition3D.colorToPosition_CMY(0, j / 100.0);
                        break;
                    case ColorSpace.HunterLAB:
                        linePos = colorPosition3D.colorToPosition_HunterLAB(0, j);
                        break;
                    case ColorSpace.xyY:
                        linePos = colorPosition3D.colorToPosition_xyY(0, j / 100.0);
                        break;
                }

                Gl.glVertex3f(linePos, gridYPos, min3);
                Gl.glVertex3f(linePos, gridYPos, max3);
            }
            Gl.glEnd();

            Gl.glBegin(Gl.GL_LINES);
            // The second pass reuses min3 as the Z position of each line, running along X from
            // min2 to max2. This works only because the first pass has already consumed the
            // original min3 and max3.
            for (int i = min; i <= max; i += step)
            {
                switch (Config.colorSpace)
                {
                    case ColorSpace.RGB:
                        min3 = colorPosition3D.colorToPosition_RGB(2, i / 255.0);
                        break;
                    case ColorSpace.HSV:
                        min3 = i;
                        break;
                    case ColorSpace.I1I2I3:
                        min3 = colorPosition3D.colorToPosition_I1I2I3(2, i);
                        break;
                    case ColorSpace.CIELUV:
                        min3 = colorPosition3D.colorToPosition_LUV(2, i);
                        break;
                    case ColorSpace.CIELAB:
                        min3 = colorPosition3D.colorToPosition_LAB(2, i);
                        break;
                    case ColorSpace.CIEXYZ:
                        min3 = colorPosition3D.colorToPosition_XYZ(2, i);
                        break;
                    case ColorSpace.CMY:
                        min3 = colorPosition3D.colorToPosition_CMY(2, i / 100.0);
                        break;
                    case ColorSpace.HunterLAB:
                        min3 = colorPosition3D.colorToPosition_HunterLAB(2, i);
                        break;
                    case ColorSpace.xyY:
                        min3 = colorPosition3D.colorToPosition_xyY(2, i / 100.0);
                        break;
                }
                Gl.glVertex3f(min2, gridYPos, min3);
                Gl.glVertex3f(max2, gridYPos, min3);
            }
            Gl.glEnd();
            Gl.glEndList();
        }


        /// <summary>
        /// Sets view-port and sets transformation matrices accordingly
        /// </summary>
        public static void SetViewPort(bool clearScreen)
        {
            // Applies the stored window geometry. With clearScreen set, it clears color, depth and
            // stencil to Config's background color. It then loads a fresh perspective projection
            // and leaves an identity modelview matrix selected, so callers apply Camera.look next.
            Gl.glViewport(fScreenLeft, fScreenTop, fScreenWidth, fScreenHeight);

            if (clearScreen)
            {
                Gl.glClearColor(Config.bgColorR, Config.bgColorG, Config.bgColorB, 1f);
                Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT | Gl.GL_STENCIL_BUFFER_BIT);
            }

            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();
            Glu.gluPerspective(fCamPerspective, fAspect, fNear, fFar);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glLoadIdentity();
        }


        #region render

        /// <summary>
        /// Renders the current frame
        /// </summary>
        /// <returns>true, success</returns>
        public static bool render()
        {
            // Progress mode comes first: render redraws the last progress screen, which swaps its
            // own buffers, and reports success without drawing the scene.
            if (RenderProgress && Initialized)
            {
                renderProgress(_percent, _message, _showCancel);
                return true;
            }

            // Before init there is nothing to draw, and true is still returned.
            if(!Initialized) 
            { 
                return true; 
            }

            // An exception anywhere in the frame skips SwapBuffers and makes render return false.
            try
            {

                // Order matters: the 3D scene and grids are drawn under the perspective projection
                // first, then the overlays. Each overlay pushes an orthographic projection, turns
                // off depth testing and restores both, so the 2D elements lie on top of the scene.
                SetViewPort(true);

                Camera.look();
                Gl.glColor4f(1, 1, 1, 1);

                ParticleEngine2.render();


                // Render Grids
                renderGrids();

                if (Config.showHUD)
                {
                    renderHud();
                }

                if (Config.showHelper)
                {
                    renderHelper();
                }

                // Show the FBO Screen
                RenderDataFBOs();

                if (Config.imageStatisticMode != ImageStatisticMode.Off)
                {
                    RenderImageStat();
                }

                // Shows the finished frame; the selection pass and the progress screen use the
                // same context.
                Program.taoGlContext.SwapBuffers();
            }
            catch
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Renders the current frame-if-benchmarking
        /// </summary>
        /// <returns>true, success</returns>
        public static bool renderBenchmark()
        {
            // Advances the FPS counters itself instead of going through update, so Camera.update
            // is not called. It also neither sets the viewport nor draws grids or overlays; only
            // the particles are cleared, drawn and swapped.
            CalcFPS(0);
           
            Gl.glClearColor(Config.bgColorR, Config.bgColorG, Config.bgColorB, 1f);
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
            Gl.glLoadIdentity();

            Camera.look();

            Gl.glColor4f(1, 1, 1, 1);

            ParticleEngine2.render();


            Program.taoGlContext.SwapBuffers();

            return true;
        }


        /// <summary>
        /// Renders a single stat-block at x, y
        /// </summary>
        private static void RenderImageStat(
            int x,
            int y,
            int textLength,
            int textOffset,
            float textSize,
            HistoStatEntry entry
            )
        {

            // Draws at 75 % opacity in the orthographic projection that the caller has set up.
            Gl.glEnable(Gl.GL_BLEND);
            Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
            Gl.glColor4f(1, 1, 1, 0.75f);

            // Ten rows, one per category: the label at x and the value at x + textLength, each row
            // textOffset pixels lower. Values print with one decimal and a percent sign, so 12.345
            // becomes 12.3 %. y is a local copy, so the caller's y does not advance.
            _currentFont.Print2d(x, y, textSize, "Black: ", 0);
            _currentFont.Print2d(x + textLength, y, textSize, entry.black.ToString("0.0") + " %", 0);
            y += textOffset;
            _currentFont.Print2d(x, y, textSize, "White: ", 0, fScreenWidth, fScreenHeight);
            _currentFont.Print2d(x + textLength, y, textSize, entry.white.ToString("0.0") + " %", 0);
            y += textOffset;
            _currentFont.Print2d(x, y, textSize, "Gray: ", 0, fScreenWidth, fScreenHeight);
            _currentFont.Print2d(x + textLength, y, textSize, entry.gray.ToString("0.0") + " %", 0);
            y += textOffset;
            _currentFont.Print2d(x, y, textSize, "Red: ", 0, fScreenWidth, fScreenHeight);
            _currentFont.Print2d(x + textLength, y, textSize, entry.red.ToString("0.0") + " %", 0);
            y += textOffset;
            _currentFont.Print2d(x, y, textSize, "Orange: ", 0, fScreenWidth, fScreenHeight);
            _currentFont.Print2d(x + textLength, y, textSize, entry.orange.ToString("0.0") + " %", 0);
            y += textOffset;
            _currentFont.Print2d(x, y, textSize, "Yellow: ", 0, fScreenWidth, fScreenHeight);
            _currentFont.Print2d(x + textLength, y, textSize, entry.yellow.ToString("0.0") + " %", 0);
            y += textOffset;
            _currentFont.Print2d(x, y, textSize, "Green: ", 0, fScreenWidth, fScreenHeight);
            _currentFont.Print2d(x + textLength, y, textSize, entry.green.ToString("0.0") + " %", 0);
            y += textOffset;
            _currentFont.Print2d(x, y, textSize, "Cyan: ", 0, fScreenWidth, fScreenHeight);
            _currentFont.Print2d(x + textLength, y, textSize, entry.cyan.ToString("0.0") + " %", 0);
            y += textOffset;
            _currentFont.Print2d(x, y, textSize, "Blue: ", 0, fScreenWidth, fScreenHeight);
            _currentFont.Print2d(x + textLength, y, textSize, entry.blue.ToString("0.0") + " %", 0);
            y += textOffset;
            _currentFont.Print2d(x, y, textSize, "Magenta: ", 0, fScreenWidth, fScreenHeight);
            _currentFont.Print2d(x + textLength, y, textSize, entry.magenta.ToString("0.0") + " %", 0);
            y += textOffset;

            // Blending off and color back to opaque white for whatever the caller draws next.
            Gl.glDisable(Gl.GL_BLEND);
            Gl.glColor4f(1, 1, 1, 1);
        }


        /// <summary>
        /// Renders the Image-Statistig
        /// </summary>
        private static void RenderImageStat()
        {
            // Defaults: the master block at x 12 and the second block 140 pixels from the right
            // edge, both starting 210 pixels above the bottom.
            int x = 12;
            int y = fScreenHeight - 210;

            int textLength = 70;
            int textOffset = 16;
            float textSize = 0.7f;

            int x2 = fScreenWidth - 140;

            // Switches to a pixel projection with y growing downward (top 0, bottom fScreenHeight)
            // after disabling culling and depth testing. Both matrices are pushed here and popped
            // at the end.
            Gl.glDisable(Gl.GL_CULL_FACE);
            Gl.glDisable(Gl.GL_DEPTH_TEST);
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPushMatrix();
            Gl.glLoadIdentity();
            Gl.glOrtho(0, fScreenWidth, fScreenHeight, 0, -1, 1);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPushMatrix();
            Gl.glLoadIdentity();
            Gl.glEnable(Gl.GL_BLEND);
            Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
            Gl.glColor4f(1, 1, 1, 0.75f);


            // Top starts the block at y 220 and Bottom at 240 pixels above the bottom edge, for
            // example 360 on a 600-pixel screen. Any other mode keeps the default.
            if (Config.imageStatisticMode == ImageStatisticMode.Top)
            {
                y = 220;
            }
            else if (Config.imageStatisticMode == ImageStatisticMode.Bottom)
            {
                y = fScreenHeight - (220 + 20);
            }

            // Each block is drawn only when its statistics entry is not null. The single views
            // show one side, while dual view and every other view mode show both.
            switch (Config.engineViewMode)
            {
                case EngineViewMode.SingleViewMaster:
                    if (Config.histoStatEntry1 != null)
                    {
                        _currentFont.Print2d(x, y, textSize, "    [Master]", 0);
                        // Header first, then a 5-pixel gap before the rows.
                        y += textOffset + 5;

                        RenderImageStat(x, y, textLength, textOffset, textSize, Config.histoStatEntry1);

                    }
                    break;

                case EngineViewMode.SingleViewSecond:
                    if (Config.histoStatEntry2 != null)
                    {
                        _currentFont.Print2d(x2, y, textSize, "    [Second]", 0);
                        y += textOffset + 5;

                        RenderImageStat(x2, y, textLength, textOffset, textSize, Config.histoStatEntry2);
                    }
                    break;

                case EngineViewMode.DualView:
                default:
                    if (Config.histoStatEntry1 != null)
                    {
                        _currentFont.Print2d(x, y, textSize, "    [Master]", 0);
                        y += textOffset + 5;

                        RenderImageStat(x, y, textLength, textOffset, textSize, Config.histoStatEntry1);

                    }

                    if (Config.histoStatEntry2 != null)
                    {

                        // The second block's header is put back at the same top or bottom start as
                        // the first. In other modes it starts at the y left after the first
                        // header, if one was drawn.
                        if (Config.imageStatisticMode == ImageStatisticMode.Top)
                        {
                            y = 220;
                        }
                        else if (Config.imageStatisticMode == ImageStatisticMode.Bottom)
                        {
                            y = fScreenHeight - (220 + 20);
                        }

                        _currentFont.Print2d(x2, y, textSize, "    [Second]", 0);
                        y += textOffset + 5;

                        RenderImageStat(x2, y, textLength, textOffset, textSize, Config.histoStatEntry2);
                    }
                    break;

            }

            // Restores blending, color, both matrices, depth testing and culling in the reverse
            // order of the setup.
            Gl.glDisable(Gl.GL_BLEND);
            Gl.glColor4f(1, 1, 1, 1);

            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPopMatrix();
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPopMatrix();
            Gl.glEnable(Gl.GL_DEPTH_TEST);
            Gl.glEnable(Gl.GL_CULL_FACE);

        }


        /// <summary>
        /// renders the HUD on the screen
        /// </summary>
        /// <returns>true, success</returns>
        private static bool renderHud()
        {
            // Overlay errors are caught: the color is reset to white and false is returned, a
            // value that render does not check.
            try
            {
                // Two bars 26 pixels high span the full width: the top one from y 2 to 28, and the
                // bottom one ending at the screen bottom, for example 574 to 600 on a 600-pixel
                // screen.
                int width = fScreenWidth;
                int height = 26;
                int left = 0;
                int top = fScreenHeight - height;
                int hudTop = 2;

                Gl.glDisable(Gl.GL_CULL_FACE);
                Gl.glDisable(Gl.GL_DEPTH_TEST);

                Gl.glMatrixMode(Gl.GL_PROJECTION);
                Gl.glPushMatrix();
                Gl.glLoadIdentity();
                Gl.glOrtho(0, fScreenWidth, fScreenHeight, 0, -1, 1);
                Gl.glMatrixMode(Gl.GL_MODELVIEW);
                Gl.glPushMatrix();
                Gl.glLoadIdentity();                

                Gl.glEnable(Gl.GL_BLEND);
                Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);

                // The dimming layer goes under everything else the HUD draws.
                if (ShowWaitRender)
                {
                    Gl.glColor4f(0, 0, 0, 0.35f);
                    Gl.glBegin(Gl.GL_QUADS);
                    Gl.glVertex2i(0, 0);
                    Gl.glVertex2i(fScreenWidth, 0);
                    Gl.glVertex2i(fScreenWidth, fScreenHeight);
                    Gl.glVertex2i(0, fScreenHeight);
                    Gl.glEnd();
                }
       
                Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);

                // A translucent blue fill, then a lighter outline; the line strip returns to its
                // first vertex to close the frame.
                Gl.glColor4f(0.2f, 0.2f, 0.6f, 0.5f);

                Gl.glBegin(Gl.GL_QUADS);
                Gl.glVertex2i(left, hudTop);
                Gl.glVertex2i(left + width, hudTop);
                Gl.glVertex2i(left + width, hudTop + height);
                Gl.glVertex2i(left, hudTop + height);
                Gl.glEnd();

                Gl.glColor4f(0.7f, 0.7f, 0.9f, 0.7f);
                Gl.glBegin(Gl.GL_LINE_STRIP);
                Gl.glVertex2i(left, hudTop);
                Gl.glVertex2i(left + width, hudTop);
                Gl.glVertex2i(left + width, hudTop + height);
                Gl.glVertex2i(left, hudTop + height);
                Gl.glVertex2i(left, hudTop);
                Gl.glEnd();


                
                // draw the lower box

                Gl.glColor4f(0.2f, 0.2f, 0.6f, 0.5f);

                Gl.glBegin(Gl.GL_QUADS);
                Gl.glVertex2i(left, top);
                Gl.glVertex2i(left + width, top);
                Gl.glVertex2i(left + width, top + height);
                Gl.glVertex2i(left, top + height);
                Gl.glEnd();

                Gl.glColor4f(0.7f, 0.7f, 0.9f, 0.7f);
                
                Gl.glBegin(Gl.GL_LINE_STRIP);
                Gl.glVertex2i(left, top);
                Gl.glVertex2i(left + width, top);
                Gl.glVertex2i(left + width, top + height);
                Gl.glVertex2i(left, top + height);
                Gl.glVertex2i(left, top);
                Gl.glEnd();

                
                // Blending ends before the text, which starts in opaque white.
                Gl.glDisable(Gl.GL_BLEND);
                Gl.glColor4f(1f, 1f, 1f, 1f);

                // start rendering the strings

                string str = "";
                // Short tag for the view mode, appended to the FPS text. Intersection is shown as
                // DIFFERENT, and any unlisted mode adds nothing.
                switch (Config.engineViewMode)
                {
                    case EngineViewMode.SingleViewMaster:
                        str = " [MASTER]";
                        break;

                    case EngineViewMode.SingleViewSecond:
                        str = " [SECOND]";
                        break;

                    case EngineViewMode.DualView:
                        str = " [DUAL]";
                        break;
                    
                    case EngineViewMode.Equal:
                        str = " [EQUAL]";
                        break;

                    case EngineViewMode.Intersection:
                        str = " [DIFFERENT]";
                        break;

                    case EngineViewMode.Sum:
                        str = " [SUM]";
                        break;

                    case EngineViewMode.ANotB:
                        str = " [A NOT B]";
                        break;

                    case EngineViewMode.BNotA:
                        str = " [B NOT A]";
                        break;

                        
                }

                // FPS appears only on screens wider than 600 pixels, 200 pixels from the right
                // edge.
                if (fScreenWidth > 600)
                {
                    _currentFont.Print2d(fScreenWidth - 200, 10, 0.8f, "FPS: " + fFps.ToString("0.0") + str, 0);
                }
                string colorspaceName = "";
                switch (Config.colorSpace)
                {
                    case ColorSpace.RGB:
                        colorspaceName = "RGB";
                        break;

                    case ColorSpace.HSV:
                        colorspaceName = "HSV";
                        break;

                    case ColorSpace.I1I2I3:
                        colorspaceName = "i1i2i3";
                        break;

                    case ColorSpace.CIELUV:
                        colorspaceName = "L*u*v*";
                        break;

                    case ColorSpace.CIELAB:
                        colorspaceName = "L*a*b*";
                        break;

                    case ColorSpace.CIEXYZ:
                        colorspaceName = "XYZ";
                        break;

                    case ColorSpace.CMY:
                        colorspaceName = "CMY";
                        break;

                    case ColorSpace.HunterLAB:
                        colorspaceName = "Hunter-Lab";
                        break;

                    case ColorSpace.xyY:
                        colorspaceName = "xyY (scaled)";
                        break;
                }

                string renderModeName = "";
                switch (Config.renderMode)
                {
                    case RenderMode.DL:
                        renderModeName = "DisplayList (Single)";
                        break;

                    case RenderMode.LISTS:
                        renderModeName = "CallLists";
                        break;

                    case RenderMode.VA:
                        renderModeName = "Vertex Array";
                        break;

                    case RenderMode.FULLDL:
                        renderModeName = "DisplayList (Full)";
                        break;

                    case RenderMode.VBO:
                        renderModeName = "Vertex Buffer Object";
                        break;
                }

                string drawPointModeName = "";
                switch (Config.particleDrawMode)
                {
                    case ParticleDrawMode.POINT:
                        drawPointModeName = "Points";
                        break;

                    case ParticleDrawMode.CUBE:
                        drawPointModeName = "Cubes";
                        break;

                    case ParticleDrawMode.SPHERE:
                        drawPointModeName = "Spheres";
                        break;
                }

                // The middle status line starts 100 pixels left of center and appears only when
                // that start is beyond 400, which means widths of at least 1002 pixels. The
                // ClusterMode tag needs a start beyond 350, which means widths of at least 902.
                int tempX = (int)(fScreenWidth / 2.0f) - 100;
                if (tempX > 400)
                {
                    _currentFont.Print2d(tempX, 10, 0.8f, "[ " + colorspaceName + " | " + renderModeName + " | " + drawPointModeName + " ]", 0);
                }

                if (ParticleEngine2.ClusterView && tempX > 350)
                {
                    _currentFont.Print2d(tempX, fScreenHeight - 18, 0.8f, "[ ClusterMode ]", 0);
                }

                
                // Both branches show the same counts; only the label for getTriCount changes,
                // Triangles for cubes and spheres and Points in point mode.
                if (Config.particleDrawMode != ParticleDrawMode.POINT)
                {
                    _currentFont.Print2d(
                        10,
                        10,
                        0.8f,
                        "Pixels: " +
                        PixelCount.ToString() +
                        ", Particles: " +
                        ParticleEngine2.getParticleCount.ToString() +
                        ", Triangles: " +
                        ParticleEngine2.getTriCount().ToString(),
                        0);
                }
                else
                {
                    _currentFont.Print2d(
                        10,
                        10, 
                        0.8f, 
                        "Pixels: " + 
                        PixelCount.ToString() + 
                        ", Particles: " + 
                        ParticleEngine2.getParticleCount.ToString() +
                        ", Points: " + 
                        ParticleEngine2.getTriCount().ToString(),
                        0);
                }


                // Lower bar: camera position and, in parentheses, pitch and yaw, each with one
                // decimal.
                _currentFont.Print2d(
                    10, 
                    fScreenHeight - 18, 
                    0.8f, 
                    "Cam: " + 
                    Camera
                    .getPosX()
                    .ToString("0.0") + 
                    "|" + 
                    Camera.getPosY().ToString("0.0") + 
                    "|" + 
                    Camera.getPosZ().ToString("0.0") + 
                    " (" + 
                    Camera.getPitch().ToString("0.0") + 
                    "|" + 
                    Camera.getYaw().ToString("0.0") + 
                    ")",
                    0);

                if (SecondThreadLoading)
                {
                    _currentFont.Print2d(fScreenWidth - 200, fScreenHeight - 50, 0.8f, "PREPARING STACK [ESC]", 0);
                }

                // Only on screens wider than 500 pixels: the picked RGB, the nearest named color
                // and that entry's stored RGB, or dashes when nothing is selected.
                if (fScreenWidth > 500)
                {
                    if (ItemSelected)
                    {
                        _currentFont.Print2d(fScreenWidth - 400, fScreenHeight - 18, 0.8f, "RGB: " + fSelectionColor[0].ToString() + "|" + fSelectionColor[1].ToString() + "|" + fSelectionColor[2].ToString() + " - " + currentColorEntry.Name + " (" + currentColorEntry.r.ToString() + "|" + currentColorEntry.g.ToString() + "|" + currentColorEntry.b.ToString() + ")", 0);
                    }
                    else
                    {
                        _currentFont.Print2d(fScreenWidth - 400, fScreenHeight - 18, 0.8f, "RGB: -|-|-", 0);
                    }
                }

                if (Config.isUnDoing)
                {
                    _currentFont.Print2d(5, fScreenHeight - 45, 0.8f, " Undo/Redo ", 0);
                }

                // Pops exactly the two matrices pushed above and restores depth testing, culling
                // and white, which is the state the 3D pass expects.
                Gl.glMatrixMode(Gl.GL_PROJECTION);
                Gl.glPopMatrix();
                Gl.glMatrixMode(Gl.GL_MODELVIEW);
                Gl.glPopMatrix();
                Gl.glEnable(Gl.GL_DEPTH_TEST);
                Gl.glEnable(Gl.GL_CULL_FACE);
                Gl.glColor4f(1f, 1f, 1f, 1f);
                return true;
            }
            catch
            {
                Gl.glColor4f(1f, 1f, 1f, 1f);
                return false;
            }
        }

        /// <summary>
        /// Renders the helper on the screen
        /// </summary>
        /// <returns>true, success</returns>
        private static bool renderHelper()
        {
            try
            {
                // Key help panel, 295 by 230 pixels, placed 310 pixels from the right edge and
                // starting at y 60.
                int width = 295;
                int height = 230;
                int left = fScreenWidth - 310;
                int top = 60;

                Gl.glDisable(Gl.GL_CULL_FACE);
                Gl.glDisable(Gl.GL_DEPTH_TEST);

                Gl.glMatrixMode(Gl.GL_PROJECTION);
                Gl.glPushMatrix();
                Gl.glLoadIdentity();
                Gl.glOrtho(0, fScreenWidth, fScreenHeight, 0, -1, 1);
                Gl.glMatrixMode(Gl.GL_MODELVIEW);
                Gl.glPushMatrix();
                Gl.glLoadIdentity();
                Gl.glEnable(Gl.GL_BLEND);
                Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);

                Gl.glColor4f(0.2f, 0.2f, 0.6f, 0.2f);

                Gl.glBegin(Gl.GL_QUADS);
                Gl.glVertex2i(left, top);
                Gl.glVertex2i(left + width, top);
                Gl.glVertex2i(left + width, top + height);
                Gl.glVertex2i(left, top + height);
                Gl.glEnd();

                Gl.glColor4f(0.7f, 0.7f, 0.9f, 0.7f);
                Gl.glBegin(Gl.GL_LINE_STRIP);
                Gl.glVertex2i(left, top);
                Gl.glVertex2i(left + width, top);
                Gl.glVertex2i(left + width, top + height);
                Gl.glVertex2i(left, top + height);
                Gl.glVertex2i(left, top);
                Gl.glEnd();

                Gl.glColor4f(1f, 1f, 1f, 0.75f);

                // Text rows are laid out from 50, so with the +20 to +215 offsets they fall
                // between y 70 and 265, inside the box spanning 60 to 290. Labels start 10 pixels
                // in and key names 110 pixels in, with rows 15 pixels apart.
                top = 50;
                _currentFont.Print2d(left + 80, top + 20, 0.8f, "Camera Movement");
                _currentFont.Print2d(left + 10, top + 50, 0.8f, "LEFT: ");
                _currentFont.Print2d(left + 10, top + 65, 0.8f, "RIGHT: ");
                _currentFont.Print2d(left + 10, top + 80, 0.8f, "UP: ");
                _currentFont.Print2d(left + 10, top + 95, 0.8f, "DOWN: ");
                _currentFont.Print2d(left + 10, top + 110, 0.8f, "ROT LEFT: ");
                _currentFont.Print2d(left + 10, top + 125, 0.8f, "ROT RIGHT: ");
                _currentFont.Print2d(left + 10, top + 140, 0.8f, "ROT UP: ");
                _currentFont.Print2d(left + 10, top + 155, 0.8f, "ROT DONW: ");
                _currentFont.Print2d(left + 10, top + 170, 0.8f, "ZOOM IN: ");
                _currentFont.Print2d(left + 10, top + 185, 0.8f, "ZOOM OUT: ");
                _currentFont.Print2d(left + 10, top + 200, 0.8f, "SELECT: ");
                _currentFont.Print2d(left + 10, top + 215, 0.8f, "INVERT SEL: ");

                _currentFont.Print2d(left + 110, top + 50, 0.8f, "Period, Num4");
                _currentFont.Print2d(left + 110, top + 65, 0.8f, "Minus, Num6");
                _currentFont.Print2d(left + 110, top + 80, 0.8f, "Arrow Up, Num8");
                _currentFont.Print2d(left + 110, top + 95, 0.8f, "Arrow Down, Num2");
                _currentFont.Print2d(left + 110, top + 110, 0.8f, "Arrow Left, Mouse L/R");
                _currentFont.Print2d(left + 110, top + 125, 0.8f, "Arrow Right, Mouse L/R");
                _currentFont.Print2d(left + 110, top + 140, 0.8f, "Page Up, Mouse L/R");
                _currentFont.Print2d(left + 110, top + 155, 0.8f, "Page Down, Mouse L/R");
                _currentFont.Print2d(left + 110, top + 170, 0.8f, "+, Wheel");
                _currentFont.Print2d(left + 110, top + 185, 0.8f, "-, Wheel");
                _currentFont.Print2d(left + 110, top + 200, 0.8f, "Mouse L/R");
                _currentFont.Print2d(left + 110, top + 215, 0.8f, "STRG + Mouse L/R");


                // Restores both matrices, depth testing, culling and white, the same teardown as
                // in renderHud.
                Gl.glMatrixMode(Gl.GL_PROJECTION);
                Gl.glPopMatrix();
                Gl.glMatrixMode(Gl.GL_MODELVIEW);
                Gl.glPopMatrix();
                Gl.glEnable(Gl.GL_DEPTH_TEST);
                Gl.glEnable(Gl.GL_CULL_FACE);
                Gl.glColor4f(1f, 1f, 1f, 1f);
                return true;
            }
            catch
            {
                Gl.glColor4f(1f, 1f, 1f, 1f);
                return false;
            }
        }

        /// <summary>
        /// Render Data-FBOs
        /// </summary>
        /// <returns></returns>
        private static bool RenderDataFBOs()
        {

            // Without an initialized CurrentFBO nothing is drawn, not even the right thumbnail,
            // and true is returned.
            if (!CurrentFBO.IsInitialized)
            {
                return true;
            }

            try
            {

                // Speicherung der Maßstäbe, um die Werte zu skalieren
                int imgWidth = 160;
                // Fits the FBO size into 160 by 160 while keeping its aspect, scaling by the
                // larger ratio. Example: 640 by 480 gives ratios 4 and 3, so the height becomes
                // 480 / 4 = 120 and the width stays 160. A square FBO takes the else branch and
                // stays 160 by 160. Both thumbnails use CurrentFBO's size.
                int imgHeight = 160;
                double r_width = (double)CurrentFBO.Width / (double)imgWidth;
                double r_height = (double)CurrentFBO.Height / (double)imgHeight;
                if (r_width > r_height)
                {
                    imgHeight = (int)(CurrentFBO.Height / r_width);
                }
                else
                {
                    imgWidth = (int)((double)CurrentFBO.Width / r_height);
                }
                // Scaling fertig

                int left = 10;
                // The right thumbnail ends 10 pixels from the right edge.
                int left2 = fScreenWidth - imgWidth - 10;
                int top = 20;

                // With the HUD shown, thumbnails start at y 40, below the top bar that ends at y
                // 28.
                if (Config.showHUD)
                {
                    top = 40;
                }

                Gl.glDisable(Gl.GL_CULL_FACE);
                Gl.glDisable(Gl.GL_DEPTH_TEST);

                Gl.glMatrixMode(Gl.GL_PROJECTION);
                Gl.glPushMatrix();
                Gl.glLoadIdentity();
                Gl.glOrtho(0, fScreenWidth, fScreenHeight, 0, -1, 1);
                Gl.glMatrixMode(Gl.GL_MODELVIEW);
                Gl.glPushMatrix();
                Gl.glLoadIdentity();

                // Images are drawn at 75 % opacity when alpha blending of images is enabled, and
                // opaque otherwise.
                if (Config.enableAlphaBlendImages)
                {
                    Gl.glEnable(Gl.GL_BLEND);
                    Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
                    Gl.glColor4f(1f, 1f, 1f, 0.75f);
                }
                else
                {
                    Gl.glDisable(Gl.GL_BLEND);
                    Gl.glColor4f(1f, 1f, 1f, 1f);
                }

                if (ShowFBOLeft && CurrentFBO.IsInitialized)
                {
                    // Binds the FBO's texture on unit 0 and maps the whole texture onto the quad,
                    // with texture (0,0) at the quad's top-left screen corner. The texture is
                    // unbound again before the next image.
                    CurrentFBO.BindAndActivateTexture(Gl.GL_TEXTURE0);


                    Gl.glBegin(Gl.GL_QUADS);
                    Gl.glTexCoord2f(0f, 0f);
                    Gl.glVertex2i(left, top);
                    Gl.glTexCoord2f(1f, 0f);
                    Gl.glVertex2i(left + imgWidth, top);
                    Gl.glTexCoord2f(1f, 1f);
                    Gl.glVertex2i(left + imgWidth, top + imgHeight);
                    Gl.glTexCoord2f(0f, 1f);
                    Gl.glVertex2i(left, top + imgHeight);
                    Gl.glEnd();

                    PtFBO.UnBindAndDeactivateTexture(Gl.GL_TEXTURE0);
                }

                if (ShowFBORight && SecondFBO.IsInitialized)
                {

                    SecondFBO.BindAndActivateTexture(Gl.GL_TEXTURE0);


                    Gl.glBegin(Gl.GL_QUADS);
                    Gl.glTexCoord2f(0f, 0f);
                    Gl.glVertex2i(left2, top);
                    Gl.glTexCoord2f(1f, 0f);
                    Gl.glVertex2i(left2 + imgWidth, top);
                    Gl.glTexCoord2f(1f, 1f);
                    Gl.glVertex2i(left2 + imgWidth, top + imgHeight);
                    Gl.glTexCoord2f(0f, 1f);
                    Gl.glVertex2i(left2, top + imgHeight);
                    Gl.glEnd();

                    PtFBO.UnBindAndDeactivateTexture(Gl.GL_TEXTURE0);
                }

                
                // Blending is switched off whichever branch enabled it above.
                Gl.glDisable(Gl.GL_BLEND);

                Gl.glMatrixMode(Gl.GL_PROJECTION);
                Gl.glPopMatrix();
                Gl.glMatrixMode(Gl.GL_MODELVIEW);
                Gl.glPopMatrix();
                Gl.glEnable(Gl.GL_DEPTH_TEST);
                Gl.glEnable(Gl.GL_CULL_FACE);
                Gl.glColor4f(1f, 1f, 1f, 1f);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// renders a progressbar on a black screen
        /// </summary>
        /// <param name="percent">progress percentage in int-format (0-100)</param>
        /// <param name="message">message to bedisplayed above progressbar</param>
        public static void renderProgress(int percent, string message, bool showCancel)
        {

            // Remembers its arguments for render, which replays them every frame while
            // RenderProgress is set. This method clears, draws and swaps by itself, so it can also
            // be called directly.
            _percent = percent;
            _message = message;
            _showCancel = showCancel;


            int width = 512;
            int height = 128;
            // The loading image is 512 by 128, centered horizontally and 50 pixels above center;
            // on 800 by 600 it starts at (144, 186).
            int imageLeft = (int)((fScreenWidth - width) / 2.0f);
            int imageTop = (int)((fScreenHeight - height) / 2.0f) - 50;

            // Resets the viewport and perspective first, then clears to black. The orthographic
            // projection pushed below replaces the perspective only for this screen.
            RenderEngine.SetViewPort(false);

            Gl.glClearColor(0f, 0f, 0f, 1);						// Black Background
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);


            Gl.glLoadIdentity();
            Gl.glDisable(Gl.GL_CULL_FACE);
            Gl.glDisable(Gl.GL_DEPTH_TEST);

            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPushMatrix();
            Gl.glLoadIdentity();
            Gl.glOrtho(0, fScreenWidth, fScreenHeight, 0, -1, 1);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPushMatrix();
            Gl.glLoadIdentity();

            // Draw loading image

            Gl.glEnable(Gl.GL_TEXTURE_2D);
            // The texture's t coordinate runs from 0 at the top edge of the quad to -1 at the
            // bottom edge.
            _loadTexture.Bind();
            Gl.glBegin(Gl.GL_QUADS);                            // Draw A Quad

            Gl.glTexCoord2f(0.0f, 0.0f); Gl.glVertex2i(imageLeft, imageTop);           // Top Left

            Gl.glTexCoord2f(1.0f, 0.0f); Gl.glVertex2i(imageLeft + width, imageTop);           // Top Right

            Gl.glTexCoord2f(1.0f, -1.0f); Gl.glVertex2i(imageLeft + width, imageTop + height);           // Bottom Right

            Gl.glTexCoord2f(0.0f, -1.0f); Gl.glVertex2i(imageLeft, imageTop + height);           // Bottom Left
            Gl.glEnd();                     // Done Drawing The Quad
            Gl.glDisable(Gl.GL_TEXTURE_2D);

            Gl.glColor4f(1f, 1f, 1f, 1f);

            int baseWidth = 250;
            int baseHeight = 6;
            // The progress bar is 250 by 6 pixels, 50 pixels below center; on 800 by 600 it starts
            // at (275, 347).
            int imageLeft2 = (int)((fScreenWidth - baseWidth) / 2.0f);
            int imageTop2 = (int)((fScreenHeight - baseHeight) / 2.0f) + 50;


            // Draw Base

            Gl.glColor3f(0, 0, 0.1f);
            Gl.glBegin(Gl.GL_QUADS);
            Gl.glVertex2i(imageLeft2, imageTop2);
            Gl.glVertex2i(imageLeft2 + baseWidth, imageTop2);
            Gl.glVertex2i(imageLeft2 + baseWidth, imageTop2 + baseHeight);
            Gl.glVertex2i(imageLeft2, imageTop2 + baseHeight);
            Gl.glEnd();


            // Draw Progress
            int posX = (int)(((float)percent / 100.0f) * (float)baseWidth);

            // The fill width is percent of 250 pixels, so 40 gives 100. The value is not clamped,
            // so 0 draws no fill and values above 100 reach past the frame.
            Gl.glColor3f(0.5f, 0.5f, 0.6f);
            Gl.glBegin(Gl.GL_QUADS);
            Gl.glVertex2i(imageLeft2, imageTop2);
            Gl.glVertex2i(imageLeft2 + posX, imageTop2);
            Gl.glVertex2i(imageLeft2 + posX, imageTop2 + baseHeight);
            Gl.glVertex2i(imageLeft2, imageTop2 + baseHeight);
            Gl.glEnd();

            // Draw Frame
            Gl.glColor3f(0.3f, 0.3f, 0.35f);
            Gl.glBegin(Gl.GL_LINE_STRIP);
            Gl.glVertex2i(imageLeft2, imageTop2);
            Gl.glVertex2i(imageLeft2 + baseWidth, imageTop2);
            Gl.glVertex2i(imageLeft2 + baseWidth, imageTop2 + baseHeight);
            Gl.glVertex2i(imageLeft2, imageTop2 + baseHeight);
            Gl.glVertex2i(imageLeft2, imageTop2);
            Gl.glEnd();

            // Text positions use the vertical center again: the message 20 pixels below it and the
            // cancel hint 75 pixels below, both indented from the bar's left edge.
            imageTop2 = (int)((fScreenHeight - baseHeight) / 2.0f);

            Gl.glColor3f(1, 1, 1);
            _currentFont.Print2d(imageLeft2 + 20, imageTop2 + 20, 0.8f, message, 0);


            if (showCancel)
            {
                _currentFont.Print2d(imageLeft2 + 30, imageTop2 + 75, 0.8f, "[Press ESC to Cancel]", 0);
            }

            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPopMatrix();
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPopMatrix();
            Gl.glEnable(Gl.GL_DEPTH_TEST);
            Gl.glEnable(Gl.GL_CULL_FACE);
            Gl.glColor4f(1f, 1f, 1f, 1f);

            // Swaps here because render returns right after calling this method while in progress
            // mode.
            Program.taoGlContext.SwapBuffers();
        }
        #endregion

        //--- Cone HSV-Cylinder ---
         
        private static void buildHSVBorderDL()
        {
            // Builds the HSV outline: a rim of 36 points on a circle of radius 100 at height 100,
            // with an apex at (0, -100, 0).
            int n = 36;
            float radius = 100;
            float counter = 0;

            float centerX = 0;
            float centerZ = 0;
            float height = 100;

            float black = -100;

            // Room for 37 points. The loop advances the angle by 2π/36, that is 10 degrees, until
            // it reaches 2π, setting x = sin and z = cos of the angle times the radius.
            Vertex3f[] vertex = new Vertex3f[n + 1];
            int i = 0;
            while (counter < 2 * PtMath.PI)
            {
                vertex[i] = new Vertex3f();

                vertex[i].x = (float)Math.Sin(counter) * radius;

                vertex[i].y = height;
                vertex[i].z = (float)Math.Cos(counter) * radius;      
                counter += (float)(2.0f * PtMath.PI / n);
                i++;
            }

            // Replaces any previous border list, box or cone, under the shared fBorderCubeDL name.
            if (fBorderCubeDL > 0)
            {
                Gl.glDeleteLists(fBorderCubeDL, 1);
            }

            fBorderCubeDL = Gl.glGenLists(1);
            Gl.glNewList(fBorderCubeDL, Gl.GL_COMPILE);

            
            Gl.glBegin(Gl.GL_LINES);
            // Spokes run from every third rim point, every 30 degrees, down to the apex. They use
            // the color set before glCallList.
            for (int j = 0; j < vertex.Length; j += 3)
            {
                Gl.glVertex3f(vertex[j].x, vertex[j].y, vertex[j].z);

                Gl.glVertex3f(centerX, black, centerZ);
            }
            Gl.glEnd();


            Gl.glBegin(Gl.GL_LINES);
            // Rim segments join each point to the one before it. The gray set inside the list
            // stays current after the list runs, and renderGrids resets the color to white after
            // the border call.
            for (int j = 1; j < vertex.Length; j++)
            {
                Gl.glColor3f(0.4f,0.4f,0.4f);
                Gl.glVertex3f(vertex[j].x, vertex[j].y, vertex[j].z);
                Gl.glVertex3f(vertex[j - 1].x, vertex[j - 1].y, vertex[j - 1].z);
            }
            Gl.glEnd();


            Gl.glEndList();
        }

        

        //--- Cone HSV-Cylinder ---

        /// <summary>
        /// Draws the borders as quads sides
        /// </summary>
        private static void buildBorderCubeDL_Sides()
        {
            // HSV gets translucent cone surfaces instead of box faces, stored under the same
            // fBorderCubeSidesDL name.
            if (Config.colorSpace == ColorSpace.HSV)
            {
                buildBorderCubeDL_SidesHSV();
                return;
            }


            // v1 and v2 are opposite corners of the box, taken from the same per-axis ranges as
            // the border box. RGB uses the scene corners (-100, -100, 100) and (100, 100, -100)
            // directly, without the converter.
            Vertex3f v1 = new Vertex3f();
            Vertex3f v2 = new Vertex3f();
            switch (Config.colorSpace)
            {
                case ColorSpace.RGB:
                    v1.Init(-100, -100, 100);
                    v2.Init(100, 100, -100);
                    break;

                case ColorSpace.I1I2I3:
                    v1.x = colorPosition3D.colorToPosition_I1I2I3(0, -127.5);
                    v1.y = colorPosition3D.colorToPosition_I1I2I3(1, 0);
                    v1.z = colorPosition3D.colorToPosition_I1I2I3(2, -127.5);

                    v2.x = colorPosition3D.colorToPosition_I1I2I3(0, 127.5);
                    v2.y = colorPosition3D.colorToPosition_I1I2I3(1, 255.0);
                    v2.z = colorPosition3D.colorToPosition_I1I2I3(2, 127.5);
                    break;

                case ColorSpace.CIELUV:
                    v1.x = colorPosition3D.colorToPosition_LUV(0, -83.0790023803711);
                    v1.y = colorPosition3D.colorToPosition_LUV(1, 0);
                    v1.z = colorPosition3D.colorToPosition_LUV(2, -134.11000061035156);

                    v2.x = colorPosition3D.colorToPosition_LUV(0, 175.05299377441406);
                    v2.y = colorPosition3D.colorToPosition_LUV(1, 100.0);
                    v2.z = colorPosition3D.colorToPosition_LUV(2, 107.4010009765625);
                    break;

                case ColorSpace.CIELAB:
                    v1.x = colorPosition3D.colorToPosition_LAB(0, -86.18463897705078);
                    v1.y = colorPosition3D.colorToPosition_LAB(1, 0);
                    v1.z = colorPosition3D.colorToPosition_LAB(2, -107.86367797851562);

                    v2.x = colorPosition3D.colorToPosition_LAB(0, 98.25421905517578);
                    v2.y = colorPosition3D.colorToPosition_LAB(1, 100.0);
                    v2.z = colorPosition3D.colorToPosition_LAB(2, 94.48249053955078);
                    break;

                case ColorSpace.CIEXYZ:
                    v1.x = colorPosition3D.colorToPosition_XYZ(0, 0.0);
                    v1.y = colorPosition3D.colorToPosition_XYZ(1, 0.0);
                    v1.z = colorPosition3D.colorToPosition_XYZ(2, 0.0);

                    v2.x = colorPosition3D.colorToPosition_XYZ(0, 95.05000305175781);
                    v2.y = colorPosition3D.colorToPosition_XYZ(1, 108.9000015258789);
                    v2.z = colorPosition3D.colorToPosition_XYZ(2, 100.0);
                    break;

                case ColorSpace.CMY:
                    v1.x = colorPosition3D.colorToPosition_CMY(0, 0.0);
                    v1.y = colorPosition3D.colorToPosition_CMY(1, 0.0);
                    v1.z = colorPosition3D.colorToPosition_CMY(2, 0.0);

                    v2.x = colorPosition3D.colorToPosition_CMY(0, 1.0);
                    v2.y = colorPosition3D.colorToPosition_CMY(1, 1.0);
                    v2.z = colorPosition3D.colorToPosition_CMY(2, 1.0);
                    break;

                case ColorSpace.HunterLAB:
                    v1.x = colorPosition3D.colorToPosition_HunterLAB(0, -72.51834106445312);
                    v1.y = colorPosition3D.colorToPosition_HunterLAB(1, 0);
                    v1.z = colorPosition3D.colorToPosition_HunterLAB(2, -190.923095703125);

                    v2.x = colorPosition3D.colorToPosition_HunterLAB(0, 104.92066192626953);
                    v2.y = colorPosition3D.colorToPosition_HunterLAB(1, 100.0);
                    v2.z = colorPosition3D.colorToPosition_HunterLAB(2, 58.90047073364258);
                    break;

                case ColorSpace.xyY:
                    v1.x = colorPosition3D.colorToPosition_xyY(0, 0.0);
                    v1.y = colorPosition3D.colorToPosition_xyY(1, 0.0);
                    v1.z = colorPosition3D.colorToPosition_xyY(2, 0.0);

                    v2.x = colorPosition3D.colorToPosition_xyY(0, 0.6400700211524963);
                    v2.y = colorPosition3D.colorToPosition_xyY(1, 100.0);
                    v2.z = colorPosition3D.colorToPosition_xyY(2, 0.6000000238418579);
                    break;
            }

            // Any earlier sides list is deleted before a new name is generated.
            if (fBorderCubeSidesDL > 0)
            {
                Gl.glDeleteLists(fBorderCubeSidesDL, 1);
            }
            
            fBorderCubeSidesDL = Gl.glGenLists(1);
            Gl.glNewList(fBorderCubeSidesDL, Gl.GL_COMPILE);

            // Six faces as quads between the two corners. The second glBegin block below repeats
            // every face with reversed vertex order, so with back-face culling on, one copy of
            // each face points toward the viewer from inside or outside.
            Gl.glBegin(Gl.GL_QUADS);

            Gl.glVertex3f(v1.x, v1.y, v1.z);
            Gl.glVertex3f(v2.x, v1.y, v1.z);
            Gl.glVertex3f(v2.x, v2.y, v1.z);
            Gl.glVertex3f(v1.x, v2.y, v1.z);

            Gl.glVertex3f(v2.x, v1.y, v2.z);
            Gl.glVertex3f(v1.x, v1.y, v2.z);
            Gl.glVertex3f(v1.x, v2.y, v2.z);
            Gl.glVertex3f(v2.x, v2.y, v2.z);

            Gl.glVertex3f(v1.x, v1.y, v1.z);
            Gl.glVertex3f(v1.x, v1.y, v2.z);
            Gl.glVertex3f(v2.x, v1.y, v2.z);
            Gl.glVertex3f(v2.x, v1.y, v1.z);

            Gl.glVertex3f(v1.x, v2.y, v1.z);
            Gl.glVertex3f(v2.x, v2.y, v1.z);
            Gl.glVertex3f(v2.x, v2.y, v2.z);
            Gl.glVertex3f(v1.x, v2.y, v2.z);

            Gl.glVertex3f(v2.x, v1.y, v1.z);
            Gl.glVertex3f(v2.x, v1.y, v2.z);
            Gl.glVertex3f(v2.x, v2.y, v2.z);
            Gl.glVertex3f(v2.x, v2.y, v1.z);

            Gl.glVertex3f(v1.x, v1.y, v2.z);
            Gl.glVertex3f(v1.x, v1.y, v1.z);
            Gl.glVertex3f(v1.x, v2.y, v1.z);
            Gl.glVertex3f(v1.x, v2.y, v2.z);
            Gl.glEnd();

            // 2. Seite
            Gl.glBegin(Gl.GL_QUADS);
            Gl.glVertex3f(v1.x, v2.y, v1.z);
            Gl.glVertex3f(v2.x, v2.y, v1.z);
            Gl.glVertex3f(v2.x, v1.y, v1.z);
            Gl.glVertex3f(v1.x, v1.y, v1.z);

            Gl.glVertex3f(v2.x, v2.y, v2.z);
            Gl.glVertex3f(v1.x, v2.y, v2.z);
            Gl.glVertex3f(v1.x, v1.y, v2.z);
            Gl.glVertex3f(v2.x, v1.y, v2.z);

            Gl.glVertex3f(v2.x, v1.y, v1.z);
            Gl.glVertex3f(v2.x, v1.y, v2.z);
            Gl.glVertex3f(v1.x, v1.y, v2.z);
            Gl.glVertex3f(v1.x, v1.y, v1.z);

            Gl.glVertex3f(v1.x, v2.y, v2.z);
            Gl.glVertex3f(v2.x, v2.y, v2.z);
            Gl.glVertex3f(v2.x, v2.y, v1.z);
            Gl.glVertex3f(v1.x, v2.y, v1.z);

            Gl.glVertex3f(v2.x, v2.y, v1.z);
            Gl.glVertex3f(v2.x, v2.y, v2.z);
            Gl.glVertex3f(v2.x, v1.y, v2.z);
            Gl.glVertex3f(v2.x, v1.y, v1.z);

            Gl.glVertex3f(v1.x, v2.y, v2.z);
            Gl.glVertex3f(v1.x, v2.y, v1.z);
            Gl.glVertex3f(v1.x, v1.y, v1.z);
            Gl.glVertex3f(v1.x, v1.y, v2.z);

            Gl.glEnd();

           
            Gl.glEndList();

            
        }

        private static void buildBorderCubeDL_SidesHSV()
        {
            // Same 36-point rim as buildHSVBorderDL, but only x and z are stored; every vertex
            // gets its height of 100 when it is drawn.
            int n = 36;
            float radius = 100;
            float counter = 0;

            
            

            float black = -100;

            Vertex3f[] vertex = new Vertex3f[n + 1];
            int i = 0;
            // step is 2π/36; angles advance from 0 until they reach 2π.
            float max = (float)(2.0f * PtMath.PI);
            float step = max / n;
            while (counter < max)
            {
                vertex[i] = new Vertex3f();

                vertex[i].x = (float)Math.Sin(counter) * radius;
                vertex[i].z = (float)Math.Cos(counter) * radius;

                counter += step;
                i++;
            }

            // Any earlier sides list is deleted before a new name is generated.
            if (fBorderCubeSidesDL > 0)
            {
                Gl.glDeleteLists(fBorderCubeSidesDL, 1);
            }



            fBorderCubeSidesDL = Gl.glGenLists(1);
            Gl.glNewList(fBorderCubeSidesDL, Gl.GL_COMPILE);
            // Front facing Cone
            Gl.glBegin(Gl.GL_TRIANGLES);
            // Cone mantle: one triangle per rim segment, meeting at the apex (0, -100, 0). The
            // next loop draws the same triangles with reversed winding, so the surface is kept by
            // back-face culling from either side.
            for (int j = 1; j < vertex.Length; j++)
            {
                Gl.glVertex3f(vertex[j - 1].x, 100, vertex[j - 1].z);
                Gl.glVertex3f(vertex[j].x, 100, vertex[j].z);
                Gl.glVertex3f(0, black, 0);
            }
            Gl.glEnd();


            // Back facing Cone
            Gl.glBegin(Gl.GL_TRIANGLES);
            for (int j = 1; j < vertex.Length; j++)
            {
                Gl.glVertex3f(0, black, 0);
                Gl.glVertex3f(vertex[j].x, 100, vertex[j].z);
                Gl.glVertex3f(vertex[j - 1].x, 100, vertex[j - 1].z);
            }
            Gl.glEnd();

          
            // Top disk: a fan of triangles from the center (0, 100, 0) to each rim segment, again
            // followed by a reversed copy.
            Gl.glBegin(Gl.GL_TRIANGLES);
            for (int j = 1; j < vertex.Length; j++)
            {
                Gl.glVertex3f(0,100, 0);
                Gl.glVertex3f(vertex[j - 1].x, 100, vertex[j - 1].z);
                Gl.glVertex3f(vertex[j].x, 100, vertex[j].z);
            }
            Gl.glEnd();

            Gl.glBegin(Gl.GL_TRIANGLES);
            for (int j = 1; j < vertex.Length; j++)
            {
                Gl.glVertex3f(vertex[j].x, 100, vertex[j].z);
                Gl.glVertex3f(vertex[j - 1].x, 100, vertex[j - 1].z);
                Gl.glVertex3f(0, 100, 0);
            }
            Gl.glEnd();

            Gl.glEndList();
        }

        
        #region grab functions

        
        /// <summary>
        /// Loads bitmap from any position
        /// </summary>
        /// <param name="fileName">the file to be loaded</param>
        /// <returns>bitmap</returns>
        private static Bitmap loadBMP(string fileName)
        {
            // Null or empty names return null without touching the file system.
            if (fileName == null || fileName == string.Empty)
            {
                return null;
            }

            // Candidates in search order are the name as given, data/name and ../../data/name,
            // built with the platform separator. The first one that exists is loaded into a new
            // Bitmap, and null means none exists; the caller owns the returned Bitmap.
            string s = string.Format("data{0}{1}", Path.DirectorySeparatorChar, fileName); // relative path
            
            string s2 = string.Format("{0}{1}{0}{1}data{1}{2}", "..", Path.DirectorySeparatorChar, fileName);

            if (!(File.Exists(fileName) || File.Exists(s) || File.Exists(s2)))
            {
                return null;
            }
            if (File.Exists(fileName))
            {
                return new Bitmap(fileName);
            }
            if (File.Exists(s))
            {
                return new Bitmap(s);
            }
            if (File.Exists(s2))
            {
                return new Bitmap(s2);
            }
            return null;
        }

        /// <summary>
        /// Takes a screen-shot
        /// </summary>
        /// <param name="bmp">returns a bitmap</param>
        public static void getScreen(out Bitmap bmp)
        {
            // Captures the current viewport: entries 2 and 3 of GL_VIEWPORT are its width and
            // height, and the buffer holds 4 bytes per pixel in BGRA order.
            int[] viewport = new int[4];
            Gl.glGetIntegerv(Gl.GL_VIEWPORT, viewport);
            int width = viewport[2];
            int height = viewport[3];

            byte[] buffer = new byte[width * height * 4];

            // Waits for all queued drawing to finish before reading.
            Gl.glFinish();
            // A row of width × 4 bytes is always a multiple of 4, so alignment 4 adds no padding.
            // With zero row length and skips, the read is a tightly packed block that matches the
            // buffer size.
            Gl.glPixelStorei(Gl.GL_PACK_ALIGNMENT, 4);
            Gl.glPixelStorei(Gl.GL_PACK_ROW_LENGTH, 0);
            Gl.glPixelStorei(Gl.GL_PACK_SKIP_ROWS, 0);
            Gl.glPixelStorei(Gl.GL_PACK_SKIP_PIXELS, 0);
            // Reads from the viewport's lower-left corner; GL returns the rows from bottom to top.
            Gl.glReadPixels(viewport[0], viewport[1], viewport[2], viewport[3], Gl.GL_BGRA, Gl.GL_UNSIGNED_BYTE, buffer);
            

            bmp = null;
            // bmp starts null and is passed by reference to ArrayToBitmap32, which builds it from
            // the 32-bit buffer.
            PtBitmap.ArrayToBitmap32(buffer, ref bmp, 32, width, height);
            // Rotate180FlipX equals a vertical flip, which turns GL's bottom-up row order into
            // top-down image order.
            bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
        }


        #endregion

    }
}
