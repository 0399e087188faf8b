/*
 * Codes 0 to 10 for how a bond is drawn.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDBondDisplay 
    /// </summary>
    public enum CDBondDisplay
    {
        kCDBondDisplaySolid = 0,
        kCDBondDisplayDash = 1,
        kCDBondDisplayHash = 2,
        /// <summary>
        /// Wedge styles come in Begin and End pairs, each End one above its Begin: 3 and 4, 6 and
        /// 7, 9 and 10.
        /// </summary>
        kCDBondDisplayWedgedHashBegin = 3,
        kCDBondDisplayWedgedHashEnd = 4,
        kCDBondDisplayBold = 5,
        kCDBondDisplayWedgeBegin = 6,
        kCDBondDisplayWedgeEnd = 7,
        kCDBondDisplayWavy = 8,
        kCDBondDisplayHollowWedgeBegin = 9,
        kCDBondDisplayHollowWedgeEnd = 10,
    }
}
