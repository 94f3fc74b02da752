/*
 * Builds, draws and lays out the design surface of each open page. AddPage gives every page a tab
 * with a scrollable canvas and a contents tree rooted at an Unassigned node. The canvas holds two
 * rulers, a white page panel and a black border. ShowStubFile turns the stub XML's region and
 * field elements into TagRecs through ReadTagRec and ShowTag, each with a canvas panel and a tree
 * row. RedrawTag and ResizePage place everything from page units times the page zoom plus the
 * scroll offset. Most methods work on CurrentPage, so it must be set first. Suspend and Resume
 * nest through SuspendCount.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace P2
{
	public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
	{
		#region PAGES
		/// <summary>
		/// Width and height arrive in inches and are also kept as page units of a hundredth of an
		/// inch: 8.5 x 11 gives iWidth 850 and iHeight 1100. The page takes the current zoom, or 1
		/// when none is set. SwitchPage makes it CurrentPage before ResizePage, which only works on
		/// CurrentPage, lays it out.
		/// </summary>
		internal void AddPage(string name, string product, double width, double height)
		{
			Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "AddPage: " + name + ", " + product + ", " + width.ToString(appCulture) + " x " + height.ToString(appCulture));
			FileRec page = new FileRec();
			page.Product = product;
			page.dWidth = width;
			page.dHeight = height;
			page.iWidth = (int)Math.Round(width * 100);
			page.iHeight = (int)Math.Round(height * 100);
			page.fZoom = CurrentZoom > 0 ? CurrentZoom : 1;

			XtraTabPage tp = new XtraTabPage();
			tp.Text = name;
			tp.Tag = page;
			page.layTabPage = tp;

			XtraScrollableControl canvas = new XtraScrollableControl();
			page.layCanvas = canvas;
			canvas.Dock = DockStyle.Fill;
			canvas.BackColor = Color.DarkGray;
			canvas.ContextMenuStrip = contextMenuStrip2;
			canvas.Scroll += new ScrollEventHandler(Canvas_Scroll);
			canvas.MouseDown += new MouseEventHandler(Canvas_MouseDown);
			canvas.MouseMove += new MouseEventHandler(Canvas_MouseMove);
			canvas.MouseUp += new MouseEventHandler(Canvas_MouseUp);
			// Only the page on show re-lays its rulers on resize, since Canvas_Scroll always works
			// on CurrentPage.
			canvas.ClientSizeChanged += delegate { if (CurrentPage == page) Canvas_Scroll(null, null); };
			// Added front to back: rulers, page, border.
			page.HScale = CanvasPanel(page, clScaleBack, null, null, null);
			page.VScale = CanvasPanel(page, clScaleBack, null, null, null);
			// Only the page and border get mouse handlers; CanvasPanel takes a null handler to
			// mean a ruler.
			page.layPage = CanvasPanel(page, Color.White, Page_MouseDown, Page_MouseMove, Page_MouseUp);
			page.layBorder = CanvasPanel(page, Color.Black, Border_MouseDown, Border_MouseMove, Border_MouseUp);
			tp.Controls.Add(canvas);

			TreeList tree = new TreeList();
			page.cContents = tree;
			tree.Dock = DockStyle.Fill;
			string[] captions = { "Name", "Type" };
			TreeListColumn[] cols = new TreeListColumn[2];
			for (int i = 0; i < 2; i++)
			{
				cols[i] = new TreeListColumn();
				cols[i].FieldName = cols[i].Name = "treeListColumn" + (i + 1).ToString(appCulture);
				cols[i].Caption = captions[i];
				cols[i].Visible = true;
				cols[i].VisibleIndex = i;
				cols[i].Width = 120;
				cols[i].OptionsColumn.AllowEdit = false;
			}
			tree.Columns.AddRange(cols);
			page.treeListColumn1 = cols[0];
			page.treeListColumn2 = cols[1];
			tree.SelectionChanged += new EventHandler(cContents_SelectionChanged);
			tree.ContextMenuStrip = contextMenuStrip3;
			// ShowNode places fields under this root. Its null Tag makes ShapePanel_Paint treat
			// boxes and lines under it as lying on the white page.
			page.tUnassigned = tree.AppendNode(new object[] { "Unassigned", "" }, -1);
			page.tUnassigned.Tag = null;

			layTabControl.TabPages.Add(tp);
			SwitchPage(page);
			ResizePage();
		}

		/// <summary>
		/// A non-null down handler marks an interactive panel, and move and up are then attached
		/// too; otherwise the panel is a ruler. Controls.Add appends, and later children sit behind
		/// earlier ones.
		/// </summary>
		private Panel CanvasPanel(FileRec page, Color back, MouseEventHandler down, MouseEventHandler move, MouseEventHandler up)
		{
			Panel p = new Panel();
			p.BackColor = back;
			if (down != null)
			{
				p.MouseDown += down;
				p.MouseMove += move;
				p.MouseUp += up;
				p.ContextMenuStrip = contextMenuStrip2;
			}
			else
			{
				// Rulers: the Tag lets the paint handler find its page.
				p.Tag = page;
				// Rulers start with the current show-scale option; DrawScale applies later changes
				// to every page.
				p.Visible = bShowScale;
				p.Paint += new PaintEventHandler(ScalePanel_Paint);
			}
			page.layCanvas.Controls.Add(p);
			return p;
		}

		/// <summary>
		/// Makes the page current and swaps its contents tree into the left split panel in place of
		/// the previous page's tree. If changing SelectedTabPage raises
		/// layTabControl_SelectedPageChanged, the nested call finds the tab already selected and
		/// does not set it again.
		/// </summary>
		internal void SwitchPage(FileRec page)
		{
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "SwitchPage: " + page.StubName);
			CurrentPage = page;
			splitContainerControl2.Panel1.Controls.Clear();
			page.cContents.Dock = DockStyle.Fill;
			splitContainerControl2.Panel1.Controls.Add(page.cContents);
			if (layTabControl.SelectedTabPage != page.layTabPage)
				layTabControl.SelectedTabPage = page.layTabPage;
			// Rounded so that 0.29 shows as 29% and cbZoom_EditValueChanged finds the zoom unchanged.
			cbZoom.EditValue = ((int)Math.Round(page.fZoom * 100)).ToString(appCulture) + "%";
			// Runs after CurrentPage is set, so the count, selection state and property grid are
			// rebuilt for the page just made current.
			ChangeCount();
			cContents_SelectionChanged(null, null);
			ShowProperties();
		}

		private void layTabControl_SelectedPageChanged(object sender, EventArgs e)
		{
			XtraTabPage tp = layTabControl.SelectedTabPage;
			// With no tab left, the tree panel and properties are emptied and CurrentPage becomes
			// null, which Canvas_Scroll and RepaintItems check for.
			if (tp == null)
			{
				splitContainerControl2.Panel1.Controls.Clear();
				cProperties.Nodes.Clear();
				CurrentPage = null;
			}
			else
			{
				SwitchPage((FileRec)tp.Tag);
			}
		}

		/// <summary>
		/// Reads xStb as root, then region elements, then item elements, all for CurrentPage. Every
		/// field starts under the Unassigned tree node whatever element holds it; CheckRegions and
		/// BoxZOrder then run once on the complete page. Layout stays suspended for the whole load.
		/// </summary>
		private void ShowStubFile()
		{
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "ShowStubFile");
			Suspend();
			CurrentPage.cContents.BeginUpdate();
			for (XmlNode xRegion = xStb.DocumentElement.FirstChild; xRegion != null; xRegion = xRegion.NextSibling)
			{
				// Skips whitespace, comments and any other non-element nodes between regions.
				if (xRegion.NodeType != XmlNodeType.Element) continue;
				TagRec region = ShowRegion(xRegion);
				for (XmlNode xField = xRegion.FirstChild; xField != null; xField = xField.NextSibling)
				{
					if (xField.NodeType != XmlNodeType.Element) continue;
					XmlAttributeCollection ac = xField.Attributes;
					if (GetAttr(ac, "Type") != "MICR Line")
					{
						ShowNode(xField);
					}
					else if (region != null)
					{
						// The MICR line is not a node: it belongs to its check region.
						region.MICRLine = true;
						region.MICRAdjustH = DoubleParse(GetAttr(ac, "XOffset"), 0) / 100;
						region.MICRAdjustV = DoubleParse(GetAttr(ac, "YOffset"), 0) / 100;
						// The region was shown before this MICR element was read, so it is redrawn
						// to add the MICR panel and its From copies retaken to include the MICR
						// values.
						RedrawTag(region);
						CopyToFrom(region);
					}
				}
			}
			CheckRegions();
			BoxZOrder();
			CurrentPage.cContents.EndUpdate();
			Resume();
			// Re-lays the rulers and brings them back in front of the item panels just added.
			Canvas_Scroll(null, null);
		}
		#endregion

		#region REGIONS and FIELDS
		/// <summary>
		/// An Unassigned element yields no TagRec or panel, so its fields stay under the tree's own
		/// Unassigned node. Any other region is appended at the tree root (null parent) and
		/// recorded in RegionList.
		/// </summary>
		internal TagRec ShowRegion(XmlNode node)
		{
			string type = GetAttr(node.Attributes, "Type");
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "ShowRegion: " + type);
			if (type == "Unassigned") return null;
			TagRec tag = ReadTagRec(node, type);
			tag.Ctl = new Panel();
			ShowTag(tag, GetAttr(node.Attributes, "Name"), type, null);
			CurrentPage.RegionList.Add(tag);
			return tag;
		}

		/// <summary>
		/// Builds one item panel by type. Boxes and lines paint themselves. Pictures hold a
		/// PictureBox as Ctl2. Every other type holds a LabelControl as Ctl3 with the saved font,
		/// colour and style, or the defaults where those attributes are empty.
		/// </summary>
		internal TagRec ShowNode(XmlNode node)
		{
			XmlAttributeCollection ac = node.Attributes;
			string type = GetAttr(ac, "Type");
			string name = GetAttr(ac, "Name");
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "ShowNode: " + type + ", " + name);
			TagRec tag = ReadTagRec(node, type);
			Panel p = new Panel();
			tag.Ctl = p;
			switch (type)
			{
				case "Box":
				case "Line":
				case "Signature Line":
					p.Paint += new PaintEventHandler(ShapePanel_Paint);
					break;
				case "Picture":
				case "Picture Field":
					PictureBox pb = new PictureBox();
					pb.Dock = DockStyle.Fill;
					pb.BackColor = Color.Transparent;
					pb.Paint += new PaintEventHandler(PictureBox_Paint);
					tag.Ctl2 = pb;
					AddChild(p, pb, false);
					break;
				default:
					LabelControl l = new LabelControl();
					l.Dock = DockStyle.Fill;
					l.BackColor = Color.Transparent;
					string sFont = GetAttr(ac, "FontName");
					string sStyle = GetAttr(ac, "FontStyle");
					string sColor = GetAttr(ac, "FontColor");
					// Built at the unzoomed size; RedrawTag, reached through ShowTag, replaces it
					// with one scaled by the page zoom.
					l.Font = new Font(sFont.Length == 0 ? DefaultFontName : sFont, tag.FontSize, sStyle.Length == 0 ? DefaultFontStyle : ParseFontStyle(sStyle));
					l.ForeColor = sColor.Length == 0 ? DefaultFontColor : Color.FromName(sColor);
					l.Paint += new PaintEventHandler(FontExample_Paint);
					tag.Ctl3 = l;
					AddChild(p, l, false);
					break;
			}
			if (tag.Ctl2 != null || tag.Ctl3 != null)
			{
				// The one-pixel padding keeps the docked child off the border that
				// FieldPanel_Paint draws.
				p.Padding = new Padding(1);
				p.Paint += new PaintEventHandler(FieldPanel_Paint);
			}
			// Labels and overflow items show their name as their text.
			if (type == "Label" || type == "Overflow") tag.Text = name;
			ShowTag(tag, name, type, CurrentPage.tUnassigned);
			return tag;
		}

		/// <summary>
		/// Missing or unreadable numbers read as 0, and flags are true only for the exact value
		/// "1"; missing strings read as empty.
		/// </summary>
		private TagRec ReadTagRec(XmlNode node, string type)
		{
			XmlAttributeCollection ac = node.Attributes;
			Func<string, bool> flag = n => GetAttr(ac, n) == "1";
			TagRec tag = new TagRec();
			tag.xNode = node;
			// Saved positions exclude the 150-unit margin.
			tag.Top = IntParse(GetAttr(ac, "Top")) + 150;
			// A saved Left of 0 becomes 150, where ResizePage draws the page edge; Height and
			// Width need no shift.
			tag.Left = IntParse(GetAttr(ac, "Left")) + 150;
			tag.Height = IntParse(GetAttr(ac, "Height"));
			tag.Width = IntParse(GetAttr(ac, "Width"));
			tag.Outline = flag("Outline");
			tag.Lock = flag("Lock");
			tag.WhiteOnBlack = flag("WhiteOnBlack");
			tag.UpsideDown = flag("UpsideDown");
			tag.Backwards = flag("Backwards");
			tag.Vertical = flag("Vertical");
			tag.AspectRatio = flag("AspectRatio");
			tag.TotalLine = flag("Total");
			tag.SuppressCurrency = flag("NoCurrency");
			tag.HideWhenEmpty = flag("HideWhenEmpty");
			tag.MICRLine = flag("MICRLine");
			// Offsets are stored in hundredths: XOffset 25 gives MICRAdjustH 0.25.
			tag.MICRAdjustH = DoubleParse(GetAttr(ac, "XOffset"), 0) / 100;
			tag.MICRAdjustV = DoubleParse(GetAttr(ac, "YOffset"), 0) / 100;
			tag.Align = GetAttr(ac, "Align");
			tag.DateFormat = GetAttr(ac, "DateFormat");
			tag.LineStyle = GetAttr(ac, "LineStyle");
			tag.OverflowFlag = GetAttr(ac, "Overflow");
			tag.FileName = GetAttr(ac, "FilePath");
			tag.FillChar = GetAttr(ac, "FillChar");
			tag.PadAlign = GetAttr(ac, "PadAlign");
			tag.MaxWidth = GetAttr(ac, "MaxWidth");
			// Defaults only for the types that have the property, so mixed selections compare alike.
			if (type == "Box" || type == "Line" || type == "Signature Line")
			{
				if (tag.LineStyle.Length == 0) tag.LineStyle = "Solid";
			}
			else if (!type.EndsWith("Region", StringComparison.Ordinal) && !type.StartsWith("Picture", StringComparison.Ordinal))
			{
				// Only text types read a font size; regions, pictures and shapes keep the TagRec's
				// own value.
				tag.FontSize = (float)DoubleParse(GetAttr(ac, "FontSize"), DefaultFontSize);
				if (tag.Align.Length == 0) tag.Align = "Left";
				if (tag.PadAlign.Length == 0) tag.PadAlign = "LEFT";
			}
			return tag;
		}

		/// <summary>
		/// Regions go at the tree root and fields under the given parent. The panel and the tree
		/// row both carry the TagRec in their Tag, so mouse and paint handlers can reach it.
		/// </summary>
		private void ShowTag(TagRec tag, string name, string type, TreeListNode parent)
		{
			tag.tNode = CurrentPage.cContents.AppendNode(new object[] { name, type }, parent);
			tag.tNode.Tag = tag;
			XtraScrollableControl canvas = CurrentPage.layCanvas;
			tag.Ctl.Tag = tag;
			tag.Ctl.ContextMenuStrip = contextMenuStrip1;
			Control1Events(tag.Ctl);
			canvas.Controls.Add(tag.Ctl);
			if (parent == null || type == "Box")
			{
				// Regions and boxes go just in front of the regions (and the page), behind the fields.
				int i = canvas.Controls.GetChildIndex(CurrentPage.layPage);
				foreach (TagRec r in CurrentPage.RegionList)
					i = Math.Min(i, canvas.Controls.GetChildIndex(r.Ctl));
				// Index 0 is the front. With the page at 3 and regions at 4 and 5, i is 3, and the
				// new panel takes index 3 and pushes those behind it.
				canvas.Controls.SetChildIndex(tag.Ctl, i);
			}
			else
			{
				// In front of the other items, behind the rulers.
				canvas.Controls.SetChildIndex(tag.Ctl, Math.Max(canvas.Controls.GetChildIndex(CurrentPage.HScale), canvas.Controls.GetChildIndex(CurrentPage.VScale)) + 1);
			}
			RedrawTag(tag);
			CopyToFrom(tag);
		}

		/// <summary>
		/// The deep flag chooses Control3Events over Control2Events for the child; here only the
		/// MICR text label inside the MICR panel is added deep.
		/// </summary>
		private void AddChild(Control parent, Control child, bool deep)
		{
			child.ContextMenuStrip = contextMenuStrip1;
			parent.Controls.Add(child);
			if (deep)
				Control3Events(child);
			else
				Control2Events(child);
		}

		/// <summary>
		/// Copies each current value into its From field, a snapshot of the item as it stood at
		/// this call. FromFont uses the unzoomed FontSize rather than the label's zoomed font, and
		/// it is left unset for items without a label.
		/// </summary>
		private static void CopyToFrom(TagRec tag)
		{
			tag.FromWhiteOnBlack = tag.WhiteOnBlack;
			tag.FromUpsideDown = tag.UpsideDown;
			tag.FromBackwards = tag.Backwards;
			tag.FromVertical = tag.Vertical;
			tag.FromTotalLine = tag.TotalLine;
			tag.FromHideWhenEmpty = tag.HideWhenEmpty;
			tag.FromSuppressCurrency = tag.SuppressCurrency;
			tag.FromMICRLine = tag.MICRLine;
			tag.FromAspectRatio = tag.AspectRatio;
			tag.FromLock = tag.Lock;
			tag.FromTop = tag.Top;
			tag.FromLeft = tag.Left;
			tag.FromHeight = tag.Height;
			tag.FromWidth = tag.Width;
			tag.FromSize = tag.FontSize;
			if (tag.Ctl3 != null)
			{
				tag.FromFont = new Font(tag.Ctl3.Font.Name, tag.FontSize, tag.Ctl3.Font.Style);
				tag.FromColor = tag.Ctl3.ForeColor;
			}
			tag.FromMICRAdjustH = tag.MICRAdjustH;
			tag.FromMICRAdjustV = tag.MICRAdjustV;
			tag.FromPicture = tag.FileName;
			tag.FromText = tag.Text;
			tag.FromFieldName = tag.tNode[0] as string;
			tag.FromFieldType = tag.tNode[1] as string;
			tag.FromAlign = tag.Align;
			tag.FromOverflow = tag.OverflowFlag;
			tag.FromLineStyle = tag.LineStyle;
			tag.FromDateFormat = tag.DateFormat;
			tag.FromFillChar = tag.FillChar;
			tag.FromPadAlign = tag.PadAlign;
		}

		/// <summary>
		/// Page units become pixels by multiplying by the zoom and adding AutoScrollPosition, which
		/// is zero or negative when scrolled. Left 350 at zoom 0.5, scrolled 40 px right, gives x =
		/// 175 - 40 = 135.
		/// </summary>
		internal void RedrawTag(TagRec tag)
		{
			float z = CurrentPage.fZoom;
			Point sp = CurrentPage.layCanvas.AutoScrollPosition;
			string type = (string)tag.tNode[1];
			Control ctl = tag.Ctl;
			int h = (int)(tag.Height * z);
			// Fields keep at least 3 px (lines are saved 0 high), as in ReZoomFile.
			if (!type.EndsWith("Region", StringComparison.Ordinal) && h < 3) h = 3;
			tag.TotalHeight = 0;
			LabelControl l = tag.Ctl3;
			if (l != null)
			{
				// Scaled from the unzoomed FontSize each time, so repeated redraws do not compound
				// the zoom.
				l.Font = new Font(l.Font.Name, tag.FontSize * z, l.Font.Style);
				l.Text = (type == "Label" || type == "Overflow") ? tag.Text : (string)tag.tNode[0];
				l.TextAlign = tag.Align == "Center" ? ContentAlignment.TopCenter : (tag.Align == "Right" ? ContentAlignment.TopRight : ContentAlignment.TopLeft);
				// The total row exists only for Multi Numeric and Multi Currency with Total set;
				// it is created or disposed to match on each redraw.
				bool total = tag.TotalLine && (type == "Multi Numeric" || type == "Multi Currency");
				if (total && tag.CtlTotal == null)
				{
					Label t = new Label();
					t.Text = "____ Total";
					t.BackColor = Color.Transparent;
					t.Dock = DockStyle.Bottom;
					AddChild(ctl, t, false);
					tag.CtlTotal = t;
				}
				else if (!total && tag.CtlTotal != null)
				{
					tag.CtlTotal.Dispose();
					tag.CtlTotal = null;
				}
				if (tag.CtlTotal != null)
				{
					// The total row is added below the field, as in ReZoomFile.
					tag.CtlTotal.Font = l.Font;
					((Label)tag.CtlTotal).TextAlign = l.TextAlign;
					// One line of the zoomed font plus 4 zoomed units: at zoom 1 with a 15 px font
					// height the row is 19 px, added to the panel height.
					tag.TotalHeight = l.Font.Height + (int)(4 * z);
					tag.CtlTotal.Height = tag.TotalHeight;
					h += tag.TotalHeight;
				}
			}
			ctl.SetBounds((int)(tag.Left * z) + sp.X, (int)(tag.Top * z) + sp.Y, (int)(tag.Width * z), h);

			PictureBox pb = tag.Ctl2 as PictureBox;
			if (pb != null)
			{
				pb.SizeMode = tag.AspectRatio ? PictureBoxSizeMode.Zoom : PictureBoxSizeMode.StretchImage;
				if (type == "Picture")
				{
					// The PictureBox Tag holds the name of the image it shows, so a file is read once.
					Image img;
					// Images held by the page come first. Otherwise the file is read only when its
					// name differs from the one last shown, and a missing file clears the image.
					if (CurrentPage.Images.TryGetValue(tag.FileName, out img))
						pb.Image = img;
					else if ((string)pb.Tag != tag.FileName)
						pb.Image = File.Exists(tag.FileName) ? Image.FromFile(tag.FileName) : null;
					pb.Tag = tag.FileName;
				}
			}

			if (type == "Check Region")
			{
				// The MICR panel is created when MICRLine is on and disposed when it is off, so
				// repeated redraws keep at most one.
				if (tag.MICRLine && tag.CtlMICR == null)
				{
					Panel m = new Panel();
					m.BackColor = Color.White;
					m.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
					Label x = new Label();
					x.Text = "000123 123456789 987654321";
					// Sized by its text: AdjustMICR gives it just one font height, too little for Mono to draw it.
					x.AutoSize = true;
					x.BackColor = Color.Transparent;
					AddChild(ctl, m, false);
					AddChild(m, x, true);
					tag.CtlMICR = m;
					tag.CtlMICRText = x;
				}
				else if (!tag.MICRLine && tag.CtlMICR != null)
				{
					tag.CtlMICR.Dispose();
					tag.CtlMICR = null;
					tag.CtlMICRText = null;
				}
				if (tag.CtlMICR != null)
				{
					// Starts full width at the top-left, one pixel high, before AdjustMICR
					// positions it.
					tag.CtlMICR.SetBounds(0, 0, ctl.ClientSize.Width, 1);
					AdjustMICR(tag);
				}
			}
			// The back colour follows selection state, which can change with no change of
			// position; Invalidate(true) repaints the children too.
			ctl.BackColor = ItemBackColor(tag);
			ctl.Invalidate(true);
		}

		/// <summary>
		/// Selection wins over type, so a selected check region shows clSelected.
		/// </summary>
		private Color ItemBackColor(TagRec tag)
		{
			string type = (string)tag.tNode[1];
			if (tag.tNode.Selected) return clSelected;
			if (type == "Check Region") return clCheckRegion;
			if (type == "Stub Region") return clStubRegion;
			return clFieldBack;
		}

		/// <summary>
		/// Runs over every open tab, not just the current page, since the colour options apply to
		/// all pages.
		/// </summary>
		private void ChangeRegionColors()
		{
			for (int i = 0; i < layTabControl.TabPages.Count; i++)
			{
				FileRec page = (FileRec)layTabControl.TabPages[i].Tag;
				foreach (TagRec tag in page.RegionList)
					tag.Ctl.BackColor = ItemBackColor(tag);
				// Boxes and lines show the colour of their region.
				page.layCanvas.Invalidate(true);
			}
		}
		#endregion

		#region PAINT
		private void FieldPanel_Paint(object sender, PaintEventArgs e)
		{
			Control ctl = (Control)sender;
			// Width - 1 and Height - 1 keep the right and bottom edges inside the client area.
			using (Pen pen = new Pen(clFieldBorder))
				e.Graphics.DrawRectangle(pen, 0, 0, ctl.Width - 1, ctl.Height - 1);
		}

		private void ShapePanel_Paint(object sender, PaintEventArgs e)
		{
			Control ctl = (Control)sender;
			TagRec tag = ctl.Tag as TagRec;
			if (tag == null || tag.tNode == null) return;
			// Unselected boxes and lines look transparent: they show the colour of their region
			// (white on the page), so only the border or line is drawn.
			if (ctl.BackColor != clSelected)
			{
				TagRec region = tag.tNode.ParentNode == null ? null : tag.tNode.ParentNode.Tag as TagRec;
				e.Graphics.Clear(region == null ? Color.White : region.Ctl.BackColor);
			}
			using (Pen pen = new Pen(Color.Black))
			{
				DashStyle ds;
				// Text such as "Dash Dot" becomes DashDot for DashStyle. An unknown name leaves
				// the pen solid, and so does Custom, which needs a pattern.
				if (Enum.TryParse(tag.LineStyle.Replace(" ", ""), true, out ds) && ds != DashStyle.Custom)
					pen.DashStyle = ds;
				if ((string)tag.tNode[1] == "Box")
					e.Graphics.DrawRectangle(pen, 0, 0, ctl.Width - 1, ctl.Height - 1);
				else
					e.Graphics.DrawLine(pen, 0, ctl.Height / 2, ctl.Width, ctl.Height / 2);
			}
		}

		private void FontExample_Paint(object sender, PaintEventArgs e)
		{
			LabelControl l = (LabelControl)sender;
			TagRec tag = l.Parent == null ? null : l.Parent.Tag as TagRec;
			if (tag == null) return;
			// Draws over the label's own text (which Mono leaves out when the line is taller than
			// the field): white on black, turned, mirrored or vertical.
			Graphics g = e.Graphics;
			Rectangle r = l.ClientRectangle;
			g.Clear(tag.WhiteOnBlack ? Color.Black : l.Parent.BackColor);
			if (tag.UpsideDown)
			{
				// Rotating 180 degrees turns the drawing about the origin, so the origin moves to
				// the far corner first to bring the text back inside the rectangle.
				g.TranslateTransform(r.Width, r.Height);
				g.RotateTransform(180);
			}
			if (tag.Backwards)
			{
				// Mirroring flips x about the origin, so the origin moves to the right edge first;
				// with UpsideDown set, both transforms apply.
				g.TranslateTransform(r.Width, 0);
				g.ScaleTransform(-1, 1);
			}
			using (StringFormat sf = new StringFormat())
			using (SolidBrush b = new SolidBrush(tag.WhiteOnBlack ? Color.White : l.ForeColor))
			{
				sf.Alignment = tag.Align == "Center" ? StringAlignment.Center : (tag.Align == "Right" ? StringAlignment.Far : StringAlignment.Near);
				if (tag.Vertical) sf.FormatFlags = StringFormatFlags.DirectionVertical;
				g.DrawString(l.Text, l.Font, b, r, sf);
			}
		}

		private void PictureBox_Paint(object sender, PaintEventArgs e)
		{
			PictureBox pb = (PictureBox)sender;
			TagRec tag = pb.Parent == null ? null : pb.Parent.Tag as TagRec;
			// Without an image the name is shown (a Picture Field always).
			if (pb.Image == null && tag != null && tag.tNode != null)
				TextRenderer.DrawText(e.Graphics, tag.tNode[0] as string, pb.Font, pb.ClientRectangle, Color.Gray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
		}

		private void ScalePanel_Paint(object sender, PaintEventArgs e)
		{
			Panel s = (Panel)sender;
			FileRec page = (FileRec)s.Tag;
			bool horz = s == page.HScale;
			Point sp = page.layCanvas.AutoScrollPosition;
			// Inch 0 is the page edge (150 units in); a tick every tenth of an inch.
			float o = 150 * page.fZoom + (horz ? sp.X : sp.Y);
			float step = 10 * page.fZoom;
			int len = horz ? s.Width : s.Height;
			using (Pen pen = new Pen(clScaleText))
			using (SolidBrush b = new SolidBrush(clScaleText))
			{
				// Starts at the first tick that is not left of or above the ruler and stops at its
				// far end. At zoom 1 with no scroll, o is 150 and step 10, so tick t sits at 150 +
				// 10t px.
				for (int t = Math.Max(0, (int)Math.Ceiling(-o / step)); o + t * step < len; t++)
				{
					float x = o + t * step;
					int m = t % 10;
					// Ticks are 10 px at each inch, 6 at each half inch and 3 otherwise. Short
					// ticks are dropped when l * step < 12: at zoom 0.3 (step 3) the tenth ticks
					// go (9) but the half-inch ticks stay (18).
					int l = m == 0 ? 10 : (m == 5 ? 6 : 3);
					if (m != 0 && l * step < 12) continue;
					if (horz)
						e.Graphics.DrawLine(pen, x, 20 - l, x, 20);
					else
						e.Graphics.DrawLine(pen, 20 - l, x, 20, x);
					if (m == 0)
					{
						// t / 10 is the inch number, drawn just right of or below its tick.
						string n = (t / 10).ToString(appCulture);
						if (horz)
							e.Graphics.DrawString(n, s.Font, b, x + 1, 0);
						else
							e.Graphics.DrawString(n, s.Font, b, 0, x + 1);
					}
				}
			}
		}
		#endregion

		#region LAYOUT
		/// <summary>
		/// Calls nest: only the first suspends the canvas layout, and each Suspend needs one
		/// Resume.
		/// </summary>
		internal void Suspend()
		{
			if (SuspendCount++ == 0 && CurrentPage != null)
				CurrentPage.layCanvas.SuspendLayout();
		}

		internal void Resume()
		{
			// An unmatched Resume does nothing rather than driving the count negative; the last
			// matching call resumes layout and repaints the canvas at once.
			if (SuspendCount > 0 && --SuspendCount == 0 && CurrentPage != null)
			{
				CurrentPage.layCanvas.ResumeLayout();
				CurrentPage.layCanvas.Refresh();
			}
		}

		/// <summary>
		/// Places the page 150 zoomed units in from the canvas origin, shifted by the scroll
		/// position: at zoom 0.5 an 850 x 1100 page is 425 x 550 px at (75, 75) unscrolled. The
		/// same 150-unit margin is kept past the far edges as AutoScrollMargin.
		/// </summary>
		private void ResizePage()
		{
			float z = CurrentPage.fZoom;
			Point sp = CurrentPage.layCanvas.AutoScrollPosition;
			int x = (int)(150 * z) + sp.X;
			int y = (int)(150 * z) + sp.Y;
			int w = (int)(CurrentPage.iWidth * z);
			int h = (int)(CurrentPage.iHeight * z);
			CurrentPage.layPage.SetBounds(x, y, w, h);
			// The border is one pixel wider than the page on every side (see Border_MouseMove).
			CurrentPage.layBorder.SetBounds(x - 1, y - 1, w + 2, h + 2);
			CurrentPage.layCanvas.AutoScrollMargin = new Size((int)(150 * z), (int)(150 * z));
			DrawScale();
		}

		/// <summary>
		/// Applies the ruler colour and visibility options to every page, then re-lays the current
		/// page's rulers.
		/// </summary>
		private void DrawScale()
		{
			for (int i = 0; i < layTabControl.TabPages.Count; i++)
			{
				FileRec page = (FileRec)layTabControl.TabPages[i].Tag;
				foreach (Panel s in new Panel[] { page.HScale, page.VScale })
				{
					s.BackColor = clScaleBack;
					s.Visible = bShowScale;
					s.Invalidate();
				}
			}
			Canvas_Scroll(null, null);
		}

		private void Canvas_Scroll(object sender, ScrollEventArgs e)
		{
			if (CurrentPage == null) return;
			// The rulers stay at the top and left of the visible area, no larger than it, so they
			// never widen the scroll range.
			Size cs = CurrentPage.layCanvas.ClientSize;
			CurrentPage.HScale.SetBounds(0, 0, cs.Width, 20);
			CurrentPage.VScale.SetBounds(0, 0, 20, cs.Height);
			// Brought to front on every call, so item panels never cover the rulers.
			CurrentPage.HScale.BringToFront();
			CurrentPage.VScale.BringToFront();
			CurrentPage.HScale.Invalidate();
			CurrentPage.VScale.Invalidate();
		}
		#endregion

		#region HELPERS
		internal static int IntParse(string s)
		{
			return IntParse(s, 0);
		}

		internal static int IntParse(string s, int def)
		{
			// A decimal part is cut off: "12.7" gives 12.
			double d;
			// A value outside the int range gives the default instead of overflowing; the decimal
			// separator follows appCulture.
			if (double.TryParse(s, NumberStyles.Float, appCulture, out d) && d > int.MinValue && d < int.MaxValue)
				return (int)d;
			return def;
		}

		internal static double DoubleParse(string s, double def)
		{
			double d;
			// Unlike IntParse, thousands separators are accepted and the range is not checked.
			if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, appCulture, out d))
				return d;
			return def;
		}

		internal static string GetAttr(XmlAttributeCollection ac, string name)
		{
			// A missing attribute, or a node with no attribute collection, reads as an empty
			// string, never null.
			XmlNode a = ac == null ? null : ac.GetNamedItem(name);
			return a == null ? "" : a.Value;
		}

		internal static FontStyle ParseFontStyle(string s)
		{
			// Reads Font.Style text ("Bold, Italic") and ReadStubFile's "Bold " form.
			FontStyle fs = FontStyle.Regular;
			FontStyle f;
			foreach (string p in (s ?? "").Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// Matching ignores case and unknown words are skipped: "Bold, Italic" gives Bold |
				// Italic, and null or empty gives Regular.
				if (Enum.TryParse(p, true, out f)) fs |= f;
			}
			return fs;
		}
		#endregion

		#region OPTIONS
		void ceFieldBack_EditValueChanged(object sender, EventArgs e)
		{
			// The editor may hold a Color or a value whose text is a colour name; either way the
			// name is saved under \Color and the items are repainted.
			clFieldBack = ((object)ceFieldBack.EditValue).GetType() == typeof(Color) ? (Color)ceFieldBack.EditValue : Color.FromName(ceFieldBack.EditValue.ToString());
			SetReg(@"\Color", "FieldBack", clFieldBack.Name);
			RepaintItems();
		}

		void ceFieldBorder_EditValueChanged(object sender, EventArgs e)
		{
			clFieldBorder = ((object)ceFieldBorder.EditValue).GetType() == typeof(Color) ? (Color)ceFieldBorder.EditValue : Color.FromName(ceFieldBorder.EditValue.ToString());
			SetReg(@"\Color", "FieldBorder", clFieldBorder.Name);
			RepaintItems();
		}

		void ceSelected_EditValueChanged(object sender, EventArgs e)
		{
			clSelected = ((object)ceSelected.EditValue).GetType() == typeof(Color) ? (Color)ceSelected.EditValue : Color.FromName(ceSelected.EditValue.ToString());
			SetReg(@"\Color", "Selected", clSelected.Name);
			RepaintItems();
		}

		/// <summary>
		/// Reapplies selection colours through cContents_SelectionChanged and repaints the canvas
		/// with all its children; with no page open it does nothing.
		/// </summary>
		private void RepaintItems()
		{
			if (CurrentPage == null) return;
			cContents_SelectionChanged(null, null);
			CurrentPage.layCanvas.Invalidate(true);
		}

		void cbTraceOptions_EditValueChanged(object sender, EventArgs e)
		{
			string s = cbTraceOptions.EditValue as string;
			// The five levels in TraceLevel order; any other text turns tracing off.
			int level = Array.IndexOf(new string[] { "Trace Off", "Trace Errors", "Trace Warnings", "Trace Info", "Trace Verbose" }, s);
			if (level < 0)
			{
				level = 0;
				s = "Trace Off";
			}
			// The list index maps straight onto TraceLevel, from 0 for Off to 4 for Verbose.
			TraceLevelSwitch.Level = (TraceLevel)level;
			SetReg("", "TraceLevelSwitch", s);
			StartTrace();
			// The switch is already set here, so this line is written only when Info or Verbose
			// was chosen.
			Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Trace Level: " + s);
		}

		void btnTraceMark_ItemClick(object sender, ItemClickEventArgs e)
		{
			MarkTrace();
		}
		#endregion
	}
}
