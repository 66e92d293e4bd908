/*
 * Provides the settings panel for the pie spark type: a numeric box whose value, divided by 100,
 * is read through Values, and a link label whose link color is the pie color. The constructor lays
 * out the child controls and then wires handlers, creates the tool tip and loads localized texts,
 * in that order because the texts include the link's tool tip. The color is kept under a "Pie"
 * subkey of a registry key the caller supplies. Changes reach the host through the StateChanged,
 * ValueChanged and ControlKeyPressed events.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SparkLines
{
 public class ctlPie : System.Windows.Forms.UserControl
  {
   // Delegates
   public delegate void StateChangedHandler(object sender,StateEventArgs objArgs);
   /// <summary>
   /// Raised after a new color is accepted in the color dialog.
   /// </summary>
   public event StateChangedHandler StateChanged;

   public delegate void ValueChangedHandler(object sender, ValueEventArgs objArgs);
   /// <summary>
   /// Raised on each value change and on each key release in the box, with a new ValueEventArgs
   /// that carries no data set here, so the host reads Values itself.
   /// </summary>
   public event ValueChangedHandler ValueChanged;

   public delegate void ControlKeyHandler(object sender,KeyEventArgs objArgs);
   /// <summary>
   /// Raised for F1 and F11 from the link or the box, with that child control as sender.
   /// </summary>
   public event ControlKeyHandler ControlKeyPressed;

   private System.Windows.Forms.NumericUpDown numValue;
   private System.Windows.Forms.LinkLabel lnkColor;
   private System.Windows.Forms.Label lblValues;
   private System.Windows.Forms.ToolTip mobjTip;

   private System.ComponentModel.Container components = null;

   public ctlPie()
   {
    InitializeComponent();
    Initialize();
   }

   protected override void Dispose( bool disposing )
   {
    if( disposing )
    {
     if (components != null) 
     {
      components.Dispose();
     }
     // The tool tip is not in components, so it is disposed here.
     if (mobjTip != null) mobjTip.Dispose();
    }
    base.Dispose( disposing );
   }

 #region Component Designer generated code
   private void InitializeComponent()
   {
    this.numValue = new System.Windows.Forms.NumericUpDown();
    this.lnkColor = new System.Windows.Forms.LinkLabel();
    this.lblValues = new System.Windows.Forms.Label();
    ((System.ComponentModel.ISupportInitialize)(this.numValue)).BeginInit();
    this.SuspendLayout();
    // 
    // numValue
    // 
    this.numValue.Location = new System.Drawing.Point(5, 24);
    this.numValue.Name = "numValue";
    this.numValue.Size = new System.Drawing.Size(120, 21);
    this.numValue.TabIndex = 0;
    this.numValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.numValue.ValueChanged += new System.EventHandler(this.numValue_ValueChanged);
    this.numValue.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numValue_KeyUp);
    // 
    // lnkColor
    // 
    this.lnkColor.ActiveLinkColor = System.Drawing.Color.Black;
    this.lnkColor.AutoSize = true;
    this.lnkColor.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
    this.lnkColor.LinkColor = System.Drawing.Color.Black;
    this.lnkColor.Location = new System.Drawing.Point(4, 48);
    this.lnkColor.Name = "lnkColor";
    this.lnkColor.Size = new System.Drawing.Size(32, 13);
    this.lnkColor.TabIndex = 1;
    this.lnkColor.TabStop = true;
    this.lnkColor.Text = "Color";
    this.lnkColor.VisitedLinkColor = System.Drawing.Color.Black;
    // 
    // lblValues
    // 
    this.lblValues.AutoSize = true;
    this.lblValues.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    this.lblValues.Location = new System.Drawing.Point(4, 4);
    this.lblValues.Name = "lblValues";
    this.lblValues.Size = new System.Drawing.Size(42, 13);
    this.lblValues.TabIndex = 6;
    this.lblValues.Text = "Values:";
    this.lblValues.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // ctlPie
    // 
    this.Controls.Add(this.lnkColor);
    this.Controls.Add(this.numValue);
    this.Controls.Add(this.lblValues);
    this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    this.Name = "ctlPie";
    this.Size = new System.Drawing.Size(404, 304);
    ((System.ComponentModel.ISupportInitialize)(this.numValue)).EndInit();
    this.ResumeLayout(false);
    this.PerformLayout();

   }
  #endregion

   /****************************************************************/

   private void Initialize()
    {
     try
      {
       SetEventHandlers();
       InitToolTips();
       GetResources();
      } catch (Exception ex) { Tracing.TraceException(ex); }
    }

   /// <summary>
   /// Only the licence level changes the control: below SPM the value box is disabled, at SPM it is
   /// turned back on, and at any other level it is left as it is.
   /// </summary>
   public void LicenseCheck()
    {
     try
      {
       if (License.Product < Product.SPM)
        {
         numValue.Enabled = false;
        }
       else if (License.Product == Product.SPM)
        {
         if (!numValue.Enabled) numValue.Enabled = true;
        }
      } catch (Exception  ex) { Tracing.TraceException(ex); }
    }

   /// <summary>
   /// GetResources needs mobjTip from InitToolTips; if it is missing, the exception is traced and
   /// the tool tip text is not set.
   /// </summary>
   public void GetResources()
    {
     try
      {
       lblValues.Text = Resources.GetString(102);
       lnkColor.Text = Resources.GetString(123);
       mobjTip.SetToolTip(lnkColor,Resources.GetString(144));
      } 
     catch (Exception ex) { Tracing.TraceException(ex); }
    }

   private void InitToolTips()
    {
     try
      {
       if (mobjTip == null) mobjTip = new ToolTip();
       mobjTip.ShowAlways = true;
       // AutomaticDelay also derives the tool tip's other delays from this 100 ms value.
       mobjTip.AutomaticDelay = 100;
      } catch (Exception ex) { Tracing.TraceException(ex); }
    }

   private void SetEventHandlers()
    {
     try
      {
       lnkColor.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkColor_LinkClicked);
       lnkColor.KeyDown += new KeyEventHandler(FocusableControls_KeyDown);
       numValue.KeyDown += new KeyEventHandler(FocusableControls_KeyDown);
      } 
     catch (Exception ex) { Tracing.TraceException(ex); }
    }

   /****************************************************************/

   public void ReadSettings(Microsoft.Win32.RegistryKey objKey)
    {
     // Reads the registry
     try
      {
       if (objKey != null)
        {
         // CreateSubKey opens the subkey or creates it if missing, so a fresh key yields the black
         // default; a stored value that is not an int makes the cast throw, and the color stays as
         // it was.
         Microsoft.Win32.RegistryKey  objSubKey = objKey.CreateSubKey("Pie");
         lnkColor.LinkColor = Color.FromArgb((int)objSubKey.GetValue("Color", Color.Black.ToArgb() ));
         objSubKey.Close();
        }
      } 
     catch (Exception ex) { Tracing.TraceException(ex); }
    }

   public void WriteSettings(Microsoft.Win32.RegistryKey objKey)
    {
     // Writes into the RegistryKey
     try
      {
       if (objKey != null) 
        {
         Microsoft.Win32.RegistryKey objSubKey = objKey.CreateSubKey("Pie");
         // The color is stored as its ARGB int, the form ReadSettings casts back.
         objSubKey.SetValue("Color",lnkColor.LinkColor.ToArgb());
         objSubKey.Close();
        }
      } 
     catch (Exception ex) { Tracing.TraceException(ex); }
    }

   public void DefaultSettings()
    {
     // Set Colors to Default
     try
      {
       lnkColor.LinkColor = Color.Black;
      } 
     catch (Exception ex) { Tracing.TraceException(ex); }
    }

   /****************************************************************/

   private void numValue_ValueChanged(object sender, System.EventArgs e)
     {
      // Generate Fire event
      try
       {
        ValueEventArgs e1 = new ValueEventArgs();
        ValueChanged(this,e1);
       } 
      catch (Exception ex) { Tracing.TraceException(ex); }
     }

   /// <summary>
   /// Key releases also raise ValueChanged, so the host hears of typing and not only of committed
   /// value changes.
   /// </summary>
   private void numValue_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
     // Generate Fire event
     try
      {
       ValueEventArgs e1 = new ValueEventArgs();
       ValueChanged(this,e1);
      } 
     catch (Exception ex) { Tracing.TraceException(ex); }
    }

   public string Values
    {
     get
       { 
        // String Format - Values
        decimal  decValue = numValue.Value/new decimal (100);
        return decValue.ToString();
       }
    }  

   public Color  ColorPie
    {
     get {return lnkColor.LinkColor;}
    }

   private void lnkColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
     try
      {
       ColorDialog  objColors = new ColorDialog();
       if (DialogResult.OK == objColors.ShowDialog())
        {
         LinkLabel  objLink = (LinkLabel)sender;
         // Both link colors are set so the label shows the chosen color even while clicked; a
         // cancelled dialog changes nothing and raises no event.
         objLink.LinkColor = objLink.ActiveLinkColor = objColors.Color;
         StateEventArgs e1 = new StateEventArgs();
         StateChanged(this,e1);
        }
       objColors.Dispose();
      } 
     catch (Exception ex) { Tracing.TraceException(ex); }
    }

    private void FocusableControls_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
     {
      // Checks the Escape Key, Tab + Shift Keys + Help
      try
       {
        // Only F1 and F11 are forwarded; every other key is left to normal handling.
        switch (e.KeyCode)
         {
          case System.Windows.Forms.Keys.F1:
          case System.Windows.Forms.Keys.F11:
                  ControlKeyPressed(sender, e);
                  break;
         }
       } 
      catch (Exception ex) { Tracing.TraceException(ex); }
     }
  }
}
