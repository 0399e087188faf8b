/*
 * Shows an ImageSelectWindow modally on a dedicated STA thread and blocks the caller until it
 * closes, then returns the chosen paths and whether the user cancelled. The Try overloads turn any
 * exception from that thread into a false result with its message, leaving selectedImagePaths null
 * and cancelled false.
 */
using System;
using System.Windows;
using System.Threading;
using LordaTix.Common;
using System.Windows.Interop;
using LordaTix.UserControls;

namespace LordaTix.Notebook.Action
{
    public class ImageSelector
    {
        public static bool TrySelectImages(string[] imagePaths, string[] fileInfo, int maxItemsSelected, string objectDescription, out string[] selectedImagePaths, out bool cancelled, out string errorMessage)
        {
            // Same as the overload below, with thumbnailPaths null.
            return TrySelectImages(imagePaths, null, fileInfo, maxItemsSelected, objectDescription, out selectedImagePaths, out cancelled, out errorMessage);
        }

        public static bool TrySelectImages(string[] imagePaths, string[] thumbnailPaths, string[] fileInfo, int maxItemsSelected, string objectDescription, out string[] selectedImagePaths, out bool cancelled, out string errorMessage)
        {
            try
            {
                SelectImages(imagePaths, thumbnailPaths, fileInfo, maxItemsSelected, objectDescription, out selectedImagePaths, out cancelled);
                errorMessage = String.Empty;
                return true;
            }
            catch (Exception ex)
            {
                selectedImagePaths = null;
                cancelled = false;
                errorMessage = ex.Message;
                return false;
            }
        }


        private static void SelectImages(string[] imagePaths, string[] thumbnailPaths, string[] fileInfo, int maxItemsSelected, string objectDescription, out string[] selectedImagePaths, out bool cancelled)
        {
            ImageSelectWindow win = null;
            Exception threadError = null;

            // Exceptions are caught on the new thread and stored, since one left unhandled there
            // would not reach the caller through Join.
            var thread = new Thread(() =>
            {
                try
                {
                    win = new ImageSelectWindow(imagePaths, thumbnailPaths, fileInfo, maxItemsSelected, objectDescription);
                    win.ShowDialog();
                }
                catch (Exception ex)
                {
                    threadError = ex;
                }
            });

            // The window must be created and shown on an STA thread; IsBackground keeps this
            // thread from holding the process open.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            // Join returns once ShowDialog has returned, so the window's results are final before
            // they are read below.
            thread.Join();

            if (threadError != null)
                throw new Exception(threadError.Message, threadError);

            selectedImagePaths = win.SelectedImagePaths;
            cancelled = win.Cancelled;
        }
    }
}
