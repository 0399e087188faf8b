/*
 * Runs one edit of a notebook object. It fetches the object from the request's source URL and
 * hands it to a type-specific NotebookObjectAction. When the edit finishes and the request is not
 * read-only, it saves the result using the destination token, or the source token when the
 * destination token is empty. Fetch and save failures open blocking STA dialogs on their own
 * threads; these dialogs can retry through a supplied function, and their result decides success.
 * While editing, a section focus may be set through SectionFocusWorker or FocusHelper. That focus
 * is released after the result message is sent, and again in Run's finally block. The completion
 * callback can be reached from the inner action and from Run itself, so a flag checked under a
 * lock makes its work happen once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Obtavik.DesktopConnector.Common;
using Obtavik.DesktopConnector.Common.Message;
using static Obtavik.DesktopConnector.Common.Message.Result;
using LordaTix.Common;
using LordaTix.Notebook.Action;
using LordaTix.Notebook.Models;
using LordaTix.UserControls;
using System.Diagnostics;
using static Obtavik.DesktopConnector.Common.Communication.RestClient;
using Obtavik.DesktopConnector.Common.Communication;
using Obtavik.DesktopConnector.Common.Configuration;
using Obtavik.DesktopConnector.Common.Pipes;

namespace LordaTix
{
    public class EditNotebookObjectAction : ActionBase
    {
        #region Controller Commands

        /// <summary>
        /// Passed to every SectionFocusWorker created in CreateFocusProperties; since it is a
        /// public static field, changing it affects only workers created afterwards.
        /// </summary>
        public static int FOCUSKEEPALIVEINTERVALSECONDS = 40;

        #endregion Controller Commands

        #region Private Properties

        /// <summary>
        /// The notebook object will get defined in the Run function by making a rest call to retrieve the entity
        /// from the source url and methods of RequestMessage
        /// </summary>
        private NotebookObject NotebookObject { get; set; }

        /// <summary>
        /// If non-null, focus will be set in Notebook via the focus rest service while the section is being edited
        /// </summary>
        private Uri FocusBaseUri { get; set; }
        /// <summary>
        /// Taken from the request's destination access token, so it can be null or empty when only
        /// a source token was supplied.
        /// </summary>
        private string FocusAccessToken { get; set; }
        private string FocusMessage { get; set; }

        /// <summary>
        /// Only if TrySetSectionFocus succeeded will this be true
        /// </summary>
        private bool GotSectionFocus { get; set; }

        /// <summary>
        /// Created only when a focus base URL and a request URL are present; when non-null, setting
        /// and releasing focus go through it instead of FocusHelper.
        /// </summary>
        private SectionFocusWorker FocusWorker { get; set; }

        #endregion Private Properties

        /// <summary>
        /// Makes NotebookObjectActionCallback save and send only once, whether the inner action
        /// calls back or Run calls it after the inner action returns.
        /// </summary>
        private bool callbackExecuted;
        private object callbackLock = new object();

        public EditNotebookObjectAction(Guid desktopId, RequestMessage requestMessage, Action<ResponseMessage> callback,
            IDictionary<string, object> parameters) : base(desktopId, requestMessage, callback, parameters)
        {
            System.Diagnostics.Trace.WriteLine("Instantiating EditNotebookObjectAction", "VERBOSE");
        }

        public override bool IsSta() { return false; }

        public override void Run()
        {
            try
            {
                // Read-only requests skip focus and saving; a missing or unconvertible value
                // defaults to false, so edits are saved unless the request asks otherwise.
                this.ReadOnly = ActionParams.Parameters.GetValue<bool>(LordaTix.ActionBase.MSG_KEY_READONLY, false);
                string errorMessage = null;
                NotebookObject notebookObject;
                // On a fetch failure the user did not resolve, Run returns before any focus is
                // set, so the release in the finally block does nothing.
                if (TryGetNotebookObject(this.RequestMessage, out notebookObject, out errorMessage))
                {
                    this.NotebookObject = notebookObject;
                }
                else
                {
                    this.ResultStatus = ResultStatus.Error;
                    this.ErrorMessage = errorMessage;
                    return;
                }

                // The factory receives the callback so the inner action can report completion
                // itself; focus is set between creating and running it.
                var notebookObjectAction = NotebookObjectAction.Factory.CreateAction(this.NotebookObject, this.ActionParams,
                    NotebookObjectActionCallback);

                if (!this.ReadOnly)
                {
                    this.CreateFocusProperties();
                    // Focus is taken only for writable edits, and before the inner action runs, so
                    // the section is marked for the whole edit.
                    this.TrySetSectionFocus(out errorMessage); // ignore failures here
                }

                notebookObjectAction.Run();
                // Calling the callback here covers inner actions that finish without invoking it;
                // if it already ran, the flag makes this call return at once.
                this.NotebookObjectActionCallback(notebookObjectAction);
            }
            catch (Exception ex)
            {
                // Any exception from fetching, creating or running the inner action is passed to
                // SendError with only its message.
                this.SendError(ex.Message);
            }
            finally
            {
                string errorMessage = null;
                // Runs on every exit, including the early return and exceptions; once focus is
                // released or was never acquired, GotSectionFocus is false and this does nothing.
                this.TryReleaseSectionFocus(out errorMessage); // ignore failures here since it may already be invalid
            }
        }

        public void NotebookObjectActionCallback(NotebookObjectAction sender)
        {
            // The unlocked check is a fast path; the repeated check inside the lock makes the
            // decision, so two concurrent callers cannot both continue.
            if (callbackExecuted) { return; }

            lock (callbackLock)
            {
                if (callbackExecuted) { return; }
                callbackExecuted = true;

                // The inner action's status and message become this action's result first, so a
                // failed edit is reported as it is and nothing is saved.
                this.ResultStatus = sender.ResultStatus;
                this.ErrorMessage = sender.Message;

                if (ResultStatus.Equals(ResultStatus.Success) && !this.ReadOnly)
                {
                    // Oversized output is not uploaded. The save-failure dialog opens with no
                    // retry function, its result is ignored, and the status stays as the inner
                    // action reported it.
                    if (sender.MaxFileSizeExceeded)
                    {
                        HandleSaveFailure(sender.ObjectDesctiption, "Notebook", 
                            String.Format("Your file is too large, max filesize is {0} MB", sender.MaxFileSize),
                            sender.GetOutputFileData(), sender.GetSuggestedFilename(), sender.GetFileFilter(), null);
                    }
                    else {
                        var errorMessage = String.Empty;
                        // The destination token takes precedence, matching the destination edit
                        // link set in TryGetNotebookObject.
                        var accessToken = string.IsNullOrEmpty(this.RequestMessage.DestinationAccessToken) ? this
                                                .RequestMessage.SourceAccessToken : this.RequestMessage.DestinationAccessToken;
                        var success = TrySaveResult(sender, accessToken, out errorMessage);

                        if (!success)
                        {
                            this.ResultStatus = ResultStatus.Error;
                            this.ErrorMessage = errorMessage;
                        }
                    }
                }

                // Sent after saving so the status reflects save failures; focus is released only
                // after this, as the note on TryReleaseSectionFocus requires.
                this.SendMessage();

                string errorMessage2 = null;
                this.TryReleaseSectionFocus(out errorMessage2); // ignore failures here since it may already be invalid
            }
        }

        private static bool TryGetNotebookObject(RequestMessage requestMessage, out NotebookObject notebookObject, out string errorMessage)
        {
            // Wrapping the fetch in a function lets the failure dialog repeat the same call; the
            // first attempt blocks on the task until it completes.
            Func<Task<NotebookRestResult>> tryAgainFunc = async () => {
                return await NotebookObject.GetNotebookObjectAsync(requestMessage.SourceUrl, requestMessage.SourceMethod,
                    requestMessage.SourceAccessToken, true);
            };

            NotebookRestResult result = tryAgainFunc().GetAwaiter().GetResult();
            var success = result.Success;
            notebookObject = success ? result.NotebookObject : null;
            errorMessage = success ? null : result.ErrorMessage;

            if (!success)
            {
                // notebookObject is replaced by whatever the dialog holds, and success depends
                // only on the dialog reporting Fetched.
                var userResult = HandleFetchFailure("Notebook", errorMessage, tryAgainFunc, out notebookObject);
                success = userResult.Equals(DataFetchFailWindow.DataFetchResult.Fetched);
            }

            if (success)
            {
                if (!string.IsNullOrEmpty(requestMessage.DestinationUrl))
                {
                    // If a DestinationUrl is specified, then use it as the edit link of the NotebookObject
                    notebookObject.SetLink("edit", requestMessage.DestinationUrl, requestMessage.DestinationMethod);
                }
            }

            return success;
        }

        public static DataFetchFailWindow.DataFetchResult HandleFetchFailure(string source, string errorMessage, 
            Func<Task<NotebookRestResult>> tryAgainFunc, out NotebookObject notebookObject)
        {
            DataFetchFailWindow window = null;
            // The dialog gets its own STA background thread because UI windows need STA, and Join
            // blocks the caller until the dialog closes.
            var dialogThread = new Thread(delegate ()
            {
                window = new DataFetchFailWindow(source, errorMessage, tryAgainFunc);
                window.ShowDialog();
            });

            dialogThread.SetApartmentState(ApartmentState.STA);
            dialogThread.IsBackground = true;
            dialogThread.Start();
            dialogThread.Join(); // wait for dialog to close

            // window is assigned on the dialog thread, and Join guarantees that assignment has
            // happened before it is read here.
            notebookObject = window.NotebookObject;
            return window.Result;
        }

        private static bool TrySaveResult(NotebookObjectAction action, string accessToken, out string errorMessage)
        {
            // Status text for the desktop monitor pipe; a send failure is returned in ex and not
            // acted on.
            PipeClient.TrySendMessage("Storing to notebook...", Config.DESKTOPMONITORMESSAGEPIPENAME, out Exception ex, 5000);
            var notebookObject = action.GetNotebookObject();
            // The function captures this object and token, so a retry from the dialog repeats the
            // identical save.
            Func<Task<NotebookRestResult>> tryAgainFunc = async () => {
                return await notebookObject.SaveAsync(accessToken);
            };

            NotebookRestResult saveResult = tryAgainFunc().GetAwaiter().GetResult();
            var success = saveResult.Success;
            errorMessage = success ? null : saveResult.ErrorMessage;

            if (!success)
            {
                var userResult = HandleSaveFailure(action.ObjectDesctiption, "Notebook", errorMessage, action.GetOutputFileData(), action.GetSuggestedFilename(), action.GetFileFilter(), tryAgainFunc);
                // As with fetches, a failed save counts as success only if the dialog reports
                // Saved; errorMessage keeps the first failure's text either way.
                success = userResult.Equals(DataSaveFailWindow.DataSaveResult.Saved);
            }

            return success;
        }

        private static DataSaveFailWindow.DataSaveResult HandleSaveFailure(string objectDescription, string destination, 
            string errorMessage, byte[] fileData, string suggestedFilename, string fileFilter, Func<Task<NotebookRestResult>> tryAgainFunc)
        {
            DataSaveFailWindow window = null;
            var dialogThread = new Thread(delegate ()
            {
                window = new DataSaveFailWindow(objectDescription, destination, errorMessage, fileData, suggestedFilename, fileFilter, tryAgainFunc);
                window.ShowDialog();
            });

            dialogThread.SetApartmentState(ApartmentState.STA);
            dialogThread.IsBackground = true;
            dialogThread.Start();
            dialogThread.Join(); // wait for dialog to close

            return window.Result;
        }

        #region Focus Feature

        private void CreateFocusProperties()
        {
            // Focus is configured only when the parameters carry FocusBaseUrl and the request has
            // a URL; the destination URL takes precedence, as it does for the edit link.
            var focusBaseUrl = ActionParams.Parameters.GetValue<string>("FocusBaseUrl", null);
            var url = string.IsNullOrEmpty(this.RequestMessage.DestinationUrl) ? this.RequestMessage.SourceUrl
                : this.RequestMessage.DestinationUrl;
            if (!string.IsNullOrEmpty(focusBaseUrl) && !string.IsNullOrEmpty(url))
            {
                // A null result here makes TrySetSectionFocus and TryReleaseSectionFocus skip all
                // focus calls, even though a worker is still created.
                this.FocusBaseUri = FocusHelper.CreateFocusBaseUri(url, focusBaseUrl);
                this.FocusAccessToken = this.RequestMessage.DestinationAccessToken;
                this.FocusMessage = "This section is currently being edited via the Desktop Connector";
                this.FocusWorker = new SectionFocusWorker(this.FocusBaseUri, this.DesktopId, this.NotebookObject,
                    this.FocusMessage, this.FocusAccessToken, FOCUSKEEPALIVEINTERVALSECONDS);
            }
        }

        /// <summary>
        /// Sets the focus on the section being edited, unless it is already set
        /// </summary>
        private bool TrySetSectionFocus(out string errorMessage)
        {
            errorMessage = null;

            // Once focus is held, repeat calls do nothing, and nothing is attempted without a base
            // URI.
            if (!this.GotSectionFocus && (this.FocusBaseUri != null))
            {
                var success = (this.FocusWorker == null)
                    ? FocusHelper.SetSectionFocus(this.FocusBaseUri, this.DesktopId, this.NotebookObject,
                    this.FocusMessage, this.FocusAccessToken, true, out errorMessage) // keep alive is needed if FocusWorker is null
                    : this.FocusWorker.SetFocus(out errorMessage);
                if (success)
                {
                    this.GotSectionFocus = true;
                }
            }

            // Reports whether focus is held after the call, not whether this particular call set
            // it.
            return this.GotSectionFocus;
        }

        /// <summary>
        /// Important to do this after saving because it will turn on save/cancel buttons which should not be present while saving
        /// is still possible
        /// </summary>
        private bool TryReleaseSectionFocus(out string errorMessage)
        {
            errorMessage = null;
            // A failed release leaves GotSectionFocus true, so a later call, such as the one in
            // Run's finally block, tries again.
            if (this.GotSectionFocus && (this.FocusBaseUri != null))
            {
                var success = (this.FocusWorker == null)
                    ? FocusHelper.ReleaseSectionFocus(this.FocusBaseUri, this.NotebookObject, this.FocusAccessToken, out errorMessage)
                    : this.FocusWorker.ReleaseFocus(out errorMessage);

                if (success)
                {
                    this.GotSectionFocus = false;
                }
            }

            // True whenever focus is not held after the call, including when it was never set.
            return !this.GotSectionFocus;
        }
        #endregion Focus Feature

    }
}
