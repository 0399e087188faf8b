namespace ChemIntegration.Common.Model
{
    /// <summary>
    /// The chemistry editor that made a structure, or that edits it
    /// </summary>
    public enum EditorType
    {
        Unknown = -1,
        ChemDraw = 0,
        /// <summary>
        /// Symyx, later BIOVIA (OBTAVIK) Draw
        /// </summary>
        Symyx = 1,
        Marvin = 2
    }
}
