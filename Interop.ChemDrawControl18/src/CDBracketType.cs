namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDBracketType 
    /// </summary>
    public enum CDBracketType
    {
        kCDBracketTypeSquare = 0,
        kCDBracketTypeCurly = 1,
        kCDBracketTypeRound = 2,
    }
}
