/*
 * Renders a spark chart into an enhanced metafile, drawing each data value as one glyph in its own
 * font and color. The glyphs can be framed by text legends for the first value, a trend string,
 * the last value and a bracketed min–max pair. GenerateMeta first has MeasureSpark fill a
 * SparkSize with the width of the glyph run and of each legend string. It then creates a metafile
 * of SparkSize.TotalSize and draws every part at the position SparkSize derives from those widths.
 * All three methods read the Spark held in mobjSpark, and each traces and swallows its own
 * exceptions rather than passing them to the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
 
namespace SparkLines
{
 /// <summary>
 /// Holds one Spark and turns it into an image; the Spark can be given to the constructor or set
 /// later through the Spark property.
 /// </summary>
 public class SparkImage
  {
   private Spark  mobjSpark = null;
   private Font mobjLegendFont = null;

   public SparkImage() {}

   public SparkImage(Spark  objSpark)
    {
     mobjSpark = objSpark;
    }
 
   public Spark  Spark
    {
     get { return mobjSpark; }
     set { mobjSpark = value; }
    }

   /// <summary>
   /// Uses g as the reference device for the metafile and for text measurement; when g is null a
   /// temporary PictureBox supplies one, and the finally block disposes both.
   /// </summary>
   public Image GenerateMeta(Graphics g)
    {
     // Returns a metafile sized to Spark Size
     Metafile  objMeta = null;
     PictureBox objPictureBox = null;
     IntPtr hdc = IntPtr.Zero;
     Graphics gMeta = null;
     try
      {
       if (g == null)
        {
         objPictureBox = new PictureBox();
         g = objPictureBox.CreateGraphics();
        }
       // Measuring has to happen before GetHdc, because while the device context is held the
       // Graphics object refuses other calls such as MeasureString.
       SparkSize  objSize = this.MeasureSpark(g);
       hdc = g.GetHdc();
       Rectangle objRectangle = new Rectangle(new Point(0,0),objSize.TotalSize);
       // The pixel frame starts at the origin, so TotalSize becomes the metafile's bounds;
       // EmfPlusDual records both GDI+ and plain GDI records.
       objMeta = new Metafile(hdc,objRectangle,MetafileFrameUnit.Pixel,EmfType.EmfPlusDual);
       gMeta = Graphics.FromImage(objMeta);

       // These settings apply to everything recorded through gMeta; DrawLegend changes
       // TextRenderingHint only for the trend text and then restores it.
       gMeta.InterpolationMode = InterpolationMode.Low;
       gMeta.SmoothingMode     = SmoothingMode.None;
       gMeta.PixelOffsetMode   = PixelOffsetMode.None;
       gMeta.TextRenderingHint = TextRenderingHint.SystemDefault;
       gMeta.TextContrast      = 0;

       // Set to background color
       gMeta.FillRectangle(Brushes.White,objRectangle);

       // With no values only the white background is drawn, even if legends are enabled.
       if (mobjSpark.Count > 0) 
        {
         // DrawLegend draws only the part its mode names, so here only the first value is drawn,
         // left of the glyphs; its position comes from objSize, not from pntSpark.
         DrawLegend(SparkLegend.First,objSize,gMeta);

         // Every glyph uses a size-19 font from GetFont, and intPointStep 2 doubled gives the
         // 4-pixel advance shared by the line and point layouts.
         float  fltFontSize = 19;
         string strChar = null;
         int    intPointStep = 2;
         int    intWidth = 0;
         PointF pntSpark = objSize.PntSpark;
         // Only the horizontal advance differs between the types; each value i draws the character
         // Codes[i] in Colors[i], moving right from PntSpark.
         switch (mobjSpark.SparkType)
          {
           case SparkTypeEnum.Bar:
           case SparkTypeEnum.WinLoose:
                intWidth = 6;
                for (int i = 0; i < mobjSpark.Count; i++)
                    {
                     Font   objFont  = mobjSpark.GetFont(i,fltFontSize);
                     // A brush is created and disposed per glyph because each value may carry its
                     // own color.
                     Brush  objBrush = new SolidBrush(mobjSpark.Colors[i]);
                     strChar = mobjSpark.Codes[i].ToString();
                     gMeta.DrawString(strChar,objFont,objBrush,pntSpark);
                     objBrush.Dispose();
                     pntSpark.X += intWidth;
                    }
                break;
           case SparkTypeEnum.Pie:
                // Pie glyphs advance 18 pixels each, the same width MeasureSpark reserves per
                // value.
                intWidth = 18;
                for (int i = 0; i < mobjSpark.Count; i++)
                    {
                     Font   objFont = mobjSpark.GetFont(i,fltFontSize);
                     Brush  objBrush = new SolidBrush(mobjSpark.Colors[i]);
                     strChar = mobjSpark.Codes[i].ToString();
                     gMeta.DrawString(strChar,objFont,objBrush,pntSpark);
                     objBrush.Dispose();
                     pntSpark.X += intWidth;
                    }
                break;
           case SparkTypeEnum.Line:
                // Draw Stretched lines 
                intWidth = intPointStep * 2;
                for (int i = 0; i < mobjSpark.Count; i++)
                    {
                     Font   objFont  = mobjSpark.GetFont(i,fltFontSize);
                     Brush  objBrush = new SolidBrush(mobjSpark.Colors[i]);
                     strChar = mobjSpark.Codes[i].ToString();
                     gMeta.DrawString(strChar,objFont,objBrush,pntSpark);
                     objBrush.Dispose();
                     pntSpark.X += intWidth;
                    }
                break;
           case SparkTypeEnum.LinePoints:
                // Connect the waves by offsetting by 2 points
                intWidth = intPointStep * 2;
                // Odd indices are drawn first from X+2, then even ones from the saved start X,
                // both stepping 4, so glyph i lands at X+2i; with 5 values the odd glyphs sit at
                // X+2 and X+6 and the even ones at X, X+4 and X+8. Because the even glyphs are
                // drawn last, they paint over the odd ones where they overlap.
                float fltPointPosition = pntSpark.X;
                pntSpark.X += intPointStep; 
                for (int i = 1; i < mobjSpark.Count; i += 2)
                {
                 Font   objFont  = mobjSpark.GetFont(i,fltFontSize);
                 Brush  objBrush = new SolidBrush(mobjSpark.Colors[i]);
                 strChar = mobjSpark.Codes[i].ToString();
                 gMeta.DrawString(strChar,objFont,objBrush,pntSpark);
                 objBrush.Dispose();
                 pntSpark.X += intWidth;
                }
                pntSpark.X = fltPointPosition;
                for (int i = 0; i < mobjSpark.Count; i += 2)
                {
                 Font   objFont  = mobjSpark.GetFont(i,fltFontSize);
                 Brush  objBrush = new SolidBrush(mobjSpark.Colors[i]);
                 strChar = mobjSpark.Codes[i].ToString();
                 gMeta.DrawString(strChar,objFont,objBrush,pntSpark);
                 objBrush.Dispose();
                 pntSpark.X += intWidth;
                }
                break;
           case SparkTypeEnum.Points:
                intWidth = intPointStep * 2;
                for (int i = 0; i < mobjSpark.Count; i++)
                    {
                     Font   objFont = mobjSpark.GetFont(i,fltFontSize);
                     Brush  objBrush = new SolidBrush(mobjSpark.Colors[i]);
                     strChar = mobjSpark.Codes[i].ToString();
                     gMeta.DrawString(strChar,objFont,objBrush,pntSpark);
                     objBrush.Dispose();
                     pntSpark.X += intWidth;
                    }
                break;
          }

         // The remaining legends follow the glyphs; DrawLegend draws them only for Line, Points,
         // LinePoints and Bar.
         DrawLegend(SparkLegend.Trend,objSize,gMeta);
         DrawLegend(SparkLegend.Last,objSize,gMeta);
         DrawLegend(SparkLegend.MinMax,objSize,gMeta);
        }
      }
     catch(Exception  ex)
      {
       Tracing.TraceException(ex);
      }
     finally
      {
       // The metafile Graphics must be disposed before the image is returned, since records are
       // only complete once it is closed; the device context is released afterwards, not before.
       // This also runs after a failure, so the caller's Graphics is never left locked.
       if (gMeta != null) gMeta.Dispose();
       if (hdc != IntPtr.Zero) g.ReleaseHdc(hdc);
       if (objPictureBox != null)
        {
         // g is disposed only when it came from the temporary PictureBox; a caller's Graphics
         // stays open.
         g.Dispose();
         objPictureBox.Dispose();
        }
      }
     // This is null if the failure came before the Metafile constructor; otherwise it is the
     // metafile as far as drawing got.
     return objMeta;
    }

   /// <summary>
   /// The widths filled in here drive both the metafile size and every drawing position; on an
   /// exception the sizes filled so far are returned.
   /// </summary>
   private SparkSize MeasureSpark(Graphics g)
    {
     // Returns the overall size a spark would take upon incorporation of legends and characters
     // Estimate by measuring the String Size
     SparkSize  objSize = new SparkSize();
     try
      {
       int  intWidth = 0;
       // Here intPointStep is the full 4-pixel glyph advance, whereas the variable of the same
       // name in GenerateMeta is 2 and is doubled there.
       int  intPointStep = 4;
       int  intBarSpace = 6;

       // Measure spark itself before everything else changes
       switch (mobjSpark.SparkType)
        {
         // Line reserves one extra step before the per-value steps, so 5 values give 4 + 5*4 = 24
         // pixels, and an empty Line spark still reserves 4.
         case SparkTypeEnum.Line:
              intWidth = intPointStep;
              objSize.SparkLength += intWidth;
              for (int i = 0; i < mobjSpark.Count; i++)
               objSize.SparkLength += intWidth;
              break;
         // Only even indices are counted, giving 4 * ceil(Count/2): 5 values yield 3 steps, or 12
         // pixels.
         case SparkTypeEnum.LinePoints:
              intWidth = intPointStep;
              for (int i = 0; i < mobjSpark.Count; i+= 2)
                  {
                   objSize.SparkLength += intWidth;
                  }
              break;
         case SparkTypeEnum.Points:
              intWidth = intPointStep;
              for (int i = 0; i < mobjSpark.Count; i ++)
                  {
                   objSize.SparkLength += intWidth;
                  }
              break;
         // Pie takes 18 and Bar or WinLoose 6 per value, matching their advances in GenerateMeta;
         // any type not listed leaves SparkLength at 0.
         case SparkTypeEnum.Pie:
              intWidth = 18;
              for (int i = 0; i < mobjSpark.Count;i++)
                  {
                   objSize.SparkLength += intWidth;
                  }
              break;
         case SparkTypeEnum.Bar:
         case SparkTypeEnum.WinLoose:
              intWidth = intBarSpace;
              for (int i = 0; i < mobjSpark.Count;i++)
                  {
                   objSize.SparkLength += intWidth;
                  }
              break;
        }

       if (mobjSpark.Count > 0)
        {
         string strText = null;
         switch (mobjSpark.SparkType)
          {
            // Only these four types measure the first, last and min–max strings; Pie and WinLoose
            // keep those widths at zero, in line with DrawLegend, which draws nothing for them.
            case SparkTypeEnum.Line:
              case SparkTypeEnum.Points:
              case SparkTypeEnum.LinePoints:
              case SparkTypeEnum.Bar:
         
         
         Font objFont = mobjSpark.LegendFont;
         if (mobjSpark.ShowFirst) 
          {
           strText = mobjSpark.FirstValString;
           // ToSize truncates the measured size, so a string 20.7 pixels wide reserves 20.
           objSize.szFirst = g.MeasureString(strText,objFont).ToSize();
          }
         if (mobjSpark.ShowLast)
          {
           strText = mobjSpark.LastValString;
           objSize.szLast = g.MeasureString(strText,objFont).ToSize();
          }
         if (mobjSpark.ShowMaxMin)
          {     
           strText = mobjSpark.MinMaxBracketOpen;
           objSize.szMinMaxBracketOpen = g.MeasureString(strText,objFont).ToSize();
           strText = mobjSpark.MinValString;
           objSize.szMin = g.MeasureString(strText,objFont).ToSize();
           strText = mobjSpark.MinMaxSep;
           objSize.szMinMaxSep = g.MeasureString(strText,objFont).ToSize();
           strText = mobjSpark.MaxValString;
           objSize.szMax = g.MeasureString(strText,objFont).ToSize();
           strText = mobjSpark.MinMaxBracketClose;
           objSize.szMinMaxBracketClose = g.MeasureString(strText,objFont).ToSize();
          }
      break; }
         // The trend is measured for every type with at least one value, using its own TrendFont.
         if (mobjSpark.ShowTrend)
         {
          string  strTrend = mobjSpark.Trend;
          objSize.szTrend = g.MeasureString(strTrend, mobjSpark.TrendFont).ToSize();
         }
       }
     }
     catch(Exception  ex)
      {
       Tracing.TraceException(ex);
      }
     return objSize;
    }

   /// <summary>
   /// Draws one legend part at the position objLocation computes, so objLocation must come from
   /// MeasureSpark on the same Spark for the parts to line up.
   /// </summary>
   private void DrawLegend(SparkLegend mode,SparkSize objLocation, Graphics g)
    {
     // Draw values as specified
     try
      {

       switch (mobjSpark.SparkType)
        {
         case SparkTypeEnum.Line:
         case SparkTypeEnum.Points:
         case SparkTypeEnum.LinePoints:
         case SparkTypeEnum.Bar:
       Font  objFontValues = mobjSpark.LegendFont;
       //Check First
       if (mode == SparkLegend.First && mobjSpark.ShowFirst)
        {
         // A suppress flag forces black instead of the configured color; the last, min and max
         // values follow the same pattern.
         Color objFirstColor = mobjSpark.SuppressFirstColor ? Color.Black : mobjSpark.ColorFirst;       
         Brush objFirstBrush = new SolidBrush(objFirstColor);
         string strFirst = mobjSpark.FirstValString;
         // The first value and the trend use GenericTypographic, which leaves out the padding that
         // default formatting adds; the last value and the min–max parts use the default format.
         g.DrawString(strFirst,objFontValues,objFirstBrush,objLocation.PntFirst,StringFormat.GenericTypographic);
         objFirstBrush.Dispose();
        }

       if (mode == SparkLegend.Trend && mobjSpark.ShowTrend) 
        {
         Brush objTrendBrush = new SolidBrush(mobjSpark.ColorTrend);
         string strTrend = mobjSpark.Trend;
         // The hint is saved and restored so ClearType applies to the trend text alone; with
         // NoTrend set, the SystemDefault hint from GenerateMeta stays in force.
         TextRenderingHint  hint = g.TextRenderingHint;
         if (!mobjSpark.NoTrend) g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
         g.DrawString(strTrend,mobjSpark.TrendFont,objTrendBrush,objLocation.PntTrend,StringFormat.GenericTypographic);
         objTrendBrush.Dispose();
         g.TextRenderingHint = hint;
        }

       if (mode == SparkLegend.Last && mobjSpark.ShowLast)
        {
         Color objLastColor = mobjSpark.SuppressLastColor ? Color.Black : mobjSpark.ColorLast;
         Brush objLastBrush = new SolidBrush(objLastColor);
         string strLast = mobjSpark.LastValString;
         g.DrawString(strLast,objFontValues,objLastBrush,objLocation.PntLast);
         objLastBrush.Dispose();
        }
       if (mode == SparkLegend.MinMax && mobjSpark.ShowMaxMin) 
        {
         string strValue = null; 
         // Draw brackets in Black
         Brush objBlackBrush = new SolidBrush(Color.Black);
         // Brackets and separator are always black, and each part has its own offset so parts in
         // different colors sit side by side.
         strValue = mobjSpark.MinMaxBracketOpen;
         g.DrawString(strValue,objFontValues,objBlackBrush,objLocation.PntMinMaxBracketOpen);
         objBlackBrush.Dispose();
         // Draw min
         Color objMinColor = mobjSpark.SuppressMinColor ? Color.Black : mobjSpark.ColorMin;
         Brush objMinBrush = new SolidBrush(objMinColor);
         strValue = mobjSpark.MinValString;
         g.DrawString(strValue,objFontValues,objMinBrush,objLocation.PntMin);
         objMinBrush.Dispose();
         // Draw separator
         objBlackBrush = new SolidBrush(Color.Black);
         strValue = mobjSpark.MinMaxSep;
         g.DrawString(strValue,objFontValues,objBlackBrush,objLocation.PntMinMaxSep);
         objBlackBrush.Dispose();
         // Draw max
         Color objMaxColor = mobjSpark.SuppressMaxColor ? Color.Black : mobjSpark.ColorMax;
         Brush objMaxBrush = new SolidBrush(objMaxColor);
         strValue = mobjSpark.MaxValString;
         g.DrawString(strValue,objFontValues,objMaxBrush,objLocation.PntMax);
         objMaxBrush.Dispose();
         // Draw closing bracket
         objBlackBrush = new SolidBrush(Color.Black);
         strValue = mobjSpark.MinMaxBracketClose;
         g.DrawString(strValue,objFontValues,objBlackBrush,objLocation.PntMinMaxBracketClose);
         objBlackBrush.Dispose();
        }
       break;
      }

     }
     catch(Exception  ex)
      {
       Tracing.TraceException(ex);
      }
    }

  }

 /// <summary>
 /// Keeps the measured width of each part in left-to-right order and derives every drawing position
 /// by adding up the widths of the parts before it.
 /// </summary>
 public struct SparkSize
  {
   public Size szFirst;
   public Size szSpark;
   public Size szTrend;
   public Size szLast;
   public Size szMinMaxBracketOpen;
   public Size szMin;
   public Size szMinMaxSep;
   public Size szMax;
   public Size szMinMaxBracketClose;

   /// <summary>
   /// This field is never assigned, so the spark glyphs are drawn at its default
   /// Y of 0 while all legend text sits at Y 8.
   /// </summary>
   private float mfYPos;

   /*************************************************************************/

   public Size TotalSize
    {
     get
      {
       // Size addition adds heights as well, but the height is then fixed at 24, so only widths
       // count; for example first 20, spark 24, trend 10, last 20 and no min–max give
       // 20+24+7+10+20 = 81.
       Size objTotal = szFirst;
       objTotal += szSpark;
       objTotal.Width += TrendXOffset;
       objTotal += szTrend;
       objTotal += szLast;
       objTotal += szMinMaxBracketOpen;
       objTotal += szMin;
       objTotal += szMinMaxSep;
       objTotal += szMax;
       objTotal += szMinMaxBracketClose;
       objTotal.Height = 24;
       return objTotal;
      }
    }

   public int Width
    {
     get { return this.TotalSize.Width;}
    }

   public int Height
    {
     get { return this.TotalSize.Height;}
    }

   public Size SparkOnlySize
    {
     get {return new Size(szSpark.Width,24);}
    }

   /// <summary>
   /// This sets only the width of szSpark, so its height stays 0.
   /// </summary>
   public int SparkLength 
    {
     get {return szSpark.Width;}
     set {szSpark.Width = value;}
    }

   public PointF PntFirst
    {
     get { return new PointF(0,TextYPos); }
    }

   public PointF PntSpark
    {
     // Glyphs start right after the first-value text, at X 20 when szFirst is 20 wide.
     get {return new PointF(szFirst.Width,mfYPos);}
    }

   public PointF PntTrend
    {
     // A 7-pixel gap separates the glyphs from the trend, the same gap TotalSize adds; with first
     // 20 and spark 24 the trend starts at X 51.
     get {return new PointF(PntSpark.X + szSpark.Width + TrendXOffset,TextYPos);}
    }

   public PointF PntLast
    {
     get { return new PointF(PntTrend.X + szTrend.Width, TextYPos); }
    }

   public PointF PntMinMaxBracketOpen
    {
     // Each later position is the previous one plus that part's width, in the same order TotalSize
     // sums them, so the closing bracket ends at TotalSize.Width.
     get { return new PointF(PntLast.X + szLast.Width,TextYPos);}
    }

   public PointF PntMin
    {
     get { return new PointF (PntMinMaxBracketOpen.X + szMinMaxBracketOpen.Width,TextYPos);}
    }

   public PointF PntMinMaxSep
    {
     get { return new PointF (PntMin.X + szMin.Width,TextYPos);}
    }
   public PointF PntMax
    {
     get { return new PointF (PntMinMaxSep.X + szMinMaxSep.Width,TextYPos);}
    }

   public PointF PntMinMaxBracketClose
    {
     get { return new PointF (PntMax.X + szMax.Width,TextYPos);}
    }

   private float TextYPos
    {
     // All legend text shares Y 8 inside the fixed 24-pixel height.
     get {return 8;}
    }

   private int TrendXOffset
    {
     get {return 7;}
    }

   /*************************************************************************/
  }
}
