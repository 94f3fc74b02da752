using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security;
using System.Windows.Forms;

namespace P2
{
	/// <summary>
	/// Tool window of the item types the layout knows; the data field types hold the product's
	/// field names. An item dragged onto the page canvas becomes one-field Stubfile XML that
	/// MainForm.DropField places with its top-left at the drop point.
	/// </summary>
	public class AddField : Form
	{
		// Types from index 8 ("Picture Field") on take a field name. Sizes are page units.
		static readonly string[] Types = { "Check Region", "Stub Region", "Label", "Box", "Line", "Signature Line", "Picture", "Overflow",
			"Picture Field", "Single Text", "Multi Text", "Multi Text Reverse", "Single Currency", "Multi Currency", "Multi Numeric", "Single Date", "Multi Date" };
		static readonly int[] Widths = { 850, 850, 200, 200, 200, 250, 100, 200, 100, 200, 200, 200, 100, 100, 100, 100, 100 };
		static readonly int[] Heights = { 350, 350, 20, 100, 0, 0, 100, 20, 100, 20, 100, 100, 20, 100, 100, 20, 100 };
		TreeView tvItems = new TreeView();
		string Product;

		public AddField(string product)
		{
			Product = product;
			Text = "Add Fields";
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Owner = MainForm.Instance;
			List<string> fields = new List<string>();
			Stream st = Assembly.GetExecutingAssembly().GetManifestResourceStream("JalveRia.Resources." + product.Replace(" ", "").ToUpper(MainForm.appCulture) + ".TEST");
			if (st != null)
			{
				using (StreamReader sr = new StreamReader(st))
				{
					while (!sr.EndOfStream)
					{
						// Lines are Category::Field=value; a field may repeat, and "Category::" names no field.
						string line = sr.ReadLine();
						int i = line.IndexOf('=');
						string f = i > 0 ? line.Substring(0, i) : "";
						if (f.IndexOf("::", MainForm.appStringComparison) > 0 && !f.EndsWith("::", MainForm.appStringComparison) && !fields.Contains(f))
							fields.Add(f);
					}
				}
			}
			for (int i = 0; i < Types.Length; i++)
			{
				TreeNode node = tvItems.Nodes.Add(Types[i]);
				if (i > 7) foreach (string f in fields) node.Nodes.Add(f);
			}
			tvItems.Dock = DockStyle.Fill;
			tvItems.ItemDrag += new ItemDragEventHandler(tvItems_ItemDrag);
			Controls.Add(tvItems);
			FormClosing += new FormClosingEventHandler(AddField_FormClosing);
			MainForm.Instance.ScreenOpen(this, "\\AddField", "400", "250");
		}

		private void tvItems_ItemDrag(object sender, ItemDragEventArgs e)
		{
			MainForm m = MainForm.Instance;
			TreeNode node = (TreeNode)e.Item;
			// A data type's own node names no field: only its field nodes drag.
			if (m.CurrentPage == null || (node.Parent == null && node.Index > 7)) return;
			int i = node.Parent == null ? node.Index : node.Parent.Index;
			string t = Types[i];
			string name = node.Parent != null ? node.Text : i == 0 ? "Check" : i == 1 ? "Stub" : t;
			string s = "<Stubfile Product=\"" + SecurityElement.Escape(Product) + "\"><" + (i < 2 ? "Region" : "Field") + " Type=\"" + t + "\" Name=\"" + SecurityElement.Escape(name) +
				"\" Top=\"0\" Left=\"0\" Height=\"" + Heights[i] + "\" Width=\"" + Widths[i] + "\"";
			// The attributes SaveNode writes for the type.
			switch (t)
			{
				case "Check Region":
					s += " MICRLine=\"1\" XOffset=\"0\" YOffset=\"0\"";
					break;
				case "Stub Region":
					break;
				case "Box":
				case "Line":
				case "Signature Line":
					s += " LineStyle=\"Solid\"";
					break;
				case "Picture":
				case "Picture Field":
					s += " FilePath=\"\"";
					break;
				default:
					s += " FontName=\"" + SecurityElement.Escape(m.DefaultFontName) + "\" FontSize=\"" + m.DefaultFontSize.ToString(MainForm.appCulture) + "\" Align=\"Left\" FontStyle=\"" +
						m.DefaultFontStyle + "\" FontColor=\"" + m.DefaultFontColor.Name + "\"";
					if (t == "Overflow") s += " Overflow=\"First and Middle Pages\"";
					if (t.EndsWith("Date", MainForm.appStringComparison)) s += " DateFormat=\"MM/DD/YYYY\"";
					break;
			}
			Hook(m.CurrentPage.layCanvas);
			DoDragDrop(new DataObject(DataFormats.Text, s + " /></Stubfile>"), DragDropEffects.Copy);
		}

		private void Hook(Control c)
		{
			// Drag events go to the control under the mouse, so the canvas and everything on it
			// take the drop; removing first keeps one handler per control.
			c.AllowDrop = true;
			c.DragEnter -= Canvas_DragEnter;
			c.DragEnter += Canvas_DragEnter;
			c.DragDrop -= Canvas_DragDrop;
			c.DragDrop += Canvas_DragDrop;
			foreach (Control k in c.Controls) Hook(k);
		}

		private void Canvas_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = e.Data.GetDataPresent(DataFormats.Text) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		private void Canvas_DragDrop(object sender, DragEventArgs e)
		{
			// XmlToField puts the item's top-left at this canvas point.
			Point p = MainForm.Instance.CurrentPage.layCanvas.PointToClient(new Point(e.X, e.Y));
			MainForm.Instance.DropField((string)e.Data.GetData(DataFormats.Text), p.X, p.Y);
		}

		private void AddField_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The user's close only hides the window, so btnAddFields can show it again.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
				ScreenClose();
			}
		}

		public void ScreenClose()
		{
			MainForm.SetReg("\\AddField", "Top", Top.ToString(MainForm.appCulture));
			MainForm.SetReg("\\AddField", "Left", Left.ToString(MainForm.appCulture));
			MainForm.SetReg("\\AddField", "Height", Height.ToString(MainForm.appCulture));
			MainForm.SetReg("\\AddField", "Width", Width.ToString(MainForm.appCulture));
		}
	}
}
