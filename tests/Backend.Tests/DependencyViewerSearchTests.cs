using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Core;
using Dependencies;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DependencyViewer.UI.Licensing;
using ZalriLio.DependencyViewer.UsageReporting;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The main window's object list is filtered by the text typed in its search box.</summary>
    public class DependencyViewerSearchTests
    {
        // Three objects in the diagram; the user types "ord*": the two whose names begin with "ord" are left.
        [Fact]
        public void TypingAWildcardInTheSearchBoxLeavesTheObjectsWhoseNamesMatch()
        {
            ForgetClosedWindows();
            typeof(AppHost).GetProperty("ApplicationUsageHelper").SetValue(null, new DependencyTrackerApplicationUsageHelper());
            DependencyViewerForm window = new DependencyViewerForm(new LoggingUiProvider("SQL Dependency Tracker 1"));
            typeof(AppHost).GetProperty("MainForm").SetValue(null, window);
            typeof(AppHost).GetProperty("DependencyViewerProductLicence").SetValue(null, new DependencyViewerProductLicence(window, null));
            DependencyViewerStartTests.FirstShownWorkDone(true);
            try
            {
                window.Show();
                AppHost.NewProject(null);
                var diagram = AppHost.Project.Diagram;
                IDependencyIndex index = ((Server)diagram.Engine.CreateServer(new LiveDatabaseSource { ServerName = "dbhost" })).GetIndex();
                foreach (string name in new[] { "orders", "customers", "order_lines" })
                    diagram.MapDatabaseObject(index.FindByName(new ObjectName("dbhost", "shop", "dbo", name, false)));
                Control list = Find(window, c => c.GetType().Name == "GraphNodeListControl");
                GridView rows = (GridView)((GridControl)Find(list, c => c is GridControl)).MainView;
                // The list hears of added objects, and of typed text, after a pause, on the window's thread.
                Assert.Equal(3, WaitForRows(rows, 3));

                Find(Find(list, c => c.GetType().Name == "GraphSearchControl"), c => c is TextBox).Text = "ord*";
                Assert.Equal(2, WaitForRows(rows, 2));
                Assert.Equal(new[] { "order_lines", "orders" }, Enumerable.Range(0, rows.RowCount)
                    .Select(i => rows.GetRow(i)).Select(node => (string)node.GetType().GetProperty("ObjectName").GetValue(node)).OrderBy(n => n).ToArray());
            }
            finally
            {
                window.Dispose();
                DependencyViewerStartTests.FirstShownWorkDone(false);
                ForgetClosedWindows();
            }
        }

        // The diagram's objects show on screen: the screen under the diagram panel holds
        // what its canvas draws.
        [Fact]
        public void TheDiagramPanelShowsItsObjectsOnScreen()
        {
            ForgetClosedWindows();
            typeof(AppHost).GetProperty("ApplicationUsageHelper").SetValue(null, new DependencyTrackerApplicationUsageHelper());
            DependencyViewerForm window = new DependencyViewerForm(new LoggingUiProvider("SQL Dependency Tracker 1"));
            typeof(AppHost).GetProperty("MainForm").SetValue(null, window);
            typeof(AppHost).GetProperty("DependencyViewerProductLicence").SetValue(null, new DependencyViewerProductLicence(window, null));
            DependencyViewerStartTests.FirstShownWorkDone(true);
            try
            {
                window.Show();
                AppHost.NewProject(null);
                var diagram = AppHost.Project.Diagram;
                IDependencyIndex index = ((Server)diagram.Engine.CreateServer(new LiveDatabaseSource { ServerName = "dbhost" })).GetIndex();
                foreach (string name in new[] { "orders", "customers" })
                    diagram.MapDatabaseObject(index.FindByName(new ObjectName("dbhost", "shop", "dbo", name, false)));
                for (DateTime end = DateTime.Now.AddSeconds(2); DateTime.Now < end; )
                    Application.DoEvents();

                Control canvas = window.GraphPanel.Canvas;
                Assert.True(canvas.Visible);
                Rectangle onScreen = canvas.RectangleToScreen(canvas.ClientRectangle);
                using (var drawn = new Bitmap(onScreen.Width, onScreen.Height))
                using (var shown = new Bitmap(onScreen.Width, onScreen.Height))
                {
                    canvas.DrawToBitmap(drawn, new Rectangle(Point.Empty, onScreen.Size));
                    using (Graphics graphics = Graphics.FromImage(shown))
                        graphics.CopyFromScreen(onScreen.Location, Point.Empty, onScreen.Size);
                    int same = 0;
                    for (int x = 0; x < onScreen.Width; x += 4)
                        for (int y = 0; y < onScreen.Height; y += 4)
                            if (drawn.GetPixel(x, y) == shown.GetPixel(x, y))
                                same++;
                    Assert.True(same * 16 > onScreen.Width * onScreen.Height * 9 / 10, same + " of the sampled pixels on screen are the canvas's");
                }
            }
            finally
            {
                window.Dispose();
                DependencyViewerStartTests.FirstShownWorkDone(false);
                ForgetClosedWindows();
            }
        }

        private static int WaitForRows(GridView rows, int expected)
        {
            for (DateTime end = DateTime.Now.AddSeconds(5); DateTime.Now < end && rows.RowCount != expected; )
                Application.DoEvents();
            return rows.RowCount;
        }

        private static Control Find(Control parent, Func<Control, bool> match)
        {
            foreach (Control child in parent.Controls)
            {
                Control found = match(child) ? child : Find(child, match);
                if (found != null) return found;
            }
            return null;
        }

        // A closed window's list stays subscribed to AppHost.ProjectReady (one main window a run).
        private static void ForgetClosedWindows()
        {
            typeof(AppHost).GetField("ProjectReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
