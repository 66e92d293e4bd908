using System;
using Pelmerel.Licensing;
using Microsoft.Win32;
using System.Reflection;
using System.IO;

namespace SparkLines
{
	public class License
	{
		const string mstrRootKey = @"Software\Pelmerel & Company\SparkMaker\License";
		static bool mbGranted = false;
		static string mstrError = null;
		/// <summary>
		/// The fields keep the feature and version of the most recent request. Status and Check
		/// read them, so they reflect the last attempt, not the first.
		/// </summary>
		static string mstrFeature = "BC-SPM";
		static string mstrVersion = "4.x";
		static string mstrDescription = "Pelmerel SparkMaker";
		static string mstrHost = null;
		/// <summary>
		/// -1 means no request has been made yet. The licence manager returns 0 for a granted
		/// feature.
		/// </summary>
		static int mintStatus = -1;
		static Product mProduct = Product.NOLIC;
		#region constructor

		static License()
		{
		}
		#endregion constructor

		#region public properties

		public static bool Granted
		{
			get
			{
				return mbGranted;
			}
		}
		#endregion

		#region public methods

		/// <summary>
		/// request license depending on requesting assembly
		/// </summary>
		public static void Request()
		{
			try 
			{
				// The calling assembly decides the feature, so this must be called directly from
				// the component being licensed. A helper assembly in between would be matched
				// instead.
				Assembly objAssembly = Assembly.GetCallingAssembly();
				if (CallerSM(objAssembly))
					RequestSM();
				else if (CallerDM(objAssembly))
					RequestDM();
				else
					RequestSDK();
			}
			catch(Exception E) 
			{
				Tracing.TraceException(E);
			}
		}
		#endregion public methods

		#region internal methods

		/// <summary>
		/// checks if requesting assembly is SparkMaker
		/// </summary>
		/// <param name="objAssembly"></param>
		/// <returns></returns>
		internal static bool CallerSM(Assembly objAssembly)
		{
			bool bResult = false;
			try
			{

				// This matches a substring of the full assembly name, so any assembly whose name
				// contains these words takes the SparkMaker path. It is checked before CallerDM,
				// so a name containing both "SparkMaker" and "Components" is treated as
				// SparkMaker.
				if (objAssembly.FullName.IndexOf("SparkMaker") >= 0 || 
					objAssembly.FullName.IndexOf("SparkEditor") >= 0)
					bResult = true;
			}
			catch(Exception E) 
			{
				Tracing.TraceException(E);
			}
			return bResult;
		}

