// Stand-in for DevExpress WinForms (XtraEditors repository items), written from the callers in this repo.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Controls
{
	public enum TextEditStyles { Standard, DisableTextEditor }

	public class NotifyList : CollectionBase
	{
		internal event EventHandler Changed;
		protected override void OnInsertComplete(int index, object value) { Changed?.Invoke(this, EventArgs.Empty); }
		protected override void OnRemoveComplete(int index, object value) { Changed?.Invoke(this, EventArgs.Empty); }
		protected override void OnClearComplete() { Changed?.Invoke(this, EventArgs.Empty); }
	}

	public class ComboBoxItemCollection : NotifyList
	{
		public int Add(object item) { return List.Add(item); }
		public void AddRange(object[] items) { foreach (object o in items) List.Add(o); }
		public int IndexOf(object item) { return List.IndexOf(item); }
		public object this[int index] { get { return List[index]; } set { List[index] = value; } }
	}

	public class RadioGroupItem
	{
		public RadioGroupItem() { }
		public RadioGroupItem(object value, string description) { Value = value; Description = description; }
		public object Value { get; set; }
		public string Description { get; set; }
		public override string ToString() { return Description; }
	}

	public class RadioGroupItemCollection : NotifyList
	{
		public void Add(RadioGroupItem item) { List.Add(item); }
		public void Remove(RadioGroupItem item) { List.Remove(item); }
		public RadioGroupItem this[int index] { get { return (RadioGroupItem)List[index]; } }
	}

	public class CheckedListBoxItemCollection : NotifyList
	{
		public void Add(object value) { List.Add(value); }
	}
}

namespace DevExpress.XtraEditors.Container
{
	public class ComponentEditorContainer : Control { }
}

namespace DevExpress.XtraEditors.Repository
{
	// The value of an in-place or bar editor; Changing(typed) follows each user change.
	internal interface IEdit
	{
		object EditValue { get; set; }
		event Action<bool> Changing;
	}

	public class RepositoryItem : Component
	{
		public string Name { get; set; }
		public bool ReadOnly { get; set; }
		public object Tag { get; set; }
		public virtual Control CreateEditor() { return new TextEditor(this); }
	}

	public class RepositoryItemComboBox : RepositoryItem
	{
		public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
		public TextEditStyles TextEditStyle { get; set; }
		public override Control CreateEditor() { return new ComboEditor(this); }
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		public override Control CreateEditor() { return new CheckEditor(); }
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		public int MaxLength { get; set; }
	}

	public class RepositoryItemSpinEdit : RepositoryItem
	{
		public decimal Increment { get; set; } = 1;
		public override Control CreateEditor() { return new SpinEditor(this); }
	}

	public class RepositoryItemColorEdit : RepositoryItem
	{
		public override Control CreateEditor() { return new ColorEditor(); }
	}

	public class RepositoryItemRadioGroup : RepositoryItem
	{
		public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
		public override Control CreateEditor() { return new RadioGroup { Properties = this }; }
	}

	public class RepositoryItemCheckedComboBoxEdit : RepositoryItem
	{
		public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
		public override Control CreateEditor() { return new CheckedComboEditor(this); }
	}

	public class RepositoryItemFontEdit : RepositoryItem { }
	public class RepositoryItemZoomTrackBar : RepositoryItem { }
	public class RepositoryItemTrackBar : RepositoryItem { }
	public class RepositoryItemMRUEdit : RepositoryItem { }
	public class RepositoryItemHyperLinkEdit : RepositoryItem { }

