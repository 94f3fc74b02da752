/*
 * Runs the start of the program against the harness's library folder. The first test seeds a saved
 * file and two recent-file entries, then starts the main form and checks the connection and the
 * recent list. The second calls the program's entry point with arguments that must be refused and
 * looks for the expected text among the message boxes the harness collected.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Xunit;

namespace Tests
{
	using P2;

	public class StartTests
	{
		[Fact]
		public void StartsConnectedAndListsRecentFilesOfTheLibrary()
		{
			using (var h = new P2Harness())
			{
				var conn = new Zalvario.GPConnNet();
				conn.SetCredentials("DYNAMICS", "TWO", h.Library, "sa", "pw");
				Guid id = conn.CreateGuid("ME240494");
				conn.FileSave("ME240494", "Kept.stbz", id, Zalvario.GPConnNet.ByteDataFromXMLString("<StubFile />"));
				conn.SaveAttachmentToArchive("ME240474", "Kept.stbz", id, Guid.Empty, "PAYROLL");
				// MRU1 points at the file just saved, while MRU2 uses a new guid with no file
				// behind it.
				MainForm.SetReg("\\MRU2", "MRU1", id + "|Kept.stbz");
				MainForm.SetReg("\\MRU2", "MRU2", Guid.NewGuid() + "|Gone.stbz");

				MainForm form = h.Start();

				Assert.False(form.closeForm);
				Assert.NotNull(form.gpConnNet.gpConnObject);
				Assert.Equal(h.Library, form.gpConnNet.cGPConnObj.dsnName);
				BarSubItem recent = h.Field<BarSubItem>("MRUlist");
				var items = (System.Collections.IEnumerable)typeof(BarSubItem).GetField("Items", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(recent);
				// Only the entry whose file exists is listed, and it is listed by its file name.
				Assert.Equal(new[] { "Kept.stbz" }, items.Cast<BarItem>().Select(i => i.Caption));
				Assert.Empty(h.Messages);
			}
		}

		[Theory]
		[InlineData("none", "can only be run from")]
		[InlineData("missing", "cannot connect to the system data source: /nowhere")]
		[InlineData("file", "Invalid check format retrieved for file: Bad.txt")]
		public void RefusedStartShowsItsMessageAndEnds(string kind, string message)
		{
			using (var h = new P2Harness())
			{
				var conn = new Zalvario.GPConnNet();
				conn.SetCredentials("DYNAMICS", "TWO", h.Library, "sa", "pw");
				Guid id = conn.CreateGuid("ME240494");
				conn.FileSave("ME240494", "Bad.txt", id, Zalvario.GPConnNet.ByteDataFromXMLString("<StubFile />"));
				// Three cases: no arguments at all; a connection to a data source that does not
				// exist; or a good connection plus the guid of a file named Bad.txt.
				string[] args = kind == "none" ? new string[0] : kind == "missing" ? new[] { "DSN=/nowhere;SystemDB=D;CompanyDB=T;UserID=sa;Password=pw" } : new[] { h.ConnectionString, id.ToString() };
				// A start that does not end by itself is a failed run: the test host is ended after 20 s
				// (Mono's message loop cannot be left once its main form is gone).
				var deadline = new System.Threading.Timer(_ => { Console.Error.WriteLine("The start did not end: " + kind); Environment.Exit(1); }, null, 20000, -1);

				// Main is private and static, so it is reached by reflection. The harness timer
				// answers its message boxes on this thread until the start ends.
				typeof(MainForm).Assembly.GetType("P2.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });

				deadline.Dispose();
				// Closing any main forms that remain keeps them from reaching later tests.
				foreach (MainForm f in Application.OpenForms.OfType<MainForm>().ToList()) f.Close();
				P2Harness.Pump();
				Assert.Contains(h.Messages, m => m.Contains(message));
			}
		}
	}
}
