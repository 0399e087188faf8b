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
        public RestResult()
        {
        }

        /// <summary>
        /// The result of a request that could not be sent
        /// </summary>
        public RestResult(Exception exception)
        {
            Exception = exception;
        }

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
        /// The data read from JSON as the given type
        /// </summary>
        public TData GetData<TData>()
        {
            return Data is TData ? (TData)(object)Data : JsonConvert.DeserializeObject<TData>(Data as string);
        }

        /// <summary>
        /// What went wrong, for the user
        /// </summary>
        public string ToErrorMessage()
        {
            if (Exception != null)
            {
                return Exception.Message;
            }
            return string.Format("The server answered {0} ({1}){2}", (int)StatusCode, StatusCode, Data == null ? string.Empty : ": " + Data);
        }

        /// <summary>
        /// The request and its outcome, for the log
        /// </summary>
        public string ToLogMessage()
        {
            return string.Format("{0} {1}: {2}", HttpMethod, RequestUri, Success ? ((int)StatusCode).ToString() : ToErrorMessage());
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
