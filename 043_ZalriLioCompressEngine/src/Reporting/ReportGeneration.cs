/*
 * Writes a compression report as an indented XML document. The constructor opens the root
 * compression element, and Dispose closes it. Between them, each ReportCompressedFileStart must be
 * matched by one ReportCompressedFileEnd. Any detail calls in between nest complete record
 * elements, each listing file paths with their installer, inside that file element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ZalriLio.CompressEngine.Helper;

namespace ZalriLio.CompressEngine.Reporting
{
    public interface ICompressReporter : IDisposable
    {
        /// <summary>
        /// Establishes a new element for this file as a number of same named files
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="count"></param>
        void ReportCompressedFileStart(string fileName, int count);

        /// <summary>
        /// Ends the current element
        /// </summary>
        void ReportCompressedFileEnd();

        /// <summary>
        /// Reports details about a group of files with same file version
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileVersion"></param>
        /// <param name="fileLength"></param>
        /// <param name="filePaths"></param>
        void ReportCompressedFileDetail(string fileName, Version fileVersion, int fileLength, IList<FileRecord> filePaths);
    }

    /// <summary>
    /// Keeps one XmlWriter open for its whole life; every report call writes straight into the
    /// document it holds.
    /// </summary>
    public sealed class CompressReporter : ICompressReporter
    {
        private XmlWriter m_Writer;

        public CompressReporter(string fileName)
        {
            // Creating the writer creates or overwrites the named file at once.
            m_Writer = XmlWriter.Create(fileName, new XmlWriterSettings
                {
                    Indent = true
                });
            m_Writer.WriteStartDocument();
            m_Writer.WriteStartElement("compression");
        }

        public void Dispose()
        {
            // The null check makes a second Dispose do nothing, and every later report call on
            // this object would then fail on the null writer.
            if (m_Writer == null) return;
            m_Writer.WriteEndElement();
            m_Writer.WriteEndDocument();
            m_Writer.Flush();
            m_Writer.Close();
            m_Writer = null;
        }

        public void ReportCompressedFileStart(string fileName, int count)
        {
            m_Writer.WriteStartElement("file");
            m_Writer.WriteAttributeString("name", fileName);
            m_Writer.WriteAttributeString("count", count.ToString());
        }

        public void ReportCompressedFileEnd()
        {
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one self-contained record element with length and version attributes, and one
        /// child per path giving the originating installer and the combined folder and file name.
        /// </summary>
        public void ReportCompressedFileDetail(string fileName, Version fileVersion, int fileLength, IList<FileRecord> filePaths)
        {
            m_Writer.WriteStartElement("record");
            m_Writer.WriteAttributeString("length", fileLength.ToString());
            m_Writer.WriteAttributeString("version", fileVersion.ToString());

            foreach (var path in filePaths)
            {
                m_Writer.WriteStartElement("file");
                m_Writer.WriteAttributeString("installer", path.InstallerOriginator);
                m_Writer.WriteString(Path.Combine(path.FilePath, path.FileName));
                m_Writer.WriteEndElement();
            }
            m_Writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Returned by ExtractAll; the list holds relative paths of records that failed to extract.
    /// </summary>
    public class ExtractionReport
    {
        public IList<string> FilesSkippedOnExtraction;
    }
}
