// The start: does the Office host's part over the stand-in in stubs/Office, and no more. It makes the
// stand-in Excel, Word or PowerPoint (first argument), loads the add-in the way Office does, runs the
// steps given on the command line in order, and unloads the add-in at the end.
//   Host.exe Excel A1=3 A2=5 "B1==Sparkline(A1:A5)" select=A1:A5 click=SparkMaker3 print
// Steps: CELL=value, CELL==Function(args) (Excel calls the add-in's worksheet function with Caller at the
// cell, puts the returned text into it, then raises the calculate event), select=RANGE, click=CAPTION
// (ends when the window it opened is closed), rightclick=CELL, doubleclick=CELL, type=TEXT (Word,
// PowerPoint), print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Office = Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

static class Program
{
	static Excel.Application mobjXL;
	static Word.Application mobjWD;
	static PowerPoint.Application mobjPPT;
	static List<object> mobjOwnButtons = new List<object>();

	[STAThread]
	static int Main(string[] args)
	{
		if (args.Length < 1) { Console.WriteLine("usage: Host.exe Excel|Word|PowerPoint step..."); return 1; }
		object objApp;
		string strHost = args[0].ToLowerInvariant();
		if (strHost == "word") objApp = mobjWD = new Word.Application();
		else if (strHost == "powerpoint") objApp = mobjPPT = new PowerPoint.Application();
		else objApp = mobjXL = new Excel.Application();

		// Office loads the add-in: OnConnection, then OnStartupComplete once it has started.
		List<object> objBefore = Buttons();
		Array custom = new object[0];
		SparkMaker.Connect objAddin = new SparkMaker.Connect();
		objAddin.OnConnection(objApp, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);
		objAddin.OnStartupComplete(ref custom);
		foreach (object c in Buttons()) if (!objBefore.Contains(c)) mobjOwnButtons.Add(c);
		PrintButtons();

		for (int i = 1; i < args.Length; i++)
		{
			Console.WriteLine("> " + args[i]);
			Step(objAddin, args[i]);
		}

		objAddin.OnBeginShutdown(ref custom);
		return 0;
	}

	static void Step(SparkMaker.Connect objAddin, string strStep)
	{
		int n = strStep.IndexOf('=');
		string strKey = n < 0 ? strStep : strStep.Substring(0, n);
		string strArg = n < 0 ? "" : strStep.Substring(n + 1);
		switch (strKey.ToLowerInvariant())
		{
			case "print": Print(); break;
			case "select":
				Select(strArg);
				break;
			case "click":
				Office.CommandBarButton objBtn = null;
				foreach (object c in Buttons())
					if (((Office.CommandBarControl)c).Caption == strArg) objBtn = (Office.CommandBarButton)c;
				if (objBtn == null) { Console.WriteLine("no button " + strArg); break; }
				if (!objBtn.Enabled) { Console.WriteLine("button " + strArg + " is disabled"); break; }
				WaitForWindows(delegate { objBtn.Execute(); });
				break;
			case "rightclick":
				Excel.Range rR = Select(strArg);
				mobjXL.RaiseSheetBeforeRightClick(rR.Worksheet, rR);
				PrintButtons();
				break;
			case "doubleclick":
				Excel.Range rD = Select(strArg);
				WaitForWindows(delegate { mobjXL.RaiseSheetBeforeDoubleClick(rD.Worksheet, rD); });
				break;
			case "type":
				if (mobjWD != null) mobjWD.Selection.TypeText(strArg);
				else if (mobjPPT != null)
				{
					PowerPoint.Selection objSel = mobjPPT.ActiveWindow.Selection;
					if (objSel.Type != PowerPoint.PpSelectionType.ppSelectionText)
						objSel.SlideRange.Shapes.AddTextbox(Office.MsoTextOrientation.msoTextOrientationHorizontal,
							10, 10, 200, 50).TextFrame.TextRange.Select();
					PowerPoint.TextRange objText = objSel.TextRange;
					objText.Text = strArg;
					objText.Characters(objText.Length + 1, 0).Select();
				}
				break;
			default:
				Excel.Range objCell = mobjXL.get_Range(strKey, Type.Missing);
				if (!strArg.StartsWith("=")) { objCell.Value2 = strArg; break; }
				objCell.Formula = strArg;
				mobjXL.Caller = objCell;
				object objResult = CallFunction(objAddin, strArg.Substring(1));
				mobjXL.Caller = null;
				objCell.SetFormulaResult(objResult);
				mobjXL.RaiseSheetCalculate(objCell.Worksheet);
				break;
		}
	}

