/*
 * Shows two color swatch buttons, one for positive values and one for negative values, each with a
 * label. Clicking either swatch opens the color picker just below it; if the pick is confirmed,
 * the chosen color and palette index are stored on that button and a state change is reported.
 * Colors persist as ARGB ints, with their indices, under a "ColPosNeg" registry subkey, and both
 * default to black with index 1. The license level decides whether the control is enabled.
 */
using System;
using System.Windows.Forms;

using Microsoft.Win32;
using System.ComponentModel;
using System.Drawing;
using SparkLines;

namespace SparkEditor
{
    public class ctlColPosNeg : BaseCtl
    {
        #region Declarations

        #region Events    
        public delegate void ControlKeyHandler(object sender, KeyEventArgs objArgs);
        public event ControlKeyHandler ControlKeyPressed;
        #endregion Events

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Each ctlButton holds a Color and a palette ColIndex; the two are read, written and
        /// persisted as a pair.
        /// </summary>
        private ctlButton btnNeg;
        private ctlButton btnPos;
        private System.Windows.Forms.Label lblNeg;
        private System.Windows.Forms.Label lblPos;
        private System.Windows.Forms.Label lblColor;

        #endregion Declarations

        #region Constructor
        public ctlColPosNeg()
        {
            InitializeComponent();

            // Initialize runs after InitializeComponent because it sets label texts and hooks the
            // inner buttons created there.
            Initialize();
        }
        #endregion Constructor

