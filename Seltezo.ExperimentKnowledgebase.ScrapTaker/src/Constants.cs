namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    public class Constants
    {
        //The XML namespace for resources and elements.
        public const string Namespace = "http://www.seltezo.com/experimentknowledgebase/api/1.0";
    }
}
