/*
 * Marks a notebook section as being edited, and clears that mark, through a REST focus service.
 * CreateFocusBaseUri resolves the service address against a notebook URL. SetSectionFocus POSTs to
 * that base with client, section and optional document ids as URL parameters. ReleaseSectionFocus
 * sends DELETE to the base with the section id appended. Both report success as a bool with an
 * error message out, trace the outcome, and treat a missing base URI or object as nothing to do
 * and report success.
 */
using static Obtavik.DesktopConnector.Common.Communication.RestClient;
using Obtavik.DesktopConnector.Common.Communication;
using Obtavik.DesktopConnector.Common.Configuration;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.Common.Pipes;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using LordaTix.UserControls;
using LordaTix.Notebook.Models;

namespace LordaTix.Common
{
    public static class FocusHelper
    {
        /// <summary>
        /// Caller is responsible for determining if url is valid
        /// </summary>
        public static Uri CreateFocusBaseUri(string anyNotebookUrl, string absoluteOrRelativeFocusBaseUrl)
        {
            // A relative focus URL such as "focus", resolved against a notebook URL whose path
            // ends in "/items/5", gives a base ending in "/items/focus/". An absolute focus URL
            // replaces the notebook URL entirely.
            if (!string.IsNullOrEmpty(absoluteOrRelativeFocusBaseUrl))
            {
                try
                {
                    // ReleaseSectionFocus appends the section id as a relative reference: with a
                    // base ending in "/focus/" and id 12 the result ends in "/focus/12", but a
                    // base ending in "/focus" would resolve to "/12".
                    if (!absoluteOrRelativeFocusBaseUrl.EndsWith("/")) { absoluteOrRelativeFocusBaseUrl += "/"; } // or Uri will ignore last relative path
                    var srcUri = new Uri(anyNotebookUrl, UriKind.Absolute);
                    return new Uri(srcUri, absoluteOrRelativeFocusBaseUrl);
                }
                catch (Exception) { }
            }

            return null;
        }

        public static bool SetSectionFocus(Uri focusBaseUri, Guid desktopId, NotebookObject notebookObject, string message, 
            string accessToken, bool keepAlive, out string errorMessage)
        {
            errorMessage = null;
            // With no base URI or no object there is nothing to call, and the method reports
            // success with a null error message.
            if ((focusBaseUri == null) || (notebookObject == null)) { return true; }

            bool returnValue;
            RestResult<string> result = null;
            try
            {
                var request = new Request
                {
                    RequestUri = focusBaseUri,
                    MethodName = "POST",
                    Authorization = accessToken,
                    Accept = "application/json"
                };

                request.AddUrlParameter("clientid", desktopId.ToString());
                request.AddUrlParameter("sectionid", notebookObject.GetSectionId().ToString());

                // The document id is sent only when it is positive; 0 or a negative id omits the
                // parameter.
                if (notebookObject.GetDocumentId() > 0)
                {
                    request.AddUrlParameter("documentid", notebookObject.GetDocumentId().ToString());
                }

                if (!string.IsNullOrEmpty(message))
                {
                    request.AddUrlParameter("message", message);
                }

                // Every request sends ignoreNotificationConnection=1, and keepAlive is sent as "1"
                // or "0".
                request.AddUrlParameter("ignoreNotificationConnection", 1.ToString());
                request.AddUrlParameter("keepAlive", (keepAlive ? "1" : "0"));

                // A completed request with a failing status is handled in the else branch; a
                // thrown exception is caught below, and only its Message is traced.
                result = request.Execute();
                returnValue = result.Success;
                if (returnValue) {
                    Trace.WriteLine($"Successfully set focus on Notebook Section {notebookObject.GetSectionId()}", "VERBOSE"); 
                }
                else
                {
                    // The message returned to the caller carries only the status code; the
                    // response body is appended only to the traced text.
                    errorMessage = $"Failed to set focus on Notebook Section {notebookObject.GetSectionId()}: {result.StatusCode}";
                    var message2 = string.IsNullOrEmpty(result.Data) ? errorMessage : errorMessage + "\r\n" + result.Data;
                    Trace.WriteLine(message2, "ERROR");
                }
            }
            catch (Exception ex) {
                returnValue = false;
                errorMessage = $"Failed to set focus on Notebook Section {notebookObject.GetSectionId()}";
                Trace.WriteLine(errorMessage + "\r\n" + ex.Message, "ERROR");
            }

            return returnValue;
        }
        
        public static bool ReleaseSectionFocus(Uri focusBaseUri, NotebookObject notebookObject, string accessToken, out string errorMessage)
        {
            errorMessage = null;
            if ((focusBaseUri == null) || (notebookObject == null)) { return true; }

            bool returnValue;
            RestResult<string> result = null;
            // Built outside the try, so an exception while combining this URI reaches the caller
            // instead of producing false.
            var focusUri = new Uri(focusBaseUri, notebookObject.GetSectionId().ToString());
            try
            {
                var request = new Request
                {
                    RequestUri = focusUri,
                    MethodName = "DELETE",
                    Authorization = accessToken,
                    Accept = "application/json",
                };

                result = request.Execute();
                returnValue = result.Success;
                if (returnValue) {
                    Trace.WriteLine($"Successfully released focus on Notebook Section {notebookObject.GetSectionId()}", "VERBOSE"); 
                }
                else
                {
                    // Same reporting as SetSectionFocus: status code for the caller, response body
                    // only in the trace.
                    errorMessage = $"Failed to release focus on Notebook Section {notebookObject.GetSectionId()}: {result.StatusCode}";
                    var message = string.IsNullOrEmpty(result.Data) ? errorMessage : errorMessage + "\r\n" + result.Data;
                    Trace.WriteLine(message, "ERROR");
                }
            }
            catch (Exception ex) {
                returnValue = false;
                errorMessage = $"Failed to release focus on Notebook Section {notebookObject.GetSectionId()}";
                Trace.WriteLine(errorMessage + "\r\n" + ex.Message, "ERROR");
            }

            return returnValue;
        }
    }
}
