/*
 * Codes 0 to 3 for how an atom's substituents are restricted, with 0 meaning no restriction.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDAtomSubstituentType 
    /// </summary>
    public enum CDAtomSubstituentType
    {
        kCDAtomRestrictNone = 0,
        kCDAtomRestrictFreeSites = 1,
        kCDAtomRestrictSubstituentsUpTo = 2,
        kCDAtomRestrictSubstituentsExactly = 3,
    }
}
