/*
 * Prepares a bitmap's pixels for the render engine on a background thread and hands the results to
 * FormMaster. Run downscales the image if configured, converts it to a 24-bit byte array,
 * optionally reduces its colors by one of several methods, and optionally strips duplicate colors.
 * Progress, completion, abort and error are reported by calling the supplied delegates through
 * FormMaster.Invoke, which runs them on the form's thread. The constructor only creates the
 * thread; start must be called to begin, and Abort stops the work early.
 */
using System;
using System.Threading;
using System.Drawing;

using Powertek.Imaging;
using CClouds.Properties;

namespace CClouds
{
    public class Thread_Loader
    {
        /// <summary>
        /// Progress is invoked with a percentage, a status text and a flag; finish gets no
        /// arguments and abort and error get a null argument list.
        /// </summary>
        private Delegate _delegateThrdProgress;
        private Delegate _delegateThrdFinish;
        private Delegate _delegateThrdAbort;
        private Delegate _delegateThrdError;

        /// <summary>
        /// Receives the results in its fields and runs every callback through its Invoke.
        /// </summary>
        private FormMaster _formMaster;
        private Thread _worker;
        /// <summary>
        /// Set by Abort before aborting so the handlers skip callbacks when the application is
        /// closing.
        /// </summary>
        private bool _isAppExit;

        /// <summary>
        /// Caller's bitmap; it is never disposed here, only a resized copy made from it is.
        /// </summary>
        private Bitmap _currentBmp;

        // ****************************************************

        public Thread_Loader
            (
               FormMaster formMaster,
               Bitmap currentBmp,

               Delegate delegateThrdProgress,
               Delegate delegateThrdFinish,
               Delegate delegateThrdAbort,
               Delegate delegateThrdError
            )
        {
            _formMaster = formMaster;

            _currentBmp = currentBmp;


            _delegateThrdProgress = delegateThrdProgress;
            _delegateThrdFinish = delegateThrdFinish;
            _delegateThrdAbort = delegateThrdAbort;
            _delegateThrdError = delegateThrdError;

            _isAppExit = false;

            // Background thread, so it does not keep the process alive on exit; below-normal
            // priority keeps the UI responsive.
            _worker = new Thread(this.Run);
            _worker.Name = "Loader Thread";
            _worker.Priority = ThreadPriority.BelowNormal;
            _worker.IsBackground = true;
        }

        // ****************************************************
        public void start()
        {
            // A Thread can be started only once, so a second call throws ThreadStateException.
            _worker.Start();
        }

