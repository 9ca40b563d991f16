namespace Reflector.CodeModel.Assembly
{
	using System;
	using System.Reflection;

 	/// <summary>
	/// Expands environment variables in a string
	/// </summary>
	/// <remarks>runtime support for environment variable expansion</remarks>
	internal class EnvironmentVariable
	{
		/// <summary>
		/// Calls System.Environment.ExpandEnvironmentVariables through reflection and returns the
		/// input unchanged if that type or method cannot be found.
		/// </summary>
		public static string ExpandEnvironmentVariables(string value)
		{
			Type type = typeof(object).Assembly.GetType("System.Environment");
		    if (type != null)
			{
				MethodInfo method = type.GetMethod("ExpandEnvironmentVariables", new Type[] { typeof(string) });
				if (method != null)
				{
					return (string)method.Invoke(null, new object[] { value });
				}
			}
			return value;
		}
	}
}
