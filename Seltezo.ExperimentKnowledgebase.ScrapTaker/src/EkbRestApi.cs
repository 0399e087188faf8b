/*
 * Sends and fetches XML resources over HTTP for one session, with a per-instance root URL, token
 * and auth type. Create checks the session key, and the constructor splits off an optional "Hub:"
 * or "PP:" prefix that decides which auth header is sent. Every call builds its request through
 * CreateApiWebRequest and gets its response through GetWebResponse, which turns a WebException
 * into a plain Exception carrying the server's first _failure text. Posts serialize a resource
 * into the request body; reads either deserialize with a cached list serializer or parse targets
 * into a field/row table.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    public class EkbRestApi
    {
        /// <summary>
        /// Root address of the service; a trailing slash is optional because CreateApiWebRequest
        /// adds one when needed.
        /// </summary>
        private string _rootUrl;
        /// <summary>
        /// Token with any auth prefix already removed; it is sent as the header value on every
        /// request.
        /// </summary>
        private string _plpSessionId;
        /// <summary>
        /// Chooses the header in CreateApiWebRequest: Hub sends a Bearer Authorization header, PP
        /// sends X-Pilot-Session.
        /// </summary>
        private enum AuthType
        {
            Hub,
            PP
        };
        private AuthType _authType;
        /// <summary>
        /// Static, so all instances share it, keyed by the (item type, list type) pair. The
        /// XmlSerializer constructor that takes extra types builds new serialization code on every
        /// call, so one instance is kept per pair.
        /// </summary>
        private static readonly Dictionary<System.Tuple<System.Type, System.Type>, XmlSerializer> _listSerializers =
            new Dictionary<System.Tuple<System.Type, System.Type>, XmlSerializer>();

        /// <summary>
        /// The lock covers both lookup and insert, so concurrent first calls for the same pair
        /// store only one serializer.
        /// </summary>
        private static XmlSerializer GetListSerializer<T, TList>()
        {
            var key = System.Tuple.Create(typeof(T), typeof(TList));
            lock (_listSerializers)
            {
                XmlSerializer serializer;
                if (!_listSerializers.TryGetValue(key, out serializer))
                {
                    // T is passed as an extra known type so elements of that type inside the list
                    // can be read.
                    serializer = new XmlSerializer(typeof(TList), new[] { typeof(T) });
                    _listSerializers[key] = serializer;
                }
                return serializer;
            }
        }

        /// <summary>
        /// Private, so it is only reached through Create, which has already rejected a null or
        /// empty key. The prefix match is case-sensitive. Examples: "Hub:abc" gives Hub and "abc";
        /// "PP:abc" gives PP and "abc"; "hub:abc" matches neither prefix and gives PP with token
        /// "hub:abc".
        /// </summary>
        private EkbRestApi(string rootUrl, string plpSessionKey)
        {
            _rootUrl = rootUrl;

            // See if the session key is of the form <authType>:<token>
            if (plpSessionKey.StartsWith("Hub:"))
            {
                _authType = AuthType.Hub;
                _plpSessionId = plpSessionKey.Substring(4);
            }
            else if (plpSessionKey.StartsWith("PP:"))
            {
                _authType = AuthType.PP;
                _plpSessionId = plpSessionKey.Substring(3);
            }
            else
            {
                // No authType -- assume PP
                _authType = AuthType.PP;
                _plpSessionId = plpSessionKey;
            }
        }

        /// <summary>
        /// The root URL is not checked here.
        /// </summary>
        public static EkbRestApi Create(string rootUrl, string plpSessionKey)
        {
            //Only check for the session key. If required, cutting resource will return appropriate error
            if (string.IsNullOrEmpty(plpSessionKey))
            {
                throw new System.Exception("Session token is required.");
            }
            return new EkbRestApi(rootUrl, plpSessionKey);
        }

        //
        // Post a collection of one or more cuttings to the server
        //
        public void PostCuttings(CuttingsResourceList cuttingsResourceList)
        {
            // The body must be fully written and its stream closed before GetWebResponse asks for
            // the response.
            HttpWebRequest request = CreateApiWebRequest("api/cuttings");
            request.Method = "POST";
            XmlSerializer xmls = new XmlSerializer(typeof(CuttingsResourceList));
            using (System.IO.Stream requestStream = request.GetRequestStream())
            {
                xmls.Serialize(requestStream, cuttingsResourceList);
            }
            using (HttpWebResponse response = GetWebResponse(request))
            {
                // A success status can still carry _failure elements. They are all gathered and
                // thrown together, one per line. A body that is not XML makes the parse throw
                // XmlException.
                IEnumerable<string> errors = GetResponseErrors(response);
                if (errors.Any())
                {
                    string message =
                        "Errors when creating cuttings:" + System.Environment.NewLine +
                        System.Environment.NewLine +
                        string.Join(
                            System.Environment.NewLine,
                            errors.ToArray());
                    throw new System.Exception(message);
                }
            }
        }

        public void PostCuttingsExternal(string targetType, string targetId, string targetName, ExternalCuttingsResourceList cuttingsResourceList)
        {
            // An ID takes precedence over a name. With targetId "7" and targetName "x", the query
            // is "?ExistingTargetId=7". With neither, no query is added.
            string parameters = string.Empty;
            if (!string.IsNullOrEmpty(targetId))
            {
                parameters = "?ExistingTargetId=" + System.Uri.EscapeDataString(targetId);
            }
            else if (!string.IsNullOrEmpty(targetName))
            {
                parameters = "?NewTargetName=" + System.Uri.EscapeDataString(targetName);
            }
            HttpWebRequest request = CreateApiWebRequest("api/cuttingtypes/" + targetType + "/cuttings" + parameters);
            request.Method = "POST";
            XmlSerializer xmls = new XmlSerializer(typeof(ExternalCuttingsResourceList));
            using (System.IO.Stream requestStream = request.GetRequestStream())
            {
                xmls.Serialize(requestStream, cuttingsResourceList);
            }
            // The response body is not read. Only failures that surface as exceptions from
            // GetWebResponse are reported.
            using (HttpWebResponse response = GetWebResponse(request))
            {
            }
        }

        //
        // Post a scrapbook page to the server and return the resource ID
        //
        public int AddPage(ScrapbookPageResource newPage)
        {
            HttpWebRequest request = CreateApiWebRequest("api/v1/scrapbookpages");
            request.Method = "POST";
            XmlSerializer xmls = new XmlSerializer(typeof(ScrapbookPageResource));
            using (System.IO.Stream requestStream = request.GetRequestStream())
            {
                xmls.Serialize(requestStream, newPage);
            }
            // Returns 0 when the response holds no id element.
            return GetIdFromResponse(request);
        }

        //
        // Gets the ID of the resource from the response to the given request
        //
        private int GetIdFromResponse(HttpWebRequest request)
        {
            // The lookup finds the first element named "id" at any depth, ignoring case and
            // namespace. For "<page><Id>42</Id></page>" it returns 42. A non-numeric value makes
            // int.Parse throw FormatException.
            int idValue = 0;
            using (HttpWebResponse response = GetWebResponse(request))
            {
                string idString = GetSingleValueFromResponse(response, "id");
                if (!string.IsNullOrEmpty(idString))
                {
                    idValue = int.Parse(idString);
                }
            }
            return idValue;
        }

        //
        // Gets the list of scrapbook pages for the logged in user
        //
        public List<ScrapbookPageResource> GetPages()
        {
            return GetList<ScrapbookPageResource, ScrapbookPageResourceList>("api/v1/scrapbookpages");
        }

        //
        // Create a web request to the specified endpoint, including the session header.
        //
        private HttpWebRequest CreateApiWebRequest(string endPoint)
        {
            // A root of "R" and a root of "R/" both give "R/api/cuttings" for endpoint
            // "api/cuttings". The endpoint may carry a query string.
            string requestUrl = _rootUrl;
            if (!_rootUrl.EndsWith("/"))
            {
                requestUrl += "/";
            }
            requestUrl += endPoint;
            // Construct the request
            var request = (System.Net.HttpWebRequest)WebRequest.Create(requestUrl);
            request.ContentType = "text/xml";
            request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            if (_authType == AuthType.Hub)
            {
                request.Headers.Add("Authorization", "Bearer " + _plpSessionId);
            }
            else
            {
                request.Headers.Add("X-Pilot-Session", _plpSessionId);
            }
            // The connection is not held open for reuse after the response.
            request.KeepAlive = false;

            return request;
        }

        public TList GetList<T, TList>(string url) where TList : new()
        {
            HttpWebRequest request = CreateApiWebRequest(url);
            request.Method = "GET";
            // Uses the shared cached serializer. The response's root element must match TList, or
            // Deserialize throws.
            XmlSerializer xmls = GetListSerializer<T, TList>();
            using (HttpWebResponse response = GetWebResponse(request))
            using (var responseStream = new StreamReader(response.GetResponseStream()))
            {
                var result = (TList)xmls.Deserialize(responseStream);
                return result;
            }
        }

        public ExternalCuttingTypesResourceList GetExternalCuttingTypes()
        {
            return GetList<ExternalCuttingTypeResource, ExternalCuttingTypesResourceList>("api/cuttingtypes");
        }

        public TargetsList GetExternalTargets(string targetType, string referrerURL)
        {
            string url = "api/cuttingtypes/" + targetType + "/targets";
            if (!string.IsNullOrEmpty(referrerURL))
            {
                url += "?ReferrerURL=" + System.Uri.EscapeDataString(referrerURL);
            }
            HttpWebRequest request = CreateApiWebRequest(url);
            request.Method = "GET";
            List<string> fields = new List<string>();
            List<TargetsList.Row> targetsList = new List<TargetsList.Row>();
            using (HttpWebResponse response = GetWebResponse(request))
            using (var responseStream = new StreamReader(response.GetResponseStream()))
            {
                XDocument desc = XDocument.Load(responseStream);
                // Each child of the root becomes one row, whatever its name. An empty root gives
                // empty Fields and Rows.
                var targets = desc.Root.Elements(); // each child of root is a Target (or a Response)
                // Tracks which keys already have a column, so columns appear in order of first
                // appearance across all targets. If target one has Id and Name and target two has
                // Id and Url, Fields is [Id, Name, Url].
                Dictionary<string, int> fields_already_found = new Dictionary<string, int>();
                foreach (XElement target in targets)
                {
                    var properties = target.Elements();
                    var row = new TargetsList.Row();
                    foreach (XElement property in properties)
                    {
                        string fieldName = property.Name.LocalName;
                        // Property names that map to the same key share one column, and the first
                        // spelling seen is the one listed. A repeated property in one target
                        // overwrites the earlier value in that row.
                        string fieldKey = TargetsList.GetKeyFromName(fieldName);
                        if (!fields_already_found.ContainsKey(fieldKey))
                        {
                            fields_already_found[fieldKey] = 1;
                            fields.Add(fieldName);
                        }
                        row[fieldKey] = property.Value;
                    }
                    // A single target whose ID reads back null or empty fails the whole call, and
                    // no partial list is returned.
                    if (string.IsNullOrEmpty(row.GetValue(TargetsList.IdKey)))
                    {
                        throw new System.Exception("Targets require an ID property.");
                    }
                    targetsList.Add(row);
                }
            }
            return new TargetsList { Fields = fields, Rows = targetsList };
        }

        private HttpWebResponse GetWebResponse(HttpWebRequest request)
        {
            HttpWebResponse response = null;
            try
            {
                response = request.GetResponse() as HttpWebResponse;
            }
            catch (WebException exception)
            {
                // A WebException covers both non-success status codes and transport failures. In
                // both cases it is rethrown as a plain Exception, so callers see a single
                // exception type.
                string errorMessage = exception.Message ?? string.Empty;
                if (exception.Response != null)
                {
                    string secondaryError = null;
                    try
                    {
                        // Only the first _failure element is added. If the message is M and the
                        // body holds failure F, the result is "M", a newline, then "F".
                        secondaryError = GetResponseErrors(exception.Response).FirstOrDefault();
                    }
                    catch (System.Xml.XmlException)
                    {
                        // Error body is not XML; keep the original message
                    }
                    if (!string.IsNullOrEmpty(secondaryError))
                    {
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            errorMessage += System.Environment.NewLine;
                        }
                        errorMessage += secondaryError;
                    }
                }
                // Keeps the thrown message from being empty when neither the exception nor the
                // body supplied any text.
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = "Unknown error";
                }
                throw new System.Exception(errorMessage);
            }
            return response;
        }

        private string GetSingleValueFromResponse(WebResponse response, string localName)
        {
            return GetValuesFromResponse(response, localName).FirstOrDefault();
        }

        private IEnumerable<string> GetValuesFromResponse(WebResponse response, string localName)
        {
            // This consumes the response stream, so a given response can only be queried once.
            using (var responseStream = new StreamReader(response.GetResponseStream()))
            {
                XDocument desc = XDocument.Load(responseStream);
                // The document is fully loaded before the reader is disposed, so this deferred
                // query can still be enumerated, even more than once, as PostCuttings does.
                // Matching ignores case and namespace, takes every depth, and keeps document
                // order.
                return from e in desc.Descendants()
                       where string.Equals(e.Name.LocalName, localName, System.StringComparison.InvariantCultureIgnoreCase)
                       select e.Value;
            }
        }

        /// <summary>
        /// The server reports problems in elements with the local name "_failure".
        /// </summary>
        private IEnumerable<string> GetResponseErrors(WebResponse response)
        {
            return GetValuesFromResponse(response, "_failure");
        }
    }
}
