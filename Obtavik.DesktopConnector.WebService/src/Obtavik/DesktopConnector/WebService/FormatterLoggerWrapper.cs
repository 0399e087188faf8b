using Obtavik.DesktopConnector.WebService.Models;
using System;
using System.Net.Http.Formatting;
using System.Xml;

namespace Obtavik.DesktopConnector.WebService
{
    /// <summary>
    /// Logging of serialization errors may be enabled by implementing the
    /// IFormatterLogger interface and assigning the implementation to the formatter.
    /// To enable logging, pass a logger argument to the FormatterLoggerWrapper
    /// constructor. All exceptions are re-thrown when the ThrowExceptions
    /// argument is true.
    /// </summary>
    public class FormatterLoggerWrapper : IFormatterLogger
    {
        private IFormatterLogger _logger;

        /// <summary>
        /// Gets a value that indicates if exceptions are thrown.
        /// </summary>
        public bool ThrowExceptions { get; private set; }

        /// <summary>
        /// Creates an instance of the FormatterLoggerWrapper class.
        /// </summary>
        public FormatterLoggerWrapper(IFormatterLogger logger, bool throwExceptions)
        {
            _logger = logger;
            ThrowExceptions = throwExceptions;
        }

        /// <summary>
        /// Overrides the IFormatterLogger LogError method for deserialization errors.
        /// </summary>
        public void LogError(string errorPath, string errorMessage)
        {
            // log (redundant, since this logger is assigned to the formatter)
            if (_logger != null)
            {
                _logger.LogError(errorPath, errorMessage);
            }

            // throw
            if (ThrowExceptions)
            {
                string message = CreateMessage(errorPath, errorMessage);
                throw new FormatException(message);
            }
        }

        /// <summary>
        /// Overrides the IFormatterLogger LogError method for serialization errors.
        /// </summary>
        public void LogError(string errorPath, Exception exception)
        {
            // log
            if (_logger != null)
            {
                _logger.LogError(errorPath, exception);
            }

            // throw
            if (ThrowExceptions)
            {
                if (exception.InnerException is RequestContentFormatException)
                {
                    throw exception.InnerException;
                }
                else if (exception.InnerException is XmlException)
                {
                    var message = CreateMessage(errorPath, exception.InnerException.Message);
                    throw new XmlException(message);
                }
                else
                {
                    throw exception;
                }
            }
        }

        private static string CreateMessage(string errorPath, string message)
        {
            string result = string.Empty;
            if (!string.IsNullOrWhiteSpace(errorPath))
            {
                result += $"MediaTypeFormatter exception errorPath=\"{errorPath}\"; ";
            }
            result += message;
            return result;
        }
    }
}
