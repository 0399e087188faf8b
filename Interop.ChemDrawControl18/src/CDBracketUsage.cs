/*
 * Codes for what a bracket marks. Members are listed by name rather than by value, and together
 * they cover each value from 0 to 18 exactly once.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDBracketUsage 
    /// </summary>
    public enum CDBracketUsage
    {
        kCDBracketUsageUnspecified = 0,
        kCDBracketUsageAnypolymer = 18,
        kCDBracketUsageComponent = 13,
        kCDBracketUsageCopolymer = 6,
        kCDBracketUsageCopolymerAlternating = 7,
        kCDBracketUsageCopolymerBlock = 9,
        kCDBracketUsageCopolymerRandom = 8,
        kCDBracketUsageCrosslink = 10,
        kCDBracketUsageGeneric = 17,
        kCDBracketUsageGraft = 11,
        kCDBracketUsageMer = 5,
        kCDBracketUsageMixtureOrdered = 15,
        kCDBracketUsageMixtureUnordered = 14,
        kCDBracketUsageModification = 12,
        kCDBracketUsageMonomer = 4,
        kCDBracketUsageMultipleGroup = 16,
        kCDBracketUsageSRU = 3,
        /// <summary>
        /// Values 1 and 2 have unused names but fill the gap between Unspecified (0) and SRU (3).
        /// </summary>
        kCDBracketUsageUnused1 = 1,
        kCDBracketUsageUnused2 = 2,
    }
}
