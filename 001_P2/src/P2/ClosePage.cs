/*
 * Builds a fixed-size modal question naming the page, closed by Yes, No or Cancel with the
 * matching DialogResult for the caller to act on. Enter chooses Yes and Escape chooses Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace P2
{
	/// <summary>
	/// Asks whether to save the changes to a page before it closes: Yes, No or Cancel.
	/// </summary>
	public class ClosePage : Form
	{
		public ClosePage(string name)
		{
			Text = "Save Changes";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(340, 110);
			// The label keeps its fixed 316 x 50 bounds, so a long page name wraps within it.
			Controls.Add(new Label { Text = "Do you want to save the changes to " + name + "?", Bounds = new Rectangle(12, 12, 316, 50) });
			Button btnYes = new Button { Text = "Yes", DialogResult = DialogResult.Yes, Bounds = new Rectangle(76, 72, 80, 26) };
			Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(248, 72, 80, 26) };
			Controls.Add(btnYes);
			// No is not kept in a variable because neither AcceptButton nor CancelButton refers to
			// it; its DialogResult alone closes the form.
			Controls.Add(new Button { Text = "No", DialogResult = DialogResult.No, Bounds = new Rectangle(162, 72, 80, 26) });
			Controls.Add(btnCancel);
			AcceptButton = btnYes;
			CancelButton = btnCancel;
		}
	}
}
