/*
 * Turns the comparison XML into a finished report with an XSLT stylesheet named by the subclass.
 * The constructor fills a reusable argument list with label texts and the only-in titles for both
 * sources. RunXsltStep writes the XML to a temporary file, using the first half of its progress
 * range. It then transforms that file into the target through ProgressStream wrappers, which
 * report read progress and throw CancelledException once a cancel is requested. A cancelled
 * transform deletes the target and returns false, and the temporary file is deleted in every case
 * once it has been created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Collections;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.DalbeBex.Engine;

//Used to write out diffs to xml format.
internal abstract class XsltReportGenerator : ReportGenerator {
    //Tries to figure out which XSL to use.
    protected abstract string XSL_name { get; }

    //XSLT parameters
    private readonly XsltArgumentList m_args = new XsltArgumentList();

    /// <summary>
    /// Parameters are filled here because the base constructor has already stored the project that
    /// PopulateXSLTParameters reads. Both data sources must be set at construction.
    /// </summary>
    protected XsltReportGenerator(Project project, IEnumerable<Difference> diff, ZalriLio.DalbeBex.Engine.Options options) : base(project, diff, options) {
        PopulateXSLTParameters();
    }

    /// <summary>
    /// The same list is reused across runs, so per-run parameters must be removed before they are
    /// added again.
    /// </summary>
    protected XsltArgumentList XSLTParameters {
        get { return m_args; }
    }

    private void PopulateXSLTParameters() {
        m_args.AddParam("PageTitle", "", @"SQL Compare Report: ");
        m_args.AddParam("Type", "", "Type");
        m_args.AddParam("Owner", "", "Owner");
        m_args.AddParam("Object", "", "Object");
        m_args.AddParam("ObjectName", "", "Object Name");
        m_args.AddParam("Create", "", "Create");
        m_args.AddParam("Drop", "", "Drop");
        m_args.AddParam("Status", "", "Status");
        m_args.AddParam("vs", "", "vs");
        m_args.AddParam("Different", "", "Different");
        m_args.AddParam("Identical", "", "Identical");
        m_args.AddParam("SQLScripts", "", "SQL Scripts");
        m_args.AddParam("viewSQL", "", "view SQL");
        m_args.AddParam("summary", "", "Summary");
        m_args.AddParam("enablescript", "", "Please enable javascript");
        m_args.AddParam("SQLView", "", "SQL View");
        m_args.AddParam("noSQLError", "", "Error, No SQL Availible");
        m_args.AddParam("Table", "", "Table");
        m_args.AddParam("View", "", "View");
        m_args.AddParam("StoredProcedure", "", "Stored Procedure");
        m_args.AddParam("User", "", "User");
        m_args.AddParam("Role", "", "Role");
        m_args.AddParam("Rule", "", "Rule");
        m_args.AddParam("Default", "", "Default");
        m_args.AddParam("UDT", "", "User Defined Type");
        m_args.AddParam("UDF", "", "User Defined Function");
        m_args.AddParam("FTC", "", "Full Text Catalog");
        m_args.AddParam("FTS", "", "Full Text Stoplist");
        m_args.AddParam("Trigger", "", "Trigger");

        m_args.AddParam("Assembly", "", "Assembly");
        m_args.AddParam("AsymmetricKey", "", "Asymmetric Key");
        m_args.AddParam("Certificate", "", "Certificate");
        m_args.AddParam("Contract", "", "Contract");
        m_args.AddParam("DdlTrigger", "", "DDL Trigger");
        m_args.AddParam("EventNotification", "", "Event Notification");
        m_args.AddParam("MessageType", "", "Message Type");
        m_args.AddParam("PartitionFunction", "", "Partition Function");
        m_args.AddParam("PartitionScheme", "", "Partition Scheme");
        m_args.AddParam("Queue", "", "Queue");
        m_args.AddParam("Route", "", "Route");
        m_args.AddParam("Schema", "", "Schema");
        m_args.AddParam("Service", "", "Service");
        m_args.AddParam("ServiceBinding", "", "Service Binding");
        m_args.AddParam("SymmetricKey", "", "Symmetric Key");
        m_args.AddParam("Synonym", "", "Synonym");
        m_args.AddParam("XmlSchemaCollection", "", "XML Schema Collection");

        // Server S and database D give the title "In S.D only".
        String strOOADescription1 = String.Format("In {0}.{1} only", Project.DataSource1.ServerName, Project.DataSource1.DatabaseName);
        String strOOADescription2 = String.Format("In {0}.{1} only", Project.DataSource2.ServerName, Project.DataSource2.DatabaseName);

        m_args.AddParam("OnlyIn1Title", "", strOOADescription1);
        m_args.AddParam("OnlyIn2Title", "", strOOADescription2);
    }

    /// <summary>
    /// This hook is called on every run, after includeidenticals and IncludeUnselected are set and
    /// before the stylesheet is loaded, so overrides can add run-specific parameters.
    /// </summary>
    protected virtual void AddExtraParams() {
    }

    /// <summary>
    /// This brackets the step with BeginOperation and EndOperation so that CancelOperation can wait
    /// for it, and gives it the full 100 percent range.
    /// </summary>
    public bool RunXslt(bool includeIdenticals, bool includeAllObjectsWithDifferences, string targetFileName) {
        BeginOperation();
        try {
            return RunXsltStep(includeIdenticals, includeAllObjectsWithDifferences, targetFileName, 100);
        }
        finally {
            EndOperation();
        }
    }

    protected virtual bool RunXsltStep(bool includeIdenticals, bool includeAllObjectsWithDifferences, string targetFileName, int percentage) {
        // This stays empty only if GetTempFileName throws, and the finally block uses that to skip
        // deleting a file that was never made.
        string tempFile = "";
        try {
            tempFile = Path.GetTempFileName();
            XslCompiledTransform transform = new XslCompiledTransform();

            try {
                // AddParam throws on a duplicate name, so the value from a previous run is removed
                // first.
                XSLTParameters.RemoveParam("includeidenticals", "");
            } catch {
            }

            if(includeIdenticals) {
                XSLTParameters.AddParam("includeidenticals", "", "true");
            } else {
                XSLTParameters.AddParam("includeidenticals", "", "false");
            }

            // The includeIdenticals argument reaches only the stylesheet and leaves the
            // IncludeIdenticals property as it is. The unselected flag, by contrast, changes which
            // differences RunXmlStep writes.
            IncludeUnselected = includeAllObjectsWithDifferences;
            AddExtraParams();

            XsltSettings settings = new XsltSettings();
            // The stylesheet is allowed to run embedded script and to call document(), with a URL
            // resolver supplied for those loads.
            settings.EnableScript = true;
            settings.EnableDocumentFunction = true;
            // The stylesheet is loaded from the directory of the executing assembly.
            transform.Load(Path.Combine(SourceDir, XSL_name), settings, new XmlUrlResolver());

            // With percentage 100, the XML step reports 0 to 50 and the transform starts at 50.
            int xmlPercentage = percentage / 2;

            using(XmlWriter xmlWriter = new XmlTextWriter(tempFile, Encoding.UTF8)) {
                Writer = xmlWriter;

                // A false result means RunXmlStep stopped on a cancel. The flag is set again and
                // the method returns before the target file is created.
                if(!RunXmlStep(xmlPercentage)) {
                    cancelRequested = true;
                    return false;
                }
                Writer.Close();
            }

            RaiseStatus("Translating report to output format");

            try {
                // The target stream gets a start of -1, so it never reports progress and only
                // checks for a cancel after each write. Its constructor creates a missing target
                // directory.
                using(Stream targetStream = new ProgressStream(this, targetFileName, FileMode.Create, -1, -1))
                using(StreamWriter targetWriter = new StreamWriter(targetStream))
                using(ProgressStream progressStream = new ProgressStream(this, tempFile, xmlPercentage, 100 - xmlPercentage - 10)) {
                    using(XmlReader xmlReader = new XmlTextReader(progressStream))
                        transform.Transform(xmlReader, XSLTParameters, targetWriter);
                    RaiseStatus(percentage);
                }
            }
            catch(CancelledException) {
                // The using blocks have disposed both streams before this handler runs, so the
                // partly written target is closed when it is deleted.
                File.Delete(targetFileName);
                return false;
            }
            return true;
        }
        finally {
            if(tempFile != string.Empty)
                File.Delete(tempFile);
        }
    }

    /// <summary>
    /// This is thrown from inside Read or Write while XslCompiledTransform is running, which gives
    /// a way out of the transform. It is caught only in RunXsltStep.
    /// </summary>
    [Serializable()] private sealed class CancelledException : Exception {
        public CancelledException() { }

        //this constructor is needed for serialization.
        private CancelledException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// This wraps a FileStream and keeps its own count of bytes read, so progress can be reported
    /// as a share of the file's length at opening.
    /// </summary>
    private sealed class ProgressStream : Stream {
        private readonly XsltReportGenerator m_report;
        private Stream m_stream;
        private long m_length;
        private readonly int m_percentage;
        private readonly int m_start;
        private long m_position;

        /// <summary>
        /// This is the reading form, which opens an existing file and announces which file is being
        /// read.
        /// </summary>
        public ProgressStream(XsltReportGenerator report, string filename, int startPercent, int percentage) {
            m_report = report;
            m_stream = new FileStream(filename, FileMode.Open);
            m_length = m_stream.Length;
            m_percentage = percentage;
            m_position = m_stream.Position;
            m_start = startPercent;
            m_report.RaiseStatus(String.Format("Reading from {0}", Path.GetFileName(filename)));
        }

        public ProgressStream(XsltReportGenerator report, string filename, FileMode mode, int startPercent, int percentage) {
            m_report = report;
            FileInfo info = new FileInfo(filename);
            DirectoryInfo dir = info.Directory;
            if(dir != null && !dir.Exists) {
                dir.Create();
            }
            m_stream = new FileStream(filename, mode);
            m_length = m_stream.Length;
            m_percentage = percentage;
            m_position = m_stream.Position;
            m_start = startPercent;
        }

        /// <summary>
        /// A negative start turns reporting off. With start 50, span 40, length 1000 and 250 bytes
        /// read, this reports 50 + 40 * 250 / 1000 = 60. The product is taken in long before
        /// dividing.
        /// </summary>
        private void ReportProgress() {
            if(m_start < 0)
                return;
            m_report.RaiseStatus(m_start + (int)(m_percentage * m_position / m_length));
            // When the whole file has been read, the status switches to the final message.
            if(m_length == m_position)
                m_report.RaiseStatus("Generating final report");
        }

        protected override void Dispose(bool disposing) {
            // The inner stream is cleared after disposal, so a second Dispose does nothing.
            if(m_stream != null) {
                m_stream.Dispose();
                m_stream = null;
            }
        }

        public override void Flush() {
            m_stream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin) {
            long result = m_stream.Seek(offset, origin);
            ReportProgress();
            return result;
        }

        public override void SetLength(long value) {
            m_stream.SetLength(value);
            // The cached length follows the new size so later progress uses the correct total.
            m_length = m_stream.Length;
        }

        public override int Read(byte[] buffer, int offset, int count) {
            int result = m_stream.Read(buffer, offset, count);
            // The cancel check comes after each read, so the transform stops at the next buffer
            // fill.
            if(m_report.CancelRequested) {
                throw new CancelledException();
            }
            // A zero-byte read at end of file still reports progress, which is when position
            // equals length and the final message is raised.
            if(result >= 0) {
                m_position += result;
                ReportProgress();
            }
            return result;
        }

        /// <summary>
        /// Writes report no progress and only check for a cancel after the bytes are written.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count) {
            m_stream.Write(buffer, offset, count);
            if(m_report.CancelRequested) {
                throw new CancelledException();
            }
        }

        public override bool CanRead {
            get { return m_stream.CanRead; }
        }

        public override bool CanSeek {
            get { return m_stream.CanSeek; }
        }

        public override bool CanWrite {
            get { return m_stream.CanWrite; }
        }

        public override long Length {
            get { return m_stream.Length; }
        }

        public override long Position {
            get { return m_stream.Position; }
            // Setting the position also moves the tracked count, so the progress percentage
            // follows a jump.
            set { m_position = m_stream.Position = value; ReportProgress(); }
        }
    }
}
