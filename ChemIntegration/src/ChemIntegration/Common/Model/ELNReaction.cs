namespace ChemIntegration.Common.Model
{
    /// <summary>
    /// A reaction: its reactants and products, and the editor's file it came from
    /// </summary>
    public class ELNReaction
    {
        public Compound[] Reactants { get; set; } = new Compound[0];
        public Compound[] Products { get; set; } = new Compound[0];
        public byte[] NativeFile { get; set; }
        public EditorType NativeFileType { get; set; } = EditorType.Unknown;
    }
}
