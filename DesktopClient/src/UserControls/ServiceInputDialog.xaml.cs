/*
 * Modal window that creates or edits a service's URL, name and auto-start flag. It writes them
 * into the given IServiceInfo only when OK is pressed, so Cancel leaves the service untouched.
 * Fields are filled in the Loaded handler, after InitializeComponent has built the controls. Every
 * URL edit reruns Validate, which shows the first error, enables OK only for a usable http or
 * https URL, and derives DefaultName from it. While the name field is blank or still equals that
 * default, it follows the URL. DialogResult is true after OK and false after Cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;   // ServiceInfo

namespace DesktopClient.UserControls
{
    /// <summary>
    /// Interaction logic for ServiceInputDialog.xaml
    /// </summary>
    public partial class ServiceInputDialog : Window
    {
        private ServiceInputDialog(IServiceInfo service, string titleText)
        {
            InitializeComponent();

            TitleText = titleText;
            Service = service;
            DefaultName = String.Empty;

            Loaded += Window_Loaded;
        }
        /// <summary>
        /// Opens as a "New service" dialog on ServiceInfo.Empty.
        /// </summary>
        public ServiceInputDialog()
        : this(ServiceInfo.Empty, true)
        {

        }
        /// <summary>
        /// createNew only chooses the window title; the given service object is edited either way.
        /// </summary>
        public ServiceInputDialog(IServiceInfo service, bool createNew=false)
        : this(service, createNew ? "New service" : "Edit service")
        {
        }

        public IServiceInfo Service { get; private set; }
        public string TitleText { get; private set; }
        private string DefaultName { get; set; }
        private bool UseDefaultName { get; set; }


        #region "Event Handlers"

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtUrl.Text = Service.BaseUri == null ? String.Empty : Service.BaseUri.AbsoluteUri;
            txtName.Text = String.IsNullOrWhiteSpace(Service.Name) ? DefaultName : Service.Name;
            UseDefaultName = String.IsNullOrWhiteSpace(txtName.Text) || txtName.Text == DefaultName;

            chkAutoStart.IsChecked = Service.AutoStart;

            Title = TitleText;

            // Runs after UseDefaultName is set, so a blank name is filled with the host derived
            // from the loaded URL.
            Validate();

            txtUrl.Focus();
        }

        private void txtName_GotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            // A still-default name is refreshed to the current DefaultName before being selected,
            // so typing replaces it whole.
            if (UseDefaultName)
            {
                textBox.Text = textBox.Text = DefaultName;
            }
            textBox.SelectAll();
        }

        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            // Clearing the name puts the default back and selects it. When the URL is invalid,
            // DefaultName is empty and the field stays blank.
            if (String.IsNullOrWhiteSpace(textBox.Text))
            {
                textBox.Text = DefaultName;
                textBox.SelectAll();
            }
            // Typing any name other than the default stops URL edits from overwriting it; typing
            // the default back resumes that.
            UseDefaultName = String.IsNullOrWhiteSpace(textBox.Text) || textBox.Text == DefaultName;
        }

        private void txtUrl_GotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;

            textBox.SelectAll();
        }

        private void txtUrl_TextChanged(object sender, TextChangedEventArgs e)
        {
            Validate();
        }

        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // OK is enabled only after Validate accepted this text with Uri.TryCreate as absolute.
            Service.BaseUri = new Uri(txtUrl.Text, UriKind.Absolute);
            Service.Name = txtName.Text;
            // An indeterminate checkbox counts as no auto-start.
            Service.AutoStart = chkAutoStart.IsChecked ?? false;

            DialogResult = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        #endregion


        private void Validate()
        {
            var url = txtUrl.Text ?? String.Empty;
            var error = String.Empty;
            var valid = false;

            if (!url.StartsWith("http://") &&
                !url.StartsWith("https://"))
            {
                error = "Url must begin with http:// or https://";
            }
            else if (url.Trim().Equals("http://") || url.Trim().Equals("https://"))
            {
                error = "Url must contain a hostname";
            }
            else
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    error = "Url is invalid";
                }
                else
                {
                    if (!uri.IsAbsoluteUri)
                    {
                        error = "Url must be absolute";
                    }
                    else if (uri.Scheme != "http" && uri.Scheme != "https")
                    {
                        error = "Url protocol must be http or https";
                    }
                    else
                    {
                        valid = true;
                    }
                }
            }
            txtValidation.Text = error;
            btnOk.IsEnabled = valid;
            DefaultName = valid ? CreateDefaultName(url) : String.Empty;
            if (UseDefaultName)
            {
                txtName.Text = DefaultName;
            }
        }
        /// <summary>
        /// Returns null instead of throwing when the text is not an absolute URI.
        /// </summary>
        private static Uri SafeCreateAbsoluteUri(string urlText)
        {
            Uri uri;
            try
            {
                uri = new Uri(urlText, UriKind.Absolute);
            }
            catch (Exception)
            {
                uri = null;
            }
            return uri;
        }

        private static string CreateDefaultName(string urlText)
        {
            try
            {
                var uri = SafeCreateAbsoluteUri(urlText);
                return CreateDefaultName(uri);
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }
        private static string CreateDefaultName(Uri uri)
        {
            if (uri == null)
            {
                return String.Empty;
            }
            if (!uri.IsDefaultPort)
            {
                return uri.Authority;
            }
            return uri.Host;
        }
    }
}