        // ****************************************************
        private void Run()
        {

            try
            {
                // Phase 0
                _formMaster.Invoke(_delegateThrdProgress, 0, "   Processing Image...", true);

                Bitmap currentBmp = null;

                // Phase 1
                if (Config.limitImageSize)
                {
                    // Stays 64 if the configured index is outside 0–6; for example, index 3 gives
                    // a limit of 160.
                    int limit = 64;

                    switch (Config.limitImageSizeIndex)
                    {
                        case 0:
                            limit = 64;
                            break;
                        case 1:
                            limit = 100;
                            break;
                        case 2:
                            limit = 128;
                            break;
                        case 3:
                            limit = 160;
                            break;
                        case 4:
                            limit = 200;
                            break;
                        case 5:
                            limit = 256;
                            break;
                        case 6:
                            limit = 500;
                            break;
                    }

                    // Produces a new bitmap bounded by limit in both dimensions; it is disposed at
                    // the end of Run or on the palette-load failure path.
                    currentBmp = PtBitmap.ResizeBitmap(_currentBmp, limit, limit, true, Config.compositingQuality,
                                                             Config.smoothingMode, Config.imageInterpolation,
                                                             Config.pixelOffsetMode);
                }
                else
                {
                    // Uses the caller's bitmap directly, so the later dispose checks skip it.
                    currentBmp = _currentBmp;
                }
                
                // The reported size is that of the bitmap actually processed, i.e. after any
                // downscaling.
                _formMaster.ImageWidth = currentBmp.Width;
                _formMaster.ImageHeight = currentBmp.Height;
                RenderEngine.PixelCount = currentBmp.Width * currentBmp.Height;

                // Phase 2

                _formMaster.Invoke(_delegateThrdProgress, 20, "   Processing Data...", true);


                ByteArraySet tmpPixels = new ByteArraySet();
                // Converts the bitmap to 24-bit pixel bytes; every later step works on this array
                // rather than the bitmap.
                PtBitmap.BitmapToArray(currentBmp, 24, ref tmpPixels.pixels);

                // ------------------------------------------------------  
                // Possible Direct Color Reductions


                switch (Config.colorProcessing)
                {
                    // LimitColors
                    case 1:

                        _formMaster.Invoke(_delegateThrdProgress, 40, "    Range Reduction...", true);

                        // Step doubles with the index, 0 → 2 up to 6 → 128 (for example index 2
                        // gives 8); it stays 1 if the index is out of range.
                        int RRB_Step = 1;
                        switch (Config.limitColorsIndex)
                        {
                            case 0:
                                RRB_Step = 2;
                                break;
                            case 1:
                                RRB_Step = 4;
                                break;
                            case 2:
                                RRB_Step = 8;
                                break;
                            case 3:
                                RRB_Step = 16;
                                break;
                            case 4:
                                RRB_Step = 32;
                                break;
                            case 5:
                                RRB_Step = 64;
                                break;
                            case 6:
                                RRB_Step = 128;
                                break;
                        }

                        byte[] tmpRRBPixels = PtColorArray.CompressColors(tmpPixels.pixels, RRB_Step);
                        tmpPixels.pixels = tmpRRBPixels.Clone() as byte[];
                        break;

                    // Limit Colors (Extended)
                    case 2:
                        _formMaster.Invoke(_delegateThrdProgress, 40, "   Range Reduction(+)...", true);
                        tmpPixels.pixels = PtColorArray.ReduceColorsExt(tmpPixels.pixels, 16);
                        break;

                    // CSS3
                    case 3:
                        _formMaster.Invoke(_delegateThrdProgress, 40, "     CSS3 Colors...", true);
                        tmpPixels.pixels = PtColorArray.ShrinkColors(tmpPixels.pixels, PtColorArray.ColorPaletteCSS3);
                        break;

                    // Color Palette Web 216
                    case 4:
                        _formMaster.Invoke(_delegateThrdProgress, 40, "     Web 216 Colors...", true);
                        tmpPixels.pixels = PtColorArray.ShrinkColors(tmpPixels.pixels, PtColorArray.ColorPaletteWeb216);
                        break;

                    // HKMeans Clustering
                    case 5:
                        _formMaster.Invoke(_delegateThrdProgress, 40, "   Color Clustering...", true);
                        // Init must come before Calculate; Calculate writes the clustered pixels
                        // back into the same array through the ref argument.
                        _formMaster.clusterer.Init(ref tmpPixels.pixels, currentBmp.Width, currentBmp.Height);
                        _formMaster.clusterer.Calculate(Config.numClusterColors,
                                            250, Config.clusterHPass_Load, Config.clusterHAssign_Load, true, ref tmpPixels.pixels);
                        break;

                    // Custom Color Palette
                    case 6:
                        _formMaster.Invoke(_delegateThrdProgress, 40, "   Custom Color Palette...", true);

                        ColorEntry[] ceArray;

                        // On a load failure the error callback runs, the resized copy is released
                        // and Run exits without setting any FormMaster fields or calling finish.
                        if (ColorEntries.loadfromFile(Config.currentColorLoadingFile, out ceArray) == false)
                        {
                            _formMaster.Invoke(_delegateThrdError, null);
                            if (currentBmp != _currentBmp) currentBmp.Dispose();
                            return;
                        }
                        Color[] ColorPaletteCustom = new Color[ceArray.Length];
                        for (int n = 0; n < ceArray.Length; n++)
                        {
                            // Color.FromArgb with three components gives full alpha, so the
                            // palette holds only opaque colors.
                            ColorPaletteCustom[n] = Color.FromArgb(ceArray[n].r, ceArray[n].g, ceArray[n].b);
                        }
                        tmpPixels.pixels = PtColorArray.ShrinkColors(tmpPixels.pixels, ColorPaletteCustom);
                        break;
                }

                // Snapshot of the pixels after color reduction and before duplicate removal.
                ByteArraySet resizedOrgPixels = tmpPixels.Clone() as ByteArraySet;
                // Stays an empty set, and identIndices stays null, when identical colors are not
                // removed.
                ByteArraySet compressedPixels = new ByteArraySet();
                int[] identIndices = null;

                // Remove indentical colors 
                if (Config.removeIdenticalColors)
                {
                    _formMaster.Invoke(_delegateThrdProgress, 60, "   Shrinking Colors...", true);
                    // Fills compressedPixels with the distinct colors and identIndices with a
                    // mapping for the pixels; tmpPixels.pixels is passed as input.
                    PtColorArray.ShrinkColors(tmpPixels.pixels, ref compressedPixels.pixels, ref identIndices);
                }

                // Final Phase
                _formMaster.Invoke(_delegateThrdProgress, 100, " Initializing Engine...", true);

                if (tmpPixels != null)
                {
                    // FormMaster gets clones, so its fields do not share arrays with this method's
                    // locals.
                    _formMaster.fNonCompressedPixels = tmpPixels.Clone() as ByteArraySet;
                }
                else
                {
                    _formMaster.fNonCompressedPixels = null;
                }

                if (compressedPixels != null)
                {
                    _formMaster.fCompressedPixels = compressedPixels.Clone() as ByteArraySet;
                }
                else
                {
                    _formMaster.fCompressedPixels = null;
                }

                if (resizedOrgPixels != null)
                {
                    _formMaster.fResizedOrgPixels = resizedOrgPixels.Clone() as ByteArraySet;
                }
                else
                {
                    _formMaster.fResizedOrgPixels = null;
                }

                if (identIndices != null)
                {
                    _formMaster.fIdentIndices = identIndices.Clone() as int[];
                }
                else
                {
                    _formMaster.fIdentIndices = null;
                }

                // Only a resized copy is disposed; the caller's bitmap stays usable.
                if (currentBmp != _currentBmp) currentBmp.Dispose();
                currentBmp = null;
                tmpPixels = null;
                compressedPixels = null;
                resizedOrgPixels = null;
                identIndices = null;


                // No finish callback during application exit, when the form may already be
                // closing.
                if (_isAppExit == false)
                {
                    _formMaster.Invoke(_delegateThrdFinish);
                }
            }
            catch (ThreadAbortException)
            {
                if (_isAppExit == false)
                {
                    // Reached when Abort calls Thread.Abort; abort is reported unless the
                    // application is exiting.
                    _formMaster.Invoke(_delegateThrdAbort, null);
                }
            }
            catch
            {
                // Any other failure reports an error; the inner catch swallows a failure of the
                // Invoke itself, such as when the form can no longer receive calls.
                try
                {
                    if (_isAppExit == false)
                    {
                        _formMaster.Invoke(_delegateThrdError, null);
                    }
                }
                catch
                {
                }
            }
        }

        // ****************************************************
        public void Abort(bool isAppExit)
        {
            // The flag must be set before Thread.Abort so the abort handler in Run sees it.
            _isAppExit = isAppExit;
            _worker.Abort();
        }

    }
}
