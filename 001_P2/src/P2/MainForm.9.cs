/*
 * Turns edits in the property grid into undo records and keeps each page's undo and redo lists.
 * UpdateCell checks and parses the edited value, builds one UndoRec with an entry per changed
 * item, applies it with ApplyUndo and pushes it. Undo and redo pop a record from one list, apply
 * it backwards or forwards, and move it to the other list. Each TagRec holds From* copies of its
 * values: PosUndo records From* to current and then catches From* up, and ApplyUndo writes both,
 * so the next record starts from the applied state. Add and Delete records keep each item as XML;
 * AddDelete rebuilds the item and points every record at the new TagRec.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using DevExpress.XtraBars;
using DevExpress.XtraTreeList.Nodes;

namespace P2
{
	public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
	{
		#region UPDATE CELL
		/// <summary>
		/// Applies an edited property row to the page (nothing selected) or to every selected item
		/// whose type shows that row, as one undo record. Unchanged or unparsable values record
		/// nothing.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void UpdateCell(TreeListNode row, object value)
		{
			if (CurrentPage == null || row == null) return;
			string label = (string)row[0];
			// The value is compared as text; the numeric and bool parses are tried up front and
			// used only by the cases that need them.
			string s = Convert.ToString(value, appCulture) ?? "";
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "UpdateCell: " + label + " = " + s);
			double d;
			bool isNum = double.TryParse(s, NumberStyles.Float, appCulture, out d);
			bool b;
			bool isBool = bool.TryParse(s, out b);
			UndoRec rec = new UndoRec();
			// With nothing selected the edit is to the page itself; only the stub name and page
			// size are handled then, and their entries carry no item tag.
			if (CurrentPage.cContents.Selection.Count < 1)
			{
				if (label == "Stub File Name")
				{
					rec.Type = UndoType.StubName;
					if (s != CurrentPage.StubName) rec.List.Add(new UndoRecStubName { OldStubName = CurrentPage.StubName, NewStubName = s });
				}
				else if ((label == "Page Width" || label == "Page Height") && isNum)
				{
					rec.Type = UndoType.PageSize;
					UndoRecPageSize p = new UndoRecPageSize { OldWidth = CurrentPage.dWidth, OldHeight = CurrentPage.dHeight, NewWidth = CurrentPage.dWidth, NewHeight = CurrentPage.dHeight };
					if (label == "Page Width") p.NewWidth = d; else p.NewHeight = d;
					if (p.NewWidth != p.OldWidth || p.NewHeight != p.OldHeight) rec.List.Add(p);
				}
			}
			else
			{
				// Lock is the default flag, so the "Lock" row needs no flag of its own; labels not
				// listed below end the edit.
				FlagType flag = FlagType.Lock;
				switch (label)
				{
					case "Left": case "Top": rec.Type = UndoType.Move; break;
					case "Width": case "Height": rec.Type = UndoType.Size; break;
					case "Font": rec.Type = UndoType.Font; break;
					case "Region Name": case "Text": rec.Type = UndoType.Text; break;
					case "Alignment": rec.Type = UndoType.Align; break;
					case "Date Format": rec.Type = UndoType.Date; break;
					case "Line Style": rec.Type = UndoType.LineStyle; break;
					case "Overflow Type": rec.Type = UndoType.Overflow; break;
					case "Fill Character": rec.Type = UndoType.FillChar; break;
					case "Fill Alignment": rec.Type = UndoType.PadAlign; break;
					case "MICR Horizontal Adjustment": case "MICR Vertical Adjustment": rec.Type = UndoType.MICRAdjust; break;
					case "Picture Name": rec.Type = UndoType.Picture; break;
					case "White on Black": rec.Type = UndoType.Flag; flag = FlagType.WhiteOnBlack; break;
					case "Upside Down": rec.Type = UndoType.Flag; flag = FlagType.UpsideDown; break;
					case "Backwards": rec.Type = UndoType.Flag; flag = FlagType.Backwards; break;
					case "Vertical": rec.Type = UndoType.Flag; flag = FlagType.Vertical; break;
					case "Total Line": rec.Type = UndoType.Flag; flag = FlagType.TotalLine; break;
					case "Hide When Empty": rec.Type = UndoType.Flag; flag = FlagType.HideWhenEmpty; break;
					case "Suppress Currency Symbol": rec.Type = UndoType.Flag; flag = FlagType.SuppressCurrency; break;
					case "MICR Line": rec.Type = UndoType.Flag; flag = FlagType.MICRLine; break;
					case "Preserve Aspect Ratio": rec.Type = UndoType.Flag; flag = FlagType.AspectRatio; break;
					case "Lock": rec.Type = UndoType.Flag; break;
					default: return;
				}
				Font font = null;
				Color color = Color.Empty;
				switch (rec.Type)
				{
					// A value that cannot be parsed for the record type ends the edit with nothing
					// recorded.
					case UndoType.Move: case UndoType.Size: case UndoType.MICRAdjust: if (!isNum) return; break;
					case UndoType.Flag: if (!isBool) return; break;
					// Blank entries are the date combo's separators and the shown value of a mixed
					// multi-selection.
					case UndoType.Align: case UndoType.PadAlign: case UndoType.Date: case UndoType.LineStyle: case UndoType.Overflow: if (s.Length == 0) return; break;
					// An empty fill character is accepted; more than one character is refused.
					case UndoType.FillChar: if (s.Length > 1) return; break;
					case UndoType.Font:
						// "Name, Size, Color, Style" as Prop2 shows it; the style may hold commas.
						string[] p = s.Split(new char[] { ',' }, 4);
						float size;
						int argb;
						// The split keeps at most four parts, so "Arial, 10, Black, Bold, Italic"
						// leaves "Bold, Italic" as the style. A missing part, or a size that fails
						// to parse or is zero or less, ends the edit.
						if (p.Length < 4 || !float.TryParse(p[1].Trim(), NumberStyles.Float, appCulture, out size) || size <= 0) return;
						// A colour is either a known colour name or a hexadecimal ARGB number.
						color = Color.FromName(p[2].Trim());
						if (!color.IsKnownColor)
						{
							if (!int.TryParse(p[2].Trim(), NumberStyles.HexNumber, appCulture, out argb)) return;
							color = Color.FromArgb(argb);
						}
						font = new Font(p[0].Trim(), size, ParseFontStyle(p[3].Trim()));
						break;
					case UndoType.Picture:
						try
						{
							// A path to an existing file loads the image and stores it in the
							// page's Images under its bare file name, which becomes the value;
							// otherwise the value must already be a key there. A failed load is
							// traced and records nothing.
							if (File.Exists(s))
							{
								Image img = Image.FromFile(s);
								s = Path.GetFileName(s);
								CurrentPage.Images[s] = img;
							}
							else if (!CurrentPage.Images.ContainsKey(s)) return;
						}
						catch (Exception ex)
						{
							Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Picture: " + s + " " + ex.Message);
							return;
						}
						break;
				}
				ArrayList items = new ArrayList();
				for (int i = 0; i < CurrentPage.cContents.Selection.Count; i++)
				{
					TagRec t = CurrentPage.cContents.Selection[i].Tag as TagRec;
					// Items whose type does not show this row are skipped, so a mixed selection
					// changes only the items that have it.
					if (t == null || !HasRow((string)t.tNode[1], label)) continue;
					switch (rec.Type)
					{
						case UndoType.Move:
						case UndoType.Size:
							// Grid values are in hundredths, with a 150 offset on Left and Top:
							// 1.25 gives 125, so Left becomes 275. The items are changed here, and
							// PosUndo records the From* to new values afterwards.
							int v = (int)Math.Round(d * 100);
							switch (label)
							{
								case "Left": if (t.Left == v + 150) continue; t.Left = v + 150; break;
								case "Top": if (t.Top == v + 150) continue; t.Top = v + 150; break;
								case "Width": if (t.Width == v) continue; t.Width = v; break;
								default: if (t.Height == v) continue; t.Height = v; break;
							}
							items.Add(t);
							break;
						case UndoType.Font:
							// Compares against FontSize rather than the control's font size, which
							// ApplyUndo scales by zoom.
							if (t.Ctl3 == null || (t.Ctl3.Font.Name == font.Name && t.FontSize == font.Size && t.Ctl3.ForeColor == color && t.Ctl3.Font.Style == font.Style)) continue;
							rec.List.Add(new UndoRecFont { Tag = t, FromFont = new Font(t.Ctl3.Font.Name, t.FontSize, t.Ctl3.Font.Style), FromSize = t.FontSize, FromColor = t.Ctl3.ForeColor, ToFont = font, ToSize = font.Size, ToColor = color });
							break;
						case UndoType.Flag:
							// Equal values are skipped, so the old value is always the opposite of
							// the new one.
							if (FlagRef(t, flag, false) == b) continue;
							rec.List.Add(new UndoRecFlag { Tag = t, Flag = flag, OldFlag = !b, NewFlag = b });
							break;
						case UndoType.MICRAdjust:
							// Starts the new values at the old ones, so only the edited axis
							// changes.
							UndoRecMICRAdjust m = new UndoRecMICRAdjust { Tag = t, OldAdjustH = t.MICRAdjustH, OldAdjustV = t.MICRAdjustV, NewAdjustH = t.MICRAdjustH, NewAdjustV = t.MICRAdjustV };
							if (label == "MICR Horizontal Adjustment") m.NewAdjustH = d; else m.NewAdjustV = d;
							if (m.NewAdjustH != m.OldAdjustH || m.NewAdjustV != m.OldAdjustV) rec.List.Add(m);
							break;
						default:
							string from = GetStr(rec.Type, t);
							if (from != s) rec.List.Add(StrRec(rec.Type, t, from, s));
							break;
					}
				}
				// PosUndo builds the record from each item's From* fields to the values just set
				// and moves From* up; unchanged items were never added.
				if (rec.Type == UndoType.Move || rec.Type == UndoType.Size) rec = PosUndo(items, rec.Type);
			}
			// Applying forwards redraws the items and writes their From* copies before the record
			// is pushed.
			if (rec.List.Count == 0) return;
			ApplyUndo(rec, false);
			PushUndo(rec);
		}

		/// <summary>
		/// True when the item type shows the row in SingleProperties/MultiProperties.
		/// </summary>
		private static bool HasRow(string type, string label)
		{
			// Labels not listed here, such as Left, Top, Width and Lock, are shown for every type.
			switch (label)
			{
				case "Height": return type != "Line" && type != "Signature Line";
				case "Region Name": return type == "Check Region" || type == "Stub Region";
				case "Text": return type == "Label" || type == "Overflow";
				case "Overflow Type": return type == "Overflow";
				case "Font": case "White on Black": case "Alignment": case "Upside Down": case "Backwards": case "Vertical":
					return type == "Label" || type == "Overflow" || type.StartsWith("Single", StringComparison.Ordinal) || type.StartsWith("Multi", StringComparison.Ordinal);
				case "Hide When Empty": return type.EndsWith("Currency", StringComparison.Ordinal) || type == "Multi Numeric";
				case "Suppress Currency Symbol": return type.EndsWith("Currency", StringComparison.Ordinal);
				case "Total Line": return type == "Multi Numeric" || type == "Multi Currency";
				case "MICR Line": case "MICR Horizontal Adjustment": case "MICR Vertical Adjustment": return type == "Check Region";
				case "Picture Name": case "Preserve Aspect Ratio": return type == "Picture" || type == "Picture Field";
				case "Line Style": return type == "Box" || type == "Line" || type == "Signature Line";
				case "Date Format": return type == "Single Date" || type == "Multi Date";
				case "Fill Character": case "Fill Alignment": return type == "Single Text" || type == "Single Currency" || type.StartsWith("Multi Text", StringComparison.Ordinal);
				default: return true;
			}
		}
		#endregion

		#region UNDO RECORDS
		internal void AddUndoAdd()
		{
			AddUndoXml(UndoType.Add);
		}

		internal void AddUndoDelete()
		{
			AddUndoXml(UndoType.Delete);
		}

		/// <summary>
		/// One record for the selected items, each kept as its XML so it can be built again.
		/// </summary>
		private void AddUndoXml(UndoType type)
		{
			// Takes every tagged item in the current selection, so it must be called while the
			// items are selected and still in the tree.
			UndoRec rec = new UndoRec { Type = type };
			for (int i = 0; i < CurrentPage.cContents.Selection.Count; i++)
			{
				TreeListNode node = CurrentPage.cContents.Selection[i];
				TagRec tag = node.Tag as TagRec;
				if (tag == null) continue;
				if (type == UndoType.Add)
				{
					rec.List.Add(new UndoRecAdd { Tag = tag, Type = (string)node[1], Xml = CreateXmlString(tag) });
				}
				else
				{
					int index = 0;
					// A deleted item's index is the count of siblings before it; AddDelete uses it
					// to put the item back.
					for (TreeListNode n = node.PrevNode; n != null; n = n.PrevNode) index++;
					rec.List.Add(new UndoRecDelete { Tag = tag, Type = (string)node[1], Xml = CreateXmlString(tag), FromIndex = index });
				}
			}
			PushUndo(rec);
		}

		internal void AddUndoMove(ArrayList nodes)
		{
			PushUndo(PosUndo(nodes, UndoType.Move));
		}

		internal void AddUndoSize(ArrayList nodes)
		{
			PushUndo(PosUndo(nodes, UndoType.Size));
		}

		/// <summary>
		/// Records From* -> current for each node (TreeListNode or TagRec), then From* = current.
		/// </summary>
		private UndoRec PosUndo(ArrayList nodes, UndoType type)
		{
			UndoRec rec = new UndoRec { Type = type };
			foreach (object o in nodes)
			{
				TreeListNode n = o as TreeListNode;
				// Accepts tree nodes (MoveList and the resize list) or TagRecs (UpdateCell's
				// items); other entries are skipped.
				TagRec t = n != null ? n.Tag as TagRec : o as TagRec;
				if (t == null) continue;
				if (type == UndoType.Move)
					rec.List.Add(new UndoRecMove { Tag = t, FromTop = t.FromTop, FromLeft = t.FromLeft, ToTop = t.Top, ToLeft = t.Left });
				else
					rec.List.Add(new UndoRecSize { Tag = t, FromTop = t.FromTop, FromLeft = t.FromLeft, FromWidth = t.FromWidth, FromHeight = t.FromHeight, ToTop = t.Top, ToLeft = t.Left, ToWidth = t.Width, ToHeight = t.Height });
				// From* now match the current values, so the next record starts from here.
				t.FromTop = t.Top;
				t.FromLeft = t.Left;
				t.FromWidth = t.Width;
				t.FromHeight = t.Height;
			}
			return rec;
		}

		private void PushUndo(UndoRec rec)
		{
			// Empty records are dropped, so edits that changed nothing do not show in the change
			// count.
			if (rec.List.Count == 0) return;
			CurrentPage.UndoList.Add(rec);
			// A new change clears the redo list, since the states it held can no longer be
			// reached.
			CurrentPage.RedoList.Clear();
			ChangeCount();
		}

		internal void ChangeCount()
		{
			// Counts the records in the undo list, so undoing lowers the shown change count.
			int n = CurrentPage == null ? 0 : CurrentPage.UndoList.Count;
			lblChanges.Caption = "Changes: " + n.ToString(appCulture);
			EditUndo.Enabled = n > 0;
			EditRedo.Enabled = CurrentPage != null && CurrentPage.RedoList.Count > 0;
		}
		#endregion

		#region UNDO REDO
		private void EditUndo_ItemClick(object sender, ItemClickEventArgs e)
		{
			UndoRedo(true);
		}

		private void EditRedo_ItemClick(object sender, ItemClickEventArgs e)
		{
			UndoRedo(false);
		}

		/// <summary>
		/// Pops the last record of one list, applies it backwards (undo) or forwards and pushes it
		/// on the other list.
		/// </summary>
		private void UndoRedo(bool undo)
		{
			if (CurrentPage == null) return;
			ArrayList list = undo ? CurrentPage.UndoList : CurrentPage.RedoList;
			if (list.Count == 0) return;
			UndoRec rec = (UndoRec)list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, (undo ? "Undo " : "Redo ") + rec.Type);
			// Items are removed when undoing an Add or redoing a Delete, and rebuilt when redoing
			// an Add or undoing a Delete.
			if (rec.Type == UndoType.Add || rec.Type == UndoType.Delete)
				AddDelete(rec, undo == (rec.Type == UndoType.Add));
			else
				ApplyUndo(rec, undo);
			(undo ? CurrentPage.RedoList : CurrentPage.UndoList).Add(rec);
			ChangeCount();
			ShowProperties();
		}

		/// <summary>
		/// Removes the record's items (undo of Add, redo of Delete) or builds them again from
		/// their XML; a rebuilt item's new TagRec replaces the old one in every record.
		/// </summary>
		private void AddDelete(UndoRec rec, bool remove)
		{
			// NoRefresh keeps the selection handler from running for each node; it runs once at
			// the end instead.
			NoRefresh = true;
			CurrentPage.cContents.Selection.Clear();
			foreach (UndoRecBase b in rec.List)
			{
				if (!remove)
				{
					UndoRecAdd a = b as UndoRecAdd;
					UndoRecDelete r = b as UndoRecDelete;
					string type = a != null ? a.Type : r.Type;
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(a != null ? a.Xml : r.Xml);
					// A rebuilt item gets a new TagRec, so every entry in both lists that held the
					// old one is pointed at the new one; later undo and redo steps then act on the
					// live item.
					TagRec t = (type == "Check Region" || type == "Stub Region") ? ShowRegion(doc.DocumentElement) : ShowNode(doc.DocumentElement);
					foreach (ArrayList list in new ArrayList[] { CurrentPage.UndoList, CurrentPage.RedoList })
						foreach (UndoRec u in list)
							foreach (UndoRecBase x in u.List)
								if (x.Tag == b.Tag) x.Tag = t;
					b.Tag = t;
				}
				// Selecting the items lets DeleteFields act on them, and leaves restored items
				// selected.
				b.Tag.tNode.Selected = true;
			}
			NoRefresh = false;
			if (remove)
			{
				DeleteFields(false);
			}
			else
			{
				CheckRegions();
				// A deleted item goes back to its place among its siblings, in rising order.
				foreach (UndoRecDelete r in rec.List.OfType<UndoRecDelete>().OrderBy(d => d.FromIndex))
					CurrentPage.cContents.SetNodeIndex(r.Tag.tNode, r.FromIndex);
				BoxZOrder();
			}
			cContents_SelectionChanged(null, null);
		}

		/// <summary>
		/// Applies a property, position or page record backwards (undo) or forwards; From* take the
		/// applied values.
		/// </summary>
		private void ApplyUndo(UndoRec rec, bool undo)
		{
			Suspend();
			foreach (UndoRecBase b in rec.List)
			{
				// Page-size and stub-name entries carry no tag, so t is null for them.
				TagRec t = b.Tag;
				switch (rec.Type)
				{
					case UndoType.Move:
						UndoRecMove m = (UndoRecMove)b;
						// Writing From* as well keeps PosUndo's next record starting from the
						// applied state.
						t.Top = t.FromTop = undo ? m.FromTop : m.ToTop;
						t.Left = t.FromLeft = undo ? m.FromLeft : m.ToLeft;
						break;
					case UndoType.Size:
						UndoRecSize z = (UndoRecSize)b;
						t.Top = t.FromTop = undo ? z.FromTop : z.ToTop;
						t.Left = t.FromLeft = undo ? z.FromLeft : z.ToLeft;
						t.Width = t.FromWidth = undo ? z.FromWidth : z.ToWidth;
						t.Height = t.FromHeight = undo ? z.FromHeight : z.ToHeight;
						break;
					case UndoType.Font:
						UndoRecFont f = (UndoRecFont)b;
						// FromFont keeps the unscaled font, while the control gets FontSize times
						// zoom, so size 10 at zoom 1.5 shows at 15.
						t.FromFont = undo ? f.FromFont : f.ToFont;
						t.FontSize = t.FromSize = undo ? f.FromSize : f.ToSize;
						t.Ctl3.ForeColor = t.FromColor = undo ? f.FromColor : f.ToColor;
						t.Ctl3.Font = new Font(t.FromFont.Name, t.FontSize * CurrentPage.fZoom, t.FromFont.Style);
						break;
					case UndoType.Flag:
						UndoRecFlag g = (UndoRecFlag)b;
						// RedrawTag shows the MICR strip, total line and picture size mode by the flags.
						FlagRef(t, g.Flag, false) = FlagRef(t, g.Flag, true) = undo ? g.OldFlag : g.NewFlag;
						break;
					case UndoType.MICRAdjust:
						UndoRecMICRAdjust a = (UndoRecMICRAdjust)b;
						t.MICRAdjustH = t.FromMICRAdjustH = undo ? a.OldAdjustH : a.NewAdjustH;
						t.MICRAdjustV = t.FromMICRAdjustV = undo ? a.OldAdjustV : a.NewAdjustV;
						break;
					case UndoType.PageSize:
						UndoRecPageSize p = (UndoRecPageSize)b;
						CurrentPage.dWidth = undo ? p.OldWidth : p.NewWidth;
						CurrentPage.dHeight = undo ? p.OldHeight : p.NewHeight;
						// The whole-number page size is in hundredths: 8.5 becomes 850.
						CurrentPage.iWidth = (int)Math.Round(CurrentPage.dWidth * 100);
						CurrentPage.iHeight = (int)Math.Round(CurrentPage.dHeight * 100);
						ResizePage();
						break;
					default:
						SetStr(rec.Type, t, StrVal(b, undo));
						break;
				}
				if (t != null) RedrawTag(t);
			}
			// Regions and z-order are rechecked only after moves and resizes.
			if (rec.Type == UndoType.Move || rec.Type == UndoType.Size)
			{
				CheckRegions();
				BoxZOrder();
			}
			Resume();
		}
		#endregion

		#region VALUE HELPERS
		/// <summary>
		/// Returns a reference to the current flag field, or to its From* copy when from is true,
		/// so callers can read or assign it. Outline has one field for both; any other flag value,
		/// including Lock, maps to the Lock fields.
		/// </summary>
		private static ref bool FlagRef(TagRec t, FlagType f, bool from)
		{
			switch (f)
			{
				case FlagType.TotalLine: return ref (from ? ref t.FromTotalLine : ref t.TotalLine);
				case FlagType.HideWhenEmpty: return ref (from ? ref t.FromHideWhenEmpty : ref t.HideWhenEmpty);
				case FlagType.MICRLine: return ref (from ? ref t.FromMICRLine : ref t.MICRLine);
				case FlagType.SuppressCurrency: return ref (from ? ref t.FromSuppressCurrency : ref t.SuppressCurrency);
				case FlagType.WhiteOnBlack: return ref (from ? ref t.FromWhiteOnBlack : ref t.WhiteOnBlack);
				case FlagType.UpsideDown: return ref (from ? ref t.FromUpsideDown : ref t.UpsideDown);
				case FlagType.Backwards: return ref (from ? ref t.FromBackwards : ref t.Backwards);
				case FlagType.Vertical: return ref (from ? ref t.FromVertical : ref t.Vertical);
				case FlagType.AspectRatio: return ref (from ? ref t.FromAspectRatio : ref t.AspectRatio);
				case FlagType.Outline: return ref t.Outline;
				default: return ref (from ? ref t.FromLock : ref t.Lock);
			}
		}

		/// <summary>
		/// Returns the current string value for the record type; Picture and any unlisted type fall
		/// to FileName.
		/// </summary>
		private string GetStr(UndoType type, TagRec t)
		{
			switch (type)
			{
				case UndoType.Text: return (string)t.tNode[0];
				case UndoType.FillChar: return t.FillChar;
				case UndoType.Align: return t.Align;
				case UndoType.PadAlign: return t.PadAlign;
				case UndoType.Overflow: return t.OverflowFlag;
				case UndoType.Date: return t.DateFormat;
				case UndoType.LineStyle: return t.LineStyle;
				default: return t.FileName;
			}
		}

		private void SetStr(UndoType type, TagRec t, string v)
		{
			switch (type)
			{
				case UndoType.Text:
					// The tree's first column holds the item's name; Label and Overflow items also
					// show it as their text.
					t.tNode[0] = v;
					t.FromText = v;
					if ((string)t.tNode[1] == "Label" || (string)t.tNode[1] == "Overflow") t.Text = v;
					break;
				case UndoType.FillChar: t.FillChar = t.FromFillChar = v; break;
				case UndoType.Align: t.Align = t.FromAlign = v; break;
				case UndoType.PadAlign: t.PadAlign = t.FromPadAlign = v; break;
				case UndoType.Overflow: t.OverflowFlag = t.FromOverflow = v; break;
				case UndoType.Date: t.DateFormat = t.FromDateFormat = v; break;
				case UndoType.LineStyle: t.LineStyle = t.FromLineStyle = v; break;
				case UndoType.Picture: t.FileName = t.FromPicture = v; break;
				case UndoType.StubName:
					// A stub name entry has no tag; it renames the page and its tab.
					CurrentPage.StubName = v;
					CurrentPage.layTabPage.Text = v;
					break;
			}
		}

		private static UndoRecBase StrRec(UndoType type, TagRec t, string from, string to)
		{
			switch (type)
			{
				// Align and PadAlign share one record class; the UndoRec's Type decides which
				// field SetStr writes.
				case UndoType.Align: case UndoType.PadAlign: return new UndoRecAlign { Tag = t, OldAlign = from, NewAlign = to };
				case UndoType.Overflow: return new UndoRecOverflow { Tag = t, OldOverflow = from, NewOverflow = to };
				case UndoType.Date: return new UndoRecDate { Tag = t, OldDateFormat = from, NewDateFormat = to };
				case UndoType.LineStyle: return new UndoRecLineStyle { Tag = t, OldLineStyle = from, NewLineStyle = to };
				case UndoType.Picture: return new UndoRecPicture { Tag = t, FromPicture = from, ToPicture = to };
				// Text and any other unlisted type use UndoRecText.
				default: return new UndoRecText { Tag = t, FromText = from, ToText = to };
			}
		}

		private static string StrVal(UndoRecBase b, bool undo)
		{
			// Chooses by the entry's runtime class; any entry not listed must be an UndoRecText.
			switch (b)
			{
				case UndoRecAlign a: return undo ? a.OldAlign : a.NewAlign;
				case UndoRecOverflow o: return undo ? o.OldOverflow : o.NewOverflow;
				case UndoRecDate d: return undo ? d.OldDateFormat : d.NewDateFormat;
				case UndoRecLineStyle l: return undo ? l.OldLineStyle : l.NewLineStyle;
				case UndoRecPicture p: return undo ? p.FromPicture : p.ToPicture;
				case UndoRecStubName s: return undo ? s.OldStubName : s.NewStubName;
				default: UndoRecText x = (UndoRecText)b; return undo ? x.FromText : x.ToText;
			}
		}
		#endregion
	}
}
