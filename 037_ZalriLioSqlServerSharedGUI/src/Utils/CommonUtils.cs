using System.Reflection;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
	public static class CommonUtils
    {
        /// <summary>
        /// Requires the entry assembly to carry an AssemblyTitle attribute. Without one,
        /// attributes[0] throws.
        /// </summary>
        public static string AssemblyTitle
        {
            get
            {
                // Get all Title attributes on this assembly
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof (AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                // Take the first one.  We don't allow multiple title attributes.
                AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    
                return titleAttribute.Title;
            }
        }
    }
}
