using System;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

//
// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
//
[assembly: AssemblyTitle("SQL Prompt Engine")]
[assembly: AssemblyProduct("SQL Prompt Engine")]
[assembly: AssemblyDescription("Provides SQL Prompt functionality")]
[assembly: AssemblyCompany("ZalriLio Software Ltd")]
[assembly: AssemblyCopyright("Copyright \xa9 ZalriLio Software Ltd")]
[assembly: AssemblyVersion("3.9.0.43")]
[assembly: AssemblyFileVersion("3.9.0.43")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyKeyName("")]
[assembly: InternalsVisibleTo("ZalriLio.SqlPrompt.Engine.Tests")]
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
[assembly: InternalsVisibleTo("ZalriLio.SqlAutoFormatter.Tests")]
[assembly: InternalsVisibleTo("ZalriLio.SqlAutoFormatter.Utils")]
[assembly: InternalsVisibleTo("ZalriLio.SqlAutoFormatter.Tokenizers.CLoneDetection")]
[assembly: InternalsVisibleTo("ZalriLio.SqlPrompt.OutputGenerator")]
[assembly: InternalsVisibleTo("ZalriLio.SQLDoc")]
[assembly: InternalsVisibleTo("ZalriLio.SQLDoc.Simple")]
[assembly: InternalsVisibleTo("ZalriLio.SQLDoc.Html")]
[assembly: CLSCompliant(true)]
