/*
 * Defines the scrapbook page shapes exchanged with the knowledge base API, annotated so
 * DataContractSerializer and XmlSerializer use the same element names in one namespace. The lite
 * type carries only the id; the full type inherits it and adds title, author, published flag and
 * cuttings, and the list type holds full pages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    /// <summary>
    /// Shares the ScrapbookPage contract and root name with the full type, so a page element can be
    /// read as either shape.
    /// </summary>
    [DataContract(Name = "ScrapbookPage", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
    [XmlRoot("ScrapbookPage", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
    public class ScrapbookPageLiteResource
    {
        [DataMember(Name = "id")]
        [XmlElement("id", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
        public int Id { get; set; }

    }


    /// <summary>
    /// Names each page scrapbook_page when it appears as an item in XmlSerializer output, matching
    /// the collection's ItemName below.
    /// </summary>
    [XmlType("scrapbook_page", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
    [DataContract(Name = "ScrapbookPage", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
    [XmlRoot("ScrapbookPage", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
    public class ScrapbookPageResource : ScrapbookPageLiteResource
    {

        [DataMember(Name = "title")]
        [XmlElement("title", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
        public string Title { get; set; }


        /// <summary>
        /// The element name is author_user_id, not the property name.
        /// </summary>
        [DataMember(Name = "author_user_id")]
        [XmlElement("author_user_id", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
        public int AuthorId { get; set; }

        [DataMember(Name = "is_published")]
        [XmlElement("is_published", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
        public bool IsPublished { get; set; }

        [XmlElement("cuttings", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
        [DataMember(Name = "cuttings")]
        public CuttingsResourceList Cuttings { get; set; }


    }

    [CollectionDataContract(Name = "ScrapbookPages", ItemName = "scrapbook_page", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
    [XmlRoot("ScrapbookPages", Namespace = "http://www.vendor.example/experimentknowledgebase/api/1.0")]
    public class ScrapbookPageResourceList : List<ScrapbookPageResource>
    {

    }
}
