// Stand-in for DevExpress WinForms (ribbon, quick-access toolbar, status bar), written from the callers in this repo.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DevExpress.XtraBars.Ribbon
{
	public class RibbonForm : Form
	{
		// A form shown after the skin was set is painted in it.
		protected override void OnLoad(EventArgs e) { LookAndFeel.UserLookAndFeel.PaintSkin(this); base.OnLoad(e); }
	}

	public class RibbonControl : Control
	{
		readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
		internal readonly Strip Qat = new Strip { Dock = DockStyle.Top, Height = 28, Fit = false };

		public RibbonControl()
		{
			Dock = DockStyle.Top;
			Height = 150;
			Pages = new RibbonPageCollection(this);
			Toolbar = new RibbonQuickAccessToolbar(this);
			var app = new Button { Text = "File", Size = new Size(54, 24), FlatStyle = FlatStyle.Flat, BackColor = Color.SteelBlue, ForeColor = Color.White };
			app.Click += (s, a) => ApplicationButtonClick?.Invoke(this, EventArgs.Empty);
			Qat.Controls.Add(app);
			Toolbar.ItemLinks.Host = Qat;
			Controls.Add(tabs);
			Controls.Add(Qat);
		}

		public RibbonPageCollection Pages { get; private set; }
		public RibbonQuickAccessToolbar Toolbar { get; private set; }
		public RibbonStatusBar StatusBar { get; set; }
		public event EventHandler ApplicationButtonClick;

		public RibbonPage SelectedPage
		{
			get { return Pages.List.FirstOrDefault(p => p.Tab == tabs.SelectedTab); }
			set { if (value != null) tabs.SelectedTab = value.Tab; }
		}

		internal void AddTab(TabPage t) { t.BackColor = BackColor; tabs.TabPages.Add(t); }

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			foreach (TabPage t in tabs.TabPages) t.BackColor = BackColor;
		}

		internal IEnumerable<BarItem> AllItems()
		{
			var links = Pages.List.SelectMany(p => p.Groups.List).Select(g => g.ItemLinks).ToList();
			links.Add(Toolbar.ItemLinks);
			if (StatusBar != null) links.Add(StatusBar.ItemLinks);
			var all = new List<BarItem>();
			foreach (var l in links) Walk(l.List, all);
			return all;
		}

		static void Walk(IEnumerable<BarItem> items, List<BarItem> all)
		{
			foreach (BarItem it in items) { all.Add(it); Walk(it.Children, all); }
		}
	}

	public class RibbonPageCollection
	{
		readonly RibbonControl owner;
		internal readonly List<RibbonPage> List = new List<RibbonPage>();
		internal RibbonPageCollection(RibbonControl owner) { this.owner = owner; }
		public void Add(RibbonPage page) { List.Add(page); owner.AddTab(page.Tab); }
		public RibbonPage this[int index] { get { return List[index]; } }
		public int Count { get { return List.Count; } }
	}

	public class RibbonPage
	{
		internal readonly TabPage Tab = new TabPage();
		internal readonly Strip Area = new Strip { Dock = DockStyle.Fill, Fit = false, RowH = 96 };
		public RibbonPage() { Groups = new RibbonPageGroupCollection(this); Tab.Controls.Add(Area); }
		public RibbonPage(string text) : this() { Text = text; }
		public string Text { get { return Tab.Text; } set { Tab.Text = value; } }
		public string Name { get; set; }
		public RibbonPageGroupCollection Groups { get; private set; }
	}

	public class RibbonPageGroupCollection
	{
		readonly RibbonPage owner;
		internal readonly List<RibbonPageGroup> List = new List<RibbonPageGroup>();
		internal RibbonPageGroupCollection(RibbonPage owner) { this.owner = owner; }
		public void Add(RibbonPageGroup group) { List.Add(group); owner.Area.Controls.Add(group.Area); owner.Area.PerformLayout(); }
		public RibbonPageGroup this[int index] { get { return List[index]; } }
		public int Count { get { return List.Count; } }
	}

	public class RibbonPageGroup
	{
		internal readonly Strip Area = new Strip { Rows = 3, Height = 94, BorderStyle = BorderStyle.FixedSingle };
		readonly Label caption = new Label { Dock = DockStyle.Bottom, Height = 16, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.DimGray };
		public RibbonPageGroup() { Area.Controls.Add(caption); ItemLinks.Host = Area; }
		public RibbonPageGroup(string text) : this() { Text = text; }
		public string Text { get { return caption.Text; } set { caption.Text = value; Area.PerformLayout(); } }
		public string Name { get; set; }
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
	}

	public class RibbonQuickAccessToolbar
	{
		readonly RibbonControl ribbon;
		internal RibbonQuickAccessToolbar(RibbonControl ribbon) { this.ribbon = ribbon; }
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

		public void SaveLayoutToRegistry(string key)
		{
			Registry.SetValue(key, "QuickAccess", ItemLinks.List.Select(i => i.Name ?? "").ToArray(), RegistryValueKind.MultiString);
		}

		public void RestoreLayoutFromRegistry(string key)
		{
			var names = Registry.GetValue(key, "QuickAccess", null) as string[];
			if (names == null) return;
			var all = ribbon.AllItems().ToList();
			ItemLinks.Clear();
			foreach (string n in names)
			{
				BarItem it = all.FirstOrDefault(i => i.Name == n);
				if (it != null) ItemLinks.Add(it);
			}
		}
	}

	public class RibbonStatusBar : Control
	{
		readonly Strip area = new Strip { Dock = DockStyle.Fill, Fit = false, RowH = 22, Pad = 1 };
		public RibbonStatusBar()
		{
			Dock = DockStyle.Bottom;
			Height = 26;
			Controls.Add(area);
			ItemLinks.Host = area;
		}
		public RibbonControl Ribbon { get; set; }
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
	}
}
