using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Model;

namespace ZalriLio.SqlServer.SharedGUI
{
    /// <summary>
    /// Which of the compare programs is running: its name, whether it compares schemas or data,
    /// and the files it keeps. The program sets Name and ApplicationType before the shell starts.
    /// </summary>
    public static class SQLApplication
    {
        private static string s_Name;

        /// <summary>Defaults to the entry assembly's product name.</summary>
        public static string Name
        {
            get { return s_Name ?? Application.ProductName; }
            set { s_Name = value; }
        }

        public static ApplicationType ApplicationType { get; set; }

        /// <summary>Schema projects are .scp files, data projects .sdc files.</summary>
        public static string ProjectFileExtension => ApplicationType == ApplicationType.Schema ? ".scp" : ".sdc";

        public static string ProjectFileFilter => Name + " projects (*" + ProjectFileExtension + ")|*" + ProjectFileExtension + "|All Files (*.*)|*.*";

        public static string SnapshotFileExtension => ".snp";

        /// <summary>What a deployment works on: objects for schemas, tables for data.</summary>
        public static string GetSyncContainerName(bool plural, bool lowerCase)
        {
            var name = ApplicationType == ApplicationType.Schema ? "Object" : "Table";
            if (plural)
                name += "s";
            return lowerCase ? name.ToLowerInvariant() : name;
        }
    }
}
