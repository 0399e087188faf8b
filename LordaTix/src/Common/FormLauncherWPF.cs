/*
 * Shows Windows Forms forms from a WPF application by running their creation and display on the
 * WPF Application's dispatcher thread. The dispatcher is taken from Application.Current on first
 * use and cached; with no WPF application the first call throws, which IsCalledFromWPFApp lets
 * callers check beforehand. Show can wait for the form to close, using a nested dispatcher frame
 * on the UI thread and a ManualResetEvent on any other thread.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Forms;


namespace LordaTix.Common
{
    public static class FormLauncherWPF
    {
        private static readonly Lazy<InternalLauncherWpf> _lazyInternalLauncher = new Lazy<InternalLauncherWpf>(InternalLauncherWpf.CreateInstance);
        private static InternalLauncherWpf _internalLauncher => _lazyInternalLauncher.Value;

        public static bool IsCalledFromWPFApp()
        {
            return System.Windows.Application.Current != null;
        }

        public static TForm ShowDialog<TForm>(Func<TForm> formFunc) where TForm : System.Windows.Forms.Form
        {
            return _internalLauncher.ShowDialog(formFunc);
        }

        public static TForm Show<TForm>(Func<TForm> formFunc, bool waitUntilClosed) where TForm : System.Windows.Forms.Form
        {
            if (waitUntilClosed)
            {
                using (ManualResetEvent manual = new ManualResetEvent(false))
                {
                    TForm form = _internalLauncher.Show(formFunc, manual);
                    // On the dispatcher thread a blocking wait would stop the form, which lives on
                    // that thread, from getting messages, so a nested frame keeps the dispatcher
                    // pumping until FormClosed ends it; the ManualResetEvent is not waited on in
                    // this branch.
                    if (System.Windows.Application.Current.Dispatcher.CheckAccess())
                    {
                        System.Windows.Threading.DispatcherFrame frame = new System.Windows.Threading.DispatcherFrame();
                        form.FormClosed += (s, e) => frame.Continue = false;
                        System.Windows.Threading.Dispatcher.PushFrame(frame);
                    }
                    else
                    {
                        // Off the UI thread the caller blocks until the FormClosed handler
                        // attached in Show sets the handle.
                        manual.WaitOne();
                    }
                    return form;
                }
            }
            return _internalLauncher.Show(formFunc, null);
        }

        private class InternalLauncherWpf
        {
            private readonly System.Windows.Application _wpfApp;

            private InternalLauncherWpf(System.Windows.Application wpfApp)
            {
                _wpfApp = wpfApp;
            }
            public static InternalLauncherWpf CreateInstance()
            {
                if (System.Windows.Application.Current != null)
                {
                    return new InternalLauncherWpf(System.Windows.Application.Current);
                }
                throw new InvalidOperationException("InternalLauncherWpf: No current WPF application found");
            }
            public TForm Show<TForm>(Func<TForm> formFunc, ManualResetEvent waitHandle) where TForm : System.Windows.Forms.Form
            {
                TForm form;
                return this.InvokeFunc<TForm>(delegate
                {
                    form = formFunc();
                    if (waitHandle != null)
                    {
                        Form form2 = form;
                        form2.FormClosed += (s, e) => waitHandle.Set();
                    }
                    form.Show();
                    return form;
                });
            }

            /// <summary>
            /// The dialog runs modally on the dispatcher thread, so the call returns only after it
            /// closes.
            /// </summary>
            public TForm ShowDialog<TForm>(Func<TForm> formFunc) where TForm : System.Windows.Forms.Form
            {
                return this.InvokeFunc<TForm>(() =>
                {
                    TForm dlg = formFunc();
                    dlg.ShowDialog();
                    return dlg;
                });
            }
            /// <summary>
            /// Dispatcher.Invoke blocks the caller until func has run on the UI thread and returns
            /// its value; on that thread func runs directly.
            /// </summary>
            private T InvokeFunc<T>(Func<T> func)
            {
                if (!this._wpfApp.Dispatcher.CheckAccess())
                {
                    return this._wpfApp.Dispatcher.Invoke<T>(func);
                }
                return func();
            }
        }
    }
}
