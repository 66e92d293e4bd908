/*
 * Lets the user choose three colors, for win, tie and lose, each from a small ctlButton with a
 * caption centered above it. Initialize creates the shared tooltip and loads localized texts. It
 * then routes all three buttons to one click handler and each caption's SizeChanged to
 * re-centering, and finally centers the captions once. A click opens SparkEdit.ColorPicker below
 * the button; a confirmed pick stores the color and its palette index on that button and calls
 * StateWasChanged. ReadSettings and WriteSettings keep those six values under a WinLose registry
 * subkey, DefaultSettings resets them to black with index 1, and LicenseCheck enables or disables
 * the whole control by licensed product.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SparkEditor
{
    public class ctlWinLose : SparkEditor.BaseCtl
    {
        #region Declaration Section
        #region Control Declaration
        /// <summary>
        /// Each ctlButton holds an inner Button, reached through its Button property, that receives
        /// clicks and tooltips. It also holds Color and ColIndex for the chosen color and its
        /// palette index.
        /// </summary>
        ctlButton btnLose;
        ctlButton btnTie;
        ctlButton btnWin;
        Label lblLoser;
        Label lblTie;
        Label lblWin;
        System.Windows.Forms.Label lblColor;

        /// <summary>
        /// One tooltip serves all three buttons. It is created in InitToolTips rather than in the
        /// components container, so Dispose frees it separately.
        /// </summary>
        System.Windows.Forms.ToolTip mobjTipColor = null;
        private System.ComponentModel.IContainer components = null;


        #endregion
        #endregion
        #region Constructor/Dispose

        public ctlWinLose()
        {
            //Windows Form Designer supportrequired by designer
            InitializeComponent();
            Initialize();
        }

        #endregion

        #region Methods
        #region Initialize
        private void Initialize()
        {
            try
            {
                // InitToolTips must come before GetResources, which sets tips on mobjTipColor. The
                // SizeChanged handlers are hooked only after GetResources has changed the caption
                // texts, so SetLabels has to center all three captions explicitly once.
                InitToolTips();
                GetResources();
                InitEventHandlers();
                SetLabels();
            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #region InitToolTips
        private void InitToolTips()
        {
            try
            {
                if (mobjTipColor == null)
                    mobjTipColor = new System.Windows.Forms.ToolTip();

                // AutomaticDelay of 100 ms shortens the wait before a tip shows, and ShowAlways
                // lets it appear even when the containing form is not active.
                mobjTipColor.AutomaticDelay = 100;
                mobjTipColor.ShowAlways = true;
            }

            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #region LicenseCheck
        /// <summary>
        /// The constructor does not call this, so Enabled keeps its designer state until a caller
        /// runs it.
        /// </summary>
        public void LicenseCheck()
        {
            try
            {
                // Products ordered below SPM disable the control and
                // SPM enables it. Any product above it leaves Enabled unchanged.
                if (SparkLines.License.Product < SparkLines.Product.SPM)
                    this.Enabled = false;
                else if (SparkLines.License.Product == SparkLines.Product.SPM)
                    this.Enabled = true;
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
                // Resource 170 captions the color row, and 200, 202 and 201 caption win, tie and
                // loser in that order; all three buttons share tooltip text 300. When called again
                // after Initialize, new texts resize the AutoSize labels, which re-centers them
                // through lblLabel_SizeChanged.
                lblColor.Text = Resources.GetString(170);
                lblWin.Text = Resources.GetString(200);
                lblTie.Text = Resources.GetString(202);
                lblLoser.Text = Resources.GetString(201);

                mobjTipColor.SetToolTip(btnLose.Button, Resources.GetString(300));
                mobjTipColor.SetToolTip(btnTie.Button, Resources.GetString(300));
                mobjTipColor.SetToolTip(btnWin.Button, Resources.GetString(300));

            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #region InitEventHandlers
        private void InitEventHandlers()
        {
            try
            {
                // The handler finds the clicked ctlButton through the sender's Parent, so one
                // handler serves all three buttons.
                btnLose.Button.Click += new EventHandler(btnColor_Click);
                btnWin.Button.Click += new EventHandler(btnColor_Click);
                btnTie.Button.Click += new EventHandler(btnColor_Click);

                // AutoSize labels change width whenever their text or font changes, and each
                // change re-centers that label over its button.
                lblLoser.SizeChanged += new EventHandler(lblLabel_SizeChanged);
                lblTie.SizeChanged += new EventHandler(lblLabel_SizeChanged);
                lblWin.SizeChanged += new EventHandler(lblLabel_SizeChanged);

            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #region SetLabel
        /// <summary>
        /// SetLabel
        /// </summary>
        /// <param name="objLabel"></param>
        private void SetLabel(object objLabel)
        {
            try
            {
                // A sender that is not a Label makes this cast throw; the exception is traced and
                // nothing moves.
                Label lbl = (Label)objLabel;
                int xPos = 0;

                // The switch matches on Name, so a label with any other name keeps xPos 0 and is
                // moved to the left edge.
                switch (lbl.Name)
                {
                    case "lblLoser":
                        {
                            // Centers the label on the button using integer halves. btnLose at X
                            // 190 with width 12 and a 33-wide label give 190 - 16 + 6 = 180, so
                            // the label spans 180 to 213 around the button's center at 196.
                            xPos = this.btnLose.Location.X - lblLoser.Width / 2 + btnLose.Width / 2;
                            break;
                        }

                    case "lblTie":
                        {
                            xPos = this.btnTie.Location.X - lblTie.Width / 2 + btnTie.Width / 2;
                            break;
                        }

                    case "lblWin":
                        {
                            xPos = this.btnWin.Location.X - lblWin.Width / 2 + btnWin.Width / 2;
                            break;
                        }

                }

                // Only X changes; Y keeps its designer value, so the captions stay in their row
                // above the buttons.
                lbl.Location = new Point(xPos, lbl.Location.Y);

            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #region SetLabels
        /// <summary>
        /// SetLabels
        /// </summary>
        private void SetLabels()
        {
            try
            {
                SetLabel(lblLoser);
                SetLabel(lblTie);
                SetLabel(lblWin);
            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion

        #endregion
        #region EventHandlers / Delegates
        #region lblLabel_SizeChanged
        private void lblLabel_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // sender is the label whose size changed, so only that label is re-centered.
                SetLabel(sender);
            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }

        #endregion
        #region btnColor_Click
        /// <summary>
        /// btnColor_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnColor_Click(object sender, EventArgs e)
        {
            try
            {
                // sender is the inner Button hooked in InitEventHandlers, and its Parent is the
                // ctlButton that owns it. Any other sender makes the as cast return null, the
                // Parent access then throws, and the exception is traced.
                System.Windows.Forms.Button btnColor = (sender as System.Windows.Forms.Button);
                ctlButton ctlBtn = (ctlButton)btnColor.Parent;

                // The picker opens just below the button, in this control's coordinates: btnLose
                // at (190, 19) with a 12-pixel-high inner button gives (190, 31).
                Point pos = ctlBtn.Location;
                pos.Offset(0, btnColor.Height);

                Color col = ctlBtn.Color;
                // The current color and an index of -1 go in by ref, and ColorPicker writes the
                // chosen pair back into them.
                int index = -1;

                bool blnPicked = SparkEdit.ColorPicker(pos, this, ref col, ref index);

                // Only a confirmed pick changes the button and calls StateWasChanged. Cancelling
                // leaves the color, the index and the state untouched.
                if (blnPicked)
                {
                    ctlBtn.Color = col;
                    ctlBtn.ColIndex = index;
                    StateWasChanged();
                }
            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #endregion
        #region Settings
        #region ReadSettings
        /// <summary>
        /// ReadSettings
        /// </summary>
        /// <param name="objKey"></param>
        public void ReadSettings(RegistryKey objKey)
        {
            try
            {
                if (objKey != null)
                {
                    // CreateSubKey opens the subkey or creates an empty one. On a first run every
                    // GetValue therefore falls back to black and index 1, the same values
                    // DefaultSettings uses.
                    RegistryKey key = objKey.CreateSubKey("WinLose");

                    if (key != null)
                    {
                        // Colors are stored as ARGB ints, which FromArgb turns back into colors. A
                        // stored value that is not an int makes the cast throw, so the remaining
                        // values are skipped and the exception is traced.
                        ButtonWin.Color = Color.FromArgb((int)key.GetValue("ColWin", Color.Black.ToArgb()));
                        ButtonTie.Color = Color.FromArgb((int)key.GetValue("ColTie", Color.Black.ToArgb()));
                        ButtonLose.Color = Color.FromArgb((int)key.GetValue("ColLose", Color.Black.ToArgb()));

                        ButtonWin.ColIndex = (int)key.GetValue("ColWinIndex", 1);
                        ButtonTie.ColIndex = (int)key.GetValue("ColTieIndex", 1);
                        ButtonLose.ColIndex = (int)key.GetValue("ColLoseIndex", 1);
                        key.Close();
                    }
                }
            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #region DefaultSettings
        /// <summary>
        /// DefaultSettings
        /// </summary>
        public void DefaultSettings()
        {
            try
            {
                ButtonLose.ColIndex = 1;
                ButtonTie.ColIndex = 1;
                ButtonWin.ColIndex = 1;


                ButtonLose.Color = Color.Black;
                ButtonTie.Color = Color.Black;
                ButtonWin.Color = Color.Black;

                // Invalidate(true) also repaints the child buttons, so they show the reset color
                // at once.
                Invalidate(true);
            }

            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #region WriteSettings
        /// <summary>
        /// WriteSettings
        /// </summary>
        /// <param name="objKey"></param>
        public void WriteSettings(RegistryKey objKey)
        {
            try
            {
                if (objKey != null)
                {
                    // CreateSubKey opens the subkey for writing and creates it if needed. Int
                    // values are stored as DWORDs, which the int casts in ReadSettings read back.
                    // ToArgb packs alpha and RGB into that one int.
                    RegistryKey key = objKey.CreateSubKey("WinLose");

                    if (key != null)
                    {
                        key.SetValue("ColWin", ButtonWin.Color.ToArgb());
                        key.SetValue("ColTie", ButtonTie.Color.ToArgb());
                        key.SetValue("ColLose", ButtonLose.Color.ToArgb());
                        key.SetValue("ColWinIndex", ButtonWin.ColIndex);
                        key.SetValue("ColTieIndex", ButtonTie.ColIndex);
                        key.SetValue("ColLoseIndex", ButtonLose.ColIndex);
                        key.Close();
                    }
                }
            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #endregion
        #region Properties
        #region ButtonWin
        /// <summary>
        /// ButtonWin
        /// </summary>
        public ctlButton ButtonWin
        {
            get
            {
                return btnWin;
            }
        }
        #endregion
        #region ButtonLose
        /// <summary>
        /// ButtonLose
        /// </summary>
        public ctlButton ButtonLose
        {
            get
            {
                return btnLose;
            }
        }
        #endregion
        #region ButtonTie
        /// <summary>
        /// ButtonTie
        /// </summary>
        public ctlButton ButtonTie
        {
            get
            {
                return btnTie;
            }
        }
        #endregion
        #region ColorWin
        /// <summary>
        /// ColorWin
        /// </summary>
        public System.Drawing.Color ColorWin
        {
            // These color properties are read-only shortcuts. To change a color, set it on the
            // ctlButton returned by ButtonWin, ButtonTie or ButtonLose.
            get
            {
                return btnWin.Color;
            }
        }
        #endregion
        #region ColorLose
        /// <summary>
        /// ColorLose
        /// </summary>
        public System.Drawing.Color ColorLoose
        {
            get
            {
                return ButtonLose.Color;
            }
        }
        #endregion
        #region ColorTie
        /// <summary>
        /// ColorTie
        /// </summary>
        public System.Drawing.Color ColorTie
        {
            get
            {
                return btnTie.Color;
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
            if( disposing && mobjTipColor != null )
                mobjTipColor.Dispose();
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnLose = new SparkEditor.ctlButton();
            this.btnTie = new SparkEditor.ctlButton();
            this.btnWin = new SparkEditor.ctlButton();
            this.lblLoser = new System.Windows.Forms.Label();
            this.lblTie = new System.Windows.Forms.Label();
            this.lblWin = new System.Windows.Forms.Label();
            this.lblColor = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnLose
            // 
            this.btnLose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLose.BackColor = System.Drawing.SystemColors.Control;
            this.btnLose.Color = System.Drawing.Color.Black;
            this.btnLose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLose.Location = new System.Drawing.Point(190, 19);
            this.btnLose.Name = "btnLose";
            this.btnLose.Size = new System.Drawing.Size(12, 12);
            this.btnLose.TabIndex = 11;
            // 
            // btnTie
            // 
            this.btnTie.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTie.BackColor = System.Drawing.SystemColors.Control;
            this.btnTie.Color = System.Drawing.Color.Black;
            this.btnTie.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTie.Location = new System.Drawing.Point(121, 19);
            this.btnTie.Name = "btnTie";
            this.btnTie.Size = new System.Drawing.Size(12, 12);
            this.btnTie.TabIndex = 9;
            // 
            // btnWin
            // 
            this.btnWin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWin.BackColor = System.Drawing.SystemColors.Control;
            this.btnWin.Color = System.Drawing.Color.Black;
            this.btnWin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnWin.Location = new System.Drawing.Point(59, 19);
            this.btnWin.Name = "btnWin";
            this.btnWin.Size = new System.Drawing.Size(12, 12);
            this.btnWin.TabIndex = 5;
            // 
            // lblLoser
            // 
            this.lblLoser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLoser.AutoSize = true;
            this.lblLoser.Location = new System.Drawing.Point(178, 2);
            this.lblLoser.Name = "lblLoser";
            this.lblLoser.Size = new System.Drawing.Size(33, 13);
            this.lblLoser.TabIndex = 10;
            this.lblLoser.Text = "Loser";
            this.lblLoser.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTie
            // 
            this.lblTie.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTie.AutoSize = true;
            this.lblTie.Location = new System.Drawing.Point(116, 2);
            this.lblTie.Name = "lblTie";
            this.lblTie.Size = new System.Drawing.Size(21, 13);
            this.lblTie.TabIndex = 8;
            this.lblTie.Text = "Tie";
            this.lblTie.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblWin
            // 
            this.lblWin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWin.AutoSize = true;
            this.lblWin.Location = new System.Drawing.Point(49, 2);
            this.lblWin.Name = "lblWin";
            this.lblWin.Size = new System.Drawing.Size(41, 13);
            this.lblWin.TabIndex = 7;
            this.lblWin.Text = "Winner";
            this.lblWin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblColor
            // 
            this.lblColor.AutoSize = true;
            this.lblColor.Location = new System.Drawing.Point(1, 17);
            this.lblColor.Margin = new System.Windows.Forms.Padding(0);
            this.lblColor.Name = "lblColor";
            this.lblColor.Size = new System.Drawing.Size(32, 13);
            this.lblColor.TabIndex = 6;
            this.lblColor.Text = "Color";
            this.lblColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlWinLose
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.btnLose);
            this.Controls.Add(this.btnTie);
            this.Controls.Add(this.btnWin);
            this.Controls.Add(this.lblLoser);
            this.Controls.Add(this.lblTie);
            this.Controls.Add(this.lblWin);
            this.Controls.Add(this.lblColor);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.Name = "ctlWinLose";
            this.Size = new System.Drawing.Size(231, 43);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
