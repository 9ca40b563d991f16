#region Using Directives
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
#endregion


[assembly: AssemblyCompany("ZalriLio Software Ltd")]
[assembly: AssemblyCopyright("Copyright s ZalriLio Software Ltd 2004-2009")]

// Specify the version of this assembly:
[assembly: AssemblyVersion("1.2.0.29")]
[assembly: AssemblyInformationalVersion("1.2.0.29")]

// Specify weak name signing information:
[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyKeyFile("")]
[assembly: AssemblyKeyName("")]
