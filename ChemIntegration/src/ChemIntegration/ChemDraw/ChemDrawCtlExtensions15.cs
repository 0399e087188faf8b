/*
 * Saves a ChemDraw control's drawing to a file through its COM SaveAs call. For PNG output it can
 * temporarily change the application's PNG resolution preference for that one save, then put the
 * earlier value back.
 */
using System.Reflection;
using System.Windows.Forms;
using ChemDrawControl15;

namespace ChemIntegration.ChemDraw
{
    public static class ChemDrawCtlExtensions15
    {
        /// <summary>
        /// Saves the currently loaded object to the specified file with the given format, file type and resolution.
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="sDestPath"></param>
        /// <param name="format"></param>
        /// <param name="resolution"></param>
        public static void SaveTo(this IChemDrawCtl ctl, string sDestPath, CDFormat format, int resolution = 0)
        {
            try
            {
                // An empty drawing with no atoms is skipped, so no file is written and no error is
                // raised.
                if (ctl.Atoms.Count != 0)
                {
                    // SaveAs takes its path and format by ref as object, so both are boxed into
                    // locals first.
                    object objectPathObj = sDestPath;
                    object formatObj = format;
                    int resPreferencesBackup = 0;

                    // For example, resolution 300 with PNG sets the preference to 300, and a
                    // resolution of 0 leaves the preference untouched.
                    if (resolution > 0 && ((CDFormat.PNG).Equals(format)))
                    {
                        resPreferencesBackup = ctl.Application.Preferences.PNGResolution;
                        ctl.Application.Preferences.PNGResolution = resolution;
                    }

                    try
                    {
                        // Missing.Value leaves the three remaining optional COM arguments at their
                        // defaults.
                        ctl.SaveAs(ref objectPathObj, ref formatObj, Missing.Value, Missing.Value, Missing.Value);
                    }
                    finally
                    {
                        // The earlier value is restored only when it was positive, and this runs
                        // even if SaveAs throws.
                        if (resPreferencesBackup > 0)
                        {
                            ctl.Application.Preferences.PNGResolution = resPreferencesBackup;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
    }
}
