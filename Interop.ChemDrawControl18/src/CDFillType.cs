namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDFillType 
    /// </summary>
    public enum CDFillType
    {
        kCDFillTypeUnspecified = 0,
        kCDFillTypeNone = 1,
        kCDFillTypeSolid = 2,
        kCDFillTypeShaded = 3,
        kCDFillTypeFaded = 4,
    }
}
