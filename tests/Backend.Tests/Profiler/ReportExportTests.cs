using System;
using System.IO;
using System.Xml;
using Xunit;
using ZalriLio.Profiler.Engine;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// Results exported as XML through XmlReport, in the order the exporter writes a grid,
    /// then turned into HTML with the stylesheet XmlReport leaves beside the XML.
    /// </summary>
    public class ReportExportTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "profiler-report-" + Guid.NewGuid().ToString("N"));

        public ReportExportTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void MethodsExportedAsXmlThenHtml()
        {
            string xmlFile = Path.Combine(_dir, "methods.xml");
            string htmlFile = Path.Combine(_dir, "methods.html");

            XmlReport report = new XmlReport();
            report.OpenFile(xmlFile);
            report.BeginColumns();
            report.AddColumn("Method");
            report.AddColumn("Hits");
            report.EndColumns();
            report.BeginRows();
            report.BeginRow();
            report.AddValue("Sample.Program.Main()");
            report.AddValue("1");
            report.EndRow();
            report.BeginRow();
            // A character XML cannot hold is replaced by the marker, so the file stays well-formed.
            report.AddValue("Bad\u0001Name");
            report.AddValue("42");
            report.EndRow();
            report.EndRows();
            report.CloseFile();

            XmlDocument xml = new XmlDocument();
            xml.Load(xmlFile);
            Assert.Equal("Hits", xml.SelectSingleNode("/report/columns/column[2]").InnerText);
            Assert.Equal("Sample.Program.Main()", xml.SelectSingleNode("/report/rows/row[1]/c1").InnerText);
            Assert.Equal("-- Invalid unicode string --", xml.SelectSingleNode("/report/rows/row[2]/c1").InnerText);
            Assert.True(File.Exists(Path.Combine(_dir, "Report.xsl")));

            Utilities.CreateHtmlReportFromXmlReport(xmlFile, htmlFile);
            string html = File.ReadAllText(htmlFile);
            Assert.Contains("<th>Method</th>", html);
            Assert.Contains("<td>42</td>", html);
        }

        [Fact]
        public void RowEndedBeforeEveryColumnHasAValueIsRefused()
        {
            XmlReport report = new XmlReport();
            report.OpenFile(Path.Combine(_dir, "short.xml"));
            report.BeginColumns();
            report.AddColumn("Method");
            report.AddColumn("Hits");
            report.EndColumns();
            report.BeginRows();
            report.BeginRow();
            report.AddValue("Sample.Program.Main()");

            Assert.Throws<ApplicationException>(() => report.EndRow());
        }
    }
}
