// Stand-in for DevComponents DotNetBar's ComboBoxEx, ComboItem and eDotNetBarStyle, which no
// package registry serves. It is WinForms' ComboBox with the members LicenseDlg sets; the items
// show their Text.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public enum eDotNetBarStyle
	{
		Office2000,
		OfficeXP,
		Office2003
	}
}

namespace DevComponents.Editors
{
	public class ComboItem
	{
		public string Text { get; set; }

		public override string ToString()
		{
			return Text;
		}
	}

	public class ComboBoxEx : ComboBox
	{
		public bool DefaultStyle { get; set; }
		public bool DisableInternalDrawing { get; set; }
		public ImageList Images { get; set; }
		public DevComponents.DotNetBar.eDotNetBarStyle Style { get; set; }
		public bool ThemeAware { get; set; }
	}
}
