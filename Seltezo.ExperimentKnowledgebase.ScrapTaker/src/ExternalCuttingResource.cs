/*
 * Gives an external cutting the same "cutting" element name and namespace as CuttingResource, for
 * XmlSerializer only.
 */
using System.Drawing.Imaging;
using System.Xml.Serialization;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    [XmlRoot("cutting", Namespace = Constants.Namespace)]
    [XmlType("cutting", Namespace = Constants.Namespace)]
    public class ExternalCuttingResource : CuttingResourceBase
    {
    }
}
