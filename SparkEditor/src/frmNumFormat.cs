/*
 * Edits, as a modal dialog, the number format that sparks print their values with and the legend
 * scale factor. Initialize fills the controls once from the static SparkLines.FormatInfo settings.
 * After OK the caller reads NumFormat, UseSourceCellFormat and ScaleDownFactor, each built from
 * the controls' current state.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace SparkEditor
{
	/// <summary>
	/// Dialog for the number format of the values written beside a spark: decimals, group
	/// separator, the source cell's own format (Excel only) and the scale down factor of the
	/// legend font. The callers copy the result to FormatInfo on OK.
	/// </summary>
	public class frmNumFormat : System.Windows.Forms.Form
	{
		#region Class Members

		private System.Windows.Forms.Label lblDecimals;
		private System.Windows.Forms.NumericUpDown nudDecimals;
		private System.Windows.Forms.CheckBox chkGroupSep;
		private System.Windows.Forms.CheckBox chkSourceCellFormat;
		private System.Windows.Forms.Label lblScaleDown;
		private System.Windows.Forms.NumericUpDown nudScaleDown;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructors
		public frmNumFormat()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which creates the controls that Initialize writes
			// to.
			Initialize();
		}
		#endregion

		#region Initialization

		/// <summary>
		/// Shows the format in use, so OK without changes keeps it.
		/// </summary>
		private void Initialize()
		{
			try
			{
				NumberFormatInfo objFormat = SparkLines.FormatInfo.NumberFormat;
				if (objFormat == null)
					objFormat = DefaultNumFormat;

				// The clamps keep each value inside its control's range, because NumericUpDown
				// throws on an out-of-range Value. A stored 12 decimals shows as 10, a scale
				// factor of 1.5 as 1.0, and 0.05 as 0.1.
				nudDecimals.Value = Math.Min(objFormat.CurrencyDecimalDigits, (int)nudDecimals.Maximum);
				// Any non-empty separator counts as on. The separator text itself is not kept,
				// because NumFormat puts back the culture's own.
				chkGroupSep.Checked = objFormat.CurrencyGroupSeparator.Length > 0;
				chkSourceCellFormat.Checked = SparkLines.FormatInfo.UseSourceCellFormat;
				nudScaleDown.Value = (decimal)Math.Max(0.1, Math.Min(1.0, SparkLines.FormatInfo.ScaleDownFactor));
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Outside Excel there is no source cell, so its format cannot be used.
		/// </summary>
		public void DisableXLSourceCellFormat()
		{
			try
			{
				// The box is unchecked as well as disabled, so UseSourceCellFormat reads false
				// even if the stored setting was true.
				chkSourceCellFormat.Checked = false;
				chkSourceCellFormat.Enabled = false;
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// The spark prints its values with the "C" format, so the default is a currency format
		/// without symbol and decimals, with the culture's group separator.
		/// </summary>
		public static NumberFormatInfo DefaultNumFormat
		{
			get
			{
				NumberFormatInfo objFormat = null;
				try
				{
					// Clone gives a writable copy, so the changes below leave the culture's format
					// untouched, and each call returns a new object.
					objFormat = (NumberFormatInfo)CultureInfo.InstalledUICulture.NumberFormat.Clone();
					objFormat.CurrencySymbol = "";
					objFormat.CurrencyDecimalDigits = 0;
					// Pattern 1 puts the symbol after a positive number and as "-$n" before a
					// negative one. With the empty symbol both print as the bare number, with a
					// leading minus when negative.
					objFormat.CurrencyPositivePattern = objFormat.CurrencyNegativePattern = 1;
				}
				catch(Exception err)
				{
					Tracing.TraceException(err);
				}
				return objFormat;
			}
		}

		/// <summary>
		/// The default format with the chosen decimals; without group separator the thousands are
		/// not separated.
		/// </summary>
		public NumberFormatInfo NumFormat
		{
			get
			{
				NumberFormatInfo objFormat = DefaultNumFormat;
				try
				{
					// Only the decimals and the group separator come from the dialog, and the
					// symbol and patterns are always the defaults. With 2 decimals, the box
					// unchecked and a "." decimal separator, 1234.5 prints in the C format as
					// 1234.50.
					objFormat.CurrencyDecimalDigits = (int)nudDecimals.Value;
					if (!chkGroupSep.Checked)
						objFormat.CurrencyGroupSeparator = "";
				}
				catch(Exception err)
				{
					Tracing.TraceException(err);
				}
				return objFormat;
			}
		}

		public bool UseSourceCellFormat
		{
			get
			{return chkSourceCellFormat.Checked;}
		}

		public double ScaleDownFactor
		{
			get
			{return (double)nudScaleDown.Value;}
		}

		#endregion

		#region Clean up

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblDecimals = new System.Windows.Forms.Label();
			this.nudDecimals = new System.Windows.Forms.NumericUpDown();
			this.chkGroupSep = new System.Windows.Forms.CheckBox();
			this.chkSourceCellFormat = new System.Windows.Forms.CheckBox();
			this.lblScaleDown = new System.Windows.Forms.Label();
			this.nudScaleDown = new System.Windows.Forms.NumericUpDown();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudDecimals)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudScaleDown)).BeginInit();
			this.SuspendLayout();
			// 
			// lblDecimals
			// 
			this.lblDecimals.AutoSize = true;
			this.lblDecimals.Location = new System.Drawing.Point(8, 11);
			this.lblDecimals.Name = "lblDecimals";
			this.lblDecimals.Text = "Decimal places:";
			// 
			// nudDecimals
			// 
			this.nudDecimals.Location = new System.Drawing.Point(140, 8);
			this.nudDecimals.Maximum = new decimal(new int[] {10, 0, 0, 0});
			this.nudDecimals.Name = "nudDecimals";
			this.nudDecimals.Size = new System.Drawing.Size(50, 21);
			this.nudDecimals.TabIndex = 0;
			// 
			// chkGroupSep
			// 
			this.chkGroupSep.AutoSize = true;
			this.chkGroupSep.Location = new System.Drawing.Point(8, 36);
			this.chkGroupSep.Name = "chkGroupSep";
			this.chkGroupSep.TabIndex = 1;
			this.chkGroupSep.Text = "Use 1000 separator";
			// 
			// chkSourceCellFormat
			// 
			this.chkSourceCellFormat.AutoSize = true;
			this.chkSourceCellFormat.Location = new System.Drawing.Point(8, 60);
			this.chkSourceCellFormat.Name = "chkSourceCellFormat";
			this.chkSourceCellFormat.TabIndex = 2;
			this.chkSourceCellFormat.Text = "Use source cell format";
			// 
			// lblScaleDown
			// 
			this.lblScaleDown.AutoSize = true;
			this.lblScaleDown.Location = new System.Drawing.Point(8, 89);
			this.lblScaleDown.Name = "lblScaleDown";
			this.lblScaleDown.Text = "Scale down factor:";
			// 
			// nudScaleDown
			// 
			this.nudScaleDown.DecimalPlaces = 1;
			this.nudScaleDown.Increment = new decimal(new int[] {1, 0, 0, 65536});
			this.nudScaleDown.Location = new System.Drawing.Point(140, 86);
			this.nudScaleDown.Maximum = new decimal(new int[] {1, 0, 0, 0});
			this.nudScaleDown.Minimum = new decimal(new int[] {1, 0, 0, 65536});
			this.nudScaleDown.Name = "nudScaleDown";
			this.nudScaleDown.Size = new System.Drawing.Size(50, 21);
			this.nudScaleDown.TabIndex = 3;
			this.nudScaleDown.Value = new decimal(new int[] {1, 0, 0, 0});
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(36, 118);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(77, 22);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(113, 118);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(77, 22);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			// 
			// frmNumFormat
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(198, 148);
			this.Controls.Add(this.lblDecimals);
			this.Controls.Add(this.nudDecimals);
			this.Controls.Add(this.chkGroupSep);
			this.Controls.Add(this.chkSourceCellFormat);
			this.Controls.Add(this.lblScaleDown);
			this.Controls.Add(this.nudScaleDown);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmNumFormat";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Number format";
			((System.ComponentModel.ISupportInitialize)(this.nudDecimals)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudScaleDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
