/*
 * Keeps the form's layout editor consistent and drives its property grid. BoxZOrder restacks Box
 * fields so a box that lies inside another sits in front of it, with regions, the page and the
 * border behind. CheckMyRegion, CheckRegions, CheckRegion and CheckUnassigned move field nodes in
 * the contents tree so each field sits under the region whose control fully holds it, or under
 * tUnassigned. ShowProperties rebuilds cProperties from the current selection, and the edit
 * handlers at the end pick an editor per row and pass changed values to UpdateCell. The TRACE
 * symbol defined here makes the Trace.WriteLineIf calls in this file compile in; they log only
 * when TraceLevelSwitch allows verbose output.
 */
#define DEBUG
#define TRACE

using System;
using System.IO;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Diagnostics;

using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using P2;
using ZalvarioPE;


using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars.Ribbon;


namespace P2
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Restacks every Box field on the current page by containment, then pushes regions, the
        /// page and the border behind all boxes. The result depends on the order of the SendToBack
        /// calls, so the list is sorted before any control is touched.
        /// </summary>
        private void BoxZOrder()
        {
            // Suspend and Resume bracket the whole restack, so that the many SendToBack calls
            // below run between them.
            Suspend();

            // arrayBoxes is rebuilt from scratch on each call, so boxes that have been deleted or
            // retyped drop out of it.
            CurrentPage.arrayBoxes.Clear();
            // Only two levels are walked: top-level nodes and their direct children. Fields are
            // expected to hang directly under a region node.
            for (TreeListNode tRegion = CurrentPage.cContents.Nodes.FirstNode; tRegion != null; tRegion = tRegion.NextNode)
            {
                for (TreeListNode tField = tRegion.FirstNode; tField != null; tField = tField.NextNode)
                {
                    TagRec tag = (TagRec)tField.Tag;
                    // Column 1 holds the field type name, and only fields whose type is exactly
                    // "Box" take part in the ordering.
                    if ((string)tField[1] == "Box") 
                        CurrentPage.arrayBoxes.Add(tag);
                }
            }

            // With zero or one box there is nothing to order, but the stacking steps below still
            // run.
            if (CurrentPage.arrayBoxes.Count > 1)
            {
                // Each box at index i is compared with the boxes before it, in list order. The
                // first earlier box that holds it decides where it moves.
                for (int i = 1; i < CurrentPage.arrayBoxes.Count; i++)
                {
                    TagRec tagInner = (TagRec)CurrentPage.arrayBoxes[i];
                    for (int j = 0; j < i; j++)
                    {
                        TagRec tagOuter = (TagRec)CurrentPage.arrayBoxes[j];

                        // The containment test counts shared edges as inside. For example, Outer
                        // at Top 0, Left 0, 100x100 and Inner at Top 10, Left 10, 20x20 gives
                        // 10>=0, 10>=0, 30<=100 and 30<=100, so Inner is moved in front of Outer.
                        if ((tagInner.Ctl.Top >= tagOuter.Ctl.Top) && 
                            (tagInner.Ctl.Left >= tagOuter.Ctl.Left) &&
                            (tagInner.Ctl.Top + tagInner.Ctl.Height <= tagOuter.Ctl.Top + tagOuter.Ctl.Height) && 
                            (tagInner.Ctl.Left + tagInner.Ctl.Width <= tagOuter.Ctl.Left + tagOuter.Ctl.Width))
                        {
                            // RemoveAt followed by Insert shifts the boxes between j and i up by
                            // one; tagInner now comes before every box that holds it, and index i
                            // holds another box, so the search for tagInner ends here.
                            CurrentPage.arrayBoxes.RemoveAt(i);
                            CurrentPage.arrayBoxes.Insert(j, tagInner);
                            break;
                        }
                    }
                }
            }
            // Each SendToBack puts its control behind all its siblings, so the last box in the
            // list ends up furthest back. With [Inner, Outer], Inner is sent back first and Outer
            // then goes behind it, leaving Inner visible on top.
            for (int i = 0; i < CurrentPage.arrayBoxes.Count; i++)
            {
                TagRec tag = (TagRec)CurrentPage.arrayBoxes[i];
                tag.Ctl.SendToBack();
            }

            // Regions are sent back after the boxes, so every region panel lies behind every box.
            // The last region in RegionList ends up furthest back among them.
            for (int jj = 0; jj < CurrentPage.RegionList.Count; jj++)
            {
                TagRec oTag = (TagRec)CurrentPage.RegionList[jj];
                Panel panel = (Panel)oTag.Ctl;
                panel.SendToBack();
            }
            // The page layer and then the border go to the very back, so the border is the
            // bottom-most control and the page sits just above it.
            CurrentPage.layPage.SendToBack();
            CurrentPage.layBorder.SendToBack();

            Resume();
        }

        /// <summary>
        /// Checks whether one field still fits inside its parent region after it was moved or
        /// resized. It falls back to a full CheckRegions pass when it cannot tell, or when the
        /// field has left its region. A field still fully inside its region causes no work.
        /// </summary>
        private void CheckMyRegion(TagRec tag)
        {
            TreeListNode tField = tag.tNode;
            // A node with no parent, or a parent with no tag, has no region rectangle to test
            // against, so every region is rechecked instead.
            if (tField.ParentNode == null) 
            {
                CheckRegions();
                return;
            }
            
            TagRec tagParent = (TagRec)tField.ParentNode.Tag;
            if (tagParent == null) 
            {
                CheckRegions();
                return;
            }

            Control parent = tagParent.Ctl;
            Control ctl = tag.Ctl;
            // Any edge outside the parent's bounds triggers the full pass. For example, a parent
            // at Top 100 with Height 200 ends at 300, and a field at Top 280 with Height 30 ends
            // at 310, so it is outside.
            if ((ctl.Top < parent.Top) || (ctl.Left < parent.Left) || (ctl.Top + ctl.Height > parent.Top + parent.Height) || (ctl.Left + ctl.Width > parent.Left + parent.Width))
            {
                CheckRegions();
            }
        }
        
        /// <summary>
        /// Runs two passes. First each region in RegionList evicts fields that no longer fit it,
        /// then CheckUnassigned rehomes everything under tUnassigned.
        /// </summary>
        private void CheckRegions()
        {
            for (int i = 0; i < CurrentPage.RegionList.Count; i++)
            {
                TagRec tag = (TagRec)CurrentPage.RegionList[i];
                TreeListNode tRegion = tag.tNode;
                CheckRegion(tRegion);
            }
            // This runs after all evictions, so a field evicted from one region can be placed in
            // another region in the same call.
            CheckUnassigned();
        }

        /// <summary>
        /// Moves each child of the given region node whose control is not fully inside the region's
        /// control to CurrentPage.tUnassigned.
        /// </summary>
        private void CheckRegion(TreeListNode tCheckRegion)
        {
            // A region node with no tag or no control is left alone, and none of its fields are
            // checked.
            TagRec tagParent = (TagRec)tCheckRegion.Tag;
            if (tagParent == null)
                return;

            Control parent = tagParent.Ctl;
            if (parent == null)
                return;

            TreeListNode  tField = tCheckRegion.FirstNode;
            TreeListNode tFieldSave;
            while(tField != null)
            {
                // The next sibling is read before any move, because MoveNode takes tField out of
                // this region's child chain and its NextNode would then belong to its new parent.
                tFieldSave = tField.NextNode;
                TagRec tag = (TagRec)tField.Tag;
                Control ctl = tag.Ctl;
                if ((ctl.Top < parent.Top) || (ctl.Left < parent.Left) || (ctl.Top + ctl.Height > parent.Top + parent.Height) || (ctl.Left + ctl.Width > parent.Left + parent.Width))
                {
                    // Fields that do fit stay where they are; only out-of-bounds fields are moved.
                    CurrentPage.cContents.MoveNode(tField, CurrentPage.tUnassigned); 
                }
                tField = tFieldSave;
            }
        }
        
        /// <summary>
        /// Tries to place each field under tUnassigned into the first region in RegionList whose
        /// control fully holds it, with shared edges counting as inside. Fields that fit no region,
        /// and nodes with no tag, stay unassigned.
        /// </summary>
        private void CheckUnassigned()
        {
            TreeListNode tRegion = CurrentPage.tUnassigned;
            TreeListNode tRegionSave = tRegion;

            TreeListNode tField  = tRegion.FirstNode;
            TreeListNode tFieldSave;

            while (tField != null)
            {
                // The sibling is saved before the loop body for the same reason as in CheckRegion:
                // a moved node no longer links to the rest of the unassigned children.
                tFieldSave = tField.NextNode;
                TagRec tag = (TagRec)tField.Tag;
                if (tag != null)
                {
                    Control ctl = tag.Ctl;
                    for (int i = 0; i < CurrentPage.RegionList.Count; i++)
                    {
                        TagRec tagParent = (TagRec)CurrentPage.RegionList[i];
                        TreeListNode tNewRegion = tagParent.tNode;
                        if (tagParent != null)
                        {
                            Control parent = tagParent.Ctl;
                            if (parent != null)
                            {
                                // When regions overlap, the region that comes first in RegionList
                                // wins, because of the break after the move.
                                if ((ctl.Top >= parent.Top) && (ctl.Left >= parent.Left) && (ctl.Top + ctl.Height <= parent.Top + parent.Height) && (ctl.Left + ctl.Width <= parent.Left + parent.Width))
                                {
                                    CurrentPage.cContents.MoveNode(tField, tNewRegion);
                                    // Stops scanning regions once the field has been moved, so
                                    // each field is moved at most once per call.
                                    break;
                                }
                            }
                        }
                    }
                }
                tField = tFieldSave;
            }
        }
        /// <summary>
        /// Rebuilds the property grid for the current page, choosing the row set by how many
        /// contents nodes are selected.
        /// </summary>
        private void ShowProperties()
        {
            // With no current page, the method returns before clearing, so the grid keeps whatever
            // rows it had.
            if (CurrentPage == null) return;

            // BeginUpdate and EndUpdate wrap the clear and all appends, so the grid redraws once
            // at the end. If cContents is null, the grid is simply left empty.
            cProperties.BeginUpdate();
            cProperties.Nodes.Clear();

            if (CurrentPage.cContents != null)
            {
                // Zero selected nodes shows the page rows, more than one shows the combined rows,
                // and exactly one shows that field's own rows.
                if (CurrentPage.cContents.Selection.Count < 1)
                {
                    PageProperties();
                }
                else if (CurrentPage.cContents.Selection.Count > 1)
                {
                    MultiProperties();
                }
                else
                {
                    SingleProperties();
                }
            }
            cProperties.EndUpdate();
        }
        /// <summary>
        /// Lists the page-level values shown when nothing is selected.
        /// </summary>
        private void PageProperties()
        {
            cProperties.AppendNode(new object[] { "Stub File Name", CurrentPage.StubName }, -1);
            cProperties.AppendNode(new object[] { "Product", CurrentPage.Product }, -1);
            // Page sizes are shown with two decimals in appCulture, so 8.5 displays as 8.50 with
            // that culture's separators.
            cProperties.AppendNode(new object[] { "Page Width", CurrentPage.dWidth.ToString("N2", appCulture) }, -1);
            cProperties.AppendNode(new object[] { "Page Height", CurrentPage.dHeight.ToString("N2", appCulture) }, -1);
        }

        /// <summary>
        /// Builds the rows shown when several nodes are selected. A row appears if at least one
        /// selected field's type supports it. Each row's value is the shared value across the
        /// selection, or an empty string or false when the fields disagree. If exactly one region
        /// is also selected, that region's rows come first.
        /// </summary>
        private void MultiProperties()
        {
            bool flagLine = false;
            bool flagText = false;
            bool flagInvert = false;
            bool flagAlign = false;
            bool flagUp = false;
            bool flagBack = false;
            bool flagVert = false;
            bool flagDate = false;
            bool flagHideEmpty = false; 
            bool flagSuppress = false;
            bool flagTotal = false;
            bool flagOverflow = false;

            // The flags are a union over the selection: a Label together with a Box turns on both
            // Line Style and the text rows.
            for (int i = 0; i < CurrentPage.cContents.Selection.Count; i++)
            {
                TagRec tag = (TagRec)CurrentPage.cContents.Selection[i].Tag;
                if (tag != null)
                {
                    string tableName = tag.tNode[1] as string;
                    // Types with no case here, such as Picture or the region types, add no flags,
                    // but they are still counted in "# Selected" and in the Lock state.
                    switch (tableName)
                    {
                        case "Box":                 flagLine = true; break;
                        case "Line":                flagLine = true; break;
                        case "Signature Line":      flagLine = true; break;
                        // Overflow is the only type that enables the Overflow Type row.
                        case "Overflow":            flagOverflow = flagText = flagInvert = flagAlign = flagUp = flagBack = flagVert = true; break;
                        case "Label":               flagText = flagInvert = flagAlign = flagUp = flagBack = flagVert = true; break;
                        case "Single Date":         flagText = flagInvert = flagAlign = flagUp = flagBack = flagVert = flagDate = true; break;
                        case "Single Text":         flagText = flagInvert = flagAlign = flagUp = flagBack = flagVert = true; break;
                        case "Single Currency":     flagText = flagInvert = flagAlign = flagUp = flagBack = flagVert = flagHideEmpty = flagSuppress = true; break;
                        case "Multi Text":          flagText = flagInvert = flagAlign = flagUp = flagBack = flagVert = true; break;
                        case "Multi Text Reverse":  flagText = flagInvert = flagAlign = flagUp = flagBack = flagVert = true; break;
                        case "Multi Numeric":       flagText = flagInvert = flagAlign = flagUp = flagBack = flagVert = flagHideEmpty = flagTotal = true; break;
                        case "Multi Currency":      flagText = flagInvert = flagAlign = flagUp = flagBack = flagVert = flagHideEmpty = flagSuppress = flagTotal = true; break;
                        case "Multi Date":          flagText = flagInvert = flagAlign = flagUp = flagBack = flagVert = flagDate = true; break;
                    }
                }
            }

            // SelectedRegionList is kept separately from the contents selection. Only when it
            // holds exactly one region are that region's position rows and, for a check region,
            // its MICR rows shown.
            if (SelectedRegionList.Count == 1)
            {
                TagRec tag = (TagRec)SelectedRegionList[0];
                if (tag != null)
                {
                    System.Diagnostics.Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "MultiProperties");

                    string tableName = tag.tNode[1] as string;
                    string lookName = tag.tNode[0] as string;
                    TreeListNode tNode = cProperties.AppendNode(new object[] { "Field Type", tableName }, -1);

                    cProperties.AppendNode(new object[] { "Region Name", lookName }, -1);
                    // Prop1 also sets PropWidth and PropHeight to this region's rows, so later
                    // rows in the multi view refer back to the region's size.
                    Prop1(tag, true);
                    switch (tableName)
                    {
                        case "Check Region":
                            cProperties.AppendNode(new object[] { "MICR Line", tag.MICRLine }, -1);
                            if (tag.MICRLine)
                            {
                                cProperties.AppendNode(new object[] { "MICR Horizontal Adjustment", tag.MICRAdjustH.ToString("N2", appCulture) }, -1);
                                cProperties.AppendNode(new object[] { "MICR Vertical Adjustment", tag.MICRAdjustV.ToString("N2", appCulture) }, -1);
                            }
                            break;
                        case "Stub Region":
                            break;
                    }

                    // An empty row separates the region's own rows from the rows shared by the
                    // whole selection.
                    tNode = cProperties.AppendNode(new object[] { "", "" }, -1);
                }
            }

            // The count covers every selected node, including nodes whose tag is null.
            cProperties.AppendNode(new object[] { "# Selected", CurrentPage.cContents.Selection.Count.ToString(appCulture) }, -1);

            // Each Multi helper scans the whole selection again, so every shown row costs one pass
            // over it.
            if (flagLine) cProperties.AppendNode(new object[] { "Line Style", MultiLineStyle() }, -1);
            if (flagText) cProperties.AppendNode(new object[] { "Font", MultiFont() }, -1);

            if (flagInvert) cProperties.AppendNode(new object[] { "White on Black", MultiCheckState(FlagType.WhiteOnBlack) }, -1);
            if (flagAlign) cProperties.AppendNode(new object[] { "Alignment", MultiAlign() }, -1);
            if (flagUp) cProperties.AppendNode(new object[] { "Upside Down", MultiCheckState(FlagType.UpsideDown) }, -1);
            if (flagBack) cProperties.AppendNode(new object[] { "Backwards", MultiCheckState(FlagType.Backwards) }, -1);
            if (flagVert) cProperties.AppendNode(new object[] { "Vertical", MultiCheckState(FlagType.Vertical) }, -1);
            if (flagDate) cProperties.AppendNode(new object[] { "Date Format", MultiDateFormat() }, -1);
            if (flagHideEmpty) cProperties.AppendNode(new object[] { "Hide When Empty", MultiCheckState(FlagType.HideWhenEmpty) }, -1);
            if (flagSuppress) cProperties.AppendNode(new object[] { "Suppress Currency Symbol", MultiCheckState(FlagType.SuppressCurrency) }, -1);
            if (flagTotal) cProperties.AppendNode(new object[] { "Total Line", MultiCheckState(FlagType.TotalLine) }, -1);
            if (flagOverflow) cProperties.AppendNode(new object[] { "Overflow Type", MultiOverflow() }, -1);

            // Lock is always shown because MultiCheckState checks Lock on every tagged node,
            // whatever its type.
            cProperties.AppendNode(new object[] { "Lock", MultiCheckState(FlagType.Lock) }, -1);
        }
        /// <summary>
        /// Returns the line style shared by all selected nodes that have one, or an empty string if
        /// they differ. The first non-empty value is the reference, and any later different value
        /// clears the result for good. For example, A, empty, A gives A, while A, B, A gives an
        /// empty string.
        /// </summary>
        private string MultiLineStyle()
        {
            bool flag = false;
            string result = "";
            for (int i = 0; i < CurrentPage.cContents.Selection.Count; i++)
            {
                TagRec tag = (TagRec)CurrentPage.cContents.Selection[i].Tag;
                if (tag != null)
                {
                    // Nodes with a null or empty line style are skipped, so non-line fields in a
                    // mixed selection do not clear the result.
                    if (!string.IsNullOrEmpty(tag.LineStyle))
                    {
                        if (flag)
                        {
                            if (result != tag.LineStyle)
                            {
                                result = "";
                            }
                        }
                        else
                        {
                            flag = true;
                            result = tag.LineStyle;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the font description shared by all selected nodes that have a text control, or
        /// an empty string when any two differ. It follows the same first-value-then-compare rule
        /// as MultiLineStyle.
        /// </summary>
        private string MultiFont()
        {
            bool flag = false;
            string result = "";
            for (int i = 0; i < CurrentPage.cContents.Selection.Count; i++)
            {
                TagRec tag = (TagRec)CurrentPage.cContents.Selection[i].Tag;
                if (tag != null)
                {
                    if (tag.Ctl3 != null)
                    {
                        // This key uses the same format as the Font row in Prop2. A change in
                        // name, size, colour or style makes two fields count as different.
                        string fontTest = tag.Ctl3.Font.Name + ", " + tag.FontSize.ToString(appCulture) + ", " + tag.Ctl3.ForeColor.Name + ", " + tag.Ctl3.Font.Style;
                        if (flag)
                        {
                            if (result != fontTest)
                            {
                                result = "";
                            }
                        }
                        else
                        {
                            flag = true;
                            result = fontTest;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the common non-empty overflow setting of the selection, or an empty string when
        /// the settings differ.
        /// </summary>
        private string MultiOverflow()
        {
            bool flag = false;
            string result = "";
            for (int i = 0; i < CurrentPage.cContents.Selection.Count; i++)
            {
                TagRec tag = (TagRec)CurrentPage.cContents.Selection[i].Tag;
                if (tag != null)
                {
                    if (!string.IsNullOrEmpty(tag.OverflowFlag))
                    {
                        if (flag)
                        {
                            if (result != tag.OverflowFlag)
                            {
                                result = "";
                            }
                        }
                        else
                        {
                            flag = true;
                            result = tag.OverflowFlag;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the common non-empty alignment of the selection, or an empty string when the
        /// alignments differ.
        /// </summary>
        private string MultiAlign()
        {
            bool flag = false;
            string result = "";
            for (int i = 0; i < CurrentPage.cContents.Selection.Count; i++)
            {
                TagRec tag = (TagRec)CurrentPage.cContents.Selection[i].Tag;
                if (tag != null)
                {
                    if (!string.IsNullOrEmpty(tag.Align))
                    {
                        if (flag)
                        {
                            if (result != tag.Align)
                            {
                                result = "";
                            }
                        }
                        else
                        {
                            flag = true;
                            result = tag.Align;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the common non-empty date format of the selection, or an empty string when the
        /// formats differ.
        /// </summary>
        private string MultiDateFormat()
        {
            bool flag = false;
            string result = "";
            for (int i = 0; i < CurrentPage.cContents.Selection.Count; i++)
            {
                TagRec tag = (TagRec)CurrentPage.cContents.Selection[i].Tag;
                if (tag != null)
                {
                    if (!string.IsNullOrEmpty(tag.DateFormat))
                    {
                        if (flag)
                        {
                            if (result != tag.DateFormat)
                            {
                                result = "";
                            }
                        }
                        else
                        {
                            flag = true;
                            result = tag.DateFormat;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns true only if every selected node the flag applies to has it set. An empty
        /// selection, or one where the flag applies to no node, gives true.
        /// </summary>
        private bool MultiCheckState(FlagType type)
        {
            bool flag = true;
            for (int i = 0; i < CurrentPage.cContents.Selection.Count; i++)
            {
                TagRec tag = (TagRec)CurrentPage.cContents.Selection[i].Tag;
                if (tag != null)
                {
                    string str = tag.tNode[1] as string;
                    switch (type)
                    {
                        // The three amount-related flags are only checked on types that can carry
                        // them. For example, HideWhenEmpty over a Label and a Multi Numeric with
                        // the flag set gives true, because the Label is skipped.
                        case FlagType.TotalLine:
                            if ((str == "Multi Numeric" || str == "Multi Currency") && !tag.TotalLine)
                            {
                                flag = false;
                            }
                            break;
                        case FlagType.HideWhenEmpty:
                            if ((str == "Multi Numeric" || str == "Multi Currency" || str == "Single Currency") && !tag.HideWhenEmpty)
                            {
                                flag = false;
                            }
                            break;
                        case FlagType.SuppressCurrency:
                            if ((str == "Multi Currency" || str == "Single Currency") && !tag.SuppressCurrency)
                            {
                                flag = false;
                            }
                            break;
                        case FlagType.MICRLine:
                            if (!tag.MICRLine)
                            {
                                flag = false;
                            }
                            break;
                        // These flags are checked on every tagged node regardless of type. A Box
                        // whose WhiteOnBlack is false makes the shared value false even though a
                        // Box never shows that row.
                        case FlagType.WhiteOnBlack:
                            if (!tag.WhiteOnBlack)
                            {
                                flag = false;
                            }
                            break;
                        case FlagType.UpsideDown:
                            if (!tag.UpsideDown)
                            {
                                flag = false;
                            }
                            break;
                        case FlagType.Backwards:
                            if (!tag.Backwards)
                            {
                                flag = false;
                            }
                            break;
                        case FlagType.Vertical:
                            if (!tag.Vertical)
                            {
                                flag = false;
                            }
                            break;
                        case FlagType.Lock:
                            if (!tag.Lock)
                            {
                                flag = false;
                            }
                            break;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Builds the rows for one selected node. Each type gets Field Type first and Lock last,
        /// and in between a name row labelled by what the name means for that type, then position,
        /// text and type-specific rows.
        /// </summary>
        private void SingleProperties()
        {
            // Only the first selected node is read, since ShowProperties calls this only when
            // exactly one node is selected.
            TagRec tag = (TagRec)CurrentPage.cContents.Selection[0].Tag;
            if (tag != null)
            {
                System.Diagnostics.Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "ShowProperties: " + tag.tNode[0] + ", " + tag.tNode[1]);

                string tableName = tag.tNode[1] as string;
                TreeListNode tNode = cProperties.AppendNode(new object[] { "Field Type", tableName }, -1);
                string lookName = tag.tNode[0] as string;
                // A type with no case here shows only Field Type and Lock.
                switch (tableName)
                {
                    case "Check Region":
                        cProperties.AppendNode(new object[] { "Region Name", lookName }, -1);
                        Prop1(tag, true);
                        cProperties.AppendNode(new object[] { "MICR Line", tag.MICRLine }, -1);
                        if (tag.MICRLine)
                        {
                            cProperties.AppendNode(new object[] { "MICR Horizontal Adjustment", tag.MICRAdjustH.ToString("N2", appCulture) }, -1);
                            cProperties.AppendNode(new object[] { "MICR Vertical Adjustment", tag.MICRAdjustV.ToString("N2", appCulture) }, -1);
                        }
                        break;
                    case "Stub Region":
                        cProperties.AppendNode(new object[] { "Region Name", lookName }, -1);
                        Prop1(tag, true);
                        break;
                    case "Box":
                        Prop1(tag, true);
                        cProperties.AppendNode(new object[] { "Line Style", tag.LineStyle }, -1);
                        break;
                    // Line and Signature Line pass false, so they get no Height row and PropHeight
                    // is cleared.
                    case "Line":
                        Prop1(tag, false);
                        cProperties.AppendNode(new object[] { "Line Style", tag.LineStyle }, -1);
                        break;
                    case "Signature Line":
                        cProperties.AppendNode(new object[] { "Field Name", lookName }, -1);
                        Prop1(tag, false);
                        cProperties.AppendNode(new object[] { "Line Style", tag.LineStyle }, -1);
                        break;
                    // Picture has no name row, while Picture Field shows its field name first.
                    case "Picture":
                        Prop1(tag, true);
                        cProperties.AppendNode(new object[] { "Picture Name", tag.FileName }, -1);
                        cProperties.AppendNode(new object[] { "Preserve Aspect Ratio", tag.AspectRatio }, -1);
                        break;
                    case "Picture Field":
                        cProperties.AppendNode(new object[] { "Field Name", lookName }, -1);
                        Prop1(tag, true);
                        cProperties.AppendNode(new object[] { "Picture Name", tag.FileName }, -1);
                        cProperties.AppendNode(new object[] { "Preserve Aspect Ratio", tag.AspectRatio }, -1);
                        break;
                    case "Label":
                        cProperties.AppendNode(new object[] { "Text", lookName }, -1);
                        Prop1(tag, true);
                        Prop2(tag, true);
                        break;
                    case "Overflow":
                        cProperties.AppendNode(new object[] { "Text", lookName }, -1);
                        Prop1(tag, true);
                        Prop2(tag, true);
                        cProperties.AppendNode(new object[] { "Overflow Type", tag.OverflowFlag }, -1);
                        break;
                    case "Single Date":
                        cProperties.AppendNode(new object[] { "Field Name", lookName }, -1);
                        Prop1(tag, true);
                        Prop2(tag, false);
                        cProperties.AppendNode(new object[] { "Date Format", tag.DateFormat }, -1);
                        break;
                    case "Single Text":
                        cProperties.AppendNode(new object[] { "Field Name", lookName }, -1);
                        Prop1(tag, true);
                        Prop2(tag, false);
                        // Prop3 only adds rows when its flag is true, and every call in this file
                        // passes true.
                        Prop3(tag, true);
                        break;
                    case "Single Currency":
                        cProperties.AppendNode(new object[] { "Field Name", lookName }, -1);
                        Prop1(tag, true);
                        Prop2(tag, false);
                        cProperties.AppendNode(new object[] { "Hide When Empty", tag.HideWhenEmpty }, -1);
                        cProperties.AppendNode(new object[] { "Suppress Currency Symbol", tag.SuppressCurrency }, -1);
                        Prop3(tag, true);
                        break;
                    case "Multi Text":
                        cProperties.AppendNode(new object[] { "Field Name", lookName }, -1);
                        Prop1(tag, true);
                        Prop2(tag, true);
                        Prop3(tag, true);
                        break;
                    case "Multi Text Reverse":
                        cProperties.AppendNode(new object[] { "Field Name", lookName }, -1);
                        Prop1(tag, true);
                        Prop2(tag, true);
                        Prop3(tag, true);
                        break;
                    case "Multi Numeric":
                        cProperties.AppendNode(new object[] { "Field Name", lookName }, -1);
                        Prop1(tag, true);
                        Prop2(tag, true);
                        cProperties.AppendNode(new object[] { "Hide When Empty", tag.HideWhenEmpty }, -1);
                        cProperties.AppendNode(new object[] { "Total Line", tag.TotalLine }, -1);
                        break;
                    case "Multi Currency":
                        cProperties.AppendNode(new object[] { "Field Name", lookName }, -1);
                        Prop1(tag, true);
                        Prop2(tag, true);
                        cProperties.AppendNode(new object[] { "Hide When Empty", tag.HideWhenEmpty }, -1);
                        cProperties.AppendNode(new object[] { "Suppress Currency Symbol", tag.SuppressCurrency }, -1);
                        cProperties.AppendNode(new object[] { "Total Line", tag.TotalLine }, -1);
                        break;
                    case "Multi Date":
                        cProperties.AppendNode(new object[] { "Field Name", lookName }, -1);
                        Prop1(tag, true);
                        Prop2(tag, true);
                        cProperties.AppendNode(new object[] { "Date Format", tag.DateFormat }, -1);
                        break;
                }
                // Lock is appended for every type, which matches the unconditional Lock row in the
                // multi view.
                cProperties.AppendNode(new object[] { "Lock", tag.Lock }, -1);
            }
        }
        /// <summary>
        /// Appends Left, Top, Width and optionally Height, converted from the tag's stored units by
        /// dividing by 100, with Top and Left first reduced by 150. It also records the Width and
        /// Height rows in PropWidth and PropHeight.
        /// </summary>
        private void Prop1(TagRec tag, bool bHeight)
        {
            // For example, Top 400 and Height 325 give (400-150)/100 = 2.50 and 325/100 = 3.25
            // when shown with N2.
            double doubTop = (double)(tag.Top - 150);
            double doubLeft = (double)(tag.Left - 150);
            double doubHeight = (double)tag.Height;
            double doubWidth = (double)tag.Width;

            doubTop = doubTop / 100.0;
            doubLeft = doubLeft / 100.0;
            doubHeight = doubHeight / 100.0;
            doubWidth = doubWidth / 100.0;

            cProperties.AppendNode(new object[] { "Left", doubLeft.ToString("N2", appCulture) }, -1);
            cProperties.AppendNode(new object[] { "Top", doubTop.ToString("N2", appCulture) }, -1);
            PropWidth = cProperties.AppendNode(new object[] { "Width", doubWidth.ToString("N2", appCulture) }, -1);

            // PropHeight is set to null when there is no Height row, so it never keeps a node from
            // an earlier rebuild of the grid.
            if (bHeight)
                PropHeight = cProperties.AppendNode(new object[] { "Height", doubHeight.ToString("N2", appCulture) }, -1);
            else
                PropHeight = null;
        }

        /// <summary>
        /// Appends the text rows. Tag.Ctl3 must be non-null here because its font is read without a
        /// check.
        /// </summary>
        private void Prop2(TagRec tag, bool bMulti)
        {
            if (bMulti)
            {
                // Lines of Text is the space available divided by the font's line height, with
                // Control.Width and Font.Height both integers. For a vertical field 50 wide with
                // font height 14, this gives 50/14 = 3. Horizontal fields first subtract
                // tag.TotalHeight from the control height.
                if (tag.Vertical)
                    cProperties.AppendNode(new object[] { "Lines of Text", tag.Ctl.Width / tag.Ctl3.Font.Height }, -1);
                else
                    cProperties.AppendNode(new object[] { "Lines of Text", (tag.Ctl.Height - tag.TotalHeight) / tag.Ctl3.Font.Height }, -1);
            }
            // Uses the same name, size, colour and style format as MultiFont, so single and multi
            // views show matching strings.
            cProperties.AppendNode(new object[] { "Font", tag.Ctl3.Font.Name + ", " + tag.FontSize.ToString(appCulture) + ", " + tag.Ctl3.ForeColor.Name + ", " + tag.Ctl3.Font.Style }, -1);
            cProperties.AppendNode(new object[] { "White on Black", tag.WhiteOnBlack }, -1);
            cProperties.AppendNode(new object[] { "Alignment", tag.Align }, -1);
            cProperties.AppendNode(new object[] { "Upside Down", tag.UpsideDown }, -1);
            cProperties.AppendNode(new object[] { "Backwards", tag.Backwards }, -1);
            cProperties.AppendNode(new object[] { "Vertical", tag.Vertical }, -1);
        }

        /// <summary>
        /// Adds the fill character and its alignment rows only when asked.
        /// </summary>
        private void Prop3(TagRec tag, bool bFillChar)
        {
            if (bFillChar)
            {
                cProperties.AppendNode(new object[] { "Fill Character", tag.FillChar }, -1);
                cProperties.AppendNode(new object[] { "Fill Alignment", tag.PadAlign }, -1);
            }
        }

        /// <summary>
        /// Chooses the editor for each value cell by the caption in column 0 of the row. Rows not
        /// listed here, such as Font, Text or Stub File Name, keep the column's default editor.
        /// </summary>
        private void cProperties_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (CurrentPage.cContents.Selection.Count < 1)
            {
                // Only the value column, whose FieldName is treeListColumn2, gets a custom editor;
                // the caption column is never changed.
                if (e.Column.FieldName == "treeListColumn2")
                {
                    switch ((string)e.Node[0])
                    {
                        // Page view: only Product and Stub File Path are given the label editor.
                        case "Product":
                            e.RepositoryItem = repLabel;
                            break;
                        case "Stub File Path":
                            e.RepositoryItem = repLabel;
                            break;
                    }
                }
            }
            else
            {
                // Any selection uses the full caption table below, so the multi view's shared rows
                // and the single view's rows get the same editors.
                TagRec tag = (TagRec)CurrentPage.cContents.Selection[0].Tag;

                if (e.Column.FieldName == "treeListColumn2")
                {
                    switch ((string)e.Node[0])
                    {
                        // All numeric position and MICR offset rows share one spin editor.
                        case "Left":
                            e.RepositoryItem = repositoryItemSpinEdit1;
                            break;
                        case "Top":
                            e.RepositoryItem = repositoryItemSpinEdit1;
                            break;
                        case "Width":
                            e.RepositoryItem = repositoryItemSpinEdit1;
                            break;
                        case "Height":
                            e.RepositoryItem = repositoryItemSpinEdit1;
                            break;
                        case "MICR Horizontal Adjustment":
                            e.RepositoryItem = repositoryItemSpinEdit1;
                            break;
                        case "MICR Vertical Adjustment":
                            e.RepositoryItem = repositoryItemSpinEdit1;
                            break;
                        // Counts, types, names and Lines of Text are shown with repLabel.
                        case "# Selected":
                            e.RepositoryItem = repLabel;
                            break;
                        case "Field Type":
                            e.RepositoryItem = repLabel;
                            break;
                        case "Field Name":
                            e.RepositoryItem = repLabel;
                            break;
                        case "Lines of Text":
                            e.RepositoryItem = repLabel;
                            break;
                        // Boolean rows use SimpleCheckBox, matching the bool values appended for
                        // them.
                        case "White on Black":
                            e.RepositoryItem = SimpleCheckBox;
                            break;
                        case "Total Line":
                            e.RepositoryItem = SimpleCheckBox;
                            break;
                        case "Hide When Empty":
                            e.RepositoryItem = SimpleCheckBox;
                            break;
                        case "Upside Down":
                            e.RepositoryItem = SimpleCheckBox;
                            break;
                        case "Backwards":
                            e.RepositoryItem = SimpleCheckBox;
                            break;
                        case "Vertical":
                            e.RepositoryItem = SimpleCheckBox;
                            break;
                        case "Suppress Currency Symbol":
                            e.RepositoryItem = SimpleCheckBox;
                            break;
                        case "MICR Line":
                            e.RepositoryItem = SimpleCheckBox;
                            break;
                        case "Preserve Aspect Ratio":
                            e.RepositoryItem = SimpleCheckBox;
                            break;
                        // Alignment and Fill Alignment use radio groups, and the combo-based rows
                        // each have their own combo box.
                        case "Alignment":
                            e.RepositoryItem = repositoryItemRadioGroup1;
                            break;
                        case "Overflow Type":
                            e.RepositoryItem = repositoryItemComboBox6;
                            break;
                        case "Date Format":
                            e.RepositoryItem = repositoryItemComboBox2;
                            break;
                        case "Line Style":
                            e.RepositoryItem = repositoryItemComboBox3;
                            break;
                        case "Lock":
                            e.RepositoryItem = SimpleCheckBox;
                            break;
                        case "Fill Alignment":
                            e.RepositoryItem = repositoryItemRadioGroup3;
                            break;
                        case "Fill Character":
                            e.RepositoryItem = repCharText;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes any user sort, then rebuilds the rows so they appear in the order ShowProperties
        /// appends them.
        /// </summary>
        private void removeSortingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.cProperties.ClearSorting();
            ShowProperties();
        }

        private void ckbSimple_ItemClick(object sender, ItemClickEventArgs e)
        {
            object objV = (object)ckbSimple.EditValue;
            bool b = !(bool)objV;
        }

        /// <summary>
        /// Every change made while a cell is still being edited goes straight to UpdateCell, with
        /// the node and its pending value, so the field is updated before the edit is committed.
        /// </summary>
        private void cProperties_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            UpdateCell(e.Node, e.Value);
        }

        private void cProperties_EditorKeyDown(object sender, KeyEventArgs e)
        {
            // Escape sends the row's stored value back to UpdateCell. That stored value is what
            // the cell held before the pending edit, so the live changes sent during editing are
            // reverted.
            if (e.KeyValue == 27)  // Esc
            {
                System.Diagnostics.Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "Property Escape Key Pressed");
                // Uses the first selected row of the grid, which is the row being edited.
                TreeListNode tNode = cProperties.Selection[0];
                UpdateCell(tNode, tNode[1]);
            }
        }
    }
}
