using System;
using Office = Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace SparkMaker
{
    public partial class OfficeHost
    {

        #region Setup

        /// <summary>
        /// Keep the host application and the settings key
        /// </summary>
        public OfficeHost(object application)
        {
            try
            {
                // Only one of the three host references is set; every method picks its host by
                // the reference that is not null.
                if (application is Excel.Application)
                    this.mobjAppExcel = (Excel.Application)application;
                else if (application is Word.Application)
                    this.mobjAppWord = (Word.Application)application;
                else if (application is PowerPoint._Application)
                    this.mobjAppPPT = (PowerPoint._Application)application;

                this.mstrRootKey = @"Software\Pelmerel & Company\SparkMaker";
                // All buttons share this tooltip and so the tag; the click handlers tell them
                // apart by caption.
                this.mstrBtnToolTip = "Pelmerel SparkMaker";
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Connect host events (Excel only)
        /// </summary>
        public void  ConnectHostEvents()
        {
            try
            {
                if (this.mobjAppExcel != null)
                {
                    this.mobjAppExcel.WorkbookBeforeClose += new Excel.AppEvents_WorkbookBeforeCloseEventHandler(mobjAppExcel_WorkbookBeforeClose);
                    this.mobjAppExcel.SheetSelectionChange += new Excel.AppEvents_SheetSelectionChangeEventHandler(mobjAppExcel_SheetSelectionChange);
                    this.mobjAppExcel.SheetBeforeRightClick += new Excel.AppEvents_SheetBeforeRightClickEventHandler(mobjAppExcel_SheetBeforeRightClick);
                    this.mobjAppExcel.SheetBeforeDoubleClick += new Excel.AppEvents_SheetBeforeDoubleClickEventHandler(mobjAppExcel_SheetBeforeDoubleClick);
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Disconnect host events
        /// </summary>
        private void  DisconnectHostEvents()
        {
            try
            {
                if (this.mobjAppExcel != null)
                {
                    this.mobjAppExcel.WorkbookBeforeClose -= new Excel.AppEvents_WorkbookBeforeCloseEventHandler(mobjAppExcel_WorkbookBeforeClose);
                    this.mobjAppExcel.SheetSelectionChange -= new Excel.AppEvents_SheetSelectionChangeEventHandler(mobjAppExcel_SheetSelectionChange);
                    this.mobjAppExcel.SheetBeforeRightClick -= new Excel.AppEvents_SheetBeforeRightClickEventHandler(mobjAppExcel_SheetBeforeRightClick);
                    this.mobjAppExcel.SheetBeforeDoubleClick -= new Excel.AppEvents_SheetBeforeDoubleClickEventHandler(mobjAppExcel_SheetBeforeDoubleClick);
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Add the SparkMaker 3.x button, only if the "Show3xButton" key exists.
        /// </summary>
        public void  AddButton()
        {
            try
            {
                if (this.Show3xButton())
                {
                    // The temporary bar stays until the host closes, so a reload of the Add-In
                    // finds it and its button again instead of adding a second one.
                    try
                    {
                        this.mobjCmdBar = this.Bars["SparkMaker"];
                    }
                    catch
                    {
                        this.mobjCmdBar = this.Bars.Add(
                            "SparkMaker", Office.MsoBarPosition.msoBarTop, false, true);
                    }

                    mobjCmdBtn = (Office.CommandBarButton)this.mobjCmdBar.FindControl(
                        Office.MsoControlType.msoControlButton,
                        System.Reflection.Missing.Value,
                        this.mstrBtnToolTip,
                        System.Reflection.Missing.Value,
                        System.Reflection.Missing.Value);

                    if (mobjCmdBtn == null)
                        mobjCmdBtn = this.AddBarButton(
                            this.mobjCmdBar, 0, this.mstrBtnToolTip,
                            new Office._CommandBarButtonEvents_ClickEventHandler(mobjBtnCmd_Click));
                    else
                        mobjCmdBtn.Click += new Office._CommandBarButtonEvents_ClickEventHandler(mobjBtnCmd_Click);

                    mobjCmdBtn.Caption = "SparkMaker3";
                    mobjCmdBtn.Style = Office.MsoButtonStyle.msoButtonIconAndCaption;
                    // Word and PowerPoint need a SparkMaker Pro licence; the state is taken at load.
                    mobjCmdBtn.Enabled = this.LicenseCheck();

                    // No picture (null) leaves the button with its caption only.
                    stdole.IPictureDisp objPicture = Resources.GetIPictureDisp("SparkMaker3");
                    if (objPicture != null) mobjCmdBtn.Picture = objPicture;

                    this.mobjCmdBar.Visible = true;
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Add the edit button to the cell context menu (Excel only)
        /// </summary>
        public void  AddContextMenu()
        {
            try
            {
                if (this.mobjAppExcel != null)
                {
                    Office.CommandBar   objCellBar = this.Bars["Cell"];

                    mobjEditBtn = (Office.CommandBarButton)objCellBar.FindControl(
                        Office.MsoControlType.msoControlButton,
                        System.Reflection.Missing.Value,
                        this.mstrBtnToolTip,
                        System.Reflection.Missing.Value,
                        System.Reflection.Missing.Value);

                    if (mobjEditBtn == null)
                        mobjEditBtn = this.AddBarButton(
                            objCellBar, 0, this.mstrBtnToolTip,
                            new Office._CommandBarButtonEvents_ClickEventHandler(mobjBtnCmd_Click));
                    else
                        mobjEditBtn.Click += new Office._CommandBarButtonEvents_ClickEventHandler(mobjBtnCmd_Click);

                    // The caption is set again on every right-click (SheetBeforeRightClick).
                    mobjEditBtn.Caption = Resources.GetString(101);
                    mobjEditBtn.Visible = true;
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Add the SparkMaker4 toolbar and its button
        /// </summary>
        public void  AddSM4Button()
        {
            try
            {
                try
                {
                    mobjCmdBarSM4 = this.Bars["SparkMaker4"];
                }
                catch
                {
                    mobjCmdBarSM4 = this.Bars.Add(
                        "SparkMaker4", Office.MsoBarPosition.msoBarTop, false, true);
                }

                mobjCmdBtnSM4 = (Office.CommandBarButton)mobjCmdBarSM4.FindControl(
                    Office.MsoControlType.msoControlButton,
                    System.Reflection.Missing.Value,
                    this.mstrBtnToolTip,
                    System.Reflection.Missing.Value,
                    System.Reflection.Missing.Value);

                if (mobjCmdBtnSM4 == null)
                    mobjCmdBtnSM4 = this.AddBarButton(
                        mobjCmdBarSM4, 0, this.mstrBtnToolTip,
                        new Office._CommandBarButtonEvents_ClickEventHandler(mobjCmdBtnSM4_Click));
                else
                    mobjCmdBtnSM4.Click += new Office._CommandBarButtonEvents_ClickEventHandler(mobjCmdBtnSM4_Click);

                mobjCmdBtnSM4.Caption = "SparkMaker4";
                mobjCmdBtnSM4.Style = Office.MsoButtonStyle.msoButtonIconAndCaption;
                // Word and PowerPoint need a SparkMaker Pro licence; the state is taken at load.
                mobjCmdBtnSM4.Enabled = this.LicenseCheck();

                stdole.IPictureDisp objPicture = Resources.GetIPictureDisp("SparkMaker4");
                if (objPicture != null) mobjCmdBtnSM4.Picture = objPicture;

                // The bar shows as it was left at the last shutdown (HideMenus).
                mobjCmdBarSM4.Visible = this.ToolBarVisible();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Save and hide the toolbars, disconnect the events, close the dialogs and release the
        /// host, so that a later load starts clean.
        /// </summary>
        public void  CleanUp()
        {
            try
            {
                this.HideMenus();
                if (this.mobjCmdBar != null) this.mobjCmdBar.Visible = false;

                this.DisconnectHostEvents();

                // The buttons stay on their bars; only this instance's handlers are detached.
                if (mobjCmdBtn != null)
                    mobjCmdBtn.Click -= new Office._CommandBarButtonEvents_ClickEventHandler(mobjBtnCmd_Click);
                if (mobjEditBtn != null)
                    mobjEditBtn.Click -= new Office._CommandBarButtonEvents_ClickEventHandler(mobjBtnCmd_Click);
                if (mobjCmdBtnSM4 != null)
                    mobjCmdBtnSM4.Click -= new Office._CommandBarButtonEvents_ClickEventHandler(mobjCmdBtnSM4_Click);

                // The Closed and Disposed handlers drop the dialog references.
                if (this.mobjSparkDlg != null) this.mobjSparkDlg.Close();
                if (this.mobjEditor != null) this.mobjEditor.Close();
                if (this.mobjDummy != null) this.mobjDummy.Close();

                // ButtonLoaded reads mobjCmdBtnSM4, so a later load adds the buttons again.
                mobjCmdBtn = null;
                mobjEditBtn = null;
                mobjCmdBtnSM4 = null;
                mobjCmdBarSM4 = null;
                this.mobjCmdBar = null;

                this.Dispose();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        #endregion

    }
}
