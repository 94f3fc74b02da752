/*
 * xUnit tests that drive the main form through a P2Harness to check creating, opening, saving and
 * closing stub layouts. Begin resets the registry values the form reads at start, then builds the
 * harness. Put stores layout XML in the library under ME240494 and lists its name under ME240474.
 * Dialog and message answers are queued on h.Answers before the call that shows them, and are used
 * in the order they were queued. Each test then checks the form's page, what the library holds,
 * the MRU registry slots and the messages shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Xunit;

namespace Tests
{
	using P2;

	public class FileTests
	{
		/// <summary>
		/// A two-region layout. AssertLayOpen expects the 8.50 x 14.00 page size to load as dWidth
		/// 8.5 and dHeight 14.0. It expects the check region's XOffset of 5 to load as a
		/// MICRAdjustH of 0.05.
		/// </summary>
		const string Lay = "<StubFile Product=\"PAYROLL\" Height=\"14.00\" Width=\"8.50\">"
			+ "<Region Type=\"Check Region\" Name=\"Check\" Top=\"0\" Left=\"0\" Height=\"350\" Width=\"850\" MICRLine=\"1\" XOffset=\"5\">"
			+ "<Field Type=\"MICR Line\" Name=\"General Information::MICR\" Top=\"287\" Left=\"-1\" Height=\"62\" Width=\"850\" XOffset=\"5\" />"
			+ "<Field Type=\"Single Currency\" Name=\"Check::Amount\" Top=\"100\" Left=\"600\" Height=\"20\" Width=\"200\" WhiteOnBlack=\"1\" FontSize=\"10\" FontStyle=\"Italic\" />"
			+ "<Field Type=\"Picture\" Name=\"Logo\" Top=\"10\" Left=\"20\" Height=\"60\" Width=\"120\" FilePath=\"logo.png\" /></Region>"
			+ "<Region Type=\"Stub Region\" Name=\"Stub\" Top=\"400\" Left=\"0\" Height=\"300\" Width=\"850\">"
			+ "<Field Type=\"Label\" Name=\"PAY\" Top=\"420\" Left=\"20\" Height=\"20\" Width=\"200\" FontSize=\"8\" FontStyle=\"Bold\" /></Region></StubFile>";
		/// <summary>
		/// A lone Field of type Stub Region. Once loaded through XmlToField and saved, it comes
		/// back as a Region element named R, as the backup test checks.
		/// </summary>
		const string Region = "<Stubfile Product=\"Payroll\"><Field Type=\"Stub Region\" Name=\"R\" Top=\"0\" Left=\"0\" Height=\"300\" Width=\"850\" /></Stubfile>";
		/// <summary>
		/// A Label with no enclosing region. Saving a page that holds it raises the "not assigned
		/// to a region" question.
		/// </summary>
		const string Loose = "<Stubfile Product=\"Payroll\"><Field Type=\"Label\" Name=\"L\" Top=\"10\" Left=\"10\" Height=\"20\" Width=\"100\" FontSize=\"8\" /></Stubfile>";

		/// <summary>
		/// Setting LastFile to False stops Start from reopening a file. Clearing MRU1 to MRU11
		/// leaves the recent list empty. An empty Optional makes the new-page dialog offer 2
		/// products, and a non-empty one offers 3.
		/// </summary>
		static P2Harness Begin(string optional = "")
		{
			MainForm.SetReg("", "Optional", optional);
			MainForm.SetReg("", "LastFile", "False");
			for (int i = 1; i <= 11; i++) MainForm.SetReg("\\MRU2", "MRU" + i, "");
			return new P2Harness();
		}

		/// <summary>
		/// The returned id is the one OpenFile takes. Library lists only names recorded under
		/// ME240474.
		/// </summary>
		static Guid Put(P2Harness h, string name, string xml)
		{
			var c = new Zalvario.GPConnNet();
			c.SetCredentials("DYNAMICS", "TWO", h.Library, "sa", "pw");
			Guid id = c.CreateGuid("ME240494");
			c.FileSave("ME240494", name, id, Zalvario.GPConnNet.ByteDataFromXMLString(xml));
			c.SaveAttachmentToArchive("ME240474", name, id, Guid.Empty, "PAYROLL");
			return id;
		}

		/// <summary>
		/// The picture is appended as an exported XML comment keyed by logo.png, which matches the
		/// Logo field's FilePath. AssertLayOpen later checks the red pixel at (3,4).
		/// </summary>
		static Guid PutWithLogo(P2Harness h)
		{
			using (var bmp = new Bitmap(120, 60))
			{
				bmp.SetPixel(3, 4, Color.Red);
				return Put(h, "Lay.stbz", Lay + SaveStbzFile.ExportImagesToXMLComment(new Dictionary<string, Image> { { "logo.png", bmp } }));
			}
		}

		/// <summary>
		/// Queues an answer that types the name into the save dialog and confirms it.
		/// </summary>
		static void SaveAs(P2Harness h, string name) =>
			h.Answers.Enqueue(f => { ((JalveRia.SaveDialog)f).FileName.Text = name; f.DialogResult = DialogResult.OK; });

		static Dictionary<Guid, string> Library(P2Harness h) => h.Form.gpConnNet.FileListRetrieve("ME240474");

		/// <summary>
		/// Keeps slot order 1 to 11 and drops empty slots, so index 0 is the most recent "id|name"
		/// entry.
		/// </summary>
		static string[] Mru() => Enumerable.Range(1, 11).Select(i => MainForm.GetReg("\\MRU2", "MRU" + i, "")).Where(s => s != "").ToArray();

		/// <summary>
		/// Searches only top-level nodes and their direct children. First throws if no TagRec has
		/// that name in column 0.
		/// </summary>
		static TagRec Tag(FileRec p, string name) =>
			p.cContents.Nodes.Cast<TreeListNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeListNode>()))
				.Select(n => n.Tag as TagRec).First(t => t != null && (string)t.tNode[0] == name);

		static void AssertLayOpen(P2Harness h, Guid id)
		{
			FileRec p = h.Form.CurrentPage;
			Assert.Equal(new object[] { "Lay.stbz", "Lay.stbz", id, 8.5, 14.0, 2 }, new object[] { p.StubName, p.layTabPage.Text, p.attachmentID, p.dWidth, p.dHeight, p.RegionList.Count });
			TagRec check = Tag(p, "Check"), amount = Tag(p, "Check::Amount");
			Assert.True(check.MICRLine && check.CtlMICR != null && Math.Abs(check.MICRAdjustH - 0.05) < 1e-9);
			Assert.True(amount.WhiteOnBlack && amount.Ctl3.Font.Italic && amount.FontSize == 10);
			Assert.True(Tag(p, "PAY").Ctl3.Font.Bold);
			Assert.Equal(Color.Red.ToArgb(), ((Bitmap)((PictureBox)Tag(p, "Logo").Ctl2).Image).GetPixel(3, 4).ToArgb());
			Assert.Equal(id + "|Lay.stbz", Mru()[0]);
			Assert.Equal("Lay.stbz", h.Field<TreeList>("cProperties").Nodes.Cast<TreeListNode>().First()[1]);
		}

		/// <summary>
		/// Paper index 0 gives 8.5 x 11, 1 gives 8.5 x 14 and 2 gives 11 x 17. Index 3 takes the
		/// typed sizes. With "abc" and "" it falls back to 8.5 x 11, and with 12.5 and 7 it gives
		/// width 7 and height 12.5.
		/// </summary>
		[Theory]
		[InlineData("", 1, 0, null, null, "Payroll", 8.5, 11.0)]
		[InlineData("", 0, 1, null, null, "Payables", 8.5, 14.0)]
		[InlineData("Canadian Payroll", 2, 2, null, null, "Canadian Payroll", 11.0, 17.0)]
		[InlineData("", 1, 3, "abc", "", "Payroll", 8.5, 11.0)]
		[InlineData("", 1, 3, "12.5", "7", "Payroll", 7.0, 12.5)]
		public void NewAtStartMakesThePageTheDialogDescribes(string optional, int product, int paper, string height, string width, string wantProduct, double wantW, double wantH)
		{
			using (var h = Begin(optional))
			{
				int offered = 0;
				// Queued before Start because the new-page dialog appears during start-up.
				h.Answers.Enqueue(f =>
				{
					var d = (NewPage)f;
					offered = d.rgProduct.Properties.Items.Count;
					d.FileName.Text = "Pay Run.txt";
					d.rgProduct.SelectedIndex = product;
					d.rgPaperSize.SelectedIndex = paper;
					if (height != null) { d.ebHeight.Text = height; d.ebWidth.Text = width; }
					d.DialogResult = DialogResult.OK;
				});
				h.Start();

				Assert.Equal(optional == "" ? 2 : 3, offered);
				FileRec p = h.Form.CurrentPage;
				// "Pay Run.txt" becomes the tab text "Pay Run.stbz", while StubName stays null
				// until the page is saved.
				Assert.Equal(new object[] { null, "Pay Run.stbz", wantProduct, wantW, wantH }, new object[] { p.StubName, p.layTabPage.Text, p.Product, p.dWidth, p.dHeight });
				var grid = h.Field<TreeList>("cProperties").Nodes.Cast<TreeListNode>().Select(n => n[0] + "=" + n[1]);
				Assert.Equal(new[] { "Stub File Name=", "Product=" + wantProduct, "Page Width=" + wantW.ToString("N2"), "Page Height=" + wantH.ToString("N2") }, grid);
			}
		}

		[Fact]
		public void OpenListsTheLibraryAndDrawsTheChosenLayout()
		{
			using (var h = Begin())
			{
				Guid id = PutWithLogo(h);
				Put(h, "Other.stbz", "<StubFile />");
				h.Start();
				List<string> listed = null;
				// Both stored files are listed. The chosen row is found by name so that list order
				// does not matter.
				h.Answers.Enqueue(f =>
				{
					var d = (JalveRia.OpenDialog)f;
					listed = d.lstFiles.Items.Cast<KeyValuePair<Guid, string>>().Select(k => k.Value).ToList();
					d.lstFiles.SelectedIndex = listed.IndexOf("Lay.stbz");
					d.DialogResult = DialogResult.OK;
				});

				h.Call("FileOpen_ItemClick", null, null);

				Assert.Equal(new[] { "Lay.stbz", "Other.stbz" }, listed);
				AssertLayOpen(h, id);
			}
		}

		[Theory]
		[InlineData("arg")]
		[InlineData("last")]
		[InlineData("mru")]
		public void CommandLineLastFileAndRecentEntryOpenTheSameWay(string how)
		{
			using (var h = Begin())
			{
				Guid id = PutWithLogo(h);
				// Used by the "last" and "mru" cases. The "arg" case passes the connection string
				// and the id on the command line instead.
				MainForm.SetReg("\\MRU2", "MRU1", id + "|Lay.stbz");
				MainForm.SetReg("", "LastFile", how == "last" ? "True" : "False");
				h.Start(how == "arg" ? new[] { h.ConnectionString, id.ToString() } : null);
				// The submenu's private Items list is read by reflection. Single also asserts that
				// exactly one recent entry was built.
				if (how == "mru")
					((List<BarItem>)typeof(BarSubItem).GetField("Items", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(h.Field<BarSubItem>("MRUlist"))).Single().PerformClick();

				AssertLayOpen(h, id);
				// Set back to False so no later start reopens the file.
				MainForm.SetReg("", "LastFile", "False");
			}
		}

		[Theory]
		[InlineData(Keys.N, "NewPage")]
		[InlineData(Keys.O, "OpenDialog")]
		[InlineData(Keys.S, "SaveDialog")]
		public void CtrlKeysRunTheFileHandlers(Keys key, string want)
		{
			using (var h = Begin())
			{
				h.Start();
				// A page is opened first so that Ctrl+S has something to save. The queued answer
				// cancels whichever dialog opens and records its type.
				h.NewPage();
				string shown = null;
				h.Answers.Enqueue(f => { shown = f.GetType().Name; f.DialogResult = DialogResult.Cancel; });

				h.Call("MainForm_KeyDown", h.Form, new KeyEventArgs(Keys.Control | key));

				Assert.Equal(want, shown);
			}
		}

		[Theory]
		[InlineData("Bad.txt", "<StubFile />")]
		[InlineData("Empty.stbz", "")]
		public void RetrievalThatIsNotALayoutShowsItsMessage(string name, string data)
		{
			using (var h = Begin())
			{
				Guid id = Put(h, name, data);
				h.Start();

				h.Call("OpenFile", id);

				Assert.Contains("Invalid check format retrieved for file: " + name, h.Messages);
				Assert.Equal(0, h.Field<XtraTabControl>("layTabControl").TabPages.Count);
			}
		}

		[Fact]
		public void SaveOfANewPageAsksForAFreeNameAndClearsItsHistory()
		{
			using (var h = Begin())
			{
				// Makes the first name typed, Test, collide with a stored file.
				Put(h, "Test.stbz", "<StubFile />");
				h.Start();
				FileRec p = h.NewPage();
				h.Call("XmlToField", Region, "Test", -1, -1);
				SaveAs(h, "Test");
				// Answers the collision message so the save dialog is shown again, this time with
				// Test2.
				h.Answers.Enqueue(f => f.DialogResult = DialogResult.OK);
				SaveAs(h, "Test2");

				h.Call("FileSave_ItemClick", null, null);

				Assert.Equal(new[] { "The filename: Test.stbz currently resides in system database, please enter a new name?" }, h.Messages);
				Assert.Equal(new[] { "Test.stbz", "Test2.stbz" }, Library(h).Values.OrderBy(n => n));
				Assert.Equal("Test2.stbz", Library(h)[p.attachmentID]);
				// A successful save clears the page's undo history and resets the change counter
				// to 0.
				Assert.Empty(p.UndoList);
				Assert.Equal("Changes: 0", h.Field<BarStaticItem>("lblChanges").Caption);
				Assert.Equal(p.attachmentID + "|Test2.stbz", Mru()[0]);
			}
		}

		[Fact]
		public void SaveAsForcesStbzAndRefusesEmptyAndTakenNames()
		{
			using (var h = Begin())
			{
				Put(h, "Taken.stbz", "<StubFile />");
				h.Start();
				FileRec p = h.NewPage();
				// The null entry only sets DialogResult, so it answers the taken-name message. The
				// blank name is refused without a message. "Pay 1.txt " is trimmed and saved as
				// "Pay 1.stbz".
				foreach (string name in new[] { "Taken.txt", null, "  ", "Pay 1.txt " })
					h.Answers.Enqueue(f => { if (name != null) ((JalveRia.SaveDialog)f).FileName.Text = name; f.DialogResult = DialogResult.OK; });

				h.Call("FileSaveAs_ItemClick", null, null);

				Assert.Equal(new[] { "The filename: Taken.stbz currently resides in system database, please enter a new name?" }, h.Messages);
				Assert.Equal("Pay 1.stbz", Library(h)[p.attachmentID]);
				Assert.Equal(new object[] { "Pay 1.stbz", "Pay 1.stbz" }, new object[] { p.StubName, p.layTabPage.Text });
				Assert.Equal(p.attachmentID + "|Pay 1.stbz", Mru()[0]);
			}
		}

		[Fact]
		public void SavingAnOpenedLayoutArchivesItsOldId()
		{
			using (var h = Begin())
			{
				Guid old = Put(h, "Lay.stbz", Lay);
				h.Start();
				h.Call("OpenFile", old);

				h.Call("FileSave_ItemClick", null, null);

				Guid now = h.Form.CurrentPage.attachmentID;
				// Saving an opened layout gives it a new id. Only that id stays listed, and the
				// recent entry moves to it.
				Assert.NotEqual(old, now);
				Assert.Equal(new[] { now }, Library(h).Keys);
				Assert.Equal(new[] { now + "|Lay.stbz" }, Mru());
			}
		}

		[Fact]
		public void MicrLineIsSavedInPageUnitsAtAnyZoom()
		{
			using (var h = Begin())
			{
				h.Start();
				h.Call("OpenFile", Put(h, "Lay.stbz", Lay));
				// Zoom is 50%, yet the saved MICR field must keep the layout's original Top, Left,
				// Height and Width.
				h.Field<BarEditItem>("cbZoom").EditValue = "50%";

				h.Call("FileSave_ItemClick", null, null);

				byte[] data = null;
				string name = null;
				h.Form.gpConnNet.FileRetrieve("ME240494", h.Form.CurrentPage.attachmentID.ToString(), ref data, ref name);
				Assert.Contains("Type=\"MICR Line\" Name=\"General Information::MICR\" Top=\"287\" Left=\"-1\" Height=\"62\" Width=\"850\"", Zalvario.GPConnNet.XMLStringFromByteData(data));
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void UnassignedFieldsAskFirstAndNoStopsTheSave(bool yes)
		{
			using (var h = Begin())
			{
				h.Start();
				FileRec p = h.NewPage();
				h.Call("XmlToField", Loose, "Test", -1, -1);
				// With yes false no answer is queued, and the save must stop, leaving the page's
				// single undo entry. With true, Yes is followed by the name Test.
				if (yes) { h.Answers.Enqueue(f => f.DialogResult = DialogResult.Yes); SaveAs(h, "Test"); }

				h.Call("FileSave_ItemClick", null, null);

				Assert.Contains("not assigned to a region", h.Messages.Single());
				Assert.Equal(yes, Library(h).ContainsValue("Test.stbz"));
				Assert.Equal(yes ? 0 : 1, p.UndoList.Count);
			}
		}

		[Fact]
		public void RefusedUploadIsBackedUpToTheUserFolderAndNamed()
		{
			using (var h = Begin())
			{
				h.Start();
				// A unique name keeps this backup from clashing with files left in the user
				// folder.
				string name = "Bk" + Guid.NewGuid().ToString("N");
				h.Form.AddPage(name + ".stbz", "Payroll", 8.5, 11);
				h.Call("XmlToField", Region, "Test", -1, -1);
				// The empty file written at the library's ME240494 path is expected to make the
				// upload fail, so the save falls back to a local backup.
				File.WriteAllText(Path.Combine(h.Library, "ME240494"), "");
				SaveAs(h, name);

				h.Call("FileSave_ItemClick", null, null);

				string m = h.Messages.Single(), head = "Your work is backed up to your document folder: ";
				// The backup path is taken from the message text after its fixed lead-in.
				string path = m.Substring(m.IndexOf(head) + head.Length);
				Assert.EndsWith("MICR Stub\\" + name + ".stbz", path);
				Assert.Contains("<Region Type=\"Stub Region\" Name=\"R\"", File.ReadAllText(path));
				// A failed upload leaves the undo entry in place.
				Assert.Equal(1, h.Form.CurrentPage.UndoList.Count);
				File.Delete(path);
			}
		}

		[Fact]
		public void LocalBackupsAreNumbered()
		{
			using (var h = Begin())
			{
				h.Start();
				string name = "Nb" + Guid.NewGuid().ToString("N");
				var made = new List<string>();
				// Each call sees the files the previous calls created. The same name therefore
				// comes back bare first, then with (1), (2) and (3).
				foreach (string want in new[] { "", "(1)", "(2)", "(3)" })
				{
					made.Add((string)h.Call("GetUserMICRDirectory", name + ".stbz"));
					Assert.EndsWith(name + want + ".stbz", made.Last());
					File.WriteAllText(made.Last(), "");
				}
				made.ForEach(File.Delete);
			}
		}

		[Fact]
		public void PictureSurvivesSaveAndReopen()
		{
			using (var h = Begin())
			{
				string png = Path.Combine(h.Library, "pic.png");
				using (var bmp = new Bitmap(30, 20)) { bmp.SetPixel(5, 6, Color.Blue); bmp.Save(png); }
				h.Start();
				h.NewPage();
				// The only "</" in Region is its closing tag, so the Picture field is inserted
				// after the region field.
				h.Call("XmlToField", Region.Replace("</", "<Field Type=\"Picture\" Name=\"P\" Top=\"10\" Left=\"10\" Height=\"20\" Width=\"30\" FilePath=\"" + png + "\" /></"), "Test", -1, -1);
				SaveAs(h, "Test");
				h.Call("FileSave_ItemClick", null, null);
				// The source png is deleted before reopening, so the image must come from the
				// saved layout itself.
				File.Delete(png);

				h.Call("OpenFile", h.Form.CurrentPage.attachmentID);

				var img = (Bitmap)((PictureBox)Tag(h.Form.CurrentPage, "P").Ctl2).Image;
				Assert.Equal(new Size(30, 20), img.Size);
				Assert.Equal(Color.Blue.ToArgb(), img.GetPixel(5, 6).ToArgb());
			}
		}

		[Fact]
		public void SaveAndTestSendsTheProductTestValuesToThePrintEngine()
		{
			using (var h = Begin())
			{
				string log = (MainForm.getUserAppPath() + "\\Log\\Zalvario.PrintEngine.Trace.Log").Replace('\\', '/');
				// Reading starts at the old log length, so only lines written by this save and
				// test are checked.
				long before = File.Exists(log) ? new FileInfo(log).Length : 0;
				h.Start();
				h.NewPage();
				h.Call("XmlToField", Region, "Test", -1, -1);
				SaveAs(h, "Test");

				h.Call("FileSaveAndTest_ItemClick", null, null);

				string sent;
				using (var s = new StreamReader(File.OpenRead(log))) { s.BaseStream.Position = before; sent = s.ReadToEnd(); }
				Assert.Contains("Print Payroll stub " + h.Form.CurrentPage.attachmentID, sent);
				Assert.Contains("Preview Payroll stub " + h.Form.CurrentPage.attachmentID, sent);
				// Every non-blank trimmed line of the embedded PAYROLL.TEST resource must appear
				// in the trace.
				using (var r = new StreamReader(typeof(MainForm).Assembly.GetManifestResourceStream("JalveRia.Resources.PAYROLL.TEST")))
					foreach (string line in r.ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l != ""))
						Assert.Contains(line, sent);
				Assert.Empty(h.Messages);
			}
		}

		[Theory]
		[InlineData(DialogResult.Yes)]
		[InlineData(DialogResult.No)]
		[InlineData(DialogResult.Cancel)]
		public void CloseAsksForEachChangedPage(DialogResult answer)
		{
			using (var h = Begin())
			{
				// The registry holds 300 while the live splitter is 260. The stored value changes
				// to 260 only when the close goes ahead.
				MainForm.SetReg("\\Main", "Split1", "300");
				h.Start();
				h.Field<SplitContainerControl>("splitContainerControl1").SplitterPosition = 260;
				h.Form.AddPage("First.stbz", "Payroll", 8.5, 11);
				FileRec first = h.Form.CurrentPage;
				h.Call("XmlToField", Region, "Test", -1, -1);
				// Second has no changes, so only First is asked about.
				h.Form.AddPage("Second.stbz", "Payroll", 8.5, 11);
				FileRec second = h.Form.CurrentPage;
				string asked = null;
				h.Answers.Enqueue(f => { asked = ((ClosePage)f).Controls[0].Text; f.DialogResult = answer; });
				if (answer == DialogResult.Yes) SaveAs(h, "First");
				var e = new FormClosingEventArgs(CloseReason.UserClosing, false);

				h.Call("MainForm_FormClosing", h.Form, e);
				// Pages taken off the tab control keep their windows, which then get stray mouse moves.
				if (!e.Cancel) { first.layTabPage.Dispose(); second.layTabPage.Dispose(); }

				Assert.Equal("Do you want to save the changes to First.stbz?", asked);
				Assert.Equal(answer == DialogResult.Yes ? new[] { "First.stbz" } : new string[0], Library(h).Values);
				// Cancel keeps both pages open and cancels the close. Yes saves First, and No
				// saves nothing.
				Assert.Equal(answer == DialogResult.Cancel, e.Cancel);
				Assert.Equal(answer == DialogResult.Cancel ? 2 : 0, h.Field<XtraTabControl>("layTabControl").TabPages.Count);
				Assert.Equal(answer == DialogResult.Cancel ? "300" : "260", MainForm.GetReg("\\Main", "Split1", ""));
				// Leaves First without pending changes before the harness is disposed.
				first.UndoList.Clear();
			}
		}

		[Fact]
		public void RecentListKeepsTenEntriesWithoutDuplicateIds()
		{
			using (var h = Begin())
			{
				Guid[] old = Enumerable.Range(0, 10).Select(i => Guid.NewGuid()).ToArray();
				// Slot 4 repeats old[1], so the starting ten entries hold only nine distinct ids.
				for (int i = 0; i < 10; i++) MainForm.SetReg("\\MRU2", "MRU" + (i + 1), old[i == 3 ? 1 : i] + "|F" + i + ".stbz");
				Guid x = Put(h, "X.stbz", Lay), y = Put(h, "Y.stbz", Lay);
				h.Start();

				h.Call("OpenFile", x);
				h.Call("OpenFile", y);
				h.Call("OpenFile", x);

				string[] ids = Mru().Select(s => s.Split('|')[0]).ToArray();
				// Opening x, y, then x again puts x first and y second, without a second x. The
				// duplicate old[1] is dropped, and the ten-entry limit pushes out old[9].
				Assert.Equal(new[] { x, y, old[0], old[1], old[2], old[4], old[5], old[6], old[7], old[8] }.Select(g => g.ToString()), ids);
			}
		}
	}
}
