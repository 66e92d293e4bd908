/*
 * Wraps the SLM licensing calls behind static methods and static state. Initialize must run before
 * requests, and ContactServer can point the calls at a server. Request stores each granted handle
 * under a "name_version" key and writes one row per feature name into the shared Features dataset,
 * with its status and error text. UpdateLicense and ReleaseLicense find handles by that same key.
 * CleanUp releases every stored handle before shutting the library down, and LicenseChanged is
 * raised only when a caller calls InvokeLicenseChanged.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Data;
using System.Collections;
using System.Text;
using System.ComponentModel;

namespace Pelmerel.Licensing
{
	public class LicenseManager  
	{
		const int MAX_BUF =1024;
		/// <summary>
		/// Setting Host only changes this string, while ContactServer also passes the new value to
		/// SLM.
		/// </summary>
		private static string _Host = "no_net";
		/// <summary>
		/// Maps "featurename_version" keys (for example "Draw_2.0") to handles, and holds an entry
		/// only for requests that returned status 0.
		/// </summary>
		private static Hashtable _Handles = new Hashtable();
		private static Hashtable _FeatureDesc = new Hashtable();
		private static Features _Features = new Features();
		/// <summary>
		/// True once Initialize runs, whatever it returns, and false again only if CleanUp gets
		/// through without an exception.
		/// </summary>
		private static bool _Used = false;

		//LicenseChanged Event
		public static event EventHandler LicenseChanged;

		//Properties
		public static string Host
		{
			get
			{
				return _Host;
			}
			set
			{
				_Host = value;
			}
		}
		/// <summary>
		/// Write-only switch that passes 1 or 0 to the error-handling call.
		/// </summary>
		public static bool ErrorMessages
		{
			set
			{
				if (value)
				{
					SLM.VLSerrorHandle(1);
				}
				else
				{
					SLM.VLSerrorHandle(0);
				}
			}
		}
		public static Features Features
		{
			get
			{
				return _Features;
			}
		}
		public static bool Used
		{
			get
			{
				return _Used;
			}
		}

		//Initialization and Cleanup
		public static int Initialize()
		{
      
			int ret = 0;
			// Disable error popups
			SLM.VLSerrorHandle(0);		
			// Initialize the VLS library
			ret = SLM.VLSinitialize();
			_Used = true;		
			return ret;
		}
		public static int ContactServer(string host)
		{
			_Host = host;
			return SLM.VLSsetContactServer(_Host);
		}
		public static string GetServer()
		{
			StringBuilder sbServer = new StringBuilder(256);
			// Only a return of 0 counts as success, and any other value makes this method return
			// null.
			bool bOK = (SLM.VLSgetContactServer(sbServer, sbServer.Capacity) == 0);
			if (!bOK) 
				return null;
			else 
				return sbServer.ToString();

		}
		public static void CleanUp()
		{
			try
			{
				// Handles are released before the library cleanup so the release calls still run
				// against an initialized library; if anything throws, the exception is written to
				// debug output and _Used stays true.
				ReleaseAll();
				//Clean up the VLS library
				SLM.VLScleanup();	
				_Used = false;
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.ToString());
			}
		}

		//Feature related stuff
		public static int Request(string featurename)
		{
			// A null version becomes "" and a null description becomes the feature name.
			return Request(featurename, null, null);
		}

		public static int Request(string featurename, string version, string featuredesc)
		{
			//Request options
			uint options = 1;
			
			string callback_dll = "";
			
			//no license protection --> challenge is not needed
			CHALLENGE challenge = new CHALLENGE();
			//Returned handled
			int retHandle = 0;	
			//license status (VLS_LICENSE_VALID/VLS_LICENSE_GRACE/VLS_LICENSE_EXPIRED)
			int status = 0;
			//constraint information
			string license_constraints = null;
			//select string
			DataRow[] rows = null;
			
			//was this request already processed?
			bool alreadyRequested = false;
      
			//string length protection
			// Name can be max. 24 characters
			if (featurename.Length>24) featurename = featurename.Substring(0, 24);			
			// The lookup matches on name only, so a feature already granted under any version is
			// not requested again.
			rows = _Features.Feature.Select("Name='"+ featurename + "'");
			if (rows.Length == 1)
			{
				status = (int) ((Features.FeatureRow) rows[0]).Status;
				// Only a stored status of 0 counts as granted, and any other stored status is
				// requested again and its row replaced.
				alreadyRequested = (status == 0);
			}
			if (!alreadyRequested)
			{
				//Default value of version
				if (version == null) version="";
				//Default value of featuredesc
				if (featuredesc == null) featuredesc=featurename;
				//Version string can only be 11 characters
				if (version.Length>11) version = version.Substring(0, 11);
				//store feature description
				_FeatureDesc[featurename + "_" + version] = featuredesc;
				
				//here goes the request
				status = SLM.LSRequest("", "", featurename, version, ref options, callback_dll, ref challenge, ref retHandle);
				// status OK - obtain handle
				if (status==0)
				{
					// The key uses the truncated name and version, so UpdateLicense and
					// ReleaseLicense find the handle only when they are given the same truncated
					// strings.
					_Handles[featurename + "_" + version] = retHandle;
				}
				else
				{
					license_constraints = GetMessage(retHandle, status);
					if (retHandle == 0)
					{
						// With no handle returned, the "UNKNOWN" placeholder in the message is
						// replaced by the name and version, for example "Draw 2.0".
						license_constraints = license_constraints.Replace("UNKNOWN", featurename + " " + version);
					}
				}

				//update dataset
				rows = _Features.Feature.Select("Name='"+ featurename +"'");
				// Every row with this name is removed before one new row is added, so each name
				// keeps exactly one row.
				for (int i=0; i < rows.Length; i++)
				{
					_Features.Feature.Rows.Remove(rows[i]);
				}
				_Features.Feature.AddFeatureRow(featurename, version, featuredesc, status, license_constraints);
			}
			return status;
		}

		public static int UpdateLicense(string featurename, string version)
		{
			string shandle = featurename + "_" + version;
			CHALLENGE challenge = new CHALLENGE();
			int retHandle = 0;
			int handle = 0;
			//license status (VLS_LICENSE_VALID/VLS_LICENSE_GRACE/VLS_LICENSE_EXPIRED)
			int status = 0;

			// A missing key leaves handle at 0, so no update is sent and 0 is returned.
			if (_Handles.ContainsKey(shandle)) handle = (int) _Handles[shandle];
			if (handle != 0)
			{
				status = SLM.LSUpdate(handle, 0xFFFFFFFF, ref retHandle, null, ref challenge);
				if (status != 0 )
				{
					string err_mess = GetMessage(handle, status);
					// The error text goes to the console and the failing status is still returned.
					System.Console.WriteLine(err_mess);
				}
			}

			return status;
		}

		private static void ReleaseAll()
		{
			int ret = 0;
			//release all features
			foreach(int handle in _Handles.Values)
			{
				// Each release result is overwritten and not checked.
				ret = SLM.LSRelease(handle, 0xFFFFFFFF, "");
			}
			// The table is cleared after the loop, since a Hashtable cannot be changed while it is
			// being enumerated.
			_Handles.Clear();
		}

		public static void ReleaseLicense(string featurename, string version)
		{
			string shandle = featurename + "_" + version;
			int handle = 0;
			DataRow[] rows;
			
			if (_Handles.ContainsKey(shandle)) handle = (int) _Handles[shandle];
			if (handle != 0)
			{	//The radio-button req/release didn't release 
				//the floating license on a server (entry in the vlog-brx.log following)
				SLM.LSRelease(handle, 0xFFFFFFFF, "");
			}

			// The key is removed even when no handle was found; Hashtable.Remove ignores missing
			// keys.
			_Handles.Remove(shandle);
			//update dataset
			rows=null;
			// Unlike Request, this matches both name and version.
			rows = _Features.Feature.Select("Name='"+ featurename +"' And Version='"+ version +"'");
			if (rows != null && rows.Length == 1) rows[0].Delete();
		}

	 
    
		/// <summary>
		/// This is the standard way to obtain the error message from the VLS library
		/// </summary>
		private static string GetMessage(int handle, int status)
		{
			StringBuilder sbMessage = new StringBuilder(256);
			bool bOK = (SLM.LSGetMessage(handle, status, sbMessage, (uint) sbMessage.Capacity) == 0);
			// A non-zero return from the message call is reported as "Internal error." instead of
			// library text.
			if (!bOK) 
				return "Internal error.";
			else 
				return sbMessage.ToString();
		}

		public static string GetMachineID()
		{
			return GetMachineID(4);
		}

		public static string GetMachineID(uint lockselectorin)
		{
			uint lockids = 0;
			VLSmachineID machineid;
			uint lockcode = 0;
			int status = 0;
			string retstring = null;

			status = 	SLM.VLSinitMachineID(out machineid);

			status = SLM.VLSgetMachineID(lockselectorin, out machineid, ref lockids);

			status = SLM.VLSmachineIDtoLockCode(ref machineid, lockselectorin, ref lockcode);
			
			if (status == 0)
			{
				// Both values are written in hex, so selector 4 with lock code 0x1A2B gives
				// "4-1A2B"; when the conversion status is non-zero the result is null.
				retstring = System.String.Format("{0:X}-{1:X}", lockselectorin, lockcode);
			}
			return retstring;
		}

		/// <summary>
		/// This is the suggested way to call the LicenseChanged Event
		/// </summary>
		public static void InvokeLicenseChanged()
		{
			if (LicenseChanged != null) 
			{
				// The sender is the LicenseManager type, because the class has no instance.
				LicenseChanged(typeof(LicenseManager), EventArgs.Empty);
			}
		}

		/// <summary>
		/// Exact reason why we did nor recieve a particular license.
		/// </summary>
	
		public static string GetFeatureError(string featurename, string version)
		{
			DataRow[] rows=null;
		
			rows = _Features.Feature.Select("Name='"+ featurename +"' And Version='"+ version +"'");
			// Returns null when no row matches or when more than one does.
			if (rows != null && rows.Length == 1)
				return ((Features.FeatureRow) rows[0]).Error;
			else
				return null;
	
 
		}

		private static VLSFeatureInfo GetFeatureInfo(string featurename, string version)
		{
			VLSFeatureInfo vsinfo = new VLSFeatureInfo();
			int status = 0;

			// The field is filled with 98 spaces before the call, which gives it a fixed length.
			vsinfo.vendor_info = new String(' ',98);
		
			status = SLM.VLSgetFeatureInfo(featurename, version, 0, null, ref vsinfo);

			return vsinfo;
		}

		public static string GetVendorInfo(string featurename, string version)
		{
			String data=null;
			data = GetFeatureInfo(featurename, version).vendor_info.ToString();
			if (data != null) 
			{
				// Underscores become spaces and the padding is trimmed, so "Acme_Pro   " becomes
				// "Acme Pro".
				data = data.Replace('_', ' ');
				data = data.Trim();
			}
			
			return data;
		}

		/// Get server list.
		/// 
		public static string[] GetServerList()
		{
			StringBuilder sbSlist = new StringBuilder(MAX_BUF);
			string[] sl = null;
			int status = 0;

			status = SLM.VLSwhere(null ,null, null, MAX_BUF, sbSlist, 0);
			if (status == 0)
			{
				string ssl = sbSlist.ToString().Trim();
				char [] del =  {' '};
				// The split is on single spaces, so "srvA  srvB" gives {"srvA", "", "srvB"}; a
				// non-zero status returns null.
				sl = ssl.Split(del);
			}
			return sl;
		}
	}
}
