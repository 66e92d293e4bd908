/*
 * A labelled text box with two image buttons and a context menu, whose text is checked on each
 * change. ValidInput runs the Formula and SparkEdit tests chosen through the Valid* properties,
 * which share one ValidFor bit set. A failure shows an frmInfo popup, with text from GetMessage
 * and position from GetInfoLocation, then restores the last accepted text and caret. Entering and
 * leaving bolds or unbolds the label and, with ShowTip on, swaps the box's tip between TipFocus
 * and TipNoFocus. The static CheckInput turns checking off for all instances at once.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;

namespace SparkEditor
{
    /// <summary>
    /// Summary description for RangeSelect.
    /// </summary>
    public class ctlRange : System.Windows.Forms.UserControl
    {
        #region Class Members

        private System.Windows.Forms.Button btnXL;

        /// <summary>
        /// Static, so it is shared by every ctlRange: setting it false stops the checks in all of
        /// them until it is set back.
        /// </summary>
        private static bool mbCheckInput			= true;
        private Excel.Application mobjXLApp			= null;
        private System.Windows.Forms.ToolTip mobjTip= null;

        /// <summary>
        /// Resource keys, looked up through ToString(). The text found is used as a format string
        /// with a line break as {0}. The first applies while the control has focus, the second
        /// while it does not.
        /// </summary>
        private object mobjTipFocus;
        private object mobjTipNoFocus;
        /// <summary>
        /// Off by default, so no tip is set on the text box until a host turns it on.
        /// </summary>
        private bool mbShowTip						= false;

        /// <summary>
        /// Read and written only through the Valid* properties. While none of them reads true,
        /// ValidInput rejects any text that is not blank.
        /// </summary>
        private ValidFor mobjValidFor;
        /// <summary>
        /// Starts true, then follows each Enter and Leave.
        /// </summary>
        private bool mbHasFocus						= true;
        /// <summary>
        /// Text and caret position after the last accepted change; a rejected change puts both
        /// back.
        /// </summary>
        private string mstrOldValue;
        private int mintOldSelStart;
        private System.Windows.Forms.Label lblValues;
        private TextBoxRange txtAddress;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.ContextMenuStrip mnuContext;
        private System.Windows.Forms.ToolStripMenuItem mnuCut;
        private System.Windows.Forms.ToolStripMenuItem mnuCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuPaste;
        private System.Windows.Forms.ToolStripSeparator sepSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuNames;
        private System.Windows.Forms.ToolStripComboBox cboNames;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructors
        public ctlRange()
        {
            InitializeComponent();
            Initialize();
        }
        #endregion

        #region Events

        public delegate void ControlKeyHandler(object sender, System.Windows.Forms.KeyEventArgs objArgs);
        /// <summary>
        /// Raised for F1 and F11 in the text box, with the box as sender and the original key
        /// arguments.
        /// </summary>
        public event ControlKeyHandler ControlKeyPressed;

        #endregion

        #region Initializations

        /// <summary>
        /// InitToolTips must create mobjTip before GetResources sets the edit button's tip on it.
        /// </summary>
        private void Initialize()
        {
            try
            {
                InitEventHandlers();
                InitToolTips();

                GetResources();
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // OnLoad runs later than the constructor, so ShowTip and TipNoFocus values set
                // after construction are already in place here.
                base.OnLoad(e);

                // A tip counts as set once it is given, as a resource id or key; the resource text
                // is formatted with a line break as argument {0}.
                if (ShowTip && mobjTipNoFocus != null)
                {
                    string strInfo = String.Format(Resources.GetString(mobjTipNoFocus.ToString()),"\r\n"); 
                    mobjTip.SetToolTip(txtAddress,strInfo);
                }
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }

        private void GetResources()
        {
            try 
            {
                // The edit button's tip is set regardless of ShowTip.
                mobjTip.SetToolTip(btnEdit,Resources.GetString(700));
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }

        private void InitToolTips()
        {
            try 
            {
                if (mobjTip == null)
                    mobjTip = new ToolTip();

                mobjTip.ShowAlways = true;
                // Setting AutomaticDelay also resets the other ToolTip delays from it, so
                // AutoPopDelay must come after it to keep its 2200 ms.
                mobjTip.AutomaticDelay = 100; //ms
                mobjTip.AutoPopDelay = 2200; //ms
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }

        private void InitEventHandlers()
        {
            try 
            {
                Enter           += new EventHandler(ctlRange_Enter);
                Leave           += new EventHandler(ctlRange_Leave);
                txtAddress.KeyDown+= new KeyEventHandler(txtAddress_KeyDown);
                txtAddress.TextChanged  += new EventHandler(txtAddress_TextChanged);
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }
        #endregion

        #region Event Handlers
        //Controls
        public void ForceCheckInput()
        {
            // Runs the text check once on the current text, even while CheckInput is off. Clearing
            // mstrOldValue first means failing text is replaced by an empty box, not an earlier
            // value. Example: with CheckInput false and text "zz" failing every enabled test, the
            // popup shows, the box is emptied, and CheckInput is false again afterwards.
            try
            {
                bool bTemp = mbCheckInput;
                mbCheckInput = true;
                mstrOldValue = "";
                txtAddress_TextChanged(this, new EventArgs()); // hack
                mbCheckInput = bTemp;
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }

        /// <summary>
        /// Handles every edit of the text box. While checking is off, each change counts as
        /// accepted. A rejected change shows a modal popup, then rewrites the box with the last
        /// accepted text, so invalid text does not stay there.
        /// </summary>
        private void txtAddress_TextChanged(object sender, System.EventArgs e)
        {
            try 
            {
                bool bValid = true;
                if (mbCheckInput)
                    bValid = ValidInput();
                if (!bValid)
                {
                    // ShowDialog blocks until the popup closes itself. Disposing it afterwards
                    // also removes its application message filter.
                    frmInfo frm = new frmInfo();

                    // frmInfo starts with resource 320 as its text, which GetMessage uses as the
                    // format string.
                    frm.Info = GetMessage(frm.Info);
                    frm.Location = GetInfoLocation(frm);
                    frm.ShowDialog();
                    frm.Dispose();

                    // Setting Values below raises TextChanged again. With the handler attached,
                    // that nested call would check the restored text and, if it failed too, show
                    // another popup and recurse. Detaching around the restore stops that.
                    txtAddress.TextChanged  -= new EventHandler(txtAddress_TextChanged); //Recursive stack overflow fix
                    Values = mstrOldValue;
                    txtAddress.SelectionStart = mintOldSelStart;
                    txtAddress.TextChanged  += new EventHandler(txtAddress_TextChanged);
                }
                else
                {
                    // Only accepted text becomes the restore point, together with the caret
                    // position at that moment.
                    mstrOldValue = Values;
                    mintOldSelStart = txtAddress.SelectionStart;
                }
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }

        /// <summary>
        /// Lists the accepted kinds from the Valid* flags and formats them into strInfo as {0},
        /// with a field text chosen by this control's Name as {1}. Multi numeric replaces plain
        /// numeric and multi cell replaces single cell, and resource 325 plus a space joins the
        /// parts. Example: single cell and name allowed gives 323, then 325, a space, then 326.
        /// "ctlTarget" gets resource 327 instead, and any other Name gets strInfo back unformatted.
        /// </summary>
        private string GetMessage(string strInfo)
        {
            try
            {
                string strValidElements = "";
                if (ValidNumeric && !ValidNumericMulti)
                    strValidElements = Resources.GetString(321);
                else if (ValidNumericMulti)
                    strValidElements = Resources.GetString(322);

                if (ValidSingleCell && !ValidMultiCell)
                {
                    if(strValidElements.Length > 0)
                        strValidElements += Resources.GetString(325) + " ";
                    strValidElements += Resources.GetString(323);
                }
                else if (ValidMultiCell)
                {
                    if(strValidElements.Length > 0)
                        strValidElements += Resources.GetString(325) + " ";
                    strValidElements += Resources.GetString(324);
                }

                if (ValidName)
                {
                    if(strValidElements.Length > 0)
                        strValidElements += Resources.GetString(325) + " ";
                    strValidElements += Resources.GetString(326);
                }

                if (Name == "ctlSource")
                    strInfo = String.Format(strInfo,strValidElements,Resources.GetString(150));
                else if (Name == "ctlTarget")
                    strInfo = Resources.GetString(327);
                else if (Name == "ctlFormula")
                    strInfo = String.Format(strInfo,strValidElements,Resources.GetString(152));
                else if (Name == "mctlRangeMin")
                    strInfo = String.Format(strInfo,strValidElements,Resources.GetString(161));
                else if (Name == "mctlRangeMax")
                    strInfo = String.Format(strInfo,strValidElements,Resources.GetString(162));
            }
            catch(Exception err)
            {
                // A failed format leaves strInfo as it was passed in.
                Tracing.TraceException(err);
            }

            return strInfo;
        }


        /// <summary>
        /// Ctrl+A selects all the text, and F1 and F11 go to the host through ControlKeyPressed.
        /// Enter is marked handled; other keys pass through untouched.
        /// </summary>
        private void txtAddress_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try 
            {
                switch(e.KeyCode)
                {
                    case Keys.A: //Ctrl-A
                        // Modifiers must be exactly Control, so Ctrl+Shift+A does not select.
                        if (e.Modifiers == Keys.Control)
                            txtAddress.SelectAll();
                        break;
                    case Keys.F1:
                    case Keys.F11:
                    {
                        ControlKeyPressed(sender, e);
                        break;
                    }
                    case Keys.Return:
                    {
                        e.Handled = true;
                        break;
                    }
                }
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Blank or whitespace-only text is accepted. Otherwise the enabled tests run in order:
        /// single cell, multi cell, numeric, multi numeric, name; the first pass skips the rest.
        /// The trim serves only the blank check, so the tests see " A1" with its space. An
        /// exception in any test makes the result false.
        /// </summary>
        private bool ValidInput()
        {
            bool bReturn = false;
            try 
            {
                string strValue = Values.Trim();
                if (strValue.Length > 0)
                {
                    if (ValidSingleCell)
                        bReturn = Formula.IsSingleCellAddressTyped(Values);

                    if (!bReturn && ValidMultiCell)
                        bReturn = Formula.IsMultiCellTyped(Values);

                    if (!bReturn && ValidNumeric)
                        bReturn = Formula.IsNumericTyped(Values);

                    if (!bReturn && ValidNumericMulti)
                        bReturn = Formula.IsNumericMultiTyped(Values);

                    if (!bReturn && ValidName)
                        bReturn = SparkEdit.IsNameTyped(Values);
                }
                else
                    bReturn = true;
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }

            return bReturn;
        }


        private void ctlRange_Leave(object sender, System.EventArgs e)
        {
            try 
            {
                SetFocus(false);
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }

        /// <summary>
        /// Enter and Leave belong to the whole user control, so focus moving between its own child
        /// controls raises neither.
        /// </summary>
        private void ctlRange_Enter(object sender, System.EventArgs e)
        {
            try 
            {
                SetFocus(true);
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }

        /// <summary>
        /// Records the focus state, restyles the label and, when ShowTip is on and the matching key
        /// is set, replaces the text box's tip. A null key leaves the previous tip in place.
        /// </summary>
        private void SetFocus(bool bFocus)
        {
            try 
            {
                mbHasFocus = bFocus;

                if (mbHasFocus)
                {
                    // Each call makes a new Font and disposes the one it replaces, unless that is
                    // the control's own font, which the label shows until the first call.
                    Font objOldFont = lblValues.Font;
                    lblValues.Font = new Font(lblValues.Font, FontStyle.Bold);
                    if (objOldFont != Font)
                        objOldFont.Dispose();
                    if (ShowTip && mobjTipFocus != null)
                    {
                        string strInfo = String.Format(Resources.GetString(mobjTipFocus.ToString()),"\r\n"); 
                        mobjTip.SetToolTip(txtAddress,strInfo);
                    }
                }
                else
                {
                    Font objOldFont = lblValues.Font;
                    lblValues.Font = new Font(lblValues.Font, FontStyle.Regular);
                    if (objOldFont != Font)
                        objOldFont.Dispose();
                    if (ShowTip && mobjTipNoFocus != null)
                    {
                        string strInfo = String.Format(Resources.GetString(mobjTipNoFocus.ToString()),"\r\n"); 
                        mobjTip.SetToolTip(txtAddress,strInfo);
                    }
                }
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }

        #endregion

        #region Properties

        public string Label
        {
            get
            {return lblValues.Text;}
            set
            {lblValues.Text = value;}
        }

        public string Values
        {
            get
            {return txtAddress.Text;}
            set
            {txtAddress.Text = value;}
        }

        public TextBox TxtBox
        {
            get
            {return txtAddress;}
        }

        public Button ButtonXL
        {
            get
            {return btnXL;}
        }

        public Button ButtonEdit
        {
            get
            {return btnEdit;}
        }

        public bool ShowButtonEdit
        {
            get
            {return btnEdit.Visible;}
            set
            {btnEdit.Visible = value;}
        }

        public bool ShowContextMenu
        {
            get
            {return mnuContext.Enabled;}
            set
            {mnuContext.Enabled = value;}
        }

        public void InitSelectionChangeHandlers(Excel.Application objApp)
        {
            try
            {
                if (objApp != null)
                {}
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }
        }



        public object TipFocus
        {
            get
            {return mobjTipFocus;}
            set
            {mobjTipFocus = value;}
        }

        public object TipNoFocus
        {
            get
            {return mobjTipNoFocus;}
            set
            {mobjTipNoFocus = value;}
        }

        public bool ShowTip
        {
            get
            {return mbShowTip;}
            set
            {mbShowTip = value;}
        }

        /// <summary>
        /// Each Valid* property maps to one ValidFor value. The getter is true only when all of
        /// that value's bits are set in mobjValidFor. The setter ORs them in or masks them out,
        /// leaving the other flags as they were.
        /// </summary>
        public bool ValidNumeric
        {
            get
            {
                bool bReturn = false;
                if (((int)ValidFor.Numeric & (int)mobjValidFor) == (int)ValidFor.Numeric)
                    bReturn = true;

                return bReturn;
            }
            set
            {
                if (value)
                    mobjValidFor = mobjValidFor | ValidFor.Numeric;
                else
                    mobjValidFor = mobjValidFor & ~ValidFor.Numeric;
            }
        }

        public bool ValidNumericMulti
        {
            get
            {
                bool bReturn = false;
                if (((int)ValidFor.NumericMulti & (int)mobjValidFor) == (int)ValidFor.NumericMulti)
                    bReturn = true;

                return bReturn;
            }
            set
            {
                if (value)
                    mobjValidFor = mobjValidFor | ValidFor.NumericMulti;
                else
                    mobjValidFor = mobjValidFor & ~ValidFor.NumericMulti;
            }
        }

        public bool ValidSingleCell
        {
            get
            {
                bool bReturn = false;
                if (((int)ValidFor.SingleCell & (int)mobjValidFor) == (int)ValidFor.SingleCell)
                    bReturn = true;

                return bReturn;
            }
            set
            {
                if (value)
                    mobjValidFor = mobjValidFor | ValidFor.SingleCell;
                else
                    mobjValidFor = mobjValidFor & ~ValidFor.SingleCell;
            }
        }

        public bool ValidMultiCell
        {
            get
            {
                bool bReturn = false;
                if (((int)ValidFor.MultiCell & (int)mobjValidFor) == (int)ValidFor.MultiCell)
                    bReturn = true;

                return bReturn;
            }
            set
            {
                if (value)
                    mobjValidFor = mobjValidFor | ValidFor.MultiCell;
                else
                    mobjValidFor = mobjValidFor & ~ValidFor.MultiCell;
            }
        }

        public bool ValidName
        {
            get
            {
                bool bReturn = false;
                if (((int)ValidFor.Name & (int)mobjValidFor) == (int)ValidFor.Name)
                    bReturn = true;

                return bReturn;
            }
            set
            {
                if (value)
                    mobjValidFor = mobjValidFor | ValidFor.Name;
                else
                    mobjValidFor = mobjValidFor & ~ValidFor.Name;
            }
        }

        /// <summary>
        /// Places the popup at the control's left edge, just below the control, or just above it
        /// when its bottom would reach the height of the first screen's working area. Example:
        /// control at screen y 700 and 20 high, popup 80 high, working area 768 high. 700 + 20 + 80
        /// = 800 is not below 768, so y becomes 700 - 80 = 620.
        /// </summary>
        private Point GetInfoLocation(frmInfo objInfo)
        {
            Point objPoint = new Point(0,0);

            try
            {
                Screen CurrentScreen = Screen.AllScreens[0];
                objPoint = PointToScreen(objPoint);

                if ((objPoint.Y + Height + objInfo.Height) <  CurrentScreen.WorkingArea.Height)
                    objPoint.Y += Height;
                else
                    objPoint.Y -= objInfo.Height;		
            }
            catch(Exception err)
            {
                Tracing.TraceException(err);
            }


            return objPoint;
        }
        
        public static bool CheckInput
        {
            get
            {return mbCheckInput;}
            set
            {mbCheckInput = value;}
        }

        /// <summary>
        /// Holds the last state set by Enter or Leave; it is true before either has run.
        /// </summary>
        public bool HasFocus
        {
            get
            {return mbHasFocus;}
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
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctlRange));
            this.btnXL = new System.Windows.Forms.Button();
            this.lblValues = new System.Windows.Forms.Label();
            this.btnEdit = new System.Windows.Forms.Button();
            this.mnuContext = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCut = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.sepSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuNames = new System.Windows.Forms.ToolStripMenuItem();
            this.cboNames = new System.Windows.Forms.ToolStripComboBox();
            this.txtAddress = new SparkEditor.TextBoxRange();
            this.mnuContext.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnXL
            // 
            this.btnXL.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnXL.Image = ((System.Drawing.Image)(resources.GetObject("btnXL.Image")));
            this.btnXL.Location = new System.Drawing.Point(115, 1);
            this.btnXL.Name = "btnXL";
            this.btnXL.Size = new System.Drawing.Size(19, 18);
            this.btnXL.TabIndex = 1;
            // 
            // lblValues
            // 
            this.lblValues.AutoSize = true;
            this.lblValues.Location = new System.Drawing.Point(1, 3);
            this.lblValues.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.lblValues.Name = "lblValues";
            this.lblValues.Size = new System.Drawing.Size(42, 13);
            this.lblValues.TabIndex = 13;
            this.lblValues.Text = "Values:";
            this.lblValues.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnEdit.Image = ((System.Drawing.Image)(resources.GetObject("btnEdit.Image")));
            this.btnEdit.Location = new System.Drawing.Point(134, 1);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(20, 18);
            this.btnEdit.TabIndex = 2;
            // 
            // mnuContext
            // 
            this.mnuContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCut,
            this.mnuCopy,
            this.mnuPaste,
            this.sepSep1,
            this.mnuNames});
            this.mnuContext.Name = "contextMenuStrip1";
            this.mnuContext.Size = new System.Drawing.Size(118, 98);
            // 
            // mnuCut
            // 
            this.mnuCut.Name = "mnuCut";
            this.mnuCut.Size = new System.Drawing.Size(117, 22);
            this.mnuCut.Text = "Cut";
            // 
            // mnuCopy
            // 
            this.mnuCopy.Name = "mnuCopy";
            this.mnuCopy.Size = new System.Drawing.Size(117, 22);
            this.mnuCopy.Text = "Copy";
            // 
            // mnuPaste
            // 
            this.mnuPaste.Name = "mnuPaste";
            this.mnuPaste.Size = new System.Drawing.Size(117, 22);
            this.mnuPaste.Text = "Paste";
            // 
            // sepSep1
            // 
            this.sepSep1.Name = "sepSep1";
            this.sepSep1.Size = new System.Drawing.Size(114, 6);
            // 
            // mnuNames
            // 
            this.mnuNames.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cboNames});
            this.mnuNames.Name = "mnuNames";
            this.mnuNames.Size = new System.Drawing.Size(117, 22);
            this.mnuNames.Text = "Names";
            // 
            // cboNames
            // 
            this.cboNames.Name = "cboNames";
            this.cboNames.Size = new System.Drawing.Size(121, 21);
            // 
            // txtAddress
            // 
            this.txtAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAddress.Location = new System.Drawing.Point(59, 0);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(56, 21);
            this.txtAddress.TabIndex = 0;
            // 
            // ctlRange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.lblValues);
            this.Controls.Add(this.btnXL);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ctlRange";
            this.Size = new System.Drawing.Size(153, 20);
            this.mnuContext.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
