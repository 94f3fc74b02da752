// Stand-in for DevExpress WinForms (XtraBars items and menus), written from the callers in this repo.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item) { Item = item; }
		public BarItem Item { get; private set; }
	}

	// Lays the item controls of a bar area in columns of Rows rows; sizes itself to fit when Fit.
	internal class Strip : Panel
	{
		internal int Rows = 1, RowH = 24, Pad = 2;
		internal bool Fit = true;
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int x = Pad, y = Pad, w = 0, n = 0, right = Pad;
			foreach (Control c in Controls)
			{
				if (c.Dock != DockStyle.None) { right = Math.Max(right, c.PreferredSize.Width + 4); continue; }
				var it = c.Tag as BarItem;
				if (it != null && !it.Visible) continue;
				Size s = c.AutoSize ? c.PreferredSize : c.Size;
				if (n == Rows) { x += w + 3; y = Pad; w = 0; n = 0; }
				c.Bounds = new Rectangle(x, y + Math.Max(0, (RowH - s.Height) / 2), s.Width, s.Height);
				y += RowH; n++; w = Math.Max(w, s.Width); right = Math.Max(right, x + w);
			}
			if (Fit && Width != right + Pad) Width = right + Pad;
		}
	}

	public class BarItemLinkCollection
	{
		internal readonly List<BarItem> List = new List<BarItem>();
		internal Control Host;
		/// <summary>
		/// Add returns nothing here, whereas in DevExpress it returns the BarItemLink it creates.
		/// </summary>
		public void Add(BarItem item)
		{
			List.Add(item);
			if (Host != null) { Host.Controls.Add(item.MakeControl()); Host.PerformLayout(); }
		}
		internal void Clear()
		{
			List.Clear();
			if (Host != null) foreach (Control c in Host.Controls.Cast<Control>().Where(c => c.Tag is BarItem).ToList()) c.Dispose();
		}
		public int Count { get { return List.Count; } }
		/// <summary>
		/// This indexer gives the BarItem itself, whereas DevExpress ItemLinks[index] gives a
		/// BarItemLink.
		/// </summary>
		public BarItem this[int index] { get { return List[index]; } }
	}

	public abstract class BarItem : Component
	{
		string caption = "";
		bool enabled = true, visible = true;
		internal readonly List<object> Shown = new List<object>();
		public string Caption { get { return caption; } set { caption = value ?? ""; Refresh(); } }
		public string Name { get; set; }
		public bool Enabled { get { return enabled; } set { enabled = value; Refresh(); } }
		public bool Visible { get { return visible; } set { visible = value; Refresh(); } }
		public object Tag { get; set; }
		public event ItemClickEventHandler ItemClick;
		public event ItemClickEventHandler ItemPress;

		public void PerformClick()
		{
			var e = new ItemClickEventArgs(this);
			ItemPress?.Invoke(this, e);
			ItemClick?.Invoke(this, e);
		}

		internal virtual IEnumerable<BarItem> Children { get { return Enumerable.Empty<BarItem>(); } }

		internal virtual Control MakeControl()
		{
			var b = new Button { AutoSize = true, FlatStyle = FlatStyle.Flat, MinimumSize = new Size(0, 22) };
			b.FlatAppearance.BorderSize = 0;
			b.Click += (s, a) => PerformClick();
			return Track(b);
		}

		internal virtual ToolStripItem MakeMenuItem()
		{
			var m = new ToolStripMenuItem();
			m.Click += (s, a) => PerformClick();
			return Track(m);
		}

		internal T Track<T>(T o)
		{
			var c = o as Control;
			if (c != null) c.Tag = this;
			Shown.RemoveAll(x => x is Control ? ((Control)x).IsDisposed : ((ToolStripItem)x).IsDisposed);
			Shown.Add(o);
			Apply(o);
			return o;
		}

		internal void Refresh()
		{
			foreach (object o in Shown.ToList()) Apply(o);
		}

		internal virtual void Apply(object o)
		{
			var c = o as Control;
			if (c != null && !c.IsDisposed)
			{
				c.Text = Caption;
				c.Enabled = Enabled;
				c.Visible = Visible;
				if (c.Parent != null) c.Parent.PerformLayout();
			}
			var t = o as ToolStripItem;
			if (t != null) { t.Text = Caption; t.Enabled = Enabled; t.Visible = Visible; }
		}
	}

	public class BarButtonItem : BarItem
	{
		public BarButtonItem() { }
		public BarButtonItem(string caption) { Caption = caption; }
	}

	public class BarCheckItem : BarItem
	{
		bool isChecked;
		public bool Checked { get { return isChecked; } set { isChecked = value; Refresh(); } }
		internal override Control MakeControl()
		{
			var b = new CheckBox { AutoSize = true, Appearance = Appearance.Button, AutoCheck = false, FlatStyle = FlatStyle.Flat };
			b.Click += (s, a) => { Checked = !Checked; PerformClick(); };
			return Track(b);
		}
		internal override ToolStripItem MakeMenuItem()
		{
			var m = new ToolStripMenuItem();
			m.Click += (s, a) => { Checked = !Checked; PerformClick(); };
			return Track(m);
		}
		internal override void Apply(object o)
		{
			base.Apply(o);
			if (o is CheckBox) ((CheckBox)o).Checked = Checked;
			if (o is ToolStripMenuItem) ((ToolStripMenuItem)o).Checked = Checked;
		}
	}

	public class BarStaticItem : BarItem
	{
		internal override Control MakeControl() { return Track(new Label { AutoSize = true, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(2, 4, 6, 2) }); }
	}

	public class BarEditItem : BarItem
	{
		object value;
		RepositoryItem edit;
		int editWidth = 100;
		public RepositoryItem Edit { get { return edit; } set { edit = value; Remake(); } }
		public int EditWidth { get { return editWidth; } set { editWidth = value; Refresh(); } }

		void Remake()
		{
			foreach (var p in Shown.OfType<Panel>().Where(p => !p.IsDisposed && p.Parent != null).ToList())
			{
				Control host = p.Parent, n = MakeControl();
				int i = host.Controls.GetChildIndex(p);
				p.Dispose();
				host.Controls.Add(n);
				host.Controls.SetChildIndex(n, i);
				host.PerformLayout();
			}
		}
		public event EventHandler EditValueChanged;
		public event ItemClickEventHandler HiddenEditor;

		public object EditValue
		{
			get { return value; }
			set
			{
				if (Equals(this.value, value)) return;
				this.value = value;
				foreach (var p in Shown.OfType<Panel>().Where(p => !p.IsDisposed)) ((IEdit)p.Controls[1]).EditValue = value;
				EditValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		internal override Control MakeControl()
		{
			var p = new Panel();
			var l = new Label { AutoSize = true, Top = 4 };
			Control ed = (Edit ?? new RepositoryItemTextEdit()).CreateEditor();
			var ie = (IEdit)ed;
			ie.EditValue = value;
			p.Controls.Add(l);
			p.Controls.Add(ed);
			var cb = ed as CheckBox;
			if (cb != null)
			{
				cb.AutoCheck = false;
				cb.AutoSize = true;
				cb.Click += (s, a) => PerformClick();
			}
			else
			{
				ie.Changing += typed => { if (!typed) EditValue = ie.EditValue; };
				// A click on the item raises ItemPress/ItemClick (DefFont opens its font dialog so).
				ed.MouseUp += (s, a) => PerformClick();
				ed.KeyDown += (s, a) => { if (a.KeyCode == Keys.Enter) EditValue = ie.EditValue; };
				ed.Leave += (s, a) => { EditValue = ie.EditValue; HiddenEditor?.Invoke(this, new ItemClickEventArgs(this)); };
				var cc = ed as CheckedComboEditor;
				if (cc != null) cc.Closed += (s, a) => HiddenEditor?.Invoke(this, new ItemClickEventArgs(this));
			}
			return Track(p);
		}

		internal override void Apply(object o)
		{
			var p = o as Panel;
			if (p == null || p.IsDisposed) { base.Apply(o); return; }
			Control l = p.Controls[0], ed = p.Controls[1];
			if (ed is CheckBox) { l.Text = ""; ed.Text = Caption; ed.Left = 0; }
			else { l.Text = Caption; ed.Left = Caption.Length > 0 ? l.PreferredSize.Width + 4 : 0; ed.Width = EditWidth; }
			p.Size = new Size(ed.Left + (ed is CheckBox ? ed.PreferredSize.Width : ed.Width), Math.Max(22, ed.Height));
			p.Enabled = Enabled;
			p.Visible = Visible;
			if (p.Parent != null) p.Parent.PerformLayout();
		}
	}

	public class BarSubItem : BarItem
	{
		internal readonly List<BarItem> Items = new List<BarItem>();
		internal override IEnumerable<BarItem> Children { get { return Items; } }
		/// <summary>
		/// AddItem returns nothing here, whereas DevExpress returns the new BarItemLink.
		/// </summary>
		public void AddItem(BarItem item) { Items.Add(item); Fill(); }
		public void ClearLinks() { Items.Clear(); Fill(); }

		void Fill()
		{
			foreach (var m in Shown.OfType<ToolStripMenuItem>().Where(m => !m.IsDisposed)) Fill(m.DropDownItems);
		}

		internal void Fill(ToolStripItemCollection c)
		{
			c.Clear();
			foreach (BarItem it in Items) c.Add(it.MakeMenuItem());
		}

		internal override Control MakeControl()
		{
			var b = (Button)base.MakeControl();
			b.Click += (s, a) =>
			{
				var menu = new ContextMenuStrip();
				Fill(menu.Items);
				menu.Show(b, new Point(0, b.Height));
			};
			return b;
		}

		internal override ToolStripItem MakeMenuItem()
		{
			var m = new ToolStripMenuItem();
			Fill(m.DropDownItems);
			return Track(m);
		}

		internal override void Apply(object o)
		{
			base.Apply(o);
			if (o is Button) ((Button)o).Text = Caption + " \u25BE";
		}
	}

	public class BarButtonGroup : BarItem
	{
		internal readonly List<BarItem> Items = new List<BarItem>();
		internal override IEnumerable<BarItem> Children { get { return Items; } }
		public void AddItem(BarItem item)
		{
			Items.Add(item);
			foreach (var s in Shown.OfType<Strip>().Where(s => !s.IsDisposed)) s.Controls.Add(item.MakeControl());
		}

		internal override Control MakeControl()
		{
			var s = new Strip { Pad = 0 };
			foreach (BarItem it in Items) s.Controls.Add(it.MakeControl());
			s.Height = s.RowH;
			return Track(s);
		}

		internal override void Apply(object o)
		{
			var c = o as Control;
			if (c != null) { c.Enabled = Enabled; c.Visible = Visible; }
			else base.Apply(o);
		}
	}

	public class PopupMenu : Component
	{
		ContextMenuStrip menu;
		public PopupMenu() { }
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
		/// <summary>
		/// AddItem returns nothing here, whereas DevExpress returns the new BarItemLink.
		/// </summary>
		public void AddItem(BarItem item) { ItemLinks.Add(item); }
		public void ShowPopup(Point screenPoint)
		{
			if (menu != null) menu.Dispose();
			menu = new ContextMenuStrip();
			foreach (BarItem it in ItemLinks.List) menu.Items.Add(it.MakeMenuItem());
			menu.Show(screenPoint);
		}
	}
}
