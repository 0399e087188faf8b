/*
 * Extension that saves a ChemDraw 12 drawing to a file in a given format, doing nothing for a
 * drawing without atoms.
 */
using System;
using ChemDrawControl12;

namespace ChemIntegration.ChemDraw
{
	public static class ChemDrawCtlExtensions12
	{
		public static void SaveTo(this IChemDrawCtl ctl, string sDestPath, CDFormat format, int resolution = 0)
		{
			try
			{
				if (ctl.Atoms.Count > 0)
				{
					object oPath = sDestPath;
					object ofmt = format;
					// Zero also means "nothing to restore". The PNG resolution preference is
					// overridden only for a PNG save with a positive resolution, and the finally
					// puts the old value back even if SaveAs throws.
					int prefRes = 0;
					if (resolution > 0 && CDFormat.CDFormatPNG.Equals(format))
					{
						prefRes = ctl.Application.Preferences.PNGResolution;
						ctl.Application.Preferences.PNGResolution = resolution;
					}
					try { ctl.SaveAs(ref oPath, ref ofmt); }
					finally { if (prefRes > 0) ctl.Application.Preferences.PNGResolution = prefRes; }
				}

			}
			catch (Exception e)
			{
				throw e;
			}
		}
	}
}
