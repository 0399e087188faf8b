/*
 * Shows Windows Forms forms from any thread by running their creation and display on the
 * application's UI thread. On first use a Lazy picks one launcher for the process: the WPF
 * dispatcher when a WPF Application is running, otherwise the first open top-level unowned form as
 * the invoker, otherwise it throws. Both launchers share the base class's Show and ShowDialog and
 * differ only in how InvokeFunc reaches the UI thread. Show can block the caller until the form
 * closes by pairing a ManualResetEvent with the form's FormClosed event.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;

namespace LordaTix.Common
{
    public static class FormLauncher
    {
        /// <summary>
        /// The choice is made once, on first call; Lazy also caches an InvalidOperationException
        /// from CreateInstance and rethrows it on every later call, so creation is not retried
        /// after it fails.
        /// </summary>
        private static readonly Lazy<IInternalLauncher> _lazyInternalLauncher = new Lazy<IInternalLauncher>(InternalLauncherBase.CreateInstance);
        private static IInternalLauncher _internalLauncher => _lazyInternalLauncher.Value;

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
                    // The handle is set by the FormClosed handler that Show attaches, so the loop
                    // below ends only once the form has closed.
                    TForm form = _internalLauncher.Show(formFunc, manual);
                    // Waits in 10 ms slices and pumps the calling thread's Windows Forms messages
                    // between them, so a caller on the UI thread keeps handling input and
                    // painting, including for the form it is waiting on.
                    while (!manual.WaitOne(10))
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                    return form;
                }
            }
            return _internalLauncher.Show(formFunc, null);
        }

        private interface IInternalLauncher
        {
            TForm Show<TForm>(Func<TForm> formFunc, ManualResetEvent waitHandle) where TForm : System.Windows.Forms.Form;
            TForm ShowDialog<TForm>(Func<TForm> formFunc) where TForm : System.Windows.Forms.Form;
        }

        private abstract class InternalLauncherBase : IInternalLauncher
        {
            protected InternalLauncherBase()
            {
            }

            protected abstract TForm InvokeFunc<TForm>(Func<TForm> func) where TForm : System.Windows.Forms.Form;
            public static IInternalLauncher CreateInstance()
            {
                IInternalLauncher launcher;
                // WPF is tried first, so an app with both a WPF Application and open forms uses
                // the WPF dispatcher.
                if (InternalLauncherWpf.TryCreateInstance(out launcher))
                {
                    return launcher;
                }
                if (InternalLauncherForms.TryCreateInstance(out launcher))
                {
                    return launcher;
                }
                throw new InvalidOperationException("InternalLauncherBase: Cannot create IInternalLauncher");
            }

            public TForm Show<TForm>(Func<TForm> formFunc, ManualResetEvent waitHandle) where TForm : System.Windows.Forms.Form
            {
                TForm form;
                // The whole body runs on the UI thread, so the form is created, hooked and shown
                // there; Show does not block, so the form is returned while it is still open.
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


            public TForm ShowDialog<TForm>(Func<TForm> formFunc) where TForm : System.Windows.Forms.Form
            {
                return this.InvokeFunc<TForm>(() =>
                {
                    TForm dlg = formFunc();
                    // ShowDialog blocks until the dialog closes, so the form returned is already
                    // closed.
                    dlg.ShowDialog();
                    return dlg;
                });
            }
        }

        private class InternalLauncherForms : FormLauncher.InternalLauncherBase
        {
            private readonly ISynchronizeInvoke _invoker;

            private InternalLauncherForms(ISynchronizeInvoke invoker)
            {
                _invoker = invoker;
            }

            protected override TForm InvokeFunc<TForm>(Func<TForm> func)
            {
                // Invoke blocks until func has run on the invoker's thread, so result is filled in
                // before it is returned; on that thread itself func runs directly.
                if (_invoker.InvokeRequired)
                {
                    TForm result = default(TForm);
                    _invoker.Invoke(new Action(() => result = func()), new object[0]);
                    return result;
                }
                return func();
            }

            public static bool TryCreateInstance(out IInternalLauncher launcher)
            {
                ISynchronizeInvoke invoker = FindInvoker();
                if (invoker != null)
                {
                    launcher = new InternalLauncherForms(invoker);
                    return true;
                }
                launcher = null;
                return false;
            }




            private static ISynchronizeInvoke FindInvoker()
            {
                // Takes the first open form that is top-level and has no owner, in OpenForms
                // order; with none, this launcher cannot be created.
                foreach (Form form in System.Windows.Forms.Application.OpenForms)
                {
                    if (form.TopLevel && (form.Owner == null))
                    {
                        return form;
                    }
                }
                return null;
            }
        }

        private class InternalLauncherWpf : InternalLauncherBase
        {
            private readonly System.Windows.Application _wpfApp;

            private InternalLauncherWpf(System.Windows.Application wpfApp)
            {
                _wpfApp = wpfApp;
            }

            protected override TForm InvokeFunc<TForm>(Func<TForm> func)
            {
                // Dispatcher.Invoke runs func on the WPF UI thread and waits for its return value;
                // calls already on that thread run func directly.
                if (!this._wpfApp.Dispatcher.CheckAccess())
                {
                    return this._wpfApp.Dispatcher.Invoke<TForm>(func);
                }
                return func();
            }

            public static bool TryCreateInstance(out IInternalLauncher launcher)
            {
                if (System.Windows.Application.Current != null)
                {
                    launcher = new InternalLauncherWpf(System.Windows.Application.Current);
                    return true;
                }
                launcher = null;
                return false;
            }
        }
    }
}
