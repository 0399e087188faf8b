/*
 * A combo box whose popup is a SearchableListForm listing the rows of a TargetsList. Init loads
 * the list and selects its first row. Picking an entry in the popup stores that row as Value,
 * shows its primary display column as the text and closes the popup. Until Init is given a list
 * with rows, CreateDropdown returns null, so no popup opens.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
	public class SearchableComboBox : CustomComboBox
	{
		private TargetsList _items = null;

		private object _value;

		public SearchableComboBox() : base()
		{
			_value = null;
			_items = null;
        }

		public object Value { get { return _value; } }

		/// <summary>
		/// The IdKey column of the selected row, or null when nothing is selected.
		/// </summary>
		public string SelectedId
		{
			get
			{
				string selectedId = null;
				TargetsList.Row row = _value as TargetsList.Row;
				if (row != null)
				{
					selectedId = row.GetValue(TargetsList.IdKey);
				}

				return selectedId;
			}
		}

		public TargetsList Items { get { return _items; } }
		
		public void Init(TargetsList items)
		{
			_items = items;
			_value = null;

			string text = null;
			// An empty or null list leaves Value null and shows a placeholder text instead.
			if (_items != null && _items.HasRows)
			{
				TargetsList.Row first = items.Rows.First();
				_value = first;

				if (first != null)
				{
					text = first.GetValue(_items.PrimaryDisplayKey);
				}
			}
			else
			{
				text = "<No targets found>";
			}

			// A null display value becomes an empty string.
			Text = text ?? String.Empty;

			Invalidate();
		}

		/// <summary>
		/// Raised by the popup's ItemSelected event; the sender is the popup form.
		/// </summary>
		private void OnItemSelected(object sender, EventArgs e)
		{
			SearchableListForm form = sender as SearchableListForm;
			TargetsList.Row selected = form.SelectedRow as TargetsList.Row;
			_value = selected;
			Text = selected.GetValue(_items.PrimaryDisplayKey);
			CloseDropdown(form);
		}

		protected override Form CreateDropdown()
		{
			SearchableListForm form = null;

			if (_items != null && _items.HasRows)
			{
				form = new SearchableListForm();
				// The popup is given this control's width.
				form.Init(_items, Width);
				form.ItemSelected += OnItemSelected;
			}

			return form;
        }
	}
}