		/// <summary>
		/// checks if requesting assembly is Analysis Components
		/// </summary>
		/// <param name="objAssembly"></param>
		/// <returns></returns>
		internal static bool CallerDM(Assembly objAssembly)
		{
			bool bResult = false;
			try
			{

				// Any assembly name containing "Components" is granted without contacting the
				// licence manager.
				if (objAssembly.FullName.IndexOf("Components") >= 0)
					bResult = true;
			}
			catch(Exception E) 
			{
				Tracing.TraceException(E);
			}
			return bResult;
		}
		/// <summary>
		/// requests Dimensional Manager license
		/// </summary>
		static void RequestDM()
		{
			try 
			{
				//this is an entirely free Pelmerel product
				mbGranted = true;
				mProduct = Product.SDK;
			}
			catch(Exception E) 
			{
				Tracing.TraceException(E);
			}
		}
		/// <summary>
		/// requests SparkMaker license
		/// </summary>
		internal static void RequestSM()
		{
			try 
			{
				//request a non-floating (computer-locked) license
				if (LicenseManager.Initialize() == 0)
				{
					//if this computer is a client of a license server, contact it
					LicenseManager.ContactServer(Host());

					#region SparkMaker 4.x
					//check license for SparkMaker 4.x
					mstrFeature = "BC-SPM"; //wir brauchen ein Revenue-Share-Lizenz, also nicht die free Version
					mstrVersion = "4.x";
					// Every Request overwrites mintStatus, mstrFeature and mstrVersion. The order
					// of attempts is full, then basic, then planning-tool, then the 3.x licences.
					mintStatus = LicenseManager.Request(mstrFeature, mstrVersion, mstrDescription);
					if (mintStatus == 0)
					{
						mbGranted = true;
						mProduct = Product.SPM;
					}
					else //error: no valid license for BC-SPM
					{
						mstrError = LicenseManager.GetFeatureError(mstrFeature, mstrVersion);
						// An "Error[37]" result for the full feature ends the search at the free
						// tier. The basic and older licences are only tried for other errors.
						if(mstrError.IndexOf("Error[37]") != -1)
						{
							mProduct = Product.FREE;
						}
						else
						{
							mstrFeature = "BC-SPM-L";
							mintStatus = LicenseManager.Request(mstrFeature, mstrVersion, mstrDescription);
							if (mintStatus == 0)
							{
								mbGranted = true;
								mProduct = Product.SPML;
							}
							else //error: no valid license for BC-SPM-L
							{
								mstrFeature = "BC-SPM-LP";
								mintStatus = LicenseManager.Request(mstrFeature, mstrVersion, mstrDescription);
								if (mintStatus == 0)
								{
									// A granted BC-SPM-LP licence counts only when the planning
									// tool is installed. Without it, the result is the free tier
									// with Granted false, even though the licence server answered
									// 0.
									if(CheckForPALO())
									{
										mbGranted = true;
										// The planning-tool variant reports the same edition as
										// BC-SPM-L, so LicensedProduct shows "SparkMaker Basic"
										// for both.
										mProduct = Product.SPML;
									}
									else
									{
										//error: no PALO installation found
										mbGranted = false;
										mProduct = Product.FREE;
										mstrError = "Error: no PALO installation found";
									}
								}
								else //error: no valid license for BC-SPM-LP
								{
									mstrError = LicenseManager.GetFeatureError(mstrFeature, mstrVersion);
									// The same "Error[37]" rule applies after the planning-tool
									// feature fails. It settles on the free tier instead of
									// falling back to the 3.x licences.
									if(mstrError.IndexOf("Error[37]") != -1)
									{
										mProduct = Product.FREE;
									}
									else
									{
										#region SparkMaker 3.x
										//try old license for SparkMaker 3.3
										mstrVersion = "3.x";
										mstrFeature = "BC-SPM";
										mintStatus = LicenseManager.Request(mstrFeature, mstrVersion, mstrDescription);
										if (mintStatus == 0)
										{
											mbGranted = true;
											mProduct = Product.SPM;
										}
										else//error: no valid license for BC-SPM
										{
											mstrFeature = "BC-SPM-L";
											mintStatus = LicenseManager.Request(mstrFeature, mstrVersion, mstrDescription);
											if (mintStatus == 0)
											{
												mbGranted = true;
												mProduct = Product.SPML;
											}
											else //error: no valid license for BC-SPM-L
											{
												// This is the only path that reads the error of
												// BC-SPM-L. The earlier BC-SPM-L failure at 4.x
												// moves on to BC-SPM-LP without recording it.
												mProduct = Product.FREE;
												mstrError = LicenseManager.GetFeatureError(mstrFeature, mstrVersion);
											} 
										}
										#endregion
									}
								} 
							}
						}
					}
					#endregion
				}
			}
			catch(Exception E) 
			{
				Tracing.TraceException(E);
			}
		}

		/// <summary>
		/// add version information to product info
		/// </summary>
		/// <returns></returns>
		public static string LicensedProduct()
		{
			string strProduct = null;
			try
			{
				// This maps each product value to its display name. Values not listed, such as
				// SDK, leave the result null.
				switch(Product)
				{
					case Product.SPM:
						strProduct = "SparkMaker Pro";
						break;
					case Product.SPML:
						strProduct = "SparkMaker Basic";
						break;
					case Product.FREE:
						strProduct = "SparkMaker Free";
						break;
					case Product.NOLIC:
						strProduct = "no license";
						break;
				}
			}
			catch(Exception E) 
			{
				Tracing.TraceException(E);
			}
			return strProduct;
		}

		/// <summary>
		/// requests non-floating license for SparkLines ActiveX
		/// </summary>
		public static void RequestSDK()
		{
			try 
			{
				//request a non-floating (computer-locked) license
				if (LicenseManager.Initialize() == 0)
				{
					//if this computer is a client of a license server, contact it
					LicenseManager.ContactServer(Host());

					//request a non-floating (computer-locked) license for SparkLines ActiveX
					mstrFeature = "BC-SPM-SDK";
					mstrVersion = "4.x";
					mintStatus = LicenseManager.Request(mstrFeature, mstrVersion, mstrDescription);
					if (mintStatus == 0)
					{
						mbGranted = true;
						mProduct = Product.SDK;
					}
					else //error: no valid license for BC-SPM-SDK
					{
						mstrError = LicenseManager.GetFeatureError(mstrFeature, mstrVersion);
						if(mstrError.IndexOf("Error[37]") == -1)
						{
							//no SDK-license, requesting free license will not grant license for SparkLines ActiveX
							mProduct = Product.NOLIC;
							mstrError = LicenseManager.GetFeatureError(mstrFeature, mstrVersion);
						}
					}
				}
			}
			catch(Exception E) 
			{
				Tracing.TraceException(E);
			}
		}