        #region Initialize
        private void Initialize()
        {
            try
            {
                GetResources();

                InitEventHandlers();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        /// <summary>
        /// Replaces the designer's placeholder label texts with resource strings; ctlBarsLines
        /// calls this again to refresh them.
        /// </summary>
        public void GetResources()
        {
            try
            {
                lblColor.Text = Resources.GetString(170); // color
                lblPos.Text = Resources.GetString(250); // pos. values
                lblNeg.Text = Resources.GetString(251); // neg. values
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        private void InitEventHandlers()
        {
            try
            {
                // Both buttons share one handler, which identifies the clicked swatch from the
                // sender.
                btnPos.Button.Click += new EventHandler(this.btnColor_Click);
                btnNeg.Button.Click += new EventHandler(this.btnColor_Click);
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        #endregion Initialize

        #region DefaultSettings
        public void DefaultSettings()
        {
            try
            {
                // Index 1 and black match the fallbacks ReadSettings uses when a value is missing.
                this.ButtonNeg.ColIndex = 1;
                this.ButtonPos.ColIndex = 1;
                this.ButtonNeg.Color = Color.Black;
                this.ButtonPos.Color = Color.Black;

                // Invalidate(true) also repaints the child controls, so both swatches redraw in
                // the reset color.
                this.Invalidate(true);
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        #endregion DefaultSettings

        #region ReadSettings
        public void ReadSettings(RegistryKey objKey)
        {
            try
            {
                if (objKey != null)
                {
                    RegistryKey colReg = objKey.CreateSubKey("ColPosNeg");

                    if (colReg != null)
                    {
                        // Colors are stored as ARGB ints; a missing value falls back to
                        // Color.Black.ToArgb(), which is -16777216 (alpha 255, RGB 0), and
                        // Color.FromArgb turns that back into black.
                        this.btnNeg.Color = Color.FromArgb((int)colReg.GetValue("NegValues", Color.Black.ToArgb()));
                        this.btnPos.Color = Color.FromArgb((int)colReg.GetValue("PosValues", Color.Black.ToArgb()));
                        // If a stored value is not an int, the cast throws and the catch skips the
                        // remaining reads, so those buttons keep their previous values.
                        this.btnNeg.ColIndex = (int)colReg.GetValue("ColIndexNeg", 1);
                        this.btnPos.ColIndex = (int)colReg.GetValue("ColIndexPos", 1);
                        colReg.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        #endregion ReadSettings

        #region WriteSettings
        public void WriteSettings(RegistryKey objKey)
        {
            try
            {
                if (objKey != null)
                {
                    RegistryKey colReg = objKey.CreateSubKey("ColPosNeg");

                    if (colReg != null)
                    {
                        // The value names match those read in ReadSettings, so a write followed by
                        // a read restores both colors and both indices.
                        colReg.SetValue("PosValues", this.btnPos.Color.ToArgb());
                        colReg.SetValue("NegValues", this.btnNeg.Color.ToArgb());
                        colReg.SetValue("ColIndexNeg", this.btnNeg.ColIndex);
                        colReg.SetValue("ColIndexPos", this.btnPos.ColIndex);
                        colReg.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        #endregion WriteSettings

        #region LicenseCheck
        public void LicenseCheck()
        {
            try
            {
                // Product levels are compared by order: below SPM disables the
                // control, exactly that level enables it, and higher levels leave Enabled
                // unchanged.
                if (SparkLines.License.Product < Product.SPM)
                    this.Enabled = false;
                else if (SparkLines.License.Product == Product.SPM) 
                    this.Enabled = true;
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        #endregion LicenseCheck

        #region btnColor_Click
        private void btnColor_Click(object sender, EventArgs e)
        {
            try
            {
                // The sender is the inner Button; its Parent is the ctlButton wrapper that owns
                // Color and ColIndex.
                Button objButton = sender as Button;
                ctlButton ctlButton = (ctlButton)objButton.Parent;

                // The swatch location is in this control's coordinates, and shifting it down by
                // the button height places the picker just below the swatch; btnPos at (59, 5)
                // gives (59, 5 + button height).
                Point objPoint = ctlButton.Location;
                objPoint.Offset(0, objButton.Height);

                Color objColor = ctlButton.Color;
                // The index starts at -1 and, like the color, is passed by ref so the picker can
                // return the chosen value.
                int  iColorIndex = -1;

                bool bContinue = SparkEdit.ColorPicker(objPoint, this, ref objColor, ref iColorIndex);

                // Only a confirmed pick updates the button and calls StateWasChanged; a cancelled
                // picker leaves the button as it was.
                if (bContinue)
                {
                    ctlButton.Color = objColor;
                    ctlButton.ColIndex = iColorIndex;
                    StateWasChanged();
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        #endregion btnColor_Click

        #region Properties
        public ctlButton ButtonPos
        {
            get
            {
                return this.btnPos;
            }
        }
        public ctlButton ButtonNeg
        {
            get
            {
                return this.btnNeg;
            }
        }
       
        public Color ColorPos
        {
            get
            {
                return this.btnPos.Color;
            }
        }
        
        /// <summary>
        /// Reads through the ButtonNeg property, which returns the same btnNeg field that ColorPos
        /// reads directly for the positive button.
        /// </summary>
        public Color ColorNeg
        {
            get
            {
                return this.ButtonNeg.Color;
            }
        }
        #endregion Properties

        #region Windows Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Windows Designer generated code
        /// <summary>
        /// The buttons and value labels are anchored Top | Right so they keep their distance from
        /// the right edge when the control is resized; the label texts set here are replaced by
        /// GetResources.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnNeg = new SparkEditor.ctlButton();
            this.btnPos = new SparkEditor.ctlButton();
            this.lblNeg = new System.Windows.Forms.Label();
            this.lblPos = new System.Windows.Forms.Label();
            this.lblColor = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnNeg
            // 
            this.btnNeg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNeg.BackColor = System.Drawing.SystemColors.Control;
            this.btnNeg.Color = System.Drawing.Color.Black;
            this.btnNeg.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNeg.Location = new System.Drawing.Point(133, 5);
            this.btnNeg.Name = "btnNeg";
            this.btnNeg.Size = new System.Drawing.Size(12, 12);
            this.btnNeg.TabIndex = 9;
            // 
            // btnPos
            // 
            this.btnPos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPos.BackColor = System.Drawing.SystemColors.Control;
            this.btnPos.Color = System.Drawing.Color.Black;
            this.btnPos.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPos.Location = new System.Drawing.Point(59, 5);
            this.btnPos.Name = "btnPos";
            this.btnPos.Size = new System.Drawing.Size(12, 12);
            this.btnPos.TabIndex = 5;
            // 
            // lblNeg
            // 
            this.lblNeg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNeg.AutoSize = true;
            this.lblNeg.Location = new System.Drawing.Point(146, 2);
            this.lblNeg.Margin = new System.Windows.Forms.Padding(0);
            this.lblNeg.Name = "lblNeg";
            this.lblNeg.Size = new System.Drawing.Size(63, 13);
            this.lblNeg.TabIndex = 8;
            this.lblNeg.Text = "neg. values";
            this.lblNeg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblPos
            // 
            this.lblPos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPos.AutoSize = true;
            this.lblPos.Location = new System.Drawing.Point(72, 2);
            this.lblPos.Name = "lblPos";
            this.lblPos.Size = new System.Drawing.Size(62, 13);
            this.lblPos.TabIndex = 7;
            this.lblPos.Text = "pos. values";
            this.lblPos.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblColor
            // 
            this.lblColor.AutoSize = true;
            this.lblColor.Location = new System.Drawing.Point(1, 3);
            this.lblColor.Margin = new System.Windows.Forms.Padding(0);
            this.lblColor.Name = "lblColor";
            this.lblColor.Size = new System.Drawing.Size(30, 13);
            this.lblColor.TabIndex = 6;
            this.lblColor.Text = "color";
            this.lblColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlColPosNeg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnNeg);
            this.Controls.Add(this.btnPos);
            this.Controls.Add(this.lblNeg);
            this.Controls.Add(this.lblPos);
            this.Controls.Add(this.lblColor);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ctlColPosNeg";
            this.Size = new System.Drawing.Size(231, 23);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
