using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Pelmerel.SparkExport
{
	/**
	 * Dialog box that exports the sparklines as an HTML page with a ticker.
	 * The user picks the folder and the page's file name. The page's template is laid into
	 * that folder (with an images subfolder), then HTMLExport asks the caller for the images,
	 * and Export writes them into the page.
	 */
	public class ExportHTML : System.Windows.Forms.Form
	{
		#region Private Members

		private System.Windows.Forms.Label lblPath;
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button btnExport;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		// the template is embedded under this name, beside this class' namespace
		private const string mstrTemplate = "template.htm";

		#endregion

		#region Events
		// class event
		public event HTMLExportEventHandler HTMLExport;
		#endregion

		public ExportHTML()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Windows Designer Members

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblPath = new System.Windows.Forms.Label();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.lblFile = new System.Windows.Forms.Label();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.btnExport = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblPath
			// 
			this.lblPath.Location = new System.Drawing.Point(8, 12);
			this.lblPath.Name = "lblPath";
			this.lblPath.Size = new System.Drawing.Size(80, 16);
			this.lblPath.TabIndex = 0;
			this.lblPath.Text = "Folder:";
			// 
			// txtPath
			// 
			this.txtPath.Location = new System.Drawing.Point(90, 9);
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new System.Drawing.Size(220, 20);
			this.txtPath.TabIndex = 1;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(316, 8);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(32, 22);
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// lblFile
			// 
			this.lblFile.Location = new System.Drawing.Point(8, 42);
			this.lblFile.Name = "lblFile";
			this.lblFile.Size = new System.Drawing.Size(80, 16);
			this.lblFile.TabIndex = 3;
			this.lblFile.Text = "File name:";
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(90, 39);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(258, 20);
			this.txtFile.TabIndex = 4;
			// 
			// btnExport
			// 
			this.btnExport.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnExport.Location = new System.Drawing.Point(192, 76);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(75, 23);
			this.btnExport.TabIndex = 5;
			this.btnExport.Text = "Export";
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(273, 76);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			// 
			// ExportHTML
			// 
			this.AcceptButton = this.btnExport;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(356, 108);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnExport);
			this.Controls.Add(this.txtFile);
			this.Controls.Add(this.lblFile);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtPath);
			this.Controls.Add(this.lblPath);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportHTML";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export as HTML";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion

		#region Initialization

		public void Initialize()
		{
			try
			{
				GetResources();

				// the page goes by default into the user's documents
				txtPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				txtFile.Text = "mysparkticker.htm";
			}
			catch (System.Exception objE)
			{
				SparkLines.Tracing.TraceException(objE);
			}
		}

		private void GetResources()
		{
			try
			{
				this.Text			= SparkLines.Resources.GetString(400);
				lblPath.Text		= SparkLines.Resources.GetString(401);
				lblFile.Text		= SparkLines.Resources.GetString(402);
				btnExport.Text		= SparkLines.Resources.GetString(403);
				btnCancel.Text		= SparkLines.Resources.GetString(404);
			}
			catch (System.Exception objE)
			{
				SparkLines.Tracing.TraceException(objE);
			}
		}

		#endregion

		#region Export Html

		// lays the template into the export folder, so that the page exists before the
		// handler writes the images.
		private void CopyTemplate(string strPath, string strFile)
		{
			try
			{
				// the images are written into a subfolder of the export folder
				Directory.CreateDirectory(Path.Combine(strPath, "images"));

				Stream objStream = typeof(ExportHTML).Assembly.GetManifestResourceStream(typeof(ExportHTML), mstrTemplate);
				StreamReader objReader = new StreamReader(objStream);
				string strTemplate = objReader.ReadToEnd();
				objReader.Close();

				File.WriteAllText(strFile, strTemplate);
			}
			catch (System.Exception objE)
			{
				SparkLines.Tracing.TraceException(objE);
			}
		}

		// writes the images into the page: a ticker that scrolls them at the given speed.
		public void Export(HTMLExportEventArgs e)
		{
			try
			{
				StringBuilder objImages = new StringBuilder();
				for (int x=0; x<e.Source.Length; x++)
				{
					objImages.AppendFormat("<img src=\"{0}\" width=\"{1}\" height=\"{2}\" alt=\"\">", e.Source[x], e.Width[x], e.Height);
				}

				string strPage = File.ReadAllText(e.File);
				strPage = strPage.Replace("%SPARKIMAGES%", objImages.ToString());
				strPage = strPage.Replace("%SPARKHEIGHT%", e.Height.ToString());
				strPage = strPage.Replace("%SPARKSPEED%", e.Speed.ToString());
				File.WriteAllText(e.File, strPage);
			}
			catch (System.Exception objE)
			{
				SparkLines.Tracing.TraceException(objE);
			}
		}

		#endregion

		#region Event Handlers

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			try
			{
				FolderBrowserDialog objDlg = new FolderBrowserDialog();
				objDlg.SelectedPath = txtPath.Text;
				if (objDlg.ShowDialog(this) == DialogResult.OK) txtPath.Text = objDlg.SelectedPath;
			}
			catch (System.Exception objE)
			{
				SparkLines.Tracing.TraceException(objE);
			}
		}

		private void btnExport_Click(object sender, System.EventArgs e)
		{
			try
			{
				string strPath = txtPath.Text;
				string strFile = Path.Combine(strPath, txtFile.Text);

				CopyTemplate(strPath, strFile);

				// the handler writes the images and calls Export; if the template could not be
				// laid, the page does not exist and the handler writes nothing.
				if (HTMLExport != null) HTMLExport(this, new HTMLExportEventArgs(strPath, strFile));
			}
			catch (System.Exception objE)
			{
				SparkLines.Tracing.TraceException(objE);
			}
		}

		#endregion
	}
}
