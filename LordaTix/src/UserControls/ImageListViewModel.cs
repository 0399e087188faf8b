/*
 * Holds a list of selectable image items built from parallel path lists, and keeps a validity flag
 * and two messages in step with how many items are selected. The constructor adds each item,
 * subscribes to its PropertyChanged and validates once, so the state is right before any change is
 * made. Whenever an item reports a change to Selected, ValidateNoSelected counts the selected
 * items again and checks that count against MaxItemsSelected. It then updates IsSelectionValid,
 * PagesSelectedMessage and ValidationMessage, and each of these raises PropertyChanged only when
 * its value actually changes.
 */
namespace LordaTix.UserControls
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;


	public class ImageListViewModel : INotifyPropertyChanged
	{
		#region events

		public event PropertyChangedEventHandler PropertyChanged;
		private const string TITLETEMPLATE = "{0} Selection";
		/// <summary>
		/// {0} is the object description and {1} is the maximum, so "page" with 5 gives "The entire
		/// page will be uploaded. Select what to be displayed (1-5 items)."
		/// </summary>
		private const string LEGENDTEMPLATE =
			"The entire {0} will be uploaded. Select what to be displayed (1-{1} items).";
		#endregion

		#region Private Members
		private bool _isSelectionValid;
		private int _noSelected;
		private string _validationMessage = string.Empty;
		private string _pagesSelectedMessage = string.Empty;
		#endregion

		#region public properties


		public ObservableCollection<ImageItemViewModel> ImageItems
		{ get; protected set; }

		public string Title { get; protected set; }

		public string Legend { get; protected set; }

		/// <summary>
		/// Only the list constructor sets this. After the parameterless constructor alone it stays
		/// 0, so any selection counts as too many.
		/// </summary>
		public int MaxItemsSelected { get; private set; }

		public bool IsSelectionValid
		{
			get
			{
				return _isSelectionValid;
			}
			set
			{

				if (value != _isSelectionValid)
				{
					_isSelectionValid = value;
					OnPropertyChanged("IsSelectionValid");
				}
			}
		}

		public string PagesSelectedMessage
		{
			get { return _pagesSelectedMessage; }
			set
			{
				if (value != _pagesSelectedMessage)
				{
					_pagesSelectedMessage = value;
					OnPropertyChanged("PagesSelectedMessage");
				}
			}
		}

		public string ValidationMessage
		{
			get
			{
				return _validationMessage;
			}
			set
			{
				if (value != _validationMessage)
				{
					_validationMessage = value;
					OnPropertyChanged("ValidationMessage");
				}
			}

		}

		public int NoSelected
		{
			get
			{
				return _noSelected;
			}
			set
			{
				if (value != _noSelected)
				{
					_noSelected = value;
					OnPropertyChanged("NoSelected");
					// Validation counts the items' Selected flags instead of using the value just
					// stored, so this number never changes the outcome.
					ValidateNoSelected();
				}
			}
		}
		#endregion

		protected ImageListViewModel()
		{
			ImageItems = new ObservableCollection<ImageItemViewModel>();
		}

		#region constructor
		protected ImageListViewModel(List<ImageItemViewModel> items, int maxItemsSelected, string objectDescription)
			: this()
		{
			for (int i = 0; i < items.Count(); i++)
			{
				ImageItems.Add(items[i]);
				// The subscription makes any later change to this item's Selected flag trigger
				// validation again.
				items[i].PropertyChanged += item_PropertyChanged;
			}
			Title = string.Format(TITLETEMPLATE, objectDescription);
			Legend = string.Format(LEGENDTEMPLATE, objectDescription, maxItemsSelected);
			this.MaxItemsSelected = maxItemsSelected;
			// Validating once here makes the properties reflect items that arrive already
			// selected.
			ValidateNoSelected();
		}

		public ImageListViewModel(
			IEnumerable<string> imagePaths,
			IEnumerable<string> thumbnailPaths,
			IEnumerable<string> fileInfo,
			int maxItemsSelected,
			string objectDescription)
			: this(CreateItems(imagePaths, thumbnailPaths ?? imagePaths, fileInfo), maxItemsSelected, objectDescription)
		{
		}
		#endregion

		private static List<ImageItemViewModel> CreateItems(IEnumerable<string> imagePaths, IEnumerable<string> thumbnailPaths, IEnumerable<string> fileInfo)
		{
			List<ImageItemViewModel> items = new List<ImageItemViewModel>();
			
			var imagesArray = imagePaths.ToArray();
			var thumbnailsArray = thumbnailPaths == null
				? imagesArray
				: thumbnailPaths.ToArray();
			var fileInfoArray = fileInfo == null
				? new string[] { }
				: fileInfo.ToArray();

			// The loop runs once per image path, and a shorter thumbnail or info list is filled in
			// per item. For example, with 3 images, 1 thumbnail and no info, items 2 and 3 use
			// their own image path as the thumbnail and get an empty info string.
			for (int i = 0; i < imagePaths.Count(); i++)
			{
				string imagePath = imagesArray[i];
				string thumbnailPath = (thumbnailsArray.Length > i)
					? thumbnailsArray[i]
					: imagePath;
				string info = (fileInfoArray.Length > i)
					? fileInfoArray[i]
					: string.Empty;
				ImageItemViewModel imageItem = new ImageItemViewModel(imagePath, thumbnailPath, info);
				items.Add(imageItem);
			}
			return items;
		}

		/// <summary>
		/// Method to validate if the number of items selected is valid
		/// </summary>
		private void ValidateNoSelected()
		{
			// The selected count is taken from the items themselves, so the result does not depend
			// on the NoSelected property.
			int noSelected =
				ImageItems.Count(x => x.Selected);
			if (noSelected == 0)
			{
				IsSelectionValid = false;
				PagesSelectedMessage = string.Empty;
				ValidationMessage = "No items selected";

			}
			else if (noSelected > MaxItemsSelected)
			{
				IsSelectionValid = false;
				PagesSelectedMessage = string.Empty;
				ValidationMessage = "Too many items selected";
			}
			else
			{
				IsSelectionValid = true;
				// "maximum " appears only when there are more items than may be chosen. With 8
				// items and a maximum of 5, choosing 3 gives "3 of maximum 5 items selected". With
				// 4 items and a maximum of 5, choosing 2 gives "2 of 4 items selected".
				string many = ImageItems.Count() > MaxItemsSelected ? "maximum " : "";
				PagesSelectedMessage = string.Format("{0} of {1}{2} items selected",
					noSelected,
					many,
					Math.Min(ImageItems.Count(), MaxItemsSelected)
					);
				ValidationMessage = string.Empty;
			}
		}

		/// <summary>
		/// Event to handle selected property changed for the image items
		/// </summary>
		/// <param name="sender">Selected item</param>
		/// <param name="e">Event arguments</param>
		private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only changes to Selected affect validity, so changes to any other item property are
			// ignored.
			if (e.PropertyName.Equals("Selected"))
			{
				ValidateNoSelected();

			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			// The event is raised only when at least one listener, such as a binding, is attached.
			if (this.PropertyChanged != null)
			{
				var args = new PropertyChangedEventArgs(propertyName);
				this.PropertyChanged(this, args);
			}
		}
	}
}
