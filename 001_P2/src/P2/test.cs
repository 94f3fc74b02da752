/*
 * Prints a test check and writes check layout files. TestCheck passes its trace level and a log
 * path to mm. Print then makes a fixed series of calls on mm: credentials, ClearQueue, BeginCheck,
 * one SendCategory/SendField/SendValue (or SendDateValue) per parsed "Category::field=value" line,
 * then PrintCheck and PreviewCheck. ReadData does the same parsing on a file on disk; it loads the
 * file into FileArray and walks it with ReadLine through the shared FileIndex and FileLine fields.
 * WriteStubFile turns an XML layout into a byte file of records: each piece is separated by byte
 * 255 and each record ends with CR LF, and AddPiece and EndLine coordinate this through
 * bStartLine.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace P2
{
	/// <summary>
	/// This class tests the user's settings by sending data to MeMain, calling the print function, and then
	/// calling the print preview function.
	/// </summary>
	class TestCheck : IDisposable
	{
		/// <summary>
		/// Current text line. ReadDataFromResources fills it directly; for ReadData, ReadLine fills
		/// it.
		/// </summary>
		string FileLine;
		/// <summary>
		/// Whole input file and read cursor for ReadLine; ReadData must set both before ReadLine is
		/// called.
		/// </summary>
		byte[] FileArray;
		int FileIndex;
		/// <summary>
		/// Pieces of the current value split on '/'; exactly three pieces are sent as a date.
		/// </summary>
		string[] Values;
		ZalvarioPE.CalreTec mm = new ZalvarioPE.CalreTec();
		string traceLevel = "OFF";
		/// <summary>
		/// Last category sent to mm, so SendCategory is issued only when the category changes; each
		/// reader resets it before starting.
		/// </summary>
		string CurrentCat = "";

		// constructor
		public TestCheck(string lvl)
		{
			// Any label not listed, including null, falls through to "OFF".
			switch (lvl)
			{
				case "Trace Off":
					traceLevel = "OFF";
					break;
				case "Trace Errors":
					traceLevel = "ERROR";
					break;
				case "Trace Warnings":
					traceLevel = "WARNING";
					break;
				case "Trace Info":
					traceLevel = "INFO";
					break;
				case "Trace Verbose":
					traceLevel = "VERBOSE";
					break;
				default:
					traceLevel = "OFF";
					break;
			}
			mm.Initialize(MainForm.getUserAppPath() + @"\Log\Zalvario.PrintEngine.Trace.Log", traceLevel, "0", false);
		}// function TestCheck

		/// <summary>
		/// Print a test check.
		/// </summary>
		/// <param name="testfile">name of the built-in data file</param>
		/// <param name="stubfile">path to compiled stub file (*.cstb)</param>
		/// <param name="Product">product name</param>
		public void Print(string testfile, string stubfile, string Product, Zalvario.GPConnObj iGPConn)
		{
			// Order matters: the check is begun before data is loaded, and data is loaded before
			// both PrintCheck and PreviewCheck run on queue 1.
			mm.SetCredentials(iGPConn.sDBName, iGPConn.dbName, iGPConn.dsnName, iGPConn.userName, iGPConn.password);
			mm.ClearQueue(1);
			mm.BeginCheck(1, 0);
			ReadDataFromResources(testfile); // read into MekDLL
			mm.PrintCheck(1, 0, Product, "", "", stubfile, "", "", "", "VOID");
			mm.PreviewCheck(1, Product, stubfile, "", true, "VOID");
		}

		/// <summary>
		/// Read test data from a builtin resources file.
		/// </summary>
		/// <remarks>
		/// Contents of resource files should be plain text containing lines consisting of 
		/// Category::field=value.
		/// </remarks>
		[SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		void ReadDataFromResources(string filename)
		{
			CurrentCat = "";
			// Only the bare file name is kept, because manifest resources are looked up by name
			// rather than by path.
			filename = Path.GetFileName(filename);
			try
			{
				// If no resource has that name, GetManifestResourceStream returns null and the
				// StreamReader constructor throws; the catch below reports it.
				using (StreamReader infile = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(filename)))
				{
					if (infile.EndOfStream)
					{
						MessageBox.Show("This file is empty: " + filename);
						return;
					}
					while (!infile.EndOfStream)
					{
						// Blank lines are skipped.
						if ((FileLine = infile.ReadLine()).Length > 0)
						{
							int i = FileLine.IndexOf('=');
							// i > 0 requires at least one character before '='; lines with no '='
							// or starting with '=' are ignored.
							if (i > 0)
							{
								string field = FileLine.Substring(0, i);
								string value = FileLine.Substring(i + 1);
								i = field.IndexOf("::", MainForm.appStringComparison);
								// "::" must exist and not start the field. For example,
								// "Header::Amount=12.50" gives category "Header", field "Amount"
								// and value "12.50".
								if (i > 0)
								{
									string cat = field.Substring(0, i);
									string subfield = (field.Substring(i + 2));
									// Lines of one category in a row share one SendCategory; if a
									// category comes back after another one, it is sent again.
									if (CurrentCat != cat)
									{
										CurrentCat = cat;
										mm.SendCategory(cat);
									}
									// A line such as "Header::=x" can still switch category but
									// sends no field or value.
									if (!string.IsNullOrEmpty(subfield))
									{
										mm.SendField(subfield);
										Values = value.Split('/');
										// "a/b/c" has three parts and goes to
										// SendDateValue("a","b","c"); "12.50" or "a/b" are sent
										// whole through SendValue.
										if (Values.GetLength(0) == 3)
										{
											mm.SendDateValue(Values[0], Values[1], Values[2]);
										}
										else
										{
											mm.SendValue(value);
										}
									}
								}
							}
						}
					} // while not eof
				}
			}// try
			catch (Exception ex)
			{
				// Any failure, including a missing resource, is shown to the user; lines already
				// sent to mm before the failure stay sent.
				MessageBox.Show("Error while reading file: " + filename + "\n" + ex.Message);
			}
		}// function ReadData

		/// <summary>
		/// Reads test data from file specified at runtime. This overload receives full path+file.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void ReadData(string filename)
		{
			CurrentCat = "";
			try
			{
				using (FileStream infile = new FileStream(filename, FileMode.Open, FileAccess.Read))
				{
					// The whole file is loaded into memory in one array, with its length cast to
					// int.
					int iFileLen = (int)infile.Length;
					if (iFileLen < 1)
					{
						MessageBox.Show("This file is empty: " + filename);
						return;
					}
					FileArray = new byte[iFileLen];
					infile.Read(FileArray, 0, iFileLen);
					// Resets the cursor so ReadLine starts at the first byte of the new array.
					FileIndex = 0;
					// Unlike the resource reader, blank lines reach the parsing, but they fail the
					// i > 0 test. All other rules match ReadDataFromResources.
					while (ReadLine())
					{
						int i = FileLine.IndexOf('=');
						if (i > 0)
						{
							string sField = FileLine.Substring(0, i);
							string sValue = FileLine.Substring(i + 1);
							i = sField.IndexOf("::", MainForm.appStringComparison);
							if (i > 0)
							{
								string sCat = sField.Substring(0, i);
								string sSubField = (sField.Substring(i + 2));
								if (CurrentCat != sCat)
								{
									CurrentCat = sCat;
									mm.SendCategory(sCat);
								}
								if (!string.IsNullOrEmpty(sSubField))
								{
									mm.SendField(sSubField);
									Values = sValue.Split('/');
									if (Values.GetLength(0) == 3)
									{
										mm.SendDateValue(Values[0], Values[1], Values[2]);
									}
									else
									{
										mm.SendValue(sValue);
									}
								}
							}
						}
					} // while not eof
				}
			}// try
			catch (Exception ex)
			{
				MessageBox.Show("Error while reading file: " + filename + "\n"
				  + ex.Message);
			}
		}// function ReadData - overload

		/// <summary>
		/// Each byte becomes one char, with no multi-byte decoding. CR is dropped wherever it
		/// appears, and LF ends the line and is consumed. For bytes "A=1\r\nB", calls return "A=1",
		/// then "B" (true, even without a final LF), then false.
		/// </summary>
		internal bool ReadLine()
		{
			// False only when the cursor is already at the end, so a file ending in LF yields no
			// extra empty line.
			if (FileIndex >= FileArray.Length)
			{
					return false;
			}
			FileLine = "";
			while (FileIndex < FileArray.Length)
			{
				if (FileArray[FileIndex] == 10)
				{
					FileIndex++;
					return true;
				}
				else if (FileArray[FileIndex] == 13)
				{
					FileIndex++;
				}
				else
				{
					// Appends one char per byte by string concatenation.
					FileLine += ((char)(FileArray[FileIndex])).ToString();
					FileIndex++;
				}
			}
			return true;
		}
		public void Dispose()
		{
			// Disposes mm, which the constructor initialized.
			this.mm.Dispose();
			GC.SuppressFinalize(this);
		}
	}
	/// <summary>
	///  This class writes a .cstb stub file based on an XML document
	/// </summary>
	class WriteStubFile : IDisposable
	{
		/// <summary>
		/// Category label attached to every verbose trace line.
		/// </summary>
		string TraceCategory = "WriteStubFile";
		private FileStream outFile;
		/// <summary>
		/// True when the next piece starts a record, so AddPiece writes no 255 delimiter before it;
		/// EndLine sets it back to true.
		/// </summary>
		bool bStartLine = true;
		
		/// <summary>
		/// Entry point from XML LayoutXmlDoc to write a CSTB file.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void WriteFile(XmlDocument xStb, string FileName)
		{
			XmlNode stb = xStb.DocumentElement;
			XmlAttributeCollection stbA = stb.Attributes;
			string product = GetAttr(stbA, "Product", "");
			// Compared in upper case under appCulture, so "Canadian Payroll" becomes
			// "CANADIANPAYROLL"; any other product is written unchanged.
			product = product.ToUpper(MainForm.appCulture) == "CANADIAN PAYROLL" ? "CANADIANPAYROLL" : product;
			string height = GetAttr(stbA, "Height", "0");
			string width = GetAttr(stbA, "Width", "0");
			XmlNode child;

			// Write the stub file

			try
			{
				// FileMode.Create replaces an existing file. If opening fails, nothing is written
				// and the method returns.
				outFile = new FileStream(FileName, FileMode.Create);

			}
			catch (Exception e)
			{
				MessageBox.Show("Unable to write file: " + e.Message);
				return;
			}
			// Three header records come first: "Configurables5"; width, height, "User Defined",
			// "User"; and the product.
			AddPiece("Configurables5");
			EndLine();
			AddPiece(width); // chk width 
			AddPiece(height); // chk height
			AddPiece("User Defined"); // chk desc
			AddPiece("User"); // account type
			EndLine();
			AddPiece(product); // chk type
			EndLine();
			// Each direct child of the root element is written as a region, in document order.
			// Exceptions here are not caught, and Dispose then closes the stream.
			child = stb.FirstChild;
			while (child != null)
			{
				BuildRegion(child);
				child = child.NextSibling;
			}
			outFile.Flush();
			outFile.Close();
		}

		/// <summary>
		/// Writes one region record (type code, name, type text, four coordinates, zero thickness,
		/// zero fill), followed by one record per child field.
		/// </summary>
		void BuildRegion(XmlNode xmlRegion)
		{
			XmlAttributeCollection regionA = xmlRegion.Attributes;
			string sType = GetAttr(regionA, "Type", "");
			// An unrecognized type gives an empty code piece.
			string sNum = ParseType(sType);
			AddPiece(sNum);	// type
			string sName = GetAttr(regionA, "Name", "");
			AddPiece(sName);	// Name
			AddPiece(sType);   // desc
			BuildXYXY(regionA, sType);
			AddPiece("0");	// line thickness
			AddPiece("0");	// fill
			EndLine();

			for (XmlNode child = xmlRegion.FirstChild; child != null; child = child.NextSibling)
			{
				BuildField(child);
			}
		}

		void BuildField(XmlNode xmlField)
		{
			XmlAttributeCollection fieldA = xmlField.Attributes;
			string sType = GetAttr(fieldA, "Type", "");
			// Overflow fields produce no record at all.
			if (sType == "Overflow") return;
			string sField = ParseType(sType);
			AddPiece(sField);
			// For Picture, the file path takes the slot that otherwise holds the name.
			if (sType == "Picture")
			{
				AddPiece(GetAttr(fieldA, "FilePath", ""));
			}
			else
			{
				AddPiece(GetAttr(fieldA, "Name", ""));  //Field Name and Description will be the same
			}
			AddPiece(sType);	// desc
			BuildXYXY(fieldA, sType);
			AddPiece(GetAttr(fieldA, "Lock", "0"));	// Lock
			AddPiece(GetAttr(fieldA, "Outline", "0"));	// Outline
			// Type-specific trailing pieces follow the common ones; a type not listed gets only
			// the common pieces before EndLine.
			switch (sType)
			{
				case "Label":
					BuildFont(fieldA, true);
					break;
				case "Box":
					AddPiece(ParseLineStyle(fieldA));	// style
					break;
				case "Line":
					AddPiece(ParseLineStyle(fieldA));	// style
					break;
				case "Signature Line":
					AddPiece(ParseLineStyle(fieldA));	// style
					break;
				case "Picture":
					break;
				case "Picture Field":
					AddPiece(GetAttr(fieldA, "FilePath", ""));	// filepath
					break;
				case "MICR Line":
					AddPiece(GetAttr(fieldA, "XOffset", "0"));	// XOffset
					AddPiece(GetAttr(fieldA, "YOffset", "0")); // YOffset
					break;
				case "Single Text":
					BuildFont(fieldA, false);
					AddPiece(GetAttr(fieldA, "MaxWidth", "0"));	// MaxWidth
					break;
				case "Single Currency":
					BuildFont(fieldA, false);
					AddPiece(GetAttr(fieldA, "MaxWidth", "0"));	// MaxWidth
					AddPiece(GetAttr(fieldA, "NoCurrency", "0"));	// NoCurrency
					AddPiece(GetAttr(fieldA, "HideWhenEmpty", "0"));	// HideWhenEmpty
					break;
				case "Single Date":
					BuildFont(fieldA, false);
					AddPiece(ParseDateFormat(fieldA));	// DateFormat
					break;
				case "Multi Text":
					BuildFont(fieldA, false);
					AddPiece(GetAttr(fieldA, "MaxWidth", "0"));	// MaxWidth
					break;
				case "Multi Text Reverse":
					BuildFont(fieldA, false);
					AddPiece(GetAttr(fieldA, "MaxWidth", "0"));	// MaxWidth
					break;
				case "Multi Numeric":
					BuildFont(fieldA, false);
					AddPiece(GetAttr(fieldA, "MaxWidth", "0"));	// MaxWidth
					AddPiece(GetAttr(fieldA, "Total", "0"));	// total
					AddPiece(GetAttr(fieldA, "HideWhenEmpty", "0"));	// HideWhenEmpty
					break;
				case "Multi Currency":
					BuildFont(fieldA, false);
					AddPiece(GetAttr(fieldA, "MaxWidth", "0"));	// MaxWidth
					AddPiece(GetAttr(fieldA, "Total", "0"));	// total
					AddPiece(GetAttr(fieldA, "NoCurrency", "0"));	// NoCurrency
					AddPiece(GetAttr(fieldA, "HideWhenEmpty", "0"));	// HideWhenEmpty
					break;
				case "Multi Date":
					BuildFont(fieldA, false);
					AddPiece(ParseDateFormat(fieldA));	// DateFormat
					break;
			}
			EndLine();
		}

		/// <summary>
		/// Writes five pieces in order: white-on-black flag, font name, size, alignment code and
		/// style code.
		/// </summary>
		void BuildFont(XmlAttributeCollection fontA, bool bEnd)
		{
			string white = GetAttr(fontA, "WhiteOnBlack", "0");
			AddPiece(white);	// WhiteOnBlack
			string font = GetAttr(fontA, "FontName", "");
			AddPiece(font);	// Font
			string size = GetAttr(fontA, "FontSize", "");
			AddPiece(size);	// Size
			AddPiece(ParseAlign(fontA));	// Align
			if (bEnd)
			{
				AddPiece(ParseFontStyle(fontA));	// Style
			}
			else
			{
				AddPiece(ParseFontStyle(fontA));	// Style
			}
		}

		/// <summary>
		/// Shifts coordinates by -25 and -19, turns width and height into right and bottom edges,
		/// and negates the vertical values. For Left=100, Top=50, Width=200, Height=30 (not Box),
		/// it writes "75", "-31", "275", "-61".
		/// </summary>
		void BuildXYXY(XmlAttributeCollection regionA, string sType)
		{
			string left = GetAttr(regionA, "Left", "0");
			string top = GetAttr(regionA, "Top", "0");
			string width = GetAttr(regionA, "Width", "0");
			string height = GetAttr(regionA, "Height", "0");

			int iLeft = MainForm.IntParse(left);
			int iTop = MainForm.IntParse(top);
			int iWidth = MainForm.IntParse(width);
			int iHeight = MainForm.IntParse(height);
			// A Box is first shrunk by one unit in each dimension.
			if (sType == "Box")
			{
				iWidth--;
				iHeight--;
			}
			iTop -= 19;
			iLeft -= 25;
			iHeight += iTop;
			iWidth += iLeft;


			AddPiece(iLeft.ToString(MainForm.appCulture));
			AddPiece((-iTop).ToString(MainForm.appCulture));
			AddPiece(iWidth.ToString(MainForm.appCulture));
			AddPiece((-iHeight).ToString(MainForm.appCulture));
		}

		/// <summary>
		/// Each char is cast to byte, keeping its low 8 bits; anything below 33, including CR and
		/// LF, becomes a space, so a piece cannot split a record.
		/// </summary>
		void AddPiece(string piece)
		{
			if (bStartLine)
			{
				bStartLine = false;
			}
			else
			{
				byte[] delim = { 255 };
				outFile.Write(delim, 0, 1);
			}
			byte[] bytepiece = new byte[piece.Length];
			for (int i = 0; i < piece.Length; i++)
			{
				bytepiece[i] = (byte)piece[i];
				if (bytepiece[i] < 33) bytepiece[i] = 32; //replace any unprintable with a space
			}
			outFile.Write(bytepiece, 0, piece.Length);
			Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceVerbose, "Piece: " + piece, TraceCategory);
		}

		/// <summary>
		/// Ends the record with CR LF and resets bStartLine, so the next piece has no leading
		/// delimiter.
		/// </summary>
		void EndLine()
		{
			bStartLine = true;
			byte[] delim = { 13, 10 };
			outFile.Write(delim, 0, 2);
			Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceVerbose, "EndLine", TraceCategory);
		}

		/// <summary>
		/// A missing attribute returns defval; a present but empty attribute returns "".
		/// </summary>
		string GetAttr(XmlAttributeCollection xAttFld, string NamedItem, string defval)
		{
			XmlAttribute attr = (XmlAttribute)xAttFld.GetNamedItem(NamedItem);
			if (attr != null) return attr.Value;
			else return defval;
		}

		/// <summary>
		/// Linear search of MainForm.DateFormatList by Name; the first match's Value wins, and no
		/// match gives "0".
		/// </summary>
		string ParseDateFormat(XmlAttributeCollection fieldA)
		{
			string str = GetAttr(fieldA, "DateFormat", "");
			for (int itype = 0; itype < MainForm.DateFormatList.Count; itype++)
			{
				DateFormat df = (DateFormat)MainForm.DateFormatList[itype];
				if (str == df.Name)
				{
					return df.Value;
				}
			}
			return "0";
		}

		/// <summary>
		/// Unknown or missing text gives "1", the same as "First and Middle Pages".
		/// </summary>
		string ParseOverflow(XmlAttributeCollection fieldA)
		{
			string str = GetAttr(fieldA, "Overflow", "");
			if (str == "First and Middle Pages") return "1";
			if (str == "First Page") return "2";
			if (str == "Middle Page") return "3";
			if (str == "Last Page") return "4";
			if (str == "Middle and Last Pages") return "5";
			if (str == "First and Last Pages") return "6";
			if (str == "Only One Page") return "7";
			if (str == "Every Page") return "8";
			return "1";
		}

		/// <summary>
		/// Right maps to "4", not "3"; unknown or missing alignment is treated as Left.
		/// </summary>
		string ParseAlign(XmlAttributeCollection fieldA)
		{
			string str = GetAttr(fieldA, "Align", "");
			if (str == "Left") return "1";
			if (str == "Center") return "2";
			if (str == "Right") return "4";
			return "1";
		}

		/// <summary>
		/// Flags are summed by substring search under appStringComparison, so order and separators
		/// do not matter: "Bold Italic" gives 3.
		/// </summary>
		string ParseFontStyle(XmlAttributeCollection fieldA)
		{
			int iFontStyle = 0;
			string str = GetAttr(fieldA, "FontStyle", "");
			if (str.IndexOf("Bold", MainForm.appStringComparison) > -1) iFontStyle += 1;
			if (str.IndexOf("Italic", MainForm.appStringComparison) > -1) iFontStyle += 2;
			if (str.IndexOf("Underline", MainForm.appStringComparison) > -1) iFontStyle += 4;
			if (str.IndexOf("Strikeout", MainForm.appStringComparison) > -1) iFontStyle += 8;
			return iFontStyle.ToString(MainForm.appCulture);
		}

		/// <summary>
		/// Unknown or missing style is written as solid ("0").
		/// </summary>
		string ParseLineStyle(XmlAttributeCollection fieldA)
		{
			string str = GetAttr(fieldA, "LineStyle", "");
			if (str == "Solid") return "0";
			if (str == "Dash") return "1";
			if (str == "Dot") return "2";
			if (str == "Dash Dot") return "3";
			if (str == "Dash Dot Dot") return "4";
			return "0";
		}

		/// <summary>
		/// Most codes are powers of two. "Multi Text Reverse" gives 257, "Overflow" shares 8 with
		/// "Label", and an unknown type gives "".
		/// </summary>
		string ParseType(string type)
		{
			if (type == "Unassigned")
			{
				return "0";
			}
			if (type == "Stub Region") return "1";
			if (type == "Check Region") return "2";
			if (type == "Box")
			{
				return "4";
			}
			if (type == "Label") return "8";
			if (type == "Line") return "16";
			if (type == "Picture") return "32";
			if (type == "Single Date") return "64";
			if (type == "Single Text") return "128";
			if (type == "Multi Text") return "256";
			if (type == "Multi Text Reverse") return "257";
			if (type == "Multi Numeric") return "512";
			if (type == "Overflow") return "8";
			if (type == "MICR Line") return "1024";
			if (type == "Picture Field") return "2048";
			if (type == "Multi Currency") return "4096";
			if (type == "Multi Date") return "8192";
			if (type == "Signature Line") return "16384";
			if (type == "Single Currency") return "32768";
			return "";
		}

		public void Dispose()
		{
			// outFile is null only if WriteFile never opened it; otherwise it may already be
			// closed by WriteFile.
			if (outFile != null)
			{
				outFile.Close();
			}
			GC.SuppressFinalize(this);
		}
	}
}
