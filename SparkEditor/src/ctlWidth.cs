/*
 * Lets the user pick a width with a trackbar limited to 10 through 25, passing the current value
 * into the trackbar's tooltip text. Initialize only creates and configures the tooltip. The tip
 * texts appear once GetResources runs or the user scrolls, and each scroll also calls
 * StateWasChanged from BaseCtl. DefaultSettings moves the slider to its minimum, and the Value
 * setter clamps any incoming number into the range before assigning it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SparkEditor
{
    /// <summary>
    /// Summary description for Width.
    /// </summary>
    public class ctlWidth : SparkEditor.BaseCtl
    {
        #region Declaration Section
        #region Control Declaration
        System.Windows.Forms.Label lblWidth;
        System.Windows.Forms.TrackBar trkWidth;

        /// <summary>
        /// Created in Initialize rather than through the designer's components container, so
        /// Dispose releases it on its own.
        /// </summary>
        private System.Windows.Forms.ToolTip mobjTip = null;
        private System.ComponentModel.IContainer components = null;


        #endregion
        #endregion

        #region Constructor
        public ctlWidth()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Initialize must run before GetResources or a scroll, because both dereference
            // mobjTip.
            Initialize();
        }
        #endregion

        #region Methods
        #region Initialize
        private void Initialize()
        {
            try
            {
                if (mobjTip == null)
                    mobjTip = new System.Windows.Forms.ToolTip();

                mobjTip.ShowAlways = true;
                mobjTip.AutomaticDelay = 100;
                // AutoPopDelay has to be set after AutomaticDelay, which otherwise resets it to
                // ten times its own value (1000 ms here). With this order a tip stays up for 2.2
                // seconds.
                mobjTip.AutoPopDelay = 2200;

            }

            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #region GetResources
        public void GetResources()
        {
            try
            {
                // Resource 905 receives the current trackbar value so the slider's tip can reflect
                // it. The scroll handler repeats this line because the value changes on every
                // move.
                mobjTip.SetToolTip(this.trkWidth, Resources.GetString(905, trkWidth.Value));
                mobjTip.SetToolTip(this.lblWidth, Resources.GetString(904));

            }

            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #endregion

        #region EventHandlers / Delagates
        #region trkWidth_Scroll
        /// <summary>
        /// trkWidth_Scroll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trkWidth_Scroll(object sender, EventArgs e)
        {
            try
            {
                mobjTip.SetToolTip(this.trkWidth, Resources.GetString(905, trkWidth.Value));
                // TrackBar raises Scroll only for user moves, not for assignments to Value, so
                // DefaultSettings and the Value setter neither refresh the tip nor call
                // StateWasChanged.
                StateWasChanged();
            }

            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #endregion

        #region Settings
        #region DefaultSettings
        /// <summary>
        /// DefaultSettings
        /// </summary>
        public void DefaultSettings()
        {
            try
            {
                // Minimum is 10, as set in InitializeComponent.
                trkWidth.Value = trkWidth.Minimum;
            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #endregion

        #region Properties
        #region Label
        /// <summary>
        /// Label
        /// </summary>
        public string Label
        {
            get
            {
                return lblWidth.Text;
            }

            set
            {
                lblWidth.Text = value;
            }
        }
        #endregion
        #region Value
        /// <summary>
        /// Value
        /// </summary>
        public int Value
        {
            get
            {
                return trkWidth.Value;
            }

            set
            {
                // Clamping avoids the ArgumentOutOfRangeException that TrackBar throws for
                // out-of-range values: a saved 30 becomes 25, and 4 becomes 10.
                if (value < trkWidth.Minimum)
                    trkWidth.Value = trkWidth.Minimum;
                else if (value > trkWidth.Maximum)
                    trkWidth.Value = trkWidth.Maximum;
                else
                    trkWidth.Value = value;
            }
        }
        #endregion
        #endregion


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            if( disposing && mobjTip != null )
                mobjTip.Dispose();
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblWidth = new System.Windows.Forms.Label();
            this.trkWidth = new System.Windows.Forms.TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.trkWidth)).BeginInit();
            this.SuspendLayout();
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblWidth.Location = new System.Drawing.Point(1, 3);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(39, 13);
            this.lblWidth.TabIndex = 0;
            this.lblWidth.Text = "Width:";
            this.lblWidth.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // trkWidth
            // 
            this.trkWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trkWidth.AutoSize = false;
            this.trkWidth.Location = new System.Drawing.Point(53, 1);
            this.trkWidth.Maximum = 25;
            this.trkWidth.Minimum = 10;
            this.trkWidth.Name = "trkWidth";
            this.trkWidth.Size = new System.Drawing.Size(97, 21);
            this.trkWidth.TabIndex = 1;
            this.trkWidth.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trkWidth.Value = 10;
            this.trkWidth.Scroll += new System.EventHandler(this.trkWidth_Scroll);
            // 
            // ctlWidth
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.trkWidth);
            this.Controls.Add(this.lblWidth);
            this.Name = "ctlWidth";
            this.Size = new System.Drawing.Size(153, 20);
            ((System.ComponentModel.ISupportInitialize)(this.trkWidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
