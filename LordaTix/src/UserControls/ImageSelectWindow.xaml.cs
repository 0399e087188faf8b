using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace LordaTix.UserControls
{
    /// <summary>
    /// A window allowing the user to select a number of images from a subset
    /// </summary>
    public partial class ImageSelectWindow : Window
    {
        #region Private Members

        /// <summary>
        /// Hold the data for this window
        /// </summary>
        private ImageListViewModel _imageListViewModel;

        #endregion

        #region Public Properties

        /// <summary>
        /// Get/Set whether upload has been cancelled or not
        /// </summary>
        public bool Cancelled { get; set; }

        /// <summary>
        /// After close, this is the locations of the images selected to export
        /// </summary>
        public string[] SelectedImagePaths { get; private set; }

        #endregion

        #region Dependency Properties

        private PropertyInfo DataContextItemSelectedProperty { get; set; }
        
        #endregion

        #region Constructor

        /// <summary>
        /// Create an instant of <see cref="ImageSelectWindow"/>
        /// </summary>
        /// <param name="imagePaths">Paths of image files to import</param>
        /// <param name="thumbnailPaths">Paths fpr thumbnail files to use</param>
        /// <param name="fileInfo">Names of images</param>
        /// <param name="maxItemsSelected">The maximum allowed items that can be selected</param>
        /// <param name="objectDescription">Type of images being imported</param>
        public ImageSelectWindow(IEnumerable<string> imagePaths, IEnumerable<string> thumbnailPaths, IEnumerable<string> fileInfo, int maxItemsSelected, string objectDescription)
        {
            _imageListViewModel = new ImageListViewModel(imagePaths, thumbnailPaths, fileInfo, maxItemsSelected, objectDescription); 
            DataContext = _imageListViewModel; 
            Topmost = true;
            InitializeComponent();

            Loaded += userControl_Loaded;
            ContentRendered += userControl_ContentRendered;
        }


        #endregion

        #region Methods

        private bool TrySelectAll()
        {
            if (_imageListViewModel.ImageItems.Count > _imageListViewModel.MaxItemsSelected)
            {
                string sError = "Maximum " + _imageListViewModel.MaxItemsSelected +
                                " items allowed!\r\nCannot select all.";
                MessageBox.Show(this, sError, "Too many items", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false; 
            }

            foreach (ImageItemViewModel oViewModel in _imageListViewModel.ImageItems)
            {
                oViewModel.Selected = true; 
            }

            return true; 
        }

        private void UnSelectAll()
        {
            foreach (ImageItemViewModel oViewModel in _imageListViewModel.ImageItems)
            {
                oViewModel.Selected = false; 
            }
        }

        private bool ValidateSelection()
        {
            if (_imageListViewModel.ImageItems.Count(x => x.Selected) == 0)
            {
                const string sTitle = "No items selected";
                const string sMessage = "No items selected.\r\nCancel upload?";

                var oResult = MessageBox.Show(this, sMessage, sTitle,
                    MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, MessageBoxOptions.None);

                if (oResult.Equals(MessageBoxResult.No)) return false;

                Cancelled = true; 
            }
            
            return true; 
        }

        private void EnableButtons()
        {
            btnDisplayAll.IsEnabled = _imageListViewModel.ImageItems.Count <= _imageListViewModel.MaxItemsSelected; 
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Initialisation of <see cref="ImageSelectWindow"/>
        /// </summary>
        /// <param name="sender">the <see cref="UserControl"/></param>
        /// <param name="e">Event arguments</param>
        private void userControl_Loaded(object sender, RoutedEventArgs e)
        {
            EnableButtons(); 
        }

        private void userControl_ContentRendered(object sender, EventArgs e)
        {
            Topmost = false;
        }

        /// <summary>
        /// When the window closes, populate the <see cref="SelectedImagePaths"/> property with the results
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnClosed(EventArgs e)
        {
            SelectedImagePaths = Cancelled
                ? new string[0]
                : _imageListViewModel.ImageItems.Where(x => x.Selected)
                    .Select(x => x.ImagePath).ToArray();
            base.OnClosed(e);
        }

        private void btnDisplaySelected_Click(object sender, RoutedEventArgs e)
        {
            if (ValidateSelection())
            {
                Close(); 
            }
        }

        private void btnDisplayAll_Click(object sender, RoutedEventArgs e)
        {
            if (TrySelectAll()) Close(); 
        }

        private void btnCancelUpload_Click(object sender, RoutedEventArgs e)
        {
            Cancelled = true; 
            Close(); 
        }

        #endregion


    }
}
