/*
 * Code-behind for one image item view: each mouse button release over it flips the Selected flag
 * of its ImageItemViewModel data context.
 */
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;

namespace LordaTix.UserControls
{
    /// <summary>
    /// Interaction logic for ImageItemControl.xaml
    /// </summary>
    public partial class ImageItemControl
    {
        private PropertyInfo DataContextSelectedProperty { get; set; }

        /// <summary>
        /// Reads and writes Selected by casting DataContext, so a null DataContext throws
        /// NullReferenceException and a data context of another type throws InvalidCastException.
        /// </summary>
        private bool DataContext_Selected
        {
            get { return ((ImageItemViewModel)DataContext).Selected; }
            set { ((ImageItemViewModel)DataContext).Selected = value; }
        }

        /// <summary>
        /// Create instance of a <see cref="ImageItemControl"/>
        /// </summary>
        public ImageItemControl()
        {
            InitializeComponent();

            Loaded += userControl_Loaded; 
        }

        
        private void userControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void userControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
           DataContext_Selected = !DataContext_Selected;
        }


    }
}
