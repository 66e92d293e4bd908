using System;
using System.Collections;
using Excel = Microsoft.Office.Interop.Excel;

namespace SparkLines
{
	/// <summary>
	/// Office-specific methods: the sparks of the worksheet functions.
	/// </summary>
	public partial class SparkOffice
	{
		#region Worksheet functions

		/// <summary>
		/// Creates a spark from the source values and returns it as text. The calling cell is
		/// formatted once Excel has calculated.
		/// </summary>
		private string CellSpark(object objMinRange, object objMaxRange, object objSrcRange, 
			SparkTypeEnum objSparkType, ScalingEnum objScaling, object objWidth)
		{
			string strResult = "";

			try
			{
				// create spark
				Spark objSpark = new Spark(objSparkType, objScaling);
				SetSparkScaling(objSpark, objMinRange, objMaxRange, objWidth);
				objSpark.InValues = GetContent(objSrcRange as ArrayList);
				strResult = objSpark.SparkAsString;

				// A worksheet function can't format its cell while Excel calculates, so the calling
				// cell is stored and formatted by the calculate handler.
				Excel.Range objCaller = mobjXLApp.get_Caller(Type.Missing) as Excel.Range;
				if (objCaller != null)
				{
					StoreAdress(objSpark, objCaller);
					mintCalcCounter++;
					ConnectCalcHandler();
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}

			return strResult;
		}

		/// <summary>
		/// Creates a spark with the given colors and flags for a target range. The spark is
		/// written into the target once Excel has calculated.
		/// </summary>
		private void CellSparkTarget(object objMinRange, object objMaxRange, object objSrcRange, 
			SparkTypeEnum objSparkType, object objTgtRange, object objScaling, 
			object objColPos, object objColNeg, object objColFirst, object objColLast, object objColTrend, 
			object objColMin, object objColMax,
			object objShowFirst, object objShowTrend, object objShowLast, object objShowMinMax, object objWidth)
		{
			try
			{
				// The colored functions create SparkOffice without the application, so it is
				// taken from the target.
				Excel.Range objTgt = (Excel.Range)objTgtRange;
				mobjXLApp = objTgt.Application;

				// create spark; colors and flags are set before the values, which color the codes
				Spark objSpark = new Spark(objSparkType, GetScalingByObject(objScaling));
				objSpark.ColorPos = GetColorByObject(objColPos);
				objSpark.ColorNeg = GetColorByObject(objColNeg);
				objSpark.ColorFirst = GetColorByObject(objColFirst);
				objSpark.ColorLast = GetColorByObject(objColLast);
				objSpark.ColorTrend = GetColorByObject(objColTrend);
				objSpark.ColorMin = GetColorByObject(objColMin);
				objSpark.ColorMax = GetColorByObject(objColMax);
				objSpark.ShowFirst = GetFlagByObject(objShowFirst, false);
				objSpark.ShowTrend = GetFlagByObject(objShowTrend, false);
				objSpark.ShowLast = GetFlagByObject(objShowLast, false);
				objSpark.ShowMaxMin = GetFlagByObject(objShowMinMax, false);
				SetSparkScaling(objSpark, objMinRange, objMaxRange, objWidth);
				objSpark.InValues = GetContent(new ArrayList(new object[] {objSrcRange}));

				// The target can't be written while Excel calculates, so it is stored and
				// rendered by the calculate handler.
				StoreTargetAdress(objSpark, objTgt);
				mintCalcCounter++;
				ConnectCalcHandler();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Sets Min and Max of a user defined scaling and the width of horizontal bars.
		/// </summary>
		private void SetSparkScaling(Spark objSpark, object objMinRange, object objMaxRange, object objWidth)
		{
			try
			{
				// Min and Max may be numbers or cells. A missing one keeps its bound at 0.
				if (objSpark.Scaling == ScalingEnum.UserDef)
				{
					objSpark.MultiSpark = true;
					double[] dMin = GetContent(new ArrayList(new object[] {objMinRange}));
					double[] dMax = GetContent(new ArrayList(new object[] {objMaxRange}));
					if (dMin != null) objSpark.MultiSparkMin = dMin[0];
					if (dMax != null) objSpark.MultiSparkMax = dMax[0];
				}

				// width of horizontal bars
				double[] dWidth = GetContent(new ArrayList(new object[] {objWidth}));
				if (dWidth != null) objSpark.HBWidth = (int)dWidth[0];
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		#endregion

		#region Calculate handler

		/// <summary>
		/// Connects the calculate handler of Excel once.
		/// </summary>
		private void ConnectCalcHandler()
		{
			try
			{
				if (!bCalcHandler)
				{
					mobjXLApp.SheetCalculate += new Excel.AppEvents_SheetCalculateEventHandler(mobjXLApp_SheetCalculate);
					bCalcHandler = true;
				}
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		/// <summary>
		/// Formats the calling cells and renders the target sparks once Excel has calculated.
		/// </summary>
		private void mobjXLApp_SheetCalculate(object Sh)
		{
			try
			{
				// Only a calculation that ran spark functions leaves work. Writing the targets
				// below calculates again, and that calculation ends here.
				if (mintCalcCounter == 0) return;
				mintCalcCounter = 0;

				// format calling cells
				if (mobjCallerSparks != null)
				{
					foreach (DictionaryEntry objEntry in mobjCallerSparks)
					{
						string[] strTemp = ((string)objEntry.Key).Split("!".ToCharArray());
						Excel.Worksheet objWS = (Excel.Worksheet)mobjXLApp.Worksheets[strTemp[0]];
						Excel.Range objCell = objWS.get_Range(strTemp[1], Type.Missing);
						Spark objSpark = (Spark)objEntry.Value;

						// check if reformatting is needed
						if (!CompareRangeSparkFormatting(objSpark, objCell))
						{
							CellFormatSpark(objSpark, objCell, true);
						}
					}
				}

				// write sparks to targets
				if (mobjTargetSparks != null) RenderTargetSparks();
			}
			catch (Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}

		#endregion
	}
}
