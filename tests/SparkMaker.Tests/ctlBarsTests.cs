/*
 * Drives the dialog's bar panel the way an Excel user would. Values typed into the panel are
 * inserted into Excel's active cell as bar-font text. A per-mille sign chosen as a special
 * character follows the last value as written. The bar and line panels' scale maxima come back
 * separately after a close and reopen through the registry. ShowBarsDialog opens the dialog for
 * Excel on the first spark type.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using SparkLines;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace SparkMaker.Tests
{
	public class ctlBarsTests
	{
		/// <summary>
		/// Searches nested controls and takes the first match; an absent name throws on the empty
		/// array instead of returning null.
		/// </summary>
		static Control Find(Control objParent, string strName)
		{
			return objParent.Controls.Find(strName, true)[0];
		}

		/// <summary>The dialog set up as OfficeHost.InitSparkMaker and SetSelection do, on Bars.</summary>
		static SparkLines.SparkMaker ShowBarsDialog(Excel.Application objXL)
		{
			var objDlg = new SparkLines.SparkMaker();
			objDlg.WhichHost = WhichHostEnum.Excel;
			// The cell is read when Insert fires, so the target is whichever cell is active then.
			objDlg.BeforeInsert += (s, e) => objDlg.XLRange = objXL.ActiveCell;
			objDlg.Show();
			((ComboBox)Find(objDlg, "cboSparkType")).SelectedIndex = 0;
			return objDlg;
		}

		[Fact]
		public void BarsTypedInDialogAreInsertedAsBarFontText()
		{
			// as Connect.OnConnection; the refused licence leaves FREE
			License.Request();
			Excel.Application objXL = new Excel.Application();
			Excel.Range objCell = objXL.ActiveCell;

			using (var objDlg = ShowBarsDialog(objXL))
			{
				ctlBars objBars = (ctlBars)Find(objDlg, "ctlBars");
				Find(objBars, "txtValues").Text = "3 5 -2 8 1";
				((Button)Find(objDlg, "btnInsert")).PerformClick();

				// bars have no line/point style and no deviation band
				Assert.True(objBars.Visible);
				Assert.False(Find(objBars, "pnlRepresentation").Visible);
				Assert.False(Find(objBars, "numStdDev").Visible);
			}

			// The expected text comes from a separate Spark fed the same string, so the check
			// follows the spark's own encoding instead of fixed characters.
			Spark objSpark = new Spark();
			objSpark.SparkType = SparkTypeEnum.Bar;
			objSpark.InString = "3 5 -2 8 1";
			string strText = objSpark.SparkAsString;
			Assert.Equal(5, strText.Length);
			// FormulaR1C1 gives the inserted text, and each of its five characters must carry the
			// bar font.
			Assert.Equal(strText, (string)objCell.FormulaR1C1);
			for (int i = 1; i <= 5; i++)
				Assert.Equal("Pelmerel SparkFonts 5 Bars", objCell.get_Characters(i, 1).Font.Name.ToString());
		}

		[Fact]
		public void PerMilleSymbolAfterTheLastValueIsWrittenAsIs()
		{
			License.Request();
			Excel.Application objXL = new Excel.Application();
			Excel.Range objCell = objXL.ActiveCell;

			using (var objDlg = ShowBarsDialog(objXL))
			{
				ctlBars objBars = (ctlBars)Find(objDlg, "ctlBars");
				Find(objBars, "txtValues").Text = "3 5 -2 8 1";
				((CheckBox)Find(objBars, "chkLastVal")).Checked = true;
				((RadioButton)Find(objBars, "radAfter")).Checked = true;
				((ComboBox)Find(objBars, "cboSpecialChars")).SelectedItem = "\u2030";
				((Button)Find(objDlg, "btnInsert")).PerformClick();
			}

			// the last value 1 with the per-mille sign after it, not 1000
			Assert.EndsWith(" 1\u2030", (string)objCell.FormulaR1C1);
		}

		[Fact]
		public void BarAndLineSettingsAreSavedApart()
		{
			// This key is in the current user's hive, and SaveBeforeClose 1 is what makes
			// disposing the first dialog store the maxima.
			RegistryKey objKey = Registry.CurrentUser.CreateSubKey(@"Software\Pelmerel & Company\SparkMaker");
			objKey.SetValue("SaveBeforeClose", 1);
			try
			{
				// closing the dialog writes the panels' settings, opening it reads them back
				using (var objDlg = new SparkLines.SparkMaker())
				{
					((ctlBars)Find(objDlg, "ctlBars")).ScaleMax = 7;
					((ctlLines)Find(objDlg, "ctlLines")).ScaleMax = 3;
				}
				using (var objDlg = new SparkLines.SparkMaker())
				{
					Assert.Equal(7m, ((ctlBars)Find(objDlg, "ctlBars")).ScaleMax);
					Assert.Equal(3m, ((ctlLines)Find(objDlg, "ctlLines")).ScaleMax);
				}
			}
			finally
			{
				// Set back to 0 whether or not the assertions pass.
				Registry.CurrentUser.CreateSubKey(@"Software\Pelmerel & Company\SparkMaker").SetValue("SaveBeforeClose", 0);
			}
		}
	}
}
