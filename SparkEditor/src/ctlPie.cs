/*
 * Shows the pie color option as a label and a color swatch button. Initialize wires the button
 * click, creates the tooltip and loads the localized text. A confirmed pick in the color picker is
 * stored on the button and reported through StateWasChanged. The color and its index persist in a
 * "Pie" subkey under the registry key passed to ReadSettings and WriteSettings.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SparkEditor
{
	public class ctlPie : BaseCtl
	{
		private System.Windows.Forms.Label lblColor;
		private ctlButton btnCol; //I need access to this control, so I can't use the base class

		private System.Windows.Forms.ToolTip mobjTipCol = null;

		private System.ComponentModel.IContainer components = null;

		public ctlPie()
		{
			InitializeComponent();
			Initialize();
		}

		#region Initialization methods
		/// <summary>
		/// InitToolTips must run before GetResources. GetResources calls SetToolTip on mobjTipCol,
		/// which would throw while it is null, and the exception would be traced, leaving the
		/// button without a tooltip.
		/// </summary>
		private void Initialize()
		{
			try
			{
				//event handlers
				btnCol.Button.Click += new EventHandler(btnCol_Click);
				
				//tool tips
				InitToolTips();

				//resources
				GetResources();
			}
			catch(Exception e)
			{
				Tracing.TraceException(e);
			}
		}

		private void InitToolTips()
		{
			try
			{
				// Created lazily, so repeated calls reuse one tooltip.
				if(mobjTipCol==null)mobjTipCol=new ToolTip();
				mobjTipCol.AutomaticDelay=100;
				mobjTipCol.ShowAlways=true;
			}
			catch(Exception e)
			{
				Tracing.TraceException(e);
			}
		}
        #endregion

        #region Public methods

        public void LicenseCheck()
        {
            try
            {
                // Any product below SPM disables the panel. A value above SPM leaves the
                // enabled state as it was.
                if ((int)SparkLines.License.Product < (int)SparkLines.Product.SPM) this.Enabled = false;
                else if (SparkLines.License.Product == SparkLines.Product.SPM) this.Enabled = true;
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

		public void ReadSettings(RegistryKey objKey)
		{
			try
			{
				if(objKey!=null)
				{
					// CreateSubKey opens the Pie subkey or creates it, so a missing key still
					// reads; missing values default to black and index 1. A stored value that is
					// not an int makes the cast throw, which is traced.
					RegistryKey objSubKey=objKey.CreateSubKey("Pie");
					if(objSubKey!=null)
					{
						btnCol.Color=Color.FromArgb((int)objSubKey.GetValue("ColPie",Color.Black.ToArgb()));
						btnCol.ColIndex=(int)objSubKey.GetValue("ColPieIndex",1);
						objSubKey.Close();
					}
				}
			}
			catch(Exception e)
			{
				Tracing.TraceException(e);
			}
		}


		public void WriteSettings(RegistryKey objKey)
		{
			try
			{
				if(objKey!=null)
				{
					RegistryKey objSubKey=objKey.CreateSubKey("Pie");
					if(objSubKey!=null)
					{
						// Stored as the ARGB integer so ReadSettings can rebuild it with
						// Color.FromArgb.
						objSubKey.SetValue("ColPie",btnCol.Color.ToArgb());
						objSubKey.SetValue("ColPieIndex",btnCol.ColIndex);
						objSubKey.Close();
					}
				}
			}
			catch(Exception e)
			{
				Tracing.TraceException(e);
			}
		}

		public void GetResources()
		{
			try
			{
				lblColor.Text = Resources.GetString("Color");
				mobjTipCol.SetToolTip(btnCol.Button,Resources.GetString("InfoPieColourBtn"));
			}
			catch(Exception e)
			{
				Tracing.TraceException(e);
			}
		}

		public void DefaultSettings()
		{
			try
			{
				btnCol.ColIndex=-1;
				btnCol.Color=Color.Black;
				this.Invalidate(true);
			}
			catch(Exception e)
			{
				Tracing.TraceException(e);
			}
		}

		#endregion
		#region events

		private void btnCol_Click(object sender, EventArgs e)
		{
			try
			{
				Button btn=sender as Button;
				// The sender is the inner Button, and its parent ctlButton holds the color and
				// index. The picker opens at the swatch's location moved down by the button's
				// height, just below it.
				ctlButton ctlBtn=(ctlButton) btn.Parent;
				Point p=ctlBtn.Location;
				p.Offset(0,btn.Height);

				Color color=ctlBtn.Color;
				int iColIndex=-1;
				bool bOkPressed=SparkEdit.ColorPicker(p,this,ref color,ref iColIndex);
				// Only a confirmed pick updates the swatch and raises the change notification.
				if(bOkPressed)
				{
					ctlBtn.Color=color;
					ctlBtn.ColIndex=iColIndex;
					StateWasChanged();
				}
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		#endregion

		#region public properties

		public Color ColorPie
		{
			get{return btnCol.Color;}
		}

		public ctlButton ButtonColPie
		{
			get{return btnCol;}
		}

		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
				if(mobjTipCol != null)
					mobjTipCol.Dispose();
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
			this.lblColor = new System.Windows.Forms.Label();
            this.btnCol = new SparkEditor.ctlButton();
            this.SuspendLayout();
            // 
            // lblColor
            // 
            this.lblColor.AutoSize = true;
            this.lblColor.Location = new System.Drawing.Point(1, 5);
            this.lblColor.Name = "lblColor";
            this.lblColor.Size = new System.Drawing.Size(31, 13);
            this.lblColor.TabIndex = 2;
            this.lblColor.Text = "Color";
            // 
            // btnCol
            // 
            this.btnCol.BackColor = System.Drawing.SystemColors.Control;
            this.btnCol.Color = System.Drawing.Color.Black;
            this.btnCol.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCol.Location = new System.Drawing.Point(59, 5);
            this.btnCol.Name = "btnCol";
            this.btnCol.Size = new System.Drawing.Size(12, 12);
            this.btnCol.TabIndex = 6;
            // 
            // ctlPie
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.btnCol);
            this.Controls.Add(this.lblColor);
            this.Name = "ctlPie";
            this.Size = new System.Drawing.Size(192, 23);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
