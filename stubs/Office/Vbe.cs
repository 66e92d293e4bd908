// Stand-in for the Visual Basic editor's object model (Microsoft.Vbe.Interop, VBIDE), written from
// the add-in's calls: a workbook's VBProject whose components keep the code added to them.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Vbe.Interop
{
	public enum vbext_ComponentType
	{
		vbext_ct_StdModule = 1,
		vbext_ct_ClassModule = 2,
		vbext_ct_MSForm = 3,
		vbext_ct_Document = 100
	}

	public class VBProject
	{
		public VBProject()
		{
			VBComponents = new VBComponents();
		}

		public VBComponents VBComponents { get; private set; }
	}

	public class VBComponents : IEnumerable
	{
		private List<VBComponent> mobjList = new List<VBComponent>();

		public int Count { get { return mobjList.Count; } }

		/// <summary>1-based.</summary>
		public VBComponent Item(object Index)
		{
			return mobjList[System.Convert.ToInt32(Index) - 1];
		}

		/// <summary>A new empty component "Module1", "Module2"... (or "Class1"...).</summary>
		public VBComponent Add(vbext_ComponentType ComponentType)
		{
			// A form component takes a Module name here, while the VBE names it UserForm1 and so
			// on.
			string strBase = ComponentType == vbext_ComponentType.vbext_ct_ClassModule ? "Class" : "Module";
			int n = 1;
			foreach (VBComponent objComp in mobjList) if (objComp.Name.StartsWith(strBase)) n++;
			VBComponent objNew = new VBComponent(strBase + n, ComponentType);
			mobjList.Add(objNew);
			return objNew;
		}

		public IEnumerator GetEnumerator()
		{
			return mobjList.ToArray().GetEnumerator();
		}
	}

	public class VBComponent
	{
		internal VBComponent(string strName, vbext_ComponentType nType)
		{
			Name = strName;
			Type = nType;
			CodeModule = new CodeModule();
		}

		public string Name { get; set; }
		public vbext_ComponentType Type { get; private set; }
		public CodeModule CodeModule { get; private set; }
	}

	public class CodeModule
	{
		private StringBuilder mobjCode = new StringBuilder();

		/// <summary>All the code, as added.</summary>
		public string Text { get { return mobjCode.ToString(); } }

		public int CountOfLines
		{
			get { return mobjCode.Length == 0 ? 0 : Text.TrimEnd('\n').Split('\n').Length; }
		}

		/// <summary>
		/// Appends after any existing code on a new line, unlike the VBE, which puts the text
		/// before the module's first procedure and at the end only when there is none.
		/// </summary>
		public void AddFromString(string String)
		{
			if (mobjCode.Length > 0 && mobjCode[mobjCode.Length - 1] != '\n') mobjCode.Append('\n');
			mobjCode.Append(String);
		}

		/// <summary>Count lines from StartLine (1-based).</summary>
		public string get_Lines(int StartLine, int Count)
		{
			string[] strLines = Text.TrimEnd('\n').Split('\n');
			return string.Join("\n", strLines, StartLine - 1, Count);
		}
	}
}
