/*
 * Exercises the main form's property grid through the harness. Each test opens a form with one new
 * Payroll page, drops fields from small XML stubs and selects them in the contents tree. It then
 * either reads the grid rows or calls the grid's private handlers by reflection, the way the
 * editor would. Results are checked on the dropped item's record and controls, on the page's undo
 * and redo lists, and, for options, on the registry and on a second start. Option tests switch to
 * a registry key of their own, which is deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
	using P2;

	public class PropertyTests
	{
		/// <summary>
		/// P1 ends in a comma so it can be joined straight onto the next label, while P2 has none
		/// and callers add the commas. M is the default extra attribute on every drop, so regions
		/// start with MICR Line checked and the edit to false in the MICR Line case is a real
		/// change.
		/// </summary>
		const string P1 = "Left,Top,Width,Height,", P2 = "Font,White on Black,Alignment,Upside Down,Backwards,Vertical", M = "MICRLine=\"1\"";

		/// <summary>
		/// The harness timer cancels the New dialog that Start opens, so the page is added directly
		/// at 8.5 by 11 and CurrentPage is set before any drop. The caller owns the harness and
		/// must dispose it.
		/// </summary>
		static P2Harness Open()
		{
			var h = new P2Harness();
			h.Start();
			h.NewPage();
			return h;
		}

		/// <summary>
		/// The field sits at 0,0 in the XML and is dropped at (xy, xy). The result is read from the
		/// first selected node, so this relies on a drop selecting the new item. For example, the
		/// default 300 gives Left 300, as the Esc test asserts.
		/// </summary>
		static TagRec Drop(P2Harness h, string type, string name = "X", int xy = 300, string extra = M)
		{
			h.Form.DropField("<Stubfile Product=\"Payroll\"><Field Type=\"" + type + "\" Name=\"" + name + "\" Top=\"0\" Left=\"0\" Height=\"100\" Width=\"200\" " + extra + "/></Stubfile>", xy, xy);
			return (TagRec)h.Form.CurrentPage.cContents.Selection[0].Tag;
		}

		static void Select(P2Harness h, params TagRec[] tags)
		{
			// Clearing first makes the tags passed the whole selection. The grid lists the rows
			// shared by exactly that set.
			h.Form.CurrentPage.cContents.Selection.Clear();
			foreach (TagRec t in tags) t.tNode.Selected = true;
		}

		static TreeList Grid(P2Harness h) => h.Field<TreeList>("cProperties");
		static IEnumerable<TreeListNode> Rows(P2Harness h) => Grid(h).Nodes.Cast<TreeListNode>();
		/// <summary>
		/// Returns null when no top-level row has the label, so indexing the result then throws
		/// instead of failing an assert.
		/// </summary>
		static TreeListNode Row(P2Harness h, string label) => Rows(h).FirstOrDefault(n => (string)n[0] == label);
		/// <summary>
		/// Row labels come from column 0 and are joined with commas, which is the form the label
		/// asserts compare against.
		/// </summary>
		static string Labels(P2Harness h) => string.Join(",", Rows(h).Select(n => n[0]));
		/// <summary>
		/// Rebuilds the grid first so the value is the one the form now holds and not a stale row.
		/// Converting to string lets numbers, booleans and text compare alike.
		/// </summary>
		static string Shown(P2Harness h, string label) { h.Call("ShowProperties"); return Convert.ToString(Row(h, label)[1]); }
		/// <summary>
		/// Raises the changing handler with column 1 and the row directly, as if typed. No editor
		/// is opened, so the value need not match the editor's type.
		/// </summary>
		static void Edit(P2Harness h, string label, object value) =>
			h.Call("cProperties_CellValueChanging", Grid(h), new CellValueChangedEventArgs(Grid(h).Columns[1], Row(h, label), value));
		/// <summary>
		/// Passes null sender and arguments, so it suits only handlers that ignore both.
		/// </summary>
		static void Click(P2Harness h, string handler) => h.Call(handler, null, null);
		static void Undo(P2Harness h, bool undo = true) => Click(h, undo ? "EditUndo_ItemClick" : "EditRedo_ItemClick");
		static BarEditItem Item(P2Harness h, string name) => h.Field<BarEditItem>(name);
		/// <summary>
		/// Setting and reading this private field fakes and checks a sort order without clicking
		/// column headers.
		/// </summary>
		static readonly FieldInfo SortCol = typeof(TreeList).GetField("sortCol", BindingFlags.Instance | BindingFlags.NonPublic);

		// Options are written under a key of the test's own.
		static void OwnKey(Action a)
		{
			string key = MainForm.MyRegistryKey;
			MainForm.MyRegistryKey = key + "Test";
			// The finally restores the key name even when the test fails, so later tests read and
			// write the usual key again.
			try { a(); }
			finally
			{
				MainForm.MyRegistryKey = key;
				// The trace level is static; resetting it keeps a level set by an option test from
				// carrying into later tests.
				MainForm.TraceLevelSwitch.Level = TraceLevel.Off;
				// Passing false lets a test that wrote no options finish without an exception for
				// the missing subkey.
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\Zalvario\ConfiguratorTest", false);
			}
		}

		[Fact]
		public void ShowsPageRowsItemRowsAndSharedRows()
		{
			using (var h = Open())
			{
				// With nothing selected, only the page rows show.
				Assert.Equal("Stub File Name,Product,Page Width,Page Height", Labels(h));
				TagRec label = Drop(h, "Label", "Hello");
				Assert.Equal("Field Type,Text," + P1 + "Lines of Text," + P2 + ",Lock", Labels(h));
				Assert.Equal("Hello", Row(h, "Text")[1]);
				TagRec box = Drop(h, "Box", "B", 500);
				Select(h, label, box);
				// For items of different types only their shared rows remain, headed by a count
				// row. Text and the position rows drop out.
				Assert.Equal("# Selected,Line Style," + P2 + ",Lock", Labels(h));
				Assert.Equal("2", Row(h, "# Selected")[1]);
			}
		}

		[Theory]
		[InlineData("Check Region", "Region Name," + P1 + "MICR Line,MICR Horizontal Adjustment,MICR Vertical Adjustment")]
		[InlineData("Stub Region", "Region Name,Left,Top,Width,Height")]
		[InlineData("Line", "Left,Top,Width,Line Style")]
		[InlineData("Picture Field", "Field Name," + P1 + "Picture Name,Preserve Aspect Ratio")]
		[InlineData("Overflow", "Text," + P1 + "Lines of Text," + P2 + ",Overflow Type")]
		[InlineData("Single Date", "Field Name," + P1 + P2 + ",Date Format")]
		[InlineData("Single Currency", "Field Name," + P1 + P2 + ",Hide When Empty,Suppress Currency Symbol,Fill Character,Fill Alignment")]
		[InlineData("Multi Numeric", "Field Name," + P1 + "Lines of Text," + P2 + ",Hide When Empty,Total Line")]
		[InlineData("Multi Currency", "Field Name," + P1 + "Lines of Text," + P2 + ",Hide When Empty,Suppress Currency Symbol,Total Line")]
		public void EachTypeShowsItsRows(string type, string rows)
		{
			using (var h = Open())
			{
				Drop(h, type);
				// Each case lists the rows between Field Type and Lock for one dropped type.
				Assert.Equal("Field Type," + rows + ",Lock", Labels(h));
			}
		}

		[Fact]
		public void MixedSelectionShowsTheCommonValuesAndRegionRowsForOneRegion()
		{
			using (var h = Open())
			{
				const string same = "WhiteOnBlack=\"1\" Align=\"Right\" FontStyle=\"Bold\"";
				TagRec a = Drop(h, "Label", "A", 300, same), b = Drop(h, "Label", "B", 600, same);
				TagRec m = Drop(h, "Multi Currency", "M", 900, "Total=\"1\"");
				Select(h, a, b);
				// Both labels carry the same attributes, so the shared values are shown, with the
				// font ending in its style.
				Assert.EndsWith(", Bold", (string)Row(h, "Font")[1]);
				Assert.Equal(new object[] { "Right", true }, new[] { Row(h, "Alignment")[1], Row(h, "White on Black")[1] });
				Select(h, a, b, m);
				// Mixed values show blank or unchecked; Total Line only counts the types that carry it.
				Assert.Equal(new object[] { "", "", false, true, false }, new[] { "Font", "Alignment", "White on Black", "Total Line", "Lock" }.Select(l => Row(h, l)[1]));
				TagRec r1 = Drop(h, "Check Region", "R1", 200);
				Select(h, a, r1);
				// A region and a field together show the region's rows, then a row with an empty
				// label, then the count and the shared rows.
				Assert.StartsWith("Field Type,Region Name," + P1 + "MICR Line,MICR Horizontal Adjustment,MICR Vertical Adjustment,,# Selected,", Labels(h));
				TagRec r2 = Drop(h, "Stub Region", "R2", 1200);
				Select(h, a, r1, r2);
				// With two regions in the selection the region rows are gone and the grid starts
				// at the count row.
				Assert.StartsWith("# Selected,Font,", Labels(h));
			}
		}

		[Theory]
		[InlineData("", "Product", "repLabel")]
		[InlineData("Check Region", "MICR Vertical Adjustment", "repositoryItemSpinEdit1")]
		[InlineData("Label", "Left", "repositoryItemSpinEdit1")]
		[InlineData("Label", "White on Black", "SimpleCheckBox")]
		[InlineData("Label", "Alignment", "repositoryItemRadioGroup1")]
		[InlineData("Label", "Font", null)]
		[InlineData("Single Text", "Fill Alignment", "repositoryItemRadioGroup3")]
		[InlineData("Single Text", "Fill Character", "repCharText")]
		[InlineData("Box", "Line Style", "repositoryItemComboBox3")]
		[InlineData("Overflow", "Overflow Type", "repositoryItemComboBox6")]
		public void EachRowGetsItsEditor(string type, string label, string editor)
		{
			using (var h = Open())
			{
				if (type != "") Drop(h, type);
				// The handler chooses the editor by setting RepositoryItem on these arguments. An
				// empty type checks the page's Product row with nothing dropped.
				var e = new GetCustomNodeCellEditEventArgs(Grid(h).Columns[1], Row(h, label));
				h.Call("cProperties_CustomNodeCellEdit", Grid(h), e);
				// Editors are compared by identity with the form's own fields. A null editor means
				// the handler leaves no repository item for that row.
				Assert.Same(editor == null ? null : h.Field<object>(editor), e.RepositoryItem);
			}
		}

		[Fact]
		public void EditAppliesToEverySelectedItemWithTheRowAndUndoRedoBringItBack()
		{
			using (var h = Open())
			{
				FileRec page = h.Form.CurrentPage;
				TagRec label = Drop(h, "Label", "L"), box = Drop(h, "Box", "B", 500), money = Drop(h, "Multi Currency", "M", 700, "Align=\"Right\"");
				Select(h, label, box, money);
				// The undo count after the three drops is the baseline, so any record added by
				// opening the editor would show.
				int added = page.UndoList.Count;
				// Opening a radio row on a mixed selection changes nothing.
				typeof(TreeList).GetMethod("ShowEditor", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Grid(h), new object[] { Row(h, "Alignment"), Grid(h).Columns[1], new Rectangle(0, 0, 200, 18) });
				Assert.Equal(new object[] { added, "Right" }, new object[] { page.UndoList.Count, money.Align });
				float size = label.FontSize;
				// Only the money field carries Total Line, so the label's flag must stay false.
				Edit(h, "Total Line", true);
				Edit(h, "Font", "Serif, 12, Red, Bold");
				Assert.Equal(new[] { false, true }, new[] { label.TotalLine, money.TotalLine });
				Assert.NotNull(money.CtlTotal);
				// The font edit reaches both items that have a Font row: the label and the money
				// field both become 12 point.
				Assert.Equal(new object[] { 12f, Color.Red, FontStyle.Bold, 12f }, new object[] { label.FontSize, label.Ctl3.ForeColor, label.Ctl3.Font.Style, money.FontSize });
				Undo(h);
				Undo(h);
				// The two undos reverse the font edit and then the Total Line edit. The total
				// control is removed again, so CtlTotal returns to null.
				Assert.Equal(new object[] { size, size, false, null }, new object[] { label.FontSize, money.FontSize, money.TotalLine, money.CtlTotal });
				Undo(h, false);
				// Redo brings back only the most recently undone edit, Total Line. That leaves the
				// font undone, one record more than the baseline and one redo waiting.
				Assert.Equal(new object[] { size, true, added + 1, 1 }, new object[] { label.FontSize, money.TotalLine, page.UndoList.Count, page.RedoList.Count });
			}
		}

		[Theory]
		[InlineData("Label", "Left", "2.5", "2.50", UndoType.Move)]
		[InlineData("Check Region", "Height", "0.75", null, UndoType.Size)]
		[InlineData("Stub Region", "Region Name", "Stub 2", null, UndoType.Text)]
		[InlineData("Single Text", "Font", "Serif, 14, Blue, Italic", ", 14, Blue, Italic", UndoType.Font)]
		[InlineData("Single Currency", "Suppress Currency Symbol", true, null, UndoType.Flag)]
		[InlineData("Check Region", "MICR Line", false, null, UndoType.Flag)]
		[InlineData("Picture", "Preserve Aspect Ratio", true, null, UndoType.Flag)]
		[InlineData("Multi Date", "Date Format", "dd/MM/yyyy", null, UndoType.Date)]
		[InlineData("Label", "Alignment", "Right", null, UndoType.Align)]
		[InlineData("Line", "Line Style", "Dash Dot", null, UndoType.LineStyle)]
		[InlineData("Overflow", "Overflow Type", "Continued", null, UndoType.Overflow)]
		[InlineData("Multi Text", "Fill Character", "*", null, UndoType.FillChar)]
		[InlineData("Single Currency", "Fill Alignment", "RIGHT", null, UndoType.PadAlign)]
		[InlineData("Check Region", "MICR Horizontal Adjustment", "0.5", "0.50", UndoType.MICRAdjust)]
		[InlineData("Picture", "Picture Name", "pic.png", "pic.png", UndoType.Picture)]
		[InlineData("", "Stub File Name", "Other.stbz", null, UndoType.StubName)]
		[InlineData("", "Page Height", "14", "14.00", UndoType.PageSize)]
		public void EditOfEachKindOfRowIsRecordedUndoneAndRedone(string type, string label, object value, string shown, UndoType undoType)
		{
			using (var h = Open())
			{
				FileRec page = h.Form.CurrentPage;
				if (type != "") Drop(h, type);
				if (label == "Picture Name")
				{
					// Picture Name needs an image that exists, so a 4 by 4 bitmap is written into
					// the library folder and its full path is entered.
					value = Path.Combine(h.Library, "pic.png");
					using (var b = new Bitmap(4, 4)) b.Save((string)value);
				}
				string before = Shown(h, label);
				shown = shown ?? Convert.ToString(value);
				Edit(h, label, value);
				// EndsWith allows for rows that format what is typed, for example "2.5" shown as
				// "2.50", and for a font whose shown name differs from the typed one.
				Assert.EndsWith(shown, Shown(h, label));
				// The newest undo record must name the kind of edit that was made.
				Assert.Equal(undoType, ((UndoRec)page.UndoList[page.UndoList.Count - 1]).Type);
				Undo(h);
				Assert.Equal(before, Shown(h, label));
				Undo(h, false);
				Assert.EndsWith(shown, Shown(h, label));
			}
		}

		[Fact]
		public void EditsRedrawTheItem()
		{
			using (var h = Open())
			{
				TagRec region = Drop(h, "Check Region", "R", 200);
				int micrLeft = region.CtlMICRText.Left;
				Edit(h, "MICR Horizontal Adjustment", "0.5");
				// A MICR adjustment of 0.5 moves the MICR text 50 to the right, and the width edit
				// below turns 4 into a control 400 wide.
				Assert.Equal(micrLeft + 50, region.CtlMICRText.Left);
				Edit(h, "Width", "4");
				Assert.Equal(400, region.Ctl.Width);
				TagRec label = Drop(h, "Label", "L", 400);
				Edit(h, "Top", "3");
				Edit(h, "Text", "Pay");
				Edit(h, "Font", "Serif, 20, Green, Regular");
				// Top 3 puts the control at 450 and not 300, so a position row adds an offset that
				// the size row does not.
				Assert.Equal(new object[] { 450, "Pay", 20f, Color.Green }, new object[] { label.Ctl.Top, label.Ctl3.Text, label.Ctl3.Font.Size, label.Ctl3.ForeColor });
			}
		}

		[Theory]
		[InlineData("Label", "Left", "two")]
		[InlineData("Label", "Font", "Serif, 10")]
		[InlineData("Label", "Font", "Serif, big, Red, Bold")]
		[InlineData("Label", "Font", "Serif, 10, NoColour, Bold")]
		[InlineData("Label", "Lock", "maybe")]
		[InlineData("Single Text", "Fill Character", "ab")]
		[InlineData("Check Region", "MICR Vertical Adjustment", "up")]
		[InlineData("Picture", "Picture Name", "/nowhere/none.png")]
		[InlineData("", "Page Width", "wide")]
		public void ValueThatDoesNotParseChangesNothing(string type, string label, string value)
		{
			using (var h = Open())
			{
				FileRec page = h.Form.CurrentPage;
				if (type != "") Drop(h, type);
				int undo = page.UndoList.Count;
				// All values are recorded as one string, so any change in any row fails the
				// compare.
				string before = string.Join("|", Rows(h).Select(n => n[1]));
				Edit(h, label, value);
				h.Call("ShowProperties");
				Assert.Equal(before, string.Join("|", Rows(h).Select(n => n[1])));
				Assert.Equal(undo, page.UndoList.Count);
				// The harness records every message box, so an empty list shows that a bad value
				// was dropped without any message.
				Assert.Empty(h.Messages);
			}
		}

		[Fact]
		public void EscPutsBackTheRowsValue()
		{
			using (var h = Open())
			{
				TagRec label = Drop(h, "Label");
				Edit(h, "Left", "4");
				// Left 4 becomes 550 on the record.
				Assert.Equal(550, label.Left);
				Row(h, "Left").Selected = true;
				h.Call("cProperties_EditorKeyDown", Grid(h), new KeyEventArgs(Keys.Escape));
				// Esc reverts the edit already applied, on the record and the control alike, and
				// not only the text in the editor.
				Assert.Equal(new[] { 300, 300 }, new[] { label.Left, label.Ctl.Left });
			}
		}

		[Fact]
		public void DisplayOptionsAreSavedAndReadBackAtTheNextStart()
		{
			Color skin = Color.Empty;
			OwnKey(() =>
			{
				using (var h = Open())
				{
					Click(h, "ckbShowScale_ItemClick");
					Click(h, "ckbLastFile_ItemClick");
					Assert.False(h.Form.CurrentPage.HScale.Visible);
					Item(h, "cbSkins").EditValue = "Coffee";
					// The skin is compared by the colour it gives the form, taken here for the
					// second start.
					skin = h.Form.BackColor;
					Item(h, "cbTraceOptions").EditValue = "Trace Warnings";
					Item(h, "cbOptional").EditValue = "Canadian Payroll";
					// Choosing an optional product is committed only when its editor closes, so
					// the hide handler is called after setting the value.
					Click(h, "cbOptional_HiddenEditor");
					// The queued answer fills the font dialog with 10.6 point italic and accepts
					// it when the timer finds the dialog open.
					h.Answers.Enqueue(f => { h.Field<FontDialog>("fontDialog1").Font = new Font("Serif", 10.6f, FontStyle.Italic); f.DialogResult = DialogResult.OK; });
					Click(h, "CurrentFont_ItemPress");
					// The size 10.6 comes back as 11.
					Assert.Equal(new object[] { 11f, FontStyle.Italic }, new object[] { h.Form.DefaultFontSize, h.Form.DefaultFontStyle });
					Assert.Equal(TraceLevel.Warning, MainForm.TraceLevelSwitch.Level);
					Click(h, "btnTraceMark_ItemClick");
				}
				// Turning the trace level off before the second start means the Warning seen there
				// must come from the saved option.
				MainForm.TraceLevelSwitch.Level = TraceLevel.Off;
				// The second harness is started without a page, which is enough to read the
				// options back.
				using (var h = new P2Harness())
				{
					h.Start();
					Assert.Equal(new object[] { false, true, "Coffee", "Canadian Payroll", 11f, FontStyle.Italic, TraceLevel.Warning },
						new object[] { h.Field<bool>("bShowScale"), h.Field<bool>("bLastFile"), Item(h, "cbSkins").EditValue, Item(h, "cbOptional").EditValue, h.Form.DefaultFontSize, h.Form.DefaultFontStyle, MainForm.TraceLevelSwitch.Level });
					Assert.Equal(skin, h.Form.BackColor);
					Assert.StartsWith(h.Form.DefaultFontName + ", 11, ", (string)Item(h, "DefFont").EditValue);
				}
			});
		}

		[Theory]
		[InlineData("FieldBack")]
		[InlineData("FieldBorder")]
		[InlineData("Selected")]
		[InlineData("CheckRegion")]
		[InlineData("StubRegion")]
		[InlineData("ScaleBack")]
		[InlineData("ScaleText")]
		public void EachColourRepaintsWhatItColoursAndIsReadBackUntilReset(string name)
		{
			OwnKey(() =>
			{
				using (var h = Open())
				{
					TagRec check = Drop(h, "Check Region", "C", 200), stub = Drop(h, "Stub Region", "S", 1200), f2 = Drop(h, "Label", "F", 1300), f1 = Drop(h, "Label", "E", 300);
					Item(h, "ce" + name).EditValue = Color.Olive;
					// f1 was dropped last and is the selected item, while f2 is not, so each
					// colour is checked on a control it paints. FieldBorder and ScaleText check no
					// control.
					Control c = name == "FieldBack" ? f2.Ctl : name == "Selected" ? f1.Ctl : name == "CheckRegion" ? check.Ctl : name == "StubRegion" ? stub.Ctl : name == "ScaleBack" ? h.Form.CurrentPage.HScale : null;
					Assert.Equal(new object[] { Color.Olive, "Olive", Color.Olive }, new object[] { h.Field<Color>("cl" + name), MainForm.GetReg("\\Color", name, ""), c?.BackColor ?? Color.Olive });
				}
				using (var h = new P2Harness())
				{
					h.Start();
					Assert.Equal(Color.Olive, h.Field<Color>("cl" + name));
					Click(h, "bnResetColors_ItemClick");
					// Reset must move the colour away from Olive.
					Assert.NotEqual(new object[] { Color.Olive, "Olive" }, new object[] { h.Field<Color>("cl" + name), MainForm.GetReg("\\Color", name, "") });
				}
			});
		}

		[Fact]
		public void TreesExpandCollapseAndClearSorting()
		{
			using (var h = Open())
			{
				TreeList tree = h.Form.CurrentPage.cContents;
				TagRec region = Drop(h, "Stub Region", "S", 200);
				Drop(h, "Label", "L", 300);
				Click(h, "collapseAllToolStripMenuItem_Click");
				Assert.False(region.tNode.Expanded);
				Click(h, "expandAllToolStripMenuItem_Click");
				Assert.True(region.tNode.Expanded);
				// Sorting is faked on both the contents tree and the grid before the two clear
				// handlers run.
				SortCol.SetValue(tree, tree.Columns[0]);
				SortCol.SetValue(Grid(h), Grid(h).Columns[0]);
				Click(h, "btnClearSorting_ItemClick");
				Click(h, "removeSortingToolStripMenuItem_Click");
				Assert.Equal(new object[] { null, null }, new[] { SortCol.GetValue(tree), SortCol.GetValue(Grid(h)) });
				// After sorting is cleared the grid returns to its own order, with Field Type
				// first.
				Assert.Equal("Field Type", Grid(h).Nodes[0][0]);
			}
		}
	}
}
