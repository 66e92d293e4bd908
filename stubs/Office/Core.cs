// Stand-in for Microsoft Office's shared library (Microsoft.Office.Core, the Office PIA "office.dll"):
// the command bars, their buttons and the Mso enums, written from the add-in's calls. It keeps the
// bars and buttons in memory; Execute() on a button raises its Click like a user's click does.
// Also the clipboard reader the three host stand-ins paste from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.Office.Core
{
	public enum MsoTriState
	{
		msoTrue = -1,
		msoFalse = 0,
		msoCTrue = 1,
		msoTriStateMixed = -2,
		msoTriStateToggle = -3
	}

	public enum MsoTextOrientation
	{
		msoTextOrientationMixed = -2,
		msoTextOrientationHorizontal = 1,
		msoTextOrientationUpward = 2,
		msoTextOrientationDownward = 3,
		msoTextOrientationVerticalFarEast = 4,
		msoTextOrientationVertical = 5,
		msoTextOrientationHorizontalRotatedFarEast = 6
	}

	public enum MsoShapeType
	{
		msoAutoShape = 1,
		msoPicture = 13,
		msoTextBox = 17
	}

	public enum MsoControlType
	{
		msoControlButton = 1,
		msoControlEdit = 2,
		msoControlDropdown = 3,
		msoControlComboBox = 4,
		msoControlPopup = 10
	}

	public enum MsoBarPosition
	{
		msoBarLeft = 0,
		msoBarTop = 1,
		msoBarRight = 2,
		msoBarBottom = 3,
		msoBarFloating = 4,
		msoBarPopup = 5,
		msoBarMenuBar = 6
	}

	public enum MsoBarType
	{
		msoBarTypeNormal = 0,
		msoBarTypeMenuBar = 1,
		msoBarTypePopup = 2
	}

	public enum MsoButtonStyle
	{
		msoButtonAutomatic = 0,
		msoButtonIcon = 1,
		msoButtonCaption = 2,
		msoButtonIconAndCaption = 3
	}

	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

	public interface CommandBarControl
	{
		string Caption { get; set; }
		string Tag { get; set; }
		string TooltipText { get; set; }
		bool Visible { get; set; }
		bool Enabled { get; set; }
		bool BeginGroup { get; set; }
		int Id { get; }
		MsoControlType Type { get; }
		CommandBar Parent { get; }
		int Index { get; }
		void Delete([Optional] object Temporary);
		void Execute();
	}

	public interface CommandBarButton : CommandBarControl
	{
		int FaceId { get; set; }
		MsoButtonStyle Style { get; set; }
		stdole.IPictureDisp Picture { get; set; }
		stdole.IPictureDisp Mask { get; set; }
		event _CommandBarButtonEvents_ClickEventHandler Click;
	}

	/// <summary>The button Controls.Add makes. Execute() is the host's click.</summary>
	public class CommandBarButtonClass : CommandBarButton
	{
		internal CommandBar mobjBar;

		internal CommandBarButtonClass(CommandBar objBar, MsoControlType nType, int nId, bool bTemporary)
		{
			mobjBar = objBar;
			Type = nType;
			Id = nId;
			Temporary = bTemporary;
			Caption = "";
			Tag = "";
			TooltipText = "";
			Visible = true;
			Enabled = true;
		}

		public string Caption { get; set; }
		public string Tag { get; set; }
		public string TooltipText { get; set; }
		public bool Visible { get; set; }
		public bool Enabled { get; set; }
		public bool BeginGroup { get; set; }
		public int Id { get; private set; }
		public MsoControlType Type { get; private set; }
		public bool Temporary { get; private set; }
		public int FaceId { get; set; }
		public MsoButtonStyle Style { get; set; }
		public stdole.IPictureDisp Picture { get; set; }
		public stdole.IPictureDisp Mask { get; set; }
		public CommandBar Parent { get { return mobjBar; } }
		public int Index { get { return mobjBar == null ? 0 : mobjBar.Controls.mobjList.IndexOf(this) + 1; } }

		public event _CommandBarButtonEvents_ClickEventHandler Click;

		public void Delete([Optional] object Temporary)
		{
			if (mobjBar == null) throw new COMException("The control was deleted.");
			mobjBar.Controls.mobjList.Remove(this);
			mobjBar = null;
		}

		/// <summary>Clicks the button, as a user does: raises its Click (Office would also raise Click on
		/// other buttons with the same Tag; not done here).</summary>
		public void Execute()
		{
			bool bCancel = false;
			if (Click != null) Click(this, ref bCancel);
		}
	}

	public class CommandBarControls : IEnumerable
	{
		internal List<CommandBarControl> mobjList = new List<CommandBarControl>();
		private CommandBar mobjBar;

		internal CommandBarControls(CommandBar objBar)
		{
			mobjBar = objBar;
		}

		public int Count { get { return mobjList.Count; } }

		/// <summary>By 1-based index or by caption.</summary>
		public CommandBarControl this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (CommandBarControl objCtl in mobjList)
						if (string.Equals(objCtl.Caption, (string)Index, StringComparison.OrdinalIgnoreCase)) return objCtl;
					throw new ArgumentException("No control " + Index);
				}
				int n = Convert.ToInt32(Index);
				if (n < 1 || n > mobjList.Count) throw new ArgumentException("No control " + n);
				return mobjList[n - 1];
			}
		}

		/// <summary>Every control type gives a button here (only buttons are called for).</summary>
		public CommandBarControl Add([Optional] object Type, [Optional] object Id, [Optional] object Parameter,
			[Optional] object Before, [Optional] object Temporary)
		{
			MsoControlType nType = OfficeArg.IsMissing(Type) ? MsoControlType.msoControlButton : (MsoControlType)Convert.ToInt32(Type);
			int nId = OfficeArg.IsMissing(Id) ? 1 : Convert.ToInt32(Id);
			bool bTemp = !OfficeArg.IsMissing(Temporary) && Convert.ToBoolean(Temporary);
			CommandBarButtonClass objBtn = new CommandBarButtonClass(mobjBar, nType, nId, bTemp);
			int nBefore = OfficeArg.IsMissing(Before) ? mobjList.Count + 1 : Convert.ToInt32(Before);
			if (nBefore < 1 || nBefore > mobjList.Count + 1) throw new ArgumentException("Before " + nBefore);
			mobjList.Insert(nBefore - 1, objBtn);
			return objBtn;
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}

	public class CommandBar
	{
		internal CommandBars mobjBars;

		internal CommandBar(CommandBars objBars, string strName, MsoBarPosition nPosition, bool bBuiltIn, bool bTemporary)
		{
			mobjBars = objBars;
			Name = strName;
			Position = nPosition;
			BuiltIn = bBuiltIn;
			Temporary = bTemporary;
			Enabled = true;
			Controls = new CommandBarControls(this);
		}

		public string Name { get; set; }
		public string NameLocal { get { return Name; } set { Name = value; } }
		public bool Visible { get; set; }
		public bool Enabled { get; set; }
		public MsoBarPosition Position { get; set; }
		public bool BuiltIn { get; private set; }
		public bool Temporary { get; private set; }
		public CommandBarControls Controls { get; private set; }
		public int Index { get { return mobjBars == null ? 0 : mobjBars.mobjList.IndexOf(this) + 1; } }

		public MsoBarType Type
		{
			get
			{
				if (Position == MsoBarPosition.msoBarPopup) return MsoBarType.msoBarTypePopup;
				if (Position == MsoBarPosition.msoBarMenuBar) return MsoBarType.msoBarTypeMenuBar;
				return MsoBarType.msoBarTypeNormal;
			}
		}

		/// <summary>Built-in bars can't be deleted (as in Office).</summary>
		public void Delete()
		{
			if (BuiltIn) throw new COMException("Built-in command bars can't be deleted.");
			if (mobjBars == null) throw new COMException("The command bar was deleted.");
			mobjBars.mobjList.Remove(this);
			mobjBars = null;
		}

		public CommandBarControl FindControl([Optional] object Type, [Optional] object Id, [Optional] object Tag,
			[Optional] object Visible, [Optional] object Recursive)
		{
			foreach (CommandBarControl objCtl in Controls.mobjList)
				if (CommandBars.Matches(objCtl, Type, Id, Tag, Visible)) return objCtl;
			return null;
		}
	}

	/// <summary>An application's command bars, by name (case-insensitive) or 1-based index.</summary>
	public class CommandBars : IEnumerable
	{
		internal List<CommandBar> mobjList = new List<CommandBar>();

		/// <summary>The host stand-ins make theirs with their built-in bars (name, position).</summary>
		internal CommandBars(params object[] objBuiltIn)
		{
			for (int i = 0; i + 1 < objBuiltIn.Length; i += 2)
			{
				CommandBar objBar = new CommandBar(this, (string)objBuiltIn[i], (MsoBarPosition)objBuiltIn[i + 1], true, false);
				objBar.Visible = objBar.Position != MsoBarPosition.msoBarPopup;
				mobjList.Add(objBar);
			}
		}

		public int Count { get { return mobjList.Count; } }

		public CommandBar this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (CommandBar objBar in mobjList)
						if (string.Equals(objBar.Name, (string)Index, StringComparison.OrdinalIgnoreCase)) return objBar;
					throw new ArgumentException("No command bar named " + Index);
				}
				int n = Convert.ToInt32(Index);
				if (n < 1 || n > mobjList.Count) throw new ArgumentException("No command bar " + n);
				return mobjList[n - 1];
			}
		}

		public CommandBar ActiveMenuBar
		{
			get
			{
				foreach (CommandBar objBar in mobjList)
					if (objBar.Position == MsoBarPosition.msoBarMenuBar) return objBar;
				return null;
			}
		}

		/// <summary>Adds a bar (not visible until Visible is set); a name already there throws, as in Office.</summary>
		public CommandBar Add([Optional] object Name, [Optional] object Position, [Optional] object MenuBar, [Optional] object Temporary)
		{
			string strName = OfficeArg.IsMissing(Name) ? "Custom " + (mobjList.Count + 1) : Convert.ToString(Name);
			foreach (CommandBar objOld in mobjList)
				if (string.Equals(objOld.Name, strName, StringComparison.OrdinalIgnoreCase))
					throw new ArgumentException("A command bar named " + strName + " exists.");
			MsoBarPosition nPos = OfficeArg.IsMissing(Position) ? MsoBarPosition.msoBarFloating : (MsoBarPosition)Convert.ToInt32(Position);
			if (!OfficeArg.IsMissing(MenuBar) && Convert.ToBoolean(MenuBar)) nPos = MsoBarPosition.msoBarMenuBar;
			bool bTemp = !OfficeArg.IsMissing(Temporary) && Convert.ToBoolean(Temporary);
			CommandBar objBar = new CommandBar(this, strName, nPos, false, bTemp);
			mobjList.Add(objBar);
			return objBar;
		}

		/// <summary>The first control on any bar that fits every given (non-missing) criterion.</summary>
		public CommandBarControl FindControl([Optional] object Type, [Optional] object Id, [Optional] object Tag, [Optional] object Visible)
		{
			foreach (CommandBar objBar in mobjList)
			{
				if (!OfficeArg.IsMissing(Visible) && Convert.ToBoolean(Visible) && !objBar.Visible) continue;
				CommandBarControl objCtl = objBar.FindControl(Type, Id, Tag, Visible, Missing.Value);
				if (objCtl != null) return objCtl;
			}
			return null;
		}

		internal static bool Matches(CommandBarControl objCtl, object Type, object Id, object Tag, object Visible)
		{
			if (!OfficeArg.IsMissing(Type) && (int)objCtl.Type != Convert.ToInt32(Type)) return false;
			if (!OfficeArg.IsMissing(Id) && objCtl.Id != Convert.ToInt32(Id)) return false;
			if (!OfficeArg.IsMissing(Tag) && objCtl.Tag != Convert.ToString(Tag)) return false;
			if (!OfficeArg.IsMissing(Visible) && Convert.ToBoolean(Visible) && !objCtl.Visible) return false;
			return true;
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}

	/// <summary>Argument helpers shared by the stand-ins.</summary>
	internal static class OfficeArg
	{
		/// <summary>An optional argument left out: Missing.Value, Type.Missing or null.</summary>
		internal static bool IsMissing(object obj)
		{
			return obj == null || obj is Missing;
		}
	}

	/// <summary>
	/// Reads the picture the add-in put on the WinForms clipboard: an Image under EnhancedMetafile,
	/// MetaFilePict or Bitmap, the first present.
	/// </summary>
	internal static class OfficeClipboard
	{
		private static readonly string[] mstrFormats = { DataFormats.EnhancedMetafile, DataFormats.MetafilePict, DataFormats.Bitmap };

		internal static System.Drawing.Image GetImage(out string strFormat)
		{
			strFormat = null;
			try
			{
				IDataObject objData = Clipboard.GetDataObject();
				if (objData != null)
				{
					foreach (string strF in mstrFormats)
					{
						System.Drawing.Image objImg = objData.GetData(strF) as System.Drawing.Image;
						if (objImg != null) { strFormat = strF; return objImg; }
					}
				}
			}
			catch (Exception) { }

			// Mono's X11 clipboard hands data back to its own process only through serialization,
			// which fails for a Metafile and drops a Bitmap. What this process put there is then read
			// from Mono's clipboard store (format id -> object).
			try
			{
				Type objX11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
				FieldInfo objField = objX11 == null ? null : objX11.GetField("Clipboard", BindingFlags.Static | BindingFlags.NonPublic);
				object objStore = objField == null ? null : objField.GetValue(null);
				FieldInfo objSource = objStore == null ? null : objStore.GetType().GetField("source_data", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				IDictionary objDict = objSource == null ? null : objSource.GetValue(objStore) as IDictionary;
				if (objDict != null)
				{
					foreach (string strF in mstrFormats)
					{
						System.Drawing.Image objImg = objDict[DataFormats.GetFormat(strF).Id] as System.Drawing.Image;
						if (objImg != null) { strFormat = strF; return objImg; }
					}
				}
			}
			catch (Exception) { }
			return null;
		}

		internal static string GetText()
		{
			try
			{
				return Clipboard.ContainsText() ? Clipboard.GetText() : null;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
