namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDEPSColor 
    /// </summary>
    public enum CDEPSColor
    {
        kCDEPSColorMonochrome = 1,
        kCDEPSColorGrayscale = 2,
        kCDEPSColorRGB = 3,
        kCDEPSColorCMYK = 4,
    }
}
