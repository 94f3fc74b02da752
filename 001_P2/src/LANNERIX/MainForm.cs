/*
 * Builds and starts the main ribbon window of the configurator, all from the constructor. It shows
 * a splash image and reads stored settings through GetReg: trace level, splitter positions,
 * default font, skin and drawing colors. It then restores the ribbon toolbar layout and parses the
 * command line. The first argument must be a connection string. It is split into five values and
 * passed to gpConnNet.SetCredentials. An optional second argument names a file by Guid; without
 * it, the last file in the recent list can be reopened instead. Any failure is reported through
 * ShowMessageAndClose, which only sets closeForm, and the constructor then returns before the form
 * is shown.
 */
using System; using System.Collections; using System.Collections.Generic; using System.Globalization; using System.Drawing; using System.Security.Cryptography; using System.Windows.Forms; using System.Diagnostics; using System.Diagnostics.CodeAnalysis; using System.IO; using System.Runtime.InteropServices; using System.Text; using System.Text.RegularExpressions; using System.Resources; using System.Reflection; using System.Xml; using System.Windows; using System.Threading.Tasks; using DevExpress.Skins; using DevExpress.LookAndFeel; using DevExpress.UserSkins; using DevExpress.XtraBars; using DevExpress.XtraEditors; using DevExpress.XtraBars.Ribbon; using DevExpress.XtraEditors.Container; using DevExpress.XtraEditors.Controls; using DevExpress.XtraEditors.Repository; using DevExpress.XtraTreeList.Nodes; using DevExpress.XtraTreeList.Columns; using Zalvario;
namespace P2
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Set to the form being constructed as the first step of the constructor, so code run
        /// during construction can already reach it.
        /// </summary>
        internal static MainForm Instance;
        /// <summary>
        /// The next four fields hold the default font read in the constructor. Their defaults are
        /// "Tahoma", 8, "Black" and "Regular", and together they fill the DefFont caption.
        /// </summary>
        internal string DefaultFontName;
        internal float DefaultFontSize;
        internal Color DefaultFontColor;
        internal System.Drawing.FontStyle DefaultFontStyle;
        /// <summary>
        /// These initial colors match the fallback names passed to GetReg for the "\\Color"
        /// settings, so they are in effect until the constructor replaces them with the stored
        /// names.
        /// </summary>
        private Color clFieldBack = Color.Bisque;
        private Color clFieldBorder = Color.BurlyWood;
        private Color clSelected = Color.PaleTurquoise;
        private Color clCheckRegion = Color.SeaShell;
        private Color clStubRegion = Color.Azure;
        private Color clScaleBack = Color.SeaShell;
        private Color clScaleText = Color.DarkGoldenrod;
        /// <summary>
        /// Set by ShowMessageAndClose to record that the window should not stay open. Setting it
        /// does not close the form.
        /// </summary>
        internal bool closeForm = false;
        /// <summary>
        /// Static, so it is shared by every instance. It holds the executable's folder, not the
        /// full path of the assembly file.
        /// </summary>
        static internal string AssemblyPath;
        bool TraceStarted = false;
        TestCheck tstchk;
        /// <summary>
        /// Scale factor where 1.0 means 100 percent.
        /// </summary>
        public float CurrentZoom = 1.0F;
        public bool bFullZoom = false;
        bool bLastFile = false;
        bool bShowScale = true;
        internal FontFamily MICRff;


        /// <summary>
        /// Only constructed when one or two command-line arguments are given, so it stays null when
        /// the form starts without them.
        /// </summary>
        internal GPConnNet gpConnNet;

        /// <summary>
        /// The constructor treats null here, after its open attempts, as meaning that no file was
        /// opened.
        /// </summary>
        public FileRec CurrentPage;
        XmlDocument xStb = new XmlDocument();

        ArrayList MoveList = new ArrayList();

        bool NoRefresh = false;

        /// <summary>
        /// GDI call that installs a font from a memory block for this process only. pcFonts
        /// receives the number of fonts added, and the returned handle is zero on failure.
        /// </summary>
        [DllImport ("gdi32.dll")]
        private static extern IntPtr AddFontMemResourceEx (IntPtr pbFont, uint cbFont, IntPtr pdv, [In] ref uint pcFonts);

        public XmlDocument xSave = null;
        int NeedStbx = 0;
        string StbxFields = "";

        List<string> currentSaveImages = new List<string>();

        int MouseDownX = 0;
        int MouseDownY = 0;

        int LayoutXspot = 0;
        int LayoutYspot = 0;
        int LayoutEdge = 0;
        int iDragIndex = 0;

        ArrayList SelectedRegionList = new ArrayList();

        int SuspendCount = 0;

        TreeListNode PropHeight = null;
        TreeListNode PropWidth = null;
        ArrayList ArrangeList = new ArrayList();
        TagRec ArrangeFirst = null;
        ArrayList OrderedList = new ArrayList();

        private System.ComponentModel.IContainer components = null;
        private RibbonControl ribbon;
        private RibbonPage HomeTab;
        private RibbonPageGroup ribbonPageGroup1;
        private RibbonStatusBar ribbonStatusBar;
        private PanelControl clientPanel;
        private SplitContainerControl splitContainerControl1;
        private SplitContainerControl splitContainerControl2;
        private PopupMenu popupMenu1;
        private BarButtonItem FileNew;
        private BarButtonItem FileOpen;
        private BarButtonItem FileSave;
        private RibbonPage LayoutTab;
        private RibbonPageGroup ribbonPageGroup5;
        private BarButtonItem EditCopy;
        private RibbonPageGroup ribbonPageGroup6;
        private RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit1;
        private BarCheckItem barCheckItem3;
        private BarButtonItem barButtonItem1;
        private BarButtonItem barButtonItem2;
        private BarEditItem FontName;
        private RepositoryItemFontEdit repositoryItemFontEdit1;
        private BarEditItem FontColor;
        private RepositoryItemColorEdit repositoryItemColorEdit1;
        private BarEditItem ckbShowProperties;
        private RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private BarEditItem ckbShowTree;
        private RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private RepositoryItemCheckEdit SimpleCheckBox;
        private BarEditItem barEditItem4;
        private RepositoryItemCheckEdit repositoryItemCheckEdit4;
        private BarEditItem FontSize;
        private RepositoryItemTextEdit repositoryItemTextEdit1;
        private RepositoryItemTextEdit repositoryItemTextEdit2;
        private BarButtonItem EditUndo;
        private BarButtonItem EditRedo;
        private BarCheckItem barCheckItem1;
        private ContextMenuStrip contextMenuStrip1;
        private BarButtonItem FileSaveAs;
        private BarButtonItem FileImportFile;
        private BarButtonItem FileExit;
        private BarButtonItem EditCut;
        private BarButtonItem EditPaste;
        private RibbonPage HelpTab;
        private RepositoryItemComboBox repositoryItemComboBox1;
        private RibbonPageGroup ribbonPageGroup9;
        private BarButtonItem btnAddFields;
        private DevExpress.XtraTab.XtraTabControl layTabControl;
        private BarButtonGroup barButtonGroup2;
        private RibbonPageGroup ribbonPageGroup2;
        private BarStaticItem barStaticItem1;
        private BarStaticItem HelpAboutVersion;
        private BarStaticItem barStaticItem9;
        private RibbonPageGroup ribbonPageGroup3;
        private BarButtonItem btnZalvarioDotCom;
        private DevExpress.XtraTreeList.TreeList cProperties;
        private TreeListColumn treeProperty;
        private TreeListColumn treeValue;
        private FontDialog fontDialog1;
        private BarEditItem DefFont;
        private RepositoryItemTextEdit repositoryItemTextEdit3;
        private RibbonPageGroup ribbonPageGroup4;
        private BarButtonItem btnAlignLeft;
        private BarButtonItem btnAlignRight;
        private BarButtonItem btnAlignTop;
        private BarButtonItem btnAlignBottom;
        private BarButtonItem btnSameWidth;
        private BarButtonItem btnSameHeight;
        private RibbonPageGroup ribbonPageGroup8;
        private BarStaticItem barStaticItem3;
        private BarButtonItem btnMakeTable;
        private BarButtonItem btnHSpaceEqual;
        private BarButtonItem btnHSpaceIncrease;
        private BarButtonItem btnHSpaceDecrease;
        private RibbonPageGroup ribbonPageGroup11;
        private RibbonPageGroup ribbonPageGroup12;
        private RibbonPageGroup ribbonPageGroup10;
        private BarButtonItem btnVSpaceEqual;
        private BarButtonItem btnVSpaceIncrease;
        private BarButtonItem btnVSpaceDecrease;
        private BarButtonItem btnSameSize;
        private BarButtonItem btnAlignCenter;
        private BarButtonItem btnAlignMiddle;
        private RepositoryItemZoomTrackBar repositoryItemZoomTrackBar1;
        private RepositoryItemTrackBar repositoryItemTrackBar1;
        private BarStaticItem barStaticItem4;
        private OpenFileDialog openFileDialog1;
        private BarButtonGroup barButtonGroup1;
        private BarStaticItem lblMouseXY;
        private BarStaticItem lblChanges;
        private BarButtonGroup barButtonGroup3;
        private BarEditItem ckbShowScale;
        private RepositoryItemCheckEdit repositoryItemCheckEdit5;
        private BarCheckItem btnShowScale;
        private RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit2;
        private RibbonPageGroup ribbonPageGroup7;
        private RepositoryItemMRUEdit repositoryItemMRUEdit1;
        private BarSubItem MRUlist;
        private BarSubItem FileRecentFiles;
        private RepositoryItemHyperLinkEdit repositoryItemHyperLinkEdit1;
        private BarEditItem ckbSimple;
        private RepositoryItemCheckEdit repositoryItemCheckEdit3;
        private BarEditItem rbAlignment;
        private RepositoryItemRadioGroup repositoryItemRadioGroup1;
        private BarEditItem cbDate;
        private RepositoryItemComboBox repositoryItemComboBox2;
        private BarEditItem ebLabel;
        private RepositoryItemTextEdit repLabel;
        private BarButtonItem FileSaveAndTest;
        private BarButtonItem btnDeleteFields;
        private BarEditItem cbDashDot;
        private RepositoryItemComboBox repositoryItemComboBox3;
        private BarButtonItem btnContactSupport;
        private RepositoryItemRadioGroup repositoryItemRadioGroup2;
        private BarEditItem cbTraceOptions;
        private RepositoryItemComboBox repositoryItemComboBox4;
        private BarButtonItem btnTraceMark;
        private RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit3;
        private BarEditItem cbOptional;
        private RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit4;
        private RepositoryItemCheckEdit repositoryItemCheckEdit6;
        private RibbonPage OptionsTab;
        private RibbonPageGroup ribbonPageGroup13;
        private BarEditItem spinCtl;
        private RepositoryItemSpinEdit repositoryItemSpinEdit1;
        private SaveFileDialog saveFileDialog1;
        private RepositoryItemCheckEdit repositoryItemCheckEdit7;
        private DefaultLookAndFeel defaultLookAndFeel1;
        private RepositoryItemRadioGroup repositoryItemRadioGroup3;
        private BarEditItem cbSkins;
        private RepositoryItemComboBox repositoryItemComboBox5;
        private BarEditItem ceFieldBack;
        private RepositoryItemColorEdit repositoryItemColorEdit2;
        private BarEditItem ceFieldBorder;
        private RepositoryItemColorEdit repositoryItemColorEdit3;
        private BarEditItem ceSelected;
        private RepositoryItemColorEdit repositoryItemColorEdit4;
        private BarEditItem ceCheckRegion;
        private RepositoryItemColorEdit repositoryItemColorEdit5;
        private BarEditItem ceStubRegion;
        private RepositoryItemColorEdit repositoryItemColorEdit6;
        private BarEditItem ceScaleBack;
        private RepositoryItemColorEdit repositoryItemColorEdit7;
        private BarEditItem ceScaleText;
        private RepositoryItemColorEdit repositoryItemColorEdit8;
        private RibbonPageGroup ribbonPageGroup14;
        private BarStaticItem barStaticItem5;
        private BarStaticItem barStaticItem6;
        private BarStaticItem barStaticItem7;
        private BarStaticItem barStaticItem10;
        private BarStaticItem barStaticItem11;
        private BarStaticItem barStaticItem12;
        private BarStaticItem barStaticItem13;
        private BarButtonItem bnResetColors;
        private BarButtonItem btnAddSnippet;
        private BarButtonItem btnSaveSnippet;
        private BarButtonItem barButtonItem3;
        private BarButtonItem btnClearSorting;
        private ToolStripMenuItem cutToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private RibbonPage DisplayTab;
        private RibbonPageGroup ribbonPageGroup15;
        private BarEditItem ckbLastFile;
        private RepositoryItemCheckEdit repositoryItemCheckEdit8;
        private BarButtonItem btnZoomIn;
        private BarButtonItem btnZoomOut;
        private BarEditItem cbZoom;
        private RepositoryItemComboBox repositoryZoom;
        private RibbonPageGroup ribbonPageGroup16;
        private RibbonPageGroup ribbonPageGroup17;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem pasteToolStripMenuItem1;
        private BarEditItem cbOverflow;
        private RepositoryItemComboBox repositoryItemComboBox6;
        private ContextMenuStrip contextMenuStrip3;
        private ToolStripMenuItem expandAllToolStripMenuItem;
        private ToolStripMenuItem collapseAllToolStripMenuItem;
        private RepositoryItemTextEdit repositoryItemTextEdit4;
        private RepositoryItemTextEdit repositoryItemTextEdit5;
        private ContextMenuStrip contextMenuStrip4;
        private ToolStripMenuItem removeSortingToolStripMenuItem;
        private RepositoryItemTextEdit repCharText;
        private BarButtonItem btnFAQ;

        /// <summary>
        /// Silences the code-analysis warning for the bare catch around Path.GetExtension further
        /// down.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public MainForm(string[] args) // F3
        {
            // WPF splash screen whose image is looked up as a resource named
            // "Resources/splash.jpg". Passing true to Show also lets it close on its own once the
            // application finishes loading.
            System.Windows.SplashScreen splashScreen = new System.Windows.SplashScreen("Resources/splash.jpg");
            splashScreen.Show(true);


            // Assigned before any other work, so the settings helpers and the open methods can
            // reach the form through Instance.
            Instance = this;//Assign the instance with the current class instance


            //Get location of configurator
            AssemblyPath = Assembly.GetExecutingAssembly().Location;
            // The folder that holds the executable; for example, "C:\\app.exe" becomes "C:\\".
            AssemblyPath = Path.GetDirectoryName(AssemblyPath);


            // Reads the trace label stored under the root settings path. The empty fallback sends
            // a first run into the default case below.
            string s = GetReg("", "TraceLevelSwitch", "");


            // Matches the exact labels only. Anything else, including an empty string or different
            // casing such as "trace off", is normalized to "Trace Off". In that case the older
            // "TraceLevel" entry is deleted and the normalized label is written back.
            switch (s)
            {
                case "Trace Off":
                    TraceLevelSwitch.Level = TraceLevel.Off;
                    break;
                case "Trace Errors":
                    TraceLevelSwitch.Level = TraceLevel.Error;
                    break;
                case "Trace Warnings":
                    TraceLevelSwitch.Level = TraceLevel.Warning;
                    break;
                case "Trace Info":
                    TraceLevelSwitch.Level = TraceLevel.Info;
                    break;
                case "Trace Verbose":
                    TraceLevelSwitch.Level = TraceLevel.Verbose;
                    break;
                default:
                    TraceLevelSwitch.Level = TraceLevel.Off;
                    s = "Trace Off";
                    DeleteReg("TraceLevel");
                    SetReg("", "TraceLevelSwitch", s);
                    break;
            }


            // Receives the normalized label, never an unrecognized stored value.
            tstchk = new TestCheck(s);

            // Trace on so console window captures events
            StartTrace();

            // Every ribbon item, splitter and editor used below is created here, so no control may
            // be touched before this call.
            InitializeComponent();



            GetMICRFont();
            PopulateDateFormatList();

            // TimeSpan.Zero closes the splash at once with no fade, as soon as the heavier setup
            // steps are done.
            splashScreen.Close(TimeSpan.Zero);


            ScreenOpen(this, "\\Main", "600", "1200");

            // Splitter positions are stored as text, with 300 and 200 pixels as fallbacks. The
            // same numbers are passed to IntParse, so the stored and parsed defaults agree.
            string sp1 = GetReg("\\Main", "Split1", "300");
            Trace.WriteLineIf (TraceLevelSwitch.TraceVerbose, "Split1: " + sp1);
            int ip1 = IntParse(sp1, 300);
            splitContainerControl1.SplitterPosition = ip1;
            string sp2 = GetReg("\\Main", "Split2", "200");
            Trace.WriteLineIf (TraceLevelSwitch.TraceVerbose, "Split2: " + sp2);
            int ip2 = IntParse(sp2, 200);
            splitContainerControl2.SplitterPosition = ip2;

            // Shows the normalized label, so after a bad stored value the combo reads "Trace Off".
            cbTraceOptions.EditValue = s;
            Trace.WriteLineIf (TraceLevelSwitch.TraceVerbose, "InitializeComponent Finished");
            
            ribbon.SelectedPage = HomeTab;

            // fileVersion is never filled, so the ternary always takes the assembly-version branch
            // and the caption reads "Version " followed by the four-part assembly version.
            string fileVersion = string.Empty;
            // disable fileversion to prevent permissions issue...
            HelpAboutVersion.Caption = (fileVersion != string.Empty)
                ? "Version " + fileVersion
                : "Version " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            // Disable undo/redo on initial load
            EditUndo.Enabled = false;
            // A freshly opened form has no edit history, so both commands start disabled.
            EditRedo.Enabled = false;

            cbOptional.EditValue = GetReg("", "Optional", "");

            // Only the exact text "True" turns the option on. A stored "true" or "yes" leaves
            // bShowScale false.
            bShowScale = GetReg("", "Scale", "True") == "True";
            ckbShowScale.EditValue = bShowScale;

            // Same exact-"True" test. bLastFile decides below whether a run without a file id
            // reopens the most recent file.
            bLastFile = GetReg("", "LastFile", "False") == "True";
            ckbLastFile.EditValue = bLastFile;

            DefaultFontName = GetReg("", "DefFontName", "Tahoma");
            string sSize = GetReg("", "DefFontSize", "8");
            string sColor = GetReg("", "DefFontColor", "Black");
            string sFontStyle = GetReg("", "DefFontStyle", "Regular");


            // Parsed with the culture in appCulture. A stored size that is not a number in that
            // culture throws here, since nothing in the constructor catches it.
            DefaultFontSize = float.Parse(sSize, appCulture);
            // Color.FromName accepts named colors only. An unknown name gives a color that is not
            // a known color instead of throwing.
            DefaultFontColor = Color.FromName(sColor);
            DefaultFontStyle = ParseFontStyle(sFontStyle);

            // With all defaults the editor shows "Tahoma, 8, Black, Regular". The raw stored
            // strings are joined, not the parsed values.
            DefFont.EditValue = DefaultFontName + ", " + sSize + ", " + sColor + ", " + sFontStyle;


            // Registers the extra skin set so that a skin name from it, such as the "Caramel"
            // default, resolves when assigned just below.
            BonusSkins.Register();

            // The same stored name drives both the look-and-feel component and the skin picker, so
            // the two stay in step.
            string sSkinName = GetReg ("\\Color", "Skin", "Caramel");
            defaultLookAndFeel1.LookAndFeel.SkinName = sSkinName;
            cbSkins.EditValue = sSkinName;

            // Colors are stored as names, and each fallback repeats the initial value of the
            // matching field.
            string sFieldBack = GetReg("\\Color", "FieldBack", "Bisque");
            string sFieldBorder = GetReg("\\Color", "FieldBorder", "BurlyWood");
            string sSelected = GetReg("\\Color", "Selected", "PaleTurquoise");
            string sCheckRegion = GetReg("\\Color", "CheckRegion", "SeaShell");
            string sStubRegion = GetReg("\\Color", "StubRegion", "Azure");
            string sScaleBack = GetReg("\\Color", "ScaleBack", "SeaShell");
            string sScaleText = GetReg("\\Color", "ScaleText", "DarkGoldenrod");

            // The color editors get the raw names, while the fields below get parsed Color values.
            ceFieldBack.EditValue = sFieldBack;
            ceFieldBorder.EditValue = sFieldBorder;
            ceSelected.EditValue = sSelected;
            ceCheckRegion.EditValue = sCheckRegion;
            ceStubRegion.EditValue = sStubRegion;
            ceScaleBack.EditValue = sScaleBack;
            ceScaleText.EditValue = sScaleText;
            clFieldBack = Color.FromName (sFieldBack);
            clFieldBorder = Color.FromName (sFieldBorder);
            clSelected = Color.FromName (sSelected);
            clCheckRegion = Color.FromName (sCheckRegion);
            clStubRegion = Color.FromName (sStubRegion);
            clScaleBack = Color.FromName (sScaleBack);
            clScaleText = Color.FromName (sScaleText);

            Trace.WriteLineIf (TraceLevelSwitch.TraceVerbose, "Reading Ribbon settings from registry");
            // Reapplies the quick-access toolbar layout saved under MyRegistryKey. This needs the
            // ribbon built by InitializeComponent.
            this.ribbon.Toolbar.RestoreLayoutFromRegistry(MyRegistryKey);


            // Exactly one argument (connection only) or two (connection plus file id) is accepted.
            // Zero or more than two go to the else branch at the end.
            if (args != null && (args.Length == 1 || args.Length == 2))
            {
                // Expected form: "DSN=Srv; SystemDB=Sys;CompanyDB=Co;UserID=u;Password=p". \s*
                // allows spaces after each semicolon. The last group runs to the end of the
                // string, so a password such as "a;b" is kept whole.
                string argsType = args[0];
                Dictionary<string, string> connParams = new Dictionary<string, string>();

                //Get connection details into a dictionary
                var result = Regex.Match(argsType, @"^DSN=(.*?);\s*SystemDB=(.*?);\s*CompanyDB=(.*?);\s*UserID=(.*?);\s*Password=(.*?)$");
                // The pattern has five capture groups, so Groups.Count is 6 on a match. A failed
                // match has group 0 alone, so a non-matching argument reaches the error trace and
                // the credential check below refuses it.
                if (result.Groups.Count == 6)
                {
                    Group g0 = result.Groups[0];
                    connParams.Add("DSN", result.Groups[1].Value);
                    Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "DSN : "+ result.Groups[1].Value);
                    connParams.Add("SystemDB", result.Groups[2].Value);
                    Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "SystemDB : " + result.Groups[2].Value);
                    connParams.Add("CompanyDB", result.Groups[3].Value);
                    Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "CompanyDB : " + result.Groups[3].Value);
                    connParams.Add("UserID", result.Groups[4].Value);
                    Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "UserID : " + result.Groups[4].Value);
                    connParams.Add("Password", result.Groups[5].Value);
                    // The password is stored in the dictionary but masked in the trace output.
                    Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "Password : ********");
                }
                else
                    Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Parsing Args:" + argsType);

                //Create GP connection object
                gpConnNet = new GPConnNet();

                //Set connection details
                string systemDB = string.Empty;
                // These start empty, but a failed TryGetValue sets its out value to null. The
                // IsNullOrEmpty checks below cover both cases.
                string compDB = string.Empty;
                string itemName = string.Empty;
                string uid = string.Empty;
                string pwd = string.Empty;
                // All five keys must be present. After a failed regex match the dictionary is
                // empty, so the first lookup fails and the other out values stay empty. Every
                // "Parsing" error below is then traced.
                if (    connParams.TryGetValue("SystemDB", out systemDB) && 
                        connParams.TryGetValue("CompanyDB", out compDB) && 
                        connParams.TryGetValue("DSN", out itemName) &&
                        connParams.TryGetValue("UserID", out uid) &&
                        connParams.TryGetValue("Password", out pwd)   )
                {
                    Trace.WriteLineIf (TraceLevelSwitch.TraceVerbose, "Attempting SetCredentials.");
                    // Both a false return and a missing connection object count as failure, and
                    // returning here skips showing the form.
                    if (gpConnNet.SetCredentials(systemDB, compDB, itemName, uid, pwd) == false || gpConnNet.gpConnObject == null)
                    {
                        ShowMessageAndClose("Configurator cannot connect to the system data source: " + itemName + ".  Please check your connection again.");
                        return;
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(systemDB))
                        Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Parsing SystemDB.");
                    if (String.IsNullOrEmpty(compDB))    
                        Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Parsing CompanyDB.");
                    if (String.IsNullOrEmpty(itemName)) 
                        Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Parsing DSN.");
                    if (String.IsNullOrEmpty(uid))     
                        Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Parsing UserID.");
                    if (String.IsNullOrEmpty(pwd))     
                        Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Parsing Password.");
                    
                    ShowMessageAndClose("Configurator cannot connect to the system data source.  Please check your connection again.");
                    return;
                }

                // The file id is optional. With one argument it is empty, and Guid.TryParse then
                // fails, leading to the last-file option.
                string argsFileId = args.Length > 1 ? args[1] : string.Empty;

                // Is ID is assigned ?
                Guid fileId = Guid.Empty;
                if(gpConnNet.gpConnObject != null)
                {
                    // A valid Guid argument takes priority over the last-file option.
                    if(Guid.TryParse(argsFileId, out fileId) )
                    { 
                        OpenFile(fileId);
                    }
                    else if(bLastFile)
                    {
                        // Reads the first recent-list entry. Guid.Empty is treated as "no recent
                        // file", so nothing is opened.
                        MRU lastMru = GetRegMRU("\\MRU2", "MRU1", "");
                        if (lastMru.guid != Guid.Empty)
                            OpenFile(lastMru.guid);
                    }
                }

                // Lowercased with appCulture, so ".STBX" and ".stbx" compare equal below.
                string extension = string.Empty;
                try
                {
                    // Path.GetExtension throws on some characters that are invalid in paths. The
                    // catch treats that as no extension.
                    extension = Path.GetExtension(args[0]).ToLower(appCulture);
                }
                catch
                {
                    extension = string.Empty;
                }

                // Only refuses when no page was opened by id or from the recent list. A successful
                // open lets the run continue.
                if (CurrentPage == null && (extension == ".stbx" || extension == ".stb"))
                {

                    ShowMessageAndClose("Check formats can only be opened from the Zalvario MICR Check Format Library window. You'll need to log into Dynamics GP and open the Check Format Library window (Setup->System->Zalvario MICR->Check Format Library). If the check format is not in the list, you can add it via the Add Format button.");

                    return;
                }


                if(gpConnNet.gpConnObject == null)
                {
                    ShowMessageAndClose("Configurator cannot connect to the system data source.  Please check your connection again.");
                    return;

                }

                // Reached only with a working connection, after any file has been opened.
                ListMRU();
            }
            else
            {
                // Reached with no arguments or more than two. There is no return here, so Show
                // below still runs, with closeForm already set.
                ShowMessageAndClose("The Configurator can only be run from the Zalvario MICR Check Format Library which is accessible from within Dynamics GP (Setup->System->Zalvario MICR->Check Format Library).");
            }
            // Reached by the missing-arguments path and by a successful start. Each connection or
            // format failure above returns before this.
            Instance.Show();
            Instance.Focus();
        }



        /// <summary>
        /// Shows the message modally first, then sets closeForm. The window is not closed here, so
        /// each caller returns straight after it.
        /// </summary>
        void ShowMessageAndClose(string errorMessage)
        {
            System.Windows.Forms.MessageBox.Show(errorMessage);
            closeForm = true;
        }

        /// <summary>
        /// Writes the document to the path from GetUserMICRDirectory before showing anything. If
        /// Save throws, no message appears. The path is appended directly to the message, so
        /// errorMessage should end with its own lead-in text.
        /// </summary>
        void ShowMessageAndSaveLocal (string errorMessage, string filename, XmlDocument stbz)
        {

            string filepath = GetUserMICRDirectory(filename);
            stbz.Save(filepath);
            System.Windows.Forms.MessageBox.Show(errorMessage + filepath);
            
        }
    }
}
