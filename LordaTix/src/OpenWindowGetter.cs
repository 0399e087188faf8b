/*
 * Lists the titles of visible top-level windows through Win32 calls. GetOpenWindows enumerates
 * windows with EnumWindows and skips the shell window, hidden windows and untitled windows. It
 * maps each remaining handle to its title.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace LordaTix
{
    public static class OpenWindowGetter
    {
        [DllImport("USER32.DLL")]
        private static extern bool EnumWindows(EnumWindowsProc enumFunc,
        int lParam);

        [DllImport("USER32.DLL")]
        private static extern int GetWindowText(IntPtr hWnd,
        StringBuilder lpString, int nMaxCount);

        [DllImport("USER32.DLL")]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("USER32.DLL")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("USER32.DLL")]
        private static extern IntPtr GetShellWindow();

        private delegate bool EnumWindowsProc(IntPtr hWnd, int lParam);

        public static IDictionary<IntPtr, string> GetOpenWindows()
        {
            IntPtr lShellWindow = GetShellWindow();
            Dictionary<IntPtr, string> lWindows = new Dictionary<IntPtr, string>();

            // The callback returns true in every case, so enumeration continues over all windows.
            EnumWindows(delegate (IntPtr hWnd, int lParam)
            {
                if (hWnd == lShellWindow) return true;
                if (!IsWindowVisible(hWnd)) return true;

                int length = GetWindowTextLength(hWnd);
                if (length == 0) return true;

                StringBuilder builder = new StringBuilder(length);
                // GetWindowTextLength does not count the terminating null, so length + 1 is passed
                // as the maximum. For a 5-character title, 6 lets all five characters be copied.
                GetWindowText(hWnd, builder, length + 1);

                lWindows[hWnd] = builder.ToString();
                return true;

            }, 0);

            return lWindows;
        }

    }
}
