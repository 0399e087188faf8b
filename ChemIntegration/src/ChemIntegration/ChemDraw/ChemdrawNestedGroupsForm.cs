using System.Drawing;
using System.Windows.Forms;

namespace ChemIntegration.ChemDraw
{
    /// <summary>
    /// Asks whether the structure with its nested groups removed is to be used: Yes or No
    /// </summary>
    public class ChemdrawNestedGroupsForm : Form
    {
        public ChemdrawNestedGroupsForm()
            : this("The ChemDraw structure contains nested groups, which cannot be used here. "
                + "They have been removed from the copy of the structure.\r\n\r\nUse the structure without nested groups?",
                new[] { DialogResult.Yes, DialogResult.No })
        {
        }

        protected ChemdrawNestedGroupsForm(string message, DialogResult[] buttons)
        {
            Text = "ChemDraw nested groups";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(420, 150);

            Controls.Add(new Label { Text = message, Location = new Point(12, 12), Size = new Size(396, 90) });
            for (var i = 0; i < buttons.Length; i++)
            {
                var button = new Button { Text = buttons[i].ToString(), DialogResult = buttons[i], Size = new Size(80, 26) };
                button.Location = new Point(ClientSize.Width - (buttons.Length - i) * 90, 112);
                Controls.Add(button);
                if (i == 0)
                {
                    AcceptButton = button;
                }
            }
        }
    }

    /// <summary>
    /// Tells that the nested groups could not be removed, and why
    /// </summary>
    public class ChemdrawNestedGroupsErrorForm : ChemdrawNestedGroupsForm
    {
        public ChemdrawNestedGroupsErrorForm(string errorMessage)
            : base("The nested groups of the ChemDraw structure could not be removed:\r\n\r\n" + errorMessage, new[] { DialogResult.OK })
        {
        }
    }
}
