using System.Reflection;

[assembly: AssemblyVersion("8.1.2.48")]
[assembly: AssemblyFileVersion("8.1.2.48")]
