using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    public static class Utilities
    {
        /// <summary>
        /// Tells the user about an error. Called from the catch blocks of event handlers, so it
        /// never throws: when no message box can be shown, the message goes to the trace.
        /// </summary>
        public static void ShowError(string message)
        {
            try
            {
                MessageBox.Show(message, "Cutting Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exception)
            {
                Trace.WriteLine(string.Format("{0} ({1})", message, exception.Message), "Error");
            }
        }
    }
}
