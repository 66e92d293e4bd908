using System;

namespace SparkLines
{
	/// <summary>
	/// Statistics for the trend of a spark.
	/// </summary>
	internal class Statistics
	{
		/// <summary>
		/// 95 % quantile of the F distribution with 1 and n degrees of freedom, the critical value
		/// of the trend's F test. F(1, n) is the square of Student's t with n degrees of freedom,
		/// so this is the t value that 95 % of |t| stay below, squared. 0 where n < 1.
		/// </summary>
		internal static double FINV_05_1(int n)
		{
			double dF = 0;
			try
			{
				if (n >= 1)
				{
					// t = sqrt(n) * tan(theta); the share of |t| below it grows with theta in
					// 0...pi/2, so theta is found by halving the interval.
					double dLow = 0;
					double dHigh = Math.PI / 2;
					for (int i = 0; i < 60; i++)
					{
						double dTheta = (dLow + dHigh) / 2;
						if (TDistInside(dTheta, n) < 0.95) dLow = dTheta; else dHigh = dTheta;
					}
					double dTan = Math.Tan((dLow + dHigh) / 2);
					dF = n * dTan * dTan;
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
			return dF;
		}

		/// <summary>
		/// Share of Student's t with n degrees of freedom inside -t...t, for t = sqrt(n) * tan(theta)
		/// (the finite series for whole n, Abramowitz/Stegun 26.7.3 and 26.7.4).
		/// </summary>
		private static double TDistInside(double dTheta, int n)
		{
			double dResult = 0;
			try
			{
				double dCos2 = Math.Cos(dTheta) * Math.Cos(dTheta);
				double dTerm = 1;
				double dSum = 1;
				if (n % 2 == 1)
				{
					// odd n: 2/pi * (theta + sin cos * (1 + 2/3 cos^2 + 2*4/(3*5) cos^4 + ...))
					for (int k = 3; k <= n - 2; k += 2)
					{
						dTerm *= (k - 1.0) / k * dCos2;
						dSum += dTerm;
					}
					if (n == 1) dSum = 0;
					dResult = 2 / Math.PI * (dTheta + Math.Sin(dTheta) * Math.Cos(dTheta) * dSum);
				}
				else
				{
					// even n: sin * (1 + 1/2 cos^2 + 1*3/(2*4) cos^4 + ...)
					for (int k = 2; k <= n - 2; k += 2)
					{
						dTerm *= (k - 1.0) / k * dCos2;
						dSum += dTerm;
					}
					dResult = Math.Sin(dTheta) * dSum;
				}
			}
			catch (Exception ex)
			{
				Tracing.TraceException(ex);
			}
			return dResult;
		}
	}
}
