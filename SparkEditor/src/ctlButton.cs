/*
 * A user control filled by one docked Button, whose Paint event is handled here to draw over the
 * button face. When ColIndex is 0 (Automatic), it writes the letter "A" at the top left. Otherwise
 * it fills an inset rectangle in Color, or in gray while the control is disabled. Color, ColIndex
 * and WithAutoColor are plain stored values; their setters only assign fields and do not ask for a
 * repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace SparkEditor
{
	/// <summary>
	/// Summary description for ctlButton.
	/// </summary>
	public class ctlButton : System.Windows.Forms.UserControl
	{
		#region "Class Members"

		private System.Windows.Forms.Button btnButton;

		/// <summary>
		/// Fill colour of the block, used only while the control is enabled.
		/// </summary>
		private Color mcolColor						= Color.Black;
		/// <summary>
		/// Starts at -1, so a new button draws the colour block rather than the "A". Only the value
		/// 0 counts as automatic.
		/// </summary>
		private int   mintColIndex					= -1;
		private bool  mbWithAutoColor				= false;
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region "Control Events"

		public ctlButton()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// The Paint event comes after the button has drawn its own face, so the block sits on
			// top of it.
			btnButton.Paint += new PaintEventHandler(btn_Paint);
		}
	
		
		private void btn_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

			try
			{
				if(!Automatic)
				{				
					int intMargin = 2;

					Color objColor  = Color.Gray;
					if (Enabled)
						objColor = Color;
					Brush brush  = new SolidBrush(objColor);

					Point[] curvePoints =  new Point[4];
					// Corners run top-left, bottom-left, bottom-right, top-right, taken from this
					// control's ClientRectangle, which matches the docked button. For the 80 x 80
					// default the points are (2,2), (2,76), (76,76) and (76,2). The right and
					// bottom insets are therefore 4 pixels, twice the left and top.
					curvePoints[0] = new Point(ClientRectangle.X+intMargin, ClientRectangle.Y+intMargin);
					curvePoints[1] = new Point(ClientRectangle.X+intMargin, ClientRectangle.Height-2*intMargin);
					curvePoints[2] = new Point(ClientRectangle.Width-2*intMargin, ClientRectangle.Height-2*intMargin);
					curvePoints[3] = new Point(ClientRectangle.Width-2*intMargin, ClientRectangle.Y+intMargin);

					e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
					// A tension of 0 makes the curve's segments straight, so this fills a plain
					// rectangle.
					e.Graphics.FillClosedCurve(brush, curvePoints, FillMode.Winding, 0f);
					brush.Dispose();
				}
				else
				{
					// Drawn in black with the control's Font, whether or not the control is
					// enabled.
					e.Graphics.DrawString("A",Font,Brushes.Black,0,-1);
				}

			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}


		#endregion

		#region "Properties"
		public Color Color
		{
			get
			{return mcolColor;}
			set
			{mcolColor = value;}
		}

		public System.Windows.Forms.Button Button
		{
			get
			{return btnButton;}
		}

		public bool Automatic
		{
			get
			{return (mintColIndex == 0);}
		}

		public int ColIndex
		{
			get
			{return mintColIndex;}
			set
			{mintColIndex = value;}
		}

		public bool WithAutoColor
		{
			get
			{return mbWithAutoColor;}
			set
			{mbWithAutoColor = value;}
		}



		#endregion

		#region "Dispose Events"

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
            this.btnButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnButton
            // 
            this.btnButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnButton.Location = new System.Drawing.Point(0, 0);
            this.btnButton.Name = "btnButton";
            this.btnButton.Size = new System.Drawing.Size(80, 80);
            this.btnButton.TabIndex = 0;
            this.btnButton.UseVisualStyleBackColor = true;
            // 
            // ctlButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnButton);
            this.Name = "ctlButton";
            this.Size = new System.Drawing.Size(80, 80);
            this.ResumeLayout(false);
		}
		#endregion
	}
}
