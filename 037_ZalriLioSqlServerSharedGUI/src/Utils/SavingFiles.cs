using System;
using System.IO;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
    internal static class SavingFiles
    {
        /// <summary>
        /// Whether a file can be written at the path: its folder can be made and an existing file
        /// there is not read-only. If not, the user is told why and false is returned.
        /// </summary>
        public static bool CheckCanSave(string path)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                if (File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
                {
                    throw new UnauthorizedAccessException("The file is read-only.");
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                MessageBox.Show("Cannot save " + path + ": " + e.Message, SQLApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
