/*
 * Lets the user choose where a cutting is saved: a target type, then either a name for a new page
 * or an existing target. Init must be called once with the API and referrer URL. It fills the type
 * list with "Cuttings Page" plus the external types from the API and preselects the saved default,
 * which triggers loading the existing targets for that type. The "new" check box and the type
 * choice decide which of three overlapping inputs is visible and how TargetId and TargetName are
 * read. IsValid checks the chosen combination before the owning form reads the public properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    /// <summary>
    /// Lets the user pick a target type and, via the "new" check box, either a name
    /// for a new cuttings page or an existing target to save to.
    /// Preselects the default target type from the settings.
    /// </summary>
    public partial class TargetSelectControl : UserControl
    {
        public TargetSelectControl()
            : base()
        {
            InitializeComponent();
            // Before Init, TargetType is empty and therefore counts as external, so the search box
            // is the visible input.
            this.chkCreateNew.Checked = false;
            ShowAndEnableFields();
        }

        public void Init(EkbRestApi api, string referrerUrl)
        {
            _api = api;
            _referrerUrl = referrerUrl;
            // "Cuttings Page" is always first, so index 0 is the fallback when no default is saved
            // or the saved one is no longer offered.
            this.cbTargetType.Items.Add("Cuttings Page");
            AddExternalTargetTypes();

            var idx = 0;
            var defaultId = TargetTypeSetting.GetValue();
            if (!string.IsNullOrEmpty(defaultId))
            {
                // Matches the saved setting against the displayed type names.
                var i = cbTargetType.Items.IndexOf(defaultId);
                if (i != -1)
                {
                    idx = i;
                }
            }

            // The index starts at -1, so this assignment raises SelectedIndexChanged, which loads
            // that type's existing targets.
            this.cbTargetType.SelectedIndex = idx;
        }


        private void AddExternalTargetTypes()
        {
            try
            {
                if (_api != null)
                {
                    var types = _api.GetExternalCuttingTypes().Select(t => t.Name);
                    cbTargetType.Items.AddRange(types.ToArray());
                }
            }
            catch (Exception exception)
            {
                // On failure only "Cuttings Page" remains selectable.
                Utilities.ShowError(string.Format("Failed to get external cutting types.{0}{1}", Environment.NewLine, exception.Message));
            }
        }

        /// <summary>
        /// Set once by Init and used for every later lookup.
        /// </summary>
        private EkbRestApi _api;
        private string _referrerUrl;
        
        #region Public members
        
        public SendMode SendMode
        {
            get
            {
                return this.chkCreateNew.Checked ? SendMode.New : SendMode.Existing;
            }
        }

        public string TargetType
        {
            get
            {
                return this.cbTargetType.Text;
            }
        }

        public string TargetId
        {
            get
            {
                string id = null;
                if (SendMode == SendMode.Existing)
                {
                    // Internal targets read the ListItem ID, where "Loose Cuttings" is "0";
                    // external targets use the search box selection. Both return null in New mode.
                    id = IsExternalTarget ? searchBox1.SelectedId : ((ListItem)cboExistingId.SelectedItem).ID;
                }
                return id;
            }
        }

        public string TargetName
        {
            get
            {
                return SendMode != SendMode.New ? null : txtNewName.Text;
            }
        }

        public IEnumerable<string> ExistingTargetNames
        {
            get
            {
                // IsValid uses these names to reject duplicate names for new pages.
                return IsExternalTarget ? searchBox1.Items.ItemNames : cboExistingId.Items.OfType<ListItem>().Select(i => i.Value);
            }
        }
        #endregion

        #region Event handlers

        private void cbTargetType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                InitDropdownLists();
            }
            catch (Exception exception)
            {
                Utilities.ShowError(exception.Message);
                // Falls back to an empty list, or for cuttings pages only "Loose Cuttings", so the
                // control stays usable.
                InitEmptyDropdownLists();
            }

            ShowAndEnableFields();
        }

        private void InitDropdownLists()
        {
            if (IsExternalTarget)
            {
                // External types fill only the search box; cboExistingId keeps its previous items.
                searchBox1.Init(GetExternalTargets());
                return;
            }

            var items = GetTargets();

            cboExistingId.Items.Clear();

            cboExistingId.Items.AddRange(items.ToArray());

            cboExistingId.DisplayMember = "Value";
            cboExistingId.ValueMember = "ID";

            if (cboExistingId.Items.Count > 0)
            {
                // Selects "Loose Cuttings", which GetTargets always puts first.
                cboExistingId.SelectedIndex = 0;
            }
        }

        private void InitEmptyDropdownLists()
        {
            if (IsExternalTarget)
            {
                searchBox1.Init(null);
                return;
            }

            cboExistingId.Items.Clear();
            cboExistingId.Items.Add(new ListItem() {ID = "0", Value = "Loose Cuttings"});
            cboExistingId.DisplayMember = "Value";
            cboExistingId.ValueMember = "ID";

            if (cboExistingId.Items.Count > 0)
            {
                cboExistingId.SelectedIndex = 0;
            }
        }
        
        private void chkCreateNew_CheckedChanged(object sender, EventArgs e)
        {
            ShowAndEnableFields();
        }

        #endregion

        #region Private members
        private IEnumerable<ListItem> GetTargets()
        {
            if (!IsExternalTarget)
            {
                var scrapBookPages = _api.GetPages();
                var items = new List<ListItem>();
                
                // "Loose Cuttings" has ID "0" and precedes the pages from the API, which are
                // mapped from page Id and Title.
                items.Add(new ListItem { ID = "0", Value = "Loose Cuttings" });
                items.AddRange(scrapBookPages.Select(p => new ListItem { ID = p.Id.ToString(), Value = p.Title }));

                return items;
            }

            var list = GetExternalTargets();
            var idField = TargetsList.IdKey;
            var nameField = list.PrimaryDisplayKey;
            // Each row supplies the ID from TargetsList.IdKey and the display name from the list's
            // PrimaryDisplayKey column.
            return list.Rows.Select(r => new ListItem() { ID = r.GetValue(idField), Value = r.GetValue(nameField) });
        }

        private TargetsList GetExternalTargets()
        {
            var oldCursor = Cursor.Current;
            try
            {
                // Shows a wait cursor during the API call and restores the previous one in
                // finally, even if the call throws.
                Cursor.Current = Cursors.WaitCursor;
                var items = _api.GetExternalTargets(this.TargetType, _referrerUrl);
                return items;
            }
            finally
            {
                Cursor.Current = oldCursor;
            }
        }

        private bool IsExternalTarget
        {
            // Any text other than exactly "Cuttings Page", including an empty string, counts as
            // external.
            get { return this.TargetType != "Cuttings Page"; }
        }

        private void ShowAndEnableFields()
        {
            // All three inputs share one position, and exactly one is shown: the name box for new,
            // the combo box for existing cuttings pages, and the search box for existing external
            // targets.
            var existing = SendMode == SendMode.Existing;
            this.txtNewName.Visible = !existing;
            this.cboExistingId.Visible = existing && !IsExternalTarget;
            searchBox1.Visible = existing && IsExternalTarget;
        }

        public bool IsValid(out string msg)
        {
            msg = string.Empty; ;
            // Existing mode needs a non-empty ID. New mode is checked only for cuttings pages, so
            // a new external target always passes.
            if ((SendMode == SendMode.Existing) && string.IsNullOrEmpty(TargetId))
            {
                msg = string.Format("An ID of an existing {0} must be specified.", TargetType);
            }
            else if (!IsExternalTarget && (SendMode == SendMode.New))
            {
                if (string.IsNullOrEmpty(TargetName))
                {
                    msg = "A name for the new cuttings page must be specified.";
                }
                else if (this.ExistingTargetNames.Contains(TargetName))
                {
                    msg = "A cuttings page already exists with the specified name.";
                }
            }
            return string.IsNullOrEmpty(msg);
        }
        #endregion


        private class ListItem
        {
            /// <summary>
            /// Read through ValueMember "ID" and DisplayMember "Value" in the combo box.
            /// </summary>
            public string ID { get; set; }

            public string Value { get; set; }
        }
    }
}
