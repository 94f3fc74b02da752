// Stand-in for DevExpress WinForms (XtraEditors controls), written from the callers in this repo.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public class LabelControl : Label { }

	public class PanelControl : Panel { }

	public class TextEdit : TextBox { }

	public class XtraForm : Form { }

	public class XtraScrollableControl : ScrollableControl
	{
		Point last;
		public XtraScrollableControl() { AutoScroll = true; }
		public new event ScrollEventHandler Scroll;

		public new Point AutoScrollPosition
		{
			get { return base.AutoScrollPosition; }
			set { base.AutoScrollPosition = value; Check(); }
		}

		void Check()
		{
			Point p = base.AutoScrollPosition;
			if (p == last) return;
			Point old = last;
			last = p;
			if (p.X != old.X) Scroll?.Invoke(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, -old.X, -p.X, ScrollOrientation.HorizontalScroll));
			if (p.Y != old.Y) Scroll?.Invoke(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, -old.Y, -p.Y, ScrollOrientation.VerticalScroll));
		}

		protected override void OnScroll(ScrollEventArgs se) { base.OnScroll(se); Check(); }
		protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); Check(); }
		protected override void OnLayout(LayoutEventArgs levent) { base.OnLayout(levent); Check(); }
	}

	public class SplitGroupPanel : Panel { }

	public class SplitContainerControl : Control
	{
		int pos = 200, dragFrom = -1;
		bool horizontal = true;
		const int Bar = 5;

		public SplitContainerControl()
		{
			Panel1 = new SplitGroupPanel();
			Panel2 = new SplitGroupPanel();
			Controls.Add(Panel1);
			Controls.Add(Panel2);
		}

		public SplitGroupPanel Panel1 { get; private set; }
		public SplitGroupPanel Panel2 { get; private set; }
		public int SplitterPosition { get { return pos; } set { pos = value; PerformLayout(); } }
		public bool Horizontal { get { return horizontal; } set { horizontal = value; Cursor = value ? Cursors.VSplit : Cursors.HSplit; PerformLayout(); } }

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int w = Width, h = Height;
			if (horizontal)
			{
				Panel1.Bounds = new Rectangle(0, 0, pos, h);
				Panel2.Bounds = new Rectangle(pos + Bar, 0, Math.Max(0, w - pos - Bar), h);
			}
			else
			{
				Panel1.Bounds = new Rectangle(0, 0, w, pos);
				Panel2.Bounds = new Rectangle(0, pos + Bar, w, Math.Max(0, h - pos - Bar));
			}
		}

		protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); dragFrom = pos - (horizontal ? e.X : e.Y); }
		protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); dragFrom = -1; }
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Cursor = horizontal ? Cursors.VSplit : Cursors.HSplit;
			if (dragFrom != -1 && e.Button == MouseButtons.Left) SplitterPosition = Math.Max(0, dragFrom + (horizontal ? e.X : e.Y));
		}
	}

	public class RadioGroup : Control, IEdit
	{
		RepositoryItemRadioGroup props;
		int index = -1;
		bool quiet;
		Action<bool> changing;
		event Action<bool> IEdit.Changing { add { changing += value; } remove { changing -= value; } }
		public event EventHandler SelectedIndexChanged;

		public RadioGroup() { Properties = new RepositoryItemRadioGroup(); }

		public RepositoryItemRadioGroup Properties
		{
			get { return props; }
			set
			{
				if (props != null) props.Items.Changed -= Rebuild;
				props = value;
				props.Items.Changed += Rebuild;
				Rebuild(null, null);
			}
		}

		public int SelectedIndex
		{
			get { return index; }
			set
			{
				int old = index;
				index = value < props.Items.Count ? value : -1;
				quiet = true;
				for (int i = 0; i < Controls.Count; i++) ((RadioButton)Controls[i]).Checked = i == index;
				quiet = false;
				if (old != index) SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public object EditValue
		{
			get { return index >= 0 ? props.Items[index].Value : null; }
			set
			{
				int i = 0;
				while (i < props.Items.Count && !Equals(props.Items[i].Value, value)) i++;
				SelectedIndex = i;
			}
		}

		void Rebuild(object sender, EventArgs e)
		{
			Controls.Clear();
			for (int i = 0; i < props.Items.Count; i++)
			{
				int k = i;
				var b = new RadioButton { Text = props.Items[i].Description, AutoCheck = !props.ReadOnly };
				b.CheckedChanged += (s, a) => { if (b.Checked && !quiet) { index = k; SelectedIndexChanged?.Invoke(this, EventArgs.Empty); changing?.Invoke(false); } };
				Controls.Add(b);
			}
			SelectedIndex = index;
			PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int n = Controls.Count;
			if (n == 0) return;
			bool across = Height < n * 20;
			for (int i = 0; i < n; i++)
				Controls[i].Bounds = across ? new Rectangle(i * Width / n, 0, Width / n, Height) : new Rectangle(4, i * Height / n, Width - 4, Height / n);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && props != null) props.Items.Changed -= Rebuild;
			base.Dispose(disposing);
		}
	}
}
