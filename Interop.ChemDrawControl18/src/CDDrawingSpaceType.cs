namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDDrawingSpaceType 
    /// </summary>
    public enum CDDrawingSpaceType
    {
        kCDDrawingSpacePages = 0,
        kCDDrawingSpacePoster = 1,
    }
}
