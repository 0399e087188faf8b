namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDArrowHeadType 
    /// </summary>
    public enum CDArrowHeadType
    {
        kCDArrowHeadTypeUnspecified = 0,
        kCDArrowHeadTypeSolid = 1,
        kCDArrowHeadTypeHollow = 2,
        kCDArrowHeadTypeAngle = 3,
    }
}
