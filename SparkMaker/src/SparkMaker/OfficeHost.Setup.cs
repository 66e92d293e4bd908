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
                    this.mobjCmdBar = this.FindOrAddBar("SparkMaker");
                    mobjCmdBtn = this.FindOrAddButton(this.mobjCmdBar,
                        new Office._CommandBarButtonEvents_ClickEventHandler(mobjBtnCmd_Click));
                    this.SetUpButton(mobjCmdBtn, "SparkMaker3");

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

                    mobjEditBtn = this.FindOrAddButton(objCellBar,
                        new Office._CommandBarButtonEvents_ClickEventHandler(mobjBtnCmd_Click));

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
                mobjCmdBarSM4 = this.FindOrAddBar("SparkMaker4");
                mobjCmdBtnSM4 = this.FindOrAddButton(mobjCmdBarSM4,
                    new Office._CommandBarButtonEvents_ClickEventHandler(mobjCmdBtnSM4_Click));
                this.SetUpButton(mobjCmdBtnSM4, "SparkMaker4");

                // The bar shows as it was left at the last shutdown (HideMenus).
                mobjCmdBarSM4.Visible = this.ToolBarVisible();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// The temporary bar stays until the host closes, so a reload of the Add-In finds it
        /// again instead of adding a second one.
        /// </summary>
        private Office.CommandBar  FindOrAddBar(string strName)
        {
            Office.CommandBar objBar = null;
            try
            {
                objBar = this.Bars[strName];
            }
            catch
            {
                objBar = this.Bars.Add(strName, Office.MsoBarPosition.msoBarTop, false, true);
            }
            return objBar;
        }

        /// <summary>
        /// Find the Add-In's button on the bar (by its tag, the tooltip) or add it, and attach
        /// the click handler.
        /// </summary>
        private Office.CommandBarButton  FindOrAddButton(
            Office.CommandBar objBar,
            Office._CommandBarButtonEvents_ClickEventHandler objClickHandler)
        {
            Office.CommandBarButton objBtn = null;
            try
            {
                objBtn = (Office.CommandBarButton)objBar.FindControl(
                    Office.MsoControlType.msoControlButton,
                    System.Reflection.Missing.Value,
                    this.mstrBtnToolTip,
                    System.Reflection.Missing.Value,
                    System.Reflection.Missing.Value);

                if (objBtn == null)
                    objBtn = this.AddBarButton(objBar, 0, this.mstrBtnToolTip, objClickHandler);
                else
                    objBtn.Click += objClickHandler;
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
            return objBtn;
        }

        /// <summary>
        /// Caption, style, licence state and picture of a toolbar button
        /// </summary>
        private void  SetUpButton(Office.CommandBarButton objBtn, string strCaption)
        {
            try
            {
                objBtn.Caption = strCaption;
                objBtn.Style = Office.MsoButtonStyle.msoButtonIconAndCaption;
                // Word and PowerPoint need a SparkMaker Pro licence; the state is taken at load.
                objBtn.Enabled = this.LicenseCheck();

                // No picture (null) leaves the button with its caption only.
                stdole.IPictureDisp objPicture = Resources.GetIPictureDisp(strCaption);
                if (objPicture != null) objBtn.Picture = objPicture;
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
