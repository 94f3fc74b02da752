/*
 * Plain data types for editing a page layout: a recently-used file entry, the state of one open
 * document, the record behind one element on the page, a bare rectangle, a named date format, and
 * a family of undo records. FileRec gathers one document's tab page, canvas, tree list and panels
 * with its page size, zoom, selection, element, region, undo and redo lists and an image cache.
 * TagRec describes one element: links to its tree node, controls and XML node, its flags, geometry
 * and text settings, and a second set of From-prefixed values. All but the add and delete undo
 * records pair a starting value with a resulting one, and every one of them inherits the affected
 * TagRec from UndoRecBase. Apart from the DateFormat constructors and FileRec.Dispose, no type
 * here has behaviour; every field is public and filled in by callers.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Collections;
using DevExpress.XtraTab;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using System.Collections.Generic;
using DevExpress.XtraTreeList.Columns;

namespace P2
{
    #region public class MRU
    /// <summary>
    /// Pairs a Guid with a file name and has no constructor logic.
    /// </summary>
    public class MRU
    {
        #region public Guid guid = Guid.Empty;
        public Guid guid = Guid.Empty;
        #endregion

        #region public string fileName = String.Empty;
        /// <summary>
        /// Starts as String.Empty rather than null, so callers can read Length or compare it
        /// without a null check.
        /// </summary>
        public string fileName = String.Empty;
        #endregion
    }
    #endregion

    #region public class FileRec : IDisposable
    /// <summary>
    /// State for one open document. IDisposable is implemented only to release the cached images;
    /// none of the controls this class refers to are disposed by it.
    /// </summary>
    public class FileRec : IDisposable
    {
        #region public XtraTabPage layTabPage;
        /// <summary>
        /// The control fields below are plain references assigned by callers; nothing in this class
        /// creates, wires up or releases them.
        /// </summary>
        public XtraTabPage layTabPage;
        #endregion

        #region public XtraScrollableControl layCanvas;
        public XtraScrollableControl layCanvas;
        #endregion

        #region public TreeList cContents;
        public TreeList cContents;
        #endregion

        #region public TreeListColumn treeListColumn1;
        public TreeListColumn treeListColumn1;
        #endregion

        #region public TreeListColumn treeListColumn2;
        public TreeListColumn treeListColumn2;
        #endregion

        #region public Panel layBorder;
        public Panel layBorder;
        #endregion

        #region public Panel layPage;
        public Panel layPage;
        #endregion

        #region public Panel HScale;
        public Panel HScale;
        #endregion

        #region public Panel VScale;
        public Panel VScale;
        #endregion

        #region public TreeListNode tUnassigned;
        public TreeListNode tUnassigned;
        #endregion

        #region public TreeListNode CurrentTreeRegion = null;
        /// <summary>
        /// Starts null, so any reader must check it before dereferencing.
        /// </summary>
        public TreeListNode CurrentTreeRegion = null;
        #endregion

        #region public int iWidth = 0;
        /// <summary>
        /// Integer page size kept beside the double-precision dWidth and dHeight; nothing here
        /// keeps the two pairs in step, so changing one does not update the other.
        /// </summary>
        public int iWidth = 0;
        #endregion

        #region public int iHeight = 0;
        public int iHeight = 0;
        #endregion

        #region public double dWidth = 0;
        public double dWidth = 0;
        #endregion

        #region public double dHeight = 0;
        public double dHeight = 0;
        #endregion

        #region public double dOldWidth = 0;
        /// <summary>
        /// The previous page size has the same double type as UndoRecPageSize's OldWidth and
        /// OldHeight, so values can be copied across without conversion.
        /// </summary>
        public double dOldWidth = 0;
        #endregion

        #region public double dOldHeight = 0;
        public double dOldHeight = 0;
        #endregion

        #region public float fZoom = 1;
        /// <summary>
        /// Float scale factor starting at 1; multiplying an int coordinate by it yields a float
        /// that has to be rounded or cast back, e.g. 100 * 1.25f = 125f.
        /// </summary>
        public float fZoom = 1;
        #endregion

        #region public string Product = "PAYROLL";
        /// <summary>
        /// Defaults to the literal "PAYROLL"; compared using MainForm.appStringComparison, which is
        /// ordinal, the match is case-sensitive, so "Payroll" would not equal it.
        /// </summary>
        public string Product = "PAYROLL";
        #endregion

        #region public ArrayList arraySelected = new ArrayList();
        /// <summary>
        /// These are untyped ArrayLists, so element types go unchecked at compile time and every
        /// read needs a cast; each starts empty, never null.
        /// </summary>
        public ArrayList arraySelected = new ArrayList();
        #endregion

        #region public ArrayList arrayBoxes = new ArrayList();
        public ArrayList arrayBoxes = new ArrayList();
        #endregion

        #region public ArrayList RegionList = new ArrayList();
        public ArrayList RegionList = new ArrayList();
        #endregion

        #region public ArrayList UndoList = new ArrayList();
        /// <summary>
        /// Undo and redo history are held in two independent lists, both empty at construction.
        /// </summary>
        public ArrayList UndoList = new ArrayList();
        #endregion

        #region public ArrayList RedoList = new ArrayList();
        public ArrayList RedoList = new ArrayList();
        #endregion

        #region public Guid attachmentID = default( Guid );
        /// <summary>
        /// default(Guid) is the same value as the Guid.Empty used by TagRec.attachmentID, so the
        /// two initialisers agree.
        /// </summary>
        public Guid attachmentID = default( Guid );
        #endregion

        #region public Dictionary<string, Image> Images = new Dictionary<string, Image>();
        /// <summary>
        /// Images cached by string key and owned by this object, since Dispose releases every
        /// non-null value; overwriting an entry through the indexer does not dispose the image it
        /// replaces.
        /// </summary>
        public Dictionary<string, Image> Images = new Dictionary<string, Image>();
        #endregion

        #region public string StubName;
        /// <summary>
        /// StubName and OldStubName have no initialiser, so both start null; UndoRecStubName
        /// carries a matching Old/New pair of strings.
        /// </summary>
        public string StubName;
        #endregion

        #region public string OldStubName;
        public string OldStubName;
        #endregion

        #region public void Dispose()
        /// <summary>
        /// Disposes each cached image, then suppresses finalization. The entries stay in the
        /// dictionary afterwards, still pointing at the disposed images.
        /// </summary>
        public void Dispose()
        {
            foreach( KeyValuePair<string, Image> p in Images )
            {
                // Null values are allowed in the dictionary and skipped here; calling Dispose on
                // them would throw NullReferenceException.
                if( p.Value != null )
                    p.Value.Dispose();
            }

            GC.SuppressFinalize( this );
        }
        #endregion
    }
    #endregion

    #region public class TagRec
    /// <summary>
    /// Everything recorded about one element on the page. Besides its current settings it holds
    /// From-prefixed copies of most of them, plus a font, colour, picture, text and field
    /// name/type. Those copies use the same types as the matching undo-record fields, e.g. FromFont
    /// and FromColor line up with UndoRecFont.
    /// </summary>
    public class TagRec
    {
        #region public TreeListNode tNode = null;
        public TreeListNode tNode = null;
        #endregion

        #region public Control Ctl = null;
        public Control Ctl = null;
        #endregion

        #region public Control Ctl2 = null;
        public Control Ctl2 = null;
        #endregion

        #region public LabelControl Ctl3 = null;
        /// <summary>
        /// Typed as LabelControl, unlike the other control links, so its label-specific members can
        /// be used without a cast.
        /// </summary>
        public LabelControl Ctl3 = null;
        #endregion

        #region public Control CtlMICR = null;
        public Control CtlMICR = null;
        #endregion

        #region public Control CtlMICRText = null;
        public Control CtlMICRText = null;
        #endregion

        #region public Control CtlTotal = null;
        public Control CtlTotal = null;
        #endregion

        #region public XmlNode xNode = null;
        /// <summary>
        /// The XML node for this element; it starts null, so it must be checked before use.
        /// </summary>
        public XmlNode xNode = null;
        #endregion

        #region public bool Outline = false;
        public bool Outline = false;
        #endregion

        #region public bool WhiteOnBlack = false;
        public bool WhiteOnBlack = false;
        #endregion

        #region public bool UpsideDown = false;
        public bool UpsideDown = false;
        #endregion

        #region public bool Backwards = false;
        public bool Backwards = false;
        #endregion

        #region public bool Vertical = false;
        public bool Vertical = false;
        #endregion

        #region public bool TotalLine = false;
        public bool TotalLine = false;
        #endregion

        #region public bool HideWhenEmpty = false;
        public bool HideWhenEmpty = false;
        #endregion

        #region public bool SuppressCurrency = false;
        public bool SuppressCurrency = false;
        #endregion

        #region public bool MICRLine = false;
        public bool MICRLine = false;
        #endregion

        #region public bool AspectRatio = false;
        public bool AspectRatio = false;
        #endregion

        #region public bool Lock = false;
        public bool Lock = false;
        #endregion

        #region public int Top = 0;
        public int Top = 0;
        #endregion

        #region public int Left = 0;
        public int Left = 0;
        #endregion

        #region public int Height = 0;
        public int Height = 0;
        #endregion

        #region public int Width = 0;
        public int Width = 0;
        #endregion

        #region public float FontSize = 0;
        /// <summary>
        /// A float, the same type System.Drawing.Font uses for its em size; it starts at 0.
        /// </summary>
        public float FontSize = 0;
        #endregion

        #region public int TotalHeight = 0;
        public int TotalHeight = 0;
        #endregion

        #region public string Text = "";
        public string Text = "";
        #endregion

        #region public string FileName = "";
        public string FileName = "";
        #endregion

        #region public string Align = "";
        public string Align = "";
        #endregion

        #region public string DateFormat = "";
        public string DateFormat = "";
        #endregion

        #region public string LineStyle = "";
        public string LineStyle = "";
        #endregion

        #region public double AspectHeight = 0;
        /// <summary>
        /// Held as doubles, so AspectWidth / AspectHeight with 3 and 2 gives 1.5, whereas int
        /// fields would divide to 1.
        /// </summary>
        public double AspectHeight = 0;
        #endregion

        #region public double AspectWidth = 0;
        public double AspectWidth = 0;
        #endregion

        #region public double MICRAdjustH = 0;
        public double MICRAdjustH = 0;
        #endregion

        #region public double MICRAdjustV = 0;
        public double MICRAdjustV = 0;
        #endregion

        #region public string MaxWidth = "";
        /// <summary>
        /// Stored as a string rather than a number, so it has to be parsed before it can be used as
        /// a width.
        /// </summary>
        public string MaxWidth = "";
        #endregion

        #region public string OverflowFlag = "";
        public string OverflowFlag = "";
        #endregion

        #region public string FillChar = "";
        /// <summary>
        /// A string rather than a char, so it may hold no characters or several.
        /// </summary>
        public string FillChar = "";
        #endregion

        #region public string PadAlign = "";
        public string PadAlign = "";
        #endregion

        #region public bool FromWhiteOnBlack = false;
        /// <summary>
        /// The From-prefixed flags mirror the flags above one for one, from WhiteOnBlack through
        /// Lock; Outline has no From counterpart.
        /// </summary>
        public bool FromWhiteOnBlack = false;
        #endregion

        #region public bool FromUpsideDown = false;
        public bool FromUpsideDown = false;
        #endregion

        #region public bool FromBackwards = false;
        public bool FromBackwards = false;
        #endregion

        #region public bool FromVertical = false;
        public bool FromVertical = false;
        #endregion

        #region public bool FromTotalLine = false;
        public bool FromTotalLine = false;
        #endregion

        #region public bool FromHideWhenEmpty = false;
        public bool FromHideWhenEmpty = false;
        #endregion

        #region public bool FromSuppressCurrency = false;
        public bool FromSuppressCurrency = false;
        #endregion

        #region public bool FromMICRLine = false;
        public bool FromMICRLine = false;
        #endregion

        #region public bool FromAspectRatio = false;
        public bool FromAspectRatio = false;
        #endregion

        #region public bool FromLock = false;
        public bool FromLock = false;
        #endregion

        #region public int FromIndex = 0;
        /// <summary>
        /// The same name appears in UndoRecMove, UndoRecSize, UndoRecDelete and UndoRecIndex.
        /// </summary>
        public int FromIndex = 0;
        #endregion

        #region public int FromTop = 0;
        /// <summary>
        /// FromTop, FromLeft, FromHeight and FromWidth parallel Top, Left, Height and Width, and
        /// share their int type with the undo move and size records.
        /// </summary>
        public int FromTop = 0;
        #endregion

        #region public int FromLeft = 0;
        public int FromLeft = 0;
        #endregion

        #region public int FromHeight = 0;
        public int FromHeight = 0;
        #endregion

        #region public int FromWidth = 0;
        public int FromWidth = 0;
        #endregion

        #region public Font FromFont = null;
        /// <summary>
        /// There is no current Font or Color field here; FromFont, FromSize and FromColor
        /// correspond to the From members of UndoRecFont.
        /// </summary>
        public Font FromFont = null;
        #endregion

        #region public float FromSize = 0;
        public float FromSize = 0;
        #endregion

        #region public double FromMICRAdjustH = 0;
        public double FromMICRAdjustH = 0;
        #endregion

        #region public double FromMICRAdjustV = 0;
        public double FromMICRAdjustV = 0;
        #endregion

        #region public Color FromColor = Color.Empty;
        public Color FromColor = Color.Empty;
        #endregion

        #region public string FromPicture = "";
        /// <summary>
        /// FromPicture, FromText, FromFieldName and FromFieldType correspond to the From members of
        /// UndoRecPicture, UndoRecText and UndoRecField.
        /// </summary>
        public string FromPicture = "";
        #endregion

        #region public string FromText = "";
        public string FromText = "";
        #endregion

        #region public string FromFieldName = "";
        public string FromFieldName = "";
        #endregion

        #region public string FromFieldType = "";
        public string FromFieldType = "";
        #endregion

        #region public string FromAlign = "";
        /// <summary>
        /// FromAlign through FromPadAlign parallel Align, OverflowFlag, LineStyle, DateFormat,
        /// FillChar and PadAlign; FromOverflow pairs with the field named OverflowFlag.
        /// </summary>
        public string FromAlign = "";
        #endregion

        #region public string FromOverflow = "";
        public string FromOverflow = "";
        #endregion

        #region public string FromLineStyle = "";
        public string FromLineStyle = "";
        #endregion

        #region public string FromDateFormat = "";
        public string FromDateFormat = "";
        #endregion

        #region public string FromFillChar = "";
        public string FromFillChar = "";
        #endregion

        #region public string FromPadAlign = "";
        public string FromPadAlign = "";
        #endregion

        #region public Guid attachmentID = Guid.Empty;
        /// <summary>
        /// A per-element Guid of the same type as FileRec.attachmentID.
        /// </summary>
        public Guid attachmentID = Guid.Empty;
        #endregion
    }
    #endregion

    #region public class PtSz
    /// <summary>
    /// A bare rectangle whose fields all default to 0. Unlike System.Drawing.Rectangle it is a
    /// class, so copies share one instance and a change made through one reference shows through
    /// every other.
    /// </summary>
    public class PtSz
    {
        #region public int Top = 0;
        public int Top = 0;
        #endregion

        #region public int Left = 0;
        public int Left = 0;
        #endregion

        #region public int Width = 0;
        public int Width = 0;
        #endregion

        #region public int Height = 0;
        public int Height = 0;
        #endregion
    }
    #endregion

    #region public class DateFormat
    /// <summary>
    /// A named date format; both constructors store Name and Value as given, without any checks, so
    /// either may be null.
    /// </summary>
    public class DateFormat
    {
        #region public string Name;
        public string Name;
        #endregion

        #region public string Value;
        public string Value;
        #endregion

        #region public bool SpaceAfter;
        public bool SpaceAfter;
        #endregion

        #region public DateFormat( string name, string value )
        /// <summary>
        /// The two-argument form leaves SpaceAfter false, which is the same as calling the
        /// three-argument form with false.
        /// </summary>
        public DateFormat( string name, string value )
        {
            Name = name;
            Value = value;
            SpaceAfter = false;
        }
        #endregion

        #region public DateFormat( string name, string value, bool spaceAfter )
        public DateFormat( string name, string value, bool spaceAfter )
        {
            Name = name;
            Value = value;
            SpaceAfter = spaceAfter;
        }
        #endregion
    }
    #endregion

    #region public class UndoRec
    /// <summary>
    /// Unlike the UndoRecBase family, it carries no TagRec: only a Type from UndoType, an XML
    /// string and a nested list that starts empty, so one record can hold several items.
    /// </summary>
    public class UndoRec
    {
        #region public UndoType Type;
        public UndoType Type;
        #endregion

        #region public string Xml;
        public string Xml;
        #endregion

        #region public ArrayList List = new ArrayList();
        public ArrayList List = new ArrayList();
        #endregion
    }
    #endregion

    #region public class UndoRecBase
    /// <summary>
    /// Common base holding the affected element's TagRec. Tag starts null and every subclass
    /// constructor is empty, so it has to be set after construction.
    /// </summary>
    public class UndoRecBase
    {
        #region public TagRec Tag;
        public TagRec Tag;
        #endregion

        #region public UndoRecBase()
        public UndoRecBase()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecMove : UndoRecBase
    /// <summary>
    /// Records a start and end position plus FromIndex, with no ToIndex; for example FromLeft 10
    /// and ToLeft 30 with equal FromTop and ToTop describe a 20-unit horizontal shift.
    /// </summary>
    public class UndoRecMove : UndoRecBase
    {
        #region public int FromIndex;
        public int FromIndex;
        #endregion

        #region public int FromTop;
        public int FromTop;
        #endregion

        #region public int FromLeft;
        public int FromLeft;
        #endregion

        #region public int ToTop;
        public int ToTop;
        #endregion

        #region public int ToLeft;
        public int ToLeft;
        #endregion

        #region public UndoRecMove()
        public UndoRecMove()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecSize : UndoRecBase
    /// <summary>
    /// Holds position pairs as well as size pairs, so one record captures a resize that also moves
    /// the element's Top or Left.
    /// </summary>
    public class UndoRecSize : UndoRecBase
    {
        #region public int FromIndex;
        public int FromIndex;
        #endregion

        #region public int FromHeight;
        public int FromHeight;
        #endregion

        #region public int FromWidth;
        public int FromWidth;
        #endregion

        #region public int ToHeight;
        public int ToHeight;
        #endregion

        #region public int ToWidth;
        public int ToWidth;
        #endregion

        #region public int FromTop;
        public int FromTop;
        #endregion

        #region public int FromLeft;
        public int FromLeft;
        #endregion

        #region public int ToTop;
        public int ToTop;
        #endregion

        #region public int ToLeft;
        public int ToLeft;
        #endregion

        #region public UndoRecSize()
        public UndoRecSize()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecFont : UndoRecBase
    /// <summary>
    /// Font is IDisposable, and nothing here disposes either FromFont or ToFont.
    /// </summary>
    public class UndoRecFont : UndoRecBase
    {
        #region public Font FromFont;
        public Font FromFont;
        #endregion

        #region public float FromSize;
        public float FromSize;
        #endregion

        #region public Color FromColor;
        public Color FromColor;
        #endregion

        #region public Font ToFont;
        public Font ToFont;
        #endregion

        #region public float ToSize;
        public float ToSize;
        #endregion

        #region public Color ToColor;
        public Color ToColor;
        #endregion

        #region public UndoRecFont()
        public UndoRecFont()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecMICRAdjust : UndoRecBase
    /// <summary>
    /// Old and new adjustments are doubles, the same type as TagRec.MICRAdjustH and MICRAdjustV.
    /// </summary>
    public class UndoRecMICRAdjust : UndoRecBase
    {
        #region public double OldAdjustH;
        public double OldAdjustH;
        #endregion

        #region public double OldAdjustV;
        public double OldAdjustV;
        #endregion

        #region public double NewAdjustH;
        public double NewAdjustH;
        #endregion

        #region public double NewAdjustV;
        public double NewAdjustV;
        #endregion

        #region public UndoRecMICRAdjust()
        public UndoRecMICRAdjust()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecAlign : UndoRecBase
    public class UndoRecAlign : UndoRecBase
    {
        #region public string OldAlign;
        public string OldAlign;
        #endregion

        #region public string NewAlign;
        public string NewAlign;
        #endregion

        #region public UndoRecAlign()
        public UndoRecAlign()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecOverflow : UndoRecBase
    /// <summary>
    /// Its Old/New strings correspond to TagRec.OverflowFlag.
    /// </summary>
    public class UndoRecOverflow : UndoRecBase
    {
        #region public string OldOverflow;
        public string OldOverflow;
        #endregion

        #region public string NewOverflow;
        public string NewOverflow;
        #endregion

        #region public UndoRecOverflow()
        public UndoRecOverflow()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecFlag : UndoRecBase
    /// <summary>
    /// Flag selects which boolean OldFlag and NewFlag refer to; the From/To height and width let
    /// the same record carry a size change made together with the flag change.
    /// </summary>
    public class UndoRecFlag : UndoRecBase
    {
        #region public FlagType Flag;
        public FlagType Flag;
        #endregion

        #region public bool OldFlag;
        public bool OldFlag;
        #endregion

        #region public bool NewFlag;
        public bool NewFlag;
        #endregion

        #region public int FromHeight;
        public int FromHeight;
        #endregion

        #region public int FromWidth;
        public int FromWidth;
        #endregion

        #region public int ToHeight;
        public int ToHeight;
        #endregion

        #region public int ToWidth;
        public int ToWidth;
        #endregion

        #region public UndoRecFlag()
        public UndoRecFlag()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecDelete : UndoRecBase
    /// <summary>
    /// Holds two TagRec references, the inherited Tag and OldTag, along with a type string, XML
    /// text and the starting index.
    /// </summary>
    public class UndoRecDelete : UndoRecBase
    {
        #region public int FromIndex;
        public int FromIndex;
        #endregion

        #region public string Type;
        public string Type;
        #endregion

        #region public string Xml;
        public string Xml;
        #endregion

        #region public TagRec OldTag;
        public TagRec OldTag;
        #endregion

        #region public UndoRecDelete()
        public UndoRecDelete()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecAdd : UndoRecBase
    /// <summary>
    /// Same shape as UndoRecDelete, minus FromIndex.
    /// </summary>
    public class UndoRecAdd : UndoRecBase
    {
        #region public string Type;
        public string Type;
        #endregion

        #region public string Xml;
        public string Xml;
        #endregion

        #region public TagRec OldTag;
        public TagRec OldTag;
        #endregion

        #region public UndoRecAdd()
        public UndoRecAdd()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecPicture : UndoRecBase
    public class UndoRecPicture : UndoRecBase
    {
        #region public string FromPicture;
        public string FromPicture;
        #endregion

        #region public string ToPicture;
        public string ToPicture;
        #endregion

        #region public UndoRecPicture()
        public UndoRecPicture()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecText : UndoRecBase
    public class UndoRecText : UndoRecBase
    {
        #region public string FromText;
        public string FromText;
        #endregion

        #region public string ToText;
        public string ToText;
        #endregion

        #region public UndoRecText()
        public UndoRecText()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecField : UndoRecBase
    public class UndoRecField : UndoRecBase
    {
        #region public string FromFieldName;
        public string FromFieldName;
        #endregion

        #region public string FromFieldType;
        public string FromFieldType;
        #endregion

        #region public string ToFieldName;
        public string ToFieldName;
        #endregion

        #region public string ToFieldType;
        public string ToFieldType;
        #endregion

        #region public UndoRecField()
        public UndoRecField()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecIndex : UndoRecBase
    public class UndoRecIndex : UndoRecBase
    {
        #region public int FromIndex;
        public int FromIndex;
        #endregion

        #region public int ToIndex;
        public int ToIndex;
        #endregion

        #region public UndoRecIndex()
        public UndoRecIndex()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecDate : UndoRecBase
    public class UndoRecDate : UndoRecBase
    {
        #region public string OldDateFormat;
        public string OldDateFormat;
        #endregion

        #region public string NewDateFormat;
        public string NewDateFormat;
        #endregion

        #region public UndoRecDate()
        public UndoRecDate()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecLineStyle : UndoRecBase
    public class UndoRecLineStyle : UndoRecBase
    {
        #region public string OldLineStyle;
        public string OldLineStyle;
        #endregion

        #region public string NewLineStyle;
        public string NewLineStyle;
        #endregion

        #region public UndoRecLineStyle()
        public UndoRecLineStyle()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecPageSize : UndoRecBase
    /// <summary>
    /// Page dimensions are doubles, matching FileRec.dWidth and dHeight rather than the int iWidth
    /// and iHeight.
    /// </summary>
    public class UndoRecPageSize : UndoRecBase
    {
        #region public double OldHeight;
        public double OldHeight;
        #endregion

        #region public double NewHeight;
        public double NewHeight;
        #endregion

        #region public double OldWidth;
        public double OldWidth;
        #endregion

        #region public double NewWidth;
        public double NewWidth;
        #endregion

        #region public UndoRecPageSize()
        public UndoRecPageSize()
        {
        }
        #endregion
    }
    #endregion

    #region public class UndoRecStubName : UndoRecBase
    /// <summary>
    /// Carries the same Old/New pair that FileRec keeps as OldStubName and StubName.
    /// </summary>
    public class UndoRecStubName : UndoRecBase
    {
        #region public string OldStubName;
        public string OldStubName;
        #endregion

        #region public string NewStubName;
        public string NewStubName;
        #endregion

        #region public UndoRecStubName()
        public UndoRecStubName()
        {
        }
        #endregion
    }
    #endregion
}
