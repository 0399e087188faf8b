/*
 * Carries the reply to a request: the transaction id and message id tie it back to the request,
 * and result holds the outcome.
 */
using System;

namespace Obtavik.DesktopConnector.Common.Message
{
    public class ResponseMessage
    {
        #region Properties ====================================================

        public int transactionid { get; set; }
        public Result result { get; set; }
        public Guid MessageId { get; set; }

        public Uri Uri { get; set; }
        public Guid DesktopId { get; set; }
        public MessageStatus Status { get; set; }

        #endregion
        #region Constructor ===================================================

        public ResponseMessage()
        {
        }

        /// <summary>
        /// Unlike RequestMessage.CreateResponseMessage, this constructor takes Status directly
        /// instead of deriving it from the result code, and leaves Uri null.
        /// </summary>
        public ResponseMessage(Guid desktopId, Guid messageId, int transactionid_, Result.ResultStatus code_, Result.ResultType type_, string content_, MessageStatus messageStatus)
        {
            this.transactionid = transactionid_;

            this.result = new Result(code_, type_, content_);

            this.MessageId = messageId;
            DesktopId = desktopId;
            Status = messageStatus;
        }

        #endregion
    }
}
