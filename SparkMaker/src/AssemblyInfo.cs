using System;
using System.Reflection;
using System.Security;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

//
// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
//
[assembly: AssemblyTitle("Sparkline Maker")]
[assembly: AssemblyDescription("An Office Add-in to insert and edit Sparklines")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("JALREVIA")]
[assembly: AssemblyProduct("Sparkline Maker")]
[assembly: AssemblyCopyright("Copyright © Sollavia Jalmeto, 2009")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]		
		
//
// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("4.1.2.0")]
