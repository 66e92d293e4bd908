/*
 * Provides a user control for entering win/loss values as multiline text and for picking three
 * colours (tie, loss, win) by clicking link labels. Each link's own LinkColor holds the chosen
 * colour, and the colour properties and the registry methods read and write that value. The
 * constructor wires the handlers, creates the tooltip and loads the resource texts, in that order.
 * Colours are kept under a "WinLose" subkey of a registry key supplied by the caller. The host
 * learns of changes through StateChanged for colours, ValueChanged for text and ControlKeyPressed
 * for F1/F11.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Pelmerel.SparkExport;

namespace SparkLines
{
	/// <summary>
	/// Win/Loss controls with selectable colors
	/// </summary>
	public class ctlWinLoose : System.Windows.Forms.UserControl
	{
        #region Events

        /// <summary>
        /// Raised after a colour is accepted in the colour dialog, with a fresh StateEventArgs that
        /// carries nothing set in this control.
        /// </summary>
        public event StateChangedHandler StateChanged;
        public delegate void StateChangedHandler(object sender, StateEventArgs objArgs);

        /// <summary>
        /// Raised on every change of the values text, so once per keystroke while typing.
        /// </summary>
        public event ValueChangedHandler ValueChanged;
        public delegate void ValueChangedHandler(object sender, ValueEventArgs objArgs);

        /// <summary>
        /// Forwards F1 and F11 with the inner control that had focus as sender, not this control.
        /// </summary>
        public event ControlKeyHandler ControlKeyPressed;
        public delegate void ControlKeyHandler(object sender, KeyEventArgs objArgs);
        #endregion

        #region Designer Controls

        private System.Windows.Forms.TextBox txtValues;
		private System.Windows.Forms.LinkLabel lnkTie;
		private System.Windows.Forms.LinkLabel lnkLoss;
		private System.Windows.Forms.LinkLabel lnkWin;
		private System.Windows.Forms.Label lblValues;
        private System.ComponentModel.Container components = null;

        #endregion

        #region Private Members

        /// <summary>
        /// One tooltip serves all three links. It is created in InitToolTips and disposed in
        /// Dispose.
        /// </summary>
        private ToolTip mobjTip = null;

		#endregion

		#region Constructor

		/// <summary>
		/// Default Constructor
		/// </summary>
		public ctlWinLoose()
		{
			InitializeComponent();

            Initialize();
        }

		#endregion

        #region Component Standard Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
                // The tool tip is not in components, so it is disposed here.
                if(mobjTip != null) mobjTip.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.txtValues = new System.Windows.Forms.TextBox();
            this.lnkTie = new System.Windows.Forms.LinkLabel();
            this.lnkLoss = new System.Windows.Forms.LinkLabel();
            this.lnkWin = new System.Windows.Forms.LinkLabel();
            this.lblValues = new System.Windows.Forms.Label();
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
            //
            // lnkTie
            //
            this.lnkTie.AutoSize = true;
            this.lnkTie.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkTie.LinkColor = System.Drawing.Color.Black;
            this.lnkTie.Location = new System.Drawing.Point(136, 24);
            this.lnkTie.Name = "lnkTie";
            this.lnkTie.Size = new System.Drawing.Size(65, 13);
            this.lnkTie.TabIndex = 1;
            this.lnkTie.TabStop = true;
            this.lnkTie.Text = "zero for ties";
            this.lnkTie.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lnkLoss
            //
            this.lnkLoss.AutoSize = true;
            this.lnkLoss.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkLoss.LinkColor = System.Drawing.Color.Black;
            this.lnkLoss.Location = new System.Drawing.Point(136, 44);
            this.lnkLoss.Name = "lnkLoss";
            this.lnkLoss.Size = new System.Drawing.Size(131, 13);
            this.lnkLoss.TabIndex = 2;
            this.lnkLoss.TabStop = true;
            this.lnkLoss.Text = "negative numbers for loss";
            this.lnkLoss.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lnkWin
            //
            this.lnkWin.AutoSize = true;
            this.lnkWin.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkWin.LinkColor = System.Drawing.Color.Black;
            this.lnkWin.Location = new System.Drawing.Point(136, 64);
            this.lnkWin.Name = "lnkWin";
            this.lnkWin.Size = new System.Drawing.Size(124, 13);
            this.lnkWin.TabIndex = 3;
            this.lnkWin.TabStop = true;
            this.lnkWin.Text = "positive numbers for win";
            this.lnkWin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lblValues
            //
            this.lblValues.AutoSize = true;
            this.lblValues.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblValues.Location = new System.Drawing.Point(4, 4);
            this.lblValues.Name = "lblValues";
            this.lblValues.Size = new System.Drawing.Size(42, 13);
            this.lblValues.TabIndex = 6;
            this.lblValues.Text = "Values:";
            this.lblValues.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // ctlWinLoose
            //
            this.Controls.Add(this.lnkWin);
            this.Controls.Add(this.lnkLoss);
            this.Controls.Add(this.lnkTie);
            this.Controls.Add(this.txtValues);
            this.Controls.Add(this.lblValues);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ctlWinLoose";
            this.Size = new System.Drawing.Size(404, 304);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion

        #region Initialization

        private void Initialize()
        {
            try
            {
                // InitToolTips must run before GetResources, which calls SetToolTip on mobjTip. In
                // the reverse order, the null tooltip would throw inside GetResources after the
                // labels were set, and no tips would appear.
                SetEventHandlers();
                InitToolTips();
                GetResources();
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        public void LicenseCheck()
        {
            try
            {
                // Depends on the order of the Product values. Anything below SPM disables the
                // values box, SPM itself enables it, and anything above SPM leaves the box as it
                // is.
                if (License.Product < Product.SPM)
                {
                    //Text controls need changing
                    txtValues.Enabled = false;
                }
                else if (License.Product == Product.SPM)
                {
                    //Text controls need changing
                    if (!txtValues.Enabled) txtValues.Enabled = true;
                }
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        /// <summary>
        /// Public so the host can refresh the texts. All three links get the same tooltip string,
        /// 144.
        /// </summary>
        public void GetResources()
        {
            try
            {
                lblValues.Text = Resources.GetString(120);
                lnkTie.Text = Resources.GetString(151);
                lnkWin.Text = Resources.GetString(150);
                lnkLoss.Text = Resources.GetString(152);

                mobjTip.SetToolTip(lnkTie, Resources.GetString(144));
                mobjTip.SetToolTip(lnkWin, Resources.GetString(144));
                mobjTip.SetToolTip(lnkLoss, Resources.GetString(144));
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        /// <summary>
        /// Set the Tooltips
        /// </summary>
        private void InitToolTips()
        {
            try
            {
                // A repeated call reuses the existing tooltip. AutomaticDelay 100 sets the initial
                // delay to 100 ms, the pop-up time to 1000 ms and the reshow delay to 20 ms.
                if(mobjTip == null)mobjTip = new ToolTip();
                mobjTip.ShowAlways = true;
                mobjTip.AutomaticDelay = 100;
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        private void SetEventHandlers()
        {
            try
            {
                //Label events
                lnkTie.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);
                // All three links share lnkColor_LinkClicked, which uses the sender to know which
                // colour to change.
                lnkWin.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);
                lnkLoss.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);

                txtValues.TextChanged += new EventHandler(txtValues_TextChanged);
                txtValues.KeyDown +=new KeyEventHandler(txtValues_KeyDown);

                // The links only forward F1/F11; the Ctrl+A handling belongs to the text box
                // alone.
                lnkTie.KeyDown += new KeyEventHandler(FocusableControls_KeyDown);
                lnkWin.KeyDown += new KeyEventHandler(FocusableControls_KeyDown);
                lnkLoss.KeyDown += new KeyEventHandler(FocusableControls_KeyDown);
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }


        /// <summary>
        /// Load user settings stored in Registry
        /// </summary>
        public void ReadSettings(RegistryKey objKey)
        {
            try
            {
                if (objKey != null)
                {
                    // CreateSubKey opens the subkey or creates it, so reading works on first use.
                    // A missing value falls back to black's ARGB. The (int) cast expects the DWORD
                    // values that WriteSettings stores; any other type throws and is traced,
                    // leaving the colours set so far.
                    RegistryKey objSubKey = objKey.CreateSubKey("WinLose");

                    //use the link color not the color property of the outerwin.  These do not strictly match and we want the most recent selected 
                    lnkTie.LinkColor = Color.FromArgb((int)objSubKey.GetValue("ColTie", Color.Black.ToArgb()));
                    lnkLoss.LinkColor = Color.FromArgb((int)objSubKey.GetValue("ColLoss", Color.Black.ToArgb()));
                    lnkWin.LinkColor = Color.FromArgb((int)objSubKey.GetValue("ColWin", Color.Black.ToArgb()));
                    objSubKey.Close();
                }
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        /// <summary>
        /// Store user settings in Registry
        /// </summary>
        public void WriteSettings(RegistryKey objKey)
        {
            try
            {
                if (objKey != null)
                {
                    // Each colour is stored as its ARGB int. For example, Color.Black.ToArgb() is
                    // -16777216 (0xFF000000), and ReadSettings turns it back with Color.FromArgb.
                    RegistryKey objSubKey = objKey.CreateSubKey("WinLose");

                    objSubKey.SetValue("ColTie", lnkTie.LinkColor.ToArgb());
                    objSubKey.SetValue("ColLoss", lnkLoss.LinkColor.ToArgb());
                    objSubKey.SetValue("ColWin", lnkWin.LinkColor.ToArgb());
                    objSubKey.Close();
                }
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        /// <summary>
        /// Resets only the three colours. The values text is left alone, and no StateChanged is
        /// raised.
        /// </summary>
        public void DefaultSettings()
        {
            try
            {
                //use the link color not the color property of the outerwin.  These do not strictly match and we want the most recent selected 
                lnkTie.LinkColor = Color.Black;
                lnkLoss.LinkColor = Color.Black;
                lnkWin.LinkColor = Color.Black;
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }
        #endregion

        #region Public Accessors & Mutators

        /// <summary>
        /// Get the current Values
        /// </summary>
        public string Values
        {
            // Returns the raw text of the box, including line breaks, without parsing it.
            get
            {
                return this.txtValues.Text;
            }
        }

        /// <summary>
        /// Reads the link's LinkColor, the same value that WriteSettings saves.
        /// </summary>
        public Color ColorTie
        {
            get
            {
                //use the link color not the color property of the outerwin.  These do not strictly match and we want the most recent selected 
                return lnkTie.LinkColor;
            }
        }

        public Color ColorWin
        {
            get
            {
                //use the link color not the color property of the outerwin.  These do not strictly match and we want the most recent selected 
                return lnkWin.LinkColor;
            }
        }

        public Color ColorLoss
        {
            get
            {
                //use the link color not the color property of the outerwin.  These do not strictly match and we want the most recent selected 
                return lnkLoss.LinkColor;
            }
        }
        #endregion

        #region Private Events

        /// <summary>
        /// Called when a color selection change occurs
        /// </summary>
        private void lnkColor_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Each click opens a new dialog that does not start at the link's current colour.
                ColorDialog dlg = new ColorDialog();

                if (DialogResult.OK == dlg.ShowDialog())
                {
                    LinkLabel lnk = (LinkLabel)sender;
                    // Setting ActiveLinkColor as well keeps the chosen colour visible while the
                    // link is being pressed.
                    lnk.LinkColor = lnk.ActiveLinkColor = dlg.Color;

                    // Raised only on OK; Cancel leaves the colour unchanged and raises nothing.
                    StateChanged(this, new StateEventArgs());
                }
                dlg.Dispose();
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        /// <summary>
        /// Called when Value has changed
        /// </summary>
        private void txtValues_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                ValueChanged(this, new ValueEventArgs());
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        /// <summary>
        /// Called when a key is pressed
        /// </summary>
        private void txtValues_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.A:
                        // Modifiers must equal Control exactly, so Ctrl+Shift+A does not select
                        // all.
                        if (e.Modifiers == Keys.Control) txtValues.SelectAll();
                        break;
                    case Keys.F1:
                    case Keys.F11:
                        // F1 and F11 go to the host with the text box as sender. Other keys fall
                        // through to the default text box handling.
                        ControlKeyPressed(sender, e);
                        break;
                }
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        private void FocusableControls_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                // Same forwarding as the text box, used for the three links.
                switch (e.KeyCode)
                {
                    case Keys.F1:
                    case Keys.F11:
                        ControlKeyPressed(sender, e);
                        break;
                }
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }
        #endregion
	}
}
