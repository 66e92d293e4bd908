// Stand-in for Microsoft Excel's object model (Microsoft.Office.Interop.Excel, Excel 2003 = "11.0"),
// written from the add-in's calls. It keeps workbooks, sheets and cells in memory: a cell's value,
// formula text (never evaluated), number format, alignment and font, with per-character font runs
// for text constants; A1 addresses; selection; names; add-ins; the palette; the application events
// (raised by the host through the Raise... methods) and a Paste that keeps the clipboard picture.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlApplicationInternational
	{
		xlCountryCode = 1,
		xlCountrySetting = 2,
		xlDecimalSeparator = 3,
		xlThousandsSeparator = 4,
		xlListSeparator = 5
	}

	public enum XlReferenceStyle
	{
		xlA1 = 1,
		xlR1C1 = -4150
	}

	public enum Constants
	{
		xlRight = -4152,
		xlLeft = -4131,
		xlCenter = -4108,
		xlGeneral = 1
	}

	public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
	public delegate void AppEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);
	public delegate void AppEvents_SheetBeforeRightClickEventHandler(object Sh, Range Target, ref bool Cancel);
	public delegate void AppEvents_SheetBeforeDoubleClickEventHandler(object Sh, Range Target, ref bool Cancel);
	public delegate void AppEvents_SheetCalculateEventHandler(object Sh);

	public interface AppEvents_Event
	{
		event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
		event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
		event AppEvents_SheetBeforeRightClickEventHandler SheetBeforeRightClick;
		event AppEvents_SheetBeforeDoubleClickEventHandler SheetBeforeDoubleClick;
		event AppEvents_SheetCalculateEventHandler SheetCalculate;
	}

	public interface _Application
	{
		string Version { get; }
		string Caption { get; }
		double Top { get; }
		double Left { get; }
		string StandardFont { get; }
		bool DisplayStatusBar { get; set; }
		object StatusBar { get; set; }
		CommandBars CommandBars { get; }
		Workbooks Workbooks { get; }
		Workbook ActiveWorkbook { get; }
		object ActiveSheet { get; }
		Range ActiveCell { get; }
		object Selection { get; }
		Sheets Worksheets { get; }
		AddIns AddIns { get; }
		object get_International([Optional] object Index);
		Range get_Range(object Cell1, [Optional] object Cell2);
		void Help([Optional] object HelpFile, [Optional] object HelpContextID);
		void SendKeys(object Keys, [Optional] object Wait);
	}

	/// <summary>
	/// Excel. new Application() starts with one workbook "Book1" holding one sheet "Sheet1", with A1
	/// selected. The host plays Excel through Caller and the Raise... methods.
	/// </summary>
	public class Application : _Application, AppEvents_Event
	{
		internal const int MaxRows = 65536;
		internal const int MaxCols = 256;

		private Hashtable mobjInternational = new Hashtable();
		private Workbook mobjActiveWorkbook;

		public Application()
		{
			Version = "11.0";
			Caption = "Microsoft Excel";
			StandardFont = "Arial";
			StandardFontSize = 10;
			UseSystemSeparators = true;
			DisplayStatusBar = true;
			StatusBar = false;
			mobjInternational[(int)XlApplicationInternational.xlDecimalSeparator] = ".";
			mobjInternational[(int)XlApplicationInternational.xlThousandsSeparator] = ",";
			mobjInternational[(int)XlApplicationInternational.xlListSeparator] = ",";
			CommandBars = new CommandBars("Worksheet Menu Bar", MsoBarPosition.msoBarMenuBar, "Standard", MsoBarPosition.msoBarTop,
				"Formatting", MsoBarPosition.msoBarTop, "Cell", MsoBarPosition.msoBarPopup);
			AddIns = new AddIns();
			HelpRequests = new List<string>();
			SentKeys = new List<string>();
			RunMacros = new List<string>();
			Workbooks = new Workbooks(this);
			Workbooks.Add();
		}

		#region Plain values
		public string Version { get; set; }
		public string Caption { get; set; }
		public double Top { get; set; }
		public double Left { get; set; }
		public string StandardFont { get; set; }
		public double StandardFontSize { get; set; }
		/// <summary>Public on the class: the add-in reads it by late binding.</summary>
		public bool UseSystemSeparators { get; set; }
		public bool DisplayStatusBar { get; set; }
		/// <summary>false (Excel's own text) or the text set.</summary>
		public object StatusBar { get; set; }
		public CommandBars CommandBars { get; private set; }
		public AddIns AddIns { get; private set; }
		public Workbooks Workbooks { get; private set; }
		/// <summary>Set by Quit().</summary>
		public bool HasQuit { get; private set; }
		/// <summary>Each Help call: "HelpFile#HelpContextID" ("" for a missing argument).</summary>
		public List<string> HelpRequests { get; private set; }
		/// <summary>The keys each SendKeys call sent.</summary>
		public List<string> SentKeys { get; private set; }
		/// <summary>The macros Run ran.</summary>
		public List<string> RunMacros { get; private set; }
		/// <summary>The cell whose formula is being calculated; the host sets it around a worksheet function call.</summary>
		public object Caller { get; set; }
		#endregion

		public object get_Caller([Optional] object Index)
		{
			return Caller;
		}

		/// <summary>Starts as xlDecimalSeparator ".", xlThousandsSeparator ",", xlListSeparator ","; null for others.</summary>
		public object get_International([Optional] object Index)
		{
			return mobjInternational[Convert.ToInt32(Index)];
		}

		/// <summary>For the host: another locale's separators.</summary>
		public void SetInternational(XlApplicationInternational Index, object Value)
		{
			mobjInternational[(int)Index] = Value;
		}

		public Workbook ActiveWorkbook
		{
			get { return mobjActiveWorkbook; }
			internal set { mobjActiveWorkbook = value; }
		}

		public object ActiveSheet
		{
			get { return mobjActiveWorkbook == null ? null : mobjActiveWorkbook.ActiveSheet; }
		}

		public Range ActiveCell
		{
			get
			{
				Worksheet objSheet = ActiveSheet as Worksheet;
				return objSheet == null ? null : objSheet.mobjActiveCell;
			}
		}

		public object Selection
		{
			get
			{
				Worksheet objSheet = ActiveSheet as Worksheet;
				return objSheet == null ? null : objSheet.mobjSelection;
			}
		}

		public Sheets Worksheets
		{
			get { return mobjActiveWorkbook == null ? null : mobjActiveWorkbook.Worksheets; }
		}

		public Sheets Sheets
		{
			get { return Worksheets; }
		}

		/// <summary>An address on the active sheet ("A1", "$A$1:B3", "Sheet2!A1", "A1:A3,C1", a name), or two corners.</summary>
		public Range get_Range(object Cell1, [Optional] object Cell2)
		{
			return ((Worksheet)ActiveSheet).get_Range(Cell1, Cell2);
		}

		public Range Union(Range Arg1, Range Arg2, [Optional] object Arg3, [Optional] object Arg4, [Optional] object Arg5,
			[Optional] object Arg6, [Optional] object Arg7, [Optional] object Arg8, [Optional] object Arg9, [Optional] object Arg10,
			[Optional] object Arg11, [Optional] object Arg12, [Optional] object Arg13, [Optional] object Arg14, [Optional] object Arg15,
			[Optional] object Arg16, [Optional] object Arg17, [Optional] object Arg18, [Optional] object Arg19, [Optional] object Arg20,
			[Optional] object Arg21, [Optional] object Arg22, [Optional] object Arg23, [Optional] object Arg24, [Optional] object Arg25,
			[Optional] object Arg26, [Optional] object Arg27, [Optional] object Arg28, [Optional] object Arg29, [Optional] object Arg30)
		{
			object[] objArgs = { Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, Arg7, Arg8, Arg9, Arg10, Arg11, Arg12, Arg13, Arg14, Arg15,
				Arg16, Arg17, Arg18, Arg19, Arg20, Arg21, Arg22, Arg23, Arg24, Arg25, Arg26, Arg27, Arg28, Arg29, Arg30 };
			List<Area> objAreas = new List<Area>();
			Worksheet objSheet = null;
			foreach (object obj in objArgs)
			{
				if (OfficeArg.IsMissing(obj)) continue;
				Range objRange = obj as Range;
				if (objRange == null) throw new ArgumentException("Union takes ranges.");
				if (objSheet != null && objSheet != objRange.mobjSheet) throw new COMException("Union of ranges on different sheets.");
				objSheet = objRange.mobjSheet;
				objAreas.AddRange(objRange.mobjAreas);
			}
			return new Range(objSheet, objAreas.ToArray());
		}

		/// <summary>Runs nothing (no VBA here): records the macro, which must be a Sub in a VBProject's code.</summary>
		public object Run([Optional] object Macro, [Optional] object Arg1, [Optional] object Arg2, [Optional] object Arg3,
			[Optional] object Arg4, [Optional] object Arg5, [Optional] object Arg6, [Optional] object Arg7, [Optional] object Arg8,
			[Optional] object Arg9, [Optional] object Arg10, [Optional] object Arg11, [Optional] object Arg12, [Optional] object Arg13,
			[Optional] object Arg14, [Optional] object Arg15, [Optional] object Arg16, [Optional] object Arg17, [Optional] object Arg18,
			[Optional] object Arg19, [Optional] object Arg20, [Optional] object Arg21, [Optional] object Arg22, [Optional] object Arg23,
			[Optional] object Arg24, [Optional] object Arg25, [Optional] object Arg26, [Optional] object Arg27, [Optional] object Arg28,
			[Optional] object Arg29, [Optional] object Arg30)
		{
			string strMacro = Convert.ToString(Macro);
			string strSub = strMacro.Substring(strMacro.LastIndexOf('!') + 1);
			Regex objSub = new Regex(@"^\s*Sub\s+" + Regex.Escape(strSub) + @"\s*\(", RegexOptions.IgnoreCase | RegexOptions.Multiline);
			foreach (Workbook objWB in Workbooks)
			{
				foreach (Microsoft.Vbe.Interop.VBComponent objComp in objWB.VBProject.VBComponents)
				{
					if (objSub.IsMatch(objComp.CodeModule.Text))
					{
						RunMacros.Add(strMacro);
						return null;
					}
				}
			}
			throw new COMException("The macro '" + strMacro + "' cannot be found.");
		}

		public void Quit()
		{
			HasQuit = true;
		}

		public void Help([Optional] object HelpFile, [Optional] object HelpContextID)
		{
			HelpRequests.Add((OfficeArg.IsMissing(HelpFile) ? "" : HelpFile.ToString()) + "#" +
				(OfficeArg.IsMissing(HelpContextID) ? "" : HelpContextID.ToString()));
		}

		public void SendKeys(object Keys, [Optional] object Wait)
		{
			SentKeys.Add(Convert.ToString(Keys));
		}

		#region Events, raised by the host
		public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
		public event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
		public event AppEvents_SheetBeforeRightClickEventHandler SheetBeforeRightClick;
		public event AppEvents_SheetBeforeDoubleClickEventHandler SheetBeforeDoubleClick;
		public event AppEvents_SheetCalculateEventHandler SheetCalculate;

		/// <summary>Returns Cancel as the handlers left it.</summary>
		public bool RaiseWorkbookBeforeClose(Workbook Wb)
		{
			bool bCancel = false;
			AppEvents_WorkbookBeforeCloseEventHandler objHandler = WorkbookBeforeClose;
			if (objHandler != null) objHandler(Wb, ref bCancel);
			return bCancel;
		}

		public void RaiseSheetSelectionChange(object Sh, Range Target)
		{
			AppEvents_SheetSelectionChangeEventHandler objHandler = SheetSelectionChange;
			if (objHandler != null) objHandler(Sh, Target);
		}

		/// <summary>Returns Cancel as the handlers left it.</summary>
		public bool RaiseSheetBeforeRightClick(object Sh, Range Target)
		{
			bool bCancel = false;
			AppEvents_SheetBeforeRightClickEventHandler objHandler = SheetBeforeRightClick;
			if (objHandler != null) objHandler(Sh, Target, ref bCancel);
			return bCancel;
		}

		/// <summary>Returns Cancel as the handlers left it (true: Excel doesn't start in-cell editing).</summary>
		public bool RaiseSheetBeforeDoubleClick(object Sh, Range Target)
		{
			bool bCancel = false;
			AppEvents_SheetBeforeDoubleClickEventHandler objHandler = SheetBeforeDoubleClick;
			if (objHandler != null) objHandler(Sh, Target, ref bCancel);
			return bCancel;
		}

		public void RaiseSheetCalculate(object Sh)
		{
			AppEvents_SheetCalculateEventHandler objHandler = SheetCalculate;
			if (objHandler != null) objHandler(Sh);
		}
		#endregion
	}

	public class Workbooks : IEnumerable
	{
		private Application mobjApp;
		private List<Workbook> mobjList = new List<Workbook>();
		private int mnNext = 1;

		internal Workbooks(Application objApp)
		{
			mobjApp = objApp;
		}

		public int Count { get { return mobjList.Count; } }

		public Workbook this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (Workbook objWB in mobjList)
						if (string.Equals(objWB.Name, (string)Index, StringComparison.OrdinalIgnoreCase)) return objWB;
					throw new COMException("No workbook " + Index);
				}
				return mobjList[Convert.ToInt32(Index) - 1];
			}
		}

		/// <summary>A new workbook "BookN" with one sheet "Sheet1", made active.</summary>
		public Workbook Add([Optional] object Template)
		{
			Workbook objWB = new Workbook(mobjApp, "Book" + mnNext++);
			mobjList.Add(objWB);
			mobjApp.ActiveWorkbook = objWB;
			return objWB;
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}

	public interface _Workbook
	{
		string Name { get; }
		string Path { get; }
	}

	public class Workbook : _Workbook
	{
		// Excel's default palette (ColorIndex 1..56) as RGB.
		private static readonly int[] mnDefaultPalette = {
			0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
			0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
			0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
			0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
			0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
			0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
			0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333 };

		private int[] mnColors = new int[56];
		internal Worksheet mobjActiveSheet;

		internal Workbook(Application objApp, string strName)
		{
			Application = objApp;
			Name = strName;
			Path = "";
			for (int i = 0; i < 56; i++)
			{
				int n = mnDefaultPalette[i];
				// Excel keeps colours as BGR: R + G * 256 + B * 65536.
				mnColors[i] = ((n >> 16) & 0xFF) | (n & 0xFF00) | ((n & 0xFF) << 16);
			}
			Names = new Names(this);
			VBProject = new Microsoft.Vbe.Interop.VBProject();
			Worksheets = new Sheets(this);
			Worksheets.Add();
		}

		public Application Application { get; private set; }
		public string Name { get; set; }
		public string Path { get; set; }
		public Sheets Worksheets { get; private set; }
		public Sheets Sheets { get { return Worksheets; } }
		public Names Names { get; private set; }
		public Microsoft.Vbe.Interop.VBProject VBProject { get; private set; }
		public object ActiveSheet { get { return mobjActiveSheet; } }

		/// <summary>Palette entry 1..56 (boxed int, BGR).</summary>
		public object get_Colors([Optional] object Index)
		{
			if (OfficeArg.IsMissing(Index)) return mnColors.Clone();
			return mnColors[Convert.ToInt32(Index) - 1];
		}

		public void set_Colors(object Index, object RHS)
		{
			mnColors[Convert.ToInt32(Index) - 1] = Convert.ToInt32(RHS);
		}

		public void Activate()
		{
			Application.ActiveWorkbook = this;
		}
	}

	public class Sheets : IEnumerable
	{
		private Workbook mobjWB;
		internal List<Worksheet> mobjList = new List<Worksheet>();

		internal Sheets(Workbook objWB)
		{
			mobjWB = objWB;
		}

		public int Count { get { return mobjList.Count; } }

		/// <summary>By 1-based index or name; throws for a missing sheet.</summary>
		public object this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (Worksheet objSheet in mobjList)
						if (string.Equals(objSheet.Name, (string)Index, StringComparison.OrdinalIgnoreCase)) return objSheet;
					throw new COMException("No sheet " + Index);
				}
				int n = Convert.ToInt32(Index);
				if (n < 1 || n > mobjList.Count) throw new COMException("No sheet " + n);
				return mobjList[n - 1];
			}
		}

		/// <summary>A new sheet "SheetN" at the end, made active.</summary>
		public object Add([Optional] object Before, [Optional] object After, [Optional] object Count, [Optional] object Type)
		{
			int n = mobjList.Count + 1;
			while (Exists("Sheet" + n)) n++;
			Worksheet objSheet = new Worksheet(mobjWB, "Sheet" + n);
			mobjList.Add(objSheet);
			mobjWB.mobjActiveSheet = objSheet;
			return objSheet;
		}

		private bool Exists(string strName)
		{
			foreach (Worksheet objSheet in mobjList)
				if (string.Equals(objSheet.Name, strName, StringComparison.OrdinalIgnoreCase)) return true;
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}

	/// <summary>A picture Paste put on a sheet: the image, its size and the cell it went to.</summary>
	public class Picture
	{
		public System.Drawing.Image Image { get; internal set; }
		public int Width { get; internal set; }
		public int Height { get; internal set; }
		public Range TopLeftCell { get; internal set; }
		/// <summary>The clipboard format it came from (EnhancedMetafile, MetaFilePict or Bitmap).</summary>
		public string Format { get; internal set; }
	}

	public class Worksheet
	{
		internal Dictionary<long, Cell> mobjCells = new Dictionary<long, Cell>();
		internal Range mobjSelection;
		internal Range mobjActiveCell;

		internal Worksheet(Workbook objWB, string strName)
		{
			Parent = objWB;
			Name = strName;
			Pictures = new List<Picture>();
			AutoFits = new List<string>();
			mobjSelection = mobjActiveCell = new Range(this, 1, 1, 1, 1);
		}

		public string Name { get; set; }
		public Workbook Parent { get; private set; }
		public Application Application { get { return Parent.Application; } }
		/// <summary>What Paste put here, in order.</summary>
		public List<Picture> Pictures { get; private set; }
		/// <summary>The address of each range AutoFit was called on, e.g. "$B:$B" or "$3:$3".</summary>
		public List<string> AutoFits { get; private set; }

		/// <summary>The whole sheet: Cells[r, c] is the cell at row r, column c.</summary>
		public Range Cells
		{
			get { return new Range(this, 1, 1, Application.MaxRows, Application.MaxCols); }
		}

		/// <summary>From A1 to the last row and column holding something; A1 on an empty sheet.</summary>
		public Range UsedRange
		{
			get
			{
				int nR1 = 0, nC1 = 0, nR2 = 0, nC2 = 0;
				foreach (KeyValuePair<long, Cell> objPair in mobjCells)
				{
					if (objPair.Value.IsEmpty) continue;
					int r = (int)(objPair.Key / 1024), c = (int)(objPair.Key % 1024);
					if (nR1 == 0 || r < nR1) nR1 = r;
					if (nC1 == 0 || c < nC1) nC1 = c;
					if (r > nR2) nR2 = r;
					if (c > nC2) nC2 = c;
				}
				if (nR1 == 0) return new Range(this, 1, 1, 1, 1);
				return new Range(this, nR1, nC1, nR2, nC2);
			}
		}

		public Range get_Range(object Cell1, [Optional] object Cell2)
		{
			Range objRange = Cell1 as Range;
			if (objRange == null) objRange = XlAddress.Parse(Convert.ToString(Cell1), this);
			if (OfficeArg.IsMissing(Cell2)) return objRange;
			Range objRange2 = Cell2 as Range;
			if (objRange2 == null) objRange2 = XlAddress.Parse(Convert.ToString(Cell2), this);
			Area a = objRange.mobjAreas[0], b = objRange2.mobjAreas[0];
			return new Range(objRange.mobjSheet, Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1), Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2));
		}

		/// <summary>Makes this the active sheet of the active workbook.</summary>
		public void Activate()
		{
			Parent.mobjActiveSheet = this;
			Application.ActiveWorkbook = Parent;
		}

		public void Select([Optional] object Replace)
		{
			Activate();
		}

		/// <summary>
		/// Takes the picture on the clipboard and keeps it at Destination, or else at this sheet's
		/// active cell. Throws when the clipboard holds no picture.
		/// </summary>
		public void Paste([Optional] object Destination, [Optional] object Link)
		{
			string strFormat;
			System.Drawing.Image objImg = OfficeClipboard.GetImage(out strFormat);
			if (objImg == null) throw new COMException("Paste method of Worksheet class failed");
			Range objAt = Destination as Range;
			objAt = objAt == null ? mobjActiveCell : new Range(objAt.mobjSheet, objAt.mobjAreas[0].R1, objAt.mobjAreas[0].C1, objAt.mobjAreas[0].R1, objAt.mobjAreas[0].C1);
			Picture objPic = new Picture();
			objPic.Image = objImg;
			objPic.Width = objImg.Width;
			objPic.Height = objImg.Height;
			objPic.TopLeftCell = objAt;
			objPic.Format = strFormat;
			Pictures.Add(objPic);
		}

		internal Cell GetCell(int r, int c, bool bCreate)
		{
			Cell objCell;
			long nKey = (long)r * 1024 + c;
			if (!mobjCells.TryGetValue(nKey, out objCell) && bCreate)
			{
				objCell = new Cell(Application);
				mobjCells[nKey] = objCell;
			}
			return objCell;
		}
	}

	/// <summary>One rectangle of a range, 1-based and inclusive.</summary>
	internal struct Area
	{
		public int R1, C1, R2, C2;

		public Area(int r1, int c1, int r2, int c2)
		{
			R1 = Math.Min(r1, r2); C1 = Math.Min(c1, c2); R2 = Math.Max(r1, r2); C2 = Math.Max(c1, c2);
		}

		public int Rows { get { return R2 - R1 + 1; } }
		public int Cols { get { return C2 - C1 + 1; } }

		public bool Contains(int r, int c)
		{
			return r >= R1 && r <= R2 && c >= C1 && c <= C2;
		}

		public bool Intersects(Area a)
		{
			return a.R1 <= R2 && a.R2 >= R1 && a.C1 <= C2 && a.C2 >= C1;
		}
	}

	/// <summary>A font setting of a cell or one of its characters.</summary>
	internal class CharFmt
	{
		public object Name;
		public object Color;
		public object Size;

		public CharFmt Clone()
		{
			return (CharFmt)MemberwiseClone();
		}

		public object Get(int nWhich)
		{
			return nWhich == 0 ? Name : nWhich == 1 ? Color : Size;
		}

		public void Set(int nWhich, object objValue)
		{
			if (nWhich == 0) Name = Convert.ToString(objValue);
			else if (nWhich == 1) Color = Convert.ToDouble(objValue);
			else Size = Convert.ToDouble(objValue);
		}
	}

	internal class Cell
	{
		public object Value;
		public string Formula;
		public object NumberFormat = "General";
		public object HorizontalAlignment = (int)Constants.xlGeneral;
		public CharFmt Font;
		// One format per character of the text; null while all take Font. Only text constants have
		// them: in a formula or number cell (as in Excel) a character's font is the cell's font.
		public List<CharFmt> Runs;

		public Cell(Application objApp)
		{
			Font = new CharFmt();
			Font.Name = objApp.StandardFont;
			Font.Color = 0d;
			Font.Size = objApp.StandardFontSize;
		}

		public bool IsEmpty
		{
			get { return Value == null && Formula == null; }
		}

		public bool HasRuns
		{
			get { return Formula == null && Value is string; }
		}

		public string Text
		{
			get { return Value == null ? "" : Convert.ToString(Value, CultureInfo.InvariantCulture); }
		}

		/// <summary>Writes a value or, for text starting with "=", a formula; resets the character runs.</summary>
		public void Enter(object objValue)
		{
			Runs = null;
			string str = objValue as string;
			if (str != null && str.Length > 1 && str[0] == '=')
			{
				Formula = str;
				Value = null;
				return;
			}
			Formula = null;
			Value = Coerce(objValue, true);
		}

		/// <summary>Excel's typing: numbers become double, "" empty; typed text that reads as a number becomes one.</summary>
		public static object Coerce(object objValue, bool bParseText)
		{
			if (objValue == null) return null;
			string str = objValue as string;
			if (str != null)
			{
				double d;
				if (str.Length == 0) return null;
				if (bParseText && double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
				return str;
			}
			if (objValue is bool || objValue is double) return objValue;
			if (objValue is DateTime) return ((DateTime)objValue).ToOADate();
			if (objValue is IConvertible && !(objValue is char)) return Convert.ToDouble(objValue, CultureInfo.InvariantCulture);
			return objValue.ToString();
		}

		/// <summary>The formats of characters Start..Start+Length-1 (1-based); all of them when Start is 0.</summary>
		public IEnumerable<CharFmt> Formats(int nStart, int nLength)
		{
			if (!HasRuns || Runs == null) { yield return Font; yield break; }
			int nFrom, nTo;
			Span(nStart, nLength, out nFrom, out nTo);
			if (nFrom >= nTo) { yield return Runs[Math.Max(0, Math.Min(nFrom, Runs.Count) - 1)]; yield break; }
			for (int i = nFrom; i < nTo; i++) yield return Runs[i];
		}

		public void SetFormat(int nStart, int nLength, int nWhich, object objValue)
		{
			if (nStart == 0 || !HasRuns)
			{
				Font.Set(nWhich, objValue);
				if (Runs != null) foreach (CharFmt objRun in Runs) objRun.Set(nWhich, objValue);
				return;
			}
			int nFrom, nTo;
			Span(nStart, nLength, out nFrom, out nTo);
			if (Runs == null)
			{
				Runs = new List<CharFmt>();
				for (int i = 0; i < Text.Length; i++) Runs.Add(Font.Clone());
			}
			for (int i = nFrom; i < nTo; i++) Runs[i].Set(nWhich, objValue);
		}

		// 0-based [nFrom, nTo) of characters Start..Start+Length-1; a Start below 1 counts from 1.
		private void Span(int nStart, int nLength, out int nFrom, out int nTo)
		{
			int nLen = Text.Length;
			nFrom = Math.Min(Math.Max(nStart, 1) - 1, nLen);
			nTo = nLength < 0 ? nLen : Math.Min(nFrom + nLength, nLen);
		}
	}

	/// <summary>
	/// Cells of one sheet in one or more rectangles (Areas). Indexes are 1-based and relative to the
	/// range's first cell; a multi-cell Value2/Formula reads as a 1-based object[,] of its first area.
	/// </summary>
	public class Range : IEnumerable
	{
		internal Worksheet mobjSheet;
		internal Area[] mobjAreas;
		// 0: cells, 1: Rows, 2: Columns (only Count differs)
		private int mnMode;

		internal Range(Worksheet objSheet, Area[] objAreas, int nMode = 0)
		{
			mobjSheet = objSheet;
			mobjAreas = objAreas;
			mnMode = nMode;
		}

		internal Range(Worksheet objSheet, int r1, int c1, int r2, int c2)
			: this(objSheet, new Area[] { new Area(r1, c1, r2, c2) })
		{
		}

		public Application Application { get { return mobjSheet.Application; } }
		public Worksheet Worksheet { get { return mobjSheet; } }
		public object Parent { get { return mobjSheet; } }
		public int Row { get { return mobjAreas[0].R1; } }
		public int Column { get { return mobjAreas[0].C1; } }

		/// <summary>Cells in all areas; for Rows / Columns the rows / columns of the first area (as Excel).</summary>
		public int Count
		{
			get
			{
				if (mnMode == 1) return mobjAreas[0].Rows;
				if (mnMode == 2) return mobjAreas[0].Cols;
				int n = 0;
				foreach (Area a in mobjAreas) n += a.Rows * a.Cols;
				return n;
			}
		}

		public Range Rows { get { return new Range(mobjSheet, mobjAreas, 1); } }
		public Range Columns { get { return new Range(mobjSheet, mobjAreas, 2); } }
		public Range Cells { get { return new Range(mobjSheet, mobjAreas, 0); } }
		public Areas Areas { get { return new Areas(this); } }

		public Range EntireColumn
		{
			get { return new Range(mobjSheet, 1, mobjAreas[0].C1, Application.MaxRows, mobjAreas[0].C2); }
		}

		public Range EntireRow
		{
			get { return new Range(mobjSheet, mobjAreas[0].R1, 1, mobjAreas[0].R2, Application.MaxCols); }
		}

		/// <summary>Range[row, col] relative to the first cell (may reach outside); Range[n] counts across rows.</summary>
		public object this[object RowIndex, [Optional] object ColumnIndex]
		{
			get
			{
				Area a = mobjAreas[0];
				int r, c;
				if (OfficeArg.IsMissing(ColumnIndex))
				{
					int n = Convert.ToInt32(RowIndex) - 1;
					if (mnMode == 1) { r = a.R1 + n; return new Range(mobjSheet, r, a.C1, r, a.C2); }
					if (mnMode == 2) { c = a.C1 + n; return new Range(mobjSheet, a.R1, c, a.R2, c); }
					r = a.R1 + n / a.Cols;
					c = a.C1 + n % a.Cols;
				}
				else
				{
					r = a.R1 + Convert.ToInt32(RowIndex) - 1;
					c = a.C1 + Convert.ToInt32(ColumnIndex) - 1;
				}
				if (r < 1 || c < 1 || r > Application.MaxRows || c > Application.MaxCols) throw new COMException("The cell is outside the sheet.");
				return new Range(mobjSheet, r, c, r, c);
			}
		}

		#region Content
		/// <summary>A number (double), text, bool or null; a formula cell reads the result the host set (null till then).</summary>
		public object Value2
		{
			get { return Read(delegate(Cell objCell) { return objCell == null ? null : objCell.Value; }); }
			set { Write(value); }
		}

		public object Formula
		{
			get { return Read(FormulaOf); }
			set { Write(value); }
		}

		/// <summary>The same text as Formula (en-US; no translation).</summary>
		public object FormulaLocal
		{
			get { return Read(FormulaOf); }
			set { Write(value); }
		}

		/// <summary>Kept as written; no conversion between R1C1 and A1 references.</summary>
		public object FormulaR1C1
		{
			get { return Read(FormulaOf); }
			set { Write(value); }
		}

		/// <summary>true, false, or null for a mix.</summary>
		public object HasFormula
		{
			get
			{
				object objAll = null;
				bool bFirst = true;
				foreach (Range objOne in this)
				{
					Cell objCell = mobjSheet.GetCell(objOne.Row, objOne.Column, false);
					bool b = objCell != null && objCell.Formula != null;
					if (bFirst) { objAll = b; bFirst = false; }
					else if ((bool)objAll != b) return null;
				}
				return objAll;
			}
		}

		/// <summary>The displayed text of the first cell.</summary>
		public object Text
		{
			get
			{
				Cell objCell = mobjSheet.GetCell(Row, Column, false);
				return objCell == null ? "" : objCell.Text;
			}
		}

		/// <summary>For the host: the result of this formula cell's calculation (the formula stays).</summary>
		public void SetFormulaResult(object Value)
		{
			foreach (Range objOne in this)
			{
				Cell objCell = mobjSheet.GetCell(objOne.Row, objOne.Column, true);
				objCell.Runs = null;
				objCell.Value = Cell.Coerce(Value, false);
			}
		}

		public object NumberFormat
		{
			get { return Same(delegate(Cell objCell) { return objCell == null ? "General" : objCell.NumberFormat; }); }
			set { foreach (Cell objCell in AllCells()) objCell.NumberFormat = value; }
		}

		public object HorizontalAlignment
		{
			get { return Same(delegate(Cell objCell) { return objCell == null ? (int)Constants.xlGeneral : objCell.HorizontalAlignment; }); }
			set { foreach (Cell objCell in AllCells()) objCell.HorizontalAlignment = Convert.ToInt32(value); }
		}

		/// <summary>The font of the whole cells (Name null, Color/Size null where they differ).</summary>
		public Font Font
		{
			get { return new Font(this, 0, -1); }
		}

		/// <summary>Characters Start..Start+Length-1, 1-based; a Start below 1 counts from 1, a missing Length to the end.</summary>
		public Characters get_Characters([Optional] object Start, [Optional] object Length)
		{
			int nStart = OfficeArg.IsMissing(Start) ? 1 : Math.Max(1, Convert.ToInt32(Start));
			int nLength = OfficeArg.IsMissing(Length) ? -1 : Convert.ToInt32(Length);
			return new Characters(this, nStart, nLength);
		}
		#endregion

		#region Address, selection, sizing
		/// <summary>A1 ("$A$1" by default, "A1" with both flags false, "$A:$A" for whole columns; External: "[Book1]Sheet1!$A$1"); areas joined by ",".</summary>
		public string get_Address([Optional] object RowAbsolute, [Optional] object ColumnAbsolute,
			[Optional] XlReferenceStyle ReferenceStyle, [Optional] object External, [Optional] object RelativeTo)
		{
			bool bRowAbs = OfficeArg.IsMissing(RowAbsolute) || Convert.ToBoolean(RowAbsolute);
			bool bColAbs = OfficeArg.IsMissing(ColumnAbsolute) || Convert.ToBoolean(ColumnAbsolute);
			Range objRel = RelativeTo as Range;
			bool bExternal = !OfficeArg.IsMissing(External) && Convert.ToBoolean(External);
			StringBuilder objSB = new StringBuilder();
			foreach (Area a in mobjAreas)
			{
				if (objSB.Length > 0) objSB.Append(",");
				if (bExternal) objSB.Append(XlAddress.SheetPrefix(mobjSheet.Parent.Name, mobjSheet.Name));
				if (ReferenceStyle == XlReferenceStyle.xlR1C1)
					objSB.Append(XlAddress.FormatR1C1(a, bRowAbs, bColAbs, objRel == null ? 1 : objRel.Row, objRel == null ? 1 : objRel.Column));
				else
					objSB.Append(XlAddress.FormatA1(a, bRowAbs, bColAbs));
			}
			return objSB.ToString();
		}

		/// <summary>Makes this the selection of its sheet (and the sheet active); the active cell is its first cell.</summary>
		public object Select()
		{
			mobjSheet.Activate();
			mobjSheet.mobjSelection = new Range(mobjSheet, mobjAreas);
			mobjSheet.mobjActiveCell = new Range(mobjSheet, Row, Column, Row, Column);
			return true;
		}

		/// <summary>Recorded in Worksheet.AutoFits (no widths are computed).</summary>
		public object AutoFit()
		{
			mobjSheet.AutoFits.Add(get_Address());
			return true;
		}

		/// <summary>
		/// The cells on this sheet whose formulas refer to a cell of this range, directly or through
		/// other such cells; throws (as Excel) when there are none. Public for late binding.
		/// </summary>
		public Range Dependents
		{
			get
			{
				List<Area> objFound = new List<Area>();
				List<Area> objTargets = new List<Area>(mobjAreas);
				for (int nDone = 0; nDone < objTargets.Count; nDone++)
				{
					foreach (KeyValuePair<long, Cell> objPair in mobjSheet.mobjCells)
					{
						if (objPair.Value.Formula == null) continue;
						int r = (int)(objPair.Key / 1024), c = (int)(objPair.Key % 1024);
						Area objCell = new Area(r, c, r, c);
						if (objFound.Exists(delegate(Area a) { return a.Contains(r, c); })) continue;
						foreach (Area objRef in XlAddress.References(objPair.Value.Formula, mobjSheet))
						{
							if (objRef.Intersects(objTargets[nDone]))
							{
								objFound.Add(objCell);
								objTargets.Add(objCell);
								break;
							}
						}
					}
				}
				if (objFound.Count == 0) throw new COMException("No cells were found.");
				return new Range(mobjSheet, objFound.ToArray());
			}
		}
		#endregion

		#region Helpers
		private static object FormulaOf(Cell objCell)
		{
			if (objCell == null) return "";
			return objCell.Formula ?? objCell.Text;
		}

		// One value per cell of the first area: the value itself for one cell, else a 1-based object[,].
		private object Read(Func<Cell, object> objGet)
		{
			Area a = mobjAreas[0];
			if (a.Rows == 1 && a.Cols == 1) return objGet(mobjSheet.GetCell(a.R1, a.C1, false));
			object[,] objValues = (object[,])Array.CreateInstance(typeof(object), new int[] { a.Rows, a.Cols }, new int[] { 1, 1 });
			for (int r = a.R1; r <= a.R2; r++)
				for (int c = a.C1; c <= a.C2; c++)
					objValues[r - a.R1 + 1, c - a.C1 + 1] = objGet(mobjSheet.GetCell(r, c, false));
			return objValues;
		}

		// The value shared by every cell, or null where they differ.
		private object Same(Func<Cell, object> objGet)
		{
			object objAll = null;
			bool bFirst = true;
			foreach (Range objOne in this)
			{
				object obj = objGet(mobjSheet.GetCell(objOne.Row, objOne.Column, false));
				if (bFirst) { objAll = obj; bFirst = false; }
				else if (!object.Equals(objAll, obj)) return null;
			}
			return objAll;
		}

		// A 2-D array goes cell by cell over the first area, anything else into every cell.
		private void Write(object objValue)
		{
			Array objArray = objValue as Array;
			if (objArray != null && objArray.Rank == 2)
			{
				Area a = mobjAreas[0];
				for (int r = 0; r < a.Rows && r < objArray.GetLength(0); r++)
					for (int c = 0; c < a.Cols && c < objArray.GetLength(1); c++)
						mobjSheet.GetCell(a.R1 + r, a.C1 + c, true).Enter(objArray.GetValue(objArray.GetLowerBound(0) + r, objArray.GetLowerBound(1) + c));
				return;
			}
			foreach (Cell objCell in AllCells()) objCell.Enter(objValue);
		}

		internal IEnumerable<Cell> AllCells()
		{
			foreach (Area a in mobjAreas)
				for (int r = a.R1; r <= a.R2; r++)
					for (int c = a.C1; c <= a.C2; c++)
						yield return mobjSheet.GetCell(r, c, true);
		}

		// The cells that exist in this range, and whether some cell in it doesn't exist yet.
		internal List<Cell> ExistingCells(out bool bSomeMissing)
		{
			List<Cell> objList = new List<Cell>();
			long nTotal = 0;
			foreach (Area a in mobjAreas) nTotal += (long)a.Rows * a.Cols;
			foreach (KeyValuePair<long, Cell> objPair in mobjSheet.mobjCells)
			{
				int r = (int)(objPair.Key / 1024), c = (int)(objPair.Key % 1024);
				foreach (Area a in mobjAreas)
				{
					if (a.Contains(r, c)) { objList.Add(objPair.Value); break; }
				}
			}
			bSomeMissing = objList.Count < nTotal;
			return objList;
		}

		/// <summary>Each cell, area by area, row by row.</summary>
		public IEnumerator GetEnumerator()
		{
			foreach (Area a in mobjAreas)
				for (int r = a.R1; r <= a.R2; r++)
					for (int c = a.C1; c <= a.C2; c++)
						yield return new Range(mobjSheet, r, c, r, c);
		}
		#endregion
	}

	public class Areas : IEnumerable
	{
		private Range mobjRange;

		internal Areas(Range objRange)
		{
			mobjRange = objRange;
		}

		public int Count { get { return mobjRange.mobjAreas.Length; } }

		/// <summary>1-based.</summary>
		public Range this[int Index]
		{
			get { return new Range(mobjRange.mobjSheet, new Area[] { mobjRange.mobjAreas[Index - 1] }); }
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 1; i <= Count; i++) yield return this[i];
		}
	}

	public class Characters
	{
		private Range mobjRange;
		private int mnStart;
		private int mnLength;

		internal Characters(Range objRange, int nStart, int nLength)
		{
			mobjRange = objRange;
			mnStart = nStart;
			mnLength = nLength;
		}

		public Font Font { get { return new Font(mobjRange, mnStart, mnLength); } }

		public string Text
		{
			get
			{
				string str = (string)mobjRange.Text;
				int nFrom = Math.Min(mnStart - 1, str.Length);
				return mnLength < 0 ? str.Substring(nFrom) : str.Substring(nFrom, Math.Min(mnLength, str.Length - nFrom));
			}
		}

		public int Count { get { return Text.Length; } }
	}

	/// <summary>
	/// The font of whole cells (Start 0) or of some characters. Name, Color (BGR) and Size read as
	/// string / boxed double, null where the characters differ.
	/// </summary>
	public class Font
	{
		private Range mobjRange;
		private int mnStart;
		private int mnLength;

		internal Font(Range objRange, int nStart, int nLength)
		{
			mobjRange = objRange;
			mnStart = nStart;
			mnLength = nLength;
		}

		public object Name
		{
			get { return Get(0); }
			set { Set(0, value); }
		}

		public object Color
		{
			get { return Get(1); }
			set { Set(1, value); }
		}

		public object Size
		{
			get { return Get(2); }
			set { Set(2, value); }
		}

		private object Get(int nWhich)
		{
			bool bSomeMissing;
			List<object> objValues = new List<object>();
			foreach (Cell objCell in mobjRange.ExistingCells(out bSomeMissing))
				foreach (CharFmt objFmt in objCell.Formats(mnStart, mnLength)) objValues.Add(objFmt.Get(nWhich));
			if (bSomeMissing) objValues.Add(new Cell(mobjRange.Application).Font.Get(nWhich));
			for (int i = 1; i < objValues.Count; i++)
				if (!object.Equals(objValues[i], objValues[0])) return null;
			return objValues[0];
		}

		private void Set(int nWhich, object objValue)
		{
			foreach (Cell objCell in mobjRange.AllCells()) objCell.SetFormat(mnStart, mnLength, nWhich, objValue);
		}
	}

	public class Names : IEnumerable
	{
		private Workbook mobjWB;
		private List<Name> mobjList = new List<Name>();

		internal Names(Workbook objWB)
		{
			mobjWB = objWB;
		}

		public int Count { get { return mobjList.Count; } }

		/// <summary>By 1-based Index, or by name (Index or IndexLocal).</summary>
		public Name Item([Optional] object Index, [Optional] object IndexLocal, [Optional] object RefersTo)
		{
			object objKey = OfficeArg.IsMissing(Index) ? IndexLocal : Index;
			if (objKey is string)
			{
				foreach (Name objName in mobjList)
					if (string.Equals(objName.Name, (string)objKey, StringComparison.OrdinalIgnoreCase)) return objName;
				throw new COMException("No name " + objKey);
			}
			return mobjList[Convert.ToInt32(objKey) - 1];
		}

		/// <summary>RefersTo: "=Sheet1!$A$1:$A$5" or a Range.</summary>
		public Name Add([Optional] object Name, [Optional] object RefersTo, [Optional] object Visible, [Optional] object MacroType,
			[Optional] object ShortcutKey, [Optional] object Category, [Optional] object NameLocal, [Optional] object RefersToLocal,
			[Optional] object CategoryLocal, [Optional] object RefersToR1C1, [Optional] object RefersToR1C1Local)
		{
			Range objRange = RefersTo as Range;
			string strRefersTo = objRange != null
				? "=" + XlAddress.SheetPrefix("", objRange.mobjSheet.Name) + objRange.get_Address()
				: Convert.ToString(RefersTo);
			NameItem objName = new NameItem(mobjWB, Convert.ToString(Name), strRefersTo);
			mobjList.RemoveAll(delegate(Name objOld) { return string.Equals(objOld.Name, objName.Name, StringComparison.OrdinalIgnoreCase); });
			mobjList.Add(objName);
			return objName;
		}

		internal Name Find(string strName)
		{
			return mobjList.Find(delegate(Name objName) { return string.Equals(objName.Name, strName, StringComparison.OrdinalIgnoreCase); });
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}

	public interface Name
	{
		string Name { get; set; }
		object RefersTo { get; set; }
		Range RefersToRange { get; }
	}

	internal class NameItem : Name
	{
		private Workbook mobjWB;

		internal NameItem(Workbook objWB, string strName, string strRefersTo)
		{
			mobjWB = objWB;
			Name = strName;
			RefersTo = strRefersTo;
		}

		public string Name { get; set; }
		public object RefersTo { get; set; }

		public Range RefersToRange
		{
			get
			{
				Worksheet objSheet = (Worksheet)mobjWB.ActiveSheet;
				return XlAddress.Parse(Convert.ToString(RefersTo).TrimStart('='), objSheet);
			}
		}
	}

	public class AddIns : IEnumerable
	{
		private List<AddIn> mobjList = new List<AddIn>();

		public int Count { get { return mobjList.Count; } }

		/// <summary>By 1-based index or name; throws when there's no such add-in.</summary>
		public AddIn this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (AddIn objAddIn in mobjList)
						if (string.Equals(objAddIn.Name, (string)Index, StringComparison.OrdinalIgnoreCase)) return objAddIn;
					throw new COMException("No add-in " + Index);
				}
				int n = Convert.ToInt32(Index);
				if (n < 1 || n > mobjList.Count) throw new COMException("No add-in " + n);
				return mobjList[n - 1];
			}
		}

		/// <summary>Registers an add-in (not installed yet) by file name or ProgID.</summary>
		public AddIn Add(string Filename, [Optional] object CopyFile)
		{
			AddIn objAddIn = new AddIn();
			objAddIn.Name = Filename;
			mobjList.Add(objAddIn);
			return objAddIn;
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}

	public class AddIn
	{
		public string Name { get; internal set; }
		public bool Installed { get; set; }
	}

	/// <summary>A1 addresses: parsing, writing, and the references in a formula's text.</summary>
	internal static class XlAddress
	{
		private static readonly Regex mobjPart = new Regex(
			@"^(?:(?:'(?<sheet>(?:[^']|'')+)'|(?<sheet>[^'!]+))!)?(?<a>\$?[A-Za-z]{0,3}\$?[0-9]{0,5})(?::(?<b>\$?[A-Za-z]{0,3}\$?[0-9]{0,5}))?$");
		private static readonly Regex mobjRef = new Regex(
			@"(?<![A-Za-z0-9_.$])(?:(?:'(?<sheet>(?:[^']|'')+)'|(?<sheet>[A-Za-z_][A-Za-z0-9_.]*))!)?(?<a>\$?[A-Za-z]{1,3}\$?[0-9]{1,5})(?::(?<b>\$?[A-Za-z]{1,3}\$?[0-9]{1,5}))?(?![A-Za-z0-9_(])");

		/// <summary>A range for an address on objSheet's workbook, or for a defined name; throws when it's neither.</summary>
		internal static Range Parse(string strAddress, Worksheet objSheet)
		{
			strAddress = (strAddress ?? "").Trim();
			string strList = Convert.ToString(objSheet.Application.get_International(XlApplicationInternational.xlListSeparator));
			List<Area> objAreas = new List<Area>();
			Worksheet objOn = null;
			foreach (string strPart in strAddress.Split(new string[] { strList, "," }, StringSplitOptions.None))
			{
				Worksheet objPartSheet;
				Area a;
				if (!TryParsePart(strPart.Trim(), objSheet, out objPartSheet, out a))
				{
					Name objName = objSheet.Parent.Names.Find(strAddress);
					if (objName != null) return objName.RefersToRange;
					throw new COMException("'" + strAddress + "' is not a valid address.");
				}
				if (objOn != null && objOn != objPartSheet) throw new COMException("'" + strAddress + "' spans sheets.");
				objOn = objPartSheet;
				objAreas.Add(a);
			}
			return new Range(objOn, objAreas.ToArray());
		}

		private static bool TryParsePart(string strPart, Worksheet objSheet, out Worksheet objOn, out Area a)
		{
			objOn = objSheet;
			a = new Area();
			Match m = mobjPart.Match(strPart);
			if (!m.Success || m.Groups["a"].Length == 0) return false;
			if (m.Groups["sheet"].Success)
			{
				string strSheet = m.Groups["sheet"].Value.Replace("''", "'");
				strSheet = strSheet.Substring(strSheet.IndexOf(']') + 1);
				objOn = null;
				foreach (Worksheet objWS in objSheet.Parent.Worksheets)
					if (string.Equals(objWS.Name, strSheet, StringComparison.OrdinalIgnoreCase)) objOn = objWS;
				if (objOn == null) return false;
			}
			int r1, c1, r2, c2;
			if (!ParseRef(m.Groups["a"].Value, out r1, out c1)) return false;
			if (!m.Groups["b"].Success)
			{
				if (r1 == 0 || c1 == 0) return false;
				a = new Area(r1, c1, r1, c1);
				return true;
			}
			if (!ParseRef(m.Groups["b"].Value, out r2, out c2)) return false;
			// "A:C" whole columns, "1:3" whole rows
			if (r1 == 0 && r2 == 0 && c1 > 0 && c2 > 0) { r1 = 1; r2 = Application.MaxRows; }
			else if (c1 == 0 && c2 == 0 && r1 > 0 && r2 > 0) { c1 = 1; c2 = Application.MaxCols; }
			else if (r1 == 0 || c1 == 0 || r2 == 0 || c2 == 0) return false;
			a = new Area(r1, c1, r2, c2);
			return true;
		}

		// "$B$3" -> row 3, column 2; a missing part gives 0.
		private static bool ParseRef(string strRef, out int r, out int c)
		{
			r = c = 0;
			foreach (char ch in strRef.Replace("$", "").ToUpperInvariant())
			{
				if (ch >= 'A' && ch <= 'Z')
				{
					if (r > 0) return false;
					c = c * 26 + (ch - 'A' + 1);
				}
				else r = r * 10 + (ch - '0');
			}
			return r <= Application.MaxRows && c <= Application.MaxCols;
		}

		internal static string ColumnName(int c)
		{
			string str = "";
			for (; c > 0; c = (c - 1) / 26) str = (char)('A' + (c - 1) % 26) + str;
			return str;
		}

		internal static string FormatA1(Area a, bool bRowAbs, bool bColAbs)
		{
			string strR = bRowAbs ? "$" : "", strC = bColAbs ? "$" : "";
			if (a.R1 == 1 && a.R2 == Application.MaxRows)
				return strC + ColumnName(a.C1) + ":" + strC + ColumnName(a.C2);
			if (a.C1 == 1 && a.C2 == Application.MaxCols)
				return strR + a.R1 + ":" + strR + a.R2;
			string str = strC + ColumnName(a.C1) + strR + a.R1;
			if (a.Rows > 1 || a.Cols > 1) str += ":" + strC + ColumnName(a.C2) + strR + a.R2;
			return str;
		}

		internal static string FormatR1C1(Area a, bool bRowAbs, bool bColAbs, int nRelRow, int nRelCol)
		{
			Func<int, int, bool, string, string> objPart = delegate(int n, int nRel, bool bAbs, string strL)
			{
				return bAbs ? strL + n : (n == nRel ? strL : strL + "[" + (n - nRel) + "]");
			};
			string str = objPart(a.R1, nRelRow, bRowAbs, "R") + objPart(a.C1, nRelCol, bColAbs, "C");
			if (a.Rows > 1 || a.Cols > 1) str += ":" + objPart(a.R2, nRelRow, bRowAbs, "R") + objPart(a.C2, nRelCol, bColAbs, "C");
			return str;
		}

		/// <summary>"Sheet1!", "'My Sheet'!", "[Book1]Sheet1!" (with a book name).</summary>
		internal static string SheetPrefix(string strBook, string strSheet)
		{
			string str = (strBook.Length > 0 ? "[" + strBook + "]" : "") + strSheet;
			if (Regex.IsMatch(strBook + strSheet, @"^[A-Za-z_][A-Za-z0-9_.]*$")) return str + "!";
			return "'" + str.Replace("'", "''") + "'!";
		}

		/// <summary>The cell references in a formula's text (outside "strings") that point at objSheet.</summary>
		internal static List<Area> References(string strFormula, Worksheet objSheet)
		{
			List<Area> objList = new List<Area>();
			string strCode = Regex.Replace(strFormula, "\"[^\"]*\"", delegate(Match m) { return new string(' ', m.Length); });
			foreach (Match m in mobjRef.Matches(strCode))
			{
				Worksheet objOn;
				Area a;
				if (TryParsePart(m.Value, objSheet, out objOn, out a) && objOn == objSheet) objList.Add(a);
			}
			return objList;
		}
	}
}
