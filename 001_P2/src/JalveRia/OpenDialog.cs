/*
 * Shows a modal picker of saved layouts. The given Guid-to-name map is listed by name, sorted
 * without regard to case. OK stays unavailable until a row is selected. After the dialog returns
 * OK, the caller reads lstFiles.SelectedItem, a KeyValuePair<Guid, string>. Escape or Cancel
 * returns DialogResult.Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace JalveRia
{
    /// <summary>
    /// Lists the layouts in the library by name; FileOpen_ItemClick opens the selected
    /// KeyValuePair's Guid after OK.
    /// </summary>
    public class OpenDialog : Form
    {
        public ListBox lstFiles = new ListBox();
        /// <summary>
        /// Starts disabled so the dialog cannot return OK with nothing selected; the
        /// SelectedIndexChanged handler turns it on once a row is chosen.
        /// </summary>
        private Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };

        public OpenDialog(Dictionary<Guid, string> files)
        {
            Text = "Open";
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 320);
            lstFiles.Bounds = new Rectangle(12, 12, 316, 258);
            lstFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Each item is the whole KeyValuePair, so the list shows the pair's Value (the name)
            // while the Guid stays with the item.
            lstFiles.DisplayMember = "Value";
            foreach (KeyValuePair<Guid, string> f in files.OrderBy(x => x.Value, StringComparer.OrdinalIgnoreCase))
                lstFiles.Items.Add(f);
            lstFiles.SelectedIndexChanged += delegate { btnOK.Enabled = lstFiles.SelectedIndex >= 0; };
            // Setting DialogResult closes the modal form, so double-clicking acts like OK; with no
            // selection the double-click does nothing.
            lstFiles.DoubleClick += delegate { if (lstFiles.SelectedIndex >= 0) DialogResult = DialogResult.OK; };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(248, 282, 80, 26) };
            btnOK.Bounds = new Rectangle(162, 282, 80, 26);
            btnOK.Anchor = btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(lstFiles);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }
    }
}
