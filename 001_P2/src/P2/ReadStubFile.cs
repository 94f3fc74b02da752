/*
 * Loads a stub layout into an XmlDocument, either directly from XML (a .stbx file or a string) or
 * by converting the older .stb text format into the same element and attribute shape. For .stb,
 * OpenFile builds a StubFile root, ReadOldFile loads the whole file into a byte array and pulls
 * lines through ReadLine, ParseLine splits each line into Bits, and a switch on the record's type
 * code calls one Parse method per kind. Each of those pads short older records to the current
 * length, checks the part count with CheckBits, then calls ParseBase, which creates the node and
 * points xAttList at it so the following AddAttr calls land on that node. Region records become
 * the current xRegion, and every later field record nests under the latest region. OpenFile
 * reports read failures by tracing them, showing a message box and returning false.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;

namespace P2
{
    /// <summary>
    /// Parse state lives in fields that all methods share, so the parse methods only give correct
    /// results in the order ReadOldFile calls them.
    /// </summary>
    class ReadStubFile
    {
        /// <summary>
        /// The result document; each OpenFile call replaces it with a new one.
        /// </summary>
        public XmlDocument xStubFile = null;
        /// <summary>
        /// Root element built only for .stb conversion; region nodes are appended here.
        /// </summary>
        private XmlNode xRoot = null;
        /// <summary>
        /// The most recent region node. A field line that comes before any region line finds it
        /// null, and the AppendChild in ParseBase then throws; ReadOldFile's catch turns that into
        /// a failed read.
        /// </summary>
        private XmlNode xRegion = null;

        /// <summary>
        /// Line-reader state: FileArray holds the whole file, FileIndex the next unread byte, and
        /// FileLine the line ReadLine produced last.
        /// </summary>
        private string FileLine;
        private Byte[] FileArray;
        private int FileIndex;

        public string PathFileName = "";
        public string ShortFileName = "";
        public string FullFileName = "";
        /// <summary>
        /// Product, Height and Width are filled only when an .stb file is read, and Product only
        /// for the Configurables5 version.
        /// </summary>
        public string Product = "";
        public string Height = "";
        public string Width = "";

        /// <summary>
        /// Parts of the current record after ParseLine; Parse methods read it and may replace it
        /// with a padded copy.
        /// </summary>
        private string[] Bits;
        /// <summary>
        /// Attribute collection of the node ParseBase created last; ParseText and the type-specific
        /// AddAttr calls append to it.
        /// </summary>
        private XmlAttributeCollection xAttList;

        /// <summary>
        /// Once set, neither the unknown-type message nor the incomplete-record message appears
        /// again for this instance, though every bad record is still traced.
        /// </summary>
        private bool bErrorShown = false;

        /// <summary>
        /// Picks the reader by the text after the last dot, compared in lower case, so "A.STB" is
        /// read as the old format; a name with no dot uses the whole name as its extension and is
        /// rejected. Returns false when the file is missing, the extension is unknown or the read
        /// fails.
        /// </summary>
        public bool OpenFile(string FileName)
        {
            if (File.Exists(FileName))
            {
                if (MainForm.TraceLevelSwitch.TraceVerbose) MainForm.MarkTrace();
                Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceInfo, "Reading StubFile: " + FileName);
                xStubFile = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                xStubFile.XmlResolver = null;
                int iPoint = FileName.LastIndexOf(".", MainForm.appStringComparison);
                string sFileType = FileName.Substring(iPoint + 1);
                sFileType = sFileType.ToLower(MainForm.appCulture);
                bool bRetVal;
                if (sFileType == "stb") //OLD FORMAT
                {
                    // The root must exist before ReadOldFile runs, because that method adds its
                    // attributes and regions to xRoot; the source name is stored on it first.
                    xRoot = xStubFile.CreateNode(XmlNodeType.Element, "StubFile", "");
                    xStubFile.AppendChild(xRoot);
                    XmlAttributeCollection mAttList = xRoot.Attributes;
                    AddAttr(mAttList, "Name", FileName);
                    bRetVal = ReadOldFile(FileName);
                }
                else if (sFileType == "stbx") //NEW FORMAT (XMLSTUB)
                {
                    bRetVal = ReadXML(FileName);
                }
                else
                {
                    bRetVal = false;
                    Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, "This is not a stub file: " + FileName);
                    MessageBox.Show("This is not a stub file: " + FileName);
                }
                // The names are set whether or not the read succeeded.
                // A name with no folder part has an empty path.
                iPoint = FileName.LastIndexOfAny(new[] { '\\', '/' });
                // Example: "C:\a\b.stb" gives iPoint 4, so ShortFileName is "b.stb" and
                // PathFileName is "C:\a".
                ShortFileName = FileName.Substring(iPoint + 1);
                PathFileName = FileName.Substring(0, Math.Max(iPoint, 0));
                FullFileName = FileName;

                if (MainForm.TraceLevelSwitch.TraceVerbose) MainForm.MarkTrace();
                return bRetVal;
            }
            else
            {
                Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, "File does not exist: " + FileName);
                MessageBox.Show("File does not exist: " + FileName);
                return false;
            }
        }

        /// <summary>
        /// Parses XML passed as text rather than a path; fileName only supplies the names,
        /// FullFileName gets the short name rather than a path, and PathFileName keeps its earlier
        /// value. Returns false when the text is not well-formed XML.
        /// </summary>
        public bool OpenFile(string xmlStubFile, string fileName)
        {
            bool bRetVal = false;
            Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceInfo, "Opening StubFile: " + xmlStubFile);
            xStubFile = new XmlDocument();
            xStubFile.XmlResolver = null;
            try
            {
                xStubFile.LoadXml(xmlStubFile);
                bRetVal = true;
            }
            catch (XmlException ex)
            {
                Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, "This is not a stub file: " + xmlStubFile + "." + Environment.NewLine + "Exception: " + ex.Message);
                MessageBox.Show("The selected file is not a valid stub file: " + xmlStubFile);
            }
            ShortFileName = Path.GetFileName(fileName);
            FullFileName = ShortFileName;
            return bRetVal;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool ReadXML(string FileName)
        {
            try
            {
                Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceInfo, "Reading XML");
                xStubFile.Load(FileName);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, "The file is not XML:");
                Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, ex.Message);
                MessageBox.Show("This file is not a valid XML stub file: " + FileName);
            }
            return false;
        }

        /// <summary>
        /// Reads back the images that SaveStbzFile.ExportImagesToXMLComment wrote as a top-level
        /// comment; the dictionary is empty when the document has none.
        /// </summary>
        public static void ReadXML(XmlDocument doc, out System.Collections.Generic.Dictionary<string, System.Drawing.Image> images)
        {
            // Only top-level comments are searched, not comments nested inside elements, and a
            // later line with the same name replaces the earlier image. Convert.FromBase64String
            // throws on malformed data, and nothing here catches it.
            images = new System.Collections.Generic.Dictionary<string, System.Drawing.Image>();
            foreach (XmlNode n in doc.ChildNodes)
            {
                if (n.NodeType != XmlNodeType.Comment || !n.Value.StartsWith("Images", StringComparison.Ordinal)) continue;
                foreach (string line in n.Value.Split('\n'))
                {
                    // The name may hold '|' but base64 never does, so the last '|' splits them.
                    int i = line.LastIndexOf('|');
                    if (i < 0) continue;
                    // The stream stays open for the life of the image, as Image.FromStream needs.
                    images[line.Substring(0, i)] = System.Drawing.Image.FromStream(new MemoryStream(Convert.FromBase64String(line.Substring(i + 1).Trim())));
                }
            }
        }

        /// <summary>
        /// Walks FileArray from FileIndex: LF ends the line and is consumed, CR is dropped wherever
        /// it appears, and every other byte becomes the char with the same code from 0 to 255, so
        /// byte 255 becomes 'ÿ', the separator ParseLine splits on. Returns false only when no
        /// bytes remain, so a last line without LF is still returned and a trailing LF adds no
        /// empty line. Example: bytes a, b, CR, LF, c, d give "ab", then "cd", then false.
        /// </summary>
        private bool ReadLine(FileStream file)
        {
             if (FileIndex >= FileArray.Length)
             {
                 return false;
             }

            FileLine = ""; //we accumulate not append

            while (FileIndex < FileArray.Length)
            {
                if (FileArray[FileIndex] == 10)
                {
                    FileIndex++;
                    break;
                }
                else if (FileArray[FileIndex] == 13)
                {
                    FileIndex++;
                }
                else
                {
                    FileLine += ((char)(FileArray[FileIndex])).ToString();
                    FileIndex++;
                }
            }
            return true;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool ReadOldFile(string FileName)
        {
            try
            {
                XmlAttributeCollection mAttList = xRoot.Attributes;

                using (FileStream file = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    int fileLength = (int)file.Length;
                    // An empty file is rejected before any buffer is allocated.
                    if (fileLength < 1)
                    {
                        Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, "File is empty");
                        MessageBox.Show("This file is empty: " + FileName);
                        return false;
                    }
                    FileArray = new Byte[fileLength];
                    int iByteCount = file.Read(FileArray, 0, fileLength);

                    FileIndex = 0;
                    ReadLine(file);
                    if (MainForm.TraceLevelSwitch.TraceVerbose) Trace.WriteLine(FileLine);

                    string sVersion = FileLine;
                    // The version is stored before it is checked, so it is on the root even when
                    // the file is rejected.
                    AddAttr(mAttList, "Version", sVersion);
                    // Only the first 13 characters must be "Configurables"; the product line is
                    // read only when the whole line is exactly "Configurables5".
                    if ((sVersion.Length < 13) || (sVersion.Substring(0, 13) != "Configurables"))
                    {
                        Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, "File is not a valid stub file. Configurables not found.");
                        MessageBox.Show("This file is not a valid stub file: " + FileName);
                        return false;
                    }

                    if (!ReadLine(file))
                    {
                        Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, "File is incomplete");
                        MessageBox.Show("This file is incomplete: " + FileName);
                        return false;
                    }
                    if (MainForm.TraceLevelSwitch.TraceVerbose) Trace.WriteLine(FileLine);

                    ParseLine(FileLine);
                    AddAttr(mAttList, "Width", Bits[0]);
                    Width = Bits[0];
                    AddAttr(mAttList, "Height", Bits[1]);
                    Height = Bits[1];

                    // A size line with only width and height gets "0" for both category and
                    // description.
                    if (Bits.Length == 2)
                    {
                        Bits = AddtoStringArrayCfg2(Bits, 2, 4);
                    }
                    AddAttr(mAttList, "Category", Bits[2]);
                    AddAttr(mAttList, "Description", Bits[3]);

                    if (sVersion == "Configurables5")
                    {
                        if (!ReadLine(file))
                        {
                            Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, "File is incomplete");
                            MessageBox.Show("This file is incomplete: " + FileName);
                            return false;
                        }
                        if (MainForm.TraceLevelSwitch.TraceVerbose) Trace.WriteLine(FileLine);
                        AddAttr(mAttList, "Product", FileLine);
                        Product = FileLine;
                    }
                    else
                    {
                        AddAttr(mAttList, "Product", "");
                    }

                    // Every line after the header is one record, so a blank line splits into a
                    // single empty part, reaches the default case and is skipped while reading
                    // continues.
                    while (ReadLine(file))
                    {
                        if (MainForm.TraceLevelSwitch.TraceVerbose) Trace.WriteLine(FileLine);
                        ParseLine(FileLine);
                        // The code is trimmed before matching, so " 8" still selects static text.
                        switch (Bits[0].Trim())
                        {
                            case "0": //UNASSIGNED, not used right now
                                ParseUnassignedRegion();
                                break;
                            case "1": //STUB REGION
                                ParseReportFaceRegion();
                                break;
                            case "2": //CHECK REGION
                                ParseCheckFaceRegion();
                                break;
                            case "4": //STATIC SQUARE
                                ParseStaticSquare();
                                break;
                            case "8": //STATIC DATA
                                ParseStaticText();
                                break;
                            case "16": //STATIC LINE
                                ParseStaticLine();
                                break;
                            case "32": //STATIC PICTURE
                                ParsePicture();
                                break;
                            case "64": //VARIABLE DATE
                                ParseVarDate();
                                break;
                            case "128": //LINE ITEM TEXT
                                ParseSingleLine();
                                break;
                            case "256": //SINGLE TEXT VARIABLE
                                ParseMultiText();
                                break;
                            case "257": //SINGLE TEXT VARIABLE REVERSE
                                ParseMultiTextReverse();
                                break;
                            case "512": //SINGLE NUMERIC VARIABLE
                                ParseMultiNumeric();
                                break;
                            case "999": //OVERFLOW LINE
                                ParseOverflow();
                                break;
                            case "1024": //MICR LINE
                                ParseMICR();
                                break;
                            case "2048": //DYNAMIC BITMAP
                                ParseDynBmp();
                                break;
                            case "4096": //MULTI CURRENCY VARIABLE
                                ParseMultiCurrency();
                                break;
                            case "8192": //MULTI DATE VARIABLE
                                ParseMultiDate();
                                break;
                            case "16384": //SIGNATURE LINE
                                ParseSignatureLine();
                                break;
                            case "32768": //SINGLE CURRENCY VARIABLE
                                ParseSingleCurrency();
                                break;
                            default:
                                Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, "Unknown field type: " + FileLine);
                                if (!bErrorShown)
                                {
                                    MessageBox.Show("This file contains some invalid records: " + FileName);
                                    bErrorShown = true;
                                }
                                break;
                        }
                    }

                    // True even when some records were skipped, since a bad record only produces a
                    // trace line and, at most once, a message.
                    return true;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, "The file could not be read:");
                Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, ex.Message);
                MessageBox.Show("Error while reading file: " + FileName + "\n" + ex.Message);
            }
            return false;
        }

        private bool ParseLine(string Line)
        {
            // 'ÿ' is what byte 255 becomes through ReadLine's cast; a line without it yields a
            // single part. The method always returns true.
            Bits = Line.Split(new Char[] { 'ÿ' });
            return true;
        }

        /// <summary>
        /// Attributes are created by xStubFile, so the collection passed in must belong to a node
        /// of that same document.
        /// </summary>
        private void AddAttr(XmlAttributeCollection mAttList, string name, string value)
        {
            XmlAttribute xAtt = xStubFile.CreateAttribute(name);
            xAtt.Value = value;
            mAttList.Append(xAtt);
        }

        /// <summary>
        /// Record layout: Bits[1] name, Bits[3] to Bits[6] the left, top, right and bottom
        /// coordinates, Bits[7] lock and Bits[8] outline. Vertical values are negated, so height is
        /// Bits[4] minus Bits[6]. Example: 10, 100, 60, 40 give T -100, B -40, height 60, width 50,
        /// then Top -81 and Left 35; a Box gets height 61 and width 51.
        /// </summary>
        private XmlNode ParseBase(XmlNode Parent, string NodeType, string Type)
        {
            XmlNode xNode = xStubFile.CreateNode(XmlNodeType.Element, NodeType, "");
            Parent.AppendChild(xNode);
            // Every AddAttr that follows for this record, including those in ParseText and the
            // callers, writes to this node through the shared field.
            xAttList = xNode.Attributes;
            AddAttr(xAttList, "Type", Type);
            AddAttr(xAttList, "Name", Bits[1]);
            int L = MainForm.IntParse(Bits[3]);
            int T = -MainForm.IntParse(Bits[4]);
            int R = MainForm.IntParse(Bits[5]);
            int B = -MainForm.IntParse(Bits[6]);
            // Reversed corners give a negative size, which is clamped to 0 here and for the width.
            B = B - T;
            if (B < 0)
            {
                B = 0;
            }
            R = R - L;
            if (R < 0)
            {
                R = 0;
            }
            // The offsets are added after the sizes are worked out, so they move the field without
            // changing its size.
            T += 19; //XML top is against top of region
            L += 25; //XML left is against left of region
            // Boxes get one more unit in each size than other types with the same corners.
            if (Type == "Box")
            {
                B = B + 1;
                R = R + 1;
            }
            AddAttr(xAttList, "Top", T.ToString(MainForm.appCulture));
            AddAttr(xAttList, "Left", L.ToString(MainForm.appCulture));
            AddAttr(xAttList, "Height", B.ToString(MainForm.appCulture));
            AddAttr(xAttList, "Width", R.ToString(MainForm.appCulture));
            AddAttr(xAttList, "Lock", Bits[7]);
            AddAttr(xAttList, "Outline", Bits[8]);
            return xNode;
        }

        /// <summary>
        /// Reads the text part of a record: Bits[9] white-on-black, Bits[10] font name, Bits[11]
        /// size, Bits[12] alignment and Bits[13] style. ParseBase must run first so that xAttList
        /// points at the right node.
        /// </summary>
        private void ParseText()
        {
            AddAttr(xAttList, "WhiteOnBlack", Bits[9]);
            // Bits[0] cannot be blank here, because the dispatch already matched it to a code, so
            // Tahoma is used whenever Bits[10] is empty, blank or all digits.
            if (Bits[0].Trim().Length == 0 || IsNumeric(Bits[10]))
            {
                AddAttr(xAttList, "FontName", "Tahoma");
            }
            else
            {
                AddAttr(xAttList, "FontName", Bits[10]);
            }
            // The && binds tighter than ||: an empty size gives 8, an all-digit size of zero or
            // less such as "0" gives 8, and anything else, such as "12" or "-5", is kept as given.
            // A digit string too long for an int makes Convert.ToInt32 throw, ending the whole
            // read through ReadOldFile's catch.
            if (Bits[11].Trim().Length == 0 || IsNumeric(Bits[11]) && Convert.ToInt32(Bits[11].Trim(), MainForm.appCulture) <= 0)
            {
                AddAttr(xAttList, "FontSize", "8");
            }
            else
            {
                AddAttr(xAttList, "FontSize", Bits[11]);
            }
            ParseAlign();
            ParseFontStyle();
        }

        /// <summary>
        /// True when every character after trimming passes char.IsDigit, so an empty or blank
        /// string returns true while a sign or a decimal point returns false.
        /// </summary>
        private bool IsNumeric(string value)
        {
            bool b = true;
            char[] chars = value.Trim().ToCharArray();
            foreach (char c in chars)
            {
                if (!char.IsDigit(c)) return false;
            }
            return b;
        }

        /// <summary>
        /// Used by the text-variable types, whose record carries the maximum width in Bits[14]
        /// after the text parts.
        /// </summary>
        private void ParseMaxWidth()
        {
            ParseText();
            AddAttr(xAttList, "MaxWidth", Bits[14]);
        }

        /// <summary>
        /// Compares Bits[14] exactly against each entry's Value and, with no break, keeps the Name
        /// of the last match; when nothing matches, "MM/DD/YYYY" is used.
        /// </summary>
        private void ParseDateFormat()
        {
            string DateFormat = "MM/DD/YYYY";
            for (int where = 0; where < MainForm.DateFormatList.Count; where++)
            {

                P2.DateFormat D = (P2.DateFormat)MainForm.DateFormatList[where];
                if (Bits[14] == D.Value)
                {
                    DateFormat = D.Name;
                }
            }
            AddAttr(xAttList, "DateFormat", DateFormat);
        }
        /// <summary>
        /// Bits[12] is compared without trimming, so " 2" and any unlisted code fall back to Left.
        /// </summary>
        private void ParseAlign()
        {
            string sAlign;
            switch (Bits[12])
            {
                case "1":
                    sAlign = "Left";
                    break;
                case "2":
                    sAlign = "Center";
                    break;
                case "4":
                    sAlign = "Right";
                    break;
                default:
                    sAlign = "Left";
                    break;
            }
            AddAttr(xAttList, "Align", sAlign);
        }

        /// <summary>
        /// Only one name is kept, because each later bit test overwrites the one before: the
        /// highest set bit among 1, 2, 4 and 8 decides, so 3 gives "Italic " and 12 gives
        /// "Strikeout ". A value of 0 gives "Regular ", 16 gives an empty string, and every name
        /// ends in a space.
        /// </summary>
        private void ParseFontStyle()
        {
            int style = MainForm.IntParse(Bits[13]);
            string fontStyle = "";
            if (style == 0)
            {
                fontStyle = "Regular ";
            }
            if ((style & 1) == 1)
            {
                fontStyle = "Bold ";
            }
            if ((style & 2) == 2)
            {
                fontStyle = "Italic ";
            }
            if ((style & 4) == 4)
            {
                fontStyle = "Underline ";
            }
            if ((style & 8) == 8)
            {
                fontStyle = "Strikeout ";
            }
            AddAttr(xAttList, "FontStyle", fontStyle);
        }

        /// <summary>
        /// iSize is the highest index wanted, so the check passes only when Bits.Length is iSize
        /// plus one; longer records fail just as shorter ones do. A failing record is traced and
        /// skipped by its caller, and the message box appears at most once.
        /// </summary>
        public bool CheckBits(int iSize)
        {
            if (Bits.GetUpperBound(0) == iSize)
            {
                return true;
            }
            else
            {
                Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, "Record is not complete: " + FileLine);
                if (!bErrorShown)
                {
                    MessageBox.Show("This file contains some invalid records. Some fields were skipped");
                    bErrorShown = true;
                }
                return false;
            }
        }
       
        /// <summary>
        /// Each of the three region kinds needs exactly nine parts and, on success, becomes the
        /// region that later field lines attach to.
        /// </summary>
        public void ParseUnassignedRegion()
        {
            if (CheckBits(8))
            {
                xRegion = ParseBase(xRoot, "Region", "Unassigned");
            }
        }

        public void ParseCheckFaceRegion()
        {
            if (CheckBits(8))
            {
                xRegion = ParseBase(xRoot, "Region", "Check Region");
            }
        }

        public void ParseReportFaceRegion()
        {
            if (CheckBits(8))
            {
                xRegion = ParseBase(xRoot, "Region", "Stub Region");
            }
        }

        /// <summary>
        /// A 13-part record whose Bits[9] is not all digits is the layout without the
        /// white-on-black flag, where index 9 holds the font name; the copy inserts "0" at index 9
        /// so the font name moves to index 10, where ParseText reads it. Fourteen parts are then
        /// required.
        /// </summary>
        public void ParseStaticText()
        {
            if (Bits.Length == 13 && !IsNumeric(Bits[9]))
            {
                Bits = AddtoStringArrayCfg1(Bits, 13, 14);
            }
            if (CheckBits(13))
            {
                ParseBase(xRegion, "Field", "Label");
                ParseText();
            }            
        }


        /// <summary>
        /// Boxes need ten parts, and Bits[9] becomes the line style.
        /// </summary>
        public void ParseStaticSquare()
        {
            if (CheckBits(9))
            {
                ParseBase(xRegion, "Field", "Box");
                AddAttr(xAttList, "LineStyle", Bits[9]);
            }
        }

        /// <summary>
        /// Lines use the same ten-part layout as boxes.
        /// </summary>
        public void ParseStaticLine()
        {
            if (CheckBits(9))
            {
                ParseBase(xRegion, "Field", "Line");
                AddAttr(xAttList, "LineStyle", Bits[9]);
            }
        }

        /// <summary>
        /// Needs exactly 15 parts, with no padding for older layouts; Bits[14] selects the page
        /// rule, and any unlisted code gets the same rule as "1".
        /// </summary>
        public void ParseOverflow()
        {
            if (CheckBits(14))
            {
                ParseBase(xRegion, "Field", "Overflow");
                ParseText();
                string overflow;
                switch (Bits[14])
                {
                    case "1":
                        overflow = "First and Middle Pages";
                        break;
                    case "2":
                        overflow = "First Page";
                        break;
                    case "3":
                        overflow = "Middle Page";
                        break;
                    case "4":
                        overflow = "Last Page";
                        break;
                    case "5":
                        overflow = "Middle and Last Pages";
                        break;
                    case "6":
                        overflow = "First and Last Pages";
                        break;
                    case "7":
                        overflow = "Only One Page";
                        break;
                    case "8":
                        overflow = "Every Page";
                        break;
                    default:
                        overflow = "First and Middle Pages";
                        break;
                }
                AddAttr(xAttList, "Overflow", overflow);
            }
        }

        public void ParseSignatureLine()
        {
            if (CheckBits(9))
            {
                ParseBase(xRegion, "Field", "Signature Line");
                AddAttr(xAttList, "LineStyle", Bits[9]);
            }
        }
        /// <summary>
        /// Needs nine parts; the file path is the same Bits[1] that ParseBase already stored as the
        /// name.
        /// </summary>
        public void ParsePicture()
        {
            if (CheckBits(8))
            {
                ParseBase(xRegion, "Field", "Picture");
                AddAttr(xAttList, "FilePath", Bits[1]);
            }
        }

        /// <summary>
        /// Needs ten parts, with the image path taken from Bits[9].
        /// </summary>
        public void ParseDynBmp()
        {
            if (CheckBits(9))
            {
                ParseBase(xRegion, "Field", "Picture Field");
                AddAttr(xAttList, "FilePath", Bits[9]);
            }
        }
        /// <summary>
        /// A nine-part record has no offsets, so both XOffset and YOffset become "0" and the record
        /// reaches the 11 parts the check wants.
        /// </summary>
        public void ParseMICR()
        {
            if (Bits.Length == 9)
            {
                Bits = AddtoStringArrayCfg2(Bits, 9, 11);
            }
            if (CheckBits(10))
            {
                ParseBase(xRegion, "Field", "MICR Line");
                AddAttr(xAttList, "XOffset", Bits[9]);
                AddAttr(xAttList, "YOffset", Bits[10]);
            }
        }

        /// <summary>
        /// Same older-layout rule as static text one part later: 14 parts with a non-numeric
        /// Bits[9] gain a "0" flag at index 9, and 15 parts are required.
        /// </summary>
        public void ParseSingleLine()
        {
            if (Bits.Length == 14 && !IsNumeric(Bits[9]))
            {
                Bits = AddtoStringArrayCfg1(Bits, 14, 15);
            }
            if (CheckBits(14))
            {
                ParseBase(xRegion, "Field", "Single Text");
                ParseMaxWidth();
            }
        }

        /// <summary>
        /// A 14-part record with a non-numeric Bits[9] gets "0" inserted at index 9 and "0" at 15
        /// and 16, giving 17 parts; a 16-part record gets only HideWhenEmpty set to "0". A 14-part
        /// record with an all-digit Bits[9] is not padded and fails the check.
        /// </summary>
        public void ParseSingleCurrency()
        {
            if (Bits.Length == 14 && !IsNumeric(Bits[9]))
            {
                Bits = AddtoStringArrayCfg1(Bits, 14, 17);
            }
            else if (Bits.Length == 16)
            {
                Bits = AddtoStringArrayCfg2(Bits, 16, 17);
            }
            if (CheckBits(16))
            {
                ParseBase(xRegion, "Field", "Single Currency");
                ParseMaxWidth();
                AddAttr(xAttList, "NoCurrency", Bits[15]);
                AddAttr(xAttList, "HideWhenEmpty", Bits[16]);
            }
        }
        /// <summary>
        /// Here Bits[14] is read as the date code by ParseDateFormat instead of as a maximum width.
        /// </summary>
        public void ParseVarDate()
        {
            if (Bits.Length == 14 && !IsNumeric(Bits[9]))
            {
                Bits = AddtoStringArrayCfg1(Bits, 14, 15);
            }
            if (CheckBits(14))
            {
                ParseBase(xRegion, "Field", "Single Date");
                ParseText();
                ParseDateFormat();
            }
        }

        /// <summary>
        /// Same padding and 15-part check as the single-line text type; only the Type value
        /// differs.
        /// </summary>
        public void ParseMultiText()
        {
            if (Bits.Length == 14 && !IsNumeric(Bits[9]))
            {
                Bits = AddtoStringArrayCfg1(Bits, 14, 15);
            }
            if (CheckBits(14))
            {
                ParseBase(xRegion, "Field", "Multi Text");
                ParseMaxWidth();
            }
        }

        public void ParseMultiTextReverse()
        {
            if (Bits.Length == 14 && !IsNumeric(Bits[9]))
            {
                Bits = AddtoStringArrayCfg1(Bits, 14, 15);
            }
            if (CheckBits(14))
            {
                ParseBase(xRegion, "Field", "Multi Text Reverse");
                ParseMaxWidth();
            }
        }
        /// <summary>
        /// A 16-part record gets HideWhenEmpty set to "0"; unlike the currency types, no
        /// white-on-black flag is inserted.
        /// </summary>
        public void ParseMultiNumeric()
        {
            if (Bits.Length == 16)
            {
                Bits = AddtoStringArrayCfg2(Bits, 16, 17);
            }
            if (CheckBits(16))
            {
                ParseBase(xRegion, "Field", "Multi Numeric");
                ParseMaxWidth();
                AddAttr(xAttList, "Total", Bits[15]);
                AddAttr(xAttList, "HideWhenEmpty", Bits[16]);
            }
        }

        /// <summary>
        /// A 15-part record with a non-numeric Bits[9] gets "0" at index 9 and at 16 and 17, giving
        /// 18 parts; a 17-part record gets only HideWhenEmpty set to "0".
        /// </summary>
        public void ParseMultiCurrency()
        {
            if (Bits.Length == 15 && !IsNumeric(Bits[9]))
            {
                Bits = AddtoStringArrayCfg1(Bits, 15, 18);
            }
            else if (Bits.Length == 17)
            {
                Bits = AddtoStringArrayCfg2(Bits, 17, 18);
            }
            if (CheckBits(17))
            {
                ParseBase(xRegion, "Field", "Multi Currency");
                ParseMaxWidth();
                AddAttr(xAttList, "Total", Bits[15]);
                AddAttr(xAttList, "NoCurrency", Bits[16]);
                AddAttr(xAttList, "HideWhenEmpty", Bits[17]);
            }
        }

        /// <summary>
        /// No older layout is padded here; the record must have exactly 15 parts.
        /// </summary>
        public void ParseMultiDate()
        {
            if (CheckBits(14))
            {
                ParseBase(xRegion, "Field", "Multi Date");
                ParseText();
                ParseDateFormat();
            }
        }

        /// <summary>
        /// Copies parts 0 to 8, puts "0" at index 9 and shifts the remaining parts up by one, then
        /// fills the tail starting at currentArraySize + 1, because index currentArraySize already
        /// holds the last shifted part. Example 14 to 17: source parts 9 to 13 land at 10 to 14,
        /// and 15 and 16 get "0". The source must have at least currentArraySize parts, with
        /// currentArraySize at least 9.
        /// </summary>
        private static string[] AddtoStringArrayCfg1(string[] copyArray, int currentArraySize, int newArraySize)
        {
            string[] returnArray = new string[newArraySize];
            Array.Copy(copyArray, returnArray, 9);
            returnArray[9] = "0";
            Array.Copy(copyArray, 9, returnArray, 10, currentArraySize - 9);
            for (int i = currentArraySize + 1; i <= (newArraySize - 1); i++)
            {
                returnArray[i] = "0";
            }
            return returnArray;
        }

        /// <summary>
        /// Copies the first currentArraySize parts unchanged and sets every later slot to "0"; for
        /// example, 2 to 4 fills category and description with "0".
        /// </summary>
        private static string[] AddtoStringArrayCfg2(string[] copyArray, int currentArraySize, int newArraySize)
        {
            string[] returnArray = new string[newArraySize];
            Array.Copy(copyArray, returnArray, currentArraySize);
            for (int i = currentArraySize; i <= (newArraySize - 1); i++)
            {
                returnArray[i] = "0";
            }
            return returnArray;
        }

    }
}
