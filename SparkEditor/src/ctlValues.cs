/*
 * A WinForms control that lets the user turn five sparkline value markers on or off and color
 * them: first, last, trend, min and max. It also opens a number-format dialog. The constructor
 * builds the layout and then wires handlers, loads localized texts and turns on auto color for
 * four of the color buttons; the trend button does not get auto color. A checkbox toggle, an
 * accepted color pick and an OK'd format dialog each end in StateWasChanged. ReadSettings and
 * WriteSettings keep all of this under a "Values" registry subkey, and LicenseCheck enables the
 * markers according to the product level.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using Microsoft.Win32;
using SparkLines;
// Excel object model
using Excel = Microsoft.Office.Interop.Excel;

namespace SparkEditor {
  public class ctlValues : BaseCtl {

    private System.Windows.Forms.Label lblColor;
    private System.Windows.Forms.Label lblFirst;
    private System.Windows.Forms.Label lblLast;
    private System.Windows.Forms.Label lblTrend;
    private System.Windows.Forms.Label lblMin;
    private ctlButton btnColFirst;
    private ctlButton btnColLast;
    private ctlButton btnColTrend;
    private ctlButton btnColMin;
    private System.Windows.Forms.CheckBox chkFirst;
    private System.Windows.Forms.CheckBox chkLast;
    private System.Windows.Forms.CheckBox chkTrend;
    private System.Windows.Forms.CheckBox chkMin;
    private ctlButton btnColMax;
    private System.Windows.Forms.Label lblMax;
    private System.Windows.Forms.CheckBox chkMax;
    private System.Windows.Forms.LinkLabel lnkValues;
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Created with the control and not added to components, so Dispose releases it separately;
    /// GetResources sets its text for the Values link.
    /// </summary>
    private ToolTip mobjTip = new ToolTip();
    public delegate void ControlKeyHandler(object sender, KeyEventArgs objArgs);
    /// <summary>
    /// Raised by ctl_KeyDown when F1 or F11 is pressed on any color button or checkbox, passing on
    /// the original sender and key arguments.
    /// </summary>
    public event ctlValues.ControlKeyHandler ControlKeyPressed;

    /// <summary>
    /// InitializeComponent must run first, because Initialize dereferences every control field that
    /// it creates.
    /// </summary>
    public ctlValues() {
      // This call is required by the Windows Form Designer.
      InitializeComponent();

      // Add any constructor code after InitializeComponent call
      Initialize();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      if (disposing && (mobjTip != null)) {
        mobjTip.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The designer wires chkMin and chkMax to their mirror handlers here, before InitEventHandlers
    /// adds chkBox_CheckedChanged, so on those two boxes the mirroring runs before the change
    /// notification.
    /// </summary>
    private void InitializeComponent() {
      this.lblColor = new System.Windows.Forms.Label();
      this.lblFirst = new System.Windows.Forms.Label();
      this.lblLast = new System.Windows.Forms.Label();
      this.lblTrend = new System.Windows.Forms.Label();
      this.lblMin = new System.Windows.Forms.Label();
      this.btnColFirst = new ctlButton();
      this.btnColLast = new ctlButton();
      this.btnColTrend = new ctlButton();
      this.btnColMin = new ctlButton();
      this.chkFirst = new System.Windows.Forms.CheckBox();
      this.chkLast = new System.Windows.Forms.CheckBox();
      this.chkTrend = new System.Windows.Forms.CheckBox();
      this.chkMin = new System.Windows.Forms.CheckBox();
      this.btnColMax = new ctlButton();
      this.lblMax = new System.Windows.Forms.Label();
      this.chkMax = new System.Windows.Forms.CheckBox();
      this.lnkValues = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();
      // 
      // lblColor
      // 
      this.lblColor.AutoSize = true;
      this.lblColor.Location = new System.Drawing.Point(1, 16);
      this.lblColor.Name = "lblColor";
      this.lblColor.Size = new System.Drawing.Size(32, 13);
      this.lblColor.TabIndex = 0;
      this.lblColor.Text = "Color";
      this.lblColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblFirst
      // 
      this.lblFirst.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.lblFirst.AutoSize = true;
      this.lblFirst.Location = new System.Drawing.Point(53, -1);
      this.lblFirst.Name = "lblFirst";
      this.lblFirst.Size = new System.Drawing.Size(28, 13);
      this.lblFirst.TabIndex = 1;
      this.lblFirst.Text = "First";
      this.lblFirst.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblLast
      // 
      this.lblLast.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.lblLast.AutoSize = true;
      this.lblLast.Location = new System.Drawing.Point(90, -1);
      this.lblLast.Name = "lblLast";
      this.lblLast.Size = new System.Drawing.Size(27, 13);
      this.lblLast.TabIndex = 2;
      this.lblLast.Text = "Last";
      this.lblLast.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblTrend
      // 
      this.lblTrend.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.lblTrend.AutoSize = true;
      this.lblTrend.Location = new System.Drawing.Point(124, -1);
      this.lblTrend.Name = "lblTrend";
      this.lblTrend.Size = new System.Drawing.Size(35, 13);
      this.lblTrend.TabIndex = 3;
      this.lblTrend.Text = "Trend";
      this.lblTrend.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblMin
      // 
      this.lblMin.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.lblMin.AutoSize = true;
      this.lblMin.Location = new System.Drawing.Point(166, -1);
      this.lblMin.Name = "lblMin";
      this.lblMin.Size = new System.Drawing.Size(23, 13);
      this.lblMin.TabIndex = 4;
      this.lblMin.Text = "Min";
      this.lblMin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // btnColFirst
      // 
      this.btnColFirst.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnColFirst.BackColor = System.Drawing.SystemColors.Control;
      this.btnColFirst.Color = System.Drawing.Color.Black;
      this.btnColFirst.Cursor = System.Windows.Forms.Cursors.Hand;
      this.btnColFirst.Location = new System.Drawing.Point(59, 17);
      this.btnColFirst.Name = "btnColFirst";
      this.btnColFirst.Size = new System.Drawing.Size(12, 12);
      this.btnColFirst.TabIndex = 0;
      // 
      // btnColLast
      // 
      this.btnColLast.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnColLast.BackColor = System.Drawing.SystemColors.Control;
      this.btnColLast.Color = System.Drawing.Color.Black;
      this.btnColLast.Cursor = System.Windows.Forms.Cursors.Hand;
      this.btnColLast.Location = new System.Drawing.Point(96, 17);
      this.btnColLast.Name = "btnColLast";
      this.btnColLast.Size = new System.Drawing.Size(12, 12);
      this.btnColLast.TabIndex = 2;
      // 
      // btnColTrend
      // 
      this.btnColTrend.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnColTrend.BackColor = System.Drawing.SystemColors.Control;
      this.btnColTrend.Color = System.Drawing.Color.Black;
      this.btnColTrend.Cursor = System.Windows.Forms.Cursors.Hand;
      this.btnColTrend.Location = new System.Drawing.Point(133, 17);
      this.btnColTrend.Name = "btnColTrend";
      this.btnColTrend.Size = new System.Drawing.Size(12, 12);
      this.btnColTrend.TabIndex = 4;
      // 
      // btnColMin
      // 
      this.btnColMin.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnColMin.BackColor = System.Drawing.SystemColors.Control;
      this.btnColMin.Color = System.Drawing.Color.Black;
      this.btnColMin.Cursor = System.Windows.Forms.Cursors.Hand;
      this.btnColMin.Location = new System.Drawing.Point(170, 17);
      this.btnColMin.Name = "btnColMin";
      this.btnColMin.Size = new System.Drawing.Size(12, 12);
      this.btnColMin.TabIndex = 6;
      // 
      // chkFirst
      // 
      this.chkFirst.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.chkFirst.AutoSize = true;
      this.chkFirst.Location = new System.Drawing.Point(59, 35);
      this.chkFirst.Name = "chkFirst";
      this.chkFirst.Size = new System.Drawing.Size(15, 14);
      this.chkFirst.TabIndex = 1;
      this.chkFirst.UseVisualStyleBackColor = true;
      // 
      // chkLast
      // 
      this.chkLast.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.chkLast.AutoSize = true;
      this.chkLast.Location = new System.Drawing.Point(96, 35);
      this.chkLast.Name = "chkLast";
      this.chkLast.Size = new System.Drawing.Size(15, 14);
      this.chkLast.TabIndex = 3;
      this.chkLast.UseVisualStyleBackColor = true;
      // 
      // chkTrend
      // 
      this.chkTrend.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.chkTrend.AutoSize = true;
      this.chkTrend.Location = new System.Drawing.Point(133, 35);
      this.chkTrend.Name = "chkTrend";
      this.chkTrend.Size = new System.Drawing.Size(15, 14);
      this.chkTrend.TabIndex = 5;
      this.chkTrend.UseVisualStyleBackColor = true;
      // 
      // chkMin
      // 
      this.chkMin.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.chkMin.AutoSize = true;
      this.chkMin.Location = new System.Drawing.Point(170, 35);
      this.chkMin.Name = "chkMin";
      this.chkMin.Size = new System.Drawing.Size(15, 14);
      this.chkMin.TabIndex = 7;
      this.chkMin.UseVisualStyleBackColor = true;
      this.chkMin.CheckedChanged += new System.EventHandler(this.chkMin_CheckedChanged);
      // 
      // btnColMax
      // 
      this.btnColMax.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnColMax.BackColor = System.Drawing.SystemColors.Control;
      this.btnColMax.Color = System.Drawing.Color.Black;
      this.btnColMax.Cursor = System.Windows.Forms.Cursors.Hand;
      this.btnColMax.Location = new System.Drawing.Point(207, 17);
      this.btnColMax.Name = "btnColMax";
      this.btnColMax.Size = new System.Drawing.Size(12, 12);
      this.btnColMax.TabIndex = 8;
      // 
      // lblMax
      // 
      this.lblMax.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.lblMax.AutoSize = true;
      this.lblMax.Location = new System.Drawing.Point(202, -1);
      this.lblMax.Name = "lblMax";
      this.lblMax.Size = new System.Drawing.Size(27, 13);
      this.lblMax.TabIndex = 17;
      this.lblMax.Text = "Max";
      this.lblMax.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // chkMax
      // 
      this.chkMax.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.chkMax.AutoSize = true;
      this.chkMax.Location = new System.Drawing.Point(207, 35);
      this.chkMax.Name = "chkMax";
      this.chkMax.Size = new System.Drawing.Size(15, 14);
      this.chkMax.TabIndex = 9;
      this.chkMax.UseVisualStyleBackColor = true;
      this.chkMax.CheckedChanged += new System.EventHandler(this.chkMax_CheckedChanged);
      // 
      // lnkValues
      // 
      this.lnkValues.ActiveLinkColor = System.Drawing.Color.RoyalBlue;
      this.lnkValues.AutoSize = true;
      this.lnkValues.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
      this.lnkValues.LinkColor = System.Drawing.Color.Black;
      this.lnkValues.Location = new System.Drawing.Point(1, 36);
      this.lnkValues.Name = "lnkValues";
      this.lnkValues.Size = new System.Drawing.Size(38, 13);
      this.lnkValues.TabIndex = 18;
      this.lnkValues.TabStop = true;
      this.lnkValues.Text = "Values";
      this.lnkValues.VisitedLinkColor = System.Drawing.Color.Black;
      this.lnkValues.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkValues_LinkClicked);
      // 
      // ctlValues
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lnkValues);
      this.Controls.Add(this.chkMax);
      this.Controls.Add(this.btnColMax);
      this.Controls.Add(this.lblMax);
      this.Controls.Add(this.chkMin);
      this.Controls.Add(this.chkTrend);
      this.Controls.Add(this.chkLast);
      this.Controls.Add(this.chkFirst);
      this.Controls.Add(this.btnColMin);
      this.Controls.Add(this.btnColTrend);
      this.Controls.Add(this.btnColLast);
      this.Controls.Add(this.btnColFirst);
      this.Controls.Add(this.lblMin);
      this.Controls.Add(this.lblTrend);
      this.Controls.Add(this.lblLast);
      this.Controls.Add(this.lblFirst);
      this.Controls.Add(this.lblColor);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "ctlValues";
      this.Size = new System.Drawing.Size(231, 53);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    
    /// <summary>
    /// The steps share one try block, so an exception in any step is traced and the steps after it
    /// are skipped.
    /// </summary>
    private void Initialize() {
      try {
        InitEventHandlers();
        // Runs after InitEventHandlers so that the auto-sized labels, whose width changes with the
        // new text, raise SizeChanged and are re-centered over their buttons.
        GetResources();
        btnColFirst.WithAutoColor = true;
        btnColLast.WithAutoColor = true;
        btnColMax.WithAutoColor = true;
        btnColMin.WithAutoColor = true;
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    /// <summary>
    /// Each text comes from the resource table by its number, and the tooltip is attached to the
    /// Values link.
    /// </summary>
    public void GetResources() {
      try {
        this.lblColor.Text = Resources.GetString(170);
        this.lnkValues.Text = Resources.GetString(171);
        this.lblFirst.Text = Resources.GetString(172);
        this.lblLast.Text = Resources.GetString(173);
        this.lblTrend.Text = Resources.GetString(174);
        this.lblMin.Text = Resources.GetString(175);
        this.lblMax.Text = Resources.GetString(176);
        mobjTip.SetToolTip(lnkValues, Resources.GetString(180));
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    /// <summary>
    /// Resets to color index 1 and black for all five markers, with only Last shown;
    /// Invalidate(true) repaints the child controls as well.
    /// </summary>
    public void DefaultSettings() {
      try {
        this.ButtonColFirst.ColIndex = 1;
        this.ButtonColLast.ColIndex = 1;
        this.ButtonColMax.ColIndex = 1;
        this.ButtonColMin.ColIndex = 1;
        this.ButtonColTrend.ColIndex = 1;
        this.ButtonColFirst.Color = Color.Black;
        this.ButtonColLast.Color = Color.Black;
        this.ButtonColMax.Color = Color.Black;
        this.ButtonColMin.Color = Color.Black;
        this.ButtonColTrend.Color = Color.Black;
        chkFirst.Checked = false;
        chkLast.Checked = true;
        // Clearing chkMax also clears chkMin through the mirror handler, so the following line
        // changes nothing if it was set.
        chkMax.Checked = false;
        chkMin.Checked = false;
        chkTrend.Checked = false;
        this.Invalidate(true);
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }
    
    /// <summary>
    /// CreateSubKey opens the subkey, or creates it if absent, so a first read yields an empty key
    /// and every default below applies. A stored value that is not an int makes its cast throw; the
    /// exception is traced, and the fields not yet read keep their earlier values.
    /// </summary>
    public void ReadSettings(RegistryKey objKey) {
      try {
        if (objKey != null) {
          RegistryKey objValuesKey = objKey.CreateSubKey("Values");
          if (objValuesKey != null) {
            // Only a stored 1 counts as checked; 0 or any other number leaves the box unchecked.
            this.chkFirst.Checked = (((int)objValuesKey.GetValue("FirstVal", 0) == 1) ? true : false);
            // Colors are kept as signed ARGB ints; for example, the default Color.Black.ToArgb()
            // is -16777216 (0xFF000000), and FromArgb turns it back into opaque black.
            this.btnColFirst.Color = Color.FromArgb((int)objValuesKey.GetValue("ColFirst", Color.Black.ToArgb()));
            this.chkLast.Checked = (((int)objValuesKey.GetValue("LastVal", 1) == 1) ? true : false);
            this.btnColLast.Color = Color.FromArgb((int)objValuesKey.GetValue("ColLast", Color.Black.ToArgb()));
            // Min and max share the single "MinMaxVal" entry, so both boxes always load the same
            // state.
            this.chkMin.Checked = (((int)objValuesKey.GetValue("MinMaxVal", 0) == 1) ? true : false);
            this.chkMax.Checked = (((int)objValuesKey.GetValue("MinMaxVal", 0) == 1) ? true : false);
            // When no entry is stored, min defaults to red and max to blue.
            this.btnColMin.Color = Color.FromArgb((int)objValuesKey.GetValue("ColMin", Color.Red.ToArgb()));
            this.btnColMax.Color = Color.FromArgb((int)objValuesKey.GetValue("ColMax", Color.Blue.ToArgb()));
            this.chkTrend.Checked = (((int)objValuesKey.GetValue("Trend", 0) == 1) ? true : false);
            this.btnColTrend.Color = Color.FromArgb((int)objValuesKey.GetValue("ColTrend", Color.Black.ToArgb()));
            this.btnColMin.ColIndex = (int)objValuesKey.GetValue("ColIndexMin", 1);
            this.btnColMax.ColIndex = (int)objValuesKey.GetValue("ColIndexMax", 1);
            this.btnColFirst.ColIndex = (int)objValuesKey.GetValue("ColIndexFirst", 1);
            this.btnColLast.ColIndex = (int)objValuesKey.GetValue("ColIndexLast", 1);
            this.btnColTrend.ColIndex = (int)objValuesKey.GetValue("ColIndexTrend", 1);
            objValuesKey.Close();
          }
        }
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    /// <summary>
    /// Passing int values to SetValue stores them as DWORDs, which the int casts in ReadSettings
    /// rely on.
    /// </summary>
    public void WriteSettings(RegistryKey objKey) {
      try {
        if (objKey != null) {
          RegistryKey objValuesKey = objKey.CreateSubKey("Values");
          if (objValuesKey != null) {
            objValuesKey.SetValue("FirstVal", chkFirst.Checked ? 1 : 0);
            objValuesKey.SetValue("ColFirst", btnColFirst.Color.ToArgb());
            objValuesKey.SetValue("LastVal", chkLast.Checked ? 1 : 0);
            objValuesKey.SetValue("ColLast", btnColLast.Color.ToArgb());
            // Only chkMin is saved for both markers; this depends on the mirror handlers keeping
            // chkMax equal to it.
            objValuesKey.SetValue("MinMaxVal", chkMin.Checked ? 1 : 0);
            objValuesKey.SetValue("ColMin", btnColMin.Color.ToArgb());
            objValuesKey.SetValue("ColMax", btnColMax.Color.ToArgb());
            objValuesKey.SetValue("Trend", chkTrend.Checked ? 1 : 0);
            objValuesKey.SetValue("ColTrend", btnColTrend.Color.ToArgb());
            objValuesKey.SetValue("ColIndexMin", btnColMin.ColIndex);
            objValuesKey.SetValue("ColIndexMax", btnColMax.ColIndex);
            objValuesKey.SetValue("ColIndexTrend", btnColTrend.ColIndex);
            objValuesKey.SetValue("ColIndexFirst", btnColFirst.ColIndex);
            objValuesKey.SetValue("ColIndexLast", btnColLast.ColIndex);
            objValuesKey.Close();
          }
        }
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    /// <summary>
    /// There are three cases: below SPM only Last stays usable; exactly SPM enables everything;
    /// above SPM nothing is changed here, so the controls keep their current state.
    /// </summary>
    public void LicenseCheck() {
      try {
        // Below SPM, only the Last marker stays available. chkMax is not cleared here directly; it
        // follows chkMin through the mirror handler.
        if (SparkLines.License.Product < Product.SPM) {
          chkFirst.Checked = false;
          chkTrend.Checked = false;
          chkMin.Checked = false;
          chkFirst.Enabled = false;
          chkLast.Enabled = true;
          chkTrend.Enabled = false;
          chkMin.Enabled = false;
          chkMax.Enabled = false;
          btnColFirst.Enabled = false;
          btnColLast.Enabled = true;
          btnColTrend.Enabled = false;
          btnColMin.Enabled = false;
          btnColMax.Enabled = false;
        }
        else if (SparkLines.License.Product == Product.SPM) {
          chkFirst.Enabled = true;
          chkLast.Enabled = true;
          chkTrend.Enabled = true;
          chkMin.Enabled = true;
          chkMax.Enabled = true;
          btnColFirst.Enabled = true;
          btnColLast.Enabled = true;
          btnColTrend.Enabled = true;
          btnColMin.Enabled = true;
          btnColMax.Enabled = true;
        }
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    /// <summary>
    /// All five color buttons share btnColor_Click, all five checkboxes share
    /// chkBox_CheckedChanged, and every button and checkbox forwards its key presses to
    /// ctl_KeyDown.
    /// </summary>
    private void InitEventHandlers() {
      try {
        this.btnColFirst.Button.Click += new EventHandler(btnColor_Click);
        this.btnColLast.Button.Click += new EventHandler(btnColor_Click);
        this.btnColMin.Button.Click += new EventHandler(btnColor_Click);
        this.btnColTrend.Button.Click += new EventHandler(btnColor_Click);
        this.btnColMax.Button.Click += new EventHandler(btnColor_Click);
        this.chkFirst.CheckedChanged += new EventHandler(chkBox_CheckedChanged);
        this.chkLast.CheckedChanged += new EventHandler(chkBox_CheckedChanged);
        this.chkMax.CheckedChanged += new EventHandler(chkBox_CheckedChanged);
        this.chkMin.CheckedChanged += new EventHandler(chkBox_CheckedChanged);
        this.chkTrend.CheckedChanged += new EventHandler(chkBox_CheckedChanged);
        this.lblFirst.SizeChanged += new EventHandler(lblLabel_SizeChanged);
        this.lblLast.SizeChanged += new EventHandler(lblLabel_SizeChanged);
        this.lblTrend.SizeChanged += new EventHandler(lblLabel_SizeChanged);
        this.lblMin.SizeChanged += new EventHandler(lblLabel_SizeChanged);
        this.lblMax.SizeChanged += new EventHandler(lblLabel_SizeChanged);
        this.btnColFirst.KeyDown += new KeyEventHandler(ctl_KeyDown);
        this.btnColLast.KeyDown += new KeyEventHandler(ctl_KeyDown);
        this.btnColMax.KeyDown += new KeyEventHandler(ctl_KeyDown);
        this.btnColMin.KeyDown += new KeyEventHandler(ctl_KeyDown);
        this.btnColTrend.KeyDown += new KeyEventHandler(ctl_KeyDown);
        this.chkFirst.KeyDown += new KeyEventHandler(ctl_KeyDown);
        this.chkLast.KeyDown += new KeyEventHandler(ctl_KeyDown);
        this.chkMax.KeyDown += new KeyEventHandler(ctl_KeyDown);
        this.chkMin.KeyDown += new KeyEventHandler(ctl_KeyDown);
        this.chkTrend.KeyDown += new KeyEventHandler(ctl_KeyDown);
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    /// <summary>
    /// Only F1 and F11 are passed on; every other key is left to the control itself.
    /// </summary>
    private void ctl_KeyDown(object sender, KeyEventArgs e) {
      try {
        if (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F11)
          this.ControlKeyPressed(sender, e);
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    private void lblLabel_SizeChanged(object sender, EventArgs e) {
      try {
        SetLabel(sender);
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    /// <summary>
    /// Centers a label horizontally over its matching color button as button X minus half the label
    /// width plus half the button width, using integer division. For example, with btnColFirst at X
    /// 59 and 12 wide and lblFirst 28 wide, the result is 59 - 14 + 6 = 51. A label with any other
    /// name gets X 0, and the label's Y position is always kept.
    /// </summary>
    private void SetLabel(object objLabel) {
      try {
        Label lblLabel = (Label)objLabel;
        int iLeftPos = 0;
        string strLabelName = lblLabel.Name;
        if (strLabelName != null) {
          switch (strLabelName) {
            case "lblFirst":
              iLeftPos = this.btnColFirst.Location.X - (this.lblFirst.Width / 2) + (this.btnColFirst.Width / 2);
              break;
            case "lblLast":
              iLeftPos = this.btnColLast.Location.X - (this.lblLast.Width / 2) + (this.btnColLast.Width / 2);
              break;
            case "lblTrend":
              iLeftPos = this.btnColTrend.Location.X - (this.lblTrend.Width / 2) + (this.btnColTrend.Width / 2);
              break;
            case "lblMin":
              iLeftPos = this.btnColMin.Location.X - (this.lblMin.Width / 2) + (this.btnColMin.Width / 2);
              break;
            case "lblMax":
              iLeftPos = this.btnColMax.Location.X - (this.lblMax.Width / 2) + (this.btnColMax.Width / 2);
              break;
          }
        }
        lblLabel.Location = new Point(iLeftPos, lblLabel.Location.Y);
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    /// <summary>
    /// Re-centers all five header labels at once using the same rule as SetLabel.
    /// </summary>
    private void SetLabels() {
      try {
        SetLabel(this.lblFirst);
        SetLabel(this.lblLast);
        SetLabel(this.lblTrend);
        SetLabel(this.lblMin);
        SetLabel(this.lblMax);
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    private void chkBox_CheckedChanged(object sender, EventArgs e) {
      try {
        StateWasChanged();
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    /// <summary>
    /// The sender is the inner Button of a ctlButton, so its Parent is the ctlButton that holds the
    /// color and color index.
    /// </summary>
    private void btnColor_Click(object sender, EventArgs e) {
      try {
        Button objSender = (sender) as Button;
        ctlButton objColorCtl = (ctlButton)objSender.Parent;
        Point myPoint = objSender.Parent.Location;
        int iColIndex = objColorCtl.ColIndex;
        Color objColor = objColorCtl.Color;
        bool blnWithAutoColor = objColorCtl.WithAutoColor;
        // Moves the point down by the button height so the picker opens just below the color
        // swatch, in this control's coordinates.
        myPoint.Offset(0, objSender.Height);
        bool blnUpdate = SparkEdit.ColorPicker(myPoint, this, ref objColor, ref iColIndex, blnWithAutoColor);  // show the colorpicker dialog
        // The ref values are written back only when the picker reports an update; on cancel the
        // button keeps its color and index, and no change is signalled.
        if (blnUpdate) {
          objColorCtl.Color = objColor;
          objColorCtl.ColIndex = iColIndex;
          StateWasChanged();
        }
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    /// <summary>
    /// These accessors return the live controls, so callers such as DefaultSettings change the
    /// control state directly.
    /// </summary>
    public ctlButton ButtonColFirst {
      get { return this.btnColFirst; }
    }

    public ctlButton ButtonColLast {
      get { return this.btnColLast; }
    }

    public ctlButton ButtonColTrend {
      get { return this.btnColTrend; }
    }

    public ctlButton ButtonColMin {
      get { return this.btnColMin; }
    }

    public ctlButton ButtonColMax {
      get { return this.btnColMax; }
    }

    public CheckBox CheckFirst {
      get { return this.chkFirst; }
    }

    public CheckBox CheckLast {
      get { return this.chkLast; }
    }

    public CheckBox CheckTrend {
      get { return this.chkTrend; }
    }

    public CheckBox CheckMin {
      get { return this.chkMin; }
    }

    public CheckBox CheckMax {
      get { return this.chkMax; }
    }

    /// <summary>
    /// The inequality test ends the mirroring. Checking chkMin sets chkMax, whose handler then
    /// finds both boxes equal and stops instead of bouncing back.
    /// </summary>
    private void chkMin_CheckedChanged(object sender, EventArgs e) {
      try {
        if (this.chkMax.Checked != this.chkMin.Checked)
          this.chkMax.Checked = this.chkMin.Checked;
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    /// <summary>
    /// Mirrors chkMin_CheckedChanged, so changing either box leaves both with the same state.
    /// </summary>
    private void chkMax_CheckedChanged(object sender, EventArgs e) {
      try {
        if (this.chkMin.Checked != this.chkMax.Checked)
          this.chkMin.Checked = this.chkMax.Checked;
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }

    private void lnkValues_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      try {
        frmNumFormat dlg = new frmNumFormat();
        // Outside Excel the dialog's option to use the source cell format is disabled.
        if (this.WhichHost != WhichHostEnum.Excel) {
          dlg.DisableXLSourceCellFormat();
        }
        DialogResult enmDialogResult = dlg.ShowDialog();
        // On OK the format, the source-cell flag and the scale-down factor are copied into
        // FormatInfo and the change is signalled; on any other result the dialog values are
        // dropped.
        if (DialogResult.OK == enmDialogResult) {
          FormatInfo.NumberFormat = dlg.NumFormat;
          FormatInfo.UseSourceCellFormat = dlg.UseSourceCellFormat;
          FormatInfo.ScaleDownFactor = dlg.ScaleDownFactor;
          StateWasChanged();
        }
        dlg.Dispose();
      }
      catch (Exception ex) {
        Tracing.TraceException(ex);
      }
    }
    
    /// <summary>
    /// Expects this control to sit two levels below a SparkEdit. If the grandparent is not one, the
    /// as-cast gives null and the access throws, which lnkValues_LinkClicked traces before any
    /// dialog is shown.
    /// </summary>
    private WhichHostEnum WhichHost {
      get { return (this.Parent.Parent as SparkEdit).WhichHost; }
    }

  }
}
