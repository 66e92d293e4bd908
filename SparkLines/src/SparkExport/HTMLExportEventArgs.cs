using System;

namespace Pelmerel.SparkExport
{
	// define the delegate
	public delegate void HTMLExportEventHandler(object sender, HTMLExportEventArgs e);

	/**
	 * Arguments of the HTML export: the dialog gives the folder and the page, the handler
	 * gives back the images of the ticker, their sizes and the scroll speed.
	 */
	public class HTMLExportEventArgs : EventArgs
	{
		#region Private Members

		private string mstrPath = null;
		private string mstrFile = null;
		private string[] marrSource = null;
		private int[] marrWidth = null;
		private int mintHeight = 0;
		private int mintSpeed = 0;

		#endregion

		public HTMLExportEventArgs(string strPath, string strFile)
		{
			mstrPath = strPath;
			mstrFile = strFile;
		}

		#region Properties

		// export folder
		public string Path
		{
			get { return mstrPath; }
		}

		// the page in the export folder
		public string File
		{
			get { return mstrFile; }
		}

		// img src of each image, relative to the page
		public string[] Source
		{
			get { return marrSource; }
			set { marrSource = value; }
		}

		// width of each image
		public int[] Width
		{
			get { return marrWidth; }
			set { marrWidth = value; }
		}

		// height of the ticker
		public int Height
		{
			get { return mintHeight; }
			set { mintHeight = value; }
		}

		// pixels the ticker moves per step
		public int Speed
		{
			get { return mintSpeed; }
			set { mintSpeed = value; }
		}

		#endregion
	}
}
