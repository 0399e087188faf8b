/*
 * Holds a section focus lock for a NotebookObject: SetFocus requests it once through FocusHelper,
 * then starts a BackgroundWorker that re-requests it every interval until ReleaseFocus stops the
 * loop and releases the lock. Each renewal result is written into one shared
 * SectionFocusWorkerState, reported through ReportProgress, traced and raised as
 * SectionFocusStateChanged. Two ManualResetEvents coordinate shutdown: ReleaseFocus sets the
 * cancel handle to wake the loop, and the loop sets the release handle once it has exited.
 * SetFocus resets both handles, so a later SetFocus can restart the loop after a release.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using LordaTix.Notebook.Models;

namespace LordaTix.Common
{
    /// <summary>
    /// Event fired when the status of a Section Focus Worker changes.
    /// </summary>
    public class SectionFocusStateEventArgs : EventArgs
    {
        public SectionFocusStateEventArgs(SectionFocusWorkerState state)
        {
            this.State = state;
        }

        public SectionFocusWorkerState State { get; private set; }
    }

    /// <summary>
    /// State object for Section Focus background process.
    /// </summary>
    public class SectionFocusWorkerState
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Used to set/maintain/release the focus lock for a Notebook object.
    /// </summary>
    public class SectionFocusWorker
    {
        #region Properties

        public event SectionFocusStateEventHandler SectionFocusStateChanged;
        private BackgroundWorker Worker { get; set; }
        private Uri FocusBaseUri { get; set; }
        private Guid DesktopId { get; set; }
        private NotebookObject NotebookObject { get; set; }
        private string Message { get; set; }
        private string AccessToken { get; set; }
        private int IntervalMilliSeconds { get; set; }
        /// <summary>
        /// Set by ReleaseFocus to wake and end the renewal loop; reset by SetFocus before each
        /// start.
        /// </summary>
        private ManualResetEvent _doWorkCancelWaitHandle = new ManualResetEvent(false);
        /// <summary>
        /// Set by the loop once it has stopped, so ReleaseFocus can wait for that before releasing
        /// the lock.
        /// </summary>
        private ManualResetEvent _releaseAndExitWaitHandle = new ManualResetEvent(false);
        public SectionFocusWorkerState State { get; private set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Instantiate a new FocusWorker.
        /// </summary>
        /// <param name="focusBaseUri"></param>
        /// <param name="desktopId"></param>
        /// <param name="notebookObject"></param>
        /// <param name="message"></param>
        /// <param name="intervalSeconds"></param>
        public SectionFocusWorker(Uri focusBaseUri, Guid desktopId, NotebookObject notebookObject, string message, string accessToken, int intervalSeconds)
        {
            this.FocusBaseUri = focusBaseUri;
            this.DesktopId = desktopId;
            this.NotebookObject = notebookObject;
            this.Message = message;
            this.AccessToken = accessToken;
            // Zero falls back to 50000 ms; otherwise seconds become milliseconds, e.g. 30 gives
            // 30000 ms between renewals.
            this.IntervalMilliSeconds = (intervalSeconds == 0) ? 50000 : intervalSeconds * 1000;
        }

        /// <summary>
        /// Start maintaining a focus lock.
        /// </summary>
        /// <param name="errorMessage"></param>
        public bool SetFocus(out string errorMessage)
        {
            // The initial request passes false for the flag that every renewal in DoWork passes as
            // true; the worker starts only if this request succeeds.
            bool success = FocusHelper.SetSectionFocus(this.FocusBaseUri, this.DesktopId, this.NotebookObject, Message, AccessToken, false, out errorMessage);
            if (success)
            {
                //If this is the first call to set, make sure the worker is created.
                if (Worker == null) CreateWorker();

                // If the loop is already running, a repeated SetFocus only re-sends the request
                // and leaves the running loop and its State as they are.
                if (!Worker.IsBusy)
                {
                    _doWorkCancelWaitHandle.Reset();
                    _releaseAndExitWaitHandle.Reset();
                    // This instance is passed as e.Argument and updated in place by each renewal,
                    // so State reflects the latest renewal result.
                    State = new SectionFocusWorkerState { Success = true };
                    Worker.RunWorkerAsync(State);//start the background process to keep the focus lock held.
                }
            }
            return success;
        }

        public bool ReleaseFocus(out string errorMessage)
        {
            // Signals the loop and waits up to 5 seconds for it to acknowledge, then releases the
            // lock whether or not it did; if the worker was never started the wait simply times
            // out.
            _doWorkCancelWaitHandle.Set();
            _releaseAndExitWaitHandle.WaitOne(5000);
            return FocusHelper.ReleaseSectionFocus(this.FocusBaseUri, NotebookObject, AccessToken, out errorMessage);            
        }
        #endregion Public Methods

        #region Private Methods

        private void OnSectionFocusStateChanged(SectionFocusWorkerState state)
        {
            if (SectionFocusStateChanged != null)
            {
                SectionFocusStateChanged(this, new SectionFocusStateEventArgs(state));
            }
        }


        private void CreateWorker()
        {
            this.Worker = new BackgroundWorker()
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = false //No cancel. Needs pre-empt to keep the focus lock.
            };

            Worker.DoWork += new DoWorkEventHandler(SectionFocusWorker_DoWork);
            Worker.ProgressChanged += new ProgressChangedEventHandler(SectionFocusWorker_ProgressChanged);
            Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SectionFocusWorker_RunWorkerCompleted);
        }
                
        #endregion Private Methods

        #region Event Handlers

        private void SectionFocusWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                // WaitOne returns false on timeout and true when signalled, so the first renewal
                // comes one full interval after SetFocus, and ReleaseFocus wakes the loop at once.
                bool timedout = !_doWorkCancelWaitHandle.WaitOne(IntervalMilliSeconds);

                if (!timedout)
                {
                    // Signalled: User wants to cancel
                    e.Cancel = true;

                    // Let the cancel-initiator know that the canceling has completed
                    _releaseAndExitWaitHandle.Set();
                    break;
                }

                // A failed renewal is traced and the loop keeps going, so errors here do not end
                // the worker or reach RunWorkerCompleted.
                try
                {                    
                    SectionFocusWorkerState state = (SectionFocusWorkerState)e.Argument;
                    string errorMessage = "";
                    state.Success = FocusHelper.SetSectionFocus(FocusBaseUri, DesktopId, NotebookObject, Message, AccessToken, true, out errorMessage);
                    state.ErrorMessage = errorMessage;
                    // Progress is raised through the synchronization context captured when
                    // RunWorkerAsync was called, so ProgressChanged runs on that thread when it
                    // has one.
                    Worker.ReportProgress(0, state);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("SectionFocusWorker.DoWork exception: " + ex.ToString(), "ERROR");
                }
            }
        }

        private void SectionFocusWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var sectionId = this.NotebookObject.GetSectionId();
            var state = (SectionFocusWorkerState)e.UserState;
            if (state.Success)
            {
                Trace.WriteLine("SectionFocusWorker (section ID: " + sectionId + ") success", "VERBOSE");
            }
            else
            {
                Trace.WriteLine("SectionFocusWorker (section ID: " + sectionId + ") failed: " + state.ErrorMessage, "ERROR");
            }
            OnSectionFocusStateChanged(state);
        }

        /// <summary>
        /// Runs after the loop exits; Error is set only by an exception thrown outside the renewal
        /// try block.
        /// </summary>
        private void SectionFocusWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var sectionId = this.NotebookObject.GetSectionId();
            if (e.Error != null)
            {
                Trace.WriteLine("SectionFocusWorker (section ID: " + sectionId + ") exception: " + e.Error.Message, "ERROR");
            }
            else
            {
                Trace.WriteLine("SectionFocusWorker (section ID: " + sectionId + ") was stopped", "VERBOSE");
            }
        }
        #endregion Event Handlers
    }
}