	internal class TextEditor : TextBox, IEdit
	{
		public event Action<bool> Changing;
		bool quiet;
		public TextEditor(RepositoryItem ri)
		{
			var te = ri as RepositoryItemTextEdit;
			if (te != null && te.MaxLength > 0) MaxLength = te.MaxLength;
			ReadOnly = ri.ReadOnly;
		}
		public object EditValue { get { return Text; } set { quiet = true; Text = Convert.ToString(value); quiet = false; } }
		protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); if (!quiet) Changing?.Invoke(true); }
	}

	internal class ComboEditor : ComboBox, IEdit
	{
		public event Action<bool> Changing;
		bool quiet;
		readonly RepositoryItemComboBox ri;
		public ComboEditor(RepositoryItemComboBox ri)
		{
			this.ri = ri;
			DropDownStyle = ri.TextEditStyle == TextEditStyles.DisableTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
			Enabled = !ri.ReadOnly;
			Fill();
		}
		void Fill()
		{
			object v = EditValue;
			quiet = true;
			Items.Clear();
			foreach (object o in ri.Items) Items.Add(o);
			EditValue = v;
		}
		protected override void OnDropDown(EventArgs e) { Fill(); base.OnDropDown(e); }
		public object EditValue
		{
			get { return SelectedIndex >= 0 && DropDownStyle == ComboBoxStyle.DropDownList ? SelectedItem : Text; }
			set
			{
				quiet = true;
				int i = value == null ? -1 : Items.IndexOf(value);
				if (i < 0 && value != null) i = FindStringExact(value.ToString());
				if (i < 0 && Convert.ToString(value) != "" && DropDownStyle == ComboBoxStyle.DropDownList) i = Items.Add(value);
				SelectedIndex = i;
				if (i < 0) Text = Convert.ToString(value);
				quiet = false;
			}
		}
		protected override void OnSelectedIndexChanged(EventArgs e) { base.OnSelectedIndexChanged(e); if (!quiet && SelectedIndex >= 0) Changing?.Invoke(false); }
		protected override void OnTextUpdate(EventArgs e) { base.OnTextUpdate(e); if (!quiet) Changing?.Invoke(true); }
	}

	internal class CheckEditor : CheckBox, IEdit
	{
		public event Action<bool> Changing;
		bool quiet;
		public object EditValue
		{
			get { return Checked; }
			set { quiet = true; Checked = value is bool ? (bool)value : Convert.ToString(value) == "True"; quiet = false; }
		}
		protected override void OnCheckedChanged(EventArgs e) { base.OnCheckedChanged(e); if (!quiet) Changing?.Invoke(false); }
	}

	internal class SpinEditor : NumericUpDown, IEdit
	{
		public event Action<bool> Changing;
		bool quiet;
		public SpinEditor(RepositoryItemSpinEdit ri)
		{
			Minimum = -1000000; Maximum = 1000000; Increment = ri.Increment; DecimalPlaces = 2;
			ReadOnly = ri.ReadOnly;
		}
		public object EditValue
		{
			get { return Text; }
			set
			{
				quiet = true;
				decimal d;
				if (decimal.TryParse(Convert.ToString(value), out d)) Value = Math.Max(Minimum, Math.Min(Maximum, d));
				quiet = false;
			}
		}
		protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); if (!quiet) Changing?.Invoke(true); }
	}

	internal class ColorEditor : ComboBox, IEdit
	{
		public event Action<bool> Changing;
		bool quiet;
		public ColorEditor()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
			DrawMode = DrawMode.OwnerDrawFixed;
			foreach (KnownColor k in Enum.GetValues(typeof(KnownColor)))
			{
				Color c = Color.FromKnownColor(k);
				if (!c.IsSystemColor && c.A == 255) Items.Add(c);
			}
		}
		public object EditValue
		{
			get { return SelectedItem; }
			set
			{
				quiet = true;
				if (value != null)
				{
					Color c = value is Color ? (Color)value : Color.FromName(value.ToString());
					int i = 0;
					while (i < Items.Count && ((Color)Items[i]).ToArgb() != c.ToArgb()) i++;
					if (i == Items.Count) Items.Insert(i = 0, c);
					SelectedIndex = i;
				}
				quiet = false;
			}
		}
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index >= 0)
			{
				Color c = (Color)Items[e.Index];
				Rectangle r = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 20, e.Bounds.Height - 4);
				using (var b = new SolidBrush(c)) e.Graphics.FillRectangle(b, r);
				e.Graphics.DrawRectangle(Pens.Gray, r);
				TextRenderer.DrawText(e.Graphics, c.IsNamedColor ? c.Name : "#" + c.ToArgb().ToString("X8"), Font, new Point(r.Right + 4, e.Bounds.Y + 1), e.ForeColor);
			}
		}
		protected override void OnSelectedIndexChanged(EventArgs e) { base.OnSelectedIndexChanged(e); if (!quiet) Changing?.Invoke(false); }
	}

	internal class CheckedComboEditor : Button, IEdit
	{
		public event Action<bool> Changing;
		internal event EventHandler Closed;
		readonly RepositoryItemCheckedComboBoxEdit ri;
		string value = "";
		public CheckedComboEditor(RepositoryItemCheckedComboBoxEdit ri) { this.ri = ri; TextAlign = ContentAlignment.MiddleLeft; }
		public object EditValue { get { return value; } set { this.value = Convert.ToString(value); Text = this.value + " \u25BE"; } }
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			var on = value.Split(',').Select(s => s.Trim()).ToList();
			var menu = new ContextMenuStrip();
			foreach (object o in ri.Items)
			{
				var mi = new ToolStripMenuItem(o.ToString()) { CheckOnClick = true, Checked = on.Contains(o.ToString()), Tag = o };
				mi.CheckedChanged += (s, a) =>
				{
					EditValue = string.Join(", ", menu.Items.Cast<ToolStripMenuItem>().Where(m => m.Checked).Select(m => m.Tag.ToString()));
					Changing?.Invoke(false);
				};
				menu.Items.Add(mi);
			}
			menu.Closing += (s, a) => { if (a.CloseReason == ToolStripDropDownCloseReason.ItemClicked) a.Cancel = true; };
			menu.Closed += (s, a) => { Closed?.Invoke(this, EventArgs.Empty); };
			menu.Show(this, new Point(0, Height));
		}
	}
}
