/*
 * Exposes the major version of the entry assembly, or of the executing assembly when the process
 * has no entry assembly.
 */
using System.Reflection;

namespace ZalriLio.Shared.Utils
{
    public class HelpVersion
    {
        public static int MajorNumber
        {
            get { return GetAssemblyVersion().Major; }
        }

        static System.Version GetAssemblyVersion()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var assemblyName = assembly.GetName();
            return assemblyName.Version;
        }
    }
}
