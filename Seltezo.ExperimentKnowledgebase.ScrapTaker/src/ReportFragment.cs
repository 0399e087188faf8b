using System.Drawing;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    /// <summary>
    /// One section of an EKB report: the page that renders it, the comment sent with it and,
    /// once ReportScrapForm has captured it, its image.
    /// </summary>
    public class ReportFragment
    {
        public ReportFragment(string name)
        {
            Id = name;
        }

        /// <summary>
        /// The section's name; it is the tab caption and the table-of-contents text.
        /// </summary>
        public string Id { get; private set; }

        public string FragmentUrl { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Null until the section has been captured without coming out blank.
        /// </summary>
        public Image CuttingImage { get; set; }

        public override string ToString()
        {
            return Id;
        }
    }
}
