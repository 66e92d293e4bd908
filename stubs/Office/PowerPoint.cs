// Stand-in for Microsoft PowerPoint's object model (Microsoft.Office.Interop.PowerPoint, PowerPoint
// 2003 = "11.0"), written from the add-in's calls. Presentations hold slides, slides hold shapes
// (text labels with a font per character, and pasted pictures); the window's Selection is live
// (what Select() last chose), and the window's View pastes the clipboard picture onto the slide.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
	public enum PpSelectionType
	{
		ppSelectionNone = 0,
		ppSelectionSlides = 1,
		ppSelectionShapes = 2,
		ppSelectionText = 3
	}

	public enum PpSlideLayout
	{
		ppLayoutTitle = 1,
		ppLayoutText = 2,
		ppLayoutBlank = 12
	}

	public interface _Application
	{
		string Version { get; }
		string Caption { get; }
		float Top { get; }
		float Left { get; }
		CommandBars CommandBars { get; }
		Presentations Presentations { get; }
		Presentation ActivePresentation { get; }
		DocumentWindow ActiveWindow { get; }
	}

	/// <summary>PowerPoint. new Application() starts with one presentation "Presentation1" of one blank slide; nothing selected.</summary>
	public class Application : _Application
	{
		public Application()
		{
			Version = "11.0";
			Caption = "Microsoft PowerPoint";
			CommandBars = new CommandBars("Menu Bar", MsoBarPosition.msoBarMenuBar, "Standard", MsoBarPosition.msoBarTop,
				"Formatting", MsoBarPosition.msoBarTop);
			Presentations = new Presentations(this);
			Presentations.Add();
		}

		public string Version { get; set; }
		public string Caption { get; set; }
		public float Top { get; set; }
		public float Left { get; set; }
		public CommandBars CommandBars { get; private set; }
		public Presentations Presentations { get; private set; }
		public Presentation ActivePresentation { get; internal set; }

		public DocumentWindow ActiveWindow
		{
			get { return ActivePresentation.mobjWindow; }
		}
	}

	public class Presentations : IEnumerable
	{
		private Application mobjApp;
		private List<Presentation> mobjList = new List<Presentation>();
		private int mnNext = 1;

		internal Presentations(Application objApp)
		{
			mobjApp = objApp;
		}

		public int Count { get { return mobjList.Count; } }

		public Presentation this[object Index]
		{
			get { return mobjList[Convert.ToInt32(Index) - 1]; }
		}

		/// <summary>A new presentation "PresentationN" with one blank slide, made active.</summary>
		public Presentation Add([Optional] MsoTriState WithWindow)
		{
			Presentation objPres = new Presentation(mobjApp, "Presentation" + mnNext++);
			mobjList.Add(objPres);
			mobjApp.ActivePresentation = objPres;
			return objPres;
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}

	public class Presentation
	{
		internal DocumentWindow mobjWindow;

		internal Presentation(Application objApp, string strName)
		{
			Application = objApp;
			Name = strName;
			SlideWidth = 720;
			SlideHeight = 540;
			Slides = new Slides(this);
			Slides.Add(1, PpSlideLayout.ppLayoutBlank);
			mobjWindow = new DocumentWindow(this);
		}

		public Application Application { get; private set; }
		public string Name { get; set; }
		public float SlideWidth { get; set; }
		public float SlideHeight { get; set; }
		public Slides Slides { get; private set; }
	}

	public class Slides : IEnumerable
	{
		private Presentation mobjPres;
		internal List<Slide> mobjList = new List<Slide>();

		internal Slides(Presentation objPres)
		{
			mobjPres = objPres;
		}

		public int Count { get { return mobjList.Count; } }

		/// <summary>1-based.</summary>
		public Slide this[object Index]
		{
			get { return mobjList[Convert.ToInt32(Index) - 1]; }
		}

		public Slide Add(int Index, PpSlideLayout Layout)
		{
			Slide objSlide = new Slide(mobjPres);
			mobjList.Insert(Index - 1, objSlide);
			return objSlide;
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}

	public class Slide
	{
		internal Slide(Presentation objPres)
		{
			Parent = objPres;
			Shapes = new Shapes(this);
		}

		public Presentation Parent { get; private set; }
		public Shapes Shapes { get; private set; }
		public int SlideIndex { get { return Parent.Slides.mobjList.IndexOf(this) + 1; } }
	}

	/// <summary>The slides a selection covers; here the window's current slide.</summary>
	public class SlideRange
	{
		private Slide mobjSlide;

		internal SlideRange(Slide objSlide)
		{
			mobjSlide = objSlide;
		}

		public int Count { get { return 1; } }
		public int SlideIndex { get { return mobjSlide.SlideIndex; } }
		public Shapes Shapes { get { return mobjSlide.Shapes; } }
	}

	public class Shapes : IEnumerable
	{
		private Slide mobjSlide;
		internal List<Shape> mobjList = new List<Shape>();
		private int mnNextId = 1;

		internal Shapes(Slide objSlide)
		{
			mobjSlide = objSlide;
		}

		public int Count { get { return mobjList.Count; } }

		/// <summary>By 1-based index or name.</summary>
		public Shape this[object Index]
		{
			get
			{
				if (Index is string)
				{
					Shape objShape = mobjList.Find(delegate(Shape s) { return s.Name == (string)Index; });
					if (objShape == null) throw new COMException("No shape " + Index);
					return objShape;
				}
				return mobjList[Convert.ToInt32(Index) - 1];
			}
		}

		/// <summary>An empty text shape (Arial 18, black), word wrap off.</summary>
		public Shape AddLabel(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height)
		{
			Shape objShape = Add("TextBox", MsoShapeType.msoTextBox, Left, Top, Width, Height);
			objShape.TextFrame = new TextFrame(objShape);
			return objShape;
		}

		/// <summary>An empty text shape (Arial 18, black), word wrap on.</summary>
		public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height)
		{
			Shape objShape = AddLabel(Orientation, Left, Top, Width, Height);
			objShape.TextFrame.WordWrap = MsoTriState.msoTrue;
			return objShape;
		}

		internal Shape Add(string strKind, MsoShapeType nType, float fLeft, float fTop, float fWidth, float fHeight)
		{
			Shape objShape = new Shape(mobjSlide, strKind + " " + mnNextId++, nType);
			objShape.Left = fLeft;
			objShape.Top = fTop;
			objShape.Width = fWidth;
			objShape.Height = fHeight;
			mobjList.Add(objShape);
			return objShape;
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}

	/// <summary>A text shape (TextFrame) or a pasted picture (Image, its size in Width/Height, pixels).</summary>
	public class Shape
	{
		internal Shape(Slide objSlide, string strName, MsoShapeType nType)
		{
			Parent = objSlide;
			Name = strName;
			Type = nType;
		}

		public Slide Parent { get; private set; }
		public string Name { get; set; }
		public MsoShapeType Type { get; private set; }
		public float Left { get; set; }
		public float Top { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }
		/// <summary>null for a picture.</summary>
		public TextFrame TextFrame { get; internal set; }
		public System.Drawing.Image Image { get; internal set; }
		/// <summary>How the picture came: "Paste" or "PasteSpecial:DataType", and the clipboard format.</summary>
		public string PasteFormat { get; internal set; }

		public MsoTriState HasTextFrame
		{
			get { return TextFrame != null ? MsoTriState.msoTrue : MsoTriState.msoFalse; }
		}

		/// <summary>Selects this shape in the window (Replace is taken as true).</summary>
		public void Select(MsoTriState Replace = MsoTriState.msoTrue)
		{
			DocumentWindow objWnd = Parent.Parent.mobjWindow;
			objWnd.mnType = PpSelectionType.ppSelectionShapes;
			objWnd.mobjShape = this;
		}

		public void Delete()
		{
			Parent.Shapes.mobjList.Remove(this);
			DocumentWindow objWnd = Parent.Parent.mobjWindow;
			if (objWnd.mobjShape == this) objWnd.Unselect();
		}
	}

	/// <summary>The selected shapes; here the one selected shape.</summary>
	public class ShapeRange
	{
		private Shape mobjShape;

		internal ShapeRange(Shape objShape)
		{
			mobjShape = objShape;
		}

		public int Count { get { return 1; } }
		public Shape this[object Index] { get { return mobjShape; } }
		public string Name { get { return mobjShape.Name; } }
		public TextFrame TextFrame { get { return mobjShape.TextFrame; } }
	}

	/// <summary>A character of a text shape with its font.</summary>
	internal class PChar
	{
		public char Ch;
		public string Name;
		public int Rgb;
		public float Size;

		public PChar Clone(char ch)
		{
			PChar objNew = (PChar)MemberwiseClone();
			objNew.Ch = ch;
			return objNew;
		}
	}

	public class TextFrame
	{
		internal Shape mobjShape;
		internal List<PChar> mobjChars = new List<PChar>();
		// The font set on an empty range; the next text put there takes it.
		internal PChar mobjPending;

		internal TextFrame(Shape objShape)
		{
			mobjShape = objShape;
			WordWrap = MsoTriState.msoFalse;
		}

		public MsoTriState WordWrap { get; set; }
		public Shape Parent { get { return mobjShape; } }

		public MsoTriState HasText
		{
			get { return mobjChars.Count > 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse; }
		}

		/// <summary>All its text.</summary>
		public TextRange TextRange
		{
			get { return new TextRange(this, 0, mobjChars.Count, null); }
		}

		// The font of new text at nPos: set on an empty range, else of the character before, after, or the default.
		internal PChar FormatAt(int nPos)
		{
			if (mobjPending != null) return mobjPending.Clone(' ');
			if (nPos > 0 && nPos <= mobjChars.Count) return mobjChars[nPos - 1].Clone(' ');
			if (nPos < mobjChars.Count) return mobjChars[nPos].Clone(' ');
			PChar objDefault = new PChar();
			objDefault.Name = "Arial";
			objDefault.Size = 18;
			return objDefault;
		}
	}

	/// <summary>Characters [Start-1, Start-1+Length) of a text shape; Start is 1-based, as in PowerPoint.</summary>
	public class TextRange
	{
		private TextFrame mobjFrame;
		private int mnFrom;
		private int mnLength;
		// Set when this is the window's selected text, which then follows a change of Text.
		private DocumentWindow mobjWindow;

		internal TextRange(TextFrame objFrame, int nFrom, int nLength, DocumentWindow objWindow)
		{
			mobjFrame = objFrame;
			mnFrom = Math.Min(nFrom, objFrame.mobjChars.Count);
			mnLength = Math.Max(0, Math.Min(nLength, objFrame.mobjChars.Count - mnFrom));
			mobjWindow = objWindow;
		}

		public int Start { get { return mnFrom + 1; } }
		public int Length { get { return mnLength; } }
		public Shape Parent { get { return mobjFrame.mobjShape; } }
		public Font Font { get { return new Font(mobjFrame, mnFrom, mnLength); } }

		/// <summary>Setting it replaces these characters; the range (and the selection, if it is that) then covers the new text.</summary>
		public string Text
		{
			get
			{
				StringBuilder objSB = new StringBuilder();
				for (int i = mnFrom; i < mnFrom + mnLength; i++) objSB.Append(mobjFrame.mobjChars[i].Ch);
				return objSB.ToString();
			}
			set
			{
				string str = value ?? "";
				PChar objFmt = mnLength > 0 && mobjFrame.mobjPending == null ? mobjFrame.mobjChars[mnFrom].Clone(' ') : mobjFrame.FormatAt(mnFrom);
				mobjFrame.mobjChars.RemoveRange(mnFrom, mnLength);
				for (int i = 0; i < str.Length; i++) mobjFrame.mobjChars.Insert(mnFrom + i, objFmt.Clone(str[i]));
				mobjFrame.mobjPending = null;
				mnLength = str.Length;
				if (mobjWindow != null && mobjWindow.mnType == PpSelectionType.ppSelectionText && mobjWindow.mobjShape == mobjFrame.mobjShape)
					mobjWindow.mnLength = mnLength;
			}
		}

		/// <summary>Characters Start..Start+Length-1 of this range, 1-based; a Start below 1 counts from 1, Length -1 gives 1.</summary>
		public TextRange Characters(int Start = -1, int Length = -1)
		{
			int nFrom = mnFrom + Math.Max(Start, 1) - 1;
			int nLength = Length < 0 ? 1 : Length;
			nLength = Math.Min(nLength, mnFrom + mnLength - Math.Min(nFrom, mnFrom + mnLength));
			return new TextRange(mobjFrame, Math.Min(nFrom, mnFrom + mnLength), nLength, null);
		}

		/// <summary>Makes these characters the window's selection (an empty range: the insertion point).</summary>
		public void Select()
		{
			DocumentWindow objWnd = mobjFrame.mobjShape.Parent.Parent.mobjWindow;
			objWnd.mnType = PpSelectionType.ppSelectionText;
			objWnd.mobjShape = mobjFrame.mobjShape;
			objWnd.mnFrom = mnFrom;
			objWnd.mnLength = mnLength;
			mobjFrame.mobjPending = null;
		}
	}

	/// <summary>The font of some characters; reading a mix gives Name "" and the first character's Size / Color.</summary>
	public class Font
	{
		private TextFrame mobjFrame;
		private int mnFrom;
		private int mnLength;

		internal Font(TextFrame objFrame, int nFrom, int nLength)
		{
			mobjFrame = objFrame;
			mnFrom = nFrom;
			mnLength = nLength;
		}

		public string Name
		{
			get
			{
				string strName = Chars()[0].Name;
				foreach (PChar c in Chars()) if (c.Name != strName) return "";
				return strName;
			}
			set { Set(delegate(PChar c) { c.Name = value; }); }
		}

		public float Size
		{
			get { return Chars()[0].Size; }
			set { Set(delegate(PChar c) { c.Size = value; }); }
		}

		public ColorFormat Color
		{
			get { return new ColorFormat(this); }
		}

		internal List<PChar> Chars()
		{
			if (mnLength == 0) return new List<PChar> { mobjFrame.FormatAt(mnFrom) };
			return mobjFrame.mobjChars.GetRange(mnFrom, mnLength);
		}

		internal void Set(Action<PChar> objSet)
		{
			if (mnLength > 0)
			{
				foreach (PChar c in mobjFrame.mobjChars.GetRange(mnFrom, mnLength)) objSet(c);
				return;
			}
			PChar objPending = mobjFrame.FormatAt(mnFrom);
			objSet(objPending);
			mobjFrame.mobjPending = objPending;
		}
	}

	public class ColorFormat
	{
		private Font mobjFont;

		internal ColorFormat(Font objFont)
		{
			mobjFont = objFont;
		}

		/// <summary>BGR, as Office keeps colours.</summary>
		public int RGB
		{
			get { return mobjFont.Chars()[0].Rgb; }
			set { mobjFont.Set(delegate(PChar c) { c.Rgb = value; }); }
		}
	}

	/// <summary>A presentation's window: its live Selection and its View of the current slide.</summary>
	public class DocumentWindow
	{
		internal PpSelectionType mnType = PpSelectionType.ppSelectionNone;
		internal Shape mobjShape;
		internal int mnFrom;
		internal int mnLength;

		internal DocumentWindow(Presentation objPres)
		{
			Presentation = objPres;
			View = new View(this);
			Selection = new Selection(this);
		}

		public Presentation Presentation { get; private set; }
		public string Caption { get { return Presentation.Name; } }
		public View View { get; private set; }
		public Selection Selection { get; private set; }
		public Application Application { get { return Presentation.Application; } }

		internal void Unselect()
		{
			mnType = PpSelectionType.ppSelectionNone;
			mobjShape = null;
		}
	}

	public class View
	{
		private DocumentWindow mobjWnd;
		private int mnSlide = 1;

		internal View(DocumentWindow objWnd)
		{
			mobjWnd = objWnd;
		}

		/// <summary>The current slide (the first until GotoSlide).</summary>
		public Slide Slide
		{
			get { return mobjWnd.Presentation.Slides[mnSlide]; }
		}

		public void GotoSlide(int Index)
		{
			mnSlide = Index;
			mobjWnd.Unselect();
		}

		/// <summary>Puts the clipboard picture on the current slide, centred, and selects it.</summary>
		public void Paste()
		{
			PastePicture("Paste");
		}

		/// <summary>As Paste; public with object parameters so the add-in's late-bound call finds it.</summary>
		public ShapeRange PasteSpecial(object DataType = null, object DisplayAsIcon = null, object IconFileName = null,
			object IconIndex = null, object IconLabel = null, object Link = null)
		{
			return new ShapeRange(PastePicture("PasteSpecial:" + (OfficeArg.IsMissing(DataType) ? "" : Convert.ToString(DataType))));
		}

		private Shape PastePicture(string strHow)
		{
			string strFormat;
			System.Drawing.Image objImg = OfficeClipboard.GetImage(out strFormat);
			if (objImg == null) throw new COMException("The clipboard holds no picture.");
			Presentation objPres = mobjWnd.Presentation;
			Shape objShape = Slide.Shapes.Add("Picture", MsoShapeType.msoPicture, (objPres.SlideWidth - objImg.Width) / 2,
				(objPres.SlideHeight - objImg.Height) / 2, objImg.Width, objImg.Height);
			objShape.Image = objImg;
			objShape.PasteFormat = strHow + " " + strFormat;
			objShape.Select();
			return objShape;
		}
	}

	/// <summary>The window's selection, live: it always reports what was selected last.</summary>
	public class Selection
	{
		private DocumentWindow mobjWnd;

		internal Selection(DocumentWindow objWnd)
		{
			mobjWnd = objWnd;
		}

		public Application Application { get { return mobjWnd.Application; } }
		public PpSelectionType Type { get { return mobjWnd.mnType; } }

		/// <summary>The current slide.</summary>
		public SlideRange SlideRange
		{
			get { return new SlideRange(mobjWnd.View.Slide); }
		}

		/// <summary>The selected shape (or the one holding the selected text); throws when none.</summary>
		public ShapeRange ShapeRange
		{
			get
			{
				if (mobjWnd.mobjShape == null) throw new COMException("Nothing appropriate is currently selected.");
				return new ShapeRange(mobjWnd.mobjShape);
			}
		}

		/// <summary>The selected characters; throws unless text is selected.</summary>
		public TextRange TextRange
		{
			get
			{
				if (mobjWnd.mnType != PpSelectionType.ppSelectionText) throw new COMException("Nothing appropriate is currently selected.");
				return new TextRange(mobjWnd.mobjShape.TextFrame, mobjWnd.mnFrom, mobjWnd.mnLength, mobjWnd);
			}
		}

		public void Unselect()
		{
			mobjWnd.Unselect();
		}
	}
}
