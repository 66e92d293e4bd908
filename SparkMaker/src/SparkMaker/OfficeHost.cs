/*
 * Connects one Office host (Excel, Word or PowerPoint, whichever application field is non-null) to
 * the sparkline dialog and the formula editor. Toolbar and context-menu click handlers create the
 * dialog or editor only when it is missing. Each new window is owned by a hidden 1x1 form that is
 * reparented into the host's main window, found by its exact caption. The current host selection
 * is then copied in, and again on every BeforeInsert event. Excel sheet events decide whether a
 * clicked cell holds a sparkline formula or is the address named by one, and registry values keyed
 * by host and version remember toolbar visibility. Most methods trace every exception instead of
 * letting it reach the caller, and Excel work is wrapped in switching the thread culture to
 * Excel's and then resetting it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Microsoft.Win32;
using Office = Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

using SparkLines;
using SparkEditor;

namespace SparkMaker
{
    public partial class OfficeHost: IDisposable
    {

        #region DllImports

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
		internal static extern bool SetWindowPos (
            IntPtr hWnd,
            IntPtr hWndInsertAfter,
            int X,
            int Y,
            int cx,
            int cy,
            int uFlags
        );

        /// <summary>
        /// With a null class name, FindWindow matches on the window title alone, and the title must
        /// match exactly. SetLastError lets ThrowLastError read the Win32 error after a zero
        /// result.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll", SetLastError = true)]
		internal static extern IntPtr FindWindow (
            string lpClassName,
            string lpWindowName
        );

        /// <summary>
        /// SetOwner uses this to make the hidden owner form a child of the host window. A zero
        /// return is treated as failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll", SetLastError = true)]
		internal static extern IntPtr SetParent (
            IntPtr hWndChild,
            IntPtr hWndNewParent
            );

        /// <summary>
        /// SetIcon uses this to send WM_SETICON to the dialog window.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll", SetLastError = true)]
		internal static extern long SendMessage (
            IntPtr hWnd,
            long wMsg,
            long wParam,
            IntPtr lParam
        );

		#endregion


		/// <summary>
		/// Turns the last Win32 error, saved by an import declared with SetLastError, into an
		/// HRESULT and throws the matching managed exception. The callers in this class catch and
		/// trace that exception.
		/// </summary>
		internal static void ThrowLastError()
		{
			System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(
				System.Runtime.InteropServices.Marshal.GetHRForLastWin32Error()
				);
		}


        /// <summary>
        /// Only drops the references to the host application objects. It leaves the dialog, the
        /// editor and the owner form as they are.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.mobjAppExcel = null;
                this.mobjAppWord = null;
                this.mobjAppPPT = null;
            }
            catch (Exception e)
            {
                Tracing.TraceException(e);
            }
        }


        /// <summary>
        /// States if the toolbar button is loaded. Due to a bug in Word VBA, reloading the 
        /// Add-In leaves the toolbar in place. - Does not matter anyway anymore, because the
        /// Addin type has switched from Com to Native.
        /// </summary>
        public static bool  ButtonLoaded
        {
            // Reads a static field, so every instance gives the same answer. It is true whenever
            // the SparkMaker4 button object is set.
            get { return mobjCmdBtnSM4 != null; }
        }

        /// <summary>
        /// 'Application' object of Excel host
        /// </summary>
        public Excel.Application XLApp
        {
            // Null when the host is Word or PowerPoint.
            get { return this.mobjAppExcel; }
        }

        /// <summary>
        /// Check the license settings. Ppt and Word licences don't get updated after Add-In load!!
        /// </summary>
        private bool LicenseCheck()
        {
            // Starts as true, so an exception during the check leaves the add-in counted as
            // licensed.
            bool    bResult = true;
            try
            {
                // Depends on the ordering of the Product enum. A product ranked below SPM is
                // refused only under Word or PowerPoint; under Excel the check always passes.
                if (License.Product < Product.SPM)
                    if ((this.mobjAppWord != null) || (this.mobjAppPPT != null))
                        bResult = false;
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
            return bResult;
        }

        /// <summary>
        /// Some Office versions (Excel&Ppt) load the toolbar automatically, thich is no more 
        /// desired. In all other cases the toolbar gets loaded on startup.
        /// </summary>
        private bool  ToolBarVisible()
        {
            bool    bResult = false;
            try
            {
                RegistryKey objKey = null;
                // CreateSubKey opens the key, or creates it if missing, under the current user. A
                // fresh profile therefore gets an empty key rather than null.
                objKey = Registry.CurrentUser.CreateSubKey(this.mstrRootKey);
                if (objKey != null)
                {
                    object  objValue = null;
                    // The value name is a host prefix plus the host version string. For example,
                    // Excel reporting "11.0" reads ToolbarVisibleXL11.0. The default of 1 counts a
                    // never-saved toolbar as visible.
                    if (this.mobjAppExcel != null)
                        objValue = objKey.GetValue(
                            string.Format("ToolbarVisibleXL{0}", 
                            ((Excel._Application)this.mobjAppExcel).Version),
                            1);
                    else if (this.mobjAppWord != null)
                        objValue = objKey.GetValue(
                            string.Format(
                                "ToolbarVisibleWD{0}", 
                                ((Word._Application)this.mobjAppWord).Version),
                            1);
                    else if (this.mobjAppPPT != null)
                        objValue = objKey.GetValue(
                            string.Format(
                                "ToolbarVisiblePPT{0}",
                                this.mobjAppPPT.Version),
                            1);
                    // Closed before the value is read, since the value has already been copied
                    // out.
                    objKey.Close();

                    // Stays false when no host field is set. A value stored as something other
                    // than a DWORD makes the int cast throw, which is traced, and false is
                    // returned.
                    if (objValue != null)    
                        bResult = ((int)objValue == 1) ? true : false;
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
            return bResult;
        }

        /// <summary>
        /// Show the formula editor
        /// </summary>
        private void mobjCmdBtnSM4_Click( Office.CommandBarButton Ctrl, ref bool CancelDefault )
        {
            try
            {
                // Acts only on the button captioned exactly "SparkMaker4". It passes false so that
                // no ESC key is sent to Excel for this path.
                if (Ctrl.Caption == "SparkMaker4")
                {
                    this.ShowFormulaEditor(null, false);
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Check the registry and return true if the "Show3xButton" key exists.
        /// </summary>
        private bool  Show3xButton()
        {
            bool        bResult = false;
            
            RegistryKey objSubKey = null;
            try
            {
                string  strSubKey = string.Format(
                    @"{0}\Show3xButton", 
                    @"Software\Pelmerel & Company\SparkMaker");

                // Looks under HKEY_USERS\.DEFAULT, not the current user. Only whether the subkey
                // exists counts; no value in it is read. OpenSubKey returns null for a missing
                // key, which leaves the result false.
                objSubKey = Registry.Users.OpenSubKey(".DEFAULT\\" + strSubKey);

                if (objSubKey != null) bResult = true;
                if (objSubKey != null) objSubKey.Close();
            }
            catch (Exception e)
            {
                Tracing.TraceException(e);
            }

            return bResult;
        }

        /// <summary>
        /// Retrieve Preview from Registry.
        /// </summary>
        private bool  IsPreview()
        {
            bool        bResult = false;
            
            RegistryKey objDefaultKey = null;
            try
            {
                string  strSubKey = @"Software\Pelmerel & Company\SparkMaker";
                
                // Creates the product key under the current user if it is missing. A missing
                // Preview value then reads as 0, which means off.
                objDefaultKey = Registry.CurrentUser.CreateSubKey(strSubKey);
                if (objDefaultKey != null)
                {
                    // Only a stored DWORD of exactly 1 turns preview on. A string value makes the
                    // cast throw, which is traced, and false is returned.
                    bResult = (int)objDefaultKey.GetValue("Preview", 0) == 1;
                    objDefaultKey.Close();
                }
            }
            catch (Exception e)
            {
                Tracing.TraceException(e);
            }

            return bResult;
        }

        /// <summary>
        /// Hide custom menus and toolbars
        /// </summary>
        private void  HideMenus()
        {
            try
            {
                // Records the toolbar's visibility before hiding it, so ToolBarVisible can restore
                // the same state on the next load for this host and version.
                if (mobjCmdBarSM4 != null)
                {
                    RegistryKey objKey = null;
                    objKey = Registry.CurrentUser.CreateSubKey(this.mstrRootKey);
                    if (objKey != null)
                    {
                        int     nValue;
                        // Must be read before the toolbar is hidden below. Reading it afterwards
                        // would always store 0.
                        nValue = mobjCmdBarSM4.Visible ? 1 : 0;

                        // Same value-name scheme as ToolBarVisible, for example ToolbarVisibleWD
                        // plus Word's version string. Only one host branch writes.
                        if (this.mobjAppExcel != null)
                            objKey.SetValue(
                                string.Format("ToolbarVisibleXL{0}", 
                                    ((Excel._Application)this.mobjAppExcel).Version),
                                nValue);
                        else if (this.mobjAppWord != null)
                            objKey.SetValue(
                                string.Format(
                                    "ToolbarVisibleWD{0}", 
                                    ((Word._Application)this.mobjAppWord).Version),
                                nValue);
                        else if (this.mobjAppPPT != null)
                            objKey.SetValue(
                                string.Format(
                                    "ToolbarVisiblePPT{0}",
                                    this.mobjAppPPT.Version),
                                nValue);
                        objKey.Close();
                    }

                    // Hiding comes after the registry write on purpose, so the saved value
                    // reflects what the user left visible.
                    if (mobjCmdBarSM4.Visible) 
                        mobjCmdBarSM4.Visible = false;
                }

                // The edit button is hidden too, but its visibility is not saved.
                if (mobjEditBtn != null)
                {
                    if (mobjEditBtn.Visible)
                        mobjEditBtn.Visible = false;
                }

            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Return CommandBars of object model
        /// </summary>
        public Office.CommandBars  Bars
        {
            // Tests Excel, then Word, then PowerPoint, and returns null when no host is set. Excel
            // and Word are cast to their _Application interfaces to reach CommandBars.
            get {
                if (this.mobjAppExcel != null)
                {
                    return ((Excel._Application)this.mobjAppExcel).CommandBars;
                }
                else if (this.mobjAppWord != null)
                {
                    return ((Word._Application)this.mobjAppWord).CommandBars;
                }
                else if (this.mobjAppPPT != null)
                {
                    return this.mobjAppPPT.CommandBars;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Add a toolbar button
        /// </summary>
        public Office.CommandBarButton  AddBarButton(
            Office.CommandBar bar,
            int faceId,
            string tooltipText,
            Office._CommandBarButtonEvents_ClickEventHandler clickHandler
        ){
            // Missing.Value stands in for the optional COM arguments of Controls.Add that are not
            // given.
            object objParameter, objBefore, objTemporary;
            objParameter = objBefore = objTemporary = System.Reflection.Missing.Value;

            // Appends a plain button to the end of the given bar. The caller owns the returned
            // button and the handler attached to it.
            Office.CommandBarButton btn = (Office.CommandBarButton)bar.Controls.Add(
                Office.MsoControlType.msoControlButton,
                1,
                objParameter,
                objBefore,
                objTemporary);

            btn.FaceId = faceId;
            btn.TooltipText = tooltipText;
            // The handler stays attached for as long as the COM button object lives. Callers add
            // no other handlers to it here.
            btn.Click += clickHandler;
            btn.Tag = tooltipText;

            return btn;
        }

        /// <summary>
        /// Return the name of the active document
        /// </summary>
        public string DocumentName
        {
            get
            {
                // PowerPoint and the no-host case both give an empty string. The Excel and Word
                // branches read the active workbook or document directly and are not wrapped in a
                // try.
                if (this.mobjAppExcel != null)
                    return ((Excel._Workbook)((Excel._Application)this.mobjAppExcel).ActiveWorkbook).Name;
                else if (this.mobjAppWord != null)
                    return ((Word._Document)((Word._Application)this.mobjAppWord).ActiveDocument).Name;
                else
                    return "";
            }
        }

        /// <summary>
        /// Return the path of the active document
        /// </summary>
        public string DocumentPath
        {
            get
            {
                // Same host dispatch as DocumentName. For a workbook or document never saved, the
                // host reports an empty path.
                if (this.mobjAppExcel != null)
                    return ((Excel._Workbook)((Excel._Application)this.mobjAppExcel).ActiveWorkbook).Path;
                else if (this.mobjAppWord != null)
                    return ((Word._Document)((Word._Application)this.mobjAppWord).ActiveDocument).Path;
                else
                    return "";
            }
        }

        /// <summary>
        /// Set a message to the status bar
        /// </summary>
        public void  SetStatusText(string text)
        {
            try
            {
                // In Excel, the status bar is forced on, shows the text, and is then handed back
                // to Excel by setting StatusBar to false. The earlier DisplayStatusBar setting is
                // restored last.
                if (this.mobjAppExcel != null)
                {
                    bool    bState;

                    // Saved so that a status bar the user had hidden is hidden again afterwards.
                    bState = ((Excel._Application)this.mobjAppExcel).DisplayStatusBar;
                    ((Excel._Application)this.mobjAppExcel).DisplayStatusBar = true;
                    ((Excel._Application)this.mobjAppExcel).StatusBar = text;

                    // Blocks the calling thread for three seconds, so this method returns only
                    // after the message has been shown and cleared.
                    System.Threading.Thread.Sleep(3000);

                    ((Excel._Application)this.mobjAppExcel).StatusBar = false;
                    ((Excel._Application)this.mobjAppExcel).DisplayStatusBar = bState;
                }
                else if (this.mobjAppWord != null)
                {
                    ((Word._Application)this.mobjAppWord).StatusBar = text;
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Load help topic
        /// </summary>
        public void GetHelp()
        {
            // Excel gets both arguments as Missing, which opens its default help. Word takes its
            // help type by ref. PowerPoint gets nothing. There is no try block, so COM errors
            // reach the caller.
            if (this.mobjAppExcel != null)
            {
                object  objHelpFile, objTopic;
                objHelpFile = objTopic = System.Reflection.Missing.Value;

                ((Excel._Application)this.mobjAppExcel).Help(
                    objHelpFile, 
                    objTopic);
            }
            else if (this.mobjAppWord != null)
            {
                object  objValue;
                objValue = Word.WdHelpType.wdHelp;
                ((Word._Application)this.mobjAppWord).Help(ref objValue);
            }
        }

        /// <summary>
        /// In Word and PowerPoint, the selection object gets released after any macro has been
        /// executed, therefore we need to update the selection everytimer before the dialog shows
        /// and pass it to the dialog and the preview image.
        /// </summary>
        private void  XLSelectionValues()
        {
            try
            {
                // Collects every numeric cell of the Excel selection into a newline-separated list
                // and puts the same text into both the bar and the lines fields of the dialog. It
                // does nothing when the dialog is not open.
                if (this.mobjSparkDlg != null)
                {
                    string      strItems = null;

                    if (this.mobjAppExcel != null)
                    {
                        CultureInfo     objCultureInfo;
                        // The culture is captured before ExcelSetThreadCulture switches it, so
                        // numbers are formatted with the culture the thread had on entry.
                        objCultureInfo = CultureInfo.CurrentCulture;
                        SparkLines.SparkOffice.ExcelSetThreadCulture(this.mobjAppExcel);

                        Excel.Range objSelection;
                        objSelection = (Excel.Range)((Excel._Application)this.mobjAppExcel).Selection;

                        // Excel collections are 1-based, hence i + 1. Areas are walked in order,
                        // and within each area row by row, left to right.
                        for (int i = 0; i < objSelection.Areas.Count; i++)
                        {
                            Excel.Range     objArea = objSelection.Areas[i + 1];
                            Excel.Range     objRows = objArea.Rows;
                            Excel.Range     objCols = objArea.Columns;
                            Excel.Range     objCell = null;

                            for (int r = 1; r <= objRows.Count; r++)
                            {
                                for (int c = 1; c <= objCols.Count; c++)
                                {
                                    objCell = (Excel.Range)objArea[r, c];

                                    try
                                    {
                                        // Unboxing Value2 to double throws for text, empty cells
                                        // or error values, and the catch skips those cells. For an
                                        // area holding 1, "x", empty, 4, the result is
                                        // "\r\n1\r\n4".
                                        double  fValue = (double)objCell.Value2;
                                        strItems = string.Format(
                                            "{0}\r\n{1}",
                                            strItems,
                                            fValue.ToString(objCultureInfo.NumberFormat));
                                    }
                                    catch 
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                    }

                    // Runs for every host, not only Excel. It matches the switch made above when
                    // Excel is present.
                    SparkLines.SparkOffice.ExcelResetThreadCulture();
                    
                    // When no numeric cell was found, the dialog's existing text is left
                    // unchanged.
                    if (strItems != null)
                    {
                        // Removes the leading "\r\n" left by the first Format call, so the example
                        // above becomes "1\r\n4".
                        strItems = strItems.Trim();
                        this.mobjSparkDlg.BarText = strItems;
                        this.mobjSparkDlg.LinesText = strItems;
                    }
                }
            }
            catch (Exception e)
            {
                Tracing.TraceException(e);
            }
        }

        /// <summary>
        /// Set the selection in the dialog/formula editor
        /// </summary>
        private void  SetSelection()
        {
            try
            {
                // Copies the host's current selection into whichever of the dialog and editor are
                // open. For Excel the dialog receives only the active cell, not the whole
                // selection.
                if (this.mobjSparkDlg != null)
                {
                    if (this.mobjAppExcel != null)
                        this.mobjSparkDlg.XLRange = ((Excel._Application)this.mobjAppExcel).ActiveCell;
                    else if (this.mobjAppWord != null)
                        this.mobjSparkDlg.WDSelection = ((Word._Application)this.mobjAppWord).Selection;
                    else if (this.mobjAppPPT != null)
                        this.mobjSparkDlg.PPTSelection = this.mobjAppPPT.ActiveWindow.Selection;
                }
                // The editor receives a selection only under Word or PowerPoint. An Excel editor
                // gets its range through its constructor or SetRange instead.
                if (this.mobjEditor != null)
                {
                    if (this.mobjAppWord != null)
                        this.mobjEditor.WDSelection = ((Word._Application)this.mobjAppWord).Selection;
                    else if (this.mobjAppPPT != null)
                        this.mobjEditor.PPTSelection = this.mobjAppPPT.ActiveWindow.Selection;
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Handle any clipboard object
        /// </summary>
        private object  RetrieveClipBoard(IDataObject objData)
        {
            object  objResult = null;

            try
            {
                // A null data object gives null. So does data in none of the listed formats.
                if (objData == null) return objResult;

                // The first format present, in this fixed order, wins. Data offered as both a
                // bitmap and text therefore comes back as the bitmap.
                if (objData.GetDataPresent(DataFormats.Bitmap))
                    objResult = objData.GetData(DataFormats.Bitmap);
                else if (objData.GetDataPresent(DataFormats.Text))
                    objResult = objData.GetData(DataFormats.Text);
                else if (objData.GetDataPresent(DataFormats.Rtf))
                    objResult = objData.GetData(DataFormats.Rtf);
                else if (objData.GetDataPresent(DataFormats.CommaSeparatedValue))
                    objResult = objData.GetData(DataFormats.CommaSeparatedValue);
                else if (objData.GetDataPresent(DataFormats.Dib))
                    objResult = objData.GetData(DataFormats.Dib);
                else if (objData.GetDataPresent(DataFormats.Dif))
                    objResult = objData.GetData(DataFormats.Dif);
                else if (objData.GetDataPresent(DataFormats.EnhancedMetafile))
                    objResult = objData.GetData(DataFormats.EnhancedMetafile);
                else if (objData.GetDataPresent(DataFormats.FileDrop))
                    objResult = objData.GetData(DataFormats.FileDrop);
                else if (objData.GetDataPresent(DataFormats.Html))
                    objResult = objData.GetData(DataFormats.Html);
                else if (objData.GetDataPresent(DataFormats.Locale))
                    objResult = objData.GetData(DataFormats.Locale);
                else if (objData.GetDataPresent(DataFormats.MetafilePict))
                    objResult = objData.GetData(DataFormats.MetafilePict);
                else if (objData.GetDataPresent(DataFormats.OemText))
                    objResult = objData.GetData(DataFormats.OemText);
                else if (objData.GetDataPresent(DataFormats.Palette))
                    objResult = objData.GetData(DataFormats.Palette);
                else if (objData.GetDataPresent(DataFormats.PenData))
                    objResult = objData.GetData(DataFormats.PenData);
                else if (objData.GetDataPresent(DataFormats.Riff))
                    objResult = objData.GetData(DataFormats.Riff);
                else if (objData.GetDataPresent(DataFormats.Serializable))
                    objResult = objData.GetData(DataFormats.Serializable);
                else if (objData.GetDataPresent(DataFormats.StringFormat))
                    objResult = objData.GetData(DataFormats.StringFormat);
                else if (objData.GetDataPresent(DataFormats.SymbolicLink))
                    objResult = objData.GetData(DataFormats.SymbolicLink);
                else if (objData.GetDataPresent(DataFormats.Tiff))
                    objResult = objData.GetData(DataFormats.Tiff);
                else if (objData.GetDataPresent(DataFormats.UnicodeText))
                    objResult = objData.GetData(DataFormats.UnicodeText);
                else if (objData.GetDataPresent(DataFormats.WaveAudio))
                    objResult = objData.GetData(DataFormats.WaveAudio);
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }

            return objResult;
        }

        /// <summary>
        /// Set dialog owner to current Ppt/Word/Xl document window
        /// </summary>
        private void SetOwner(Form objForm)
        {
            string  strCaption = null;
            double  fTop = 0.0, fLeft = 0.0;

            try
            {
                // Builds the caption the host's main window shows, because FindWindow only matches
                // an exact title. It also reads the host position so the owner form can be placed
                // there.
                if (this.mobjAppExcel != null)
                {
                    SparkOffice.ExcelSetThreadCulture(this.mobjAppExcel);
                    strCaption = ((Excel._Application)this.mobjAppExcel).Caption;
                    fTop = ((Excel._Application)this.mobjAppExcel).Top;
                    fLeft = ((Excel._Application)this.mobjAppExcel).Left;
                }
                else if (this.mobjAppWord != null)
                {
                    // For a read-only Word document, the document name is used instead of the
                    // window caption.
                    if (!((Word._Document)((Word._Application)this.mobjAppWord).ActiveDocument).ReadOnly)
                    {
                        strCaption = ((Word._Application)this.mobjAppWord).ActiveWindow.Caption;
                    }
                    else
                        strCaption = ((Word._Document)((Word._Application)this.mobjAppWord).ActiveDocument).Name;

                   // For example, the window caption "Doc1" and the application caption "Word"
                   // give "Doc1 - Word".
                   strCaption = strCaption + " - " + ((Word._Application)this.mobjAppWord).Caption;
                    fTop = ((Word._Application)this.mobjAppWord).Top;
                    fLeft = ((Word._Application)this.mobjAppWord).Left;
                }
                else if (this.mobjAppPPT != null)
                {
                    // PowerPoint titles are built as application caption, " - ", then the window
                    // caption in square brackets.
                    strCaption = String.Format(
                        "{0} - [{1}]",
                        this.mobjAppPPT.Caption,
                        this.mobjAppPPT.ActiveWindow.Caption);

                    fTop = this.mobjAppPPT.Top;
                    fLeft = this.mobjAppPPT.Left;
                }

                if (strCaption != null)
                {
                    // If no window has that exact title, this throws. The catch then traces it, so
                    // the form gets no owner and the culture reset at the end is not reached.
                    IntPtr  hHost = FindWindow(null, strCaption);
                    if (hHost == IntPtr.Zero) ThrowLastError();

                    // Negative host coordinates are raised to zero. Top and Left are used as pixel
                    // positions without conversion.
                    fTop = System.Math.Max(fTop, 0.0);
                    fLeft = System.Math.Max(fLeft, 0.0);
                    
                    // The owner form is made once and reused for every later dialog and editor.
                    // Its location is set only at creation.
                    if (this.mobjDummy == null)
                    {
                        this.mobjDummy = new Form();
                        this.mobjDummy.FormBorderStyle = FormBorderStyle.None;
                        // Setting TransparencyKey to the back color makes the form's surface
                        // transparent. Together with the 1x1 size and no taskbar entry, this keeps
                        // it unseen.
                        this.mobjDummy.TransparencyKey = this.mobjDummy.BackColor;
                        this.mobjDummy.ShowInTaskbar = false;
                        this.mobjDummy.Size = new Size(1, 1);
                        this.mobjDummy.TopMost = true;
                        this.mobjDummy.StartPosition = FormStartPosition.Manual;
                        this.mobjDummy.Location = new Point((int)fLeft, (int)fTop);
                        this.mobjDummy.Icon = Resources.GetIcon("RunningMan3");
                        this.mobjDummy.Show();
                    }

                    // Reparented on every call, even when reused, because the host window matched
                    // by caption can change between calls.
                    IntPtr  hRet = SetParent(this.mobjDummy.Handle, hHost);
                    if (hRet == IntPtr.Zero) ThrowLastError();

                    // Owned forms stay above their owner. Since the owner is a child of the host
                    // window, the dialog stays above the host.
                    objForm.Owner = this.mobjDummy;
                }
            
                SparkOffice.ExcelResetThreadCulture();
            }
            catch (Exception e)
            {
                Tracing.TraceException(e);
            }
        }



        /// <summary>
        /// Init the SparkMaker dialog
        /// </summary>
        private void InitSparkMaker()
        {
            try
            {
                // The dialog is built only while the field is null. The Closed handler clears the
                // field, so the next call after a close builds a new dialog.
                if (this.mobjSparkDlg == null)
                {
                    this.mobjSparkDlg = new SparkLines.SparkMaker();
                    this.mobjSparkDlg.BeforeInsert += new SparkLines.SparkMaker.BeforeInsertHandler(mobjSparkDlg_BeforeInsert);
                    this.mobjSparkDlg.Closed += new EventHandler(mobjSparkDlg_Closed);
                    // Only one branch sets WhichHost. If no host field is set, WhichHost is left
                    // at the dialog's own default.
                    if (this.mobjAppExcel != null)
                        this.mobjSparkDlg.WhichHost = SparkLines.WhichHostEnum.Excel;
                    else if (this.mobjAppPPT != null)
                        this.mobjSparkDlg.WhichHost = SparkLines.WhichHostEnum.PowerPoint;
                    else if (this.mobjAppWord != null)
                        this.mobjSparkDlg.WhichHost = SparkLines.WhichHostEnum.Word;

                    // Ownership is set up before the insert-formula link is wired, and both happen
                    // only once per dialog instance.
                    this.SetOwner(this.mobjSparkDlg);
                    this.InitInsertFunctionHandler();
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        private void InitSparkMaker4()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Handle insert formula button click
        /// </summary>
        private void InitInsertFunctionHandler()
        {
            try
            {
                if (this.mobjSparkDlg != null)
                {
                    // The link is shown only for Excel version 10.0 or later and only with the SPM
                    // license. XLVersion switches the thread culture, which the next step resets
                    // for every host.
                    if ((this.mobjAppExcel != null) && (this.XLVersion() >= 10.0))
                    {
                        if (License.Product == Product.SPM)
                        {
                            this.mobjSparkDlg.LinkInsertFormula.Visible = true;
                            // Added only when a new dialog is built, so each dialog gets the
                            // handler once.
                            this.mobjSparkDlg.LinkInsertFormula.Click += new EventHandler(LinkInsertFormula_Click);
                        }
                    }
                    SparkOffice.ExcelResetThreadCulture();
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Open the formula editor
        /// </summary>
        private void LinkInsertFormula_Click(object sender, EventArgs e)
        {
            try
            {
                // A click while an editor already exists does nothing. Otherwise the one-argument
                // overload opens the editor with no range and sends ESC to Excel.
                if (this.mobjEditor == null)
                {  
                    this.ShowFormulaEditor(null);
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Load the formula editor if not loaded
        /// </summary>
        private void InitFormulaEditor(Excel.Range objFormulaRange)
        {
            try
            {
                // Under Excel the editor is built with the application and the range. Under
                // PowerPoint and Word only the host kind is passed.
                if (this.mobjEditor == null)
                {
                    if (this.mobjAppExcel != null)
                        this.mobjEditor = new SparkEdit(
                            this.mobjAppExcel, objFormulaRange);
                    else if (this.mobjAppPPT != null)
                        this.mobjEditor = new SparkEdit(SparkEditor.WhichHostEnum.PowerPoint);
                    else if (this.mobjAppWord != null)
                        this.mobjEditor = new SparkEdit(SparkEditor.WhichHostEnum.Word);

                    // Owned by the same hidden form as the dialog. Ownership is set only when the
                    // editor is created.
                    this.SetOwner(this.mobjEditor);
                    // Disposed clears the field, so the next request builds a new editor.
                    this.mobjEditor.Disposed += new EventHandler(mobjEditor_Disposed);
                    this.mobjEditor.BeforeInsert += new SparkEdit.BeforeInsertHandler(mobjEditor_BeforeInsert);
                }
                else
                {
                    // An editor that already exists is retargeted rather than rebuilt. The range
                    // passed may be null.
                    this.mobjEditor.SetRange(objFormulaRange);
                }
            }
            catch (Exception e)
            {
                Tracing.TraceException(e);
            }
        }

        /// <summary>
        /// Update selection before insert
        /// </summary>
        private void mobjEditor_BeforeInsert(object sender, InsertEventArgs objArgs)
        {            
            try
            {
                // Refreshes the selection right before inserting, so the insert goes to the
                // selection current at that moment.
                this.SetSelection();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Show the one time reminder to the user
        /// </summary>
        public void ShowReminder()
        {
            try
            {
                // Makes sure the dialog exists first. Unlike the click paths, this shows the
                // reminder on every call without checking mbReminderShown.
                this.InitSparkMaker();
                this.mobjSparkDlg.ShowReminder();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Load the SparkMaker.Connect add-in directly (only Xl 2003 or higher)
        /// </summary>
        public void LoadAutomationAddin()
        {
            try
            {
                if (this.mobjAppExcel != null) 
                {
                    // Set before XLVersion and the AddIns calls, and reset once at the end of the
                    // Excel branch.
                    SparkOffice.ExcelSetThreadCulture(mobjAppExcel);

                    if (this.XLVersion() >= 10.0)
                    {
                        Excel.AddIn objAddin = null;
                        try
                        {
                            // The AddIns indexer throws when no add-in has this name, so the catch
                            // registers it under that name.
                            objAddin = this.mobjAppExcel.AddIns["SparkMaker.Connect"];
                        }
                        catch
                        {
                            objAddin = this.mobjAppExcel.AddIns.Add(
                                "SparkMaker.Connect", 
                                System.Reflection.Missing.Value);
                        }
                        // Setting Installed to true loads the add-in. An add-in that is already
                        // installed is left alone.
                        if (!objAddin.Installed) objAddin.Installed = true;
                    }
                    SparkOffice.ExcelResetThreadCulture();
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Get the Excel version as a double
        /// </summary>
        private double  XLVersion()
        {
            // Gives 0.0 on any failure, including a host that is not Excel, where reading Version
            // on a null reference throws. Checks for 10.0 or later then fail.
            double  fResult = 0.0;

            try
            {
                SparkOffice.ExcelSetThreadCulture(this.mobjAppExcel);
                string  strVersion = ((Excel._Application)this.mobjAppExcel).Version;
                // double.Parse uses the thread culture that was just set, so "11.0" parses
                // correctly even where the decimal separator is a comma. No reset follows in this
                // method; the caller resets it.
                fResult = double.Parse(strVersion);
            }
            catch (Exception e)
            {
                Tracing.TraceException(e);
            }

            return fResult;
        }

        /// <summary>
        /// Update selection before showing dialog
        /// </summary>
        private void  mobjBtnCmd_Click(Office.CommandBarButton btn, ref bool bCancel)
        {
            try
            {
                // One handler serves both buttons and tells them apart by caption.
                if (btn.Caption == "SparkMaker3")
                {
                    this.InitSparkMaker();
                    // A minimized dialog is restored rather than shown again. Otherwise Show and
                    // Update make it visible and painted at once.
                    if (this.mobjSparkDlg.WindowState == FormWindowState.Minimized)
                        this.mobjSparkDlg.WindowState = FormWindowState.Normal;
                    else
                    {
                        this.mobjSparkDlg.Show();                                 
                        this.mobjSparkDlg.Update();
                    }

                    // The flag is shared with ShowFormulaEditor, so each instance shows the
                    // reminder only once, from whichever window opens first.
                    if (!this.mbReminderShown)
                    {
                        this.mobjSparkDlg.ShowReminder();
                        this.mbReminderShown = true;
                    }
                    
                    // The selection is copied after the dialog is visible. The Excel cell values
                    // are loaded last, after SetSelection.
                    this.SetSelection();
                    this.XLSelectionValues();
                }
                else if (btn.Caption == mobjEditBtn.Caption)
                {
                    // Opens the editor on the formula cell found by the last right-click, then
                    // clears it. Passing false means no ESC is sent.
                    this.ShowFormulaEditor(this.mobjFormulaCell, false);
                    this.mobjFormulaCell = null;
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Set the icon of the SparkMaker dialog
        /// </summary>
        private void  SetIcon()
        {
            try
            {
                long    nIconBig = 1;
                // 128 is WM_SETICON and 1 is ICON_BIG. Together they replace the large icon of the
                // dialog window.
                long    WM_SETICON = 128;
                Icon    objIcon = Resources.GetIcon("RunningMan3");

                // Reads the dialog's Handle. With no dialog open, the null reference throws and
                // the exception is traced.
                SendMessage(
                    this.mobjSparkDlg.Handle,
                    WM_SETICON,
                    nIconBig, 
                    objIcon.Handle);
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Update selection before insert
        /// </summary>
        private void  mobjSparkDlg_BeforeInsert(object sender, InsertEventArgs objArgs)
        {
            try
            {
                this.SetSelection();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        private void  SetSparkDialog()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Close the dialog event execution
        /// </summary>
        private void  mobjSparkDlg_Closed(object sender, EventArgs e)
        {
            try
            {
                // Unhooking with a new delegate works because delegates compare equal when target
                // and method match. This leaves the closed dialog with no reference back to this
                // object.
                this.mobjSparkDlg.BeforeInsert -= new SparkLines.SparkMaker.BeforeInsertHandler(mobjSparkDlg_BeforeInsert);
                this.mobjSparkDlg.Closed -= new EventHandler(mobjSparkDlg_Closed);
                // Cleared so that InitSparkMaker builds a fresh dialog next time.
                this.mobjSparkDlg = null;
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        private void  Check()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Disconnect host events
        /// </summary>
        private void  mobjAppExcel_WorkbookBeforeClose(Excel.Workbook Wb, ref bool Cancel)
        {
            try
            {
                // Runs when any workbook is about to close, whichever one it is. Cancel is left
                // untouched, so the close goes ahead.
                this.DisconnectHostEvents();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Update selection. No need to update styles here, because SelectionChange event
        /// occurs also after menu (Excel) and toolbox button (Word and PowerPoint) click,
        /// and the Styles base on the Selection value, not the other way round.
        /// </summary>
        private void  mobjAppExcel_SheetSelectionChange(object Sh, Excel.Range Target)
        {
            try
            {
                // Keeps the open dialog and editor pointed at Excel's current cell as the user
                // moves around.
                this.SetSelection();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Dispose the formula editor object
        /// </summary>
        private void mobjEditor_Disposed(object sender, EventArgs e)
        {
            try
            {
                // Lets InitFormulaEditor know it must build a new editor.
                this.mobjEditor = null;
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Show the formula editor if a formula is selected
        /// </summary>
        private void  mobjAppExcel_SheetBeforeRightClick(
            object Sh, Excel.Range Target, ref bool Cancel)
        {
            try
            {
                // Sets the edit button's caption before Excel shows the context menu. Resource 100
                // is used when the cell holds a sparkline formula or is the address one refers to,
                // and 101 otherwise. The menu click at mobjBtnCmd_Click compares against that
                // caption.
                if (mobjEditBtn != null)
                {
                    if (Target != null)
                    {
                        SparkOffice.ExcelSetThreadCulture(this.mobjAppExcel);

                        // Cleared first, so a formula cell found by an earlier right-click whose
                        // menu went unused is not opened for this one.
                        this.mobjFormulaCell = null;

                        // A cell with a sparkline formula is caught here. Any other cell,
                        // including one with a non-sparkline formula, falls through to the
                        // dependents search.
                        if ((bool)Target.HasFormula && Formula.IsFormula((string)Target.FormulaLocal))
                        {
                            mobjEditBtn.Caption = Resources.GetString(100);
                        }
                        else if (IsTargetCell(Target, ref this.mobjFormulaCell))
                        {
                            mobjEditBtn.Caption = Resources.GetString(100);
                        }
                        else
                            mobjEditBtn.Caption = Resources.GetString(101);

                        SparkOffice.ExcelResetThreadCulture();
                    }
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
            finally
            {
                // Runs on both the normal and the exception path. It repeats the reset already
                // made inside the try.
                SparkOffice.ExcelResetThreadCulture();
            }
        }

        /// <summary>
        /// Show the formula editor if a SPARKLINE cell is doubleckicked
        /// </summary>
        private void  mobjAppExcel_SheetBeforeDoubleClick(
            object Sh, Excel.Range Target, ref bool Cancel)
        {
            try
            {
                if (Target != null)
                {
                    // The double-click path opens the editor directly instead of going through the
                    // context menu.
                    SparkOffice.ExcelSetThreadCulture(this.mobjAppExcel);
                    
                    this.mobjFormulaCell = null;
                    
                    // A cell with any formula never reaches the dependents search. One whose
                    // formula is not a sparkline gets Excel's normal double-click.
                    if ((bool)Target.HasFormula)
                    {
                        if (Formula.IsFormula((string)Target.FormulaLocal))
                        {
                            // Cancelling stops Excel from entering in-cell edit mode. The editor
                            // opens with no range, through the overload that sends ESC.
                            Cancel = true;
                            this.ShowFormulaEditor(null);
                        }
                    }
                    else if (IsTargetCell(Target, ref this.mobjFormulaCell))
                    {
                        // Opens the editor on the formula cell that names this cell as its
                        // address.
                        Cancel = true;
                        this.ShowFormulaEditor(this.mobjFormulaCell);
                    }

                    // Cleared so that a cell found here is not picked up later by the context-menu
                    // button.
                    this.mobjFormulaCell = null;
                    SparkOffice.ExcelResetThreadCulture();
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Check if cell is a sparkline cell
        /// </summary>
        private bool  IsTargetCell(Excel.Range objTarget, ref Excel.Range objFormulaCell)
        {
            bool            bResult = false;
            
            try
            {
                SparkOffice.ExcelSetThreadCulture(this.mobjAppExcel);
                
                Excel.Range objDependents = null;
                try
                {
                   // Reads Dependents through late binding. Excel raises an error when the cell
                   // has no dependents, and that error lands in the catch.
                   objDependents = objTarget.GetType().InvokeMember( 
                        "Dependents", 
                        BindingFlags.GetProperty,
                        null,
                        objTarget,
                        null)  as Excel.Range;
                }
                catch
                {
                    // The fallback tries the early-bound Dependents property, but only for a cell
                    // holding a formula. Anything thrown here reaches the outer catch and gives
                    // false.
                    SparkOffice.ExcelSetThreadCulture(this.mobjAppExcel);
                    if ((bool)objTarget.HasFormula && objTarget.Dependents != null)
                        objDependents = objTarget.Dependents;
                }

                // Switched again before the scan, because the formula parsing below depends on the
                // Excel culture. The culture is not reset in this method; callers reset it.
                SparkOffice.ExcelSetThreadCulture(this.mobjAppExcel);

                if (objDependents != null)
                {
                    for (int n = 0; n < objDependents.Areas.Count; n++)
                    {
                        // Each dependent area is walked row by row, left to right, using 1-based
                        // indexes.
                        Excel.Range objArea = objDependents.Areas[n + 1];
                        Excel.Range objRows = objArea.Rows;
                        Excel.Range objCols = objArea.Columns;

                        Excel.Range objCell = null;
                        for (int r = 1; r <= objRows.Count; r++)
                        {
                            for (int c = 1; c <= objCols.Count; c++)
                            {
                                objCell = (Excel.Range)objArea[r, c];

                                if ((bool)objCell.HasFormula)
                                {
                                    string strFormula = (string)objCell.FormulaLocal; 
                                    if (Formula.IsFormula(strFormula))
                                    {
                                        // The formula is split using Excel's own list separator,
                                        // so arguments separated by semicolons in a comma-decimal
                                        // locale are split correctly.
                                        Formula objFormula = new Formula(
                                            strFormula,
                                            SparkOffice.ExcelListSeparator(this.mobjAppExcel));
                                    
                                        // The third argument (index 2) is taken as the address the
                                        // sparkline refers to.
                                        if (objFormula.Args[2] != null)
                                        {
                                            string  strAddress = (string)objFormula.Args[2];
                                            // The target address is fetched in A1 style with the
                                            // default absolute form, such as "$B$5".
                                            // Formula.AddressEquals decides whether it matches the
                                            // argument.
                                            string  strTarget = objTarget.get_Address(
                                                System.Reflection.Missing.Value,
                                                System.Reflection.Missing.Value,
                                                Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1,
                                                System.Reflection.Missing.Value,
                                                System.Reflection.Missing.Value);

                                            if (Formula.AddressEquals(strTarget, strAddress))
                                            {
                                                bResult = true;
                                                objFormulaCell = objCell;
                                                // This break leaves only the column loop. The checks
                                                // on bResult below end the row loop and the area
                                                // loop, so the first match found is kept.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            if (bResult) break;
                        }

                        if (bResult) break;
                    }
                }

            }
            catch (Exception x)
            {
                Tracing.TraceException(x);
            }

            return bResult;
        }

        /// <summary>
        /// Show the formula editor
        /// </summary>
        private void ShowFormulaEditor(Excel.Range objFormulaRange, bool bSendEsc)
        {
            try
            {
                // Creates the editor or retargets the existing one, then shows it.
                this.InitFormulaEditor(objFormulaRange);
                this.mobjEditor.Show();
                
                // ESC goes only to Excel, and only when the caller asks for it. The one-argument
                // overload asks; the toolbar and menu clicks do not.
                if (this.mobjAppExcel != null && bSendEsc)
                {
                    SparkOffice.ExcelSetThreadCulture(this.mobjAppExcel);

                    object  objKeys;
                    objKeys = "{ESC}";
                    ((Excel._Application)this.mobjAppExcel).SendKeys(objKeys, System.Reflection.Missing.Value);

                    SparkOffice.ExcelResetThreadCulture();
                }

                // Uses the same once-per-instance flag as the dialog path in mobjBtnCmd_Click.
                if (!this.mbReminderShown)
                {
                    this.mobjEditor.ShowReminder();
                    this.mbReminderShown = true;
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Show the formula editor helper function
        /// </summary>
        private void ShowFormulaEditor(Excel.Range objFormulaRange)
        {
            try
            {
                // Used by the double-click and insert-formula paths, which want ESC sent to Excel.
                this.ShowFormulaEditor(objFormulaRange, true);
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        #region Declarations...

        /// <summary>
        /// Host dispatch throughout this class tests which of the three application fields is
        /// non-null. Excel and Word are cast to their _Application interfaces where they are used.
        /// </summary>
        private Excel.Application   mobjAppExcel = null;
        
		private Word.Application    mobjAppWord = null;
        
		/// <summary>
		/// Already typed as _Application, so PowerPoint members are reached without the casts that
		/// Excel and Word need.
		/// </summary>
		private PowerPoint._Application     mobjAppPPT = null;

        private Office.CommandBar   mobjCmdBar = null;

        /// <summary>
        /// The button fields are static, so every instance shares them and ButtonLoaded sees them.
        /// </summary>
        private static Office.CommandBarButton  mobjCmdBtn = null;
        
		private static Office.CommandBarButton  mobjCmdBtnSM4 = null;

		private static Office.CommandBar        mobjCmdBarSM4 = null;

        /// <summary>
        /// Its caption is set by the right-click handler and compared by the button click handler
        /// to recognise the edit command.
        /// </summary>
        private static Office.CommandBarButton mobjEditBtn = null;

        /// <summary>
        /// Null until InitSparkMaker runs, and set back to null when the dialog closes.
        /// </summary>
        private SparkLines.SparkMaker   mobjSparkDlg = null;

        /// <summary>
        /// The hidden owner form, created on the first SetOwner call and reused after that.
        /// </summary>
        private Form    mobjDummy = null;

        /// <summary>
        /// Null until InitFormulaEditor runs, and set back to null when the editor is disposed.
        /// </summary>
        private SparkEdit   mobjEditor = null;

        /// <summary>
        /// Registry path under the current user that holds the per-host, per-version toolbar
        /// visibility values.
        /// </summary>
        private string  mstrRootKey;

        private string  mstrBtnToolTip;

        /// <summary>
        /// Shared by the dialog and editor paths, so each instance shows the reminder once.
        /// </summary>
        private bool mbReminderShown = false;

        /// <summary>
        /// Written by IsTargetCell through its ref argument. The right-click path keeps it for the
        /// menu click; the double-click path and the menu click clear it after use.
        /// </summary>
        private Excel.Range mobjFormulaCell = null;

        #endregion
    
    }
}