		/// <summary>
		/// returns user name or alternatively host name to log ID of license request
		/// </summary>
		/// <returns></returns>
		internal static string Host()
		{
			RegistryKey objKey = null;
			try
			{
				mstrHost = null;
				//[THIS] preferentially take user name, retrieved by priorly executed setup client registration
				objKey = Registry.Users.OpenSubKey(@".DEFAULT\" + mstrRootKey);
				if (objKey != null)
				{
					object objValue = objKey.GetValue("Host");
					if (objValue != null)
						mstrHost = objValue.ToString();
				}
				if (mstrHost == null)
				{
					objKey = Registry.CurrentUser.OpenSubKey(mstrRootKey);
					if (objKey != null)
					{
						object objValue = objKey.GetValue("Host");
						if (objValue != null)
							mstrHost = objValue.ToString();
					}
				}
				//no user name found: returning no network, making the license request log entry shorter and thus better readable
				if (mstrHost == null)
					mstrHost = "no-net";
			}
			catch(Exception E) 
			{
				Tracing.TraceException(E);
			}
			return mstrHost;
		}

		/// <summary>
		/// checks if license was granted
		/// </summary>
		internal static void Check()
		{
			if (!mbGranted)
			{
				// The last recorded licence error is appended so the caller can see why the
				// feature was refused.
				throw new LicenseException("This feature is not licensed. " + mstrError);
			}
		}

		/// <summary>
		/// release (floating) license
		/// </summary>
		public static void Release()
		{
			LicenseManager.CleanUp();
			// Only the granted flag is cleared. The product and the error text keep their last
			// values.
			mbGranted = false;
		}

		/// <summary>
		/// check if a PALO installation exists (necessary for the SparkMaker Basic to work)
		/// </summary>
		/// <returns>bool</returns>
		private static bool CheckForPALO()
		{
			bool bResult = false;
			RegistryKey objKey = null;
			string strRoot = @"Software\Palo";
			try
			{
				objKey = Registry.LocalMachine.OpenSubKey(strRoot);
				if (objKey != null)
				{
					string[] arrKeys = objKey.GetSubKeyNames();
					foreach(string key in arrKeys)
					{
						RegistryKey objSubKey = objKey.OpenSubKey(key);
						if (objKey != null)
						{
							object objValue = objSubKey.GetValue("Installation");
							if (objValue != null && objValue.GetType() == typeof(string))
							{
								string strpath = objValue as string;
								// The add-in file must sit directly in the folder given by
								// "Installation". One installation that has it is enough.
								strpath += @"\Jedox.Palo.XlAddin.dll";
								//check that XlAddin.dll is present
								if(File.Exists(strpath))
								{
									bResult = true;
									break;
								}
							}
						}
					}
				}
			}
			catch(Exception E) 
			{
				Tracing.TraceException(E);
			}
			return bResult;
		}
		/// <summary>
		/// returns license status information
		/// </summary>
		/// <returns></returns>
		public static string Status()
		{
			string strStatus = null;
			try
			{
				strStatus = string.Format("Feature:{0}; Version:{1}; Host:{2};",
					mstrFeature,
					mstrVersion,
					Host());
				// A granted licence hides any stored error text. Otherwise the last recorded error
				// follows the feature, version and host.
				if (mbGranted)
					strStatus = string.Format("{0} Status:OK", strStatus);
				else
				{
					strStatus = string.Format("{0} {1}", 
						strStatus,
						mstrError.TrimEnd(new char[]{}));
				}
			}
			catch(Exception E) 
			{
				Tracing.TraceException(E);
			}
			return strStatus;
		}
		#endregion internal methods

		public static Product Product
		{
			get{return mProduct;}
		}
	}

	#region LicenseException

	/// <summary>
	/// Error Status of License class
	/// </summary>
	public class LicenseException : ApplicationException 
	{
		//used by License class
		internal LicenseException(string message) : base(message){}
	}
	#endregion
}
