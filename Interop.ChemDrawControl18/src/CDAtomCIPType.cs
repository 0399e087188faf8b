/*
 * Codes 0 to 6 for an atom's CIP label; Undetermined (0) and Unspecified (6) are separate values.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDAtomCIPType 
    /// </summary>
    public enum CDAtomCIPType
    {
        kCDCIPAtomUndetermined = 0,
        kCDCIPAtomNone = 1,
        kCDCIPAtomR = 2,
        kCDCIPAtomS = 3,
        kCDCIPAtomPseudoR = 4,
        kCDCIPAtomPseudoS = 5,
        kCDCIPAtomUnspecified = 6,
    }
}
