/*
 * Turns exceptions thrown by Web API actions into HTTP error responses. OnException hands the
 * exception and controller descriptor to CreateHttpResponseException. That method asks
 * GetHttpStatus for a status code and display flags, builds a reason phrase with
 * CreateMessageContent, and wraps the response in an HttpResponseException, whose Response
 * replaces the action's result. Because the method is public and static, other code can convert an
 * exception the same way outside the filter pipeline. An HttpResponseException passes through
 * unchanged, so a response already chosen by the action is kept.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using System.Net.Http;
using Obtavik.DesktopConnector.WebService.Util;

namespace Obtavik.DesktopConnector.WebService.Filters
{
    /// <summary>
    /// This Exception filter will pack and log all exceptions from the SDNProvider.
    /// </summary>
    public class ExceptionTranslationFilterAttribute : ExceptionFilterAttribute
    {
        public override void OnException(HttpActionExecutedContext actionExecutedContext)
        {
            // Only the Response of the built exception is used; the exception itself is not thrown
            // from here.
            actionExecutedContext.Response = CreateHttpResponseException(actionExecutedContext.ActionContext.ControllerContext.ControllerDescriptor, actionExecutedContext.Exception).Response;
        }

        /// <summary>
        /// controllerDescriptor supplies the name shown to clients for errors whose mapping turns
        /// on showContext.
        /// </summary>
        public static HttpResponseException CreateHttpResponseException(HttpControllerDescriptor controllerDescriptor, Exception exception)
        {
            if (exception is HttpResponseException responseexception)
            {
                // just get out of here if the exception has already been handled
                return responseexception;
            }

            string traceCategory;
            bool showContext;
            bool logStackTrace;
            bool showInnerException;
            NameValueCollection headerValues = new NameValueCollection();
            // The status and the two show flags decide the response; passing a null context is
            // fine because GetHttpStatus looks only at the exception type.
            HttpStatusCode status = GetHttpStatus(exception, null, headerValues, out showContext, out showInnerException, out logStackTrace, out traceCategory);

            // Worked example: for a controller named Messages, a NotImplementedException with
            // message "x" has showContext set and no inner message, so the reason phrase is
            // "Messages: x".
            string contextDescription = controllerDescriptor.ControllerName;
            // Line breaks in exception messages are turned into spaces because an HTTP reason
            // phrase may not contain CR or LF characters.
            HttpResponseMessage response = new HttpResponseMessage(status)
            {
                ReasonPhrase = CreateMessageContent(contextDescription, exception, showContext, showInnerException).Replace("\r", " ").Replace("\n", " ")
            };

            // add any custom information held in the exception
            foreach (string key in headerValues.AllKeys)
            {
                response.Headers.Add(key, headerValues.GetValues(key));
            }

            return new HttpResponseException(response);
        }

        /// <summary>
        /// Makes decisions about how the exception is to be processed
        /// </summary>
        private static HttpStatusCode GetHttpStatus(Exception ex, HttpActionExecutedContext context, NameValueCollection headerValues, out bool showContext, out bool showInnerException, out bool logStackTrace, out string traceCategory)
        {
            // Each case fixes the status code and whether the controller name and the first inner
            // exception's message reach the client; the remaining outputs are trace hints.
            HttpStatusCode status = 0;
            showContext = false;
            logStackTrace = false;
            showInnerException = false;

            // The match is on the exception's simple type name, not on its type hierarchy. A
            // subclass that is not listed falls to the default case, while a type with a listed
            // name from any namespace matches. Only the thrown exception's own type counts, not
            // its inner exception's. String literals name types for which this file has no using
            // directive.
            switch (ex.GetType().Name)
            {
                case nameof(NotImplementedException):
                    showContext = true;
                    status = HttpStatusCode.NotImplemented;
                    traceCategory = "ERROR";
                    break;

                case "PermissionDeniedException":
                case nameof(UnauthorizedAccessException):
                case "PdfAccessException":
                    status = HttpStatusCode.Forbidden;
                    traceCategory = "WARNING";
                    break;

                case nameof(KeyNotFoundException):
                case "DataNotFoundException":
                    status = HttpStatusCode.NotFound;
                    traceCategory = "INFO";
                    break;

                case nameof(ArgumentException):
                case nameof(ArgumentOutOfRangeException):
                case nameof(ArgumentNullException):
                case "InjectedScriptException":
                case "LookupValidationException":
                case "RequestContentFormatException":
                case nameof(FormatException):
                case "JsonReaderException":
                case "XmlException":
                   // Malformed or invalid request input maps to 400 with the inner exception's
                   // message appended, so clients see the parser's detail.
                   status = HttpStatusCode.BadRequest;
                   showInnerException = true;
                    traceCategory = "WARNING";
                    break;

                // Also a 400 with the inner message shown, but unlike the input errors above it is
                // marked for stack-trace logging.
                case nameof(InvalidOperationException):
                    status = HttpStatusCode.BadRequest;
                    showInnerException = true;
                    logStackTrace = true;
                    traceCategory = "WARNING";
                    break;

                case "JsonSerializationException":
                    status = HttpStatusCode.BadRequest;
                    showInnerException = true;
                    traceCategory = "ERROR";
                    break;

                case "RequestEntityTooLargeException":
                    status = HttpStatusCode.RequestEntityTooLarge;
                    traceCategory = "WARNING";
                    break;

                case "ETagException":
                    status = HttpStatusCode.PreconditionFailed;
                    traceCategory = "WARNING";
                    break;

                case "ForbiddenOperationException":
                    status = HttpStatusCode.Forbidden;
                    traceCategory = "WARNING";
                    break;

                case nameof(OperationCanceledException):
                    traceCategory = "VERBOSE";
                    break;

                // Unrecognised exceptions become 500 and expose both the controller name and the
                // inner message, for example "Messages: Outer text: Inner text".
                default:
                    status = HttpStatusCode.InternalServerError;
                    showContext = true;
                    showInnerException = true;
                    logStackTrace = true;
                    traceCategory = "ERROR";
                    break;
            }

            return status;
        }

        private static void TraceException(HttpActionExecutedContext context, Exception exception, bool logStackTrace, bool showInnerException, string category)
        {
            Exception underlyingException = exception ?? context.Exception;
            string message = null;

            if (logStackTrace)
            {
                message = underlyingException.ToString();
            }
            else
            {
                message = underlyingException.GetType().Name + " in " + GetContextDescription(context) + ": " + underlyingException.Message;

                if (showInnerException && underlyingException.InnerException != null)
                {
                    message += ": " + underlyingException.InnerException.Message;
                }
            }

            TraceFormat.TraceRequest(message, category, context.Request);
        }

        /// <summary>
        /// Makes decisions about what is shown to the user
        /// </summary>
        private static string CreateMessageContent(string contextDescription, Exception ex, bool showContext, bool showInnerException)
        {
            // Builds "<context>: <message>[: <inner message>]". The context part appears only when
            // showContext is set, and only one level of inner exception is added. With a null
            // exception, the result is just the context prefix or an empty string.
            string strMessage = string.Empty;

            if (showContext && contextDescription != null)
            {
                strMessage = (contextDescription ?? string.Empty) + ": ";
            }

            if (ex != null)
            {
                strMessage += ex.Message;

                if (showInnerException && ex.InnerException != null)
                {
                    strMessage += ": " + ex.InnerException.Message;
                }
            }

            return strMessage;
        }

        /// <summary>
        /// Builds a useful description of what the api method was doing when it received the unhandled exception
        /// </summary>
        private static string GetContextDescription(HttpActionExecutedContext context)
        {
            // Returns "Controller.Action", or an empty string if any link in the context chain is
            // missing and the access throws.
            try
            {
                return context.ActionContext.ControllerContext.ControllerDescriptor.ControllerName + "." + context.ActionContext.ActionDescriptor.ActionName;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds a useful description of the exception to give the end user some idea about where the error came from.
        /// </summary>
        private static string GetExceptionTrace(HttpActionExecutedContext context)
        {
            if (context == null || context.Exception == null)
            {
                return string.Empty;
            }

            Exception innerEx = context.Exception;
            string exceptionTrace = innerEx.Message;

            while (innerEx.InnerException != null)
            {
                innerEx = innerEx.InnerException;
                exceptionTrace += " -> " + innerEx.GetType().Name;
            }

            return exceptionTrace;
        }
    }
}
