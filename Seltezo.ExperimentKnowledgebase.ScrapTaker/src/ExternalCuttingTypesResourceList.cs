/*
 * Serializes the cutting types as a "cutting_types" root with one "cutting_type" element per
 * entry, using the same names for XmlSerializer and DataContractSerializer.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    [CollectionDataContract(Namespace = Constants.Namespace, Name = "cutting_types", ItemName = "cutting_type")]
    [XmlRoot("cutting_types", Namespace = Constants.Namespace)]
    public class ExternalCuttingTypesResourceList : List<ExternalCuttingTypeResource>
    {

    }
}
