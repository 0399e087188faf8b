/*
 * Defines the abstract base for notebook items read from a REST backend, plus the link type used
 * to fetch them. HATEOASLink turns a stored href, method and URL parameters into a Request, either
 * synchronously or asynchronously, with JSON as the accepted response type. CreateInstanceAsync
 * picks the concrete type from the JSON: it tries NotebookData first, then NotebookSection, and
 * copies the access token onto the result. GetNotebookObjectAsync chains these steps from a bare
 * URL and reports every outcome in a NotebookRestResult instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using System.Reflection;
using Obtavik.DesktopConnector.Common.Communication;
using Newtonsoft.Json;
using static Obtavik.DesktopConnector.Common.Communication.RestClient;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;

namespace LordaTix.Notebook.Models
{
    public abstract class NotebookObject
    {
        public int id { get; set; }
        /// <summary>
        /// Free-form values read through GetProperty; this may be null, and GetProperty then
        /// returns the default.
        /// </summary>
        public Dictionary<string, object> Properties { get; set; }
        /// <summary>
        /// Named links keyed by link name; GetLink treats a null dictionary the same as a missing
        /// name.
        /// </summary>
        public Dictionary<string, HATEOASLink> _links { get; set; }
        /// <summary>
        /// Filled by CreateInstanceAsync with the token used to fetch the object.
        /// </summary>
        public string AccessToken { get; set; }

        public abstract int GetSectionId();
        public abstract int GetDocumentId();
        public abstract Task<NotebookRestResult> SaveAsync(string accessToken);

        public class HATEOASLink
        {
            /// <summary>
            /// The URL to the REST resource
            /// </summary>
            public string href { get; set; }

            /// <summary>
            /// A title (name) for the REST resource.
            /// </summary>
            public string title { get; set; }

            /// <summary>
            /// The HTTP method defining the te use of the resource, e.g. GET, POST, PUT
            /// </summary>
            public string method { get; set; }

            /// <summary>
            /// Optional additional parameters to be provided via the constructed URL.
            /// </summary>
            public NameValueCollection urlparams { get; set; }

            /// <summary>
            /// Adds a single name-value tuple to the collection with url paramters.
            /// </summary>
            /// <param name="name">Name of the parameter</param>
            /// <param name="value">Value of the parameter</param>
            public void AddUrlParameter(string name, string value)
            {
                // Created on first use, so a link with no parameters keeps a null collection.
                if (urlparams == null)
                {
                    urlparams = new NameValueCollection();
                }
                // NameValueCollection.Add keeps earlier values, so adding the same name twice
                // stores both values under that name.
                urlparams.Add(name, value);
            }

            /// <summary>
            /// Executes the HTTP method as defined in the JSON document with resource links.
            /// </summary>
            /// <param name="accessToken">Access token for the request.</param>
            /// <returns></returns>
            public RestResult<string> Execute(string accessToken)
            {
                // No body and no content type; throwRestErrors stays false, so the caller must
                // check Success.
                return Execute(accessToken, null, null);
            }

            public RestResult<string> Execute(string accessToken, string content, string contentType, bool throwRestErrors=false)
            {
                string errMsg = null;
                Uri url;
                // Only absolute URLs pass; a relative href such as "/api/x" or a null href fails
                // and throws here. ExecuteAsync returns this case as a failed result instead.
                if (!Uri.TryCreate(href, UriKind.Absolute, out url))
                {
                    errMsg = "HATEOASLink.Execute (" + title + "): Invalid url: " + (href ?? "(null)");
                    throw new ArgumentException(errMsg);
                }
                Request restRequest = new Request();
                restRequest.RequestUri = url;
                restRequest.MethodName = method;
                restRequest.UrlParams = urlparams;
                restRequest.Content = content;
                restRequest.ContentType = contentType;
                restRequest.Authorization = accessToken;
                restRequest.Accept = "application/json";

                var res = restRequest.Execute();
                // Only on request; otherwise a failed result, with its exception, is returned to
                // the caller.
                if (throwRestErrors && !res.Success)
                {
                    throw new ApplicationException(res.ToLogMessage(), res.Exception);
                }

                return res;
            }


            public async Task<RestResult<string>>ExecuteAsync(string accessToken)
            {
                var rr = await ExecuteAsync(accessToken, null, null);
                return rr;
            }

            public async Task<RestResult<string>> ExecuteAsync(string accessToken, string content, string contentType)
            {
                string errMsg = null;
                Uri url;
                // An invalid URL comes back as a failed RestResult carrying the ArgumentException,
                // so awaiting callers need no try block for this case.
                if (!Uri.TryCreate(href, UriKind.Absolute, out url))
                {
                    errMsg = "HATEOASLink.Execute (" + title + "): Invalid url: " + (href ?? "(null)");
                    return new RestResult<string>(new ArgumentException(errMsg));
                }
                var restRequest = new Request()
                {
                    RequestUri = url,
                    MethodName = method,
                    UrlParams = urlparams,
                    Content = content,
                    ContentType = contentType,
                    Authorization = accessToken,
                    Accept = "application/json",
                };
                var result = await restRequest.ExecuteAsync();
                return result;
            }

            /// <summary>
            /// Always uses the body-less overload, so the link's method is sent with no content.
            /// </summary>
            public async Task<T>GetDataAsync<T>(string accessToken, bool getChildObjects, bool throwRestErrors = true)
            {
                var res = await ExecuteAsync(accessToken);

                // Errors are thrown by default; with throwRestErrors false, a failed response
                // still goes on to deserialization below.
                if (throwRestErrors && !res.Success)
                {
                    Trace.WriteLine("HATEOASLink.Execute: " + res.ToLogMessage(), "ERROR");
                    throw new ApplicationException(res.ToErrorMessage());
                }

                // Any T that is NotebookObject or a subclass goes through the polymorphic factory.
                // The double cast through object is needed because T is generic. If T is
                // NotebookSection but the JSON yields NotebookData, the cast throws
                // InvalidCastException.
                if (typeof(NotebookObject).IsAssignableFrom(typeof(T)))
                {
                    var nbObj = await NotebookObject.CreateInstanceAsync(res.Data, accessToken, getChildObjects);
                    return (T)(object)nbObj;
                }
                else
                {
                    // Non-notebook types are deserialized by the RestResult itself.
                    return res.GetData<T>();
                }
            }
        }

        public async static Task<NotebookObject>CreateInstanceAsync(string serializedObject, string accessToken, bool getChildObjects)
        {
            // Null and empty strings are rejected before parsing.
            if (string.IsNullOrEmpty(serializedObject))
            {
                throw new ArgumentNullException("No serialized object provided");
            }
            // The type is chosen by which id is positive, with NotebookData checked first. For
            // example, JSON with datatypeid 3 becomes NotebookData. JSON with datatypeid 0 or
            // absent but sectiontypeid 2 becomes NotebookSection. Each attempt parses the whole
            // string again.
            var nbData = JsonConvert.DeserializeObject<NotebookData>(serializedObject);
            if (nbData != null && nbData.datatypeid > 0)
            {
                nbData.AccessToken = accessToken;
                return nbData;
            }
            var nbSection = JsonConvert.DeserializeObject<NotebookSection>(serializedObject);
            if (nbSection != null && nbSection.sectiontypeid > 0)
            {
                // The token is set before fetching child data, since GetSectionDataAsync takes no
                // token argument.
                nbSection.AccessToken = accessToken;
                if (getChildObjects)
                {
                    var rr = await nbSection.GetSectionDataAsync();
                    nbSection.sectiondata = rr;
                }
                return nbSection;
            }
            // Reached when neither id is positive, for example in an empty object "{}".
            throw new ArgumentException("Invalid content in serialized Notebook object");
        }

        /// <summary>
        /// Returns defaultValue when Properties is null, the key is missing, or conversion fails.
        /// For example, a JSON integer deserialized as long 5 and requested as int is not an int,
        /// so Convert.ChangeType yields 5. A stored "abc" requested as int throws FormatException,
        /// which is swallowed, and the default is returned.
        /// </summary>
        public T GetProperty<T>(string propertyName, T defaultValue)
        {
            var value = defaultValue;
            if (Properties == null)
            {
                return defaultValue;
            }
            object objValue = null;
            if (Properties.TryGetValue(propertyName, out objValue))
            {
                // An exact type match is cast directly, skipping conversion.
                if (objValue is T)
                {
                    value = (T)objValue;
                }
                else
                {
                    // The catch is deliberately empty: any failed conversion leaves value at
                    // defaultValue.
                    try
                    {
                        value = (T)Convert.ChangeType(objValue, typeof(T));
                    }
                    catch(Exception)
                    {
                    }
                }
            }
            return value;
        }

        protected HATEOASLink GetLink(string name)
        {
            HATEOASLink hl;
            if (_links == null || !_links.TryGetValue(name, out hl))
            {
                return null;
            }
            return hl;
        }

        /// <summary>
        /// Overwrites any existing link of the same name. The link title is the name, and no URL
        /// parameters are set.
        /// </summary>
        public void SetLink(string name, string href, string method)
        {
            if (_links == null)
            {
                _links = new Dictionary<string, HATEOASLink>();
            }
            _links[name] = new HATEOASLink
            {
                href=href,
                method=method,
                title=name
            };
        }

        public string GetJson()
        {
            var jsonSettings = CreateDefaultSerializerSettings();
            // Serializes the runtime type of this instance with the shared default settings.
            return JsonConvert.SerializeObject(this, jsonSettings);
        }

        public static JsonSerializerSettings CreateDefaultSerializerSettings()
        {
            // No type names are written to the JSON, unknown members are ignored on reading, and
            // dates are written in UTC ISO 8601 format.
            return new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,
                TypeNameHandling = TypeNameHandling.None,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
            };
        }

        /// <summary>
        /// Does not throw; every failure is reported through Success and ErrorMessage in the
        /// returned NotebookRestResult.
        /// </summary>
        public async static Task<NotebookRestResult> GetNotebookObjectAsync(string sourceUrl, string sourceMethod, string accessToken, bool getChildObjects)
        {
            NotebookRestResult res;

            // Without a URL, no request is attempted.
            if (string.IsNullOrEmpty(sourceUrl))
            {
                res = new NotebookRestResult
                {
                    Method = sourceMethod,
                    Success = false,
                    ErrorMessage = "Could not get input data from the application backend: No SourceUrl specified by request message"
                };
                return res;
            }

            HATEOASLink hl = new HATEOASLink
            {
                href = sourceUrl,
                method = string.IsNullOrEmpty(sourceMethod) ? "GET" : sourceMethod,
                title = "self"
            };

            bool success = false;
            NotebookObject nbo = null;
            string errorMessage = null;

            try {
                // Invalid URLs come back as failed results and land in the else branch. The outer
                // catch handles exceptions thrown while sending.
                RestResult<string> result = await hl.ExecuteAsync(accessToken);

                if (result.Success)
                {
                    try
                    {
                        // Child objects are always loaded here, so a section arrives with its
                        // section data.
                        nbo = await NotebookObject.CreateInstanceAsync(result.Data, accessToken, true);
                        success = true;
                        Trace.WriteLine("GetNotebookObjectAsync: Got input Notebook " + nbo.GetType().Name + " from " + sourceUrl, "VERBOSE");
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        nbo = null;
                        // Factory errors, such as unrecognized content, keep only the exception
                        // message and are not traced.
                        errorMessage = ex.Message;
                    }
                }
                else {
                    success = false;
                    nbo = null;
                    errorMessage = result.ToErrorMessage();
                    Trace.WriteLine("GetNotebookObjectAsync: " + result.ToLogMessage(), "ERROR");
                }
            }
            catch (Exception ex)
            {
                success = false;
                nbo = null;
                // This prefix separates transport failures from backend error responses, whose
                // message comes from ToErrorMessage.
                errorMessage = "Failed to get input data from the application backend: " + ex.Message;
                Trace.WriteLine("GetNotebookObjectAsync: " + errorMessage, "ERROR");
            }
            res = new NotebookRestResult
            {
                Method = sourceMethod,
                Success = success,
                NotebookObject = nbo,
                ErrorMessage = errorMessage
            };
            return res;
        }

    }

}
