/*
 * Static wrappers around user32 SendMessage that toggle a window's redrawing, set an edit
 * control's cue banner and set a window's non-client active state. Boolean arguments become wParam
 * 1 or 0.
 */
using System;
using System.Runtime.InteropServices;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    class WinAPI
    {
        private class Msg
        {
            public const int WM_SETREDRAW = 0x000B;
            public const int WM_NCACTIVATE = 0x0086;
            public const int WM_SETCUEBANNER = 0x1501;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        public static void SetRedraw(IntPtr hWnd, bool redraw)
        {
            SendMessage(hWnd, Msg.WM_SETREDRAW, redraw ? new IntPtr(1) : new IntPtr(0), new IntPtr(0));
        }

        public static void SetCueBanner(IntPtr hWnd, string text)
        {
            // The text is copied into unmanaged UTF-16 memory for lParam. It is freed right after
            // SendMessage returns, because SendMessage does not return until the window has
            // handled the message.
            IntPtr p = Marshal.StringToHGlobalUni(text);
            SendMessage(hWnd, Msg.WM_SETCUEBANNER, new IntPtr(1), p);
            Marshal.FreeHGlobal(p);
        }

        public static void NcActivate(IntPtr hWnd, bool value)
        {
            SendMessage(hWnd, Msg.WM_NCACTIVATE, value ? new IntPtr(1) : new IntPtr(0), new IntPtr(0));
        }
    }
}
