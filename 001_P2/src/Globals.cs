using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Utils;
using DevExpress.XtraTab;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors.Repository;

/// <remarks>Stores data associated with an opened file.</remarks>
public class FileRec { 

    public XtraTabPage layTabPage;
    public XtraScrollableControl layCanvas;
    public TreeList cContents;
    public TreeListColumn treeListColumn1;
    public TreeListColumn treeListColumn2;
    public Panel layBorder;
    public Panel layPage;
    public Panel HScale;
    public Panel VScale;
    public TreeListNode tUnassigned;
    public TreeListNode CurrentTreeRegion;
    /// <summary>
    /// The selected items; multi-item edits act on everything in this list at once.
    /// </summary>
    public ArrayList arraySelected = new ArrayList();
    public ArrayList arrayBoxes = new ArrayList();
    public ArrayList RegionList = new ArrayList();
    /// <summary>
    /// An edit pushes an UndoRec onto UndoList; undoing moves it to RedoList and redoing moves it
    /// back.
    /// </summary>
    public ArrayList UndoList = new ArrayList();
    public ArrayList RedoList = new ArrayList();
    /// <summary>
    /// Integer canvas size, kept apart from dWidth and dHeight which hold the page size as doubles.
    /// </summary>
    public int iWidth;
    public int iHeight;
    public double dWidth;
    public double dHeight;
    /// <summary>
    /// The page size before the current change, read when a page size change is undone.
    /// </summary>
    public double dOldWidth;
    public double dOldHeight;
    /// <summary>
    /// Scale factor for the canvas view; 1.0 shows the layout at its stored size, 2.0 at twice
    /// that.
    /// </summary>
    public float fZoom = 1.0F;
    public string Product = "PAYROLL";
    public string StubPath;  /// <remarks>Will always end in a '\'</remarks>
    public string StubName;
    /// <summary>
    /// The stub name before a rename, read when the rename is undone.
    /// </summary>
    public string OldStubName;
}

public class TagRec {
    
    public TreeListNode tNode;
    public Control Ctl;
    public Control Ctl2;  //  Used for SI_RATE2 and other twin-control items
    public LabelControl Ctl3;  //  Used for font examples
    public Control CtlMICR;  //  Used if display is on MICR line
    public Control CtlMICRText;
    public Control CtlTotal;  //  Used if display is on total line
    public XmlNode xNode;
    public int Top;
    public int Left;
    public int Height;
    public int Width;
    public float FontSize;
    public int TotalHeight;
    public Boolean Outline;
    public Boolean WhiteOnBlack;
    public Boolean UpsideDown;
    public Boolean Backwards;
    public Boolean Vertical;
    public Boolean TotalLine;
    public Boolean HideWhenEmpty;
    public Boolean SuppressCurrency;
    public Boolean MICRLine;
    public Boolean AspectRatio;
    public Boolean Lock;
    public double AspectHeight;
    public double AspectWidth;
    public double MICRAdjustH;
    public double MICRAdjustV;
    public string Text = "";
    public string FileName = "";
    public string Align = "";
    public string DateFormat = "";
    public string LineStyle = "";
    public string MaxWidth = "";
    public string OverflowFlag = "";
    public string FillChar = "";  // Single letter
    public string PadAlign = "";  // LEFT, RIGHT, CENTER
    public Boolean useStbxPath;

    //  Used by Undo processes
    public Boolean FromWhiteOnBlack;
    public Boolean FromUpsideDown;
    public Boolean FromBackwards;
    public Boolean FromVertical;
    public Boolean FromTotalLine;
    public Boolean FromHideWhenEmpty;
    public Boolean FromSuppressCurrency;
    public Boolean FromMICRLine;
    public Boolean FromAspectRatio;
    public Boolean FromLock;
    public int FromIndex;
    public int FromTop;
    public int FromLeft;
    public int FromHeight;
    public int FromWidth;
    public Font FromFont;
    public float FromSize;
    /// <summary>
    /// Color.Empty here means no earlier colour has been captured yet.
    /// </summary>
    public Color FromColor = Color.Empty;
    public double FromMICRAdjustH;
    public double FromMICRAdjustV;
    public string FromPicture = "";
    public string FromText = "";
    public string FromFieldName = "";
    public string FromFieldType = "";
    public string FromAlign = "";
    public string FromOverflow = "";
    public string FromLineStyle = "";
    public string FromDateFormat = "";
    public string FromFillChar = "";  // Single letter
    public string FromPadAlign = "";  // LEFT, RIGHT, CENTER

}


/// <summary>
/// Position and size of one item in integer canvas units.
/// </summary>
public class PtSz {
    public int Top;
    public int Left;
    public int Width;
    public int Height;
}

public class DateFormat {
    public string Name;
    public String Value;
    public bool SpaceAfter;

    /// <summary>
    /// Leaves SpaceAfter false unless the three-argument constructor is used.
    /// </summary>
    public DateFormat(string name, string value) {
        this.Name = name;
        this.Value = value;
        this.SpaceAfter = false;
    }
    public DateFormat(string name, string value, bool spaceafter) {
        this.Name = name;
        this.Value = value;
        this.SpaceAfter = spaceafter;
    }

}
public enum FlagType {TotalLine, HideWhenEmpty, MICRLine, Outline, SuppressCurrency, WhiteOnBlack, UpsideDown, Backwards, Vertical, AspectRatio, Lock}
/// <summary>
/// Each value picks the UndoRecBase subclass held in UndoRec.List, so adding a value needs a
/// matching record class and handling wherever the list is read back.
/// </summary>
public enum UndoType {Move, Size, Font, Delete, Add, Text, Field, Flag, Align, Index, MICRAdjust, Date, LineStyle, PageSize, StubName, Overflow, Picture, FillChar, PadAlign}

