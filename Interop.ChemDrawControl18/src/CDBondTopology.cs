namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDBondTopology 
    /// </summary>
    public enum CDBondTopology
    {
        kCDBondTopologyUnspecified = 0,
        kCDBondTopologyRing = 1,
        kCDBondTopologyChain = 2,
        kCDBondTopologyRingOrChain = 3,
    }
}
