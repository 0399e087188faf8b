namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDBondCIPType 
    /// </summary>
    public enum CDBondCIPType
    {
        kCDCIPBondUndetermined = 0,
        kCDCIPBondNone = 1,
        kCDCIPBondE = 2,
        kCDCIPBondZ = 3,
    }
}
