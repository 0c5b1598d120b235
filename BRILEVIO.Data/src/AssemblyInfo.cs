using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyCompany("Valvonix")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCopyright("Copyright c  2012")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyFileVersion("9.1.2.1")]
[assembly: AssemblyInformationalVersion("9.12.1.1")]
[assembly: AssemblyProduct("BRILEVIO.Data")]
[assembly: AssemblyTitle("BRILEVIO.Data")]
[assembly: AssemblyTrademark("")]
[assembly: ComVisible(false)]
[assembly: Guid("522c3db8-35e3-4a77-9084-c513cf9e1f40")]
