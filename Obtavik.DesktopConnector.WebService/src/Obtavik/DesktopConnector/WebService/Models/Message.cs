/*
 * Holds one message exchanged between a browser and a desktop, together with its routing fields,
 * and turns it to and from JSON with Json.NET. The constructor sets MessageId, Status and
 * LastUpdated to marker values (Guid.Empty, MessageStatus.none, DateTime.MinValue).
 * CopyMissingValues treats those markers as "not set" and fills them in from a stored copy.
 * GetRequestMessage and GetResponseMessage build the two narrower message types from the same
 * fields. Equality compares identity and content fields, while the hash uses MessageId alone.
 */
using Obtavik.DesktopConnector.Common.Message;
using Newtonsoft.Json;
using System;

namespace Obtavik.DesktopConnector.WebService.Models
{
    [Serializable()]
    public class Message
    {
        /// <summary>
        /// These defaults act as "unset" markers. CopyMissingValues replaces a field only while it
        /// still holds its marker. BrowserId and DesktopId start at Guid.Empty without being set
        /// here.
        /// </summary>
        public Message()
        {
            MessageId = Guid.Empty;
            Status = MessageStatus.none;
            LastUpdated = DateTime.MinValue;
        }

        public string action { get; set; }
        public int transactionid { get; set; }
        public string application { get; set; }
        public string version { get; set; }
        public string data { get; set; }
        public Result result { get; set; }

        public Guid MessageId { get; set; }
        public Guid BrowserId { get; set; }
        public Guid DesktopId { get; set; }
        public string SourceUrl { get; set; }
        public string SourceMethod { get; set; }
        public string SourceAccessToken { get; set; }
        public string DestinationUrl { get; set; }
        public string DestinationMethod { get; set; }
        public string DestinationAccessToken { get; set; }
        public MessageStatus Status { get; set; }
        public DateTime LastUpdated { get; set; }
        public Uri Uri { get; set; }

        /// <summary>
        /// Json.NET writes every public property, including Uri and the routing strings.
        /// DeSerialize reads the same shape back.
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static Message DeSerialize(string jsonMessage)
        {
            return JsonConvert.DeserializeObject<Message>(jsonMessage);
        }

        /// <summary>
        /// Only result is cloned. The strings and the Uri are assigned by reference, which is
        /// harmless because both types are immutable.
        /// </summary>
        public Message Copy()
        {
            return new Message()
            {
                action = this.action,
                transactionid = this.transactionid,
                application = this.application,
                version = this.version,
                MessageId = this.MessageId,
                BrowserId = this.BrowserId,
                DesktopId = this.DesktopId,
                data = this.data,
                result = this.result == null ? null : (Result)this.result.Clone(),
                Status = this.Status,
                LastUpdated = this.LastUpdated,
                Uri = this.Uri,
                SourceUrl = this.SourceUrl,
                SourceMethod = this.SourceMethod,
                SourceAccessToken = this.SourceAccessToken,
                DestinationUrl = this.DestinationUrl,
                DestinationMethod = this.DestinationMethod,
                DestinationAccessToken = this.DestinationAccessToken
            };
        }

        /// <summary>
        /// The request projection leaves out BrowserId, DesktopId and result.
        /// </summary>
        public RequestMessage GetRequestMessage()
        {
            return new RequestMessage()
            {
                action = this.action,
                transactionid = this.transactionid,
                application = this.application,
                version = this.version,
                data = this.data,
                MessageId = this.MessageId,
                Status = this.Status,
                LastUpdated = this.LastUpdated,
                Uri = this.Uri,
                SourceUrl = this.SourceUrl,
                SourceMethod = this.SourceMethod,
                SourceAccessToken = this.SourceAccessToken,
                DestinationUrl = this.DestinationUrl,
                DestinationMethod = this.DestinationMethod,
                DestinationAccessToken = this.DestinationAccessToken
            };
        }

        /// <summary>
        /// A missing result becomes a new Result instead of null, so a response always carries a
        /// result object.
        /// </summary>
        public ResponseMessage GetResponseMessage()
        {
            return new ResponseMessage()
            {
                transactionid = this.transactionid,
                result = this.result == null ? new Result() : (Result)this.result.Clone(),
                MessageId = this.MessageId,
                Uri = this.Uri,
                Status = this.Status,
                DesktopId = this.DesktopId
            };
        }

        /// <summary>
        /// Identity, data, result, Status, LastUpdated and Uri are taken from sourceMessage only
        /// while this message still holds their unset value. For example, if data is "" here and
        /// "x" in the source, data ends up as "x". The six Source/Destination fields are always
        /// overwritten, even with null. A null sourceMessage throws at the first access.
        /// </summary>
        public void CopyMissingValues(Message sourceMessage)
        {
            if (Guid.Empty == this.BrowserId)
            {
                this.BrowserId = sourceMessage.BrowserId;
            }
            if (Guid.Empty == this.DesktopId)
            {
                this.DesktopId = sourceMessage.DesktopId;
            }
            if (string.IsNullOrEmpty(this.data))
            {
                this.data = sourceMessage.data;
            }
            // When both sides have a result, the merge is handed to Result.CopyMissingValues. When
            // only the source has one, this message gets a clone, so the two messages do not share
            // that object.
            if (sourceMessage.result != null)
            {
                if (this.result == null)
                {
                    this.result = (Result)sourceMessage.result.Clone();
                }
                else
                {
                    this.result.CopyMissingValues(sourceMessage.result);
                }
            }
            if (this.Status.Equals(MessageStatus.none))
            {
                this.Status = sourceMessage.Status;
            }
            if (this.LastUpdated.Equals(DateTime.MinValue))
            {
                this.LastUpdated = sourceMessage.LastUpdated;
            }
            if (this.Uri == null)
            {
                this.Uri = sourceMessage.Uri;
            }
            // These six fields always come from sourceMessage. As a result, an incoming update can
            // never change the stored routing or access tokens.
            this.SourceUrl = sourceMessage.SourceUrl;
            this.SourceMethod = sourceMessage.SourceMethod;
            this.SourceAccessToken = sourceMessage.SourceAccessToken;
            this.DestinationUrl = sourceMessage.DestinationUrl;
            this.DestinationMethod = sourceMessage.DestinationMethod;
            this.DestinationAccessToken = sourceMessage.DestinationAccessToken;
        }

        public override bool Equals(object obj)
        {
            if (obj is Message)
            {
                return this.Equals((Message)obj);
            }
            return false;
        }

        /// <summary>
        /// Compares MessageId, both client ids, data, result, Status and LastUpdated. result is
        /// compared with object.Equals, which handles null on either side. action, transactionid,
        /// application, version, Uri and the routing fields are ignored.
        /// </summary>
        public bool Equals(Message message)
        {
            return (
                (message != null)
                && (this.MessageId == message.MessageId)
                && (this.BrowserId == message.BrowserId)
                && (this.DesktopId == message.DesktopId)
                && (this.data == message.data)
                && (object.Equals(this.result, message.result))
                && (this.Status.Equals(message.Status))
                && (this.LastUpdated == message.LastUpdated)
            );
        }

        /// <summary>
        /// Equal messages always share a MessageId, so hashing on MessageId alone keeps the hash
        /// consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.MessageId.GetHashCode();
        }
    }
}
