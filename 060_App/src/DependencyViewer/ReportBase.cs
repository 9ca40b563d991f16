/*
 * Base for dependency exports. Subclasses supply WriteXml and WriteText, and the virtual helpers
 * send a stream, a file path or an in-memory string through WriteText. IncludeOnlySelected starts
 * true.
 */
using ZalriLio.DependencyViewer.Engine;

namespace DependencyViewer
{
    internal abstract class ReportBase : IDependencyExport
    {
        private bool includeOnlySelected = true;

        protected ReportBase()
        {
        }
        public abstract event ReportHandler ReportingObject;

        public virtual bool IncludeOnlySelected
        {
            get
            {
                return this.includeOnlySelected;
            }
            set
            {
                this.includeOnlySelected = value;
            }
        }
        public abstract void WriteXml(DependencyViewerEngine engine, System.Xml.XmlWriter writer);
        public abstract void WriteText(DependencyViewerEngine engine, System.IO.TextWriter writer);
        public virtual void WriteStream(DependencyViewerEngine engine, System.IO.Stream stream)
        {
            // Text is written in UTF-16 via Encoding.Unicode.
            System.IO.StreamWriter textWriter = new System.IO.StreamWriter(stream, System.Text.Encoding.Unicode);
            this.WriteText(engine, textWriter);
            // The writer is flushed so buffered text reaches the stream, but it is not disposed,
            // so the caller's stream stays open.
            textWriter.Flush();
        }
        public virtual void WriteFile(DependencyViewerEngine engine, string path)
        {
            // FileMode.Create truncates an existing file, and FileShare.None blocks other opens
            // until the using block closes it.
            using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None))
            {
                this.WriteStream(engine, stream);
            }
        }
        public virtual string GetExportText(DependencyViewerEngine engine)
        {
            string result;
            using (System.IO.StringWriter writer = new System.IO.StringWriter())
            {
                this.WriteText(engine, writer);
                // The text is read before the StringWriter is disposed.
                result = writer.ToString();
            }
            return result;
        }
    }
}
