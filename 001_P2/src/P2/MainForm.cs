/*
 * Supports the main window of a form-layout editor in five ways: it persists and restores window
 * geometry and settings in the registry, loads an embedded MICR font, starts a trace log, and
 * handles closing, zooming, clipboard edits and scrolling for the active layout page. Registry
 * helpers prefix every key with MyRegistryKey, so settings written by SetReg on close are read
 * back by GetReg. Zoom changes flow from the zoom combo through cbZoom_EditValueChanged into
 * ReZoomFile and AdjustMICR, which rescale every region and field control from its unzoomed TagRec
 * coordinates. Most handlers work on the shared CurrentPage and return early or fail when it is
 * null.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Schema;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace P2 {
	public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm {
		public void PopulateDateFormatList()
		{
			// Each entry pairs a display name with a code string. A third argument of true makes
			// the loop below add a blank combo item after that entry, separating the groups
			// visually.
			DateFormatList.Add(new DateFormat("January 1, 2000", "2"));
			DateFormatList.Add(new DateFormat("Jan 1, 2000", "4"));
			DateFormatList.Add(new DateFormat("MM/DD/YYYY", "0"));
			DateFormatList.Add(new DateFormat("MM/DD/YY", "101"));
			DateFormatList.Add(new DateFormat("MMDDYYYY", "8"));
			DateFormatList.Add(new DateFormat("MMDDYY", "102", true));
			DateFormatList.Add(new DateFormat("1 January, 2000", "103"));
			DateFormatList.Add(new DateFormat("1 Jan, 2000", "104"));
			DateFormatList.Add(new DateFormat("DD/MM/YYYY", "1"));
			DateFormatList.Add(new DateFormat("DD/MM/YY", "105"));
			DateFormatList.Add(new DateFormat("DDMMYYYY", "16"));
			DateFormatList.Add(new DateFormat("DDMMYY", "106", true));
			DateFormatList.Add(new DateFormat("YYYY/MM/DD", "107"));
			DateFormatList.Add(new DateFormat("YY/MM/DD", "108"));
			DateFormatList.Add(new DateFormat("YYYYMMDD", "32"));
			DateFormatList.Add(new DateFormat("YYMMDD", "109", true));
			DateFormatList.Add(new DateFormat("Jan-1-2000", "110"));
			DateFormatList.Add(new DateFormat("MM-DD-YYYY", "111"));
			DateFormatList.Add(new DateFormat("MM-DD-YY", "112"));
			DateFormatList.Add(new DateFormat("1-Jan-2000", "113"));
			DateFormatList.Add(new DateFormat("DD-MM-YYYY", "114"));
			DateFormatList.Add(new DateFormat("DD-MM-YY", "115"));
			DateFormatList.Add(new DateFormat("YYYY-MM-DD", "116"));
			DateFormatList.Add(new DateFormat("YY-MM-DD", "117", true));
			DateFormatList.Add(new DateFormat("Jan.1.2000", "118"));
			DateFormatList.Add(new DateFormat("MM.DD.YYYY", "119"));
			DateFormatList.Add(new DateFormat("MM.DD.YY", "120"));
			DateFormatList.Add(new DateFormat("1.Jan.2000", "121"));
			DateFormatList.Add(new DateFormat("DD.MM.YYYY", "122"));
			DateFormatList.Add(new DateFormat("DD.MM.YY", "123"));
			DateFormatList.Add(new DateFormat("YYYY.MM.DD", "124"));
			DateFormatList.Add(new DateFormat("YY.MM.DD", "125"));

			// Once a blank item has been inserted, combo positions no longer match DateFormatList
			// indices. Code mapping a combo selection back to a DateFormat must go by name, not by
			// position.
			for (int i = 0; i < DateFormatList.Count; i++)
			{
				DateFormat df =  ((DateFormat)DateFormatList[i]);
				repositoryItemComboBox2.Items.Add(df.Name);
				if (df.SpaceAfter)
					repositoryItemComboBox2.Items.Add(""); 
			}
		}

		public void ScreenOpen(Form form, string name, string defHeight, string defWidth)
		{
			// The right and bottom extents of all monitors are gathered first, so a saved position
			// can be clamped to the whole desktop rather than to the primary screen.
			Screen[] screens = System.Windows.Forms.Screen.AllScreens;


			int right = 0;
			int bottom = 0;

			for (int i=0; i <= screens.GetUpperBound(0); i++)
			{
				int r = screens[i].Bounds.Left + screens[i].Bounds.Width;
				if (right < r) 
					right = r;

				int b = screens[i].Bounds.Top + screens[i].Bounds.Height;
				if (bottom < b) 
					bottom = b;
			}

			// Top
			String sTop = GetReg(name, "Top", "0");
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, name + " Top: " + sTop);
			// Saved Top is clamped to 0 or more, and to at most 200 pixels above the lowest screen
			// edge. For example, a bottom of 1080 and a saved Top of 2000 gives 880.
			if (!String.IsNullOrEmpty(sTop))
			{
				int iTop = IntParse(sTop);
				if (iTop < 0)
					iTop = 0;
				if (iTop > bottom - 200)
					iTop = bottom - 200;
					
				form.Top = iTop;
			}

			// Left
			String sLeft = GetReg(name, "Left", "0");
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, name + " Left: " + sLeft);
			if (!String.IsNullOrEmpty(sLeft))
			{
				// Same clamping horizontally. With two 1920-wide screens side by side, right is
				// 3840, so a saved Left of 5000 becomes 3640 and the form stays partly visible.
				int iLeft = IntParse(sLeft);
				if (iLeft < 0)
					iLeft = 0;
				if (iLeft > right - 200)
					iLeft = right - 200;
					
				form.Left = iLeft;
			}

			// Height
			String sHeight = GetReg(name, "Height", defHeight);
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, name + " Height: " + sHeight);
			if (!String.IsNullOrEmpty(sHeight))
			{
				// Sizes of 199 or less are ignored and the form keeps its current size, so a
				// damaged or tiny saved value cannot shrink the window to nothing.
				int iHeight = IntParse(sHeight);
				if (iHeight > 199)
					form.Height = iHeight;
			}

			// Width
			String sWidth = GetReg(name, "Width", defWidth);
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, name + " Width: " + sWidth);
			if (!String.IsNullOrEmpty(sWidth))
			{
				int iWidth = IntParse(sWidth);
				if (iWidth > 199)
					form.Width = iWidth;
			}
		}

		private void GetMICRFont()
		{
			Stream FontStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("JalveRia.micre13b5.ttf");
			System.Drawing.Text.PrivateFontCollection MICRColl = new System.Drawing.Text.PrivateFontCollection();


			Int32 FontLength = (Int32)FontStream.Length;
			Int32 dataToRead = FontLength;
			Int32 startIndex = 0;
			Int32 result = 0;
			Byte[] byteArray = new Byte[FontLength];

			// Stream.Read may return fewer bytes than asked for, so reading repeats until the
			// whole length is filled. A return of 0 ends the loop early so a short stream cannot
			// spin forever.
			while (dataToRead >0)
			{
				result = FontStream.Read(byteArray, startIndex, dataToRead);

				if (result == 0) { break; }
				startIndex += result;
				dataToRead -= result;
			}

			UInt32 pcFonts = 0;
			// The font is copied to unmanaged memory, which never moves and is never freed, as the
			// collection reads from it for as long as it is used. AddFontMemResourceEx also registers
			// the font with GDI. That lets controls that draw through GDI use the MICR family, not
			// only GDI+ drawing.
			IntPtr fontData = Marshal.AllocCoTaskMem(FontLength);
			Marshal.Copy(byteArray, 0, fontData, FontLength);
			MICRColl.AddMemoryFont(fontData, FontLength);
			// pcFonts receives the number of fonts that were installed from the memory block.
			AddFontMemResourceEx(fontData, Convert.ToUInt32(FontLength), IntPtr.Zero, ref pcFonts);
			// Assumes the resource held at least one font family. The family is taken by name from the
			// fonts AddFontMemResourceEx registered, which Mono's GDI+ can measure and draw.
			MICRff = new FontFamily(MICRColl.Families[0].Name);
			FontStream.Close();
		}

		[SuppressMessage("Microsoft.Design","CA1031:DoNotCatchGeneralExceptionTypes")]
		public static string GetReg(string key, string subkey, string defaultValue)
		{
			// Registry.GetValue returns null when the key itself is missing, and the default when
			// only the value is missing. Both cases end with defaultValue.
			String sReturn = defaultValue;

			try{
				// A stored value that is not a string, such as a DWORD, makes the cast throw. The
				// catch then falls back to defaultValue.
				sReturn = (String)Microsoft.Win32.Registry.GetValue(MyRegistryKey + key, subkey, defaultValue);
				if (sReturn == null)
				{
					sReturn = defaultValue;
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
				System.Diagnostics.Trace.WriteLine("Unable to read from registry: " + key + ", " + subkey);
				sReturn = defaultValue;
			}
			return sReturn;
		}
		//
		[SuppressMessage("Microsoft.Design","CA1031:DoNotCatchGeneralExceptionTypes")]
		static internal MRU GetRegMRU(string key, string subkey, string defaultvalue)
		{
			MRU mruReturn = new MRU();
			mruReturn.fileName = defaultvalue;
			
			try
			{
				// The stored form is "guid|filename". For example, a value made of a valid GUID, a
				// bar and then a path gives that GUID and that path. A value without exactly one
				// bar, or with an unparsable first part, is taken whole as the file name. TryParse
				// then leaves guid as Guid.Empty.
				String sReturn = (String)Microsoft.Win32.Registry.GetValue(MyRegistryKey + key, subkey, defaultvalue);
				if (sReturn != null)
				{
					Char[] delimiterChars = { '|' };
					String[] s = (sReturn).Split(delimiterChars);
					if (s.Length == 2 && System.Guid.TryParse(s[0], out mruReturn.guid))
					{
						mruReturn.fileName = s[1];
					}
					else
						mruReturn.fileName = sReturn;
					
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
				System.Diagnostics.Trace.WriteLine("Unable to read from registry: " + key + ", " + subkey);

				// Any failure returns a fresh MRU holding only the default name, discarding a GUID
				// that may already have been parsed.
				mruReturn = new MRU();
				mruReturn.fileName = defaultvalue;
			}
			return mruReturn;
		}
		//
		[SuppressMessage("Microsoft.Design","CA1031:DoNotCatchGeneralExceptionTypes")]
		public static void SetReg(string key, string subkey, string value)
		{
			try
			{
				// Failures are only traced at error level, so the caller never learns that a
				// setting was not saved.
				Microsoft.Win32.Registry.SetValue(MyRegistryKey + key, subkey, value);
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ex.Message);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Unable to write to registry: " + key + ", " + subkey + ", value: " + value);
			}
		}
		//
		[SuppressMessage("Microsoft.Design","CA1031:DoNotCatchGeneralExceptionTypes")]
		public static void DeleteReg(string subkey)
		{
			try
			{
				// OpenSubKey expects a path relative to HKEY_CURRENT_USER, so the hive prefix used
				// by Registry.GetValue/SetValue is stripped. A missing key or value ends in the
				// catch and is ignored. The key is closed either way.
				using (var appKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(MyRegistryKey.Replace("HKEY_CURRENT_USER\\", ""), true))
					appKey.DeleteValue(subkey);
			}
			catch (Exception ex)
			{
				string s = ex.Message;
			}
		}
		//
		static internal string getUserAppPath()
		{
			// The default is the roaming application-data folder. On NT-family 5.x with a non-zero
			// minor version it is switched to local application data. On 9x-family version 4 it
			// becomes the executable's own directory.
			string strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Zalvario\\Configurator";

			System.OperatingSystem os = System.Environment.OSVersion;
			if (os.Platform == PlatformID.Win32NT)			// NT, Windows 2000, or Windows XP. User Settings path does not exist in NT
			{
				if (os.Version.Major == 5 && os.Version.Minor != 0)		// Windows 2000 or Windows XP.
				{
					strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\Zalvario\\Configurator";
				}
			}
			else if (os.Platform == PlatformID.Win32Windows)	// Windows 95, Windows 98, or Windows Me
			{
				if (os.Version.Major == 4)				// 4.10 is W98, and 4.90 is WME
				{
					strPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				}
			}

			return strPath;
		}
		//
		[SuppressMessage("Microsoft.Design","CA1031:DoNotCatchGeneralExceptionTypes")]
		private void StartTrace()
		{
			if (TraceLevelSwitch.Level != TraceLevel.Off) 
			{
				// The log is opened at most once per run, and only when tracing is enabled.
				// TraceStarted is set only after every step succeeds, so a failure retries, and
				// shows its message again, on the next call.
				if (!TraceStarted)
				{
					try
					{
						// Make a directory for the log entries
						string strPath = getUserAppPath() + "\\Log";

						if (!Directory.Exists(strPath))
						{
							Directory.CreateDirectory(strPath);
						}

						// The "u" pattern formats local time without converting it. Colons become
						// dashes and the trailing Z is dropped, giving a file-name-safe stamp
						// shaped yyyy-MM-dd HH-mm-ss.
						string strName = DateTime.Now.ToString("u", appCulture).Replace(':', '-').Replace("Z", "");

						strPath = strPath + "\\Zalvario.Configurator.Trace." + strName + ".Log";
						// FileMode.Create overwrites a log started within the same second.
						// FileShare.Read lets the log be viewed while the program still writes it.
						System.Diagnostics.Trace.Listeners.Add(new TextWriterTraceListener(File.Open(strPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read)));

						// AutoFlush writes every entry straight through, so the log is complete
						// even if the process ends abruptly.
						System.Diagnostics.Trace.AutoFlush = true;

						System.Diagnostics.Trace.WriteLine("============================================================================================================================");
						System.Diagnostics.Trace.WriteLine("Zalvario Configurator Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
						System.Diagnostics.Trace.WriteLine(string.Format(appCulture, "{0} {1}", 
						DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString()));

						string sFile = Assembly.GetExecutingAssembly().Location;
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Assembly:     " + sFile);
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Compiled On:  " + File.GetLastWriteTime(sFile));
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Caller:       " + Assembly.GetCallingAssembly().Location);
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Executable:   " + Application.ExecutablePath);
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Trace Level:  " + TraceLevelSwitch.Level);
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Machine Name: " + Environment.MachineName);
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Domain Name:  " + Environment.UserDomainName);
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "User Name:    " + Environment.UserName);
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "OS Version:   " + Environment.OSVersion);
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "CL Version:   " + Environment.Version);

						// TickCount turns negative after about 24.9 days of uptime, and masking
						// the sign bit keeps the value positive. For example, 90061000 ms is 90061
						// s, giving 1 day, then 3661 s giving 1 hour, then 61 s giving 1 minute
						// and 1 second, printed as 1:1:1:1.
						int iUptime = System.Environment.TickCount & Int32.MaxValue;       //  to avoid Overflow
						iUptime = iUptime / 1000;
						int days = iUptime / 86400;
						iUptime = iUptime % 86400;
						int hours = iUptime / 3600;
						iUptime = iUptime % 3600;
						int minutes =  iUptime / 60;
						int seconds = iUptime % 60;
					
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Boot Elap:    " + days + ":" + hours + ":" + minutes + ":" + seconds);

						MarkTrace();
					
						TraceStarted = true;
					}
					catch (Exception ex)
					{
						MessageBox.Show("Unable to create log file: " + ex.Message);
					}
				}
			}
		}

		private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			MarkTrace();
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "Form Closing");

			// Tab 0 is removed on every pass, so the loop walks all open pages. Each page with
			// undo entries is made CurrentPage and the user is asked whether to save it.
			while (layTabControl.TabPages.Count > 0)
			{
				DevExpress.XtraTab.XtraTabPage tp = layTabControl.TabPages[0];
		
				if (tp != null)
				{
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Closing " + layTabControl.TabPages[0].Text);
					CurrentPage = (FileRec)tp.Tag;
					if (CurrentPage.UndoList.Count > 0)
					{
						string s = layTabControl.TabPages[0].Text;
						ClosePage frm = new ClosePage(s);
						DialogResult rc = frm.ShowDialog();
						// Cancel stops the whole close, but pages already removed in earlier
						// passes stay closed. The property panes are cleared and rebuilt for
						// whichever tab is still selected.
						if (rc == DialogResult.Cancel)
						{
							splitContainerControl2.Panel1.Controls.Clear();
							cProperties.Nodes.Clear();
							if (layTabControl.SelectedTabPage != null)
							{
								SwitchPage((FileRec)layTabControl.SelectedTabPage.Tag);
							}
							e.Cancel = true;
							return;
						}
						else if (rc == DialogResult.Yes)
						{
							// Yes saves through the normal save handler while CurrentPage is this
							// page. No falls through and the page is dropped unsaved.
							FileSave_ItemClick(null, null);
						}
					}

					layTabControl.TabPages.Remove(tp);
				}
			}

			if (AddFieldForm != null) AddFieldForm.ScreenClose();

			// Save Main Window settings to Registry
			SetReg(@"\Main", "Top", this.Top.ToString(appCulture));
			SetReg(@"\Main", "Left", this.Left.ToString(appCulture));
			SetReg(@"\Main", "Height", this.Height.ToString(appCulture));
			SetReg(@"\Main", "Width", this.Width.ToString(appCulture));
			SetReg(@"\Main", "Split1", splitContainerControl1.SplitterPosition.ToString(appCulture));
			SetReg(@"\Main", "Split2", splitContainerControl2.SplitterPosition.ToString(appCulture));

			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "Writing Ribbon settings to registry");
			ribbon.Toolbar.SaveLayoutToRegistry(MyRegistryKey);
			// Logged at error level so the line appears whenever tracing is on at any level.
			Trace.WriteLineIf(TraceLevelSwitch.TraceError, "The End");
		}

		private void expandAllToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			CurrentPage.cContents.ExpandAll();
		}

		private void collapseAllToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			CurrentPage.cContents.CollapseAll();
		}

		private void btnZoomIn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// A value found in the list simply steps to the next item. A typed value not in the
			// list jumps to the first preset larger than it.
			int i = repositoryZoom.Items.IndexOf(cbZoom.EditValue);
			if (i < 0)
			{
				int n = GetNumber((string)cbZoom.EditValue);
				// The search starts at index 1, so item 0 is never chosen by zooming in. For
				// example, with typed "130%" and presets 100% and 150%, the result is 150%.
				for (int j=1; j < repositoryZoom.Items.Count; j++)
				{
					int m = GetNumber((string)repositoryZoom.Items[j]);
					if (n < m)
					{
						cbZoom.EditValue = repositoryZoom.Items[j];
						break;
					}
				}
					
			}
			else if (i < repositoryZoom.Items.Count-1)
			{
				cbZoom.EditValue = repositoryZoom.Items[i+1];
			}
		}
		//
		private void btnZoomOut_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			int i = repositoryZoom.Items.IndexOf(cbZoom.EditValue);
			if (i < 0)
			{
				int n = GetNumber((string)cbZoom.EditValue);
				// The search runs downward and stops before index 0. For example, typed "130%"
				// with presets 100% and 150% gives 100%. If nothing is smaller, i is still
				// negative and the check below does nothing.
				for (int j= repositoryZoom.Items.Count-1; j > 0; j--)
				{
					int m = GetNumber((string)repositoryZoom.Items[j]);
					if (n > m)
					{
						cbZoom.EditValue = repositoryZoom.Items[j];
						return;
					}
				}
			}
			// Stepping down stops at index 1, keeping item 0 out of reach of the zoom-out button
			// as well.
			if (i > 1)
			{
				cbZoom.EditValue = repositoryZoom.Items[i-1];
			}
		}
		//
		int GetNumber(string s)
		{
			// Only digits before the first '.' are kept and every other character is skipped. For
			// example, "125%" gives "125", "12.5%" gives "12", and "Full Page" gives an empty
			// string, which is handed to IntParse together with 100.
			string sNumber = "";
			
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '0') sNumber = sNumber + "0";
				if (s[i] == '1') sNumber = sNumber + "1";
				if (s[i] == '2') sNumber = sNumber + "2";
				if (s[i] == '3') sNumber = sNumber + "3";
				if (s[i] == '4') sNumber = sNumber + "4";
				if (s[i] == '5') sNumber = sNumber + "5";
				if (s[i] == '6') sNumber = sNumber + "6";
				if (s[i] == '7') sNumber = sNumber + "7";
				if (s[i] == '8') sNumber = sNumber + "8";
				if (s[i] == '9') sNumber = sNumber + "9";
				if (s[i] == '.')
					break;
			}
			return IntParse(sNumber, 100);
		}
		//
		private void cbZoom_EditValueChanged(object sender, System.EventArgs e)
		{
			if (CurrentPage == null) return;
			string s = (string)cbZoom.EditValue;

			// Fit-to-page keeps a 40 pixel margin and uses the smaller of the width and height
			// ratios. For example, a 840 by 640 canvas over a 1000 by 1200 page gives 0.8 and 0.5,
			// so 50%. Writing "50%" back into the combo changes its value, and bFullZoom survives
			// into that second call.
			if (s == "Full Page")
			{
				bFullZoom = true;
				float fw = CurrentPage.layCanvas.Width-40;
				fw = ((float)fw) / (float)CurrentPage.iWidth;
				
				float fh = CurrentPage.layCanvas.Height-40;
				fh = ((float)fh)/(float)CurrentPage.iHeight;
				
				if (fw < fh) 
					CurrentZoom = fw;
				else
					CurrentZoom = fh;

				int z = (int)(CurrentZoom * 100f);
				cbZoom.EditValue = z.ToString(appCulture) + "%";
			}
			else
			{
				float f_original = GetNumber(s);
				if (f_original < 1) f_original = 1;
			
				// Typed text is normalized to whole-number "N%" form. If that differs from what is
				// shown, it is written back and this call returns, and the resulting change event
				// applies the zoom.
				int iZoom = (int)f_original;
				s = iZoom.ToString(appCulture) + "%";
				if (s != (string)cbZoom.EditValue) 
				{
					cbZoom.EditValue = s;
					return;
				}

				CurrentZoom = f_original/(float)100;
				if (CurrentPage != null)
				{
					if (CurrentPage.fZoom != CurrentZoom)
					{
						// Case 313: Switching zoom keeps middle of screen in place
						float x = CurrentPage.layCanvas.ClientSize.Width / 2;
						float y = CurrentPage.layCanvas.ClientSize.Height / 2;
						Point pp = CurrentPage.layCanvas.AutoScrollPosition;
						float xtemp = (-pp.X + x) / CurrentPage.fZoom;
						float ytemp = (-pp.Y + y) / CurrentPage.fZoom;

						CurrentPage.fZoom = CurrentZoom;

						Suspend();
						CurrentPage.layCanvas.Visible = false;
						// Child controls of a scrolled panel are placed relative to the scrolled
						// origin. Resetting the scroll to 0,0 first makes the zoomed Top and Left
						// values land at true page positions. Hiding the canvas avoids visible
						// redraw of every control move.
						CurrentPage.layCanvas.AutoScrollPosition = new Point(0,0);

						ReZoomFile();

						CurrentPage.layBorder.Top = (int)(149 * CurrentPage.fZoom);
						CurrentPage.layBorder.Left = (int)(149 * CurrentPage.fZoom);
						ResizePage();

						CurrentPage.layCanvas.Visible = true;
						Resume();
					
						// Case 313: Switching zoom keeps middle of screen in place
						if (bFullZoom)
						{
							// After fit-to-page the view scrolls to the page border corner, placed
							// at 150 times the zoom, with a 20 pixel margin, instead of keeping
							// the old centre.
							CurrentPage.layCanvas.AutoScrollPosition = new Point((int)(150 * CurrentPage.fZoom) - 20, (int)(150 * CurrentPage.fZoom) - 20);
							bFullZoom = false;
						}
						else
						{
							// The same page point is placed back at the viewport centre. For
							// example, an 800 wide client gives x of 400, and scroll -600 at zoom
							// 1.0 gives xtemp 1000. At zoom 2.0 the new scroll is 2000 - 400 =
							// 1600.
							int ix = (int)(xtemp * CurrentPage.fZoom - x);
							int iy = (int)(ytemp * CurrentPage.fZoom - y);
		
							CurrentPage.layCanvas.AutoScrollPosition = new Point(ix, iy);
						}
						Canvas_Scroll(null, null);
					}
				}
			}
		}
		//
		private void AdjustMICR(TagRec tagRegion)
		{
			if (tagRegion.CtlMICR != null)
			{
				// The MICR band is pinned to the bottom of the region and is 62 units tall at the
				// current zoom. For example, at zoom 1.0 and a region 300 high, its Top is 239.
				tagRegion.CtlMICR.Top = tagRegion.Ctl.Height - (int)(61 * CurrentPage.fZoom);
				tagRegion.CtlMICR.Height = (int)(62 * CurrentPage.fZoom);
				// A new font is created at 10 points times the zoom. Its Height then sizes the
				// text control, so the font must be set before the height is read.
				tagRegion.CtlMICRText.Font = new System.Drawing.Font(MICRff, 10 * CurrentPage.fZoom, FontStyle.Regular);
				int iHeight = tagRegion.CtlMICRText.Font.Height;
				tagRegion.CtlMICRText.Width = (int)(500 * CurrentPage.fZoom);
				tagRegion.CtlMICRText.Height = iHeight;
				// The text is centred in the band and then shifted by the region's MICR
				// adjustments scaled by 100 and the zoom. The vertical adjustment moves it up and
				// the horizontal one moves it right.
				tagRegion.CtlMICRText.Top = (int)((tagRegion.CtlMICR.Height - iHeight)/2 - tagRegion.MICRAdjustV * 100.0 * CurrentPage.fZoom);
				tagRegion.CtlMICRText.Left = (int)((tagRegion.CtlMICR.Width - tagRegion.CtlMICRText.Width)/2 + tagRegion.MICRAdjustH * 100.0 * CurrentPage.fZoom);
			}
		}
		//
		private void ReZoomFile()
		{
			// Only two tree levels are walked: top-level nodes as regions and their direct
			// children as fields. Nodes with no TagRec are skipped, but their children are still
			// processed.
			TreeListNode node = CurrentPage.cContents.Nodes.FirstNode;
			while (node != null)
			{
				TagRec TagRegion = (TagRec)node.Tag;
				if (TagRegion != null)
				{
					TagRegion.Ctl.Top = (int)(TagRegion.Top * CurrentPage.fZoom);
					TagRegion.Ctl.Left = (int)(TagRegion.Left * CurrentPage.fZoom);
					TagRegion.Ctl.Height = (int)(TagRegion.Height * CurrentPage.fZoom);
					TagRegion.Ctl.Width = (int)(TagRegion.Width * CurrentPage.fZoom);

					if (TagRegion.CtlMICR != null)
					{
						AdjustMICR(TagRegion);
					}
				}
				TreeListNode node2 = node.FirstNode;
				while (node2 != null)
				{
					TagRec fieldTag = (TagRec)node2.Tag;
					if (fieldTag != null)
					{
						fieldTag.Ctl.Top = (int)(fieldTag.Top * CurrentPage.fZoom);
						fieldTag.Ctl.Left = (int)(fieldTag.Left * CurrentPage.fZoom);
						fieldTag.Ctl.Height = (int)(fieldTag.Height * CurrentPage.fZoom);
						// Very short fields are kept at least 3 pixels high, so they stay visible
						// and selectable at small zooms.
						if (fieldTag.Ctl.Height < 3) fieldTag.Ctl.Height = 3;
						fieldTag.Ctl.Width = (int)(fieldTag.Width * CurrentPage.fZoom);
						if (fieldTag.Ctl3 != null)
						{
							Font f = fieldTag.Ctl3.Font;
							float fontsize = fieldTag.FontSize * CurrentPage.fZoom;
							// Fonts are rebuilt from the unzoomed FontSize each time, so repeated
							// zooming does not compound rounding.
							fieldTag.Ctl3.Font = new Font(f.Name, fontsize, f.Style, f.Unit);
							if (fieldTag.CtlTotal != null)
							{
								fieldTag.CtlTotal.Font = fieldTag.Ctl3.Font;
								
								// With a total line, the field control grows by a font height plus
								// 4 zoomed units. CtlTotal sits in that added strip, 1 pixel above
								// the bottom edge.
								fieldTag.TotalHeight = fieldTag.Ctl3.Font.Height + (int)(4 * CurrentPage.fZoom);
								fieldTag.Ctl.Height += fieldTag.TotalHeight;
								fieldTag.CtlTotal.Top = fieldTag.Ctl.Height - fieldTag.TotalHeight - 1;
								fieldTag.CtlTotal.Height = fieldTag.TotalHeight;
							}
						}
					}
					node2 = node2.NextNode;
				}
				node = node.NextNode;
			}
		}

		private void ckbLastFile_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			object objcbxLastFileMenuItem = ckbLastFile.EditValue;
			// The check item's value is inverted by hand and stored as the bool's text, "True" or
			// "False".
			bLastFile = !(bool)objcbxLastFileMenuItem;
			ckbLastFile.EditValue = bLastFile;
			SetReg("", "LastFile", bLastFile.ToString());
		}

		private void ckbShowScale_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			object objectckbShowScale = ckbShowScale.EditValue;
			bShowScale = !(bool)objectckbShowScale;
			ckbShowScale.EditValue = bShowScale;
			SetReg("", "Scale", bShowScale.ToString());

			for (int i = 0; i < layTabControl.TabPages.Count; i++)
			{
				DevExpress.XtraTab.XtraTabPage tp = layTabControl.TabPages[i];
				// This local shadows the CurrentPage field, so toggling the scale on every open
				// tab leaves the active page unchanged.
				FileRec CurrentPage = (FileRec)tp.Tag;
				CurrentPage.HScale.Visible = bShowScale;
				CurrentPage.VScale.Visible = bShowScale;
			}
		}
		//
		[SuppressMessage("Microsoft.Design","CA1031:DoNotCatchGeneralExceptionTypes")]
		private void EditCut_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		//
		// Cut selected field into clipboard
		//
		{
			try
			{
				if (CurrentPage == null)
					return;

				// The selection is serialized to XML text first. Fields are deleted only after
				// SetText returns, so a clipboard failure jumps to the catch with nothing deleted.
				string s = CreateXmlSelected();
				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Clipboard Cut: " + s);
				if (!String.IsNullOrEmpty(s))
				{
					Clipboard.SetText(s, TextDataFormat.Text);
					DeleteFields(true);
				}
				else
				{
					MessageBox.Show(@"Nothing is selected. Please select some fields and try again.");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(@"Clipboard Cut failed: " + ex.Message);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Clipboard Cut failed: " + ex.Message);
			}
		}
		//
		// Copy selected field to clipboard
		//
		[SuppressMessage("Microsoft.Design","CA1031:DoNotCatchGeneralExceptionTypes")]
		private void EditCopy_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				if (CurrentPage == null)
					return;
				string s = CreateXmlSelected();
				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Clipboard Copy: " + s);
				if (!String.IsNullOrEmpty(s))
				{
					Clipboard.SetText(s, TextDataFormat.Text);
				}
				else
				{
					MessageBox.Show(@"Nothing is selected. Please select some fields and try again.");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(@"Clipboard Copy failed: " + ex.Message);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Clipboard Copy failed: " + ex.Message);
			}
		}
		//
		// Paste selected field from clipboard
		//
		[SuppressMessage("Microsoft.Design","CA1031:DoNotCatchGeneralExceptionTypes")]
		private void EditPaste_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)

		{
			try
			{
				if (CurrentPage == null)
					return;

				int x = Control.MousePosition.X;
				int y = Control.MousePosition.Y;

				// The mouse position is mapped into canvas coordinates. If it is outside the
				// canvas or within 30 pixels of any edge, the paste goes to 30,30. Otherwise it is
				// nudged 5 pixels up and left of the pointer.
				Point p = CurrentPage.layCanvas.PointToClient(new Point(x, y));
				if (p.X < 30 || p.Y < 30 || p.X > CurrentPage.layCanvas.Width-30 || p.Y > CurrentPage.layCanvas.Height-30)
				{
					p.X = 30;
					p.Y = 30;
				}
				else
				{
					p.X -= 5;
					p.Y -= 5;
				}

				string sText = "";
				IDataObject iData = Clipboard.GetDataObject();
				
				if (iData != null && iData.GetDataPresent(DataFormats.Text))
				{
					sText = (string)iData.GetData(DataFormats.Text);
				}
				else
				{
					Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Clipboard data is not text");
					MessageBox.Show(@"Clipboard data is not in the correct format");
					return;
				}

				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Clipboard Paste: " + p.X + ", " + p.Y + ", " + sText);
				if (!String.IsNullOrEmpty(sText))
				{
					// The clipboard text is passed on as field XML, tagged with "Clipboard" as its
					// source, to be placed at the chosen canvas point.
					XmlToField(sText, "Clipboard", p.X, p.Y);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(@"Clipboard Paste failed: " + ex.Message);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Clipboard Paste failed: " + ex.Message);
			}
		}
		//
		private void ScrollSelectedIntoView()
		{
			// First we must figure out where all the selected nodes are
			int iTop = 999999999;
			int iLeft = 999999999;
                int iBottom = 0;
                int iRight = 0;

			TreeListNode node = CurrentPage.cContents.Selection[0];
			int i = 0;
			while (node != null)
			{
				TagRec TagRegion = (TagRec)node.Tag;
				if (TagRegion != null)
				{
					if (TagRegion.Top < iTop)
						iTop = TagRegion.Top;
					if (TagRegion.Left < iLeft)
						iLeft = TagRegion.Left;
					int iTemp = TagRegion.Top + TagRegion.Height;
					if (iTemp > iBottom)
						iBottom = iTemp;
					iTemp = TagRegion.Left + TagRegion.Width;
					if (iTemp > iRight)
						iRight = iTemp;
				}

                    i++;
                    node = CurrentPage.cContents.Selection[i];

			}

			// The view scrolls so the top-left corner of the selection sits 15 pixels inside the
			// viewport, after converting to zoomed pixels.
			int x = (int)(iLeft * CurrentPage.fZoom) - 15;
			int y = (int)(iTop * CurrentPage.fZoom) - 15;

			CurrentPage.layCanvas.AutoScrollPosition = new Point(x, y);
			// Canvas_Scroll is called by hand because setting AutoScrollPosition in code does not
			// go through the user scroll path that keeps dependent views in step.
			Canvas_Scroll(null, null);
		}
	}
}
