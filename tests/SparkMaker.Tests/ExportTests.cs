using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SparkMaker.Tests
{
	// HTML export from the SparkMaker dialog: its menu opens ExportHTML, where the folder and
	// file are typed and Export is clicked; the dialog's handler writes the strip and the page.
	public class ExportTests
	{
		// exports the preview of some bar values into a new temporary folder; returns the folder
		private static string ExportFromDialog(string strFile)
		{
			string strPath = Path.Combine(Path.GetTempPath(), "sm-export-" + Guid.NewGuid().ToString("N"));
			using (SparkLines.SparkMaker objDlg = new SparkLines.SparkMaker())
			{
				((ComboBox)objDlg.Controls.Find("cboSparkType", true)[0]).SelectedIndex = 0;
				objDlg.BarText = "3,1,4,1,5,9,2,6";
				objDlg.PreviewSpark();

				Timer objTimer = new Timer();
				objTimer.Interval = 100;
				objTimer.Tick += delegate
				{
					Form objExport = Application.OpenForms["ExportHTML"];
					if (objExport == null) return;
					objTimer.Stop();
					objExport.Controls["txtPath"].Text = strPath;
					objExport.Controls["txtFile"].Text = strFile;
					((Button)objExport.Controls["btnExport"]).PerformClick();
				};
				objTimer.Start();
				MenuItem mnuExport = (MenuItem)typeof(SparkLines.SparkMaker).GetField("mnuExportHtml",
					BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objDlg);
				mnuExport.PerformClick();
				objTimer.Dispose();
			}
			return strPath;
		}

		[Fact]
		public void ExportWritesPageAndImage()
		{
			string strPath = ExportFromDialog("ticker.htm");
			try
			{
				string strPng = Path.Combine(Path.Combine(strPath, "images"), "mysparkticker0.png");
				string strPage = File.ReadAllText(Path.Combine(strPath, "ticker.htm"));
				using (Bitmap objPng = new Bitmap(strPng))
				{
					Assert.True(objPng.Width > 0);
					Assert.Contains(string.Format("<img src=\"./images/mysparkticker0.png\" width=\"{0}\" height=\"{1}\"",
						objPng.Width, objPng.Height), strPage);
				}
				Assert.Contains("scrollamount=\"5\"", strPage);
			}
			finally
			{
				Directory.Delete(strPath, true);
			}
		}

		// with no file name the page is the folder itself, which is no file: nothing is written
		[Fact]
		public void ExportWithoutFileWritesNothing()
		{
			string strPath = ExportFromDialog("");
			try
			{
				Assert.Empty(Directory.GetFiles(strPath, "*", SearchOption.AllDirectories));
			}
			finally
			{
				Directory.Delete(strPath, true);
			}
		}
	}
}
