/*
 * Lets the user choose how values are scaled: a combo offers three modes (0...max, min...max and
 * user-defined), and two single-cell numeric range fields are enabled only in the user-defined
 * mode. The Scaling property maps the combo index to ScalingEnum and back. Changes to the
 * selection or the range text are reported through StateWasChanged, and ScalingChanged is raised
 * on entering the user-defined mode. SetControlState, reached through LicenseCheck, disables the
 * control or forces the mode depending on host application, license product and insert type.
 * ReadSettings and WriteSettings keep the mode and both range values under a Scaling subkey.
 */
using System;
using System.Drawing;
using System.Text;
using System.Resources;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;
using SparkLines;

namespace SparkEditor
{
	public class ctlScaling : SparkEditor.BaseCtl
	{
		#region Fields

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.ComboBox cboScaling;
		private System.Windows.Forms.Label lblScaling;

		private SparkEditor.ctlRange mctlRangeMin;
		private SparkEditor.ctlRange mctlRangeMax;

		/// <summary>
		/// Cache for Scaling; the getter rewrites it from the combo, so the cached value matters
		/// only when no item is selected.
		/// </summary>
		private SparkLines.ScalingEnum mobjScaling = ScalingEnum.ZeroToMax;
		
		private ToolTip mobjTip = null;
		private bool mbScalingComboVisible = true;

		#endregion Fields

		#region Dispose, InitializeComponent

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
				if( mobjTip != null )
					mobjTip.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.cboScaling = new System.Windows.Forms.ComboBox();
			this.lblScaling = new System.Windows.Forms.Label();
			this.mctlRangeMax = new SparkEditor.ctlRange();
			this.mctlRangeMin = new SparkEditor.ctlRange();
			this.SuspendLayout();
			// 
			// cboScaling
			// 
			this.cboScaling.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cboScaling.FormattingEnabled = true;
			this.cboScaling.Items.AddRange(new object[] {
            "0...max",
            "min...max",
            "userdef."});
			this.cboScaling.Location = new System.Drawing.Point(59, 4);
			this.cboScaling.Name = "cboScaling";
			this.cboScaling.Size = new System.Drawing.Size(94, 21);
			this.cboScaling.TabIndex = 0;
			this.cboScaling.SelectedIndexChanged += new System.EventHandler(this.cboScaling_SelectedIndexChanged);
			// 
			// lblScaling
			// 
			this.lblScaling.AutoSize = true;
			this.lblScaling.Location = new System.Drawing.Point(0, 7);
			this.lblScaling.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.lblScaling.Name = "lblScaling";
			this.lblScaling.Size = new System.Drawing.Size(45, 13);
			this.lblScaling.TabIndex = 1;
			this.lblScaling.Text = "Scaling:";
			this.lblScaling.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// mctlRangeMax
			// 
			this.mctlRangeMax.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mctlRangeMax.Enabled = false;
			this.mctlRangeMax.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.mctlRangeMax.Label = "Max:";
			this.mctlRangeMax.Location = new System.Drawing.Point(0, 52);
			this.mctlRangeMax.Name = "mctlRangeMax";
			this.mctlRangeMax.ShowButtonEdit = false;
			this.mctlRangeMax.ShowContextMenu = true;
			this.mctlRangeMax.ShowTip = true;
			this.mctlRangeMax.Size = new System.Drawing.Size(172, 20);
			this.mctlRangeMax.TabIndex = 3;
			this.mctlRangeMax.TipFocus = 191;
			this.mctlRangeMax.TipNoFocus = 190;
			this.mctlRangeMax.ValidMultiCell = false;
			this.mctlRangeMax.ValidName = false;
			this.mctlRangeMax.ValidNumeric = true;
			this.mctlRangeMax.ValidNumericMulti = false;
			this.mctlRangeMax.ValidSingleCell = true;
			this.mctlRangeMax.Values = "";
			// 
			// mctlRangeMin
			// 
			this.mctlRangeMin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mctlRangeMin.Enabled = false;
			this.mctlRangeMin.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.mctlRangeMin.Label = "Min:";
			this.mctlRangeMin.Location = new System.Drawing.Point(0, 28);
			this.mctlRangeMin.Name = "mctlRangeMin";
			this.mctlRangeMin.ShowButtonEdit = false;
			this.mctlRangeMin.ShowContextMenu = true;
			this.mctlRangeMin.ShowTip = true;
			this.mctlRangeMin.Size = new System.Drawing.Size(172, 20);
			this.mctlRangeMin.TabIndex = 2;
			this.mctlRangeMin.TipFocus = 193;
			this.mctlRangeMin.TipNoFocus = 192;
			this.mctlRangeMin.ValidMultiCell = false;
			this.mctlRangeMin.ValidName = false;
			this.mctlRangeMin.ValidNumeric = true;
			this.mctlRangeMin.ValidNumericMulti = false;
			this.mctlRangeMin.ValidSingleCell = true;
			this.mctlRangeMin.Values = "";
			// 
			// ctlScaling
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mctlRangeMax);
			this.Controls.Add(this.mctlRangeMin);
			this.Controls.Add(this.cboScaling);
			this.Controls.Add(this.lblScaling);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "ctlScaling";
			this.Size = new System.Drawing.Size(156, 78);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion Dispose, InitializeComponent

