/*
 * Keeps the contents tree's selection and the layout canvas in step, and lets the mouse move or
 * resize the placed controls. The tree selection is the source: cContents_SelectionChanged
 * rebuilds arraySelected and SelectedRegionList from it and repaints the controls, and
 * FindCtlsInBox only sets tree nodes before calling it. NoRefresh is held while either method
 * changes the tree, so selection events do not re-enter. A drag uses LayoutMouseEdge on hover,
 * LayoutMouseMove on each step with the left button and LayoutMouseUp at the end. Between these
 * calls, iDragIndex (0 none, 1 move, 2 size), LayoutEdge and the grab spot LayoutXspot/LayoutYspot
 * carry the drag.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using DevExpress.XtraTreeList.Nodes;

namespace P2
{
	public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
	{
		#region SELECTION
		private void cContents_SelectionChanged(object sender, EventArgs e)
		{
			// Returns at once while NoRefresh is set, so the selection changes made below and in
			// FindCtlsInBox do not run this handler again.
			if (NoRefresh || CurrentPage == null) return;
			NoRefresh = true;
			Suspend();
			CurrentPage.arraySelected.Clear();
			SelectedRegionList.Clear();
			// Walks the selection by index until the indexer yields null; top-level nodes are
			// regions and also go to SelectedRegionList.
			TreeListNode node = CurrentPage.cContents.Selection[0];
			for (int i = 1; node != null; i++)
			{
				TagRec tag = node.Tag as TagRec;
				if (tag != null)
				{
					CurrentPage.arraySelected.Add(tag);
					if (node.ParentNode == null) SelectedRegionList.Add(tag);
				}
				node = CurrentPage.cContents.Selection[i];
			}
			// Regions get their type colour first; selected items are painted over it below.
			ChangeRegionColors();
			for (TreeListNode tRegion = CurrentPage.cContents.Nodes.FirstNode; tRegion != null; tRegion = tRegion.NextNode)
			{
				TagRec tag = tRegion.Tag as TagRec;
				// Fields that are not selected get clFieldBack, unless they are transparent, in
				// which case they stay transparent.
				if (tag != null && tRegion.Selected) tag.Ctl.BackColor = clSelected;
				for (TreeListNode tField = tRegion.FirstNode; tField != null; tField = tField.NextNode)
				{
					tag = tField.Tag as TagRec;
					if (tag == null) continue;
					if (tField.Selected) tag.Ctl.BackColor = clSelected;
					else if (tag.Ctl.BackColor != Color.Transparent) tag.Ctl.BackColor = clFieldBack;
				}
			}
			Resume();
			NoRefresh = false;
			ShowProperties();
		}

		private void FindCtlsInBox(int X, int Y)
		{
			if (CurrentPage == null) return;
			// Normalises the rubber band from the mouse-down point, so dragging up or left works:
			// down at (50,80) and up at (10,20) gives left 10, top 20, right 50, bottom 80.
			Rectangle box = Rectangle.FromLTRB(Math.Min(MouseDownX, X), Math.Min(MouseDownY, Y), Math.Max(MouseDownX, X), Math.Max(MouseDownY, Y));
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "FindCtlsInBox: " + box.ToString());
			NoRefresh = true;
			CurrentPage.cContents.BeginUpdate();
			// Holding Ctrl adds to the current selection; otherwise the box starts a new one.
			if ((Control.ModifierKeys & Keys.Control) != Keys.Control) CurrentPage.cContents.Selection.Clear();
			// A click without a drag only clears the selection.
			if (box.Width > 2 || box.Height > 2)
			{
				for (TreeListNode tRegion = CurrentPage.cContents.Nodes.FirstNode; tRegion != null; tRegion = tRegion.NextNode)
				{
					TagRec tag = tRegion.Tag as TagRec;
					// An item is picked only when its control lies wholly inside the box.
					if (tag != null && box.Contains(tag.Ctl.Bounds)) tRegion.Selected = true;
					for (TreeListNode tField = tRegion.FirstNode; tField != null; tField = tField.NextNode)
					{
						tag = tField.Tag as TagRec;
						if (tag != null && box.Contains(tag.Ctl.Bounds)) tField.Selected = true;
					}
				}
			}
			CurrentPage.cContents.EndUpdate();
			NoRefresh = false;
			// Per-node selection events were suppressed by NoRefresh, so the lists and colours are
			// rebuilt once here.
			cContents_SelectionChanged(null, null);
		}
		#endregion
		#region LAYOUT MOUSE
		private int LayoutMouseEdge(Control ctl, int X, int Y)
		{
			// Returns 1 left, 2 right, 3 top or 4 bottom when the point is within 4 px of that
			// edge, else 0, and sets the matching cursor. Line types get no top or bottom edge, so
			// they can only be stretched sideways. Away from the edges, locked items show the
			// default cursor.
			int edge = 0;
			TagRec tag = ctl.Tag as TagRec;
			string type = (tag != null && tag.tNode != null) ? tag.tNode[1] as string : "";
			if (X < 4) edge = 1;
			else if (X >= ctl.Width - 4) edge = 2;
			else if (type != "Line" && type != "Signature Line")
			{
				if (Y < 4) edge = 3;
				else if (Y >= ctl.Height - 4) edge = 4;
			}
			if (edge == 1 || edge == 2) ctl.Cursor = Cursors.SizeWE;
			else if (edge != 0) ctl.Cursor = Cursors.SizeNS;
			else ctl.Cursor = (tag != null && tag.Lock) ? Cursors.Default : Cursors.SizeAll;
			return edge;
		}

		private void LayoutMouseMove(Control ctl, int X, int Y, MouseButtons buttons)
		{
			if (CurrentPage == null) return;
			if (buttons == MouseButtons.None)
			{
				LayoutMouseEdge(ctl, X, Y);
				// With no button down, only the hover cursor and the coordinate readout change.
				// Page units drop the 150*zoom margin and the scroll offset, then undo the zoom: a
				// point at canvas 400 with zoom 2 and AutoScrollPosition.X of -100 gives (400 -
				// 300 + 100) / 2 = 100.
				MouseCoord(((ctl.Left + X) - 150f * CurrentPage.fZoom - CurrentPage.layCanvas.AutoScrollPosition.X) / CurrentPage.fZoom, ((ctl.Top + Y) - 150f * CurrentPage.fZoom - CurrentPage.layCanvas.AutoScrollPosition.Y) / CurrentPage.fZoom);
				return;
			}
			if (buttons != MouseButtons.Left) return;
			TagRec rec = ctl.Tag as TagRec;
			// Locked items and controls without a tree node are never dragged.
			if (rec == null || rec.tNode == null || rec.Lock) return;
			int dx = X - LayoutXspot;
			int dy = Y - LayoutYspot;
			if (dx == 0 && dy == 0) return;
			Suspend();
			if (LayoutEdge == 0)
			{   // move the selection; the grabbed control moves too, so the grab spot stays valid
				if (rec.tNode.Selected)
				{
					// The move list is gathered only on the first step of a move; later steps
					// reuse it.
					if (iDragIndex != 1) GetMoveList();
					iDragIndex = 1;
					for (int i = 0; i < MoveList.Count; i++)
					{
						TagRec r = (TagRec)((TreeListNode)MoveList[i]).Tag;
						r.Ctl.Location = new Point(r.Ctl.Left + dx, r.Ctl.Top + dy);
					}
				}
			}
			else
			{   // resize by the grabbed edge, never below 3 px
				Rectangle old = ctl.Bounds;
				switch (LayoutEdge)
				{
					// Dragging the left edge moves the control's origin with the mouse, so the
					// grab spot keeps its place inside it. For example, width 10 and dx 9 clamp to
					// 7, leaving width 3.
					case 1:
						dx = Math.Min(dx, ctl.Width - 3);
						ctl.SetBounds(ctl.Left + dx, ctl.Top, ctl.Width - dx, ctl.Height);
						break;
					case 2:
						dx = Math.Max(dx, 3 - ctl.Width);
						ctl.Width += dx;
						// The right edge moves away from the control's origin, so the grab spot
						// follows it to keep the next dx relative.
						LayoutXspot += dx;
						break;
					case 3:
						dy = Math.Min(dy, ctl.Height - 3);
						ctl.SetBounds(ctl.Left, ctl.Top + dy, ctl.Width, ctl.Height - dy);
						break;
					case 4:
						dy = Math.Max(dy, 3 - ctl.Height);
						ctl.Height += dy;
						LayoutYspot += dy;
						break;
				}
				// Only a real change in bounds marks the drag as a resize for LayoutMouseUp.
				if (ctl.Bounds != old) iDragIndex = 2;
			}
			Resume();
		}

		private void LayoutMouseUp(Control ctl, int X, int Y)
		{
			TagRec rec = ctl.Tag as TagRec;
			// Nothing is recorded on release unless a move or resize really took place; the drag
			// state is reset either way.
			if (iDragIndex != 0 && rec != null && CurrentPage != null)
			{
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "LayoutMouseUp: " + (iDragIndex == 1 ? "move " : "size ") + rec.tNode[0]);
				float z = CurrentPage.fZoom;
				Point scroll = CurrentPage.layCanvas.AutoScrollPosition;
				if (iDragIndex == 1)
				{
					bool region = false;
					for (int i = 0; i < MoveList.Count; i++)
					{
						TreeListNode n = (TreeListNode)MoveList[i];
						TagRec r = (TagRec)n.Tag;
						// Screen positions go back to page units by removing the scroll offset and
						// then the zoom.
						r.Left = (int)((r.Ctl.Left - scroll.X) / z);
						r.Top = (int)((r.Ctl.Top - scroll.Y) / z);
						if (n.ParentNode == null) region = true;
					}
					// If any moved item is a region, all regions are rechecked; otherwise each
					// field checks only its own region.
					if (region) CheckRegions();
					else for (int i = 0; i < MoveList.Count; i++) CheckMyRegion((TagRec)((TreeListNode)MoveList[i]).Tag);
					AddUndoMove(MoveList);
				}
				else
				{
					// Only the dragged edge moves; the opposite edge keeps its page units.
					if (LayoutEdge == 1)
					{
						// For the left edge, Left 200 and Width 100 give right 300; if the control
						// now starts at page 180, Left becomes 180 and Width 120.
						int right = rec.Left + rec.Width;
						rec.Left = (int)((ctl.Left - scroll.X) / z);
						rec.Width = right - rec.Left;
					}
					else if (LayoutEdge == 2)
						rec.Width = (int)(ctl.Width / z);
					else if (LayoutEdge == 3)
					{
						int bottom = rec.Top + rec.Height;
						rec.Top = (int)((ctl.Top - scroll.Y) / z);
						rec.Height = bottom - rec.Top;
					}
					else
						rec.Height = (int)((ctl.Height - (rec.CtlTotal != null ? rec.TotalHeight : 0)) / z);
					// When CtlTotal is set, the on-screen height also holds TotalHeight, which the
					// bottom-edge case removes before scaling.
					RedrawTag(rec);
					if (rec.tNode.ParentNode == null) CheckRegions();
					else CheckMyRegion(rec);
					ArrayList list = new ArrayList();
					list.Add(rec.tNode);
					AddUndoSize(list);
				}
				BoxZOrder();
				ShowProperties();
			}
			// Clears the drag state so a later mouse-up without a drag records nothing.
			iDragIndex = 0;
			LayoutEdge = 0;
			ctl.Cursor = Cursors.Default;
		}
		#endregion
	}
}
