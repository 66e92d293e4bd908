#region Using Directives
using System;
#endregion

namespace SparkLines
{
	/// <summary>
	/// The bars panel is the lines panel without what bars don't use: the line/point style and
	/// the standard deviation band are hidden. Its settings go into their own "Bars" subkey.
	/// </summary>
	public class ctlBars : ctlLines
	{
		public ctlBars()
		{
			try
			{
				this.Name                      = "ctlBars";
				mstrSubKey                     = "Bars";

				this.pnlRepresentation.Visible = false;
				this.numStdDev.Visible         = false;
				this.lnkStdDev.Visible         = false;
			}
			catch(Exception exc)
			{
				Tracing.TraceException(exc);
			}
		}
	}
}
