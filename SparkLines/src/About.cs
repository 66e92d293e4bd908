/*
 * Builds an About dialog. It fills its labels from numbered resource strings, picks the program
 * label by License.Product, and shows the version read from the executing assembly's full name. It
 * also loads an RTF text from the assembly's folder. The dialog closes on the Close link or on
 * Escape. Links clicked in the RTF text are opened with Process.Start, and text that looks like an
 * e-mail address gets a mailto: prefix. The constructor runs InitializeComponent and then
 * Initialize, which calls GetResources, so the controls exist before they are filled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace SparkLines
{
	/// <summary>
    /// Summary description for About.
	/// </summary>
    internal class About : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.RichTextBox rtbReadMe;
        private System.Windows.Forms.LinkLabel lnkClose;
        private System.Windows.Forms.Label lblProgram;
        private System.Windows.Forms.PictureBox picTop;
        private System.ComponentModel.Container components = null;
        private string _LocalPath = null;

        /// <summary>
        /// Setting PathToFile loads the RTF file from the given folder and replaces what
        /// GetResources loaded from the assembly folder. A null value is ignored, and there is no
        /// getter.
        /// </summary>
        public string PathToFile
        {
            set
            {
                if (value != null)
                {
                    _LocalPath = value;
                    rtbReadMe.LoadFile(Path.Combine(_LocalPath,"Pelmerel.rtf"));
                }
            }
        }
		#region Constructor

		/// <summary>
		/// Default Constructor
		/// </summary>
        public About()
		{
			InitializeComponent();

            // Must come after InitializeComponent, because GetResources writes into the controls
            // created there.
            Initialize();
		}
		#endregion
		#region Initialization

        public void Initialize()
        {
            GetResources();
        }
        #endregion
		#region Component Standard Code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
		{
            // Only the designer container is disposed here; the controls in Controls are disposed
            // by base.Dispose.
            if (disposing)
			{
                if (components != null)
				{
                    components.Dispose();
				}
			}
            base.Dispose(disposing);
		}
        #region Component Designer generated code
		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
		{
            this.lblVersion = new System.Windows.Forms.Label();
            this.rtbReadMe = new System.Windows.Forms.RichTextBox();
            this.lnkClose = new System.Windows.Forms.LinkLabel();
            this.lblProgram = new System.Windows.Forms.Label();
            this.picTop = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            //
            // lblVersion
            //
            this.lblVersion.AutoSize = true;
            this.lblVersion.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersion.ForeColor = System.Drawing.Color.Black;
            this.lblVersion.Location = new System.Drawing.Point(20, 90);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(106, 19);
            this.lblVersion.TabIndex = 13;
            this.lblVersion.Text = "Version 2.0.1.0";
            //
            // rtbReadMe
            //
            this.rtbReadMe.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rtbReadMe.BackColor = System.Drawing.SystemColors.Control;
            this.rtbReadMe.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbReadMe.Location = new System.Drawing.Point(20, 130);
            this.rtbReadMe.Name = "rtbReadMe";
            this.rtbReadMe.ReadOnly = true;
            this.rtbReadMe.Size = new System.Drawing.Size(320, 154);
            this.rtbReadMe.TabIndex = 12;
            this.rtbReadMe.Text = "rtbReadMe";
            this.rtbReadMe.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rtbReadMe_KeyDown);
            this.rtbReadMe.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.rtbReadMe_LinkClicked);
            //
            // lnkClose
            //
            this.lnkClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkClose.AutoSize = true;
            this.lnkClose.BackColor = System.Drawing.SystemColors.Control;
            this.lnkClose.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkClose.LinkColor = System.Drawing.Color.Blue;
            this.lnkClose.Location = new System.Drawing.Point(308, 292);
            this.lnkClose.Name = "lnkClose";
            this.lnkClose.Size = new System.Drawing.Size(31, 17);
            this.lnkClose.TabIndex = 11;
            this.lnkClose.TabStop = true;
            this.lnkClose.Text = "Close";
            this.lnkClose.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lnkClose.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkClose_LinkClicked);
            //
            // lblProgram
            //
            this.lblProgram.AutoSize = true;
            this.lblProgram.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProgram.ForeColor = System.Drawing.Color.Black;
            this.lblProgram.Location = new System.Drawing.Point(20, 60);
            this.lblProgram.Name = "lblProgram";
            this.lblProgram.Size = new System.Drawing.Size(85, 19);
            this.lblProgram.TabIndex = 14;
            this.lblProgram.Text = "SparkMaker";
            //
            // picTop
            //
            this.picTop.Location = new System.Drawing.Point(0, 0);
            this.picTop.Name = "picTop";
            this.picTop.Size = new System.Drawing.Size(355, 43);
            this.picTop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picTop.TabIndex = 15;
            this.picTop.TabStop = false;
            //
            // About
            //
            this.AcceptButton = this.lnkClose;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.lnkClose;
            this.ClientSize = new System.Drawing.Size(356, 326);
            this.Controls.Add(this.picTop);
            this.Controls.Add(this.lblProgram);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lnkClose);
            this.Controls.Add(this.rtbReadMe);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.DockPadding.Bottom = 9;
            this.DockPadding.Top = 9;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Splash";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About SparkMaker";
            this.TopMost = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.About_KeyDown);
            this.ResumeLayout(false);

        }
         #endregion

        #endregion

        #region Events
        /// <summary>
        /// Closing the about window
        /// </summary>
        private void lnkClose_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Close();
        }
        #endregion

        #region Resources

        /// <summary>
        /// Get Resources
        /// </summary>
        private void GetResources()
        {
            // All steps share one try, so a failure such as a missing RTF file skips the remaining
            // steps and is only traced. Later controls then keep their designer values.
            try
            {
                lnkClose.Text = Resources.GetString(115);
                // SPM selects string 116, SPML selects 118, and any other Product selects 117.
                if (License.Product == Product.SPM)
                    lblProgram.Text = Resources.GetString(116);
                else if (License.Product == Product.SPML)
                    lblProgram.Text = Resources.GetString(118);
                else
                    lblProgram.Text = Resources.GetString(117);

                String strAppName = System.Reflection.Assembly.GetExecutingAssembly().FullName ;
                String [] Values = strAppName.Split(",".ToCharArray());
                if (Values != null && Values.Length >1)
                {
                    String strVer = Values[1];
                    int indi = strVer.IndexOf("=");
                    if (indi == -1)indi =0;
                    strVer = strVer.Substring(indi+1,strVer.Length - indi - 1);
                    lblVersion.Text = "Version: " + strVer;
                }
                picTop.Image = Resources.GetImage("About");

                String rtfPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // Keeps the folder up to and including the last directory separator, so
                // "...\Addin.dll" becomes "...\Pelmerel.rtf".
                int i = rtfPath.LastIndexOf(Path.DirectorySeparatorChar) + 1;
                rtfPath = rtfPath.Substring(0, i) + "Pelmerel.rtf";
                rtbReadMe.LoadFile(rtfPath);

                // Right-aligns the Close link with the RTF box. This runs after the link's text
                // was replaced at the start, so it uses the auto-sized width of the new text.
                lnkClose.Left = rtbReadMe.Right - lnkClose.Width;

            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        /// <summary>
        /// Links to the wide world
        /// </summary>
        private void rtbReadMe_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
        {
            try
            {
                // The wait cursor covers Process.Start, and the finally block restores the default
                // cursor even when the launch throws.
                Cursor.Current = Cursors.WaitCursor;
                String strLink = e.LinkText;
                if (strLink.IndexOf("@") > 0 && !strLink.StartsWith("mailto:"))strLink = "mailto:" + strLink;

                Process.Start(strLink);
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion

        #region Code

        /// <summary>
        /// Forwards key presses from the RTF box to the form handler, so Escape closes the dialog
        /// even while the box has focus.
        /// </summary>
        private void rtbReadMe_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                About_KeyDown(sender,e);
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        private void About_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                // Only Escape acts here; every other key is ignored.
                if (e.KeyCode == Keys.Escape)Close();
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }

        /// <summary>
        /// Event for the Text Box
        /// Support escape key
        /// </summary>
        private void txtAbout_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                About_KeyDown(sender,e);
            }
            catch (System.Exception er)
            {
                Tracing.TraceException(er);
            }
        }
        #endregion

    }
}
