/*
 * Registers an assembly for COM when an installation commits, and unregisters it on rollback or
 * uninstall. Each override runs its base step first. It then calls GetAssembly, which reads the
 * AssemblyFile context parameter, joins it to this installer's own folder and loads that file.
 * Commit sends any failure to Tracing.TraceException instead of throwing, while Rollback and
 * Uninstall let exceptions reach the installer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Installer
{
	/// <summary>
	/// COMへの登録・解除を行います。
	/// </summary>
    [RunInstaller(true)]
    public class SparkMakerInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Context parameter naming the file to register, relative to this installer's folder.
        /// </summary>
        public const string ParamNameAssemblyFile = "AssemblyFile";

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // SparkMakerInstaller
            // 
            components = new System.ComponentModel.Container();
        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        public SparkMakerInstaller()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        private Assembly GetAssembly()
        {
            string path = base.Context.Parameters[ParamNameAssemblyFile];
            // Without the parameter this throws; Commit only traces the error, while Rollback and
            // Uninstall pass it on.
            if (path == null) throw new InstallException("AssemblyFile is not set.");
            FileInfo app = new FileInfo(Assembly.GetExecutingAssembly().Location);

            // For example, a folder of C:\Setup and a value of Core.dll give C:\Setup\Core.dll.
            path = String.Format(@"{0}\{1}", app.Directory.FullName, path);
            Tracing.LogMessage(path);

            return Assembly.LoadFrom(path);
        }

        public override void Commit(IDictionary savedState)
        {
            try
            {
                base.Commit(savedState);
                RegistrationServices regSvc = new RegistrationServices();
                // SetCodeBase records the file's path in the registration so COM can load the
                // assembly from the install folder.
                regSvc.RegisterAssembly(GetAssembly(), AssemblyRegistrationFlags.SetCodeBase);
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
        }

        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
            RegistrationServices regSvc = new RegistrationServices();
            regSvc.UnregisterAssembly(GetAssembly());
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            RegistrationServices regSvc = new RegistrationServices();
            regSvc.UnregisterAssembly(GetAssembly());
        }
    }
}
