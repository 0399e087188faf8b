/*
 * Saves the control's current drawing to a file in a chosen format, doing nothing when it has no
 * atoms. For PNG with a positive resolution, the application-wide PNG resolution preference is
 * swapped in for the save and restored afterwards, even if the save throws.
 */
using System;
using ChemDrawControl17;
using System.Reflection;

namespace ChemIntegration.ChemDraw
{
    public static class ChemDrawCtlExtensions17
    {
        public static void SaveTo(this IChemDrawCtl ctl, string sDestPath, CDFormat format, int resolution = 0
            )
        {
            try
            {
                if (ctl.Atoms.Count != 0)
                {
                    // SaveAs takes its arguments by ref as object, so path and format are first
                    // put into locals.
                    Object pathObj = sDestPath;
                    Object formatObj = format;

                    int oldResolution = 0;

                    if (resolution > 0 && CDFormat.cdPNG.Equals(format)) {
                        oldResolution = ctl.Application.Preferences.PNGResolution;
                        ctl.Application.Preferences.PNGResolution = resolution;
                    }

                    // Missing.Value marks the remaining optional COM arguments as omitted.
                    Object obj3 = Missing.Value;
                    Object obj4 = Missing.Value;
                    Object obj5 = Missing.Value;
                    try
                    {
                        ctl.SaveAs(ref pathObj, ref formatObj, ref obj3, ref obj4, ref obj5);
                    }
                    finally
                    {
                        // oldResolution stays 0 unless the PNG branch ran, so other formats leave
                        // the preference untouched.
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
