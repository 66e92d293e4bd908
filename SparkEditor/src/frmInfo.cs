/*
 * A small popup showing a message that closes on a click, when the mouse leaves it or its text
 * box, or when the mouse strays over 50 pixels on either axis. The 50 pixels are measured from the
 * mouse position at creation. That distance check runs in an application-wide message filter that
 * Initialize registers and Dispose removes, so the filter stays active until the form is disposed.
 * Setting Info replaces the text and recomputes the height to fit it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SparkEditor
{
	public class frmInfo : System.Windows.Forms.Form, IMessageFilter
	{
		#region Class Members

		/// <summary>
		/// Screen position of the mouse when the popup was created, the reference for the 50-pixel
		/// check.
		/// </summary>
		private System.Drawing.Point	mobjMouseLoc;
		private System.Windows.Forms.TextBox txtInfo;
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructors'
		public frmInfo()
		{
			InitializeComponent();
			Initialize();
		}
		#endregion

		#region Initialization

		private void Initialize()
		{
			try
			{
				txtInfo.Text = Resources.GetString(320);

				MouseLeave  += new EventHandler(CloseHandler);
				txtInfo.MouseLeave += new EventHandler(CloseHandler);
				txtInfo.Click += new EventHandler(CloseHandler);
				Click       += new EventHandler(CloseHandler);
				txtInfo.Enter += new EventHandler(txtInfo_Enter);

				mobjMouseLoc = Control.MousePosition;
				Application.AddMessageFilter(this);
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		#endregion

		#region Windows Procedures
		/// <summary>
		/// Sees the messages dispatched by the application's loop while registered, not only this
		/// form's, and returns false so each one is still processed as usual. Example: created with
		/// the mouse at (100, 100), a move to (151, 100) closes the popup, while (150, 150) does
		/// not.
		/// </summary>
		public bool PreFilterMessage (ref Message m) 
		{
			try
			{
				System.Diagnostics.Debug.WriteLine ("PreFilter: " + m.Msg.ToString());
				if (m.Msg == 512) // WM_MOUSEMOVE
				{
					int dist = 50;

					Point objPos = Control.MousePosition;
					if (Math.Abs(objPos.Y - mobjMouseLoc.Y) > dist || Math.Abs(objPos.X - mobjMouseLoc.X) > dist)
					{
						Close();
					}
				}
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}

			return false;
		}

		// Do not show selection
		private void txtInfo_Enter(object sender, System.EventArgs e)
		{
			try
			{
				// With no active control, the text box shows no caret or selected text.
				ActiveControl = null;
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		private void CloseHandler(object sender, EventArgs e)
		{
			try
			{
				Close();
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		#endregion

		#region Utilities
		
		/// <summary>
		/// Estimates the lines the text needs at the box's width and sets the form's height from
		/// them, plus the frame's height and 2 pixels. Example: text measuring 500 wide in a 229
		/// wide box gives 2.18 + 0.5, truncated to 2, plus 1, so 3 lines. At 14 pixels of text
		/// height each line takes 16, so the height is 48 plus the border.
		/// </summary>
		private void SetSize()
		{
			try
			{
				int intBorder = Height - ClientSize.Height + 2;

				Graphics g = txtInfo.CreateGraphics();
				SizeF objSize = g.MeasureString(txtInfo.Text, txtInfo.Font);
				g.Dispose();

				int iLines = (int)(objSize.Width/txtInfo.Width + 0.5) + 1;

				Height = (int)(iLines*(2.0F + objSize.Height)) + intBorder;
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		
		/// <summary>
		/// Same placement rule as ctlRange.GetInfoLocation, measured from this form's own client
		/// origin and height.
		/// </summary>
		private Point SetLocation(frmInfo objInfo)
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
		#endregion

		#region Properties

		public string Info
		{
			get
			{return txtInfo.Text;}
			// Only this setter resizes the form. Text put on txtInfo directly, as Initialize does,
			// keeps the designer height.
			set
			{
				txtInfo.Text = value;
				SetSize();
			}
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
				if(components != null)
					components.Dispose();
				// Pairs with the AddMessageFilter call in Initialize.
				Application.RemoveMessageFilter(this);
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            this.txtInfo.BackColor = System.Drawing.SystemColors.Info;
            this.txtInfo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtInfo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.txtInfo.Location = new System.Drawing.Point(0, 0);
            this.txtInfo.Multiline = true;
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.Size = new System.Drawing.Size(229, 72);
            this.txtInfo.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(229, 72);
            this.ControlBox = false;
            this.Controls.Add(this.txtInfo);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
