/*
 * Opens the formula editor SparkEdit on cell C1 of an Excel application whose A1:A5 hold five
 * numbers, then works its controls. Many of the controls are private fields or handlers, reached
 * through reflection. The tests cover formula parsing and writing, spark types, texts and
 * language, the colour and number format dialogs, saved settings, range checking and its hint,
 * quoted sheet names, image insertion and the licence file. A click that opens a modal dialog
 * needs WhenShown armed first, because its timer ticks inside that dialog's loop. Static switches,
 * registry values and files a test changes are put back in finally blocks.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using SparkEditor;
using SparkLines;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;
using InsertTypeEnum = SparkEditor.InsertTypeEnum;
using LicenseManager = Pelmerel.Licensing.LicenseManager;

namespace SparkMaker.Tests
{
	/// <summary>
	/// The formula editor as OfficeHost.InitFormulaEditor opens it: new SparkEdit(app, range) on a
	/// stand-in sheet, then shown. The licence server stand-in refuses, so all of this runs as
	/// SparkMaker Free.
	/// </summary>
	public class EditorTests
	{
		/// <summary>
		/// A new Excel application per test, since xUnit constructs the class for every test.
		/// </summary>
		Excel.Application mobjXL = new Excel.Application();

		public EditorTests()
		{
			// Every test starts after a licence request; the tests here expect its result to be
			// Product.FREE.
			License.Request();
			// Five values in A1:A5, a negative one among them; the last, 2000.25, is what the
			// number format test shows.
			double[] dValues = { 3, -1, 1234.5, 7, 2000.25 };
			for (int i = 0; i < dValues.Length; i++)
				mobjXL.get_Range("A" + (i + 1)).Value2 = dValues[i];
		}

		/// <summary>
		/// Reads a private instance field by name. A wrong name makes GetField return null, and the
		/// GetValue call then throws.
		/// </summary>
		static T Get<T>(object obj, string strName)
		{
			return (T)obj.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
		}

		/// <summary>
		/// With null, C1 keeps what it holds. A formula is written through FormulaLocal before the
		/// editor reads the cell in its constructor.
		/// </summary>
		SparkEdit OpenEditor(string strFormula)
		{
			Excel.Range objCell = mobjXL.get_Range("C1");
			if (strFormula != null)
				objCell.FormulaLocal = strFormula;
			SparkEdit objEditor = new SparkEdit(mobjXL, objCell);
			objEditor.Show();
			return objEditor;
		}

		/// <summary>Acts on the first dialog of type T (or of the type named) once its modal loop
		/// shows it; the timer returned stops the wait.</summary>
		static Timer WhenShown<T>(Action<T> objAct, string strTypeName = null) where T : Form
		{
			// Polls the open forms every 50 ms. The timer is stopped before the action runs, so
			// the action runs once even if it opens another modal loop. Callers dispose the timer
			// they get back when the dialog may never show.
			Timer objTimer = new Timer();
			objTimer.Interval = 50;
			objTimer.Tick += delegate
			{
				foreach (Form objForm in Application.OpenForms)
				{
					// The type name lets a test match a form whose type it cannot reference, such
					// as the About form matched as Form.
					if (objForm is T && objForm.Visible && (strTypeName == null || objForm.GetType().Name == strTypeName))
					{
						objTimer.Stop();
						objAct((T)objForm);
						return;
					}
				}
			};
			objTimer.Start();
			return objTimer;
		}

		[Fact]
		public void SparklineFormulaIsParsedAndWrittenBackUnchanged()
		{
			using (SparkEdit objEditor = OpenEditor("=Sparkline(A1:A5)"))
			{
				ctlAddress objAddress = Get<ctlAddress>(objEditor, "mctlAddress");
				// The range argument becomes the source, C1 becomes the formula cell, Sparkline is
				// read as a line spark, and the formula is taken as a one-colour formula.
				Assert.Equal("A1:A5", objAddress.Source.Values);
				Assert.Equal("C1", objAddress.Formula.Values);
				Assert.Equal(SparkTypeEnum.Line, objEditor.SparkType);
				Assert.Equal(InsertTypeEnum.FormulaMono, objEditor.InsertType);

				Get<Button>(objEditor, "btnOK").PerformClick();
			}
			Assert.Equal("=Sparkline(A1:A5)", mobjXL.get_Range("C1").FormulaLocal);
		}

		[Fact]
		public void ChosenSparkTypeIsWrittenAsNewFormulaOnOK()
		{
			// The name qualified by SparkMaker.Connect is accepted on reading, and OK writes the
			// short name of the newly chosen function.
			using (SparkEdit objEditor = OpenEditor("=SparkMaker.Connect.Sparkline(A1:A5)"))
			{
				Get<ToolStripMenuItem>(objEditor, "mnuBarsNarrow").PerformClick();
				Assert.Equal(SparkTypeEnum.BarNarrow, objEditor.SparkType);

				Get<Button>(objEditor, "btnOK").PerformClick();
			}
			Assert.Equal("=SparkbarsNarrow(A1:A5)", mobjXL.get_Range("C1").FormulaLocal);
		}

		[Fact]
		public void UnlicensedEditorOffersNoColouredFormulaAndShowsResourceTexts()
		{
			Assert.Equal(Product.FREE, License.Product);
			using (SparkEdit objEditor = OpenEditor(null))
			{
				ToolStripComboBox cboGenerateAs = Get<ToolStripComboBox>(objEditor, "cboGenerateAs");
				// Only three ways to generate are offered at FREE, none of them a coloured
				// formula.
				Assert.Equal(new object[] { "Font", "Image", "Formula" }, cboGenerateAs.Items.Cast<object>());
				Assert.Equal("SparkMaker Free", objEditor.Text);

				// tips given by resource key (ctlAddress) and by resource id (ctlScaling)
				ctlRange objSource = Get<ctlAddress>(objEditor, "mctlAddress").Source;
				// The Source box's tip is longer when the box has the focus, so the expected text
				// follows HasFocus.
				string strTip = objSource.HasFocus
					? "Values the spark shows.\r\nSelect cells in Excel, or type a range, a name or numbers separated by spaces."
					: "Source: the values the spark shows";
				Assert.Equal(strTip, Get<ToolTip>(objSource, "mobjTip").GetToolTip(objSource.TxtBox));
				ctlRange objMax = Get<ctlBarsLines>(objEditor, "mctlBarsLines").Scaling.RangeMax;
				Assert.Equal("Maximum of the scale", Get<ToolTip>(objMax, "mobjTip").GetToolTip(objMax.TxtBox));
			}
		}

		[Fact]
		public void F11TogglesTheEditorAndItsAboutTextBetweenGermanAndEnglish()
		{
			using (SparkEdit objEditor = OpenEditor(null))
			{
				// F11 in the Source box, as its KeyDown handler receives it
				ctlRange objSource = Get<ctlAddress>(objEditor, "mctlAddress").Source;
				// The private KeyDown handler is invoked directly with an F11 KeyEventArgs, as the
				// text box would raise it.
				MethodInfo objKeyDown = typeof(ctlRange).GetMethod("txtAddress_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
				Action F11 = () => objKeyDown.Invoke(objSource, new object[] { objSource.TxtBox, new KeyEventArgs(Keys.F11) });
				Func<string> AboutText = () =>
				{
					string strText = null;
					// Armed before the menu click, since the About form is shown modally and its
					// text is read and the form closed from inside that loop.
					WhenShown<Form>(delegate(Form objAbout)
					{
						strText = objAbout.Controls["rtbReadMe"].Text;
						objAbout.Close();
					}, "About");
					Get<ToolStripMenuItem>(objEditor, "aboutToolStripMenuItem").PerformClick();
					return strText;
				};

				// Office's current folder is the user's documents: the German folder and the texts
				// are found beside SparkMaker.dll
				string strDir = Environment.CurrentDirectory;
				Environment.CurrentDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
				F11();
				try
				{
					Assert.Equal("Quelle:", objSource.Label);
					Assert.Equal("Abbrechen", Get<Button>(objEditor, "btnCancel").Text);
					Assert.Contains("SparkMaker erstellt Sparklines", AboutText());

					F11();
					Assert.Equal("Source:", objSource.Label);
					Assert.Equal("Cancel", Get<Button>(objEditor, "btnCancel").Text);
					Assert.Contains("SparkMaker makes sparklines", AboutText());
				}
				finally
				{
					// Toggles back if the test stopped while German was active, so later tests see
					// English labels.
					if (objSource.Label != "Source:") F11();
					Environment.CurrentDirectory = strDir;
				}
			}
		}

		[Theory]
		[InlineData("$C$1", "C1", true)]
		[InlineData("Sheet2!$A$1:$A$5", "Sheet2!A1:A5", true)]
		[InlineData("C1", "c1", false)]
		[InlineData("C1", "C2", false)]
		public void AddressesEqualWithOrWithoutDollars(string strAdd1, string strAdd2, bool bEqual)
		{
			// Dollar signs are ignored and a sheet prefix is compared with them removed; as the c1
			// case shows, letter case is not ignored.
			Assert.Equal(bEqual, Formula.AddressEquals(strAdd1, strAdd2));
		}

		[Theory]
		[InlineData("=Sparkline(A1:A5)", true)]
		[InlineData("=SparkMaker.Connect.SparkbarsColored(A1:A5,B1,3)", true)]
		[InlineData("=SparkbarsHor(0,10,A1,20)", true)]
		[InlineData("=SUM(A1:A5)", false)]
		[InlineData("Sparkline(A1:A5)", false)]
		[InlineData("=sparkline(A1:A5)", false)]
		[InlineData(null, false)]
		public void OnlySparkFunctionsAreFormulas(string strFormula, bool bIsFormula)
		{
			// A formula must start with "=" and call a spark function in the case shown, with or
			// without the SparkMaker.Connect prefix; a null formula is not one.
			Assert.Equal(bIsFormula, Formula.IsFormula(strFormula));
		}

		[Fact]
		public void ColourPickerReturnsTheWorkbookPaletteColourChosen()
		{
			// palette entry 10 changed in the workbook (BGR, as Excel keeps it)
			mobjXL.ActiveWorkbook.set_Colors(10, 0x123456);
			using (SparkEdit objEditor = OpenEditor(null))
			{
				objEditor.InsertType = InsertTypeEnum.Font;
				Get<ctlAddress>(objEditor, "mctlAddress").Source.Values = "A1:A5";
				ctlButton btnLast = Get<ctlBarsLines>(objEditor, "mctlBarsLines").Values.ButtonColLast;
				WhenShown<frmColPicker>(delegate(frmColPicker objPicker)
				{
					// Each palette button carries its palette index in Tag; the one tagged 10 is
					// clicked.
					foreach (Control objCtl in objPicker.Controls)
						if (10.Equals(objCtl.Tag))
							((Button)objCtl).PerformClick();
				});
				btnLast.Button.PerformClick();

				Assert.Equal(10, btnLast.ColIndex);
				// 0x123456 kept as BGR gives red 0x56, green 0x34 and blue 0x12. ToArgb compares
				// only the colour, since Color equality also compares how a colour was made.
				Assert.Equal(Color.FromArgb(0x56, 0x34, 0x12).ToArgb(), btnLast.Color.ToArgb());
			}
		}

		[Fact]
		public void NumberFormatChosenInDialogReachesTheSpark()
		{
			using (SparkEdit objEditor = OpenEditor(null))
			{
				objEditor.InsertType = InsertTypeEnum.Font;
				Get<ctlAddress>(objEditor, "mctlAddress").Source.Values = "A1:A5";
				ctlValues objValues = Get<ctlBarsLines>(objEditor, "mctlBarsLines").Values;

				WhenShown<frmNumFormat>(delegate(frmNumFormat objDlg)
				{
					((NumericUpDown)objDlg.Controls["nudDecimals"]).Value = 2;
					((CheckBox)objDlg.Controls["chkGroupSep"]).Checked = false;
					((CheckBox)objDlg.Controls["chkSourceCellFormat"]).Checked = false;
					((Button)objDlg.Controls["btnOK"]).PerformClick();
				});
				// The link's private handler is invoked with null sender and args; the dialog it
				// opens is answered by the WhenShown action above.
				objValues.GetType().GetMethod("lnkValues_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(objValues, new object[] { null, null });

				string strSep = CultureInfo.InstalledUICulture.NumberFormat.CurrencyDecimalSeparator;
				// With 2 decimals, no group separator and the source cell format off, 2000.25 is
				// shown as 2000 and 25 joined by the installed culture's currency decimal
				// separator.
				Assert.Equal(" 2000" + strSep + "25", Get<Spark>(objEditor, "mobjSpark").LastValString);
			}
		}

		[Fact]
		public void NumberFormatChosenForHorizontalBarsIsKeptByThePanel()
		{
			// FormatInfo.ScaleDownFactor is static, and the dialog's scale-down value can change
			// it; the old value is kept and written back in finally.
			PropertyInfo objScaleDown = typeof(SparkEdit).Assembly.GetType("SparkLines.FormatInfo").GetProperty("ScaleDownFactor");
			object objOldScaleDown = objScaleDown.GetValue(null);
			using (SparkEdit objEditor = OpenEditor(null))
			{
				ctlHorBars objHorBars = Get<ctlHorBars>(objEditor, "mctlHorBars");
				try
				{
					WhenShown<frmNumFormat>(delegate(frmNumFormat objDlg)
					{
						((NumericUpDown)objDlg.Controls["nudDecimals"]).Value = 2;
						((CheckBox)objDlg.Controls["chkGroupSep"]).Checked = false;
						((CheckBox)objDlg.Controls["chkSourceCellFormat"]).Checked = false;
						((NumericUpDown)objDlg.Controls["nudScaleDown"]).Value = 0.5m;
						((Button)objDlg.Controls["btnOK"]).PerformClick();
					});
					typeof(ctlHorBars).GetMethod("lnkVal_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(objHorBars, new object[] { null, null });

					// The panel keeps each setting chosen in the dialog: 2 decimals, the source
					// cell format off and a scale-down of 0.5.
					Assert.Equal(2, objHorBars.NumFormat.CurrencyDecimalDigits);
					Assert.False(objHorBars.UseSourceCellFormat);
					Assert.Equal(0.5, objHorBars.ScaleDownFactor);
				}
				finally
				{
					objScaleDown.SetValue(null, objOldScaleDown);
				}
			}
		}

		[Fact]
		public void HorizontalBarsRangeSavedOnCloseIsReadBackOnOpen()
		{
			// SaveBeforeClose is forced to 1 so closing the editor writes its settings; the old
			// value, 0 if absent, is written back afterwards.
			RegistryKey objKey = Registry.CurrentUser.CreateSubKey(@"Software\Pelmerel & Company\SparkMaker4");
			object objOldSave = objKey.GetValue("SaveBeforeClose", 0);
			objKey.SetValue("SaveBeforeClose", 1);
			try
			{
				// closing the editor writes the settings, opening it reads them back
				using (SparkEdit objEditor = OpenEditor(null))
				{
					ctlScaling objScaling = Get<ctlHorBars>(objEditor, "mctlHorBars").Scaling;
					objScaling.RangeMin.Values = "-3";
					objScaling.RangeMax.Values = "12";
					objEditor.Close();
				}
				using (SparkEdit objEditor = OpenEditor(null))
				{
					ctlScaling objScaling = Get<ctlHorBars>(objEditor, "mctlHorBars").Scaling;
					Assert.Equal("-3", objScaling.RangeMin.Values);
					Assert.Equal("12", objScaling.RangeMax.Values);
					// Reading back a minimum and maximum also sets the scaling to user-defined.
					Assert.Equal(ScalingEnum.UserDef, objScaling.Scaling);
				}
			}
			finally
			{
				// the editor closes its handle of the key, which under Mono closes this one too
				objKey = Registry.CurrentUser.CreateSubKey(@"Software\Pelmerel & Company\SparkMaker4");
				objKey.SetValue("SaveBeforeClose", objOldSave);
				// The saved HorBars\Scaling subtree is removed so later editors do not read -3 and
				// 12.
				objKey.DeleteSubKeyTree(@"HorBars\Scaling", false);
				objKey.Close();
			}
		}

		[Fact]
		public void SourceCheckedOnDemandRejectsInvalidTextWhileInputChecksAreOff()
		{
			using (SparkEdit objEditor = OpenEditor(null))
			{
				ctlAddress objAddress = Get<ctlAddress>(objEditor, "mctlAddress");
				bool bCheck = ctlRange.CheckInput;
				Timer objWait = null;
				try
				{
					// With CheckInput off, setting Values takes the invalid text without checking
					// it; CheckSource then checks it on demand.
					ctlRange.CheckInput = false;
					objAddress.Source.Values = "A1:A5:B";
					// the hint for invalid text, closed here if the mouse doesn't close it
					objWait = WhenShown<frmInfo>(delegate(frmInfo objInfo) { objInfo.Close(); });
					objAddress.CheckSource();

					// The invalid text "A1:A5:B" is rejected and the box is emptied.
					Assert.Equal("", objAddress.Source.Values);
					// Checking on demand leaves the static switch as it was.
					Assert.False(ctlRange.CheckInput);
				}
				finally
				{
					// Disposed in case the hint never showed and the timer is still running.
					objWait.Dispose();
					ctlRange.CheckInput = bCheck;
				}
			}
		}

		[Fact]
		public void HintClosesWhenTheMouseMovesAwayFromWhereItOpened()
		{
			using (SparkEdit objEditor = OpenEditor(null))
			{
				ctlRange objSource = Get<ctlAddress>(objEditor, "mctlAddress").Source;
				bool bShown = false, bStillOpen = false;
				Timer objLater = new Timer();
				// The pointer is parked at 0,0 and pending messages handled first, so the hint
				// records that position when it opens.
				Cursor.Position = new Point(0, 0);
				Application.DoEvents();
				Timer objWait = WhenShown<frmInfo>(delegate(frmInfo objInfo)
				{
					bShown = true;
					// the pointer moves onto the hint, far from where it was when the hint opened
					Cursor.Position = objInfo.PointToScreen(new Point(objInfo.ClientSize.Width - 5, objInfo.ClientSize.Height / 2));
					// A fallback closes the hint after one second. bStillOpen is set only if the
					// hint was still open then, and the test expects it to stay false.
					objLater.Interval = 1000;
					objLater.Tick += delegate
					{
						objLater.Stop();
						bStillOpen = true;
						objInfo.Close();
					};
					objLater.Start();
				});
				// Setting invalid text shows the hint. The asserts rely on the hint having opened
				// and closed by the time this setter returns.
				objSource.Values = "A1:A5:B";
				objWait.Dispose();
				objLater.Dispose();

				Assert.True(bShown);
				Assert.False(bStillOpen);
			}
		}

		[Fact]
		public void CellsSelectedOnASheetNamedWithASpaceAreWrittenAsAQuotedAddress()
		{
			Excel.Range objCell = mobjXL.get_Range("C1");
			// The added sheet becomes the active one, so C1's sheet is activated again before the
			// editor opens.
			Excel.Worksheet objData = (Excel.Worksheet)mobjXL.ActiveWorkbook.Worksheets.Add();
			objData.Name = "My Data";
			objCell.Worksheet.Activate();
			// a hint for text taken as invalid is closed here
			Timer objWait = WhenShown<frmInfo>(delegate(frmInfo objInfo) { objInfo.Close(); });
			try
			{
				using (SparkEdit objEditor = OpenEditor("=Sparkline(A1:A5)"))
				{
					ctlRange objSource = Get<ctlAddress>(objEditor, "mctlAddress").Source;
					// With the Source box focused, cells are selected on the other sheet and the
					// selection event is raised as Excel would raise it; the editor takes the
					// selection into Source.
					objSource.TxtBox.Focus();
					Excel.Range objSelection = objData.get_Range("A1:A5");
					objSelection.Select();
					mobjXL.RaiseSheetSelectionChange(objData, objSelection);

					Get<Button>(objEditor, "btnOK").PerformClick();
				}
				// The sheet name holds a space, so the address is written with the name in single
				// quotes.
				Assert.Equal("=Sparkline('My Data'!A1:A5)", objCell.FormulaLocal);
				// and read back when the editor opens on the cell again
				using (SparkEdit objEditor = new SparkEdit(mobjXL, objCell))
					Assert.Equal("'My Data'!A1:A5", Get<ctlAddress>(objEditor, "mctlAddress").Source.Values);
			}
			finally
			{
				objWait.Dispose();
			}
		}

		[Fact]
		public void ImageIsPastedAtTheTargetCell()
		{
			// opened on the active cell, as SparkMaker4 opens it; Image is offered at FREE
			mobjXL.get_Range("C1").Select();
			using (SparkEdit objEditor = OpenEditor(null))
			{
				objEditor.InsertType = InsertTypeEnum.Image;
				Get<ctlAddress>(objEditor, "mctlAddress").Source.Values = "A1:A5";
				Assert.Equal("C1", Get<ctlAddress>(objEditor, "mctlAddress").Target.Values);
				// The preview's size is taken before OK so it can be compared with the inserted
				// picture.
				Image objSpark = Get<ctlPreview>(objEditor, "mctlPreview").PicBox.Image;
				Size objSize = objSpark.Size;

				Get<Button>(objEditor, "btnOK").PerformClick();

				// Exactly one picture is on the sheet. It sits at C1 at the preview's size, and
				// C1's value stays empty.
				Excel.Picture objPic = Assert.Single(((Excel.Worksheet)mobjXL.ActiveSheet).Pictures);
				Assert.Equal("$C$1", objPic.TopLeftCell.get_Address());
				Assert.True(objSize.Width > 0 && objSize.Height > 0);
				Assert.Equal(objSize, new Size(objPic.Width, objPic.Height));
				Assert.Null(mobjXL.get_Range("C1").Value2);
			}
		}

		[Fact]
		public void SavedLicenceKeyGoesToTheLicenceFileAndIsRequestedAgain()
		{
			using (LicenseDlg objDlg = new LicenseDlg())
			{
				objDlg.Show();
				// lservrc in SparkMaker.dll's folder, joined with '\' as on Windows (MONO_IOMAP maps it)
				string strFile = (string)typeof(LicenseDlg).GetMethod("LicenseFileName", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objDlg, null);
				string strDir = Path.GetDirectoryName(typeof(Connect).Assembly.Location);
				Assert.Equal(Path.Combine(strDir, "lservrc"), strFile.Replace('\\', Path.DirectorySeparatorChar));

				// files already there are put back afterwards
				string[] strFiles = { strFile, strFile + ".old" };
				// A null entry marks a file that did not exist and is deleted afterwards; other
				// files get their bytes back.
				byte[][] objKept = strFiles.Select(strF => File.Exists(strF) ? File.ReadAllBytes(strF) : null).ToArray();
				// the licence's row, replaced when the licence is requested again
				DataRow objRow = LicenseManager.Features.Feature.Select("Name='BC-SPM'")[0];
				try
				{
					// An old key is written first, so saving must move it to the .old file.
					File.WriteAllText(strFile, "OLD-KEY");
					Get<TextBox>(objDlg, "txtLicense").Text = "NEW-KEY";
					typeof(LicenseDlg).GetMethod("lnkSaveLic_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(objDlg, new object[] { null, null });

					Assert.Equal("NEW-KEY", File.ReadAllText(strFile));
					Assert.Equal("OLD-KEY", File.ReadAllText(strFile + ".old"));
					// The old row is detached from the feature table, which shows the licence was
					// requested again after the save.
					Assert.Equal(DataRowState.Detached, objRow.RowState);
					Assert.True(LicenseManager.Used);
					Assert.Equal(License.Status(), Get<TextBox>(objDlg, "txtStatus").Text);
					Assert.Contains("No licence for feature", License.Status());
					// The new key grants no licence, so the status names the missing feature and
					// the product stays Free.
					Assert.Equal(Product.FREE, License.Product);
				}
				finally
				{
					// Restores both files: deleted if they were absent, rewritten with the kept
					// bytes otherwise.
					for (int i = 0; i < strFiles.Length; i++)
						if (objKept[i] == null) File.Delete(strFiles[i]);
						else File.WriteAllBytes(strFiles[i], objKept[i]);
				}
			}
		}
	}
}
