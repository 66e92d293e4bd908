/*
 * Renders sparks (runs of characters in spark fonts, with optional first, last, trend and min/max
 * legend text) into Excel cells, Word selections and PowerPoint labels, or pastes them as enhanced
 * metafiles through the clipboard. The public Excel entry points turn loosely typed worksheet
 * arguments (doubles, arrays, ranges) into values, colors, flags and scaling. Each of them runs
 * its work between ExcelSetThreadCulture and ExcelResetThreadCulture, which share a static saved
 * culture. The static mobjXLApp is shared by every instance; it is set by the Excel constructor or
 * by the first culture call that finds it null. Target sparks are kept in a hashtable keyed by
 * "Sheet!address", and RenderTargetSparks writes each one and reformats it only when
 * CompareRangeSparkFormatting reports that its fonts or colors differ.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Globalization;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using Pelmerel.SparkExport;
using Excel = Microsoft.Office.Interop.Excel;
using VBIDE = Microsoft.Vbe.Interop;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;

namespace SparkLines
{
	/// <summary>
	/// Office-specific methods.
	/// </summary>
	public partial class SparkOffice
	{
		/// <summary>
		/// Sparks keyed by "SheetName!$A$1"-style address of the range they were stored for;
		/// created on the first StoreAdress call, and a later store to the same address replaces
		/// the earlier spark.
		/// </summary>
		private System.Collections.Hashtable mobjCallerSparks = null;
		/// <summary>
		/// Same keying as mobjCallerSparks but for target ranges; RenderTargetSparks enumerates it,
		/// so it must be filled by StoreTargetAdress first, otherwise enumerating null throws and
		/// the exception is only traced.
		/// </summary>
		private System.Collections.Hashtable mobjTargetSparks = null;
		private bool bCalcHandler = false;
		/// <summary>
		/// Lazily cached Excel thousands separator; once non-null it is never read again, so a
		/// later change in Excel's settings is not seen by this instance.
		/// </summary>
		private string mstrXLNumberGroupSep = null;
		/// <summary>
		/// Lazily cached Excel decimal separator, filled and kept the same way as the group
		/// separator cache.
		/// </summary>
		private string mstrXLDecimalSep = null;

		/// <summary>
		/// Leaves the shared static Excel application untouched; the Excel methods then rely on a
		/// value set by another instance or by ExcelSetThreadCulture.
		/// </summary>
		public SparkOffice() { }

		/// <summary>
		/// Constructor.
		/// </summary>
		public SparkOffice(Excel.Application objXLApp)
		{
			// Assigns the static field, so the application passed here becomes the one used by
			// every instance, replacing any set before.
			mobjXLApp = objXLApp;
		}

		/// <summary>
		/// Insert a font into Excel.
		/// </summary>
		public void CellInsertFont(Spark objSpark, Excel.Range objRange, MoveDirEnum objDir)
		{
			// If any step throws, the catch resets the culture, so the thread does not keep en-US.
			try
			{
				// Uses the range's own application for the culture probe, and it also becomes the
				// shared one when none is stored yet.
				ExcelSetThreadCulture(objRange.Application);
				// The whole spark text goes into the cell first, because the per-character
				// formatting that follows addresses positions inside this text.
				objRange.FormulaR1C1 = objSpark.SparkAsString;
				CellFormatSpark(objSpark, objRange);
				// Column and row are autofitted after formatting so their size matches the spark
				// fonts just applied.
				objRange.EntireColumn.AutoFit();
				objRange.EntireRow.AutoFit();
				// Moves the selection so repeated inserts fill successive cells; the culture is
				// reset only after this move.
				NextCell(objRange, objDir);
				ExcelResetThreadCulture();
			}
			catch(Exception exc)
			{
				ExcelResetThreadCulture();
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Formats fully only when the product level is 3 or more; below that the whole range just
		/// gets the legend font name, which matches the "#LICENSE!" text RenderTargetSparks writes
		/// at that level.
		/// </summary>
		private void CellFormatSpark2(Spark objSpark, Excel.Range objRange, bool LicCheck)
		{
			try
			{
				if ((int)License.Product < 3)
				{
					objRange.Font.Name = objSpark.LegendFont.Name;
					return;
				}
				CellFormatSpark(objSpark, objRange);
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		private void CellFormatSpark(Spark objSpark, Excel.Range objRange, bool LicCheck)
		{
			try
			{
				// Line sparks scaled zero-to-max are always formatted fully; any other type or
				// scaling, when LicCheck is true and the product level is below 2, gets only the
				// legend font name for the whole range.
				if ((objSpark.SparkType != SparkTypeEnum.Line ||
					objSpark.Scaling != ScalingEnum.ZeroToMax) &&
					LicCheck == true &&
					(int)License.Product < 2)
				{
					objRange.Font.Name = objSpark.LegendFont.Name;
					return;
				}
				CellFormatSpark(objSpark, objRange);
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}


		/// <summary>
		/// Compares the formatting of an independent spark with the spark-range.
		/// </summary>
		private bool CompareRangeSparkFormatting(Spark objSpark, Excel.Range objRange)
		{
			// Starts false so any early return or exception reports a difference, which makes the
			// caller reformat.
			bool bIsEqual = false;

			try
			{
				Excel.Characters objChars = null;
				// A cell holding a number makes this cast throw; the catch then leaves the result
				// false.
				string strValue2 = (string)objRange.Value2;
				// A license placeholder counts as formatted once its characters are no longer in a
				// spark font.
				if (strValue2 == "#LICENSE!")
				{
					objChars = objRange.get_Characters(0, strValue2.Length);
					if (Spark.IsSparkFont((string)objChars.Font.Name)) return false;
					return true;
				}
				
				int intPos = 0;

				// first
				if (objSpark.ShowFirst)
				{
					// Spark indices are zero-based while get_Characters starts at 1, hence the +1;
					// e.g. IndexFirst 0 checks from character 1 for FirstValString.Length
					// characters.
					intPos = objSpark.IndexFirst + 1;
					objChars = objRange.get_Characters(intPos, objSpark.FirstValString.Length);
					// Excel returns the color as a double in BGR order, so it is compared with
					// Color2Int of the expected color.
					if ((double)objChars.Font.Color != Color2Int(objSpark.ColorFirst)) return bIsEqual;
					// Legend text must not be in a spark font; if it is, the cell needs
					// reformatting.
					if (Spark.IsSparkFont(objChars.Font.Name.ToString())) return bIsEqual;
				}

				// spark
				intPos = objSpark.IndexSpark + 1;
				// Each data point is one character, so the position moves on by one per point,
				// starting at IndexSpark + 1.
				for (int i = 0; i < objSpark.Count; i++, intPos++)
				{
					objChars = objRange.get_Characters(intPos, 1);
					Color col = objSpark.Colors[i];
					// Font name is checked before color, and the method returns at the first
					// differing character, so the rest of the cell is not inspected.
					if ((string)objChars.Font.Name != objSpark.GetFont(i, 19).Name) return bIsEqual;
					if ((double)objChars.Font.Color != Color2Int(col)) return bIsEqual;	
				}

				// trend
				if (objSpark.ShowTrend)
				{
					intPos = objSpark.IndexTrend + 1;
					objChars = objRange.get_Characters(intPos, objSpark.Trend.Length);
					if ((string)objChars.Font.Name != objSpark.TrendFont.Name) return bIsEqual;
					if ((double)objChars.Font.Color != Color2Int(objSpark.ColorTrend)) return bIsEqual;
				}

				// last
				if (objSpark.ShowLast)
				{
					intPos = objSpark.IndexLast + 1;
					objChars = objRange.get_Characters(intPos, objSpark.LastValString.Length);
					if ((double)objChars.Font.Color != Color2Int(objSpark.ColorLast)) return bIsEqual;
					if (Spark.IsSparkFont(objChars.Font.Name.ToString())) return bIsEqual;
				}

				// min / max
				if (objSpark.ShowMaxMin)
				{
					// (
					intPos = objSpark.IndexBracketOpen + 1;
					// Brackets and separator are expected in black; min and max in their own
					// colors.
					objChars = objRange.get_Characters(intPos, objSpark.MinMaxBracketOpen.Length);
					if ((double)objChars.Font.Color != Color2Int(System.Drawing.Color.Black)) return bIsEqual;
					// min
					intPos = objSpark.IndexMin + 1;
					objChars = objRange.get_Characters(intPos, objSpark.MinValString.Length);
					if ((double)objChars.Font.Color != Color2Int(objSpark.ColorMin)) return bIsEqual;
					// sep
					intPos = objSpark.IndexSep + 1;
					objChars = objRange.get_Characters(intPos, objSpark.MinMaxSep.Length);
					if ((double)objChars.Font.Color != Color2Int(System.Drawing.Color.Black)) return bIsEqual;
					// max
					intPos = objSpark.IndexMax + 1;
					objChars = objRange.get_Characters(intPos, objSpark.MaxValString.Length);
					if ((double)objChars.Font.Color != Color2Int(objSpark.ColorMax)) return bIsEqual;
					// )
					intPos = objSpark.IndexBracketClose + 1;
					objChars = objRange.get_Characters(intPos, objSpark.MinMaxBracketClose.Length);
					if ((double)objChars.Font.Color != Color2Int(System.Drawing.Color.Black)) return bIsEqual;
					// check
					intPos = objSpark.IndexBracketOpen + 1;
					objChars = objRange.get_Characters(intPos, objSpark.MinMaxValString.Length);
					if (Spark.IsSparkFont(objChars.Font.Name.ToString())) return bIsEqual;
				}

				// Reached only if every shown section matched.
				bIsEqual = true;
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return bIsEqual;
		}

		/// <summary>
		/// Applies the fonts and colors that CompareRangeSparkFormatting checks, section by
		/// section, to a range whose text is already the spark string. Legend sections get the
		/// application's standard font when they are in a spark font, plus the legend size and
		/// their own color. Each spark character gets its font from GetFont and its own color. An
		/// exception stops formatting at the failing section and is only traced.
		/// </summary>
		private void CellFormatSpark(Spark objSpark, Excel.Range objRange)
		{
			try
			{
				Excel.Characters objChars = null;
				int intPos = 0;

				// first
				if (objSpark.ShowFirst)
				{
					intPos = objSpark.IndexFirst + 1;
					objChars = objRange.get_Characters(intPos, objSpark.FirstValString.Length);
					// Only a spark font is replaced, so a non-spark font already on the legend is
					// kept.
					if (Spark.IsSparkFont(objChars.Font.Name.ToString())) objChars.Font.Name = mobjXLApp.StandardFont;
					// Size is written only when it differs from the legend size.
					if ((double)objChars.Font.Size != objSpark.LegendFont.Size) objChars.Font.Size = objSpark.LegendFont.Size;
					objChars.Font.Color = Color2Int(objSpark.ColorFirst);
				}

				// spark
				intPos = objSpark.IndexSpark + 1;
				// One character per data point; the font name comes from GetFont(i, 19) and the
				// color from Colors[i] at the same index.
				for (int i = 0; i < objSpark.Count; i++, intPos++)
				{
					objChars = objRange.get_Characters(intPos, 1);
					objChars.Font.Name = objSpark.GetFont(i, 19).Name;
					Color col = objSpark.Colors[i];
					objChars.Font.Color = Color2Int(col);
				}

				// last
				if (objSpark.ShowLast)
				{
					intPos = objSpark.IndexLast + 1;
					objChars = objRange.get_Characters(intPos, objSpark.LastValString.Length);
					if (Spark.IsSparkFont(objChars.Font.Name.ToString())) objChars.Font.Name = mobjXLApp.StandardFont;
					if ((double)objChars.Font.Size != objSpark.LegendFont.Size) objChars.Font.Size = objSpark.LegendFont.SizeInPoints;
					objChars.Font.Color = Color2Int(objSpark.ColorLast);
				}

				// trend
				if (objSpark.ShowTrend)
				{
					// Trend text gets the trend font and color, but its size is left as it is.
					intPos = objSpark.IndexTrend + 1;
					objChars = objRange.get_Characters(intPos, objSpark.Trend.Length);
					objChars.Font.Name = objSpark.TrendFont.Name;
					objChars.Font.Color = Color2Int(objSpark.ColorTrend);
				}

				// min max
				if (objSpark.ShowMaxMin)
				{
					// (
					intPos = objSpark.IndexBracketOpen + 1;
					objChars = objRange.get_Characters(intPos, objSpark.MinMaxBracketOpen.Length);
					objChars.Font.Color = Color2Int(System.Drawing.Color.Black);
					// min
					intPos = objSpark.IndexMin + 1;
					objChars = objRange.get_Characters(intPos, objSpark.MinValString.Length);
					objChars.Font.Color = Color2Int(objSpark.ColorMin);
					// sep
					intPos = objSpark.IndexSep + 1;
					objChars = objRange.get_Characters(intPos, objSpark.MinMaxSep.Length);
					objChars.Font.Color = Color2Int(System.Drawing.Color.Black);
					// max
					intPos = objSpark.IndexMax + 1;
					objChars = objRange.get_Characters(intPos, objSpark.MaxValString.Length);
					objChars.Font.Color = Color2Int(objSpark.ColorMax);
					// )
					intPos = objSpark.IndexBracketClose + 1;
					objChars = objRange.get_Characters(intPos, objSpark.MinMaxBracketClose.Length);
					objChars.Font.Color = Color2Int(System.Drawing.Color.Black);
					//check
					intPos = objSpark.IndexBracketOpen + 1;
					// After the parts are colored, the whole min/max text gets the same font-name
					// and size treatment as the first and last values.
					objChars = objRange.get_Characters(intPos, objSpark.MinMaxValString.Length);
					if (Spark.IsSparkFont(objChars.Font.Name.ToString())) objChars.Font.Name = mobjXLApp.StandardFont;
					if ((double)objChars.Font.Size != objSpark.LegendFont.Size) objChars.Font.Size = objSpark.LegendFont.SizeInPoints;
				}

				// Horizontal bar sparks are right-aligned in the cell; other types keep their
				// alignment.
				if (objSpark.SparkType == SparkTypeEnum.HorBar ||
					objSpark.SparkType == SparkTypeEnum.HorBarOutline)
				{
					objRange.HorizontalAlignment = Excel.Constants.xlRight;
				}
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Insert a metafile into Excel.
		/// </summary>
		public void CellInsertMeta(Image objMeta, Excel.Range objRange, MoveDirEnum objDir)
		{
			try
			{
				ExcelSetThreadCulture(objRange.Application);
				Excel.Worksheet objSht = objRange.Worksheet;
				// A clone of the image, cast to Metafile, goes on the clipboard; an image that is
				// not a Metafile makes the cast throw, and then nothing is pasted.
				Image objMetaClone = (Image)objMeta.Clone();
				Win32Api.PutEnhMetafileOnClipboard(IntPtr.Zero, (Metafile)objMetaClone);
				// Worksheet.Paste with a missing destination pastes at the sheet's current
				// selection, without a link.
				objSht.Paste(System.Reflection.Missing.Value, false);
				NextCell(objRange, objDir);
				ExcelResetThreadCulture();
			}
			catch(Exception exc)
			{
				ExcelResetThreadCulture();
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Choose the next cell depending on the direction of insertion.
		/// </summary>
		private void NextCell(Excel.Range objRange, MoveDirEnum objDir)
		{
			try
			{
				// Cells[r,c] is relative to the range, so Down selects the cell below its top-left
				// cell and Right the one beside it; for range B2 Down selects B3. Any other
				// direction leaves the selection where it is.
				switch (objDir)
				{
					case MoveDirEnum.Down:
						((Excel.Range)objRange.Cells[2,1]).Select();
						break;
					case MoveDirEnum.Right:
						((Excel.Range)objRange.Cells[1,2]).Select();
						break;
				}
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Get the color number of Excel.
		/// </summary>
		/// <param name="objColor">Windows color</param>
		static public int Color2Int(Color objColor)
		{
			int intCol = 0;
			try
			{
				// Excel colors keep red in the low byte and blue in the high byte, and alpha is
				// dropped; e.g. R=255, G=128, B=0 gives 0x0080FF = 33023.
				intCol =(objColor.B << 16) | (objColor.G << 8) | (objColor.R);
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
			return intCol;
		}

		/// <summary>
		/// Converts the argb color number to win color.
		/// </summary>
		static public Color Int2Color(int intCol)
		{
			Color objCol = Color.Black;
			try
			{
				// Reverses Color2Int and forces full opacity: the low byte moves to red, the
				// middle stays green and the high byte becomes blue; e.g. 33023 (0x0080FF) becomes
				// ARGB 0xFFFF8000, which is R=255, G=128, B=0.
				int intARGB = unchecked((int)0xFF000000)
					| ((intCol & 0x000000ff) << 16) | (intCol & 0x0000FF00) | (intCol >> 16);
				objCol = Color.FromArgb(intARGB);
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
			return objCol;
		}

		/// <summary>
		/// Returns the Excel number group separator.
		/// </summary>
		private string XLNumberGroupSep
		{
			get
			{
				try
				{
					// Excel is asked only while the cache is empty and an application is known;
					// without an application the property returns null.
					if(mstrXLNumberGroupSep == null && mobjXLApp != null)
					{
						// get excel number separator
						object objApiFormat = Excel.XlApplicationInternational.xlThousandsSeparator;
						object objApiFormatValue = mobjXLApp.get_International(objApiFormat);
						// A non-string result leaves the cache null, so the next read asks Excel
						// again.
						if(objApiFormatValue != null) mstrXLNumberGroupSep = objApiFormatValue as string;
					}
				}
				catch (Exception exc)
				{
					Tracing.TraceException(exc);
				}
				return mstrXLNumberGroupSep;
			}
		}

		/// <summary>
		/// Returns the Excel UseSystemSeparator property.
		/// </summary>
		private bool XLUseSystemSeparator
		{
			get
			{
				bool bUseSystemSeparator = false;
				try
				{
					if(mobjXLApp != null)
					{
						// Read by name through late binding; if the property can't be read the
						// result stays false, and CellContent then applies Excel's own separators.
						object objReturn = mobjXLApp.GetType().InvokeMember("UseSystemSeparators",
							BindingFlags.GetProperty, null, mobjXLApp, null);

						bUseSystemSeparator = (bool)objReturn;
					}
				}
				catch (Exception exc)
				{
					Tracing.TraceException(exc);
				}
				return bUseSystemSeparator;
			}
		}

		/// <summary>
		/// Returns the Excel Decimal Separator.
		/// </summary>
		private string XLDecimalSep
		{
			get
			{
				try
				{
					// Same lazy read as XLNumberGroupSep, but for the decimal separator.
					if(mstrXLDecimalSep == null && mobjXLApp != null)
					{
						// get excel number separator
						object objApiFormat = Excel.XlApplicationInternational.xlDecimalSeparator;
						object objApiFormatValue = mobjXLApp.get_International(objApiFormat);
						if(objApiFormatValue != null) mstrXLDecimalSep = objApiFormatValue as string;
					}
				}
				catch (Exception exc)
				{
					Tracing.TraceException(exc);
				}
				return mstrXLDecimalSep;
			}
		}

		/// <summary>
		/// Returns the values contained in an Excel range.
		/// </summary>
		public void CellContent(Excel.Range objSrcRange, ref double[] dValues)
		{
			try
			{
				ArrayList objValues = null;
				CellContent(objSrcRange, ref objValues);
				// The ArrayList overload creates the list before it reads anything, so an empty
				// range yields an empty array rather than leaving dValues unchanged.
				if (objValues != null) dValues = (double[])objValues.ToArray(typeof(System.Double));
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Returns the values contained in an Excel range.
		/// </summary>
		public void CellContent(Excel.Range objSrcRange, ref ArrayList objValues)
		{
			try
			{
				// Appends to an existing list instead of clearing it, which lets GetContent gather
				// several arguments into one list.
				if (objValues == null) objValues = new ArrayList();
				// Excel areas are 1-based, hence Areas[i + 1]; a multi-area selection such as
				// A1:A3,C1 is read area by area, row by row, left to right.
				for(int i = 0; i < objSrcRange.Areas.Count; i++)
				{
					// get range i
					Excel.Range objArea = objSrcRange.Areas[i + 1];
				
					// get rows and columns of the range
					Excel.Range objRangeRows = objArea.Rows;
					Excel.Range objRangeCols = objArea.Columns;

					// collect values from range
					Excel.Range objSrcCell = null;
					for (int r = 1; r <= objRangeRows.Count; r++)
					{
						for (int c = 1; c <= objRangeCols.Count; c++)
						{
							// get cell object
							objSrcCell = (Excel.Range)objArea[r ,c];
							try
							{
								// Empty cells count as 0; a cell whose value is not a double makes
								// the cast throw, and the empty catch skips it. E.g. cells 5,
								// empty, "x", 2 give 5, 0, 2.
								if (objSrcCell.Value2 == null) objValues.Add(0d);
								else
								{
									double dVal = (double)objSrcCell.Value2;
									objValues.Add(dVal);	
								}
							}
							catch {}
						}
					}
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Returns the value contained in an Excel range.
		/// </summary>
		public string CellContent(Excel.Range objSrcRange)
		{
			string strMessage = null;
			
			try
			{
				// get number format of cultureinfo
				CultureInfo objCultureInfo = CultureInfo.InstalledUICulture;
				System.Globalization.NumberFormatInfo objNumberFormat = (System.Globalization.NumberFormatInfo)
					objCultureInfo.NumberFormat.Clone();

				objNumberFormat.NumberDecimalDigits = 12;

				// When Excel is not set to use the system separators, its own group and decimal
				// separators replace the culture's.
				if(!XLUseSystemSeparator)
				{
					objNumberFormat.NumberGroupSeparator = XLNumberGroupSep;
					objNumberFormat.NumberDecimalSeparator = XLDecimalSep;
				}

				ArrayList objValues = new ArrayList();
				CellContent(objSrcRange, ref objValues);
				
				for (int i = 0; i < objValues.Count; i++)
				{
					double dVal = (double)objValues[i];
					// Each value is appended after a line break, so the first one starts with
					// "\r\n", which the Trim below removes; e.g. 1234.5 and 2 in en-US give
					// "1,234.500000000000\r\n2.000000000000".
					strMessage = String.Format("{0}\r\n{1}", strMessage, dVal.ToString("n", objNumberFormat));
				}
				// An empty range leaves the message null.
				if (strMessage != null) strMessage = strMessage.Trim();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strMessage;
		}

		/// <summary>
		/// Returns the value contained in an Excel argument.
		/// </summary>
		private double[] GetContent(ArrayList objArgs)
		{
			// Stays null when no argument held a value or when any conversion fails.
			double[] dValues = null;
			
			try
			{
				if (objArgs != null)
				{
					// contains values
					ArrayList objVals = new ArrayList();

					for (int i = 0; i < objArgs.Count; i++)
					{
						object objArg = objArgs[i];

						// A double is taken as is, each element of an array is cast to double, and
						// a range is read with CellContent; any other argument, such as a string,
						// is skipped.
						if (objArg is Double) 
						{
							double dVal = (double)objArg;
							objVals.Add(dVal);
						}
						else if (objArg is System.Array)
						{
							System.Array objArray = (System.Array)objArg;

							foreach (object objElement in objArray)
							{
								// A non-double element throws here; the catch ends the method and
								// the result stays null, so values already gathered are discarded.
								double dVal = (double)objElement;
								objVals.Add(dVal);
							}
						}
						else if (objArg is Excel.Range)
						{
							CellContent(objArg as Excel.Range, ref objVals);
						}
					}

					if (objVals.Count > 0)
					{
						dValues = (double[])objVals.ToArray(typeof(System.Double));
					}
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return dValues;
		}

		/// <summary>
		/// Returns the value contained in an Excel argument.
		/// </summary>
		private string GetContent_(ArrayList objArgs)
		{
			// Builds the same line-per-value text as CellContent(Range) from loose arguments.
			// Plain values use the current culture, while range values use the installed UI
			// culture and Excel's separators. The result keeps its leading "\r\n" because it is
			// not trimmed.
			string strMessage = null;
			
			try
			{
				// get number format of cultureinfo
				CultureInfo objCultureInfo = CultureInfo.CurrentCulture;
				System.Globalization.NumberFormatInfo objNumberFormat = (System.Globalization.NumberFormatInfo)
					objCultureInfo.NumberFormat.Clone();
				objNumberFormat.NumberDecimalDigits = 12;

				if (objArgs != null)
				{
					for (int i = 0; i < objArgs.Count; i++)
					{
						object objArg = objArgs[i];

						if (objArg is Double) 
						{
							double dVal = (double)objArg;
							strMessage = String.Format("{0}\r\n{1}", strMessage, dVal.ToString("n", objNumberFormat));
						}
						else if (objArg is System.Array)
						{
							System.Array objArray = (System.Array)objArg;

							foreach (object objElement in objArray)
							{
								double dVal = (double)objElement;
								strMessage = String.Format("{0}\r\n{1}", strMessage, dVal.ToString("n", objNumberFormat));
							}
						}
						else if (objArg is Excel.Range)
						{
							// A range adds its whole CellContent text, which may hold several
							// lines; an empty range adds only a line break, since its content is
							// null.
							strMessage = String.Format("{0}\r\n{1}", strMessage, CellContent(objArg as Excel.Range));
						}
					}
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strMessage;
		}

		/// <summary>
		/// Storeges a adress in a hashtable.
		/// </summary>
		private void StoreAdress(Spark objSpark, Excel.Range objTargetRange)
		{
			try
			{
				// get_Address with the default flags gives an absolute A1 address such as $B$2, or
				// $B$2:$D$4 for a block.
				string strAdress = objTargetRange.get_Address(Type.Missing, Type.Missing,
					Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
				// The sheet name and "!" are put in front so RenderTargetSparks can split the key
				// back into sheet and address.
				strAdress = objTargetRange.Worksheet.Name + "!" + strAdress;
				if (mobjCallerSparks == null) mobjCallerSparks = new System.Collections.Hashtable();
				// Indexer assignment adds or replaces, so storing a second spark for the same
				// address keeps only the last one.
				mobjCallerSparks[strAdress] = objSpark;
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Storeges a adress in a hashtable.
		/// </summary>
		private void StoreTargetAdress(Spark objSpark, Excel.Range objTargetRange)
		{
			try
			{
				string strAdress = objTargetRange.get_Address(Type.Missing, Type.Missing,
					Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
				strAdress = objTargetRange.Worksheet.Name + "!" + strAdress;
				if (mobjTargetSparks == null) mobjTargetSparks = new System.Collections.Hashtable();
				// Replaces any spark already stored for this address; RenderTargetSparks reads
				// this table.
				mobjTargetSparks[strAdress] = objSpark;
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Creates and inserts a bar chart into a target range.
		/// </summary>
		public void HorBarSparkTarget(object objMin, object objMax, object objSource,
			object objTarget, object objWidth, object objColPos, object objColNeg,
			object objShowVal, object objType)
		{
			try
			{
				// With a null static application the Version probe throws, and the thread is
				// switched to en-US until the reset below.
				ExcelSetThreadCulture(mobjXLApp);
				
				SparkTypeEnum objSparkType = this.GetHorBarType(objType);
 
				// The horizontal bar always uses user-defined scaling. The show-value flag goes in
				// the show-first slot, the colors in the positive and negative slots, and the
				// width in the final argument.
				CellSparkTarget(objMin, objMax, objSource, objSparkType, objTarget, ScalingEnum.UserDef,
					objColPos, objColNeg, null, null, null, null, null, objShowVal, null, null, null, objWidth);

				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		
		/// <summary>
		/// Create and insert a bar chart into a target range.
		/// </summary>
		public void BarSparkTarget(object objMinRange, object objMaxRange, object objSrcRange, object objScaling,
			object objTarget, object objColPos, object objColNeg, 
			object objColFirst, object objColLast, object objColTrend, object objColMin, object objColMax, 
			object objShowFirst, object objShowTrend, object objShowLast, object objShowMinMax, SparkTypeEnum objSparkType)
		{
			try
			{
				ExcelSetThreadCulture(mobjXLApp);
				CellSparkTarget(objMinRange, objMaxRange, objSrcRange, objSparkType, 
					objTarget, objScaling, objColPos, objColNeg, 
					objColFirst, objColLast, objColTrend, objColMin, objColMax,
					objShowFirst, objShowTrend, objShowLast, objShowMinMax);
				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Create and insert a line and a point chart in a target range.
		/// </summary>
		public void PointLineSparkTarget(object objMinRange, object objMaxRange, object objSrcRange, SparkTypeEnum objType,
			object objScaling, object objTarget, object objColPos, object objColNeg, 
			object objColFirst, object objColLast, object objColTrend, object objColMin, object objColMax, 
			object objShowFirst, object objShowTrend, object objShowLast, object objShowMinMax)
		{
			try
			{
				ExcelSetThreadCulture(mobjXLApp);
				CellSparkTarget(objMinRange, objMaxRange, objSrcRange, objType, 
					objTarget, objScaling, objColPos, objColNeg, 
					objColFirst, objColLast, objColTrend, objColMin, objColMax,
					objShowFirst, objShowTrend, objShowLast, objShowMinMax);
				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Creates and inserts a winner-looser chart into a target range.
		/// </summary>
		public void WinnerLoserSparkTarget(object objSrcRange, object objTarget, object objColWin, object objColLose, object objColTie)
		{
			try
			{
				ExcelSetThreadCulture(mobjXLApp);
				
				// Win, lose and tie colors go into the positive, negative and max color slots; no
				// min/max ranges or scaling are passed.
				CellSparkTarget(null, null, objSrcRange, SparkTypeEnum.WinLoose, objTarget, null,
					objColWin, objColLose, null, null, null, null, objColTie, null, null, null, null);

				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Creates and inserts a pie chart into a target range.
		/// </summary>
		public void PieSparkTarget(object objSrcRange, object objTarget, object objColor)
		{
			try
			{
				ExcelSetThreadCulture(mobjXLApp);
				
				// A pie takes one color, passed in the positive color slot.
				CellSparkTarget(null, null, objSrcRange, SparkTypeEnum.Pie, objTarget, null,
					objColor, null, null, null, null, null, null, null, null, null, null);

				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Create and insert a bar chart into Excel.
		/// </summary>
		public string BarSpark(object objMinRange, object objMaxRange, object objSrcRange, ScalingEnum objScaling)
		{
			string strVal = "";
			
			try
			{
				// Returns an empty string if building the spark throws.
				ExcelSetThreadCulture(mobjXLApp);
				strVal = CellSpark(objMinRange, objMaxRange, objSrcRange, SparkTypeEnum.Bar, objScaling);
				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strVal;
		}

		/// <summary>
		/// Create and insert a narrow bar chart into Excel.
		/// </summary>
		public string BarNarrowSpark(object objMinRange, object objMaxRange, object objSrcRange, ScalingEnum objScaling)
		{
			string strVal = "";
			
			try
			{
				ExcelSetThreadCulture(mobjXLApp);
				strVal = CellSpark(objMinRange, objMaxRange, objSrcRange, SparkTypeEnum.BarNarrow, objScaling);
				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strVal;
		}

		/// <summary>
		/// Create and insert an outlined bar chart into Excel.
		/// </summary>
		public string BarOutlineSpark(object objMinRange, object objMaxRange, object objSrcRange, ScalingEnum objScaling)
		{
			string strVal = "";
			
			try
			{
				ExcelSetThreadCulture(mobjXLApp);
				strVal = CellSpark(objMinRange, objMaxRange, objSrcRange, SparkTypeEnum.BarOutline, objScaling);
				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strVal;
		}

		/// <summary>
		/// Create and insert a narrow outlined bar chart into Excel.
		/// </summary>
		public string BarNarrowOutlineSpark(object objMinRange, object objMaxRange, object objSrcRange, ScalingEnum objScaling)
		{
			string strVal = "";
			
			try
			{
				ExcelSetThreadCulture(mobjXLApp);
				strVal = CellSpark(objMinRange, objMaxRange, objSrcRange, SparkTypeEnum.BarNarrowOutline, objScaling);
				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strVal;
		}

		/// <summary>
		/// Returns de SparkType of the stacked bar.
		/// </summary>
		private SparkTypeEnum GetHorBarType(object objType)
		{
			// Defaults to the filled bar; a type value that matches neither enum member, or a
			// range whose value isn't numeric, keeps this default.
			SparkTypeEnum objSparkType = SparkTypeEnum.HorBar;
			try
			{
				// get type of stacked bar
				int intType = 0;
				// A range's value or a double is truncated toward zero, e.g. 1.9 becomes 1 before
				// the switch.
				if (objType is Excel.Range) intType = (int)(double)((Excel.Range)objType).Value2;
				else if (objType is Double) intType = (int)((double)objType);
				
				// by type
				switch (intType)
				{
					case (int)HorBarTypeEnum.Filled: 
						objSparkType = SparkTypeEnum.HorBar;
						break;
					case (int)HorBarTypeEnum.Outline: 
						objSparkType = SparkTypeEnum.HorBarOutline;
						break;
				}

			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
			return objSparkType;
		}

		/// <summary>
		/// Create and insert a bar chart into Excel.
		/// </summary>
		public string HorBarSpark(object objMinRange, object objMaxRange, object objSrcRange, object objWidth, object objType)
		{
			string strVal = "";
			
			try
			{
				ExcelSetThreadCulture(mobjXLApp);

				// get type of stacked bar
				SparkTypeEnum objSparkType = this.GetHorBarType(objType);

				// create spark
				strVal = CellSpark(objMinRange, objMaxRange, objSrcRange, objSparkType, ScalingEnum.UserDef, objWidth);
				
				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strVal;
		}

		/// <summary>
		/// Create and insert a pie chart into Excel.
		/// </summary>
		public string PieSpark(object objSrcRange)
		{
			string strVal = "";
			
			try
			{
				ExcelSetThreadCulture(mobjXLApp);
				strVal = CellSpark(objSrcRange, SparkTypeEnum.Pie);
				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strVal;
		}

		/// <summary>
		/// Create and insert a winloose chart into Excel.
		/// </summary>
		public string WinnerLoserSpark(object objSrcRange)
		{
			string strVal = "";
			
			try
			{
				ExcelSetThreadCulture(mobjXLApp);
				strVal = CellSpark(objSrcRange, SparkTypeEnum.WinLoose);
				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strVal;
		}

		/// <summary>
		/// Create and insert a point and a line chart into Excel.
		/// </summary>
		public string PointLineSpark(object objMinRange, object objMaxRange, object objSrcRange, SparkTypeEnum objType, ScalingEnum objScaling)
		{
			string strVal = "";
			
			try
			{
				ExcelSetThreadCulture(mobjXLApp);
				strVal = CellSpark(objMinRange, objMaxRange, objSrcRange, objType, objScaling);
				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strVal;
		}

		/// <summary>
		/// Two-argument form for types without min/max: passes no min or max and fixed zero-to-max
		/// scaling. It nests its own culture set and reset inside the caller's. Because the reset
		/// clears the saved culture, the culture is restored at this inner reset, and the caller's
		/// reset then does nothing.
		/// </summary>
		private string CellSpark(object objSrcRange, SparkTypeEnum objSparkType)
		{
			string strResult = "";

			try
			{
				ExcelSetThreadCulture(mobjXLApp);
				
				strResult = CellSpark(null, null, objSrcRange, objSparkType,
					ScalingEnum.ZeroToMax);
				ExcelResetThreadCulture();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
			return strResult;
		}

		/// <summary>
		/// Forwards with a null width; HorBarSpark is the caller here that passes a width to the
		/// longer overload itself.
		/// </summary>
		private string CellSpark(object objMinRange, object objMaxRange, object objSrcRange, 
			SparkTypeEnum objSparkType, ScalingEnum objScaling)
		{
			return CellSpark(objMinRange, objMaxRange, objSrcRange, objSparkType,
				objScaling, null);
		}

		/// <summary>
		/// Forwards with a null width; HorBarSparkTarget passes its width straight to the longer
		/// overload.
		/// </summary>
		private void CellSparkTarget(object objMinRange, object objMaxRange, object objSrcRange, 
			SparkTypeEnum objSparkType, object objTgtRange, object objScaling, 
			object objColPos, object objColNeg, object objColFirst, object objColLast, object objColTrend, 
			object objColMin, object objColMax,
			object objShowFirst,	object objShowTrend, object objShowLast, object objShowMinMax)
		{
			CellSparkTarget(objMinRange, objMaxRange, objSrcRange, objSparkType, objTgtRange, objScaling, objColPos, objColNeg,
				objColFirst, objColLast, objColTrend, objColMin, objColMax, objShowFirst, objShowTrend, objShowLast, objShowMinMax, null);
		}

		/// <summary>
		/// Doubles 0, 1 and 2 map to ZeroToMax, MinToMax and UserDef, and a ScalingEnum passes
		/// through; anything else, such as 1.5 or a range, stays ZeroToMax.
		/// </summary>
		private ScalingEnum GetScalingByObject(object objScaling)
		{
			ScalingEnum objScalingEnum = ScalingEnum.ZeroToMax;
			try
			{
				if (objScaling != null)
				{
					if (objScaling is Double)
					{
						double dblScaling = (double)objScaling;
						if (dblScaling == 0) objScalingEnum = ScalingEnum.ZeroToMax;
						else if (dblScaling == 1) objScalingEnum = ScalingEnum.MinToMax;
						else if (dblScaling == 2) objScalingEnum = ScalingEnum.UserDef;
					}
					else if (objScaling is ScalingEnum)
					{
						objScalingEnum = (ScalingEnum)objScaling;
					}
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return objScalingEnum;
		}

		/// <summary>
		/// A positive number, given directly or as a range's value, gives true, and zero or a
		/// negative number gives false; e.g. 0.5 gives true and -1 false. Null, an empty range, a
		/// non-numeric range value or any other type keep bDefault.
		/// </summary>
		private bool GetFlagByObject(object objFlag, bool bDefault)
		{
			bool bFlag = bDefault;
			try
			{
				if (objFlag != null)
				{
					if (objFlag is Double)
					{
						if ((double)objFlag > 0) bFlag = true;
						else bFlag = false;
					}
					else 
					{
						Excel.Range objRange = objFlag as Excel.Range;
						if (objRange != null && objRange.Value2 != null)
						{
							double dblFlag = (double)objRange.Value2;
							if (dblFlag > 0) bFlag = true;
							else bFlag = false;
						}
					}
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return bFlag;
		}

		/// <summary>
		/// Convenience overload that discards the automatic-color result.
		/// </summary>
		private Color GetColorByObject(object objCol)
		{
			bool bIsAutomaticColor = false;
			return GetColorByObject(objCol, ref bIsAutomaticColor);
		}

		/// <summary>
		/// A whole-number double from 0 to 56 is a palette index read through GetColorFromIndex.
		/// Any other whole number is taken as ARGB by Color.FromArgb, so 255 gives transparent
		/// blue. A range value is always taken as ARGB, even when it is 0 to 56. Null, failures and
		/// non-whole doubles (int.Parse rejects "3.5") give black.
		/// </summary>
		private Color GetColorByObject(object objCol, ref bool bIsAutomaticColor)
		{
			Color objColor = Color.Black;
			try
			{
				if (objCol != null)
				{
					if (objCol is Double)
					{
						int intCol = int.Parse(objCol.ToString());
						if (intCol >= 0 && intCol <= 56)
						{
							objColor = GetColorFromIndex(intCol, ref bIsAutomaticColor);
						}
						else objColor = Color.FromArgb(intCol);
					}
					else 
					{
						Excel.Range objRange = objCol as Excel.Range;
						if (objRange != null && objRange.Value2 != null)
						{
							double dblCol = (double)objRange.Value2;
							objColor = Color.FromArgb((int)dblCol);
						}
					}
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return objColor; 
		}


		/// <summary>
		/// Index 0 means automatic: the flag is set and black is returned without asking Excel.
		/// Indices 1 to 56 read the active workbook's palette, which Excel returns in BGR order, so
		/// Int2Color converts the value. There is no try here, so COM errors go to the caller's
		/// catch.
		/// </summary>
		private Color GetColorFromIndex(int intColorIndex, ref bool bIsAutomaticColor)
		{
			Color objColor = Color.Black;

			if (intColorIndex  == 0)
			{
				bIsAutomaticColor = true;
			}
			else
			{
				Excel.Workbook objWB = mobjXLApp.ActiveWorkbook;
				object objColorIndex = objWB.get_Colors(intColorIndex);
				objColor = Int2Color(System.Convert.ToInt32(objColorIndex));
				bIsAutomaticColor = false;
			}

			return objColor;
		}


		/// <summary>
		/// Adds a standard module to the active workbook's VBA project, fills it with the text from
		/// GetMacro and runs its SetCell sub. Application.Run takes the macro name plus thirty
		/// optional arguments, all passed as missing. Any failure is only traced.
		/// </summary>
		private void CreateMacro()
		{
			VBIDE.VBComponent objVBA = null;
			try
			{
				if (mobjXLApp != null)
				{
					Excel.Workbook objWB = mobjXLApp.ActiveWorkbook;
					objVBA = objWB.VBProject.VBComponents.Add(VBIDE.vbext_ComponentType.vbext_ct_StdModule);
					string strMacro = GetMacro();
					objVBA.CodeModule.AddFromString(strMacro);
					objWB.Application.Run("SetCell", Type.Missing, 
						Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 
						Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 
						Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 
						Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 
						Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 
						Type.Missing, Type.Missing, Type.Missing, Type.Missing);

				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}


		/// <summary>
		/// Returns VBA source for one sub that selects A1 on the active sheet and sets the
		/// selection's font color index; its lines are joined with "\n".
		/// </summary>
		private string GetMacro()
		{
			System.Text.StringBuilder objSB = null;
			try
			{
				objSB = new System.Text.StringBuilder();
				objSB.Append("Sub SetCell()\n");
				objSB.Append("  Range(\"A1\").Select \n");
				objSB.Append("  Selection.Font.ColorIndex = 3\n");
				objSB.Append("End Sub");
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
			return objSB.ToString();
		}

		/// <summary>
		/// Create all sparks that point to a target and renders it
		/// </summary>
		private void RenderTargetSparks()
		{
			try
			{
				// Entries are copied into two parallel lists first so that index i pairs each
				// spark with its address; the order follows the hashtable's enumeration, which is
				// not defined.
				ArrayList objSparks = new ArrayList();
				ArrayList objTgtAdresses = new ArrayList();
				
				// collect targets
				foreach (DictionaryEntry objEntry in mobjTargetSparks)
				{
					// spark
					objSparks.Add(objEntry.Value);
					// target address
					objTgtAdresses.Add(objEntry.Key);
				}

				// write sparks to targets
				Excel.Worksheet objWS = null;
				for(int i = 0; i < objTgtAdresses.Count; i++)
				{
					// The key is split on "!" into sheet name and address, as StoreTargetAdress
					// built it; the sheet is looked up by name in the active workbook's
					// Worksheets.
					string[] strTemp = ((string)objTgtAdresses[i]).Split("!".ToCharArray());
					objWS = (Excel.Worksheet)mobjXLApp.Worksheets[strTemp[0]];
					Excel.Range objTgt = objWS.get_Range(strTemp[1], Type.Missing);
					Spark objSpark = (Spark)objSparks[i];
					
					// get address of spark that points to the target
					string strAddress = objTgt.get_Address(Type.Missing,Type.Missing,
						Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
					
					// write sparks to targets if the content is changed or not the right value
					object objValue2 = objTgt.Value2;
					// The cell is written only when it is empty or holds text other than the spark
					// string; below product level 3 it gets the "#LICENSE!" placeholder instead of
					// the spark. Formatting is then checked on its own and reapplied through
					// CellFormatSpark2 only on a mismatch, which at that level sets just the
					// legend font.
					if (objValue2 == null || objValue2.ToString() != objSpark.SparkAsString)
					{
						// insert spark
						if ((int)License.Product < 3)
							objTgt.Value2 = "#LICENSE!";
						else
							objTgt.Value2 = objSpark.SparkAsString;
					}

					// check if reformatting is needed
					if (!CompareRangeSparkFormatting(objSpark, objTgt))
					{
						// format spark
						CellFormatSpark2(objSpark, objTgt, true);
					}
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Translate Excel Number Format into .Net number format.
		/// </summary>
		public static string TranslateNumFormat(string strXLNumFormat)
		{
			try
			{
				if (strXLNumFormat != null)
				{
					// Excel's default formats become the empty .NET format string; a null format
					// is returned unchanged.
					if (strXLNumFormat.Equals("General") || strXLNumFormat.Equals("Standard"))
						strXLNumFormat = "";
					else
					{
						// Treats the Excel format as written with the current .NET culture's
						// separators and rewrites them to the "." and "," that .NET custom formats
						// use. Each separator first goes to its own GUID placeholder so the two
						// swaps can't undo each other. E.g. with a "," decimal and a "." group,
						// "#.##0,00" becomes "#G2##0G100" and then "#,##0.00".
						System.Globalization.NumberFormatInfo nfi = System.Globalization.NumberFormatInfo.CurrentInfo;

						// .NET .DecimalSeparator -> guid
						string strGuid1 = Guid.NewGuid().ToString();
						// A separator that already matches the target is left alone, so en-US
						// formats pass through this step unchanged.
						if (!nfi.NumberDecimalSeparator.Equals("."))
							strXLNumFormat = strXLNumFormat.Replace(nfi.NumberDecimalSeparator, strGuid1);
						// .NET .GroupSeparator -> guid
						string strGuid2 = Guid.NewGuid().ToString();
						if (!nfi.NumberGroupSeparator.Equals(","))
							strXLNumFormat = strXLNumFormat.Replace(nfi.NumberGroupSeparator, strGuid2);

						// Excel seps to .NET seps
						strXLNumFormat = strXLNumFormat.Replace(strGuid1, ".");
						strXLNumFormat = strXLNumFormat.Replace(strGuid2, ",");

						// Remove some Excel tags
						strXLNumFormat = System.Text.RegularExpressions.Regex.Replace(strXLNumFormat, @"_.", "");
						strXLNumFormat = strXLNumFormat.Replace("*", "");
						strXLNumFormat = strXLNumFormat.Replace("?", "");
					}
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strXLNumFormat;
		}

		/// <summary>
		/// Sets the Culture for Excel.
		/// </summary>
		public static void ExcelSetThreadCulture(Excel.Application application)
		{
			// Reading Version probes the application. Only when it throws, for example because
			// application is null, is the current culture saved and the thread switched to en-US.
			// The null guard keeps the first saved culture when calls nest, so one reset restores
			// the original.
			try
			{
				// The first application seen becomes the shared static one; later calls with
				// another application do not replace it.
				if (mobjXLApp == null) mobjXLApp = application;
				// only in case of using the application
				string strTemp = application.Version;
			}
			catch
			{
				if (mobjExcelCulture == null)
				{
					mobjExcelCulture = Thread.CurrentThread.CurrentCulture;
					Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				}
			}
		}

		/// <summary>
		/// Resets the culture.
		/// </summary>
		public static void ExcelResetThreadCulture()
		{
			// Does nothing unless a culture was saved; clearing it makes later resets do nothing
			// until the next switch.
			if (mobjExcelCulture != null)
			{
				Thread.CurrentThread.CurrentCulture = mobjExcelCulture;
				mobjExcelCulture = null;
			}
		}

		/// <summary>
		/// Returns the Excel's list separator.
		/// </summary>
		public static string ExcelListSeparator(Excel.Application application)
		{
			string strListSeparator = null;
			
			try
			{
				// get excel list separator
				object objApiFormat = Excel.XlApplicationInternational.xlListSeparator;
				// The result stays null when Excel reports a non-string or the call fails.
				object objApiFormatValue = application.get_International(objApiFormat);

				if(objApiFormatValue != null) strListSeparator= objApiFormatValue as string;
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strListSeparator;
		}
		
		/// <summary>
		/// Returns the Excel's color palette.
		/// </summary>
		public static int[] ExcelPaletteColors()
		{
			int[] intColors = null;
			
			try
			{
				if (mobjXLApp != null)
				{
					// Reads use the shared application; the 56 entries are the workbook's
					// Colors(1) to Colors(56), kept in Excel's BGR integer form and not converted
					// with Int2Color. The result is null when no application is known or a read
					// fails.
					ExcelSetThreadCulture(mobjXLApp);
					Excel.Workbook objWB = mobjXLApp.ActiveWorkbook;
					intColors = new int[56];
					for (int i = 1; i <= intColors.Length; i++)
					{
						object objColor = objWB.get_Colors(i);
						intColors[i - 1] = System.Convert.ToInt32(objColor);
					}
					ExcelResetThreadCulture();
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return intColors;
		}

		/// <summary>
		/// Inserts a spark in a Word document.
		/// </summary>
		public void WordInsertFont(Spark objSpark, Word.Selection objSel, MoveDirEnum objDir)
		{
			// Builds the spark in Word piece by piece at the selection: each piece is inserted so
			// the selection covers it, then formatted, then collapsed to its end so the next piece
			// follows. The font active at the start is saved and set again on legend pieces and
			// the trailing blank, while the first value keeps whatever font is current. At the end
			// TrueType font embedding is turned on for the document.
			try
			{
				// save current font
				string strCurFont = objSel.Font.Name;
               
				// create an empty range
				object objCollapse = Word.WdCollapseDirection.wdCollapseEnd;
               
				// add first value
				if (objSpark.ShowFirst)
				{
					// InsertAfter extends the selection over the new text, so the color applies to
					// just the first value.
					objSel.InsertAfter(objSpark.FirstValString);
					objSel.Font.Color = (Word.WdColor)Color2Int(objSpark.ColorFirst);
					objSel.Collapse(ref objCollapse);
				}

				// add sparkline
				for (int i = 0; i < objSpark.Count; i++)
				{
					char ch = objSpark.Codes[i];
					// Setting Text replaces the collapsed selection with one spark character and
					// selects it, ready for its font and color.
					objSel.Text = ch.ToString();
					objSel.Font.Name = objSpark.GetFont(i, 19).Name;
					objSel.Font.Color = (Word.WdColor)Color2Int(objSpark.Colors[i]);
					objSel.Collapse(ref objCollapse);
				}

				// add last value
				if (objSpark.ShowLast)
				{
					objSel.InsertBefore(objSpark.LastValString);
					objSel.Font.Color = (Word.WdColor)Color2Int(objSpark.ColorLast);
					objSel.Font.Name = strCurFont;
					objSel.Collapse(ref objCollapse);
				}

				// add trend
				if (objSpark.ShowTrend)
				{
					if (objSpark.NoTrend)
					{
						objSel.InsertBefore(objSpark.Trend);
						objSel.Font.Color = (Word.WdColor)Color2Int(objSpark.ColorTrend);
						objSel.Font.Name = strCurFont;
						objSel.Collapse(ref objCollapse);
					}
					else
					{
						
						string strTrend = objSpark.Trend;
						char[] chAr = strTrend.ToCharArray();
						for (int i = 0; i < chAr.Length; i++)
						{
							// For a real trend each character code is lowered by 4096 and inserted
							// as a Unicode symbol of the trend font; the color is set on the
							// selection before each insert.
							int intVal = chAr[i] - 4096;
							object objFontName = objSpark.TrendFont.Name;
							object objUnicode = true;
							object objSymbolID = Missing.Value;
							objSel.Font.Color = (Word.WdColor)Color2Int(objSpark.ColorTrend);
							objSel.InsertSymbol(intVal, ref objFontName, ref objUnicode, ref objSymbolID);
						}
					}
				}

				// add min/max
				if (objSpark.ShowMaxMin)
				{
					objSel.InsertBefore(objSpark.MinMaxBracketOpen);
					objSel.Font.Color = (Word.WdColor)Color2Int(Color.Black);
					objSel.Font.Name = strCurFont;
					objSel.Collapse(ref objCollapse);

					objSel.InsertBefore(objSpark.MinValString);
					objSel.Font.Color = (Word.WdColor)Color2Int(objSpark.ColorMin);
					objSel.Font.Name = strCurFont;
					objSel.Collapse(ref objCollapse);

					objSel.InsertBefore(objSpark.MinMaxSep);
					objSel.Font.Color = (Word.WdColor)Color2Int(Color.Black);
					objSel.Font.Name = strCurFont;
					objSel.Collapse(ref objCollapse);

					objSel.InsertBefore(objSpark.MaxValString);
					objSel.Font.Color = (Word.WdColor)Color2Int(objSpark.ColorMax);
					objSel.Font.Name = strCurFont;
					objSel.Collapse(ref objCollapse);

					objSel.InsertBefore(objSpark.MinMaxBracketClose);
					objSel.Font.Color = (Word.WdColor)Color2Int(Color.Black);
					objSel.Font.Name = strCurFont;
					objSel.Collapse(ref objCollapse);
				}

				// add a blank at the end
				objSel.InsertBefore(" ");
				// The trailing blank is set back to the saved font and the selection is collapsed
				// past it, which leaves the insertion point after the spark in that font.
				objSel.Font.Name = strCurFont;
				objSel.Collapse(ref objCollapse);

				// reset font name
				objSel.Font.Name = strCurFont;

				// cell direction = down => insert line break
				if (objDir == MoveDirEnum.Down)
				{
					// Down inserts a line break so the next spark starts on a new line; other
					// directions continue on the same line.
					object objBreak = Word.WdBreakType.wdLineBreak;
					objSel.InsertBreak(ref objBreak);
					objSel.Font.Name = strCurFont;
					objSel.Collapse(ref objCollapse);
				}

				// set embed fonts if sparks were added
				EnableEmbedTTF(objSel.Document);
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Enables embedding of TrueType Fonts.
		/// </summary>
		private void EnableEmbedTTF(Word.Document objDoc)
		{
			// EnableEmbedTrueTypeFonts is written only when it is off, so a document that already
			// has it on is not changed.
			try
			{
				// enable embedding font
				if (!objDoc.EmbedTrueTypeFonts) objDoc.EmbedTrueTypeFonts = true;
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Inserts an image in a Word document.
		/// </summary>
		public void WordInsertMeta(Image objImg, Word.Selection objSel, MoveDirEnum objDir)
		{
			try
			{
				object objCollapse = Word.WdCollapseDirection.wdCollapseEnd;
				// Pastes a clone of the metafile at the selection; Down then inserts a newline and
				// collapses past it so the next insert goes below.
				Image objMetaClone = (Image)objImg.Clone();
				Win32Api.PutEnhMetafileOnClipboard(IntPtr.Zero, (Metafile)objMetaClone);
				objSel.Paste();

				if (objDir == MoveDirEnum.Down)
				{
					objSel.InsertBefore("\n");
					objSel.Collapse(ref objCollapse);
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Inserts a spark in a PowerPoint presentation.
		/// </summary>
		public void PPTInsertFont(Spark objSpark, PowerPoint.Selection objSel)
		{
			// Creates a horizontal label at 10,10 points, 14.5 by 28.875 points, selects it, turns
			// off word wrap and writes the spark string. Each section is then colored by selecting
			// its characters and formatting objSel.TextRange. Spark, last, trend and min/max
			// positions use index + 1, since PowerPoint character positions start at 1.
			try
			{
				// insert a label
				objSel.SlideRange.Shapes.AddLabel(Office.MsoTextOrientation.msoTextOrientationHorizontal,
					10, 10, 14.5f, 28.875f).Select(Office.MsoTriState.msoFalse);

				// set word wrap to false
				objSel.ShapeRange.TextFrame.WordWrap = Office.MsoTriState.msoFalse;

				// select beginning of the label
				objSel.ShapeRange.TextFrame.TextRange.Characters(0, 0).Select();
				
				// set the text
				objSel.TextRange.Text = objSpark.SparkAsString;

				// set colors
				// first
				if (objSpark.ShowFirst)
				{
					// set range
					objSel.ShapeRange.TextFrame.TextRange.Characters(0, objSpark.FirstValString.Length).Select();
					objSel.TextRange.Font.Color.RGB = Color2Int(objSpark.ColorFirst);
				}
				
				// spark
				int intPos = objSpark.IndexSpark + 1;
				// One character per data point, each with its own font from GetFont and its own
				// color.
				for(int i = 0; i < objSpark.Count; i++, intPos++)
				{
					// set range
					objSel.ShapeRange.TextFrame.TextRange.Characters(intPos, 1).Select();
					objSel.TextRange.Font.Name = objSpark.GetFont(i, 19).Name;
					objSel.TextRange.Font.Color.RGB = Color2Int(objSpark.Colors[i]);
				}

				// last
				if (objSpark.ShowLast)
				{
					// set range
					intPos = objSpark.IndexLast + 1;
					objSel.ShapeRange.TextFrame.TextRange.Characters(intPos, objSpark.LastValString.Length).Select();
					objSel.TextRange.Font.Color.RGB = Color2Int(objSpark.ColorLast);
				}

				// trend
				if (objSpark.ShowTrend)
				{
					// set range
					intPos = objSpark.IndexTrend + 1;
					objSel.ShapeRange.TextFrame.TextRange.Characters(intPos, objSpark.Trend.Length).Select();
					objSel.TextRange.Font.Name = objSpark.TrendFont.Name;
					objSel.TextRange.Font.Color.RGB = Color2Int(objSpark.ColorTrend);
				}

				// minmax
				if (objSpark.ShowMaxMin)
				{
					// (
					intPos = objSpark.IndexBracketOpen + 1;
					objSel.ShapeRange.TextFrame.TextRange.Characters(intPos, objSpark.MinMaxBracketOpen.Length).Select();
					objSel.TextRange.Font.Color.RGB = Color2Int(Color.Black);
					// min
					intPos = objSpark.IndexMin + 1;
					objSel.ShapeRange.TextFrame.TextRange.Characters(intPos, objSpark.MinValString.Length).Select();
					objSel.TextRange.Font.Color.RGB = Color2Int(objSpark.ColorMin);
					// sep
					intPos = objSpark.IndexSep + 1;
					objSel.ShapeRange.TextFrame.TextRange.Characters(intPos, objSpark.MinMaxSep.Length).Select();
					objSel.TextRange.Font.Color.RGB = Color2Int(Color.Black);
					// max
					intPos = objSpark.IndexMax + 1;
					objSel.ShapeRange.TextFrame.TextRange.Characters(intPos, objSpark.MaxValString.Length).Select();
					objSel.TextRange.Font.Color.RGB = Color2Int(objSpark.ColorMax);
					// )
					intPos = objSpark.IndexBracketClose + 1;
					objSel.ShapeRange.TextFrame.TextRange.Characters(intPos, objSpark.MinMaxBracketClose.Length).Select();
					objSel.TextRange.Font.Color.RGB = Color2Int(Color.Black);
				}

				// clear selection
				objSel.ShapeRange.TextFrame.TextRange.Characters(intPos + 1, 0).Select();
				// Just before this, an empty range is selected after the last position set by
				// whichever section ran last; Unselect then drops the selection.
				objSel.Unselect();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Inserts an image in a PowerPoint presentation.
		/// </summary>
		public void PPTInsertMeta(Image objImg, PowerPoint.Selection objSel)
		{
			try
			{
				Image objMetaClone = (Image)objImg.Clone();
				Win32Api.PutEnhMetafileOnClipboard(IntPtr.Zero, (Metafile)objMetaClone);
				// Version "9.0" uses the view's Paste; other versions call PasteSpecial through
				// reflection with 2 as the data-type argument and five missing optional arguments.
				string strVer = objSel.Application.Version;
				if (strVer.Equals("9.0")) objSel.Application.ActiveWindow.View.Paste();
				else
				{
					object objMissing = Type.Missing;
					objSel.Application.ActiveWindow.View.GetType().InvokeMember("PasteSpecial",
						BindingFlags.InvokeMethod, null, objSel.Application.ActiveWindow.View,
						new object[] {2, objMissing, objMissing,
										 objMissing, objMissing, objMissing});	
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}
		
		/// <summary>
		/// Excel culture.
		/// </summary>
		static System.Globalization.CultureInfo mobjExcelCulture = null;
		/// <summary>
		/// Shared by all instances and by the static helpers; it is set by the Excel constructor
		/// or, while still null, by ExcelSetThreadCulture. The culture field above holds the thread
		/// culture saved by ExcelSetThreadCulture and is non-null only between a switch to en-US
		/// and the matching reset.
		/// </summary>
		static Excel.Application mobjXLApp = null;
		static int mintCalcCounter = 0;
	}
}
