namespace AppSupport
{
	using System;
	using System.Reflection;
	using App.Resources;

	internal class AssemblyInfo
	{
		public static string GetFullTitle()
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			if (!ReferenceEquals(executingAssembly, null))
			{
				return AssemblyInfo.GetTitle() + StringTable2.ReadFragment356Len2() + new Version(((AssemblyFileVersionAttribute)executingAssembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true)[0]).Version).Major;
			}
			return AssemblyInfo.GetTitle();
		}

		public static string GetTitle()
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
		    return (executingAssembly != null) ? ((AssemblyTitleAttribute)executingAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true)[0]).Title : StringTable2.ReadTextAt6704Len32();
		}
	}
}
