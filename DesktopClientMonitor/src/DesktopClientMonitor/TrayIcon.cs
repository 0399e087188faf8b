/*
 * Wraps a WinForms NotifyIcon as a disposable tray icon built from a list of menu item
 * descriptions. The constructor creates the icon and turns each MenuItem into a ToolStripMenuItem
 * inside one context menu strip. It then shows the icon at once. When left-click is enabled, a
 * left click opens that same context menu through reflection. Dispose releases the menu strip on
 * its owning thread before the icon itself.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DesktopClientMonitor
{
    public class TrayIcon
        : IDisposable
    {
        /// <summary>
        /// Returned by MenuItem.Size whenever no non-empty size was set.
        /// </summary>
        public static readonly Size DEFAULTMENUITEMSIZE = new Size(187, 22);

        private NotifyIcon _notifyIcon;

        public bool Visible
        {
            get
            {
                return _notifyIcon.Visible;
            }

            set
            {
                _notifyIcon.Visible = value;
            }
        }

        /// <summary>
        /// A null or empty menuItems sequence yields an icon with no context menu.
        /// </summary>
        public TrayIcon(Icon icon, System.Collections.Generic.IEnumerable<MenuItem> menuItems, bool enableLeftClick = true)
        {
            _notifyIcon = CreateNotifyIcon(icon, menuItems, enableLeftClick);
            _notifyIcon.Visible = true;
        }

        /// <summary>
        /// The timeout is in milliseconds, so the default of 10000 asks for ten seconds.
        /// </summary>
        public void ShowToolTip(string title, string text, ToolTipIcon icon = ToolTipIcon.Info, int timeout = 10000)
        {
            _notifyIcon.ShowBalloonTip(timeout, title, text, icon);
        }

        public void Dispose()
        {
            if (_notifyIcon != null)
            {
                // The menu strip is disposed first, while the icon still holds its reference.
                Dispose(_notifyIcon.ContextMenuStrip);
                _notifyIcon.Dispose();
            }
        }

        private void Dispose(Control control)
        {
            if (control == null)
            {
                return;
            }

            // Off the UI thread, the method re-enters itself on the control's thread through the
            // blocking Invoke, then returns so the control is not disposed a second time.
            if (control.InvokeRequired)
            {
                control.Invoke(new MethodInvoker(() => { Dispose(control); }));
                return;
            }

            control.Dispose();
        }

        private static NotifyIcon CreateNotifyIcon(Icon icon, System.Collections.Generic.IEnumerable<MenuItem> menuItems, bool enableLeftClick)
        {
            NotifyIcon notifyIcon = new NotifyIcon
            {
                Icon = icon,
            };

            if (enableLeftClick)
            {
                notifyIcon.MouseClick += OnMouseClick;
            }

            // Count() walks the sequence, and CreateContextMenuStrip walks it again, so a lazy
            // sequence runs twice.
            if (menuItems != null && menuItems.Count() > 0)
            {
                notifyIcon.ContextMenuStrip = CreateContextMenuStrip(menuItems);
            }

            return notifyIcon;
        }

        private static ContextMenuStrip CreateContextMenuStrip(System.Collections.Generic.IEnumerable<MenuItem> menuItems)
        {
            var result = new ContextMenuStrip();

            result.Items.AddRange(menuItems.Select(x => CreateToolStripMenuItem(x)).ToArray());

            return result;
        }

        private static ToolStripMenuItem CreateToolStripMenuItem(MenuItem menuItem)
        {
            var result = new ToolStripMenuItem
            {
                Name = menuItem.Name,
                Size = menuItem.Size,
                Text = menuItem.Text
            };

            if (menuItem.clickAction != null)
            {
                // Invoke is converted to an EventHandler, so the action receives the menu item as
                // sender plus the click's event args.
                result.Click += menuItem.clickAction.Invoke;
            }

            return result;
        }

        private static void OnMouseClick(object sender, MouseEventArgs e)
        {
            var notifyIcon = sender as NotifyIcon;
            // Right clicks are ignored here and go to the NotifyIcon's own context menu handling.
            if (notifyIcon != null && e.Button == MouseButtons.Left)
            {
                var type = typeof(NotifyIcon);
                // ShowContextMenu is a non-public NotifyIcon instance method, so it is found by
                // reflection to open the strip on a left click.
                var method = type.GetMethod("ShowContextMenu", BindingFlags.NonPublic | BindingFlags.Instance);
                method.Invoke(notifyIcon, null);
            }
        }

        public class MenuItem
        {
            public string Name { get; set; }
            public string Text { get; set; }
            public Size Size {
                get
                {
                    // An empty size, meaning zero width and zero height, falls back to the
                    // default. For example, new Size(0, 0) reads back as 187 by 22.
                    if (!_size.IsEmpty)
                    {
                        return _size;
                    }

                    return DEFAULTMENUITEMSIZE;
                }
                set
                {
                    _size = value;
                }
            }

            private Size _size = Size.Empty;
            public Action<object, EventArgs> clickAction { get; set; }

            public MenuItem(string name, string text, Size size, Action<object, EventArgs> clickAction)
            {
                Name = name;
                Text = text;
                Size = size;
                this.clickAction = clickAction;
            }

            /// <summary>
            /// Passes Size.Empty, so the getter returns DEFAULTMENUITEMSIZE.
            /// </summary>
            public MenuItem(string name, string text, Action<object, EventArgs> clickAction)
                : this(name, text, Size.Empty, clickAction)
            {
            }
        }
    }
}
