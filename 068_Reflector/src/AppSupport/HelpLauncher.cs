/*
 * Opens an online help page by handing a URL to the shell. The URL is built from a format
 * template, a version key derived from the executing assembly, and an optional topic number. The
 * version key is computed once and cached in a static field. Launch failures are rethrown as
 * WebHelpException carrying the URL.
 */
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using App.Resources;
using ZalriLio.Reflector.Tools;

namespace AppSupport
{
    internal class HelpLauncher
    {
        /// <summary>
        /// Set by the first GetVersionKey call and reused afterwards, even when it is an empty
        /// string because building it failed.
        /// </summary>
        private static string cachedVersionKey;

        public static void OpenHelpTopic (long topicId)
        {
            string url = string.Format(StringTable2.ReadTextAt87662Len102(), GetVersionKey());
            // A topicId of -1 means no topic; any other id is cast to int, which keeps only its
            // low 32 bits, before formatting.
            if ( topicId != -1  )
                url = string.Format(StringTable2.ReadTextAt144136Len26(), url, ((int)topicId).ToString());
            try
            {
                // Process.Start on a URL lets the shell choose the handler; only a Win32Exception
                // is wrapped with the URL, and other exceptions pass through.
                Process.Start(url);
            }
            catch (Win32Exception win32Exception)
            {
                throw new WebHelpException(string.Format(ResourceStrings.GetLocalizedText(), url, win32Exception.Message), url, win32Exception);
            }
        }

        private static string GetVersionKey ()
        {
            if (cachedVersionKey != null ) 
                return cachedVersionKey;

            string text = string.Empty;
            try
            {
                var executingAssembly = Assembly.GetExecutingAssembly();
                var version = executingAssembly.GetName().Version;
                // The major part is fixed at 6 and only the minor part comes from the assembly
                // version, so any version x.3 yields 6 and 3.
                int rMajor = 6;
                int rMinor = version.Minor;

                text = string.Format(StringTable2.ReadTextAt23314Len50(), GetCompactTitle(executingAssembly), rMajor, rMinor);
            }
            catch
            {
            };
            // Any failure above leaves text empty, and that empty key is cached and then used in
            // every URL.
            return cachedVersionKey = text;
        }

        /// <summary>
        /// Returns the first AssemblyTitleAttribute's title with a fixed fragment removed, or an
        /// empty string when there is no title.
        /// </summary>
        private static string GetCompactTitle(Assembly assembly)
        {
            string text = string.Empty;
            object[] customAttributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            if (customAttributes.Length > 0)
            {
                AssemblyTitleAttribute assemblyTitleAttribute = customAttributes[0] as AssemblyTitleAttribute;
                if (assemblyTitleAttribute != null)
                {
                    text = assemblyTitleAttribute.Title;
                    if (text != null)
                        text = text.Replace(StringTable2.ReadFragment356Len2(), "");
                }
            }
            return text;
        }
    }
}
