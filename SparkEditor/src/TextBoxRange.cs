/*
 * Rewrites the clipboard before each paste into this text box. WndProc catches WM_PASTE, and
 * ConvertCRLFs swaps every CR-LF pair in the clipboard's Unicode text for a space and puts the
 * result back on the clipboard. The base handler then pastes that rewritten text.
 */
using System;

using System.Windows.Forms;

namespace SparkEditor
{
    public class TextBoxRange: TextBox
    {
        #region Class Members

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructors
        public TextBoxRange()
        {
            InitializeComponent();
        }
        #endregion

        #region Windows Procedure

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            bool bCancel = false;

            try
            {
                int intMsg = m.Msg;
                switch (intMsg)
                {
                    case 0x00000302:  // WM_PASTE from WinUser.h
                        bCancel = ConvertCRLFs();
                        break;
                }
                if (!bCancel)
                    base.WndProc(ref m);
            }
            catch (Exception err)
            {
                Tracing.TraceException(err);
            }
        }

        private bool ConvertCRLFs()
        {
            bool bCancel = false;

            try
            {
                IDataObject iData = Clipboard.GetDataObject();
                string strText = (String)iData.GetData(DataFormats.UnicodeText);

                // Example: "A1\r\nB2" becomes "A1 B2". A lone \r or \n is left as it is.
                strText = strText.Replace("\r\n", " ");

                // The clipboard keeps the rewritten text after the paste as well.
                Clipboard.SetDataObject(strText);
            }
            catch (Exception err)
            {
                Tracing.TraceException(err);
            }

            // This is false on every path, so WndProc passes every paste on. When the clipboard
            // holds no Unicode text, the cast gives null and Replace throws. The exception is
            // traced and the paste goes on with the clipboard unchanged.
            return bCancel;
        }

        #endregion

        #region Clean up

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TextBoxRange
            // 
            this.ResumeLayout(false);

        }
        #endregion
    }
}
