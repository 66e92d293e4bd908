using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SparkLines
{
	/// <summary>
	/// Clipboard access for pasting spark pictures into the host.
	/// </summary>
	internal class Win32Api
	{
		/// <summary>
		/// Puts the metafile on the clipboard, where the host's Paste takes it. It goes along as a
		/// bitmap of the same size too, for a host that pastes no metafile. hWnd (the clipboard
		/// owner of the Win32 call) is not needed by the WinForms clipboard.
		/// </summary>
		internal static bool PutEnhMetafileOnClipboard(IntPtr hWnd, Metafile mf)
		{
			bool bResult = false;
			try
			{
				DataObject objData = new DataObject();
				objData.SetData(DataFormats.EnhancedMetafile, mf);
				objData.SetData(DataFormats.Bitmap, new Bitmap(mf));
				// true keeps the data on the clipboard after this process ends.
				Clipboard.SetDataObject(objData, true);
				bResult = true;
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
			return bResult;
		}
	}
}
