using System;
using System.Net.Http;
using System.Text;

namespace Obtavik.DesktopConnector.Common.Communication
{
    /// <summary>
    /// Event args for HTTP events published to the event bus.
    /// </summary>
    /// <typeparam name="T">The type (usually string) of the Data property of the RestResult.</typeparam>
    public class HttpEventEventArgs<T> : EventArgs, IHttpEventEventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceId">Identifies an API service.</param>
        /// <param name="result">A RestResult object associated with the event.</param>
        /// <param name="exception">An exception that occurred during the operation being tracked, null otherwise</param>
        public HttpEventEventArgs(Guid serviceId, RestResult<T> result, Exception exception)
        {
            ServiceId = serviceId;
            Result = result;
            Exception = exception;
        }

        /// <summary>
        /// Identifies an API service.
        /// </summary>
        public Guid ServiceId { get; private set; }

        /// <summary>
        /// A (non-generic) RestResult object associated with the HTTP operation
        /// </summary>
        IResult IHttpEventEventArgs.Result { get { return this.Result; } }

        /// <summary>
        /// A Generic RestResult object associated with the HTTP operation.
        /// </summary>
        public RestResult<T> Result { get; private set; }

        /// <summary>
        /// An exception that occurred during the operation, null otherwise.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// True if no exception occurred and the HTTP StatusCode indicates a successful operation.
        /// </summary>
        public bool Success
        {
            get { return this.Exception == null && this.Result != null && this.Result.Success; }
        }

        /// <summary>
        /// A convenience method for strongly casting Result.
        /// </summary>
        /// <typeparam name="Tresult">The Datatype of the wanted RestResults.Data property.</typeparam>
        /// <returns></returns>
        public RestResult<Tresult> GetResult<Tresult>()
        {
            if (typeof (Tresult).Equals(typeof (T)))
                return (RestResult<Tresult>) Convert.ChangeType(Result, typeof (RestResult<Tresult>));

            return null;
        }

        /// <summary>
        /// Generate a string describing the http event
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder message = new StringBuilder();
            if (this.Success || this.Exception == null)
            {
                message.Append(Result.HttpMethod.ToString().ToUpper() + " " + Result.RequestUri + ", Status: " + (int)Result.StatusCode + "/" + Result.StatusCode);
                if (Result.Location != null)
                    message.Append(", Location: " + Result.Location);

                if (Result.HttpMethod.Equals(HttpMethod.Get))
                    message.Append(", ResponseContentLength: " + Result.ResponseContentLength);
                else
                {
                    message.Append(", RequestContentLength: " + Result.RequestContentLength);

                    if (Result.ResponseContentLength > 0 && typeof (T).Equals(typeof (string)))
                        message.Append(", " + Result.Data);
                }
            }
            else
            {
                if (Result != null)
                    message.Append(Result.HttpMethod.ToString().ToUpper() + " " + Result.RequestUri + ", ");
                message.Append("exception: " + Exception.Message);
            }

            return message.ToString();
        }
    }
}
