using System;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;

namespace Obtavik.DesktopConnector.Common.Communication
{
    /// <summary>
    /// The outcome of one HTTP request
    /// </summary>
    /// <typeparam name="T">The type of the response data</typeparam>
    public class RestResult<T> : IResult
    {
        public T Data { get; set; }

        public object DataObject
        {
            get { return Data; }
        }

        public HttpMethod HttpMethod { get; set; }
        public Uri RequestUri { get; set; }
        public HttpStatusCode StatusCode { get; set; }

        public string ContentType { get; set; }
        public long RequestContentLength { get; set; }
        public long ResponseContentLength { get; set; }

        public string Location { get; set; }

        public Exception Exception { get; set; }

        /// <summary>
        /// The data as the given type, read from JSON when the data is text
        /// </summary>
        public bool TryGetData<TData>(out TData data)
        {
            try
            {
                data = Data is TData ? (TData)(object)Data : JsonConvert.DeserializeObject<TData>(Data as string);
                return true;
            }
            catch (Exception)
            {
                data = default(TData);
                return false;
            }
        }

        /// <summary>
        /// True if no exception occurred and the status code is 2xx
        /// </summary>
        public bool Success
        {
            get { return Exception == null && (int)StatusCode >= 200 && (int)StatusCode < 300; }
        }
    }
}