public class UndoRec {
    public UndoType Type;
    /// <summary>
    /// Holds records whose class matches Type, such as UndoRecMove for Move or UndoRecFont for
    /// Font, so one edit over a multiple selection fits in one UndoRec.
    /// </summary>
    public ArrayList List = new ArrayList();  //  Contains UndoRecXXXX conforming to Type above
    public string Xml;  // We handle multiple selection by holding an overall node XML for restore
}
public class UndoRecBase {
    public TagRec Tag;
}
public class UndoRecMove:UndoRecBase {
    public int FromIndex;
    public int FromTop;
    public int FromLeft;
    public int ToTop;
    public int ToLeft;
}
public class UndoRecSize:UndoRecBase {
    public int FromIndex;
    public int FromHeight;
    public int FromWidth;
    public int ToHeight;
    public int ToWidth;

    /// <summary>
    /// A resize from the top or left edge moves the origin too, so these keep the position the item
    /// had before and after the change.
    /// </summary>
    public int FromTop;  //  Need to use if Top changed
    public int FromLeft;  //  Need to use if Left changed
    public int ToTop;  //  Need to use if Top changed
    public int ToLeft;  //  Need to use if Left changed
}
/// <summary>
/// Holds the colour as well as the font and size, so one record can undo a colour change and a size
/// change together.
/// </summary>
public class UndoRecFont:UndoRecBase {   //  Size can be a result of the size change form OR a form ReCalc
    public Font FromFont;
    public float FromSize;
    public Color FromColor;
    public Font ToFont;
    public float ToSize;
    public Color ToColor;
}
public class UndoRecMICRAdjust:UndoRecBase {
    public double OldAdjustH;
    public double OldAdjustV;
    public double NewAdjustH;
    public double NewAdjustV;
}

public class UndoRecAlign:UndoRecBase {
    public string OldAlign;
    public string NewAlign;
}

public class UndoRecOverflow : UndoRecBase {
    public string OldOverflow;
    public string NewOverflow;
}

public class UndoRecFlag:UndoRecBase {
    public FlagType Flag;
    public bool OldFlag;
    public bool NewFlag;
    /// <summary>
    /// Setting or clearing AspectRatio can change the item's size, so undoing the flag has to put
    /// back the dimensions as well as the boolean.
    /// </summary>
    public int FromHeight;  //  Need to use if Flag = Aspect Ratio
    public int FromWidth;  //  Need to use if Flag = Aspect Ratio
    public int ToHeight;  //  Need to use if Flag = Aspect Ratio
    public int ToWidth;  //  Need to use if Flag = Aspect Ratio
}

public class UndoRecDelete:UndoRecBase {
    /// <summary>
    /// Keeps the item's place in the collection, so undo can put it back at the same position and
    /// not at the end.
    /// </summary>
    public int FromIndex;
    public string Type;
    public string Xml;
    /// <summary>
    /// When the deleted item already had text or a picture, OldTag holds those earlier settings so
    /// undo can restore them.
    /// </summary>
    public TagRec OldTag;
    //  Text and Picture could also get here when deleting a tag that already has text or picture assigned
    //  in which case, the OldTag element contains the old settings.  The UndoRecText/UndoRecPicture
    //  items are not necessary for undo, but they make it easier for managing the Collection Sets
}
public class UndoRecAdd:UndoRecBase {
    public string Type;
    public string Xml;
    /// <summary>
    /// When an add replaces an item with new text or a picture, OldTag holds the replaced item's
    /// settings.
    /// </summary>
    public TagRec OldTag;
    //  Text and Picture could also get here when replacing a tag with new text or picture
    //  the OldTag element contains the old settings.  The UndoRecText/UndoRecPicture
    //  items are not necessary for undo, but they make it easier for managing the Collection Sets
}

public class UndoRecPicture : UndoRecBase {
    public string FromPicture;
    public string ToPicture;
}
public class UndoRecText:UndoRecBase {
    public string FromText;
    public string ToText;
}
public class UndoRecField:UndoRecBase {
    public string FromFieldName;
    public string FromFieldType;
    public string ToFieldName;
    public string ToFieldType;
}
public class UndoRecIndex:UndoRecBase {
    public int FromIndex;
    public int ToIndex;
}

public class UndoRecDate : UndoRecBase {
    public string OldDateFormat;
    public string NewDateFormat;
}

public class UndoRecLineStyle:UndoRecBase {
    public string OldLineStyle;
    public string NewLineStyle;
}

/// <summary>
/// Stored in the same double units as FileRec dWidth and dHeight, not the integer pixel size.
/// </summary>
public class UndoRecPageSize:UndoRecBase {
    public double OldHeight;
    public double NewHeight;
    public double OldWidth;
    public double NewWidth;
}

public class UndoRecStubName:UndoRecBase {
    public string OldStubName;
    public string NewStubName;
}
