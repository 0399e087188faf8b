// Stand-in for the knowledge base's REST API (the knowledge-base web application, which is not here), with the
// endpoints that the cutting tool (011) calls, in XML, kept in memory:
//   GET  api/v1/scrapbookpages                      the cuttings pages
//   POST api/v1/scrapbookpages                      a new page; answers it with its new id
//   DELETE api/v1/scrapbookpages/{id}               removes a page
//   POST api/cuttings                               cuttings for a page (0: loose cuttings); a page that is not there is refused
//   GET  api/cuttingtypes                           the external cutting types it was started with
//   GET  api/cuttingtypes/{type}/targets            that type's targets (id, name)
//   POST api/cuttingtypes/{type}/cuttings?ExistingTargetId=…|NewTargetName=…   cuttings for an external target
// Every request must carry a session, as "Authorization: Bearer <token>" or "X-Pilot-Session: <token>"; a refusal
// answers an XML body with a _failure element.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace KnowledgebaseServerStandIn
{
    public sealed class KnowledgebaseServer : StandIns.LoopbackServer
    {
        public static readonly XNamespace CuttingNamespace = "http://www.seltezo.com/experimentknowledgebase/api/1.0";
        public static readonly XNamespace PageNamespace = "http://www.vendor.example/experimentknowledgebase/api/1.0";

        private readonly object _lock = new object();
        private readonly Dictionary<int, string> _pages = new Dictionary<int, string>();
        private readonly Dictionary<string, Dictionary<int, string>> _targets = new Dictionary<string, Dictionary<int, string>>();
        private readonly List<Cutting> _cuttings = new List<Cutting>();
        private int _nextId = 1;

        public KnowledgebaseServer(string baseUri, params string[] cuttingTypes)
            : base(baseUri)
        {
            foreach (var type in cuttingTypes)
            {
                _targets[type] = new Dictionary<int, string>();
            }
        }

        /// <summary>
        /// One stored cutting: its page (null for an external target), or its external type and target
        /// </summary>
        public sealed class Cutting
        {
            public int? PageId { get; set; }
            public string TargetType { get; set; }
            public int? TargetId { get; set; }
            public string User { get; set; }
            public string Url { get; set; }
            public string Comment { get; set; }
            public byte[] Image { get; set; }
            /// <summary>
            /// The session header it came with, as "Authorization: Bearer …" or "X-Pilot-Session: …"
            /// </summary>
            public string Session { get; set; }
        }

        /// <summary>
        /// The cuttings stored so far
        /// </summary>
        public Cutting[] Cuttings
        {
            get { lock (_lock) { return _cuttings.ToArray(); } }
        }

        /// <summary>
        /// The pages' titles by id
        /// </summary>
        public IDictionary<int, string> Pages
        {
            get { lock (_lock) { return new Dictionary<int, string>(_pages); } }
        }

        protected override void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.Substring(BaseUri.AbsolutePath.Length).Trim('/').Split('/');
            var status = HttpStatusCode.OK;
            XElement answer;
            try
            {
                var session = GetSession(request);
                if (session == null)
                {
                    throw new RefusedException(HttpStatusCode.Unauthorized, "Session token is missing");
                }
                XDocument body = null;
                if (request.HasEntityBody)
                {
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        body = XDocument.Load(reader);
                    }
                }
                lock (_lock)
                {
                    answer = Route(request.HttpMethod, path, request.QueryString, body, session);
                }
            }
            catch (RefusedException refused)
            {
                status = refused.Status;
                answer = new XElement("response", new XElement("_failure", refused.Message));
            }
            catch (Exception exception)
            {
                status = HttpStatusCode.BadRequest;
                answer = new XElement("response", new XElement("_failure", exception.Message));
            }

            var bytes = Encoding.UTF8.GetBytes(answer.ToString(SaveOptions.DisableFormatting));
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "text/xml";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string GetSession(HttpListenerRequest request)
        {
            var authorization = request.Headers["Authorization"];
            if (authorization != null && authorization.StartsWith("Bearer ", StringComparison.Ordinal) && authorization.Length > 7)
            {
                return "Authorization: " + authorization;
            }
            var pilotSession = request.Headers["X-Pilot-Session"];
            return string.IsNullOrEmpty(pilotSession) ? null : "X-Pilot-Session: " + pilotSession;
        }

        private XElement Route(string method, string[] path, System.Collections.Specialized.NameValueCollection query, XDocument body, string session)
        {
            var route = method + " " + string.Join("/", path.Take(2));
            if (route == "GET api/v1" && path.Length == 3 && path[2] == "scrapbookpages")
            {
                return new XElement(PageNamespace + "ScrapbookPages", _pages.Select(x => Page("scrapbook_page", x.Key, x.Value)));
            }
            if (route == "POST api/v1" && path.Length == 3 && path[2] == "scrapbookpages")
            {
                var id = _nextId++;
                _pages[id] = (string)body.Root.Element(PageNamespace + "title");
                return Page("ScrapbookPage", id, _pages[id]);
            }
            if (route == "DELETE api/v1" && path.Length == 4 && path[2] == "scrapbookpages")
            {
                if (!_pages.Remove(int.Parse(path[3])))
                {
                    throw new RefusedException(HttpStatusCode.NotFound, "No cuttings page " + path[3]);
                }
                return new XElement("response");
            }
            if (route == "POST api/cuttings" && path.Length == 2)
            {
                var cuttings = ReadCuttings(body, session).ToList();
                foreach (var cutting in cuttings)
                {
                    cutting.PageId = (int?)cutting.PageId ?? 0;
                    if (cutting.PageId != 0 && !_pages.ContainsKey(cutting.PageId.Value))
                    {
                        throw new RefusedException(HttpStatusCode.NotFound, "No cuttings page " + cutting.PageId);
                    }
                }
                _cuttings.AddRange(cuttings);
                return new XElement("response");
            }
            if (route == "GET api/cuttingtypes" && path.Length == 2)
            {
                return new XElement(CuttingNamespace + "cutting_types", _targets.Keys.Select(x => new XElement(CuttingNamespace + "cutting_type", new XElement(CuttingNamespace + "name", x))));
            }
            if (route == "GET api/cuttingtypes" && path.Length == 4 && path[3] == "targets")
            {
                return new XElement("targets", Targets(path[2]).Select(x => new XElement("target", new XElement("id", x.Key), new XElement("name", x.Value))));
            }
            if (route == "POST api/cuttingtypes" && path.Length == 4 && path[3] == "cuttings")
            {
                var targets = Targets(path[2]);
                int targetId;
                if (!string.IsNullOrEmpty(query["NewTargetName"]))
                {
                    targetId = _nextId++;
                    targets[targetId] = query["NewTargetName"];
                }
                else if (!int.TryParse(query["ExistingTargetId"], out targetId) || !targets.ContainsKey(targetId))
                {
                    throw new RefusedException(HttpStatusCode.NotFound, "No " + path[2] + " target " + query["ExistingTargetId"]);
                }
                foreach (var cutting in ReadCuttings(body, session))
                {
                    cutting.PageId = null;
                    cutting.TargetType = path[2];
                    cutting.TargetId = targetId;
                    _cuttings.Add(cutting);
                }
                return new XElement("response");
            }
            throw new RefusedException(HttpStatusCode.NotFound, "No resource " + method + " " + string.Join("/", path));
        }

        private Dictionary<int, string> Targets(string type)
        {
            Dictionary<int, string> targets;
            if (!_targets.TryGetValue(Uri.UnescapeDataString(type), out targets))
            {
                throw new RefusedException(HttpStatusCode.NotFound, "No cutting type " + Uri.UnescapeDataString(type));
            }
            return targets;
        }

        private static XElement Page(string name, int id, string title)
        {
            return new XElement(PageNamespace + name,
                new XElement(PageNamespace + "id", id),
                new XElement(PageNamespace + "title", title),
                new XElement(PageNamespace + "author_user_id", 1),
                new XElement(PageNamespace + "is_published", false));
        }

        private static IEnumerable<Cutting> ReadCuttings(XDocument body, string session)
        {
            return body.Root.Elements(CuttingNamespace + "cutting").Select(x => new Cutting
            {
                PageId = string.IsNullOrEmpty((string)x.Element(CuttingNamespace + "cuttings_page_id")) ? (int?)null : (int)x.Element(CuttingNamespace + "cuttings_page_id"),
                User = (string)x.Element(CuttingNamespace + "user"),
                Url = (string)x.Element(CuttingNamespace + "url"),
                Comment = (string)x.Element(CuttingNamespace + "comment"),
                Image = Convert.FromBase64String((string)x.Element(CuttingNamespace + "image") ?? string.Empty),
                Session = session,
            });
        }

        private sealed class RefusedException : Exception
        {
            public RefusedException(HttpStatusCode status, string message)
                : base(message)
            {
                Status = status;
            }

            public HttpStatusCode Status { get; private set; }
        }
    }
}
