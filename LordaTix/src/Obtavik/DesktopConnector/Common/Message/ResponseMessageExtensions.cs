using System.Collections.Generic;

namespace Obtavik.DesktopConnector.Common.Message
{
    /// <summary>
    /// Extensions for ResponseMessage
    /// </summary>
    public static class ResponseMessageExtensions
    {
        /// <summary>
        /// Read the content of a ResponseMessage as key-value pairs.
        /// </summary>
        /// <param name="responseMessage">The ResponseMessage from which to read the content data.</param>
        /// <returns>A Dictionary with the key/value pairs containted in the ResponseMessage payload.</returns>
        public static IDictionary<string, object> GetContentMap(this ResponseMessage responseMessage)
        {
            IDictionary<string, object> map = new Dictionary<string, object>();
            if ((responseMessage != null) && (responseMessage.result != null))
            {
                map.ReadBase64EncodedJson(responseMessage.result.content);
            }
            return map;
        }
    }
}
