using System;
using System.Diagnostics;
using System.IO;
using Brilalia.ElectronicLabBook.Common.Utils;
using Microsoft.Win32;

namespace ChemIntegration.ChemDraw
{
    public static class ChemDrawFinder
    {
        public static ChemDrawInfo FindChemDraw()
        {
            // We don't currently care if the plugin is installed, or its version
            // as the plugin doesn't currently raise any events and doesn't provide
            // any functionality not readily available through the API.

            var appInfo = new ChemDrawInfo();

            FindChemDrawApplication(appInfo);

            return appInfo;
        }

        // the ChemDrawInfo is updated with the path info
        public static void FindChemDrawApplication(ChemDrawInfo appInfo, bool throwExceptions = false)
        {
            // at the moment it doesn't appear possible to directly find info about a specific ChemDraw instance
            // i.e. we can start a ChemDraw session but not address that specific session directly (only the first in the ROT)
            // so we always assume that we want to work with the most recent initialized version

            var version = appInfo.AppMajorVersion;

            // just check the default app for the version from the registry
            Trace.WriteLine("ChemDrawFinder: Finding ChemDraw version: " + version, "DEBUG");

            // first we try and get the default initialized ChemDraw COM component from the registry
            var path = GetExePathFromAppClass(version);
            Trace.WriteLine("ChemDrawFinder: ChemDraw path from AppClass: " + path, "DEBUG");
            appInfo.AppPath = FixAndValidateExePath(path);

            // if we didn't find it then try and start the first registrered file association for .cdxml
            if (!appInfo.AppAvailable)
            {
                path = FileAssociationHelper.GetAssociationExePath(".cdxml");
                Trace.WriteLine("ChemDrawFinder: ChemDraw path from file association: " + path, "DEBUG");
                appInfo.AppPath = FixAndValidateExePath(path);
            }

            // check we have the right version
            if (version >= 0 && appInfo.AppMajorVersion != version)
            {
                Trace.WriteLine("ChemDrawFinder: Incorrect version: " + appInfo.AppMajorVersion, "DEBUG");
                appInfo.AppPath = string.Empty;
            }

            if (appInfo.AppAvailable) Trace.WriteLine("ChemDrawFinder: ChemDraw validated path: " + appInfo.AppPath, "DEBUG");
        }

        // looks up where the ChemDraw.Application class is installed as a LocalServer (i.e. a data server)
        // This may still leave the path invalid (e.g. file doesn't exist, is an invalid chemdraw file)
        // Should always do a full validation after calling this method
        private static string GetExePathFromAppClass(int appMajorVersion = -1)
        {
            var exePath = string.Empty;

            try
            {
                // look for versioned 'ChemDraw.Application.X.0', or the latest 'ChemDraw.Application'
                var appClass = @"ChemDraw.Application";
                if (appMajorVersion >= 0) appClass += "." + appMajorVersion + ".0";
                var appReg = Registry.ClassesRoot.OpenSubKey(appClass);

                using (appReg)
                if (appReg != null)
                {
                    // find the CLSID for the application
                    string classId;
                    using (var clsidReg = appReg.OpenSubKey("CLSID")) classId = (string) clsidReg.GetValue("");

                    // sometimes when running 32-bit app on 64-bit mechine you would be expected to do this
                    // but it doesn't seem to work for 32-bit chemdraw running on 64-bit windows
                    var classReg = Registry.ClassesRoot.OpenSubKey(@"Wow6432Node\CLSID\" + classId);
                    if (classReg == null) classReg = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + classId);

                    using (classReg)
                    if (classReg != null)
                    {
                        var appServerReg = classReg.OpenSubKey("LocalServer");
                        if (appServerReg == null) appServerReg = classReg.OpenSubKey("LocalServer32");

                        using (appServerReg)
                        if (appServerReg != null) exePath = (string) appServerReg.GetValue("");
                    }
                }
            }
            catch (Exception)
            {
                exePath = string.Empty;
            }

            return exePath;
        }

        // removes trailing command line args from the file path string and checks valid file and name
        // returns string.Empty and (optionally) throws exception if invalid path
        public static string FixAndValidateExePath(string chemDrawExePath, bool throwIfInvalid = false)
        {
            string msg;

            // invalid input string
            if (chemDrawExePath == null)
            {
                msg = "Invalid chemDrawExePath: null";
                Trace.WriteLine(msg, "DEBUG");
                if (throwIfInvalid) throw new ArgumentException(msg);
                return string.Empty;
            }

            // invalid input string
            if (chemDrawExePath == string.Empty)
            {
                msg = "Invalid chemDrawExePath: empty";
                Trace.WriteLine(msg, "DEBUG");
                if (throwIfInvalid) throw new ArgumentException(msg);
                return string.Empty;
            }

            // trim ends
            var filePath = chemDrawExePath.Trim();

            // remove quotes
            if (filePath.StartsWith("\"")) filePath = filePath.Remove(0, 1);

            // strip off the arguments
            if (filePath.LastIndexOf(".exe", StringComparison.OrdinalIgnoreCase) > 0)
                filePath = filePath.Remove(filePath.LastIndexOf(".exe", StringComparison.OrdinalIgnoreCase) + 4);

            // check it ends in chemdraw.exe - note this will fail when/if they change the name in a future version ;-)
            if (!filePath.EndsWith("chemdraw.exe", StringComparison.OrdinalIgnoreCase))
            {
                msg = "Invalid chemDrawExePath: does not end with \"chemdraw.exe\"";
                Trace.WriteLine(msg, "DEBUG");
                if (throwIfInvalid) throw new ArgumentException(msg);
                return string.Empty;
            }

            // check the file exists
            if (!File.Exists(filePath))
            {
                msg = "Invalid chemDrawExePath: file does not exist";
                Trace.WriteLine(msg, "DEBUG");
                if (throwIfInvalid) throw new ArgumentException(msg);
                return string.Empty;
            }

            return filePath;
        }
    }
}
