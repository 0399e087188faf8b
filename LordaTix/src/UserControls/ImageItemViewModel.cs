/*
 * Wraps one image for a selectable list: its full and thumbnail paths, a bitmap for display and a
 * file description. PropertyChanged is raised only when Selected changes. The bitmap is loaded
 * from the thumbnail first, then from the full image, and otherwise stays null.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LordaTix.UserControls
{
    public class ImageItemViewModel : INotifyPropertyChanged
    {
        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public string ImagePath { get; protected set; }
        public string ThumbnailPath { get; protected set; }
        public ImageSource Image { get; protected set; }
        public string FileInfo { get; protected set; }
        public bool _selected = false;

        public bool Selected
        {
            get { return _selected; }
            set
            {
                // Setting the current value again raises no event, so bindings refresh only on a
                // real change.
                if (value != _selected)
                {
                    _selected = value;
                    OnPropertyChanged("Selected");
                }
            }
        }

        /// <summary>
        /// Lets subclasses fill the protected properties themselves.
        /// </summary>
        protected ImageItemViewModel()
        {
        }

        public ImageItemViewModel(string imagePath, string thumbnailPath, string fileInfo)
        {
            ImagePath = imagePath;
            ThumbnailPath = thumbnailPath;
            // A bad URI or an unloadable thumbnail falls back to the full image. If that also
            // fails, Image stays null while FileInfo is still set.
            try
            {
                Image = new BitmapImage(new Uri(thumbnailPath));
            }
            catch (Exception)
            {
                // backup plan is to use the full sized image
                try
                {
                    Image = new BitmapImage(new Uri(imagePath));
                }
                catch (Exception)
                {
                    // no choice, move on
                }
            }

            FileInfo = fileInfo;
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                var args = new PropertyChangedEventArgs(propertyName);
                PropertyChanged(this, args);
            }
        }
    }
}
