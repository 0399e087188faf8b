/*
 * Holds the fields shared by internal and external cuttings, each mapped to a snake_case element
 * in the API namespace for both serializers.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    public class CuttingResourceBase
    {
        /// <summary>
        /// EmitDefaultValue false makes the data contract serializer leave out any member that is
        /// null, so an unset field produces no element.
        /// </summary>
        [DataMember(Name = "image", EmitDefaultValue = false)]
        [XmlElement("image", Namespace = Constants.Namespace)]
        public string Image { get; set; }

        [DataMember(Name = "comment", EmitDefaultValue = false)]
        [XmlElement("comment", Namespace = Constants.Namespace)]
        public string Comment { get; set; }

        [DataMember(Name = "url", EmitDefaultValue = false)]
        [XmlElement("url", Namespace = Constants.Namespace)]
        public string Url { get; set; }

        [DataMember(Name = "user", EmitDefaultValue = false)]
        [XmlElement("user", Namespace = Constants.Namespace)]
        public string User { get; set; }

        /// <summary>
        /// Nullable, so a missing page id stays null and the data contract serializer omits it
        /// instead of writing zero.
        /// </summary>
        [DataMember(Name = "cuttings_page_id", EmitDefaultValue = false)]
        [XmlElement("cuttings_page_id", Namespace = Constants.Namespace)]
        public int? CuttingsPageId { get; set; }
    }
}
