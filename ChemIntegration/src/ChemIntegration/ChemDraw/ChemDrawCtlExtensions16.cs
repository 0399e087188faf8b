/*
 * Extends the ChemDraw 16 control with a save helper that writes the drawing to a path in a chosen
 * format. It skips drawings with no atoms, and for PNG it can override the application's PNG
 * resolution preference for the save only, putting the earlier value back afterwards.
 */
using ChemDrawControl16;
using System;
using System.Reflection;

namespace ChemIntegration.ChemDraw
{
    public static class ChemDrawCtlExtensions16
    {
        public static void SaveTo(this IChemDrawCtl ctl, string sDestPath, CDFormat format, int resolution = 0)
        {
            try
            {
                if (ctl.Atoms.Count != 0)
                {
                    object pathObj = sDestPath;
                    object formatObj = format;
                    int oldResolution = 0;
                    // The resolution is an application-wide preference, so the current value is
                    // kept here. Passing a resolution of 0 or less, or any non-PNG format, leaves
                    // the preference untouched.
                    if (resolution > 0 && format.Equals(CDFormat.cdPNG))
                    {
                        oldResolution = ctl.Application.Preferences.PNGResolution;
                        ctl.Application.Preferences.PNGResolution = resolution;
                    }
                    // The three optional COM arguments must be passed by ref, so each gets its own
                    // Missing.Value holder.
                    object missing1 = Missing.Value;
                    object missing2 = Missing.Value;
                    object missing3 = Missing.Value;
                    try
                    {
                        ctl.SaveAs(ref pathObj, ref formatObj, ref missing1, ref missing2, ref missing3);
                    }
                    finally
                    {
                        // The restore runs even when SaveAs throws. It happens only when a
                        // positive value was saved before.
                        if (oldResolution > 0)
                        {
                            ctl.Application.Preferences.PNGResolution = oldResolution;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
