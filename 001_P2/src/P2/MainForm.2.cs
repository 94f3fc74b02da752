/*
 * Ribbon, menu and keyboard handlers of the main form that save, open and test page layouts, move
 * snippets of selected fields through XML files, keep a recent-files list in the registry, and
 * nudge or delete selected fields. Stored layouts are reached through gpConnNet and identified by
 * the Guid in CurrentPage.attachmentID, while CurrentPage.StubName holds the name shown on the
 * tab. FileSave, FileSaveAs and OpenFile set these two values and then call UpdateMRU, which
 * rewrites registry slots MRU1 to MRU10 and rebuilds both recent lists through ListMRU. Snippet
 * files hold one byte per character and are merged into the page by XmlToField, which shifts field
 * positions when a drop point is given.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using ZalvarioPE;


namespace P2
{
  public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
  {
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]//ignore non-specific exception to allow processing to continue
    private void btnSaveSnippet_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      if (layTabControl.SelectedTabPage is null) return;
      // An empty result means no fields are selected, which leads to the message in the else
      // branch.
      string sXml = CreateXmlSelected();
      if (!String.IsNullOrEmpty(sXml))
      {
        saveFileDialog1.InitialDirectory = "c:\\" ;
        // The SnippetLib registry value is shared with btnAddSnippet_ItemClick, so the folder last
        // used by either dialog is offered next; C:\ is the fallback when nothing is stored.
        string sDir = GetReg("","SnippetLib","C:\\");
        if (!String.IsNullOrEmpty(sDir))
        {
          saveFileDialog1.InitialDirectory = sDir;
        }
        saveFileDialog1.Filter = "Snippet file (*.snip)|*.snip";
        saveFileDialog1.FilterIndex = 1;
        DialogResult result = saveFileDialog1.ShowDialog();
        if (result == DialogResult.OK) {
          if (!String.IsNullOrEmpty(saveFileDialog1.FileName))
          {
              try
              {
                // The stream is closed whether or not the write works.
                using (FileStream fs = new FileStream(saveFileDialog1.FileName, FileMode.Create))
                {
                  // Each character is stored as its low byte, one byte per character;
                  // btnAddSnippet_ItemClick turns each byte back into the character with the same
                  // code.
                  byte[] helper = new byte[sXml.Length];                    
                  for (int i=0; i < sXml.Length; i++)
                  {
                    helper[i] = (byte)sXml[i];
                  }
                  fs.Write(helper, 0, sXml.Length);
                  fs.Flush();
                  fs.Close();
                }
              }
              catch(Exception x)
              {
                MessageBox.Show("Unable to write snippet file: " + x.Message);
              }
          }
          // This runs after the write attempt whatever its outcome, and the registry is written
          // only when the chosen folder differs from the stored one.
          string sFile = Path.GetDirectoryName(saveFileDialog1.FileName);
          if (sDir != sFile)
          {
            SetReg("","SnippetLib",sFile);
          }
        }
      }
      else
      {
        MessageBox.Show("Nothing is selected. Please select some fields and try again.");
      }
    }

    private void btnAddSnippet_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      if (CurrentPage is null) return;
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Open Stub file dialog");
      OpenFileDialog openFileDialog1 = new OpenFileDialog();
      openFileDialog1.Filter = "Snippet files (*.snip)|*.snip";
      openFileDialog1.FilterIndex = 1;
      openFileDialog1.RestoreDirectory = true;
      // The SnippetLib folder beside the assembly is the fallback when the registry holds no
      // SnippetLib value.
      string sDefDir = AssemblyPath + "\\SnippetLib";
      openFileDialog1.InitialDirectory = "c:\\";
      string sDir = GetReg("", "SnippetLib", sDefDir);
      if (!String.IsNullOrEmpty(sDir))
      {
        openFileDialog1.InitialDirectory = sDir;
      }
      if (openFileDialog1.ShowDialog() == DialogResult.OK) 
      {
        using (FileStream fs = new FileStream(openFileDialog1.FileName, FileMode.Open, FileAccess.Read))
        {
          // A zero-length file ends the handler here with a message, before the remembered folder
          // is updated.
          int len = (int)fs.Length;
          if (len < 1)
          { 
            Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< File is empty");
            MessageBox.Show("This file is empty: " + openFileDialog1.FileName);
            return;
          }
          byte[] helper = new byte[len];
          fs.Read(helper, 0, len);
          string sXML = "";
          for (int i = 0; i < len; i++)
          {
            // Each byte becomes the character with the same code, the reverse of the conversion in
            // btnSaveSnippet_ItemClick.
            sXML += ((Char)helper[i]).ToString();
          }
          // Passing -1 for both coordinates makes XmlToField keep the Top and Left values stored
          // in the file.
          XmlToField(sXML, "Snippet File", -1, -1);
        }
        string sFile = Path.GetDirectoryName(openFileDialog1.FileName);
        if (sDir != sFile)
        {
          SetReg("", "SnippetLib", sFile);
        }
      }
      // This runs whether or not a file was chosen.
      ScrollSelectedIntoView();
    }


    private void FileSave_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      if (layTabControl.SelectedTabPage is null) return;
      string sName = CurrentPage.StubName;
      // An empty StubName means the page has never been saved, so the Save As path asks for a name
      // instead.
      if (String.IsNullOrEmpty(CurrentPage.StubName))
      {
        FileSaveAs_ItemClick(sender, e);
      }
      else
      {
        // When the user declines the unassigned-fields warning nothing is saved and the undo and
        // redo lists stay as they are.
        if (AnyUnassigned())
        {
          bool DataBase = false;
          // DataBase is filled by IsFileArchived and is only read when the call returns true.
          if (gpConnNet.IsFileArchived("ME240474", CurrentPage.attachmentID, out DataBase))
          {
            Guid oldGuid = CurrentPage.attachmentID;
            if (DataBase)
            {
              // With DataBase true, attachmentID is cleared before saving, while oldGuid is still
              // passed to SaveToXML.
              oldGuid = CurrentPage.attachmentID;
              CurrentPage.attachmentID = Guid.Empty;
            }
            if (SaveToXML(sName, oldGuid))
            {
              if (DataBase)
              {
                // The recent list gets the id held after the save, and the entry for oldGuid is
                // removed from it.
                UpdateMRU(new MRU { fileName = CurrentPage.StubName, guid = CurrentPage.attachmentID }, oldGuid);
              }
            }
            else
            {
              // A failed save puts the previous id back so the page still points at the same
              // stored layout.
              CurrentPage.attachmentID = oldGuid;
              return;
            }
          }
          else
          {
            if (!SaveToXML(sName, Guid.Empty))
            {
              return;
            }
            else
            {
              // On success, the page's id is placed at the front of the recent list.
              UpdateMRU(new MRU { guid = CurrentPage.attachmentID, fileName = sName }, Guid.Empty);
            }
          }
          // Emptying the undo and redo lists is how the page is marked as saved;
          // FileSaveAndTest_ItemClick reads UndoList.Count to tell whether a save went through.
          CurrentPage.UndoList.Clear();
          CurrentPage.RedoList.Clear();
          ChangeCount();
        }   
      }
    }
    private void FileSaveAs_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      if (layTabControl.SelectedTabPage is null) return;
      string sName = String.Empty;
      if (AnyUnassigned())
      {
        using (JalveRia.SaveDialog dlg = new JalveRia.SaveDialog())
        {
          if (!String.IsNullOrEmpty(CurrentPage.StubName)) dlg.FileName.Text = CurrentPage.StubName;
          bool goodName = false;
          // The dialog is shown again until a name is accepted; Cancel leaves the handler without
          // saving.
          while (!goodName)
          {
            DialogResult result = dlg.ShowDialog();
            if (result != DialogResult.OK) return;
            if (!String.IsNullOrEmpty(dlg.FileName.Text.Trim()))
            {
              // Any extension typed is replaced, so "May Stub.txt" becomes "May Stub.stbz"; a
              // blank or all-space name shows the dialog again.
              sName = Path.GetFileNameWithoutExtension(dlg.FileName.Text).Trim() + ".stbz";
              // A name already held by gpConnNet is refused with a message and the loop shows the
              // dialog again.
              if (gpConnNet.FileNameExists("ME240474", sName))
                MessageBox.Show(String.Format(appCulture, "The filename: {0} currently resides in system database, please enter a new name?", sName));
              else
              {
                goodName = true;
                // Clearing the id makes the page a new stored layout rather than an overwrite of
                // the one it was opened from.
                CurrentPage.attachmentID = Guid.Empty;
              }
            }
          }
        }
        // After a failed save the id is left empty and the page name and tab caption are not
        // changed.
        if (!SaveToXML(sName, Guid.Empty))
        {
          CurrentPage.attachmentID = Guid.Empty;
          return;
        }
        CurrentPage.UndoList.Clear();
        CurrentPage.RedoList.Clear();
        ChangeCount();
        // The page name and tab caption change only after a successful save.
        CurrentPage.StubName = sName;
        layTabControl.SelectedTabPage.Text = CurrentPage.StubName;
        ShowProperties();
        // The recent entry uses whatever attachmentID holds once SaveToXML has returned.
        UpdateMRU(new MRU { guid = CurrentPage.attachmentID, fileName = sName }, Guid.Empty);
      }
    }

    /// <summary>
    /// Returns true when the page has no unassigned fields or the user chooses to save anyway.
    /// Otherwise it selects every unassigned node so the user can see them, and returns false when
    /// the user answers No, which is also the default button.
    /// </summary>
    private bool AnyUnassigned()
    {
      if (CurrentPage.tUnassigned.Nodes.Count > 0)
      {
        CurrentPage.cContents.Selection.Clear();
        TreeListNode node = CurrentPage.tUnassigned.FirstNode;
        while (node != null)
        {
          // Focus moves through each node in turn, so the last unassigned node ends up focused.
          CurrentPage.cContents.SetFocusedNode(node);
          node.Selected = true;
          node = node.NextNode;
        }
        DialogResult result = MessageBox.Show("There are " + CurrentPage.tUnassigned.Nodes.Count.ToString(appCulture) + " fields that are not assigned to a region.\nThese fields may not print properly.\n\nDo you want to save anyway?", 
          "Unassigned Fields", 
          MessageBoxButtons.YesNo, 
          MessageBoxIcon.Warning, 
          MessageBoxDefaultButton.Button2);
        if (result == DialogResult.No)
        {
          return false;
        }
      }
      return true;
    }

    private void FileSaveAndTest_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      if (layTabControl.SelectedTabPage is null) return;
      if (CurrentPage is null) return;
      // The layout is saved first so the test print uses the stored attachment id. A save that
      // was cancelled, declined or failed leaves the page with no id or with its changes, and
      // nothing is printed. The resource name is built from the product with spaces removed and
      // in upper case. "Canadian Payroll" gives "...Resources.CANADIANPAYROLL.TEST".
      FileSave_ItemClick(null,null);
      if (CurrentPage.attachmentID == Guid.Empty || CurrentPage.UndoList.Count > 0) return;
      string sTestTemplate = AssemblyPath + "\\" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + 
        ".Resources." + CurrentPage.Product.Replace(" ", "").ToUpper(appCulture) + ".TEST";
      tstchk.Print(sTestTemplate,CurrentPage.attachmentID.ToString(), CurrentPage.Product,gpConnNet.cGPConnObj);
    }

    private void cbOptional_HiddenEditor(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Change Optional Components: " + cbOptional.EditValue);
      // The stored text is what FileNew_ItemClick reads back from cbOptional.EditValue to decide
      // which products to offer.
      SetReg("", "Optional", cbOptional.EditValue.ToString());
    }

    private void cbSkins_EditValueChanged(object sender, EventArgs e)
    {
      string sSkin = cbSkins.EditValue.ToString();
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Change Skin: " + sSkin);
      defaultLookAndFeel1.LookAndFeel.SkinName = sSkin;
      // The skin is applied at once and saved under the \Color subkey.
      SetReg("\\Color", "Skin", sSkin);
    }

    /// <summary>
    /// Writes a separator line to the trace at info level.
    /// </summary>
    public static void MarkTrace()
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "======================================================================================================================");
    }

    private void btnZalvarioDotCom_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      System.Diagnostics.Process.Start("IExplore.exe", "http://www.zalvario.com");
    }

    private void ribbon_ApplicationButtonClick(object sender, EventArgs e)
    {
      // The application menu pops up at the current mouse position.
      popupMenu1.ShowPopup(Control.MousePosition);
    }

    private void FileNew_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "File New Clicked");
      NewPage dlg = new NewPage();
      string s = cbOptional.EditValue as String;
      // When the optional components text does not contain "Canadian Payroll", the third product
      // choice is removed from the dialog before it is shown.
      if (s.IndexOf("Canadian Payroll", appStringComparison) < 0)
      {
        RadioGroupItem it = dlg.rgProduct.Properties.Items[2];
        dlg.rgProduct.Properties.Items.Remove(it);
      }      
      DialogResult result = dlg.ShowDialog();
      if (result == DialogResult.OK)
      {
        // SelectedIndex counts positions in the list after any removal, so the product text is
        // read from that same list.
        string sProduct = dlg.rgProduct.Properties.Items[dlg.rgProduct.SelectedIndex].ToString();
        double height, width;
        // Choices 0, 1 and 2 give fixed sizes of 8.5 by 11, 8.5 by 14 and 11 by 17; any other
        // choice parses the typed height and width, with 11 and 8.5 passed as the fallback values.
        switch (dlg.rgPaperSize.SelectedIndex)
        {
          case 0:
            height = 11;
            width = 8.5;
            break;
          case 1:
            height = 14;
            width = 8.5;
            break;
          case 2:
            height = 17;
            width = 11;
            break;
          default:
            height = DoubleParse(dlg.ebHeight.Text, 11);
            width = DoubleParse(dlg.ebWidth.Text, 8.5);
            break;
        }
        // The typed extension is replaced with .stbz, so "Weekly.xml" becomes "Weekly.stbz".
        string fileName = Path.GetFileNameWithoutExtension(dlg.FileName.Text) + ".stbz";
        AddPage(fileName, sProduct, width, height);
        BoxZOrder();
        ShowProperties();
      }
      Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "File New Finished");
    }

    private void ListMRU()
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "ListMRU Starting");
      MRUlist.ClearLinks();
      FileRecentFiles.ClearLinks();
      // Slots MRU1 to MRU10 are read in order, so the menu follows the order UpdateMRU wrote.
      for (int i = 1; i < 11; i++)
      {
        MRU stb = GetRegMRU("\\MRU2", "MRU" + i.ToString(appCulture), "");
        // An entry is listed only when it has a name, a non-empty id, and gpConnNet reports that
        // the lower-case id still exists.
        if (!String.IsNullOrEmpty(stb.fileName) && stb.guid != Guid.Empty  && gpConnNet.FileExists("ME240474", stb.guid.ToString().ToLower(appCulture)))
        {
          BarButtonItem item = new BarButtonItem();
          item.Caption = stb.fileName;
          // The id is kept in the item name so that MRUlist_ItemPress can parse it back.
          item.Name = stb.guid.ToString();
          item.ItemPress += new ItemClickEventHandler(MRUlist_ItemPress);
          MRUlist.AddItem(item);
          // The same item object is added to both the MRU list and the recent-files menu.
          FileRecentFiles.AddItem(item);
        }
      }
      Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "ListMRU Finished");
    }

    private void FileOpen_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      Dictionary<Guid,string> fileList = gpConnNet.FileListRetrieve("ME240474");
      using (JalveRia.OpenDialog dlg = new JalveRia.OpenDialog(fileList))
      {
        DialogResult result = dlg.ShowDialog();
        if (result == DialogResult.OK)
        {
          // The dialog's selected item is cast to the same key and name pair that the list was
          // built from; its key is the id to open.
          KeyValuePair<Guid,string> item = (KeyValuePair<Guid,string>) dlg.lstFiles.SelectedItem;
          OpenFile(item.Key);
        }
      }
    }

    private void MRUlist_ItemPress(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      Guid guid = Guid.Empty;
      Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, String.Format(appCulture,"MRUList Pressed {0}: {1}", e.Item.Caption, e.Item.Name));
      // An item name that does not parse as a Guid is ignored.
      if (Guid.TryParse(e.Item.Name, out guid))
      {
        OpenFile(guid);
      }
    }

    private void OpenFile(Guid attachmentID)
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "OpenFile: " + attachmentID);
      byte[] data = new byte[0];
      string resultFilename = String.Empty;
      string check = String.Empty;
      // The connection is checked and switched to the connection's database before the file is
      // fetched.
      gpConnNet.CheckCurrentODBC();
      gpConnNet.ChangeDB(gpConnNet.cGPConnObj.sDBName);
      // data and resultFilename are filled by reference; when retrieval fails, check stays empty
      // and the validation below rejects it.
      if (gpConnNet.FileRetrieve("ME240494", attachmentID.ToString(), ref data, ref resultFilename))
      {
        check = Zalvario.GPConnNet.XMLStringFromByteData(data);
      }
      // The name must be present and end in .stbz in any case, so "Run.STBZ" passes, and the XML
      // must not be empty; each failing condition is traced separately.
      if (String.IsNullOrEmpty(resultFilename) || Path.GetExtension(resultFilename).ToLower(appCulture) != ".stbz" || String.IsNullOrEmpty(check))
      {
        if (String.IsNullOrEmpty(resultFilename)) Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< FileName is Empty.");
        if (Path.GetExtension(resultFilename).ToLower(appCulture) != ".stbz") Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< FileName extension is invalid: " + Path.GetExtension(resultFilename).ToLower(appCulture));
        if (String.IsNullOrEmpty(check)) Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Xml Stub file returned is Empty.");
        // The message names the file when a name came back, and otherwise the requested id.
        string fileName = String.IsNullOrEmpty(resultFilename) ? "attachmentID : " + attachmentID : "file: " + resultFilename;
        ShowMessageAndClose("Invalid check format retrieved for " + fileName);
      }
      else
      {
        OpenFile(check, resultFilename, attachmentID);
      }
    }
    private void OpenFile(string xmlStubFile, string fileName, Guid attachmentID)
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "OpenFile: " + fileName);
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "OpenFile XML: " + xmlStubFile);
      ReadStubFile stb = new ReadStubFile();
      XmlDocument xDoc = new XmlDocument();
      // With no resolver, loading does not fetch external resources named in the XML. LoadXml
      // throws on malformed text, and nothing here catches that.
      xDoc.XmlResolver = null;
      xDoc.LoadXml(xmlStubFile);
      Dictionary<string, Image> images = new Dictionary<string,Image>();
      // The images read from the XML are handed to the new page in GenerateReadStubFile.
      ReadStubFile.ReadXML(xDoc, out images);
      bool result;
      if (!String.IsNullOrEmpty(fileName) && !String.IsNullOrEmpty(xmlStubFile))
        result = stb.OpenFile(xmlStubFile, fileName);
      else
        result = false;
      if (result)
      {
        GenerateReadStubFile(stb,images);
        // The id and name are set on CurrentPage, which is read after GenerateReadStubFile has
        // called AddPage.
        CurrentPage.attachmentID = attachmentID;
        CurrentPage.StubName = fileName;
        ShowProperties();
        // The recent entry uses stb.FullFileName, while StubName takes the fileName argument.
        UpdateMRU(new MRU { guid = CurrentPage.attachmentID, fileName = stb.FullFileName }, Guid.Empty);
      }
      Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "File Open Finished");
    }
    private void GenerateReadStubFile(ReadStubFile stb, Dictionary<string, Image> images)
    {
      // xStb is set before ShowStubFile runs.
      xStb = stb.xStubFile;
      XmlNode n = xStb.DocumentElement;
      XmlAttributeCollection ac = n.Attributes;
      string sProduct = GetAttr(ac, "Product");
      string sHeight = GetAttr(ac, "Height");
      string sWidth = GetAttr(ac, "Width");
      // Missing or unreadable root sizes fall back to 8.5 wide and 11 high.
      double width = DoubleParse(sWidth, 8.5);
      double height = DoubleParse(sHeight, 11);
      AddPage(stb.ShortFileName, sProduct, width, height);
      // The images are attached to the page before ShowStubFile runs.
      CurrentPage.Images = images;
      ShowStubFile();
      CurrentPage.cContents.Selection.Clear();
      ShowProperties();
    }

    /// <summary>
    /// Puts iMRU first and then appends the stored entries in their current order, skipping any
    /// entry without a name or id, any duplicate id, and removeGuid. For example, with stored A, B,
    /// C and iMRU for B, the result is B, A, C. Slots that are skipped are blanked, and the list is
    /// then written back to slots 1 onward and shown again.
    /// </summary>
    private void UpdateMRU(MRU iMRU, Guid removeGuid)
    {
      List<MRU> mruNew = new List<MRU>();
      mruNew.Add(iMRU);
      for (int i = 1; i < 11; i++)
      {
        MRU rMRU = GetRegMRU("\\MRU2", "MRU" + i.ToString(appCulture), "");
        if (!String.IsNullOrEmpty(rMRU.fileName) && rMRU.guid != Guid.Empty && !mruNew.Exists(x => x.guid == rMRU.guid) && rMRU.guid != removeGuid)
        {
          mruNew.Add(rMRU);
        }
        else if (mruNew.Exists(x => x.guid == rMRU.guid) || rMRU.guid == removeGuid)
        {
          // When removeGuid is Guid.Empty, empty slots also match here and are rewritten as empty.
          SetReg("\\MRU2", "MRU" + i.ToString(appCulture), "");
        }
      }
      for (int i = 0; i < mruNew.Count; i++)
      {
        // At most ten entries are written, so when the list grows past ten the oldest one drops
        // off.
        if (i > 9) break;
        // Each slot holds the id and the file name joined by "|".
        SetReg("\\MRU2", "MRU" + (i + 1).ToString(appCulture), mruNew[i].guid + "|" + mruNew[i].fileName);
      }
      ListMRU();
    }

    private void btnAddFields_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      if (CurrentPage is null) return;
      // Only one AddField window exists; the product is passed when it is created, and later
      // clicks show that same window again, focus it and restore it from minimized.
      if (AddFieldForm == null)
      {
        AddFieldForm = new AddField(CurrentPage.Product);
        AddFieldForm.Show();
      }
      else
      {
        AddFieldForm.Show();
        AddFieldForm.Focus();
        AddFieldForm.WindowState = FormWindowState.Normal;
      }
    }

    private void btnDeleteFields_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      DeleteFields(true);
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]//ignore non-specific exception to allow processing to continue
    private void FileExit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      try
      {
        Application.Exit();
      }
      catch
      {
        Application.Exit();
      }
    }

    private void CurrentFont_ItemPress(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      fontDialog1.ShowColor = false;
      // The dialog starts from the current default font, colour and style, keeping the unit of the
      // font it already holds.
      fontDialog1.Color = DefaultFontColor;
      fontDialog1.Font = new Font(DefaultFontName,DefaultFontSize,DefaultFontStyle,fontDialog1.Font.Unit);
      DialogResult result = fontDialog1.ShowDialog();
      if (result == DialogResult.OK)
      {
        DefaultFontName = fontDialog1.Font.Name;
        double size = fontDialog1.Font.Size;
        // Adding 0.5 before the integer cast rounds to the nearest point size, so 10.5 becomes 11
        // and 10.4 becomes 10.
        size += .5;
        int iSize = (int) size;
        DefaultFontSize = iSize;
        DefaultFontColor = fontDialog1.Color;
        DefaultFontStyle = fontDialog1.Font.Style;
        DefFont.EditValue = fontDialog1.Font.Name + ", " + iSize + ", " + fontDialog1.Color.Name + ", " + fontDialog1.Font.Style;
        // Name, size, colour name and style are each stored as a separate registry value.
        SetReg("", "DefFontName", DefaultFontName.ToString());
        SetReg("", "DefFontSize", iSize.ToString(appCulture));
        SetReg("", "DefFontColor", fontDialog1.Color.Name);
        SetReg("", "DefFontStyle", fontDialog1.Font.Style.ToString());
      }
    }

    private void btnClearSorting_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      CurrentPage.cContents.ClearSorting();
    }

    private void cutToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "ToolStrip Cut");
      // The context-menu items reuse the ribbon edit handlers with null arguments.
      EditCut_ItemClick(null,null);
    }

    private void copyToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "ToolStrip Copy");
      EditCopy_ItemClick(null,null);
    }

    private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "ToolStrip Paste");
      EditPaste_ItemClick(null,null);
    }

    private void pasteToolStripMenuItem1_Click(object sender, EventArgs e)
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "ToolStrip2 Paste");
      EditPaste_ItemClick(null, null);
    }

    private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
    {
      DeleteFields(true);
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]//ignore non-specific exception to allow processing to continue
    private void XmlToField(string sXml, string sourcename, int x, int y)
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "XmlToField: " + sXml);
      XmlDocument xDoc = new XmlDocument();
      xDoc.XmlResolver = null;
      try
      {
        xDoc.LoadXml(sXml);
      }
      catch
      {
        // Text that does not parse is shown back to the user together with the source name, and
        // nothing is added.
        MessageBox.Show(sourcename + " data is not in the correct format:\n\n " + sXml);
        return;
      }

      XmlNode n = xDoc.DocumentElement;
      XmlAttributeCollection ac = n.Attributes;
      string sProduct = GetAttr(ac, "Product");
      // Products are compared ignoring case and spaces, so "Canadian Payroll" matches
      // "CANADIANPAYROLL".
      if (sProduct.ToUpper(appCulture).Replace(" ","") != CurrentPage.Product.ToUpper(appCulture).Replace(" ",""))
      {
        MessageBox.Show("Unable to accept data from product \"" + sProduct + "\"");
        return;
      }
      CurrentPage.cContents.Selection.Clear();
      // The first pass finds the smallest Top and Left among all child elements; a missing or
      // unreadable value parses to the same large start value and so never lowers the minimum.
      int minTop = 999999999;
      int minLeft = 999999999;
      for (XmlNode n1 = n.FirstChild; n1 != null; n1 = n1.NextSibling)
      {
        XmlAttributeCollection ac1 = n1.Attributes;
        string sTop = GetAttr(ac1, "Top");
        string sLeft = GetAttr(ac1, "Left");
        int mTop = IntParse(sTop, 999999999);
        int mLeft = IntParse(sLeft, 999999999);
        if (minTop > mTop) minTop = mTop;
        if (minLeft > mLeft) minLeft = mLeft;
      }
      for (XmlNode n1 = n.FirstChild; n1 != null; n1 = n1.NextSibling)
      {
        XmlAttributeCollection ac1 = n1.Attributes;
        // Positions are rewritten only when a drop point is given, that is when both x and y are
        // zero or greater.
        if (x > -1 && y > -1)
        {
          XmlAttribute aTop = (XmlAttribute)ac1.GetNamedItem("Top");
          XmlAttribute aLeft = (XmlAttribute)ac1.GetNamedItem("Left");
          if (aTop != null && aLeft != null)
          {
            int mTop = IntParse(aTop.Value, 0);
            int mLeft = IntParse(aLeft.Value, 0);
            // The group keeps its layout relative to its top-left field, shifted by 150, scaled by
            // the zoom and offset by the scroll position. With y 300, fZoom 2, scroll Y -100, Top
            // 500 and minTop 200, the new Top is (300 + 150*2 + 100) / 2 = 350.
            mTop = (int)((y + (mTop - minTop -150) * CurrentPage.fZoom - CurrentPage.layCanvas.AutoScrollPosition.Y )/ CurrentPage.fZoom);
            mLeft = (int)((x + (mLeft - minLeft -150) * CurrentPage.fZoom - CurrentPage.layCanvas.AutoScrollPosition.X) / CurrentPage.fZoom);
            // The new values are written into the XML before ShowRegion or ShowNode reads the
            // element.
            aTop.Value = mTop.ToString(appCulture);
            aLeft.Value = mLeft.ToString(appCulture);
          }
        }
        string sType = GetAttr(ac1, "Type");
        // Elements of the two region types are built as regions; every other element is built as a
        // field. Each resulting tree node is selected.
        if (sType == "Check Region" || sType == "Stub Region")
        {
          TagRec r = ShowRegion(n1);
          r.tNode.Selected = true;
        }
        else
        {
          TagRec r = ShowNode(n1);
          r.tNode.Selected = true;
        }
      }                       
      // Regions are checked and one undo step is added only after every element has been shown and
      // selected.
      CheckRegions();
      AddUndoAdd();
    }

    private void MainForm_KeyPress(object sender, KeyPressEventArgs e)
    {
      int key = e.KeyChar;
      Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "KeyPress: " + key.ToString(appCulture));
      // KeyChar carries the control character that Ctrl plus a letter produces, as marked on each
      // case.
      switch (key)
      {
        case 3://Ctrl+C
          Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Keyboard Copy");
          EditCopy_ItemClick(null, null);
          break;
        case 24://Ctrl+X
          Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Keyboard Cut");
          EditCut_ItemClick(null, null);
          break;
        case 22://Ctrl+V
          Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Keyboard Paste");
          EditPaste_ItemClick(null,null);
          break;
      }
    }

    private void MainForm_KeyDown(object sender, KeyEventArgs e)
    {
      Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "KeyDown: " + e.KeyValue.ToString(appCulture) + (e.Control?" ctl":""));
      // With no page open, only Ctrl+O, Ctrl+N and Ctrl+F4 are handled.
      if (CurrentPage is null)
      {
        if (e.Control)
        {
          switch ((int)e.KeyCode)
          {
            case (int)Keys.O:
              FileOpen_ItemClick(null, null);
              break;
            case (int)Keys.N:
              FileNew_ItemClick(null, null);
              break;
            case (int)Keys.F4:
              FileExit_ItemClick(null, null);
              break;
          }
        }
      }
      else
      {
        // While a value is being edited in the property grid, no key is handled here, so keys
        // reach the editor untouched.
        if (cProperties.EditingValue is null)
        {
          if (e.Control)
          {
            switch ((int)e.KeyCode)
            {
              case (int)Keys.Z:
                EditUndo_ItemClick(sender,null);
                break;
              case (int)Keys.Y:
                EditRedo_ItemClick(sender, null);
                break;
              case (int)Keys.O:
                FileOpen_ItemClick(null, null);
                break;
              case (int)Keys.N:
                FileNew_ItemClick(null, null);
                break;
              case (int)Keys.S:
                FileSave_ItemClick(null, null);
                break;
              case (int)Keys.F4:
                FileExit_ItemClick(null, null);
                break;
            }
          }
          else if (e.KeyValue != (int)Keys.F12 &&
                   CurrentPage.cContents.Selection.Count > 0)
          {
            // This branch is reached for keys without Ctrl, other than F12, while at least one
            // field is selected.
            if (e.KeyValue == (int)Keys.Delete)
            {
              DeleteFields(true);
              return;
            }
            else
            {
              bool HaveMoved = false;
              // Redrawing is suspended while controls move and resumed after the loop.
              Suspend();
              // MoveList is filled with the unlocked selection and the children that move with it.
              GetMoveList();
              for (int i = 0; i < MoveList.Count; i++)
              {
                TreeListNode TLN = (TreeListNode)MoveList[i];
                TagRec r = (TagRec)TLN.Tag;
                if (r != null)
                {
                  if (r.Ctl != null)
                  {
                    HaveMoved = true;
                    // Each arrow key moves the control by one screen pixel.
                    switch (e.KeyValue)
                    {
                      case (int)Keys.Left:
                        r.Ctl.Left--;
                        // The stored position is converted back to unzoomed units: with fZoom 2, a
                        // new Ctl.Left of 200 and scroll X of -100, Left becomes (200 + 100) / 2 =
                        // 150.
                        r.Left = (int)((r.Ctl.Left - CurrentPage.layCanvas.AutoScrollPosition.X) / CurrentPage.fZoom);
                        // Suppressing the key press stops the arrow from also reaching the focused
                        // control.
                        e.SuppressKeyPress = true;
                        break;
                      case (int)Keys.Up:
                        r.Ctl.Top--;
                        r.Top = (int)((r.Ctl.Top - CurrentPage.layCanvas.AutoScrollPosition.Y) / CurrentPage.fZoom);
                        e.SuppressKeyPress = true;
                        break;
                      case (int)Keys.Right:
                        r.Ctl.Left++;
                        r.Left = (int)((r.Ctl.Left - CurrentPage.layCanvas.AutoScrollPosition.X) / CurrentPage.fZoom);
                        e.SuppressKeyPress = true;
                        break;
                      case (int)Keys.Down:
                        r.Ctl.Top++;
                        r.Top = (int)((r.Ctl.Top - CurrentPage.layCanvas.AutoScrollPosition.Y) / CurrentPage.fZoom);
                        e.SuppressKeyPress = true;
                        break;
                      default:
                        // For any other key the flag is cleared again, so it ends true only for
                        // arrow keys.
                        HaveMoved = false;
                        break;
                    }
                  }
                }
              }
              Resume();
              if (HaveMoved)
              {
                ShowProperties();
                // Properties are refreshed and one undo step is recorded for the whole MoveList.
                AddUndoMove(MoveList);
              } 
            }
          }
        }
      }
    }
    #region Private Methods

    /// <summary>
    /// Rebuilds MoveList from the current selection of cContents, leaving out locked nodes. When a
    /// selected node is top-level, its children that need to move with it are added as well.
    /// </summary>
    private void GetMoveList()
    {
      MoveList.Clear();
      if (CurrentPage.cContents.Selection.Count > 0)
      {
        int i = 0;
        // The loop steps through the selection by index and stops when Selection[i] yields null.
        TreeListNode node = CurrentPage.cContents.Selection[0];
        while (node != null)
        {
          TagRec r = (TagRec)node.Tag;
          if (r != null)
          {
            if (!r.Lock)
            {
              MoveList.Add(node);
              if (node.ParentNode == null)
              {
                for (TreeListNode n2 = node.FirstNode; n2 != null; n2 = n2.NextNode)
                {
                  TagRec r2 = (TagRec)n2.Tag;
                  // A child that is selected and unlocked is left out here because its own turn in
                  // the loop adds it; a locked child is skipped on its own turn and is therefore
                  // added here, so it moves with its region.
                  if (!n2.Selected || r2.Lock)
                  {
                    MoveList.Add(n2);
                  }
                }
              }
            }
          }
          i++;
          node = CurrentPage.cContents.Selection[i];
        }
      }
    }

    #endregion
  }
}
