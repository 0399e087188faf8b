/*
 * Saves the current Windows clipboard contents as a data object and puts them back later. Any
 * clipboard exception is swallowed, so callers get null from a failed backup and a silent no-op
 * from a failed restore.
 */
using System;
using System.Windows;

namespace Pelrizo.OfficeIntegration
{
    public class ClipboardHelper
    {
        /// <summary>
        /// Backup and restore Windows clipboard.
        /// </summary>
        /// <returns></returns>
        public static IDataObject BackupClipboard()
        {
            IDataObject clipboard = null;
            try
            {
                clipboard = Clipboard.GetDataObject();
            }
            catch (Exception)
            {
            }
            return clipboard;
        }

        /// <summary>
        /// Backup and restore Windows clipboard.
        /// </summary>
        /// <param name="data"></param>
        public static void RestoreClipboard(IDataObject data)
        {
            try
            {
                // A null backup, as returned after a failed read, leaves the clipboard untouched.
                if (data != null)
                {
                    // Passing true keeps the data on the clipboard after this process exits.
                    Clipboard.SetDataObject(data, true);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
