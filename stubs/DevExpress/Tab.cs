// Stand-in for DevExpress WinForms (XtraTab), written from the callers in this repo.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
	public class XtraTabPage : Panel
	{
		internal readonly TabPage Host = new TabPage();
		public XtraTabPage() { Dock = DockStyle.Fill; Host.Controls.Add(this); }
		protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Host.Text = Text; }
	}

	public class XtraTabPageCollection
	{
		readonly XtraTabControl owner;
		internal readonly List<XtraTabPage> List = new List<XtraTabPage>();
		internal XtraTabPageCollection(XtraTabControl owner) { this.owner = owner; }
		public void Add(XtraTabPage page) { List.Add(page); owner.Added(page); }
		public void Remove(XtraTabPage page) { if (List.Remove(page)) owner.Removed(page); }
		public int Count { get { return List.Count; } }
		public XtraTabPage this[int index] { get { return List[index]; } }
	}

	public class XtraTabControl : Control
	{
		readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
		XtraTabPage selected;
		bool quiet;

		public XtraTabControl()
		{
			TabPages = new XtraTabPageCollection(this);
			Controls.Add(tabs);
			tabs.SelectedIndexChanged += (s, a) => { if (!quiet) Select(TabPages.List.FirstOrDefault(p => p.Host == tabs.SelectedTab)); };
		}

		public XtraTabPageCollection TabPages { get; private set; }
		public event EventHandler SelectedPageChanged;
		public XtraTabPage SelectedTabPage { get { return selected; } set { Select(value); } }

		void Select(XtraTabPage page)
		{
			if (page != null && !TabPages.List.Contains(page)) return;
			quiet = true;
			if (page != null) tabs.SelectedTab = page.Host;
			quiet = false;
			if (page == selected) return;
			selected = page;
			SelectedPageChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void Added(XtraTabPage page)
		{
			quiet = true;
			tabs.TabPages.Add(page.Host);
			quiet = false;
			if (selected == null) Select(page);
		}

		internal void Removed(XtraTabPage page)
		{
			int i = tabs.TabPages.IndexOf(page.Host);
			if (page == selected) Select(TabPages.Count == 0 ? null : TabPages.List[Math.Min(i, TabPages.Count - 1)]);
			quiet = true;
			tabs.TabPages.Remove(page.Host);
			quiet = false;
		}
	}
}
