/*
 * Names the kinds of package output and the kinds of object to package.
 */
namespace ZalriLio.SQLPackager.Common
{
    public enum PackageType
	{
		DotNetExe,
		CSharpProject,
		LaunchInEditor,
        SaveToFile
	}

    public enum PackageObject
    {
        Database,
        DatabaseUpgrade,
        Script
    }
}
