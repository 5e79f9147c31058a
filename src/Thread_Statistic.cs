/*
 * Computes a color statistic for FormStatistik on a background thread. It fetches the particle
 * pixel colors, optionally reduces the palette, and counts each RGB value that passes a gray
 * threshold. It then drops rare colors, sorts by count from high to low, and builds a 16x16 swatch
 * and a list view row per color. Every stage reports back through the delegates handed to the
 * constructor, always via Invoke on the form so UI work runs on the form's thread. Callers
 * construct the object, call start once, and may call Abort to stop it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using Powertek.Imaging;

namespace CClouds
{
    //*************************************************
	//
	//  clThread_Statistic
	//
	//*************************************************
    public class Thread_Statistic
    {
        // Allgemeine interne Variablen
        private Delegate _delegateThrdProgress;
        private Delegate _delegateThrdInfo;
        private Delegate _delegateThrdFinish;
        private Delegate _delegateThrdAbort;
        private Delegate _delegateAddListViewItem;
        private FormStatistik m_formStatistik;
        private Thread _worker;
        /// <summary>
        /// Set by Abort before the thread is aborted; the catch blocks in Run read it to skip the
        /// abort callback when the application is exiting.
        /// </summary>
        private bool _isAppExit;
        
        //*************************************************
        //
        //  Konstruktor Berechnungsthread
        //
        //*************************************************
		public Thread_Statistic( FormStatistik formStatistik,        // Referenz auf Hauptdialog
                                 Delegate delegateThrdProgress,      // Fortschrittsbalkendelegates
                                 Delegate delegateThrdInfo,          // Infotextanzeigedelegates
                                 Delegate delegateThrdFinish,        // finish delegate
                                 Delegate delegateThrdAbort,         // Abbruchdelegate
                                 Delegate delegateAddListViewItem )  // Add listview Item delegate
        {
            m_formStatistik = formStatistik;
            _delegateThrdProgress = delegateThrdProgress;
            _delegateThrdInfo = delegateThrdInfo;
            _delegateThrdFinish = delegateThrdFinish;
            _delegateThrdAbort = delegateThrdAbort;
            _delegateAddListViewItem = delegateAddListViewItem;
            _isAppExit = false;

            // Erstelle Berechnungsthread
            this._worker = new Thread( new ThreadStart( this.Run ) );

            this._worker.Name = "Statistic Thread";
            this._worker.Priority = ThreadPriority.BelowNormal;
            // A background thread does not keep the process alive, so closing the application does
            // not wait for the calculation.
            this._worker.IsBackground = true;
        }

        // Thread starten
        public void start()
        {
            // Thread.Start may only be called once per Thread, so a second call of start throws.
            this._worker.Start();
        }

        //*************************************************
        //
        //  Thread-Starter
        //
        //*************************************************
        private void Run()
        {
            try
            {
                long maxCountOfAllVisibleColors = 0;

                // Hole PixelArray
                m_formStatistik.Invoke( _delegateThrdInfo, new object[] { " Preparing Data..." } );
            	byte[] pixels = null;
                // The returned array is read later as consecutive three-byte color triplets.
                ParticleEngine2.getParticleColors( out pixels, ref ParticleEngine2.ps1 );

                // With no pixel data the form gets the abort callback and never the finish
                // callback.
                if ( pixels == null || pixels.Length == 0 )
                {
                    m_formStatistik.Invoke( _delegateThrdAbort );
                    return;
                }

				// Farben im PixelArray ggf. komprimieren
                m_formStatistik.Invoke( _delegateThrdInfo, new object[] { " Compressing..." } );
                // Compression works on a copy, so pixels itself is never passed to CompressColors.
                byte[] cpixels = pixels.Clone() as byte[];
                int limit = 0;
                // Index 0 or any index outside 0 to 7 leaves limit at 0, meaning no compression;
                // index k from 1 to 7 gives 2 to the power k, e.g. index 3 gives 8.
                switch ( Config.limitColorsIndexStatistik )
                {
                    case 0: limit = 0; break;
                    case 1: limit = 2; break;
                    case 2: limit = 4; break;
                    case 3: limit = 8; break;
                    case 4: limit = 16; break;
                    case 5: limit = 32; break;
                    case 6: limit = 64; break;
                    case 7: limit = 128; break;
                }
                if ( limit > 0 )
                {
                    cpixels = PtColorArray.CompressColors( cpixels, limit );
                }

                // Farben zählen
                m_formStatistik.Invoke( _delegateThrdInfo, new object[] { " Calculating..." } );
                // Keys are packed color ints, values are pixel counts as boxed ints.
                Hashtable myHashTable = BuildHashTable( cpixels );

                // Listengröße
                ArrayList colors = new ArrayList();
                // The table size is an upper bound on the entries added below, since filtering can
                // only remove colors.
                colors.Capacity = myHashTable.Count;

                long counter = 0;
                maxCountOfAllVisibleColors = 0;
                // Integer division drops a trailing incomplete triplet, e.g. 301 bytes give 100
                // pixels.
                int totalPixelCount = cpixels.Length / 3; // die gesamt-Anzahl der Pixel.

                // The fraction is scaled and truncated, e.g. 0.001 of 100000 pixels gives 100, so
                // colors seen fewer than 100 times are dropped when statisticLessCounts is set.
                float minThresholdForVisible = (int)(Config.statisticVisibleThreshold * totalPixelCount); // farben mit einem anteil kleiner als dem treshold werden ignoriert.

                // Percentages are relative to all pixels, including those below the gray threshold
                // and those filtered out, so the shown values need not add up to 100.
                double percentBase = totalPixelCount;

                foreach ( DictionaryEntry de in myHashTable )
                {
                    CCEntry myEntry = new CCEntry();
                    myEntry.count = (int)de.Value;

                    if ( Config.statisticLessCounts && myEntry.count < minThresholdForVisible ) continue;

                    PtColorArray.ConvertInt32ToRGB( (int)de.Key, ref myEntry.r, ref myEntry.g, ref myEntry.b );
                    colors.Add( myEntry );

                    // Merke Maximum
                    if ( myEntry.count > maxCountOfAllVisibleColors ) maxCountOfAllVisibleColors = myEntry.count;

                    counter++;
                }

				// Fortschritt
                m_formStatistik.Invoke( _delegateThrdProgress, new object[] { 0, 2 * myHashTable.Count } );

                // Sortiere die ArrayList
                m_formStatistik.Invoke( _delegateThrdInfo, new object[] { " Sorting..." } );
                // After sorting, index i in colors, in the swatch images and in the list view rows
                // all refer to the same color.
                shell_sort( ref colors );

                // Erstelle Image List
                m_formStatistik.Invoke( _delegateThrdInfo, new object[] { " Images..." } );
                // Row myCounter later uses ImageIndex myCounter, which matches its swatch only if
                // this image list holds no images before the loop.
                ImageList imageList = m_formStatistik.getImageList();
                for ( int i = 0; i < colors.Count; i++ )
                {
                    // A black 16x16 bitmap with a 14x14 colored square at (1,1) leaves a one-pixel
                    // black frame around each swatch.
                    Image img = new Bitmap( 16, 16, PixelFormat.Format32bppRgb );
                    Graphics g = Graphics.FromImage( img );
                    g.Clear( Color.Black );
                    using ( SolidBrush brush = new SolidBrush( Color.FromArgb(
                                    (int)( (CCEntry)colors[i] ).r,
                                    (int)( (CCEntry)colors[i] ).g,
                                    (int)( (CCEntry)colors[i] ).b ) ) ) g.FillRectangle( brush, 1, 1, 14, 14 );
                    g.Dispose();
                    imageList.Images.Add( img );
        
					//_delegateThrdProgress erhält Werte von 0 bis 2*colors.Count
					// hier werden 0 bis colors.Count gebraucht
					m_formStatistik.Invoke( _delegateThrdProgress, new object[] { i, 2*colors.Count } );
                }

                // Aktualisiere die ListView
                m_formStatistik.Invoke( _delegateThrdInfo, new object[] { " Items..." } );

				// Sicherheitsabfrage gegen Division durch 0
                if ( percentBase == 0 ) percentBase = 1;

                // Dividing by 100 lets count / percentBase yield a percentage, e.g. 2000 pixels
                // give 20, and a color with 50 pixels shows 2.50.
                percentBase /= 100;

                for ( int myCounter = 0; myCounter < colors.Count; myCounter++ )
                {

                    CCEntry myEntry1 = (CCEntry)colors[myCounter];
                    myEntry1.percent = myEntry1.count / percentBase;

                    ListViewItem lvItem = new ListViewItem( "" );
                    lvItem.ImageIndex = myCounter;
                    lvItem.SubItems.Add( myEntry1.r + "," + myEntry1.g + "," + myEntry1.b );
                    lvItem.SubItems.Add( myEntry1.percent.ToString( "0.00" ) );
                    m_formStatistik.Invoke( _delegateAddListViewItem, new object[] { lvItem } );

					//_delegateThrdProgress erhält Werte von 0 bis 2*colors.Count
					// hier werden colors.Count bis 2*colors.Count gebraucht
					m_formStatistik.Invoke( _delegateThrdProgress, new object[] { colors.Count + myCounter, 2*colors.Count } );
				}

                // Fertig
                m_formStatistik.Invoke( _delegateThrdFinish, new object[] { colors, maxCountOfAllVisibleColors } );
            }
            catch ( ThreadAbortException )
            {
                // Abort from the form gets the abort callback; an abort during application exit
                // stays silent, since the form may be gone.
                if ( !this._isAppExit )
                {
                    m_formStatistik.Invoke( _delegateThrdAbort );
                }
            }
            catch
            {
                // Invoke itself can fail here, e.g. when the form is already disposed, so that
                // failure is swallowed.
                try
                {
                    if ( !this._isAppExit )
                    {
                        m_formStatistik.Invoke( _delegateThrdAbort );
                    }
                }
                catch
                {
                    // do silent
                }
            }
        }

        /// <summary>
        /// The flag is stored before Thread.Abort so that the ThreadAbortException handler in Run
        /// already sees it.
        /// </summary>
        public void Abort( bool isAppExit )
        {
            this._isAppExit = isAppExit;
            this._worker.Abort();
        }

        //***************************************************************
        //
        //  Zum Sortieren der ArrayList verwendeten Shell-Sort-Algorithmus
        //
        //***************************************************************
        private void shell_sort( ref ArrayList list )
        {
            // Shell sort with the gap starting at half the count and halving each pass; entries
            // move toward the front while their count is larger, giving descending order, e.g.
            // counts 1,5,3 become 5,3,1.
            int n = list.Count - 1;
            int m, j;

            for ( m = ( n + 1 ) / 2; m > 0; m = m / 2 )
            {
                for ( j = 0; j <= n - m; j++ )
                {
                    int k = j;
                    while ( k >= 0 && ( (CCEntry)list[k] ).count < ( (CCEntry)list[k + m] ).count )
                    {
                        // The swapped entries are stored as clones, so each list slot ends up
                        // holding its own copy.
                        CCEntry temp = ( (CCEntry)list[k] ).Clone() as CCEntry;
                        list[k] = ( (CCEntry)list[k + m] ).Clone() as CCEntry;
                        list[k + m] = temp.Clone() as CCEntry;
                        // When stepping back by the gap would go to or below zero, k restarts at
                        // 0, and the while loop ends once the pair at k is in order.
                        if ( k > m )
                        {
                            k -= m;
                        }
                        else
                        {
                            k = 0;
                        }
                    }
                }
            }
        }

        //***************************************************************
        //
        //  Erstelle eine HashTable
        //
        //***************************************************************
        private Hashtable BuildHashTable( byte[] pixels )
        {
            // An empty table results when no pixel reaches the gray threshold; Run then finishes
            // with an empty color list and zero maximum.
            Hashtable myHashTable = new Hashtable();

            // Zähle die Farben
            int my_int;
            object pixelCount;
            float grayLevel;

            for ( int i = 0; i < pixels.Length; i += 3 )
            {
                // The gray level is the plain mean of the triplet, e.g. bytes 30, 60 and 90 give
                // 60.
                grayLevel = (float)( pixels[i + 2] + pixels[i + 1] + pixels[i] ) / 3;

                if ( grayLevel >= Config.statisticGrayThreshold )
                {

                    // The triplet bytes are passed in reverse array order to form the key.
                    my_int = PtColorArray.ConvertByteToInt32( ref pixels[i + 2], ref pixels[i + 1], ref pixels[i] );

                    try
                    {
                        if ( !myHashTable.ContainsKey( my_int ) )
                        {
                            myHashTable.Add( my_int, 1 );
                        }
                        else
                        {
                            pixelCount = myHashTable[my_int];
                            // Values are boxed ints, so the count is read, unboxed, incremented
                            // and stored again.
                            myHashTable[my_int] = (int)pixelCount + 1;
                        }
                    }
                    catch
                    {
                    }

                }
            }
            return myHashTable;
        }
    }
}
