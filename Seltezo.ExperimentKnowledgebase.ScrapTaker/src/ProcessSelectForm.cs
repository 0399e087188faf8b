using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    /// <summary>
    /// Lists the applications that show a main window, other than the calling one, and lets the
    /// user pick the one to take a cutting of. The static members move the focus between windows.
    /// </summary>
    public class ProcessSelectForm : Form
    {
        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        private readonly Process _current;

        public ProcessSelectForm(Process current)
        {
            _current = current;
            InitializeComponent();
            FillProcessList();
        }

        /// <summary>
        /// The application the user chose; null until the dialog is closed with OK.
        /// </summary>
        public Process SelectedProcess { get; private set; }

        /// <summary>
        /// Restores the process's main window if it is minimized and brings it to the front.
        /// </summary>
        public static void BringToFront(Process process)
        {
            if (process == null || process.MainWindowHandle == IntPtr.Zero)
            {
                return;
            }

            if (IsIconic(process.MainWindowHandle))
            {
                ShowWindow(process.MainWindowHandle, SW_RESTORE);
            }
            SetForegroundWindow(process.MainWindowHandle);
        }

        /// <summary>
        /// Switches back to the given window; does nothing when there is none.
        /// </summary>
        public static void SwitchWindow(IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero)
            {
                return;
            }

            SwitchToThisWindow(hWnd, true);
        }

        /// <summary>
        /// Activates the given window and gives it the keyboard focus. A form of this process is
        /// activated through WinForms, any other window through user32.
        /// </summary>
        public static void SetWindowFocus(IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero)
            {
                return;
            }

            Form form = Control.FromHandle(hWnd) as Form;
            if (form != null)
            {
                form.Activate();
                form.Focus();
            }
            else
            {
                SetForegroundWindow(hWnd);
            }
        }

        private void FillProcessList()
        {
            processList.Items.Clear();
            int currentId = _current != null ? _current.Id : -1;
            var applications = Process.GetProcesses()
                .Where(p => p.Id != currentId && HasMainWindow(p))
                .OrderBy(p => p.MainWindowTitle, StringComparer.CurrentCultureIgnoreCase);
            foreach (Process process in applications)
            {
                processList.Items.Add(new ProcessItem(process));
            }
            UpdateOkButton();
        }

        private static bool HasMainWindow(Process process)
        {
            try
            {
                return process.MainWindowHandle != IntPtr.Zero && !string.IsNullOrEmpty(process.MainWindowTitle);
            }
            catch (Exception)
            {
                // the process has exited or may not be inspected
                return false;
            }
        }

        private void UpdateOkButton()
        {
            okButton.Enabled = processList.SelectedItem != null;
        }

        private void processList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateOkButton();
        }

        private void processList_DoubleClick(object sender, EventArgs e)
        {
            if (processList.SelectedItem != null)
            {
                okButton.PerformClick();
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            ProcessItem item = processList.SelectedItem as ProcessItem;
            if (item == null)
            {
                return;
            }

            SelectedProcess = item.Process;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            FillProcessList();
        }

        private class ProcessItem
        {
            public ProcessItem(Process process)
            {
                Process = process;
                Text = string.Format("{0} ({1})", process.MainWindowTitle, process.ProcessName);
            }

            public Process Process { get; private set; }

            private string Text { get; set; }

            public override string ToString()
            {
                return Text;
            }
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.promptLabel = new System.Windows.Forms.Label();
            this.processList = new System.Windows.Forms.ListBox();
            this.refreshButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // promptLabel
            // 
            this.promptLabel.AutoSize = true;
            this.promptLabel.Location = new System.Drawing.Point(9, 9);
            this.promptLabel.Name = "promptLabel";
            this.promptLabel.TabIndex = 0;
            this.promptLabel.Text = "Select the application to take a cutting of:";
            // 
            // processList
            // 
            this.processList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.processList.IntegralHeight = false;
            this.processList.Location = new System.Drawing.Point(12, 28);
            this.processList.Name = "processList";
            this.processList.Size = new System.Drawing.Size(449, 125);
            this.processList.TabIndex = 1;
            this.processList.SelectedIndexChanged += new System.EventHandler(this.processList_SelectedIndexChanged);
            this.processList.DoubleClick += new System.EventHandler(this.processList_DoubleClick);
            // 
            // refreshButton
            // 
            this.refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.refreshButton.Location = new System.Drawing.Point(12, 162);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(75, 23);
            this.refreshButton.TabIndex = 2;
            this.refreshButton.Text = "Refresh";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(305, 162);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(386, 162);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // ProcessSelectForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(473, 197);
            this.Controls.Add(this.promptLabel);
            this.Controls.Add(this.processList);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "ProcessSelectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Take Cutting of Application";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label promptLabel;
        private System.Windows.Forms.ListBox processList;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        #endregion
    }
}
