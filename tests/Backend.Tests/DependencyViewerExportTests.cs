using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Core;
using Dependencies;
using DependencyReport;
using DependencyViewer;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DependencyViewer.UI.Licensing;
using ZalriLio.DependencyViewer.UsageReporting;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The Dependency Tracker's PDF export, from the call below its save dialog
    /// (GraphDependsPdfExporter.Export). The diagram page needs a recorded Metafile, which Mono's
    /// libgdiplus can't make (its size comes back infinite), so the tests export the report part;
    /// the image export records a Metafile too and can't be written under Mono at all.
    /// </summary>
    public class DependencyViewerExportTests : IDisposable
    {
        // The main window as AppHost.Main builds it and a new project behind the product licence
        // (in test code, as DependencyViewerStartTests does), whose diagram shows the named
        // objects of the engine.
        // The window's handle is made but the window not shown: its object list can't paint rows
        // under the DevExpress stand-in.
        private static DependencyViewerForm NewProjectWithObjects(params string[] names)
        {
            ForgetEarlierWindows();
            typeof(AppHost).GetProperty("ApplicationUsageHelper").SetValue(null, new DependencyTrackerApplicationUsageHelper());
            DependencyViewerForm window = new DependencyViewerForm(new LoggingUiProvider("SQL Dependency Tracker 1"));
            typeof(AppHost).GetProperty("MainForm").SetValue(null, window);
            typeof(AppHost).GetProperty("DependencyViewerProductLicence").SetValue(null, new DependencyViewerProductLicence(window, AppHost.ApplicationUsageHelper));
            Assert.NotEqual(IntPtr.Zero, window.Handle);
            AppHost.NewProject(null);
            AppHost.Project.Options.HideProgressDialogs = true;
            var diagram = AppHost.Project.Diagram;
            IDependencyIndex index = ((Server)diagram.Engine.CreateServer(new LiveDatabaseSource { ServerName = "dbhost" })).GetIndex();
            foreach (string name in names)
            {
                diagram.MapDatabaseObject(index.FindByName(new ObjectName("dbhost", "shop", "dbo", name, false)));
            }
            return window;
        }

        // The report lists each object of the diagram in name order, each with its bookmark in
        // the PDF's outline.
        [Fact]
        public void ThePdfReportListsTheDiagramsObjectsInNameOrder()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            using (NewProjectWithObjects("orders", "customers", "report", "audit"))
            {
                try
                {
                    ExportPdfReport(file);

                    PdfDocument pdf = PdfReader.Open(file, PdfDocumentOpenMode.ReadOnly);
                    Assert.Equal(new[] { "shop.audit", "shop.customers", "shop.orders", "shop.report" },
                        pdf.Outlines.Select(outline => outline.Title.Split(' ')[0]).ToArray());
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        // The XML report asks AppHost, for each engine object, whether the diagram shows it:
        // an object added to the project (whose node holds the object's proxy) is kept.
        [Fact]
        public void TheXmlReportKeepsTheObjectsTheDiagramShows()
        {
            using (NewProjectWithObjects())
            {
                IDependencyIndex index = ((Server)AppHost.Project.Diagram.Engine.CreateServer(new LiveDatabaseSource { ServerName = "dbhost" })).GetIndex();
                IDependencyObject orders = index.FindByName(new ObjectName("dbhost", "shop", "dbo", "orders", false));
                var proxies = new ArrayList();
                AppHost.Project.Diagram.AllDatabaseObjectProxies.AddObjects(new[] { orders }, false, proxies);
                AppHost.Project.Diagram.MapDatabaseObject((IDependencyObject)proxies[0]);
                var reporting = new ObjectReportingEventArgs(orders);

                typeof(AppHost).GetMethod("XmlWriter_ReportingObject", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new DependencyViewerReport(), reporting });

                Assert.False(reporting.Cancel);
            }
        }

        // A PDF named in a folder that is no longer there: the export stops and its progress
        // window tells why; no file is written.
        [Fact]
        public void APdfForAMissingFolderIsReportedInTheProgressWindow()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string file = Path.Combine(folder, "report.pdf");
            using (NewProjectWithObjects("orders"))
            {
                List<string> shown = ExportPdfReport(file);

                Assert.Contains(shown, text => text.Contains(folder));
                Assert.False(File.Exists(file));
            }
        }

        // The export's progress window closes itself after a success (HideProgressDialogs); a
        // window left open with its Close button is read and closed as the user would.
        private static List<string> ExportPdfReport(string file)
        {
            var shown = new List<string>();
            int ticks = 0;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    Form progress = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form is ZalriLio.Shared.Controls.ProgressDialogEx);
                    if (progress != null && Texts(progress).Contains("Close"))
                    {
                        shown.AddRange(Texts(progress));
                        progress.Close();
                    }
                    else if (progress != null && ++ticks > 300)
                    {
                        // A window that never offers Close: closed, so the test fails, not hangs.
                        progress.Close();
                    }
                };
                timer.Start();
                new GraphDependsPdfExporter().Export(file, false, true);
            }
            return shown;
        }

        // The program has one main window for its run; a test's window stops listening to
        // AppHost's static project events once the test is over.
        private static void ForgetEarlierWindows()
        {
            foreach (string name in new[] { "ProjectChanged", "ProjectReady" })
                typeof(AppHost).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            ForgetEarlierWindows();
        }

        private static List<string> Texts(Control control)
        {
            var texts = new List<string> { control.Text };
            foreach (Control child in control.Controls)
                texts.AddRange(Texts(child));
            return texts;
        }
    }
}
