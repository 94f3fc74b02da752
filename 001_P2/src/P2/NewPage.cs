/*
 * Builds a fixed-size dialog that collects a layout name, a product and a paper size, with the
 * height and width boxes usable only for the fourth, custom, size. The constructor fills both
 * radio groups and sets the defaults: the first product, the first paper size, and 11 by 8.5
 * inches. It then places each control beside its label with Place and adds OK and Cancel buttons
 * whose DialogResult ends the dialog. The public fields are left for the caller to read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace P2
{
	/// <summary>
	/// Name, product and paper size of a new layout; FileNew_ItemClick reads the controls after OK.
	/// Product item 2 must stay "Canadian Payroll" and the paper sizes keep indexes 0 to 3.
	/// </summary>
	public class NewPage : Form
	{
		public TextEdit FileName = new TextEdit();
		public RadioGroup rgProduct = new RadioGroup();
		public RadioGroup rgPaperSize = new RadioGroup();
		public TextEdit ebHeight = new TextEdit();
		public TextEdit ebWidth = new TextEdit();

		public NewPage()
		{
			Text = "New Layout";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(330, 326);
			foreach (string s in new string[] { "Payables", "Payroll", "Canadian Payroll" })
				rgProduct.Properties.Items.Add(new RadioGroupItem(s, s));
			foreach (string s in new string[] { "Letter (8.5 x 11)", "Legal (8.5 x 14)", "Ledger (11 x 17)", "Custom" })
				rgPaperSize.Properties.Items.Add(new RadioGroupItem(s, s));
			rgProduct.SelectedIndex = 0;
			rgPaperSize.SelectedIndex = 0;
			// Only a custom size takes the typed height and width.
			rgPaperSize.SelectedIndexChanged += delegate { ebHeight.Enabled = ebWidth.Enabled = rgPaperSize.SelectedIndex == 3; };
			ebHeight.Text = "11";
			ebWidth.Text = "8.5";
			// The boxes start disabled because the handler was attached only after the indexes
			// were set to 0, so it never ran for the default Letter size.
			ebHeight.Enabled = ebWidth.Enabled = false;
			Place("Name:", FileName, 12, 200, 20);
			Place("Product:", rgProduct, 44, 200, 72);
			Place("Paper size:", rgPaperSize, 124, 200, 96);
			Place("Height (in):", ebHeight, 228, 60, 20);
			Place("Width (in):", ebWidth, 256, 60, 20);
			Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(154, 290, 80, 26) };
			Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(240, 290, 80, 26) };
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		private void Place(string caption, Control ctl, int top, int width, int height)
		{
			Controls.Add(new Label { Text = caption, Bounds = new Rectangle(12, top + 3, 90, 18) });
			// Controls sit at x 110 and labels at x 12, lowered 3 pixels, so each caption gets 90
			// pixels to the left of its control.
			ctl.Bounds = new Rectangle(110, top, width, height);
			Controls.Add(ctl);
		}
	}
}
