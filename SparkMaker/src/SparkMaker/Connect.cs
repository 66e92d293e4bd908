/*
 * Exposes a COM add-in object for Excel that adds user-interface elements through the host's
 * extensibility callbacks and publishes public methods that worksheet cells call as sparkline
 * functions. Loading takes two steps while OfficeHost.ButtonLoaded is false. OnConnection requests
 * the license and builds an OfficeHost, and OnStartupComplete then wires events, buttons and the
 * context menu on that same object. OnBeginShutdown cleans that object up and releases the license
 * when the static instance counter reaches zero. Each worksheet function collects its source
 * arguments, creates one shared SparkOffice per add-in object on first use and forwards the data
 * with a chart type and scaling mode. Failures are traced rather than thrown, except during COM
 * registration, where RegisterClass writes the CLSID, ProgID and OPEN entries that make Excel load
 * the add-in.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Extensibility;
using SparkLines;
using Excel = Microsoft.Office.Interop.Excel;
#region Excel Interop
using stdole;
#endregion


namespace SparkMaker
{
	#region Read me for Add-in installation and setup information.
	// When run, the Add-in wizard prepared the registry for the Add-in.
	// At a later time, if the Add-in becomes unavailable for reasons such as:
	//   1) You moved this project to a computer other than which is was originally created on.
	//   2) You chose 'Yes' when presented with a message asking if you wish to remove the Add-in.
	//   3) Registry corruption.
	// you will need to re-register the Add-in by building the SparkMakerSetup Project 
	// by right clicking the project in the Solution Explorer, then choosing install.
	#endregion

	/// <summary>
	///   The object for implementing an Add-in.
	/// </summary>
	/// <seealso class='IDTExtensibility2' />
	[GuidAttribute("AE81502D-E1BA-4A7E-9DE6-A6DBA31D8729"), ProgId("SparkMaker.Connect"), ClassInterface(ClassInterfaceType.AutoDual)]
	public class Connect : IDTExtensibility2
	{
		/// <summary>
		/// Host application object from OnConnection, kept untyped and cast to Excel.Application
		/// only where a SparkOffice is built or ranges are joined.
		/// </summary>
		private object applicationObject;
		/// <summary>
		/// Add-in instance from OnConnection, held for the life of this object so the reference
		/// stays alive.
		/// </summary>
		private object addInInstance;
		/// <summary>
		/// Static count shared by every Connect object in the process: each constructor adds one,
		/// and both the finalizer and OnBeginShutdown subtract one. OnBeginShutdown releases the
		/// license only when its own decrement lands exactly on zero.
		/// </summary>
		private static int mintRefCtr;

		/// <summary>
		/// Created in OnConnection only when no button has been loaded yet, and otherwise left
		/// null. This is why OnBeginShutdown checks it before calling CleanUp.
		/// </summary>
		private OfficeHost mobjOfficeHost = null;
		/// <summary>
		/// Shared renderer for all worksheet functions on this object, created on first use. The
		/// Colored functions build it without arguments, while the range-based functions pass the
		/// host application, so the first function called decides which constructor is used.
		/// </summary>
		private SparkOffice mobjSparkOffice = null;

		/// <summary>
		/// Counts live add-in objects for the license release check in OnBeginShutdown.
		/// </summary>
		public Connect()
		{
			mintRefCtr++;
		}
		/// <summary>
		/// Runs on the garbage collector's finalizer thread at an unpredictable time, so this
		/// decrement has no fixed order relative to OnBeginShutdown.
		/// </summary>
		~Connect()
		{
			mintRefCtr--;
		}
		/// <summary>
		///		Implements the OnConnection method of the IDTExtensibility2 interface.
		///		Receives notification that the Add-in is being loaded.
		/// </summary>
		/// <param name='application'>
		///		Root object of the host application.
		/// </param>
		/// <param name='connectMode'>
		///		Describes how the Add-in is being loaded.
		/// </param>
		/// <param name='addInInst'>
		///		Object representing this Add-in.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		// Receives notification when the Add-in is being loaded.
		public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			// Any exception from licensing or host setup is traced and not rethrown, so the host
			// still sees the connection complete.
			try
			{
				// Save the reference to Excel and the Add-In (hold reference)
				applicationObject = application;
				addInInstance = addInInst;

				// Connection here is per instance. 
				if ( OfficeHost.ButtonLoaded == false )
				{
					// Get the Sparkline license.
					License.Request ();
					// License.Request runs first, then the OfficeHost keeps the application so
					// OnStartupComplete can add UI to it. When ButtonLoaded is already true, both
					// steps are skipped for this instance.
					mobjOfficeHost = new OfficeHost (application);
				}
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}
		}
		
		/// <summary>
		/// Nothing is released on disconnect; teardown is done in OnBeginShutdown.
		/// </summary>
		public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
		{
		}
		
		/// <summary>
		/// Changes to the host's add-in list need no reaction here.
		/// </summary>
		public void OnAddInsUpdate(ref System.Array custom)
		{
		}

		/// <summary>
		///		Implements the OnStartupComplete method of the IDTExtensibility2 interface.
		///		Receives notification that the host application has completed loading.
		/// </summary>
		/// <param name='custom'>
		///		Array of parameters that are host application specific.
		///	</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref Array custom)
		{
			try
			{
				// Guarded by the same flag as OnConnection, so it runs on the host object that
				// call built. If mobjOfficeHost is null here, the resulting exception is caught
				// and traced.
				if ( OfficeHost.ButtonLoaded == false)
				{
					// Host events are connected before the button, context menu and second button
					// are added, and the four calls run in this order on one object.
					mobjOfficeHost.ConnectHostEvents ();
					mobjOfficeHost.AddButton ();
					mobjOfficeHost.AddContextMenu ();
					mobjOfficeHost.AddSM4Button ();
				}
			}
			catch (Exception E)
			{
				// A failure part-way leaves the UI steps that already ran in place; nothing is
				// undone.
				Tracing.TraceException ( E );
			}
		}

		/// <summary>
		///		Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
		///		Receives notification that the host application is being unloaded.
		/// </summary>
		/// <param name='custom'>
		///		Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref Array custom)
		{
			try
			{
				//these may be called from multiple Excel instances, so only clean up once
				if ( OfficeHost.ButtonLoaded == true )
				{
					//At last Excel instance close
					if ( mobjOfficeHost != null )
					{
						// CleanUp runs only on an instance that built the host object in
						// OnConnection.
						mobjOfficeHost.CleanUp ();
					}

					// Example: with one live add-in object the counter is 1, this step takes it to
					// 0 and License.Release runs. With two live objects it stops at 1 and the
					// license is kept.
					mintRefCtr--;

					if ( mintRefCtr == 0 )
						License.Release ();
				}
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}
		}

		/// <summary>
		/// Hiding these Object members from COM keeps them off the AutoDual class interface. That
		/// leaves the add-in callbacks and the worksheet functions as the exposed methods.
		/// </summary>
		[ComVisibleAttribute(false)]
		public override bool Equals(object obj)
		{
			return base.Equals (obj);
		}

		[ComVisibleAttribute(false)]
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		[ComVisibleAttribute(false)]
		public override string ToString()
		{
			return base.ToString ();
		}

		/// <summary>
		/// Object.GetType is not virtual, so this method hides it instead of overriding it. It
		/// returns the same type and exists to carry the ComVisible attribute.
		/// </summary>
		[ComVisibleAttribute(false)]
		public System.Type GetType()
		{
			return base.GetType ();
		}

		// Needed for Post-build event of registering this dll for use by Excel
		[ComRegisterFunction()]
		public static void RegisterClass(Type objType)
		{
			// Any registry failure, such as missing rights on HKCR, is traced and thrown back to
			// the caller, so registration fails. Keys written before the failure stay in place.
			try
			{
				string		i_strKeyName;

				// The key path puts the class GUID in upper case inside braces under CLSID, the
				// layout COM reads when it activates the class.
				i_strKeyName = "CLSID\\{" + objType.GUID.ToString ().ToUpper () + "}\\InprocServer32";
				// CreateSubKey opens the key if it already exists, so registering again overwrites
				// the values instead of failing.
				RegistryKey rk = Registry.ClassesRoot.CreateSubKey (i_strKeyName);

				// Note the file path is "" - this automatically registers the correct path on each computer.
				String sMscoreePath = String.Format ("{0}\\mscoree.dll", System.Environment.GetFolderPath (Environment.SpecialFolder.System));

				// The default value of InprocServer32 is the runtime loader file in the system
				// folder, built from GetFolderPath, so COM starts the managed runtime to host this
				// class.
				rk.SetValue ("", sMscoreePath);
				rk.Close ();

				//   Programmablee element of registry key
				i_strKeyName = "CLSID\\{" + objType.GUID.ToString ().ToUpper () + "}\\Programmable";
				// A Programmable key under the class marks it as an automation add-in whose public
				// methods Excel can call from cell formulas.
				rk = Registry.ClassesRoot.CreateSubKey (i_strKeyName);
				rk.SetValue ("", "Pelmerel SparkMaker Functions");
				rk.Close ();
					
				// The ProgID key contains formal ProgID for this class.
				rk = Registry.ClassesRoot.CreateSubKey ("SparkMaker.Connect");
				rk.SetValue ("", "Pelmerel SparkMaker Functions");
				rk.Close ();

				//    (Excel 2002)
				rk = Registry.CurrentUser.OpenSubKey ("Software\\Microsoft\\Office\\10.0\\Excel\\Options", true);
				// SetOPENEntry closes the key it receives, so rk is not closed after these calls.
				SetOPENEntry (rk);

				//    (Excel 2003)
				rk = Registry.CurrentUser.OpenSubKey ("Software\\Microsoft\\Office\\11.0\\Excel\\Options", true);
				SetOPENEntry (rk);

				//    (Excel 2007)
				rk = Registry.CurrentUser.OpenSubKey ("Software\\Microsoft\\Office\\12.0\\Excel\\Options", true);
				SetOPENEntry (rk);

				//    (Excel 2010)
				rk = Registry.CurrentUser.OpenSubKey ("Software\\Microsoft\\Office\\14.0\\Excel\\Options", true);
				SetOPENEntry (rk);
			}
			catch (Exception ex)
			{
				Tracing.TraceException ( ex );
				throw;
			}
		}

		/// <summary>
		/// Adds the automation add-in load command to the first free OPEN value of an Excel Options
		/// key, unless that value is already present. Any error is traced and not rethrown, so
		/// RegisterClass goes on with the next key.
		/// </summary>
		private static void SetOPENEntry (RegistryKey objKey)
		{
			try
			{
				if ( objKey != null )
				{
					// The /A switch followed by the quoted ProgID is the OPEN value form Excel
					// reads to load an automation add-in.
					string strValToSet = "/A \"SparkMaker.Connect\"";

					// Value names run OPEN, OPEN1 up to OPEN29, thirty slots in all. Example: if
					// OPEN and OPEN1 hold other add-ins and OPEN2 is absent, the command goes into
					// OPEN2 and the loop stops. If all thirty hold other values, nothing is
					// written.
					for ( int iOPENIndex = 0; iOPENIndex < 30; iOPENIndex++ )
					{
						string strKeyNameToSet = "OPEN";

						if ( iOPENIndex > 0 )
							strKeyNameToSet = "OPEN" + iOPENIndex.ToString ();

						object objOpenValue = objKey.GetValue (strKeyNameToSet);

						if ( objOpenValue != null )
						{
							// A slot already holding the same command ends the search without
							// writing, so registering again adds no duplicate.
							if ( objOpenValue.ToString () == strValToSet )
								break;
						}
						else
						{
							// Writing into the first absent name keeps the OPEN entries of other
							// add-ins untouched.
							objKey.SetValue (strKeyNameToSet, strValToSet);

							break;
						}
					}
					// The key is closed whether or not a value was written.
					objKey.Close ();
				}
			}
			catch ( Exception ex )
			{
				Tracing.TraceException ( ex );
			}
		}

		#region Worksheet functions

		/// <summary>
		/// Horizontal bar drawn for Target. Arguments are reordered so Min and Max come first.
		/// Width, colors, ShowVal and Type are optional and arrive as Missing.Value when the
		/// formula omits them.
		/// </summary>
		public string SparkbarsHorColored(object Source1, object Target, object Min, object Max,
																			[Optional] object Width, [Optional] object ColPos, [Optional] object ColNeg, [Optional] object ShowVal, [Optional] object Type)
		{
			// The Colored functions return this fixed text naming the function, not a drawing
			// result. The output of the SparkOffice call is not used as the cell value.
			string sReturn = "{SparkbarsHorColored}";

			try
			{
				// Built with the parameterless constructor here, unlike the range-based functions
				// further down, which pass the host application.
				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ();

				mobjSparkOffice.HorBarSparkTarget (Min, Max, Source1, Target, Width, ColPos, ColNeg, ShowVal, Type);
			}
			catch ( Exception E )  
			{
				// On failure the same placeholder text is still returned, so the cell shows the
				// function name either way.
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Vertical bars drawn for Target. The optional color, visibility and scaling arguments are
		/// passed on with Min and Max first and Scaling after Source1, and the chart type is fixed
		/// to Bar. Source1 goes to SparkOffice as given, without CombineRanges2.
		/// </summary>
		public string SparkbarsColored (object Source1, object Target,
																	[Optional] object ColPos, [Optional] object ColNeg, [Optional] object ColFirst, [Optional] object ColLast, [Optional] object ColTrend, [Optional] object ColMin, [Optional] object ColMax,
																	[Optional] object ShowFirst, [Optional] object ShowTrend, [Optional] object ShowLast, [Optional] object ShowMinMax,
																	[Optional] object Scaling, [Optional] object Min, [Optional] object Max)
		{
			string sReturn = "{SparkbarsColored}";

			try
			{
				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ();

				mobjSparkOffice.BarSparkTarget (Min, Max, Source1, Scaling, Target,
																		ColPos, ColNeg, ColFirst, ColLast, ColTrend, ColMin, ColMax, ShowFirst, ShowTrend, ShowLast, ShowMinMax,
																		SparkLines.SparkTypeEnum.Bar);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Same forwarding as SparkbarsColored, with the type fixed to BarNarrow.
		/// </summary>
		public string SparkbarsNarrowColored (object Source1, object Target,
																	[Optional] object ColPos, [Optional] object ColNeg, [Optional] object ColFirst, [Optional] object ColLast, [Optional] object ColTrend, [Optional] object ColMin, [Optional] object ColMax,
																	[Optional] object ShowFirst, [Optional] object ShowTrend, [Optional] object ShowLast, [Optional] object ShowMinMax,
																	[Optional] object Scaling, [Optional] object Min, [Optional] object Max)
		{
			string sReturn = "{SparkbarsNarrowColored}";

			try
			{
				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ();

				mobjSparkOffice.BarSparkTarget (Min, Max, Source1, Scaling, Target,
																		ColPos, ColNeg, ColFirst, ColLast, ColTrend, ColMin, ColMax, ShowFirst, ShowTrend, ShowLast, ShowMinMax,
																		SparkTypeEnum.BarNarrow);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// The line, dots and line-with-dots Colored functions share PointLineSparkTarget and
		/// differ only in the type: Line here, Points in SparkdotsColored and LinePoints in
		/// SparklinedotsColored.
		/// </summary>
		public string SparklineColored (object Source1, object Target,
																	[Optional] object ColPos, [Optional] object ColNeg, [Optional] object ColFirst, [Optional] object ColLast, [Optional] object ColTrend, [Optional] object ColMin, [Optional] object ColMax,
																	[Optional] object ShowFirst, [Optional] object ShowTrend, [Optional] object ShowLast, [Optional] object ShowMinMax,
																	[Optional] object Scaling, [Optional] object Min, [Optional] object Max)
		{
			string sReturn = "{SparklineColored}";

			try
			{
				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ();

				mobjSparkOffice.PointLineSparkTarget (Min, Max, Source1, SparkTypeEnum.Line, Scaling, Target,
																							ColPos, ColNeg, ColFirst, ColLast, ColTrend, ColMin, ColMax, ShowFirst, ShowTrend, ShowLast, ShowMinMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Points variant of the PointLineSparkTarget call.
		/// </summary>
		public string SparkdotsColored (object Source1, object Target,
																	[Optional] object ColPos, [Optional] object ColNeg, [Optional] object ColFirst, [Optional] object ColLast, [Optional] object ColTrend, [Optional] object ColMin, [Optional] object ColMax,
																	[Optional] object ShowFirst, [Optional] object ShowTrend, [Optional] object ShowLast, [Optional] object ShowMinMax,
																	[Optional] object Scaling, [Optional] object Min, [Optional] object Max)
		{
			string sReturn = "{SparkdotsColored}";

			try
			{
				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ();

				mobjSparkOffice.PointLineSparkTarget (Min, Max, Source1, SparkTypeEnum.Points, Scaling, Target,
																							ColPos, ColNeg, ColFirst, ColLast, ColTrend, ColMin, ColMax, ShowFirst, ShowTrend, ShowLast, ShowMinMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// LinePoints variant of the PointLineSparkTarget call.
		/// </summary>
		public string SparklinedotsColored (object Source1, object Target,
																	[Optional] object ColPos, [Optional] object ColNeg, [Optional] object ColFirst, [Optional] object ColLast, [Optional] object ColTrend, [Optional] object ColMin, [Optional] object ColMax,
																	[Optional] object ShowFirst, [Optional] object ShowTrend, [Optional] object ShowLast, [Optional] object ShowMinMax,
																	[Optional] object Scaling, [Optional] object Min, [Optional] object Max)
		{
			string sReturn = "{SparklinedotsColored}";

			try
			{
				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ();

				mobjSparkOffice.PointLineSparkTarget (Min, Max, Source1, SparkTypeEnum.LinePoints, Scaling, Target,
																							ColPos, ColNeg, ColFirst, ColLast, ColTrend, ColMin, ColMax, ShowFirst, ShowTrend, ShowLast, ShowMinMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Win/lose chart drawn for Target with three optional colors for win, lose and tie, passed
		/// in that order.
		/// </summary>
		public string SparkwhiskerColored (object Source1, object Target, [Optional] object ColWin, [Optional] object ColLose, [Optional] object ColTie)
		{
			string sReturn = "{SparkwhiskerColored}";

			try
			{
				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ();

				mobjSparkOffice.WinnerLoserSparkTarget (Source1, Target, ColWin, ColLose, ColTie);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Pie drawn for Target with one optional color; the source is forwarded as given.
		/// </summary>
		public string SparkpieColored (object Source1, object Target, [Optional] object Color)
		{
			string sReturn = "{SparkpieColored}";

			try
			{
				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ();

				mobjSparkOffice.PieSparkTarget (Source1, Target, Color);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Accepts up to twenty source arguments. Excel passes Missing.Value for the ones left out,
		/// and CombineRanges2 keeps the rest in order. Example: =Sparkbars(A1:A5, C1:C5) yields a
		/// two-element list, which replaces Source1 before drawing.
		/// </summary>
		public string Sparkbars (object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																			[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			// Null is returned when anything throws, so the cell gets no text. Most of the later
			// functions start from an empty string instead.
			string sReturn = null;

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				// The cast relies on OnConnection having stored the Excel application. The
				// instance built here is reused by every later call on this add-in object.
				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				// The plain form passes null Min and Max with ZeroToMax. The ScaledMM form passes
				// nulls with MinToMax, and the Scaled form forwards the user's Min and Max with
				// UserDef.
				sReturn = mobjSparkOffice.BarSpark (null, null, Source1, SparkLines.ScalingEnum.ZeroToMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Same as Sparkbars apart from the MinToMax scaling mode, so its argument handling and
		/// failure result are the same.
		/// </summary>
		public string SparkbarsScaledMM (object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																			[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = null;

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.BarSpark (null, null, Source1, SparkLines.ScalingEnum.MinToMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Min and Max come before the sources and are passed through unchanged with UserDef
		/// scaling. The sources still number twenty, starting at the third argument.
		/// </summary>
		public string SparkbarsScaled (object Min, object Max, object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																		[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = null;

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.BarSpark (Min, Max, Source1, SparkLines.ScalingEnum.UserDef);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Narrow-bar counterpart of Sparkbars, drawn through BarNarrowSpark with ZeroToMax
		/// scaling.
		/// </summary>
		public string SparkbarsNarrow (object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																		[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = null;

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.BarNarrowSpark (null, null, Source1, SparkLines.ScalingEnum.ZeroToMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Narrow bars with MinToMax scaling and null Min and Max.
		/// </summary>
		public string SparkbarsNarrowScaledMM (object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																			[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = null;

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.BarNarrowSpark (null, null, Source1, SparkLines.ScalingEnum.MinToMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Narrow bars with the user's Min and Max and UserDef scaling.
		/// </summary>
		public string SparkbarsNarrowScaled (object Min, object Max, object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																			[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = null;

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.BarNarrowSpark (Min, Max, Source1, SparkLines.ScalingEnum.UserDef);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// A pie takes one source, and its failure result is an empty string.
		/// </summary>
		public string Sparkpie (object Source)
		{
			string sReturn = "";

			try
			{
				// Filling the other nineteen slots with Missing.Value makes CombineRanges2 return
				// a one-element list. PieSpark thus receives the same list shape as the
				// multi-source functions.
				Source = CombineRanges2 (Source, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
																	Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				// The string from PieSpark becomes the cell value.
				sReturn = mobjSparkOffice.PieSpark (Source);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Win/lose chart from up to twenty sources through WinnerLoserSpark; no scaling mode is
		/// involved.
		/// </summary>
		public string Sparkwhisker (object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = "";

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.WinnerLoserSpark (Source1);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// The dot, line-with-dots and line families each come in plain, ScaledMM and Scaled forms.
		/// These map to ZeroToMax, MinToMax and UserDef, and the chart kind is set by the
		/// SparkTypeEnum passed to PointLineSpark.
		/// </summary>
		public string Sparkdots (object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = "";

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.PointLineSpark (null, null, Source1, SparkTypeEnum.Points, SparkLines.ScalingEnum.ZeroToMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Dots with MinToMax scaling and null Min and Max.
		/// </summary>
		public string SparkdotsScaledMM (object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																			[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = "";

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.PointLineSpark (null, null, Source1, SparkTypeEnum.Points, SparkLines.ScalingEnum.MinToMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Dots with the user's Min and Max before the sources and UserDef scaling.
		/// </summary>
		public string SparkdotsScaled (object Min, object Max, object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																		[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = "";

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.PointLineSpark (Min, Max, Source1, SparkTypeEnum.Points, SparkLines.ScalingEnum.UserDef);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Line with dots, using the LinePoints type and ZeroToMax scaling.
		/// </summary>
		public string SparklineDots (object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = "";

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.PointLineSpark (null, null, Source1, SparkTypeEnum.LinePoints, SparkLines.ScalingEnum.ZeroToMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// LinePoints type with MinToMax scaling.
		/// </summary>
		public string SparklineDotsScaledMM (object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																				[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = "";

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.PointLineSpark (null, null, Source1, SparkTypeEnum.LinePoints, SparkLines.ScalingEnum.MinToMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// LinePoints type with the user's Min and Max and UserDef scaling.
		/// </summary>
		public string SparklineDotsScaled (object Min, object Max, object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																				[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = "";

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.PointLineSpark (Min, Max, Source1, SparkTypeEnum.LinePoints, SparkLines.ScalingEnum.UserDef);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Plain line, using the Line type and ZeroToMax scaling.
		/// </summary>
		public string Sparkline (object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
															[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = "";

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.PointLineSpark (null, null, Source1, SparkTypeEnum.Line, SparkLines.ScalingEnum.ZeroToMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Line type with MinToMax scaling.
		/// </summary>
		public string SparklineScaledMM (object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																			[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = "";

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.PointLineSpark (null, null, Source1, SparkTypeEnum.Line, SparkLines.ScalingEnum.MinToMax);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		/// <summary>
		/// Line type with the user's Min and Max and UserDef scaling.
		/// </summary>
		public string SparklineScaled (object Min, object Max, object Source1, [Optional] object Source2, [Optional] object Source3, [Optional] object Source4, [Optional] object Source5, [Optional] object Source6, [Optional] object Source7, [Optional] object Source8, [Optional] object Source9, [Optional] object Source10, 
																		[Optional] object Source11, [Optional] object Source12, [Optional] object Source13, [Optional] object Source14, [Optional] object Source15, [Optional] object Source16, [Optional] object Source17, [Optional] object Source18, [Optional] object Source19, [Optional] object Source20)
		{
			string sReturn = "";

			try
			{
				Source1 = CombineRanges2 (Source1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10, Source11, Source12, Source13, 
																		Source14, Source15, Source16, Source17, Source18, Source19, Source20);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.PointLineSpark (Min, Max, Source1, SparkTypeEnum.Line, SparkLines.ScalingEnum.UserDef);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}

		#region Horizontal Bar Sparkline

		/// <summary>
		/// Horizontal bar from a single source. Min and Max come first, and Width and Type arrive
		/// as Missing.Value when omitted.
		/// </summary>
		public string SparkbarsHor (object Min, object Max, object Source, [Optional] object Width, [Optional] object Type)
		{
			string sReturn = "";

			try
			{
				// Single-source padding as in Sparkpie, giving a one-element list.
				Source = CombineRanges2 (Source, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
																	Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

				if ( mobjSparkOffice == null )
					mobjSparkOffice = new SparkOffice ((Excel.Application) applicationObject);

				sReturn = mobjSparkOffice.HorBarSpark (Min, Max, Source, Width, Type);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return sReturn;
		}
		#endregion

		#region helper function
		/// <summary>
		/// Joins up to ten ranges into one Excel range with Application.Union. Union takes thirty
		/// arguments, so the slots after obj10 are filled with Missing.Value.
		/// </summary>
		private object CombineRanges (object obj1, [Optional] object obj2,
																[Optional] object obj3, [Optional] object obj4, [Optional] object obj5,
																[Optional] object obj6, [Optional] object obj7, [Optional] object obj8,
																[Optional] object obj9, [Optional] object obj10)
		{
			try
			{
				// With only one range there is nothing to join, and obj1 comes back unchanged. The
				// comparison is by reference, which works because Missing.Value is one shared
				// instance.
				if ( obj2 != Missing.Value )
				{
					// The thread culture is switched for the Union call and restored right after
					// it.
					SparkOffice.ExcelSetThreadCulture ((Excel.Application) applicationObject);

                    // obj1 and obj2 are cast to Excel.Range, so a non-range argument throws. The
                    // exception is traced and the original obj1 is returned, because the
                    // assignment never happened.
                    obj1 = ((Excel.Application) applicationObject).Union((Excel.Range)obj1, (Excel.Range)obj2, obj3, obj4, obj5,
                        obj6, obj7, obj8, obj9, obj10, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

					SparkOffice.ExcelResetThreadCulture ();
				}
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			return obj1;
		}

		/// <summary>
		/// Packs the source arguments into an ArrayList instead of one Excel range. Order is kept
		/// and every Missing.Value is dropped, except in the first slot, which is always added.
		/// </summary>
		private object CombineRanges2 (object obj1, [Optional] object obj2, [Optional] object obj3, [Optional] object obj4, [Optional] object obj5,
																		[Optional] object obj6, [Optional] object obj7, [Optional] object obj8, [Optional] object obj9, [Optional] object obj10,
																		[Optional] object obj11, [Optional] object obj12, [Optional] object obj13, [Optional] object obj14, [Optional] object obj15,
																		[Optional] object obj16, [Optional] object obj17, [Optional] object obj18, [Optional] object obj19, [Optional] object obj20)
		{
			// Created before the try, so a list is returned even if something throws part-way.
			ArrayList objlist = new ArrayList ();

			try
			{
				objlist.Add (obj1);

				// Null differs from Missing.Value and is kept. Example: arguments A1:A3, an
				// omitted second argument and B1:B3 give a two-element list of A1:A3 and B1:B3.
				if ( obj2 != Missing.Value )
					objlist.Add (obj2);
				if ( obj3 != Missing.Value )
					objlist.Add (obj3);
				if ( obj4 != Missing.Value )
					objlist.Add (obj4);
				if ( obj5 != Missing.Value )
					objlist.Add (obj5);
				if ( obj6 != Missing.Value )
					objlist.Add (obj6);
				if ( obj7 != Missing.Value )
					objlist.Add (obj7);
				if ( obj8 != Missing.Value )
					objlist.Add (obj8);
				if ( obj9 != Missing.Value )
					objlist.Add (obj9);
				if ( obj10 != Missing.Value )
					objlist.Add (obj10);
				if ( obj11 != Missing.Value )
					objlist.Add (obj11);
				if ( obj12 != Missing.Value )
					objlist.Add (obj12);
				if ( obj13 != Missing.Value )
					objlist.Add (obj13);
				if ( obj14 != Missing.Value )
					objlist.Add (obj14);
				if ( obj15 != Missing.Value )
					objlist.Add (obj15);
				if ( obj16 != Missing.Value )
					objlist.Add (obj16);
				if ( obj17 != Missing.Value )
					objlist.Add (obj17);
				if ( obj18 != Missing.Value )
					objlist.Add (obj18);
				if ( obj19 != Missing.Value )
					objlist.Add (obj19);
				if ( obj20 != Missing.Value )
					objlist.Add (obj20);
			}
			catch ( Exception E )  
			{
				Tracing.TraceException ( E );
			}

			// Returned as object so callers can overwrite their Source parameter with the list.
			return objlist;
		}
		#endregion

		#endregion
	}
}
