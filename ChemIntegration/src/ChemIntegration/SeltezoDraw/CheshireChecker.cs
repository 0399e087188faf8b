using System.Security;

namespace ChemIntegration.SeltezoDraw
{
    /// <summary>
    /// Checks for availability of the individual libraries.
    /// </summary>
    /// <remarks>
    /// It's possible that Cheshire is not deployed. 
    /// </remarks>
    internal class CheshireChecker
    {
        // Basic version retrieval by checking target calls directly.
        public static System.Version GetVersion()
        {
            try
            {
                return new System.Version(MDL.Draw.CheshireAccess.Version);
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.WriteLine("CheshireChecker: Exception in GetVersion:\r\n" + e.ToString(), "DEBUG");

                return null;
            }
        }
    }
}
