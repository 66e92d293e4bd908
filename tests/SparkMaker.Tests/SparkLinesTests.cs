using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SparkLines;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace SparkMaker.Tests
{
	// 004's own parts: the spark text and fonts, the trend's F test, the dialog's strings.
	public class SparkLinesTests
	{
		static Spark MakeSpark(SparkTypeEnum type, bool bTrend, params double[] dValues)
		{
			// as Connect.OnConnection; the refused licence leaves FREE, under which values encode
			License.Request();
			Spark objSpark = new Spark();
			objSpark.SparkType = type;
			objSpark.ShowTrend = bTrend;
			objSpark.InValues = dValues;
			return objSpark;
		}

		[Fact]
		public void BarAndLineSparksGiveTheirCodesInTheirFonts()
		{
			// 1 2 4 from zero: bars at 50, 100, 200 of 200; a line through 12, 24, 49 of 49 keeps
			// only its two segments (no point shown)
			Spark objBar = MakeSpark(SparkTypeEnum.Bar, false, 1, 2, 4);
			Assert.Equal("\ue033\ue065\ue0c9", objBar.SparkAsString);
			Assert.Equal("Pelmerel SparkFonts 5 Bars", objBar.GetFont(0, 19).Name);

			Spark objLine = MakeSpark(SparkTypeEnum.Line, false, 1, 2, 4);
			Assert.Equal("\ue318\ue631", objLine.SparkAsString);
			Assert.Equal("Pelmerel SparkFonts 5 Lines", objLine.GetFont(0, 19).Name);
		}

		[Fact]
		public void TrendArrowOnlyWhenFTestIsSignificant()
		{
			// F = 169 over F(1,3) = 10.13: an arrow of 44 degrees, char 68 - 9
			Spark objSpark = MakeSpark(SparkTypeEnum.Line, true, 1, 2, 4, 5, 6);
			Assert.False(objSpark.NoTrend);
			Assert.Equal(" ;", objSpark.Trend);
			Assert.Equal("Pelmerel SparkFonts 4 - Misc", objSpark.TrendFont.Name);

			// F = 9 is below F(1,3) = 10.13 (though above F(1,4) and the large-n 3.84)
			objSpark = MakeSpark(SparkTypeEnum.Bar, true, 1, 2, 4, 5, 4);
			Assert.True(objSpark.NoTrend);
			Assert.Equal(" n.s.", objSpark.Trend);

			// two points leave no degree of freedom: undecidable
			objSpark = MakeSpark(SparkTypeEnum.Line, true, 1, 9);
			Assert.True(objSpark.NoTrend);
		}

		static void AssertNoResPlaceholder(Control objParent)
		{
			foreach (Control objCtl in objParent.Controls)
			{
				Assert.DoesNotContain("Res ", objCtl.Text);
				ComboBox objCbo = objCtl as ComboBox;
				if (objCbo != null)
					foreach (object obj in objCbo.Items) Assert.DoesNotContain("Res ", obj.ToString());
				AssertNoResPlaceholder(objCtl);
			}
		}

		static void AssertNoResPlaceholder(Menu.MenuItemCollection objItems)
		{
			foreach (MenuItem objItem in objItems)
			{
				Assert.DoesNotContain("Res ", objItem.Text);
				AssertNoResPlaceholder(objItem.MenuItems);
			}
		}

		[Fact]
		public void DialogOpensWithEnglishLabels()
		{
			// as OfficeHost.InitSparkMaker opens it for Excel
			using (SparkLines.SparkMaker objDlg = new SparkLines.SparkMaker())
			{
				objDlg.WhichHost = WhichHostEnum.Excel;
				objDlg.Show();
				Assert.Equal("Insert", objDlg.Controls.Find("btnInsert", true)[0].Text);
				Assert.DoesNotContain("Res ", objDlg.Text);
				AssertNoResPlaceholder(objDlg);
				AssertNoResPlaceholder(objDlg.Menu.MenuItems);
			}
		}

		[Fact]
		public void GermanMenuItemSwitchesTheDialogToGermanAndEnglishBack()
		{
			using (SparkLines.SparkMaker objDlg = new SparkLines.SparkMaker())
			{
				objDlg.WhichHost = WhichHostEnum.Excel;
				objDlg.Show();
				Control lblSparkType = objDlg.Controls.Find("lblSparkType", true)[0];
				MenuItem mnuSettings = objDlg.Menu.MenuItems[0];
				Func<string, MenuItem> Menu = strName => (MenuItem)typeof(SparkLines.SparkMaker)
					.GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objDlg);

				// Office's current folder is the user's documents: the German folder is found beside
				// SparkMaker.dll
				string strDir = Environment.CurrentDirectory;
				Environment.CurrentDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
				Menu("mnuLngDE").PerformClick();
				try
				{
					Assert.Equal("Sparkline-Typ:", lblSparkType.Text);
					Assert.Equal("Einstellungen", mnuSettings.Text);
					Assert.True(Menu("mnuLngDE").Checked);
				}
				finally
				{
					Menu("mnuLngEN").PerformClick();
					Environment.CurrentDirectory = strDir;
				}
				Assert.Equal("Sparkline type:", lblSparkType.Text);
				Assert.Equal("Settings", mnuSettings.Text);
			}
		}

		[Fact]
		public void ImageInsertPastesThePreviewPictureAtTheActiveCell()
		{
			License.Request();
			Excel.Application objXL = new Excel.Application();
			Excel.Worksheet objSheet = (Excel.Worksheet)objXL.ActiveSheet;
			objXL.get_Range("A1").Value2 = 1.0;
			objXL.get_Range("A2").Value2 = 2.0;
			objXL.get_Range("A3").Value2 = 4.0;
			objXL.get_Range("A1:A3").Select();

			// as OfficeHost.InitSparkMaker and the SparkMaker3 click open it for Excel: its
			// BeforeInsert hands over the active cell, the selected numbers come one to a line
			using (SparkLines.SparkMaker objDlg = new SparkLines.SparkMaker())
			{
				objDlg.WhichHost = WhichHostEnum.Excel;
				objDlg.BeforeInsert += delegate { objDlg.XLRange = objXL.ActiveCell; };
				objDlg.Show();
				objDlg.XLRange = objXL.ActiveCell;
				objDlg.BarText = objDlg.LinesText = "1\r\n2\r\n4";

				// the user picks the cell for the spark, Image, then Insert
				objXL.get_Range("C2").Select();
				((RadioButton)objDlg.Controls.Find("radAsImage", true)[0]).PerformClick();
				Image objSpark = ((PictureBox)objDlg.Controls.Find("mpicPreview", true)[0]).Image;
				((Button)objDlg.Controls.Find("btnInsert", true)[0]).PerformClick();

				Excel.Picture objPic = Assert.Single(objSheet.Pictures);
				Assert.Equal("$C$2", objPic.TopLeftCell.get_Address());
				Assert.True(objSpark.Width > 0 && objSpark.Height > 0);
				Assert.Equal(objSpark.Width, objPic.Width);
				Assert.Equal(objSpark.Height, objPic.Height);
				Assert.Null(objXL.get_Range("C2").Value2);
			}
		}

		[Fact]
		public void PreviewRedrawReleasesTheImageItReplaces()
		{
			License.Request();
			using (SparkLines.SparkMaker objDlg = new SparkLines.SparkMaker())
			{
				objDlg.WhichHost = WhichHostEnum.Excel;
				objDlg.Show();
				PictureBox objPreview = (PictureBox)objDlg.Controls.Find("mpicPreview", true)[0];
				objDlg.BarText = "1\r\n2\r\n4";
				Image objOld = objPreview.Image;
				Assert.NotNull(objOld);

				// the user types one more value: the preview is drawn again
				objDlg.BarText = "1\r\n2\r\n4\r\n3";
				Assert.NotSame(objOld, objPreview.Image);
				// the replaced picture is released: a disposed image has no size left
				Assert.Throws<ArgumentException>(() => objOld.Width);
			}
		}
	}
}
