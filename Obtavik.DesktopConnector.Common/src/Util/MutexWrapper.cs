/*
 * Claims a machine-wide named mutex that any user can open, either by creating it already owned or
 * by waiting briefly for an existing one. The constructor and GetOwnership record the result in
 * OwnsHandle, and Dispose releases the mutex and closes the handle.
 */
using System;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Obtavik.DesktopConnector.Common.Util
{
    public class MutexWrapper : IDisposable
    {
        public const int DEFAULTTIMEOUT = 200;
        private readonly string _name;
        private readonly Mutex _mutex;

        public string Name
        {
            get { return _name; }
        }

        public bool OwnsHandle { get; private set; }

        public MutexWrapper(string mutexName, int millisecondsTimeout = DEFAULTTIMEOUT)
        {
            _name = mutexName;
            bool createdNew;

            // Initial ownership is granted only when this call creates the mutex; if the name
            // already exists, createdNew is false and ownership has to be waited for separately.
            _mutex = new Mutex(true, mutexName, out createdNew, CreateSecuritySettings());

            if (createdNew)
            {
                OwnsHandle = true;
            }
            else
            {
                GetOwnership(millisecondsTimeout);
            }
        }

        public bool GetOwnership(int millisecondsTimeout = DEFAULTTIMEOUT)
        {
            try
            {
                // WaitOne returns false when another holder keeps the mutex past the timeout,
                // which is 200 ms by default.
                OwnsHandle = _mutex.WaitOne(millisecondsTimeout, false);
            }
            catch (AbandonedMutexException)
            {
                // The wait still grants an abandoned mutex to this thread, so it counts as owned.
                OwnsHandle = true;
            }
            catch (Exception e)
            {
                Trace.Write("MutexWrapper: Exception while trying to acquire ownership of Mutex: " + Name + "\r\n" +
                            e, "ERROR");
                OwnsHandle = false;
            }
            return OwnsHandle;
        }

        protected virtual void Dispose(bool explicitDisposing)
        {
            if (_mutex != null)
            {
                try
                {
                    // ReleaseMutex throws when this thread does not own the mutex, for example
                    // after a failed wait; the exception is ignored so the handle is still
                    // disposed.
                    this._mutex.ReleaseMutex();
                }
                catch (Exception)
                {
                }
                this._mutex.Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private MutexSecurity CreateSecuritySettings()
        {
            // WorldSid grants full control to everyone, so processes running as other users can
            // open the same name.
            MutexAccessRule allUsersAccessRule = new MutexAccessRule(new SecurityIdentifier(
                WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow);

            MutexSecurity securitySettings = new MutexSecurity();
            securitySettings.AddAccessRule(allUsersAccessRule);
            return securitySettings;
        }
    }
}
