extern alias SchemaCompare;
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using Program = SchemaCompare::ZalriLio.DalbeBex.CommandLine.Program;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;

namespace Backend.Tests
{
    /// <summary>
    /// A scripts folder's event notification on a queue (073's second pass joins it to the queue):
    /// compared, scripted and synchronized by the command-line schema compare (072).
    /// </summary>
    [Collection("Console")]
    public class SchemaCompareQueueTests
    {
        private const string Broker = "CREATE QUEUE [dbo].[Audit]\nGO\nCREATE SERVICE [//shop/AuditService] ON QUEUE [dbo].[Audit]\nGO\n";

        private const string Notification =
            "CREATE EVENT NOTIFICATION [AuditQueue] ON QUEUE [dbo].[Audit] FOR QUEUE_ACTIVATION TO SERVICE '//shop/AuditService', 'current database'\nGO\n";

        [Fact]
        public void AnEventNotificationOnAQueueIsComparedScriptedAndSynchronized()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                foreach (var folder in new[] { "shop1", "shop2", "shop3" })
                    Directory.CreateDirectory(Path.Combine(root, folder));
                File.WriteAllText(Path.Combine(root, "shop1", "broker.sql"), Broker + Notification);
                File.WriteAllText(Path.Combine(root, "shop2", "broker.sql"), Broker);
                var script = Path.Combine(root, "update.sql");
                Run(root, "shop2", "/scriptfile:" + script);
                Assert.Contains("CREATE EVENT NOTIFICATION [AuditQueue]\r\nON QUEUE [dbo].[Audit]\r\nFOR QUEUE_ACTIVATION\r\nTO SERVICE N'//shop/AuditService'", File.ReadAllText(script));
                Run(root, "shop3", "/synchronize");
                using (var shop1 = Register(Path.Combine(root, "shop1")))
                using (var shop3 = Register(Path.Combine(root, "shop3")))
                {
                    Assert.Equal("[dbo].[Audit]", shop3.Queues.Single().EventNotifications.Single().Parent.FullyQualifiedName);
                    Assert.All(shop1.CompareWith(shop3), d => Assert.Equal(DifferenceType.Equal, d.Type));
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// Compares shop1 with the target folder and runs the switch; the notification is reported.
        /// </summary>
        private static void Run(string root, string target, string switches)
        {
            var project = new Project { DataSource1 = new FolderDataSource(Path.Combine(root, "shop1")) { DatabaseName = "shop1" }, DataSource2 = new FolderDataSource(Path.Combine(root, target)) { DatabaseName = target } };
            using (var controller = new CompareController(project) { Parameters = Parse(switches) })
            {
                Exception failure = null;
                controller.AddTasks(1 | 2 | 4 | 16 | 32);
                controller.AddTasks(2688);
                var result = controller.RunPendingTasks((sender, e) => failure = e.WorkerException);
                Assert.True(failure == null, failure?.ToString());
                Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, result);
                Assert.Equal(DifferenceType.OnlyIn1, controller.Differences.Single(d => d.Name == "[AuditQueue]").Type);
            }
        }

        private static Parameters Parse(params string[] args)
        {
            using (var spec = typeof(Program).Assembly.GetManifestResourceStream("SchemaCompareCommandLine.xml"))
                return ZalriLio.Shared.Utils.CommandLine.CommandLine.ParseCommandLine(spec, args, false, false);
        }

        private static Database Register(string folder)
        {
            var database = new Database();
            database.Register(folder, new ScriptDatabaseInformation());
            return database;
        }
    }
}
