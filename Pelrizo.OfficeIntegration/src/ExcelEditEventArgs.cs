using System;

namespace Pelrizo.OfficeIntegration
{
    /// <summary>
    /// Progress of an Excel edit session (ExcelStarterForm.ExcelStatusUpdate)
    /// </summary>
    public class ExcelEditStatusUpdateEventArgs : EventArgs
    {
        string statusMessage;
        bool ready;

        public ExcelEditStatusUpdateEventArgs(string statusMessage)
        {
            this.statusMessage = statusMessage;
            this.ready = false;
        }

        public ExcelEditStatusUpdateEventArgs(string statusMessage, bool ready)
        {
            this.statusMessage = statusMessage;
            this.ready = ready;
        }

        public string StatusMessage
        {
            get { return statusMessage; }
        }

        /// <summary>
        /// True once the workbook is open in Excel for the user
        /// </summary>
        public bool Ready
        {
            get { return ready; }
        }
    }

    /// <summary>
    /// The end of an Excel edit session (ExcelStarterForm.ExcelEditComplete)
    /// </summary>
    public class ExcelEditCompleteEventArgs : EventArgs
    {
        private string[] _imagePaths = null;

        public ExcelEditCompleteEventArgs()
        {
            Error = ExcelInteropError.None;
        }

        public ExcelEditCompleteEventArgs(string path, ExcelInteropError error)
        {
            Path = path;
            Error = error;
        }

        public enum ExcelInteropError
        {
            None = 0,
            UnknownError = 2,
            MissingRequirement = 3
        }

        /// <summary>
        /// The workbook file that was edited
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// True when the user saved changes to the workbook (or the session was told to treat it as changed)
        /// </summary>
        public bool DataChanged { get; set; }

        /// <summary>
        /// The pictures written of the changed workbook (images/imageNNN.png)
        /// </summary>
        public string[] ImagePaths
        {
            get
            {
                return _imagePaths ?? new string[0];
            }
            set
            {
                _imagePaths = value;
            }
        }

        /// <summary>
        /// images/image.info: the name of each picture, separated by ':'; written when the workbook changed
        /// </summary>
        public string InfoPath { get; set; }

        public ExcelInteropError Error { get; set; }

        public string ErrorMessage { get; set; }
    }
}
