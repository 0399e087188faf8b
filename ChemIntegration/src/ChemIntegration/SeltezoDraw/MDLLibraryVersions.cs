using System;

namespace ChemIntegration.SeltezoDraw
{
    /// <summary>
    /// Provides availability and version information about the MDL libraries
    /// (Foundation, Renditor and Cheshire)
    /// </summary>
    public class MDLLibraryVersions
    {
        public MDLLibraryVersions(Version foundationVersion, Version renditorVersion, Version cheshireVersion)
        {
            FoundationVersion = foundationVersion;
            RenditorVersion = renditorVersion;
            CheshireVersion = cheshireVersion;
        }

        /// <summary>
        /// Gets the Foundation version.
        /// </summary>
        public Version FoundationVersion { get; private set; }

        /// <summary>
        /// Gets whether Foundation is available (it always should be).
        /// </summary>
        public bool FoundationAvailable => FoundationVersion != null;

        /// <summary>
        /// Gets the Foundation version as a string.
        /// </summary>
        public string FoundationVersionString => FoundationVersion == null ? "-1" : $"{FoundationVersion.Major}.{FoundationVersion.Minor}";

        /// <summary>
        /// Gets the Renditor version.
        /// </summary>
        public Version RenditorVersion { get; private set; }

        /// <summary>
        /// Gets whether Renditor is available.
        /// </summary>
        public bool RenditorAvailable => RenditorVersion != null;

        /// <summary>
        /// Gets the Renditor version as a string.
        /// </summary>
        public string RenditorVersionString => RenditorVersion == null ? "-1" : $"{RenditorVersion.Major}.{RenditorVersion.Minor}";

        /// <summary>
        /// Gets the Cheshire version.
        /// </summary>
        public Version CheshireVersion { get; private set; }

        /// <summary>
        /// Gets whether Cheshire is available.
        /// </summary>
        public bool CheshireAvailable => CheshireVersion != null;

        /// <summary>
        /// Gets the Cheshire version as a string.
        /// </summary>
        public string CheshireVersionString => CheshireVersion == null ? "-1" : $"{CheshireVersion.Major}.{CheshireVersion.Minor}";

        public bool CanCreateIUPACNames => FoundationVersion != null && FoundationVersion.Major > 4;
    }
}
