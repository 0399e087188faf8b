using System.Drawing;
using System.Resources;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    /// <summary>
    /// The button images kept in Icons.resx, read through one resource manager.
    /// </summary>
    internal class Icons
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    _resourceManager = new ResourceManager("Seltezo.ExperimentKnowledgebase.ScrapTaker.Icons", typeof(Icons).Assembly);
                }
                return _resourceManager;
            }
        }

        /// <summary>
        /// The image of the overlay's close button.
        /// </summary>
        internal static Bitmap error
        {
            get { return (Bitmap)ResourceManager.GetObject("error"); }
        }

        /// <summary>
        /// The image of the "Add Highlights" button.
        /// </summary>
        internal static Bitmap brush3
        {
            get { return (Bitmap)ResourceManager.GetObject("brush3"); }
        }

        /// <summary>
        /// The image of the "Clear all Highlights" button.
        /// </summary>
        internal static Bitmap eraser
        {
            get { return (Bitmap)ResourceManager.GetObject("eraser"); }
        }
    }
}
