// Stand-in for the notebook's REST server (the electronic notebook web application, which is not here), so that
// LordaTix's edit-notebook-object command can fetch, lock and save notebook objects. It keeps JSON documents in
// memory by their path: GET answers the document (404 when there is none), PUT stores the body as it comes, but
// keeps the stored object's "_links" where there are some; a PUT with overwriteSectionData=true also stores
// the section's "sectiondata" at the href of its "sectiondata" link.
// Below <base>focus/ it keeps section locks: POST ?sectionid=…&… locks the section, DELETE focus/<sectionid>
// unlocks it, GET focus/ lists the locked section ids. It checks no access token.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NotebookServerStandIn
{
    public sealed class NotebookServer : StandIns.LoopbackServer
    {
        private readonly ConcurrentDictionary<string, string> _documents = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, string> _locks = new ConcurrentDictionary<string, string>();

        public NotebookServer(string baseUri)
            : base(baseUri)
        {
        }

        private Uri FocusUri
        {
            get { return new Uri(BaseUri, "focus/"); }
        }

        protected override void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            var status = HttpStatusCode.OK;
            string answer;
            if (path.StartsWith(FocusUri.AbsolutePath, StringComparison.Ordinal))
            {
                answer = AnswerFocus(request.HttpMethod, path.Substring(FocusUri.AbsolutePath.Length), request.QueryString["sectionid"], ref status);
            }
            else if (request.HttpMethod == "GET")
            {
                if (!_documents.TryGetValue(path, out answer))
                {
                    status = HttpStatusCode.NotFound;
                    answer = "{\"message\":\"No notebook object at " + path + "\"}";
                }
            }
            else if (request.HttpMethod == "PUT")
            {
                // as a notebook server does, an object keeps the links that were handed out with it
                string stored;
                var document = JToken.Parse(body) as JObject;
                var links = document != null && _documents.TryGetValue(path, out stored) ? JToken.Parse(stored)["_links"] : null;
                if (links != null)
                {
                    document["_links"] = links;
                    body = document.ToString(Formatting.None);
                }
                _documents[path] = answer = body;
                if (request.QueryString["overwriteSectionData"] == "true")
                {
                    var dataLink = (string)document.SelectToken("_links.sectiondata.href");
                    if (dataLink != null && document["sectiondata"] != null)
                    {
                        _documents[new Uri(request.Url, dataLink).AbsolutePath] = document["sectiondata"].ToString(Formatting.None);
                    }
                }
            }
            else
            {
                status = HttpStatusCode.MethodNotAllowed;
                answer = "{}";
            }

            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string AnswerFocus(string method, string sectionPath, string sectionId, ref HttpStatusCode status)
        {
            string ignored;
            switch (method)
            {
                case "POST":
                    if (string.IsNullOrEmpty(sectionId))
                    {
                        status = HttpStatusCode.BadRequest;
                        return "{\"message\":\"sectionid is missing\"}";
                    }
                    _locks[sectionId] = sectionId;
                    return "{}";
                case "DELETE":
                    status = _locks.TryRemove(sectionPath.Trim('/'), out ignored) ? HttpStatusCode.OK : HttpStatusCode.NotFound;
                    return "{}";
                case "GET":
                    return JsonConvert.SerializeObject(_locks.Keys.OrderBy(x => x));
                default:
                    status = HttpStatusCode.MethodNotAllowed;
                    return "{}";
            }
        }
    }
}