		#region Events

		public delegate void ControlKeyHandler(object sender, KeyEventArgs objArgs);
		/// <summary>
		/// Raised for F1 and F11 pressed in the combo.
		/// </summary>
		public event ControlKeyHandler ControlKeyPressed;

		public delegate void ScalingChangedHandler(object sender, System.EventArgs objArgs);
		/// <summary>
		/// Raised only when the combo switches to user-defined, not when it leaves that mode.
		/// </summary>
		public event ScalingChangedHandler ScalingChanged;

		#endregion Events

		#region Constructor and Init

		public ctlScaling()
		{
			InitializeComponent();
			Initialize();
		}

		private void Initialize()
		{
			try
			{
				// Selecting index 0 runs cboScaling_SelectedIndexChanged, which disables both
				// range fields and reports a state change.
				cboScaling.SelectedIndex = 0;
				cboScaling.KeyDown += new KeyEventHandler(this.cboScaling_KeyDown);
				// Typing in either range field counts as a state change.
				RangeMax.TxtBox.TextChanged += new System.EventHandler(this.Range_TextChanged);
				RangeMin.TxtBox.TextChanged += new System.EventHandler(this.Range_TextChanged);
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
		
		public void SetControlState(WhichHostEnum objHost, InsertTypeEnum objType)
		{
			try
			{
				// For Word and PowerPoint, both ButtonXL buttons are disabled; the test
				// License.Product < Product.SPM relies on the declared order of the Product
				// values.
				if (objHost == WhichHostEnum.Word || objHost == WhichHostEnum.PowerPoint)
				{
					RangeMax.ButtonXL.Enabled = false;
					RangeMin.ButtonXL.Enabled = false;
					if (License.Product < Product.SPM)
					{
						// Below SPM, scaling is forced back to "0...max" before the panel is
						// disabled, so a stored setting cannot stay active unseen.
						if (Scaling != ScalingEnum.ZeroToMax)
							Scaling = ScalingEnum.ZeroToMax;
						this.Enabled = false;
					}
					else
						this.Enabled = true;
				}
				else if (objHost == WhichHostEnum.Excel)
				{
					RangeMax.ButtonXL.Enabled = true;
					RangeMin.ButtonXL.Enabled = true;
					// In Excel, FREE forces 0...max and disables the control. SPML keeps it
					// enabled only for FormulaMono inserts and otherwise forces 0...max and
					// disables it. Any other product enables it.
					if (License.Product == Product.FREE)
					{
						if (Scaling != ScalingEnum.ZeroToMax)
							Scaling = ScalingEnum.ZeroToMax;
						this.Enabled = false;
					}
					else if (License.Product == Product.SPML || License.Product == Product.FREE)
					{
						if(objType == InsertTypeEnum.FormulaMono)
							this.Enabled = true;
						else
						{
							Scaling = ScalingEnum.ZeroToMax;
							this.Enabled = false;
						}
					}
					else
						this.Enabled = true;
				}
					

				// Hosts other than Word, PowerPoint and Excel leave Enabled and the ButtonXL
				// states unchanged; only the tooltips are set.
				SetTooltips(objHost);
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void SetTooltips(WhichHostEnum objHost)
		{
			try
			{
				switch (objHost)
				{
					// None and Excel get the same tip values as the designer, Word and PowerPoint
					// use one value for both focus states, and any other host keeps its current
					// values.
					case WhichHostEnum.None:
					case WhichHostEnum.Excel:
						RangeMax.TipFocus = 191;
						RangeMax.TipNoFocus = 190;

						RangeMin.TipFocus = 193;
						RangeMin.TipNoFocus = 192;
						break;
					case WhichHostEnum.Word:
					case WhichHostEnum.PowerPoint:
						RangeMax.TipFocus = 194;
						RangeMax.TipNoFocus = 194;

						RangeMin.TipFocus = 195;
						RangeMin.TipNoFocus = 195;
						break;
				}
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

	
		private void InitToolTips()
		{
			try
			{
				if (mobjTip == null) mobjTip = new ToolTip();
				
				mobjTip.ShowAlways = true;
				mobjTip.AutomaticDelay = 100;
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}


		#endregion Private Methods

		#region Eventhandler

		private void cboScaling_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// Only F1 and F11 are passed on, and SuppressKeyPress is set for every key, so
				// keyboard input does not reach the combo.
				if (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F11)
					ControlKeyPressed(sender, e);
				e.SuppressKeyPress = true;
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void Range_TextChanged(object sender, EventArgs e)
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

		#endregion Eventhandler

		#region Public Methods

		public void GetResources()
		{
			try
			{
				lblScaling.Text = Resources.GetString(160);
				RangeMax.Label = Resources.GetString(162);
				RangeMin.Label = Resources.GetString(161);
				// Items are replaced by index, so the order 0, 1, 2 must keep matching ScalingEnum
				// ZeroToMax, MinToMax, UserDef.
				cboScaling.Items[0] = Resources.GetString(165);
				cboScaling.Items[1] = Resources.GetString(166);
				cboScaling.Items[2] = Resources.GetString(167);
				mobjTip.SetToolTip(cboScaling, Resources.GetString(163));
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Only the mode is reset; the range texts keep their values.
		/// </summary>
		public void DefaultSettings()
		{
			try
			{
				Scaling = ScalingEnum.ZeroToMax;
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
					// CreateSubKey creates Scaling if it is missing, in which case the defaults
					// give 0...max, "0" and "1".
					RegistryKey objSub = objKey.CreateSubKey("Scaling");

					if (objSub != null)
					{
						// WriteSettings stores the mode as an int, so the unboxing cast succeeds,
						// and the default is already a ScalingEnum. The mode is set before the
						// range texts, and each text assignment can report a state change through
						// Range_TextChanged.
						Scaling = (ScalingEnum)objSub.GetValue("Scaling", ScalingEnum.ZeroToMax);
						RangeMin.Values = objSub.GetValue("ScaleMin", "0").ToString();
						RangeMax.Values = objSub.GetValue("ScaleMax", "1").ToString();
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
					RegistryKey objSub = objKey.CreateSubKey("Scaling");

					if (objSub != null)
					{
						// Stored as its int value, which the Scaling setter later uses directly as
						// the combo index.
						objSub.SetValue("Scaling", (int)Scaling);
						objSub.SetValue("ScaleMax", RangeMax.Values);
						objSub.SetValue("ScaleMin", RangeMin.Values);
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

		/// <summary>
		/// Delegates to SetControlState and traces any exception.
		/// </summary>
		public void LicenseCheck(WhichHostEnum objHost, InsertTypeEnum objType)
		{
			try
			{
				//check for valid license
				SetControlState(objHost, objType);
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		#region Properties

		public SparkEditor.ctlRange RangeMin
		{
			get { return mctlRangeMin; }
		}

		public SparkEditor.ctlRange RangeMax
		{
			get { return mctlRangeMax; }
		}

		public int SelectedIndex
		{
			get { return cboScaling.SelectedIndex; }
			set { cboScaling.SelectedIndex = value; }
		}

		public ScalingEnum Scaling
		{
			get 
			{ 
				// An index of -1 (no selection) matches no case, so the last cached value is
				// returned.
				switch(cboScaling.SelectedIndex)
				{
					case 0:
						mobjScaling = ScalingEnum.ZeroToMax;
						break;
					case 1:
						mobjScaling = ScalingEnum.MinToMax;
						break;
					case 2:
						mobjScaling = ScalingEnum.UserDef;
						break;
				}
				return mobjScaling; 
			}
			set 
			{ 
				try
				{
					// The enum's int value becomes the combo index; a different index fires
					// cboScaling_SelectedIndexChanged, which updates the range fields. A value
					// outside 0 to 2 throws, is traced, and leaves the combo unchanged, and the
					// getter then reports the combo's index again.
					mobjScaling = value;
					cboScaling.SelectedIndex = (int)mobjScaling;
				}
				catch(Exception ex)
				{
					Tracing.TraceException(ex);
				}
			}
		}

		#endregion Properties

		private void cboScaling_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				//Enables fields min and max in case of user defined scaling
				if (cboScaling.SelectedIndex == 2)
				{
					RangeMax.Enabled = true;
					RangeMin.Enabled = true;
					if (ScalingChanged != null) 
						ScalingChanged(this, e);
				}
				else
				{
					RangeMax.Enabled = false;
					RangeMin.Enabled = false;
				}
				StateWasChanged();
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		///Shows/hides the combo control to select the scaling type 
		/// </summary>
		public bool ScalingComboVisible
		{
			get { return mbScalingComboVisible; }
			set
			{
				mbScalingComboVisible = value;

				lblScaling.Visible = value;
				cboScaling.Visible = value;

				if (mbScalingComboVisible)
				{
					// With the combo shown, the range rows sit below it at 28 and 52.
					mctlRangeMin.Location = new System.Drawing.Point(0, 28);
					mctlRangeMax.Location = new System.Drawing.Point(0, 52);
				}
				else
				{
					// With the combo hidden, user-defined is forced so the range fields stay
					// enabled, and both rows move up 24 px into the space the combo used.
					if (Scaling != ScalingEnum.UserDef)
						Scaling = ScalingEnum.UserDef;

					mctlRangeMin.Location = new System.Drawing.Point(0, 4);
					mctlRangeMax.Location = new System.Drawing.Point(0, 28);
				}
			}
		}
	}
}
