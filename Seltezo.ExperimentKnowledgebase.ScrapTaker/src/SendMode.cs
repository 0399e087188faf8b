/*
 * A two-value choice, New or Existing, named for a send mode.
 */
namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    public enum SendMode
    {
        New,
        Existing
    }    
}
