/*
 * Wraps external cuttings in the same "cuttings" and "cutting" element names as
 * CuttingsResourceList, so both lists share one XML shape.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    [CollectionDataContract(Namespace = Constants.Namespace, Name = "cuttings", ItemName = "cutting")]
    [XmlRoot("cuttings", Namespace = Constants.Namespace)]
    public class ExternalCuttingsResourceList : List<ExternalCuttingResource>
    {

    }
}
