// MainForm.Designer.cs: InitializeComponent of the layout designer's main form (fields are in LANNERIX/MainForm.cs).
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;

namespace P2
{
	partial class MainForm
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ribbon = new RibbonControl();
			this.HomeTab = new RibbonPage("Home");
			this.LayoutTab = new RibbonPage("Layout");
			this.DisplayTab = new RibbonPage("Display");
			this.OptionsTab = new RibbonPage("Options");
			this.HelpTab = new RibbonPage("Help");
			this.ribbonPageGroup1 = new RibbonPageGroup("File");
			this.ribbonPageGroup2 = new RibbonPageGroup("Edit");
			this.ribbonPageGroup3 = new RibbonPageGroup("Fields");
			this.ribbonPageGroup4 = new RibbonPageGroup("Snippets");
			this.ribbonPageGroup5 = new RibbonPageGroup("Contents");
			this.ribbonPageGroup6 = new RibbonPageGroup("Zoom");
			this.ribbonPageGroup7 = new RibbonPageGroup("Show");
			this.ribbonPageGroup8 = new RibbonPageGroup("Font");
			this.ribbonPageGroup9 = new RibbonPageGroup("Skin");
			this.ribbonPageGroup10 = new RibbonPageGroup("Field Colors");
			this.ribbonPageGroup11 = new RibbonPageGroup("Region Colors");
			this.ribbonPageGroup12 = new RibbonPageGroup("Scale Colors");
			this.ribbonPageGroup13 = new RibbonPageGroup("Components");
			this.ribbonPageGroup14 = new RibbonPageGroup("Trace");
			this.ribbonPageGroup15 = new RibbonPageGroup("Properties");
			this.ribbonPageGroup16 = new RibbonPageGroup("Web");
			this.ribbonPageGroup17 = new RibbonPageGroup("About");
			this.FileNew = new BarButtonItem("New");
			this.FileOpen = new BarButtonItem("Open");
			this.FileSave = new BarButtonItem("Save");
			this.FileSaveAs = new BarButtonItem("Save As");
			this.FileSaveAndTest = new BarButtonItem("Save and Test");
			this.FileExit = new BarButtonItem("Exit");
			this.MRUlist = new BarSubItem();
			this.FileRecentFiles = new BarSubItem();
			this.EditUndo = new BarButtonItem("Undo");
			this.EditRedo = new BarButtonItem("Redo");
			this.EditCut = new BarButtonItem("Cut");
			this.EditCopy = new BarButtonItem("Copy");
			this.EditPaste = new BarButtonItem("Paste");
			this.btnDeleteFields = new BarButtonItem("Delete Fields");
			this.btnAddFields = new BarButtonItem("Add Fields");
			this.btnAddSnippet = new BarButtonItem("Add Snippet");
			this.btnSaveSnippet = new BarButtonItem("Save Snippet");
			this.btnClearSorting = new BarButtonItem("Clear Sorting");
			this.btnZoomIn = new BarButtonItem("Zoom In");
			this.btnZoomOut = new BarButtonItem("Zoom Out");
			this.cbZoom = new BarEditItem();
			this.repositoryZoom = new RepositoryItemComboBox();
			this.ckbShowScale = new BarEditItem();
			this.repositoryItemCheckEdit5 = new RepositoryItemCheckEdit();
			this.ckbLastFile = new BarEditItem();
			this.repositoryItemCheckEdit8 = new RepositoryItemCheckEdit();
			this.DefFont = new BarEditItem();
			this.repositoryItemTextEdit3 = new RepositoryItemTextEdit();
			this.cbSkins = new BarEditItem();
			this.repositoryItemComboBox5 = new RepositoryItemComboBox();
			this.ceFieldBack = new BarEditItem();
			this.repositoryItemColorEdit2 = new RepositoryItemColorEdit();
			this.ceFieldBorder = new BarEditItem();
			this.repositoryItemColorEdit3 = new RepositoryItemColorEdit();
			this.ceSelected = new BarEditItem();
			this.repositoryItemColorEdit4 = new RepositoryItemColorEdit();
			this.ceCheckRegion = new BarEditItem();
			this.repositoryItemColorEdit5 = new RepositoryItemColorEdit();
			this.ceStubRegion = new BarEditItem();
			this.repositoryItemColorEdit6 = new RepositoryItemColorEdit();
			this.ceScaleBack = new BarEditItem();
			this.repositoryItemColorEdit7 = new RepositoryItemColorEdit();
			this.ceScaleText = new BarEditItem();
			this.repositoryItemColorEdit8 = new RepositoryItemColorEdit();
			this.bnResetColors = new BarButtonItem("Reset Colors");
			this.cbOptional = new BarEditItem();
			this.repositoryItemCheckedComboBoxEdit4 = new RepositoryItemCheckedComboBoxEdit();
			this.cbTraceOptions = new BarEditItem();
			this.repositoryItemComboBox4 = new RepositoryItemComboBox();
			this.btnTraceMark = new BarButtonItem("Mark Trace");
			this.ckbSimple = new BarEditItem();
			this.repositoryItemCheckEdit3 = new RepositoryItemCheckEdit();
			this.btnZalvarioDotCom = new BarButtonItem("Zalvario.com");
			this.HelpAboutVersion = new BarStaticItem();
			this.lblMouseXY = new BarStaticItem();
			this.lblChanges = new BarStaticItem();
			this.repositoryItemComboBox2 = new RepositoryItemComboBox();
			this.repositoryItemComboBox3 = new RepositoryItemComboBox();
			this.repositoryItemComboBox6 = new RepositoryItemComboBox();
			this.repositoryItemRadioGroup1 = new RepositoryItemRadioGroup();
			this.repositoryItemRadioGroup3 = new RepositoryItemRadioGroup();
			this.repCharText = new RepositoryItemTextEdit();
			this.repLabel = new RepositoryItemTextEdit();
			this.SimpleCheckBox = new RepositoryItemCheckEdit();
			this.repositoryItemSpinEdit1 = new RepositoryItemSpinEdit();
			this.popupMenu1 = new PopupMenu();
			this.ribbonStatusBar = new RibbonStatusBar();
			this.clientPanel = new PanelControl();
			this.splitContainerControl1 = new SplitContainerControl();
			this.splitContainerControl2 = new SplitContainerControl();
			this.cProperties = new TreeList();
			this.treeProperty = new TreeListColumn();
			this.treeValue = new TreeListColumn();
			this.layTabControl = new XtraTabControl();
			this.contextMenuStrip1 = new ContextMenuStrip(this.components);
			this.cutToolStripMenuItem = new ToolStripMenuItem();
			this.copyToolStripMenuItem = new ToolStripMenuItem();
			this.pasteToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.deleteToolStripMenuItem = new ToolStripMenuItem();
			this.contextMenuStrip2 = new ContextMenuStrip(this.components);
			this.pasteToolStripMenuItem1 = new ToolStripMenuItem();
			this.contextMenuStrip3 = new ContextMenuStrip(this.components);
			this.expandAllToolStripMenuItem = new ToolStripMenuItem();
			this.collapseAllToolStripMenuItem = new ToolStripMenuItem();
			this.contextMenuStrip4 = new ContextMenuStrip(this.components);
			this.removeSortingToolStripMenuItem = new ToolStripMenuItem();
			this.fontDialog1 = new FontDialog();
			this.saveFileDialog1 = new SaveFileDialog();
			this.defaultLookAndFeel1 = new DefaultLookAndFeel();
			this.clientPanel.SuspendLayout();
			this.splitContainerControl1.SuspendLayout();
			this.splitContainerControl2.SuspendLayout();
			this.SuspendLayout();
			//
			// File items
			//
			this.FileNew.Name = "FileNew";
			this.FileNew.ItemClick += new ItemClickEventHandler(this.FileNew_ItemClick);
			this.FileOpen.Name = "FileOpen";
			this.FileOpen.ItemClick += new ItemClickEventHandler(this.FileOpen_ItemClick);
			this.FileSave.Name = "FileSave";
			this.FileSave.ItemClick += new ItemClickEventHandler(this.FileSave_ItemClick);
			this.FileSaveAs.Name = "FileSaveAs";
			this.FileSaveAs.ItemClick += new ItemClickEventHandler(this.FileSaveAs_ItemClick);
			this.FileSaveAndTest.Name = "FileSaveAndTest";
			this.FileSaveAndTest.ItemClick += new ItemClickEventHandler(this.FileSaveAndTest_ItemClick);
			this.FileExit.Name = "FileExit";
			this.FileExit.ItemClick += new ItemClickEventHandler(this.FileExit_ItemClick);
			this.MRUlist.Caption = "Recent";
			this.MRUlist.Name = "MRUlist";
			this.FileRecentFiles.Caption = "Recent Files";
			this.FileRecentFiles.Name = "FileRecentFiles";
			//
			// Edit items
			//
			this.EditUndo.Name = "EditUndo";
			this.EditUndo.ItemClick += new ItemClickEventHandler(this.EditUndo_ItemClick);
			this.EditRedo.Name = "EditRedo";
			this.EditRedo.ItemClick += new ItemClickEventHandler(this.EditRedo_ItemClick);
			this.EditCut.Name = "EditCut";
			this.EditCut.ItemClick += new ItemClickEventHandler(this.EditCut_ItemClick);
			this.EditCopy.Name = "EditCopy";
			this.EditCopy.ItemClick += new ItemClickEventHandler(this.EditCopy_ItemClick);
			this.EditPaste.Name = "EditPaste";
			this.EditPaste.ItemClick += new ItemClickEventHandler(this.EditPaste_ItemClick);
			this.btnDeleteFields.Name = "btnDeleteFields";
			this.btnDeleteFields.ItemClick += new ItemClickEventHandler(this.btnDeleteFields_ItemClick);
			//
			// Layout items
			//
			this.btnAddFields.Name = "btnAddFields";
			this.btnAddFields.ItemClick += new ItemClickEventHandler(this.btnAddFields_ItemClick);
			this.btnAddSnippet.Name = "btnAddSnippet";
			this.btnAddSnippet.ItemClick += new ItemClickEventHandler(this.btnAddSnippet_ItemClick);
			this.btnSaveSnippet.Name = "btnSaveSnippet";
			this.btnSaveSnippet.ItemClick += new ItemClickEventHandler(this.btnSaveSnippet_ItemClick);
			this.btnClearSorting.Name = "btnClearSorting";
			this.btnClearSorting.ItemClick += new ItemClickEventHandler(this.btnClearSorting_ItemClick);
			//
			// Display items
			//
			this.btnZoomIn.Name = "btnZoomIn";
			this.btnZoomIn.ItemClick += new ItemClickEventHandler(this.btnZoomIn_ItemClick);
			this.btnZoomOut.Name = "btnZoomOut";
			this.btnZoomOut.ItemClick += new ItemClickEventHandler(this.btnZoomOut_ItemClick);
			this.repositoryZoom.Name = "repositoryZoom";
			this.repositoryZoom.Items.AddRange(new object[] {
			"Full Page", "10%", "25%", "50%", "75%", "100%", "125%", "150%", "200%", "300%", "400%"});
			this.cbZoom.Caption = "Zoom";
			this.cbZoom.Edit = this.repositoryZoom;
			this.cbZoom.EditValue = "100%";
			this.cbZoom.EditWidth = 80;
			this.cbZoom.Name = "cbZoom";
			this.cbZoom.EditValueChanged += new EventHandler(this.cbZoom_EditValueChanged);
			this.ckbShowScale.Caption = "Show Scale";
			this.ckbShowScale.Edit = this.repositoryItemCheckEdit5;
			this.ckbShowScale.Name = "ckbShowScale";
			this.ckbShowScale.ItemClick += new ItemClickEventHandler(this.ckbShowScale_ItemClick);
			this.ckbLastFile.Caption = "Open Last File";
			this.ckbLastFile.Edit = this.repositoryItemCheckEdit8;
			this.ckbLastFile.Name = "ckbLastFile";
			this.ckbLastFile.ItemClick += new ItemClickEventHandler(this.ckbLastFile_ItemClick);
			this.repositoryItemTextEdit3.ReadOnly = true;
			this.DefFont.Caption = "Default Font";
			this.DefFont.Edit = this.repositoryItemTextEdit3;
			this.DefFont.EditWidth = 200;
			this.DefFont.Name = "DefFont";
			this.DefFont.ItemPress += new ItemClickEventHandler(this.CurrentFont_ItemPress);
			this.repositoryItemComboBox5.Items.AddRange(new object[] {
			"Caramel", "DevExpress Style", "Office 2010 Blue", "Office 2010 Black", "Office 2010 Silver",
			"Seven Classic", "Coffee", "Money Twins", "Springtime"});
			this.repositoryItemComboBox5.TextEditStyle = TextEditStyles.DisableTextEditor;
			this.cbSkins.Caption = "Skin";
			this.cbSkins.Edit = this.repositoryItemComboBox5;
			this.cbSkins.EditWidth = 150;
			this.cbSkins.Name = "cbSkins";
			this.cbSkins.EditValueChanged += new EventHandler(this.cbSkins_EditValueChanged);
			this.ceFieldBack.Caption = "Field Back";
			this.ceFieldBack.Edit = this.repositoryItemColorEdit2;
			this.ceFieldBack.EditWidth = 100;
			this.ceFieldBack.Name = "ceFieldBack";
			this.ceFieldBack.EditValueChanged += new EventHandler(this.ceFieldBack_EditValueChanged);
			this.ceFieldBorder.Caption = "Field Border";
			this.ceFieldBorder.Edit = this.repositoryItemColorEdit3;
			this.ceFieldBorder.EditWidth = 100;
			this.ceFieldBorder.Name = "ceFieldBorder";
			this.ceFieldBorder.EditValueChanged += new EventHandler(this.ceFieldBorder_EditValueChanged);
			this.ceSelected.Caption = "Selected";
			this.ceSelected.Edit = this.repositoryItemColorEdit4;
			this.ceSelected.EditWidth = 100;
			this.ceSelected.Name = "ceSelected";
			this.ceSelected.EditValueChanged += new EventHandler(this.ceSelected_EditValueChanged);
			this.ceCheckRegion.Caption = "Check Region";
			this.ceCheckRegion.Edit = this.repositoryItemColorEdit5;
			this.ceCheckRegion.EditWidth = 100;
			this.ceCheckRegion.Name = "ceCheckRegion";
			this.ceCheckRegion.EditValueChanged += new EventHandler(this.ceCheckRegion_EditValueChanged);
			this.ceStubRegion.Caption = "Stub Region";
			this.ceStubRegion.Edit = this.repositoryItemColorEdit6;
			this.ceStubRegion.EditWidth = 100;
			this.ceStubRegion.Name = "ceStubRegion";
			this.ceStubRegion.EditValueChanged += new EventHandler(this.ceStubRegion_EditValueChanged);
			this.ceScaleBack.Caption = "Scale Back";
			this.ceScaleBack.Edit = this.repositoryItemColorEdit7;
			this.ceScaleBack.EditWidth = 100;
			this.ceScaleBack.Name = "ceScaleBack";
			this.ceScaleBack.EditValueChanged += new EventHandler(this.ceScaleBack_EditValueChanged);
			this.ceScaleText.Caption = "Scale Text";
			this.ceScaleText.Edit = this.repositoryItemColorEdit8;
			this.ceScaleText.EditWidth = 100;
			this.ceScaleText.Name = "ceScaleText";
			this.ceScaleText.EditValueChanged += new EventHandler(this.ceScaleText_EditValueChanged);
			this.bnResetColors.Name = "bnResetColors";
			this.bnResetColors.ItemClick += new ItemClickEventHandler(this.bnResetColors_ItemClick);
			//
			// Options items
			//
			this.repositoryItemCheckedComboBoxEdit4.Items.Add("Canadian Payroll");
			this.cbOptional.Caption = "Optional Components";
			this.cbOptional.Edit = this.repositoryItemCheckedComboBoxEdit4;
			this.cbOptional.EditWidth = 150;
			this.cbOptional.Name = "cbOptional";
			this.cbOptional.HiddenEditor += new ItemClickEventHandler(this.cbOptional_HiddenEditor);
			this.repositoryItemComboBox4.Items.AddRange(new object[] {
			"Trace Off", "Trace Errors", "Trace Warnings", "Trace Info", "Trace Verbose"});
			this.repositoryItemComboBox4.TextEditStyle = TextEditStyles.DisableTextEditor;
			this.cbTraceOptions.Caption = "Trace";
			this.cbTraceOptions.Edit = this.repositoryItemComboBox4;
			this.cbTraceOptions.EditWidth = 120;
			this.cbTraceOptions.Name = "cbTraceOptions";
			this.cbTraceOptions.EditValueChanged += new EventHandler(this.cbTraceOptions_EditValueChanged);
			this.btnTraceMark.Name = "btnTraceMark";
			this.btnTraceMark.ItemClick += new ItemClickEventHandler(this.btnTraceMark_ItemClick);
			this.ckbSimple.Caption = "Simple";
			this.ckbSimple.Edit = this.repositoryItemCheckEdit3;
			this.ckbSimple.EditValue = false;
			this.ckbSimple.Name = "ckbSimple";
			this.ckbSimple.ItemClick += new ItemClickEventHandler(this.ckbSimple_ItemClick);
			//
			// Help and status items
			//
			this.btnZalvarioDotCom.Name = "btnZalvarioDotCom";
			this.btnZalvarioDotCom.ItemClick += new ItemClickEventHandler(this.btnZalvarioDotCom_ItemClick);
			this.HelpAboutVersion.Caption = "Version";
			this.HelpAboutVersion.Name = "HelpAboutVersion";
			this.lblMouseXY.Name = "lblMouseXY";
			this.lblChanges.Name = "lblChanges";
			//
			// property grid editors
			//
			this.repositoryItemComboBox2.Name = "repositoryItemComboBox2";
			this.repositoryItemComboBox3.Items.AddRange(new object[] {
			"Solid", "Dash", "Dot", "Dash Dot", "Dash Dot Dot"});
			this.repositoryItemComboBox3.TextEditStyle = TextEditStyles.DisableTextEditor;
			this.repositoryItemComboBox6.Items.AddRange(new object[] {
			"First and Middle Pages", "First Page", "Middle Page", "Last Page",
			"Middle and Last Pages", "First and Last Pages", "Only One Page", "Every Page"});
			this.repositoryItemComboBox6.TextEditStyle = TextEditStyles.DisableTextEditor;
			this.repositoryItemRadioGroup1.Items.Add(new RadioGroupItem("Left", "Left"));
			this.repositoryItemRadioGroup1.Items.Add(new RadioGroupItem("Center", "Center"));
			this.repositoryItemRadioGroup1.Items.Add(new RadioGroupItem("Right", "Right"));
			this.repositoryItemRadioGroup3.Items.Add(new RadioGroupItem("LEFT", "LEFT"));
			this.repositoryItemRadioGroup3.Items.Add(new RadioGroupItem("RIGHT", "RIGHT"));
			this.repositoryItemRadioGroup3.Items.Add(new RadioGroupItem("CENTER", "CENTER"));
			this.repCharText.MaxLength = 1;
			this.repCharText.Name = "repCharText";
			this.repLabel.ReadOnly = true;
			this.repLabel.Name = "repLabel";
			this.SimpleCheckBox.Name = "SimpleCheckBox";
			this.repositoryItemSpinEdit1.Increment = 0.01M;
			this.repositoryItemSpinEdit1.Name = "repositoryItemSpinEdit1";
			//
			// ribbon
			//
			this.ribbon.Name = "ribbon";
			this.ribbon.Pages.Add(this.HomeTab);
			this.ribbon.Pages.Add(this.LayoutTab);
			this.ribbon.Pages.Add(this.DisplayTab);
			this.ribbon.Pages.Add(this.OptionsTab);
			this.ribbon.Pages.Add(this.HelpTab);
			this.ribbon.StatusBar = this.ribbonStatusBar;
			this.ribbon.Toolbar.ItemLinks.Add(this.FileSave);
			this.ribbon.Toolbar.ItemLinks.Add(this.EditUndo);
			this.ribbon.Toolbar.ItemLinks.Add(this.EditRedo);
			this.ribbon.ApplicationButtonClick += new EventHandler(this.ribbon_ApplicationButtonClick);
			this.HomeTab.Name = "HomeTab";
			this.HomeTab.Groups.Add(this.ribbonPageGroup1);
			this.HomeTab.Groups.Add(this.ribbonPageGroup2);
			this.LayoutTab.Name = "LayoutTab";
			this.LayoutTab.Groups.Add(this.ribbonPageGroup3);
			this.LayoutTab.Groups.Add(this.ribbonPageGroup4);
			this.LayoutTab.Groups.Add(this.ribbonPageGroup5);
			this.DisplayTab.Name = "DisplayTab";
			this.DisplayTab.Groups.Add(this.ribbonPageGroup6);
			this.DisplayTab.Groups.Add(this.ribbonPageGroup7);
			this.DisplayTab.Groups.Add(this.ribbonPageGroup8);
			this.DisplayTab.Groups.Add(this.ribbonPageGroup9);
			this.DisplayTab.Groups.Add(this.ribbonPageGroup10);
			this.DisplayTab.Groups.Add(this.ribbonPageGroup11);
			this.DisplayTab.Groups.Add(this.ribbonPageGroup12);
			this.OptionsTab.Name = "OptionsTab";
			this.OptionsTab.Groups.Add(this.ribbonPageGroup13);
			this.OptionsTab.Groups.Add(this.ribbonPageGroup14);
			this.OptionsTab.Groups.Add(this.ribbonPageGroup15);
			this.HelpTab.Name = "HelpTab";
			this.HelpTab.Groups.Add(this.ribbonPageGroup16);
			this.HelpTab.Groups.Add(this.ribbonPageGroup17);
			this.ribbonPageGroup1.ItemLinks.Add(this.FileNew);
			this.ribbonPageGroup1.ItemLinks.Add(this.FileOpen);
			this.ribbonPageGroup1.ItemLinks.Add(this.MRUlist);
			this.ribbonPageGroup1.ItemLinks.Add(this.FileSave);
			this.ribbonPageGroup1.ItemLinks.Add(this.FileSaveAs);
			this.ribbonPageGroup1.ItemLinks.Add(this.FileSaveAndTest);
			this.ribbonPageGroup2.ItemLinks.Add(this.EditUndo);
			this.ribbonPageGroup2.ItemLinks.Add(this.EditRedo);
			this.ribbonPageGroup2.ItemLinks.Add(this.EditCut);
			this.ribbonPageGroup2.ItemLinks.Add(this.EditCopy);
			this.ribbonPageGroup2.ItemLinks.Add(this.EditPaste);
			this.ribbonPageGroup2.ItemLinks.Add(this.btnDeleteFields);
			this.ribbonPageGroup3.ItemLinks.Add(this.btnAddFields);
			this.ribbonPageGroup4.ItemLinks.Add(this.btnAddSnippet);
			this.ribbonPageGroup4.ItemLinks.Add(this.btnSaveSnippet);
			this.ribbonPageGroup5.ItemLinks.Add(this.btnClearSorting);
			this.ribbonPageGroup6.ItemLinks.Add(this.btnZoomIn);
			this.ribbonPageGroup6.ItemLinks.Add(this.btnZoomOut);
			this.ribbonPageGroup6.ItemLinks.Add(this.cbZoom);
			this.ribbonPageGroup7.ItemLinks.Add(this.ckbShowScale);
			this.ribbonPageGroup7.ItemLinks.Add(this.ckbLastFile);
			this.ribbonPageGroup8.ItemLinks.Add(this.DefFont);
			this.ribbonPageGroup9.ItemLinks.Add(this.cbSkins);
			this.ribbonPageGroup10.ItemLinks.Add(this.ceFieldBack);
			this.ribbonPageGroup10.ItemLinks.Add(this.ceFieldBorder);
			this.ribbonPageGroup10.ItemLinks.Add(this.ceSelected);
			this.ribbonPageGroup11.ItemLinks.Add(this.ceCheckRegion);
			this.ribbonPageGroup11.ItemLinks.Add(this.ceStubRegion);
			this.ribbonPageGroup12.ItemLinks.Add(this.ceScaleBack);
			this.ribbonPageGroup12.ItemLinks.Add(this.ceScaleText);
			this.ribbonPageGroup12.ItemLinks.Add(this.bnResetColors);
			this.ribbonPageGroup13.ItemLinks.Add(this.cbOptional);
			this.ribbonPageGroup14.ItemLinks.Add(this.cbTraceOptions);
			this.ribbonPageGroup14.ItemLinks.Add(this.btnTraceMark);
			this.ribbonPageGroup15.ItemLinks.Add(this.ckbSimple);
			this.ribbonPageGroup16.ItemLinks.Add(this.btnZalvarioDotCom);
			this.ribbonPageGroup17.ItemLinks.Add(this.HelpAboutVersion);
			//
			// popupMenu1
			//
			this.popupMenu1.ItemLinks.Add(this.FileNew);
			this.popupMenu1.ItemLinks.Add(this.FileOpen);
			this.popupMenu1.ItemLinks.Add(this.FileRecentFiles);
			this.popupMenu1.ItemLinks.Add(this.FileSave);
			this.popupMenu1.ItemLinks.Add(this.FileSaveAs);
			this.popupMenu1.ItemLinks.Add(this.FileSaveAndTest);
			this.popupMenu1.ItemLinks.Add(this.FileExit);
			//
			// ribbonStatusBar
			//
			this.ribbonStatusBar.Name = "ribbonStatusBar";
			this.ribbonStatusBar.Ribbon = this.ribbon;
			this.ribbonStatusBar.ItemLinks.Add(this.lblMouseXY);
			this.ribbonStatusBar.ItemLinks.Add(this.lblChanges);
			//
			// clientPanel
			//
			this.clientPanel.Controls.Add(this.splitContainerControl1);
			this.clientPanel.Dock = DockStyle.Fill;
			this.clientPanel.Name = "clientPanel";
			//
			// splitContainerControl1
			//
			this.splitContainerControl1.Dock = DockStyle.Fill;
			this.splitContainerControl1.Name = "splitContainerControl1";
			this.splitContainerControl1.Panel1.Controls.Add(this.splitContainerControl2);
			this.splitContainerControl1.Panel2.Controls.Add(this.layTabControl);
			this.splitContainerControl1.SplitterPosition = 300;
			//
			// splitContainerControl2
			//
			this.splitContainerControl2.Dock = DockStyle.Fill;
			this.splitContainerControl2.Horizontal = false;
			this.splitContainerControl2.Name = "splitContainerControl2";
			this.splitContainerControl2.Panel2.Controls.Add(this.cProperties);
			this.splitContainerControl2.SplitterPosition = 200;
			//
			// cProperties
			//
			this.cProperties.Columns.AddRange(new TreeListColumn[] { this.treeProperty, this.treeValue });
			this.cProperties.ContextMenuStrip = this.contextMenuStrip4;
			this.cProperties.Dock = DockStyle.Fill;
			this.cProperties.Name = "cProperties";
			this.cProperties.CustomNodeCellEdit += new GetCustomNodeCellEditEventHandler(this.cProperties_CustomNodeCellEdit);
			this.cProperties.CellValueChanging += new CellValueChangedEventHandler(this.cProperties_CellValueChanging);
			this.cProperties.EditorKeyDown += new KeyEventHandler(this.cProperties_EditorKeyDown);
			this.treeProperty.Caption = "Property";
			this.treeProperty.FieldName = "treeListColumn1";
			this.treeProperty.Name = "treeProperty";
			this.treeProperty.OptionsColumn.AllowEdit = false;
			this.treeValue.Caption = "Value";
			this.treeValue.FieldName = "treeListColumn2";
			this.treeValue.Name = "treeValue";
			//
			// layTabControl
			//
			this.layTabControl.Dock = DockStyle.Fill;
			this.layTabControl.Name = "layTabControl";
			this.layTabControl.SelectedPageChanged += new EventHandler(this.layTabControl_SelectedPageChanged);
			//
			// context menus
			//
			this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
			this.cutToolStripMenuItem, this.copyToolStripMenuItem, this.pasteToolStripMenuItem,
			this.toolStripSeparator2, this.deleteToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
			this.cutToolStripMenuItem.Text = "Cut";
			this.cutToolStripMenuItem.Click += new EventHandler(this.cutToolStripMenuItem_Click);
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			this.copyToolStripMenuItem.Text = "Copy";
			this.copyToolStripMenuItem.Click += new EventHandler(this.copyToolStripMenuItem_Click);
			this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
			this.pasteToolStripMenuItem.Text = "Paste";
			this.pasteToolStripMenuItem.Click += new EventHandler(this.pasteToolStripMenuItem_Click);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.Text = "Delete";
			this.deleteToolStripMenuItem.Click += new EventHandler(this.deleteToolStripMenuItem_Click);
			this.contextMenuStrip2.Items.AddRange(new ToolStripItem[] { this.pasteToolStripMenuItem1 });
			this.contextMenuStrip2.Name = "contextMenuStrip2";
			this.pasteToolStripMenuItem1.Name = "pasteToolStripMenuItem1";
			this.pasteToolStripMenuItem1.Text = "Paste";
			this.pasteToolStripMenuItem1.Click += new EventHandler(this.pasteToolStripMenuItem1_Click);
			this.contextMenuStrip3.Items.AddRange(new ToolStripItem[] {
			this.expandAllToolStripMenuItem, this.collapseAllToolStripMenuItem});
			this.contextMenuStrip3.Name = "contextMenuStrip3";
			this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
			this.expandAllToolStripMenuItem.Text = "Expand All";
			this.expandAllToolStripMenuItem.Click += new EventHandler(this.expandAllToolStripMenuItem_Click);
			this.collapseAllToolStripMenuItem.Name = "collapseAllToolStripMenuItem";
			this.collapseAllToolStripMenuItem.Text = "Collapse All";
			this.collapseAllToolStripMenuItem.Click += new EventHandler(this.collapseAllToolStripMenuItem_Click);
			this.contextMenuStrip4.Items.AddRange(new ToolStripItem[] { this.removeSortingToolStripMenuItem });
			this.contextMenuStrip4.Name = "contextMenuStrip4";
			this.removeSortingToolStripMenuItem.Name = "removeSortingToolStripMenuItem";
			this.removeSortingToolStripMenuItem.Text = "Remove Sorting";
			this.removeSortingToolStripMenuItem.Click += new EventHandler(this.removeSortingToolStripMenuItem_Click);
			//
			// MainForm
			//
			this.ClientSize = new Size(1200, 600);
			this.Controls.Add(this.clientPanel);
			this.Controls.Add(this.ribbonStatusBar);
			this.Controls.Add(this.ribbon);
			this.KeyPreview = true;
			this.Name = "MainForm";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Configurator";
			this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
			this.Shown += new EventHandler(this.MainForm_Shown);
			this.KeyDown += new KeyEventHandler(this.MainForm_KeyDown);
			this.KeyPress += new KeyPressEventHandler(this.MainForm_KeyPress);
			this.splitContainerControl2.ResumeLayout(false);
			this.splitContainerControl1.ResumeLayout(false);
			this.clientPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
