/*
 * Stacks four child editors in one WinForms control: positive and negative colors, marker values,
 * standard deviation, and scaling, all docked to the top. It exposes the children's colors, check
 * states and std dev value as read-only properties that read the children directly. License
 * checks, resource loading, default settings and registry reads and writes are forwarded to each
 * child in turn, with registry data kept under a "BarsLines" subkey of the key the caller passes.
 * Two visibility switches hide groups of children and shrink the control's height to match. The
 * initialization, license, resource and settings methods catch exceptions and hand them to Tracing
 * rather than propagating them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.Win32;
using SparkLines;

namespace SparkEditor
{
    public class ctlBarsLines : System.Windows.Forms.UserControl
    {
        #region Declarations

        #region Events    
        public delegate void ControlKeyHandler(object sender, KeyEventArgs objArgs);
        public event ControlKeyHandler ControlKeyPressed;
        #endregion Events

        #region Vars
        /// <summary>
        /// Designer container disposed in Dispose; the two tooltips below are created outside it
        /// and are disposed separately.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// One tooltip serves the color buttons and the other the check boxes; both are created and
        /// configured in InitToolTips.
        /// </summary>
        private System.Windows.Forms.ToolTip mobjTipColor = null;
        private System.Windows.Forms.ToolTip mobjTipCheck = null;

        private ctlScaling mctlScaling;
        private ctlValues mctlValues;
        private ctlColPosNeg mctlColPosNeg;
        private ctlStdDev mctlStdDev;

        /// <summary>
        /// Both visibility flags start true, matching the designer layout where every child is
        /// shown; SetHeight reads them to compute the control height.
        /// </summary>
        private bool mbShowCtlStdDev = true;
        private bool mbShowCtlsColPos_Values = true;
        #endregion Vars

        #endregion Declarations

        #region Initialize

        #region Constructor
        public ctlBarsLines()
        {
            // InitializeComponent must run first, because Initialize reaches GetResources, which
            // dereferences the child controls created there.
            InitializeComponent();

            Initialize();
        }
        #endregion Constructor

        #region Initialize
        private void Initialize()
        {
            try
            {
                // The tooltips are created before GetResources runs, because it calls SetToolTip
                // on both of them.
                InitToolTips();

                GetResources();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        private void SetEventHandler()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        #endregion Initialize

        #region InitToolTips
        private void InitToolTips()
        {
            try
            {
                // The null checks let a repeated call reuse the existing tooltips and only reapply
                // the delay and visibility settings.
                if (mobjTipColor == null) mobjTipColor = new ToolTip();
                // An AutomaticDelay of 100 ms also derives the tooltip's initial, reshow and
                // autopop delays; ShowAlways shows tips even when the form is not active.
                mobjTipColor.AutomaticDelay = 100;
                mobjTipColor.ShowAlways = true;

                if (mobjTipCheck == null) mobjTipCheck = new ToolTip();
                mobjTipCheck.AutomaticDelay = 100;
                mobjTipCheck.ShowAlways = true;
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        #endregion InitToolTips

        #region LicenseCheck
        /// <summary>
        /// Forwards the license check to each child; only the scaling child receives the host and
        /// insert type.
        /// </summary>
        public void LicenseCheck(WhichHostEnum objHost, InsertTypeEnum objType)
        {
            try
            {
                if (SparkLines.License.Product < Product.SPM)
                {
                }
                else if (SparkLines.License.Product == Product.SPM)
                {
                }

                this.mctlColPosNeg.LicenseCheck();

                this.mctlScaling.LicenseCheck(objHost, objType);
                this.mctlStdDev.LicenseCheck();
                this.mctlValues.LicenseCheck();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        #endregion LicenseCheck

        #region Resources
        public void GetResources()
        {
            try
            {
                // String 300 is the shared tooltip for every color button: two on the color child,
                // five on the values child and one on the std dev child.
                mobjTipColor.SetToolTip(this.mctlColPosNeg.ButtonNeg.Button, Resources.GetString(300));
                mobjTipColor.SetToolTip(this.mctlColPosNeg.ButtonPos.Button, Resources.GetString(300));

                mobjTipColor.SetToolTip(this.mctlValues.ButtonColFirst.Button, Resources.GetString(300));
                mobjTipColor.SetToolTip(this.mctlValues.ButtonColLast.Button, Resources.GetString(300));
                mobjTipColor.SetToolTip(this.mctlValues.ButtonColMax.Button, Resources.GetString(300));
                mobjTipColor.SetToolTip(this.mctlValues.ButtonColMin.Button, Resources.GetString(300));
                mobjTipColor.SetToolTip(this.mctlValues.ButtonColTrend.Button, Resources.GetString(300));

                mobjTipColor.SetToolTip(this.mctlStdDev.ButtonColor.Button, Resources.GetString(300));

                // String 301 is fetched once and shared by the four value check boxes; the trend
                // check box gets string 302 instead.
                String s = Resources.GetString(301);
                mobjTipCheck.SetToolTip(this.mctlValues.CheckFirst, s);
                mobjTipCheck.SetToolTip(this.mctlValues.CheckLast, s);
                mobjTipCheck.SetToolTip(this.mctlValues.CheckMin, s);
                mobjTipCheck.SetToolTip(this.mctlValues.CheckMax, s);

                s = Resources.GetString(302);
                mobjTipCheck.SetToolTip(this.mctlValues.CheckTrend, s);

                // After the tooltips are set, each child reloads its own label texts; because one
                // try block covers every step, an exception from an earlier SetToolTip skips these
                // refreshes.
                if (mctlColPosNeg != null) this.mctlColPosNeg.GetResources();
                if (mctlScaling != null) this.mctlScaling.GetResources();
                if (mctlValues != null) this.mctlValues.GetResources();
                if (mctlStdDev != null) this.mctlStdDev.GetResources();
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        #endregion Resources
        #endregion Initialize

        #region Settings

        #region DefaultSettings
        /// <summary>
        /// Resets every child to its defaults; the default values themselves live in each child.
        /// </summary>
        public void DefaultSettings()
        {
            try
            {
                this.mctlValues.DefaultSettings();
                this.mctlColPosNeg.DefaultSettings();
                this.mctlScaling.DefaultSettings();
                this.mctlStdDev.DefaultSettings();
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
                    // CreateSubKey opens the subkey or creates it when it is missing, so even a
                    // read leaves a BarsLines key behind; each child then reads its own subkey
                    // beneath it.
                    RegistryKey blReg = objKey.CreateSubKey("BarsLines");

                    if (blReg != null)
                    {
                        this.mctlValues.ReadSettings(blReg);
                        this.mctlColPosNeg.ReadSettings(blReg);
                        this.mctlScaling.ReadSettings(blReg);
                        this.mctlStdDev.ReadSettings(blReg);
                        // The handle is closed only after all four children have used it.
                        blReg.Close();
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
                    // Uses the same BarsLines subkey as ReadSettings, so each child's values
                    // round-trip through the same registry path.
                    RegistryKey blReg = objKey.CreateSubKey("BarsLines");

                    if (blReg != null)
                    {
                        this.mctlValues.WriteSettings(blReg);
                        this.mctlColPosNeg.WriteSettings(blReg);
                        this.mctlScaling.WriteSettings(blReg);
                        this.mctlStdDev.WriteSettings(blReg);
                        blReg.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }
        #endregion WriteSettings
        #endregion Settings

        #region Properties

        #region Scaling
        public ctlScaling Scaling
        {
            get
            {
                return this.mctlScaling;
            }
        }
        #endregion Scaling

        #region Values
        public ctlValues Values
        {
            get
            {
                return this.mctlValues;
            }
        }
        #endregion Values

        #region ColPosNeg
        public ctlColPosNeg ColPosNeg
        {
            get
            {
                return this.mctlColPosNeg;
            }
        }
        #endregion ColPosNeg

        #region CtlStdDev
        public ctlStdDev CtlStdDev
        {
            get
            {
                return this.mctlStdDev;
            }
        }
        #endregion CtlStdDev

        #region ColorFirst
        /// <summary>
        /// The color getters read straight from the child buttons, so they reflect the current
        /// selection without a copy being kept here.
        /// </summary>
        public Color ColorFirst
        {
            get
            {
                return this.mctlValues.ButtonColFirst.Color;
            }
        }
        #endregion ColorFirst

        #region ColorLast
        public Color ColorLast
        {
            get
            {
                return this.mctlValues.ButtonColLast.Color;
            }
        }
        #endregion ColorLast

        #region ColorMax
        public Color ColorMax
        {
            get
            {
                return this.mctlValues.ButtonColMax.Color;
            }
        }
        #endregion ColorMax

        #region ColorMin
        public Color ColorMin
        {
            get
            {
                return this.mctlValues.ButtonColMin.Color;
            }
        }
        #endregion ColorMin

        #region NoColorFirst
        public Boolean SuppressColorFirst
        {
            get
            {
                // Palette index 0 marks the first-value color as suppressed; ColorFirst still
                // returns the stored color regardless of this flag.
                return this.mctlValues.ButtonColFirst.ColIndex == 0;
            }
        }
        #endregion NoColorFirst

        #region NoColorLast
        public Boolean SuppressColorLast
        {
            get
            {
                return this.mctlValues.ButtonColLast.ColIndex == 0;
            }
        }
        #endregion NoColorLast

        #region NoColorMax
        public Boolean SuppressColorMax
        {
            get
            {
                return this.mctlValues.ButtonColMax.ColIndex == 0;
            }
        }
        #endregion NoColorMax

        #region NoColorMin
        public Boolean SuppressColorMin
        {
            get
            {
                return this.mctlValues.ButtonColMin.ColIndex == 0;
            }
        }
        #endregion NoColorMin
        #region ColorTrend
        public Color ColorTrend
        {
            get
            {
                return this.mctlValues.ButtonColTrend.Color;
            }
        }
        #endregion ColorTrend

        #region ColorStdDev
        /// <summary>
        /// Std dev color and value are passed through from the std dev child.
        /// </summary>
        public Color ColorStdDev
        {
            get
            {
                return this.mctlStdDev.ColorStdDev;
            }
        }
        #endregion ColorStdDev

        #region StdDev
        public Double StdDev
        {
            get
            {
                return this.mctlStdDev.StdDev;
            }
        }
        #endregion StdDev

        #region ShowFirst
        /// <summary>
        /// The Show properties report the check box states of the values child directly.
        /// </summary>
        public Boolean ShowFirst
        {
            get
            {
                return this.mctlValues.CheckFirst.Checked;
            }
        }
        #endregion ShowFirst

        #region ShowLast
        public Boolean ShowLast
        {
            get
            {
                return this.mctlValues.CheckLast.Checked;
            }
        }
        #endregion ShowLast

        #region ShowMin
        public Boolean ShowMin
        {
            get
            {
                return this.mctlValues.CheckMin.Checked;
            }
        }
        #endregion ShowMin

        #region ShowMax
        public Boolean ShowMax
        {
            get
            {
                return this.mctlValues.CheckMax.Checked;
            }
        }
        #endregion ShowMax

        #region ShowTrend
        public Boolean ShowTrend
        {
            get
            {
                return this.mctlValues.CheckTrend.Checked;
            }
        }
        #endregion ShowTrend

        #region ShowCtlStdDev
        public bool ShowCtlStdDev
        {
            get
            {
                return this.mbShowCtlStdDev;
            }
            set
            {
                // The chained assignment sets the field and the child's Visible to the same value;
                // the height is then recomputed to match.
                this.mbShowCtlStdDev = this.mctlStdDev.Visible = value;

                this.SetHeight();
            }
        }
        #endregion ShowCtlStdDev
        #region ShowCtlsColPos_Values
        public bool ShowCtlsColPos_Values
        {
            get
            {
                return this.mbShowCtlsColPos_Values;
            }
            set
            {
                // One flag hides or shows the color and values children together, matching
                // SetHeight, which subtracts both heights as a pair.
                this.mbShowCtlsColPos_Values = this.mctlColPosNeg.Visible = this.mctlValues.Visible = value;

                this.SetHeight();
            }
        }
        #endregion ShowCtlsColPos_Values

        #region HeightCtlStdDev
        public int HeightCtlStdDev
        {
            get
            {
                return this.mctlStdDev.Height;
            }
        }
        #endregion HeightCtlStdDev
        #region HeightCtlsColPos_Values
        public int HeightCtlsColPos_Values
        {
            get
            {
                // Sum of the two children's current heights; with the designer sizes this is 54 +
                // 24 = 78.
                int iHeight = 0;
                iHeight += this.mctlValues.Height;
                iHeight += this.mctlColPosNeg.Height;

                return iHeight;
            }
        }
        #endregion HeightCtlsColPos_Values
        #region SetHeight
        private void SetHeight()
        {
            // 179 is the four designer heights stacked: 24 + 54 + 23 + 78. Hiding std dev gives
            // 179 - 23 = 156; hiding the color and values pair gives 179 - 24 - 54 = 101; hiding
            // both leaves 78, the scaling child alone.
            int iHeight = 179;

            if (!this.mbShowCtlStdDev) iHeight -= this.mctlStdDev.Height;

            if (!this.mbShowCtlsColPos_Values)
            {
                iHeight -= this.mctlColPosNeg.Height;
                iHeight -= this.mctlValues.Height;
            }

            this.Height = iHeight;
        }
        #endregion SetHeight
        #endregion Properties

        #region Windows Designer Code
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
            // The tooltips were created with new ToolTip() rather than through components, so they
            // have to be disposed here explicitly.
            if (disposing && (mobjTipColor != null))
                mobjTipColor.Dispose();
            if (disposing && (mobjTipCheck != null))
                mobjTipCheck.Dispose();
            base.Dispose(disposing);
        }
        #endregion Windows Designer Code
        /// <summary>
        /// All four children dock to Top and the one added last sits highest, so the stack runs
        /// colPosNeg (y 0), values (24), std dev (78), scaling (101), as the Location values show.
        /// </summary>
        private void InitializeComponent()
        {
            this.mctlScaling = new SparkEditor.ctlScaling();
            this.mctlStdDev = new SparkEditor.ctlStdDev();
            this.mctlValues = new SparkEditor.ctlValues();
            this.mctlColPosNeg = new SparkEditor.ctlColPosNeg();
            this.SuspendLayout();
            // 
            // mctlScaling
            // 
            this.mctlScaling.Dock = System.Windows.Forms.DockStyle.Top;
            this.mctlScaling.Location = new System.Drawing.Point(0, 101);
            this.mctlScaling.Margin = new System.Windows.Forms.Padding(0);
            this.mctlScaling.Name = "mctlScaling";
            this.mctlScaling.Scaling = SparkLines.ScalingEnum.ZeroToMax;
            this.mctlScaling.SelectedIndex = 0;
            this.mctlScaling.Size = new System.Drawing.Size(226, 78);
            this.mctlScaling.TabIndex = 5;
            // 
            // mctlStdDev
            // 
            this.mctlStdDev.Dock = System.Windows.Forms.DockStyle.Top;
            this.mctlStdDev.Location = new System.Drawing.Point(0, 78);
            this.mctlStdDev.Name = "mctlStdDev";
            this.mctlStdDev.Size = new System.Drawing.Size(226, 23);
            this.mctlStdDev.TabIndex = 7;
            // 
            // mctlValues
            // 
            this.mctlValues.Dock = System.Windows.Forms.DockStyle.Top;
            this.mctlValues.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mctlValues.Location = new System.Drawing.Point(0, 24);
            this.mctlValues.Name = "mctlValues";
            this.mctlValues.Size = new System.Drawing.Size(226, 54);
            this.mctlValues.TabIndex = 4;
            // 
            // mctlColPosNeg
            // 
            this.mctlColPosNeg.Dock = System.Windows.Forms.DockStyle.Top;
            this.mctlColPosNeg.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mctlColPosNeg.Location = new System.Drawing.Point(0, 0);
            this.mctlColPosNeg.Name = "mctlColPosNeg";
            this.mctlColPosNeg.Size = new System.Drawing.Size(226, 24);
            this.mctlColPosNeg.TabIndex = 6;
            // 
            // ctlBarsLines
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.mctlScaling);
            this.Controls.Add(this.mctlStdDev);
            this.Controls.Add(this.mctlValues);
            this.Controls.Add(this.mctlColPosNeg);
            this.Name = "ctlBarsLines";
            this.Size = new System.Drawing.Size(226, 184);
            this.ResumeLayout(false);

        }
    }

    #region EventArgs
    /// <summary>
    /// Empty argument type with no members, so a handler learns nothing beyond the fact that the
    /// event was raised.
    /// </summary>
    public class StateEventArgs : System.EventArgs
    {
        public StateEventArgs()
        {
        }
    }

    public class ValueEventArgs : System.EventArgs
    {
        public ValueEventArgs()
        {
        }
    }
    #endregion EventArgs
}
