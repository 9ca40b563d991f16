using System.IO;
using System.Linq;
using System.Text;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder
{
    /// <summary>
    /// Makes a schema or object name usable as a file or folder name of the scripts folder: each
    /// character Windows does not allow in a file name becomes '_'.
    /// </summary>
    public static class FileNameSanitizer
    {
        private static readonly char[] s_InvalidChars = Path.GetInvalidFileNameChars().Concat("\\/:*?\"<>|").ToArray();

        public static string Sanitize(string name)
        {
            var sb = new StringBuilder(name);
            for (var i = 0; i < sb.Length; i++)
            {
                if (s_InvalidChars.Contains(sb[i]))
                    sb[i] = '_';
            }
            return sb.ToString();
        }
    }
}
