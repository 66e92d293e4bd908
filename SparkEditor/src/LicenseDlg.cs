/*
 * A fixed-size dialog for entering a license key, saving it to a file beside the executable and
 * showing the stored license, license status, licensed product and a computer ID. The constructor
 * builds the controls and then loads localized texts, status, stored license and product.
 * Selecting an edition in the combo box recomputes the computer ID. Typing enables the save link.
 * Saving backs up and rewrites the file, cycles the license, then refreshes the fields and leaves
 * only OK enabled. Every handler catches exceptions and passes them to Tracing, so a failure
 * leaves the dialog open with older field contents.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SparkEditor
{
	/// <summary>
	/// The form's Height is set in code by ShowRTF, so the size set in the designer is overridden
	/// during initialization.
	/// </summary>
	public class LicenseDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtLicense;
		private System.Windows.Forms.LinkLabel lnkSaveLic;
		private System.Windows.Forms.Label lblEnterLic;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.TextBox txtCurrentLic;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.PictureBox picBanner;
		private System.Windows.Forms.Panel pnlRTF;
		private System.Windows.Forms.RichTextBox rtfLicenseCommercial;
		private DevComponents.Editors.ComboBoxEx cboSelector;
		private System.Windows.Forms.TextBox txtComputerID;
		private System.Windows.Forms.Label lblComputerID_;
		private DevComponents.Editors.ComboItem cbo4;
		private DevComponents.Editors.ComboItem cbo8;
		private System.Windows.Forms.TextBox txtStatus;
		private System.Windows.Forms.Label lblCurrentLicense;
		private System.Windows.Forms.Label lblProduct;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Backing value for ShowRTF; it matches pnlRTF.Visible only because both are set together
		/// in the ShowRTF setter.
		/// </summary>
		private bool mbShowRTF = false;
		/// <summary>
		/// Created lazily in Initialize, before GetResources assigns its text.
		/// </summary>
		private System.Windows.Forms.ToolTip mobjTip = null;

		public LicenseDlg()
		{
			InitializeComponent();

			// Must run after InitializeComponent, because every step writes to controls created
			// there.
			Initialize();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseDlg));
			this.lnkSaveLic = new System.Windows.Forms.LinkLabel();
			this.txtLicense = new System.Windows.Forms.TextBox();
			this.lblEnterLic = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.txtCurrentLic = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.txtStatus = new System.Windows.Forms.TextBox();
			this.cboSelector = new DevComponents.Editors.ComboBoxEx();
			this.cbo4 = new DevComponents.Editors.ComboItem();
			this.cbo8 = new DevComponents.Editors.ComboItem();
			this.txtComputerID = new System.Windows.Forms.TextBox();
			this.lblComputerID_ = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblCurrentLicense = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.picBanner = new System.Windows.Forms.PictureBox();
			this.pnlRTF = new System.Windows.Forms.Panel();
			this.rtfLicenseCommercial = new System.Windows.Forms.RichTextBox();
			this.lblProduct = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBanner)).BeginInit();
			this.pnlRTF.SuspendLayout();
			this.SuspendLayout();
			// 
			// lnkSaveLic
			// 
			this.lnkSaveLic.AutoSize = true;
			this.lnkSaveLic.BackColor = System.Drawing.SystemColors.Control;
			this.lnkSaveLic.Enabled = false;
			this.lnkSaveLic.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkSaveLic.LinkColor = System.Drawing.Color.Blue;
			this.lnkSaveLic.Location = new System.Drawing.Point(472, 24);
			this.lnkSaveLic.Name = "lnkSaveLic";
			this.lnkSaveLic.Size = new System.Drawing.Size(69, 13);
			this.lnkSaveLic.TabIndex = 2;
			this.lnkSaveLic.TabStop = true;
			this.lnkSaveLic.Text = "Save License";
			this.lnkSaveLic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkSaveLic.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSaveLic_LinkClicked);
			// 
			// txtLicense
			// 
			this.txtLicense.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtLicense.Location = new System.Drawing.Point(8, 24);
			this.txtLicense.Name = "txtLicense";
			this.txtLicense.Size = new System.Drawing.Size(456, 21);
			this.txtLicense.TabIndex = 1;
			this.txtLicense.TextChanged += new System.EventHandler(this.txtLicense_TextChanged);
			// 
			// lblEnterLic
			// 
			this.lblEnterLic.AutoSize = true;
			this.lblEnterLic.Location = new System.Drawing.Point(8, 8);
			this.lblEnterLic.Name = "lblEnterLic";
			this.lblEnterLic.Size = new System.Drawing.Size(161, 13);
			this.lblEnterLic.TabIndex = 0;
			this.lblEnterLic.Text = "Enter license for local computer:";
			this.lblEnterLic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblStatus
			// 
			this.lblStatus.AutoSize = true;
			this.lblStatus.Location = new System.Drawing.Point(8, 92);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(42, 13);
			this.lblStatus.TabIndex = 3;
			this.lblStatus.Text = "Status:";
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtCurrentLic
			// 
			this.txtCurrentLic.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtCurrentLic.Location = new System.Drawing.Point(8, 66);
			this.txtCurrentLic.Name = "txtCurrentLic";
			this.txtCurrentLic.ReadOnly = true;
			this.txtCurrentLic.Size = new System.Drawing.Size(552, 21);
			this.txtCurrentLic.TabIndex = 4;
			// 
			// btnOk
			// 
			this.btnOk.Enabled = false;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOk.Location = new System.Drawing.Point(480, 139);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 6;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblProduct);
			this.panel1.Controls.Add(this.txtStatus);
			this.panel1.Controls.Add(this.cboSelector);
			this.panel1.Controls.Add(this.txtComputerID);
			this.panel1.Controls.Add(this.lblComputerID_);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnOk);
			this.panel1.Controls.Add(this.lnkSaveLic);
			this.panel1.Controls.Add(this.txtLicense);
			this.panel1.Controls.Add(this.txtCurrentLic);
			this.panel1.Controls.Add(this.lblStatus);
			this.panel1.Controls.Add(this.lblEnterLic);
			this.panel1.Controls.Add(this.lblCurrentLicense);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 184);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(568, 171);
			this.panel1.TabIndex = 2;
			// 
			// txtStatus
			// 
			this.txtStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtStatus.Location = new System.Drawing.Point(8, 108);
			this.txtStatus.Name = "txtStatus";
			this.txtStatus.ReadOnly = true;
			this.txtStatus.Size = new System.Drawing.Size(552, 21);
			this.txtStatus.TabIndex = 13;
			// 
			// cboSelector
			// 
			this.cboSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cboSelector.DefaultStyle = false;
			this.cboSelector.DisableInternalDrawing = false;
			this.cboSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSelector.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cboSelector.Images = null;
			this.cboSelector.Items.AddRange(new object[] {
															 this.cbo4,
															 this.cbo8});
			this.cboSelector.Location = new System.Drawing.Point(84, 140);
			this.cboSelector.Name = "cboSelector";
			this.cboSelector.Size = new System.Drawing.Size(34, 21);
			this.cboSelector.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2000;
			this.cboSelector.TabIndex = 11;
			this.cboSelector.ThemeAware = false;
			this.cboSelector.SelectedIndexChanged += new System.EventHandler(this.cboSelector_SelectedIndexChanged);
			// 
			// cbo4
			// 
			this.cbo4.Text = "4-";
			// 
			// cbo8
			// 
			this.cbo8.Text = "8-";
			// 
			// txtComputerID
			// 
			this.txtComputerID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.txtComputerID.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtComputerID.Location = new System.Drawing.Point(125, 144);
			this.txtComputerID.Name = "txtComputerID";
			this.txtComputerID.ReadOnly = true;
			this.txtComputerID.Size = new System.Drawing.Size(66, 14);
			this.txtComputerID.TabIndex = 10;
			// 
			// lblComputerID_
			// 
			this.lblComputerID_.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblComputerID_.AutoSize = true;
			this.lblComputerID_.Location = new System.Drawing.Point(8, 144);
			this.lblComputerID_.Name = "lblComputerID_";
			this.lblComputerID_.Size = new System.Drawing.Size(73, 13);
			this.lblComputerID_.TabIndex = 9;
			this.lblComputerID_.Text = "Computer-ID:";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCancel.Location = new System.Drawing.Point(392, 139);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			// 
			// lblCurrentLicense
			// 
			this.lblCurrentLicense.AutoSize = true;
			this.lblCurrentLicense.Location = new System.Drawing.Point(8, 50);
			this.lblCurrentLicense.Name = "lblCurrentLicense";
			this.lblCurrentLicense.Size = new System.Drawing.Size(40, 13);
			this.lblCurrentLicense.TabIndex = 12;
			this.lblCurrentLicense.Text = "Lizenz:";
			this.lblCurrentLicense.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.picBanner);
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(568, 80);
			this.panel2.TabIndex = 0;
			// 
			// picBanner
			// 
			this.picBanner.Dock = System.Windows.Forms.DockStyle.Top;
			this.picBanner.Image = ((System.Drawing.Image)(resources.GetObject("picBanner.Image")));
			this.picBanner.Location = new System.Drawing.Point(0, 0);
			this.picBanner.Name = "picBanner";
			this.picBanner.Size = new System.Drawing.Size(568, 80);
			this.picBanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picBanner.TabIndex = 0;
			this.picBanner.TabStop = false;
			// 
			// pnlRTF
			// 
			this.pnlRTF.Controls.Add(this.rtfLicenseCommercial);
			this.pnlRTF.Location = new System.Drawing.Point(0, 80);
			this.pnlRTF.Name = "pnlRTF";
			this.pnlRTF.Size = new System.Drawing.Size(568, 104);
			this.pnlRTF.TabIndex = 1;
			// 
			// rtfLicenseCommercial
			// 
			this.rtfLicenseCommercial.BackColor = System.Drawing.SystemColors.Control;
			this.rtfLicenseCommercial.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtfLicenseCommercial.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rtfLicenseCommercial.Location = new System.Drawing.Point(40, 16);
			this.rtfLicenseCommercial.Name = "rtfLicenseCommercial";
			this.rtfLicenseCommercial.ReadOnly = true;
			this.rtfLicenseCommercial.Size = new System.Drawing.Size(480, 80);
			this.rtfLicenseCommercial.TabIndex = 0;
			this.rtfLicenseCommercial.Text = "";
			// 
			// lblProduct
			// 
			this.lblProduct.AutoSize = true;
			this.lblProduct.Location = new System.Drawing.Point(200, 144);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(126, 13);
			this.lblProduct.TabIndex = 14;
			this.lblProduct.Text = "Product: SparkMaker Pro";
			// 
			// LicenseDlg
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(568, 355);
			this.Controls.Add(this.pnlRTF);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "License";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picBanner)).EndInit();
			this.pnlRTF.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void Initialize()
		{
			try
			{
				if (mobjTip == null) 
					mobjTip = new ToolTip();

				// The tooltip appears after 100 ms and hides after 2200 ms. ShowAlways lets it
				// show even when the dialog is not the active window.
				mobjTip.AutomaticDelay = 100;
				mobjTip.AutoPopDelay = 2200;
				mobjTip.ShowAlways = true;

				// Runs after the tooltip exists, because GetResources calls SetToolTip on it.
				GetResources();

				txtStatus.Text = SparkLines.License.Status();
				// Hides the RTF panel and sets the form height to 283.
				ShowRTF = false;

				// Changing the index from the combo's initial -1 raises SelectedIndexChanged,
				// which fills txtComputerID for edition 4.
				cboSelector.SelectedIndex = 0;
				DisplayCurrentLic();
				DisplayProduct();
			}
			catch(Exception obje)
			{
				Tracing.TraceException(obje);
			}
		}

		private void DisplayCurrentLic()
		{
			try
			{
				// If the path is null or the file is missing, the reader throws, the error is
				// traced, and txtCurrentLic keeps its previous text.
				string sLicFile = LicenseFileName();

				System.IO.StreamReader objLicFile = new System.IO.StreamReader(sLicFile);
				// Only the first line is shown. For an empty file ReadLine returns null, which
				// leaves the box empty.
				txtCurrentLic.Text = objLicFile.ReadLine();
				objLicFile.Close();
			}
			catch(Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		private void GetResources()
		{
			try
			{
				// Resource ids missing from the resource set show as "Res <id>" instead of
				// failing.
				Text = Resources.GetString(230);
				lblEnterLic.Text = Resources.GetString(231);
				lnkSaveLic.Text = Resources.GetString(232);
				lblStatus.Text = Resources.GetString(233);
				lblCurrentLicense.Text = Resources.GetString(235);
				lblProduct.Text = Resources.GetString(236);			
				btnCancel.Text = Resources.GetString(121);
				rtfLicenseCommercial.Text = Resources.GetString(240);
				
				// String 234 is used as a format string with {0} replaced by CR-LF, so the
				// resource text can contain line breaks.
				mobjTip.SetToolTip(txtLicense, Resources.GetString(234, "\r\n"));
			}
			catch(Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		private void lnkSaveLic_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Empty input does nothing; the link is normally disabled in that case anyway.
				if (txtLicense.Text != null  &&  txtLicense.Text.Length > 0)
				{
					string sLicFile = LicenseFileName();

					// Copies any existing file to "lservrc.old", overwriting the previous backup,
					// so only one backup is kept.
					if (System.IO.File.Exists(sLicFile))
						System.IO.File.Copy(sLicFile, sLicFile + ".old", true);
					
					// Creates the file or truncates an existing one before the new key is written.
					System.IO.StreamWriter sw = new System.IO.StreamWriter(sLicFile);
					
					if (sw != null)
					{
						sw.Write(txtLicense.Text);
						sw.Flush();
						sw.Close();
						// Clearing the box raises TextChanged, which disables the save link again.
						txtLicense.Text = "";
					}

					// The license is released and requested again before status, current license
					// and product are read back into the dialog.
					SparkLines.License.Release();
					SparkLines.License.Request();
					txtStatus.Text = SparkLines.License.Status();
					// The RTF panel is hidden only when a license is granted and the panel is
					// currently showing.
					if (SparkLines.License.Granted  &&  mbShowRTF)
					{
						ShowRTF = false;
					}
					DisplayCurrentLic();
					DisplayProduct();
					// After a save, Cancel is disabled and OK, which only closes the form, becomes
					// the way out.
					btnCancel.Enabled = false;
					btnOk.Enabled = true;
					txtLicense.SelectionStart = 0;
				}
			}
			catch(Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		private string LicenseFileName()
		{
			string sRetVal = null;

			try
			{
				// Example: an assembly at C:\App\SparkEditor.exe gives C:\App\lservrc. If the path
				// has no separator, Substring(0, -1) throws and null is returned.
				sRetVal = System.Reflection.Assembly.GetExecutingAssembly().Location;
				int iPos = sRetVal.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
				sRetVal = sRetVal.Substring(0, iPos);
				sRetVal = string.Format("{0}\\lservrc", sRetVal);
			}
			catch(Exception objE)
			{
				Tracing.TraceException(objE);
			}

			return sRetVal;
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			try
			{
				Close();
			}
			catch(Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		public bool ShowRTF
		{
			get { return mbShowRTF; }
			set 
			{
				// The chained assignment sets the panel's visibility and the backing field from
				// the same value.
				mbShowRTF = pnlRTF.Visible = value;
				if (mbShowRTF)
				{
					// Adds 104, the height of pnlRTF, so the form becomes 387 high when the panel
					// is shown.
					this.Height = 283 + 104;
				}
				else
				{
					this.Height = 283;
				}
			}
		}

		private void cboSelector_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				uint iEdition = 0;
				string sID = null;
				int iID = cboSelector.SelectedIndex;
				// Index 0 maps to edition 4 and index 1 to edition 8. Any other index passes 0.
				switch(iID)
				{
					case 0:
						iEdition = 4;
						break;
					case 1:
						iEdition = 8;
						break;
				}

				sID = Pelmerel.Licensing.LicenseManager.GetMachineID(iEdition);
				// Keeps only the text after the first hyphen, for example "AB-1234" becomes
				// "1234". Text without a hyphen is kept whole.
				if (sID.IndexOf("-") > -1) 
					sID = sID.Substring(sID.IndexOf("-") + 1);

				txtComputerID.Text = sID;
			}
			catch(Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		private void txtLicense_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				// The link is enabled exactly when the box holds at least one character.
				lnkSaveLic.Enabled = (txtLicense.Text != null  &&  txtLicense.Text.Length > 0);
			}
			catch(Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}


		private void DisplayProduct()
		{
			try
			{
				// Replaces the label text set in GetResources with string 236, two spaces and the
				// licensed product name.
				string sText = string.Format("{0}  ", Resources.GetString(236));
				sText += SparkLines.License.LicensedProduct();
				lblProduct.Text = sText;
			}
			catch(Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}
	}
}
