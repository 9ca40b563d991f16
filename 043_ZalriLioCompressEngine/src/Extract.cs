using System;
using System.IO;

namespace ZalriLio.CompressEngine
{
    public class Extract
    {
        /// <summary>
        /// A delegate that must be provided to tell the extraction
        /// process exactly where to store the file that's being 
        /// extracted.
        /// 
        /// For example, if you give it
        /// 
        /// "c:\temp\cat.txt" it will be extracted to the file c:\temp\cat.txt
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        public delegate string ProcessFileToExtract(string processName);

        public static void File(string compressedFile, string expandedDirectory,
                                Func<string, string>
                                    fileToExtract)
        {
            expandedDirectory = !Path.IsPathRooted(expandedDirectory)
                ? Path.Combine(Environment.CurrentDirectory, expandedDirectory)
                : expandedDirectory;

            using (var decompress = new DecompressFile(compressedFile))
            {
                foreach (var file in decompress.InfoFileRecords())
                {
                    var extractPath = file.FilePath;
                    if (extractPath[0] == '\\')
                        extractPath = extractPath.Substring(1);
                    var extractFilePath = fileToExtract.Invoke(Path.Combine(Path.Combine(expandedDirectory, extractPath), file.FileName));
                    if (!String.IsNullOrEmpty(extractFilePath))
                    {
                        extractPath = Path.GetDirectoryName(extractFilePath);
                        file.FileName = Path.GetFileName(extractFilePath);
                        file.FilePath = "\\";
                        decompress.ExtractFile(file, extractPath);
                    }
                }
            }
        }

    }
}
