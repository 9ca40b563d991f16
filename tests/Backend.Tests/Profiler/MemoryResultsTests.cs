using System;
using System.IO;
using System.Xml;
using Xunit;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Memory;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// Memory results: a snapshot saved by the results' own code is opened through
    /// the session's loader, its classes browsed by name, and its class list exported to XML and
    /// turned into HTML.
    /// </summary>
    public class MemoryResultsTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "profiler-memory-" + Guid.NewGuid().ToString("N"));

        public MemoryResultsTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void SavedSnapshotOpensWithItsClassesAndExportsThem()
        {
            MemorySnapshot snapshot = new MemorySnapshot(false);
            foreach (string text in new[] { "Sample.Order", "Sample", "Sample.exe" })
            {
                snapshot.ThreadNameMappings.GetOrAddId(text);
            }
            ClassInfo order = new ClassInfo();
            order.typeId = 7;
            order.className = "Sample.Order";
            order.assemblyName = "Sample";
            order.moduleName = "Sample.exe";
            order.aliveCount = 3;
            order.aliveSize = 96;
            order.historyCount = 3;
            order.typeArguments = new ushort[0];
            order.fields = new FieldInfo[0];
            snapshot.ClassInfos.AddClassInfo(order);
            MemoryResults results = new MemoryResults(snapshot);
            results.SetVersion(3F);
            results.Project = new Project();
            string file = Path.Combine(_dir, "snapshot.results");

            results.SaveToDisk(file);
            MemoryResults opened = Assert.IsType<MemoryResults>(ProfilingSession.LoadProfilerResultsFromDisk(file));

            ClassInfo read = opened.Classes["Sample.Order", "Sample"];
            Assert.NotNull(read);
            Assert.Equal("Sample.exe", read.moduleName);
            Assert.Equal(3u, read.aliveCount);

            string xmlFile = Path.Combine(_dir, "classes.xml");
            string htmlFile = Path.Combine(_dir, "classes.html");
            opened.SaveClassesToXmlFile(xmlFile);
            XmlDocument xml = new XmlDocument();
            xml.Load(xmlFile);
            Assert.Equal("Sample.Order", xml.SelectSingleNode("/report/rows/row[1]/c1").InnerText);
            Assert.Equal("3", xml.SelectSingleNode("/report/rows/row[1]/c4").InnerText);
            MemoryResults.CreateHtmlReportFromXmlReport(xmlFile, htmlFile);
            Assert.Contains("Sample.Order", File.ReadAllText(htmlFile));
        }
    }
}
