/*
 * Codes for a double bond's position, either automatic or user-set.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDBondDoublePosition 
    /// </summary>
    public enum CDBondDoublePosition
    {
        kCDBondDoublePositionAutoCenter = 0,
        kCDBondDoublePositionAutoRight = 1,
        kCDBondDoublePositionAutoLeft = 2,
        /// <summary>
        /// User values are the automatic ones plus 256; for example, UserRight 257 = 256 +
        /// AutoRight 1.
        /// </summary>
        kCDBondDoublePositionUserCenter = 256,
        kCDBondDoublePositionUserRight = 257,
        kCDBondDoublePositionUserLeft = 258,
    }
}