	// A click on a cell selects it first, as in Excel.
	static Excel.Range Select(string strAddress)
	{
		Excel.Range r = mobjXL.get_Range(strAddress, Type.Missing);
		r.Select();
		mobjXL.RaiseSheetSelectionChange(r.Worksheet, r);
		return r;
	}

	// As Excel calls a worksheet function of an automation add-in: references as ranges, numbers, strings,
	// TRUE/FALSE, and Missing for the arguments left out.
	static object CallFunction(SparkMaker.Connect objAddin, string strFormula)
	{
		int n = strFormula.IndexOf('(');
		MethodInfo objMethod = typeof(SparkMaker.Connect).GetMethod(strFormula.Substring(0, n).Trim(),
			BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
		ParameterInfo[] objParams = objMethod.GetParameters();
		object[] objArgs = new object[objParams.Length];
		for (int i = 0; i < objArgs.Length; i++) objArgs[i] = Type.Missing;
		string strArgs = strFormula.Substring(n + 1, strFormula.LastIndexOf(')') - n - 1);
		string[] strParts = strArgs.Length == 0 ? new string[0] : strArgs.Split(',');
		for (int i = 0; i < strParts.Length && i < objArgs.Length; i++)
		{
			string s = strParts[i].Trim();
			double d;
			if (s.Length == 0) continue;
			if (s.StartsWith("\"")) objArgs[i] = s.Trim('"');
			else if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) objArgs[i] = d;
			else if (s.ToUpperInvariant() == "TRUE" || s.ToUpperInvariant() == "FALSE") objArgs[i] = s.ToUpperInvariant() == "TRUE";
			else objArgs[i] = mobjXL.get_Range(s, Type.Missing);
		}
		return objMethod.Invoke(objAddin, objArgs);
	}

	// Runs the action, then keeps the windows it opened going until they are all closed.
	static void WaitForWindows(MethodInvoker objAction)
	{
		List<Form> objBefore = new List<Form>();
		foreach (Form f in Application.OpenForms) objBefore.Add(f);
		objAction();
		while (true)
		{
			bool bOpen = false;
			foreach (Form f in Application.OpenForms) if (!objBefore.Contains(f) && f.Visible) bOpen = true;
			if (!bOpen) break;
			Application.DoEvents();
			System.Threading.Thread.Sleep(20);
		}
	}

	static List<object> Buttons()
	{
		List<object> objList = new List<object>();
		Office.CommandBars objBars = mobjXL != null ? mobjXL.CommandBars : mobjWD != null ? mobjWD.CommandBars : mobjPPT.CommandBars;
		foreach (Office.CommandBar b in objBars)
			foreach (object c in b.Controls) objList.Add(c);
		return objList;
	}

	static void PrintButtons()
	{
		foreach (Office.CommandBarButton c in mobjOwnButtons)
			Console.WriteLine("button \"{0}\" on bar \"{1}\" (tooltip \"{2}\", visible {3}, enabled {4})",
				c.Caption, c.Parent.Name, c.TooltipText, c.Visible, c.Enabled);
	}

