/*
 * Renders a Spark series into an EMF+ metafile image. GenerateMeta first has MeasureSpark size the
 * spark area from the value count and type and measure each enabled legend string. The nested
 * SparkCoord struct then places those strings left to right, and the canvas size follows from that
 * layout. GenerateMeta fills the background and draws the legend, then the bar, line/point or
 * horizontal-bar graphic. The drawing methods read positions stored in mobjSparkCoord and
 * mrectSpark, so MeasureSpark must run before them; most methods catch their own exceptions and
 * report them through Tracing.TraceException instead of throwing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SparkLines
{
	/// <summary>
	/// Carries no data beyond the base EventArgs; the two classes below are built the same way.
	/// </summary>
	public class StateEventArgs : EventArgs
	{
		#region public and protected members
		public StateEventArgs(){}
		#endregion
	}

	public class ValueEventArgs : EventArgs
	{
		#region public and protected members
		public ValueEventArgs(){}
		#endregion
	}

	public class InsertEventArgs : EventArgs
	{
		#region public and protected members
		public InsertEventArgs(){}
		#endregion
	}

	/// <summary>
	/// Builds the sparkline image; a Spark must be assigned, through the constructor or the Spark
	/// property, before GenerateMeta is called, because every measuring and drawing step reads it.
	/// </summary>
	public class SparkImageNoFont
	{
		#region public and protected members
		/// <summary>
		/// Leaves the Spark null; set the Spark property before calling GenerateMeta.
		/// </summary>
		public SparkImageNoFont()
		{
			Defaults();
		}
		public	SparkImageNoFont(Spark objSpark)
		{
			mobjSpark = objSpark;
			Defaults();
		}
		public Spark Spark
		{
			get{return mobjSpark;}
			set{mobjSpark = value;}
		}
		/// <summary>
		/// Sets bar width and gap to 2 and 2, the spark origin to (2,2) and both background colors
		/// to white, replacing the field initializers. For the four bar types AdjustBarSettings
		/// replaces the bar sizes again during measuring, so BarWidth and BarSpace values set by a
		/// caller only last for the other types.
		/// </summary>
		private void Defaults()
		{
			try
			{
				mintBarWidth = 2;
				mintBarSpace = 2;
				mpntSparkLoc = new Point(2,2);
				mcolCanvas = Color.White;
				mcolSpark = Color.White;
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}
		/// <summary>
		/// Measures, then records the drawing into a metafile whose frame is mrectCanvas in pixels,
		/// using the HDC of g as reference device. When g is null a throwaway PictureBox supplies a
		/// Graphics, which is disposed here; a caller's g is never disposed. Returns null if a
		/// failure comes before the metafile exists; otherwise the metafile is returned even if
		/// drawing stopped partway.
		/// </summary>
		public System.Drawing.Image GenerateMeta(Graphics g)
		{
			System.Drawing.Imaging.Metafile objMeta = null;
			PictureBox p = null;
			IntPtr h = IntPtr.Zero;
			Graphics grfx = null;
			try
			{
				if(g == null)
				{
					p = new PictureBox();
					g = p.CreateGraphics();
				}
				// Must run before the metafile is created: it sets mrectCanvas, whose size becomes
				// the metafile frame, and the legend positions used below.
				MeasureSpark(g);
				// The HDC stays held until every drawing call on grfx is done. If an exception is
				// thrown first, the finally below still releases it.
				h = g.GetHdc();
				// EmfPlusDual records both EMF+ and plain EMF records into the same metafile.
				objMeta = new System.Drawing.Imaging.Metafile(h, mrectCanvas, System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusDual);
				grfx = Graphics.FromImage(objMeta);
				grfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
				grfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				grfx.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
				grfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
				grfx.TextContrast = 0;
				// The whole canvas gets mcolCanvas, then SparkRect, which spans from the left pad
				// to the right end of the legend row, gets mcolSpark.
				using(Brush objBrush = new SolidBrush(mcolCanvas)) grfx.FillRectangle(objBrush, mrectCanvas);
				using(Brush objBrush = new SolidBrush(mcolSpark)) grfx.FillRectangle(objBrush, mobjSparkCoord.SparkRect);
				// Antialiasing applies to legend text and to lines and points; DrawBar and
				// DrawHorBar switch it back off for sharp rectangle edges.
				grfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				// With no values only the background is recorded; the legend is skipped as well.
				if(mobjSpark.Count > 0)
				{
					DrawLegend(SparkLegend.First, mobjSparkCoord, grfx);
					switch(mobjSpark.SparkType)
					{
						case SparkTypeEnum.Bar:
						case SparkTypeEnum.BarOutline:
						case SparkTypeEnum.BarNarrow:
						case SparkTypeEnum.BarNarrowOutline:
							DrawBar(grfx);
							break;
						case SparkTypeEnum.Line:
						case SparkTypeEnum.Points:
						case SparkTypeEnum.LinePoints:
							DrawLine(grfx);
							break;
						case SparkTypeEnum.HorBar:
						case SparkTypeEnum.HorBarOutline:
							DrawHorBar(grfx);
							break;
					}
				}
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
			finally
			{
				// Disposing grfx ends recording into the metafile; it happens before the HDC the
				// metafile was created against is released.
				if(grfx != null)
					grfx.Dispose();
				if(h != IntPtr.Zero)
					g.ReleaseHdc(h);
				// p is only set when g was created above, so only that Graphics is disposed here.
				if(p != null)
				{
					g.Dispose();
					p.Dispose();
				}
			}
			return objMeta;
		}
		#endregion
		#region private and protected members
		private Spark mobjSpark;
		/// <summary>
		/// Holds one rectangle per legend element plus the spark graphic, in the order First,
		/// Spark, Last, Trend, BO, Min, Sep, Max, BC. MeasureSpark clears it, stores sizes, then
		/// calls PositionRects; because it is a struct, DrawLegend receives a copy.
		/// </summary>
		private struct SparkCoord
		{
			private const int intPadRight = 2;
			private const int intPadLeft = 2;
			private const int intPadTop = 2;
			private const int intPadBot = 2;
			/// <summary>
			/// Right edge of the last non-empty element among BC, Trend, Last and Spark, plus the
			/// right pad; rectFirst is not consulted. Example: First 20 wide, spark 30, Last 15,
			/// nothing else: Last sits at X 52, so the width is 52 + 15 + 2 = 69. When all four are
			/// empty the result is just 2.
			/// </summary>
			public int Width
			{
				get
				{
					int intWidth = 0;
					try
					{
						if(rectBC.Width != 0)
						{
							intWidth = rectBC.X + rectBC.Width;
						}
						else if (rectTrend.Width != 0)
						{
							intWidth = rectTrend.X + rectTrend.Width;
						}
						else if (rectLast.Width != 0)
						{
							intWidth = rectLast.X + rectLast.Width;
						}
						else  if (rectSpark.Width != 0)
						{
							intWidth = rectSpark.X + rectSpark.Width;
						}
						intWidth += intPadRight;
					}
					catch(Exception ex)
					{
						Tracing.TraceException(ex);
					}
					return intWidth;
				}
			}
			/// <summary>
			/// Fixed at 24: the 20-pixel spark row plus top and bottom pads.
			/// </summary>
			public int Height
			{
				get
				{
					return intPadTop + 20 + intPadBot;
				}
			}
			/// <summary>
			/// Chains X positions from the left pad, each element starting where the previous one
			/// ends, so a zero-width element takes no space and the next one shares its X.
			/// rectSpark.Y stays as copied from mrectSpark; value texts sit at Y 8, the bracket and
			/// separator rows at 7.
			/// </summary>
			public void PositionRects()
			{
				try
				{
					rectFirst.X = intPadLeft;
					rectSpark.X = rectFirst.X + rectFirst.Width;
					rectLast.X = rectSpark.X + rectSpark.Width;
					rectTrend.X = rectLast.X + rectLast.Width;
					rectBO.X = rectTrend.X + rectTrend.Width;
					rectMin.X = rectBO.X + rectBO.Width;
					rectSep.X = rectMin.X + rectMin.Width;
					rectMax.X = rectSep.X + rectSep.Width;
					rectBC.X = rectMax.X + rectMax.Width;
					rectFirst.Y = 8;
					rectLast.Y = 8;
					rectTrend.Y = 8;
					rectBO.Y = 7;
					rectMin.Y = 8;
					rectSep.Y = 7;
					rectMax.Y = 8;
					rectBC.Y = 7;
				}
				catch(Exception ex)
				{
					Tracing.TraceException(ex);
				}
			}
			/// <summary>
			/// Zeroes location and size of all nine rectangles so a previous measurement leaves
			/// nothing behind.
			/// </summary>
			public void Clear()
			{
				try
				{
					rectFirst.X = 0;
					rectSpark.X = 0;
					rectLast.X = 0;
					rectTrend.X = 0;
					rectBO.X = 0;
					rectMin.X = 0;
					rectSep.X = 0;
					rectMax.X = 0;
					rectBC.X = 0;
					rectFirst.Y = 0;
					rectSpark.Y = 0;
					rectLast.Y = 0;
					rectTrend.Y = 0;
					rectBO.Y = 0;
					rectMin.Y = 0;
					rectSep.Y = 0;
					rectMax.Y = 0;
					rectBC.Y = 0;
					rectFirst.Width = 0;
					rectSpark.Width = 0;
					rectLast.Width = 0;
					rectTrend.Width = 0;
					rectBO.Width = 0;
					rectMin.Width = 0;
					rectSep.Width = 0;
					rectMax.Width = 0;
					rectBC.Width = 0;
					rectFirst.Height = 0;
					rectSpark.Height = 0;
					rectLast.Height = 0;
					rectTrend.Height = 0;
					rectBO.Height = 0;
					rectMin.Height = 0;
					rectSep.Height = 0;
					rectMax.Height = 0;
					rectBC.Height = 0;
				}
				catch(Exception ex)
				{
					Tracing.TraceException(ex);
				}
			}
			public Rectangle rectFirst;
			public Rectangle rectSpark;
			public Rectangle rectLast;
			public Rectangle rectTrend;
			public Rectangle rectBO;
			public Rectangle rectMin;
			public Rectangle rectSep;
			public Rectangle rectMax;
			public Rectangle rectBC;
			/// <summary>
			/// A fresh rectangle from (2,2), 20 high, reaching to the right end of rectBC.
			/// PositionRects always puts rectBC after every other element, so this is the end of
			/// the whole row even when min/max are hidden; in the 69-wide example it is 65 wide.
			/// </summary>
			public Rectangle SparkRect
			{
				get
				{
					Rectangle rectSpark = new Rectangle();
					try
					{
					rectSpark.X = intPadLeft;
					rectSpark.Y = intPadTop;
					rectSpark.Width = rectBC.Location.X + rectBC.Width - rectSpark.X;
					rectSpark.Height = 20;
					}
					catch(Exception ex)
					{
						Tracing.TraceException(ex);
					}
					return rectSpark;
				}
			}
		}
		/// <summary>
		/// Frame of the metafile; only its size is set, in MeasureSpark, so its origin stays at
		/// (0,0).
		/// </summary>
		private Rectangle mrectCanvas;
		/// <summary>
		/// Spark graphic area: location mpntSparkLoc, height 20, width from MeasureSpark; DrawBar
		/// and DrawLine read its height and width for scaling.
		/// </summary>
		private Rectangle mrectSpark;
		private Rectangle mrectStdDev;
		private Point mpntSparkLoc;
		private SparkCoord mobjSparkCoord;
		private Color mcolCanvas;
		private Color mcolSpark;
		private int mintBarWidth = 4;
		private int mintBarSpace = 2;
		/// <summary>
		/// Horizontal pixel distance between consecutive line points.
		/// </summary>
		private int mintPntDist = 4;
		private int mintPntSize = 3;
		/// <summary>
		/// Pixels per unit for horizontal bars, used for both the bar length and the offset from
		/// HBNegSpace.
		/// </summary>
		private int mintHBPPU = 4;
		/// <summary>
		/// Mean and sample standard deviation, written by Statistics and read by DrawLine for the
		/// band.
		/// </summary>
		private double mdAvg;
		private double mdStdDev;
		public int BarWidth
		{
			get{return mintBarWidth;}
			set{mintBarWidth = value;}
		}
		public int BarSpace
		{
			get{return mintBarSpace;}
			set{mintBarSpace = value;}
		}
			/// <summary>
			/// Spark width for 10 values: Bar (4 wide, 2 apart) gives 10*4 + 9*2 = 58; Line or
			/// Points give 9*4 + 3 = 39; LinePoints halves with integer division, so 11 values give
			/// 5*4 + 3 = 23; HorBar is HBWidth*4*2.5, so HBWidth 6 gives 60. With no values the
			/// width stays 0.
			/// </summary>
			private void MeasureSpark(Graphics objGrfx)
			{
				try
				{
					AdjustBarSettings();
					mrectSpark.Width = 0;
					mrectSpark.Height = 20;
					mrectSpark.Location = mpntSparkLoc;
					// Clear must come before the size assignments so hidden elements keep zero
					// size and take no room in PositionRects.
					mobjSparkCoord.Clear();
					if(mobjSpark.Count > 0)
					{
						switch(mobjSpark.SparkType)
						{
							case SparkTypeEnum.Bar:
							case SparkTypeEnum.BarOutline:
							case SparkTypeEnum.BarNarrow:
							case SparkTypeEnum.BarNarrowOutline:
								mrectSpark.Width = mobjSpark.Count * mintBarWidth
									+ (mobjSpark.Count - 1) * mintBarSpace;
								break;
							case SparkTypeEnum.Line:
								mrectSpark.Width = (mobjSpark.Count-1) * mintPntDist + 1 + 2;
								break;
							case SparkTypeEnum.LinePoints:
								mrectSpark.Width = ((mobjSpark.Count-1) / 2) * mintPntDist + 1 + 2;
								break;
							case SparkTypeEnum.Points:
								mrectSpark.Width = (mobjSpark.Count-1) * mintPntDist + 1 + 2;
								break;
							case SparkTypeEnum.HorBar:
							case SparkTypeEnum.HorBarOutline:
								mrectSpark.Width = (int)(mobjSpark.HBWidth * mintHBPPU * 2.5);
								break;
						}
					}
					// The copy carries location mpntSparkLoc; PositionRects later replaces only
					// its X.
					mobjSparkCoord.rectSpark = mrectSpark;
					Font objFont = mobjSpark.LegendFont;
					string strVal;
					if(mobjSpark.ShowFirst)
					{
						strVal = mobjSpark.FirstValString;
						mobjSparkCoord.rectFirst.Size = objGrfx.MeasureString(strVal,objFont).ToSize();
					}
					if(mobjSpark.ShowLast)
					{
						strVal = mobjSpark.LastValString;
						mobjSparkCoord.rectLast.Size = objGrfx.MeasureString(strVal,objFont).ToSize();
					}
					if(mobjSpark.ShowTrend)
					{
						strVal = mobjSpark.Trend;
						mobjSparkCoord.rectTrend.Size = objGrfx.MeasureString(strVal,mobjSpark.TrendFont).ToSize();
					}
					if(mobjSpark.ShowMaxMin)
					{
						strVal = mobjSpark.MinMaxBracketOpen;
						mobjSparkCoord.rectBO.Size = objGrfx.MeasureString(strVal,objFont).ToSize();
						strVal = mobjSpark.MinValString;
						mobjSparkCoord.rectMin.Size = objGrfx.MeasureString(strVal,objFont).ToSize();
						strVal = mobjSpark.MinMaxSep;
						mobjSparkCoord.rectSep.Size = objGrfx.MeasureString(strVal,objFont).ToSize();
						strVal = mobjSpark.MaxValString;
						mobjSparkCoord.rectMax.Size = objGrfx.MeasureString(strVal,objFont).ToSize();
						strVal = mobjSpark.MinMaxBracketClose;
						mobjSparkCoord.rectBC.Size = objGrfx.MeasureString(strVal,objFont).ToSize();
					}
					mobjSparkCoord.PositionRects();
					// The canvas ends up 4 wider than the row and 24 + 2*loc.Y high, which is 28
					// with the default origin.
					mrectCanvas.Width = mobjSparkCoord.Width + 4;
					mrectCanvas.Height = mobjSparkCoord.Height + 2 * mpntSparkLoc.Y;
				}
				catch(Exception ex)
				{
					Tracing.TraceException(ex);
				}
			}
	/// <summary>
	/// Uses the one-pass form sqrt((n*Σx² − (Σx)²) / (n(n−1))), the sample standard deviation.
	/// Example 2, 4, 6: Σx² 56, Σx 12, (168 − 144)/6 = 4, so deviation 2 and mean 4. With no values
	/// or a single value both stay 0.
	/// </summary>
	private void Statistics()
		{
			try
				{
					mdStdDev = 0;
					mdAvg = 0;
					double[] daNums = mobjSpark.TokensAsNumbers;
					if(daNums == null)
						daNums = mobjSpark.Numbers;
					if(daNums != null && daNums.Length > 1)
					{
						double dTerm1 = 0;
						double dTerm2 = 0;
						int intLength = daNums.Length;
						for(int intCount=0;intCount<intLength;intCount++)
						{			
							dTerm1	+= daNums[intCount] * daNums[intCount];
							dTerm2	+= daNums[intCount];
						}
						mdStdDev = intLength * dTerm1 - dTerm2 * dTerm2;
						mdStdDev /= intLength * (intLength-1);
						mdStdDev = Math.Sqrt(mdStdDev);
						mdAvg = dTerm2/intLength;
					}
				}
				catch(Exception ex)
				{
					Tracing.TraceException(ex);
				}
		}
		/// <summary>
		/// Draws one 10-pixel-high bar 7 pixels below the spark top, shifted right by HBNegSpace*4
		/// and |HBVal|*4 long; HBNegSpace 3 and HBVal −5 give a bar starting 12 pixels in, 20 wide.
		/// Its color follows the sign of Numbers[0], not of HBVal.
		/// </summary>
		private void DrawHorBar(Graphics objGrfx)
		{
			try
			{
				objGrfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				int intSpaceX = mobjSpark.HBNegSpace * mintHBPPU;
				Point pnt = new Point(mobjSparkCoord.rectSpark.Location.X, mobjSparkCoord.rectSpark.Location.Y + 7);
				pnt.Offset(intSpaceX,0);
				Color colHB = mobjSpark.Numbers[0] >= 0 ? mobjSpark.ColorPos : mobjSpark.ColorNeg;
				Rectangle r = new Rectangle(pnt, new Size(Math.Abs(mobjSpark.HBVal) * mintHBPPU, 10));
				if(mobjSpark.SparkType == SparkTypeEnum.HorBar)
					using(Brush objBrush = new SolidBrush(colHB)) objGrfx.FillRectangle(objBrush, r);
				else if( mobjSpark.SparkType == SparkTypeEnum.HorBarOutline)
					using(Pen objPen = new Pen(colHB)) objGrfx.DrawRectangle(objPen, r);
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}
		/// <summary>
		/// Fixes bar width and gap per bar type: Bar 4/2, BarOutline 3/3, BarNarrow 3/1,
		/// BarNarrowOutline 2/2; other types keep the current values.
		/// </summary>
		private void AdjustBarSettings()
		{
			try
			{
				switch(mobjSpark.SparkType)
				{
					case SparkTypeEnum.Bar:
						mintBarWidth = 4;
						mintBarSpace = 2;
						break;
					case SparkTypeEnum.BarOutline:
						mintBarWidth = 3;
						mintBarSpace = 3;
						break;
					case SparkTypeEnum.BarNarrow:
						mintBarWidth = 3;
						mintBarSpace = 1;
						break;
					case SparkTypeEnum.BarNarrowOutline:
						mintBarWidth = 2;
						mintBarSpace = 2;
						break;
				}
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}
		private void DrawBar(Graphics objGrfx)
		{
			try
			{
				objGrfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				// Values come from TokensAsNumbers, falling back to InValues; nothing is drawn
				// when both are empty.
				double[] daNums = mobjSpark.TokensAsNumbers;
				if(daNums == null || daNums.Length == 0)
				{
					daNums = mobjSpark.InValues;
					if(daNums == null || daNums.Length == 0)
						return;
				}
				Rectangle r = new Rectangle(mobjSparkCoord.rectSpark.Location, new Size(mintBarWidth, 10));
				double dMax = mobjSpark.MultiSpark ? mobjSpark.MultiSparkMax : mobjSpark.MaxVal;
				double dMin = mobjSpark.MultiSpark ? mobjSpark.MultiSparkMin : mobjSpark.MinVal;
				// Pixel extents for dMax and dMin out of the 20-pixel height; Max 10, Min −10 with
				// Range 20 give 10 and −10. With Range 0 both stay 0.
				double dUTYaxis = 0;
				double dLTYaxis = 0;
				if(mobjSpark.Range != 0)
				{
					dUTYaxis = (dMax/ mobjSpark.Range) * mrectSpark.Height;
					dLTYaxis = (dMin / mobjSpark.Range) * mrectSpark.Height;
				}
				// When every value lies on one side of zero, the other side gets no pixels, so the
				// bars use the full height.
				if(mobjSpark.Scaling == ScalingEnum.MinToMax || mobjSpark.Scaling == ScalingEnum.UserDef)
				{
					if(mobjSpark.MaxVal > 0  && mobjSpark.MinVal >0)
						dLTYaxis = 0;
					else if(mobjSpark.MaxVal < 0  && mobjSpark.MinVal < 0)
						dUTYaxis = 0;
				}
				int[] iaValue = new int[daNums.Length];
				int intValue = 0;
				for(;intValue<daNums.Length;intValue++)
					iaValue[intValue] = Spark.LinearTransform(daNums[intValue], dMin , dMax , dLTYaxis, dUTYaxis, false);
				// Zero line: the bottom of the spark for non-negative data, the top for
				// non-positive data, otherwise dUTYaxis pixels below the top, which is 12 in the
				// example above.
				int intBaseAdj = 0;
				if(mobjSpark.MaxVal > 0 && mobjSpark.MinVal >= 0)
					intBaseAdj = mpntSparkLoc.Y + mrectSpark.Height;
				else if(mobjSpark.MaxVal <= 0 && mobjSpark.MinVal < 0)
					intBaseAdj = mpntSparkLoc.Y;
				else
					intBaseAdj = mpntSparkLoc.Y + (int)dUTYaxis;
				// The loop runs to mobjSpark.Count, so iaValue and Colors need at least that many
				// entries. A negative result is drawn downward from the zero line, a positive one
				// upward: with the zero line at 12, 5 gives a bar at Y 7 and −5 one at Y 12, both
				// 5 high.
				intValue=0;
				for(;intValue<mobjSpark.Count;intValue++)
				{
					if(iaValue[intValue] < 0)
					{
						r.Location = new Point(r.Location.X, intBaseAdj);
						r.Height = -iaValue[intValue];
					}
					else
					{
						r.Location = new Point(r.Location.X, intBaseAdj-iaValue[intValue]);
						r.Height = iaValue[intValue];
					}
					switch(mobjSpark.SparkType)
					{
						case SparkTypeEnum.Bar:
						case SparkTypeEnum.BarNarrow:
							using(Brush objBrush = new SolidBrush(mobjSpark.Colors[intValue])) objGrfx.FillRectangle(objBrush, r);
							break;
						case SparkTypeEnum.BarOutline:
						case SparkTypeEnum.BarNarrowOutline:
							using(Pen objPen = new Pen(mobjSpark.Colors[intValue])) objGrfx.DrawRectangle(objPen, r);
							break;
					}
					r.Offset(mintBarWidth + mintBarSpace, 0);
				}
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}
		private void DrawLine(Graphics objGrfx)
		{
			try
			{
				double[] daNums = mobjSpark.TokensAsNumbers;
				if(daNums == null || daNums.Length == 0)
				{
					daNums = mobjSpark.InValues;
					if(daNums == null || daNums.Length == 0)
						return;
				}
				Point pntOrigin = mobjSparkCoord.rectSpark.Location;
				// One less than the spark height, so mapped offsets run from 0 to 19 and points at
				// either extreme stay inside the 20-pixel area.
				int intSparkHeight = mrectSpark.Height -1;
				double dMax = mobjSpark.MultiSpark ? mobjSpark.MultiSparkMax : mobjSpark.MaxVal;
				double dMin = mobjSpark.MultiSpark ? mobjSpark.MultiSparkMin : mobjSpark.MinVal;
				double dUTYaxis = dMax/ mobjSpark.Range * intSparkHeight;
				double dLTYaxis = dMin / mobjSpark.Range * intSparkHeight;
				// Range 0 with a zero max or min gives 0/0, which is NaN; such extents fall back
				// to 0.
				if(double.IsNaN(dUTYaxis))
					dUTYaxis = 0;
				if(double.IsNaN(dLTYaxis))
					dLTYaxis = 0;
				if(mobjSpark.Scaling == ScalingEnum.MinToMax || mobjSpark.Scaling == ScalingEnum.UserDef)
				{
					if(dMax > 0  && dMin > 0)
						dLTYaxis = 0;
					else if(dMax < 0  && dMin < 0)
						dUTYaxis = 0;
				}
				double[] diaValue = new double[daNums.Length];
				int intValue = 0;
				for(;intValue<daNums.Length;intValue++)
					diaValue[intValue] = Spark.DoubleLinearTransform(daNums[intValue], dMin , dMax , dLTYaxis, dUTYaxis, false);
				int intBaseAdj = 0;
				if(dMax > 0 && dMin >= 0)
					intBaseAdj = pntOrigin.Y + intSparkHeight;
				else if(dMax <= 0 && dMin < 0)
					intBaseAdj = pntOrigin.Y;
				else
					intBaseAdj = pntOrigin.Y + (int)dUTYaxis;
				// A positive StdDev is a multiplier: the band covers mean ± StdDev × sample
				// deviation, mapped like the data and filled across the spark width before the
				// line is drawn, so the line lies on top.
				if(mobjSpark.StdDev > 0)
				{
					Statistics();
					int intMax = Spark.LinearTransform(mdAvg + (mobjSpark.StdDev * mdStdDev), dMin , dMax , dLTYaxis, dUTYaxis, false);
					int intMin = Spark.LinearTransform(mdAvg - (mobjSpark.StdDev * mdStdDev), dMin , dMax , dLTYaxis, dUTYaxis, false);
					using(Brush objBrush = new SolidBrush(mobjSpark.ColorStdDev)) objGrfx.FillRectangle(objBrush, mobjSparkCoord.rectSpark.X, intBaseAdj-intMax, mrectSpark.Width, intMax - intMin);
				}
				Pen penSpark = new System.Drawing.Pen(Color.Black,0.5f);
				penSpark.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
				PointF[] pntValue = new PointF[daNums.Length];
				intValue = 0;
				float fltX, fltY;
				// Points are 4 pixels apart from the spark's left edge and sit above the zero line
				// by their mapped value.
				for(;intValue<daNums.Length;intValue++)
				{
					 fltX = (pntOrigin.X + (intValue * mintPntDist));
					 fltY = (float)(intBaseAdj-diaValue[intValue]);
					 pntValue[intValue] = new PointF(fltX, fltY);
				}
				if(mobjSpark.SparkType == SparkTypeEnum.Line 
					|| mobjSpark.SparkType == SparkTypeEnum.LinePoints)
				{
					// DrawLines needs at least two points.
					if(pntValue.Length > 1)
						objGrfx.DrawLines(penSpark,pntValue);
				}
				penSpark.Dispose();
				Color col;
				if(mobjSpark.SparkType == SparkTypeEnum.Points 
					|| mobjSpark.SparkType == SparkTypeEnum.LinePoints)
				{
					col = Color.Black;
					intValue = 0;
					for(;intValue<pntValue.Length;intValue++)
					{
						// LinePoints takes every second color, Colors[0], Colors[2] and so on, so
						// Colors needs twice as many entries as points.
						if(mobjSpark.SparkType == SparkTypeEnum.Points)
							col = mobjSpark.Colors[intValue];
						else
							col = mobjSpark.Colors[intValue*2];
						using(Brush objBrush = new SolidBrush(col)) objGrfx.FillPie(objBrush, pntValue[intValue].X-1.5f, pntValue[intValue].Y-1.5f, 3f,3f,0,360);
					}
				}
				else
				{
					// Plain Line marks only the enabled first, last, minimum and maximum points.
					// intCol counts marks already drawn and shifts the color index, so a first
					// point marked at index 0 uses Colors[0] and a maximum at index 3 then uses
					// Colors[4].
					col = Color.Black;
					int intCol = 0;
					intValue = 0;
					for(;intValue<pntValue.Length;intValue++)
					{
						double dVal = daNums[intValue];
						if(mobjSpark.ShowLast && intValue == daNums.Length - 1
							|| mobjSpark.ShowFirst && intValue == 0 
							|| mobjSpark.ShowMaxMin && dVal == mobjSpark.MinVal
							|| mobjSpark.ShowMaxMin && dVal == mobjSpark.MaxVal)
						{
							col = mobjSpark.Colors[intValue+intCol];
							using(Brush objBrush = new SolidBrush(col)) objGrfx.FillPie(objBrush, pntValue[intValue].X-1.5f, pntValue[intValue].Y-1.5f, 3f,3f,0,360);
							intCol++;
						}
					}
				}
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}
		/// <summary>
		/// Writes each enabled legend string at the position PositionRects gave it; every spark
		/// type takes the same path. The first value uses GenericTypographic formatting, the others
		/// the default format, and the min/max brackets and separator are always black.
		/// </summary>
		private void DrawLegend(SparkLegend mode, SparkCoord objLocation, Graphics g)
		{
			try
			{
				switch(mobjSpark.SparkType)
				{
					case SparkTypeEnum.Line:
					case SparkTypeEnum.Points:
					case SparkTypeEnum.LinePoints:
					case SparkTypeEnum.Bar:
					case SparkTypeEnum.HorBar:
					case SparkTypeEnum.HorBarOutline:
					case SparkTypeEnum.BarOutline:
					case SparkTypeEnum.BarNarrow:
					case SparkTypeEnum.BarNarrowOutline:
						Point pntText;
						Font objFont = mobjSpark.LegendFont;
						Color col;
						Brush brush;
						if(mobjSpark.ShowFirst)
						{
							pntText = objLocation.rectFirst.Location;
							col = mobjSpark.SuppressFirstColor ? Color.Black : mobjSpark.ColorFirst;
							brush = new SolidBrush(col);
							string strVal = mobjSpark.FirstValString;
							g.DrawString(strVal,objFont, brush, pntText, StringFormat.GenericTypographic);
							brush.Dispose();
						}
						if(mobjSpark.ShowLast)
						{
							pntText = objLocation.rectLast.Location;
							col = mobjSpark.SuppressLastColor ? Color.Black : mobjSpark.ColorLast;
							brush = new SolidBrush(col);
							string strVal = mobjSpark.LastValString;
							g.DrawString(strVal,objFont, brush, pntText);
							brush.Dispose();
						}
						if(mobjSpark.ShowTrend)
						{
							pntText = objLocation.rectTrend.Location;
							brush = new SolidBrush(mobjSpark.ColorTrend);
							string strVal = mobjSpark.Trend;
							// The hint is saved and restored so ClearType applies only to the
							// trend string; with NoTrend the string is moved 4 pixels down
							// instead.
							System.Drawing.Text.TextRenderingHint hint = g.TextRenderingHint;
							if(!mobjSpark.NoTrend)
								g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
							else
								pntText.Offset(0,4);
							g.DrawString(strVal,mobjSpark.TrendFont, brush, pntText,StringFormat.GenericTypographic);
							brush.Dispose();
							g.TextRenderingHint = hint;
						}
						if(mobjSpark.ShowMaxMin)
						{
							string strVal = null;
							pntText = objLocation.rectBO.Location;
							brush = new SolidBrush(Color.Black);
							strVal = mobjSpark.MinMaxBracketOpen;
							g.DrawString(strVal,objFont, brush, pntText);
							brush.Dispose();
							pntText = objLocation.rectMin.Location;
							col = mobjSpark.SuppressMinColor ? Color.Black : mobjSpark.ColorMin;
							brush = new SolidBrush(col);
							strVal = mobjSpark.MinValString;
							g.DrawString(strVal,objFont, brush, pntText);
							brush.Dispose();
							pntText = objLocation.rectSep.Location;
							brush = new SolidBrush(Color.Black);
							strVal = mobjSpark.MinMaxSep;
							g.DrawString(strVal,objFont, brush, pntText);
							brush.Dispose();
							pntText = objLocation.rectMax.Location;
							col = mobjSpark.SuppressMaxColor ? Color.Black : mobjSpark.ColorMax;
							brush = new SolidBrush(col);
							strVal = mobjSpark.MaxValString;
							g.DrawString(strVal,objFont, brush, pntText);
							brush.Dispose();
							pntText = objLocation.rectBC.Location;
							brush = new SolidBrush(Color.Black);
							strVal = mobjSpark.MinMaxBracketClose;
							g.DrawString(strVal,objFont, brush, pntText);
							brush.Dispose();
						}
						break;
				}
			}
			catch(Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}
		#endregion
	}
}
