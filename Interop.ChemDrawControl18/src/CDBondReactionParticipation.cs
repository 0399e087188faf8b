/*
 * Codes 0 to 7 for how a bond takes part in a reaction, with 0 meaning unspecified.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDBondReactionParticipation 
    /// </summary>
    public enum CDBondReactionParticipation
    {
        /// <summary>
        /// 0 is the enum's default value, so an unset field of this type reads as Unspecified.
        /// </summary>
        kCDBondReactionParticipationUnspecified = 0,
        kCDBondReactionParticipationReactionCenter = 1,
        kCDBondReactionParticipationMakeOrBreak = 2,
        kCDBondReactionParticipationChangeType = 3,
        kCDBondReactionParticipationMakeAndChange = 4,
        kCDBondReactionParticipationNotReactionCenter = 5,
        kCDBondReactionParticipationNoChange = 6,
        kCDBondReactionParticipationUnmapped = 7,
    }
}
