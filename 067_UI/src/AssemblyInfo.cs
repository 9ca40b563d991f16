using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
[assembly: AssemblyTitle("ZalriLio.LogRescue.UI")]
[assembly: AssemblyDescription(".NET assembly containing UI components for SQL Log Rescue")]
[assembly: AssemblyCompany("ZalriLio Software")]
[assembly: AssemblyProduct("SQL Log Rescue")]
[assembly: AssemblyCopyright("© 2002 - 2007 ZalriLio Software Ltd")]
[assembly: AssemblyTrademark("ZalriLio Software & SQL Log Rescue are registered trademarks of ZalriLio Software Ltd.")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("1.2.0.29")]
[assembly: AssemblyInformationalVersion("1.2.0.29")]
[assembly: AssemblyFileVersion("1.2.0.29")]
[assembly: AssemblyConfiguration("")]
[assembly: SatelliteContractVersion("5.0.0.0")]
[assembly: NeutralResourcesLanguage("en", UltimateResourceFallbackLocation.MainAssembly)]
