/*
 * Checks that the data is CDX or CDXML and that the installed ChemDraw major version is supported.
 * It then writes the data to a temp folder, passes it to a version-specific helper that deletes
 * outer groups wrapping nested groups, and reads the fixed file back. The public entry points take
 * raw bytes, a reaction's compounds, or a file path. They catch exceptions, trace errors, and can
 * ask the user to confirm a change or show an error dialog. Fixed data is applied only when the
 * final result is true. Working files are deleted afterwards, and a temp folder created here is
 * removed whole.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using ChemIntegration.Common.Model;
using System.Diagnostics;

namespace ChemIntegration.ChemDraw
{
    public static class ChemdrawNestedGroupsHelper
    {
        /// <summary>
        /// IsSupportedChemDraw compares the installed major version with this value; anything below
        /// 14 makes every public entry point leave the data unchanged.
        /// </summary>
        public const int MINCHEMDRAWVERSION = 14;
        public const string APPLICATIONBASE = "ELN";    // lowest level temp subfolder name
        /// <summary>
        /// Shared instance that supplies the numeric subfolder name in CreateTempFolder.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// Returns true only when file and version are supported, the version helper reported a
        /// deletion, and, with showDialogs, the user answered Yes. fixedCdxData can already hold
        /// data when the user declines, so callers must go by the return value. A null
        /// tempFolderPath makes the core overload create and later delete its own folder.
        /// </summary>
        public static bool TryRemoveNestedGroups(byte[] originalCdxData, out byte[] fixedCdxData, string tempFolderPath, bool showDialogs)
        {
            fixedCdxData = null;
            string errorMessage = null;
            bool changed;


            try
            {
                int chemDrawMajorVersion;
                bool ok = IsSupportedChemDrawAndFile(originalCdxData, out chemDrawMajorVersion);
                // Short-circuits: unsupported input never reaches the core overload, so
                // fixedCdxData stays null.
                changed = ok && TryRemoveNestedGroups(chemDrawMajorVersion, originalCdxData, out fixedCdxData, tempFolderPath);
            }
            catch (Exception ex)
            {
                // Exceptions, including NotImplementedException for an unhandled ChemDraw version,
                // become a traced message and an optional dialog instead of propagating.
                errorMessage = ex.Message;
                changed = false;
            }

            if (!string.IsNullOrEmpty(errorMessage))
                Trace.WriteLine("TryRemoveNestedGroups error: " + errorMessage, "ERROR");

            // ShowDialogs can turn a true result into false when the user declines the change.
            if (showDialogs)
                changed = ShowDialogs(changed, errorMessage);

            return changed;
        }

        public static byte[] TryRemoveNestedGroups(byte[] originalCdxData, bool showDialogs)
        {
            byte[] fixedCdxData;
            bool changed = TryRemoveNestedGroups(originalCdxData: originalCdxData, fixedCdxData: out fixedCdxData, tempFolderPath: null, showDialogs: showDialogs);

            // On no change or refusal, the caller gets back the same array it passed in.
            return changed ? fixedCdxData : originalCdxData;
        }

        /// <summary>
        /// Reactants are processed first, then products, and the ChemDraw version is queried once
        /// for all of them. One confirmation covers every compound. An exception on any compound
        /// discards the results already computed for earlier ones, and no NativeFile is replaced.
        /// </summary>
        public static void TryRemoveNestedGroups(ELNReaction elnReaction, bool showDialogs = false)
        {
            if (elnReaction == null)
                return;

            bool changed = false;

            // The concatenation order sets the index shared by allCompounds, fixedFileBytes and
            // fileIsChanged.
            Compound[] allCompounds = elnReaction.Reactants.Concat(elnReaction.Products).ToArray();
            byte[][] fixedFileBytes = new byte[allCompounds.Length][];
            bool[] fileIsChanged = new bool[allCompounds.Length];
            int chemDrawMajorVersion;

            string errorMessage = null;

            if (!IsSupportedChemDraw(out chemDrawMajorVersion))
                return; // no change

            try
            {
                for (int i = 0; i < allCompounds.Length; ++i)
                {
                    bool ok = IsSupportedFile(allCompounds[i].NativeFile);
                    // A null temp path gives each compound its own freshly created and deleted
                    // temp folder.
                    fileIsChanged[i] = ok && TryRemoveNestedGroups(chemDrawMajorVersion, allCompounds[i].NativeFile, out fixedFileBytes[i], null);
                }

                changed = fileIsChanged.Any(x => x);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                changed = false;
            }

            if (!string.IsNullOrEmpty(errorMessage))
                Trace.WriteLine("TryRemoveNestedGroups error: " + errorMessage, "ERROR");

            if (showDialogs)
                changed = ShowDialogs(changed , errorMessage);

            if (changed)
            {
                for (int i = 0; i < allCompounds.Length; ++i)
                {
                    // Only compounds whose conversion reported a change are replaced; the others
                    // keep their original bytes.
                    if (fileIsChanged[i])
                        allCompounds[i].NativeFile = fixedFileBytes[i];
                }
            }
        }

        /// <summary>
        /// Works beside the input file and overwrites it in place once a change is accepted. A
        /// failed write is traced, optionally shown, and reported as false.
        /// </summary>
        public static bool TryRemoveNestedGroups(string cdxFilePath, bool showDialogs = false)
        {
            int chemDrawMajorVersion;
            byte[] originalCdxData;
            byte[] fixedCdxData = null;
            bool changed = false;

            string errorMessage = null;

            try
            {
                // For a bare file name Path.GetDirectoryName yields an empty string, so the core
                // overload then creates its own temp folder.
                var tempFolderPath = Path.GetDirectoryName(cdxFilePath);
                originalCdxData = File.ReadAllBytes(cdxFilePath);
                bool ok = IsSupportedChemDrawAndFile(originalCdxData, out chemDrawMajorVersion);
                changed = ok && TryRemoveNestedGroups(chemDrawMajorVersion, originalCdxData, out fixedCdxData, tempFolderPath);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                changed = false;
            }

            if (!string.IsNullOrEmpty(errorMessage))
                Trace.WriteLine("TryRemoveNestedGroups error: " + errorMessage, "ERROR");

            if (showDialogs)
            {
                changed = ShowDialogs(changed, errorMessage);
            }

            if (changed)
            {
                try
                {
                    File.WriteAllBytes(cdxFilePath, fixedCdxData);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("TryRemoveNestedGroups error: " + ex.Message, "ERROR");
                    if (showDialogs)
                    {
                        ShowErrorDialog(ex.Message);
                    }
                    changed = false;
                }
            }

            return changed;
        }

        /// <summary>
        /// Core step shared by all entry points. It writes the original as RemoveNestedGroups.org
        /// plus an extension, lets the version helper write the .fixed file, and reads that file
        /// back only when a deletion was reported. Versions 12 and below leave ok false without
        /// calling any helper. Versions above 18 throw.
        /// </summary>
        private static bool TryRemoveNestedGroups(int chemDrawMajorVersion, byte[] originalCdxData, out byte[] fixedCdxData, string tempFolderPath)
        {
            var ok = false;
            var createdTempFolder = false;
            string orgFilePath = null;
            string fixedFilePath = null;
            fixedCdxData = null;

            try
            {
                if (string.IsNullOrEmpty(tempFolderPath))
                {
                    tempFolderPath = CreateTempFolder();
                    createdTempFolder = true;
                }

                bool isCDXML = IsCDXML(originalCdxData);

                // The extension follows the detected content, so the working files carry a CDXML
                // or CDX extension that matches their bytes.
                var extension =  isCDXML ? ".cdxml" : ".cdx";
                var originalFileName = "RemoveNestedGroups.org" + extension;
                var fixedFilename = "RemoveNestedGroups.fixed" + extension;

                orgFilePath = Path.Combine(tempFolderPath, originalFileName);
                fixedFilePath = Path.Combine(tempFolderPath, fixedFilename);

                File.WriteAllBytes(orgFilePath, originalCdxData);

                if (chemDrawMajorVersion > 12)
                {
                    switch (chemDrawMajorVersion)
                    {
                        case 13:
                        case 14:
                            ok = ChemdrawNestedGroupsHelper13.TryRemoveNestedGroups(orgFilePath, fixedFilePath);
                            break;
                        case 15:
                            ok = ChemdrawNestedGroupsHelper15.TryRemoveNestedGroups(orgFilePath, fixedFilePath);
                            break;
                        case 16:
                            ok = ChemdrawNestedGroupsHelper16.TryRemoveNestedGroups(orgFilePath, fixedFilePath);
                            break;
                        case 17:
                            ok = ChemdrawNestedGroupsHelper17.TryRemoveNestedGroups(orgFilePath, fixedFilePath);
                            break;
                        case 18:
                            ok = ChemdrawNestedGroupsHelper18.TryRemoveNestedGroups(orgFilePath, fixedFilePath);
                            break;
                        default:
                            throw new NotImplementedException("Checking/removing nested groups has not been implemented for ChemDraw version " + chemDrawMajorVersion);
                    }
                }

                if (ok)
                    fixedCdxData = File.ReadAllBytes(fixedFilePath); // Read fixed molecule
            }
            catch (Exception)
            {
                ok = false;
                // Rethrows so the public overloads can trace and show the message; the finally
                // block still removes the working files.
                throw;
            }
            finally
            {
                // A caller-supplied folder, such as the CDX file's own directory, is kept and only
                // the two working files are removed.
                if (createdTempFolder)
                    DeleteTempFolder(tempFolderPath);
                else
                {
                    DeleteTempFile(orgFilePath);
                    DeleteTempFile(fixedFilePath);
                }
            }

            return ok;
        }

        /// <summary>
        /// With a change, returns the user's answer. Otherwise it returns false and shows the error
        /// dialog only when there is a message, so nothing is shown for a plain no-change result.
        /// </summary>
        private static bool ShowDialogs(bool changed, string errorMessage)
        {
            if (changed)
            {
                changed = ConfirmChangeDialog();
            }
            else if (!string.IsNullOrEmpty(errorMessage))
            {
                ShowErrorDialog(errorMessage);
            }

            return changed;
        }

        private static bool ConfirmChangeDialog()
        {
            using (var form = new ChemdrawNestedGroupsForm())
            {
                form.TopMost = true;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ShowDialog();

                // Only an explicit Yes counts; closing the form any other way is treated as
                // declining.
                return DialogResult.Yes.Equals(form.DialogResult);
            }
        }

        private static void ShowErrorDialog(string errorMessage)
        {
            using (var form = new ChemdrawNestedGroupsErrorForm(errorMessage))
            {
                form.TopMost = true;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ShowDialog();
            }
        }

        private static void DeleteTempFile(string filePath)
        {
            try
            {
                // Paths are still null when an exception occurs before they are assigned.
                if (!string.IsNullOrEmpty(filePath))
                    File.Delete(filePath);
            }
            catch (Exception)
            {
                // ignore cleanup failures
            }
        }

        private static bool IsSupportedChemDrawAndFile(byte[] originalCdxData, out int chemDrawMajorVersion)
        {
            chemDrawMajorVersion = -1;
            // The file check runs first; when it fails the version is never queried and stays -1.
            return IsSupportedFile(originalCdxData) && IsSupportedChemDraw(out chemDrawMajorVersion);
        }

        private static bool IsSupportedChemDraw(out int chemDrawMajorVersion)
        {
            chemDrawMajorVersion = ChemDrawHelper.GetChemDrawMajorVersion();
            return (chemDrawMajorVersion >= MINCHEMDRAWVERSION);
        }

        private static bool IsSupportedFile(byte[] data)
        {
            return IsCdx(data) || IsCDXML(data); // don't check extension
        }

        /// <summary>
        /// Binary CDX is recognised by this fixed leading signature; only the first eight bytes are
        /// compared.
        /// </summary>
        public static bool IsCdx(byte[] input)
        {
            byte[] bytes = Encoding.Default.GetBytes("VjCD0100");

            return ByteMatch(bytes, input);
        }

        public static bool IsCDXML(byte[] input)
        {
            // Decodes the whole array as UTF-8; null input becomes null, which the string overload
            // treats as empty.
            string inputString = ToString(input);

            return IsCDXML(inputString);
        }

        public static bool IsCDXML(string input)
        {
            // Case-insensitive and unanchored, so "<cdxml" anywhere in the decoded text counts as
            // CDXML.
            const string pattern = @"(?i)\<CDXML";
            // Instantiate the regular expression object.
            Regex r = new Regex(pattern, RegexOptions.Singleline);
            // Match the regular expression pattern against a text string.
            Match m = r.Match(input ?? string.Empty);
            return m.Success;
        }

        private static string ToString(byte[] bytes, Encoding encoding = null)
        {
            if (bytes == null) return null;
            encoding = encoding ?? Encoding.UTF8;
            return encoding.GetString(bytes);
        }

        private static bool ByteMatch(byte[] pattern, byte[] input)
        {
            // Input shorter than the signature cannot match; for example, 5 bytes against the
            // 8-byte CDX header returns false.
            if ((input == null) || (input.Length < pattern.Length))
                return false;

            for (var i = 0; i < pattern.Length; ++i)
            {
                if (input[i] != pattern[i])
                    return false;
            }
            return true;
        }

        private static string CreateTempFolder()
        {
            var tempFolderPath = Path.Combine(Path.GetTempPath(), APPLICATIONBASE);
            // random.Next(99999999) yields 0 to 99999998, giving a path such as <temp>\ELN\4711.
            // CreateDirectory also creates the ELN level when it is missing.
            tempFolderPath = Path.Combine(tempFolderPath, random.Next(99999999).ToString());
            Directory.CreateDirectory(tempFolderPath);

            return tempFolderPath;
        }

        private static void DeleteTempFolder(string tempFolderPath)
        {
            try
            {
                // The recursive delete removes the numbered subfolder and its files but leaves the
                // ELN parent.
                Directory.Delete(tempFolderPath, true);
            }
            catch (Exception)
            {
                // silently eat this exception, as temp folder cleanup is left to the operating system
            }
        }
    }
}
