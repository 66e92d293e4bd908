// Stand-in for Microsoft Word's object model (Microsoft.Office.Interop.Word, Word 2003 = "11.0"),
// written from the add-in's calls. A document is a sequence of characters, each with its font name,
// colour and size, and pictures pasted inline (one character '\u0001' each). The Selection is a
// live [Start, End) span with Word's editing rules. There is no closing paragraph mark.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
	public enum WdCollapseDirection
	{
		wdCollapseEnd = 0,
		wdCollapseStart = 1
	}

	public enum WdBreakType
	{
		wdSectionBreakNextPage = 2,
		wdSectionBreakContinuous = 3,
		wdLineBreak = 6,
		wdPageBreak = 7,
		wdColumnBreak = 8
	}

	public enum WdColor
	{
		wdColorAutomatic = -16777216,
		wdColorBlack = 0,
		wdColorRed = 255,
		wdColorBlue = 16711680,
		wdColorWhite = 16777215
	}

	public enum WdHelpType
	{
		wdHelp = 0,
		wdHelpAbout = 1,
		wdHelpContents = 3,
		wdHelpIndex = 5
	}

	public interface _Application
	{
		string Version { get; }
		string Caption { get; }
		int Top { get; }
		int Left { get; }
		string StatusBar { get; set; }
		CommandBars CommandBars { get; }
		Documents Documents { get; }
		Document ActiveDocument { get; }
		Window ActiveWindow { get; }
		Selection Selection { get; }
		void Help(ref object HelpType);
	}

	/// <summary>Word. new Application() starts with one empty document "Document1", the selection at its start.</summary>
	public class Application : _Application
	{
		private Document mobjActive;

		public Application()
		{
			Version = "11.0";
			Caption = "Microsoft Word";
			StatusBar = "";
			CommandBars = new CommandBars("Menu Bar", MsoBarPosition.msoBarMenuBar, "Standard", MsoBarPosition.msoBarTop,
				"Formatting", MsoBarPosition.msoBarTop, "Text", MsoBarPosition.msoBarPopup);
			HelpRequests = new List<string>();
			Documents = new Documents(this);
			Documents.Add();
		}

		public string Version { get; set; }
		public string Caption { get; set; }
		public int Top { get; set; }
		public int Left { get; set; }
		public string StatusBar { get; set; }
		public CommandBars CommandBars { get; private set; }
		public Documents Documents { get; private set; }
		/// <summary>Each Help call's HelpType.</summary>
		public List<string> HelpRequests { get; private set; }

		public Document ActiveDocument
		{
			get { return mobjActive; }
			internal set { mobjActive = value; }
		}

		public Window ActiveWindow
		{
			get { return new Window(mobjActive); }
		}

		/// <summary>The active document's selection (the same live object each time).</summary>
		public Selection Selection
		{
			get { return mobjActive.mobjSelection; }
		}

		public void Help(ref object HelpType)
		{
			HelpRequests.Add(Convert.ToString(HelpType));
		}
	}

	public class Documents : IEnumerable
	{
		private Application mobjApp;
		private List<Document> mobjList = new List<Document>();
		private int mnNext = 1;

		internal Documents(Application objApp)
		{
			mobjApp = objApp;
		}

		public int Count { get { return mobjList.Count; } }

		public Document this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (Document objDoc in mobjList)
						if (string.Equals(objDoc.Name, (string)Index, StringComparison.OrdinalIgnoreCase)) return objDoc;
					throw new COMException("No document " + Index);
				}
				return mobjList[Convert.ToInt32(Index) - 1];
			}
		}

		/// <summary>A new empty document "DocumentN", made active.</summary>
		public Document Add([Optional] object Template, [Optional] object NewTemplate, [Optional] object DocumentType, [Optional] object Visible)
		{
			Document objDoc = new Document(mobjApp, "Document" + mnNext++);
			mobjList.Add(objDoc);
			mobjApp.ActiveDocument = objDoc;
			return objDoc;
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}

	public class Window
	{
		internal Window(Document objDoc)
		{
			Document = objDoc;
		}

		public Document Document { get; private set; }
		public string Caption { get { return Document.Name; } }
		public Selection Selection { get { return Document.mobjSelection; } }
	}

	/// <summary>A character with its font; Shape is set for a pasted picture.</summary>
	internal class WChar
	{
		public char Ch;
		public string Name;
		public WdColor Color;
		public float Size;
		public InlineShape Shape;

		public WChar Clone(char ch)
		{
			WChar objNew = (WChar)MemberwiseClone();
			objNew.Ch = ch;
			objNew.Shape = null;
			return objNew;
		}
	}

	public interface _Document
	{
		string Name { get; }
		string Path { get; }
		bool ReadOnly { get; }
	}

	public class Document : _Document
	{
		internal List<WChar> mobjChars = new List<WChar>();
		internal Selection mobjSelection;

		internal Document(Application objApp, string strName)
		{
			Application = objApp;
			Name = strName;
			Path = "";
			mobjSelection = new Selection(this);
		}

		public Application Application { get; private set; }
		public string Name { get; set; }
		public string Path { get; set; }
		public bool ReadOnly { get; set; }
		public bool EmbedTrueTypeFonts { get; set; }

		/// <summary>The whole text.</summary>
		public Range Content
		{
			get { return new Range(this, 0, mobjChars.Count); }
		}

		/// <summary>One Range per character, 1-based.</summary>
		public Characters Characters
		{
			get { return new Characters(this); }
		}

		/// <summary>The pasted pictures, in text order.</summary>
		public InlineShapes InlineShapes
		{
			get { return new InlineShapes(this); }
		}

		// The format new text at nPos takes: that of the character before it, else after it, else Word's default.
		internal WChar FormatAt(int nPos)
		{
			if (nPos > 0 && nPos <= mobjChars.Count) return mobjChars[nPos - 1].Clone(' ');
			if (nPos < mobjChars.Count) return mobjChars[nPos].Clone(' ');
			WChar objDefault = new WChar();
			objDefault.Name = "Times New Roman";
			objDefault.Color = WdColor.wdColorAutomatic;
			objDefault.Size = 12;
			return objDefault;
		}

		internal void Insert(int nPos, string str, WChar objFmt)
		{
			for (int i = 0; i < str.Length; i++) mobjChars.Insert(nPos + i, objFmt.Clone(str[i]));
		}

		internal string GetText(int nStart, int nEnd)
		{
			StringBuilder objSB = new StringBuilder();
			for (int i = nStart; i < nEnd; i++) objSB.Append(mobjChars[i].Ch);
			return objSB.ToString();
		}
	}

	/// <summary>The selection: a live span [Start, End) of the document.</summary>
	public class Selection
	{
		private Document mobjDoc;
		private int mnStart;
		private int mnEnd;
		// The font set while the selection is collapsed; the next text typed here takes it.
		internal WChar mobjPending;

		internal Selection(Document objDoc)
		{
			mobjDoc = objDoc;
		}

		public Document Document { get { return mobjDoc; } }
		public Application Application { get { return mobjDoc.Application; } }

		public int Start
		{
			get { return mnStart; }
			set { mnStart = Clamp(value); if (mnEnd < mnStart) mnEnd = mnStart; mobjPending = null; }
		}

		public int End
		{
			get { return mnEnd; }
			set { mnEnd = Clamp(value); if (mnStart > mnEnd) mnStart = mnEnd; mobjPending = null; }
		}

		public Range Range { get { return new Range(mobjDoc, mnStart, mnEnd); } }

		/// <summary>Applies to the selected text; on a collapsed selection, to the next text typed here.</summary>
		public Font Font { get { return new Font(mobjDoc, this, 0, 0); } }

		/// <summary>Setting it replaces the selected text; the selection then covers the new text.</summary>
		public string Text
		{
			get { return mobjDoc.GetText(mnStart, mnEnd); }
			set { Replace(value ?? ""); mobjPending = null; }
		}

		/// <summary>Inserts at the end; the selection grows over the new text.</summary>
		public void InsertAfter(string Text)
		{
			mobjDoc.Insert(mnEnd, Text, InsertFormat(mnEnd));
			mnEnd += Text.Length;
			mobjPending = null;
		}

		/// <summary>Inserts at the start; the selection grows over the new text.</summary>
		public void InsertBefore(string Text)
		{
			mobjDoc.Insert(mnStart, Text, InsertFormat(mnStart));
			mnEnd += Text.Length;
			mobjPending = null;
		}

		/// <summary>Missing Direction collapses to the start, as in Word.</summary>
		public void Collapse(ref object Direction)
		{
			bool bEnd = !OfficeArg.IsMissing(Direction) && Convert.ToInt32(Direction) == (int)WdCollapseDirection.wdCollapseEnd;
			if (mnStart == mnEnd) return;
			if (bEnd) mnStart = mnEnd;
			else mnEnd = mnStart;
			mobjPending = null;
		}

		/// <summary>Replaces the selection by the character CharacterNumber in Font (missing: the current font); collapses after it.</summary>
		public void InsertSymbol(int CharacterNumber, ref object Font, ref object Unicode, ref object Bias)
		{
			WChar objFmt = InsertFormat(mnStart);
			if (!OfficeArg.IsMissing(Font)) objFmt.Name = Convert.ToString(Font);
			TypeOver(((char)CharacterNumber).ToString(), objFmt);
		}

		/// <summary>wdLineBreak inserts char 11, wdColumnBreak 14, a missing Type or other breaks 12; collapses after it.</summary>
		public void InsertBreak(ref object Type)
		{
			int nType = OfficeArg.IsMissing(Type) ? (int)WdBreakType.wdPageBreak : Convert.ToInt32(Type);
			char ch = nType == (int)WdBreakType.wdLineBreak ? (char)11 : nType == (int)WdBreakType.wdColumnBreak ? (char)14 : (char)12;
			TypeOver(ch.ToString(), InsertFormat(mnStart));
		}

		/// <summary>Replaces the selection by the text; collapses after it.</summary>
		public void TypeText(string Text)
		{
			TypeOver(Text, InsertFormat(mnStart));
		}

		/// <summary>Replaces the selection by the clipboard picture (an inline shape), else its text; collapses after it.</summary>
		public void Paste()
		{
			string strFormat;
			System.Drawing.Image objImg = OfficeClipboard.GetImage(out strFormat);
			if (objImg == null)
			{
				string strText = OfficeClipboard.GetText();
				if (strText == null) throw new COMException("The clipboard is empty.");
				TypeText(strText);
				return;
			}
			TypeOver("\u0001", InsertFormat(mnStart));
			InlineShape objShape = new InlineShape(mobjDoc, objImg, strFormat);
			mobjDoc.mobjChars[mnStart - 1].Shape = objShape;
		}

		private void TypeOver(string str, WChar objFmt)
		{
			mobjDoc.mobjChars.RemoveRange(mnStart, mnEnd - mnStart);
			mobjDoc.Insert(mnStart, str, objFmt);
			mnStart = mnEnd = mnStart + str.Length;
			mobjPending = null;
		}

		private void Replace(string str)
		{
			WChar objFmt = mnEnd > mnStart ? mobjDoc.mobjChars[mnStart].Clone(' ') : InsertFormat(mnStart);
			mobjDoc.mobjChars.RemoveRange(mnStart, mnEnd - mnStart);
			mobjDoc.Insert(mnStart, str, objFmt);
			mnEnd = mnStart + str.Length;
		}

		internal WChar InsertFormat(int nPos)
		{
			return mobjPending != null && mnStart == mnEnd ? mobjPending.Clone(' ') : mobjDoc.FormatAt(nPos);
		}

		private int Clamp(int n)
		{
			return Math.Max(0, Math.Min(n, mobjDoc.mobjChars.Count));
		}
	}

	/// <summary>A span [Start, End) of a document.</summary>
	public class Range
	{
		private Document mobjDoc;

		internal Range(Document objDoc, int nStart, int nEnd)
		{
			mobjDoc = objDoc;
			Start = nStart;
			End = nEnd;
		}

		public int Start { get; private set; }
		public int End { get; private set; }
		public Document Document { get { return mobjDoc; } }
		public string Text { get { return mobjDoc.GetText(Start, End); } }
		public Font Font { get { return new Font(mobjDoc, null, Start, End); } }

		/// <summary>The picture at this character, if it is one.</summary>
		public InlineShape InlineShape
		{
			get { return End > Start ? mobjDoc.mobjChars[Start].Shape : null; }
		}
	}

	/// <summary>
	/// The font of a span (of the selection when made from it). Reading a mixed span gives Name ""
	/// and Color / Size 9999999 (wdUndefined), as in Word.
	/// </summary>
	public class Font
	{
		private const int wdUndefined = 9999999;
		private Document mobjDoc;
		private Selection mobjSel;
		private int mnStart;
		private int mnEnd;

		internal Font(Document objDoc, Selection objSel, int nStart, int nEnd)
		{
			mobjDoc = objDoc;
			mobjSel = objSel;
			mnStart = nStart;
			mnEnd = nEnd;
		}

		public string Name
		{
			get { return (string)Get(delegate(WChar c) { return c.Name; }, ""); }
			set { Set(delegate(WChar c) { c.Name = value; }); }
		}

		public WdColor Color
		{
			get { return (WdColor)Get(delegate(WChar c) { return c.Color; }, (WdColor)wdUndefined); }
			set { Set(delegate(WChar c) { c.Color = value; }); }
		}

		public float Size
		{
			get { return (float)Get(delegate(WChar c) { return c.Size; }, (float)wdUndefined); }
			set { Set(delegate(WChar c) { c.Size = value; }); }
		}

		private object Get(Func<WChar, object> objGet, object objMixed)
		{
			int nStart = mobjSel == null ? mnStart : mobjSel.Start, nEnd = mobjSel == null ? mnEnd : mobjSel.End;
			if (nStart == nEnd) return objGet(mobjSel == null ? mobjDoc.FormatAt(nStart) : mobjSel.InsertFormat(nStart));
			object objFirst = objGet(mobjDoc.mobjChars[nStart]);
			for (int i = nStart + 1; i < nEnd; i++)
				if (!object.Equals(objGet(mobjDoc.mobjChars[i]), objFirst)) return objMixed;
			return objFirst;
		}

		private void Set(Action<WChar> objSet)
		{
			int nStart = mobjSel == null ? mnStart : mobjSel.Start, nEnd = mobjSel == null ? mnEnd : mobjSel.End;
			if (nStart == nEnd)
			{
				if (mobjSel == null) return;
				WChar objPending = mobjSel.InsertFormat(nStart);
				objSet(objPending);
				mobjSel.mobjPending = objPending;
				return;
			}
			for (int i = nStart; i < nEnd; i++) objSet(mobjDoc.mobjChars[i]);
		}
	}

	public class Characters : IEnumerable
	{
		private Document mobjDoc;

		internal Characters(Document objDoc)
		{
			mobjDoc = objDoc;
		}

		public int Count { get { return mobjDoc.mobjChars.Count; } }

		/// <summary>1-based.</summary>
		[IndexerName("_Default")]
		public Range this[int Index]
		{
			get { return Item(Index); }
		}

		public Range Item(int Index)
		{
			if (Index < 1 || Index > Count) throw new COMException("No character " + Index);
			return new Range(mobjDoc, Index - 1, Index);
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 1; i <= Count; i++) yield return Item(i);
		}
	}

	/// <summary>A pasted picture: the image, its size (pixels) and where it sits in the text.</summary>
	public class InlineShape
	{
		private Document mobjDoc;

		internal InlineShape(Document objDoc, System.Drawing.Image objImg, string strFormat)
		{
			mobjDoc = objDoc;
			Image = objImg;
			Width = objImg.Width;
			Height = objImg.Height;
			Format = strFormat;
		}

		public System.Drawing.Image Image { get; private set; }
		public float Width { get; set; }
		public float Height { get; set; }
		/// <summary>The clipboard format it came from (EnhancedMetafile, MetaFilePict or Bitmap).</summary>
		public string Format { get; private set; }

		/// <summary>Its character in the document.</summary>
		public Range Range
		{
			get
			{
				int n = mobjDoc.mobjChars.FindIndex(delegate(WChar c) { return c.Shape == this; });
				return new Range(mobjDoc, n, n + 1);
			}
		}
	}

	public class InlineShapes : IEnumerable
	{
		private List<InlineShape> mobjList = new List<InlineShape>();

		internal InlineShapes(Document objDoc)
		{
			foreach (WChar c in objDoc.mobjChars) if (c.Shape != null) mobjList.Add(c.Shape);
		}

		public int Count { get { return mobjList.Count; } }

		/// <summary>1-based.</summary>
		[IndexerName("_Default")]
		public InlineShape this[int Index]
		{
			get { return mobjList[Index - 1]; }
		}

		public InlineShape Item(int Index)
		{
			return mobjList[Index - 1];
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}
}
