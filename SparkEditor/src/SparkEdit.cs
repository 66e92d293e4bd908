/*
 * Runs a dialog where the user picks a spark chart type and an output kind (spark font, image, or
 * an Excel cell formula with or without colours), previews the result and inserts it into Excel,
 * Word or PowerPoint. The constructors call InitializeComponent and then Initialize, which builds
 * the controls made in code, wires events, loads the texts, restores registry settings and sizes
 * the window. The Excel constructor then parses the target cell's formula and copies its arguments
 * onto the panels. After that, most edits end in StateChanged, which rebuilds mobjSpark from the
 * panels and redraws the preview picture. OK and Apply call InsertSpark, which either rebuilds the
 * cell formula or hands the spark or the preview image to SparkOffice for the active host. Three
 * edit modes (Regular, Range picking, Text entry) decide which controls are visible and where
 * Excel selections and typed values go.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using Microsoft.Win32;

using SparkLines;
using Pelmerel.SparkExport;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace SparkEditor
{
	/// <summary>
    /// Dialog for selecting and inserting spark types.
	/// </summary>
    public partial class SparkEdit : System.Windows.Forms.Form
    {
        #region member variables

        /// <summary>
        /// Full path of the English help file. InitHelp builds it next to the executing assembly,
        /// and HelpFile returns it for every culture except "de".
        /// </summary>
        private string mstrFileHelpEN;
        /// <summary>
        /// Full path of the German help file. It stays null when InitHelp stops early because the
        /// English file is missing.
        /// </summary>
        private string mstrFileHelpDE;

        /// <summary>
        /// Range picker that is the only visible field in Range mode. ButtonXL_Click loads it from
        /// the field being edited, and RangeSelectButtonXL_Click copies its value back into
        /// mctlRangeCurrent.
        /// </summary>
        private ctlRange mctlRangeSelect = null;
        /// <summary>
        /// Multi-line box shown in Text mode, with one value per line. btnOK_Click joins the lines
        /// with spaces and writes them into the current range field.
        /// </summary>
        private TextBox mtxtValues = null;
        /// <summary>
        /// Parsed formula of mobjFormulaRange. GetFormula creates it, DisplayArgs reads its Args,
        /// and ChangeFormulaArgs refills those Args before Build turns them back into cell text.
        /// </summary>
        private Formula mobjFormula = null;
        /// <summary>
        /// Cell whose formula is read and rewritten. ChangeFormulaRange replaces it when the
        /// Formula address field no longer matches this cell's address.
        /// </summary>
        private Excel.Range mobjFormulaRange = null;
        private Word.Selection mobjWDSel = null;
        private PowerPoint.Selection mobjPPTSel = null;
        /// <summary>
        /// Range field that last took focus or opened the picker or the text editor. Excel
        /// selections, picked ranges and edited value lists are all written into it, so it must
        /// point at a field before Range or Text mode ends.
        /// </summary>
        private ctlRange mctlRangeCurrent = null;
        /// <summary>
        /// Current edit mode. Only SetEditMode changes it through the dialog flow, and that method
        /// also swaps the visible controls.
        /// </summary>
        private EditModeEnum mobjEditMode = EditModeEnum.Regular;
        /// <summary>
        /// Spark type currently chosen. SetDialogForFormula sets it from a formula type, and
        /// ReadSettings restores it from the registry.
        /// </summary>
        private SparkTypeEnum mobjSparkType = SparkTypeEnum.Bar;
        /// <summary>
        /// Picture boxes joined side by side into one strip for the HTML export.
        /// objExport_HTMLExport refills it with just the preview box on each export.
        /// </summary>
        private ArrayList mobjListPicBoxes = null;
        private SparkOffice mobjSparkOffice = null;
        private SparkImage mobjSparkImage = null;
        private SparkImageNoFont mobjSparkImageNoFont = null;
        /// <summary>
        /// Spark model shared by the preview and the font insert. SetSparkParameters resets it
        /// rather than replacing it, so every fill starts from Spark's reset state.
        /// </summary>
        private Spark mobjSpark = null;
        private ToolTip mobjTip = null;
        /// <summary>
        /// Translated number format of the source cells. It is set when the user selects cells in
        /// Excel or when GetSourceRangeFormat looks up the source range. GetSourceRangeFormat
        /// returns this value, so an older format stays in use until a new one is found.
        /// </summary>
        private string mstrXLSourceRangeNumFormat = null;
        /// <summary>
        /// Font name of the last Excel selection. SetFont uses it as the legend font when the host
        /// is Excel.
        /// </summary>
        private string mstrXLSourceRangeFont = null;
        /// <summary>
        /// When true, SetFont takes the legend font from the host's selection; when false, it uses
        /// Tahoma.
        /// </summary>
        private bool mbUseHostFont = true;
        /// <summary>
        /// Horizontal-bar panel. It is created in InitControls rather than by the designer, so it
        /// exists only after InitControls has run.
        /// </summary>
        private ctlHorBars mctlHorBars = null;
        /// <summary>
        /// Name of the worksheet that was active when the dialog opened. Selections on any other
        /// sheet get a sheet prefix relative to it.
        /// </summary>
        private string mstrSheetName = null;

        /// <summary>
        /// Static, so every dialog instance and the static IsNameTyped share the Excel application
        /// last passed to the Excel constructor. It is null when no Excel application was given,
        /// and most Excel code checks it first.
        /// </summary>
        private static Excel.Application mobjAppXL = null;
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER that holds the dialog's settings and the
        /// OutlineTypes switch.
        /// </summary>
        private static string mstrRootKey = "Software\\Pelmerel & Company\\SparkMaker4";
        /// <summary>
        /// Static host value shared by all instances. The static ColorPicker reads it to choose the
        /// Excel palette.
        /// </summary>
        private static WhichHostEnum mobjWhichHost = WhichHostEnum.None;

        /// <summary>
        /// Handler called before a spark is inserted.
        /// </summary>
        public delegate void BeforeInsertHandler(object sender, InsertEventArgs objArgs);

        /// <summary>
        /// Edit modes of the dialog.
        /// </summary>
        private enum EditModeEnum : int
        {
            /// <summary>
            /// Normal layout with the type panels, address panel and button panel.
            /// </summary>
            Regular = 0,
            /// <summary>
            /// Only the range picker is visible while the user selects cells in Excel.
            /// </summary>
            Range = 1,
            /// <summary>
            /// Only the value text box and the OK and Cancel buttons are visible while values are
            /// typed.
            /// </summary>
            Text = 2,
        }

        #endregion

        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="WhichHost">The calling application.</param>
        public SparkEdit(WhichHostEnum WhichHost)
        {
            // Must run first, because Initialize and everything after it use the designer's
            // controls.
            InitializeComponent();

            // The host must be known before Initialize. GetResources fills the insert-type list
            // per host, and SetControlState and InsertType depend on it too.
            this.WhichHost = WhichHost;

            Initialize();
        }

        /// <summary>
        /// Excel entry point. It opens the dialog on the given cell, or on the active cell when
        /// objFormulaRange is null (see GetFormula).
        /// </summary>
        public SparkEdit(Excel.Application appXL, Excel.Range objFormulaRange)
        {
            InitializeComponent();

            // Stored before Initialize so that InitEventHandlers subscribes to
            // SheetSelectionChange and GetActiveSheet can read the sheet name.
            mobjAppXL = appXL;

            // May be null. GetFormula then falls back to the active cell.
            mobjFormulaRange = objFormulaRange;

            // Set after InitializeComponent and before Initialize, as in the other constructor.
            WhichHost = WhichHostEnum.Excel;

            Initialize();

            // Runs after Initialize, so the insert type and spark type taken from an existing
            // spark formula override those restored by ReadSettings.
            GetFormula();

            // Needs the mobjFormula that GetFormula has just built.
            DisplayArgs();
        }

        /// <summary>
        /// Sets a new range
        /// </summary>
        /// <param name="objRange">Range</param>
        public void SetRange(Excel.Range objRange)
        {
            // Points an open dialog at another cell with the same two steps as the Excel
            // constructor. A failure is traced, and the panels keep whatever was set before it.
            try
            {
                mobjFormulaRange = objRange;

                GetFormula();

                DisplayArgs();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        private void Initialize()
        {
            // The order matters. InitControls creates the range picker, the horizontal-bar panel
            // and the text box before InitEventHandlers wires them. GetResources fills the
            // insert-type list before ReadSettings selects an entry in it. SetDialogHeight and
            // SetControlState need the restored spark and insert types. Each step catches its own
            // exceptions, so one failing step does not stop the ones after it.
            try
            {
                // Puts the window at the mouse pointer. ReadSettings may then move it to the saved
                // position.
                SetPosition();

                InitControls();

                InitEventHandlers();

                // Hides the outline menu items before GetResources sets their texts.
                SetMenuControls();

                // Must come before ReadSettings, because it clears and refills the insert-type
                // list that ReadSettings selects into.
                GetResources();

                InitHelp();

                // Restores the spark type, insert type, panel values and window position. Each
                // restored choice can resize the dialog through its own events.
                ReadSettings();

                // Recomputes the height for the restored spark type, insert type and preview
                // visibility.
                SetDialogHeight();

                SetControlState();

                LicenseCheck();


                // Must run before any selection event, because mobjAppXL_SheetSelectionChange
                // compares each selected sheet with this starting sheet.
                GetActiveSheet();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Sets the menu controls
        /// </summary>
        private void SetMenuControls()
        {
            try
            {
                // OpenSubKey opens the key read-only and returns null when the key does not exist
                // yet.
                RegistryKey objRegKey = Registry.CurrentUser.OpenSubKey(mstrRootKey);

                // Before the settings are first written the key is missing, so the value is too.
                Object objValue = objRegKey != null ? objRegKey.GetValue("OutlineTypes") : null;
                if (objRegKey != null)
                    objRegKey.Close();

                // The outline bar variants stay visible only when OutlineTypes is the integer 1. A
                // missing value, a string, or any other number such as 0 hides all four items.
                if (!(objValue is int) || (int)objValue != 1)
                {
                    mnuBarsNarrowOutline.Visible = false;
                    mnuBarsOutline.Visible = false;
                    mnuHorBarFilled.Visible = false;
                    mnuHorBarOutline.Visible = false;
                }

            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        #endregion

        #region event handling

        /// <summary>
        /// Raised before a spark is inserted.
        /// </summary>
        public event BeforeInsertHandler BeforeInsert;

        #endregion

        #region public routines

        #endregion

        #region private getters / setters

        #endregion

        #region private routines
        /// <summary>
        /// Initializes the controls.
        /// </summary>
		private void InitControls()
		{
			try
			{
				// Selects the first designer item. GetResources later clears the list, refills it
				// and selects index 0 again.
				cboGenerateAs.SelectedIndex = 0;

				// The picker is added without SetChildIndex, so it gets the highest child index.
				// Docking handles that index first, which puts the picker at the top of the
				// window.
				mctlRangeSelect = new ctlRange();
                mctlRangeSelect.Width = Width;
				mctlRangeSelect.Dock = DockStyle.Top;
				mctlRangeSelect.Visible = false;
				// The picker takes every kind of input; the field it fills checks its own.
				mctlRangeSelect.ValidSingleCell = mctlRangeSelect.ValidMultiCell = mctlRangeSelect.ValidName = true;
				mctlRangeSelect.ValidNumeric = mctlRangeSelect.ValidNumericMulti = true;
				Controls.Add(mctlRangeSelect);

				// The horizontal-bar panel is placed just under the address panel. It stays hidden
				// until SetDialogForFormula chooses a horizontal bar type.
				mctlHorBars = new ctlHorBars();
                mctlHorBars.Dock = DockStyle.Top;
                mctlHorBars.Width = Width;
				mctlHorBars.Visible = false;
				mctlHorBars.Location = new Point(0, mctlAddress.Location.Y + mctlAddress.Height);
				Controls.Add(mctlHorBars);
				// WinForms docks controls from the highest child index down, so index 0 is docked
				// last and stacks below the other top-docked panels. When horizontal bars are
				// chosen, those other panels are hidden, so this one sits right under the address
				// panel.
				Controls.SetChildIndex(mctlHorBars, 0);

				mtxtValues = new TextBox();
				mtxtValues.ScrollBars = ScrollBars.Vertical;
				mtxtValues.Multiline = true;
				mtxtValues.Visible = false;
				mtxtValues.Dock = DockStyle.Fill;
				Controls.Add(mtxtValues);
				// Moving the text box to index 0 afterwards gives it the last docking pass, so its
				// Fill docking takes all space left by the Top and Bottom controls. The
				// horizontal-bar panel moves to index 1 as a result.
				Controls.SetChildIndex(mtxtValues, 0);
				
				// The preview starts visible or hidden to match the Preview menu check set by the
				// designer.
				mctlPreview.Visible = previewStripMenuItem.Checked;

				// Reuses the tooltip if one already exists. A 100 ms AutomaticDelay shows tips
				// almost at once, and ShowAlways shows them even when the form is inactive.
				if (mobjTip == null)
					mobjTip = new ToolTip();

				mobjTip.AutomaticDelay = 100;
				mobjTip.ShowAlways = true;
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Get the acitve sheet name
        /// </summary>
        private void GetActiveSheet()
        {
            try
            {
                // With no Excel application, mstrSheetName stays null. Any selection then compares
                // unequal and gets a sheet prefix.
                if (mobjAppXL != null)
                {
                    // Every Excel access in this class is wrapped between ExcelSetThreadCulture
                    // and ExcelResetThreadCulture.
                    SparkOffice.ExcelSetThreadCulture(mobjAppXL);

                    Excel.Worksheet objSheet = mobjAppXL.ActiveSheet as Excel.Worksheet;

                    // A chart sheet is no worksheet and leaves the name unset.
                    if (objSheet != null)
                        this.mstrSheetName = objSheet.Name;

                    SparkOffice.ExcelResetThreadCulture();
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Event handler for ScalingChanged
        /// </summary>
        private void mctl_ScalingChanged(object sender, EventArgs objArgs)
        {
            try
            {
                // Runs when the scaling choice changes. A blank minimum or maximum field is filled
                // from the extremes computed by the last preview, so user-defined scaling starts
                // from the data's own range. Without a previous preview, mobjSpark is null and the
                // fields stay blank.
                if (mctlBarsLines.Scaling.RangeMin.Values == null || mctlBarsLines.Scaling.RangeMin.Values.Length == 0)
                {
                    if (mobjSpark != null)
                    {
                        mctlBarsLines.Scaling.RangeMin.Values = mobjSpark.MinVal.ToString();
                    }
                }

                if (mctlBarsLines.Scaling.RangeMax.Values == null || mctlBarsLines.Scaling.RangeMax.Values.Length == 0)
                {
                    if (mobjSpark != null)
                    {
                        mctlBarsLines.Scaling.RangeMax.Values = mobjSpark.MaxVal.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }


        /// <summary>
        /// Shared handler for the ControlKeyPressed events of the range fields and scaling panels
        /// wired in InitEventHandlers. It lets F1 and F11 work from any of them.
        /// </summary>
        private void FocusableControl_KeyPressed(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                HandleControlKey(e);
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// F1 opens the help file. F11 toggles between German and English, so a culture starting
        /// with "de" (for example "de-DE") switches to "en", and the reverse. Any other culture is
        /// left as it is.
        /// </summary>
        private void HandleControlKey(KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.F1)
                    ShowHelp();
                else if (e.KeyCode == Keys.F11)
                {
                    if (Resources.Culture.StartsWith("de"))
                        ChangeCulture("en");
                    else if (Resources.Culture.StartsWith("en"))
                        ChangeCulture("de");

                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Key handler for the value text box, which is added in code and lacks the shared
        /// ControlKeyPressed event.
        /// </summary>
        private void mtxtValues_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.A:
                    // Modifiers must equal Control exactly, so Ctrl+A selects all but Shift+Ctrl+A
                    // does nothing.
                    if (e.Modifiers == Keys.Control)
                        mtxtValues.SelectAll();
                    break;

                case Keys.F1:
                case Keys.F11:
                    // Passes help and language keys to the same handling as the other fields.
                    HandleControlKey(e);
                    break;
            }
        }

        /// <summary>
        /// Settings are saved on every close: OK, Cancel and the window's close box all raise
        /// FormClosing.
        /// </summary>
        private void SparkEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                WriteSettings();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Sets the states of the controls.
        /// </summary>
        private void SetControlState()
        {
            try
            {
                // Lets the address panel show or hide the source, target, formula and width fields
                // for this host, insert type and spark type.
                mctlAddress.SetControlState(this.WhichHost, InsertType, SparkType);
                // The scaling panel also adapts to the host and insert type.
                mctlBarsLines.Scaling.SetControlState(WhichHost, InsertType);

                // Recomputes whether OK and Apply may be pressed.
                SetButtonPanelState();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// LicenseCheck
        /// </summary>
        private void LicenseCheck()
        {
            try
            {
                // Each type panel applies its own license rules. The bars and lines panel also
                // depends on the host and the insert type.
                mctlBarsLines.LicenseCheck(WhichHost, InsertType);
                mctlPie.LicenseCheck();
                mctlWinLose.LicenseCheck();

            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Gets the double array of source values from the source textbox.
        /// </summary>
        /// <param name="strRangeAddressorValues">Source values string.</param>
        /// <param name="dValues">Array of values.</param>
		private void GetValues(string strRangeAddressorValues, ref double[] dValues)
		{
			// Tries three readings in order: an Excel address accepted by Formula.IsRange, a
			// workbook name, or a list of numbers separated by spaces. Numbers use the thread's
			// current culture. Words that do not parse are skipped, so "3 x 4  -1" gives {3, 4,
			// -1}.
			Excel.Range objRange = null;
			ArrayList list = null;

			try
			{
				if (Formula.IsRange(strRangeAddressorValues))
				{
					SparkOffice.ExcelSetThreadCulture(mobjAppXL);

					// GetRange trims stray colons and returns null without Excel. CellContent then
					// fills the list from the cells.
					Excel.Range objValRange = GetRange(strRangeAddressorValues);
					SparkOffice.CellContent(objValRange, ref list);

					SparkOffice.ExcelResetThreadCulture();
				}
				else if (IsName(strRangeAddressorValues, ref objRange))
				{
					SparkOffice.ExcelSetThreadCulture(mobjAppXL);

					SparkOffice.CellContent(objRange, ref list);
					
					SparkOffice.ExcelResetThreadCulture();
				}
				else
				{
					strRangeAddressorValues = strRangeAddressorValues.Trim();
					
					// Splits on single spaces only. A run of spaces yields empty pieces, which the
					// length check below skips. Tabs and line breaks are not separators here.
					string[] strVals = strRangeAddressorValues.Split(" ".ToCharArray());
					
					for (int i = 0; i < strVals.Length; i++)
					{
						if (list == null)
							list = new ArrayList();

						if (strVals[i].Length > 0)
						{
							try
							{
								double dVal = Double.Parse(strVals[i]);
								list.Add(dVal);

							}
							catch (FormatException)
							{
							}
						}
					}
				}

				// If nothing parsed, dValues is left as the caller passed it, which is null in
				// every call.
				if (list != null && list.Count > 0)
				{
					dValues = new double[list.Count];
					// Copies the collected values into the new array in input order.
					list.CopyTo(dValues);
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Splits string for diverging values.
        /// </summary>
        /// <param name="strRangeAddressorValues">Range addresses or semicolon separated diverging values.</param>
        /// <returns>Values as string.</returns>
		private string GetValues(string strRangeAddressorValues)
		{
			// Returns text instead of numbers. Addresses and workbook names are replaced by their
			// cell contents, and any other text comes back unchanged. Scaling limits and the Word
			// and PowerPoint inserts use this form. If a lookup throws, the result is null.
			string strVal = null;

			Excel.Range objRange = null;

			try
			{
				if (Formula.IsRange(strRangeAddressorValues))
				{
					SparkOffice.ExcelSetThreadCulture(mobjAppXL);

					Excel.Range objValRange = GetRange(strRangeAddressorValues);

					strVal = SparkOffice.CellContent(objValRange);

					SparkOffice.ExcelResetThreadCulture();
				}

				else if (IsName(strRangeAddressorValues, ref objRange))
				{
					SparkOffice.ExcelSetThreadCulture(mobjAppXL);

					strVal = SparkOffice.CellContent(objRange);

					SparkOffice.ExcelResetThreadCulture();
				}
				else
					strVal = strRangeAddressorValues;
			}

			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}

			return strVal;
		}

        /// <summary>
        /// Checks if strName is a name defined in the workbook.
        /// </summary>
        /// <param name="strName">Name</param>
        /// <param name="objRange">Range, name is bound to.</param>
        /// <returns>Is name defined in workbook.</returns>
		private bool IsName(string strName, ref Excel.Range objRange)
		{
			// Compares every workbook name with string.Equals, which is exact and case-sensitive,
			// and stops at the first match. Without Excel it returns false and leaves objRange
			// untouched.
			bool bIsName = false;

			try
			{
				if (mobjAppXL != null)
				{
					SparkOffice.ExcelSetThreadCulture(mobjAppXL);

					Excel.Names colNames = mobjAppXL.ActiveWorkbook.Names;

					// Excel collections are 1-based, so the loop runs from 1 to Count inclusive.
					for (int i = 1; i <= colNames.Count; i++)
					{
						Excel.Name objName = colNames.Item(i, Type.Missing, Type.Missing);

						if (objName.Name.Equals(strName))
						{
							// RefersToRange is the range the found name stands for. The caller
							// reads the values from it.
							objRange = objName.RefersToRange;
							bIsName = true;
							break;
						}
					}

					SparkOffice.ExcelResetThreadCulture();
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}

			return bIsName;
		}

        /// <summary>
        /// Class method to check if the name starts with strName
        /// </summary>
        /// <param name="strName">partitial name of range name</param>
        /// <returns>true if name refers a name </returns>
        public static bool IsNameTyped(string strName)
        {
            // Static check for partly typed input: true when any workbook name starts with
            // strName. An empty strName matches every name, so it returns true whenever the
            // workbook defines at least one name.
            bool bIsNameTyped = false;

            try
            {
                if (mobjAppXL != null)
                {

                    SparkOffice.ExcelSetThreadCulture(mobjAppXL);

                    Excel.Names colNames = mobjAppXL.ActiveWorkbook.Names;

                    for (int i = 1; i <= colNames.Count; i++)
                    {
                        Excel.Name objName = colNames.Item(i, Type.Missing, Type.Missing);

                        // StartsWith is case-sensitive here, so "sal" does not match a name
                        // "Sales".
                        if (objName.Name.StartsWith(strName))
                        {
                            bIsNameTyped = true;
                            break;
                        }
                    }

                    SparkOffice.ExcelResetThreadCulture();
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }

            return bIsNameTyped;
        }
        /// <summary>
        /// Inserts the spark.
        /// </summary>
		private void InsertSpark()
		{
			// Raises BeforeInsert synchronously first, so subscribers run before anything is
			// written to the host. It then picks the insert path from InsertType. Formula and
			// FormulaMono both go through ChangeFormula.
			try
			{
				if (BeforeInsert != null)
					BeforeInsert(this, new InsertEventArgs());

				switch (InsertType)
				{
					case InsertTypeEnum.Formula:
					case InsertTypeEnum.FormulaMono:
						ChangeFormula();
						break;

					case InsertTypeEnum.Font:
						InsertSparkFont();
						break;

					case InsertTypeEnum.Image:
						InsertSparkImage();
						break;
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Inserts a spark composed by the sparkfont.
        /// </summary>
		private void InsertSparkFont()
		{
			try
			{
				// The host is chosen by which object is set: the Excel application first, then the
				// Word selection, then the PowerPoint selection. When none is set, nothing is
				// inserted.
				if (mobjAppXL != null)
				{
					// Excel gets parsed numbers in InValues, while Word and PowerPoint get the raw
					// source text in InString.
					if (mctlAddress.Source.Values != null)
					{
						double[] dVals = null;
						GetValues(mctlAddress.Source.Values, ref dVals);

						mobjSpark.InValues = dVals;

						// The target field gives the cell that receives the font spark.
						// MoveDirEnum.Right is passed to CellInsertFont together with it.
						Excel.Range objTarget = GetRange(mctlAddress.Target.Values);

						// Spark is the lazy property over the same mobjSpark that was just filled.
						SparkOffice.CellInsertFont(Spark, objTarget, MoveDirEnum.Right);
					}
				}
				else if (mobjWDSel != null)
				{
					// GetValues returns the source text unchanged when there is no Excel
					// application to resolve it against.
					mobjSpark.InString = GetValues(mctlAddress.Source.Values);

					SparkOffice.WordInsertFont(mobjSpark, mobjWDSel, MoveDirEnum.Right);
				}
				else if (mobjPPTSel != null)
				{
					mobjSpark.InString = GetValues(mctlAddress.Source.Values);

					SparkOffice.PPTInsertFont(mobjSpark, mobjPPTSel);

				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Inserts a spark image.
        /// </summary>
		private void InsertSparkImage()
		{
			try
			{
				// Inserts the picture already drawn in the preview box, so nothing is inserted
				// when the last preview produced no image (for example, when no values parse).
				if (mctlPreview.PicBox.Image != null)
				{
					if (mobjAppXL != null)
					{
						Excel.Range objTarget = GetRange(mctlAddress.Target.Values);

						// CellInsertMeta places the image at the target cell. MoveDirEnum.Right is
						// passed with it.
						SparkOffice.CellInsertMeta(mctlPreview.PicBox.Image, objTarget, MoveDirEnum.Right);
					}
					else if (mobjWDSel != null)
					{
						SparkOffice.WordInsertMeta(mctlPreview.PicBox.Image, mobjWDSel, MoveDirEnum.Right);
					}
					else if (mobjPPTSel != null)
					{
						SparkOffice.PPTInsertMeta(mctlPreview.PicBox.Image, mobjPPTSel);
					}
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Gets a Excel.Range object by its address.
        /// </summary>
        /// <param name="strAddress">Address</param>
        /// <returns>Excel.Range object.</returns>
		private Excel.Range GetRange(string strAddress)
		{
			Excel.Range objRange = null;

			try
			{
				if (mobjAppXL != null)
				{
					// Leading and trailing colons are trimmed so that a half-typed address still
					// resolves; "A1:B5:" becomes "A1:B5". Without Excel, or when get_Range throws,
					// the result is null.
					strAddress = strAddress.Trim(":".ToCharArray());

					objRange = mobjAppXL.get_Range(strAddress, Type.Missing);
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}

			return objRange;
		}

        /// <summary>
        /// Gets a formula string from a cell in Excel.
        /// </summary>
		private void GetFormula()
		{
			// Reads the cell's formula in the user's own language (FormulaLocal) and passes
			// Excel's list separator, so Formula can split the arguments the way they were typed.
			try
			{
				if (mobjAppXL != null)
				{
					SparkOffice.ExcelSetThreadCulture(mobjAppXL);

					// With no cell given, the active cell is used. It also becomes the cell that
					// ChangeFormula writes to later.
					if (mobjFormulaRange == null)
						mobjFormulaRange =  mobjAppXL.ActiveCell;

					mobjFormula = new Formula((string)mobjFormulaRange.FormulaLocal, SparkOffice.ExcelListSeparator(mobjAppXL));

					// A boxed false for RowAbsolute and ColumnAbsolute gives an address without
					// dollar signs, such as "B3" rather than "$B$3".
					object obj = false;

					string strCellAddress = mobjFormulaRange.get_Address(obj, obj, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);

					// If the cell already holds a spark formula, its address goes into the Formula
					// field, and the formula's colour flag chooses the colour or mono formula
					// insert. Otherwise the cell becomes the target for a font or image insert.
					if (mobjFormula.Type != FormulaTypeEnum.None)
					{
						mctlAddress.Formula.Values = strCellAddress;

						if (mobjFormula.IsFormulaColor)
						{
							// The guard avoids setting the same index again. A real change of
							// index raises cboGenerateAs_SelectedIndexChanged, which resizes the
							// dialog and redraws the preview.
							if (InsertType != InsertTypeEnum.Formula)
								InsertType = InsertTypeEnum.Formula;
						}
						else
						{
							if (InsertType != InsertTypeEnum.FormulaMono)
								InsertType = InsertTypeEnum.FormulaMono;
						}
					}
					else
					{
						mctlAddress.Target.Values = strCellAddress;
					}

					// Also runs for FormulaTypeEnum.None. That value has no case in
					// SetDialogForFormula's switches, so only the height and the address panel are
					// refreshed.
					SetDialogForFormula(mobjFormula.Type);

					SparkOffice.ExcelResetThreadCulture();
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Displays the arguments of the actually selected formula on the dialog.
        /// </summary>
		private void DisplayArgs()
		{
			try
			{
				// Copies the parsed arguments onto the panels. The argument positions must match
				// those ChangeFormulaArgs writes. Colour line and bar formulas use 1 source, 2
				// target, 3 to 9 colour indexes, 10 to 13 flags, 14 scaling index, and 15 and 16
				// minimum and maximum.
				if (mobjFormula != null)
				{
					switch (mobjFormula.Type)
					{
						case FormulaTypeEnum.ColLine:
						case FormulaTypeEnum.ColBar:
						case FormulaTypeEnum.ColLinePoint:
						case FormulaTypeEnum.ColPoint:
						case FormulaTypeEnum.ColBarOutline:
						case FormulaTypeEnum.ColBarNarrow:
						case FormulaTypeEnum.ColBarNarrowOutline:

							mctlAddress.Source.Values = mobjFormula.GetSource();
							mctlAddress.Target.Values = mobjFormula.GetTarget();

							// SetColor accepts a cell address, a palette index from 0 to 56, or a
							// raw ARGB integer in each of these arguments.
							SetColor(mctlBarsLines.ColPosNeg.ButtonPos, (string)mobjFormula.Args[3]);
							SetColor(mctlBarsLines.ColPosNeg.ButtonNeg, (string)mobjFormula.Args[4]);
							SetColor(mctlBarsLines.Values.ButtonColFirst, (string)mobjFormula.Args[5]);
							SetColor(mctlBarsLines.Values.ButtonColLast, (string)mobjFormula.Args[6]);
							SetColor(mctlBarsLines.Values.ButtonColTrend, (string)mobjFormula.Args[7]);
							SetColor(mctlBarsLines.Values.ButtonColMin, (string)mobjFormula.Args[8]);
							SetColor(mctlBarsLines.Values.ButtonColMax, (string)mobjFormula.Args[9]);

							// Flags are stored as numbers, and SetCheckBox treats any positive
							// value as checked.
							SetCheckBox(mctlBarsLines.Values.CheckFirst, mobjFormula.Args[10]);
							SetCheckBox(mctlBarsLines.Values.CheckTrend, mobjFormula.Args[11]);
							SetCheckBox(mctlBarsLines.Values.CheckLast, mobjFormula.Args[12]);
							SetCheckBox(mctlBarsLines.Values.CheckMin, mobjFormula.Args[13]);

							// Only 0, 1 and 2 are valid scaling indexes; any other number falls
							// back to 0. Text that is not a number makes int.Parse throw. The
							// exception is traced, and the minimum and maximum below are not
							// filled.
							if (mobjFormula.Args[14] != null)
							{
								int intIndex = int.Parse(mobjFormula.Args[14].ToString());

								switch (intIndex)
								{
									case 0:
									case 1:
									case 2:
										mctlBarsLines.Scaling.SelectedIndex = intIndex;
										break;

									default:
										mctlBarsLines.Scaling.SelectedIndex = 0;
										break;
								}
							}
							else
								mctlBarsLines.Scaling.SelectedIndex = 0;
                
							mctlBarsLines.Scaling.RangeMin.Values = (string)mobjFormula.Args[15];
							mctlBarsLines.Scaling.RangeMax.Values = (string)mobjFormula.Args[16];

							break;

						case FormulaTypeEnum.ColWinLose:
							mctlAddress.Source.Values = mobjFormula.GetSource();
							mctlAddress.Target.Values = mobjFormula.GetTarget();

							// Win is at position 3, lose at 4 and tie at 5. Tie is read before
							// lose, but each still comes from the position ChangeFormulaArgs
							// writes it to.
							SetColor(mctlWinLose.ButtonWin, (string)mobjFormula.Args[3]);
							SetColor(mctlWinLose.ButtonTie, (string)mobjFormula.Args[5]);
							SetColor(mctlWinLose.ButtonLose, (string)mobjFormula.Args[4]);

							break;

						case FormulaTypeEnum.ColPie:
							mctlAddress.Source.Values = mobjFormula.GetSource();
							mctlAddress.Target.Values = mobjFormula.GetTarget();

							SetColor(mctlPie.ButtonColPie, (string)mobjFormula.Args[3]);

							break;	
	
						// These mono formulas carry only the source, and their scaling is
						// automatic, which is index 0.
						case FormulaTypeEnum.Line:
						case FormulaTypeEnum.Bar:
						case FormulaTypeEnum.Dots:
						case FormulaTypeEnum.LineDots:
						case FormulaTypeEnum.BarOutline:
						case FormulaTypeEnum.BarNarrow:
						case FormulaTypeEnum.BarNarrowOutline:

							mctlAddress.Source.Values = mobjFormula.GetSource();

							mctlBarsLines.Scaling.SelectedIndex = 0;

							break;

						// These variants select scaling index 1. Their formulas carry no minimum
						// or maximum.
						case FormulaTypeEnum.LineScaledMM:
						case FormulaTypeEnum.BarScaledMM:
						case FormulaTypeEnum.DotsScaledMM:
						case FormulaTypeEnum.LineDotsScaledMM:
						case FormulaTypeEnum.BarOutlineScaledMM:
						case FormulaTypeEnum.BarNarrowScaledMM:
						case FormulaTypeEnum.BarNarrowOutlineScaledMM:

							mctlAddress.Source.Values = mobjFormula.GetSource();

							mctlBarsLines.Scaling.SelectedIndex = 1;
                
							break;

						// User-defined scaling (index 2): the minimum and maximum sit at positions
						// 1 and 2, and ChangeFormulaArgs writes the source at position 3.
						case FormulaTypeEnum.LineScaled:
						case FormulaTypeEnum.BarScaled:
						case FormulaTypeEnum.DotsScaled:
						case FormulaTypeEnum.LineDotsScaled:
						case FormulaTypeEnum.BarOutlineScaled:
						case FormulaTypeEnum.BarNarrowScaled:
						case FormulaTypeEnum.BarNarrowOutlineScaled:

							mctlAddress.Source.Values = mobjFormula.GetSource();

							mctlBarsLines.Scaling.SelectedIndex = 2;

							mctlBarsLines.Scaling.RangeMin.Values = (string)mobjFormula.Args[1];
							mctlBarsLines.Scaling.RangeMax.Values = (string)mobjFormula.Args[2];

							break;

						case FormulaTypeEnum.Pie:

							mctlAddress.Source.Values = mobjFormula.GetSource();

							break;

						case FormulaTypeEnum.Whisker:

							mctlAddress.Source.Values = mobjFormula.GetSource();
                
							break;

						// Horizontal bars always use scaling index 2. The minimum is at 1, the
						// maximum at 2, and the width at 4 as text that int.Parse must accept.
						case FormulaTypeEnum.HorBar:
						case FormulaTypeEnum.HorBarOutline:

							mctlAddress.Source.Values = mobjFormula.GetSource();

							mctlHorBars.Scaling.SelectedIndex = 2;
							mctlHorBars.Scaling.RangeMin.Values = (string)mobjFormula.Args[1];
							mctlHorBars.Scaling.RangeMax.Values = (string)mobjFormula.Args[2];
							mctlAddress.Width.Value = int.Parse((string)mobjFormula.Args[4]);

							break;

						// Colour horizontal bars: minimum 3, maximum 4, width 5, positive and
						// negative colours 6 and 7, and the show-value flag at 8.
						case FormulaTypeEnum.ColHorBar:
						case FormulaTypeEnum.ColHorBarOutline:

							mctlAddress.Source.Values = mobjFormula.GetSource();
							mctlAddress.Target.Values = mobjFormula.GetTarget();

							mctlHorBars.Scaling.RangeMin.Values = (string)mobjFormula.Args[3];
							mctlHorBars.Scaling.RangeMax.Values = (string)mobjFormula.Args[4];
							mctlAddress.Width.Value = int.Parse((string)mobjFormula.Args[5]);

							SetColor(mctlHorBars.ColPosNeg.ButtonPos, (string)mobjFormula.Args[6]);
							SetColor(mctlHorBars.ColPosNeg.ButtonNeg, (string)mobjFormula.Args[7]);

							SetCheckBox(mctlHorBars.CheckShowVal, mobjFormula.Args[8]);

							break;
					}
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Changes the formula in the cell.
        /// </summary>
        private void ChangeFormula()
		{
			// Order matters: ChangeFormulaRange first chooses the cell, ChangeFormulaArgs then
			// refills the arguments, and only then is the rebuilt text written. mobjFormula exists
			// only after GetFormula, that is, after the Excel constructor or SetRange.
			try
			{
				SparkOffice.ExcelSetThreadCulture(mobjAppXL);
				ChangeFormulaRange();
				ChangeFormulaArgs();

				mobjFormulaRange.FormulaLocal = mobjFormula.Build();

				SparkOffice.ExcelResetThreadCulture();

			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// If if target range has changed sets a new range.
        /// </summary>
        private void ChangeFormulaRange()
		{
			try
			{
				// Compares the Formula field with the current cell's address, both without dollar
				// signs. For example, "C4" against "B3" makes get_Range("C4") the new target cell.
				if (mobjFormulaRange != null)
				{
					object obj = false;

					string strOldAddress = mobjFormulaRange.get_Address(obj, obj,
						Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);

					string strCellAddress = mctlAddress.Formula.Values;
					if (strCellAddress != strOldAddress)
					{
						mobjFormulaRange = mobjAppXL.get_Range(strCellAddress, Type.Missing);
					}
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Changes the arguments (source, params...) for the selected formula.
        /// </summary>
        private void ChangeFormulaArgs()
		{
			try
			{
				// The Args are cleared and filled again from scratch, so values from the old
				// formula type never carry over into the new one.
				mobjFormula.Args.Clear();

				// FormulaType combines the spark type, the insert type and the scaling index.
				mobjFormula.Type = FormulaType;

				// Scaled and horizontal bar formulas put the source at position 3, because
				// positions 1 and 2 hold the minimum and maximum.
				switch (FormulaType)
				{
					case FormulaTypeEnum.LineScaled:
					case FormulaTypeEnum.BarScaled:
					case FormulaTypeEnum.DotsScaled:
					case FormulaTypeEnum.LineDotsScaled:
					case FormulaTypeEnum.BarOutlineScaled:
					case FormulaTypeEnum.BarNarrowScaled:
					case FormulaTypeEnum.BarNarrowOutlineScaled:
					case FormulaTypeEnum.HorBar:
					case FormulaTypeEnum.HorBarOutline:

						mobjFormula.Args[3] = mctlAddress.Source.Values;
						break;

					default:
						mobjFormula.Args[1] = mctlAddress.Source.Values;
						break;
				}

				// Only the colour formula gets a target; the mono formula has no target argument.
				if (InsertType == InsertTypeEnum.Formula)
					mobjFormula.Args[2] = mctlAddress.Target.Values;

				switch (FormulaType)
				{
					case FormulaTypeEnum.ColLine:
					case FormulaTypeEnum.ColBar:
					case FormulaTypeEnum.ColLinePoint:
					case FormulaTypeEnum.ColPoint:
					case FormulaTypeEnum.ColBarOutline:
					case FormulaTypeEnum.ColBarNarrow:
					case FormulaTypeEnum.ColBarNarrowOutline:

						// ColIndex is the palette index each colour button holds, as set by
						// SetColor or the colour picker.
						mobjFormula.Args[3] = mctlBarsLines.ColPosNeg.ButtonPos.ColIndex;
						mobjFormula.Args[4] = mctlBarsLines.ColPosNeg.ButtonNeg.ColIndex;

						mobjFormula.Args[5] = mctlBarsLines.Values.ButtonColFirst.ColIndex;
						mobjFormula.Args[6] = mctlBarsLines.Values.ButtonColLast.ColIndex;
						mobjFormula.Args[7] = mctlBarsLines.Values.ButtonColTrend.ColIndex;
						mobjFormula.Args[8] = mctlBarsLines.Values.ButtonColMin.ColIndex;
						mobjFormula.Args[9] = mctlBarsLines.Values.ButtonColMax.ColIndex;

						// Check boxes become 1 or 0, which SetCheckBox reads back as checked or
						// unchecked.
						mobjFormula.Args[10] = mctlBarsLines.Values.CheckFirst.Checked ? 1 : 0;
						mobjFormula.Args[11] = mctlBarsLines.Values.CheckTrend.Checked ? 1 : 0;
						mobjFormula.Args[12] = mctlBarsLines.Values.CheckLast.Checked ? 1 : 0;
						mobjFormula.Args[13] = mctlBarsLines.Values.CheckMin.Checked ? 1 : 0;

						mobjFormula.Args[14] = mctlBarsLines.Scaling.SelectedIndex;
						mobjFormula.Args[15] = mctlBarsLines.Scaling.RangeMin.Values;
						mobjFormula.Args[16] = mctlBarsLines.Scaling.RangeMax.Values;

						break;

					case FormulaTypeEnum.ColWinLose:

						mobjFormula.Args[3] = mctlWinLose.ButtonWin.ColIndex;
						mobjFormula.Args[4] = mctlWinLose.ButtonLose.ColIndex;
						mobjFormula.Args[5] = mctlWinLose.ButtonTie.ColIndex;

						break;

					case FormulaTypeEnum.ColPie:
						mobjFormula.Args[3] = mctlPie.ButtonColPie.ColIndex;

						break;

					case FormulaTypeEnum.LineScaled:
					case FormulaTypeEnum.BarScaled:
					case FormulaTypeEnum.DotsScaled:
					case FormulaTypeEnum.LineDotsScaled:
					case FormulaTypeEnum.BarOutlineScaled:
					case FormulaTypeEnum.BarNarrowScaled:
					case FormulaTypeEnum.BarNarrowOutlineScaled:

						mobjFormula.Args[1] = mctlBarsLines.Scaling.RangeMin.Values;
						mobjFormula.Args[2] = mctlBarsLines.Scaling.RangeMax.Values;

						break;

					case FormulaTypeEnum.HorBar:
					case FormulaTypeEnum.HorBarOutline:

						mobjFormula.Args[1] = mctlHorBars.Scaling.RangeMin.Values;
						mobjFormula.Args[2] = mctlHorBars.Scaling.RangeMax.Values;
						// The width is stored as text, as DisplayArgs expects when it parses it
						// back.
						mobjFormula.Args[4] = mctlAddress.Width.Value.ToString();

						// A 1 at position 5 is written only for the outline variant of horizontal
						// bars.
						if (FormulaType == FormulaTypeEnum.HorBarOutline)
							mobjFormula.Args[5] = 1;

						break;

					case FormulaTypeEnum.ColHorBar:
					case FormulaTypeEnum.ColHorBarOutline:

						mobjFormula.Args[3] = mctlHorBars.Scaling.RangeMin.Values;
						mobjFormula.Args[4] = mctlHorBars.Scaling.RangeMax.Values;
						mobjFormula.Args[5] = mctlAddress.Width.Value.ToString();
						mobjFormula.Args[6] = mctlHorBars.ColPosNeg.ButtonPos.ColIndex;
						mobjFormula.Args[7] = mctlHorBars.ColPosNeg.ButtonNeg.ColIndex;
						// The show-value option becomes 1 or 0 at position 8, where DisplayArgs
						// reads it back.
						mobjFormula.Args[8] = mctlHorBars.ShowVal ? 1 : 0;

						// A 1 at position 9 is written only for the outline variant of colour
						// horizontal bars.
						if (FormulaType == FormulaTypeEnum.ColHorBarOutline)
							mobjFormula.Args[9] = 1;

						break;

				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Sets a color for a rectangle.
        /// </summary>
		private void SetColor(ctlButton objButton, string strText)
		{
			// The colour starts as black. A single-cell address uses that cell's value as an ARGB
			// integer. A number from 1 to 56 is taken as a workbook palette index, so "3" sets
			// ColIndex 3 and the colour from get_Colors(3). Zero means automatic. Any other number
			// is a raw ARGB value, so "255" becomes Color.FromArgb(255): blue 255 with alpha 0.
			Color objColor = Color.Black;
			try
			{
				if (strText != null && strText.Length > 0)
				{
					if (Formula.IsSingleCellAddress(strText))
					{
						Excel.Range objRange = mobjAppXL.get_Range(strText, Type.Missing);
                        if (objRange.Value2 != null)
                        {
                            objColor = Color.FromArgb(int.Parse(objRange.Value2.ToString()));
                        }
					}
					else if (Formula.IsNumber(strText))
					{
						int intNumber = int.Parse(strText);

						if (intNumber >= 0 && intNumber <= 56)
						{
							if (intNumber == 0)
							{
								// Zero leaves the colour black and sets ColIndex to 0 when the
								// button offers an automatic colour, and to -1 when it does not.
								objButton.ColIndex = objButton.WithAutoColor ? 0 : -1;
							}
							else
							{
								objButton.ColIndex = intNumber;

								object objLong = mobjAppXL.ActiveWorkbook.get_Colors(intNumber);
								objColor = SparkOffice.Int2Color(Convert.ToInt32(objLong));
							}
						}
						else
						{
							objColor = Color.FromArgb(int.Parse(strText));
						}
					}
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
			finally
			{
				// Runs even after an exception, so a value that fails to parse leaves the button
				// black. ColIndex changes only in the palette cases.
				objButton.Color = objColor;
			}
		}

        /// <summary>
        /// Sets the states of the checkboxes.
        /// </summary>
		private void SetCheckBox(CheckBox objChk, object objFlag)
		{
			// Only a numeric string greater than zero checks the box. Null, empty, non-numeric, 0
			// or -1 all leave it unchecked.
			bool bChecked = false;

			try
			{
				string strValue = null;

				if (objFlag != null)
					strValue = objFlag.ToString();

				if (strValue != null && strValue.Length > 0)
				{
					if (Formula.IsNumber(strValue))
					{
						int iChecked = int.Parse(strValue);

						if (iChecked > 0)
							bChecked = true;
					}
				}

				objChk.Checked = bChecked;
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Sets the dialog position.
        /// </summary>
		private void SetPosition()
		{
			try
			{
				// Works because the designer sets StartPosition to Manual. ReadSettings may change
				// both the location and StartPosition afterwards.
				this.Location = Cursor.Position;
				System.Diagnostics.Debug.WriteLine(Cursor.Position.ToString());
			}

			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Initializes the dialog's events that the designer does not attach.
        /// </summary>
		private void InitEventHandlers()
		{
			try
			{
				// FormClosing saves the settings. This is one of the events the designer does not
				// attach.
				FormClosing += new FormClosingEventHandler(this.SparkEdit_FormClosing);

				// All spark type menu items share one handler, which switches on the item's Name.
				// A designer item renamed without changing its case label would no longer change
				// the type.
				mnuBars.Click += new EventHandler(this.mnuSparkType_Click);
				mnuBarsNormal.Click += new EventHandler(this.mnuSparkType_Click);
				mnuBarsOutline.Click += new EventHandler(this.mnuSparkType_Click);
				mnuBarsNarrow.Click += new EventHandler(this.mnuSparkType_Click);
				mnuBarsNarrowOutline.Click += new EventHandler(this.mnuSparkType_Click);
				mnuLines.Click += new EventHandler(this.mnuSparkType_Click);
				mnuLinesMarkers.Click += new EventHandler(this.mnuSparkType_Click);
				mnuDots.Click += new EventHandler(this.mnuSparkType_Click);
				mnuWinLose.Click += new EventHandler(this.mnuSparkType_Click);
				mnuPie.Click += new EventHandler(this.mnuSparkType_Click);
				mnuHorBar.Click += new EventHandler(this.mnuSparkType_Click);
				mnuHorBarFilled.Click += new EventHandler(this.mnuSparkType_Click);
				mnuHorBarOutline.Click += new EventHandler(this.mnuSparkType_Click);

				// Toggling Preview shows or hides the preview and resizes the dialog through
				// ShowPreview.
				previewStripMenuItem.CheckedChanged += new EventHandler(this.previewStripMenuItem_CheckedChanged);

				// These two keep the combo text unselected and turn letters into shortcuts instead
				// of edits.
				cboGenerateAs.GotFocus += new EventHandler(this.cboGenerateAs_GotFocus);
				cboGenerateAs.KeyDown += new KeyEventHandler(this.cboGenerateAs_KeyDown);

				// The text box is created in code, so its keys are wired here.
				mtxtValues.KeyDown += new KeyEventHandler(this.mtxtValues_KeyDown);

				// The panels report their changes, so the preview follows every edit.
				mctlBarsLines.Scaling.StateChanged += new BaseCtl.StateChangedHandler(this.mctl_StateChanged);
				mctlBarsLines.Values.StateChanged += new BaseCtl.StateChangedHandler(this.mctl_StateChanged);
				mctlBarsLines.ColPosNeg.StateChanged += new BaseCtl.StateChangedHandler(this.mctl_StateChanged);
				mctlBarsLines.CtlStdDev.StateChanged += new BaseCtl.StateChangedHandler(this.mctl_StateChanged);
				mctlWinLose.StateChanged += new BaseCtl.StateChangedHandler(this.mctl_StateChanged);
				mctlPie.StateChanged += new BaseCtl.StateChangedHandler(this.mctl_StateChanged);
				mctlHorBars.StateChanged += new BaseCtl.StateChangedHandler(this.mctl_StateChanged);
				mctlHorBars.Scaling.StateChanged += new BaseCtl.StateChangedHandler(this.mctl_StateChanged);
				mctlHorBars.ColPosNeg.StateChanged += new BaseCtl.StateChangedHandler(this.mctl_StateChanged);
				mctlAddress.Width.StateChanged += new BaseCtl.StateChangedHandler(this.mctl_StateChanged);

				// When the scaling choice changes, mctl_ScalingChanged fills blank minimum and
				// maximum fields.
				mctlBarsLines.Scaling.ScalingChanged += new ctlScaling.ScalingChangedHandler(this.mctl_ScalingChanged);

				// F1 and F11 in any field open the help or switch the language.
				mctlAddress.Source.ControlKeyPressed += new ctlRange.ControlKeyHandler(this.FocusableControl_KeyPressed);
				mctlAddress.Target.ControlKeyPressed += new ctlRange.ControlKeyHandler(this.FocusableControl_KeyPressed);
				mctlAddress.Formula.ControlKeyPressed += new ctlRange.ControlKeyHandler(this.FocusableControl_KeyPressed);
				mctlRangeSelect.ControlKeyPressed += new ctlRange.ControlKeyHandler(this.FocusableControl_KeyPressed);
				mctlBarsLines.Values.ControlKeyPressed += new ctlValues.ControlKeyHandler(this.FocusableControl_KeyPressed);
				mctlBarsLines.Scaling.ControlKeyPressed += new ctlScaling.ControlKeyHandler(this.FocusableControl_KeyPressed);
				mctlBarsLines.Scaling.RangeMax.ControlKeyPressed += new ctlRange.ControlKeyHandler(this.FocusableControl_KeyPressed);
				mctlBarsLines.Scaling.RangeMin.ControlKeyPressed += new ctlRange.ControlKeyHandler(this.FocusableControl_KeyPressed);
				mctlHorBars.Scaling.ControlKeyPressed += new ctlScaling.ControlKeyHandler(this.FocusableControl_KeyPressed);
				mctlHorBars.Scaling.RangeMax.ControlKeyPressed += new ctlRange.ControlKeyHandler(this.FocusableControl_KeyPressed);
				mctlHorBars.Scaling.RangeMin.ControlKeyPressed += new ctlRange.ControlKeyHandler(this.FocusableControl_KeyPressed);

				// Selections in Excel fill the field being picked or edited.
				if (mobjAppXL != null)
					mobjAppXL.SheetSelectionChange += new Excel.AppEvents_SheetSelectionChangeEventHandler(this.mobjAppXL_SheetSelectionChange);

				// Wires the range fields' own buttons, text changes and focus events.
				InitRangeEventHandlers();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Initializes the ckontrol's events.
        /// </summary>
		private void InitRangeEventHandlers()
		{
			try
			{
				// The Excel button of each field switches to Range mode with that field as
				// current.
				mctlAddress.Source.ButtonXL.Click += new EventHandler(this.ButtonXL_Click);
				mctlAddress.Target.ButtonXL.Click += new EventHandler(this.ButtonXL_Click);
				mctlAddress.Formula.ButtonXL.Click += new EventHandler(this.ButtonXL_Click);

				// The edit button of each field switches to Text mode, where the field's values
				// can be typed one per line.
				mctlAddress.Source.ButtonEdit.Click += new EventHandler(this.ButtonEdit_Click);
				mctlAddress.Target.ButtonEdit.Click += new EventHandler(this.ButtonEdit_Click);
				mctlAddress.Formula.ButtonEdit.Click += new EventHandler(this.ButtonEdit_Click);

				// Text changes update the OK and Apply states, and a change to the source also
				// redraws the preview.
				mctlAddress.Source.TxtBox.TextChanged += new EventHandler(this.TxtBox_TextChanged);
				mctlAddress.Target.TxtBox.TextChanged += new EventHandler(this.TxtBox_TextChanged);
				mctlAddress.Formula.TxtBox.TextChanged += new EventHandler(this.TxtBox_TextChanged);

				// Only the horizontal bar minimum and maximum update the buttons, because
				// SetButtonPanelStateXL requires both only for horizontal bars.
				mctlHorBars.Scaling.RangeMax.TxtBox.TextChanged += new EventHandler(this.TxtBox_TextChanged);
				mctlHorBars.Scaling.RangeMin.TxtBox.TextChanged += new EventHandler(this.TxtBox_TextChanged);

				// Focus makes a field current, so a later Excel selection fills the field the user
				// is in.
				mctlAddress.Source.Enter += new EventHandler(this.Range_Enter);
				mctlAddress.Formula.Enter += new EventHandler(this.Range_Enter);
				mctlAddress.Target.Enter += new EventHandler(this.Range_Enter);
				mctlAddress.Width.Enter += new EventHandler(this.Range_Enter);

				mctlAddress.Source.Leave += new EventHandler(this.Range_Leave);
				mctlAddress.Formula.Leave += new EventHandler(this.Range_Leave);
				mctlAddress.Target.Leave += new EventHandler(this.Range_Leave);
				mctlAddress.Width.Leave += new EventHandler(this.Range_Leave);

				mctlBarsLines.Scaling.RangeMax.Enter += new EventHandler(this.Range_Enter);
				mctlBarsLines.Scaling.RangeMin.Enter += new EventHandler(this.Range_Enter);

				mctlHorBars.Scaling.RangeMax.Enter += new EventHandler(this.Range_Enter);
				mctlHorBars.Scaling.RangeMin.Enter += new EventHandler(this.Range_Enter);

				mctlBarsLines.Scaling.RangeMax.Leave += new EventHandler(this.Range_Leave);
				mctlBarsLines.Scaling.RangeMin.Leave += new EventHandler(this.Range_Leave);

				mctlHorBars.Scaling.RangeMax.Leave += new EventHandler(this.Range_Leave);
				mctlHorBars.Scaling.RangeMin.Leave += new EventHandler(this.Range_Leave);

				mctlBarsLines.Scaling.RangeMax.ButtonXL.Click += new EventHandler(ButtonXL_Click);
				mctlBarsLines.Scaling.RangeMin.ButtonXL.Click += new EventHandler(ButtonXL_Click);

				// The picker's own Excel button ends Range mode and copies the picked address
				// back.
				mctlRangeSelect.ButtonXL.Click += new EventHandler(RangeSelectButtonXL_Click);

				mctlHorBars.Scaling.RangeMax.ButtonXL.Click += new EventHandler(ButtonXL_Click);
				mctlHorBars.Scaling.RangeMin.ButtonXL.Click += new EventHandler(ButtonXL_Click);
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Sets the current ctlRange-user-control.
        /// </summary>
		private void Range_Enter(object sender, EventArgs e)
		{
			try
			{
				// A sender that is not a ctlRange makes mctlRangeCurrent null. Selections are then
				// written nowhere until a range field gets focus.
				mctlRangeCurrent = sender as ctlRange;
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Called when a ctlRange-user-control is left.
        /// </summary>
		private void Range_Leave(object sender, EventArgs e)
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
        /// Called if a text box of ctlRange-user-control has changed.
        /// </summary>
		private void TxtBox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// Only source changes redraw the preview, because the preview is built from the
				// source values.
				if (sender == mctlAddress.Source.TxtBox)
				{
					PreviewSpark();
				}

				SetButtonPanelState();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Sets the states of the buttons and depends on the host application.
        /// </summary>
		private void SetButtonPanelState()
		{
			try
			{
				// With host None, neither branch runs, so OK and Apply keep their current state.
				switch (WhichHost)
				{
					case WhichHostEnum.Excel:
						SetButtonPanelStateXL();
						break;

					case WhichHostEnum.Word:
					case WhichHostEnum.PowerPoint:
						SetButtonPanelStateWordPPT();
						break;
				}
			}
			catch (Exception ex)
			{
                Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Sets the states of the buttons when host is Excel.
        /// </summary>
		private void SetButtonPanelStateXL()
		{
			try
			{
				// Range and Text modes leave OK and Apply as they are. SetEditMode and
				// mtxtValues_TextChanged handle OK in those modes.
				if (EditMode == EditModeEnum.Regular) //Regulärer Modus
				{
					string strSource = mctlAddress.Source.Values;
					string strTarget = mctlAddress.Target.Values;
					string strFormula = mctlAddress.Formula.Values;

					// Required fields depend on the insert type. Formula needs a source, a target
					// and a formula cell; FormulaMono needs a source and a formula cell; Font and
					// Image need a source and a target. For example, Font with source "A1:A5" and
					// an empty target disables both buttons.
					switch (InsertType)
					{
						case InsertTypeEnum.Formula:

							if (strSource != null && strSource.Length > 0 && strTarget != null && strTarget.Length > 0
								&& strFormula != null && strFormula.Length > 0)

								btnOK.Enabled = btnApply.Enabled = true;
							else
								btnOK.Enabled = btnApply.Enabled = false;

							break;

						case InsertTypeEnum.FormulaMono:

							if (strSource != null && strSource.Length > 0
								&& strFormula != null && strFormula.Length > 0)

								btnOK.Enabled = btnApply.Enabled = true;
							else
								btnOK.Enabled = btnApply.Enabled = false;

							break;

						case InsertTypeEnum.Font:
						case InsertTypeEnum.Image:

							if (strSource != null && strSource.Length > 0 && strTarget != null && strTarget.Length > 0)

								btnOK.Enabled = btnApply.Enabled = true;
							else
								btnOK.Enabled = btnApply.Enabled = false;

							break;
					}

					// Horizontal bars also need both a minimum and a maximum, so a blank limit
					// disables the buttons again.
					if (btnApply.Enabled == true && (SparkType == SparkTypeEnum.HorBar || SparkType == SparkTypeEnum.HorBarOutline))
					{
						string strMin = mctlHorBars.Scaling.RangeMin.Values;
						string strMax = mctlHorBars.Scaling.RangeMax.Values;

						if ((strMax == null || strMax.Length == 0) || ((strMin == null) || (strMin.Length == 0)))
							btnOK.Enabled = btnApply.Enabled = false;
					}

				}
				else if (EditMode == EditModeEnum.Text)//Texteditiermodus
				{
				
				}
			}
			catch (Exception ex)
			{
                Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Sets the states of the buttons when host is Word or PowerPoint.
        /// </summary>
		private void SetButtonPanelStateWordPPT()
		{
			try
			{
				if (EditMode == EditModeEnum.Regular) //Regulärer Modus
				{
					// Word and PowerPoint need only a source, because the spark goes into the
					// current selection.
					string strSource = mctlAddress.Source.Values;

					if (strSource != null && strSource.Length > 0)

						btnOK.Enabled = btnApply.Enabled = true;
					else
						btnOK.Enabled = btnApply.Enabled = false;
				}
				else if (EditMode == EditModeEnum.Text)//Texteditiermodus
				{

				}
			}
			catch (Exception ex)
			{
                Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Sets specific GUI states and functions depends on host such as Excel, Word or PowerPoint.
        /// </summary>
		private void SetForHost()
		{
			try
			{
				switch (WhichHost)
				{
					case WhichHostEnum.Excel:
						break;
					case WhichHostEnum.Word:
						break;
					case WhichHostEnum.PowerPoint:
						break;
					case WhichHostEnum.None:
						break;
				}
			}
			catch (Exception ex)
			{
                Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Generates a preview of the currently selected spark.
        /// </summary>
		private void PreviewSpark()
		{
			try
			{
				// Rebuilds the spark settings from the panels, draws into the preview box, then
				// lets the preview and the dialog adjust their heights to the new image.
				SetSparkParameters();

				//create image

				GenerateSpark(mctlPreview.PicBox, SparkType);

				//display image

				mctlPreview.SetHeight();
				SetDialogHeight();
			}
			catch (Exception ex)
			{
                Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Sets all spark properties for currently selected spark.
        /// </summary>
		private void SetSparkParameters()
		{
			try
			{
				// Reuses one Spark object. Reset clears it before the properties below are
				// applied.
				if (mobjSpark == null)
					mobjSpark = new Spark();
				else
					mobjSpark.Reset();

                // The standard deviation band is used only for line, point and line-point sparks
                // inserted as images; every other case gets 0.
                mobjSpark.StdDev = 0;

                switch (SparkType)
                {
                    case SparkTypeEnum.Line:

                    case SparkTypeEnum.Points:

                    case SparkTypeEnum.LinePoints:

                        if (InsertType == InsertTypeEnum.Image)
                            mobjSpark.StdDev = mctlBarsLines.StdDev;

                        break;
                }

				// Mono formulas take no colours or markers, so this whole block is skipped for
				// them.
				if (InsertType != InsertTypeEnum.FormulaMono)
				{
					switch (SparkType)
					{
						case SparkTypeEnum.Line:
            
						case SparkTypeEnum.Points:
            
						case SparkTypeEnum.LinePoints:
            
						case SparkTypeEnum.Bar:
                    
						case SparkTypeEnum.BarOutline:
                    
						case SparkTypeEnum.BarNarrow:
                    
						case SparkTypeEnum.BarNarrowOutline:

							mobjSpark.ColorPos = mctlBarsLines.ColPosNeg.ColorPos;
							mobjSpark.ColorNeg = mctlBarsLines.ColPosNeg.ColorNeg;

							mobjSpark.ColorFirst = mctlBarsLines.ColorFirst;
							mobjSpark.ColorLast = mctlBarsLines.ColorLast;
							mobjSpark.ColorMax = mctlBarsLines.ColorMax;
							mobjSpark.ColorMin = mctlBarsLines.ColorMin;
							mobjSpark.ColorTrend = mctlBarsLines.ColorTrend;
							mobjSpark.ColorStdDev = mctlBarsLines.ColorStdDev;

							mobjSpark.SuppressFirstColor = mctlBarsLines.SuppressColorFirst;
							mobjSpark.SuppressLastColor = mctlBarsLines.SuppressColorLast;
							mobjSpark.SuppressMinColor = mctlBarsLines.SuppressColorMin;
							mobjSpark.SuppressMaxColor = mctlBarsLines.SuppressColorMax;

							mobjSpark.ShowFirst = mctlBarsLines.ShowFirst;
							mobjSpark.ShowLast = mctlBarsLines.ShowLast;
							mobjSpark.ShowMaxMin = mctlBarsLines.ShowMin;
							mobjSpark.ShowTrend = mctlBarsLines.ShowTrend;

							break;

						case SparkTypeEnum.WinLoose:
							// Win/lose sparks reuse the positive, negative and maximum colour
							// slots for win, lose and tie.
							mobjSpark.ColorPos = mctlWinLose.ColorWin;
							mobjSpark.ColorNeg = mctlWinLose.ColorLoose;
							mobjSpark.ColorMax = mctlWinLose.ColorTie;

							mobjSpark.ShowFirst = false;
							mobjSpark.ShowLast = false;
							mobjSpark.ShowMaxMin = false;
							mobjSpark.ShowTrend = false;

							break;

						case SparkTypeEnum.Pie:
							mobjSpark.ShowFirst = false;
							mobjSpark.ShowLast = false;
							mobjSpark.ShowMaxMin = false;
							mobjSpark.ShowTrend = false;
							mobjSpark.ColorPos = mctlPie.ColorPie;

							break;


						case SparkTypeEnum.HorBar:
						case SparkTypeEnum.HorBarOutline:

							// For horizontal bars, the show-value option is passed through
							// ShowFirst.
							mobjSpark.ShowFirst = mctlHorBars.ShowVal;
							mobjSpark.ColorPos = mctlHorBars.ColPos;
							mobjSpark.ColorNeg = mctlHorBars.ColNeg;

							break;
					}
				}

				// Sets the number format before the scaling limits are read.
				GetNumFormat();

                string strMax = null;
                string strMin = null;

				switch (SparkType)
				{
					case SparkTypeEnum.Line:
            
					case SparkTypeEnum.Points:
            
					case SparkTypeEnum.LinePoints:
            
					case SparkTypeEnum.Bar:
                    
					case SparkTypeEnum.BarOutline:
                    
					case SparkTypeEnum.BarNarrow:
                    
					case SparkTypeEnum.BarNarrowOutline:

						mobjSpark.Scaling = mctlBarsLines.Scaling.Scaling;

						// User-defined scaling reads the limits from the fields, or from the cells
						// they name, and parses them with the current culture. Text that does not
						// parse throws. The exception is traced, and SetFont below is then
						// skipped.
						if (mobjSpark.Scaling == ScalingEnum.UserDef)
						{
							mobjSpark.MultiSpark = true;

							strMax = GetValues(mctlBarsLines.Scaling.RangeMax.Values);

							if (strMax != null && strMax.Length > 0)
								mobjSpark.MultiSparkMax = double.Parse(strMax);

							strMin = GetValues(mctlBarsLines.Scaling.RangeMin.Values);

							if (strMin != null && strMin.Length > 0)
								mobjSpark.MultiSparkMin = double.Parse(strMin);
						}
						else
							mobjSpark.MultiSpark = false;

						break;

					case SparkTypeEnum.HorBar:
					case SparkTypeEnum.HorBarOutline:

						// Horizontal bars always use the user-defined minimum and maximum,
						// together with the width from the address panel.
						mobjSpark.Scaling = ScalingEnum.UserDef;

						strMax = GetValues(mctlHorBars.Scaling.RangeMax.Values);

						if (strMax != null && strMax.Length > 0)
							mobjSpark.MultiSparkMax = double.Parse(strMax);

						strMin = GetValues(mctlHorBars.Scaling.RangeMin.Values);

						if (strMin != null && strMin.Length > 0)
							mobjSpark.MultiSparkMin = double.Parse(strMin);

						mobjSpark.HBWidth = mctlAddress.Width.Value;

						break;
				}

				SetFont(mobjSpark);
			}

			catch (Exception ex)
			{
                Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Gets a number format.
        /// </summary>
        /// <remarks>
        /// NumberFormats equal for all sparks by default.
        /// </remarks>
		private void GetNumFormat()
		{
			try
			{
				// Cleared first, so win/lose and pie sparks get no number format.
				mobjSpark.NumberFormat = null;

				switch (SparkType)
				{
					case SparkTypeEnum.Line:
                
					case SparkTypeEnum.Points:
                
					case SparkTypeEnum.LinePoints:

                    case SparkTypeEnum.Bar:
                    
					case SparkTypeEnum.BarOutline:
                    
					case SparkTypeEnum.BarNarrow:
                    
					case SparkTypeEnum.BarNarrowOutline:

					case SparkTypeEnum.HorBar:
                
					case SparkTypeEnum.HorBarOutline:

						// Formula inserts always follow the source cells' format. Font and image
						// inserts follow the source format only when FormatInfo says so, and
						// otherwise use FormatInfo's own format.
						if (InsertType == InsertTypeEnum.Formula || InsertType == InsertTypeEnum.FormulaMono)
							mobjSpark.NumberFormat = GetSourceRangeFormat();
						else
						{
							if (FormatInfo.UseSourceCellFormat)
								mobjSpark.NumberFormat = GetSourceRangeFormat();
							else
								mobjSpark.NumFormat = FormatInfo.NumberFormat;
						}

						break;
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Gets the format of the Excel range object taht is defined by the source.
        /// </summary>
		private string GetSourceRangeFormat()
		{
			try
			{
				if (mobjAppXL != null)
				{
					string strAddress = mctlAddress.Source.Values;
					strAddress = strAddress.Trim();

					if (strAddress != null && strAddress.Length > 0)
					{
						// A source whose first character is a digit is a typed value list such as
						// "3 5 7", so no range lookup is done. An address like "A1:A5" is looked
						// up. Either way the last stored format is returned.
						if (!Char.IsNumber(strAddress, 0))
						{
							Excel.Range objRange = GetRange(strAddress);

							if (objRange != null)
							{
								// The setter translates the format and keeps the previous one when
								// the range gives a null format, which Excel does for a mixed
								// range.
								XLSourceRangeNumFormat = objRange.NumberFormat as string;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}

			return mstrXLSourceRangeNumFormat;
		}

        /// <summary>
        /// Sets the font for the spark, host fonts are possible. 
        /// </summary>
		private void SetFont(Spark objSpark)
		{
			try
			{
				if (objSpark != null)
				{
					// The legend scale factor is always copied from FormatInfo. The legend font
					// comes from the host unless host fonts are off, in which case Tahoma is used.
					objSpark.ScaleDownFactorLegend = FormatInfo.ScaleDownFactor;

					if (mbUseHostFont == true)
					{
						string strFont;

						switch (WhichHost)
						{
							case WhichHostEnum.Excel:
								{
									// Uses the font of the last Excel selection. This is null
									// until the user has selected cells while the dialog was
									// visible.
									objSpark.LegendFontName = mstrXLSourceRangeFont;
									break;
								}
							
							case WhichHostEnum.Word:
								{
									if (mobjWDSel != null)
									{
										strFont = mobjWDSel.Font.Name;

										// A selection that already uses a spark font is not used
										// for the legend, so LegendFontName keeps its value in
										// that case.
										if (Spark.IsSparkFont(strFont) == false)
											objSpark.LegendFontName = strFont;
									}

									break;
								}

							case WhichHostEnum.PowerPoint:
								{
									if (mobjPPTSel != null)
									{
										// Only a text selection has a font to read. Other
										// PowerPoint selection types leave the legend font
										// unchanged.
										if (mobjPPTSel.Type == PowerPoint.PpSelectionType.ppSelectionText)
										{
											if (mobjPPTSel.ShapeRange != null 
												&& mobjPPTSel.ShapeRange.TextFrame != null 
												&& mobjPPTSel.ShapeRange.TextFrame.TextRange != null
                                                && mobjPPTSel.ShapeRange.TextFrame.TextRange.Font != null)
											{
												strFont = mobjPPTSel.ShapeRange.TextFrame.TextRange.Font.Name;

												if (Spark.IsSparkFont(strFont) == false)
													objSpark.LegendFontName = strFont;
											}
										}
									}

									break;
								}
						}
					}
					else
					{
						objSpark.LegendFontName = "Tahoma";
					}
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Uses the selected range for the current range.
        /// </summary>
        private void RangeSelectButtonXL_Click(object sender, EventArgs e)
		{
			try
			{
				// Returns to Regular mode before copying, which hides the picker and restores the
				// panels.
				SetEditMode(EditModeEnum.Regular);

				mctlRangeCurrent.Values = mctlRangeSelect.Values;
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Changes the edit mode to range mode.
        /// </summary>
        private void ButtonXL_Click(object sender, EventArgs e)
		{
			try
			{
				// The clicked button's parent range field becomes current, and the picker starts
				// with that field's value.
				SetEditMode(EditModeEnum.Range);

				mctlRangeCurrent = ((Control)sender).Parent as ctlRange;

				if (mctlRangeCurrent != null)
					mctlRangeSelect.Values = mctlRangeCurrent.Values;
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Wird aufgerufen, wenn in Excel die Selection gewechselt wird.
        /// </summary>
		private void mobjAppXL_SheetSelectionChange(object Sh, Excel.Range Target)
		{
			try
			{
				// Selections made while the dialog is hidden are ignored.
				if(this.Visible==true)
				{
                    SparkOffice.ExcelSetThreadCulture(mobjAppXL);

                    Excel.Worksheet objAct = Sh as Excel.Worksheet;
					string strSheetName = "";
					if (objAct != null)
						strSheetName = objAct.Name;

					Excel.Range objSelection = (Excel.Range)mobjAppXL.Selection;

					object obj = false;

					// A boxed false gives an address without dollar signs, such as "B3".
					string strCell = objSelection.get_Address(obj, obj, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);

					//Zellenadresse mit relativen Zelladressen
					obj = true;

					// With true, the same selection gives an address with dollar signs, such as
					// "$B$3". Minimum and maximum fields receive this form.
					string strRefCell = objSelection.get_Address(obj, obj, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
					// Records the selection's number format and font for the next preview and for
					// SetFont.
					XLSourceRangeNumFormat = objSelection.NumberFormat as string;

					mstrXLSourceRangeFont = objSelection.Font.Name.ToString();

                    SparkOffice.ExcelResetThreadCulture();

					// A selection on a sheet other than the one active when the dialog opened gets
					// a "Sheet!" prefix, so the address still resolves from the original sheet. A
					// name with characters other than letters, digits and "_" is quoted, as Excel
					// writes it: 'My Sheet'!A1.
					if (strSheetName != mstrSheetName)
					{
						// A quote inside the name is doubled, so a sheet named It's gives
						// 'It''s'!B3, while Sheet2 gives Sheet2!B3.
						if (!Regex.IsMatch(strSheetName, @"^[A-Za-z0-9_]+$"))
							strSheetName = "'" + strSheetName.Replace("'", "''") + "'";
						strCell = string.Format("{0}!{1}", strSheetName, strCell);
						strRefCell = string.Format("{0}!{1}", strSheetName, strRefCell);
					}

					// In Range mode the picker receives the address. In Regular mode it goes
					// straight into the current field, but only while that field has focus.
					if (EditMode == EditModeEnum.Range) //Bereichsauswahlmodus
					{
						if (mctlRangeCurrent != null)
						{
							// The field names are compared as literal strings, so this depends on
							// the Name of the scaling limit fields.
							if (mctlRangeCurrent.Name == "mctlRangeMin" || mctlRangeCurrent.Name == "mctlRangeMax")
								mctlRangeSelect.Values = strRefCell;
							else
								mctlRangeSelect.Values = strCell;
						}
					}
					else if (EditMode == EditModeEnum.Regular) //Regulärer Editiermodus
					{
						if (mctlRangeCurrent != null && mctlRangeCurrent.HasFocus == true)
						{
							if (mctlRangeCurrent.Name == "mctlRangeMax" || mctlRangeCurrent.Name == "mctlRangeMin")
								mctlRangeCurrent.Values = strRefCell;
							else
								mctlRangeCurrent.Values = strCell;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Changes to the Edit mode and display a text area 
        /// where the user may input a list of numbers which are 
        /// used as source array. 
        /// </summary>
		private void ButtonEdit_Click(object sender, EventArgs e)
		{
			try
			{
                // Shows each space-separated value on its own line, so "1 2 3" becomes three
                // lines.
                mctlRangeCurrent = ((Control)sender).Parent as ctlRange;
				if (mctlRangeCurrent != null)
				{
					string strVal = mctlRangeCurrent.Values;

					strVal = strVal.Replace(" ", "\r\n");

					mtxtValues.Text = strVal;
				}

				// SetEditMode attaches the TextChanged handler only after the text has been
				// filled. Loading the old values therefore does not enable OK or redraw the
				// preview.
				SetEditMode(EditModeEnum.Text);
			}
			catch (Exception ex)
			{
                Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// GetResources
        /// </summary>
		private void GetResources()
		{
			try
			{
				// The window caption depends on the licensed product and is loaded first.
				GetResourcesCaption();
				
				//Panel Chart Types

				mnuBars.Text = Resources.GetString(100);
				mnuLines.Text = Resources.GetString(101);
                mnuLinesMarkers.Text = Resources.GetString(102);
				mnuDots.Text = Resources.GetString(103);
				mnuWinLose.Text = Resources.GetString(104);
				mnuPie.Text = Resources.GetString(105);
				mnuHorBar.Text = Resources.GetString(106);

				mnuHorBarFilled.Text = Resources.GetString(95);
				mnuHorBarOutline.Text = Resources.GetString(96);
				mnuBarsNormal.Text = Resources.GetString(90);
				mnuBarsOutline.Text = Resources.GetString(92);
				mnuBarsNarrow.Text = Resources.GetString(91);
				mnuBarsNarrowOutline.Text = Resources.GetString(93);

				//cboGenerateAs

				cboGenerateAs.Items.Clear();

				switch (WhichHost)
				{
					case WhichHostEnum.None:
					case WhichHostEnum.Excel:
						
                        cboGenerateAs.Items.Add(Resources.GetString(112));
						cboGenerateAs.Items.Add(Resources.GetString(111));

						// The Formula item exists only for the SPM product. This shifts the index
						// of the last item, so the InsertType getter and setter must follow the
						// same rule.
						if (License.Product == Product.SPM)
							cboGenerateAs.Items.Add(Resources.GetString(110));

                        cboGenerateAs.Items.Add(Resources.GetString(113));

						break;
                
					case WhichHostEnum.Word:
					case WhichHostEnum.PowerPoint:

                        cboGenerateAs.Items.Add(Resources.GetString(112));
                        cboGenerateAs.Items.Add(Resources.GetString(111));
                
						break;
				}

                // Because the list was just refilled, this always selects the first item (Font),
                // including after a language switch through ChangeCulture.
                cboGenerateAs.SelectedIndex = 0;


                btnOK.Text = Resources.GetString(120);
                btnCancel.Text = Resources.GetString(121);
                btnApply.Text = Resources.GetString(122);

				//Settings

				mnuItmSettings.Text = Resources.GetString(500);
				standardToolStripMenuItem.Text = Resources.GetString(501);
				languageToolStripMenuItem.Text = Resources.GetString(502);
				englishToolStripMenuItem.Text = Resources.GetString(503);
				germanToolStripMenuItem.Text = Resources.GetString(504);
				saveToolStripMenuItem.Text = Resources.GetString(507);
				licenseToolStripMenuItem.Text = Resources.GetString(508);
				exportToolStripMenuItem.Text = Resources.GetString(509);
				saveImageToolStripMenuItem.Text = Resources.GetString(513);
				previewStripMenuItem.Text = Resources.GetString(514);
				InputValidationtoolStripMenuItem.Text = Resources.GetString(515);

				helpToolStripMenuItem.Text = Resources.GetString(510);
				helpfileToolStripMenuItem.Text = Resources.GetString(511);
				aboutToolStripMenuItem.Text = Resources.GetString(512);

				// The tooltip is attached to the value text box.
				mobjTip.SetToolTip(mtxtValues, Resources.GetString(11));

				btnSparkType.ToolTipText = Resources.GetString(130);
				cboGenerateAs.ToolTipText = Resources.GetString(131);

				// Ticks the menu item that matches the culture now in use.
				SetLanguageCheck();
			}
			catch (Exception ex)
			{
                Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Any spark type menu item leads here. The handler maps the item to the colour formula
		/// type of its family, because SetDialogForFormula needs only the family, and then redraws
		/// the preview. The parent items "mnuBars" and "mnuHorBar" count as the normal and filled
		/// variants.
		/// </summary>
		private void mnuSparkType_Click(object sender, EventArgs e)
		{

			try
			{
				ToolStripMenuItem objItem = sender as ToolStripMenuItem;

				if (objItem != null)
				{
					switch(objItem.Name)
					{

						case "mnuBars":
						case "mnuBarsNormal":
							SetDialogForFormula(FormulaTypeEnum.ColBar);
							break;

						case "mnuBarsOutline":
							SetDialogForFormula(FormulaTypeEnum.ColBarOutline);
							break;

						case "mnuBarsNarrow":
							SetDialogForFormula(FormulaTypeEnum.ColBarNarrow);
							break;

						case "mnuBarsNarrowOutline":
							SetDialogForFormula(FormulaTypeEnum.ColBarNarrowOutline);
							break;

						case "mnuLines":
							SetDialogForFormula(FormulaTypeEnum.ColLine);
							break;

						case "mnuLinesMarkers":
							SetDialogForFormula(FormulaTypeEnum.ColLinePoint);
							break;

						case "mnuDots":
							SetDialogForFormula(FormulaTypeEnum.ColPoint);
							break;

						case "mnuWinLose":
							SetDialogForFormula(FormulaTypeEnum.ColWinLose);
							break;

						case "mnuPie":
							SetDialogForFormula(FormulaTypeEnum.ColPie);
							break;

						case "mnuHorBar":
						case "mnuHorBarFilled":
							SetDialogForFormula(FormulaTypeEnum.ColHorBar);
							break;

						case "mnuHorBarOutline":
							SetDialogForFormula(FormulaTypeEnum.ColHorBarOutline);
							break;
					}

					// Redraws the preview for the newly chosen type.
					StateChanged();
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}

		}

		/// <summary>
		/// Maps every formula type of a family (colour, plain, MM-scaled, user-scaled) to one
		/// SparkType and its button image, then shows only that family's panel. Whisker maps to
		/// win/lose. None and any unlisted type change neither the type nor the panels.
		/// </summary>
		private void SetDialogForFormula(FormulaTypeEnum objType)
		{
			try
			{
				switch (objType)
				{
					case FormulaTypeEnum.ColBar:
					case FormulaTypeEnum.Bar:
					case FormulaTypeEnum.BarScaledMM:
					case FormulaTypeEnum.BarScaled:

						this.btnSparkType.Image = Resources.GetImage("sampleb_t");
						this.SparkType = SparkTypeEnum.Bar;
				
						break;

					case FormulaTypeEnum.ColBarOutline:
					case FormulaTypeEnum.BarOutline:
					case FormulaTypeEnum.BarOutlineScaledMM:
					case FormulaTypeEnum.BarOutlineScaled:

						this.btnSparkType.Image = Resources.GetImage("samplebo_t");
						this.SparkType = SparkTypeEnum.BarOutline;

						break;

					case FormulaTypeEnum.ColBarNarrow:
					case FormulaTypeEnum.BarNarrow:
					case FormulaTypeEnum.BarNarrowScaledMM:
					case FormulaTypeEnum.BarNarrowScaled:

						this.btnSparkType.Image = Resources.GetImage("samplebn_t");
						this.SparkType = SparkTypeEnum.BarNarrow;

						break;
				
					case FormulaTypeEnum.ColBarNarrowOutline:
					case FormulaTypeEnum.BarNarrowOutline:
					case FormulaTypeEnum.BarNarrowOutlineScaledMM:
					case FormulaTypeEnum.BarNarrowOutlineScaled:

						this.btnSparkType.Image = Resources.GetImage("samplebno_t");

						this.SparkType = SparkTypeEnum.BarNarrowOutline;
				
						break;

					case FormulaTypeEnum.ColLine:
					case FormulaTypeEnum.Line:
					case FormulaTypeEnum.LineScaledMM:
					case FormulaTypeEnum.LineScaled:

						this.btnSparkType.Image = Resources.GetImage("samplel_t");
						this.SparkType = SparkTypeEnum.Line;
                
						break;

					case FormulaTypeEnum.ColLinePoint:
					case FormulaTypeEnum.LineDots:
					case FormulaTypeEnum.LineDotsScaledMM:
					case FormulaTypeEnum.LineDotsScaled:

						this.btnSparkType.Image = Resources.GetImage("samplelp_t");

						this.SparkType = SparkTypeEnum.LinePoints;
						break;

					case FormulaTypeEnum.ColPoint:
					case FormulaTypeEnum.Dots:
					case FormulaTypeEnum.DotsScaledMM:
					case FormulaTypeEnum.DotsScaled:

						this.btnSparkType.Image = Resources.GetImage("samplep_t");
                
						this.SparkType = SparkTypeEnum.Points;
						break;

					case FormulaTypeEnum.ColWinLose:
					case FormulaTypeEnum.Whisker:
						this.btnSparkType.Image = Resources.GetImage("samplewl_t");
						this.SparkType = SparkTypeEnum.WinLoose;
						break;

					case FormulaTypeEnum.ColPie:
					case FormulaTypeEnum.Pie:
						this.btnSparkType.Image = Resources.GetImage("samplepie_t");
						this.SparkType = SparkTypeEnum.Pie;
						break;

					case FormulaTypeEnum.ColHorBar:
					case FormulaTypeEnum.HorBar:

						this.btnSparkType.Image = Resources.GetImage("samplehb_t");
						this.SparkType = SparkTypeEnum.HorBar;
						break;

					case FormulaTypeEnum.ColHorBarOutline:
					case FormulaTypeEnum.HorBarOutline:

						this.btnSparkType.Image = Resources.GetImage("samplehbh_t");
						this.SparkType = SparkTypeEnum.HorBarOutline;
						break;
				}

				switch (objType)
				{
					case FormulaTypeEnum.ColLine:
					case FormulaTypeEnum.ColBar:
					case FormulaTypeEnum.ColLinePoint:
					case FormulaTypeEnum.ColPoint:
					case FormulaTypeEnum.Line:
					case FormulaTypeEnum.LineScaledMM:
					case FormulaTypeEnum.LineScaled:
					case FormulaTypeEnum.Bar:
					case FormulaTypeEnum.BarScaledMM:
					case FormulaTypeEnum.BarScaled:
					case FormulaTypeEnum.Dots:
					case FormulaTypeEnum.DotsScaledMM:
					case FormulaTypeEnum.DotsScaled:
					case FormulaTypeEnum.LineDots:
					case FormulaTypeEnum.LineDotsScaledMM:
					case FormulaTypeEnum.LineDotsScaled:
					case FormulaTypeEnum.ColBarOutline:
					case FormulaTypeEnum.BarOutline:
					case FormulaTypeEnum.BarOutlineScaledMM:
					case FormulaTypeEnum.BarOutlineScaled:
					case FormulaTypeEnum.ColBarNarrow:
					case FormulaTypeEnum.BarNarrow:
					case FormulaTypeEnum.BarNarrowScaledMM:
					case FormulaTypeEnum.BarNarrowScaled:
					case FormulaTypeEnum.ColBarNarrowOutline:
					case FormulaTypeEnum.BarNarrowOutline:
					case FormulaTypeEnum.BarNarrowOutlineScaledMM:
					case FormulaTypeEnum.BarNarrowOutlineScaled:

						// Only horizontal bars show the width field in the address panel.
						mctlAddress.ShowWidth = false;

						mctlBarsLines.Visible = true;
						mctlWinLose.Visible = false;
						mctlPie.Visible = false;
						mctlHorBars.Visible = false;

						break;

					case FormulaTypeEnum.ColWinLose:
					case FormulaTypeEnum.Whisker:

						mctlAddress.ShowWidth = false;

						mctlBarsLines.Visible = false;
						mctlWinLose.Visible = true;
						mctlPie.Visible = false;
						mctlHorBars.Visible = false;

						break;

					case FormulaTypeEnum.ColPie:
					case FormulaTypeEnum.Pie:

						mctlAddress.ShowWidth = false;
						mctlBarsLines.Visible = false;
						mctlWinLose.Visible = false;
						mctlPie.Visible = true;
						mctlHorBars.Visible = false;

						break;

					case FormulaTypeEnum.ColHorBar:
					case FormulaTypeEnum.HorBar:
					case FormulaTypeEnum.ColHorBarOutline:
					case FormulaTypeEnum.HorBarOutline:

						mctlAddress.ShowWidth = true;

						mctlBarsLines.Visible = false;
						mctlWinLose.Visible = false;
						mctlPie.Visible = false;
						mctlHorBars.Visible = true;

						break;
				}

				// The height depends on the new type, and the address panel then adjusts its
				// fields to it.
				SetDialogHeight();
				mctlAddress.SetControlState(WhichHost, InsertType, SparkType);
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void SetDialogHeight()
		{
			// Starts from the current height, so a spark type without a case keeps it. Base
			// heights are 366 for line and bar types, 228 for win/lose, 208 for pie and 300 for
			// horizontal bars, plus the preview height when the preview is shown.
			int intHeight = this.Height;

			try
			{
				// Only horizontal bars show the width field.
				if (SparkType == SparkTypeEnum.HorBar || SparkType == SparkTypeEnum.HorBarOutline)
					mctlAddress.ShowWidth = true;
				else
					mctlAddress.ShowWidth = false;

				switch (SparkType)
				{
					case SparkTypeEnum.Line:
					case SparkTypeEnum.Points:
					case SparkTypeEnum.LinePoints:

						// The standard deviation panel appears only for line-like sparks inserted
						// as images, matching SetSparkParameters.
						if (InsertType == InsertTypeEnum.Image)
							mctlBarsLines.ShowCtlStdDev = true;
						else
							mctlBarsLines.ShowCtlStdDev = false;

						break;

					case SparkTypeEnum.Bar:
					case SparkTypeEnum.BarOutline:
					case SparkTypeEnum.BarNarrow:
					case SparkTypeEnum.BarNarrowOutline:

						mctlBarsLines.ShowCtlStdDev = false;

						break;
				}

				switch (SparkType)
				{
					case SparkTypeEnum.Line:
					case SparkTypeEnum.Points:
					case SparkTypeEnum.LinePoints:
					case SparkTypeEnum.Bar:
					case SparkTypeEnum.BarOutline:
					case SparkTypeEnum.BarNarrow:
					case SparkTypeEnum.BarNarrowOutline:
						//Additional height/ height to subtract

						intHeight = 366;

						if (ShowPreview)
							intHeight += mctlPreview.Height;

						// Bars and lines lose 23 pixels when the standard deviation panel is
						// hidden. Bar with Font and a 34-pixel preview gives 366 + 34 - 23 = 377.
						intHeight += mctlBarsLines.ShowCtlStdDev ? 0 : -23;

						break;

					case SparkTypeEnum.WinLoose:

						if (ShowPreview)
							intHeight = 228 + mctlPreview.Height;
						else
							intHeight = 228;

						break;

					case SparkTypeEnum.Pie:

						if (ShowPreview)
							intHeight = 208 + mctlPreview.Height;
						else
							intHeight = 208;

						break;

					case SparkTypeEnum.HorBar:
					case SparkTypeEnum.HorBarOutline:

						if (ShowPreview)
							intHeight = 300 + mctlPreview.Height;
						else
							intHeight = 300;

						break;
				}

				// A mono formula hides the colour part of the current panel and subtracts its
				// height. The other insert types show that part again.
				switch (InsertType)
				{
					case InsertTypeEnum.Font:
					case InsertTypeEnum.Image:
					case InsertTypeEnum.Formula:

						if (SparkType == SparkTypeEnum.WinLoose)
						{
							mctlWinLose.Visible = true;
						}
						else if (SparkType == SparkTypeEnum.Pie)
						{
							mctlPie.Visible = true;
						}
						else if (SparkType == SparkTypeEnum.HorBar || SparkType == SparkTypeEnum.HorBarOutline)
						{
							mctlHorBars.ShowFormat = true;
						}
						else
							mctlBarsLines.ShowCtlsColPos_Values = true;

						break;

					case InsertTypeEnum.FormulaMono:

						if (SparkType == SparkTypeEnum.WinLoose)
						{
							mctlWinLose.Visible = false;
							intHeight -= mctlWinLose.Height;
						}
						else if (SparkType == SparkTypeEnum.Pie)
						{
							mctlPie.Visible = false;
							intHeight -= mctlPie.Height;
						}
						else if (SparkType == SparkTypeEnum.HorBar || SparkType == SparkTypeEnum.HorBarOutline)
						{
							mctlHorBars.ShowFormat = false;

							intHeight -= mctlHorBars.Height_Format;
						}
						else
						{
							mctlBarsLines.ShowCtlsColPos_Values = false;
							intHeight -= mctlBarsLines.HeightCtlsColPos_Values;
						}

						break;
				}

			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
			finally
			{

				// Runs even after an exception, so the window always takes whatever height had
				// been computed by then.
				Height = intHeight;
			}
		}

		#endregion

		#region private properties
		/// <summary>
		/// Gets or sets the type of the edit mode.
		/// </summary>
		private EditModeEnum EditMode
		{
			set
			{
				mobjEditMode = value;
			}

			get
			{
				return mobjEditMode;
			}
		}

		/// <summary>
		/// Sets the current edit mode state.
		/// </summary>
		private void SetEditMode(EditModeEnum EditModeNew)
		{
			try
			{
				// Does nothing when the mode does not change, so visibility and height are not
				// reset needlessly.
				if (EditModeNew != mobjEditMode)
				{
					EditMode = EditModeNew;

					switch (EditModeNew)
					{

						case EditModeEnum.Regular:
						
							// The handler is removed with a new delegate instance. That works
							// because delegates compare by target and method, and removing a
							// handler that is not attached does nothing.
							mtxtValues.TextChanged -= new EventHandler(this.mtxtValues_TextChanged);
							mtxtValues.Visible = false;

							mctlRangeSelect.Visible = false;
							{
								mtstSpark.Visible = true;
								mctlAddress.Visible = true;

								// Shows only the panel that belongs to the current spark type.
								if(mobjSparkType == SparkTypeEnum.WinLoose)
									mctlWinLose.Visible = true;

								else if(mobjSparkType == SparkTypeEnum.Pie)
									mctlPie.Visible = true;

                                else if(mobjSparkType == SparkTypeEnum.HorBar || mobjSparkType == SparkTypeEnum.HorBarOutline)
									mctlHorBars.Visible = true;

								else
									mctlBarsLines.Visible = true;
							}

							this.mpnlButtons.Visible = true;
							this.btnApply.Visible = true;

							AcceptButton = this.btnOK;

							// Restores the height that the Range and Text modes replaced.
							SetDialogHeight();
						
							break;

						case EditModeEnum.Range:
						
							mtxtValues.TextChanged -= new EventHandler(this.mtxtValues_TextChanged);

							mtstSpark.Visible = false;
							mctlAddress.Visible = false;
							mctlBarsLines.Visible = false;
							mctlWinLose.Visible = false;
							mctlPie.Visible = false;
							mctlHorBars.Visible = false;

							mpnlButtons.Visible = false;

							// Range mode leaves only the picker visible; the button panel is
							// hidden, so OK and Cancel cannot be used in it.
							mctlRangeSelect.Visible = true;

							// Height minus ClientSize.Height is the frame and caption height, so
							// the window fits the picker exactly. For example, 400 - 370 + 30
							// gives 60.
							Height = Height - this.ClientSize.Height + mctlRangeSelect.Height;

							break;

						case EditModeEnum.Text:
							// The text box previews live only in Text mode; the other modes remove
							// this handler.
							mtxtValues.TextChanged += new EventHandler(this.mtxtValues_TextChanged);

							mtstSpark.Visible = false;
							mctlAddress.Visible = false;
							mctlBarsLines.Visible = false;
							mctlWinLose.Visible = false;
							mctlPie.Visible = false;
							mctlHorBars.Visible = false;

							mpnlButtons.Visible = true;

							mtxtValues.Visible = true;

							btnApply.Visible = false;
							// OK stays disabled until the text changes, and mtxtValues_TextChanged
							// enables it again.
							btnOK.Enabled = false;

							// With no default button, Enter in the multi-line box adds a new line
							// instead of pressing OK.
							AcceptButton = null;

							// Text mode uses a fixed window height.
							Height = 346;
	                
							break;
					}
				}

			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Get or sets the currently selected spark type.
		/// </summary>
		public SparkTypeEnum SparkType
		{
			get
			{
				return mobjSparkType;
			}

			set
			{
				mobjSparkType = value;
			}
		}

		/// <summary>
		/// Gets the formula type for the actually selected combination of 
		/// spark type and insert type.
		/// </summary>
		private FormulaTypeEnum FormulaType
		{
			get
			{
				// A colour Formula insert picks the colour formula of the type. Every other insert
				// type picks the plain, MM-scaled or user-scaled formula from scaling index 0, 1
				// or 2. For example, Bar with FormulaMono and index 1 gives BarScaledMM. An index
				// outside 0 to 2 leaves None.
				FormulaTypeEnum objType = FormulaTypeEnum.None;

				switch (SparkType)
				{
					case SparkTypeEnum.Bar:

						if (InsertType == InsertTypeEnum.Formula)
							objType = FormulaTypeEnum.ColBar;
						else
						{
							switch (mctlBarsLines.Scaling.SelectedIndex)
							{
								case 0:
									objType = FormulaTypeEnum.Bar;
									break;

								case 1:
									objType = FormulaTypeEnum.BarScaledMM;
									break;

								case 2:
									objType = FormulaTypeEnum.BarScaled;
									break;
							}
						}

						break;

					case SparkTypeEnum.BarOutline:

						if (InsertType == InsertTypeEnum.Formula)
							objType = FormulaTypeEnum.ColBarOutline;
						else
						{
							switch (mctlBarsLines.Scaling.SelectedIndex)
							{
								case 0:
									objType = FormulaTypeEnum.BarOutline;
									break;

								case 1:
									objType = FormulaTypeEnum.BarOutlineScaledMM;
									break;

								case 2:
									objType = FormulaTypeEnum.BarOutlineScaled;
									break;
							}
						}

						break;

					case SparkTypeEnum.BarNarrow:

						if (InsertType == InsertTypeEnum.Formula)
							objType = FormulaTypeEnum.ColBarNarrow;
						else
						{
							switch (mctlBarsLines.Scaling.SelectedIndex)
							{
								case 0:
									objType = FormulaTypeEnum.BarNarrow;
									break;

								case 1:
									objType = FormulaTypeEnum.BarNarrowScaledMM;
									break;

								case 2:
									objType = FormulaTypeEnum.BarNarrowScaled;
									break;
							}
						}

						break;

					case SparkTypeEnum.BarNarrowOutline:

						if (InsertType == InsertTypeEnum.Formula)
							objType = FormulaTypeEnum.ColBarNarrowOutline;
						else
						{
							switch (mctlBarsLines.Scaling.SelectedIndex)
							{
								case 0:
									objType = FormulaTypeEnum.BarNarrowOutline;
									break;

								case 1:
									objType = FormulaTypeEnum.BarNarrowOutlineScaledMM;
									break;

								case 2:
									objType = FormulaTypeEnum.BarNarrowOutlineScaled;
									break;
							}
						}

						break;

					case SparkTypeEnum.LinePoints:

						if (InsertType == InsertTypeEnum.Formula)
							objType = FormulaTypeEnum.ColLinePoint;
						else
						{
							switch (mctlBarsLines.Scaling.SelectedIndex)
							{
								case 0:
									objType = FormulaTypeEnum.LineDots;
									break;

								case 1:
									objType = FormulaTypeEnum.LineDotsScaledMM;
									break;

								case 2:
									objType = FormulaTypeEnum.LineDotsScaled;
									break;
							}
						}

						break;

					case SparkTypeEnum.Line:

						if (InsertType == InsertTypeEnum.Formula)
							objType = FormulaTypeEnum.ColLine;
						else
							switch (mctlBarsLines.Scaling.SelectedIndex)
							{
								case 0:
									objType = FormulaTypeEnum.Line;
									break;

								case 1:
									objType = FormulaTypeEnum.LineScaledMM;
									break;

								case 2:
									objType = FormulaTypeEnum.LineScaled;
									break;
							}

						break;

					case SparkTypeEnum.Points:

						if (InsertType == InsertTypeEnum.Formula)
							objType = FormulaTypeEnum.ColPoint;
						else
							switch (mctlBarsLines.Scaling.SelectedIndex)
							{
								case 0:
									objType = FormulaTypeEnum.Dots;
									break;

								case 1:
									objType = FormulaTypeEnum.DotsScaledMM;
									break;

								case 2:
									objType = FormulaTypeEnum.DotsScaled;
									break;
							}

						break;

					case SparkTypeEnum.WinLoose:

						// Win/lose and pie have no scaling variants, so only the insert type
						// matters.
						if (InsertType == InsertTypeEnum.Formula)
							objType = FormulaTypeEnum.ColWinLose;
						else
							objType = FormulaTypeEnum.Whisker;

						break;

					case SparkTypeEnum.Pie:

						if (InsertType == InsertTypeEnum.Formula)
							objType = FormulaTypeEnum.ColPie;
						else
							objType = FormulaTypeEnum.Pie;

						break;

					case SparkTypeEnum.HorBar:

						if (InsertType == InsertTypeEnum.Formula)
							objType = FormulaTypeEnum.ColHorBar;
						else
							objType = FormulaTypeEnum.HorBar;

						break;

					case SparkTypeEnum.HorBarOutline:

						if (InsertType == InsertTypeEnum.Formula)
							objType = FormulaTypeEnum.ColHorBarOutline;
						else
							objType = FormulaTypeEnum.HorBarOutline;

						break;
				}

				return objType;
			}
		}

		/// <summary>
		/// Sets the number format from references cells.
		/// </summary>
		private string XLSourceRangeNumFormat
		{
			set
			{
				// A null format, as for a mixed range, keeps the previous translated format.
				if (value != null)
				{
					mstrXLSourceRangeNumFormat = SparkOffice.TranslateNumFormat(value);
				}
			}
		}

		/// <summary>
		/// Gets if the range may use source range's number format.
		/// </summary>
		private bool UseXLSourceRangeNumFormat
		{
			get
			{
				return FormatInfo.UseSourceCellFormat;
			}
		}

        /// <summary>
        /// Handles a click on the spark type button.
        /// </summary>
		private void btnSparkType_Click(object sender, EventArgs e)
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
        /// Shows the about box.
        /// </summary>
		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				About();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Shows the about box.
        /// </summary>
		private void About()
		{
			try
			{
				// The about box is shown modally. The dialog waits until it closes.
				About dlg = new About();
				dlg.ShowDialog();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Shows the help.
        /// </summary>
		private void helpfileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ShowHelp();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// HelpFile
        /// </summary>
		private string HelpFile
		{
			get
			{
				string strHelpFile = null;
				try
				{
					// Only the exact culture string "de" selects the German file; any other value,
					// such as "de-DE", gives the English one.
					if (Resources.Culture == "de")
						strHelpFile = mstrFileHelpDE;
					else
						strHelpFile = mstrFileHelpEN;
				}
				catch (Exception ex)
				{
					Tracing.TraceException(ex);
				}

				return strHelpFile;
			}
		}

        /// <summary>
        /// Shows the help cutting if helpfile not in the right directory.
        /// </summary>
		private void ShowHelp()
		{
			try
			{
				// Opens the help file at its table of contents. A null path from a failed InitHelp
				// throws, and the exception is traced.
				Help.ShowHelp(this, HelpFile, HelpNavigator.TableOfContents);
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Inits the help.
        /// </summary>
		private void InitHelp()
		{
			try
			{
				// Both help files are expected in the folder of the executing assembly. If the
				// English file is missing, the exception stops the method before the German path
				// is built.
				mstrFileHelpEN = System.Reflection.Assembly.GetExecutingAssembly().Location;

				int intPos = mstrFileHelpEN.LastIndexOf("\\") + 1;
				mstrFileHelpEN = mstrFileHelpEN.Substring(0, intPos) + "HelpSM4E.chm";

				if (File.Exists(mstrFileHelpEN) == false)
				{
					throw new FileNotFoundException(mstrFileHelpEN + " does not exist.");
				}

				mstrFileHelpDE = System.Reflection.Assembly.GetExecutingAssembly().Location;

				intPos = mstrFileHelpDE.LastIndexOf("\\") + 1;
				mstrFileHelpDE = mstrFileHelpDE.Substring(0, intPos) + "HelpSM4D.chm";

				if (File.Exists(mstrFileHelpDE) == false)
				{
					throw new FileNotFoundException(mstrFileHelpDE + " does not exist.");
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// ShowLicense
        /// </summary>
		private void ShowLicense()
		{
			try
			{
				LicenseDlg objLicDlg = new LicenseDlg();

				// The RTF text is shown only while the license is not granted.
				if (!License.Granted)
					objLicDlg.ShowRTF = true;
				else
					objLicDlg.ShowRTF = false;

				objLicDlg.ShowDialog();
				// The license may have changed in the dialog, so the caption and the panels'
				// license checks are refreshed afterwards.
				GetResourcesCaption();
				LicenseCheck();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Reminder
        /// </summary>
		public void ShowReminder()
		{
			try
			{
				// Opens the license dialog only when no license is granted, and does nothing
				// otherwise.
				if (!License.Granted)
					ShowLicense();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void ChangeCulture(string strNewCulture)
		{
			try
			{
				// Sets the culture first, then reloads this form's texts, then each panel's texts.
				// GetResources also resets the insert type to Font.
				Resources.SetCulture(strNewCulture);
				GetResources();

                if (this.mctlAddress != null)
                    this.mctlAddress.GetResources();

                if (this.mctlBarsLines != null)
                    this.mctlBarsLines.GetResources();

                if (this.mctlPie != null)
                    this.mctlPie.GetResources();

                if (this.mctlWinLose != null)
                    this.mctlWinLose.GetResources();

                if (this.mctlHorBars != null)
                    this.mctlHorBars.GetResources();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Gets or sets insert type.
		/// </summary>
        /// <returns>Enum insert type.</returns>
		public InsertTypeEnum InsertType
		{
			// The combo index only has meaning together with the host and the license, because
			// GetResources fills the list differently for each. For Excel or no host the order is
			// Font, Image, then Formula only when the product is SPM, then FormulaMono. So index 2
			// is Formula for SPM and FormulaMono otherwise. Word and PowerPoint get only Font and
			// Image. Any index this getter does not map falls back to Font.
			get
			{
				// Font is also the result when the host is Word or PowerPoint and the index is
				// neither 0 nor 1.
				InsertTypeEnum objType = InsertTypeEnum.Font;

				if (WhichHost == WhichHostEnum.Excel || WhichHost == WhichHostEnum.None)
				{
					if (License.Product == Product.SPM)
					{
						switch (cboGenerateAs.SelectedIndex)
						{
							case 0:
								objType = InsertTypeEnum.Font;
								break;
							case 1:
								objType = InsertTypeEnum.Image;
								break;
							case 2:
								objType = InsertTypeEnum.Formula;
								break;
							case 3:
								objType = InsertTypeEnum.FormulaMono;
								break;
						}
					}
					else
					{
						switch (cboGenerateAs.SelectedIndex)
						{
							case 0:
								objType = InsertTypeEnum.Font;
								break;
							case 1:
								objType = InsertTypeEnum.Image;
								break;
							case 2:
								objType = InsertTypeEnum.FormulaMono;
								break;
						}
					}
				}
				else
				{
					switch (cboGenerateAs.SelectedIndex)
					{
						case 0:
							objType = InsertTypeEnum.Font;
							break;
						case 1:
							objType = InsertTypeEnum.Image;
							break;
					}
				}

				return objType;
			}

			// This setter is the reverse of the getter's mapping. FormulaMono goes to index 3
			// under SPM and to index 2 otherwise. On Word or PowerPoint, Formula falls back to
			// index 0 (Font) because those hosts have no formula item. Changing SelectedIndex
			// raises cboGenerateAs_SelectedIndexChanged, which resizes the dialog and redraws the
			// preview.
			set
			{
				if (WhichHost == WhichHostEnum.Excel || WhichHost == WhichHostEnum.None)
				{

					switch (value)
					{
						case InsertTypeEnum.Font:
							if (cboGenerateAs.SelectedIndex != 0)
								cboGenerateAs.SelectedIndex = 0;
							break;

						case InsertTypeEnum.Image:
							if (cboGenerateAs.SelectedIndex != 1)
								cboGenerateAs.SelectedIndex = 1;
							break;

						case InsertTypeEnum.Formula:
							if (cboGenerateAs.SelectedIndex != 2)
								cboGenerateAs.SelectedIndex = 2;
							break;

						case InsertTypeEnum.FormulaMono:

							if (License.Product == Product.SPM)
							{
								if (cboGenerateAs.SelectedIndex != 3)
									cboGenerateAs.SelectedIndex = 3;
							}
							else
							{
								if (cboGenerateAs.SelectedIndex != 2)
									cboGenerateAs.SelectedIndex = 2;
							}

							break;
					}
				}
				else
				{
					switch (value)
					{
						case InsertTypeEnum.Font:
						case InsertTypeEnum.Formula:
							if (cboGenerateAs.SelectedIndex != 0)
								cboGenerateAs.SelectedIndex = 0;
							break;

						case InsertTypeEnum.Image:
							if (cboGenerateAs.SelectedIndex != 1)
								cboGenerateAs.SelectedIndex = 1;
							break;
					}
				}
			}
		}

        /// <summary>
        /// GetResourcesCaption
        /// </summary>
		private void GetResourcesCaption()
		{
			try
			{
				// The caption is chosen by product: SPM and SPML each have their own text, and
				// every other product shares a third.
				if (License.Product == Product.SPM)
					this.Text = Resources.GetString(140);
				else if (License.Product == Product.SPML)
					this.Text = Resources.GetString(142);
				else
					this.Text = Resources.GetString(141);
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Generates the necessary spark images.
		/// </summary>
		/// <param name="objPicBox">Picture box that shows the spark.</param>
		/// <param name="objType">Spark type.</param>
		private void GenerateSpark(PictureBox objPicBox, SparkTypeEnum objType)
		{
			try
			{
				// Creates the spark only when missing, so a preview without SetSparkParameters
				// still works.
				if (mobjSpark == null)
					mobjSpark = new Spark();

				mobjSpark.SparkType = objType;

				// The input depends on the mode. Regular mode parses the source field into
				// numbers, Text mode passes the typed text, and Range mode passes the current
				// field's value.
				if (EditMode == EditModeEnum.Regular) //Normaler Editiermodus
				{
					double[] dVals = null;

					GetValues(mctlAddress.Source.Values, ref dVals);

					mobjSpark.InValues = dVals;
				}
				else if (EditMode == EditModeEnum.Text)//Texteditiermodus
				{
					mobjSpark.InString = mtxtValues.Text;
				}
				else
				{
					mobjSpark.InString = mctlRangeCurrent.Values;
				}

				Image objImage = null;

				// With no values, the image stays null and the preview box is cleared.
				if (mobjSpark.Count > 0)
				{

					switch (objType)
					{
						// Win/lose and pie are drawn by SparkImage; every other type by
						// SparkImageNoFont. Both draw a metafile against the picture box's
						// graphics, which is disposed right afterwards.
						case SparkTypeEnum.WinLoose:
						case SparkTypeEnum.Pie:

							if (mobjSparkImage == null)
								mobjSparkImage = new SparkImage();

							mobjSparkImage.Spark = mobjSpark;
							using (Graphics objGraphics = objPicBox.CreateGraphics())
								objImage = mobjSparkImage.GenerateMeta(objGraphics);

							break;

						default:

							if (mobjSparkImageNoFont == null)
								mobjSparkImageNoFont = new SparkImageNoFont();

							mobjSparkImageNoFont.Spark = mobjSpark;
							using (Graphics objGraphics = objPicBox.CreateGraphics())
								objImage = mobjSparkImageNoFont.GenerateMeta(objGraphics);

							break;
					}

				}

				objPicBox.Image = objImage;
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// State changed
        /// </summary>
		private void StateChanged()
		{
			try
			{
				// Single refresh point for edits on the panels and the menus.
				PreviewSpark();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

        /// <summary>
        /// Calls the ExportHtml dialog.
        /// </summary>
		private void ExportHtml()
		{
			try
			{
				// The export dialog calls back through HTMLExport, and objExport_HTMLExport writes
				// the image strip and starts the export.
				ExportHTML objForm = new ExportHTML();
				objForm.Initialize();
				objForm.HTMLExport += new HTMLExportEventHandler(objExport_HTMLExport);
				objForm.ShowDialog();
		
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Sets check marks on the language menu items.
		/// </summary>
		private void SetLanguageCheck()
		{
			try
			{
				// Exactly one item is ticked for "en" or "de"; any other culture leaves both
				// unticked.
				englishToolStripMenuItem.Checked = Resources.Culture == "en";
				germanToolStripMenuItem.Checked = Resources.Culture == "de";
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void SaveImage()
		{
			try
			{
				SaveFileDialog objDlg = new SaveFileDialog();

                StringBuilder sb = new StringBuilder();

                // Five file types are offered. FilterIndex is 1-based, so 4 makes PNG the default.
                sb.Append("Bitmap (*.bmp)|*.bmp|");
                sb.Append("Graphics Interchange Format (*.gif)|*.gif|");
                sb.Append("Joint Photographic Experts Group (*.jpg)|*.jpg|");
                sb.Append("Portable Network Graphics (*.png)|*.png|");
                sb.Append("Tag Image File Format (*.tiff)|*.tiff");

                objDlg.Filter = sb.ToString();
				objDlg.FilterIndex = 4;


				if (objDlg.ShowDialog() == DialogResult.OK)
				{
					string strFile = objDlg.FileName;

					// The extension is lower-cased, so "X.PNG" matches ".png". Typed .emf or .wmf
					// names also have cases, and any other extension saves nothing.
					switch (Path.GetExtension(strFile).ToLowerInvariant())
					{
						case ".bmp":
	                    
							mctlPreview.PicBox.Image.Save(strFile, ImageFormat.Bmp);
							break;

						case ".gif":
							mctlPreview.PicBox.Image.Save(strFile, ImageFormat.Gif);
							break;

						case ".jpg":

							EncoderParameters objCodecParams = new EncoderParameters(1);
							System.Drawing.Imaging.Encoder objEncoder = System.Drawing.Imaging.Encoder.Quality;			
							// JPEG is saved through an encoder with quality 90 instead of the
							// default setting.
							objCodecParams.Param[0] = new EncoderParameter(objEncoder, 90L); 
							
							mctlPreview.PicBox.Image.Save(strFile, GetEncoderInfo("image/jpeg"), objCodecParams);
							break;

						case ".png":
							mctlPreview.PicBox.Image.Save(strFile, ImageFormat.Png);
							break;

						case ".tiff":
							mctlPreview.PicBox.Image.Save(strFile, ImageFormat.Tiff);
							break;

						case ".emf":
							mctlPreview.PicBox.Image.Save(strFile, ImageFormat.Emf);
							break;

						case ".wmf":
							mctlPreview.PicBox.Image.Save(strFile, ImageFormat.Wmf);
							break;
					}

				}

			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Returns the first installed encoder with the given MIME type, or null when none matches.
		/// </summary>
		private ImageCodecInfo GetEncoderInfo(string strMimeType)
		{
			ImageCodecInfo objInfo = null;
			try
			{
				ImageCodecInfo[] colEnc = ImageCodecInfo.GetImageEncoders();
				
				if (colEnc != null && colEnc.Length > 0)
				{
					for (int i=0; i<colEnc.Length; i++)
					{
						if (colEnc[i].MimeType == strMimeType)
						{
							objInfo = colEnc[i];
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}

			return objInfo;
		}

		private void DefaultSettings()
		{
			try
			{

				// Resets the width, each panel and the format options. It then selects the Font
				// insert, turns on input validation, selects bars and redraws the preview.
				mctlAddress.Width.DefaultSettings();

				mctlBarsLines.DefaultSettings();

				mctlPie.DefaultSettings();
				mctlWinLose.DefaultSettings();
                mctlHorBars.DefaultSettings();
				
				FormatInfo.DefaultSettings();

				InsertType = InsertTypeEnum.Font;

				FormatInfo.DefaultSettings();

				// CheckInput is static, so turning it on affects every range field.
				InputValidationtoolStripMenuItem.Checked = ctlRange.CheckInput = true;

				SetDialogForFormula(FormulaTypeEnum.ColBar);
				StateChanged();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void ReadSettings()
		{
			try
			{
				// CreateSubKey opens the key for writing and creates it if it is missing, so a
				// first run gets an empty key and all defaults.
				RegistryKey objRegKey = Registry.CurrentUser.CreateSubKey(mstrRootKey);

				if (objRegKey != null)
				{
					Object objLocX = objRegKey.GetValue("LocX");
					Object objLocY = objRegKey.GetValue("LocY");

					bool bInBounds = false;

					// The saved position is applied and then tested against every screen's working
					// area. If no screen overlaps the window (for example, a monitor was removed),
					// the window opens centred instead.
					if (objLocX != null && objLocY != null)
					{
						Screen[] screens = Screen.AllScreens;

						// The casts expect DWORD values. Any other value type throws, and the
						// exception is traced, so everything below is skipped.
						int intX = (int)objLocX;
						int intY = (int)objLocY;

						Location = new Point(intX, intY);

						foreach (Screen screen in screens)
						{
							if (screen.WorkingArea.IntersectsWith(this.Bounds))
							{
								bInBounds = true;
								break;
							}
						}
					}

					if (!bInBounds)
						StartPosition = FormStartPosition.CenterScreen;

					// Defaults to 0, so settings are saved only after the user has turned Save on.
					saveToolStripMenuItem.Checked = ((int)objRegKey.GetValue("SaveBeforeClose", 0)) == 1 ? true : false;

					// Types without a case here, such as the outline and narrow bars, keep the
					// stored SparkType, but the icon and panels are not switched to them.
					mobjSparkType = (SparkTypeEnum)objRegKey.GetValue("SparkType", (int)SparkTypeEnum.Bar);

					switch (mobjSparkType)
					{
						case SparkTypeEnum.Bar:
							SetDialogForFormula(FormulaTypeEnum.ColBar);
							break;
						
						case SparkTypeEnum.Line:
							SetDialogForFormula(FormulaTypeEnum.ColLine);
							break;
						
						case SparkTypeEnum.LinePoints:
							SetDialogForFormula(FormulaTypeEnum.ColLinePoint);
							break;
						
						case SparkTypeEnum.Points:
							SetDialogForFormula(FormulaTypeEnum.ColPoint);
							break;
						
						case SparkTypeEnum.WinLoose:
							SetDialogForFormula(FormulaTypeEnum.ColWinLose);
							break;
						
						case SparkTypeEnum.Pie:
							SetDialogForFormula(FormulaTypeEnum.ColPie);
							break;
						
						case SparkTypeEnum.HorBar:
							SetDialogForFormula(FormulaTypeEnum.ColHorBar);
							break;
						
						case SparkTypeEnum.HorBarOutline:
							SetDialogForFormula(FormulaTypeEnum.ColHorBarOutline);
							break;
					}

					// Defaults to 0, Font. The setter maps the value to the host's combo index and
					// raises SelectedIndexChanged when the index changes.
					InsertType = (InsertTypeEnum)objRegKey.GetValue("InsertType", 0);
					
					// Validation is on unless the registry says 0. The menu tick and the static
					// CheckInput are set together.
					InputValidationtoolStripMenuItem.Checked = ctlRange.CheckInput = ((int)objRegKey.GetValue("InputValidation", 1)) == 1 ? true : false;

					// Each panel reads its own values from the same key.
					if (mctlBarsLines != null)
						mctlBarsLines.ReadSettings(objRegKey);

					if (mctlWinLose != null)
						mctlWinLose.ReadSettings(objRegKey);

					if (mctlPie != null)
						mctlPie.ReadSettings(objRegKey);

					if (mctlHorBars != null)
						mctlHorBars.ReadSettings(objRegKey);

					objRegKey.Close();
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void WriteSettings()
		{
			try
			{
				// The Save flag and the window position are always written. Everything else is
				// written only while Save is checked.
				RegistryKey objRegKey = Registry.CurrentUser.CreateSubKey(mstrRootKey);

				if (objRegKey != null)
				{
					objRegKey.SetValue("SaveBeforeClose", saveToolStripMenuItem.Checked ? 1 : 0);
					objRegKey.SetValue("LocX", Location.X);
					objRegKey.SetValue("LocY", Location.Y);

					if (saveToolStripMenuItem.Checked)
					{
						objRegKey.SetValue("ShowPreview", previewStripMenuItem.Checked ? 1 : 0);

						objRegKey.SetValue("SparkType", (int)SparkType);

						// Stored as the enum's integer, which ReadSettings maps back through the
						// InsertType setter.
						objRegKey.SetValue("InsertType", (int)InsertType);

						// Each panel writes its own values into the same key that ReadSettings
						// reads.
						mctlBarsLines.WriteSettings(objRegKey);
						mctlPie.WriteSettings(objRegKey);
						mctlWinLose.WriteSettings(objRegKey);
						mctlHorBars.WriteSettings(objRegKey);

						objRegKey.SetValue("InputValidation", ctlRange.CheckInput ? 1 : 0);
					}

					objRegKey.Close();
				}

				// FormatInfo writes its settings on every close, whether Save is checked or not.
				FormatInfo.WriteSettings();

			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}
		#endregion

		#region event handling
		private void mtxtValues_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// Previews typed values only while the preview is shown. Any change enables OK,
				// which SetEditMode disabled on entry.
				if (ShowPreview && EditMode == EditModeEnum.Text)
				{
					this.PreviewSpark();
				}

				this.btnOK.Enabled = true;

			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void mctl_StateChanged(object sender, StateEventArgs objArgs)
		{
			try
			{
				StateChanged();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void previewStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				// The setter writes the same check value back, so CheckedChanged is not raised
				// again. It then shows or hides the preview and resizes the dialog.
				ShowPreview = previewStripMenuItem.Checked;
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void cboGenerateAs_GotFocus(object sender, EventArgs e)
		{
			try
			{
				// Clears the text highlight so the combo shows no selection.
				cboGenerateAs.Select(0, 0);
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void cboGenerateAs_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (Resources.Culture == "en")
				{

					switch (e.KeyData)
					{
						case Keys.F:
							cboGenerateAs.SelectedIndex = 0;
							break;
						case Keys.I:
							cboGenerateAs.SelectedIndex = 1;
							break;
						case Keys.T:
							cboGenerateAs.SelectedIndex = 2;
							break;
					}
				}
				else
				{
					switch (e.KeyData)
					{
						case Keys.F:
							cboGenerateAs.SelectedIndex = 0;
							break;
						case Keys.B:
							cboGenerateAs.SelectedIndex = 1;
							break;
						case Keys.T:
							cboGenerateAs.SelectedIndex = 2;
							break;
					}
				}

				if (e.KeyData == Keys.F1 || e.KeyData == Keys.F11)
					this.FocusableControl_KeyPressed(this, e);

				// Every key except Up and Down is suppressed, so the combo text cannot be edited
				// while the arrows still move the selection.
				if (e.KeyData != Keys.Up && e.KeyData != Keys.Down)
					e.SuppressKeyPress = true;

			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// GenerateAs changed
		/// </summary>
		private void cboGenerateAs_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Order: resize for the new insert type, adapt the fields and buttons, check the
				// source for the Formula insert, then redraw the preview.
				cboGenerateAs.Select(0, 0);

				SetDialogHeight();
				SetControlState();
				CheckSource();

				StateChanged();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void CheckSource()
		{
			try
			{
				// Only the colour formula insert asks the address panel to check its source.
				if (InsertType == InsertTypeEnum.Formula)
				{
					mctlAddress.CheckSource();
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Is called when export eventhandler called
		/// </summary>
		private void objExport_HTMLExport(object sender, HTMLExportEventArgs e)
		{
			try
			{
				// Joins the picture boxes left to right into one PNG named mysparkticker0.png in
				// the export's images folder. The width is the sum of the widths and the height is
				// the tallest image; one 120x20 preview gives a 120x20 strip.
				string strPath = e.Path;
				string strFile = e.File;

				ExportHTML objExport = sender as ExportHTML;

                if (mobjListPicBoxes == null)
                    mobjListPicBoxes = new ArrayList();
                else
				    mobjListPicBoxes.Clear();

				mobjListPicBoxes.Add(mctlPreview.PicBox);
				
				// The strip is built only when the export's file already exists.
				if (File.Exists(strFile))
				{
					int i = mobjListPicBoxes.Count;

					if (i > 0)
					{
						string[] strSource = new string[1];
						int[] iWidth = new int[1];
						int iHeight = 0;

						string strMetaFile = null;

						for (int z = 0; z < i; z++)
						{
							PictureBox objBox = (PictureBox)mobjListPicBoxes[z];
							// Each box must hold an image; a cleared preview makes this line
							// throw, and the exception is traced.
							iWidth[0] += objBox.Image.Width;
							iHeight = Math.Max(iHeight, objBox.Image.Height);
						}

						Bitmap bmpX = new Bitmap(iWidth[0], iHeight);
						Graphics grp = Graphics.FromImage(bmpX);

						int iX = 0;
						for (int z = 0; z < i; z++)
						{
							PictureBox objBox = (PictureBox)mobjListPicBoxes[z];
							grp.DrawImage(objBox.Image, iX, 0);
							iX += objBox.Image.Width;
						}
						grp.Dispose();

						// Bitmap.Save does not create the images folder, so it must already exist
						// under strPath.
						strMetaFile = Path.Combine(Path.Combine(strPath, "images"), string.Format("mysparkticker{0}.png", 0));
						// The using block disposes the bitmap right after it is saved.
						using (bmpX) bmpX.Save(strMetaFile, ImageFormat.Png);

						// The relative path matches the file written above, so the page finds the
						// image next to it.
						strSource[0] = string.Format("./images/mysparkticker{0}.png", 0);

						// Arguments
						e.Source = strSource;
						e.Width = iWidth;
						e.Height = iHeight;
						// Passes the strip's path, width, height and a scroll speed of 5, then
						// starts the export.
						e.Speed = 5;

						

						objExport.Export(e);
					}
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}


		#region Menu Eventhandling
		private void exportToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ExportHtml();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void saveImageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				SaveImage();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void standardToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				DefaultSettings();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void englishToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// CheckOnClick has already toggled the item, so Checked means it was just
				// selected. Clicking the item that was already ticked clears its tick without
				// changing the culture.
				if (englishToolStripMenuItem.Checked)
				{
					germanToolStripMenuItem.Checked = false;
					ChangeCulture("en");
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void germanToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (germanToolStripMenuItem.Checked)
				{
					englishToolStripMenuItem.Checked = false;
					ChangeCulture("de");
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void licenseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ShowLicense();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}
		#endregion

		#region Button eventhandling
		private void btnCancel_Click(object sender, EventArgs e)
		{
			try
			{
				// Regular mode closes the dialog, which saves the settings. Text mode returns to
				// Regular and discards the typed values.
				if (EditMode == EditModeEnum.Regular)//Regulärer Modus
				{
					Close();
				}
				else if (EditMode == EditModeEnum.Text)//Texteditiermodus
				{
					SetEditMode(EditModeEnum.Regular);
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				// Switches back first, then writes the lines joined by spaces into the current
				// field, so "1\r\n2\r\n3" becomes "1 2 3". The field's own TextChanged then
				// refreshes the buttons, and also the preview when it is the source.
				if (EditMode == EditModeEnum.Text)
				{
					SetEditMode(EditModeEnum.Regular);

					mctlRangeCurrent.Values = mtxtValues.Text.Replace("\r\n", " ");

				}
				else if (EditMode == EditModeEnum.Regular)
				{
					// Inserts and then closes. FormClosing saves the settings afterwards.
					InsertSpark();
					Close();
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void btnApply_Click(object sender, EventArgs e)
		{
			try
			{
				if (EditMode == EditModeEnum.Text)
				{

				}
				else if (EditMode == EditModeEnum.Regular)
				{
					// Apply inserts but keeps the dialog open for further inserts.
					InsertSpark();
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}
		#endregion
		#endregion

		#region private properties
		/// <summary>
		/// Gets the object that holds the spark array of images.
		/// </summary>
		private SparkOffice SparkOffice
		{
			get
			{
				// Created on first use, bound to the Excel application when there is one.
				if (mobjSparkOffice == null)
				{
					if (mobjAppXL != null)
						mobjSparkOffice = new SparkOffice(mobjAppXL);
					else
						mobjSparkOffice = new SparkOffice();
				}

				return mobjSparkOffice;
			}
		}

		/// <summary>
		/// Gets the object that holds the spark istelf.
		/// </summary>
		private Spark Spark
		{
			get
			{
				// Created on first use, so InsertSparkFont can use it before any preview ran.
				if (mobjSpark == null)
				{
					mobjSpark = new Spark();
				}

				return mobjSpark;
			}
		}


		/// <summary>
		/// Gets or sets if preview is displayed.
		/// </summary>
		private bool ShowPreview
		{
			get
			{
				return previewStripMenuItem.Checked;
			}
	
			set
			{
				// Shows or hides the preview, keeps the menu tick in step and recomputes the
				// height.
				mctlPreview.Visible = previewStripMenuItem.Checked = value;
				SetDialogHeight();
			}
		}

		/// <summary>
		/// The currebt host application's GUI.
		/// </summary>
		public WhichHostEnum WhichHost
		{
			get
			{
				return mobjWhichHost;
			}

			set
			{
				// The backing field is static, so setting the host on one dialog changes it for
				// every instance and for ColorPicker.
				mobjWhichHost = value;
			}
		}

		/// <summary>
		/// Sets the Word selection.
		/// </summary>
		public Word.Selection WDSelection
		{
			set
			{
				// Must be set before inserting into Word, because the insert paths test this field
				// to choose the host.
				mobjWDSel = value;
			}
		}

		/// <summary>
		/// Sets the PowerPoint selection.
		/// </summary>
		public PowerPoint.Selection PPTSelection
		{
			set
			{
				// Must be set before inserting into PowerPoint. SetFont also reads its font from
				// this selection.
				mobjPPTSel = value;
			}
		}

		private void InputValidationtoolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// The item has no CheckOnClick, so the tick is toggled here. The static CheckInput
				// changes validation for every range field.
				InputValidationtoolStripMenuItem.Checked = !InputValidationtoolStripMenuItem.Checked;
				ctlRange.CheckInput = InputValidationtoolStripMenuItem.Checked;
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		#endregion

		/// <summary>
		/// Color picker dialog.
		/// </summary>
		/// <param name="objLoc">Location on the screen.</param>
		/// <param name="objParent">Parent of the dialog.</param>
		/// <param name="objColor">Selected color.</param>
		/// <returns>Color was selected and clicked OK or not.</returns>
		public static bool ColorPicker(Point objLoc, Control objParent, ref Color objColor)
		{
			// Starts with palette index -1 and no automatic option, and passes the call on to the
			// fuller overload.
			int intColIndex = -1;
			return ColorPicker(objLoc, objParent, ref objColor, ref intColIndex);
		}

		/// <summary>
		/// Color picker dialog.
		/// </summary>
		/// <param name="objLoc">Location on the screen.</param>
		/// <param name="objParent">Parent of the dialog.</param>
		/// <param name="objColor">Selected color.</param>
		/// <param name="intColIndex">Excel color index.</param>
		/// <returns>Color was selected and clicked OK or not.</returns>
		public static bool ColorPicker(Point objLoc, Control objParent, ref Color objColor, ref int intColIndex)
		{
			// Same as the full overload with the automatic colour entry hidden.
			return ColorPicker(objLoc, objParent, ref objColor, ref intColIndex, false);
		}

		/// <summary>
		/// Color picker dialog.
		/// </summary>
		/// <param name="objLoc">Location on the screen.</param>
		/// <param name="objParent">Parent of the dialog.</param>
		/// <param name="objColor">Selected color.</param>
		/// <param name="intColIndex">Excel color index.</param>
		/// <param name="bShowAutomatic">Set, if automatic color should be shown.</param>
		/// <returns>Color was selected and clicked OK or not.</returns>
		public static bool ColorPicker(Point objLoc, Control objParent, ref Color objColor, ref int intColIndex, bool bShowAutomatic)
		{
			// Excel hosts get the workbook palette; other hosts get the picker's own colours. Only
			// OK copies the colour and index back, so after Cancel both ref arguments are
			// unchanged.
			bool bOK = false;

			try
			{
				frmColPicker dlg = new frmColPicker(objParent, objLoc);

				dlg.ShowAutomatic = bShowAutomatic;

				if (mobjWhichHost == WhichHostEnum.Excel)
					dlg.Colors = SparkOffice.ExcelPaletteColors();
				else
					dlg.InitColors();

				dlg.ColIndex = intColIndex;

				dlg.MarkColor(objColor);

				if (dlg.ShowDialog(objParent) == DialogResult.OK)
				{
					bOK = true;
					objColor = dlg.Color;
					intColIndex = dlg.ColIndex;
				}

			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}

			return bOK;
		}
    }
}
