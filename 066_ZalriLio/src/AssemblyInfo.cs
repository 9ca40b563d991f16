using System.Reflection;
using System.Resources;
using System.Security;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly : AssemblyTitle("ZalriLio.LogRescue.Scripting.dll")]
[assembly : AssemblyDescription("Abstraction over the development engine for scripts")]
#if PUBLIC
[assembly : AssemblyKeyFile("../Public.snk")]
#else
[assembly : AssemblyKeyFile("../Full.snk")]
#endif
[assembly : AssemblyDelaySign(false)]
[assembly : AssemblyProduct("LogRescue")]
[assembly : AssemblyCulture("")]

[assembly : AllowPartiallyTrustedCallers]
[assembly:
  SecurityRules( SecurityRuleSet.Level1 )]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly : AssemblyVersion("1.2.0.29")]
[assembly : AssemblyFileVersion("1.2.0.29")]
[assembly : NeutralResourcesLanguageAttribute("en-GB")]
[assembly : AssemblyInformationalVersion("1.2.0.0")]
