using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace Pelrizo.OfficeIntegration
{
    /// <summary>
    /// Calls into Excel that wait while Excel is busy.
    /// </summary>
    public static class ExcelInterop
    {
        // Excel refuses calls while it is busy (a cell or a dialog is being edited, or it is still starting)
        private const int RPC_E_CALL_REJECTED = unchecked((int)0x80010001);
        private const int RPC_E_SERVERCALL_RETRYLATER = unchecked((int)0x8001010A);
        private const int VBA_E_IGNORE = unchecked((int)0x800AC472);
        private const int RETRY_INTERVAL = 100;

        /// <summary>
        /// Runs a call into Excel and returns its result. While Excel refuses the call because it is busy, the call
        /// is tried again until timeoutMilliseconds have passed; then Excel's exception is thrown.
        /// </summary>
        public static T ExecuteCOM<T>(Func<T> call, int timeoutMilliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    return call();
                }
                catch (COMException e) when (IsBusy(e) && watch.ElapsedMilliseconds < timeoutMilliseconds)
                {
                    Trace.WriteLine(string.Format("ExcelInterop: Excel is busy (0x{0:X8}), trying again", e.ErrorCode), "VERBOSE");
                    Thread.Sleep(RETRY_INTERVAL);
                }
            }
        }

        /// <summary>
        /// Runs a call into Excel. While Excel refuses the call because it is busy, the call is tried again until
        /// timeoutMilliseconds have passed; then Excel's exception is thrown.
        /// </summary>
        public static void ExecuteCOM(Action call, int timeoutMilliseconds)
        {
            ExecuteCOM<bool>(() =>
            {
                call();
                return true;
            }, timeoutMilliseconds);
        }

        /// <summary>
        /// True when the exception is Excel refusing a call because it is busy
        /// </summary>
        public static bool IsBusy(Exception e)
        {
            COMException comException = e as COMException;
            return comException != null
                && (comException.ErrorCode == RPC_E_CALL_REJECTED
                    || comException.ErrorCode == RPC_E_SERVERCALL_RETRYLATER
                    || comException.ErrorCode == VBA_E_IGNORE);
        }
    }
}
