/*
 * Export contract for dependency data taken from the dependency viewer engine. It writes to an
 * XmlWriter, a TextWriter, a Stream or a named file, or returns the text as a string. It also has
 * an IncludeOnlySelected switch and a ReportingObject event typed by ReportHandler.
 */
namespace DependencyViewer
{
    internal delegate void ReportHandler(object sender, ObjectReportingEventArgs e);

    internal interface IDependencyExport
    {
        bool IncludeOnlySelected { get; set; }

        event ReportHandler ReportingObject;

        void WriteXml(ZalriLio.DependencyViewer.Engine.DependencyViewerEngine engine, System.Xml.XmlWriter writer);
        void WriteText(ZalriLio.DependencyViewer.Engine.DependencyViewerEngine engine, System.IO.TextWriter writer);
        void WriteStream(ZalriLio.DependencyViewer.Engine.DependencyViewerEngine engine, System.IO.Stream stream);
        void WriteFile(ZalriLio.DependencyViewer.Engine.DependencyViewerEngine engine, string fileName);
        string GetExportText(ZalriLio.DependencyViewer.Engine.DependencyViewerEngine engine);
    }
}
