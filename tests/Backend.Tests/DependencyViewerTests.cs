using System.IO;
using System.Xml;
using App.Graph;
using DependencyViewer;
using Dependencies;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DependencyViewer.Engine;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The dependency viewer's engine (060, over 073). It reads live databases only and no
    /// SQL Server runs here, so the tests stop where a connection would be made.
    /// </summary>
    public class DependencyViewerTests
    {
        // A project keeps its engine in the "Engine" entry; the network written there
        // (zlib-compressed) reads back with its servers.
        [Fact]
        public void AnEngineSavedForItsProjectReadsBackWithItsServers()
        {
            var engine = new DependencyViewerEngine();
            engine.Network.Servers.Add(engine.CreateServer(new LiveDatabaseSource { ServerName = "dbhost" }));
            var saved = new MemoryStream();
            engine.Deserialize(saved);

            var reloaded = new DependencyViewerEngine(new MemoryStream(saved.ToArray()));

            Assert.Equal("dbhost", reloaded.GetServer("dbhost").Name);
            Assert.Null(reloaded.GetServer("otherhost"));
        }

        // Loading objects runs through every server of the network and reports the end.
        [Fact]
        public void LoadingTheNetworksObjectsReportsItsProgress()
        {
            var engine = new DependencyViewerEngine();
            engine.Network.Servers.Add(engine.CreateServer(new LiveDatabaseSource { ServerName = "dbhost" }));
            int finished = 0;
            string status = null;
            engine.ObjectLoadingFinished += (s, e) => finished++;
            engine.Status += (s, e) => status = e.Message;

            engine.LoadObjects(LoadBehaviour.Full);

            Assert.Equal(1, finished);
            Assert.False(string.IsNullOrEmpty(status));
        }

        // An engine read back from its project still reports loading to its
        // listeners, like a new one.
        [Fact]
        public void AnEngineReadBackReportsLoadingItsObjects()
        {
            var engine = new DependencyViewerEngine();
            engine.Network.Servers.Add(engine.CreateServer(new LiveDatabaseSource { ServerName = "dbhost" }));
            var saved = new MemoryStream();
            engine.Deserialize(saved);
            var reloaded = new DependencyViewerEngine(new MemoryStream(saved.ToArray()));
            int finished = 0;
            reloaded.ObjectLoadingFinished += (s, e) => finished++;

            reloaded.LoadObjects(LoadBehaviour.Full);

            Assert.Equal(1, finished);
        }

        // A name no loaded database holds becomes one unresolved reference, found again
        // by the same name; Replace hands its place to the object it turned out to be.
        [Fact]
        public void AnUnresolvedNameIsKeptOnceUntilItIsReplaced()
        {
            var engine = new DependencyViewerEngine();
            IServer server = engine.CreateServer(new LiveDatabaseSource { ServerName = "dbhost" });
            IDependencyIndex index = ((Server)server).GetIndex();
            var name = new ObjectName("dbhost", "shop", "dbo", "orders", false);

            IDependencyObject first = index.FindByName(name);
            Assert.True(first.IsUnresolvedReference);
            Assert.Same(first, index.FindByName(new ObjectName("DBHOST", "Shop", "dbo", "ORDERS", false)));

            var real = new UnresolvedReference(null, name);
            index.Replace(first, real);
            Assert.Same(real, index.FindByName(name));
            Assert.Same(real, index.GetById(real.DependencyViewerID));
            Assert.Null(index.GetById(first.DependencyViewerID));
        }

        // The XML report names each server of the engine in its own instance element.
        [Fact]
        public void TheXmlReportListsTheEnginesServers()
        {
            var engine = new DependencyViewerEngine();
            engine.Network.Servers.Add(engine.CreateServer(new LiveDatabaseSource { ServerName = "dbhost" }));
            engine.Network.Servers.Add(engine.CreateServer(new LiveDatabaseSource { ServerName = "reporting" }));

            var xml = new XmlDocument();
            xml.LoadXml(new DependencyViewerReport().GetExportText(engine));

            XmlNodeList servers = xml.SelectNodes("/DependencyViewerReport/SqlServerInstance/Name");
            Assert.Equal(new[] { "dbhost", "reporting" }, new[] { servers[0].InnerText, servers[1].InnerText });
            Assert.False(string.IsNullOrEmpty(xml.SelectSingleNode("/DependencyViewerReport/Comment").InnerText));
        }

        // A bracketed part of a name may hold consecutive dots; they are kept as
        // written.
        [Fact]
        public void ABracketedNamePartKeepsItsConsecutiveDots()
        {
            var name = new ObjectName("dbo.[sales..2024]", false);

            Assert.Equal("dbo", name.Owner);
            Assert.Equal("sales..2024", name.Name);
        }

        // The diagram's factory makes nodes and the edges between them; a new edge runs
        // from its source node's centre to its target's.
        [Fact]
        public void AnEdgeJoinsItsNodesCentreToCentre()
        {
            var factory = new GraphItemFactory(new DependencyViewerEngine());
            var orders = (GraphNode)factory.CreateNode("orders");
            var report = (GraphNode)factory.CreateNode("report");
            orders.Location = new System.Drawing.Point(0, 0);
            orders.Size = new System.Drawing.Size(40, 20);
            report.Location = new System.Drawing.Point(100, 60);
            report.Size = new System.Drawing.Size(40, 20);

            IEdge edge = factory.CreateEdge("uses", report, orders);

            Assert.Same(report, edge.SourceNode);
            Assert.Same(orders, edge.TargetNode);
            Assert.Equal(new[] { new System.Drawing.Point(120, 70), new System.Drawing.Point(20, 10) }, ((EdgeBase)edge).Path);
        }

        // Hovering a node the diagram's factory makes, which is no database object,
        // leaves the text to the panel's default tooltip instead of failing.
        [Fact]
        public void ANodeThatIsNoDatabaseObjectGetsThePanelsDefaultTooltip()
        {
            INode node = new GraphItemFactory(new DependencyViewerEngine()).CreateNode("orders");

            Assert.Null(new App.Diagram.GraphTooltipProvider().GetNodeTooltip(node, new System.Drawing.Point(5, 5), new System.Drawing.Point(5, 5)));
        }

        // A stored login is looked up by its security mode, as the diagram does when it
        // tries integrated security and then a SQL login for a database.
        [Fact]
        public void AStoredSqlLoginIsFoundBySecurityMode()
        {
            var logins = new App.Dependencies.LoginList();
            var sqlLogin = logins.Add("dbhost", "Sales", false, "ann", "secret", true);

            Assert.Same(sqlLogin, logins.FindLogin("dbhost", "Sales", false));
            Assert.Null(logins.FindLogin("dbhost", "Sales", true));
        }
    }
}
