/*
 * Shows an image in a picture box that sizes itself to that image, inside a white panel that
 * scrolls automatically. Scrollbar compares the picture's width with the panel's on each read.
 * SetHeight uses that result to choose the control's height.
 */
using System;
using System.Windows.Forms;

namespace SparkEditor
{
    public partial class ctlPreview : System.Windows.Forms.UserControl
    {
        #region Class Members

		private bool mbScrollbar = false;

        #endregion

		#region Constructors
		public ctlPreview()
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
				pnlPicture.ClientSizeChanged += new EventHandler(pnlPicture_ClientSizeChanged);
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Keeps mbScrollbar in step with the same comparison, rerun whenever the panel's client
		/// area changes size.
		/// </summary>
		private void pnlPicture_ClientSizeChanged(object sender, EventArgs e)
		{
			try 
			{
				if (picBox.Width > pnlPicture.Width)
				{
					mbScrollbar = true;
				}
				else
				{
					mbScrollbar = false;
				}
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}
		#endregion

		#region Properties
		public bool Scrollbar
		{
			get
			{return picBox.Width > pnlPicture.Width;}
		}

		public PictureBox PicBox
		{
			get
			{return picBox;}
		}
		#endregion

		#region Utilities
		/// <summary>
		/// Uses 52 pixels when the picture is wider than the panel, else the designer's 34. The
		/// panel is anchored on all four sides, so the 18 extra pixels go to it. That leaves room
		/// for the horizontal scroll bar that AutoScroll shows in that case.
		/// </summary>
		public void SetHeight()
		{
			try 
			{
				if (Scrollbar)
					Height = 52;
				else
					Height = 34;
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}
		#endregion
	}
}
