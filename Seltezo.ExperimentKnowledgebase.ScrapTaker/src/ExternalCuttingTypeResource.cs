/*
 * Describes a cutting type as a name plus upload and target-listing protocol strings, serialized
 * as "cutting_type" in the API namespace by both serializers.
 */
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    [XmlRoot("cutting_type", Namespace = Constants.Namespace)]
    [XmlType("cutting_type", Namespace = Constants.Namespace)]
    [DataContract(Namespace = Constants.Namespace, Name = "cutting_type")]
    public class ExternalCuttingTypeResource
    {
        /// <summary>
        /// Every member here sets EmitDefaultValue false, so a null string is left out of data
        /// contract output rather than written as an empty element.
        /// </summary>
        [DataMember(Name="name", EmitDefaultValue = false)]
        [XmlElement("name", Namespace = Constants.Namespace)]
        public string Name { get; set; }

        [DataMember(Name="upload_protocol", EmitDefaultValue = false)]
        [XmlElement("upload_protocol", Namespace = Constants.Namespace)]
        public string UploadProtocol { get; set; }

        [DataMember(Name="list_targets_protocol", EmitDefaultValue = false)]
        [XmlElement("list_targets_protocol", Namespace = Constants.Namespace)]
        public string ListTargetsProtocol { get; set; }
    }
}
