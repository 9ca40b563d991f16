using System;
using System.Reflection;
using System.Security;

namespace Reflector.Util
{
	internal class EnvironmentVariable
	{
		public static string ExpandEnvironmentVariables(string value)
		{
      // (#) I'm using reflection here (instead of directly calling NativeMethods.ExpandEnvironmentStrings) because
      // some hosting environment may not have the permission to execute unmanaged code
      Type type = typeof(object).Assembly.GetType("Microsoft.Win32.Win32Native");
      if (type != null)
      {
        MethodInfo methodInfo = type.GetMethod("ExpandEnvironmentStrings", new Type[] { typeof(string) });
        if (methodInfo != null)
        {
          return (string)methodInfo.Invoke(null, new object[] { value });
        }
      }

      try
      {
        return Environment.ExpandEnvironmentVariables(value);
      }
      catch (SecurityException)
      {
        return value;
      }
		}
	}
}
