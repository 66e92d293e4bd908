/*
 * Holds the settings controls whose values are stored under the HorBars registry key. A top panel
 * holds the positive and negative colour pickers, a "display" checkbox and a link that opens the
 * number format dialog. Below it sits an embedded ctlScaling, which is fixed to user-defined
 * scaling with its mode combo hidden. Changes to the checkbox and confirmed dialog results are
 * reported through StateWasChanged, and the owner reads the results back through read-only
 * properties. ShowFormat hides the top panel and shrinks the control to match.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SparkEditor
{
	public class ctlHorBars : SparkEditor.BaseCtl
	{
		#region Fields

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel pnlFormat;

		/// <summary>
		/// These three fields keep their defaults until the number format dialog is confirmed; they
		/// change only in lnkVal_LinkClicked and are not stored by ReadSettings or WriteSettings.
		/// </summary>
		private bool mbUseSourceCellFormat = true;
		private double mdScaleDownFactor = 1;

		/// <summary>
		/// Full designed height, captured in Initialize while the format panel is still visible;
		/// SetHeight always starts from this value.
		/// </summary>
		private int mintHeight;
		private bool mbShowFormat = true;
		private ToolTip mobjTipColor = null;

		private SparkEditor.ctlScaling mctlScaling;
		private System.Windows.Forms.CheckBox chkShowVal;
		private SparkEditor.ctlColPosNeg mctlColPosNeg;
		private System.Windows.Forms.LinkLabel lnkVal;
		private System.Globalization.NumberFormatInfo mobjNumFormat;

		#endregion Fields

		#region Dispose, InitializeComponent
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// The tooltip is created in InitToolTips rather than added to components, so it
				// must be disposed here separately.
				if (mobjTipColor != null)
					mobjTipColor.Dispose();
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			this.pnlFormat = new System.Windows.Forms.Panel();
			this.lnkVal = new System.Windows.Forms.LinkLabel();
			this.chkShowVal = new System.Windows.Forms.CheckBox();
			this.mctlColPosNeg = new SparkEditor.ctlColPosNeg();
			this.mctlScaling = new SparkEditor.ctlScaling();
			this.pnlFormat.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlFormat
			// 
			this.pnlFormat.Controls.Add(this.lnkVal);
			this.pnlFormat.Controls.Add(this.chkShowVal);
			this.pnlFormat.Controls.Add(this.mctlColPosNeg);
			this.pnlFormat.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlFormat.Location = new System.Drawing.Point(0, 0);
			this.pnlFormat.Name = "pnlFormat";
			this.pnlFormat.Size = new System.Drawing.Size(226, 43);
			this.pnlFormat.TabIndex = 1;
			// 
			// lnkVal
			// 
			this.lnkVal.ActiveLinkColor = System.Drawing.Color.RoyalBlue;
			this.lnkVal.AutoSize = true;
			this.lnkVal.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkVal.LinkColor = System.Drawing.Color.Black;
			this.lnkVal.Location = new System.Drawing.Point(1, 28);
			this.lnkVal.Name = "lnkVal";
			this.lnkVal.Size = new System.Drawing.Size(33, 13);
			this.lnkVal.TabIndex = 3;
			this.lnkVal.TabStop = true;
			this.lnkVal.Text = "value";
			this.lnkVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkVal.VisitedLinkColor = System.Drawing.Color.Black;
			this.lnkVal.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkVal_LinkClicked);
			// 
			// chkShowVal
			// 
			this.chkShowVal.AutoSize = true;
			this.chkShowVal.Location = new System.Drawing.Point(59, 26);
			this.chkShowVal.Name = "chkShowVal";
			this.chkShowVal.Size = new System.Drawing.Size(59, 17);
			this.chkShowVal.TabIndex = 1;
			this.chkShowVal.Text = "display";
			this.chkShowVal.UseVisualStyleBackColor = true;
			this.chkShowVal.CheckedChanged += new System.EventHandler(this.chkShowVal_CheckedChanged);
			// 
			// mctlColPosNeg
			// 
			this.mctlColPosNeg.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.mctlColPosNeg.Location = new System.Drawing.Point(0, 3);
			this.mctlColPosNeg.Name = "mctlColPosNeg";
			this.mctlColPosNeg.Size = new System.Drawing.Size(231, 24);
			this.mctlColPosNeg.TabIndex = 2;
			// 
			// mctlScaling
			// 
			this.mctlScaling.Dock = System.Windows.Forms.DockStyle.Top;
			this.mctlScaling.Location = new System.Drawing.Point(0, 43);
			this.mctlScaling.Margin = new System.Windows.Forms.Padding(0);
			this.mctlScaling.Name = "mctlScaling";
			this.mctlScaling.Scaling = SparkLines.ScalingEnum.UserDef;
			this.mctlScaling.ScalingComboVisible = false;
			this.mctlScaling.SelectedIndex = 2;
			this.mctlScaling.Size = new System.Drawing.Size(226, 54);
			this.mctlScaling.TabIndex = 2;
			// 
			// ctlHorBars
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mctlScaling);
			this.Controls.Add(this.pnlFormat);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Name = "ctlHorBars";
			this.Size = new System.Drawing.Size(226, 97);
			this.pnlFormat.ResumeLayout(false);
			this.pnlFormat.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion Dispose

		#region Constructor and Init

		public ctlHorBars()
		{
			InitializeComponent();
			Initialize();
		}

		private void Initialize()
		{
			try
			{
				mintHeight = this.Height;
				mobjNumFormat = SparkEditor.frmNumFormat.DefaultNumFormat;
				mctlScaling.Scaling = SparkLines.ScalingEnum.UserDef;
				// InitToolTips must run before GetResources, because GetResources calls SetToolTip
				// on mobjTipColor.
				InitToolTips();
				GetResources();
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		#endregion Constructor and Init

		#region Private Methods

		private void InitToolTips()
		{
			try
			{
				if (mobjTipColor == null) mobjTipColor = new ToolTip();
				mobjTipColor.AutomaticDelay = 100;
				mobjTipColor.ShowAlways = true;
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		#endregion Private Methods

		#region Public Methods

		public void GetResources()
		{
			try
			{
				chkShowVal.Text = Resources.GetString(903); //"display";
				lnkVal.Text = Resources.GetString(902); //"value";

				mctlColPosNeg.GetResources();
				mctlScaling.GetResources();

				// Both colour buttons share one tooltip text.
				mobjTipColor.SetToolTip(mctlColPosNeg.ButtonNeg.Button, Resources.GetString(300));
				mobjTipColor.SetToolTip(mctlColPosNeg.ButtonPos.Button, Resources.GetString(300));
				mobjTipColor.SetToolTip(CheckShowVal, Resources.GetString(301));
				mobjTipColor.SetToolTip(lnkVal, Resources.GetString(180));
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Resets only the colours; the display checkbox, the scaling and the number format keep
		/// their values.
		/// </summary>
		public void DefaultSettings()
		{
			try
			{
				mctlColPosNeg.DefaultSettings();
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		public void ReadSettings(RegistryKey objKey)
		{
			try
			{
				if (objKey != null)
				{
					// CreateSubKey opens the HorBars key, or creates it if it is absent, so
					// reading can leave an empty key behind.
					RegistryKey objSub = objKey.CreateSubKey("HorBars");

					if (objSub != null)
					{
						mctlColPosNeg.ReadSettings(objSub);
						// The typed range comes back once WriteSettings has saved it; before that the
						// fields stay empty and the scaling stays the typed range.
						RegistryKey objScaling = objSub.OpenSubKey("Scaling");
						// Without this check, ctlScaling.ReadSettings would create the Scaling key
						// and load its defaults, switching the hidden mode to 0...max (which
						// disables the range fields) and filling in 0 and 1.
						if (objScaling != null)
						{
							// The key is only probed here, so it is closed at once; ctlScaling
							// opens its own handle.
							objScaling.Close();
							mctlScaling.ReadSettings(objSub);
						}
						objSub.Close();
					}
				}
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		public void WriteSettings(RegistryKey objKey)
		{
			try
			{
				if (objKey != null)
				{
					RegistryKey objSub = objKey.CreateSubKey("HorBars");

					if (objSub != null)
					{
						mctlColPosNeg.WriteSettings(objSub);
						// Scaling settings are written under "HorBars\Scaling", where ReadSettings
						// reads them back.
						mctlScaling.WriteSettings(objSub);
						objSub.Close();
					}
				}
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		#endregion Public Methods

		#region Properties

		public Color ColPos
		{
			get { return mctlColPosNeg.ColorPos; }
		}

		public Color ColNeg
		{
			get { return mctlColPosNeg.ColorNeg; }
		}

		public SparkEditor.ctlScaling Scaling
		{
			get { return mctlScaling; }
		}

		public ctlColPosNeg ColPosNeg
		{
			get { return mctlColPosNeg; }
		}

		public bool ShowVal
		{
			get { return chkShowVal.Checked; }
		}

		public System.Windows.Forms.CheckBox CheckShowVal
		{
			get { return chkShowVal; }
		}

		public bool ShowFormat
		{
			get { return mbShowFormat; }
			set
			{
				// The chained assignment sets both the field and the panel's visibility to value
				// before the height is recomputed.
				mbShowFormat = pnlFormat.Visible = value;
				SetHeight();
			}
		}

		private void SetHeight()
		{
			try
			{
				// Example: with the designed 97 px and a 43 px format panel, hiding the panel
				// gives 54 px, which is the height of the scaling control below it.
				int height = mintHeight;

				if(!mbShowFormat)
					height -= pnlFormat.Height;

				this.Height = height;
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		public int Height_Format
		{
			get { return pnlFormat.Height; }
		}

		#endregion Properties
		
		#region Eventhandler

		

		/// <summary>
		/// Any toggle counts as a state change; ShowVal reads the checkbox directly.
		/// </summary>
		private void chkShowVal_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				StateWasChanged();
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void lnkVal_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				frmNumFormat objDlg = new frmNumFormat();
				// Outside Excel, the dialog's source-cell-format option is switched off.
				if (WhichHost != SparkEditor.WhichHostEnum.Excel)
				{
					objDlg.DisableXLSourceCellFormat();
				}
						
				// Only OK applies the dialog's values; on cancel, the fields and FormatInfo keep
				// their values and no state change is raised.
				if (DialogResult.OK == objDlg.ShowDialog())
				{
					// The dialog result goes to the shared FormatInfo and to the fields behind
					// NumFormat, UseSourceCellFormat and ScaleDownFactor.
					SparkLines.FormatInfo.NumberFormat = objDlg.NumFormat;
					SparkLines.FormatInfo.UseSourceCellFormat = objDlg.UseSourceCellFormat;
					SparkLines.FormatInfo.ScaleDownFactor = objDlg.ScaleDownFactor;
					mobjNumFormat = objDlg.NumFormat;
					mbUseSourceCellFormat = objDlg.UseSourceCellFormat;
					mdScaleDownFactor = objDlg.ScaleDownFactor;
					StateWasChanged();
				}
				objDlg.Dispose();
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		public System.Globalization.NumberFormatInfo NumFormat
		{
			get { return mobjNumFormat; }
		}

		public bool UseSourceCellFormat
		{
			get { return mbUseSourceCellFormat; }
		}

		public double ScaleDownFactor
		{
			get { return mdScaleDownFactor; }
		}

		#endregion Eventhandler

		#region private properties

		private SparkEditor.WhichHostEnum WhichHost
		{
			// Requires the direct parent to be a SparkEdit; any other parent, or none, makes this
			// throw, which in lnkVal_LinkClicked is traced and leaves the dialog unopened.
			get { return ((SparkEdit)this.Parent).WhichHost; } 
		}

		#endregion

	}
}
