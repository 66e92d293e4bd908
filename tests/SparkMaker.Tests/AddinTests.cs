/*
 * Drives the add-in through the calls Office makes on an Excel application, and once on a Word
 * one: connection, startup, then clicks and sheet events, then shutdown. The tests check the
 * command bar controls, the context menu caption, double-click handling, the editor and dialog
 * forms, the licence use count and COM registration. Load and Shutdown keep that call order. Every
 * test pairs them, because OfficeHost.ButtonLoaded and the Connect instance counter are static and
 * would otherwise carry into the next test. Registry keys and values a test creates are removed or
 * restored in its finally block.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Pelmerel.Licensing;
using SparkEditor;
using Xunit;
using Office = Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;

namespace SparkMaker.Tests
{
	/// <summary>
	/// The add-in as Office loads it: new Connect(), OnConnection, OnStartupComplete, then the
	/// user's clicks and the host's events, and OnBeginShutdown. The licence server stand-in refuses,
	/// so this runs as SparkMaker Free. Each test shuts its add-in down: ButtonLoaded is static.
	/// </summary>
	public class AddinTests
	{
		/// <summary>
		/// Created under HKEY_USERS before Load by the tests that use the SparkMaker3 button, and
		/// deleted in their finally blocks.
		/// </summary>
		const string cShow3x = @".DEFAULT\Software\Pelmerel & Company\SparkMaker\Show3xButton";
		/// <summary>
		/// The empty custom array passed by ref to every host callback; it is static so the static
		/// helpers can share it.
		/// </summary>
		static Array mobjCustom = new object[0];

		/// <summary>
		/// xUnit builds a new instance of the class for every test, so each test gets a fresh Excel
		/// application and sheet.
		/// </summary>
		Excel.Application mobjXL = new Excel.Application();
		Excel.Worksheet mobjSheet;

		public AddinTests()
		{
			// A1:A3 hold two numbers and a text, and B1 holds a Sparkline formula over them; the
			// click and double-click tests use B1 as a cell with a spark.
			mobjSheet = (Excel.Worksheet)mobjXL.ActiveSheet;
			mobjXL.get_Range("A1").Value2 = 1.5;
			mobjXL.get_Range("A2").Value2 = 2.0;
			// A text among the numbers: the SparkMaker3 test expects only 1.5 and 2 back from
			// A1:A3.
			mobjXL.get_Range("A3").Value2 = "x";
			mobjXL.get_Range("B1").Formula = "=Sparkline(A1:A3)";
		}

		static Connect Load(object objApp)
		{
			Connect objConnect = new Connect();
			// Called as at Office startup, with ext_cm_Startup, and followed by OnStartupComplete
			// in the same order the host uses.
			objConnect.OnConnection(objApp, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref mobjCustom);
			objConnect.OnStartupComplete(ref mobjCustom);
			return objConnect;
		}

		static void Shutdown(Connect objConnect)
		{
			objConnect.OnBeginShutdown(ref mobjCustom);
		}

		/// <summary>
		/// Searches every bar and returns the first control with that caption, or null; the Word
		/// test relies on the null result.
		/// </summary>
		static Office.CommandBarButton Button(Office.CommandBars objBars, string strCaption)
		{
			foreach (Office.CommandBar objBar in objBars)
				foreach (Office.CommandBarControl objCtl in objBar.Controls)
					if (objCtl.Caption == strCaption) return (Office.CommandBarButton)objCtl;
			return null;
		}

		/// <summary>
		/// Sums the controls of all bars; tests compare this total before and after Load to see
		/// exactly three controls added.
		/// </summary>
		static int ControlCount(Office.CommandBars objBars)
		{
			return objBars.Cast<Office.CommandBar>().Sum(objBar => objBar.Controls.Count);
		}

		static T OpenForm<T>() where T : Form
		{
			return Application.OpenForms.OfType<T>().FirstOrDefault();
		}

		/// <summary>The licence reminder (a modal LicenseDlg) is closed once its loop shows it.</summary>
		static void CloseReminder()
		{
			// Must be started before the click that opens the reminder: its ticks, every 50 ms,
			// run inside the dialog's modal loop and stop on the first tick that finds the dialog
			// visible.
			Timer objTimer = new Timer();
			objTimer.Interval = 50;
			objTimer.Tick += delegate
			{
				LicenseDlg objDlg = OpenForm<LicenseDlg>();
				if (objDlg != null && objDlg.Visible)
				{
					objTimer.Stop();
					objDlg.Close();
				}
			};
			objTimer.Start();
		}

		[Fact]
		public void LoadAddsTheButtonsOnceAndShutdownHidesThem()
		{
			Office.CommandBars objBars = mobjXL.CommandBars;
			// Counted before any Load, so nBefore + 3 means the add-in added exactly three
			// controls.
			int nBefore = ControlCount(objBars);
			Registry.Users.CreateSubKey(cShow3x);
			try
			{
				Connect objFirst = Load(mobjXL);
				Assert.True(OfficeHost.ButtonLoaded);
				Assert.True(Button(objBars, "SparkMaker3").Enabled);
				Assert.True(Button(objBars, "SparkMaker4").Enabled);
				Assert.True(objBars["SparkMaker4"].Visible);
				// Held from the first load so the later asserts see the same control hidden by
				// shutdown and shown again by the next load.
				Office.CommandBarControl objEdit = objBars["Cell"].Controls["Insert Sparkline..."];
				Assert.Equal(nBefore + 3, ControlCount(objBars));

				// A second load with the first still connected must not add the controls again;
				// the count stays at nBefore + 3.
				Load(mobjXL);
				Assert.Equal(nBefore + 3, ControlCount(objBars));

				// The user hides the bar; shutdown keeps that for the next load.
				objBars["SparkMaker4"].Visible = false;
				Shutdown(objFirst);
				Assert.False(OfficeHost.ButtonLoaded);
				Assert.False(objBars["SparkMaker"].Visible);
				Assert.False(objEdit.Visible);

				// Loading again reuses the existing controls, keeps the bar hidden as the user
				// left it, and makes the context entry visible again.
				Connect objLater = Load(mobjXL);
				Assert.Equal(nBefore + 3, ControlCount(objBars));
				Assert.False(objBars["SparkMaker4"].Visible);
				Assert.True(objEdit.Visible);
				// Set visible again so later tests start with the bar shown.
				objBars["SparkMaker4"].Visible = true;
				Shutdown(objLater);
			}
			finally
			{
				Registry.Users.DeleteSubKey(cShow3x);
			}
		}

		[Fact]
		public void SparkMaker4OpensTheEditorAndShutdownClosesItAndReleasesTheLicence()
		{
			// One Connect per Office process: the count of live instances that decides the release
			// starts afresh.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			// GC.Collect and WaitForPendingFinalizers first collect and finalize the Connect
			// instances left by earlier tests; only then is the private static counter set to 0.
			typeof(Connect).GetField("mintRefCtr", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);

			Connect objConnect = Load(mobjXL);
			// Loading marks the licence as used even for the Free product; the shutdown below must
			// clear this again.
			Assert.True(LicenseManager.Used);
			CloseReminder();
			Button(mobjXL.CommandBars, "SparkMaker4").Execute();
			Assert.NotNull(OpenForm<SparkEdit>());

			Shutdown(objConnect);
			Assert.Null(OpenForm<SparkEdit>());
			Assert.False(LicenseManager.Used);
		}

		[Fact]
		public void SparkMaker3OpensTheDialogWithTheSelectedNumbers()
		{
			Registry.Users.CreateSubKey(cShow3x);
			mobjXL.get_Range("A1:A3").Select();
			Connect objConnect = Load(mobjXL);
			try
			{
				CloseReminder();
				Button(mobjXL.CommandBars, "SparkMaker3").Execute();
				// A1:A3 were selected before Load, and the dialog receives their numbers joined
				// with CRLF; the text "x" in A3 is left out.
				Assert.Equal("1.5\r\n2", OpenForm<SparkLines.SparkMaker>().BarText);
			}
			finally
			{
				Shutdown(objConnect);
				Registry.Users.DeleteSubKey(cShow3x);
			}
			Assert.Null(OpenForm<SparkLines.SparkMaker>());
		}

		[Fact]
		public void RightClickCaptionsTheEditButtonWhichOpensTheEditor()
		{
			// C1's formula names D1 as its second argument, so D1 is a cell that belongs to a
			// spark without holding its formula.
			mobjXL.get_Range("C1").Formula = "=SparkbarsColored(A1:A3,D1)";
			Connect objConnect = Load(mobjXL);
			try
			{
				Office.CommandBarButton objEdit = Button(mobjXL.CommandBars, "Insert Sparkline...");
				// the target of C1's formula is right-clicked, its menu left unused
				mobjXL.RaiseSheetBeforeRightClick(mobjSheet, mobjXL.get_Range("D1"));
				Assert.Equal("Edit Sparkline...", objEdit.Caption);
				// a right-click selects the cell, as in Excel
				mobjXL.get_Range("B1").Select();
				mobjXL.RaiseSheetBeforeRightClick(mobjSheet, mobjXL.get_Range("B1"));
				Assert.Equal("Edit Sparkline...", objEdit.Caption);

				CloseReminder();
				objEdit.Execute();
				SparkEdit objEditor = OpenForm<SparkEdit>();
				ctlAddress objAddress = (ctlAddress)typeof(SparkEdit).GetField("mctlAddress", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objEditor);
				// The editor works on the cell that was right-clicked last, B1, and not on D1 from
				// the earlier click.
				Assert.Equal("B1", objAddress.Formula.Values);

				// C5 holds no formula and is named by none, so the caption goes back to Insert.
				mobjXL.RaiseSheetBeforeRightClick(mobjSheet, mobjXL.get_Range("C5"));
				Assert.Equal("Insert Sparkline...", objEdit.Caption);
			}
			finally
			{
				Shutdown(objConnect);
			}
		}

		[Fact]
		public void DoubleClickOnASparklineOpensTheEditorInsteadOfInCellEdit()
		{
			Connect objConnect = Load(mobjXL);
			try
			{
				// The return value is the event's Cancel flag: false for an empty cell leaves
				// Excel's in-cell editing alone.
				Assert.False(mobjXL.RaiseSheetBeforeDoubleClick(mobjSheet, mobjXL.get_Range("C5")));

				CloseReminder();
				// True for the spark cell B1 cancels in-cell editing. The editor opens instead,
				// and the ESC key sent leaves edit mode.
				Assert.True(mobjXL.RaiseSheetBeforeDoubleClick(mobjSheet, mobjXL.get_Range("B1")));
				Assert.NotNull(OpenForm<SparkEdit>());
				Assert.Contains("{ESC}", mobjXL.SentKeys);
			}
			finally
			{
				Shutdown(objConnect);
			}
		}

		[Fact]
		public void WordWithoutAProLicenceGetsDisabledButtonsAndNoContextMenu()
		{
			Word.Application objWord = new Word.Application();
			// In Word without a Pro licence the buttons are added but disabled, and no context
			// entry is added.
			Connect objConnect = Load(objWord);
			try
			{
				Assert.False(Button(objWord.CommandBars, "SparkMaker4").Enabled);
				Assert.Null(Button(objWord.CommandBars, "Insert Sparkline..."));
			}
			finally
			{
				Shutdown(objConnect);
			}
			Assert.False(OfficeHost.ButtonLoaded);
		}

		/// <summary>The first key of the path that is missing, which creating the path makes; null if none.</summary>
		static string FirstMissingKey(RegistryKey objRoot, string strPath)
		{
			// Builds the path one part at a time. For example, if Software\Microsoft\Office exists
			// but 14.0 does not, it returns Software\Microsoft\Office\14.0. Deleting that subtree
			// then removes exactly what CreateSubKey made.
			string strKey = null;
			foreach (string strPart in strPath.Split('\\'))
			{
				strKey = strKey == null ? strPart : strKey + "\\" + strPart;
				if (objRoot.OpenSubKey(strKey) == null) return strKey;
			}
			return null;
		}

		[Fact]
		public void RegisterClassAddsItsOpenEntryOnceAndTheComKeys()
		{
			const string cOptions = @"Software\Microsoft\Office\14.0\Excel\Options";
			// The class's GUID in upper case between braces, as the CLSID subkey is named.
			string strClsid = @"CLSID\{" + typeof(Connect).GUID.ToString().ToUpper() + "}";
			// the ComRegisterFunction, as RegistrationServices finds and calls it
			MethodInfo objRegister = typeof(Connect).GetMethods(BindingFlags.Public | BindingFlags.Static)
				.Single(objM => objM.IsDefined(typeof(ComRegisterFunctionAttribute), false));

			// what the test makes is deleted afterwards; an Options key already there gets its values back
			string[] strNew = { FirstMissingKey(Registry.CurrentUser, cOptions),
				FirstMissingKey(Registry.ClassesRoot, strClsid), FirstMissingKey(Registry.ClassesRoot, "SparkMaker.Connect") };
			// The values already in Options are saved before they are cleared, so the finally
			// block can write them back.
			RegistryKey objOptions = Registry.CurrentUser.CreateSubKey(cOptions);
			string[] strKept = objOptions.GetValueNames();
			object[] objKept = strKept.Select(strName => objOptions.GetValue(strName)).ToArray();
			try
			{
				foreach (string strName in strKept) objOptions.DeleteValue(strName);
				// The OPEN name is taken by another add-in, so registration must add its entry
				// under the next free name.
				objOptions.SetValue("OPEN", "/R \"other.xll\"");

				objRegister.Invoke(null, new object[] { typeof(Connect) });
				// Called twice: the second call must find its own entry and add no OPEN2.
				objRegister.Invoke(null, new object[] { typeof(Connect) });
				// registration closes its handle of the key, which under Mono closes this one too
				objOptions = Registry.CurrentUser.OpenSubKey(cOptions, true);

				Assert.Equal(new[] { "OPEN", "OPEN1" }, objOptions.GetValueNames().OrderBy(strName => strName));
				Assert.Equal("/R \"other.xll\"", objOptions.GetValue("OPEN"));
				Assert.Equal("/A \"SparkMaker.Connect\"", objOptions.GetValue("OPEN1"));
				Assert.Equal("Pelmerel SparkMaker Functions", Registry.ClassesRoot.OpenSubKey("SparkMaker.Connect").GetValue(""));
				Assert.EndsWith("mscoree.dll", (string)Registry.ClassesRoot.OpenSubKey(strClsid + @"\InprocServer32").GetValue(""));
			}
			finally
			{
				// If the Options path was created here, the whole new subtree goes. Otherwise only
				// the values are replaced by the saved ones.
				if (strNew[0] != null)
					Registry.CurrentUser.DeleteSubKeyTree(strNew[0], false);
				else
				{
					foreach (string strName in objOptions.GetValueNames()) objOptions.DeleteValue(strName);
					for (int i = 0; i < strKept.Length; i++) objOptions.SetValue(strKept[i], objKept[i]);
				}
				// Each CLSID or ProgID subtree that did not exist before is deleted; keys that
				// were already there are left.
				foreach (string strKey in strNew.Skip(1))
					if (strKey != null) Registry.ClassesRoot.DeleteSubKeyTree(strKey, false);
			}
		}
	}
}
