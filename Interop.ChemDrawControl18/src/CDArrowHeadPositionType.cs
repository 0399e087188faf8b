/*
 * Sets out where an arrowhead is placed, as int codes 0 to 4, with 0 meaning unspecified.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDArrowHeadPositionType 
    /// </summary>
    public enum CDArrowHeadPositionType
    {
        kCDArrowHeadPositionUnspecified = 0,
        kCDArrowHeadPositionNone = 1,
        kCDArrowHeadPositionFull = 2,
        kCDArrowHeadPositionHalfLeft = 3,
        kCDArrowHeadPositionHalfRight = 4,
    }
}
