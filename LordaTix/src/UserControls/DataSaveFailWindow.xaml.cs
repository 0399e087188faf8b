/*
 * Shows why a save to the notebook failed and offers three ways out: rerun the caller's save
 * delegate, write the caller's bytes to a local file, or discard the changes. The constructor
 * builds the heading, the filtered error text and a legend that names only the options actually
 * available. The Loaded handler then enables the matching buttons. Each button handler sets Result
 * before closing, so the caller reads Result, and FilePath after a file save, once the window is
 * shut. Closing from the title bar leaves Result at None.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using LordaTix.Notebook.Models;

namespace LordaTix.UserControls
{
    /// <summary>
    /// Interaction logic for DataSaveFailWindow.xaml
    /// </summary>
    public partial class DataSaveFailWindow : Window
    {
        /// <summary>
        /// Outcome the caller reads after the window closes; None means no button finished its
        /// action.
        /// </summary>
        public enum DataSaveResult
        {
            None = 0,
            Saved,
            SavedToFile,
            Cancelled
        }

        /// <summary>
        /// Repeats the original save; when null, the legend drops the retry wording and the Try
        /// Again button stays disabled.
        /// </summary>
        private Func<Task<NotebookRestResult>> TryAgainFunc { get; set; }

        public DataSaveResult Result { get; private set; }

        /// <summary>
        /// Heading, ErrorMessage and Legend are dependency properties because the XAML binds to
        /// them by ElementName.
        /// </summary>
        public string Heading
        {
            get { return (string)GetValue(HeadingProperty); }
            set { SetValue(HeadingProperty, value); }
        }

        private string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        private string Legend
        {
            get { return (string)GetValue(LegendProperty); }
            set { SetValue(LegendProperty, value); }
        }

        /// <summary>
        /// Bytes written by Save to File; null or empty disables that button and drops the file
        /// option from the legend.
        /// </summary>
        private byte[] FileData { get; set; }
        /// <summary>
        /// Set as soon as a path is chosen in the save dialog, before the write is attempted.
        /// </summary>
        public string FilePath { get; private set; }
        private string SuggestedFilename { get; set; }
        private string FileFilter { get; set; }

        private PropertyInfo DataContextItemSelectedProperty { get; set; }

        public static readonly DependencyProperty HeadingProperty =
            DependencyProperty.Register("Heading", typeof(string), typeof(DataSaveFailWindow), new FrameworkPropertyMetadata("-"));

        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(string), typeof(DataSaveFailWindow), new FrameworkPropertyMetadata("-"));

        public static readonly DependencyProperty LegendProperty =
            DependencyProperty.Register("Legend", typeof(string), typeof(DataSaveFailWindow), new FrameworkPropertyMetadata("-"));

        public DataSaveFailWindow(string objectDescription, string destination, string errorMessage, byte[] fileData, string suggestedFilename, string fileFilter, Func<Task<NotebookRestResult>> tryAgainFunc)
        {
            Heading = "Could not save your " + objectDescription + " to " + destination;
            // Only messages that GetMappedErrorMessage recognizes are shown; any other message
            // becomes an empty string, so the red text is blank.
            this.ErrorMessage = GetMappedErrorMessage(errorMessage);
            FileData = fileData;
            SuggestedFilename = suggestedFilename;
            FileFilter = fileFilter;
            TryAgainFunc = tryAgainFunc;
            Result = DataSaveResult.None;
            // Always force window to front.
            Topmost = true;

            InitializeComponent();

            Loaded += Window_Loaded;
            // Topmost is cleared once the content has rendered, so the window comes to the front
            // only when first shown.
            ContentRendered += Window_ContentRendered;

            // With both options and destination "ELN", the legend reads "You can try saving to ELN
            // again, save your X to a local file or click "Cancel"…".
            if (TryAgainFunc != null)
            {
                var fileDataMessage = FileData != null && FileData.Length > 0
                    ? ", save your " + objectDescription + " to a local file"
                    : string.Empty;
                Legend =
                    string.Format(
                        "You can try saving to {0} again{1} or click \"Cancel\" to discard your changes",
                        destination,
                        fileDataMessage,
                        objectDescription);
            }
            else
            {
                var fileDataMessage = FileData != null && FileData.Length > 0
                    ? "Save your " + objectDescription + " to a local file or "
                    : string.Empty;
                Legend =
                    string.Format(
                        "{0}click \"Cancel\" to discard your changes",
                        fileDataMessage);
            }
        }

        private void EnableButtons()
        {
            btnSaveToFile.IsEnabled = FileData != null && FileData.Length > 0;
            btnTryAgain.IsEnabled = (TryAgainFunc != null);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            EnableButtons();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            Topmost = false;
        }

        private async void btnTryAgain_Click(object sender, RoutedEventArgs e)
        {
            var saveStart = DateTime.Now;
            // Remembers any existing cursor override so it can be restored afterwards.
            var mouseCursor = Mouse.OverrideCursor;

            Mouse.OverrideCursor = Cursors.Wait;
            // Hides the previous error while the retry runs.
            txtErrorMessage.Visibility = Visibility.Hidden;
            var retVal = await TryAgainFunc();
            if (retVal.Success)
            {
                Result = DataSaveResult.Saved;
                Close();
            }
            else
            {
                // slow this update down to get the pseudo wait effect
                const int minWaitTime = 500;
                var t = DateTime.Now - saveStart;
                // If the retry fails after 120 ms, delay is 380, so the wait cursor shows for at
                // least 500 ms; slower failures get no extra wait.
                var delay = minWaitTime - (int)t.TotalMilliseconds;
                if (delay > 0)
                {
                    await Task.Delay(delay);
                }
                ErrorMessage = GetMappedErrorMessage(retVal.ErrorMessage);
                txtErrorMessage.Visibility = Visibility.Visible;
            }

            // Restores the cursor on both paths; on success the window has already closed.
            Mouse.OverrideCursor = mouseCursor;
        }

        private async void btnSaveToFile_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog
            {
                FileName = SuggestedFilename,
                DefaultExt = Path.GetExtension(SuggestedFilename),
                Filter = FileFilter,
            };
            var result = dialog.ShowDialog();
            if (result == true)
            {
                FilePath = dialog.FileName;
                try
                {
                    // FileMode.Create overwrites an existing file. Any open or write exception
                    // shows its message and keeps the dialog open for another attempt.
                    using (var file = File.Open(FilePath, FileMode.Create, System.IO.FileAccess.Write))
                        await file.WriteAsync(FileData, 0, FileData.Length);

                    Result = DataSaveResult.SavedToFile;
                    Close();
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = DataSaveResult.Cancelled;
            Close();
        }

        /// <summary>
        /// Passes through messages that start with the file-size text, replaces the null compound
        /// image message with a friendlier hint, and hides everything else as an empty string.
        /// </summary>
        private string GetMappedErrorMessage(string originalMessage)
        {
            if (originalMessage.StartsWith("Your file is too large"))
            {
                return originalMessage;
            }

            if (originalMessage.Contains("Compound image is null"))
            {
                return "No image was created, did you try to save an empty sketch?";
            }

            return string.Empty;
        }
    }
}