	static void Print()
	{
		if (mobjXL != null)
		{
			Excel.Worksheet ws = (Excel.Worksheet)mobjXL.ActiveSheet;
			foreach (Excel.Range c in ws.UsedRange)
			{
				if (c.Value2 == null && !(bool)c.HasFormula) continue;
				Console.WriteLine("{0}: value {1}{2}", c.get_Address(false, false, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing),
					Show(Convert.ToString(c.Value2, CultureInfo.InvariantCulture)), (bool)c.HasFormula ? ", formula " + c.Formula : "");
				string strText = (string)c.Text;
				List<string[]> objRuns = new List<string[]>();
				for (int i = 1; i <= strText.Length; i++)
				{
					Excel.Font f = c.get_Characters(i, 1).Font;
					AddRun(objRuns, strText[i - 1], (string)f.Name, Colour(Convert.ToInt32(f.Color)));
				}
				PrintRuns(objRuns);
			}
			foreach (Excel.Picture p in ws.Pictures)
				Console.WriteLine("picture {0}x{1} at {2} ({3})", p.Width, p.Height,
					p.TopLeftCell.get_Address(false, false, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing), p.Format);
		}
		else if (mobjWD != null)
		{
			Word.Document objDoc = mobjWD.ActiveDocument;
			List<string[]> objRuns = new List<string[]>();
			foreach (Word.Range c in objDoc.Characters)
				AddRun(objRuns, c.Text[0], c.Font.Name, (int)c.Font.Color < 0 ? "auto" : Colour((int)c.Font.Color));
			PrintRuns(objRuns);
			foreach (Word.InlineShape p in objDoc.InlineShapes)
				Console.WriteLine("picture {0}x{1} at character {2} ({3})", p.Width, p.Height, p.Range.Start, p.Format);
		}
		else
		{
			foreach (PowerPoint.Slide s in mobjPPT.ActivePresentation.Slides)
				foreach (PowerPoint.Shape sh in s.Shapes)
				{
					Console.WriteLine("slide {0} {1} \"{2}\" at {3},{4} size {5}x{6}{7}", s.SlideIndex, sh.Type, sh.Name,
						sh.Left, sh.Top, sh.Width, sh.Height, sh.Image != null ? " picture (" + sh.PasteFormat + ")" : "");
					if (sh.TextFrame == null) continue;
					PowerPoint.TextRange objText = sh.TextFrame.TextRange;
					List<string[]> objRuns = new List<string[]>();
					for (int i = 1; i <= objText.Length; i++)
					{
						PowerPoint.TextRange c = objText.Characters(i, 1);
						AddRun(objRuns, c.Text[0], c.Font.Name, Colour(c.Font.Color.RGB));
					}
					PrintRuns(objRuns);
				}
		}
	}

	// A run is text with one font and colour: { text, font, colour }.
	static void AddRun(List<string[]> objRuns, char ch, string strFont, string strColour)
	{
		string[] objLast = objRuns.Count > 0 ? objRuns[objRuns.Count - 1] : null;
		if (objLast != null && objLast[1] == strFont && objLast[2] == strColour) objLast[0] += ch;
		else objRuns.Add(new string[] { ch.ToString(), strFont, strColour });
	}

	static void PrintRuns(List<string[]> objRuns)
	{
		foreach (string[] r in objRuns)
			Console.WriteLine("  run \"{0}\" font \"{1}\" colour {2}", Show(r[0]), r[1], r[2]);
	}

	// Office keeps colours as BGR.
	static string Colour(int nBGR)
	{
		return string.Format("#{0:X2}{1:X2}{2:X2}", nBGR & 0xFF, (nBGR >> 8) & 0xFF, (nBGR >> 16) & 0xFF);
	}

	// The spark fonts' characters are private-use code points: shown as \uXXXX.
	static string Show(string str)
	{
		StringBuilder objSB = new StringBuilder();
		foreach (char ch in str ?? "")
			if (ch < 0x20 || ch > 0x7E) objSB.AppendFormat("\\u{0:X4}", (int)ch); else objSB.Append(ch);
		return objSB.ToString();
	}
}
