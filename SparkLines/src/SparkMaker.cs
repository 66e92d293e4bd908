/*
 * Hosts a Windows Forms dialog that previews sparklines and inserts them into an Excel range, a
 * Word selection or a PowerPoint selection, either as sparkline-font text or as an image. The host
 * first passes its selection through the set-only properties and `WhichHost`, and subscribes to
 * `BeforeInsert`. On construction the dialog builds four child editors (bars, lines, win/loss,
 * pie), reads saved settings from the current-user registry and draws a fixed sample. Any edit in
 * a child editor, or a change of spark type or output mode, re-runs `PreviewSpark`. `PreviewSpark`
 * splits the input on '#' and draws one picture box per spark through a single shared `Spark`
 * object in `GenerateSpark`. Insert walks those picture boxes in order, and closing writes the
 * settings back from `Dispose`.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Reflection;
using Word = Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using System.Runtime.InteropServices;

namespace SparkLines
{
	/**
	 * Dialog box that generates sparklines and inserts them into the host application.
	 */
	public class SparkMaker : System.Windows.Forms.Form
	{
		#region Private Members
        
		/// <summary>
		/// Win32 SendMessage import; its only caller here is `SetIcon`, which sends WM_SETICON with
		/// the form handle and an icon handle.
		/// </summary>
		[DllImport("User32.dll", SetLastError = true)]
		internal static extern long SendMessage(
			System.IntPtr hWnd,     // Handle to the window
			long wMsg,            // Message identifier
            long wParam,          // first message parameter
			System.IntPtr lParam);  // second message parameter

		private const int ScrollBarHeight = 18;
        
		// define the delegate
		public delegate void BeforeInsertHandler(Object sender, InsertEventArgs objArgs);

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.Panel pnlGenerateAs;
		private System.Windows.Forms.Label lblGenerateAs;
		private System.Windows.Forms.RadioButton radAsText;
		private System.Windows.Forms.RadioButton radAsImage;
		private System.Windows.Forms.RadioButton radAsFormula;
		private System.Windows.Forms.Label lblSparkType;
		private System.Windows.Forms.Label lblExample;
		private System.Windows.Forms.ComboBox cboSparkType;
		private System.Windows.Forms.Panel pnlExample;
		private System.Windows.Forms.Panel pnlSparkTypes;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblPreview;
		private System.Windows.Forms.Panel pnlPreview;
		private System.Windows.Forms.Panel pnlShiftSelection;
		private System.Windows.Forms.Label lblShiftSelection;
		private System.Windows.Forms.RadioButton radRight;
		private System.Windows.Forms.RadioButton radDown;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnInsert;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.PictureBox mpicExample;
		// dynamically inserted picture boxes for preview sparks
		private System.Windows.Forms.PictureBox mpicPreview;
		private System.Windows.Forms.MenuItem mnuSettings;
		private System.Windows.Forms.MenuItem mnuDefaults;
		private System.Windows.Forms.MenuItem mnuSavebeforeClose;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuOnlineHelp;
		private System.Windows.Forms.MenuItem mnuInfo;
		private System.Windows.Forms.MenuItem mnuLanguage;
		private System.Windows.Forms.MenuItem mnuLngEN;
		private System.Windows.Forms.MenuItem mnuLngDE;
		private System.Windows.Forms.MenuItem mnuLngES;
		private System.Windows.Forms.HelpProvider mobjHelp;
		// paths of the help files (chm).
		private string mstrFileHelpEN;
		private string mstrFileHelpDE;
		private System.Windows.Forms.MenuItem mnuLicense;
		private System.Windows.Forms.MenuItem mnuExportHtml;

		// main User Controls
		private ctlWinLoose mctlWinLoose = null;
		private ctlPie mctlPie = null;
		private ctlBars mctlBars = null;
		private ctlLines mctlLines = null;

		/// <summary>
		/// Preview picture boxes in left-to-right display order. Element 0 is always the designer's
		/// `mpicPreview`, and the list is kept index-aligned with `mstrValArr` so `InsertSpark(x)`
		/// can pair a box with its value string.
		/// </summary>
		private System.Collections.ArrayList mobjListPicBoxes = null;

		// sparkline interations
		private SparkOffice mobjSparkOffice = null;
		private SparkImage mobjSparkImage = null;
		private SparkImageNoFont mobjSparkImageNoFont = null;
		/// <summary>
		/// One `Spark` instance shared by sample, preview and insert. `GenerateSpark` overwrites
		/// its type, parameters and input on every call, so it holds the state of whichever spark
		/// was drawn last.
		/// </summary>
		private Spark mobjSpark = null;

		/// <summary>
		/// Result of the last '#' split in `PreviewSpark`, one entry per preview box.
		/// </summary>
		private string[] mstrValArr = null;

		/// <summary>
		/// Stays None until the host sets it; with None, `SetFont` reads no host font and
		/// `InsertSpark` inserts nothing.
		/// </summary>
		private WhichHostEnum mWhichHost = WhichHostEnum.None;

		// host parameters that are passed from the calling instance.
		private Excel.Range mobjXLRange = null;
		private Word.Selection mobjWDSel = null;
		private PowerPoint.Selection mobjPPTSel = null;
        private LinkLabel lnkHelpXLFunction;
        private LinkLabel lnkInsertFormula;

		// random... variable used for some randomized checks
		public static string mstrToken = "+~$%92";

		// settings key.
		private string mstrRootKey = @"Software\Pelmerel & Company\SparkMaker";

		// commercial license
		public bool mbValidLic = true;

		// if formulas are generated as image then font can not be used
		private bool mbUseHostFont = true;

		#endregion

		#region Events
		// class event
		public event BeforeInsertHandler BeforeInsert;
		#endregion

		/// <summary>
		/// `InitializeComponent` has to run first, because `Initialize` reads and wires the
		/// designer-created controls.
		/// </summary>
		public SparkMaker()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Add any constructor code after InitializeComponent call
			//
			Initialize();
		}

		#region Windows Designer Members

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// store settings
			WriteSettings();

			// Settings have just been written while the controls still hold their values; only
			// then are the designer components released.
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SparkMaker));
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.mnuSettings = new System.Windows.Forms.MenuItem();
			this.mnuDefaults = new System.Windows.Forms.MenuItem();
			this.mnuSavebeforeClose = new System.Windows.Forms.MenuItem();
			this.mnuLanguage = new System.Windows.Forms.MenuItem();
			this.mnuLngEN = new System.Windows.Forms.MenuItem();
			this.mnuLngDE = new System.Windows.Forms.MenuItem();
			this.mnuLngES = new System.Windows.Forms.MenuItem();
			this.mnuLicense = new System.Windows.Forms.MenuItem();
			this.mnuExportHtml = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuOnlineHelp = new System.Windows.Forms.MenuItem();
			this.mnuInfo = new System.Windows.Forms.MenuItem();
			this.pnlGenerateAs = new System.Windows.Forms.Panel();
			this.radAsFormula = new System.Windows.Forms.RadioButton();
			this.radAsImage = new System.Windows.Forms.RadioButton();
			this.radAsText = new System.Windows.Forms.RadioButton();
			this.lblGenerateAs = new System.Windows.Forms.Label();
			this.lblSparkType = new System.Windows.Forms.Label();
			this.lblExample = new System.Windows.Forms.Label();
			this.cboSparkType = new System.Windows.Forms.ComboBox();
			this.pnlExample = new System.Windows.Forms.Panel();
			this.mpicExample = new System.Windows.Forms.PictureBox();
			this.pnlSparkTypes = new System.Windows.Forms.Panel();
			this.lblPreview = new System.Windows.Forms.Label();
			this.pnlPreview = new System.Windows.Forms.Panel();
			this.mpicPreview = new System.Windows.Forms.PictureBox();
			this.pnlShiftSelection = new System.Windows.Forms.Panel();
			this.radDown = new System.Windows.Forms.RadioButton();
			this.radRight = new System.Windows.Forms.RadioButton();
			this.lblShiftSelection = new System.Windows.Forms.Label();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnInsert = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.lnkHelpXLFunction = new System.Windows.Forms.LinkLabel();
			this.lnkInsertFormula = new System.Windows.Forms.LinkLabel();
			this.pnlGenerateAs.SuspendLayout();
			this.pnlExample.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mpicExample)).BeginInit();
			this.pnlPreview.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mpicPreview)).BeginInit();
			this.pnlShiftSelection.SuspendLayout();
			this.SuspendLayout();
			//
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuSettings,
																					 this.mnuHelp});
			// 
			// mnuSettings
			// 
			this.mnuSettings.Index = 0;
			this.mnuSettings.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.mnuDefaults,
																						this.mnuSavebeforeClose,
																						this.mnuLanguage,
																						this.mnuLicense,this.mnuExportHtml});
			this.mnuSettings.Text = "Settings";
			// 
			// mnuDefaults
			// 
			this.mnuDefaults.Index = 0;
			this.mnuDefaults.Text = "Defaults";
			// 
			// mnuSavebeforeClose
			// 
			this.mnuSavebeforeClose.Index = 1;
			this.mnuSavebeforeClose.Text = "Save before closing";
			// 
			// mnuLanguage
			// 
			this.mnuLanguage.Index = 2;
			this.mnuLanguage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.mnuLngEN,
																						this.mnuLngDE,
																						this.mnuLngES});
			this.mnuLanguage.Text = "Language";
			// 
			// mnuLngEN
			// 
			this.mnuLngEN.Checked = true;
			this.mnuLngEN.Index = 0;
			this.mnuLngEN.RadioCheck = true;
			this.mnuLngEN.Text = "English";
			// 
			// mnuLngDE
			// 
			this.mnuLngDE.Index = 1;
			this.mnuLngDE.RadioCheck = true;
			this.mnuLngDE.Text = "German";
			// 
			// mnuLngES
			// 
			this.mnuLngES.Index = 2;
			this.mnuLngES.RadioCheck = true;
			this.mnuLngES.Text = "Spanish";
			// 
			// mnuLicense
			// 
			this.mnuLicense.Index = 3;
			this.mnuLicense.Text = "Licensing";
			// 
			// mnuExportHtml
			// 
			this.mnuExportHtml.Index = 4;
			this.mnuExportHtml.Text = "Export as Html";
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 1;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuOnlineHelp,
																					this.mnuInfo});
			this.mnuHelp.Text = "Help";
			// 
			// mnuOnlineHelp
			// 
			this.mnuOnlineHelp.Index = 0;
			this.mnuOnlineHelp.Text = "Pelmerel SparkMaker Online Help";
			// 
			// mnuInfo
			// 
			this.mnuInfo.Index = 1;
			this.mnuInfo.Text = "Info...";
			// 
			// pnlGenerateAs
			// 
			this.pnlGenerateAs.Controls.Add(this.radAsFormula);
			this.pnlGenerateAs.Controls.Add(this.radAsImage);
			this.pnlGenerateAs.Controls.Add(this.radAsText);
			this.pnlGenerateAs.Controls.Add(this.lblGenerateAs);
			this.pnlGenerateAs.Location = new System.Drawing.Point(0, 52);
			this.pnlGenerateAs.Name = "pnlGenerateAs";
			this.pnlGenerateAs.Size = new System.Drawing.Size(396, 28);
			this.pnlGenerateAs.TabIndex = 4;
			// 
			// radAsFormula
			// 
			this.radAsFormula.Location = new System.Drawing.Point(324, 8);
			this.radAsFormula.Name = "radAsFormula";
			this.radAsFormula.Size = new System.Drawing.Size(96, 16);
			this.radAsFormula.TabIndex = 3;
			this.radAsFormula.Text = "Excel-Formula";
			this.radAsFormula.Visible = false;
			// 
			// radAsImage
			// 
			this.radAsImage.Location = new System.Drawing.Point(252, 8);
			this.radAsImage.Name = "radAsImage";
			this.radAsImage.Size = new System.Drawing.Size(64, 16);
			this.radAsImage.TabIndex = 2;
			this.radAsImage.Text = "Image";
			this.radAsImage.CheckedChanged += new System.EventHandler(this.radAsImage_CheckedChanged);
			// 
			// radAsText
			// 
			this.radAsText.Checked = true;
			this.radAsText.Location = new System.Drawing.Point(132, 8);
			this.radAsText.Name = "radAsText";
			this.radAsText.Size = new System.Drawing.Size(112, 16);
			this.radAsText.TabIndex = 1;
			this.radAsText.TabStop = true;
			this.radAsText.Text = "Text (SparkFonts)";
			// 
			// lblGenerateAs
			// 
			this.lblGenerateAs.AutoSize = true;
			this.lblGenerateAs.Location = new System.Drawing.Point(4, 8);
			this.lblGenerateAs.Name = "lblGenerateAs";
			this.lblGenerateAs.Size = new System.Drawing.Size(115, 13);
			this.lblGenerateAs.TabIndex = 0;
			this.lblGenerateAs.Text = "Generate sparkline as:";
			this.lblGenerateAs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblSparkType
			// 
			this.lblSparkType.AutoSize = true;
			this.lblSparkType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSparkType.Location = new System.Drawing.Point(4, 0);
			this.lblSparkType.Name = "lblSparkType";
			this.lblSparkType.Size = new System.Drawing.Size(79, 13);
			this.lblSparkType.TabIndex = 0;
			this.lblSparkType.Text = "Sparkline type:";
			this.lblSparkType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblExample
			// 
			this.lblExample.AutoSize = true;
			this.lblExample.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblExample.Location = new System.Drawing.Point(132, 0);
			this.lblExample.Name = "lblExample";
			this.lblExample.Size = new System.Drawing.Size(51, 13);
			this.lblExample.TabIndex = 2;
			this.lblExample.Text = "Example:";
			this.lblExample.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboSparkType
			// 
			this.cboSparkType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSparkType.Items.AddRange(new object[] {
															  "Bars",
															  "Lines",
															  "WinLoose",
															  "Pie"});
			this.cboSparkType.Location = new System.Drawing.Point(5, 16);
			this.cboSparkType.Name = "cboSparkType";
			this.cboSparkType.Size = new System.Drawing.Size(120, 21);
			this.cboSparkType.TabIndex = 1;
			this.cboSparkType.SelectedIndexChanged += new System.EventHandler(this.cboSparkType_SelectedIndexChanged);
			// 
			// pnlExample
			// 
			this.pnlExample.AutoScroll = true;
			this.pnlExample.BackColor = System.Drawing.Color.White;
			this.pnlExample.Controls.Add(this.mpicExample);
			this.pnlExample.Location = new System.Drawing.Point(133, 16);
			this.pnlExample.Name = "pnlExample";
			this.pnlExample.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.pnlExample.Size = new System.Drawing.Size(268, 24);
			this.pnlExample.TabIndex = 3;
			// 
			// mpicExample
			// 
			this.mpicExample.BackColor = System.Drawing.Color.PaleTurquoise;
			this.mpicExample.Dock = System.Windows.Forms.DockStyle.Left;
			this.mpicExample.Location = new System.Drawing.Point(5, 0);
			this.mpicExample.Name = "mpicExample";
			this.mpicExample.Size = new System.Drawing.Size(64, 24);
			this.mpicExample.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.mpicExample.TabIndex = 0;
			this.mpicExample.TabStop = false;
			// 
			// pnlSparkTypes
			// 
			this.pnlSparkTypes.Location = new System.Drawing.Point(0, 80);
			this.pnlSparkTypes.Name = "pnlSparkTypes";
			this.pnlSparkTypes.Size = new System.Drawing.Size(408, 304);
			this.pnlSparkTypes.TabIndex = 6;
			// 
			// lblPreview
			// 
			this.lblPreview.AutoSize = true;
			this.lblPreview.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPreview.Location = new System.Drawing.Point(4, 388);
			this.lblPreview.Name = "lblPreview";
			this.lblPreview.Size = new System.Drawing.Size(49, 13);
			this.lblPreview.TabIndex = 7;
			this.lblPreview.Text = "Preview:";
			// 
			// pnlPreview
			// 
			this.pnlPreview.AutoScroll = true;
			this.pnlPreview.BackColor = System.Drawing.Color.White;
			this.pnlPreview.Controls.Add(this.mpicPreview);
			this.pnlPreview.Location = new System.Drawing.Point(5, 404);
			this.pnlPreview.Name = "pnlPreview";
			this.pnlPreview.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.pnlPreview.Size = new System.Drawing.Size(396, 24);
			this.pnlPreview.TabIndex = 8;
			// 
			// mpicPreview
			// 
			this.mpicPreview.BackColor = System.Drawing.Color.White;
			this.mpicPreview.Dock = System.Windows.Forms.DockStyle.Left;
			this.mpicPreview.Location = new System.Drawing.Point(5, 0);
			this.mpicPreview.Name = "mpicPreview";
			this.mpicPreview.Size = new System.Drawing.Size(64, 24);
			this.mpicPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.mpicPreview.TabIndex = 0;
			this.mpicPreview.TabStop = false;
			// 
			// pnlShiftSelection
			// 
			this.pnlShiftSelection.Controls.Add(this.radDown);
			this.pnlShiftSelection.Controls.Add(this.radRight);
			this.pnlShiftSelection.Controls.Add(this.lblShiftSelection);
			this.pnlShiftSelection.Location = new System.Drawing.Point(0, 444);
			this.pnlShiftSelection.Name = "pnlShiftSelection";
			this.pnlShiftSelection.Size = new System.Drawing.Size(392, 24);
			this.pnlShiftSelection.TabIndex = 9;
			// 
			// radDown
			// 
			this.radDown.Location = new System.Drawing.Point(332, 4);
			this.radDown.Name = "radDown";
			this.radDown.Size = new System.Drawing.Size(64, 16);
			this.radDown.TabIndex = 2;
			this.radDown.Text = "down";
			// 
			// radRight
			// 
			this.radRight.Checked = true;
			this.radRight.Location = new System.Drawing.Point(256, 4);
			this.radRight.Name = "radRight";
			this.radRight.Size = new System.Drawing.Size(72, 16);
			this.radRight.TabIndex = 1;
			this.radRight.TabStop = true;
			this.radRight.Text = "right";
			// 
			// lblShiftSelection
			// 
			this.lblShiftSelection.AutoSize = true;
			this.lblShiftSelection.Location = new System.Drawing.Point(4, 4);
			this.lblShiftSelection.Name = "lblShiftSelection";
			this.lblShiftSelection.Size = new System.Drawing.Size(142, 13);
			this.lblShiftSelection.TabIndex = 0;
			this.lblShiftSelection.Text = "After insertion move cursor:";
			// 
			// btnSave
			// 
			this.btnSave.Enabled = false;
			this.btnSave.Location = new System.Drawing.Point(180, 472);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(68, 20);
			this.btnSave.TabIndex = 11;
			this.btnSave.Text = "Save...";
			this.btnSave.Visible = false;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnInsert
			// 
			this.btnInsert.Enabled = false;
			this.btnInsert.Location = new System.Drawing.Point(256, 472);
			this.btnInsert.Name = "btnInsert";
			this.btnInsert.Size = new System.Drawing.Size(68, 20);
			this.btnInsert.TabIndex = 12;
			this.btnInsert.Text = "Insert";
			this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(332, 472);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(68, 20);
			this.btnClose.TabIndex = 13;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lnkHelpXLFunction
			// 
			this.lnkHelpXLFunction.ActiveLinkColor = System.Drawing.Color.Blue;
			this.lnkHelpXLFunction.AutoSize = true;
			this.lnkHelpXLFunction.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
			this.lnkHelpXLFunction.LinkColor = System.Drawing.Color.Blue;
			this.lnkHelpXLFunction.Location = new System.Drawing.Point(4, 467);
			this.lnkHelpXLFunction.Name = "lnkHelpXLFunction";
			this.lnkHelpXLFunction.Size = new System.Drawing.Size(147, 13);
			this.lnkHelpXLFunction.TabIndex = 10;
			this.lnkHelpXLFunction.TabStop = true;
			this.lnkHelpXLFunction.Text = "Excel functions for Sparklines";
			this.lnkHelpXLFunction.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkHelpXLFunction.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lnkHelpXLFunction.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkHelpXLFunction_LinkClicked);
			// 
			// lnkInsertFormula
			// 
			this.lnkInsertFormula.ActiveLinkColor = System.Drawing.Color.Blue;
			this.lnkInsertFormula.AutoSize = true;
			this.lnkInsertFormula.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
			this.lnkInsertFormula.LinkColor = System.Drawing.Color.Blue;
			this.lnkInsertFormula.Location = new System.Drawing.Point(3, 482);
			this.lnkInsertFormula.Name = "lnkInsertFormula";
			this.lnkInsertFormula.Size = new System.Drawing.Size(124, 13);
			this.lnkInsertFormula.TabIndex = 14;
			this.lnkInsertFormula.TabStop = true;
			this.lnkInsertFormula.Text = "Insert Sparkline function";
			this.lnkInsertFormula.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkInsertFormula.Visible = false;
			this.lnkInsertFormula.VisitedLinkColor = System.Drawing.Color.Blue;
			// 
			// SparkMaker
			// 
			this.AcceptButton = this.btnInsert;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(406, 499);
			this.Controls.Add(this.lnkInsertFormula);
			this.Controls.Add(this.lnkHelpXLFunction);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnInsert);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.pnlShiftSelection);
			this.Controls.Add(this.pnlPreview);
			this.Controls.Add(this.pnlSparkTypes);
			this.Controls.Add(this.pnlExample);
			this.Controls.Add(this.cboSparkType);
			this.Controls.Add(this.pnlGenerateAs);
			this.Controls.Add(this.lblPreview);
			this.Controls.Add(this.lblExample);
			this.Controls.Add(this.lblSparkType);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.Name = "SparkMaker";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Pelmerel SparkMaker";
			this.pnlGenerateAs.ResumeLayout(false);
			this.pnlGenerateAs.PerformLayout();
			this.pnlExample.ResumeLayout(false);
			this.pnlExample.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mpicExample)).EndInit();
			this.pnlPreview.ResumeLayout(false);
			this.pnlPreview.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mpicPreview)).EndInit();
			this.pnlShiftSelection.ResumeLayout(false);
			this.pnlShiftSelection.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion

		#region Initialization

		/// <summary>
		/// Builds the runtime parts of the dialog in a fixed order. Child editors must exist before
		/// captions, event wiring and settings touch them. Settings must be read before the license
		/// check and the sample, so both see the restored spark type.
		/// </summary>
		private void Initialize()
		{
			try
			{
				this.TopLevel = true;

				// The list starts with the designer's picture box, so at least one preview box
				// always exists.
				mobjListPicBoxes = new ArrayList();

				// add first picture box, which is part of the original design
				mobjListPicBoxes.Add(this.mpicPreview);

				// Creates the four child editors; the steps below dereference them without null
				// checks.
				AddControls();

				GetResources();

				SetEventHandler();

				// Setting `cboSparkType.SelectedIndex` here raises
				// `cboSparkType_SelectedIndexChanged`, which already draws a sample and preview
				// with the restored type.
				ReadSettings();

				// Runs after the settings so that a saved state cannot re-enable editors the
				// license check turns off.
				LicenseCheck();

				InitHelp();

				SampleSpark();	
		
				// Size it to meet new resources
				Height = 532;
			}
			catch (System.Exception objE)
			{
				// An exception in any step skips every later step, but the dialog is still
				// constructed.
				Tracing.TraceException(objE);
			}
		}

		// check commercial license.
		private void LicenseCheck()
		{
			try
			{
				mctlBars.LicenseCheck();
				mctlLines.LicenseCheck();
				mctlWinLoose.LicenseCheck();
				mctlPie.LicenseCheck();
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}

		}

		/// <summary>
		/// Defaults to true. It returns false only when the machine-wide key holds a "Version"
		/// value equal to 17. A missing key, a missing value, or a value that cannot be cast to int
		/// leaves the result true; the failed cast is only traced.
		/// </summary>
		private bool IsCommercial()
		{
			bool bCommercial = true;
			try 
			{
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(mstrRootKey);
				if (regKey != null)
				{
					object o = regKey.GetValue("Version");
					if (o != null)
					{
						int nVersion = (int)o;
						if (nVersion == 17)	bCommercial = false;
					}
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}

			return bCommercial;
		}
		
		/// <summary>
		/// Opens the license dialog only while the license is not granted; otherwise it does
		/// nothing.
		/// </summary>
		public void ShowReminder()
		{
			try
			{
				if (!License.Granted)  		ShowLicense();
			}
			catch (System.Exception objE) 
			{
				Tracing.TraceException(objE);
			}
		}

		// set strings in the system culture
		private void GetResources()
		{
			try
			{
				// The window caption depends on the licensed product and is set separately, so
				// `SetFit` and `ShowLicense` can refresh it alone.
				GetResourcesCaption();

				lblGenerateAs.Text		= Resources.GetString(138);
				radAsText.Text			= Resources.GetString(140); 
				radAsImage.Text			= Resources.GetString(141);
				radAsFormula.Text		= Resources.GetString(147);
				lblSparkType.Text		= Resources.GetString(100);
				lblExample.Text			= Resources.GetString(101);
				lblPreview.Text			= Resources.GetString(113);
				lblShiftSelection.Text	= Resources.GetString(110);
				radDown.Text			= Resources.GetString(112);
				radRight.Text			= Resources.GetString(111);
				btnSave.Text			= Resources.GetString(139);
				btnInsert.Text			= Resources.GetString(114);
				btnClose.Text			= Resources.GetString(115);

				// overwrite language specific combo items
				cboSparkType.Items[0]	= Resources.GetString(160);
				cboSparkType.Items[1]	= Resources.GetString(161);
				cboSparkType.Items[2]	= Resources.GetString(162);
				cboSparkType.Items[3]	= Resources.GetString(163);

				// main menu captions
				mnuDefaults.Text		= Resources.GetString(158);
				mnuHelp.Text			= Resources.GetString(153);
				mnuInfo.Text			= Resources.GetString(121);
				mnuOnlineHelp.Text		= Resources.GetString(154);
				mnuSettings.Text		= Resources.GetString(157);
				mnuSavebeforeClose.Text	= Resources.GetString(159);
				mnuLicense.Text			= Resources.GetString(36);
				mnuExportHtml.Text		= Resources.GetString(170);

				mnuLanguage.Text		= Resources.GetString(30);
				mnuLngEN.Text			= Resources.GetString(31);
				mnuLngDE.Text			= Resources.GetString(32);
				mnuLngES.Text			= Resources.GetString(33);
				// The Spanish menu entry gets a caption but stays hidden, so it can only be
				// reached in code.
				mnuLngES.Visible		= false;

				lnkHelpXLFunction.Text	= Resources.GetString(125);
				lnkInsertFormula.Text	= Resources.GetString(250);
				// Re-checks the language entries, because this method also runs after every
				// culture change.
				SetLanguageCheck();
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		
		/// <summary>
		/// Chooses the window caption from `License.Product`. SPM and SPML each have their own
		/// string, and every other product falls through to the third string.
		/// </summary>
		private void GetResourcesCaption()
		{
			try
			{
				if		(License.Product == Product.SPM) 
					this.Text = Resources.GetString(116);
				else if (License.Product == Product.SPML) 
					this.Text = Resources.GetString(118);	
				else
					this.Text = Resources.GetString(117);	
				
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

 
		/// <summary>
		/// Each editor is created only when its field is still null, so a repeated call adds no
		/// duplicates to `pnlSparkTypes`. Only the bars editor stays visible, which matches combo
		/// index 0.
		/// </summary>
		private void AddControls()
		{
			try
			{
				if (mctlWinLoose == null)
				{
					mctlWinLoose = new ctlWinLoose();
					mctlWinLoose.Visible = false;
					pnlSparkTypes.Controls.Add(mctlWinLoose);
				}
				if (mctlPie == null)
				{
					mctlPie = new ctlPie();
					mctlPie.Visible = false;
					pnlSparkTypes.Controls.Add(mctlPie);
				}
				if (mctlBars == null)
				{
					mctlBars = new ctlBars();
					pnlSparkTypes.Controls.Add(mctlBars);
				}
				if (mctlLines == null)
				{
					mctlLines = new ctlLines();
					mctlLines.Visible = false;
					pnlSparkTypes.Controls.Add(mctlLines);
				}
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		// user control event handler
		private void SetEventHandler()
		{
			try
			{
				// user controls
				mctlBars.StateChanged	+= new ctlBars.StateChangedHandler(mctlChildren_StateChanged);
				mctlBars.ValueChanged	+= new ctlBars.ValueChangedHandler(mctlChildren_ValueChanged);
				// Key presses inside every child editor reach `FocusableControls_KeyDown`, so F1
				// and F11 work wherever the focus is.
				mctlBars.ControlKeyPressed += new ctlBars.ControlKeyHandler(FocusableControls_KeyDown);

				mctlLines.StateChanged	+= new ctlLines.StateChangedHandler(mctlChildren_StateChanged);
				mctlLines.ValueChanged	+= new ctlLines.ValueChangedHandler(mctlChildren_ValueChanged);
				mctlLines.ControlKeyPressed += new ctlLines.ControlKeyHandler(FocusableControls_KeyDown);

				mctlWinLoose.StateChanged	+= new ctlWinLoose.StateChangedHandler(mctlChildren_StateChanged);
				mctlWinLoose.ValueChanged	+= new ctlWinLoose.ValueChangedHandler(mctlChildren_ValueChanged);
				mctlWinLoose.ControlKeyPressed += new ctlWinLoose.ControlKeyHandler(FocusableControls_KeyDown);

				mctlPie.StateChanged	+= new ctlPie.StateChangedHandler(mctlChildren_StateChanged);
				mctlPie.ValueChanged	+= new ctlPie.ValueChangedHandler(mctlChildren_ValueChanged);
				mctlPie.ControlKeyPressed += new ctlPie.ControlKeyHandler(FocusableControls_KeyDown);


				// menu items
				mnuLngDE.Click			+= new EventHandler(mnuItem_Click);
				mnuLngEN.Click			+= new EventHandler(mnuItem_Click);
				mnuLngES.Click			+= new EventHandler(mnuItem_Click);
				mnuInfo.Click			+= new EventHandler(mnuItem_Click);
				mnuSavebeforeClose.Click += new EventHandler(mnuItem_Click);
				mnuDefaults.Click		+= new EventHandler(mnuItem_Click);
				mnuOnlineHelp.Click		+= new EventHandler(mnuItem_Click);
				mnuLicense.Click		+= new EventHandler(mnuItem_Click);
				mnuExportHtml.Click		+= new EventHandler(mnuItem_Click);


				// some other controls also
				cboSparkType.KeyDown	+= new KeyEventHandler(FocusableControls_KeyDown);
				radAsText.KeyDown		+= new KeyEventHandler(FocusableControls_KeyDown);
				radAsImage.KeyDown		+= new KeyEventHandler(FocusableControls_KeyDown);
				radRight.KeyDown		+= new KeyEventHandler(FocusableControls_KeyDown);
				radDown.KeyDown			+= new KeyEventHandler(FocusableControls_KeyDown);
				// The same F1/F11 handler is attached to the dialog's own focusable controls.
				btnClose.KeyDown		+= new KeyEventHandler(FocusableControls_KeyDown);
				btnInsert.KeyDown		+= new KeyEventHandler(FocusableControls_KeyDown);
				btnSave.KeyDown			+= new KeyEventHandler(FocusableControls_KeyDown);
				

			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}


		/// <summary>
		/// Builds the English and German help file paths from the folder of the executing assembly.
		/// A missing file is traced, not reported to the user.
		/// </summary>
		private void InitHelp()
		{
			try
			{
				// help chm file
				if (mobjHelp == null) mobjHelp = new HelpProvider();
				mstrFileHelpEN = Assembly.GetExecutingAssembly().Location;
				int index = mstrFileHelpEN.LastIndexOf("\\") + 1;
				// LastIndexOf + 1 keeps the trailing backslash. For example, "C:\Add\Spark.dll"
				// gives index 7, the prefix "C:\Add\", and the path "C:\Add\HelpSM3E.chm".
				mstrFileHelpEN = mstrFileHelpEN.Substring(0, index) + "HelpSM3E.chm";
				if (!File.Exists(mstrFileHelpEN))
				{
					// This throw lands in the catch below. When the English file is missing, the
					// German path is therefore never assigned and stays null.
					throw(new FileNotFoundException(mstrFileHelpEN + " does not exist."));
				}

				mstrFileHelpDE = Assembly.GetExecutingAssembly().Location;
				index = mstrFileHelpDE.LastIndexOf("\\") + 1;
				mstrFileHelpDE = mstrFileHelpDE.Substring(0, index) + "HelpSM3D.chm";
				if (!File.Exists(mstrFileHelpDE))
				{
					throw(new FileNotFoundException(mstrFileHelpDE + " does not exist."));
				}
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		/// <summary>
		/// The culture "de" selects the German help file; every other culture, including "es", gets
		/// the English one.
		/// </summary>
		private string HelpFile 
		{
			get
			{
				string strFile = null;
				try 
				{
					if (Resources.Culture == "de") strFile = mstrFileHelpDE;
					else strFile = mstrFileHelpEN;
				}
				catch (Exception objE) 
				{
					Tracing.TraceException(objE);
				}
				return strFile;
			}
		}

		private void ShowHelp()
		{
			try
			{
				// Opens the table of contents of the help file for the current culture.
				Help.ShowHelp(this, HelpFile, HelpNavigator.TableOfContents);
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		/***************************
			PUBLIC METHODS
		****************************/

		/***
		 * Enable commercial version components if input string matches the
		 * internal token.
		 ***/
		public void SetFit(string strVal, bool bTest)
		{
			try
			{
				// The three editors for bars, pie and win/loss are enabled only when `strVal`
				// matches `mstrToken` and `bTest` is true; any other input disables them. The
				// lines editor is not touched either way. A null `strVal` throws on Equals and is
				// traced, leaving the state unchanged.
				if (strVal.Equals(mstrToken) && bTest)
				{
					mctlBars.Enabled = true;
					mctlPie.Enabled = true;
					mctlWinLoose.Enabled = true;
					mbValidLic	   = true;
				} 
				else
				{
					mctlBars.Enabled = false;
					mctlPie.Enabled = false;
					mctlWinLoose.Enabled = false;
					mbValidLic	   = false;
				}
				// The caption is refreshed because the license product may have changed.
				GetResourcesCaption();
			}
			catch (System.Exception objE) 
			{
				Tracing.TraceException(objE);
			}
		}

		/// <summary>
		/// Restores the dialog position, the spark type, the move direction, the output mode and
		/// each editor's own values from the current-user key.
		/// </summary>
		private void ReadSettings()
		{
			try
			{
				// CreateSubKey opens the key, or creates an empty one, so on first run every
				// GetValue below returns its default.
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(mstrRootKey);
				if (regKey != null)
				{
					// location of dialog box
					object oLocX = regKey.GetValue("LocX");
					object oLocY = regKey.GetValue("LocY");
					bool bValidScreen = false;
					if (oLocX != null && oLocY != null)
					{
						// make sure that the dialog box is located within the visible screens
						Screen[] aScreens =  Screen.AllScreens;
						int nLocX = (int)oLocX;
						int nLocY = (int)oLocY;
						// The saved position is applied first, so that `Bounds` can be tested
						// against the screens.
						Location = new Point(nLocX, nLocY);
						foreach (Screen s in aScreens)
						{
							// One screen whose working area overlaps the dialog is enough. A
							// position left over from a disconnected monitor overlaps none of
							// them.
							if (s.WorkingArea.IntersectsWith(this.Bounds))
							{
								bValidScreen = true;
								break;
							}
						}
					}
					// The designer sets StartPosition to Manual. Only when no screen overlaps does
					// the dialog fall back to centring.
					if (!bValidScreen)
						this.StartPosition = FormStartPosition.CenterScreen;
					
					// read settings
					mnuSavebeforeClose.Checked = (int)regKey.GetValue("SaveBeforeClose", 0) == 1;
					// The spark type is stored as the enum's integer value; when it is missing the
					// default is Bar. A value that matches no case leaves the combo box selection
					// unchanged.
					SparkTypeEnum objType = (SparkTypeEnum)regKey.GetValue("WhichSparkType", SparkTypeEnum.Bar);
					switch (objType)
					{
						case SparkTypeEnum.Bar:
							cboSparkType.SelectedIndex = 0;
							break;
						case SparkTypeEnum.Line:
						case SparkTypeEnum.Points:
						case SparkTypeEnum.LinePoints:
							cboSparkType.SelectedIndex = 1;
							break;
						case SparkTypeEnum.WinLoose:
							cboSparkType.SelectedIndex = 2;
							break;
						case SparkTypeEnum.Pie:
							cboSparkType.SelectedIndex = 3;
							break;
					}
					// "MoveAfterInsert" uses 0 for down and 1 for right, with down as the default.
					// Because 0 and 1 are tested separately, any other stored number checks
					// neither button.
					radDown.Checked			= (int)regKey.GetValue("MoveAfterInsert", 0) == 0;
					radRight.Checked		= (int)regKey.GetValue("MoveAfterInsert", 0) == 1;
					// "AsText" uses 1 for text and 0 for image, defaulting to text. Checking
					// `radAsImage` raises its CheckedChanged handler, which redraws and toggles
					// Save.
					radAsText.Checked		= (int)regKey.GetValue("AsText",1) == 1;
					radAsImage.Checked		= (int)regKey.GetValue("AsText",1) == 0;

					// read control settings
					if (mctlBars  != null) 
					{
						mctlBars.ReadSettings(regKey);
						// The editor receives the restored type so it can set up its own controls
						// for it.
						mctlBars.SetControlState(objType);
					}
					if (mctlLines != null) 
					{
						mctlLines.ReadSettings(regKey);
						mctlLines.SetControlState(objType);
						// Standard-deviation controls are tied to image output, matching
						// `radAsImage_CheckedChanged`.
						mctlLines.SetStdDevControls(radAsImage.Checked);
					}
					if (mctlWinLoose != null) mctlWinLoose.ReadSettings(regKey);
					if (mctlPie != null) mctlPie.ReadSettings(regKey);
					regKey.Close();
				}
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		// store settings
		private void WriteSettings()
		{
			try
			{
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(mstrRootKey);
				if (regKey != null)
				{
					// location of dialog box
					regKey.SetValue("SaveBeforeClose", mnuSavebeforeClose.Checked ? 1: 0);
					// The flag and the position are always stored. The spark type, direction, mode
					// and editor values are stored only while "Save before closing" is checked.
					regKey.SetValue("LocX", Location.X);
					regKey.SetValue("LocY", Location.Y);
					// store settings
					if (mnuSavebeforeClose.Checked) 
					{
						// The enum is stored as an int, which `ReadSettings` casts back; line
						// variants store their own enum value.
						regKey.SetValue("WhichSparkType", (int)WhichSparkType());
						regKey.SetValue("MoveAfterInsert", radDown.Checked ? 0: 1);
						regKey.SetValue("AsText",radAsText.Checked ? 1: 0);
						// store control setting
						if (mctlBars  != null) mctlBars.WriteSettings(regKey);
						if (mctlLines != null) mctlLines.WriteSettings(regKey);
						if (mctlWinLoose != null) mctlWinLoose.WriteSettings(regKey);
						if (mctlPie != null) mctlPie.WriteSettings(regKey);
					}
					regKey.Close();
				}
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		/// <summary>
		/// Resets only the dialog's radio buttons and each editor's defaults. The spark type and
		/// the dialog position are left unchanged.
		/// </summary>
		private void DefaultSettings()
		{
			try
			{
				radDown.Checked			= true;
				radRight.Checked		= false;
				radAsText.Checked		= true;
				radAsImage.Checked		= false;

				if (mctlBars != null)		  mctlBars.DefaultSettings();
				if (mctlLines != null)		  mctlLines.DefaultSettings();
				if (mctlWinLoose != null)	  mctlWinLoose.DefaultSettings();
				if (mctlPie != null)	  mctlPie.DefaultSettings();
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		private void cboSparkType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				switch (cboSparkType.SelectedIndex)
				{
					// Switching to bars copies the lines input across when the strings differ, so
					// typed values survive the change of type.
					case 0:
						mctlBars.Visible		= true;
						mctlLines.Visible		= false;
						mctlPie.Visible		= false;
						mctlWinLoose.Visible	= false;
						// set lines values from bars
						if (mctlBars.Values != mctlLines.Values) mctlBars.Values = mctlLines.Values;
						break;
					// Switching to lines copies the bars input in the same way. Win/loss and pie
					// keep their own separate inputs.
					case 1:
						mctlBars.Visible		= false;
						mctlLines.Visible		= true;
						mctlPie.Visible		= false;
						mctlWinLoose.Visible	= false;
						// set bars values from lines
						if (mctlLines.Values != mctlBars.Values) mctlLines.Values = mctlBars.Values;
						break;
					case 2:
						mctlBars.Visible		= false;
						mctlLines.Visible		= false;
						mctlWinLoose.Visible	= true;
						mctlPie.Visible		= false;
						break;
					case 3:
						mctlBars.Visible		= false;
						mctlLines.Visible		= false;
						mctlWinLoose.Visible	= false;
						mctlPie.Visible		= true;
						break;
				}
				// The sample shows the new type, the preview redraws the user's values, and
				// Insert/Save/Export are re-enabled only if the redraw produced values.
				SampleSpark();
				PreviewSpark();
				SetControlState();
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		// visualize spark lines
		private void SampleSpark()
		{
			// Draws a fixed demonstration spark of the current type into `mpicExample`.
			string strValues = null;
			
			// SparkTypeEnum.Bar, SparkTypeEnum.Line, SparkTypeEnum.Point, SparkTypeEnum.LinePoint,
			// SparkTypeEnum.WinLoose, SparkTypeEnum.Pie
			try
			{
				// which sparkline
				SparkTypeEnum objType = WhichSparkType();

				// input to spark / transform values to spark lines
				switch (objType)
				{
					case SparkTypeEnum.Line:
					case SparkTypeEnum.Points:
					case SparkTypeEnum.LinePoints:
					case SparkTypeEnum.Bar:
						strValues = "12 15 16 17 12 9 10 11 14 15 18 23 24 26 19 20 21 28 32 34 38 40 39";
						break;
					case SparkTypeEnum.Pie:
						// A pie sample takes a single fraction. ToString follows the current
						// culture, so the text is "0,4" under a culture that uses a comma as the
						// decimal separator.
						double dblSample = .4;
						strValues = dblSample.ToString();
						break;
					case SparkTypeEnum.WinLoose:
						strValues = "1 -1 1 0 1 0 0 -1 1 1 1 -1 -1 1 1 0 0 1 1 -1";
						break;
				}
				// mobjSpark is assigned and used in generate spark...
				if (mobjSpark != null) mobjSpark.MultiSpark = false;
				mbUseHostFont = false;
				// With `mbUseHostFont` false, `SetFont` assigns a plain font instead of reading
				// the host selection. `GenerateSpark` catches its own exceptions, so the flag is
				// always restored on the next line.
				GenerateSpark(mpicExample, strValues, objType);
				// Afterwards the example panel grows from 24 to 42 pixels when the image is wider
				// than the panel less its left padding (268 - 5 = 263), which leaves room for the
				// horizontal scroll bar.
				mbUseHostFont = true;

				// example stuff
				if (mpicExample.Image != null && mpicExample.Image.Width > (pnlExample.Width - pnlExample.DockPadding.Left))
					pnlExample.Height = 42;
				else
					pnlExample.Height = 24;
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}
		

		/// <summary>
		/// Renders the current editor's input into the preview row. It splits the input on '#',
		/// reuses or creates one picture box per spark, and disposes surplus boxes. Finally it sets
		/// the panel to 42 pixels when the summed box widths exceed 391 (396 width minus 5
		/// padding), otherwise 24.
		/// </summary>
		public void PreviewSpark()
		{
			string strValues = null;

			try
			{			
				// which sparkline
				SparkTypeEnum objType = WhichSparkType();

				// what values
				switch (objType)
				{
					case SparkTypeEnum.Bar:
						strValues = mctlBars.Values;
						break;
					case SparkTypeEnum.Line:
					case SparkTypeEnum.Points:
					case SparkTypeEnum.LinePoints:
						strValues = mctlLines.Values;
						break;
					case SparkTypeEnum.Pie:
						strValues = mctlPie.Values;
						break;
					case SparkTypeEnum.WinLoose:
						strValues = mctlWinLoose.Values;
						break;
				}

				// string array: input string might contain some or more sparks
				mstrValArr = strValues.Split('#');

				if (mstrValArr != null && mstrValArr.Length > 0)
				{
					// With several sparks, all of them are first loaded as one string with
					// MultiSpark off, so MaxVal and MinVal span every value. That common range is
					// stored, and MultiSpark is switched on so each spark is then drawn on the
					// same scale.
					if (mstrValArr.Length > 1)
					{
						if (mobjSpark == null) mobjSpark = new Spark();
						mobjSpark.SparkType = objType;
						// multi-spark values
						mobjSpark.MultiSpark = false;
						mobjSpark.InString = strValues;
						mobjSpark.MultiSparkMax = mobjSpark.MaxVal;
						mobjSpark.MultiSparkMin = mobjSpark.MinVal;
						mobjSpark.MultiSpark = true;
					}
					else 
					{
						// single sparkline
						// multi spark values have to be set in a previous instance e.g. by BarValues_ValueChanged event.
						if (mobjSpark.Scaling == ScalingEnum.UserDef) mobjSpark.MultiSpark = true;
						else mobjSpark.MultiSpark = false;
					}
				
					// picturebox for each spark in the string
					for (int x=0; x<mstrValArr.Length; x++)
					{
						// if new sparks added create new picture boxes
						PictureBox pic= null;
						// When the list is shorter than the split array, a new box is created for
						// this index.
						if (x > mobjListPicBoxes.Count-1)
						{
							pic = new PictureBox();
							pic.SizeMode = PictureBoxSizeMode.AutoSize;
							pic.Dock = DockStyle.Left;
							pnlPreview.Controls.Add(pic);
							// Moving the new box to the front of the z-order makes left docking
							// place it after the existing boxes, so the screen order matches the
							// array order.
							pnlPreview.Controls.SetChildIndex(pic, 0); 
							mobjListPicBoxes.Add(pic);
						}
						else 
						{
							// otherwise simply have the reference 
							pic = (PictureBox)mobjListPicBoxes[x];
						}

						// The shared `Spark` is reconfigured for every string, so after the loop
						// it holds the last spark's input.
						GenerateSpark(pic, mstrValArr[x], objType);
					}

					// sparks and picture boxes are not equal anymore
					if (mstrValArr.Length < mobjListPicBoxes.Count)
					{
						// remove unused pictures boxes
						int nStartIndex = mstrValArr.Length;
						// Surplus boxes run from the new count to the end. For example, 5 boxes
						// and 3 sparks give start index 3 and range 2, removing boxes 3 and 4.
						// Split always returns at least one element, so box 0 is never removed.
						int nRange = mobjListPicBoxes.Count - mstrValArr.Length;
						// remove controls
						ArrayList objRemoveList = mobjListPicBoxes.GetRange(nStartIndex, nRange);
						for (int x=0; x < objRemoveList.Count; x++)
						{ 
							PictureBox obj = (PictureBox)objRemoveList[x];
							pnlPreview.Controls.Remove(obj);
							// Each box's image is disposed along with the box, because its handle
							// is not released otherwise.
							if (obj.Image != null) obj.Image.Dispose();
							obj.Dispose();
						}
						// remove items from array list
						mobjListPicBoxes.RemoveRange(nStartIndex, nRange);
					}
				}

				// scroll bar
				if (LengthPreviewBoxes > (pnlPreview.Width - pnlPreview.DockPadding.Left))
					pnlPreview.Height = 42;
				else
					pnlPreview.Height = 24;
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		// create spark lines from input string
		private void GenerateSpark(PictureBox objPicBox, string strValues, SparkTypeEnum objType)
		{
			// Configures the shared `Spark` from the current editor, loads the values, renders an
			// image with the picture box's Graphics and swaps it into the box.
			try
			{
				if (mobjSpark == null) mobjSpark = new Spark();
				mobjSpark.SparkType = objType;
				// Parameters are applied before InString is set, so the editor's scaling and
				// user-defined limits are in place when the values are loaded.
				SetSparkParameters(mobjSpark);
				mobjSpark.InString = strValues;
				// The Graphics object is only borrowed for rendering and is disposed right after
				// the switch.
				Graphics gfx = objPicBox.CreateGraphics();
				Image objOldImage = objPicBox.Image;

				// the way the spark is generated also depends on the chosen sparkline
				switch (objType)
				{
					// Win/loss and pie are drawn by `SparkImage`.
					case SparkTypeEnum.WinLoose:
					case SparkTypeEnum.Pie:
						if (mobjSparkImage == null) mobjSparkImage = new SparkImage();
						mobjSparkImage.Spark = mobjSpark;
						objPicBox.Image = mobjSparkImage.GenerateMeta(gfx);
						break;
					// Bars and every line variant are drawn by `SparkImageNoFont`.
					default:
						if (mobjSparkImageNoFont == null) mobjSparkImageNoFont = new SparkImageNoFont();
						mobjSparkImageNoFont.Spark = mobjSpark;
						objPicBox.Image = mobjSparkImageNoFont.GenerateMeta(gfx);
						break;
				}
				gfx.Dispose();
				// The old image is disposed only after the new one is assigned, so the box never
				// displays a disposed image.
				if (objOldImage != null) objOldImage.Dispose();
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}


		// 	[0]: OBJECT BarSparkType
		//	[1]: SHOW FIRST	Boolean
		//	[2]: SHOW LAST	Boolean
		//	[3]: SHOW MIN/MAX	Boolean
		//	[4]: SHOT TREND	Boolean
		//	[5]: NUMBER FORMAT	String
		//	[6]: NUMBER FORMAT (INDEX)	SelectedIndex; informational only
		//	[7]: ARGB (HEX)	String
		//	[8]: ARGB (HEX)	String
		//	[9]: ARGB (HEX)	String
		//	[10]: ARGB (HEX)	String
		//	[11]: ARGB (HEX)	String
		//	[12]: ARGB (HEX)	String
		//	[13]: ARGB (HEX)	String
		//	[14]: SCALING	    Integer
		//	[15]: SCALE MAX	Integer
		//	[16]: SCALE MIN	Integer
		private void SetSparkParameters(Spark objSpark)
		{
			// Copies the editor settings that match `objSpark.SparkType` into the `Spark` object.
			// The index comments list the parameter layout for each type. It ends by choosing the
			// legend font.
			try
			{
				switch (objSpark.SparkType)
				{
					case SparkTypeEnum.Bar:
						objSpark.ShowFirst	 = mctlBars.ShowFirst;
						objSpark.ShowLast	 = mctlBars.ShowLast;
						objSpark.ShowMaxMin	 = mctlBars.ShowMinMax;
						objSpark.ShowTrend	 = mctlBars.ShowTrend;
						objSpark.NumberFormat= mctlBars.NumberFormat();
						objSpark.NumFormat	 = mctlBars.NumFormat();
						objSpark.ColorFirst  = mctlBars.ColorFirst;
						objSpark.ColorLast   = mctlBars.ColorLast;
						objSpark.ColorMin    = mctlBars.ColorMin;
						objSpark.ColorMax    = mctlBars.ColorMax;
						objSpark.ColorPos    = mctlBars.ColorPos;
						objSpark.ColorNeg    = mctlBars.ColorNeg;
						objSpark.ColorTrend  = mctlBars.ColorTrend;
						// [14]
						objSpark.Scaling	= mctlBars.Scaling;
						// [15], [16]
						if (objSpark.Scaling == ScalingEnum.UserDef) 
						{
							// User-defined scaling overwrites the common range that `PreviewSpark`
							// computed, so the user's maximum and minimum decide the scale.
							objSpark.MultiSparkMax = (double)mctlBars.ScaleMax;
							objSpark.MultiSparkMin = (double)mctlBars.ScaleMin;
						}
						break;

					//[0]: SparkTypeEnum
					//	[1]: SHOW FIRST	        Boolean
					//	[2]: SHOW LAST	        Boolean
					//	[3]: SHOW MIN/MAX	    Boolean
					//	[4]: SHOT TREND		    Boolean
					//	[5]: NSTDDEV	Integer -> SparkLine.StdDev
					//	[6]: NUMBER FORMAT	    String
					//	[7]: NUMBER FORMAT (INDEX)	SelectedIndex; informational only
					//	[8]: ARGB (HEX)			String
					//	[9]: ARGB (HEX)			String
					//	[10]: ARGB (HEX)		String
					//	[11]: ARGB (HEX)		String
					//	[12]: ARGB (HEX)		String
					//	[13]: ARGB (HEX)		String
					//	[14]: ARGB (HEX)		String
					//	[15]: SCALING	    Integer
					//	[16]: SCALE MAX	Integer
					//	[17]: SCALE MIN	Integer
					case SparkTypeEnum.Line:
					case SparkTypeEnum.Points:
					case SparkTypeEnum.LinePoints:
						// Line types differ from bars only by the standard-deviation band. The
						// band is zeroed for text output and taken from the editor for image
						// output.
						objSpark.ShowFirst	 = mctlLines.ShowFirst;
						objSpark.ShowLast	 = mctlLines.ShowLast;
						objSpark.ShowMaxMin	 = mctlLines.ShowMinMax;
						objSpark.ShowTrend	 = mctlLines.ShowTrend;
						// [5]
						if (radAsText.Checked) objSpark.StdDev = 0;
						else objSpark.StdDev = (double)mctlLines.StdDev;
						// [6]
						objSpark.NumberFormat= mctlLines.NumberFormat();
						objSpark.NumFormat	 = mctlLines.NumFormat();
						objSpark.ColorFirst  = mctlLines.ColorFirst;
						objSpark.ColorLast   = mctlLines.ColorLast;
						objSpark.ColorMin    = mctlLines.ColorMin;
						objSpark.ColorMax    = mctlLines.ColorMax;
						objSpark.ColorPos    = mctlLines.ColorPos;
						objSpark.ColorNeg    = mctlLines.ColorNeg;
						objSpark.ColorTrend  = mctlLines.ColorTrend;
						objSpark.ColorStdDev = mctlLines.ColorStdDev;
						// [15]
						objSpark.Scaling = mctlLines.Scaling;
						// [16], [17]
						if (objSpark.Scaling == ScalingEnum.UserDef) 
						{
							objSpark.MultiSparkMax = (double)mctlLines.ScaleMax;
							objSpark.MultiSparkMin = (double)mctlLines.ScaleMin;
						}
						break;

					// [0]: OBJECT PieSparkType
					//	[1]: ARGB (HEX)	String
					case SparkTypeEnum.Pie:
						// A pie shows no markers or trend; its single colour travels in ColorPos.
						objSpark.ShowFirst	 = false;
						objSpark.ShowLast	 = false;
						objSpark.ShowMaxMin	 = false;
						objSpark.ShowTrend	 = false;
						objSpark.ColorPos	 = mctlPie.ColorPie;
						break;

					// [0]: OBJECT SparkType
					//	[1]: ARGB (HEX)	String
					//	[2]: ARGB (HEX)	String
					//	[3]: ARGB (HEX)	String
					case SparkTypeEnum.WinLoose:
						objSpark.ShowFirst	 = false;
						objSpark.ShowLast	 = false;
						objSpark.ShowMaxMin	 = false;
						objSpark.ShowTrend	 = false;
						objSpark.ColorPos    = mctlWinLoose.ColorWin;
						objSpark.ColorNeg    = mctlWinLoose.ColorLoss;
						// Win/loss reuses three colour slots: win as positive, loss as negative
						// and tie as maximum.
						objSpark.ColorMax    = mctlWinLoose.ColorTie;
						break;
				}

				// The font is chosen last, after the type-specific values.
				SetFont(objSpark);
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}
		
		// figure out what host and set font. unfortunately, .NET is not going to generate sparklines based on the 
		// sparkline font. It just used the first font with that name installed, so the code behind method will
		// assign the host font to the sparkline and pass down to the control here with the sparkline object passed
		// into the control.
		private void SetFont(Spark objSpark)
		{
			// Sets the legend font from the host selection when `mbUseHostFont` is true, but only
			// if that font is not itself a sparkline font. For the sample it sets a fixed font
			// instead.
			try
			{
				if (objSpark != null)
				{
					if (mbUseHostFont)
					{
						string strFontName = null;
						switch (WhichHost)
						{
							case WhichHostEnum.Excel:
								if (mobjXLRange != null)
								{
									// Reading the Excel font is wrapped in a switch of the thread
									// culture to the Excel application and a reset afterwards. If
									// the font read throws, the catch below resets it.
									SparkOffice.ExcelSetThreadCulture(mobjXLRange.Application);
									// The font name is read between the culture switch and the
									// reset. If this read throws, the reset in the catch block
									// runs instead.
									string strTest = mobjXLRange.Font.Name.ToString();
									if (!Spark.IsSparkFont(strTest)) 
										objSpark.LegendFontName = mobjXLRange.Font.Name.ToString();
									SparkOffice.ExcelResetThreadCulture();
								}
								break;
							case WhichHostEnum.Word:
								if (mobjWDSel != null)
								{
									strFontName = mobjWDSel.Font.Name;
									if (!Spark.IsSparkFont(strFontName)) objSpark.LegendFontName = strFontName;
								}
								break;
							case WhichHostEnum.PowerPoint:
								if (mobjPPTSel != null)
								{
									// only text selections are read for their font
									if (mobjPPTSel.Type == PowerPoint.PpSelectionType.ppSelectionText)
									{
										// Each level of the text selection is checked for null
										// before the next level is read.
										if (mobjPPTSel.ShapeRange != null)
										{
											if (mobjPPTSel.ShapeRange.TextFrame != null)
											{
												if (mobjPPTSel.ShapeRange.TextFrame.TextRange != null)
												{
													if (mobjPPTSel.ShapeRange.TextFrame.TextRange.Font != null)
													{
														strFontName = mobjPPTSel.ShapeRange.TextFrame.TextRange.Font.Name;
														if (!Spark.IsSparkFont(strFontName)) objSpark.LegendFontName = strFontName;
													}
												}
											}
										}
									}
								}
								break;
						}
					}
					else
					{
						// specifiy any standard font, which will not be used when exported.
						objSpark.LegendFontName = "Tahoma";
					}
				}
			}
			catch (System.Exception objE)
			{
				// Resetting here covers an exception thrown after `ExcelSetThreadCulture` and
				// before the normal reset.
				SparkOffice.ExcelResetThreadCulture();
				Tracing.TraceException(objE);
			}
		}		
		
		// entry point for the Excel Add-In
		public Excel.Range XLRange
		{
			// Set-only entry point; the host assigns its selection before the dialog uses it.
			set { mobjXLRange = value;	 }
		}

		// entry point for the Word Add-In
		public Word.Selection WDSelection
		{
			set { mobjWDSel = value; }
		}

		// entry point for the PowerPoint Add-In
		public PowerPoint.Selection PPTSelection
		{
			set{ mobjPPTSel = value; }
		}

		public WhichHostEnum WhichHost
		{
			// Chooses which selection field `SetFont` and `InsertSpark` read.
			get {return mWhichHost;}
			set {mWhichHost = value;}
		}

		// how long are all preview boxes? If it is longer than the control scroll bar will appear.
		private int LengthPreviewBoxes
		{
			get
			{
				// Sums the widths of all preview boxes, which auto-size to their images;
				// `PreviewSpark` compares the total with the panel's inner width.
				int nBxWidth = 0;
				for (int x=0; x<mobjListPicBoxes.Count; x++)
				{
					PictureBox pic = (PictureBox)mobjListPicBoxes[x];
					nBxWidth = nBxWidth + pic.Width;
				}
				return nBxWidth;
			}
		}

		private InsertTypeEnum InsertType
		{
			get 
			{
				// Text wins over formula, and anything else counts as image. `InsertSpark` has
				// branches only for Font and Image.
				if (radAsText.Checked) return InsertTypeEnum.Font;
				else if (radAsFormula.Checked) return InsertTypeEnum.Formula;
				else return InsertTypeEnum.Image;
			}
		}

		// shift selection 
		private MoveDirEnum MoveDir
		{
			get 
			{
				// Only the down radio is tested, so the result is Right whenever down is not
				// checked.
				if (radDown.Checked)
					return MoveDirEnum.Down;
				else 
					return MoveDirEnum.Right;
			}
			set
			{
				// Values other than Down and Right leave both radios unchanged.
				switch (value)
				{
					case MoveDirEnum.Down:
						radDown.Checked		= true;
						break;
					case MoveDirEnum.Right:
						radRight.Checked	= true;
						break;
				}
			}
		}

		public string BarText
		{
			get
			{
				// Passes the bars editor's input through; both accessors return null or do nothing
				// while the editor is missing.
				string strRet = null;
				if (mctlBars != null)
				{
					strRet= mctlBars.InputText;
				}
				return strRet;
			}
			set
			{
				if (mctlBars != null)
				{
					mctlBars.InputText = value;
				}
			}
		}

		public string LinesText
		{
			get
			{
				string strRet = null;
				if (mctlLines != null)
				{
					strRet= mctlLines.InputText;
				}
				return strRet;
			}
			set
			{
				if (mctlLines != null)
				{
					mctlLines.InputText = value;
				}
			}
		}


		// Lines (i.e. Lines, Points, LinesPoints)
		private SparkTypeEnum WhichSparkType()
		{
			// Maps the combo index to a spark type. Bar is the result for index 0 and also when
			// nothing is selected (index -1) or an exception is traced.
			SparkTypeEnum objType = SparkTypeEnum.Bar;

			try 
			{
				switch (cboSparkType.SelectedIndex)
				{
					case 0:
						objType = SparkTypeEnum.Bar;
						break;
					case 1:
						// The lines editor decides between line, points and line-with-points.
						objType = mctlLines.WhichSparkType();
						break;
					case 2:
						objType = SparkTypeEnum.WinLoose;
						break;
					case 3:
						objType = SparkTypeEnum.Pie;
						break;
				}
			}
			catch (System.Exception objE) 
			{
				Tracing.TraceException(objE);
			}

			return objType;
		}

		// write appropriate Spark into the host document
		private void InsertSpark(int intIndex)
		{
			// Writes preview spark `intIndex` into the host, either as sparkline-font text or as
			// its preview image.
			try
			{
				if (mobjSparkOffice == null) mobjSparkOffice = new SparkOffice();
				
				// The picture box and `mstrValArr` share the same index, because `PreviewSpark`
				// keeps both the same length.
				PictureBox objPic = (PictureBox)mobjListPicBoxes[intIndex];
				switch (WhichHost)
				{
					case WhichHostEnum.Excel:
						if (InsertType == InsertTypeEnum.Font)
						{
							// Text output reloads the shared `Spark` with this spark's own values.
							// The display parameters from the last `GenerateSpark` call are kept.
							mobjSpark.InString = mstrValArr[intIndex];
							mobjSparkOffice.CellInsertFont(mobjSpark, mobjXLRange, MoveDir);
						}
						else if (InsertType == InsertTypeEnum.Image)
						{
							// Image output inserts the already rendered preview image, so no new
							// rendering takes place.
							mobjSparkOffice.CellInsertMeta(objPic.Image, mobjXLRange, MoveDir);
						}
						break;
					case WhichHostEnum.Word:
						if (InsertType == InsertTypeEnum.Font)
						{
							mobjSpark.InString = mstrValArr[intIndex];
							mobjSparkOffice.WordInsertFont(mobjSpark, mobjWDSel, MoveDir);
						}
						else if (InsertType == InsertTypeEnum.Image)
						{
							mobjSparkOffice.WordInsertMeta(objPic.Image, mobjWDSel, MoveDir);
						}
						break;
					case WhichHostEnum.PowerPoint:
						if (InsertType == InsertTypeEnum.Font)
						{
							mobjSpark.InString = mstrValArr[intIndex];
							// PowerPoint insertion takes no move direction.
							mobjSparkOffice.PPTInsertFont(mobjSpark, mobjPPTSel);
						}
						else if (InsertType == InsertTypeEnum.Image)
						{
							mobjSparkOffice.PPTInsertMeta(objPic.Image, mobjPPTSel);
						}
						break;
				}
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}


		private void SetControlState()
		{
			try
			{
					// Insert, Save and HTML export stay enabled only while the shared `Spark`
					// holds at least one value from the last drawing.
					if ((mobjSpark != null) && (mobjSpark.Count > 0)) 
					{
						btnInsert.Enabled = btnSave.Enabled = true;
						mnuExportHtml.Enabled = true;
					}
					else 
					{
						btnInsert.Enabled = btnSave.Enabled = false;
						mnuExportHtml.Enabled = false;
				}
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}
		#endregion

		#region Event Handlers
		private void mctlChildren_StateChanged(object sender, StateEventArgs objArgs)
		{
			// Editor state changes, such as a different line variant, affect both the sample and
			// the preview. `SetControlState` is not called here.
			try
			{
				SampleSpark();
				PreviewSpark();
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		// input in the bars or line textbox has been changed, so preview the sparks.
		private void mctlChildren_ValueChanged(object sender, ValueEventArgs objArgs)
		{
			try
			{
				// Only the preview depends on the entered values, so the sample is left as it is.
				PreviewSpark();
				SetControlState();
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}


		private void radAsImage_CheckedChanged(object sender, System.EventArgs e)
		{
			// This handler runs on both check and uncheck. It updates the standard-deviation
			// controls, redraws, and shows Save only in image mode.
			try 
			{
				// If you want to insert pictures then you probably want those in the Excel clipboard in the picture format, too.
				if (mctlLines != null) mctlLines.SetStdDevControls(radAsImage.Checked);
				SampleSpark();
				PreviewSpark();
				// you can only save as images
				btnSave.Visible = radAsImage.Checked;
			}
			catch (System.Exception objE) 
			{
				Tracing.TraceException(objE);
			}
		}
		
		private void btnInsert_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Nothing is inserted unless a host has subscribed to `BeforeInsert`. The host
				// handler runs before any spark is written.
				if (BeforeInsert != null)
				{
					// The wait cursor is reset after the insert, or in the catch if BeforeInsert
					// throws.
					this.Cursor = Cursors.WaitCursor;

					InsertEventArgs objArgs = new InsertEventArgs();
					BeforeInsert(this, objArgs);
				
					// Sparks are inserted in preview order, one host insertion per box.
					for (int x=0; x<mobjListPicBoxes.Count; x++)
					{
						InsertSpark(x);
					}

					this.Cursor = Cursors.Default;
				}
			}
			catch (System.Exception objE)
			{
				this.Cursor = Cursors.Default;
				Tracing.TraceException(objE);
			}
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The form is closed. The settings are then written during `Dispose`.
				this.Close();
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}
        
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				// create a file dialog box
				SaveFileDialog objSave = new SaveFileDialog();

				// The filter lists five pairs; FilterIndex is 1-based, so 4 selects the PNG entry.
				StringBuilder objSB = new StringBuilder();
				objSB.Append("Bitmap (*.bmp)|*.bmp|");
				objSB.Append("Graphics Interchange Format (*.gif)|*.gif|");
				objSB.Append("Joint Photographic Experts Group (*.jpg)|*.jpg|");
				objSB.Append("Portable Network Graphics (*.png)|*.png|");
				objSB.Append("Tag Image File Format (*.tiff)|*.tiff");

				// filter types
				objSave.Filter = objSB.ToString();
				// default filter is png, since those support transparency.
				objSave.FilterIndex = 4;

				// Only `mpicPreview`, which is the first spark, is saved even when the preview
				// shows several.
				if (objSave.ShowDialog() == DialogResult.OK)
				{
					// path, filename, extension that has been chosen ...
					string strFile = objSave.FileName;
					// The extension is compared in lower case, so ".PNG" is saved like ".png".
					switch (Path.GetExtension(strFile).ToLowerInvariant())
					{
						case ".bmp":
							// Each case matches one lower-cased extension. EMF and WMF are
							// accepted when typed, though they are not offered in the filter, and
							// any other extension writes nothing.
							mpicPreview.Image.Save(strFile, System.Drawing.Imaging.ImageFormat.Bmp);
							break;
						case ".gif":
							mpicPreview.Image.Save(strFile, System.Drawing.Imaging.ImageFormat.Gif);
							break;
						case ".jpg":
							// Create an Encoder object based on the GUID for the Quality parameter category.
							System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
							System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
							// Create an EncoderParameter object in the array of EncoderParameters objects. This EncoderParameters object has
							// one EncoderParameter object in the array.
							myEncoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(myEncoder, 90L);
							// JPEG is saved through the codec found by MIME type with a quality
							// parameter of 90 on the 0–100 scale.
							mpicPreview.Image.Save(strFile, GetEncoderInfo("image/jpeg"), myEncoderParameters);
							break;
						case ".png":
							mpicPreview.Image.Save(strFile, System.Drawing.Imaging.ImageFormat.Png);
							break;
						case ".tiff":
							mpicPreview.Image.Save(strFile, System.Drawing.Imaging.ImageFormat.Tiff);
							break;
						case ".emf":
							mpicPreview.Image.Save(strFile, System.Drawing.Imaging.ImageFormat.Emf);
							break;
						case ".wmf":
							mpicPreview.Image.Save(strFile, System.Drawing.Imaging.ImageFormat.Wmf);
							break;
					}
				}
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		// encoder types
		private System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(String strMimeType)
		{
			System.Drawing.Imaging.ImageCodecInfo objEncodInfo = null;

			try 
			{
				// Returns the first installed encoder whose MIME type matches exactly, or null
				// when none matches.
				System.Drawing.Imaging.ImageCodecInfo [] arrEncoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
				if (arrEncoders != null && arrEncoders.Length > 0)
				{
					for (int x = 0; x < arrEncoders.Length; x++)
					{
						if (arrEncoders[x].MimeType == strMimeType)
						{
							objEncodInfo = arrEncoders[x];
							break;
						}
					}
				}
			}			
			catch (Exception objE) 
			{
				Tracing.TraceException(objE);
			}
			return objEncodInfo;
		}

		private void ChangeCulture(string strNewCulture)
		{
			try 
			{
				// Switches the resource culture, then refreshes the captions of the dialog and of
				// every editor, so the menu texts match the new culture again.
				Resources.SetCulture(strNewCulture);

				// both, the main dialog box and the user control get their caption
				// resource specific.
				GetResources();
				if (mctlBars  != null)    mctlBars.GetResources();
				if (mctlLines != null)    mctlLines.GetResources();
				if (mctlPie != null)    mctlPie.GetResources();
				if (mctlWinLoose != null) mctlWinLoose.GetResources();
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		private void SetLanguageCheck()
		{
			try
			{
				// Exactly one entry is checked when the culture is "en", "de" or "es"; any other
				// culture checks none.
				mnuLngEN.Checked = Resources.Culture == "en";
				mnuLngDE.Checked = Resources.Culture == "de";
				mnuLngES.Checked = Resources.Culture == "es";
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		private void mnuItem_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// Menu items are identified by comparing their caption with the resource string
				// for the current culture. This works because `GetResources` sets every caption
				// from those same resource IDs after each culture change.
				MenuItem objItem = (MenuItem)sender;
				if (objItem.Text == Resources.GetString(31))
				{
					ChangeCulture("en");
				}
				else if (objItem.Text == Resources.GetString(32))
				{
					ChangeCulture("de");
				}
				else if (objItem.Text == Resources.GetString(33))
				{
					ChangeCulture("es");
				}
				else if (objItem.Text == Resources.GetString(121))
				{
					About();
				}
				else if (objItem.Text == Resources.GetString(159))
				{
					// The "Save before closing" entry only toggles its check mark; `WriteSettings`
					// reads it when the dialog closes.
					objItem.Checked = !objItem.Checked;
				}
				else if (objItem.Text == Resources.GetString(158))
				{
					DefaultSettings();
					// The license check runs after defaults are restored so the license state
					// decides which editors are enabled. The sample and preview are then redrawn.
					LicenseCheck();
					SampleSpark();
					PreviewSpark();
				}
				else if (objItem.Text == Resources.GetString(154))
				{
					ShowHelp();
				}
				else if (objItem.Text == Resources.GetString(36))
				{
					ShowLicense();
				}
				else if (objItem.Text == Resources.GetString(170))
				{
					ExportHtml();
				}
			}
			catch (System.Exception objE) 
			{
				Tracing.TraceException(objE);
			}
		}

		private void About()
		{
			try 
			{
				// displays my dialog box.
				About objDlg = new About();
				objDlg.ShowDialog();
			}
			catch (Exception objE) 
			{
				Tracing.TraceException(objE);
			}
		}
        
		private void ShowLicense()
		{
			try
			{
				// displays my dialog box.
				SparkEditor.LicenseDlg objDlg = new SparkEditor.LicenseDlg();
				// The RTF text is shown only while the license is not granted.
				if (!License.Granted) objDlg.ShowRTF = true;
				else objDlg.ShowRTF = false;
				objDlg.ShowDialog();
				GetResourcesCaption();
				// After the dialog closes, the caption and the editor enablement are refreshed in
				// case the license changed.
				LicenseCheck();
			}
			catch (Exception objE) 
			{
				Tracing.TraceException(objE);
			}
		}
		private void ExportHtml()
		{
			try
			{
				Pelmerel.SparkExport.ExportHTML objExport = new Pelmerel.SparkExport.ExportHTML();
				objExport.Initialize();
				// The export handler is attached before the modal dialog opens, so the export
				// request can reach `objExport_HTMLExport` while it is shown.
				objExport.HTMLExport += new Pelmerel.SparkExport.HTMLExportEventHandler(objExport_HTMLExport);

				objExport.ShowDialog();
			}
			catch (Exception objE) 
			{
				Tracing.TraceException(objE);
			}
		}
        
		// sets the window icon from the resources.
		private void SetIcon()
		{
			try
			{
                
				long lngZero			= 0;
				long lngOne				= 1;
				// WM_SETICON: wParam 1 sets the large icon and 0 sets the small one, both from the
				// same resource icon.
				long WM_SETICON			= 0x80;

				System.Drawing.Icon objIcon = Resources.GetIcon("RunningMan3");
				long lngRet = SendMessage(this.Handle, WM_SETICON, lngOne, objIcon.Handle); 
				lngRet = SendMessage(this.Handle, WM_SETICON, lngZero, objIcon.Handle);
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}



		#region Export Html
        
		private void objExport_HTMLExport(object sender, Pelmerel.SparkExport.HTMLExportEventArgs e)
		{
			try 
			{
				// Merges all preview images side by side into one PNG in the export's "images"
				// folder and passes its relative path and size back through the event arguments.
				// This runs only when the target file already exists.
				string strPath = e.Path;
				string strFile = e.File;

				Pelmerel.SparkExport.ExportHTML objSender = sender as Pelmerel.SparkExport.ExportHTML;

				// is the htmltemplate copied into the file system before this actions is taken place?
				if (File.Exists(strFile))
				{
					// picture boxes
					int nBxes = mobjListPicBoxes.Count;

					// The merged width is the sum of the image widths and the height is the
					// tallest image. For example, 60x20 and 40x24 give a 100x24 bitmap.
					if (nBxes > 0)
					{
						// img src
						string[] arrPath = new string[1];
						// image width
						int[] arrWidth = new int[1];
						// image height
						int nHeight = 0;

						// marge images together
						for (int x=0; x<nBxes; x++)
						{
							PictureBox objPic = (PictureBox)mobjListPicBoxes[x];
							// add widths
							arrWidth[0] = arrWidth[0] + objPic.Image.Width;
							// and get the max height
							nHeight = Math.Max(nHeight, objPic.Image.Height);
						}

						// bitmap on which all sparklines should marge graphically
						Bitmap objBitmap = new Bitmap(arrWidth[0], nHeight);
						// Each image is drawn at the running x offset, so the second of the
						// example images starts at x = 60.
						Graphics gfxT = Graphics.FromImage(objBitmap); 
						
						int intMoveRight=0;
						for (int x=0; x<nBxes; x++)
						{
							PictureBox objPic = (PictureBox)mobjListPicBoxes[x];

							gfxT.DrawImage(objPic.Image, intMoveRight, 0);
							intMoveRight = intMoveRight + objPic.Image.Width;
						}
						gfxT.Dispose();
						
						// The file name always carries index 0, so one merged image is written and
						// then described by one-element arrays.
						string strImages = Path.Combine(Path.Combine(strPath, "images"), string.Format("mysparkticker{0}.png", 0));
						objBitmap.Save(strImages, System.Drawing.Imaging.ImageFormat.Png);
						objBitmap.Dispose();

						arrPath[0] = string.Format("./images/mysparkticker{0}.png", 0);
						// The export itself is started with the filled-in arguments, the speed
						// included.
						e.Source = arrPath;
						e.Width = arrWidth;
						e.Height = nHeight;
						e.Speed = 5;
						objSender.Export(e);
					}
				}
			}
			catch (System.Exception objE)
			{
				Tracing.TraceException(objE);
			}
		}

		#endregion
		
		// under the runtime proper help need to be referenced 
		private void lnkHelpXLFunction_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try 
			{
				string strWindow = null;
				// The topic inside the help file is chosen by culture in the same way as
				// `HelpFile`, so the file and the topic path match.
				if (Resources.Culture == "de") strWindow = "HelpSM3D.chm::/html/04_03_function_reference.html";
				else strWindow = "HelpSM3E.chm::/html/04_03_function_reference.html";
				Help.ShowHelp(this, HelpFile, strWindow);
			}
			catch (Exception objE) 
			{
				Tracing.TraceException(objE);
			}
		}

		private void FocusableControls_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try 
			{
				// F1 opens the help contents from any wired control.
				if (e.KeyCode == Keys.F1) 
				{
					ShowHelp();
				}
				// change language
				else if (e.KeyCode == Keys.F11) 
				{
					// F11 toggles between German and English. Any other culture, Spanish included,
					// is left unchanged.
					if (Resources.Culture.StartsWith("de")) ChangeCulture("en");
					else if (Resources.Culture.StartsWith("en")) ChangeCulture("de");
				} 
			}
			catch (Exception objE) 
			{
				Tracing.TraceException(objE);
			}
        }

		private void mctlChildren_ControlKeyPressed(object sender, System.Windows.Forms.KeyEventArgs objArgs)
		{
			try 
			{
			}
			catch (Exception objE) 
			{
				Tracing.TraceException(objE);
			}
		}
		#endregion

		public LinkLabel LinkInsertFormula
		{
			// Exposes the formula link, which the designer hides, to code outside the form.
			get {return lnkInsertFormula;}
		}
        
	}
}
