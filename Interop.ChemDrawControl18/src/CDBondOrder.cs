/*
 * Bond order codes in which each basic order is its own bit, from 1 up to 32768.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDBondOrder 
    /// </summary>
    public enum CDBondOrder
    {
        kCDBondOrderSingle = 1,
        kCDBondOrderDouble = 2,
        kCDBondOrderTriple = 4,
        kCDBondOrderQuadruple = 8,
        kCDBondOrderQuintuple = 16,
        kCDBondOrderSextuple = 32,
        kCDBondOrderHalf = 64,
        kCDBondOrderOneHalf = 128,
        kCDBondOrderTwoHalf = 256,
        kCDBondOrderThreeHalf = 512,
        kCDBondOrderFourHalf = 1024,
        kCDBondOrderFiveHalf = 2048,
        kCDBondOrderDative = 4096,
        kCDBondOrderIonic = 8192,
        kCDBondOrderHydrogen = 16384,
        kCDBondOrderThreeCenter = 32768,
        /// <summary>
        /// Combined orders are bitwise ORs of the basic ones: 3 = Single 1 | Double 2, 129 = Single
        /// 1 | OneHalf 128, 130 = Double 2 | OneHalf 128.
        /// </summary>
        kCDBondOrderSingleOrDouble = 3,
        kCDBondOrderSingleOrAromatic = 129,
        kCDBondOrderDoubleOrAromatic = 130,
        /// <summary>
        /// As an int, -1 has every bit set, so it covers all the orders.
        /// </summary>
        kCDBondOrderAny = -1,
    }
}
