/*
 * Runs a background worker that pushes the form's current particle data, pixel arrays and settings
 * onto the form's stacks, then reports back on the form's UI thread through one of the delegates
 * given to the constructor. A caller builds the object, calls start once and may call Abort. The
 * worker invokes the finish delegate on success, the abort delegate when the thread is aborted,
 * and the error delegate for any other exception. Abort sets _isAppExit, and while it is true
 * every report is skipped, so nothing is invoked on a form that is closing.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace CClouds
{
    /// <summary>
    /// Worker Thread
    /// </summary>
    public class Thread_PostLoader
    {
        private Delegate _delegateThrdProgress;
        private Delegate _delegateThrdFinish;
        private Delegate _delegateThrdAbort;
        private Delegate _delegateThrdError;
        private FormMaster _formMaster;
        private Thread _worker;
        /// <summary>
        /// The worker reads this before each callback, and Abort writes it before aborting the
        /// thread so the catch block sees the new value.
        /// </summary>
        private bool _isAppExit;

        /// <summary>
        /// Constructor
        /// </summary>
        public Thread_PostLoader(FormMaster formMaster, Delegate delegateThrdProgress, Delegate delegateThrdFinish, Delegate delegateThrdAbort, Delegate delegateThrdError)
        {

            _formMaster = formMaster;
            _delegateThrdProgress = delegateThrdProgress;
            _delegateThrdFinish = delegateThrdFinish;
            _delegateThrdAbort = delegateThrdAbort;
            _delegateThrdError = delegateThrdError;
            _isAppExit = false;
            // The thread is created here but started only by start, and Run executes on it.
            _worker = new Thread(Run);
            _worker.Name = "PostLoader Thread";
            _worker.Priority = ThreadPriority.BelowNormal;
            _worker.IsBackground = true;      //thread can exit if the main app exits
        }

        public void start()
        {
            // A Thread can be started only once, so a second call throws.
            _worker.Start();
        }

        private void Run()
        {
            try
            {                
                
                #region Datasets Validation and GUI Preparations
                //by ref stacks
                _formMaster.particleStack.push(ParticleEngine2.ps1);
                _formMaster.arrayStackNCom1.push(_formMaster.fNonCompressedPixels);
                // Compressed pixels are pushed only when identical colours are being removed, so
                // this stack can hold fewer entries than the others.
                if (Config.removeIdenticalColors)
                {
                    _formMaster.arrayStackCom.push(_formMaster.fCompressedPixels);
                }
                _formMaster.arrayStackCluster.push(_formMaster.fClusterPixels);

                //full copy stacks
                SettingsSet settingsSet = new SettingsSet();
                // A fresh SettingsSet records the cluster count and view as they are at this
                // moment.
                settingsSet.clusterCount = Config.numClusterColors;
                settingsSet.clusterView = _formMaster.clusterView;                
                _formMaster.settingsStack.push(settingsSet);

                #endregion
                
                
                if (!_isAppExit)
                {
                    // Invoke runs the delegate on the form's UI thread and waits for it to finish;
                    // null passes no arguments.
                    _formMaster.Invoke(_delegateThrdFinish, null);
                }
        }
            catch (System.Threading.ThreadAbortException)
            {
                if (!_isAppExit)
                {
                    _formMaster.Invoke(_delegateThrdAbort, null);
                }
            }
            catch
            {
                // The inner try stops a failing Invoke, such as one on a form that has already
                // been disposed, from escaping the worker thread.
                try
                {
                    if (!_isAppExit)
                    {
                        _formMaster.Invoke(_delegateThrdError, null);
                    }

                }
                catch 
                {
                    //just ignore: thread can exit if the main app exits
                }
            }
        }

        public void Abort(bool isAppExit)
        {
            _isAppExit = isAppExit;
            // Aborting raises ThreadAbortException inside Run, and the first catch block handles
            // it.
            _worker.Abort();

        }

    }
}
