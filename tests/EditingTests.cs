/*
 * Drives the layout editor's main form through a harness and checks what each edit does to the
 * page: the item tree, where controls sit on the canvas, each TagRec's stored Top and Left, the
 * zoom and the change counter. Every test starts from Page, which adds a Check and a Stub region.
 * Items go in as Stubfile XML through DropField or the clipboard, and edits are made through keys
 * and through the form's handlers, called by name. The tree files each field under the region that
 * holds all of it, and under Unassigned otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList.Nodes;
using Xunit;

namespace Tests
{
	using P2;

	public class EditingTests
	{
		/// <summary>
		/// A type ending in Region makes a Region element and any other type makes a Field. extra
		/// is pasted in as raw attributes, so Item("Box", "B", 950, 100, 40, 300,
		/// "LineStyle=\"Dash\"") gives a Box field 40 high and 300 wide with LineStyle Dash.
		/// </summary>
		static string Item(string type, string name, int top, int left, int h = 20, int w = 200, string extra = "") =>
			"<" + (type.EndsWith("Region") ? "Region" : "Field") + " Type=\"" + type + "\" Name=\"" + name + "\" Top=\"" + top + "\" Left=\"" + left + "\" Height=\"" + h + "\" Width=\"" + w + "\" " + extra + "/>";

		static string Xml(params string[] items) => "<Stubfile Product=\"Payroll\">" + string.Concat(items) + "</Stubfile>";

		// Places an item at its stored place (the snippet path) and returns it.
		static TagRec Drop(P2Harness h, string item)
		{
			h.Form.DropField(Xml(item), -1, -1);
			return (TagRec)Cur(h).cContents.Selection[0].Tag;
		}

		/// <summary>
		/// In XML units Check covers tops 0 to 350 and Stub covers 400 to 700, both 850 wide, so
		/// the band from 350 to 400 belongs to no region.
		/// </summary>
		static P2Harness Page(out TagRec check, out TagRec stub)
		{
			var h = new P2Harness();
			h.Start();
			h.NewPage();
			check = Drop(h, Item("Check Region", "Check", 0, 0, 350, 850));
			stub = Drop(h, Item("Stub Region", "Stub", 400, 0, 300, 850));
			return h;
		}

		static MouseEventArgs M(int x, int y, MouseButtons b = MouseButtons.Left) => new MouseEventArgs(b, 1, x, y, 0);

		// A click when dx and dy are 0.
		static void Drag(P2Harness h, Control c, int x, int y, int dx = 0, int dy = 0)
		{
			// x and y are in the control's own pixels. The handlers get one down, one move by dx,
			// dy and one up, so a whole drag arrives as a single step.
			h.Call("Control1_MouseDown", c, M(x, y));
			h.Call("Control1_MouseMove", c, M(x + dx, y + dy));
			h.Call("Control1_MouseUp", c, M(x + dx, y + dy));
		}

		static FileRec Cur(P2Harness h) => h.Form.CurrentPage;

		static IEnumerable<TagRec> Sel(P2Harness h) => Cur(h).arraySelected.Cast<TagRec>();

		static string Changes(P2Harness h) => h.Field<BarStaticItem>("lblChanges").Caption;

		static void Key(P2Harness h, Keys k) => h.Call("MainForm_KeyDown", h.Form, new KeyEventArgs(k));

		/// <summary>
		/// Selection goes through the tree nodes, not through canvas clicks.
		/// </summary>
		static void Select(P2Harness h, params TagRec[] tags)
		{
			Cur(h).cContents.Selection.Clear();
			foreach (TagRec t in tags) t.tNode.Selected = true;
		}

		static TagRec Find(P2Harness h, string name) => Nodes(Cur(h).cContents.Nodes).Select(n => n.Tag as TagRec).First(t => t != null && (string)t.tNode[0] == name);

		static IEnumerable<TreeListNode> Nodes(TreeListNodes nodes) => nodes.Cast<TreeListNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

		static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));

		// Answers a Mono file dialog opened in the snippet folder: types the name into its file name
		// box and presses its button.
		static Action<Form> FileAnswer(string name, string button) => f =>
		{
			All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = name;
			All(f).OfType<Button>().First(b => b.Text == button).PerformClick();
		};

		[Fact]
		public void AddFieldsWindowIsOneListAndDroppedItemsAreFiled()
		{
			using (var h = Page(out TagRec check, out TagRec stub))
			{
				h.Call("btnAddFields_ItemClick", null, null);
				AddField w = MainForm.AddFieldForm;
				var types = ((TreeView)w.Controls[0]).Nodes.Cast<TreeNode>();
				// The window holds one tree of 17 field types, with each type's fields as its
				// children.
				Assert.Equal(17, types.Count());
				Assert.Contains(types.First(n => n.Text == "Single Text").Nodes.Cast<TreeNode>(), n => n.Text == "Employee::Name");
				string left = MainForm.GetReg("\\AddField", "Left", "0");
				w.Left = 77;
				// Closing only hides the window and writes its Left to the AddField registry key.
				// The test then puts back the value it read, and the next click shows the same
				// instance again.
				w.Close();
				P2Harness.Pump();
				Assert.False(w.Visible);
				Assert.Equal("77", MainForm.GetReg("\\AddField", "Left", ""));
				MainForm.SetReg("\\AddField", "Left", left);
				h.Call("btnAddFields_ItemClick", null, null);
				Assert.Same(w, MainForm.AddFieldForm);
				Assert.True(w.Visible);

				h.Form.DropField(Xml(Item("Single Text", "Employee::Name", 0, 0)), 200, 300);
				h.Form.DropField(Xml(Item("Box", "Box", 0, 0, 100, 200, "LineStyle=\"Solid\"")), 200, 520);
				TagRec name = Find(h, "Employee::Name"), box = Find(h, "Box");
				Assert.Equal(new Point(200, 300), name.Ctl.Location);
				var cs = Cur(h).layCanvas.Controls;
				// In WinForms a higher child index is further back, so the dropped field sits
				// behind the ruler.
				Assert.True(cs.GetChildIndex(name.Ctl) > cs.GetChildIndex(Cur(h).HScale));
				Assert.Same(check.tNode, name.tNode.ParentNode);
				Assert.Same(Cur(h).tUnassigned, box.tNode.ParentNode);
				// Two regions and two drops make 4 changes.
				Assert.Equal("Changes: 4", Changes(h));
			}
		}

		[Fact]
		public void ClickRubberBandAndTreeSelect()
		{
			using (var h = Page(out TagRec check, out TagRec stub))
			{
				TagRec a = Drop(h, Item("Label", "A", 100, 100)), b = Drop(h, Item("Label", "B", 200, 100));
				Drag(h, a.Ctl, 10, 5);
				Assert.Equal(new[] { a }, Sel(h));
				Assert.Equal(h.Field<Color>("clSelected"), a.Ctl.BackColor);
				Assert.Equal(h.Field<Color>("clFieldBack"), b.Ctl.BackColor);

				// A band from one pixel above and left of A to one pixel past B's bottom right
				// selects both. The selection's order is not part of the check, hence the sort by
				// Top.
				h.Call("Canvas_MouseDown", null, M(a.Ctl.Left - 1, a.Ctl.Top - 1));
				h.Call("Canvas_MouseUp", null, M(b.Ctl.Right + 1, b.Ctl.Bottom + 1));
				Assert.Equal(new[] { a, b }, Sel(h).OrderBy(t => t.Top));

				Select(h, stub);
				Assert.Equal(new[] { stub }, h.Field<ArrayList>("SelectedRegionList").Cast<TagRec>());
				// Clicking a region's control puts it at the head of RegionList, and in front of
				// the other region on the canvas.
				Drag(h, stub.Ctl, 400, 100);
				Assert.Same(stub, Cur(h).RegionList[0]);
				Drag(h, check.Ctl, 400, 100);
				Assert.Same(check, Cur(h).RegionList[0]);
				var cs = Cur(h).layCanvas.Controls;
				Assert.True(cs.GetChildIndex(check.Ctl) < cs.GetChildIndex(stub.Ctl));
			}
		}

		[Fact]
		public void DragMovesAndRefilesEdgeResizesArrowsStepAndStatusShowsInches()
		{
			using (var h = Page(out TagRec check, out TagRec stub))
			{
				TagRec a = Drop(h, Item("Label", "A", 100, 100)), b = Drop(h, Item("Label", "B", 200, 100));
				Drag(h, check.Ctl, 400, 100);
				Drag(h, check.Ctl, 400, 100, 10, 0);
				// A TagRec's Left and Top come out 150 more than its XML values. After the plain
				// click, the drag of 10 takes check from 150 to 160 and carries A and B from 250
				// to 260.
				Assert.Equal(new[] { 160, 260, 260 }, new[] { check.Left, a.Left, b.Left });

				Select(h, a);
				Drag(h, a.Ctl, 50, 10, 0, 420);
				// 100 + 150 + 420 = 670, and A now runs from 670 to 690, wholly inside Stub's 550
				// to 850, so it is filed under Stub.
				Assert.Equal(670, a.Top);
				Assert.Same(stub.tNode, a.tNode.ParentNode);

				// Grabbing two pixels inside the right edge and moving 30 widens A from 200 to 230
				// and leaves Left where it was. Each arrow key then steps A by 1 unit.
				Drag(h, a.Ctl, a.Ctl.Width - 2, 10, 30, 0);
				Assert.Equal(230, a.Width);
				Key(h, Keys.Right);
				Key(h, Keys.Down);
				Assert.Equal(new[] { 261, 671 }, new[] { a.Left, a.Top });

				h.Call("Control1_MouseMove", a.Ctl, M(0, 0, MouseButtons.None));
				// The status shows A's top left in inches: (261 - 150) / 100 = 1.11 and (671 -
				// 150) / 100 = 5.21.
				Assert.Equal("1.11, 5.21", h.Field<BarStaticItem>("lblMouseXY").Caption);
				Assert.Equal("Changes: 9", Changes(h));
			}
		}

		[Fact]
		public void DeleteKeepsUnselectedFieldsOfARegion()
		{
			using (var h = Page(out TagRec check, out TagRec stub))
			{
				TagRec a = Drop(h, Item("Label", "A", 100, 100)), b = Drop(h, Item("Label", "B", 200, 100));
				Select(h, check, a);
				h.Call("btnDeleteFields_ItemClick", null, null);
				// Deleting check and A files the unselected B under Unassigned rather than
				// removing it with its region.
				Assert.Same(Cur(h).tUnassigned, b.tNode.ParentNode);
				Assert.DoesNotContain(check, Cur(h).RegionList.Cast<TagRec>());
				Assert.Null(a.Ctl.Parent);
				Select(h, b);
				Key(h, Keys.Delete);
				Assert.Null(b.Ctl.Parent);
				Assert.Empty(Cur(h).tUnassigned.Nodes.Cast<TreeListNode>());
			}
		}

		[Fact]
		public void CutCopyPasteThroughTheClipboard()
		{
			using (var h = Page(out TagRec check, out TagRec stub))
			{
				TagRec a = Drop(h, Item("Label", "A", 100, 100)), b = Drop(h, Item("Label", "B", 200, 150));
				var canvas = Cur(h).layCanvas;
				Select(h, a, b);
				h.Call("EditCopy_ItemClick", null, null);
				Assert.StartsWith("<Stubfile Product=\"Payroll\"><Field Type=\"Label\" Name=\"A\"", Clipboard.GetText());
				Cursor.Position = canvas.PointToScreen(new Point(300, 200));
				h.Call("EditPaste_ItemClick", null, null);
				// Pasting at canvas point (300, 200) puts the top-left item at (295, 195) and
				// keeps the copied offset. B was 50 right of and 100 below A, so it lands at (345,
				// 295).
				Assert.Equal(new[] { new Point(295, 195), new Point(345, 295) }, Sel(h).Select(t => t.Ctl.Location));
				// Char 24 is what Ctrl+X types. It cuts the two pasted items, which leaves 5
				// nodes: Unassigned, Check, Stub, A and B.
				h.Call("MainForm_KeyPress", h.Form, new KeyPressEventArgs((char)24));
				Assert.Equal(5, Nodes(Cur(h).cContents.Nodes).Count());
				Cursor.Position = canvas.PointToScreen(new Point(-50, 10));
				h.Call("pasteToolStripMenuItem1_Click", null, EventArgs.Empty);
				Assert.Equal(new Point(30, 30), Sel(h).First().Ctl.Location);
				Assert.Equal(7, Nodes(Cur(h).cContents.Nodes).Count());
				Assert.Empty(h.Messages);
			}
		}

		[Fact]
		public void SnippetIsSavedAndAddedBackAtItsPlaceAndAnEmptyOneIsRefused()
		{
			string dir = Path.Combine(Path.GetTempPath(), "snip_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// The snippet folder comes from the SnippetLib registry value. The test points it at a
			// temp folder and restores the old value at the end.
			string old = MainForm.GetReg("", "SnippetLib", "");
			MainForm.SetReg("", "SnippetLib", dir);
			using (var h = Page(out _, out _))
			{
				TagRec a = Drop(h, Item("Label", "A", 900, 100)), b = Drop(h, Item("Box", "B", 950, 100, 40, 300, "LineStyle=\"Dash\""));
				Select(h, a, b);
				h.Answers.Enqueue(FileAnswer("two.snip", "Save"));
				h.Call("btnSaveSnippet_ItemClick", null, null);
				h.Call("btnDeleteFields_ItemClick", null, null);
				h.Answers.Enqueue(FileAnswer("two.snip", "Open"));
				h.Call("btnAddSnippet_ItemClick", null, null);
				// The snippet brings both items back at their saved places, 900 and 950 plus 150,
				// and scrolls the view down to them.
				Assert.Equal(new[] { 1050, 1100 }, Sel(h).Select(t => t.Top));
				Assert.Equal("Dash", Find(h, "B").LineStyle);
				Assert.True(Cur(h).layCanvas.AutoScrollPosition.Y < -300);

				File.WriteAllText(Path.Combine(dir, "empty.snip"), "");
				h.Answers.Enqueue(FileAnswer("empty.snip", "Open"));
				h.Call("btnAddSnippet_ItemClick", null, null);
				// An empty file is refused with this message and adds nothing. The count of 6 is
				// two regions, two drops, one delete of both items and one add.
				Assert.Equal(new[] { "This file is empty: " + Path.Combine(dir, "empty.snip") }, h.Messages);
				Assert.Equal("Changes: 6", Changes(h));
			}
			MainForm.SetReg("", "SnippetLib", old);
			Directory.Delete(dir, true);
		}

		[Fact]
		public void UndoAndRedoWalkSeveralStepsAndRestoreTheSamePlaces()
		{
			using (var h = Page(out _, out TagRec stub))
			{
				TagRec a = Drop(h, Item("Label", "A", 100, 100));
				Select(h, a);
				Drag(h, a.Ctl, 50, 10, 0, 420);
				Drag(h, a.Ctl, 2, 10, -20, 0);
				Select(h, stub);
				Key(h, Keys.Delete);
				// Six undos take back, newest first, the stub delete, the edge drag, the move, the
				// drop of A and both regions. That leaves only Unassigned.
				for (int i = 0; i < 6; i++) Key(h, Keys.Control | Keys.Z);
				Assert.Equal("Changes: 0", Changes(h));
				Assert.False(h.Field<BarItem>("EditUndo").Enabled);
				Assert.True(h.Field<BarItem>("EditRedo").Enabled);
				Assert.Equal(new[] { "Unassigned" }, Cur(h).cContents.Nodes.Cast<TreeListNode>().Select(n => (string)n[0]));

				for (int i = 0; i < 5; i++) Key(h, Keys.Control | Keys.Y);
				a = Find(h, "A");
				// Five redos stop just before the delete, so A is back in Stub at Top 670. 230 +
				// 220 = 450 is A's right edge before the left-edge drag of -20, so only the left
				// edge moved.
				Assert.Equal(new[] { 670, 230, 220 }, new[] { a.Top, a.Left, a.Width });
				Assert.Equal("Stub", Find(h, "A").tNode.ParentNode[0]);
				// The sixth redo deletes Stub again, and its unselected field A goes to Unassigned
				// as before.
				Key(h, Keys.Control | Keys.Y);
				Assert.Same(Cur(h).tUnassigned, Find(h, "A").tNode.ParentNode);
				Assert.Equal("Changes: 6", Changes(h));
				Assert.False(h.Field<BarItem>("EditRedo").Enabled);
			}
		}

		[Fact]
		public void UndoOfADeletePutsEachItemBackInItsPlace()
		{
			using (var h = Page(out TagRec check, out _))
			{
				TagRec a = Drop(h, Item("Label", "A", 100, 100));
				Drop(h, Item("Label", "B", 200, 100));
				Select(h, check, a);
				Key(h, Keys.Delete);
				Key(h, Keys.Control | Keys.Z);
				Assert.Equal(new[] { "Unassigned", "Check", "Stub" }, Cur(h).cContents.Nodes.Cast<TreeListNode>().Select(n => (string)n[0]));
				Assert.Equal(new[] { "A", "B" }, Find(h, "Check").tNode.Nodes.Cast<TreeListNode>().Select(n => (string)n[0]));
			}
		}

		[Fact]
		public void EdgeDragAtAZoomMovesOnlyThatEdge()
		{
			using (var h = Page(out _, out _))
			{
				h.Field<BarEditItem>("cbZoom").EditValue = "75%";
				TagRec line = Drop(h, Item("Line", "L", 900, 251, 10, 200));
				Drag(h, line.Ctl, line.Ctl.Width - 2, 1, 40, 0);
				// At 75% a 40-pixel drag of the right edge adds 40 / 0.75 = 53.3 units, kept as
				// 53. Width goes from 200 to 253, while Left stays at 251 + 150 = 401.
				Assert.Equal(new[] { 401, 253 }, new[] { line.Left, line.Width });
			}
		}

		/// <summary>
		/// These are a label's XML place and size against Check at 0, 0, 350 by 850. Touching an
		/// edge still counts as inside. One unit past any edge leaves the label Unassigned: top -1,
		/// left -1, bottom 351, or right 651 + 200 = 851.
		/// </summary>
		[Theory]
		[InlineData(0, 0, 350, 850, "Check")]
		[InlineData(-1, 0, 20, 200, "Unassigned")]
		[InlineData(0, -1, 20, 200, "Unassigned")]
		[InlineData(0, 0, 351, 200, "Unassigned")]
		[InlineData(0, 651, 20, 200, "Unassigned")]
		[InlineData(400, 0, 300, 850, "Stub")]
		public void AFieldBelongsToTheRegionHoldingAllOfIt(int top, int left, int height, int width, string region)
		{
			using (var h = Page(out TagRec check, out TagRec stub))
				Assert.Equal(region, Drop(h, Item("Label", "A", top, left, height, width)).tNode.ParentNode[0]);
		}

		[Fact]
		public void MoveListCarriesARegionsFieldsOnceAndLeavesLockedItems()
		{
			using (var h = Page(out TagRec check, out TagRec stub))
			{
				string lk = "Lock=\"1\"";
				TagRec a = Drop(h, Item("Label", "A", 10, 10)), b = Drop(h, Item("Label", "B", 40, 10)), c = Drop(h, Item("Label", "C", 70, 10, extra: lk)),
					e = Drop(h, Item("Label", "E", 370, 10, extra: lk)), l = Drop(h, Item("Stub Region", "L", 800, 0, 200, 850, lk));
				Drop(h, Item("Label", "D", 850, 10));
				Select(h, check, b, c, e, l);
				h.Call("GetMoveList");
				// The selected check carries its fields A, C and B. B is listed once although it
				// is also selected, and locked C goes along with its region. Locked E and locked
				// region L stay out, and so does D, the field inside L.
				Assert.Equal(new[] { check, a, c, b }, h.Field<ArrayList>("MoveList").Cast<TreeListNode>().Select(n => n.Tag));
			}
		}

		[Theory]
		[InlineData(0, 1, 2)]
		[InlineData(2, 1, 0)]
		[InlineData(1, 0, 2)]
		public void ABoxInsideABoxStaysInFrontOfIt(int i0, int i1, int i2)
		{
			using (var h = Page(out TagRec check, out TagRec stub))
			{
				var boxes = new TagRec[3];
				foreach (int i in new[] { i0, i1, i2 })
					boxes[i] = Drop(h, Item("Box", "B" + i, 10 + 20 * i, 10 + 20 * i, 300 - 40 * i, 600 - 40 * i));
				h.Call("BoxZOrder");
				var cs = Cur(h).layCanvas.Controls;
				// Whatever the drop order, after BoxZOrder each box is in front of the box holding
				// it, and all three boxes are in front of Check.
				Assert.Equal("B2 B1 B0 Check", string.Join(" ", new[] { boxes[0], boxes[1], boxes[2], check }.OrderBy(t => cs.GetChildIndex(t.Ctl)).Select(t => t.tNode[0])));
			}
		}

		[Theory]
		[InlineData("100%", 0, 300, 200)]
		[InlineData("200%", 150, 300, 200)]
		[InlineData("50%", 40, 100, 60)]
		public void DropPutsTheTopLeftItemAtThePointThroughZoomAndScroll(string zoom, int scroll, int x, int y)
		{
			using (var h = Page(out _, out _))
			{
				var page = Cur(h);
				h.Field<BarEditItem>("cbZoom").EditValue = zoom;
				page.layCanvas.AutoScrollPosition = new Point(scroll, scroll);
				Point sp = page.layCanvas.AutoScrollPosition;
				h.Form.DropField(Xml(Item("Label", "A", 500, 300), Item("Label", "B", 540, 320)), x, y);
				TagRec a = Find(h, "A"), b = Find(h, "B");
				Assert.Equal(new Point(x, y), a.Ctl.Location);
				// AutoScrollPosition reads back negative, so subtracting it adds the scroll. At
				// 200% with the full scroll of 150, A's Left is (300 + 150) / 2 = 225. B keeps its
				// 20, 40 offset from A in stored units at every zoom.
				Assert.Equal(new[] { (int)((x - sp.X) / page.fZoom), (int)((y - sp.Y) / page.fZoom), 20, 40 }, new[] { a.Left, a.Top, b.Left - a.Left, b.Top - a.Top });
			}
		}

		[Theory]
		[InlineData("<Stubfile Product=\"PAY ROLL\">", null)]
		[InlineData("<Stubfile Product=\"Payables\">", "Unable to accept data from product \"Payables\"")]
		[InlineData("<Stubfile>", "Unable to accept data from product \"\"")]
		[InlineData("<Stubfile Product=\"Payroll\"", "Clipboard data is not in the correct format")]
		public void DataOfAnotherProductOrNotXmlIsRefused(string root, string message)
		{
			using (var h = Page(out TagRec check, out TagRec stub))
			{
				Clipboard.SetText(root + Item("Label", "A", 10, 10) + "</Stubfile>");
				h.Call("EditPaste_ItemClick", null, null);
				// The label lands either in Check or in Unassigned, so summing both counts shows
				// whether it was added at all. PAY ROLL is accepted as Payroll.
				Assert.Equal(message == null ? 1 : 0, check.tNode.Nodes.Count + Cur(h).tUnassigned.Nodes.Count);
				Assert.Equal(message == null ? 0 : 1, h.Messages.Count(m => m.StartsWith(message ?? "-")));
			}
		}

		/// <summary>
		/// The list runs from 10% to 400%, and zoom in and zoom out stop at those ends. A value
		/// below the list stays put on zoom out and steps in to 10%; a value above it steps out to
		/// 400%.
		/// </summary>
		[Theory]
		[InlineData("400%", "btnZoomIn", "400%")]
		[InlineData("10%", "btnZoomOut", "10%")]
		[InlineData("5%", "btnZoomOut", "5%")]
		[InlineData("5%", "btnZoomIn", "10%")]
		[InlineData("450%", "btnZoomOut", "400%")]
		[InlineData("0", "btnZoomIn", "10%")]
		public void ZoomButtonsStepThroughTheListAndStopAtItsEnds(string from, string button, string to)
		{
			using (var h = Page(out _, out _))
			{
				var cb = h.Field<BarEditItem>("cbZoom");
				cb.EditValue = from;
				h.Call(button + "_ItemClick", null, null);
				Assert.Equal(to, cb.EditValue);
				Assert.Equal(int.Parse(to.TrimEnd('%')) / 100f, Cur(h).fZoom);
			}
		}

		[Fact]
		public void ZoomKeepsTheMiddleNormalisesTypedValuesAndFitsFullPage()
		{
			using (var h = Page(out TagRec check, out TagRec stub))
			{
				var page = Cur(h);
				var cb = h.Field<BarEditItem>("cbZoom");
				page.layCanvas.AutoScrollPosition = new Point(100, 200);
				Size cs = page.layCanvas.ClientSize;
				Point sp = page.layCanvas.AutoScrollPosition;
				h.Call("btnZoomIn_ItemClick", null, null);
				Assert.Equal(1.25f, page.fZoom);
				// The page point in the middle of the view stays there.
				Assert.Equal(new Point((int)(sp.X * 1.25 - cs.Width / 2 * .25), (int)(sp.Y * 1.25 - cs.Height / 2 * .25)), page.layCanvas.AutoScrollPosition);
				Assert.Equal(new Rectangle(0, 0, cs.Width, 20), page.HScale.Bounds);
				Assert.Equal((int)(850 * 1.25f), check.Ctl.Width);

				cb.EditValue = "150.7";
				Assert.Equal("150%", cb.EditValue);
				Assert.Equal(1.5f, page.fZoom);
				cb.EditValue = "Full Page";
				Assert.True(page.layBorder.Right <= cs.Width && page.layBorder.Bottom <= cs.Height);
				// Full Page takes the smaller of the two fits of the 850 by 1100 page into the
				// canvas, less 40 pixels each way, truncated to a whole percent.
				Assert.Equal((int)(Math.Min((page.layCanvas.Width - 40f) / 850, (page.layCanvas.Height - 40f) / 1100) * 100) + "%", cb.EditValue);
			}
		}
	}
}
