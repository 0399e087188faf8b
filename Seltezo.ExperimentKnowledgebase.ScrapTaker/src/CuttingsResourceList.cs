/*
 * Serializes a list of cuttings as a "cuttings" root holding one "cutting" element per item, for
 * both XmlSerializer and DataContractSerializer.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    [CollectionDataContract(Namespace = Constants.Namespace, Name = "cuttings", ItemName = "cutting")]
    [XmlRoot("cuttings", Namespace = Constants.Namespace)]
    public class CuttingsResourceList : List<CuttingResource>
    {

    }
}
