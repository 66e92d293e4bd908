using System;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace SparkMaker.Tests
{
	/// <summary>
	/// Connect's worksheet functions as Excel calls them: the values sit in cells, Caller is the
	/// formula cell while the function runs, the cell then shows the result, and the sheet's
	/// calculate event follows.
	/// </summary>
	public class WorksheetFunctionsTests
	{
		private const string LinesFont = "Pelmerel SparkFonts 5 Lines";
		// Sparkline of 1, 3, 2: the two line segments (16 -> 49, 49 -> 32 on the 0..49 grid).
		private const string Line132 = "\ue431\uec60";

		private Excel.Application mobjApp = new Excel.Application();
		private Excel.Worksheet mobjSheet;
		private Connect mobjConnect = new Connect();

		public WorksheetFunctionsTests()
		{
			mobjSheet = (Excel.Worksheet)mobjApp.ActiveSheet;
			Array objCustom = new object[0];
			mobjConnect.OnConnection(mobjApp, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref objCustom);
		}

		private Excel.Range Cells(string strAddress, params object[] objValues)
		{
			Excel.Range objRange = mobjSheet.get_Range(strAddress, Type.Missing);
			int i = 0;
			foreach (Excel.Range objCell in objRange) objCell.Value2 = objValues[i++];
			return objRange;
		}

		// Excel calculating the formula in strCaller; the calculate event is left to the test.
		private string Calc(string strCaller, Func<string> objFunction)
		{
			Excel.Range objCaller = mobjSheet.get_Range(strCaller, Type.Missing);
			objCaller.Formula = "=Spark()";
			mobjApp.Caller = objCaller;
			string strResult = objFunction();
			mobjApp.Caller = null;
			objCaller.SetFormulaResult(strResult);
			return strResult;
		}

		[Fact]
		public void PlainFunctionReturnsSparkAndFormatsCallerAfterCalculate()
		{
			Excel.Range objSrc = Cells("A1:A3", 1d, 3d, 2d);
			Excel.Range objCaller = mobjSheet.get_Range("B1", Type.Missing);

			Assert.Equal(Line132, Calc("B1", () => mobjConnect.Sparkline(objSrc)));
			Assert.Equal("Arial", objCaller.Font.Name);
			mobjApp.RaiseSheetCalculate(mobjSheet);
			Assert.Equal(LinesFont, objCaller.Font.Name);
		}

		[Fact]
		public void BelowBasicABarCallerGetsOnlyTheLegendFont()
		{
			Excel.Range objSrc = Cells("A1:A3", 1d, 3d, 2d);
			Calc("B1", () => mobjConnect.Sparkbars(objSrc));
			mobjApp.RaiseSheetCalculate(mobjSheet);

			Assert.Equal(new System.Drawing.Font("Tahoma", 10).Name, mobjSheet.get_Range("B1", Type.Missing).Font.Name);
		}

		[Fact]
		public void ScaledFunctionUsesGivenMinAndMax()
		{
			Excel.Range objSrc = Cells("A1:A3", 10d, 20d, 30d);
			Excel.Range objMin = Cells("C1", 5d);

			// 10, 20, 30 on 5..105 are bars 10, 30, 50 of 200.
			Assert.Equal("\ue00b\ue01f\ue033", Calc("B1", () => mobjConnect.SparkbarsScaled(objMin, 105d, objSrc)));
		}

		[Fact]
		public void SourcesAreJoinedInOrder()
		{
			Excel.Range objSrc1 = Cells("C1", 1d), objSrc2 = Cells("C2:C3", 3d, 2d);

			Assert.Equal(Line132, Calc("B1", () => mobjConnect.Sparkline(objSrc1, objSrc2)));
		}

		[Fact]
		public void TextCellAmongSourcesIsSkipped()
		{
			Excel.Range objSrc = Cells("A1:A4", 1d, "n/a", 3d, 2d);

			Assert.Equal(Line132, Calc("B1", () => mobjConnect.Sparkline(objSrc)));
		}

		[Fact]
		public void ColoredFunctionWritesTargetAfterCalculateAndReturnsName()
		{
			Excel.Range objSrc = Cells("A1:A3", 1d, 3d, 2d);
			Excel.Range objTgt = mobjSheet.get_Range("D1", Type.Missing);

			Assert.Equal("{SparkbarsColored}", Calc("B1", () => mobjConnect.SparkbarsColored(objSrc, objTgt)));
			Assert.Null(objTgt.Value2);
			mobjApp.RaiseSheetCalculate(mobjSheet);
			// The licence server stand-in refuses, so the target shows the licence notice.
			Assert.Equal("#LICENSE!", objTgt.Value2);
		}
	}
}
