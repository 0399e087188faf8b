namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDAminoAcidTermini 
    /// </summary>
    public enum CDAminoAcidTermini
    {
        kCDAminoAcidHOH = 0,
        kCDAminoAcidNH2COOH = 1,
    }
}
