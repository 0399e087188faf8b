/*
 * Carries a notification between clients as a JSON object, with the type written by enum name. The
 * sender and recipient ids go out through nullable shadow properties that turn Guid.Empty into
 * null, so those ids are left out of the JSON. On reading, the shadow setters write back into the
 * plain Guid properties only when a value is present. ServiceId is kept out of the JSON
 * altogether. TryDeserializeJson wraps the parse so that bad input yields false and a null message
 * instead of an exception.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obtavik.DesktopConnector.Common.Message
{
    public class NotificationMessage
    {
        #region Constructors ==================================================

        public NotificationMessage()
        {
            // Each new message gets a fresh id; the other constructors chain here, and the
            // id-taking one then overwrites it.
            this.MessageId = Guid.NewGuid();
        }

        public NotificationMessage(NotificationType type, string data, Guid fromClientId, Guid forClientId)
            : this()
        {
            this.Type = type;
            this.Data = data;
            this.FromClientId = fromClientId;
            this.ForClientId = forClientId;
        }

        public NotificationMessage(Guid messageId, NotificationType type, string data, Guid fromClientId, Guid forClientId)
            : this(type, data, fromClientId, forClientId)
        {
            // Runs after the chained constructors, so the given id replaces the random one set by
            // the parameterless constructor.
            this.MessageId = messageId;
        }

        #endregion

        #region Properties ====================================================

        public Guid MessageId { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public NotificationType Type { get; set; }

        public string Data { get; set; }

        [JsonIgnore]
        public Guid FromClientId { get; set; }

        [JsonProperty("FromClientId", NullValueHandling = NullValueHandling.Ignore)]
        public Guid? FromClientIdIgnoreEmpty
        {
            get
            {
                // Example: a FromClientId of Guid.Empty reads as null, and
                // NullValueHandling.Ignore then drops the FromClientId key from the JSON.
                return this.FromClientId.Equals(Guid.Empty) ? (Guid?)null : this.FromClientId;
            }
            set
            {
                // A null or absent value leaves FromClientId unchanged, which is Guid.Empty on a
                // freshly deserialized message.
                if (value.HasValue)
                {
                    this.FromClientId = value.Value;
                }
            }
        }

        [JsonIgnore]
        public Guid ForClientId { get; set; }

        [JsonProperty("ForClientId", NullValueHandling = NullValueHandling.Ignore)]
        public Guid? ForClientIdIgnoreEmpty
        {
            get
            {
                return this.ForClientId.Equals(Guid.Empty) ? (Guid?)null : this.ForClientId;
            }
            set
            {
                if (value.HasValue)
                {
                    this.ForClientId = value.Value;
                }
            }
        }

        [JsonIgnore]
        public Guid ServiceId { get; set; }

        #endregion
        #region Static Methods ================================================

        public static bool TryDeserializeJson(string jsonData, out NotificationMessage message)
        {
            try
            {
                // deserialize the json data to create the notification message
                message = JsonConvert.DeserializeObject<NotificationMessage>(jsonData);

                // A JSON literal null deserializes to null rather than throwing, so this check
                // turns it into false as well.
                return message != null;
            }
            catch (Exception)
            {
                message = null;
                return false;
            }
        }

        #endregion
    }
}
