/*
 * Shows an about dialog whose caption, close-link text, program name and header image come from
 * Resources, and whose version line is parsed from the running assembly's full name. The
 * constructor builds the controls and then runs GetResources, which also loads a culture-specific
 * RTF file from the assembly's folder into the read-only text box. Links clicked in that text are
 * started through the shell, with bare e-mail addresses turned into mailto links. The Close link,
 * or Escape pressed in the form or in the text box, closes the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Resources;

namespace SparkEditor
{
    internal class About : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.RichTextBox rtbReadMe;
        private LinkLabel lnkClose;
        private Label lblProgram;
        private PictureBox picTop;
        private string _LocalPath = null;
        private System.ComponentModel.Container components = null;

        public About()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Initialize has to run after InitializeComponent, because GetResources writes into
            // the controls created there.
            Initialize();
        }
        #region Initialize
        public void Initialize()
        {
            GetResources();
        }
        #endregion
        #region Delete
        protected override void Dispose(bool disposing)

        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion
        #region Windows Form Designer generated code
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
            this.lblVersion.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
            this.lblProgram.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
            // Splash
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
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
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
        #region Load About File
        private void LoadAboutFile(string strPath)
        {
            try
            {
                // Culture "de" picks the German RTF and any other culture picks the default one,
                // both resolved against the folder that GetResources takes from the assembly's
                // location. If LoadFile throws, for example on a missing file, the exception is
                // traced and the text box keeps its previous contents.
                if (Resources.Culture == "de")
                    rtbReadMe.LoadFile(Path.Combine(strPath, "Pelmerel_DE.rtf"));
                else
                    rtbReadMe.LoadFile(Path.Combine(strPath, "Pelmerel.rtf"));

            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        # region Events
        #region lnkClose_LinkClicked

        private void lnkClose_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            this.Close();
        }
        #endregion
        #region GetResources
        /// <summary>
        /// GetResources
        /// </summary>
        private void GetResources()
        {
            try
            {
                this.Text = Resources.GetString(401);
                this.lnkClose.Text = Resources.GetString(400);

                // The program label depends on the licensed product: resource 140 for SPM, 142 for
                // SPML, and 141 for any other product.
                if (SparkLines.License.Product == SparkLines.Product.SPM)
                    this.lblProgram.Text = Resources.GetString(140);
                else if (SparkLines.License.Product == SparkLines.Product.SPML)
                    this.lblProgram.Text = Resources.GetString(142);
                else
                    this.lblProgram.Text = Resources.GetString(141);

                // An assembly full name has the form "Name, Version=a.b.c.d, Culture=...,
                // PublicKeyToken=...", so the second comma-separated field holds the version with
                // a leading space.
                string asm = Assembly.GetExecutingAssembly().FullName;

                string[] split = asm.Split(",".ToCharArray());
                if (split != null && split.Length > 1)
                {
                    string ver = split[1];
                    int pos = ver.IndexOf("=");

                    if (pos == -1)
                        pos = 0;

                    ver = ver.Substring(pos + 1, ver.Length - pos - 1);

                    lblVersion.Text = "Version: " + ver;
                }

                picTop.Image = Resources.GetImage("About");

                string strPath = Assembly.GetExecutingAssembly().Location;
                // Keeps everything up to and including the last directory separator, so
                // Path.Combine can append the RTF name. With none, position is 0 and the file name
                // is used as given.
                int position = strPath.LastIndexOf(Path.DirectorySeparatorChar) + 1;
                strPath = strPath.Substring(0, position);


                LoadAboutFile(strPath);

                // The Close link is AutoSize and has just received its text from resources, so its
                // width may have changed; this keeps its right edge flush with the text box.
                lnkClose.Left = rtbReadMe.Right - lnkClose.Width;
            }

            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #region Link Clicked
        private void rtbReadMe_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                string strPath = e.LinkText;

                // Text with "@" after its first character, such as a bare e-mail address, gets a
                // mailto: prefix so the shell opens a mail program. An "@" at position 0, or text
                // already starting with mailto:, is left alone.
                if (strPath.IndexOf("@") > 0 && !strPath.StartsWith("mailto:"))
                    strPath = "mailto:" + strPath;

                System.Diagnostics.Process.Start(strPath);
            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }
        #endregion
        #region rtbReadMe_KeyDown
        /// <summary>
        /// The read-only text box takes key presses while it has focus, so they are forwarded here
        /// to let Escape close the dialog from there too.
        /// </summary>
        private void rtbReadMe_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                About_KeyDown(sender, e);
            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #region KeyDown Events
        private void About_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Escape)
                    this.Close();
            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }

        private void txtAbout_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                About_KeyDown(sender, e);
            }
            catch (System.Exception exc)
            {
                Tracing.TraceException(exc);
            }
        }
        #endregion
        #endregion
    }
}
