namespace ChemIntegration.Common.Model
{
    /// <summary>
    /// A structure with the data derived from it
    /// </summary>
    public class Compound
    {
        public byte[] NativeFile { get; set; }
        public string Formula { get; set; }
        public double MolWeight { get; set; }

        /// <summary>
        /// The molfile
        /// </summary>
        public string Structure { get; set; }

        public byte[] ImageByteArray { get; set; }
        public bool IsBaseReactant { get; set; }

        /// <summary>
        /// 1 reactant, 2 product, -1 none
        /// </summary>
        public int RxnRoleID { get; set; } = -1;
    }
}
