/*
 * Checks licence requests, the machine ID and the installer through their public calls. A refused
 * feature keeps one row per name, and its error text names the feature and the version. A long
 * name is matched by its first 24 characters. The machine ID is a selector, a dash and upper-case
 * hex. The installer's rollback throws, while its commit lengthens a trace file kept beside the
 * assembly.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Text.RegularExpressions;
using Pelmerel.Licensing;
using Xunit;

namespace SparkMaker.Tests
{
	public class LicensingTests
	{
		[Fact]
		public void RequestIsRefusedAndRecordedOnceByName()
		{
			Assert.Equal(0, LicenseManager.Initialize());
			Assert.NotEqual(0, LicenseManager.Request("T-REFUSED", "1.x", "first"));
			string strError = LicenseManager.GetFeatureError("T-REFUSED", "1.x");
			Assert.Contains("T-REFUSED 1.x", strError);

			// Not granted, so the second request is sent again and replaces the row.
			Assert.NotEqual(0, LicenseManager.Request("T-REFUSED", "1.x", "second"));
			// Select filters the feature table by name; one row holding the second description
			// shows the repeat request replaced the row rather than adding one.
			var rows = (Features.FeatureRow[])LicenseManager.Features.Feature.Select("Name='T-REFUSED'");
			Assert.Single(rows);
			Assert.Equal("second", rows[0]["Description"]);
			Assert.NotEqual(0, rows[0].Status);

			LicenseManager.ReleaseLicense("T-REFUSED", "1.x");
			Assert.Null(LicenseManager.GetFeatureError("T-REFUSED", "1.x"));
		}

		[Fact]
		public void LongFeatureNameIsCutTo24()
		{
			LicenseManager.Initialize();
			LicenseManager.Request("ABCDEFGHIJKLMNOPQRSTUVWXYZ");
			// The 26 letters are looked up under their first 24, A to X, with an empty version,
			// because the one-argument request carries none.
			Assert.NotNull(LicenseManager.GetFeatureError("ABCDEFGHIJKLMNOPQRSTUVWX", ""));
		}

		[Fact]
		public void MachineIdIsSelectorDashLockCodeInHex()
		{
			string str4 = LicenseManager.GetMachineID(4);
			string str8 = LicenseManager.GetMachineID(8);
			Assert.Matches(new Regex("^4-[0-9A-F]+$"), str4);
			Assert.Matches(new Regex("^8-[0-9A-F]+$"), str8);
			// With no argument the ID equals the one for selector 4.
			Assert.Equal(str4, LicenseManager.GetMachineID());
		}

		[Fact]
		public void InstallerRollbackWithoutAssemblyFileThrowsButCommitTraces()
		{
			var objInstaller = new Installer.SparkMakerInstaller();
			objInstaller.Context = new InstallContext();
			var objState = new Hashtable();
			objInstaller.Install(objState);
			Assert.Throws<InstallException>(() => objInstaller.Rollback(objState));

			string strTrace = typeof(Installer.SparkMakerInstaller).Assembly.Location + ".trace";
			// The trace may exist from earlier runs, so growth is measured from its prior length,
			// or zero if it is absent.
			long nBefore = File.Exists(strTrace) ? new FileInfo(strTrace).Length : 0;
			objInstaller.Commit(objState);
			Assert.True(new FileInfo(strTrace).Length > nBefore);
		}
	}
}
