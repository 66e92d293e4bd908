using System;
using System.Globalization;
using Microsoft.Win32;

namespace SparkLines
{
	/// <summary>
	/// Number format and legend scaling that the formula editor applies to font and image sparks.
	/// They are kept in the editor's registry key, subkey "NumberFormat", and read from there when
	/// first used.
	/// </summary>
	internal class FormatInfo
	{
		private static string mstrRootKey = "Software\\Pelmerel & Company\\SparkMaker4\\NumberFormat";

		private static bool mbUseSourceCellFormat;
		private static NumberFormatInfo mobjNumberFormat;
		private static double mdScaleDownFactor;

		static FormatInfo()
		{
			// Values missing from the registry keep their defaults.
			DefaultSettings();
			ReadSettings();
		}

		#region properties

		/// <summary>
		/// true when sparks take the number format of the source cells instead of NumberFormat.
		/// </summary>
		public static bool UseSourceCellFormat
		{
			get { return mbUseSourceCellFormat; }
			set { mbUseSourceCellFormat = value; }
		}

		public static NumberFormatInfo NumberFormat
		{
			get { return mobjNumberFormat; }
			set { mobjNumberFormat = value; }
		}

		/// <summary>
		/// factor for the legend font size, 1.0 for no downscaling.
		/// </summary>
		public static double ScaleDownFactor
		{
			get { return mdScaleDownFactor; }
			set { mdScaleDownFactor = value; }
		}

		#endregion

		#region settings

		public static void DefaultSettings()
		{
			try
			{
				mbUseSourceCellFormat = false;
				mdScaleDownFactor = 1.0;

				// The same plain format a new Spark starts with: no currency symbol, no decimals.
				mobjNumberFormat = SparkEditor.frmNumFormat.DefaultNumFormat;
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		private static void ReadSettings()
		{
			try
			{
				RegistryKey objRegKey = Registry.CurrentUser.OpenSubKey(mstrRootKey);

				if (objRegKey != null)
				{
					mbUseSourceCellFormat = ((int)objRegKey.GetValue("UseSourceCellFormat", 0)) == 1 ? true : false;
					mdScaleDownFactor = double.Parse(objRegKey.GetValue("ScaleDownFactor", "1").ToString(), CultureInfo.InvariantCulture);

					mobjNumberFormat.CurrencyDecimalDigits = (int)objRegKey.GetValue("DecPlaces", mobjNumberFormat.CurrencyDecimalDigits);
					mobjNumberFormat.CurrencyGroupSeparator = (string)objRegKey.GetValue("GroupSep", mobjNumberFormat.CurrencyGroupSeparator);
					mobjNumberFormat.CurrencySymbol = (string)objRegKey.GetValue("Symbol", mobjNumberFormat.CurrencySymbol);
					mobjNumberFormat.CurrencyPositivePattern = (int)objRegKey.GetValue("PosPattern", mobjNumberFormat.CurrencyPositivePattern);
					mobjNumberFormat.CurrencyNegativePattern = (int)objRegKey.GetValue("NegPattern", mobjNumberFormat.CurrencyNegativePattern);

					objRegKey.Close();
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		public static void WriteSettings()
		{
			try
			{
				RegistryKey objRegKey = Registry.CurrentUser.CreateSubKey(mstrRootKey);

				if (objRegKey != null)
				{
					objRegKey.SetValue("UseSourceCellFormat", mbUseSourceCellFormat ? 1 : 0);
					// Written without culture, so a changed decimal separator reads it back alike.
					objRegKey.SetValue("ScaleDownFactor", mdScaleDownFactor.ToString(CultureInfo.InvariantCulture));

					objRegKey.SetValue("DecPlaces", mobjNumberFormat.CurrencyDecimalDigits);
					objRegKey.SetValue("GroupSep", mobjNumberFormat.CurrencyGroupSeparator);
					objRegKey.SetValue("Symbol", mobjNumberFormat.CurrencySymbol);
					objRegKey.SetValue("PosPattern", mobjNumberFormat.CurrencyPositivePattern);
					objRegKey.SetValue("NegPattern", mobjNumberFormat.CurrencyNegativePattern);

					objRegKey.Close();
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
		}

		#endregion
	}
}
