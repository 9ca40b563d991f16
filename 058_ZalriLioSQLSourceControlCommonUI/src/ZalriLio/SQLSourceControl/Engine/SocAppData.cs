using System.IO;
using ZalriLio.SQLSourceControl.ProductInformation;

namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// Where the add-in keeps its working files (written from the callers).
    /// </summary>
    public static class SocAppData
    {
        public static string DefaultFolder =>
            Path.Combine(SscApplication.CompanyAppDataPath, SscApplication.ProductNameAndMajorVersion);
    }
}
