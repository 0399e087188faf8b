using System.Collections.Generic;

namespace ChemIntegration.SeltezoDraw
{
    /// <summary>
    /// The installed MDL/BIOVIA (OBTAVIK) Draw and what it can do
    /// </summary>
    public static class SymyxDrawHelper
    {
        /// <summary>
        /// The Foundation library's "major.minor" version, "-1" when it is not installed
        /// </summary>
        public static string GetSymyxDrawMajorVersion()
        {
            return MDLLibraryChecker.LibraryVersions.FoundationVersionString;
        }

        public static IDictionary<string, object> GetFeatures()
        {
            var versions = MDLLibraryChecker.LibraryVersions;
            return new Dictionary<string, object>
            {
                { "available", versions.FoundationAvailable },
                { "renditor", versions.RenditorVersionString },
                { "cheshire", versions.CheshireVersionString },
                { "molecularWeight", CheshireHelper.MethodAvailable(nameof(CheshireHelper.GetMolecularWeight)) || PPChemAPIIOHelper.MethodAvailable(nameof(PPChemAPIIOHelper.GetMolecularWeight)) },
                { "molecularFormula", CheshireHelper.MethodAvailable(nameof(CheshireHelper.GetMolecularFormula)) || PPChemAPIIOHelper.MethodAvailable(nameof(PPChemAPIIOHelper.GetMolecularFormula)) }
            };
        }
    }
}
