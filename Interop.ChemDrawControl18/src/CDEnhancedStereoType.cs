/*
 * Codes 0 to 4 for enhanced stereo; Unspecified (0) and None (1) are distinct values.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDEnhancedStereoType 
    /// </summary>
    public enum CDEnhancedStereoType
    {
        kCDEnhancedStereoUnspecified = 0,
        kCDEnhancedStereoNone = 1,
        kCDEnhancedStereoAbsolute = 2,
        kCDEnhancedStereoOr = 3,
        kCDEnhancedStereoAnd = 4,
    }
}
