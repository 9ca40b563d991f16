/*
 * Converts a v1 style file named on the command line into LayoutOptions through StyleFileMigrator,
 * then saves it next to the input as indented DataContract XML with a .sqlpromptstylev2 extension.
 * The style keeps the raw file name; only the output file name is sanitized.
 */
using Format.Engine.Formatting.Options;
using Format.Engine.Loader;
using ZalriLio.SqlPrompt.Metadata.IO;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Format.Migrator.Console
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                System.Console.WriteLine("Pass v1 style as first argument");
                return;
            }
            string v1FileName = args[0];
            string styleName = Path.GetFileNameWithoutExtension(v1FileName);
            string fileNameNoExt = FileUtils.SanitizeFileName(styleName);
            // For a bare name such as "Team.xml" the directory is empty, so the output lands in
            // the current directory.
            string v2FileName = Path.Combine(Path.GetDirectoryName(v1FileName), fileNameNoExt + ".sqlpromptstylev2");
            System.Console.WriteLine($"Converting {v1FileName} v2 style named {styleName}");
            LayoutOptions layout = StyleFileMigrator.ConvertStyle(v1FileName, styleName);

            var serializer = new DataContractSerializer(typeof(LayoutOptions));
            var xmlWriterSettings = new XmlWriterSettings { Indent = true };
            // File.Create overwrites any existing v2 file of that name.
            using (var stream = File.Create(v2FileName))
            {
                // The writer is disposed before the stream, so buffered XML is flushed while the
                // file is still open.
                using (var xmlWriter = XmlWriter.Create(stream, xmlWriterSettings))
                {
                    System.Console.WriteLine($"Saving new style {styleName} to {v2FileName}");
                    serializer.WriteObject(xmlWriter, layout);
                }
            }
        }
    }
}
