using System.IO;

namespace ZalriLio.Compare.CommonUI.Shared.Utils
{
    public interface IFileNameSanitizer
    {
        /// <summary>The name with every character a file name can't hold replaced by '_'.</summary>
        string SanitizeForFileName(string fileName);
    }

    public class FileNameSanitizer : IFileNameSanitizer
    {
        public string SanitizeForFileName(string fileName)
        {
            var result = fileName;
            foreach (var invalidChar in Path.GetInvalidFileNameChars())
                result = result.Replace(invalidChar, '_');
            return result;
        }
    }
}
