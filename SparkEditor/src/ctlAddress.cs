/*
 * Groups three range-entry fields (source, target and formula) and a width control into one panel,
 * and sets them up for the host application and the insert type. SetControlState takes the host,
 * insert type and spark type and decides three things: which fields are enabled, which address
 * kinds each field accepts, and which tooltip resource keys each field shows. Read-only properties
 * expose the child controls. ShowWidth resizes the panel to show or hide the width control, which
 * sits below the formula field.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace SparkEditor
{
	public class ctlAddress : System.Windows.Forms.UserControl
	{
		//Ranges:
		#region Designer Variables

		private ctlRange ctlSource;
		private ctlRange ctlTarget;
		private ctlRange ctlFormula;
        private ctlWidth mctlWidth;

		#endregion
		#region Local Variables

		private System.Windows.Forms.ToolTip mobjTip = new System.Windows.Forms.ToolTip();
        private bool mbShowWidth = false;

		#endregion

		private System.ComponentModel.IContainer components = null;

		public ctlAddress()
		{
			InitializeComponent();
			// Runs after InitializeComponent so the localized labels from GetResources replace the
			// designer's literal ones, such as "Source:".
			Initialize();
		}

		#region Init Methods

		private void Initialize()
		{
			try
			{
				GetResources();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Public so the labels can be reloaded later; it also asks the width control to load its
		/// own resources. A failure skips the remaining assignments and is only traced.
		/// </summary>
		public void GetResources()
		{
			try
			{
				ctlSource.Label = Resources.GetString("Source");
				ctlTarget.Label = Resources.GetString("Target");
				ctlFormula.Label = Resources.GetString("Formula");
                mctlWidth.Label = Resources.GetString("Width");
                mctlWidth.GetResources();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		#endregion

		#region Set Methods

		/// <summary>
		/// Each helper has its own try block, so if one throws, the next still runs.
		/// </summary>
		public void SetControlState(WhichHostEnum objHost, InsertTypeEnum objType, SparkLines.SparkTypeEnum objSparkType)
		{
			try
			{
				SetEnabled(objHost, objType);
				SetValidation(objHost, objType, objSparkType);
				SetTooltips(objHost);
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Lets callers run the source field's input check directly.
		/// </summary>
		public void CheckSource()
		{
			try
			{
				ctlSource.ForceCheckInput();
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		#endregion

		#region private helper methods

		/// <summary>
		/// These are resource key names, not display text. Excel and None get separate focus and
		/// no-focus keys per field, while Word and PowerPoint give all six properties one shared
		/// key. Any other host value keeps the previous keys.
		/// </summary>
		private void SetTooltips(WhichHostEnum objHost)
		{
			try
			{
				switch (objHost)
				{
					case WhichHostEnum.None:
					case WhichHostEnum.Excel:
						ctlFormula.TipFocus = "InfoRangeAddressFormulaExcel";
						ctlFormula.TipNoFocus = "HelpRangeAddressFormulaExcel";
						ctlSource.TipFocus = "InfoRangeAddressSourceExcel";
						ctlSource.TipNoFocus = "HelpRangeAddressSourceExcel";
						ctlTarget.TipFocus = "InfoRangeAddressTargetExcel";
						ctlTarget.TipNoFocus = "HelpRangeAddressTargetExcel";
						break;
					case WhichHostEnum.Word:
					case WhichHostEnum.PowerPoint:
						ctlFormula.TipFocus = "InfoRangeAddressFormulaWordPowerpoint";
						ctlFormula.TipNoFocus = "InfoRangeAddressFormulaWordPowerpoint";
						ctlSource.TipFocus = "InfoRangeAddressFormulaWordPowerpoint";
						ctlSource.TipNoFocus = "InfoRangeAddressFormulaWordPowerpoint";
						ctlTarget.TipFocus = "InfoRangeAddressFormulaWordPowerpoint";
						ctlTarget.TipNoFocus = "InfoRangeAddressFormulaWordPowerpoint";
						break;
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void SetEnabled(WhichHostEnum objHost, InsertTypeEnum objType)
		{
			try
			{
                // None is treated as Excel. The source field's Excel button is enabled and the
                // insert type decides the rest; an insert type outside these four cases leaves the
                // Enabled flags unchanged.
                if (objHost == WhichHostEnum.Excel || objHost == WhichHostEnum.None)
                {
                    ctlSource.ButtonXL.Enabled = true;
                    switch (objType)
                    {
                        case InsertTypeEnum.Formula:
                            ctlSource.Enabled = true;
                            ctlTarget.Enabled = true;
                            ctlFormula.Enabled = true;
                            break;
                        case InsertTypeEnum.FormulaMono:
                            ctlSource.Enabled = true;
                            ctlTarget.Enabled = false;
                            ctlFormula.Enabled = true;
                            break;
                        case InsertTypeEnum.Font:
                            ctlSource.Enabled = true;
                            ctlTarget.Enabled = true;
                            ctlFormula.Enabled = false;
                            break;
                        case InsertTypeEnum.Image:
                            ctlSource.Enabled = true;
                            ctlTarget.Enabled = true;
                            ctlFormula.Enabled = false;
                            break;
                    }
                }
                else if (objHost == WhichHostEnum.Word || objHost == WhichHostEnum.PowerPoint)
                {
                    ctlSource.Enabled = true;
                    ctlTarget.Enabled = false;
                    ctlFormula.Enabled = false;
                    ctlSource.ButtonXL.Enabled = false;
                }
            }
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private void SetValidation(WhichHostEnum objHost, 
											InsertTypeEnum objType, 
											SparkLines.SparkTypeEnum objSparkType)
		{
			try
			{
				switch (objHost)
				{
					case WhichHostEnum.None:
					case WhichHostEnum.Excel:
						//formula must be a single value
						ctlFormula.ValidSingleCell = true;
						ctlFormula.ValidMultiCell = false;
						ctlFormula.ValidName = false;
						ctlFormula.ValidNumeric = false;
						ctlFormula.ValidNumericMulti = false;
						//source
						ctlSource.ValidSingleCell = true;
						ctlSource.ValidMultiCell = true;
						ctlSource.ValidName = true;

						//datasource may be a single text, name, or multi-cell
						if( objType == InsertTypeEnum.Formula ) //so no text values
						{
							ctlSource.ValidNumeric = false;
							ctlSource.ValidNumericMulti = false;
						}
						else
						{
							ctlSource.ValidNumeric = true;
							ctlSource.ValidNumericMulti = true;
						}
						//Pie needs checking
						if( objSparkType == SparkLines.SparkTypeEnum.Pie )
						{
							ctlSource.ValidMultiCell = false;
							ctlSource.ValidName = false;
							ctlSource.ValidNumericMulti = false;
						}

						//targets must be a single cell, no names
						ctlTarget.ValidMultiCell = false;
						ctlTarget.ValidName = false;
						ctlTarget.ValidNumeric = false;
						ctlTarget.ValidNumericMulti = false;
						ctlTarget.ValidSingleCell = true;
						break;
					// Only the source flags change here; the formula and target fields keep the
					// flags they had before this call.
					case WhichHostEnum.Word:
					case WhichHostEnum.PowerPoint:
						ctlSource.ValidSingleCell = false;
						ctlSource.ValidMultiCell = false;
						ctlSource.ValidName = false;
						ctlSource.ValidNumeric = true;
						ctlSource.ValidNumericMulti = true;
						break;
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		#endregion

		#region public properties

		public ctlRange Source
		{
			get{return ctlSource;}
		}

		public ctlRange Target
		{
			get{return ctlTarget;}
		}

		public ctlRange Formula
		{
			get{return ctlFormula;}
		}

		public ctlWidth Width
		{
			get{return mctlWidth;}
		}

		/// <summary>
		/// The panel is 73 pixels tall without the width control and 19 more with it. So true gives
		/// 92 pixels, which shows the width control placed at y 73.
		/// </summary>
		public bool ShowWidth
		{
			get { return mbShowWidth; }
			set
			{
				mbShowWidth = value;
                if (mbShowWidth) this.Height = 19 + 73;
                else this.Height = 73;
			}
		}


		#endregion

		/// <summary>
		/// Disposes the designer container; the base UserControl disposes the child controls
		/// through its Controls collection.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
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
            this.mctlWidth = new SparkEditor.ctlWidth();
            this.ctlFormula = new SparkEditor.ctlRange();
            this.ctlTarget = new SparkEditor.ctlRange();
            this.ctlSource = new SparkEditor.ctlRange();
            this.SuspendLayout();
            // 
            // mctlWidth
            // 
            this.mctlWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mctlWidth.Label = "Width:";
            this.mctlWidth.Location = new System.Drawing.Point(0, 73);
            this.mctlWidth.Name = "mctlWidth";
            this.mctlWidth.Size = new System.Drawing.Size(125, 20);
            this.mctlWidth.TabIndex = 3;
            this.mctlWidth.Value = 10;
            // 
            // ctlFormula
            // 
            this.ctlFormula.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlFormula.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ctlFormula.Label = "Formula:";
            this.ctlFormula.Location = new System.Drawing.Point(0, 50);
            this.ctlFormula.Name = "ctlFormula";
            this.ctlFormula.ShowButtonEdit = false;
            this.ctlFormula.ShowContextMenu = true;
            this.ctlFormula.ShowTip = true;
            this.ctlFormula.Size = new System.Drawing.Size(153, 22);
            this.ctlFormula.TabIndex = 2;
            this.ctlFormula.TipFocus = "InfoRangeAddressFormulaExcel";
            this.ctlFormula.TipNoFocus = "HelpRangeAddressFormulaExcel";
            this.ctlFormula.ValidMultiCell = true;
            this.ctlFormula.ValidName = true;
            this.ctlFormula.ValidNumeric = true;
            this.ctlFormula.ValidNumericMulti = true;
            this.ctlFormula.ValidSingleCell = true;
            this.ctlFormula.Values = "";
            // 
            // ctlTarget
            // 
            this.ctlTarget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlTarget.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ctlTarget.Label = "Target:";
            this.ctlTarget.Location = new System.Drawing.Point(0, 27);
            this.ctlTarget.Name = "ctlTarget";
            this.ctlTarget.ShowButtonEdit = false;
            this.ctlTarget.ShowContextMenu = true;
            this.ctlTarget.ShowTip = true;
            this.ctlTarget.Size = new System.Drawing.Size(153, 22);
            this.ctlTarget.TabIndex = 1;
            this.ctlTarget.TipFocus = "InfoRangeAddressTargetExcel";
            this.ctlTarget.TipNoFocus = "HelpRangeAddressTargetExcel";
            this.ctlTarget.ValidMultiCell = true;
            this.ctlTarget.ValidName = true;
            this.ctlTarget.ValidNumeric = true;
            this.ctlTarget.ValidNumericMulti = true;
            this.ctlTarget.ValidSingleCell = true;
            this.ctlTarget.Values = "";
            // 
            // ctlSource
            // 
            this.ctlSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlSource.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ctlSource.Label = "Source:";
            this.ctlSource.Location = new System.Drawing.Point(0, 4);
            this.ctlSource.Name = "ctlSource";
            this.ctlSource.ShowButtonEdit = true;
            this.ctlSource.ShowContextMenu = true;
            this.ctlSource.ShowTip = true;
            this.ctlSource.Size = new System.Drawing.Size(153, 22);
            this.ctlSource.TabIndex = 0;
            this.ctlSource.TipFocus = "InfoRangeAddressSourceExcel";
            this.ctlSource.TipNoFocus = "HelpRangeAddressSourceExcel";
            this.ctlSource.ValidMultiCell = true;
            this.ctlSource.ValidName = true;
            this.ctlSource.ValidNumeric = true;
            this.ctlSource.ValidNumericMulti = true;
            this.ctlSource.ValidSingleCell = true;
            this.ctlSource.Values = "";
            // 
            // ctlAddress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mctlWidth);
            this.Controls.Add(this.ctlFormula);
            this.Controls.Add(this.ctlTarget);
            this.Controls.Add(this.ctlSource);
            this.Name = "ctlAddress";
            this.Size = new System.Drawing.Size(156, 98);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
