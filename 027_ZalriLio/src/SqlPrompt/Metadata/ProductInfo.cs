using System.Reflection;

namespace ZalriLio.SqlPrompt.Metadata
{
    public static class ProductInfo
    {
        private const int c_ProductId = 13;

        public static string ProductNameAndMajorVersion
        {
            get
            {
                return string.Format("{0} {1}", ProductName, ProductVersion.Major);
            }
        }

        public static string ProductNameAndLastMajorVersion
        {
            get
            {
                return string.Format("{0} {1}", ProductName, ProductVersion.Major - 1);
            }
        }

        /// <summary>
        /// The add-in's name as its settings and log folders spell it ("SQL Prompt 9"); the library
        /// holds several products and carries no AssemblyProduct of its own.
        /// </summary>
        public static string ProductName
        {
            get
            {
                return "SQL Prompt";
            }
        }

        public static int ProductId
        {
            get
            {
                return c_ProductId;
            }
        }

        public static string ProductVersionString
        {
            get
            {
                return ProductVersion.ToString();
            }
        }

        public static System.Version ProductVersion
        {
            get
            {
                // GetExecutingAssembly resolves to the assembly holding this class, not the
                // caller's, so every caller sees the same version.
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        public static string ProductCopyright
        {
            get
            {
                return GetAttribute<AssemblyCopyrightAttribute>().Copyright;
            }
        }

        private static T GetAttribute<T>()
        {
            return GetAttribute<T>(Assembly.GetExecutingAssembly());
        }

        public static T GetAttribute<T>(Assembly assembly)
        {
            object[] attrs = assembly.GetCustomAttributes(typeof(T), false);
            if (1 != attrs.Length)
                throw new System.InvalidOperationException("Only 1 attribute should be present");
            return (T)attrs[0];
        }
    }
}
