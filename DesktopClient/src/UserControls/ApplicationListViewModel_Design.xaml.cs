/*
 * Supplies fixed sample data for the application list. By default it builds three items, APP_0 to
 * APP_2, with versions "0.0" to "2.0", all sharing one icon glyph and colour. It exposes both the
 * raw ObservableCollection and its default ICollectionView.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Media;

#endregion

namespace DesktopClient.UserControls
{
    // Sample view model with static data for the ApplicationListControl
    public class ApplicationListViewModel_Design
    {
        public ApplicationListViewModel_Design():
            this(3)
        {
        }

        // Constructor with item count
        public ApplicationListViewModel_Design(int itemCount)
        {
            Applications = new ObservableCollection<ApplicationItemViewModel_Design>();
            // An itemCount of zero or less leaves the collection empty.
            for (int i = 0; i < itemCount; i++)
            {
                string name = string.Format("APP_{0}", i);
                string version = string.Format("{0}.0", i);
                // The initializer overwrites the item constructor's Name, Version, glyph and
                // colour. OpacityLevel keeps its default of 1.0 and Icon stays null.
                Applications.Add(new ApplicationItemViewModel_Design
                {
                    Name = name,
                    Version = version,
                    SymbolIcon = "\uF218",
                    SymbolColor = "#295598"
                });
            }
        }

        public ObservableCollection<ApplicationItemViewModel_Design> Applications { get; set; }

        public ICollectionView ApplicationsView
        {
            // WPF shares one default view per source collection, so sorting or filtering through
            // this view also changes what bindings to Applications show. Assigning a new
            // Applications collection gives a different view, and no change notification is
            // raised.
            get{ return CollectionViewSource.GetDefaultView(Applications); }
        }
    }

    public class ApplicationItemViewModel_Design
    {
        public ApplicationItemViewModel_Design()
        {
            Name = "Word";
            Version = "Version 2016";
            SymbolIcon = "\uF218";
            SymbolColor = "#295598";
            OpacityLevel = 1.0;
        }

        public string Name { get; set; }
        public string Version { get; set; }
        public string SymbolIcon { get; set; }
        public string SymbolColor { get; set; }
        public double OpacityLevel { get; set; }
        public ImageSource Icon { get; set; }
    }
}
