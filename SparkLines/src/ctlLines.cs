/*
 * Edits the settings of a line, line-point or point sparkline: input values, scaling, style,
 * coloring, value labels, number format with an optional unit symbol, trend arrow and standard
 * deviation. The constructor lays out the child controls, then Initialize sets enabled states,
 * wires handlers, creates tooltips and loads localized texts, in that order. Control changes pass
 * through ctl_StateChanged, which reapplies the enable rules before raising StateChanged. Value
 * edits raise ValueChanged, and F1/F11 raise ControlKeyPressed. WriteSettings and ReadSettings
 * keep the choices under the mstrSubKey registry subkey, and NumFormat and NumberFormat turn the
 * formatting choices into output formats.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
#endregion

namespace SparkLines
{
	/// <summary>
	/// The public getters read the child controls directly. Apart from those controls, the instance
	/// keeps only the two tooltips, the default standard deviation color and the subkey name.
	/// </summary>
	public class ctlLines : System.Windows.Forms.UserControl
	{
		#region event's
		/// <summary>
		/// Raised by ctl_StateChanged for checkbox, radio, combo and numeric changes, and by
		/// lnkColor_LinkClicked after a color is chosen.
		/// </summary>
		public event StateChangedHandler StateChanged;
		/// <summary>
		/// Raised when the txtValues text changes and when a key is released in numMin or numMax.
		/// </summary>
		public event ValueChangedHandler ValueChanged;
		/// <summary>
		/// Raised for F1 or F11 in txtValues or in any control wired to FocusableControls_KeyDown.
		/// The sender passed on is that focused control, not this user control.
		/// </summary>
		public event ControlKeyHandler ControlKeyPressed;
		#endregion

		#region Designer
		private System.Windows.Forms.TextBox txtValues;
		private System.Windows.Forms.RadioButton radScaleZero;
		private System.Windows.Forms.RadioButton radScaleMin;
		private System.Windows.Forms.CheckBox chkFirstVal;
		private System.Windows.Forms.LinkLabel lnkFirstVal;
		private System.Windows.Forms.LinkLabel lnkLastVal;
		private System.Windows.Forms.CheckBox chkLastVal;
		private System.Windows.Forms.LinkLabel lnkMinVal;
		private System.Windows.Forms.LinkLabel lnkMaxVal;
		private System.Windows.Forms.LinkLabel lnkTrend;
		private System.Windows.Forms.CheckBox chkThousandSep;
		private System.Windows.Forms.Label lblDecimal;
		private System.Windows.Forms.RadioButton radColStandard;
		private System.Windows.Forms.RadioButton radColUserDef;
		private System.Windows.Forms.LinkLabel lnkPosValues;
		private System.Windows.Forms.LinkLabel lnkNegValues;
		private System.Windows.Forms.Label lblThousandSep;
		private System.Windows.Forms.CheckBox chkTrend;
		private System.Windows.Forms.CheckBox chkMinMaxVal;
		private System.Windows.Forms.ComboBox cboSpecialChars;
		private System.Windows.Forms.RadioButton radAfter;
		private System.Windows.Forms.RadioButton radPre;
		private System.Windows.Forms.RadioButton radPoint;
		private System.Windows.Forms.RadioButton radLinePoint;
		private System.Windows.Forms.RadioButton radLine;
		protected System.Windows.Forms.LinkLabel lnkStdDev;
		protected System.Windows.Forms.NumericUpDown numStdDev;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblSymbol;
		private System.Windows.Forms.Label lblNumFormat;
		private System.Windows.Forms.Label lblFormatting;
		private System.Windows.Forms.Panel pnlScale;
		private System.Windows.Forms.Label lblScale;
		private System.Windows.Forms.NumericUpDown numMax;
		private System.Windows.Forms.NumericUpDown numMin;
		private System.Windows.Forms.Label lblMax;
		private System.Windows.Forms.Label lblMin;
		private System.Windows.Forms.RadioButton radScaleUserDef;
		private System.Windows.Forms.Panel pnlColoring;
		private System.Windows.Forms.Label lblColoring;
		protected System.Windows.Forms.Panel pnlRepresentation;
		private System.Windows.Forms.Label lblStyle;
		private System.Windows.Forms.Label lblStatistics;
		private System.Windows.Forms.ComboBox cboDecPlaces;
		private System.Windows.Forms.Label lblValues;
		#endregion

		/// <summary>
		/// Created in InitToolTips, not by the designer, so it is not in components and Dispose
		/// releases it separately.
		/// </summary>
		private System.Windows.Forms.ToolTip mobjTipShort;
		private System.Windows.Forms.ToolTip mobjTipLong;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Default back color of the standard deviation link, used by DefaultSettings and as the
		/// fallback in ReadSettings. lnkStdDev carries the chosen color in BackColor, not
		/// LinkColor.
		/// </summary>
		private System.Drawing.Color mcolStdDevCol = System.Drawing.Color.FromArgb(189, 201, 217);

		// registry subkey of the settings; ctlBars keeps its own
		protected string mstrSubKey = "Lines";

		/// <summary>
		/// InitializeComponent must run first, because every step of Initialize touches the
		/// controls it creates.
		/// </summary>
		public ctlLines()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			Initialize();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed children and tooltips are released only on an explicit Dispose, not from the
			// finalizer path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The tool tips are not in components, so they are disposed here.
				if(mobjTipShort != null) mobjTipShort.Dispose();
				if(mobjTipLong != null) mobjTipLong.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtValues = new System.Windows.Forms.TextBox();
			this.radPoint = new System.Windows.Forms.RadioButton();
			this.radLinePoint = new System.Windows.Forms.RadioButton();
			this.radLine = new System.Windows.Forms.RadioButton();
			this.radScaleMin = new System.Windows.Forms.RadioButton();
			this.radScaleZero = new System.Windows.Forms.RadioButton();
			this.numStdDev = new System.Windows.Forms.NumericUpDown();
			this.lblThousandSep = new System.Windows.Forms.Label();
			this.lblDecimal = new System.Windows.Forms.Label();
			this.chkThousandSep = new System.Windows.Forms.CheckBox();
			this.lnkTrend = new System.Windows.Forms.LinkLabel();
			this.chkTrend = new System.Windows.Forms.CheckBox();
			this.lnkMaxVal = new System.Windows.Forms.LinkLabel();
			this.lnkMinVal = new System.Windows.Forms.LinkLabel();
			this.chkMinMaxVal = new System.Windows.Forms.CheckBox();
			this.lnkLastVal = new System.Windows.Forms.LinkLabel();
			this.chkLastVal = new System.Windows.Forms.CheckBox();
			this.lnkFirstVal = new System.Windows.Forms.LinkLabel();
			this.chkFirstVal = new System.Windows.Forms.CheckBox();
			this.cboSpecialChars = new System.Windows.Forms.ComboBox();
			this.radAfter = new System.Windows.Forms.RadioButton();
			this.radPre = new System.Windows.Forms.RadioButton();
			this.lnkStdDev = new System.Windows.Forms.LinkLabel();
			this.lnkNegValues = new System.Windows.Forms.LinkLabel();
			this.lnkPosValues = new System.Windows.Forms.LinkLabel();
			this.radColUserDef = new System.Windows.Forms.RadioButton();
			this.radColStandard = new System.Windows.Forms.RadioButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cboDecPlaces = new System.Windows.Forms.ComboBox();
			this.lblStatistics = new System.Windows.Forms.Label();
			this.lblNumFormat = new System.Windows.Forms.Label();
			this.lblFormatting = new System.Windows.Forms.Label();
			this.lblSymbol = new System.Windows.Forms.Label();
			this.pnlScale = new System.Windows.Forms.Panel();
			this.lblScale = new System.Windows.Forms.Label();
			this.numMax = new System.Windows.Forms.NumericUpDown();
			this.numMin = new System.Windows.Forms.NumericUpDown();
			this.lblMax = new System.Windows.Forms.Label();
			this.lblMin = new System.Windows.Forms.Label();
			this.radScaleUserDef = new System.Windows.Forms.RadioButton();
			this.pnlColoring = new System.Windows.Forms.Panel();
			this.lblColoring = new System.Windows.Forms.Label();
			this.pnlRepresentation = new System.Windows.Forms.Panel();
			this.lblStyle = new System.Windows.Forms.Label();
			this.lblValues = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numStdDev)).BeginInit();
			this.panel1.SuspendLayout();
			this.pnlScale.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numMax)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMin)).BeginInit();
			this.pnlColoring.SuspendLayout();
			this.pnlRepresentation.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtValues
			// 
			this.txtValues.AcceptsReturn = true;
			this.txtValues.Location = new System.Drawing.Point(5, 20);
			this.txtValues.Multiline = true;
			this.txtValues.Name = "txtValues";
			this.txtValues.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtValues.Size = new System.Drawing.Size(120, 280);
			this.txtValues.TabIndex = 0;
			this.txtValues.TextChanged += new System.EventHandler(this.txtValues_TextChanged);
			// 
			// radPoint
			// 
			this.radPoint.Location = new System.Drawing.Point(12, 56);
			this.radPoint.Name = "radPoint";
			this.radPoint.Size = new System.Drawing.Size(124, 16);
			this.radPoint.TabIndex = 3;
			this.radPoint.Text = "Points";
			// 
			// radLinePoint
			// 
			this.radLinePoint.Checked = true;
			this.radLinePoint.Location = new System.Drawing.Point(12, 24);
			this.radLinePoint.Name = "radLinePoint";
			this.radLinePoint.Size = new System.Drawing.Size(124, 16);
			this.radLinePoint.TabIndex = 1;
			this.radLinePoint.TabStop = true;
			this.radLinePoint.Text = "LinesPoints";
			// 
			// radLine
			// 
			this.radLine.Location = new System.Drawing.Point(12, 40);
			this.radLine.Name = "radLine";
			this.radLine.Size = new System.Drawing.Size(124, 16);
			this.radLine.TabIndex = 2;
			this.radLine.Text = "Lines";
			// 
			// radScaleMin
			// 
			this.radScaleMin.Location = new System.Drawing.Point(12, 40);
			this.radScaleMin.Name = "radScaleMin";
			this.radScaleMin.Size = new System.Drawing.Size(72, 16);
			this.radScaleMin.TabIndex = 2;
			this.radScaleMin.Text = "Min...Max";
			// 
			// radScaleZero
			// 
			this.radScaleZero.Checked = true;
			this.radScaleZero.Location = new System.Drawing.Point(12, 24);
			this.radScaleZero.Name = "radScaleZero";
			this.radScaleZero.Size = new System.Drawing.Size(72, 16);
			this.radScaleZero.TabIndex = 1;
			this.radScaleZero.TabStop = true;
			this.radScaleZero.Text = "0...Max";
			// 
			// numStdDev
			// 
			this.numStdDev.DecimalPlaces = 1;
			this.numStdDev.Increment = new System.Decimal(new int[] {
																		1,
																		0,
																		0,
																		65536});
			this.numStdDev.Location = new System.Drawing.Point(12, 244);
			this.numStdDev.Maximum = new System.Decimal(new int[] {
																	  9,
																	  0,
																	  0,
																	  0});
			this.numStdDev.Name = "numStdDev";
			this.numStdDev.Size = new System.Drawing.Size(40, 21);
			this.numStdDev.TabIndex = 20;
			// 
			// lblThousandSep
			// 
			this.lblThousandSep.AutoSize = true;
			this.lblThousandSep.Location = new System.Drawing.Point(28, 104);
			this.lblThousandSep.Name = "lblThousandSep";
			this.lblThousandSep.Size = new System.Drawing.Size(101, 13);
			this.lblThousandSep.TabIndex = 10;
			this.lblThousandSep.Text = "use 1000 separator";
			this.lblThousandSep.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDecimal
			// 
			this.lblDecimal.AutoSize = true;
			this.lblDecimal.Location = new System.Drawing.Point(48, 124);
			this.lblDecimal.Name = "lblDecimal";
			this.lblDecimal.Size = new System.Drawing.Size(75, 13);
			this.lblDecimal.TabIndex = 12;
			this.lblDecimal.Text = "decimal places";
			this.lblDecimal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkThousandSep
			// 
			this.chkThousandSep.Location = new System.Drawing.Point(12, 104);
			this.chkThousandSep.Name = "chkThousandSep";
			this.chkThousandSep.Size = new System.Drawing.Size(16, 16);
			this.chkThousandSep.TabIndex = 9;
			// 
			// lnkTrend
			// 
			this.lnkTrend.AutoSize = true;
			this.lnkTrend.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkTrend.LinkColor = System.Drawing.Color.Black;
			this.lnkTrend.Location = new System.Drawing.Point(28, 224);
			this.lnkTrend.Name = "lnkTrend";
			this.lnkTrend.Size = new System.Drawing.Size(64, 13);
			this.lnkTrend.TabIndex = 19;
			this.lnkTrend.TabStop = true;
			this.lnkTrend.Text = "trend arrow";
			this.lnkTrend.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkTrend.VisitedLinkColor = System.Drawing.Color.Black;
			this.lnkTrend.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTrend_LinkClicked);
			// 
			// chkTrend
			// 
			this.chkTrend.Location = new System.Drawing.Point(12, 224);
			this.chkTrend.Name = "chkTrend";
			this.chkTrend.Size = new System.Drawing.Size(16, 16);
			this.chkTrend.TabIndex = 18;
			// 
			// lnkMaxVal
			// 
			this.lnkMaxVal.ActiveLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(0)));
			this.lnkMaxVal.AutoSize = true;
			this.lnkMaxVal.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkMaxVal.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(0)));
			this.lnkMaxVal.Location = new System.Drawing.Point(80, 56);
			this.lnkMaxVal.Name = "lnkMaxVal";
			this.lnkMaxVal.Size = new System.Drawing.Size(51, 13);
			this.lnkMaxVal.TabIndex = 7;
			this.lnkMaxVal.TabStop = true;
			this.lnkMaxVal.Text = "maximum";
			this.lnkMaxVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkMaxVal.VisitedLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(0)));
			// 
			// lnkMinVal
			// 
			this.lnkMinVal.AutoSize = true;
			this.lnkMinVal.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkMinVal.LinkColor = System.Drawing.Color.Red;
			this.lnkMinVal.Location = new System.Drawing.Point(28, 56);
			this.lnkMinVal.Name = "lnkMinVal";
			this.lnkMinVal.Size = new System.Drawing.Size(47, 13);
			this.lnkMinVal.TabIndex = 6;
			this.lnkMinVal.TabStop = true;
			this.lnkMinVal.Text = "minimum";
			this.lnkMinVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkMinVal.VisitedLinkColor = System.Drawing.Color.Red;
			this.lnkMinVal.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMinVal_LinkClicked);
			// 
			// chkMinMaxVal
			// 
			this.chkMinMaxVal.Location = new System.Drawing.Point(12, 56);
			this.chkMinMaxVal.Name = "chkMinMaxVal";
			this.chkMinMaxVal.Size = new System.Drawing.Size(16, 16);
			this.chkMinMaxVal.TabIndex = 5;
			// 
			// lnkLastVal
			// 
			this.lnkLastVal.AutoSize = true;
			this.lnkLastVal.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkLastVal.LinkColor = System.Drawing.Color.Black;
			this.lnkLastVal.Location = new System.Drawing.Point(28, 40);
			this.lnkLastVal.Name = "lnkLastVal";
			this.lnkLastVal.Size = new System.Drawing.Size(53, 13);
			this.lnkLastVal.TabIndex = 4;
			this.lnkLastVal.TabStop = true;
			this.lnkLastVal.Text = "last value";
			this.lnkLastVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkLastVal.VisitedLinkColor = System.Drawing.Color.Black;
			// 
			// chkLastVal
			// 
			this.chkLastVal.Location = new System.Drawing.Point(12, 40);
			this.chkLastVal.Name = "chkLastVal";
			this.chkLastVal.Size = new System.Drawing.Size(16, 16);
			this.chkLastVal.TabIndex = 3;
			// 
			// lnkFirstVal
			// 
			this.lnkFirstVal.AutoSize = true;
			this.lnkFirstVal.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkFirstVal.LinkColor = System.Drawing.Color.Black;
			this.lnkFirstVal.Location = new System.Drawing.Point(28, 24);
			this.lnkFirstVal.Name = "lnkFirstVal";
			this.lnkFirstVal.Size = new System.Drawing.Size(55, 13);
			this.lnkFirstVal.TabIndex = 2;
			this.lnkFirstVal.TabStop = true;
			this.lnkFirstVal.Text = "first value";
			this.lnkFirstVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkFirstVal.VisitedLinkColor = System.Drawing.Color.Black;
			// 
			// chkFirstVal
			// 
			this.chkFirstVal.Location = new System.Drawing.Point(12, 24);
			this.chkFirstVal.Name = "chkFirstVal";
			this.chkFirstVal.Size = new System.Drawing.Size(16, 16);
			this.chkFirstVal.TabIndex = 1;
			// 
			// cboSpecialChars
			// 
			this.cboSpecialChars.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSpecialChars.DropDownWidth = 120;
			this.cboSpecialChars.Items.AddRange(new object[] {
																 "<keine>",
																 "€",
																 "@",
																 "§",
																 "$"});
			this.cboSpecialChars.Location = new System.Drawing.Point(52, 148);
			this.cboSpecialChars.Name = "cboSpecialChars";
			this.cboSpecialChars.Size = new System.Drawing.Size(80, 21);
			this.cboSpecialChars.TabIndex = 14;
			// 
			// radAfter
			// 
			this.radAfter.Checked = true;
			this.radAfter.Location = new System.Drawing.Point(76, 176);
			this.radAfter.Name = "radAfter";
			this.radAfter.Size = new System.Drawing.Size(56, 16);
			this.radAfter.TabIndex = 16;
			this.radAfter.TabStop = true;
			this.radAfter.Text = "after";
			// 
			// radPre
			// 
			this.radPre.Location = new System.Drawing.Point(16, 176);
			this.radPre.Name = "radPre";
			this.radPre.Size = new System.Drawing.Size(56, 16);
			this.radPre.TabIndex = 15;
			this.radPre.Text = "before";
			// 
			// lnkStdDev
			// 
			this.lnkStdDev.AutoSize = true;
			this.lnkStdDev.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.lnkStdDev.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lnkStdDev.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkStdDev.LinkColor = System.Drawing.Color.Black;
			this.lnkStdDev.Location = new System.Drawing.Point(52, 244);
			this.lnkStdDev.Name = "lnkStdDev";
			this.lnkStdDev.Size = new System.Drawing.Size(75, 13);
			this.lnkStdDev.TabIndex = 21;
			this.lnkStdDev.TabStop = true;
			this.lnkStdDev.Text = "standard dev.";
			this.lnkStdDev.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkStdDev.VisitedLinkColor = System.Drawing.Color.Black;
			// 
			// lnkNegValues
			// 
			this.lnkNegValues.ActiveLinkColor = System.Drawing.Color.Red;
			this.lnkNegValues.AutoSize = true;
			this.lnkNegValues.DisabledLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.lnkNegValues.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkNegValues.LinkColor = System.Drawing.Color.Red;
			this.lnkNegValues.Location = new System.Drawing.Point(28, 80);
			this.lnkNegValues.Name = "lnkNegValues";
			this.lnkNegValues.Size = new System.Drawing.Size(83, 13);
			this.lnkNegValues.TabIndex = 4;
			this.lnkNegValues.TabStop = true;
			this.lnkNegValues.Text = "negative values";
			this.lnkNegValues.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkNegValues.VisitedLinkColor = System.Drawing.Color.Red;
			// 
			// lnkPosValues
			// 
			this.lnkPosValues.ActiveLinkColor = System.Drawing.Color.Blue;
			this.lnkPosValues.AutoSize = true;
			this.lnkPosValues.DisabledLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.lnkPosValues.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkPosValues.Location = new System.Drawing.Point(28, 60);
			this.lnkPosValues.Name = "lnkPosValues";
			this.lnkPosValues.Size = new System.Drawing.Size(78, 13);
			this.lnkPosValues.TabIndex = 3;
			this.lnkPosValues.TabStop = true;
			this.lnkPosValues.Text = "positive values";
			this.lnkPosValues.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkPosValues.VisitedLinkColor = System.Drawing.Color.Blue;
			// 
			// radColUserDef
			// 
			this.radColUserDef.Location = new System.Drawing.Point(12, 40);
			this.radColUserDef.Name = "radColUserDef";
			this.radColUserDef.Size = new System.Drawing.Size(120, 16);
			this.radColUserDef.TabIndex = 2;
			this.radColUserDef.Text = "user defined";
			// 
			// radColStandard
			// 
			this.radColStandard.Checked = true;
			this.radColStandard.Location = new System.Drawing.Point(12, 24);
			this.radColStandard.Name = "radColStandard";
			this.radColStandard.Size = new System.Drawing.Size(80, 16);
			this.radColStandard.TabIndex = 1;
			this.radColStandard.TabStop = true;
			this.radColStandard.Text = "Standard";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cboDecPlaces);
			this.panel1.Controls.Add(this.lblStatistics);
			this.panel1.Controls.Add(this.lblNumFormat);
			this.panel1.Controls.Add(this.lblFormatting);
			this.panel1.Controls.Add(this.lnkMaxVal);
			this.panel1.Controls.Add(this.lnkFirstVal);
			this.panel1.Controls.Add(this.chkLastVal);
			this.panel1.Controls.Add(this.chkMinMaxVal);
			this.panel1.Controls.Add(this.lnkMinVal);
			this.panel1.Controls.Add(this.chkFirstVal);
			this.panel1.Controls.Add(this.lnkLastVal);
			this.panel1.Controls.Add(this.chkTrend);
			this.panel1.Controls.Add(this.chkThousandSep);
			this.panel1.Controls.Add(this.lblThousandSep);
			this.panel1.Controls.Add(this.lnkStdDev);
			this.panel1.Controls.Add(this.lblDecimal);
			this.panel1.Controls.Add(this.numStdDev);
			this.panel1.Controls.Add(this.cboSpecialChars);
			this.panel1.Controls.Add(this.radPre);
			this.panel1.Controls.Add(this.radAfter);
			this.panel1.Controls.Add(this.lnkTrend);
			this.panel1.Controls.Add(this.lblSymbol);
			this.panel1.Location = new System.Drawing.Point(268, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(132, 300);
			this.panel1.TabIndex = 4;
			// 
			// cboDecPlaces
			// 
			this.cboDecPlaces.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDecPlaces.Items.AddRange(new object[] {
															  "0",
															  "1",
															  "2",
															  "3",
															  "4",
															  "5",
															  "6",
															  "7",
															  "8",
															  "9"});
			this.cboDecPlaces.Location = new System.Drawing.Point(12, 124);
			this.cboDecPlaces.Name = "cboDecPlaces";
			this.cboDecPlaces.Size = new System.Drawing.Size(32, 21);
			this.cboDecPlaces.TabIndex = 11;
			// 
			// lblStatistics
			// 
			this.lblStatistics.AutoSize = true;
			this.lblStatistics.Location = new System.Drawing.Point(4, 204);
			this.lblStatistics.Name = "lblStatistics";
			this.lblStatistics.Size = new System.Drawing.Size(50, 13);
			this.lblStatistics.TabIndex = 17;
			this.lblStatistics.Text = "Statistics";
			this.lblStatistics.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNumFormat
			// 
			this.lblNumFormat.AutoSize = true;
			this.lblNumFormat.Location = new System.Drawing.Point(4, 84);
			this.lblNumFormat.Name = "lblNumFormat";
			this.lblNumFormat.Size = new System.Drawing.Size(79, 13);
			this.lblNumFormat.TabIndex = 8;
			this.lblNumFormat.Text = "Number format";
			this.lblNumFormat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblFormatting
			// 
			this.lblFormatting.AutoSize = true;
			this.lblFormatting.Location = new System.Drawing.Point(4, 4);
			this.lblFormatting.Name = "lblFormatting";
			this.lblFormatting.Size = new System.Drawing.Size(59, 13);
			this.lblFormatting.TabIndex = 0;
			this.lblFormatting.Text = "Formatting";
			this.lblFormatting.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblSymbol
			// 
			this.lblSymbol.AutoSize = true;
			this.lblSymbol.Location = new System.Drawing.Point(12, 152);
			this.lblSymbol.Name = "lblSymbol";
			this.lblSymbol.Size = new System.Drawing.Size(25, 13);
			this.lblSymbol.TabIndex = 13;
			this.lblSymbol.Text = "unit";
			this.lblSymbol.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlScale
			// 
			this.pnlScale.Controls.Add(this.lblScale);
			this.pnlScale.Controls.Add(this.numMax);
			this.pnlScale.Controls.Add(this.numMin);
			this.pnlScale.Controls.Add(this.lblMax);
			this.pnlScale.Controls.Add(this.lblMin);
			this.pnlScale.Controls.Add(this.radScaleUserDef);
			this.pnlScale.Controls.Add(this.radScaleZero);
			this.pnlScale.Controls.Add(this.radScaleMin);
			this.pnlScale.Location = new System.Drawing.Point(128, 0);
			this.pnlScale.Name = "pnlScale";
			this.pnlScale.Size = new System.Drawing.Size(140, 124);
			this.pnlScale.TabIndex = 1;
			this.pnlScale.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlScale_Paint);
			// 
			// lblScale
			// 
			this.lblScale.AutoSize = true;
			this.lblScale.Location = new System.Drawing.Point(4, 4);
			this.lblScale.Name = "lblScale";
			this.lblScale.Size = new System.Drawing.Size(32, 13);
			this.lblScale.TabIndex = 0;
			this.lblScale.Text = "Scale";
			this.lblScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numMax
			// 
			this.numMax.Location = new System.Drawing.Point(36, 100);
			this.numMax.Maximum = new System.Decimal(new int[] {
																   -727379968,
																   232,
																   0,
																   0});
			this.numMax.Minimum = new System.Decimal(new int[] {
																   -727379968,
																   232,
																   0,
																   -2147483648});
			this.numMax.Name = "numMax";
			this.numMax.Size = new System.Drawing.Size(100, 21);
			this.numMax.TabIndex = 7;
			this.numMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// numMin
			// 
			this.numMin.Location = new System.Drawing.Point(36, 76);
			this.numMin.Maximum = new System.Decimal(new int[] {
																   -727379968,
																   232,
																   0,
																   0});
			this.numMin.Minimum = new System.Decimal(new int[] {
																   -727379968,
																   232,
																   0,
																   -2147483648});
			this.numMin.Name = "numMin";
			this.numMin.Size = new System.Drawing.Size(100, 21);
			this.numMin.TabIndex = 5;
			this.numMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// lblMax
			// 
			this.lblMax.AutoSize = true;
			this.lblMax.Location = new System.Drawing.Point(12, 100);
			this.lblMax.Name = "lblMax";
			this.lblMax.Size = new System.Drawing.Size(27, 13);
			this.lblMax.TabIndex = 6;
			this.lblMax.Text = "Max";
			this.lblMax.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMin
			// 
			this.lblMin.AutoSize = true;
			this.lblMin.Location = new System.Drawing.Point(12, 76);
			this.lblMin.Name = "lblMin";
			this.lblMin.Size = new System.Drawing.Size(23, 13);
			this.lblMin.TabIndex = 4;
			this.lblMin.Text = "Min";
			this.lblMin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radScaleUserDef
			// 
			this.radScaleUserDef.Location = new System.Drawing.Point(12, 56);
			this.radScaleUserDef.Name = "radScaleUserDef";
			this.radScaleUserDef.Size = new System.Drawing.Size(116, 16);
			this.radScaleUserDef.TabIndex = 3;
			this.radScaleUserDef.Text = "user defined";
			// 
			// pnlColoring
			// 
			this.pnlColoring.Controls.Add(this.lblColoring);
			this.pnlColoring.Controls.Add(this.lnkPosValues);
			this.pnlColoring.Controls.Add(this.lnkNegValues);
			this.pnlColoring.Controls.Add(this.radColStandard);
			this.pnlColoring.Controls.Add(this.radColUserDef);
			this.pnlColoring.Location = new System.Drawing.Point(128, 200);
			this.pnlColoring.Name = "pnlColoring";
			this.pnlColoring.Size = new System.Drawing.Size(140, 100);
			this.pnlColoring.TabIndex = 3;
			this.pnlColoring.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlColoring_Paint);
			// 
			// lblColoring
			// 
			this.lblColoring.AutoSize = true;
			this.lblColoring.Location = new System.Drawing.Point(4, 4);
			this.lblColoring.Name = "lblColoring";
			this.lblColoring.Size = new System.Drawing.Size(46, 13);
			this.lblColoring.TabIndex = 0;
			this.lblColoring.Text = "Coloring";
			this.lblColoring.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlRepresentation
			// 
			this.pnlRepresentation.Controls.Add(this.lblStyle);
			this.pnlRepresentation.Controls.Add(this.radPoint);
			this.pnlRepresentation.Controls.Add(this.radLinePoint);
			this.pnlRepresentation.Controls.Add(this.radLine);
			this.pnlRepresentation.Location = new System.Drawing.Point(128, 124);
			this.pnlRepresentation.Name = "pnlRepresentation";
			this.pnlRepresentation.Size = new System.Drawing.Size(140, 76);
			this.pnlRepresentation.TabIndex = 2;
			// 
			// lblStyle
			// 
			this.lblStyle.AutoSize = true;
			this.lblStyle.Location = new System.Drawing.Point(4, 4);
			this.lblStyle.Name = "lblStyle";
			this.lblStyle.Size = new System.Drawing.Size(31, 13);
			this.lblStyle.TabIndex = 0;
			this.lblStyle.Text = "Style";
			this.lblStyle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblValues
			// 
			this.lblValues.AutoSize = true;
			this.lblValues.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblValues.Location = new System.Drawing.Point(4, 4);
			this.lblValues.Name = "lblValues";
			this.lblValues.Size = new System.Drawing.Size(42, 13);
			this.lblValues.TabIndex = 6;
			this.lblValues.Text = "Values:";
			this.lblValues.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ctlLines
			// 
			this.Controls.Add(this.pnlRepresentation);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pnlScale);
			this.Controls.Add(this.pnlColoring);
			this.Controls.Add(this.txtValues);
			this.Controls.Add(this.lblValues);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ctlLines";
			this.Size = new System.Drawing.Size(404, 304);
			((System.ComponentModel.ISupportInitialize)(this.numStdDev)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.pnlScale.ResumeLayout(false);
			this.pnlScale.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numMax)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMin)).EndInit();
			this.pnlColoring.ResumeLayout(false);
			this.pnlColoring.PerformLayout();
			this.pnlRepresentation.ResumeLayout(false);
			this.pnlRepresentation.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Stored as its int value under "Coloring" by WriteSettings and cast back in ReadSettings,
		/// so the numbers must stay stable.
		/// </summary>
		private enum ColoringEnum
		{
			Standard = 0,
			UserDef  = 1
		}

		/// <summary>
		/// Signature of ControlKeyPressed; the KeyEventArgs is the original key event, passed on
		/// unchanged.
		/// </summary>
		public delegate void ControlKeyHandler(object sender, KeyEventArgs objArgs);
		public delegate void StateChangedHandler(object sender, StateEventArgs objArgs);
		public delegate void ValueChangedHandler(object sender, ValueEventArgs objArgs);

		/// <summary>
		/// All four steps share one try block, so an exception in one step skips every later step.
		/// </summary>
		private void Initialize()
		{
			try
			{
				this.SetControlState();
				this.SetEventHandlers()
					;

				// Must precede GetResources, which calls SetToolTip on both tooltips; otherwise
				// GetResources would throw at its first tooltip call and never assign the
				// tooltips.
				this.InitToolTips();
				this.GetResources();
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Adjusts the available features to License.Product. Below SPM, advanced options are
		/// disabled and reset to their basic value. At SPM they are enabled again. For any product
		/// value above SPM, neither branch runs and nothing changes.
		/// </summary>
		public void LicenseCheck()
		{
			try
			{
				if(License.Product < Product.SPM)
				{
					radScaleMin.Enabled    = false;
					radScaleUserDef.Enabled = false;
					// Changing Checked here fires the handlers wired in SetEventHandlers, so each
					// forced reset also raises StateChanged.
					if (this.ScalingMode != ScalingEnum.ZeroToMax) 
						this.ScalingMode      = ScalingEnum.ZeroToMax;

					chkFirstVal.Enabled   = false;
					if (chkFirstVal.Checked) 
						chkFirstVal.Checked   = false;

					lnkFirstVal.Enabled   = false;
					lnkFirstVal.LinkColor = System.Drawing.Color.Black;

					chkMinMaxVal.Enabled    = false;
					if (chkMinMaxVal.Checked) 
						chkMinMaxVal.Checked    = false;

					lnkMinVal.Enabled       = false;
					lnkMinVal.LinkColor     = System.Drawing.Color.Black;

					lnkMaxVal.Enabled       = false;
					lnkMaxVal.LinkColor     = System.Drawing.Color.Black;

					radColUserDef.Enabled = false;
					if (this.ColoringMode != ColoringEnum.Standard) 
						this.ColoringMode     = ColoringEnum.Standard;

					chkTrend.Enabled      = false;
					if (chkTrend.Checked) 
						chkTrend.Checked      = false;

					// numStdDev is not re-enabled in the SPM branch below; SetStdDevControls
					// enables it, and only for SPM.
					numStdDev.Enabled     = false;
				}
				else if(License.Product == Product.SPM)
				{
					if (!radScaleMin.Enabled)      radScaleMin.Enabled    = true;
					if (!radScaleUserDef.Enabled)  radScaleUserDef.Enabled = true;
					if (!chkFirstVal.Enabled)      chkFirstVal.Enabled    = true;
					if (!lnkFirstVal.Enabled)      lnkFirstVal.Enabled    = true;
					if (!chkMinMaxVal.Enabled)     chkMinMaxVal.Enabled   = true;
					if (!lnkMinVal.Enabled)        lnkMinVal.Enabled      = true;
					if (!lnkMaxVal.Enabled)        lnkMaxVal.Enabled      = true;
					if (!radColUserDef.Enabled)    radColUserDef.Enabled  = true;
					if (!chkTrend.Enabled)         chkTrend.Enabled       = true;
				}
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Two tooltips with different lifetimes. AutomaticDelay 100 also sets the derived delays,
		/// so the short tip disappears after 1000 ms.
		/// </summary>
		private void InitToolTips()
		{
			try
			{
				mobjTipShort                 = new ToolTip();
				mobjTipShort.ShowAlways      = true;
				mobjTipShort.AutomaticDelay  = 100;

				mobjTipLong                  = new ToolTip();
				mobjTipLong.ShowAlways       = true;
				mobjTipLong.AutomaticDelay   = 100;
				// Set after AutomaticDelay, because setting AutomaticDelay recomputes
				// AutoPopDelay. With this order the long tip stays 8000 ms instead of 1000 ms.
				mobjTipLong.AutoPopDelay     = 8000;
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Public, so it can be called again to refresh every caption and tooltip. The same
		/// resource id can serve two controls, for example 180 for both user-defined options.
		/// </summary>
		public void GetResources()
		{
			try
			{
				lblValues.Text                  = Resources.GetString(120);
				lblScale.Text                   = Resources.GetString(103);
				radScaleUserDef.Text            = Resources.GetString(180);
				radScaleZero.Text               = Resources.GetString(181);
				radScaleMin.Text                = Resources.GetString(182);
				lblMin.Text                     = Resources.GetString(214);
				lblMax.Text                     = Resources.GetString(215);

				lblStyle.Text                   = Resources.GetString(106);
				radLinePoint.Text               = Resources.GetString(190);
				radLine.Text                    = Resources.GetString(191);
				radPoint.Text                   = Resources.GetString(192);

				lblColoring.Text                = Resources.GetString(123);
				radColStandard.Text             = Resources.GetString(137);
				radColUserDef.Text              = Resources.GetString(180);
				lnkPosValues.Text               = Resources.GetString(127);
				lnkNegValues.Text               = Resources.GetString(128);

				lblFormatting.Text              = Resources.GetString(132);
				lnkFirstVal.Text                = Resources.GetString(133);
				lnkLastVal.Text                 = Resources.GetString(134);
				lnkMinVal.Text                  = Resources.GetString(136);
				lnkMaxVal.Text                  = Resources.GetString(135);

				lblNumFormat.Text               = Resources.GetString(200);
				lblThousandSep.Text             = Resources.GetString(202);
				lblDecimal.Text                 = Resources.GetString(201);
				lblSymbol.Text                  = Resources.GetString(203);
				radAfter.Text                   = Resources.GetString(205);
				radPre.Text                     = Resources.GetString(204);

				lblStatistics.Text              = Resources.GetString(209);
				lnkTrend.Text                   = Resources.GetString(210);
				lnkStdDev.Text                  = Resources.GetString(213);

				// InitSpecialCharsCombo clears the list, which drops the selection, so the old
				// index is saved and restored. That restore fires SelectedIndexChanged and so
				// StateChanged.
				int intIndex                    = this.cboSpecialChars.SelectedIndex;
				this.InitSpecialCharsCombo();
				this.cboSpecialChars.SelectedIndex = intIndex;

				mobjTipShort.SetToolTip(lnkFirstVal, Resources.GetString(144));
				mobjTipShort.SetToolTip(lnkLastVal,  Resources.GetString(144));
				mobjTipShort.SetToolTip(lnkMinVal,   Resources.GetString(144));
				mobjTipShort.SetToolTip(lnkMaxVal,   Resources.GetString(144));
				mobjTipShort.SetToolTip(lnkTrend,    Resources.GetString(144));
				mobjTipShort.SetToolTip(lnkNegValues, Resources.GetString(144));
				mobjTipShort.SetToolTip(lnkPosValues, Resources.GetString(144));
				mobjTipShort.SetToolTip(lnkStdDev,   Resources.GetString(144));

				// Resource 220 is a format template. Its {0} is filled with the text of the last
				// combo entry (resource 208) and its {1} with a line break.
				string strTooltip = Resources.GetString(220);
				strTooltip = String.Format(strTooltip, Resources.GetString(208), "\n");
				mobjTipLong.SetToolTip(cboSpecialChars, strTooltip);
				mobjTipLong.SetToolTip(txtValues,	Resources.GetString(221));
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Rebuilds the symbol list. The first entry (resource 207) and the last entry (resource
		/// 208) are not symbols: UseSymbol ignores both ends, and the last entry switches the combo
		/// to typing mode. The list has 15 entries when rebuilt.
		/// </summary>
		private void InitSpecialCharsCombo()
		{
			try
			{
				cboSpecialChars.Items.Clear();
				cboSpecialChars.Items.Add(Resources.GetString(207));
				// The leading space is part of the symbol text, so it appears in the formatted
				// output between number and symbol.
				cboSpecialChars.Items.Add(" €");
				cboSpecialChars.Items.Add(" $");
				cboSpecialChars.Items.Add(" £");
				cboSpecialChars.Items.Add(" ¥");
				cboSpecialChars.Items.Add("°");
				cboSpecialChars.Items.Add("¢");
				cboSpecialChars.Items.Add("¬");
				cboSpecialChars.Items.Add("µ");
				cboSpecialChars.Items.Add("ø");
				cboSpecialChars.Items.Add("∞");
				cboSpecialChars.Items.Add("‰");
				cboSpecialChars.Items.Add("²");
				cboSpecialChars.Items.Add("³");
				// Must stay last. cboSpecialChars_KeyUp inserts user-typed symbols just before it
				// and refuses to delete it.
				cboSpecialChars.Items.Add(Resources.GetString(208));
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Wires all runtime handlers. It must run only once, since each call would add the
		/// handlers again and every event would then fire twice.
		/// </summary>
		private void SetEventHandlers()
		{
			try
			{
				lnkFirstVal.LinkClicked     += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);
				lnkLastVal.LinkClicked      += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);
				lnkMinVal.LinkClicked       += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);
				lnkMaxVal.LinkClicked       += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);
				lnkNegValues.LinkClicked    += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);
				lnkPosValues.LinkClicked    += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);
				lnkTrend.LinkClicked        += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);
				lnkStdDev.LinkClicked       += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);

				// Radio buttons group by their parent panel. A group needs only enough wired
				// members for any change to fire at least one CheckedChanged on a wired button.
				radAfter.CheckedChanged     += new EventHandler(ctl_StateChanged);
				radLine.CheckedChanged      += new EventHandler(ctl_StateChanged);
				radLinePoint.CheckedChanged += new EventHandler(ctl_StateChanged);
				radPoint.CheckedChanged     += new EventHandler(ctl_StateChanged);
				chkLastVal.CheckedChanged   += new EventHandler(ctl_StateChanged);
				chkMinMaxVal.CheckedChanged += new EventHandler(ctl_StateChanged);
				chkTrend.CheckedChanged     += new EventHandler(ctl_StateChanged);
				chkThousandSep.CheckedChanged += new EventHandler(ctl_StateChanged);
				chkFirstVal.CheckedChanged  += new EventHandler(ctl_StateChanged);
				cboDecPlaces.SelectedIndexChanged += new EventHandler(ctl_StateChanged);
				radPre.CheckedChanged       += new EventHandler(ctl_StateChanged);
				radColStandard.CheckedChanged += new EventHandler(ctl_StateChanged);
				// radScaleUserDef is not wired. Choosing it unchecks radScaleZero or radScaleMin,
				// whose CheckedChanged still reaches ctl_StateChanged; radColUserDef relies on
				// radColStandard the same way.
				radScaleZero.CheckedChanged += new EventHandler(ctl_StateChanged);
				radScaleMin.CheckedChanged  += new EventHandler(ctl_StateChanged);
				numMax.ValueChanged         += new EventHandler(ctl_StateChanged);
				numMin.ValueChanged         += new EventHandler(ctl_StateChanged);
				// Typing in the numeric boxes raises ValueChanged on every key release, in
				// addition to StateChanged when the committed value changes.
				numMax.KeyUp                += new KeyEventHandler(numMax_KeyUp);
				numMin.KeyUp                += new KeyEventHandler(numMin_KeyUp);
				numStdDev.ValueChanged      += new EventHandler(ctl_StateChanged);
				cboSpecialChars.KeyUp       += new KeyEventHandler(cboSpecialChars_KeyUp);
				// Handlers run in subscription order, so StateChanged is raised before the combo
				// switches between list and typing mode.
				cboSpecialChars.SelectedIndexChanged += new EventHandler(ctl_StateChanged);
				cboSpecialChars.SelectedIndexChanged += new EventHandler(cboSpecialChars_SelectedIndexChanged);

				txtValues.KeyDown           += new KeyEventHandler(txtValues_KeyDown);
				radScaleMin.KeyDown         += new KeyEventHandler(FocusableControls_KeyDown);
				radScaleUserDef.KeyDown     += new KeyEventHandler(FocusableControls_KeyDown);
				radScaleZero.KeyDown        += new KeyEventHandler(FocusableControls_KeyDown);
				numMin.KeyDown              += new KeyEventHandler(FocusableControls_KeyDown);
				numMax.KeyDown              += new KeyEventHandler(FocusableControls_KeyDown);
				radLinePoint.KeyDown        += new KeyEventHandler(FocusableControls_KeyDown);
				radPoint.KeyDown            += new KeyEventHandler(FocusableControls_KeyDown);
				radLine.KeyDown             += new KeyEventHandler(FocusableControls_KeyDown);
				radColUserDef.KeyDown       += new KeyEventHandler(FocusableControls_KeyDown);
				radColStandard.KeyDown      += new KeyEventHandler(FocusableControls_KeyDown);
				lnkPosValues.KeyDown        += new KeyEventHandler(FocusableControls_KeyDown);
				lnkNegValues.KeyDown        += new KeyEventHandler(FocusableControls_KeyDown);
				chkFirstVal.KeyDown         += new KeyEventHandler(FocusableControls_KeyDown);
				chkLastVal.KeyDown          += new KeyEventHandler(FocusableControls_KeyDown);
				chkMinMaxVal.KeyDown        += new KeyEventHandler(FocusableControls_KeyDown);
				lnkFirstVal.KeyDown         += new KeyEventHandler(FocusableControls_KeyDown);
				lnkLastVal.KeyDown          += new KeyEventHandler(FocusableControls_KeyDown);
				lnkMinVal.KeyDown           += new KeyEventHandler(FocusableControls_KeyDown);
				lnkMaxVal.KeyDown           += new KeyEventHandler(FocusableControls_KeyDown);
				chkThousandSep.KeyDown      += new KeyEventHandler(FocusableControls_KeyDown);
				cboDecPlaces.KeyDown        += new KeyEventHandler(FocusableControls_KeyDown);
				cboSpecialChars.KeyDown     += new KeyEventHandler(FocusableControls_KeyDown);
				radPre.KeyDown              += new KeyEventHandler(FocusableControls_KeyDown);
				radAfter.KeyDown            += new KeyEventHandler(FocusableControls_KeyDown);
				chkTrend.KeyDown            += new KeyEventHandler(FocusableControls_KeyDown);
				lnkTrend.KeyDown            += new KeyEventHandler(FocusableControls_KeyDown);
				numStdDev.KeyDown           += new KeyEventHandler(FocusableControls_KeyDown);
				lnkStdDev.KeyDown           += new KeyEventHandler(FocusableControls_KeyDown);
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Applies the enable rules, then checks the style radio for the given type. Setting
		/// Checked fires CheckedChanged, so StateChanged is raised.
		/// </summary>
		public void SetControlState(SparkTypeEnum objType)
		{
			try
			{
				this.SetControlState();

				switch(objType)
				{
					case SparkTypeEnum.Line:
					case SparkTypeEnum.Points:
					case SparkTypeEnum.LinePoints:
						radLinePoint.Checked = (objType == SparkTypeEnum.LinePoints);
						radLine.Checked      = (objType == SparkTypeEnum.Line);
						radPoint.Checked     = (objType == SparkTypeEnum.Points);
						break;

					// Any other type, such as Bar, falls back to lines with points.
					default:
						radLinePoint.Checked = true;
						radLine.Checked      = false;
						radPoint.Checked     = false;
						break;
				}
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Derives Enabled flags from the current choices. It changes no values, so it raises no
		/// change events and can run at any time.
		/// </summary>
		private void SetControlState()
		{
			try
			{ 
				// set color mode
				lnkPosValues.Enabled	= lnkNegValues.Enabled = this.radColUserDef.Checked;

				// set symbol
				if(chkMinMaxVal.Checked || chkFirstVal.Checked || chkLastVal.Checked)
				{
					// The number format controls are enabled when at least one of the min/max,
					// first or last value checkboxes is on; chkTrend does not count.
					chkThousandSep.Enabled = true;
					cboDecPlaces.Enabled   = true;
					lblSymbol.Enabled      = true;
					cboSpecialChars.Enabled = true;
					radPre.Enabled         = true;
					radAfter.Enabled       = true;
				}
				else
				{
					chkThousandSep.Enabled = false;
					cboDecPlaces.Enabled   = false;
					lblSymbol.Enabled      = false;
					cboSpecialChars.Enabled = false;
					radPre.Enabled         = false;
					radAfter.Enabled       = false;
				}

				// set scaling
				if(radScaleUserDef.Checked)
				{
					// The explicit Min/Max inputs are enabled only for the user-defined scale, but
					// their values are kept and saved in every mode.
					lblMin.Enabled   = true;
					lblMax.Enabled   = true;
					numMin.Enabled = true;
					numMax.Enabled = true;
				}
				else
				{
					lblMin.Enabled   = false;
					lblMax.Enabled   = false;
					numMin.Enabled = false;
					numMax.Enabled = false;
				}
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Maps the style radios to a type. Points is the result when neither lines option is
		/// checked; Bar is returned only if reading the controls throws.
		/// </summary>
		public SparkTypeEnum WhichSparkType()
		{
			SparkTypeEnum type = SparkTypeEnum.Bar;
			
			try
			{
				if(radLine.Checked)          
					type = SparkTypeEnum.Line;
				else if(radLinePoint.Checked) 
					type = SparkTypeEnum.LinePoints;
				else                         
					type = SparkTypeEnum.Points;
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
			return type;
		}

		/// <summary>
		/// Persists every choice under objKey\mstrSubKey. Flags are stored as 0/1 ints, colors as
		/// ARGB ints, and decimals as strings.
		/// </summary>
		public void WriteSettings(RegistryKey objKey)
		{
			try
			{
				if(objKey != null)
				{
					// All settings go into the mstrSubKey subkey under the caller's key;
					// ReadSettings uses the same name.
					RegistryKey objSubKey = objKey.CreateSubKey(mstrSubKey);

					if(objSubKey != null)
					{
						objSubKey.SetValue("Coloring",    (int)this.ColoringMode);
						objSubKey.SetValue("PosValues",    this.lnkPosValues.LinkColor.ToArgb());
						objSubKey.SetValue("NegValues",    this.lnkNegValues.LinkColor.ToArgb());
						objSubKey.SetValue("FirstVal",    (chkFirstVal.Checked ? 1 : 0));
						objSubKey.SetValue("ColFirst",     this.lnkFirstVal.LinkColor.ToArgb());
						objSubKey.SetValue("LastVal",     (chkLastVal.Checked ? 1 : 0));
						objSubKey.SetValue("ColLast",      this.lnkLastVal.LinkColor.ToArgb());
						objSubKey.SetValue("MinMaxVal",   (chkMinMaxVal.Checked ? 1 : 0));
						objSubKey.SetValue("ColMin",       this.lnkMinVal.LinkColor.ToArgb());
						objSubKey.SetValue("ColMax",       this.lnkMaxVal.LinkColor.ToArgb());
						objSubKey.SetValue("Trend",       (chkTrend.Checked ? 1 : 0));
						objSubKey.SetValue("ColTrend",     this.lnkTrend.LinkColor.ToArgb());
						objSubKey.SetValue("ThousandSep", (chkThousandSep.Checked ? 1 : 0));
						// Parses the selected text of the decimal places combo. With no selection
						// the text is empty, int.Parse throws, and the values after this one are
						// not written.
						objSubKey.SetValue("DecPlaces",    int.Parse(cboDecPlaces.Text));
						objSubKey.SetValue("SymPos",      (this.radPre.Checked ? 1 : 0));
						objSubKey.SetValue("SymIndex",     this.cboSpecialChars.SelectedIndex);
						objSubKey.SetValue("ColStdDev",    this.lnkStdDev.BackColor.ToArgb());
						// decimal.ToString uses the current culture, and ReadSettings parses with
						// the same culture.
						objSubKey.SetValue("StdDev",       this.numStdDev.Value.ToString());
						objSubKey.SetValue("Scaling",     (int)this.ScalingMode);
						objSubKey.SetValue("ScaleMax",     this.numMax.Value.ToString());
						objSubKey.SetValue("ScaleMin",     this.numMin.Value.ToString());
						objSubKey.Close();
					}
				}
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Reads what WriteSettings stored, using the same value names. Each setter fires its
		/// change handler, so loading raises a series of StateChanged events.
		/// </summary>
		public void ReadSettings(RegistryKey objKey)
		{
			try
			{
				if(objKey != null)
				{
					// CreateSubKey opens the key or creates an empty one. A missing key therefore
					// gives an empty subkey, and every GetValue below returns its default.
					RegistryKey objSubKey = objKey.CreateSubKey(mstrSubKey);

					if(objSubKey != null)
					{
						// A stored value comes back as a boxed int and a missing one as the boxed
						// enum default; the cast handles both.
						this.ColoringMode     = (ColoringEnum)objSubKey.GetValue("Coloring",   ColoringEnum.Standard);
						this.lnkNegValues.LinkColor = Color.FromArgb((int)objSubKey.GetValue("NegValues",   Color.Red.ToArgb()));
						this.lnkPosValues.LinkColor = Color.FromArgb((int)objSubKey.GetValue("PosValues",   Color.Blue.ToArgb()));
						this.chkFirstVal.Checked  = ((int)objSubKey.GetValue("FirstVal",   0) == 1);
						this.lnkFirstVal.LinkColor  = Color.FromArgb((int)objSubKey.GetValue("ColFirst",    Color.Black.ToArgb()));
						this.chkLastVal.Checked   = ((int)objSubKey.GetValue("LastVal",    0) == 1);
						this.lnkLastVal.LinkColor   = Color.FromArgb((int)objSubKey.GetValue("ColLast",     Color.Black.ToArgb()));
						this.chkMinMaxVal.Checked = ((int)objSubKey.GetValue("MinMaxVal",  0) == 1);
						this.lnkMinVal.LinkColor    = Color.FromArgb((int)objSubKey.GetValue("ColMin",      Color.Red.ToArgb()));
						this.lnkMaxVal.LinkColor    = Color.FromArgb((int)objSubKey.GetValue("ColMax",      Color.Blue.ToArgb()));
						this.chkTrend.Checked     = ((int)objSubKey.GetValue("Trend",      0) == 1);
						this.lnkTrend.LinkColor     = Color.FromArgb((int)objSubKey.GetValue("ColTrend",    Color.Black.ToArgb()));
						this.chkThousandSep.Checked = ((int)objSubKey.GetValue("ThousandSep",0) == 1);
						// In a DropDownList combo, assigning Text selects the item with that text,
						// for example "2" selects index 2.
						this.cboDecPlaces.Text        = (objSubKey.GetValue("DecPlaces", 0).ToString());
						this.radPre.Checked         = ((int)objSubKey.GetValue("SymPos",    0) == 1);
						// Both radios are set from the same value, so exactly one of them ends up
						// checked: 1 gives before, 0 gives after.
						this.radAfter.Checked         = ((int)objSubKey.GetValue("SymPos",    0) == 0);
						this.cboSpecialChars.SelectedIndex  = (int)objSubKey.GetValue("SymIndex",    0);
						this.lnkStdDev.BackColor    = Color.FromArgb((int)objSubKey.GetValue("ColStdDev",  mcolStdDevCol.ToArgb()));
						// A missing value defaults to "1". A value outside numStdDev's 0 to 9
						// range makes the setter throw, and the remaining values are skipped.
						this.numStdDev.Value        = decimal.Parse(objSubKey.GetValue("StdDev", "1").ToString());
						this.ScalingMode    = (ScalingEnum)objSubKey.GetValue("Scaling", ScalingEnum.ZeroToMax);
						// numMin is set before numMax, and both go through the NumericUpDown range
						// check.
						this.numMin.Value   = decimal.Parse(objSubKey.GetValue("ScaleMin", "0").ToString());
						this.numMax.Value   = decimal.Parse(objSubKey.GetValue("ScaleMax", "0").ToString());
						objSubKey.Close();
					}
				}
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Resets the choices to fixed values without touching the registry. Like ReadSettings,
		/// each assignment can raise StateChanged.
		/// </summary>
		public void DefaultSettings()
		{
			try
			{
				this.radScaleZero.Checked   = true;
				this.numMax.Value           = 0;
				this.numMin.Value           = 0;
				this.ColoringMode           = ColoringEnum.Standard;
				this.lnkNegValues.LinkColor = Color.Red;
				this.lnkPosValues.LinkColor = Color.Blue;
				this.chkFirstVal.Checked    = false;
				this.lnkFirstVal.LinkColor  = Color.Black;
				this.chkLastVal.Checked     = false;
				this.lnkLastVal.LinkColor   = Color.Black;
				this.chkMinMaxVal.Checked   = false;
				this.lnkMinVal.LinkColor    = Color.Red;
				this.lnkMaxVal.LinkColor    = Color.Blue;
				this.chkTrend.Checked       = false;
				this.lnkTrend.LinkColor     = Color.Black;
				this.numStdDev.Value        = 0;
				this.chkThousandSep.Checked = false;
				this.cboDecPlaces.SelectedIndex  = 0;
				this.radPre.Checked         = true;
				this.radAfter.Checked       = false;
				// Rebuilds the list first, so index 0, the non-symbol first entry, exists and is
				// selected.
				this.InitSpecialCharsCombo();
				this.cboSpecialChars.SelectedIndex  = 0;
				this.lnkStdDev.BackColor    = mcolStdDevCol;
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Only the Currency* members of the clone are changed, so the result affects currency
		/// formatting only. The clone is needed because CurrentInfo is read-only.
		/// </summary>
		public NumberFormatInfo NumFormat()
		{
			// adjust current culture, before (like $12,345.00 Dollar)
			// negative figures get an leading minus sign in front of an currency symbol (like -$12,345.00 and not $-12.345)
			NumberFormatInfo objInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();

			try
			{
				// Pattern 1 puts the minus sign before the symbol, as -$n.
				objInfo.CurrencyNegativePattern    = 1;

                // An empty group separator removes thousands grouping, for example 12,345 becomes
                // 12345.
                if (chkThousandSep.Checked == false) 
                    objInfo.CurrencyGroupSeparator = "";

				// number of decimal places
				if(cboDecPlaces.SelectedIndex > 0)
                    objInfo.CurrencyDecimalDigits  = int.Parse(cboDecPlaces.Text);
                else     
                    objInfo.CurrencyDecimalDigits  = 0;

				// Pattern pairs follow .NET: before is positive 0 ($n) and negative 1 (-$n); after
				// is positive 1 (n$) and negative 5 (-n$). With "$", two decimals and grouping,
				// -12345 gives -$12,345.00 or -12,345.00$.
				if(this.UseSymbol())
				{
					objInfo.CurrencySymbol         = cboSpecialChars.Text;
                    
					if(this.SymbolBefore())
					{
						objInfo.CurrencyPositivePattern  = 0;
						objInfo.CurrencyNegativePattern  = 1;
					}
					else
					{
						objInfo.CurrencyPositivePattern  = 1;
						objInfo.CurrencyNegativePattern  = 5;
					}
				}
				else
				{
					// Without a symbol the symbol text is empty, so the patterns reduce to the
					// bare number.
					objInfo.CurrencyPositivePattern  = objInfo.CurrencyNegativePattern  = 1;
					objInfo.CurrencySymbol           = "";
				}
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return objInfo;
		}

		/// <summary>
		/// Builds a custom three-section format string (positive;negative;zero) with the same
		/// meaning as NumFormat, for ToString(format) callers.
		/// </summary>
		public string NumberFormat()
		{
            // adjust current culture, before (like $12,345.00 Dollar)
            // negative figures get an leading minus sign in front of an currency symbol (like -$12,345.00 and not $-12.345)
            // cf. NumFormat()
            // positive format; negative format; zero format
			string strNumFormat = "#";
			// Becomes the zero section. It needs an explicit 0 digit because "#" alone formats
			// zero as an empty string.
			string strDigits    = "";

			try
			{
				// "#,#" turns on grouping with the culture's separator.
				if(chkThousandSep.Checked)
					strNumFormat = string.Format("#,{0}", strNumFormat);

				if(cboDecPlaces.SelectedIndex > 0)
				{
					// PadRight on the empty string yields that many zeros, for example 2 places
					// gives ".00", and the format becomes "#,#.00" with grouping.
					strDigits    = "." + strDigits.PadRight(int.Parse(cboDecPlaces.Text), '0');
					strNumFormat = string.Format("{0}{1}", strNumFormat, strDigits);
				}

				if(this.UseSymbol())
				{
					// Each character of the symbol is escaped with a backslash, so a sign such as
					// "‰" or "%" is printed as it is and does not scale the value. The examples
					// below show the symbol unescaped.
					string strSymbol = System.Text.RegularExpressions.Regex.Replace(cboSpecialChars.Text, ".", @"\$0");

					if(this.SymbolBefore())
					{
						// Worked through for "$" before, grouping and 2 places: the format becomes
						// \$#,#.00 and the zero section \$0.00.
						strNumFormat = string.Format("{0}{1}", strSymbol, strNumFormat);
						strDigits    = string.Format("{0}0{1}", strSymbol, strDigits);
					}
					else
					{
						strNumFormat = string.Format("{1}{0}", strSymbol, strNumFormat);
						strDigits    = string.Format("0{1}{0}", strSymbol, strDigits);
					}
				}
				else
					strDigits    = string.Format("0{0}", strDigits);

				// The negative section prints the absolute value, so the minus is written
				// explicitly. The example gives \$#,#.00;-\$#,#.00;\$0.00: 1234.5 is $1,234.50, -3
				// is -$3.00 and 0 is $0.00. With no options the result is "#;-#;0".
				strNumFormat = string.Format("{0};-{0};{1}", strNumFormat, strDigits);
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strNumFormat;
		}

		/// <summary>
		/// True when the symbol goes in front of the number (radPre), false when it follows.
		/// </summary>
		private bool SymbolBefore()
		{
			bool    blnRet = false;

			try
			{
				blnRet = (this.radPre.Checked ? true : false);
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return blnRet;
		}

		/// <summary>
		/// Only entries strictly between the first and last count as symbols. With the 15 entries
		/// from InitSpecialCharsCombo, indices 1 to 13 return true, while 0, 14 and -1 (no
		/// selection) return false.
		/// </summary>
		private bool UseSymbol()
		{
			bool    blnRet     = false;

			try
			{
				int     intIndex   = this.cboSpecialChars.SelectedIndex;

				if(intIndex > 0 && intIndex < (this.cboSpecialChars.Items.Count - 1))
					blnRet = true;
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return blnRet;
		}

		#region properties
		/// <summary>
		/// Same text as Values; both read and write txtValues.Text, and setting it raises
		/// ValueChanged.
		/// </summary>
		public string InputText
		{
			get{return this.txtValues.Text;}
			set{txtValues.Text = value;}
		}

		/// <summary>
		/// Private mapping between ScalingEnum and the three scale radios. The getter falls back to
		/// UserDef when neither of the first two is checked.
		/// </summary>
		private ScalingEnum ScalingMode
		{
			get
			{
				ScalingEnum enuMode = ScalingEnum.ZeroToMax;
				try
				{
					if(radScaleZero.Checked)      
						enuMode = ScalingEnum.ZeroToMax;
					else if(radScaleMin.Checked)  
						enuMode = ScalingEnum.MinToMax;
					else                          
						enuMode = ScalingEnum.UserDef;
				}
				catch(Exception exc)
				{
					Tracing.TraceException(exc);
				}
				return enuMode;
			}
			set
			{
				ScalingEnum enuMode = value;
				try
				{
                    // All three are assigned, so exactly one radio stays checked whatever the
                    // previous state.
                    this.radScaleMin.Checked    = (enuMode == ScalingEnum.MinToMax);
                    this.radScaleZero.Checked   = (enuMode == ScalingEnum.ZeroToMax);
                    this.radScaleUserDef.Checked = (enuMode == ScalingEnum.UserDef);
				}
				catch(Exception exc)
				{
					Tracing.TraceException(exc);
				}
			}
		}

		/// <summary>
		/// Returns Standard when neither radio is checked.
		/// </summary>
		private ColoringEnum ColoringMode
		{
			get
			{
				ColoringEnum  enuMode = ColoringEnum.Standard;
				try
				{
					if(radColStandard.Checked)    
						enuMode = ColoringEnum.Standard;
					else if(radColUserDef.Checked) 
						enuMode = ColoringEnum.UserDef;
				}
				catch(Exception exc)
				{
					Tracing.TraceException(exc);
				}
				return enuMode;
			}
			set
			{
				ColoringEnum enuMode = value;
				try
				{
					radColStandard.Checked = (enuMode == ColoringEnum.Standard);
					radColUserDef.Checked  = (enuMode == ColoringEnum.UserDef);
				}
				catch(Exception exc)
				{
					Tracing.TraceException(exc);
				}
			}
		}

		/// <summary>
		/// Enabling is allowed only for the SPM product; disabling works for any product. Both
		/// numStdDev and lnkStdDev follow the same flag.
		/// </summary>
		public void SetStdDevControls(bool bEnabled)
		{
			try
			{
                if (bEnabled == true)
                {
                    if (License.Product == Product.SPM)
                        this.numStdDev.Enabled = this.lnkStdDev.Enabled = bEnabled;
                }
                else
                {
                    this.numStdDev.Enabled = this.lnkStdDev.Enabled = bEnabled;
                }
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		public string Values
		{
			get
			{
				return this.txtValues.Text;
			}
			set
			{
				this.txtValues.Text = value;
			}
		}

		public bool ShowFirst
		{
			get
			{
				return this.chkFirstVal.Checked;
			}
		}

		public bool ShowLast
		{
			get
			{
				return this.chkLastVal.Checked;
			}
		}

		public bool ShowMinMax
		{
			get
			{
				return this.chkMinMaxVal.Checked;
			}
		}

		public bool ShowTrend
		{
			get
			{
				return this.chkTrend.Checked;
			}
		}

		public decimal StdDev
		{
			get
			{
				return this.numStdDev.Value;
			}
		}

		/// <summary>
		/// Public read-only form of ScalingMode; checks the radios in a different order but gives
		/// the same result.
		/// </summary>
		public ScalingEnum Scaling
		{
			get
			{
				if(this.radScaleMin.Checked)
					return ScalingEnum.MinToMax;
				else if(this.radScaleZero.Checked)
					return ScalingEnum.ZeroToMax;
				return ScalingEnum.UserDef;
			}
		}

		/// <summary>
		/// Setting a value outside the Minimum/Maximum range set in the designer throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public decimal ScaleMax
		{
			get{return this.numMax.Value;}
			set{this.numMax.Value = value;}
		}

		public decimal ScaleMin
		{
			get{return this.numMin.Value;}
			set{this.numMin.Value = value;}
		}


		/// <summary>
		/// With standard coloring this is always black; the chosen link color applies only in
		/// user-defined mode.
		/// </summary>
		public Color ColorPos
		{
			get
			{
				if(radColStandard.Checked)
				{
					return Color.Black;
				}
				else
				{
					return lnkPosValues.LinkColor;
				}
			}
		}

		public Color ColorNeg
		{
			get
			{
				if(radColStandard.Checked)
				{
					return Color.Black;
				}
				else
				{
					return lnkNegValues.LinkColor;
				}
			}
		}

		public Color ColorFirst
		{
			get
			{
				return lnkFirstVal.LinkColor;
			}
		}

		public Color ColorLast
		{
			get
			{
				return lnkLastVal.LinkColor;
			}
		}

		public Color ColorMin
		{
			get
			{
				return lnkMinVal.LinkColor;
			}
		}

		public Color ColorMax
		{
			get
			{
				return lnkMaxVal.LinkColor;
			}
		}

		public Color ColorTrend
		{
			get
			{
				return lnkTrend.LinkColor;
			}
		}

		/// <summary>
		/// Comes from BackColor because lnkColor_LinkClicked stores the standard deviation color
		/// there.
		/// </summary>
		public Color ColorStdDev
		{
			get
			{
				return lnkStdDev.BackColor;
			}
		}
		#endregion

		#region event handler
		/// <summary>
		/// Shared handler for the settings controls. The enable rules are reapplied first, so
		/// listeners see consistent Enabled states.
		/// </summary>
		private void ctl_StateChanged(object sender, System.EventArgs e)
		{
			try
			{
				this.SetControlState();

				if(StateChanged != null)
					this.StateChanged(this, new StateEventArgs());
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		private void txtValues_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				this.ValueChanged(this, new ValueEventArgs());
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Shared by all color links. It opens a color dialog and stores the color in the clicked
		/// link, then raises StateChanged. Cancelling changes nothing and raises no event.
		/// </summary>
		private void lnkColor_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				ColorDialog dlgColor = new ColorDialog();
			
				if(DialogResult.OK == dlgColor.ShowDialog())
				{
					LinkLabel    lnkLine = (LinkLabel)sender;

					// The standard deviation link is told apart by its Name and keeps its color in
					// BackColor. The others set ActiveLinkColor too, so the link shows the chosen
					// color while being clicked.
					if(lnkLine.Name == "lnkStdDev")
						lnkLine.BackColor = dlgColor.Color;
					else
						lnkLine.LinkColor = lnkLine.ActiveLinkColor = dlgColor.Color;

					StateChanged(this, new StateEventArgs());
				}
				dlgColor.Dispose();
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Edits the symbol list. Return in typing mode adds the typed text, and Delete in list
		/// mode removes the selected symbol; the first and last entries cannot be removed.
		/// </summary>
		private void cboSpecialChars_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				if(cboSpecialChars.DropDownStyle == ComboBoxStyle.DropDown)
				{

					if(e.KeyData == Keys.Return)
					{
						if(!cboSpecialChars.Items.Contains(cboSpecialChars.Text))
						{
							// Inserting at Count-1 places the new symbol before the last entry.
							// After the insert, Count-2 is its index, for example insert at 14 of
							// 15, then select 14 of 16.
							cboSpecialChars.Items.Insert(cboSpecialChars.Items.Count-1, cboSpecialChars.Text);
							cboSpecialChars.DropDownStyle = ComboBoxStyle.DropDownList;
							cboSpecialChars.SelectedIndex = cboSpecialChars.Items.Count-2;
						}
					}
				}
				else
				{
					// After a removal the previous entry is selected, so the selection never lands
					// on the removed position.
					if(e.KeyData == Keys.Delete)
					{
						if(cboSpecialChars.SelectedIndex != 0 && cboSpecialChars.SelectedIndex != cboSpecialChars.Items.Count-1)
						{
							int intIndex = cboSpecialChars.SelectedIndex;

							cboSpecialChars.Items.Remove(cboSpecialChars.SelectedItem);
							if(intIndex > 0)
								cboSpecialChars.SelectedIndex = intIndex-1;
						}
					}
				}
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Selecting the last entry (resource 208) makes the combo editable so a symbol can be
		/// typed; any other entry restores list mode.
		/// </summary>
		private void cboSpecialChars_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				if(cboSpecialChars.SelectedItem.Equals(Resources.GetString(208)))
				{
					cboSpecialChars.DropDownStyle = ComboBoxStyle.DropDown;
				}
				else
					cboSpecialChars.DropDownStyle = ComboBoxStyle.DropDownList;

			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		private void lnkMinVal_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
		
		}

		private void lnkTrend_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
		
		}

		/// <summary>
		/// F1 and F11 are forwarded to the host. Ctrl+A selects all text only when Control is the
		/// sole modifier, so Ctrl+Shift+A is ignored.
		/// </summary>
		private void txtValues_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				switch(e.KeyCode)
				{
					case Keys.F1:
					case Keys.F11:
						this.ControlKeyPressed(sender, e);
						break;

					case Keys.A:
						if(e.Modifiers == Keys.Control)
							this.txtValues.SelectAll();
						break;
				}
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		private void pnlColoring_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		private void pnlScale_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		/// <summary>
		/// Raised on every key release, so the host hears of typed digits before the numeric box
		/// commits its value.
		/// </summary>
		private void numMax_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				ValueChanged(this, new ValueEventArgs());
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		private void numMin_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				ValueChanged(this, new ValueEventArgs());
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Used by the focusable settings controls so that F1 and F11 reach the host whichever
		/// control has focus.
		/// </summary>
		private void FocusableControls_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				switch(e.KeyCode)
				{
					case Keys.F1:
					case Keys.F11:
						ControlKeyPressed(sender, e);
						break;
				}
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}
		#endregion
	}
}
