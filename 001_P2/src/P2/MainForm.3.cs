/*
 * Part of the main form that deletes selected regions and fields, serializes the current page's
 * regions, fields and images into a stub XML document, uploads it, and routes mouse input from
 * nested layout controls to the layout handlers. GenerateStbz walks the top-level nodes of the
 * contents tree and calls SaveNode for each region and its fields. SaveNode and Attr2 share form
 * state with it: NeedStbx and StbxFields count and collect fields with special text handling, and
 * currentSaveImages records the pictures actually written so that images nobody references can be
 * pruned from the page afterwards. GenerateStbz resets this state, so it must run before SaveToXML
 * reads xSave. The mouse handlers for child and grandchild controls add each control's offset to
 * the point and forward it to the outer layout control, so LayoutMouseDown and its siblings always
 * get coordinates relative to that control.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Runtime.InteropServices;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Zalvario;
using ZalvarioPE;

namespace P2
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
		#region DELETE FIELDS
		/// <summary>
		/// Works in two passes over the selection, which ends where the Selection indexer yields
		/// null. The first pass keeps the unselected fields of each selected region by moving them
		/// to tUnassigned, and drops the region's record from RegionList. The optional undo record
		/// is taken after that move but before anything is destroyed. The second pass detaches each
		/// selected node's control from its layout. NoRefresh stays set while the tree is
		/// rewritten.
		/// </summary>
		private void DeleteFields(bool bCreateUndo)
		{
			if (CurrentPage != null)
			{
				NoRefresh = true;
				CurrentPage.cContents.BeginUpdate();
				TreeListNode node = CurrentPage.cContents.Selection[0];
				int i = 0;
				while (node != null)
				{   // move fields from region to unassigned
					TreeListNode par = node.ParentNode;
					if (par == null)
					{   // region
						TagRec tagRegion = node.Tag as TagRec;
						if (tagRegion != null)
						{   // remove region from cRegions
							TreeListNode child = node.FirstNode;
							while (child != null)
							{
								// Read the next sibling before MoveNode, because moving the child
								// takes it out of this region's sibling chain.
								TreeListNode nextChild = child.NextNode;
								if (!child.Selected)
								{   // preserve fields
									CurrentPage.cContents.MoveNode(child, CurrentPage.tUnassigned);
								}
								child = nextChild;
							}
							// RegionList is matched by reference, and only the first match is
							// removed.
							for (int j = 0; j < CurrentPage.RegionList.Count; j++)
							{
								TagRec x = (TagRec)CurrentPage.RegionList[j];
								if (tagRegion == x)
								{
									CurrentPage.RegionList.RemoveAt(j);
									break;
								}
							}
						}
					}
					i = i + 1;
					node = CurrentPage.cContents.Selection[i];
				}
				if (bCreateUndo) AddUndoDelete();
				node = CurrentPage.cContents.Selection[0];
				i = 0;
				while (node != null)
				{
					TagRec tag = node.Tag as TagRec;
					if (tag != null)
					{   // remove ctl from its layout
						// Takes the field or region control off its parent container so the
						// deleted item is no longer shown on the page.
						tag.Ctl.Parent.Controls.Remove(tag.Ctl);
					}
					i = i + 1;
					node = CurrentPage.cContents.Selection[i];
				}
				// Deselecting the unassigned folder keeps DeleteSelectedNodes from removing it
				// together with the fields that were just moved into it.
				CurrentPage.tUnassigned.Selected = false;
				CurrentPage.arraySelected.Clear();
				CurrentPage.cContents.DeleteSelectedNodes();
				CurrentPage.cContents.Selection.Clear();
				cProperties.Nodes.Clear();
				CurrentPage.cContents.FocusedNode = null;
				NoRefresh = false;
				CurrentPage.cContents.EndUpdate();
				CurrentPage.cContents.Refresh();
			}
		}
		#endregion
		#region CREATE STBZ
		/// <summary>
		/// Creates the attribute through the given document so that it belongs to the same document
		/// as the element that owns xAttList.
		/// </summary>
		private void AddAttr(XmlDocument xFile, XmlAttributeCollection xAttList, string name, string value)
		{
			XmlAttribute attr = xFile.CreateAttribute(name);
			attr.Value = value;
			xAttList.Append(attr);
		}

		/// <summary>
		/// Writes the text-formatting attributes shared by every text-like field. Flag attributes
		/// are written only when the flag is true. Any rotation-type flag (UpsideDown, Backwards or
		/// Vertical) raises NeedStbx. StbxFields collects the text of only the first nine such
		/// fields: at the tenth, NeedStbx becomes 10 and nothing is added. The font name, style and
		/// colour come from Ctl3, while the size comes from the tag.
		/// </summary>
		private void Attr2(XmlDocument xFile, XmlAttributeCollection xAttList, TagRec tag)
		{
			if (tag.WhiteOnBlack) AddAttr(xFile, xAttList, "WhiteOnBlack", "1");
			if (tag.UpsideDown) AddAttr(xFile, xAttList, "UpsideDown", "1");
			if (tag.Backwards) AddAttr(xFile, xAttList, "Backwards", "1");
			if (tag.Vertical) AddAttr(xFile, xAttList, "Vertical", "1");
			if (tag.UpsideDown || tag.Backwards || tag.Vertical)
			{
				NeedStbx++;
				if (NeedStbx < 10) StbxFields = StbxFields + "\n\n" + tag.Text;
			}
			AddAttr(xFile, xAttList, "FontName", tag.Ctl3.Font.Name);
			AddAttr(xFile, xAttList, "FontSize", tag.FontSize.ToString(appCulture));
			AddAttr(xFile, xAttList, "Align", tag.Align.ToString());
			AddAttr(xFile, xAttList, "FontStyle", tag.Ctl3.Font.Style.ToString());
			AddAttr(xFile, xAttList, "FontColor", tag.Ctl3.ForeColor.Name);
            if (!string.IsNullOrEmpty(tag.MaxWidth))
            {
                AddAttr(xFile, xAttList, "MaxWidth", tag.MaxWidth);
            }
		}

		/// <summary>
		/// Builds one Stubfile string holding the Field XML of each selected node, with nodes that
		/// have no TagRec skipped. It returns an empty string when nothing is selected.
		/// </summary>
		private string CreateXmlSelected()
		{
			string stub = "";
			if (CurrentPage.cContents.Selection.Count > 0)
			{
				stub = "<Stubfile Product=\"" + CurrentPage.Product + "\">";
				for (int i = 0; i < CurrentPage.cContents.Selection.Count; i++)
				{
					TagRec tag = (TagRec)CurrentPage.cContents.Selection[i].Tag;
					if (tag != null)
					{
						stub += CreateXmlString(tag);
					}
				}
				stub += "</Stubfile>";
			}
			return stub;
		}

		/// <summary>
		/// Serializes a single field through SaveNode against the xStb document and returns its
		/// outer XML. On a null tag or a failed SaveNode it logs an error and returns an empty
		/// string.
		/// </summary>
		private string CreateXmlString(TagRec tag)
		{
			string s = "";
			if (tag == null)
			{
				Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, ">>>ERROR<<< CreateXmlString error, null tag");
			}
			else
			{
				XmlNode node = SaveNode(xStb, tag, "Field");
				if (node == null)
				{
					Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, ">>>ERROR<<< CreateXmlString error, null xml");
				}
				else
				{
					s = node.OuterXml;
				}
			}
			return s;
		}

        /// <summary>
        /// Builds a fresh StubFile document in xSave from the whole contents tree of the current
        /// page and returns it. It returns an empty document if any region fails to serialize. For
        /// example, a product of "Canadian Payroll" in any letter case is written as
        /// CANADIANPAYROLL, and a width of 8.5 is written as "8.50" by the N2 format under
        /// appCulture.
        /// </summary>
        private XmlDocument GenerateStbz(string filename)
		{
			Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceVerbose, "SaveToXML: " + filename);

            // These must be cleared before any SaveNode call, because the Picture and text cases
            // of SaveNode add to them during this walk.
            currentSaveImages.Clear();
			xSave = new XmlDocument();
			XmlNode rootNode = xSave.CreateNode(XmlNodeType.Element, "StubFile", "");
			xSave.AppendChild(rootNode);
			NeedStbx = 0;
			StbxFields = "";
			XmlAttributeCollection rootList = rootNode.Attributes;
			AddAttr(xSave, rootList, "Name", filename);
			string product = CurrentPage.Product;
			product = (product.ToUpper(appCulture) == "CANADIAN PAYROLL" ? "CANADIANPAYROLL" : product);
			AddAttr(xSave, rootList, "Product", product);
			AddAttr(xSave, rootList, "Height", CurrentPage.dHeight.ToString("N2", appCulture));
			AddAttr(xSave, rootList, "Width", CurrentPage.dWidth.ToString("N2", appCulture));
			XmlNode region = null;
			XmlNode child;
			TreeListNode unasg = null;
			TreeListNode unasgcol = null;
			TreeListNode node = CurrentPage.cContents.Nodes.FirstNode;
			while (node != null)
			{
				// Each top-level node is either a region carrying a TagRec or the unassigned
				// folder, whose Tag is not a TagRec.
				TagRec rec = node.Tag as TagRec;
				if (rec == null)
				{   // root was null... this is a place folder for deleted regions.
                    unasg = node;
				}
				else
				{   // this is a region, with all children.
					region = SaveNode(xSave, rec, "Region");
					if (region == null)
					{
						Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, ">>>ERROR<<< GenerateStbz error, null region xml: " + node[0]);
                        // A region that cannot be serialized aborts the whole export with an empty
                        // document, not a partial one.
                        return new XmlDocument();
					}
					else
					{
						// Remembers the first region written, so that unassigned fields have
						// somewhere to go later.
						if (unasgcol == null)
						{
							unasgcol = node;
						}
						rootNode.AppendChild(region);
						if ((string)rec.tNode[1] == "Check Region")
						{   // if this is the check region, add the MICR line if it exists
							// For a check region with MICRLine set, the MICR field is appended
							// before the region's own fields.
							if (rec.MICRLine)
							{
								child = SaveMICRLine(xSave, rec);
								region.AppendChild(child);
							}
						}
						TreeListNode child1 = node.FirstNode;
						while (child1 != null)
						{
							TagRec rec2 = child1.Tag as TagRec;
							child = SaveNode(xSave, rec2, "Field");
							if (child == null)
							{
								// A field that fails to serialize is logged and skipped, and the
								// rest of the region is still written.
								Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, ">>>ERROR<<< GenerateStbz error, null child xml: " + rec2.tNode[0]);
							}
							else
							{
								region.AppendChild(child);
							}
							child1 = child1.NextNode;
						}
					}
				}
				node = node.NextNode;
			};
			if (unasg != null)
			{
				if (unasg.Nodes.Count > 0)
				{
					// If no region was written, a zero-sized region of type Unassigned is created
					// to hold the loose fields. Otherwise the fields are placed in the first
					// Region element under the root.
					if (unasgcol == null)
					{   // just create a region.
						node = unasg;
						region = xSave.CreateNode(XmlNodeType.Element, "Region", "");
						XmlAttributeCollection a = region.Attributes;
						AddAttr(xSave, a, "Type", "Unassigned");
						AddAttr(xSave, a, "Name", "Unassigned");
						AddAttr(xSave, a, "Top", "0");
						AddAttr(xSave, a, "Left", "0");
						AddAttr(xSave, a, "Height", "0");
						AddAttr(xSave, a, "Width", "0");
						rootNode.AppendChild(region);
					}
					else
					{
						// Unassigned fields go into the first region, the first Region element
						// appended to the root.
						node = unasgcol;
						region = rootNode.SelectSingleNode("Region");
					}
					TreeListNode child1 = unasg.FirstNode;
					while (child1 != null)
					{
						TagRec rec = child1.Tag as TagRec;
						child = SaveNode(xSave, rec, "Field");
						if (child == null)
						{
							Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, ">>>ERROR<<< GenerateStbz error, null child xml: " + rec.tNode[0]);
						}
						else
						{
							region.AppendChild(child);
						}
						child1 = child1.NextNode;
					}
				}
			}

            // Get image list
            List<string> imnamelist = new List<string>();
            // currentSaveImages holds only the picture file names that SaveNode wrote in this
            // pass. When it is shorter than the page's image map, each unreferenced image is
            // removed. For example, if Images holds a, b and c but only a and c were saved, b is
            // dropped. If the counts are equal, nothing is pruned.
            if (currentSaveImages.Count < CurrentPage.Images.Count)
            { 
                foreach (KeyValuePair<string, Image> val in CurrentPage.Images)
                { 
                    if (!currentSaveImages.Exists(jj => jj == val.Key))
                        imnamelist.Add(val.Key);
                }
                foreach (string imname in imnamelist)
                { 
                    // Names are gathered first and removed afterwards, because removing entries
                    // while enumerating the dictionary would break the foreach.
                    CurrentPage.Images.Remove(imname);
                }
            }

			// The remaining images are appended as a comment produced by ExportImagesToXMLComment.
			// Assigning InnerXml reparses the whole document with that comment included.
			if (CurrentPage.Images.Count > 0)				
				xSave.InnerXml = xSave.InnerXml + SaveStbzFile.ExportImagesToXMLComment(CurrentPage.Images);

            return xSave;
		}

		/// <summary>
		/// Generates the stub, then uploads the bytes of xSave under the page's attachment ID,
		/// getting a new ID first if the page has none. It returns true only when both the file
		/// save and the archive step succeed. Every failure path shows a message and backs the work
		/// up through ShowMessageAndSaveLocal.
		/// </summary>
		private bool SaveToXML(string filename, Guid oldAttachmentID)
		{
			XmlDocument xmlDoc = GenerateStbz(filename);
			Byte[] toUpload = Zalvario.GPConnNet.ByteDataFromXMLString(xSave.OuterXml);

            if (CurrentPage.attachmentID == Guid.Empty)
			{
				CurrentPage.attachmentID = gpConnNet.CreateGuid("ME240494");
			}
			string Update = string.Empty;
			// CreateGuid may still leave the ID empty, and in that case nothing is uploaded.
			if (CurrentPage.attachmentID == Guid.Empty)
			{
				ShowMessageAndSaveLocal("Configurator was not able to update to the Check Format Library." + 
				"Your work is backed up to your document folder: " , filename, xmlDoc);
				return false;
			}
			else
			{
				// The stored name keeps only the base file name, so "C:\x\Payroll.xml" becomes
				// "Payroll.stbz".
				CurrentPage.StubName = System.IO.Path.GetFileNameWithoutExtension(filename) + ".stbz";
                if (gpConnNet.FileSave("ME240494", CurrentPage.StubName, CurrentPage.attachmentID, toUpload))
                {
                    if (gpConnNet.SaveAttachmentToArchive("ME240474", CurrentPage.StubName, CurrentPage.attachmentID, oldAttachmentID, CurrentPage.Product))
					    return true;
					else
                    { 
                        // If archiving fails, the file uploaded just before is deleted, when it
                        // exists, before falling back to the local copy.
                        if (gpConnNet.FileExists("ME240494", CurrentPage.attachmentID.ToString().ToUpper(appCulture)))
                            gpConnNet.FileDelete("ME240494", CurrentPage.attachmentID.ToString());

                        ShowMessageAndSaveLocal("Configurator was not able to update to the Check Format Library." + 
                        "Your work is backed up to your document folder: ", filename, xmlDoc);
                        return false;
                    }
                }
                else
                {
				    ShowMessageAndSaveLocal("Configurator was not able to update to the Check Format Library." + 
				    "Your work is backed up to your document folder: ", filename, xmlDoc);
				    return false;
                }
			}
        }

        /// <summary>
        /// Returns a .stbz path under a "MICR Stub" folder in the user's folder, creating the
        /// folder if needed. When the GetUserFolder call with 1 reports a non-empty account, the
        /// folder from the call with 20 is used instead. Existing files are never overwritten: if
        /// Payroll.stbz exists the path becomes Payroll(1).stbz, and if that exists too, the text
        /// after the last "(" is replaced, giving Payroll(2).stbz.
        /// </summary>
        private string GetUserMICRDirectory(string filename)
        {
            FileHandler gpCon = new FileHandler();
			string userAcct = string.Empty;
			string userDirectory = gpCon.GetUserFolder(1, out userAcct) + "\\MICR Stub";
			if (userAcct != string.Empty) userDirectory = gpCon.GetUserFolder(20, out userAcct) + "\\MICR Stub";
            if (!System.IO.Directory.Exists(userDirectory))
            {
                System.IO.Directory.CreateDirectory(userDirectory);
            }
            string path = userDirectory + "\\" + System.IO.Path.GetFileNameWithoutExtension(filename);
            int CopyID = 1;
            while (System.IO.File.Exists(path + ".stbz"))
            {
                if (CopyID == 1)
                    path += "(1)";
                else
                    path = path.Substring(0, path.LastIndexOf("(") + 1) + CopyID + ")";
                CopyID++;
            }

            return path + ".stbz";
        }
		#endregion
		#region SAVE REGIONS and FIELDS
		/// <summary>
		/// Builds the MICR line field as a strip 62 units high across the full width of the check
		/// region, near its bottom. The same 150 offset that SaveNode subtracts is applied here.
		/// For example, a region with Top 450 and Height 300 gives 450 - 150 + 300 - 63 = 537. The
		/// stored adjustments are scaled by 100 for XOffset and YOffset.
		/// </summary>
		private XmlNode SaveMICRLine(XmlDocument xFile, TagRec tagRegion)
		{
			Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceVerbose, "Save MICR line");
			XmlNode xField = xFile.CreateNode(XmlNodeType.Element, "Field", "");
			XmlAttributeCollection xFieldList = xField.Attributes;
			AddAttr(xFile, xFieldList, "Type", "MICR Line");
			AddAttr(xFile, xFieldList, "Name", "General Information::MICR");
			int i = tagRegion.Top - 150 + tagRegion.Height - 63;
			int j = tagRegion.Left - 150 - 1;
			int h = 62;
			int w = tagRegion.Width;
			AddAttr(xFile, xFieldList, "Top", i.ToString(appCulture));
			AddAttr(xFile, xFieldList, "Left", j.ToString(appCulture));
			AddAttr(xFile, xFieldList, "Height", h.ToString(appCulture));
			AddAttr(xFile, xFieldList, "Width", w.ToString(appCulture));
			AddAttr(xFile, xFieldList, "Outline", "0");
			double dMICRAdjustH = tagRegion.MICRAdjustH * 100;
			double dMICRAdjustV = tagRegion.MICRAdjustV * 100;
			AddAttr(xFile, xFieldList, "XOffset", dMICRAdjustH.ToString(appCulture));
			AddAttr(xFile, xFieldList, "YOffset", dMICRAdjustV.ToString(appCulture));
			return xField;
		}

		/// <summary>
		/// Turns one tree record into an element named by nodename, or returns null after logging
		/// when the tag or its tree node is missing. The node's column 1 gives the type and column
		/// 0 the name. The per-type switch adds extra attributes, and types not listed in it get
		/// only the common ones.
		/// </summary>
		private XmlNode SaveNode(XmlDocument xFile, TagRec tag, string nodename)
		{
			if (tag == null)
			{
				Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, ">>>ERROR<<< SaveNode error, null tag: " + nodename);
				return null;
			}
			else
			{
				if (tag.tNode == null)
				{
					Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceError, ">>>ERROR<<< SaveNode error, null tNode: " + nodename);
					return null;
				}
				else
				{
					Trace.WriteLineIf(MainForm.TraceLevelSwitch.TraceVerbose, "SaveNode: " + tag.tNode[0] + ", " + tag.tNode[1]);
					XmlNode xNode = xFile.CreateNode(XmlNodeType.Element, nodename, "");
					XmlAttributeCollection xList = xNode.Attributes;
					string type = tag.tNode[1] as string;
					string name;
					// For Label and Overflow fields, the Name attribute carries the field's text.
					// An Overflow field always counts toward NeedStbx. A Label counts once, and
					// only when its text contains a character whose code is below 32, such as a
					// line break.
					if (type == "Label" || type == "Overflow")
					{	// special case: name is content
						name = tag.Text;
						if (type == "Overflow")
						{
							NeedStbx++;
							if (NeedStbx < 10) StbxFields = StbxFields + "\n\n" + tag.Text;
						}
						else
						{
							for (int i = 0; i < name.Length; i++)
							{
								Byte ch = (Byte)name[i];
								if (ch < 32)
								{
									NeedStbx++;
									if (NeedStbx < 10) StbxFields = StbxFields + "\n\n" + tag.Text;
									break;
								}
							}
						}
					}
					else
					{
						name = tag.tNode[0] as string;
					}
					AddAttr(xFile, xList, "Type", type);
					AddAttr(xFile, xList, "Name", name);
					// Stored positions include a 150-unit crosshair margin, so a Top of 400 is
					// written as 250.
					int top = tag.Top - 150; // subtract xhairs
					int left = tag.Left - 150; // subtract xhairs
					int height = tag.Height;
					int width = tag.Width;
					AddAttr(xFile, xList, "Top", top.ToString(appCulture));
					AddAttr(xFile, xList, "Left", left.ToString(appCulture));
					// Line types are written with a Height of 0, whatever their drawn height.
					if (type == "Line" || type == "Signature Line")
					{
						AddAttr(xFile, xList, "Height", "0");
					}
					else
					{
						AddAttr(xFile, xList, "Height", height.ToString(appCulture));
					}
					AddAttr(xFile, xList, "Width", width.ToString(appCulture));
					if (tag.Outline) AddAttr(xFile, xList, "Outline", "1");
					if (tag.Lock) AddAttr(xFile, xList, "Lock", "1");
					switch (type)
					{
						case "Check Region":
							AddAttr(xFile, xList, "MICRLine", (tag.MICRLine ? "1" : "0"));
							double dMICRAdjustH = tag.MICRAdjustH * 100;
							double dMICRAdjustV = tag.MICRAdjustV * 100;
							AddAttr(xFile, xList, "XOffset", dMICRAdjustH.ToString(appCulture));
							AddAttr(xFile, xList, "YOffset", dMICRAdjustV.ToString(appCulture));
							break;
						case "Stub Region":
							break;
						case "Label":
							Attr2(xFile, xList, tag);
							break;
						case "Overflow":
							Attr2(xFile, xList, tag);
							AddAttr(xFile, xList, "Overflow", tag.OverflowFlag);
							break;
						case "Box":
							AddAttr(xFile, xList, "LineStyle", tag.LineStyle);
							break;
						case "Line":
							AddAttr(xFile, xList, "LineStyle", tag.LineStyle);
							break;
						case "Signature Line":
							AddAttr(xFile, xList, "LineStyle", tag.LineStyle);
							break;
						// When a picture has both a file name and a loaded image, its name is
						// recorded for this save and its image is added to the page map if absent.
						// GenerateStbz later keeps only images recorded this way. FilePath is
						// written even when the name is empty.
						case "Picture":
							if (!string.IsNullOrEmpty(tag.FileName) && ((PictureBox)tag.Ctl2).Image != null)
							{
                                if (!currentSaveImages.Contains(tag.FileName))
                                    currentSaveImages.Add(tag.FileName);

                                if (!CurrentPage.Images.ContainsKey(tag.FileName))
								    CurrentPage.Images.Add(tag.FileName, ((PictureBox)tag.Ctl2).Image);
							}
							AddAttr(xFile, xList, "FilePath", tag.FileName);
							if (tag.AspectRatio)
								AddAttr(xFile, xList, "AspectRatio", "1");
							break;
						case "Picture Field":
							AddAttr(xFile, xList, "FilePath", tag.FileName);
							if (tag.AspectRatio)
								AddAttr(xFile, xList, "AspectRatio", "1");
							break;
						case "Single Text":
							Attr2(xFile, xList, tag);
							if (!string.IsNullOrEmpty(tag.FillChar.Trim()))
							{
								AddAttr(xFile, xList, "FillChar", tag.FillChar.Trim());
								AddAttr(xFile, xList, "PadAlign", tag.PadAlign);
							}
							break;
						case "Single Currency":
							Attr2(xFile, xList, tag);
							if (tag.SuppressCurrency) AddAttr(xFile, xList, "NoCurrency", "1");
							if (tag.HideWhenEmpty) AddAttr(xFile, xList, "HideWhenEmpty", "1");
							if (!string.IsNullOrEmpty(tag.FillChar.Trim()))
							{
								AddAttr(xFile, xList, "FillChar", tag.FillChar.Trim());
								AddAttr(xFile, xList, "PadAlign", tag.PadAlign);
							}
							break;
						case "Single Date":
							Attr2(xFile, xList, tag);
							AddAttr(xFile, xList, "DateFormat", tag.DateFormat);
							break;
						case "Multi Text":
							Attr2(xFile, xList, tag);
							if (!string.IsNullOrEmpty(tag.FillChar.Trim()))
							{
								AddAttr(xFile, xList, "FillChar", tag.FillChar.Trim());
								AddAttr(xFile, xList, "PadAlign", tag.PadAlign);
							}
							break;
						case "Multi Text Reverse":
							Attr2(xFile, xList, tag);
							if (!string.IsNullOrEmpty(tag.FillChar.Trim()))
							{
								AddAttr(xFile, xList, "FillChar", tag.FillChar.Trim());
								AddAttr(xFile, xList, "PadAlign", tag.PadAlign);
							}
							break;
						case "Multi Numeric":
							Attr2(xFile, xList, tag);
							if (tag.TotalLine) AddAttr(xFile, xList, "Total", "1");
							if (tag.HideWhenEmpty) AddAttr(xFile, xList, "HideWhenEmpty", "1");
							break;
						case "Multi Currency":
							Attr2(xFile, xList, tag);
							if (tag.TotalLine) AddAttr(xFile, xList, "Total", "1");
							if (tag.SuppressCurrency) AddAttr(xFile, xList, "NoCurrency", "1");
							if (tag.HideWhenEmpty) AddAttr(xFile, xList, "HideWhenEmpty", "1");
							break;
						case "Multi Date":
							Attr2(xFile, xList, tag);
							AddAttr(xFile, xList, "DateFormat", tag.DateFormat);
							break;
					}   // end switch
					return xNode;
				}
			}
		}
		#endregion
		#region EVENTS
		#region CONTROL EVENTS
		/// <summary>
		/// Attaches the handlers for a top-level layout control. Control2Events and Control3Events
		/// do the same for its child and grandchild controls, whose handlers forward to the owning
		/// top-level control.
		/// </summary>
		private void Control1Events(Control ctl)
		{
			ctl.MouseMove += new MouseEventHandler(this.Control1_MouseMove);
			ctl.MouseDown += new MouseEventHandler(this.Control1_MouseDown);
			ctl.MouseUp += new MouseEventHandler(this.Control1_MouseUp);
			ctl.DoubleClick += new EventHandler(this.Control1_DoubleClick);
		}

		private void Control2Events(Control ctl)
		{
			ctl.MouseMove += new MouseEventHandler(this.Control2_MouseMove);
			ctl.MouseDown += new MouseEventHandler(this.Control2_MouseDown);
			ctl.MouseUp += new MouseEventHandler(this.Control2_MouseUp);
			ctl.DoubleClick += new EventHandler(this.Control2_DoubleClick);
		}

		private void Control3Events(Control ctl)
		{
			ctl.MouseMove += new MouseEventHandler(this.Control3_MouseMove);
			ctl.MouseDown += new MouseEventHandler(this.Control3_MouseDown);
			ctl.MouseUp += new MouseEventHandler(this.Control3_MouseUp);
			ctl.DoubleClick += new EventHandler(this.Control3_DoubleClick);
		}

		private void Control1_DoubleClick(object sender, EventArgs e)
		{
			Control ctl = (Control)sender;
			this.LayoutMouseDoubleClick(ctl, e);
		}

		/// <summary>
		/// Forwards the double-click to the parent control, which is the top-level layout control
		/// for a child control.
		/// </summary>
		private void Control2_DoubleClick(object sender, EventArgs e)
		{
			Control ctl = (Control)sender;
			Control ctl1 = ctl.Parent;
			this.Control1_DoubleClick(ctl1, e);
		}

		/// <summary>
		/// Forwards the double-click two levels up, to the layout control that owns this
		/// grandchild.
		/// </summary>
		private void Control3_DoubleClick(object sender, EventArgs e)
		{
			Control ctl = (Control)sender;
			Control ctl1 = ctl.Parent;
			Control ctl2 = ctl1.Parent;
			this.Control1_DoubleClick(ctl2, e);
		}

		/// <summary>
		/// The three MouseDown handlers store the press point in one coordinate space. A point on
		/// the border is shifted by layBorder's offset, and a point on the page by both layCanvas's
		/// and layBorder's offsets, so CanvasUp can compare the release point against it.
		/// </summary>
		private void Canvas_MouseDown(object sender, MouseEventArgs e)
		{
			this.MouseDownX = e.X;
			this.MouseDownY = e.Y;
		}

		private void Border_MouseDown(object sender, MouseEventArgs e)
		{
			this.MouseDownX = e.X + CurrentPage.layBorder.Left;
			this.MouseDownY = e.Y + CurrentPage.layBorder.Top;
		}

		private void Page_MouseDown(object sender, MouseEventArgs e)
		{
			this.MouseDownX = e.X + CurrentPage.layCanvas.Left + CurrentPage.layBorder.Left;
			this.MouseDownY = e.Y + CurrentPage.layCanvas.Top + CurrentPage.layBorder.Top;
		}

		private void Control1_MouseDown(object sender, MouseEventArgs e)
		{
			Control ctl1 = (Control)sender;
			int X = e.X;
			int Y = e.Y;
			this.LayoutMouseDown(ctl1, X, Y);
		}

		/// <summary>
		/// Adds the child's offset so the point is relative to the parent layout control. For
		/// example, e.X 3 on a child at Left 10 gives X 13.
		/// </summary>
		private void Control2_MouseDown(object sender, MouseEventArgs e)
		{
			Control ctl = (Control)sender;
			Control ctl1 = ctl.Parent;
			int X = e.X + ctl.Left;
			int Y = e.Y + ctl.Top;
			this.LayoutMouseDown(ctl1, X, Y);
		}

		/// <summary>
		/// Adds the offsets of both nested levels. For example, e.X 3 on a control at Left 5 inside
		/// a child at Left 10 gives X 18 on the layout control.
		/// </summary>
		private void Control3_MouseDown(object sender, MouseEventArgs e)
		{
			Control ctl = (Control)sender;
			Control ctl1 = ctl.Parent;
			Control ctl2 = ctl1.Parent;
			int X = e.X + ctl.Left + ctl1.Left;
			int Y = e.Y + ctl.Top + ctl1.Top;
			this.LayoutMouseDown(ctl2, X, Y);
		}

		/// <summary>
		/// Converts a canvas pixel to page units by removing the zoomed 150-unit margin and the
		/// scroll offset, then dividing by the zoom. AutoScrollPosition is negative when scrolled,
		/// so subtracting it adds the scrolled distance. For example, at zoom 2 with no scroll, e.X
		/// 500 gives (500 - 300) / 2 = 100.
		/// </summary>
		private void Canvas_MouseMove(object sender, MouseEventArgs e)
		{
			this.MouseCoord((e.X - 150f * CurrentPage.fZoom - CurrentPage.layCanvas.AutoScrollPosition.X) / CurrentPage.fZoom, (e.Y - 150f * CurrentPage.fZoom - CurrentPage.layCanvas.AutoScrollPosition.Y) / CurrentPage.fZoom);
		}

		private void Border_MouseMove(object sender, MouseEventArgs e)
		{
			// The 1-pixel border is removed before scaling by the zoom.
			this.MouseCoord((e.X - 1) / CurrentPage.fZoom, (e.Y - 1) / CurrentPage.fZoom);
		}

		private void Page_MouseMove(object sender, MouseEventArgs e)
		{
			this.MouseCoord(e.X / CurrentPage.fZoom, e.Y / CurrentPage.fZoom);
		}

		/// <summary>
		/// Divides page units by 100 and shows two decimals, so 100 units appears as "1.00".
		/// </summary>
		private void MouseCoord(double X, double Y)
		{
			double X1 = X;
			double Y1 = Y;
			X1 /= 100;
			Y1 /= 100;
			lblMouseXY.Caption = X1.ToString("N2", appCulture) + ", " + Y1.ToString("N2", appCulture);
		}

		private void Control1_MouseMove(object sender, MouseEventArgs e)
		{
			Control ctl1 = (Control)sender;
			int X = e.X;
			int Y = e.Y;
			MouseButtons i = e.Button;
			this.LayoutMouseMove(ctl1, X, Y, i);
		}

		private void Control2_MouseMove(object sender, MouseEventArgs e)
		{
			Control ctl = (Control)sender;
			Control ctl1 = ctl.Parent;
			int X = e.X + ctl.Left;
			int Y = e.Y + ctl.Top;
			MouseButtons i = e.Button;
			this.LayoutMouseMove(ctl1, X, Y, i);
		}

		private void Control3_MouseMove(object sender, MouseEventArgs e)
		{
			Control ctl = (Control)sender;
			Control ctl1 = ctl.Parent;
			Control ctl2 = ctl1.Parent;
			int X = e.X + ctl.Left + ctl1.Left;
			int Y = e.Y + ctl.Top + ctl1.Top;
			MouseButtons i = e.Button;
			this.LayoutMouseMove(ctl2, X, Y, i);
		}

		private void Canvas_MouseUp(object sender, MouseEventArgs e)
		{
			this.CanvasUp(e.X, e.Y);
		}

		private void Border_MouseUp(object sender, MouseEventArgs e)
		{
			this.CanvasUp(e.X + CurrentPage.layBorder.Left, e.Y + CurrentPage.layBorder.Top);
		}

		private void Page_MouseUp(object sender, MouseEventArgs e)
		{
			this.CanvasUp(e.X + CurrentPage.layCanvas.Left + CurrentPage.layBorder.Left, e.Y + CurrentPage.layCanvas.Top + CurrentPage.layBorder.Top);
		}

		/// <summary>
		/// Ends a rubber-band drag on the background. The release point is in the same space as
		/// MouseDownX and MouseDownY, which FindCtlsInBox uses to pick up the controls inside the
		/// box.
		/// </summary>
		private void CanvasUp(int X, int Y)
		{
			this.FindCtlsInBox(X, Y);
		}

		private void Control1_MouseUp(object sender, MouseEventArgs e)
		{
			Control ctl1 = (Control)sender;
			int X = e.X;
			int Y = e.Y;
			this.LayoutMouseUp(ctl1, X, Y);
		}

		private void Control2_MouseUp(object sender, MouseEventArgs e)
		{
			Control ctl = (Control)sender;
			Control ctl1 = ctl.Parent;
			int X = e.X + ctl.Left;
			int Y = e.Y + ctl.Top;
			this.LayoutMouseUp(ctl1, X, Y);
		}

		private void Control3_MouseUp(object sender, MouseEventArgs e)
		{
			Control ctl = (Control)sender;
			Control ctl1 = ctl.Parent;
			Control ctl2 = ctl1.Parent;
			int X = e.X + ctl.Left + ctl1.Left;
			int Y = e.Y + ctl.Top + ctl1.Top;
			this.LayoutMouseUp(ctl2, X, Y);
		}

		private void LayoutMouseDoubleClick(Control ctl, EventArgs e)
		{
		}

		/// <summary>
		/// Acts only for top-level region nodes. It selects the region and each direct child inside
		/// one update batch, then raises the selection handler once by hand after EndUpdate and
		/// Resume.
		/// </summary>
		private void SelectWholeRegion(TagRec tag)
		{
			if (tag.tNode != null)
			{
				TreeListNode node = tag.tNode;
				if (node.ParentNode == null)
				{
					this.Suspend();
					CurrentPage.cContents.BeginUpdate();
					node.Selected = true;
					TreeListNode child = node.FirstNode;
					while (child != null)
					{
						child.Selected = true;
						child = child.NextNode;
					}
					CurrentPage.cContents.EndUpdate();
					this.Resume();
					cContents_SelectionChanged(null, null);
				}
			}
		}

		/// <summary>
		/// Records which edge was hit, the point within the control, and the press point in the
		/// parent's coordinates, then updates the selection by modifier key. A region is moved to
		/// the front of RegionList and boxes are restacked, a Box keeps its z-order, and any other
		/// control is brought to the front. Each early return calls Resume to balance Suspend.
		/// </summary>
		private void LayoutMouseDown(Control ctl, int X, int Y)
		{
			LayoutEdge = LayoutMouseEdge(ctl, X, Y);
			LayoutXspot = X;
			LayoutYspot = Y;
			MouseDownX = X + ctl.Left;
			MouseDownY = Y + ctl.Top;
			TagRec rec = (TagRec)ctl.Tag;
			if (rec != null)
			{
				if (rec.tNode != null)
				{
					Suspend();
					// A Ctrl-click on a control that is already selected deselects it and returns
					// at once.
					if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
					{   // selection - ctrl key
						// Scans the current selection for this control. If it is not found,
						// execution falls through and the control is added to the selection.
						TreeListNode node1 = CurrentPage.cContents.Selection[0];
						int i = 0;
						while (node1 != null)
						{
							TagRec tag2 = (TagRec)node1.Tag;
							if (ctl == tag2.Ctl)
							{
								node1.Selected = false;
								Resume();
								return;
							}
							i++;
							node1 = CurrentPage.cContents.Selection[i];
						}
					}
					else if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
					{   // selection - shift key
                        // A Shift-click on a region returns at once and adds nothing to the
                        // selection.
                        if (rec.tNode.ParentNode == null) {
                            Resume();
                            return;
                        }
					}
					else
					{   // regular select
						// Found stays true only when the clicked node is absent from the
						// selection. In that case the selection is cleared, so clicking an already
						// selected item keeps a multi-selection intact for dragging.
						TreeListNode node1 = CurrentPage.cContents.Selection[0];
						int i = 0;
						bool Found = true;
						while (node1 != null)
						{
							if (rec.tNode == node1)
							{
								Found = false;
								break;
							}
							i++;
							node1 = CurrentPage.cContents.Selection[i];
						}
						if (Found)
						{	// If it's not in selection list, clear selection list
							CurrentPage.cContents.Selection.Clear();
						}
					}
					CurrentPage.cContents.SetFocusedNode(rec.tNode);
					// An already selected node does not change the selection, so properties are
					// shown directly here. Otherwise selecting the node triggers the selection
					// handling.
					if (rec.tNode.Selected)
                    {
						this.ShowProperties();
                    }
					else
					{
						rec.tNode.Selected = true;
					}

					switch ((string)rec.tNode[1])
					{
						case "Stub Region":
						case "Check Region":
                            int i = 0;
							// Moves the clicked region to index 0 of RegionList, the position
							// BoxZOrder treats as the top region.
							while (i < CurrentPage.RegionList.Count)
							{   // top of list is the MODAL region.
								TagRec tag = (TagRec)CurrentPage.RegionList[i];
								if (rec == tag)
								{
									CurrentPage.RegionList.Remove(rec);
									CurrentPage.RegionList.Insert(0, rec);
								}
								i++;
							}

							BoxZOrder();
							break;
						case "Box":
							break;
						default:
							ctl.BringToFront();
							break;
					}
					Resume();
				}
			}
		}
		#endregion
		#endregion
	}
}
