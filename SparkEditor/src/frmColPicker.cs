using System;
using System.Drawing;
using System.Windows.Forms;

using SparkLines;

namespace SparkEditor
{
	/// <summary>
	/// Colour picker over Excel's 56-colour palette, shown below the colour button that opened
	/// it. A click on a colour closes it with OK; ColIndex is then the palette index 1..56, or 0
	/// for automatic.
	/// </summary>
	public class frmColPicker : System.Windows.Forms.Form
	{
		#region Class Members

		private const int cColumns = 8;
		private const int cRows = 7;
		private const int cCell = 18;

		/// <summary>
		/// Excel's standard palette, index 1 first, as Excel writes colours: red in the low byte.
		/// </summary>
		private static readonly int[] mintDefaultColors = {
			0x000000, 0xFFFFFF, 0x0000FF, 0x00FF00, 0xFF0000, 0x00FFFF, 0xFF00FF, 0xFFFF00,
			0x000080, 0x008000, 0x800000, 0x008080, 0x800080, 0x808000, 0xC0C0C0, 0x808080,
			0xFF9999, 0x663399, 0xCCFFFF, 0xFFFFCC, 0x660066, 0x8080FF, 0xCC6600, 0xFFCCCC,
			0x800000, 0xFF00FF, 0x00FFFF, 0xFFFF00, 0x800080, 0x000080, 0x808000, 0xFF0000,
			0xFFCC00, 0xFFFFCC, 0xCCFFCC, 0x99FFFF, 0xFFCC99, 0xCC99FF, 0xFF99CC, 0x99CCFF,
			0xFF6633, 0xCCCC33, 0x00CC99, 0x00CCFF, 0x0099FF, 0x0066FF, 0x996666, 0x969696,
			0x663300, 0x669933, 0x003300, 0x003333, 0x003399, 0x663399, 0x993333, 0x333333};

		private System.Windows.Forms.Button btnAutomatic;
		private System.Windows.Forms.Button[] mbtnColors;
		private System.ComponentModel.IContainer components = null;

		private int mintColIndex = -1;
		private Color mobjColor = Color.Black;

		#endregion

		#region Constructors
		/// <summary>
		/// The location is in the parent's coordinates.
		/// </summary>
		public frmColPicker(Control objParent, Point objLocation)
		{
			InitializeComponent();
			Initialize(objParent, objLocation);
		}
		#endregion

		#region Initialization

		private void Initialize(Control objParent, Point objLocation)
		{
			try
			{
				mbtnColors = new Button[cColumns * cRows];
				for (int i = 0; i < mbtnColors.Length; i++)
				{
					Button btnColor = new Button();
					btnColor.FlatStyle = FlatStyle.Flat;
					btnColor.FlatAppearance.BorderColor = Color.Gray;
					btnColor.Size = new Size(cCell - 2, cCell - 2);
					btnColor.Location = new Point(2 + (i % cColumns) * cCell, 2 + (i / cColumns) * cCell);
					// The tag is the Excel palette index.
					btnColor.Tag = i + 1;
					btnColor.Click += new EventHandler(btnColor_Click);
					mbtnColors[i] = btnColor;
					Controls.Add(btnColor);
				}

				btnAutomatic.Click += new EventHandler(btnAutomatic_Click);
				KeyDown += new KeyEventHandler(frmColPicker_KeyDown);

				ShowAutomatic = false;

				if (objParent != null)
					Location = objParent.PointToScreen(objLocation);
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		/// <summary>
		/// Shows Excel's standard palette, for hosts without a workbook.
		/// </summary>
		public void InitColors()
		{
			try
			{
				Colors = mintDefaultColors;
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Frames the colour at ColIndex, or else the first palette colour equal to objColor.
		/// </summary>
		public void MarkColor(Color objColor)
		{
			try
			{
				int intMarked = mintColIndex - 1;
				if (intMarked < 0 || intMarked >= mbtnColors.Length)
				{
					for (int i = 0; i < mbtnColors.Length; i++)
					{
						if (mbtnColors[i].BackColor.ToArgb() == objColor.ToArgb())
						{
							intMarked = i;
							break;
						}
					}
				}

				for (int i = 0; i < mbtnColors.Length; i++)
				{
					mbtnColors[i].FlatAppearance.BorderColor = i == intMarked ? Color.Black : Color.Gray;
					mbtnColors[i].FlatAppearance.BorderSize = i == intMarked ? 2 : 1;
				}
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		#endregion

		#region Event Handlers

		private void btnColor_Click(object sender, EventArgs e)
		{
			try
			{
				Button btnColor = (Button)sender;
				mintColIndex = (int)btnColor.Tag;
				mobjColor = btnColor.BackColor;
				DialogResult = DialogResult.OK;
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		/// <summary>
		/// Automatic is index 0 and draws black, as SetColor reads it back.
		/// </summary>
		private void btnAutomatic_Click(object sender, EventArgs e)
		{
			try
			{
				mintColIndex = 0;
				mobjColor = Color.Black;
				DialogResult = DialogResult.OK;
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		private void frmColPicker_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Escape)
					DialogResult = DialogResult.Cancel;
			}
			catch(Exception err)
			{
				Tracing.TraceException(err);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Shows the "Automatic" button above the palette.
		/// </summary>
		public bool ShowAutomatic
		{
			set
			{
				try
				{
					btnAutomatic.Visible = value;
					int intTop = value ? btnAutomatic.Bottom : 0;
					for (int i = 0; i < mbtnColors.Length; i++)
						mbtnColors[i].Top = intTop + 2 + (i / cColumns) * cCell;
					ClientSize = new Size(cColumns * cCell + 2, intTop + cRows * cCell + 2);
				}
				catch(Exception err)
				{
					Tracing.TraceException(err);
				}
			}
		}

		/// <summary>
		/// The 56 palette colours as Excel gives them (SparkOffice.ExcelPaletteColors).
		/// </summary>
		public int[] Colors
		{
			set
			{
				try
				{
					for (int i = 0; i < mbtnColors.Length && i < value.Length; i++)
						mbtnColors[i].BackColor = SparkOffice.Int2Color(value[i]);
				}
				catch(Exception err)
				{
					Tracing.TraceException(err);
				}
			}
		}

		public int ColIndex
		{
			get
			{return mintColIndex;}
			set
			{mintColIndex = value;}
		}

		public Color Color
		{
			get
			{return mobjColor;}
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
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.btnAutomatic = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnAutomatic
			// 
			this.btnAutomatic.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAutomatic.Location = new System.Drawing.Point(2, 2);
			this.btnAutomatic.Name = "btnAutomatic";
			this.btnAutomatic.Size = new System.Drawing.Size(142, 20);
			this.btnAutomatic.TabIndex = 0;
			this.btnAutomatic.Text = "Automatic";
			// 
			// frmColPicker
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(146, 128);
			this.Controls.Add(this.btnAutomatic);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmColPicker";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
