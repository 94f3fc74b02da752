/*
 * Builds a fixed-size modal prompt for the name a layout is saved under, with a DevExpress text
 * box and OK and Cancel buttons that close it with their DialogResult. Enter acts as OK and Escape
 * as Cancel. The text is handed back exactly as typed, empty or not.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace JalveRia
{
    /// <summary>
    /// Asks for the name a layout is saved under; FileSaveAs_ItemClick reads FileName.Text after OK.
    /// </summary>
    public class SaveDialog : Form
    {
        /// <summary>
        /// Public so the caller can read Text after ShowDialog returns; it starts empty.
        /// </summary>
        public TextEdit FileName = new TextEdit();

        public SaveDialog()
        {
            Text = "Save As";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 84);
            Controls.Add(new Label { Text = "File name:", Bounds = new Rectangle(12, 15, 70, 18) });
            FileName.Bounds = new Rectangle(86, 12, 242, 20);
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(162, 46, 80, 26) };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(248, 46, 80, 26) };
            Controls.Add(FileName);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }
    }
}
