using System;
using System.Diagnostics;
using System.Reflection;

namespace ChemIntegration.SeltezoDraw
{
    /// <summary>
    /// Finds the MDL/BIOVIA Draw libraries (Foundation, Renditor, Cheshire) that are installed beside the client
    /// </summary>
    public static class MDLLibraryChecker
    {
        private static MDLLibraryVersions _libraryVersions;

        public static MDLLibraryVersions LibraryVersions
        {
            get
            {
                if (_libraryVersions == null)
                {
                    var foundation = GetFoundationAssembly();
                    var renditor = TryLoad("MDL.Draw.Renditor");
                    _libraryVersions = new MDLLibraryVersions(
                        foundation == null ? null : foundation.GetName().Version,
                        renditor == null ? null : renditor.GetName().Version,
                        foundation == null ? null : CheshireChecker.GetVersion());
                }
                return _libraryVersions;
            }
        }

        /// <summary>
        /// The Foundation assembly, or null when it is not installed
        /// </summary>
        public static Assembly GetFoundationAssembly()
        {
            return TryLoad("MDL.Draw.Foundation");
        }

        private static Assembly TryLoad(string assemblyName)
        {
            try
            {
                return Assembly.Load(assemblyName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("MDLLibraryChecker: " + assemblyName + " not found: " + ex.Message, "DEBUG");
                return null;
            }
        }
    }
}
