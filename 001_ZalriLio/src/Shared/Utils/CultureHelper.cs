using System;
using System.Globalization;
using System.Reflection;

namespace ZalriLio.Shared.Utils
{
    public class CultureHelper
    {
        /// <summary>
        /// Call this method early, e.g. in the Main method of a console application,
        /// to ensure that DateTime.Parse / DateTime.Format behave consistently regardless of the
        /// culture and country of the end user's machine.
        /// </summary>
        /// <param name="cultureName">The culture name to set as default</param>
        public static void SetDefaultCulture(string cultureName = "en-GB")
        {
            var culture = new CultureInfo(cultureName);
            var cultureType = typeof(CultureInfo);

            try
            {
                // Writes a private static field of CultureInfo through reflection. Any failure,
                // such as the field not existing on this runtime, is swallowed, so this call is
                // best effort only.
                cultureType.InvokeMember(
                    "s_userDefaultCulture",
                    BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Static,
                    null,
                    culture,
                    new object[] {culture});
            }
            catch
            {
            }
        }
    }
}
