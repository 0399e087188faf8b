/*
 * Gives request-content format errors their own FormatException subtype, so a catch on this type
 * skips other format failures.
 */
using System;

namespace Obtavik.DesktopConnector.WebService.Models
{
    public class RequestContentFormatException : FormatException
    {
        public RequestContentFormatException()
            : base()
        {
        }

        public RequestContentFormatException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying exception available through InnerException.
        /// </summary>
        public RequestContentFormatException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
