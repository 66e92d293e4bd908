// Stand-in for the native licence library (lsapi32) and its licence server, which can't be had
// here. It is compiled into Pelmerel.Licensing in place of the P/Invoke wrapper and has only the
// members LicenseManager calls. As a licence server's stand-in it always refuses: initialising
// succeeds, every feature request fails with a non-zero status, and LSGetMessage gives the error
// text for that status. The machine id comes from this machine's host name.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Pelmerel.Licensing
{
	[StructLayout(LayoutKind.Sequential)]
	internal struct CHALLENGE
	{
		public uint ulReserved;
		public uint ulChallengedSecret;
		public uint ulChallengeSize;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
		public byte[] ChallengeData;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct VLSmachineID
	{
		public uint id_prom;
		public uint hostid;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string hostname;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct VLSFeatureInfo
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
		public string vendor_info;
	}

	internal static class SLM
	{
		/// <summary>Status of every feature request: no licence for the feature is available.</summary>
		internal const int NO_LICENSE = 5;
		internal const int NOT_INITIALIZED = 1;
		private static bool mbInitialized = false;
		private static string mstrContactServer = "no_net";

		internal static int VLSerrorHandle(int flag)
		{
			return 0;
		}

		internal static int VLSinitialize()
		{
			mbInitialized = true;
			return 0;
		}

		internal static int VLScleanup()
		{
			mbInitialized = false;
			return 0;
		}

		internal static int VLSsetContactServer(string server)
		{
			mstrContactServer = server;
			return 0;
		}

		internal static int VLSgetContactServer(StringBuilder server, int length)
		{
			if (mstrContactServer == null || mstrContactServer.Length >= length) return NO_LICENSE;
			server.Length = 0;
			server.Append(mstrContactServer);
			return 0;
		}

		internal static int LSRequest(string licenseSystem, string publisherName, string featureName, string version, ref uint unitsReqd, string logComment, ref CHALLENGE challenge, ref int lshandle)
		{
			// No licence is ever granted and no handle is given out.
			lshandle = 0;
			return mbInitialized ? NO_LICENSE : NOT_INITIALIZED;
		}

		internal static int LSUpdate(int lshandle, uint ecInterval, ref int units, string logComment, ref CHALLENGE challenge)
		{
			return NO_LICENSE;
		}

		internal static int LSRelease(int lshandle, uint units, string logComment)
		{
			return NO_LICENSE;
		}

		internal static int LSGetMessage(int lshandle, int value, StringBuilder buffer, uint bufferSize)
		{
			string strMessage;
			if (value == NO_LICENSE)
				strMessage = "Error[" + value + "]: No licence for feature UNKNOWN is available from server " + mstrContactServer + ".";
			else if (value == NOT_INITIALIZED)
				strMessage = "Error[" + value + "]: The licence library is not initialised.";
			else
				strMessage = "Error[" + value + "]: Unknown licence error.";
			if (strMessage.Length >= bufferSize) return NO_LICENSE;
			buffer.Length = 0;
			buffer.Append(strMessage);
			return 0;
		}

		internal static int VLSinitMachineID(out VLSmachineID machineID)
		{
			machineID = new VLSmachineID();
			return 0;
		}

		internal static int VLSgetMachineID(uint lockSelectorIn, out VLSmachineID machineID, ref uint lockSelectorOut)
		{
			machineID = new VLSmachineID();
			machineID.hostname = Environment.MachineName;
			// Selector 4 locks to the host name, 8 to the host's id (here also taken from its name).
			uint nHash = 2166136261;
			foreach (char c in machineID.hostname.ToUpperInvariant())
				nHash = (nHash ^ c) * 16777619;
			if ((lockSelectorIn & 8) != 0) machineID.hostid = nHash ^ 0x5A5A5A5A;
			if ((lockSelectorIn & 4) != 0) machineID.id_prom = nHash;
			lockSelectorOut = lockSelectorIn & 12;
			return lockSelectorOut == 0 ? NO_LICENSE : 0;
		}

		internal static int VLSmachineIDtoLockCode(ref VLSmachineID machineID, uint lockSelectorIn, ref uint lockCode)
		{
			if ((lockSelectorIn & 12) == 0) return NO_LICENSE;
			lockCode = ((lockSelectorIn & 4) != 0 ? machineID.id_prom : 0) ^ ((lockSelectorIn & 8) != 0 ? machineID.hostid : 0);
			return 0;
		}

		internal static int VLSgetFeatureInfo(string name, string version, int featureIndex, string unused, ref VLSFeatureInfo featureInfo)
		{
			return NO_LICENSE;
		}

		internal static int VLSwhere(string a, string b, string c, int length, StringBuilder serverList, int d)
		{
			return NO_LICENSE;
		}
	}
}
