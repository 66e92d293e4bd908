/*
 * A user control for a standard-deviation statistic setting: a spinner that accepts 0 to 9 in
 * steps of 0.1 with one decimal place, plus a colour button that opens a colour picker. The
 * constructor builds the designer layout first, then creates the tooltip, loads the localized
 * texts and attaches the handlers. Changes to either value are reported through StateWasChanged.
 * ReadSettings and WriteSettings keep both values under a registry subkey named "StdDev", and
 * LicenseCheck switches the whole panel on or off by product level.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace SparkEditor
{
    public class ctlStdDev : BaseCtl
    {
        private System.Windows.Forms.NumericUpDown numStdDev;
        /// <summary>
        /// Created in Initialize rather than by the designer, so it is not held in components and
        /// Dispose releases it separately.
        /// </summary>
        private System.Windows.Forms.ToolTip mobjTip = null;
        private Label lblStatistic;
        private ctlButton ctlColStdDev;
        private Label lblStdDev;

        private Color mobjColorStdDev;

        private double mdStdDev;
        private IContainer components = null;    

        public ctlStdDev()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because GetResources writes to the labels and
            // attaches the tooltip to numStdDev, which must already exist.
            Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The tooltip is not part of components, so disposing components would leave it alive
            // without this call.
            if (disposing && (mobjTip != null))
                mobjTip.Dispose();
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.numStdDev = new System.Windows.Forms.NumericUpDown();
            this.lblStatistic = new System.Windows.Forms.Label();
            this.ctlColStdDev = new SparkEditor.ctlButton();
            this.lblStdDev = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numStdDev)).BeginInit();
            this.SuspendLayout();
            // 
            // numStdDev
            // 
            this.numStdDev.DecimalPlaces = 1;
            this.numStdDev.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numStdDev.Location = new System.Drawing.Point(59, 3);
            this.numStdDev.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
            this.numStdDev.Name = "numStdDev";
            this.numStdDev.Size = new System.Drawing.Size(40, 20);
            this.numStdDev.TabIndex = 27;
            // 
            // lblStatistic
            // 
            this.lblStatistic.AutoSize = true;
            this.lblStatistic.Location = new System.Drawing.Point(1, 3);
            this.lblStatistic.Margin = new System.Windows.Forms.Padding(0);
            this.lblStatistic.Name = "lblStatistic";
            this.lblStatistic.Size = new System.Drawing.Size(47, 13);
            this.lblStatistic.TabIndex = 29;
            this.lblStatistic.Text = "statistics";
            this.lblStatistic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlColStdDev
            // 
            this.ctlColStdDev.Color = System.Drawing.Color.Black;
            this.ctlColStdDev.Location = new System.Drawing.Point(207, 5);
            this.ctlColStdDev.Name = "ctlColStdDev";
            this.ctlColStdDev.Size = new System.Drawing.Size(12, 12);
            this.ctlColStdDev.TabIndex = 30;
            // 
            // lblStdDev
            // 
            this.lblStdDev.AutoSize = true;
            this.lblStdDev.Location = new System.Drawing.Point(100, 3);
            this.lblStdDev.Name = "lblStdDev";
            this.lblStdDev.Size = new System.Drawing.Size(72, 13);
            this.lblStdDev.TabIndex = 31;
            this.lblStdDev.Text = "standard dev.";
            this.lblStdDev.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlStdDev
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblStdDev);
            this.Controls.Add(this.ctlColStdDev);
            this.Controls.Add(this.lblStatistic);
            this.Controls.Add(this.numStdDev);
            this.Name = "ctlStdDev";
            this.Size = new System.Drawing.Size(229, 23);
            ((System.ComponentModel.ISupportInitialize)(this.numStdDev)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void Initialize()
        {
            try
            {
                mobjTip = new System.Windows.Forms.ToolTip();
                mobjTip.ShowAlways = true;
                mobjTip.AutomaticDelay = 100;
                mobjTip.AutoPopDelay = 3000;

                // Runs after the tooltip is created, since GetResources calls SetToolTip on
                // mobjTip.
                GetResources();

                // Handlers are attached last, so the values set during designer setup do not
                // report a state change.
                InitEventHandlers();
            }
            catch (Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }

        private void InitEventHandlers()
        {
            try
            {
                numStdDev.ValueChanged += new EventHandler(numStdDev_ValueChanged);
                // The handler is attached to the inner Button of the ctlButton, so Button_Click
                // reaches the ctlButton through sender's Parent.
                ctlColStdDev.Button.Click += new EventHandler(Button_Click);
            }
            catch (Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }


        public void LicenseCheck()
        {
            try
            {
                // Below SPM the panel is disabled, and at SPM it is enabled. Higher
                // products leave Enabled as it already is.
                if (((int)SparkLines.License.Product < (int)SparkLines.Product.SPM))
                    this.Enabled = false;

                else if ((SparkLines.License.Product == SparkLines.Product.SPM))
                    this.Enabled = true;
            }
            catch (Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }

        private void Button_Click(object sender, EventArgs e)
        {
            try
            {
                // get the button
                Button objButton = sender as Button;

                // locate the colorpicker
                Point pt = objButton.Parent.Location;
                // Point is a value type, so Offset moves only this local copy. The picker opens
                // just below the ctlButton, in the coordinates of this control; for example, a
                // ctlButton at (207, 5) whose inner button is 12 high gives (207, 17).
                pt.Offset(0, objButton.Height);

                // the color, button owns
                Color clr = ((ctlButton)objButton.Parent).Color;

                // show the dialog
                bool bSelect = SparkEdit.ColorPicker(pt, this, ref clr);

                // did the user select a color
                if (bSelect)
                {
                    // assign the color to the button
                    ((ctlButton)objButton.Parent).Color = clr;

                    // notify about the state change
                    StateWasChanged();
                }
            }
            catch (Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        /// <summary>
        /// resets the settings of this control 
        /// to their default values
        /// </summary>
        public void DefaultSettings()
        {
            try
            {
                // assign the default values
                this.ctlColStdDev.Color = Color.FromArgb(190, 206, 224);
                // Setting Value raises ValueChanged when it actually changes, so resetting from a
                // non-zero value also calls StateWasChanged.
                numStdDev.Value = (Decimal)0.0;

                // redraw the symbol
                this.Invalidate(true);
            }
            catch (Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        /// <summary>
        /// CreateSubKey opens the subkey or creates it if it is missing. When a value is absent,
        /// the colour falls back to (190, 206, 224) and the spinner falls back to "1".
        /// </summary>
        public void ReadSettings(Microsoft.Win32.RegistryKey objKey)
        {
            try
            {
                // do we have a key to read
                if (objKey != null)
                {
                    // create or access the sub key
                    Microsoft.Win32.RegistryKey objSubKey = objKey.CreateSubKey("StdDev");

                    // we got the subkey
                    if (objSubKey != null)
                    {
                        // read the stdDev data
                        ctlColStdDev.Color = Color.FromArgb((Int32)objSubKey.GetValue("ColStdDev",
                            Color.FromArgb(190, 206, 224).ToArgb()));
                        
                        // Decimal.Parse reads the string that WriteSettings stored. If the stored
                        // number is above 9, setting Value throws, and the catch below traces the
                        // exception.
                        numStdDev.Value = (Decimal.Parse(objSubKey.GetValue("StdDev", "1").ToString()));
                        objSubKey.Close();
                    }
                }
            }
            catch (Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }

        public void WriteSettings(Microsoft.Win32.RegistryKey objKey)
        {
            try
            {
                // is the key set
                if (objKey != null)
                {
                    // create or access the storage of subkey data
                    Microsoft.Win32.RegistryKey objSubKey = objKey.CreateSubKey("StdDev");

                    // we got the subkey
                    if (objSubKey != null)
                    {
                        // store the stdDev data
                        objSubKey.SetValue("ColStdDev", this.ctlColStdDev.Color.ToArgb());
                        // The decimal is stored as text, for example 2.5 as "2.5", so ReadSettings
                        // can parse it back with Decimal.Parse.
                        objSubKey.SetValue("StdDev", this.numStdDev.Value.ToString());
                        objSubKey.Close();
                    }
                }
            }
            catch (Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }

        private void numStdDev_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Passes every spinner edit to BaseCtl's change notification, including changes
                // made by code.
                StateWasChanged();
            }
            catch (Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }

        public void GetResources()
        {
            try
            {
                this.lblStatistic.Text = Resources.GetString(800);
                this.lblStdDev.Text = Resources.GetString(801);

                // Any {0} placeholder in resource string 802 is replaced by a line break, so the
                // tooltip can span several lines.
                string sTip = string.Format(Resources.GetString(802), "\r\n");
                mobjTip.SetToolTip(this.numStdDev, sTip);
            }
            catch (Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }


        /// <summary>
        /// Reads the current colour straight from the button, so it always reflects the last pick
        /// or the last loaded setting.
        /// </summary>
        public System.Drawing.Color ColorStdDev
        {
            get { return ctlColStdDev.Color; }
        }
        /// <summary>
        /// Converts the spinner's decimal to double, for example 1.5m to 1.5.
        /// </summary>
        public double StdDev
        {
            get { return (double)numStdDev.Value; }
        }
        /// <summary>
        /// Exposes the colour button control itself, not just its colour.
        /// </summary>
        public ctlButton ButtonColor
        {
            get { return ctlColStdDev; }
        }
    }
}
