using System;
using System.Linq;
using System.Windows.Forms;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    /// <summary>
    /// The drop-down of SearchableComboBox: a search box over a list of targets. Typing keeps the
    /// rows any of whose shown fields contains the text; a click, or Enter on a row, selects it and
    /// raises ItemSelected. The combo box closes the form when it loses the activation.
    /// </summary>
    public class SearchableListForm : Form
    {
        private TargetsList _items;

        public SearchableListForm()
        {
            InitializeComponent();
        }

        public event EventHandler ItemSelected;

        /// <summary>
        /// The chosen TargetsList.Row, or null while nothing has been chosen.
        /// </summary>
        public object SelectedRow { get; private set; }

        public void Init(TargetsList items, int width)
        {
            _items = items;
            Width = width;

            listView.Columns.Clear();
            foreach (string field in _items.DisplayFields)
            {
                listView.Columns.Add(field);
            }
            FillList(String.Empty);
        }

        private void FillList(string filter)
        {
            listView.BeginUpdate();
            listView.Items.Clear();
            if (_items != null && _items.HasRows)
            {
                string[] keys = _items.DisplayKeys.ToArray();
                foreach (TargetsList.Row row in _items.Rows)
                {
                    string[] values = keys.Select(k => row.GetValue(k)).ToArray();
                    if (filter.Length == 0 || values.Any(v => v.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0))
                    {
                        var item = new ListViewItem(values.Length > 0 ? values : new[] { String.Empty });
                        item.Tag = row;
                        listView.Items.Add(item);
                    }
                }
            }
            if (listView.Items.Count > 0)
            {
                listView.Items[0].Selected = true;
            }
            listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            listView.EndUpdate();
        }

        private void SelectItem(ListViewItem item)
        {
            if (item == null)
            {
                return;
            }

            SelectedRow = item.Tag;
            ItemSelected?.Invoke(this, EventArgs.Empty);
        }

        private void SearchableListForm_Shown(object sender, EventArgs e)
        {
            WinAPI.SetCueBanner(searchBox.Handle, "Search...");
            searchBox.Focus();
        }

        private void searchBox_TextChanged(object sender, EventArgs e)
        {
            FillList(searchBox.Text);
        }

        private void searchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down && listView.Items.Count > 0)
            {
                listView.Focus();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                SelectItem(listView.SelectedItems.Cast<ListViewItem>().FirstOrDefault());
                e.Handled = true;
            }
        }

        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                SelectItem(listView.SelectedItems.Cast<ListViewItem>().FirstOrDefault());
                e.Handled = true;
            }
        }

        private void listView_MouseClick(object sender, MouseEventArgs e)
        {
            SelectItem(listView.GetItemAt(e.X, e.Y));
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.searchBox = new System.Windows.Forms.TextBox();
            this.listView = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // searchBox
            // 
            this.searchBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.searchBox.Name = "searchBox";
            this.searchBox.TabIndex = 0;
            this.searchBox.TextChanged += new System.EventHandler(this.searchBox_TextChanged);
            this.searchBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchBox_KeyDown);
            // 
            // listView
            // 
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView.HideSelection = false;
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.TabIndex = 1;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
            this.listView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView_MouseClick);
            // 
            // SearchableListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 200);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.searchBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.ControlBox = false;
            this.KeyPreview = true;
            this.Name = "SearchableListForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Shown += new System.EventHandler(this.SearchableListForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox searchBox;
        private System.Windows.Forms.ListView listView;
        #endregion
    }
}
