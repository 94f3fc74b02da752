using System;
using System.IO;
using System.Linq;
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
				MainForm.SetReg("\\MRU2", "MRU1", id + "|Kept.stbz");
				MainForm.SetReg("\\MRU2", "MRU2", Guid.NewGuid() + "|Gone.stbz");

				MainForm form = h.Start();

				Assert.False(form.closeForm);
				Assert.NotNull(form.gpConnNet.gpConnObject);
				Assert.Equal(h.Library, form.gpConnNet.cGPConnObj.dsnName);
				BarSubItem recent = h.Field<BarSubItem>("MRUlist");
				var items = (System.Collections.IEnumerable)typeof(BarSubItem).GetField("Items", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(recent);
				Assert.Equal(new[] { "Kept.stbz" }, items.Cast<BarItem>().Select(i => i.Caption));
				Assert.Empty(h.Messages);
			}
		}

		[Theory]
		[InlineData("none", "can only be run from")]
		[InlineData("missing", "cannot connect to the system data source: /nowhere")]
		public void RefusedStartShowsItsMessageAndCloses(string kind, string message)
		{
			using (var h = new P2Harness())
			{
				MainForm form = h.Start(kind == "none" ? new string[0] : new[] { "DSN=/nowhere;SystemDB=D;CompanyDB=T;UserID=sa;Password=pw" });

				Assert.True(form.closeForm);
				Assert.Contains(h.Messages, m => m.Contains(message));
			}
		}
	}
}
