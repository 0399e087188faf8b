/*
 * Codes 0 to 5 for how an external connection is marked.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDExternalConnectionType 
    /// </summary>
    public enum CDExternalConnectionType
    {
        kCDExternalConnectionUnspecified = 0,
        kCDExternalConnectionDiamond = 1,
        kCDExternalConnectionStar = 2,
        kCDExternalConnectionPolymerBead = 3,
        kCDExternalConnectionWavy = 4,
        /// <summary>
        /// The only member here with a kCDX prefix; its value 5 still follows the others in
        /// sequence.
        /// </summary>
        kCDXExternalConnectionResidue = 5,
    }
}
