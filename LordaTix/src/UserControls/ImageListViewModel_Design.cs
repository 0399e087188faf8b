using System.Collections.Generic;

namespace LordaTix.UserControls
{
    /// <summary>
    /// Design time version of <see cref="ImageListViewModel"/>
    /// </summary>
    public class ImageListViewModel_Design : ImageListViewModel
    {
        private const string DEFAULTOBJECTDESCRIPTION = "Excel Workbook";
        private const int DEFAULTITEMCOUNT = 12;
        private const int DEFAULTMAXITEMSSELECTED = 5;

        /// <summary>
        /// Create an instance of <see cref="ImageListViewModel_Design"/> with fields pre-populated
        /// </summary>
        public ImageListViewModel_Design()
          : this(DEFAULTITEMCOUNT,
                 DEFAULTMAXITEMSSELECTED,
                 DEFAULTOBJECTDESCRIPTION)
        {
            
        }

        /// <summary>
        /// Create an instance of <see cref="ImageListViewModel_Design"/> with specific fields
        /// </summary>
        /// <param name="itemCount">Number of image items to create</param>
        /// <param name="maxItemsSelected">Maximum number of items that can be selected</param>
        /// <param name="objectDescription">Type of item being imported</param>
        public ImageListViewModel_Design(int itemCount, int maxItemsSelected, string objectDescription)
            : base(CreateItems(itemCount), maxItemsSelected, objectDescription)
        {
            
        }


        private static List<ImageItemViewModel> CreateItems(int itemCount)
        {
            List<ImageItemViewModel> oRetVal = new List<ImageItemViewModel>();

            for (int i = 0; i < itemCount; i++)
            {
                oRetVal.Add(new ImageItemViewModel_Design()); 
            }

            return oRetVal; 
        }

    }
}
