/*
 * Codes 0 to 3 for a constraint's kind: undefined, distance, angle or exclusion sphere.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDConstraintType 
    /// </summary>
    public enum CDConstraintType
    {
        kCDConstraintTypeUndefined = 0,
        kCDConstraintTypeDistance = 1,
        kCDConstraintTypeAngle = 2,
        kCDConstraintTypeExclusionSphere = 3,
    }
}
