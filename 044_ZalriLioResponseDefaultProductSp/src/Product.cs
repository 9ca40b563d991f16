/*
 * Holds fixed product identity values, which the static constructor fills once before any property
 * is first read; each property only returns its field.
 */
namespace ZalriLio.Response.Default.ProductSpecifics
{
    /// <summary>
    /// Product information.
    /// </summary>
    public static class Product
    {
        private static readonly string s_Name;
        private static readonly string s_NameVer;
        private static readonly string s_SupportEmail;

        private static readonly int s_MajorProductVersion;

        static Product()
        {
            // Must be assigned first, because the next-but-one line reads it through
            // MajorProductVersion; if moved later, the name-with-version string would end in 0.
            s_MajorProductVersion = 4;
            s_Name = "SQL Monitor";
            s_NameVer = "SQL Monitor " + MajorProductVersion;
            s_SupportEmail = "support@vendor.example";
        }

        public static string Name
        {
            get { return s_Name; }
        }

        public static string NameVer
        {
            get { return s_NameVer; }
        }

        public static string SupportEmail
        {
            get { return s_SupportEmail; }
        }

        public static int MajorProductVersion
        {
            get { return s_MajorProductVersion; }
        }
    }
}
