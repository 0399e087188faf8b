/*
 * Names a cutting "cutting" in the API namespace for both XmlSerializer and
 * DataContractSerializer; all its fields come from the shared base.
 */
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    [XmlRoot("cutting", Namespace = Constants.Namespace)]
    [DataContract(Namespace = Constants.Namespace, Name = "cutting")]
    [XmlType("cutting", Namespace = Constants.Namespace)]
    public class CuttingResource : CuttingResourceBase
    {
    }
}
